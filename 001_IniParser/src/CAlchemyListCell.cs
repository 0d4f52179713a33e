/*
 * Binds one alchemy recipe entry to a reused scroll-list row. The result item (ItemIdEx) gets the
 * main icon and name, and the ingredient (ItemId) gets a small icon with its required Amount. A
 * green or red check shows whether the inventory holds enough of the ingredient. UpdateData must
 * run before any click handler, because every handler reads m_Data. Clicking either icon shows
 * that item's tooltip and then falls through to OnClick, which hands a matching inventory item to
 * the open alchemy window when there is enough of the ingredient.
 */
using UnityEngine;

public class CAlchemyListCell : UIReuseScrollViewCell
{
	public UISprite m_IconPos = null;
	CIcon2D m_Icon = null;
	
	public UILabel m_NameLabel = null;
	public UISprite m_NeedIconPos = null;
	CIcon2D m_NeedIcon = null;
	public UILabel m_NeedCountLabel = null;

	public UISprite m_Select = null;
	public UISprite m_CheckSprite = null;
	public UILabel m_CheckLabel = null;
	CAlchemyListCellData m_Data = null;

	public override void UpdateData(IReuseCellData CellData)
	{
        m_Data = CellData as CAlchemyListCellData;

        // Each icon is created once per cell and kept, because the scroll view reuses cells across
        // rows; later bindings only change the sprites.
        if (m_Icon == null)
        {
            // The click callback is passed by method name, so the string must match a method on
            // this cell.
            m_Icon = Global.WindowMgr.CreateIcon2D(m_IconPos.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
            m_Icon.m_OnParentEvent = gameObject;
        }

        if (m_NeedIcon == null)
        {
            m_NeedIcon = Global.WindowMgr.CreateIcon2D(m_NeedIconPos.gameObject, this, "OnNeedIconClick").GetComponent<CIcon2D>();
            m_NeedIcon.m_OnParentEvent = gameObject;
            m_NeedIcon.SetSize(45, 45);           
        }

        // If the recipe, result or ingredient definition is missing, the icons and texts are
        // blanked and the method stops; the selection mark and check colors are not changed on
        // these paths.
        if (!m_Data.m_Def.HasValue)
        {
            Clear();
            return;
        }

		SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_Data.m_Def.Value.ItemIdEx);
		if(!ItemDef.HasValue)
		{
            Clear();
			return;
		}

		SItemDEF? NeedItemDef = Global.DataMgr.GetItemDef(m_Data.m_Def.Value.ItemId);
		if(!NeedItemDef.HasValue)
		{
            Clear();
			return;
		}
        var AlchemytWin = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
        if (null != AlchemytWin && null != AlchemytWin.Item)
        {
            // The row is highlighted when the item already placed in the alchemy window has this
            // recipe's ingredient def id.
            if (AlchemytWin.Item.m_ItemDefID == m_Data.m_Def.Value.ItemId)
            {
                m_Select.gameObject.SetActive(true);
            }
            else
            {
                m_Select.gameObject.SetActive(false);
            }
        }
        else
        {
            m_Select.gameObject.SetActive(false);
        }
	
		m_Icon.SetSprite(ItemDef.Value.IconId);
		m_NameLabel.text = Global.DataMgr.GetNameText(ItemDef.Value.NameId);

		m_NeedIcon.SetSprite(NeedItemDef.Value.IconId);
		m_NeedCountLabel.text = string.Format("X {0}",m_Data.m_Def.Value.Amount);
	

		// 아이템 재료 체크.
		if((long)Global.ItemMgr.GetItemCount(m_Data.m_Def.Value.ItemId) >= m_Data.m_Def.Value.Amount)
		{
			// Example: owning 5 of the ingredient with Amount 3 takes this green branch, while
			// owning 2 takes the red one. The owned count is cast to long before the comparison.
			m_CheckSprite.color = Color.green;
			m_CheckLabel.color = Color.green;
            m_CheckLabel.text = Global.DataMgr.GetInterFaceText(370);
		}
		else
		{
			m_CheckSprite.color = Color.red;
			m_CheckLabel.color = Color.red;
            m_CheckLabel.text = Global.DataMgr.GetInterFaceText(371);
		}
	}

    void Clear()
    {
        m_Icon.SetDefaultSprite();
        m_NeedIcon.SetDefaultSprite();
        m_NameLabel.text = string.Empty;
        m_NeedCountLabel.text = string.Empty;
    }

	public void OnClick()
	{
        var AlchemytWin = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
        if (null != AlchemytWin && AlchemytWin.IsActive())
        {
			// This uses the same test as UpdateData, so clicking a row without enough of the
			// ingredient does nothing.
			if((long)Global.ItemMgr.GetItemCount(m_Data.m_Def.Value.ItemId) >= m_Data.m_Def.Value.Amount)
			{
                var newitem = Global.ItemMgr.FindItemByItemDefIdCount(m_Data.m_Def.Value.ItemId, false);
                if (newitem != null)
                {
                    AlchemytWin.SetItem(newitem);
                }
			}
        }
	}
	
	public void OnIconClick(CBaseIcon Icon)
	{
		SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_Data.m_Def.Value.ItemIdEx);
		if(ItemDef.HasValue)
		{
			Global.ItemMgr.ShowSimpleToolTip(ItemDef, false);
		}

        OnClick();
	}

    public void OnNeedIconClick(CBaseIcon Icon)
    {
        SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_Data.m_Def.Value.ItemId);
        if (ItemDef.HasValue)
        {
            Global.ItemMgr.ShowSimpleToolTip(ItemDef, false);
        }

        OnClick();
    }
}
