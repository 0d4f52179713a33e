/*
 * Shows one craftable item icon in a reusable list and passes clicks to the owning window,
 * together with the recipe and making ids and the item definition.
 */
using UnityEngine;

public class CMakeSlotCell : UIReuseScrollViewCell
{
    public UISprite m_Back;

    CIcon2D m_Icon;

    CMakeSlotData m_Data;
    SItemDEF? m_ItemDef;
    public override void UpdateData(IReuseCellData CellData)
    {
        // The icon is created on first use and kept; its events are forwarded to this cell's game
        // object.
        if (m_Icon == null)
        {
            m_Icon = Global.WindowMgr.CreateIcon2D(m_Back.gameObject, this).GetComponent<CIcon2D>();
            m_Icon.m_OnParentEvent = gameObject;
            m_Icon.SetSelectSprite();
            
        }

        m_Data = CellData as CMakeSlotData;
        m_ItemDef = Global.DataMgr.GetItemDef(m_Data.m_ItemId);
        // An item id with no definition hides the whole slot, and OnIconClick then ignores clicks
        // because the cached definition is null.
        if (m_ItemDef != null)
        {
            m_Icon.SetSprite(m_ItemDef.Value.IconId);
            m_Back.gameObject.SetActive(true);
        }
        else
        {
            m_Back.gameObject.SetActive(false);
        }
    }

    public void OnIconClick(CBaseIcon Icon)
    {
        if (m_Data == null)
            return;
        if (m_ItemDef == null)
            return;
        if (null == m_Icon)
        {
            return;
        }
        // The icon is marked selected before the window is told about the click.
        m_Icon.SetSelect(true);
        m_Data.m_Win.OnCellClick(m_Icon, m_Data.m_RecipeId, m_Data.m_MakingId, m_ItemDef);
    }
}
