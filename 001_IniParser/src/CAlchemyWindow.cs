/*
 * Drives an item alchemy screen. Three tabs filter the alchemy recipe table into a reuse grid.
 * SetItem picks one owned item as the source, locks it, and shows its result, how its materials
 * split across slots, its price and the largest count the owned stock allows. The count buttons go
 * through SetCount, which only rescales the labels SetItem laid out, so SetItem must run first.
 * OnBtnAlchemy runs CheckAlchemy and then sends the request. UpdateResult plays the director
 * effect, whose callback ShowResult clears the selection and rebuilds the current tab.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CAlchemyWindow : CWindow
{
    /// <summary>
    /// SetTab uses the tab value as an index into m_TabBtn, so the order of these values must match
    /// the order of the tab buttons.
    /// </summary>
    public enum ETab
    {
        TAB_0 = 0,
        TAB_1,
        TAB_2,
    }

    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;
    public GameObject m_AlchemyItem;
    public GameObject[] m_AlchemyMaterialItem;
    public UILabel m_CountLabel;
    public UILabel m_ItemNameLabel;
    public CIcon2D m_PriceIcon;
    public UIButton m_MaxBtn;
    public UIButton m_AlchemyBtn;
    public UIButton m_CountUpBtn;
    public UIButton m_CountDownBtn;
    public UIReuseGrid m_ListGrid;
    public CButtonControl[] m_TabBtn;

    private ETab m_Tab;
    /// <summary>
    /// Shared scratch builder; each use clears it first, so no text from an earlier label leaks
    /// into the next one.
    /// </summary>
    protected StringBuilder SB = new StringBuilder();

    /// <summary>
    /// The selected source item; it stays locked while held here and is unlocked by Clear.
    /// </summary>
    CItem m_Item;
    CIcon2D m_Icon;
    CIcon2D[] m_MaterialIcon;
    /// <summary>
    /// Definition of the selected recipe's result, shown by OnIconClick; null when nothing is
    /// selected.
    /// </summary>
    SItemDEF? m_ResultDef;
    /// <summary>
    /// Chosen number of crafts, kept between 1 and m_AlchemyMaxCnt by the count buttons and sent
    /// with the request.
    /// </summary>
    ushort m_ItemAlcheyCnt;
    /// <summary>
    /// Owned source count divided by the recipe amount; zero disables every action button.
    /// </summary>
    ushort m_AlchemyMaxCnt;

    public CItem Item
    {
        get { return m_Item; }
    }

    protected override void InitWindow()
    {
        // One material icon per slot object; SetItem and SetCount divide the recipe amount by this
        // length, so it must be set before any item is chosen.
        m_MaterialIcon = new CIcon2D[m_AlchemyMaterialItem.Length];
        // The icons call back by method name, so renaming OnIconClick or OnMaterialClick breaks
        // the clicks.
        m_Icon = Global.WindowMgr.CreateItemIcon2D(m_AlchemyItem.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
        m_Icon.SetSize(90, 90);
        for (int i = 0; i < m_AlchemyMaterialItem.Length; i++ )
        {
            m_MaterialIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_AlchemyMaterialItem[i].gameObject, this, "OnMaterialClick").GetComponent<CIcon2D>();
            m_MaterialIcon[i].SetSize(70, 70);
        }
        m_PriceIcon.Data = null;
        m_ListGrid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        if (bActive == true)
        {
            // The help button keeps pulsing only until the alchemy advice has been seen; after
            // that the tween is pinned to its start value.
            if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_ALCHEMY) == false)
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }
            // Every activation starts on the first tab, which rebuilds the list from current
            // inventory.
            SetTab(ETab.TAB_0);
        }
        else
        {
            // Deactivating releases the lock on any selected item.
            Clear();
        }
    }

    public void SetTab(ETab Tab)
    {
        m_Tab = Tab;
        for (int i = 0; i < m_TabBtn.Length; ++i)
        {
            if ( i == (int)m_Tab)
            {
                m_TabBtn[i].SetHighlight(true);
            }
            else
            {
                m_TabBtn[i].SetHighlight(false);
            }
        }

        m_ListGrid.ClearItem(true);

        // Recipes the player can craft at least once go in the first list and are shown ahead of
        // the rest; within each list the dictionary order is kept.
        List<SItemAlchemy> List_Item = new List<SItemAlchemy>();
        List<SItemAlchemy> List_ItemZero = new List<SItemAlchemy>();

        Dictionary<ushort, SItemAlchemy> AlchemyDic = Global.DataMgr.GetItemAlchemy();
        if (AlchemyDic == null)
        {
            return;
        }

        foreach (KeyValuePair<ushort, SItemAlchemy> Pair in AlchemyDic)
        {
            SItemAlchemy Def = Pair.Value;

            // Filtering uses the result item (ItemIdEx), and a recipe whose result has no
            // definition is left out of every tab.
            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Def.ItemIdEx);
            if (ItemDef.HasValue == true)
            {
                bool SkipOk = false;
                switch (m_Tab)
                {
                    // The first tab keeps weapons, the second keeps the alchemy subtype and the
                    // third keeps what matches neither; TAB_0 tests only Type and TAB_1 only
                    // SubType, so an entry matching both appears in both.
                    case ETab.TAB_0:
                        {
                            if (ItemDef.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_WEAPON )
                            {
                                SkipOk = true;
                            }
                        }
                        break;
                    case ETab.TAB_1:
                        {
                            if (ItemDef.Value.SubType == (int)EITEM_SUBTYPE.ITEM_SUBTYPE_ALUMENT_ALCHEMY)
                            {
                                SkipOk = true;
                            }
                        }
                        break;
                    case ETab.TAB_2:
                        {
                            if (ItemDef.Value.Type != (int)EITEM_TYPE.ITEM_TYPE_WEAPON )
                            {
                                if (ItemDef.Value.SubType != (int)EITEM_SUBTYPE.ITEM_SUBTYPE_ALUMENT_ALCHEMY)
                                {
                                    SkipOk = true;
                                }
                            }
                        }
                        break;
                }

                if (SkipOk == true)
                {
                    // A recipe counts as craftable when at least Def.Amount of the source ItemId
                    // is owned: for example, 7 owned against an amount of 7 lands in the first
                    // list, while 6 lands in the second.
                    if ((long)Global.ItemMgr.GetItemCount(Def.ItemId) >= Def.Amount)
                    {
                        List_Item.Add(Def);
                    }
                    else
                    {
                        List_ItemZero.Add(Def);
                    }
                }
            }
        }

        for (int i = 0; i < List_Item.Count; ++i )
        {
            CAlchemyListCellData CellData = new CAlchemyListCellData();
            CellData.m_Def = List_Item[i];
            m_ListGrid.AddItem(CellData, false);
        }

        for (int i = 0; i < List_ItemZero.Count; ++i)
        {
            CAlchemyListCellData CellData = new CAlchemyListCellData();
            CellData.m_Def = List_ItemZero[i];
            m_ListGrid.AddItem(CellData, false);
        }

        m_ListGrid.UpdateAllCellData();
    }

    private void Clear()
    {
        // Unlocking before dropping the reference keeps the inventory item from staying locked
        // after the window lets go of it.
        if (m_Item != null )
        {
            m_Item.SetLock(false);
        }
        m_Item = null;
        m_ResultDef = null;

        m_Icon.SetCount(string.Empty);
        m_Icon.SetDefaultSprite();
        for (int i = 0; i < m_AlchemyMaterialItem.Length; i++)
        {
            m_MaterialIcon[i].SetCount(string.Empty);
            m_MaterialIcon[i].SetDefaultSprite();
        }
        m_AlchemyMaxCnt = 0;
        // The count resets to 1 rather than 0, matching the lower bound OnBtnCountdown keeps.
        m_ItemAlcheyCnt = 1;
        SB.Clear();
        SB.AppendFormat("{0}", m_ItemAlcheyCnt);
        m_CountLabel.text = SB.ToString();
        m_PriceIcon.SetDefaultSprite();
        m_PriceIcon.SetCount(string.Empty);
        m_PriceIcon.SetTopTextLabel(string.Empty);
        // Null Data makes OnPriceIcon ignore clicks until SetItem stores a point definition again.
        m_PriceIcon.Data = null;
        m_MaxBtn.isEnabled = false;
        m_AlchemyBtn.isEnabled = false;
        m_CountUpBtn.isEnabled = false;
        m_CountDownBtn.isEnabled = false;
        m_ItemNameLabel.text = string.Empty;
    }

    public void SetItem(CItem Item)
    {
        if (Item == null)
        {
            return;
        }

        // Each lookup in this chain must succeed before any state changes: the item definition,
        // the recipe keyed by that definition, the result definition and the price currency. Any
        // failure returns with the old selection untouched.
        SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Item.m_ItemDefID);
        if (ItemDef.HasValue == false)
        {
            return;
        }

        SItemAlchemy? Def = Global.DataMgr.GetItemAlchemy(Item.m_ItemDefID);
        if (Def.HasValue == false)
        {
            return;
        }

        SItemDEF? ResultDef = Global.DataMgr.GetItemDef(Def.Value.ItemIdEx);
        if (ResultDef.HasValue == false)
        {
            return;
        }

        SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)Def.Value.PriceType);
        if (PointDef.HasValue == false)
        {
            return;
        }

        // Clear unlocks the previous item and resets the counters and icons before the new item is
        // laid out.
        Clear();

        if (m_Item != null )
        {
            m_Item.SetLock(false);
        }

        m_Item = Item;
        m_Item.SetLock(true);
        m_ResultDef = ResultDef;
        m_ItemAlcheyCnt = 1;

        // The recipe amount is split across the material slots: each slot gets Amount / slots,
        // then the remainder adds one to the first slots. For example, Amount 7 over 3 slots shows
        // 3, 2, 2, and Amount 2 over 3 slots skips the first pass and shows 1, 1 and an empty
        // slot.
        int MaterialOne = Def.Value.Amount / m_MaterialIcon.Length;
        int ResultCout = Def.Value.Amount;
        for (int i = 0; i < m_AlchemyMaterialItem.Length; ++i)
        {
            m_MaterialIcon[i].SetDefaultSprite();
            m_MaterialIcon[i].SetCount(string.Empty);
        }

        if (MaterialOne > 0)
        {
            for (int i = 0; i < m_MaterialIcon.Length; ++i)
            {
                if (ResultCout > 0)
                {
                    // Every material slot shows the source item's own icon, since the recipe
                    // consumes only that item.
                    m_MaterialIcon[i].SetSprite(ItemDef.Value.IconId);
                    SB.Clear();
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(217), MaterialOne);
                    m_MaterialIcon[i].SetCount(SB.ToString());
                    ResultCout -= MaterialOne;
                }
            }
        }

        // Leftover units overwrite the counts of the first slots with one more than the even
        // share.
        if ( ResultCout > 0 )
        {
            for (int i = 0; i < m_MaterialIcon.Length; ++i)
            {
                if (ResultCout > 0)
                {
                    m_MaterialIcon[i].SetSprite(ItemDef.Value.IconId);
                    SB.Clear();
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(217), (MaterialOne + 1));
                    m_MaterialIcon[i].SetCount(SB.ToString());
                    --ResultCout;
                }
            }
        }

        m_Icon.SetSprite(ResultDef.Value.IconId);
        m_ItemNameLabel.text = Global.DataMgr.GetNameText(ResultDef.Value.NameId);
        SB.Clear();
        SB.AppendFormat(Global.DataMgr.GetInterFaceText(217), m_ItemAlcheyCnt);
        m_Icon.SetCount(SB.ToString());
        SB.Clear();
        SB.AppendFormat("{0}", m_ItemAlcheyCnt);
        m_CountLabel.text = SB.ToString();

        m_PriceIcon.Data = PointDef;
        m_PriceIcon.SetSprite(PointDef.Value.IconId);
        SB.Clear();
        // The price label shows the count times the recipe price, with thousands separators.
        SB.AppendFormat("{0:n0}", m_ItemAlcheyCnt * Def.Value.Price);
        m_PriceIcon.SetCount(SB.ToString());

        // The whole crafts the stock allows: for example, 25 owned with an amount of 7 gives 3.
        // The result is truncated to ushort.
        m_AlchemyMaxCnt = (ushort)((long)Global.ItemMgr.GetItemCount(Def.Value.ItemId) / Def.Value.Amount);
        if (m_AlchemyMaxCnt > 0)
        {
            m_MaxBtn.isEnabled = true;
            m_AlchemyBtn.isEnabled = true;
            m_CountUpBtn.isEnabled = true;
            m_CountDownBtn.isEnabled = true;
        }
        else
        {
            m_MaxBtn.isEnabled = false;
            m_AlchemyBtn.isEnabled = false;
            m_CountUpBtn.isEnabled = false;
            m_CountDownBtn.isEnabled = false;
        }

        // Here the tab follows the source item's own definition, while SetTab filters by the
        // result definition; switching tabs rebuilds the grid.
        if (ItemDef.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_WEAPON )
        {
            if (m_Tab != ETab.TAB_0)
            {
                SetTab(ETab.TAB_0);
            }
        }
        else  if (ItemDef.Value.SubType == (int)EITEM_SUBTYPE.ITEM_SUBTYPE_ALUMENT_ALCHEMY)
        {
            if (m_Tab != ETab.TAB_1)
            {
                SetTab(ETab.TAB_1);
            }
        }
        else if (ItemDef.Value.Type != (int)EITEM_TYPE.ITEM_TYPE_WEAPON)
        {
            if (ItemDef.Value.SubType != (int)EITEM_SUBTYPE.ITEM_SUBTYPE_ALUMENT_ALCHEMY)
            {
                if (m_Tab != ETab.TAB_2)
                {
                    SetTab(ETab.TAB_2);
                }
            }
        }
        // Cells are refreshed even when the tab did not change.
        m_ListGrid.UpdateAllCellData();
    }

    public void OnPriceIcon(CBaseIcon Icon)
    {
        if (Icon.Data == null)
        {
            return;
        }

        // Data holds the boxed point definition stored by SetItem.
        SPointDEF? Def = (SPointDEF?)Icon.Data;
        if (Def.HasValue == false)
        {
            return;
        }

        CCurrencyManager.ShowToolTip((EPOINT_TYPE)Def.Value.Type);
    }

    public void SetCount(ushort Count)
    {
        // SetCount rewrites only the counts and the price; the sprites come from SetItem, and
        // m_Item must already be set.
        SItemAlchemy? Def = Global.DataMgr.GetItemAlchemy(m_Item.m_ItemDefID);
        if (Def.HasValue == false)
        {
            return;
        }

        // A count above the stored maximum is ignored with no change; the lower bound is left to
        // the callers.
        if( Count <= m_AlchemyMaxCnt )
        {
            m_ItemAlcheyCnt = Count;
            // This is the same split as in SetItem, scaled by the count: Amount 7 over 3 slots at
            // count 2 shows 6, 4, 4, which sums to 14.
            int MaterialOne = Def.Value.Amount / m_MaterialIcon.Length;
            int ResultCout = Def.Value.Amount;
            if (MaterialOne > 0)
            {
                for (int i = 0; i < m_MaterialIcon.Length; ++i)
                {
                    if (ResultCout > 0)
                    {
                        SB.Clear();
                        SB.AppendFormat(Global.DataMgr.GetInterFaceText(217), MaterialOne * m_ItemAlcheyCnt);
                        m_MaterialIcon[i].SetCount(SB.ToString());
                        ResultCout -= MaterialOne;
                    }
                }
            }

            //! MaterialOne이 소수점 밑으로 떨어지는 갯수에 대해서 아이콘을 처리해준다.
            if (ResultCout > 0)
            {
                for (int i = 0; i < m_MaterialIcon.Length; ++i)
                {
                    if (ResultCout > 0)
                    {
                        SB.Clear();
                        SB.AppendFormat(Global.DataMgr.GetInterFaceText(217), ((MaterialOne +1) * m_ItemAlcheyCnt));
                        m_MaterialIcon[i].SetCount(SB.ToString());
                        --ResultCout;
                    }
                }
            }

            SB.Clear();
            SB.AppendFormat("{0}", m_ItemAlcheyCnt);
            m_CountLabel.text = SB.ToString();
            SB.Clear();
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(217), m_ItemAlcheyCnt);
            m_Icon.SetCount(SB.ToString());

            SB.Clear();
            SB.AppendFormat("{0:n0}", m_ItemAlcheyCnt * Def.Value.Price);
            m_PriceIcon.SetCount(SB.ToString());
        }
    }


    /// <summary>
    /// Posts a popup, using the absolute value of the error code as the text id, when the item, the
    /// space or the currency is missing; missing definitions fail without a popup.
    /// </summary>
    private bool CheckAlchemy()
    {
        if (m_Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.DONTEXIST_ITEM)));
            return false;
        }

        SItemAlchemy? Def = Global.DataMgr.GetItemAlchemy(m_Item.m_ItemDefID);
        SItemDEF? ResultItemDef = Global.DataMgr.GetItemDef(Def.Value.ItemIdEx);
        if (Def.HasValue == false)
        {
            return false;
        }

        if (ResultItemDef.HasValue == false)
        {
            return false;
        }

        // When the result definition's Amount is 1, the recipe's AmountEx must fit within the free
        // slot count. When it is above 1 but not above the recipe Amount, a slot must be found for
        // the result id, and INVEN_MAX means none was found. Larger values skip the space check.
        if (ResultItemDef.Value.Amount == 1)
        {
            if (Def.Value.AmountEx > Global.ItemMgr.EmptySlotCount())
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.NOTENOUGH_ITEMSLOT)));
                return false;
            }
        }
        else if (ResultItemDef.Value.Amount <= Def.Value.Amount)
        {
            ushort SlotPos = Global.ItemMgr.FindEmptySlotPos(ResultItemDef.Value.Id, (uint)Def.Value.Amount);
            if (SlotPos == (ushort)ITEM_DEFINE.INVEN_MAX)
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.NOTENOUGH_ITEMSLOT)));
                return false;
            }
        }

        // This compares the recipe Price with the hero's balance in the recipe's currency.
        if (Def.Value.Price > Global.HERO.Money.GetCurrency((EPOINT_TYPE)Def.Value.PriceType))
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.NOTENOUGH_POINT)));
            return false;
        }

        return true;
    }

    public void UpdateResult()
    {
        // ShowResult runs only as the director window's work-effect callback, so without that
        // window the selection is not cleared here.
        CDirectorWindow DirectWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        if (null != DirectWindow)
        {
            DirectWindow.ShowWorkEffect(ShowResult);
        }

        Global.ItemMgr.HideToolTip();
    }

    void ShowResult()
    {
        CDirectorWindow DirectWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        if (null != DirectWindow)
        {
            DirectWindow.ShowSuccessEffect();
        }
        // Clearing before UIReset and SetTab unlocks the spent item, and rebuilding the same tab
        // re-sorts the recipes by the new stock.
        Clear();
        Global.ItemMgr.UIReset();
        SetTab(m_Tab);
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        if ((m_ResultDef) != null)
        {
            Global.ItemMgr.ShowSimpleToolTip(m_ResultDef, false);
        }
    }

    public void OnMaterialClick(CBaseIcon Icon)
    {
        // The material icons show the selected source item, so its definition is what this tooltip
        // describes.
        if (m_Item != null)
        {
            Global.ItemMgr.ShowSimpleToolTip(m_Item.ItemDef, false);
        }
    }

    public void OnBtnAlchemy()
    {
        if (CheckAlchemy() == true)
        {
            // While the item network lock is held, the click does nothing.
            if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == false)
            {
                // The request carries the source definition id and the chosen count.
                Global.NetworkMgr.ReqAlchemyItem(m_Item.m_ItemDefID, m_ItemAlcheyCnt);
            }
        }
    }
    public void OnBtnCountdown()
    {
        ushort Count = m_ItemAlcheyCnt;
        // The count never goes below 1.
        if (Count > 1)
        {
            --Count;
            SetCount(Count);
        }
    }

    public void OnBtnCountup()
    {
        ushort Count = m_ItemAlcheyCnt;
        // The count never goes above m_AlchemyMaxCnt; when that is 0, the button does nothing.
        if (Count < m_AlchemyMaxCnt)
        {
            ++Count;
            SetCount(Count);
        }
    }

    public void OnBtnMax()
    {
        if(m_Item != null)
        {
            SetCount(m_AlchemyMaxCnt);
        }
    }

    public void OnHelpButtonClick()
    {
        // Opening help stops the pulsing tween and marks the alchemy advice as seen, so OnActive
        // no longer replays it.
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from;

        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_ALCHEMY) == true)
        {
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_ALCHEMY);
        }

        // Toggles the help panel, hiding any item tooltip when it opens.
        if (m_HelpPanel.gameObject.activeSelf == true)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            m_HelpPanel.gameObject.SetActive(true);
            Global.ItemMgr.HideToolTip();
        }
    }

    public void OnTab0()
    {
        SetTab(ETab.TAB_0);
    }

    public void OnTab1()
    {
        SetTab(ETab.TAB_1);
    }

    public void OnTab2()
    {
        SetTab(ETab.TAB_2);
    }
}
