/*
 * Shows one map object, a monster or an NPC, as a reusable list row and toggles location tracking
 * for it through the map window. UpdateData writes the label, shows the sprite for the object type
 * and points the row button at that sprite. BtnClick clears tracking when this row is the window's
 * selected cell, and otherwise asks the window to track it and grays the button. OnBtnCancel
 * restores the white button color.
 */
using UnityEngine;
using System.Text;

public class CMapInfoCell : UIReuseScrollViewCell
{
    public UILabel           m_ObjectName    = null;
    public UIButton          m_ItemUseButton = null;
    public UISprite          NpcSprite       = null;
    public UISprite          MonSprite       = null;



    private CMapInfoData      m_Data          = null;
    private StringBuilder     SB = new StringBuilder();



    public override void UpdateData(IReuseCellData CellData)
    {
        // Both sprites are hidden first because the cell is reused; otherwise the previous row's
        // sprite would stay visible next to the new one.
        NpcSprite.gameObject.SetActive(false);
        MonSprite.gameObject.SetActive(false);

        m_Data = CellData as CMapInfoData;

        switch (m_Data.m_ObjectType)
        {
            case (int)EOBJECT_TYPE.OBJECT_MONSTER:
                {
                    SMonsterDEF? kMonsterDEF = Global.DataMgr.GetMonsterDef(m_Data.m_ObjectId);
                    // With no monster definition, the label keeps the previous binding's text and
                    // neither sprite is shown.
                    if (kMonsterDEF != null)
                    {
                        SB.Clear();
                        // Interface text 1106 is a format string that takes the monster level as
                        // {0} and its name as {1}.
                        SB.AppendFormat(Global.DataMgr.GetInterFaceText(1106), kMonsterDEF.Value.Lev, Global.DataMgr.GetNameText(kMonsterDEF.Value.NameId));
                        m_ObjectName.text = SB.ToString();

                        MonSprite.gameObject.SetActive(true);
                        m_ItemUseButton.tweenTarget = MonSprite.gameObject;
                        m_ItemUseButton.normalSprite = MonSprite.spriteName;
                    }
                    break;
                }
            case (int)EOBJECT_TYPE.OBJECT_NPC:
                {
                    SNpcDEF? kNpcDEF = Global.DataMgr.GetNpcDef(m_Data.m_ObjectId);
                    SB.Clear();
                    SB.AppendFormat("{0}\n{1}", Global.DataMgr.GetNameText(kNpcDEF.Value.JobNameId), Global.DataMgr.GetNameText(kNpcDEF.Value.NameId));
                    m_ObjectName.text = SB.ToString();

                    NpcSprite.gameObject.SetActive(true);
                    m_ItemUseButton.tweenTarget = NpcSprite.gameObject;
                    m_ItemUseButton.normalSprite = NpcSprite.spriteName;
                    break;
                }
        }
    }

    public void BtnClick()
    {
        CMapWindow kMapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        // This is a reference comparison, so clicking the row that is already selected turns
        // tracking off.
        if (kMapWindow.SelectMapInfoCell == this)
        {
            Global.MiniMap.RemoveLoactionTracking();
            kMapWindow.SelectMapInfoCell = null;
            OnBtnCancel();
        }
        else
        {
            kMapWindow.LoadLocationTracking(this, m_Data.m_ObjectType, m_Data.m_ObjectId);
            m_ItemUseButton.defaultColor = Color.gray;
        }
    }

    public void OnBtnCancel()
    {
        m_ItemUseButton.defaultColor = Color.white;
    }
}
