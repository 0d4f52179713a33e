/*
 * Defines row data and a reusable slot cell for the wing window's list. UpdateData stores the row,
 * then asks the active wing window for its tab. Only the Costume tab is handled: it shows the
 * booty's name, tooltip and icon, grayed when the booty manager returns nothing for the id. The
 * window owns two shared selector transforms, and UpdateCellSelector moves them into whichever
 * cell matches the hero's equipped or preview costume. OnClick hands the costume id to the window
 * and then places the selectors again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Row data holding nothing but the list index that IReuseCellData requires.
/// </summary>
public class CWingSlotData : IReuseCellData
{
	private int m_Idx = 0;

	#region override IReuseCellData
	public int Index
	{
		get { return m_Idx; }
		set { m_Idx = value; }
	}
	#endregion override IReuseCellData

}

public class CWingCostumeSlotData : IReuseCellData
{
    private int m_Idx = 0;

    #region override IReuseCellData
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }
    #endregion override IReuseCellData

    /// <summary>
    /// Used as the booty definition id, as the id passed to BootyMgr and UpdateCashUI, and as the
    /// value compared with the hero's CostumeID and m_PreviewCostumeID.
    /// </summary>
    public ushort m_CosId;
    public bool m_Get;
}

public class CWingSlotCell : UIReuseScrollViewCell
{
	public UIButton m_Button;
	public UISprite m_WingImage;
	public UILabel m_WingName;
	public UILabel m_Ability;
    /// <summary>
    /// Held as the interface type; the costume paths cast it to CWingCostumeSlotData with as.
    /// </summary>
    public IReuseCellData m_Data;

    /// <summary>
    /// Forwards to the bound data, so the cell reports the row it currently shows.
    /// </summary>
    public override int Index
    {
        get { return m_Data.Index; }
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        // Stored before the window lookup, so the row is kept even when the window is not active.
        m_Data = CellData;

        CWingWindow wingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (null == wingWindow)
        {
            Debug.LogError("wingWindow == null");
            return;
        }

        // Every tab other than Costume logs an error and leaves the cell showing its previous
        // contents.
        switch (wingWindow.WingTab)
        {
            case EWING_TAB_KIND.Costume:
                UdpateDataCostume(wingWindow);    
                break;

            default:
                Debug.LogError("Out of Range wingtab");
                break;
        }

	}

    private void UpdateDataWing(CWingWindow wingWindow)
    {
        SWingDEF? wingDef = Global.DataMgr.GetWing((ushort)(m_Data.Index + 1));

        if (null == wingDef)
            return;

        m_WingName.text = Global.DataMgr.GetNameText(wingDef.Value.NameId);
        Global.DataMgr.SetAtlasSprite(wingDef.Value.AtlasId, m_WingImage);

        m_WingImage.MakePixelPerfect();

        if (m_Data.Index > Global.HERO.Wing.m_WingDef.Value.Grade - 1)
        {
            if (m_WingImage.color != Color.gray)
            {
                m_WingImage.color = Color.gray;
                m_Button.defaultColor = Color.gray;
            }
        }
        else
        {
            if (m_WingImage.color != Color.white)
            {
                m_WingImage.color = Color.white;
                m_Button.defaultColor = Color.white;
            }
        }

        SWingAbility? Ability = Global.DataMgr.GetWingAbility(Global.HERO.Wing.m_WingDef.Value.Grade, Global.HERO.Wing.CurExp);
        SWingAbility? NextAbility = Global.DataMgr.GetWingAbility((ushort)(Global.HERO.Wing.m_WingDef.Value.Grade + 1), 0);

        if (null != Ability && null != NextAbility)
        {
            Dictionary<EITEMABILITY_TYPE, float> AbilityDic = Global.DataMgr.GetItemAbilitybyDic(Ability.Value.AbilityId);
            Dictionary<EITEMABILITY_TYPE, float> NextAbilityDic = Global.DataMgr.GetItemAbilitybyDic(NextAbility.Value.AbilityId);

            if (null != AbilityDic && null != NextAbilityDic)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                for (int i = 0; i < 30; ++i)
                {
                    float CurAbilityValue = AbilityDic[(EITEMABILITY_TYPE)i];
                    float NextAbilityValue = NextAbilityDic[(EITEMABILITY_TYPE)i];

                    if (0.0f != CurAbilityValue || 0.0f != NextAbilityValue)
                    {
                        float ByPersent = System.Convert.ToSingle(Global.DataMgr.GetInterFaceText((uint)(3500 + i)), System.Globalization.CultureInfo.InvariantCulture);

                        sb.AppendFormat(Global.DataMgr.GetInterFaceText((uint)(3600 + i)), CurAbilityValue * ByPersent, NextAbilityValue * ByPersent);

                        sb.Append("\n");
                    }
                }

                m_Ability.text = sb.ToString();
            }
        }

        UpdateCellSelector(wingWindow);
    }

    private void UdpateDataCostume(CWingWindow wingWindow)    
    {
        CWingCostumeSlotData data = m_Data as CWingCostumeSlotData;

        SBootyDEF? bootyDef = Global.DataMgr.GetBootyDef(data.m_CosId);

        if ( null == bootyDef )
        {
            Debug.LogWarning("booty == null");
            return;
        }

        m_WingName.text = Global.DataMgr.GetNameText(bootyDef.Value.NameId);
        m_Ability.text = Global.DataMgr.GetGameText(bootyDef.Value.ToolTipId);

        Global.DataMgr.SetAtlasSprite(bootyDef.Value.IconId, m_WingImage);

        // The color is compared first, so the image and button colors are written only when the
        // state actually changes between gray and white.
        if ( null == Global.BootyMgr.GetBooty(data.m_CosId) )
        {
            if (m_WingImage.color != Color.gray)
            {
                m_WingImage.color = Color.gray;
                m_Button.defaultColor = Color.gray;
            }
        }
        else
        {
            if (m_WingImage.color != Color.white)
            {
                m_WingImage.color = Color.white;
                m_Button.defaultColor = Color.white;
            }
        }

        UpdateCellSelector(wingWindow);
    }

	public void OnClick()
	{
        CWingWindow winWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (null == winWindow)
        {
            Debug.LogError("wingWindow == null");
            return;
        }
		
        switch(winWindow.WingTab)
        {
            case EWING_TAB_KIND.Costume:
                {
                    CWingCostumeSlotData data = m_Data as CWingCostumeSlotData;
                    // The window receives the clicked costume id.
                    winWindow.UpdateCashUI(data.m_CosId);
                }
            break;
            
            default:
                Debug.LogError("Out of Range wingtab 2");
            break;
        }
			
        // Runs after UpdateCashUI, so selector placement reflects the state after the click.
        UpdateCellSelector(winWindow);
	}

    /// <summary>
    /// m_EquipSelector and m_CellSelector are single transforms shared by all cells and moved
    /// between them. Assigning Transform.parent keeps the world position, so the local position is
    /// saved and restored. This keeps the same offset under the new cell; for example, (0, -10, 0)
    /// stays (0, -10, 0).
    /// </summary>
    public void UpdateCellSelector(CWingWindow wing)
    {
        switch (wing.WingTab)
        {
            case EWING_TAB_KIND.Costume:
                {
                    CWingCostumeSlotData data = m_Data as CWingCostumeSlotData;
                    
                    if (Global.HERO.Wing.CostumeID == data.m_CosId)
                    {
                        if (wing.m_EquipSelector.parent != base.transform)
                        {
                            Vector3 oldPosition = wing.m_EquipSelector.localPosition;

                            wing.m_EquipSelector.parent = base.transform;
                            wing.m_EquipSelector.localPosition = oldPosition;
                        }
                        
                        if( false == wing.m_EquipSelector.gameObject.activeSelf)
                            wing.m_EquipSelector.gameObject.SetActive(true);
                    }
                    else if (wing.m_EquipSelector.parent == base.transform)
                        wing.m_EquipSelector.gameObject.SetActive(false);

                    // The preview selector follows the same rules, keyed on m_PreviewCostumeID
                    // instead of the equipped costume.
                    if (Global.HERO.Wing.m_PreviewCostumeID != data.m_CosId)
                    {
                        if (wing.m_CellSelector.parent == base.transform)
                            wing.m_CellSelector.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (wing.m_CellSelector.parent != base.transform)
                        {
                            Vector3 oldPosition = wing.m_CellSelector.localPosition;

                            wing.m_CellSelector.parent = base.transform;
                            wing.m_CellSelector.localPosition = oldPosition;
                        }

                        if (false == wing.m_CellSelector.gameObject.activeSelf)
                            wing.m_CellSelector.gameObject.SetActive(true);
                    }
                }
                break;

            default:
                Debug.LogError("Out of Range wingtab 3");
                break;
        }
    }
}
