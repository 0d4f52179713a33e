/*
 * Shows the player's inventory as slot positions in a reusable scroll grid, filtered by the
 * selected tab and optionally ordered by an item-type rank, and routes each icon click to a
 * tooltip, the NPC store or the item workshop according to the current mode. A refresh runs
 * UIReset or a tab handler, then SetInvenPage, then SortList. SortList calls SortItem to build the
 * list of slot positions, CheckList to resize the grid, and then writes one position into each
 * cell before the grid redraws. InitWindow fills the rank table and per-tab filter arrays that
 * SortItem and CompareItemType read, so it has to run before the first sort. The tab-0 list is
 * cached in m_InvenSlot until the sort button clears it, while other tabs rebuild m_InvenSlotSort
 * on every refresh. EnableGuide and DisableGuide add and remove one extra event handler on a grid
 * button or on the Tab2 toggle for tutorial steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IMark through MarkCollect, which marks icon textures only for the items in the tab-0
/// slot cache.
/// </summary>
public class CInventoryWindow : CWindow, IMark
{
    /// <summary>
    /// Picks which IconClick handler runs and, on tab 2, whether equipped items are listed;
    /// OnActive(false) resets it to None.
    /// </summary>
    private EINVENTORY_MODE m_Mode;

    /// <summary>
    /// Indexed by the ETAB value: SetTab, SetTabLock and OnActive assume element i is the toggle
    /// for tab i.
    /// </summary>
    public UIToggle[] m_Toggle;
    public UIReuseGrid m_Grid;
    public UIScrollBar m_ScrollBar;
    /// <summary>
    /// Switched on by CheckTab0 so guide steps start from the tab-0 list.
    /// </summary>
    public UIToggle m_Toggle0;
    public UIButton m_NpcStoreBtn;
    public GameObject m_SortBtn;
    /// <summary>
    /// Shows occupied normal slots over usable capacity, written by InitWindow and UIReset.
    /// </summary>
    public UILabel m_PageText;
    /// <summary>
    /// Tab-0 ordering cache: SortList fills it only while it is empty, so tab 0 keeps the same
    /// order across refreshes until OnSortBtn clears it.
    /// </summary>
    private List<ushort> m_InvenSlot = new List<ushort>();
    /// <summary>
    /// Scratch list for every tab other than 0, cleared and rebuilt by each SortList call.
    /// </summary>
    private List<ushort> m_InvenSlotSort = new List<ushort>();

    /// <summary>
    /// Item type to rank, where a lower rank sorts earlier in CompareItemType; filled once by
    /// ItemSortOrder.
    /// </summary>
    private Dictionary<ushort, byte> m_ItemSortOrder = new Dictionary<ushort, byte>();
    /// <summary>
    /// ETAB_0 to ETAB_7 index m_Toggle; NONE means no tab has been chosen yet, and OnActive turns
    /// it into ETAB_0.
    /// </summary>
    public enum ETAB
    {
        ETAB_0 = 0,
        ETAB_1,
        ETAB_2,
        ETAB_3,
        ETAB_4,
        ETAB_5,
        ETAB_6,
        ETAB_7,
        NONE,
    }

    private ETAB m_Tab = ETAB.NONE;
    /// <summary>
    /// Sort mode that SortItem uses for the current page; tab handlers set it before calling
    /// SetInvenPage.
    /// </summary>
    private EINVENTORY_SORT m_Sort;
    /// <summary>
    /// Sort mode remembered for tab 0; it holds the enum's default value until OnSortBtn sets
    /// ItemTypeOrder, and OnTab0 restores it.
    /// </summary>
    private EINVENTORY_SORT m_SortTab0;
    /// <summary>
    /// Active type filter for ItemTypeSelect; ignored when m_SortItemSubType is non-null.
    /// </summary>
    private EITEM_TYPE[] m_SortItemType;
    /// <summary>
    /// Active subtype filter for ItemTypeSelect; when set, it alone decides which items pass.
    /// </summary>
    private EITEM_SUBTYPE[] m_SortItemSubType;

    /// <summary>
    /// Per-tab filters built in ItemSortOrder and copied into m_SortItemType or m_SortItemSubType
    /// by the tab handlers.
    /// </summary>
    private EITEM_TYPE[] m_SortItemTap0;
    private EITEM_TYPE[] m_SortItemTap1;
    private EITEM_TYPE[] m_SortItemTap2;
    private EITEM_TYPE[] m_SortItemTap3;

    /// <summary>
    /// Tabs 4 and 5 filter by subtype rather than by type.
    /// </summary>
    private EITEM_SUBTYPE[] m_SortItemTap4;

    private EITEM_SUBTYPE[] m_SortItemTap5;

    private EITEM_TYPE[] m_SortItemTap6;

    private EITEM_TYPE[] m_SortItemTap7;

    /// <summary>
    /// When true, SortItem puts occupied positions 0 to 12 in front of the normal positions;
    /// SetInvenPage recomputes it on every refresh.
    /// </summary>
    private bool m_bAddEquip;
    /// <summary>
    /// Last value given to SetShowEquip; SetInvenPage reads it only in Reforge mode on tab 2.
    /// </summary>
    private bool m_bShowEquip;
    /// <summary>
    /// Number of cells CheckList appended to the grid beyond its current size, which it removes
    /// again once the list fits in the minimum size.
    /// </summary>
    private int m_AddListCount = 0;

    /// <summary>
    /// Currently highlighted icon; it is deselected before another one is selected, so at most one
    /// stays highlighted.
    /// </summary>
    private CItemIcon2D m_SelectItemIcon;
    /// <summary>
    /// Item index of the last clicked icon that had an item; 0 after ClearItem.
    /// </summary>
    private long m_SelectItemIDX = 0;
    
    
    public CInventoryWindow()
    {
    }

    /// <summary>
    /// Shows "0 / INVEN_SLOT_MIN_SIZE" until UIReset writes real counts, then builds the
    /// placeholder cells and the sort tables.
    /// </summary>
    protected override void  InitWindow()
    {
        ushort curSlotSize = 0;
        ushort max = ConstValue.INVEN_SLOT_MIN_SIZE;
        m_PageText.text = curSlotSize.ToString() + " / " + max.ToString();


        InitData();
        // ItemSortOrder uses Dictionary.Add, which throws on a duplicate key, so it can run only
        // once per window instance.
        ItemSortOrder();
    }

    /// <summary>
    /// Empties the grid and adds INVEN_SLOT_MIN_SIZE enabled cells at position 0; SortList later
    /// writes the real positions into them.
    /// </summary>
    void InitData()
    {
        m_Grid.InitData(null);

        for (int i = 0; i < ConstValue.INVEN_SLOT_MIN_SIZE; ++i)
        {
            CInvenSlotData data = new CInvenSlotData();
            data.m_ItemSlotPos = (ushort)0;
            data.m_SlotType = CInvenSlotData.ESlotType.Enable;
            data.m_Win = this;
            m_Grid.AddItem(data, false);
        }
    }

    /// <summary>
    /// Ranks run from material 0 to alchemy 6, so with ItemTypeOrder materials come first and
    /// alchemy items last among the ranked types; a type not listed here, such as box, gets the
    /// fallback from GetItemSortOrder.
    /// </summary>
    void ItemSortOrder()
    {
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_MATERIAL, (byte)0);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_JEWEL, (byte)1);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_POTION, (byte)2);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_WEAPON, (byte)3);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_ARMOR, (byte)4);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_COSTUME, (byte)5);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_ALCHEMY, (byte)6);

        // Tab 0 runs with None or ItemTypeOrder, which ignore the filters, so it needs no type
        // list.
        m_SortItemTap0 = null;
        m_SortItemTap1 = new EITEM_TYPE[1] {EITEM_TYPE.ITEM_TYPE_MATERIAL,};
        m_SortItemTap2 = new EITEM_TYPE[3] {EITEM_TYPE.ITEM_TYPE_WEAPON,EITEM_TYPE.ITEM_TYPE_ARMOR,EITEM_TYPE.ITEM_TYPE_COSTUME,};
        m_SortItemTap3 = new EITEM_TYPE[1] {EITEM_TYPE.ITEM_TYPE_JEWEL,};
        m_SortItemTap4 = new EITEM_SUBTYPE[1] { EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_CRAFT, };
        // Subtype filter for tab 5: items pass if their subtype matches any of these five.
        m_SortItemTap5 = new EITEM_SUBTYPE[5]{   //#HAIR CUSTOMIZE : EITEM_SUBTYPE_HAIR추가
                            EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_ENHANCE,     // 600
                            EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_REFORGE,     // 602
                            EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_POLISHING,  // 603
                            EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_ENHANCEAID,      // 604
                            EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_DESCENT,          // 605  #HAIR CUSTOMIZE
                        };
        m_SortItemTap6 = new EITEM_TYPE[1] { EITEM_TYPE.ITEM_TYPE_ALCHEMY, };
        // Tab 7 lists boxes and potions together, and the type-order sort then places them by
        // their ranks.
        m_SortItemTap7 = new EITEM_TYPE[2] { EITEM_TYPE.ITEM_TYPE_BOX, EITEM_TYPE.ITEM_TYPE_POTION };
    }

    /// <summary>
    /// Looks up the rank for a type; a missing type returns NONE_SLOTPOS cast to byte, which keeps
    /// only its low 8 bits, and that value is compared with the ranks 0 to 6.
    /// </summary>
    private byte GetItemSortOrder(ushort Type)
    {
        if (m_ItemSortOrder.ContainsKey(Type))
            return m_ItemSortOrder[Type];
        return (byte)ConstValue.NONE_SLOTPOS;
    }

    /// <summary>
    /// On activation the page is refreshed first, every tab toggle is re-enabled to undo any
    /// SetTabLock, and then the tab is selected; SetTab does nothing if it is already current. On
    /// deactivation the selection, mode and equip flag are reset.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            UIReset();

            for (int i = 0; i < m_Toggle.Length; ++i)
            {
                m_Toggle[i].isEnabled = true;
            }

            if (m_Tab == ETAB.NONE)
                SetTab(ETAB.ETAB_0);
            else
                SetTab(m_Tab);
        }
        else
        {
            ClearItem();

            m_Mode = EINVENTORY_MODE.None;
            m_bAddEquip = false;
        }
    }

    public void SetActiveWindow(bool bActive, EINVENTORY_MODE Mode)
    {
        // The mode is set before activation so that OnActive's refresh and the NPC store button
        // already use it.
        SetMode(Mode);
        SetActiveWindow(bActive);
    }


    /// <summary>
    /// Drops the highlight and the remembered item index, so IsSelectItemIcon stays false until the
    /// next click.
    /// </summary>
    public void ClearItem()
    {
        if (m_SelectItemIcon != null)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }

        m_SelectItemIDX = 0;
    }

    /// <summary>
    /// Adds only those equipment positions 0 through 12 that currently hold an item, in position
    /// order.
    /// </summary>
    void SortItemEquip(List<ushort> List)
    {
        for (ushort i = 0; i < 13; ++i )
        {
            CItem item = Global.ItemMgr.FindItem(i);
            if (item != null)
                List.Add(i);
        }
    }

/// <summary>
/// Fills List with the slot positions to display. None lists every normal position in order,
/// including empty ones. ItemTypeOrder lists every normal position and then sorts. ItemTypeSelect
/// lists only the occupied positions that pass the filters and then sorts. Any other sort value
/// leaves only the equipped positions. DelLinkIcon detaches each found item's icon before the cells
/// are reassigned.
/// </summary>
void SortItem(List<ushort> List, EINVENTORY_SORT Sort, EITEM_TYPE[] Type, EITEM_SUBTYPE[] SubType, bool bEquip)
    {
        List.Clear();
        if (bEquip)
        {
            // The equipped positions are added before the switch, so the two sorting cases sort
            // them together with the normal positions by type.
            SortItemEquip(List);
        }
        switch (Sort)
        {
            case EINVENTORY_SORT.None:
                {
                    for (ushort i = ConstValue.INVEN_POS_NORMAL; i < ConstValue.INVEN_POS_NORMAL_MAX; ++i)
                    {
                        List.Add(i);

                        CItem item = Global.ItemMgr.FindItem(i);
                        if (item != null)
                        {
                            item.DelLinkIcon();
                        }
                    }
                }
                break;
            case EINVENTORY_SORT.ItemTypeOrder:
                {
                    for (ushort i = ConstValue.INVEN_POS_NORMAL; i < ConstValue.INVEN_POS_NORMAL_MAX; ++i)
                    {
                        List.Add(i);

                        CItem item = Global.ItemMgr.FindItem(i);
                        if (item != null)
                        {
                            item.DelLinkIcon();
                        }
                    }
                    // Empty positions stay in the list and CompareItemType moves them to the end,
                    // so the grid shows items first and free slots after them.
                    List.Sort((uX, uY) => CompareItemType(uX, uY));
                }
                break;
            case EINVENTORY_SORT.ItemTypeSelect:
                {
                    for (ushort i = ConstValue.INVEN_POS_NORMAL; i < ConstValue.INVEN_POS_NORMAL_MAX; ++i)
                    {
                        CItem item = Global.ItemMgr.FindItem(i);
                        if (item != null)
                        {
                            item.DelLinkIcon();

                            // A position is added only if its item passes; empty positions are
                            // skipped entirely in this mode.
                            bool bSort = false;
                            if (Type != null)
                            {
                                for (int loop = 0; loop < Type.Length; ++loop)
                                {
                                    if ((ushort)Type[loop] == item.ItemDef.Value.Type)
                                    {
                                        bSort = true;
                                        break;
                                    }
                                }

                            }

                            // A subtype filter overrides the type result: bSort is reset to false
                            // and set again only by a subtype match. With both filters null
                            // nothing passes, which leaves an empty page.
                            if (SubType != null)
                            {
                                bSort = false;
                                for (int loop = 0; loop < SubType.Length; ++loop)
                                {
                                    if ((ushort)SubType[loop] == item.ItemDef.Value.SubType)
                                    {
                                        bSort = true;
                                        break;
                                    }
                                }
                            }

                            if (bSort)
                            {
                                List.Add(i);
                            }
                        }
                    }

                    List.Sort((uX, uY) => CompareItemType(uX, uY));
                }
                break;
        }
    }

    /// <summary>
    /// Orders positions for List.Sort. Empty positions go after occupied ones, and two empty
    /// positions go by position number. Occupied ones go by type rank, then by SubType, then by
    /// m_SlotPos. Example: a material (rank 0) against a weapon (rank 3) returns -1, so the
    /// material comes first; two jewels with subtypes 602 and 600 return 1 for the 602 one, so the
    /// 600 one comes first.
    /// </summary>
    int CompareItemType(ushort uX, ushort uY)
    {
        CItem tX = Global.ItemMgr.FindItem(uX);
        CItem tY = Global.ItemMgr.FindItem(uY);

        if (tX == null && tY == null)
        {
            if (uX > uY)
                return 1;
            else if (uX == uY)
                return 0;
            else
                return -1;
        }

        if (tX == null)
        {
            return 1;
        }

        if (tY == null)
        {
            return -1;
        }

        if (GetItemSortOrder(tX.ItemDef.Value.Type) > GetItemSortOrder(tY.ItemDef.Value.Type))
            return 1;
        else if (GetItemSortOrder(tX.ItemDef.Value.Type) == GetItemSortOrder(tY.ItemDef.Value.Type))
        {
            if (tX.ItemDef.Value.SubType > tY.ItemDef.Value.SubType)
                return 1;
            else if (tX.ItemDef.Value.SubType == tY.ItemDef.Value.SubType)
            {
                if (tX.m_SlotPos > tY.m_SlotPos)
                    return 1;
                else if (tX.m_SlotPos == tY.m_SlotPos)
                    return 0;
                else
                    return -1;
            }
            else
                return -1;
        }
        else
        {
            return -1;
        }
    }


    /// <summary>
    /// Only tab 2 can include equipped items. Enhanced, Craft and Polishing always include them,
    /// Reforge follows m_bShowEquip, and every other mode excludes them. This overrides whatever
    /// SetShowEquip put in m_bAddEquip.
    /// </summary>
    public void SetInvenPage()
    {
        if (m_Tab == ETAB.ETAB_2)
        {
            switch (m_Mode)
            {
                case EINVENTORY_MODE.Enhanced:
                    m_bAddEquip = true;
                    break;
                case EINVENTORY_MODE.Reforge:
                    m_bAddEquip = m_bShowEquip;
                    break;
                case EINVENTORY_MODE.Craft:
                    m_bAddEquip = true;
                    break;
                case EINVENTORY_MODE.Polishing:
                    m_bAddEquip = true;
                    break;
                case EINVENTORY_MODE.Decompose:
                case EINVENTORY_MODE.Alchemy:
                case EINVENTORY_MODE.Descent:
                default:
                    m_bAddEquip = false;
                    break;
            }
        }
        else
        {
            m_bAddEquip = false;
        }

        SortList();
        // Cell data is changed in place by SortList, so the grid must be told to redraw every cell
        // afterwards.
        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Clears every visible cell, takes the position list (reusing the tab-0 cache when it is
    /// filled), resizes the grid and copies list entry i into cell i. Cells past the end of the
    /// list become Free on tab 0 and Default on other tabs. Every cell must be a CInvenSlotCell,
    /// because the cast result is used without a null check.
    /// </summary>
    public void SortList()
    {
        UIReuseScrollViewCell[] ListData = m_Grid.CellListData;
        if (ListData != null)
        {
            for (int i = 0; i < ListData.Length; ++i)
            {
                CInvenSlotCell Cell = ListData[i] as CInvenSlotCell;
                Cell.ItemClear();
            }
        }

        List<ushort> List = null;
        if (m_Tab == ETAB.ETAB_0)
        {
            if (m_InvenSlot.Count == 0)
            {
                SortItem(m_InvenSlot, m_Sort, m_SortItemType, m_SortItemSubType, m_bAddEquip);
            }
            List = m_InvenSlot;
        }
        else
        {
            SortItem(m_InvenSlotSort, m_Sort, m_SortItemType, m_SortItemSubType, m_bAddEquip);
            List = m_InvenSlotSort;
        }

        CheckList(List);

        for (int i = 0; i < m_Grid.MaxCellData; ++i)
        {
            CInvenSlotData data = m_Grid.GetCellData(i) as CInvenSlotData;

            if (List.Count > i)
            {
                data.m_ItemSlotPos = List[i];
                data.m_SlotType = CInvenSlotData.ESlotType.Enable;
            }
            else
            {
                data.m_ItemSlotPos = 0;
                data.m_SlotType = (m_Tab == ETAB.ETAB_0) ? CInvenSlotData.ESlotType.Free : CInvenSlotData.ESlotType.Default;
            }

            // On tab 0, cell i is treated as normal position INVEN_POS_NORMAL + i, so cells at or
            // past InvenMaxSize are locked even if the list gave them a position. For example, if
            // InvenMaxSize were INVEN_POS_NORMAL + 40, cells 40 and up would be Lock.
            if (m_Tab == ETAB.ETAB_0)
            {
                if (i + ConstValue.INVEN_POS_NORMAL >= Global.ItemMgr.InvenMaxSize)
                    data.m_SlotType = CInvenSlotData.ESlotType.Lock;
            }
        }
    }

    /// <summary>
    /// Asks each visible cell to refresh its own lock state; every cell must be a CInvenSlotCell.
    /// </summary>
    void UpdateInvenLock()
    {
        UIReuseScrollViewCell[] ListData = m_Grid.CellListData;
        if (ListData != null)
        {
            for (int i = 0; i < ListData.Length; ++i)
            {
                CInvenSlotCell Cell = ListData[i] as CInvenSlotCell;
                Cell.UpdateLock();
            }
        }
    }

    /// <summary>
    /// Makes the grid as long as the list once the list exceeds the minimum size. Example: with 60
    /// cells and 75 positions, m_AddListCount is 15 and cells with placeholder positions 60 to 74
    /// are added, which SortList overwrites straight after. When the list fits in the minimum size
    /// again, that many cells are removed from the end.
    /// </summary>
    void CheckList(List<ushort> List)
    {
        if ((int)ConstValue.INVEN_SLOT_MIN_SIZE < List.Count)
        {
            m_AddListCount = Math.Max(List.Count - m_Grid.MaxCellData, 0);
            for (int loop = 0; loop < m_AddListCount; ++loop)
            {
                CInvenSlotData data = new CInvenSlotData();
                data.m_ItemSlotPos = (ushort)(m_Grid.MaxCellData + loop);
                data.m_SlotType = CInvenSlotData.ESlotType.Enable;
                data.m_Win = this;
                m_Grid.AddItem(data, false);
            }
        }
        else
        {
            if (m_AddListCount > 0)
            {
                for (int loop = 0; loop < m_AddListCount; ++loop)
                {
                    // The index is re-read on each pass, so every iteration removes whatever cell
                    // is currently last.
                    IReuseCellData data = m_Grid.GetCellData(m_Grid.MaxCellData - 1);
                    m_Grid.RemoveItem(data, false);
                }
                m_AddListCount = 0;
            }
        }
    }

    /// <summary>
    /// Refreshes the page, then counts the occupied normal positions for the label. The denominator
    /// is the usable capacity, InvenMaxSize minus INVEN_POS_NORMAL, while the count scans up to
    /// INVEN_POS_NORMAL_MAX.
    /// </summary>
    public void UIReset()
    {
        SetInvenPage();
        ushort Cnt = 0;
        ushort AllCnt = (ushort)(Global.ItemMgr.InvenMaxSize - ConstValue.INVEN_POS_NORMAL);

        for (ushort i = ConstValue.INVEN_POS_NORMAL; i < ConstValue.INVEN_POS_NORMAL_MAX; ++i)
        {
            CItem item = Global.ItemMgr.FindItem(i);
            if (item != null)
            {
                Cnt++;
            }
        }
        m_PageText.text = Cnt.ToString() + " / " + AllCnt.ToString();
    }

    /// <summary>
    /// Active only on tab 0. Clearing the cache forces SortList to rebuild it, and storing
    /// ItemTypeOrder in m_SortTab0 keeps the type order when tab 0 is selected again.
    /// </summary>
    public void OnSortBtn()
    {
        if (m_Tab !=ETAB.ETAB_0)
            return;

        m_InvenSlot.Clear();
        m_SortTab0 = EINVENTORY_SORT.ItemTypeOrder;
        m_Sort = m_SortTab0;
        m_SortItemType = m_SortItemTap0;

        SetInvenPage();
    }

    /// <summary>
    /// Blocked while the hero is in item-stop state. A non-VIP or non-VIP_SLIVER player loses the
    /// button instead. Otherwise the NPC tied to VIP function 2 is looked up, and the network is
    /// locked for NPC traffic before its shop list is requested.
    /// </summary>
    public void OnNpcStoreBtn()
    {
        if (Global.HERO.ObjectState.IsItemStop)
            return;

        if (!Global.VipMgr.IsVip() || Global.VipMgr.GetVipType() != EVIP_TYPE.VIP_SLIVER)
        {
            m_NpcStoreBtn.gameObject.SetActive(false);
            return;
        }

        ushort NpcID = Global.DataMgr.GetVIPNpcFuncByType(2);
        if (NpcID != ConstValue.INVALID_NPC_ID)
        {
            Global.NetworkMgr.NetLock(ENET_LOCK.NPC);
            Global.NetworkMgr.ReqNpcShopItemList(0, NpcID);
        }
    }

	/// <summary>
	/// Each tab handler acts only when a toggle triggered it and that toggle is now on, so a toggle
	/// switching off changes nothing. Tab 0 restores its remembered sort, clears both filters,
	/// keeps the scroll position and shows the sort button.
	/// </summary>
	public void OnTab0()
	{
		if( UIToggle.current == null )
			return;

		if ( UIToggle.current.value == false)
			return;

        m_Tab = ETAB.ETAB_0;
        m_Sort = m_SortTab0;
        m_SortItemType = m_SortItemTap0;
        m_SortItemSubType = null;

        SetInvenPage();
        m_SortBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Tab 1 lists material items only, scrolled back to the top; the sort button is hidden on
    /// every tab except 0.
    /// </summary>
    public void OnTab1()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_Tab = ETAB.ETAB_1;
        m_SortItemType = m_SortItemTap1;
        m_SortItemSubType = null;

        m_Sort = EINVENTORY_SORT.ItemTypeSelect;
        m_ScrollBar.value = 0;
        SetInvenPage();
        m_SortBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tab 2 lists weapons, armor and costumes; SetInvenPage decides from the mode whether equipped
    /// ones are included.
    /// </summary>
    public void OnTab2()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_Tab = ETAB.ETAB_2;
        m_Sort = EINVENTORY_SORT.ItemTypeSelect;
        m_SortItemType = m_SortItemTap2;
        m_SortItemSubType = null;
        m_ScrollBar.value = 0;
        SetInvenPage();
        m_SortBtn.gameObject.SetActive(false);
    }

    public void OnTab3()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_Tab = ETAB.ETAB_3;
        m_Sort = EINVENTORY_SORT.ItemTypeSelect;
        m_SortItemType = m_SortItemTap3;
        m_SortItemSubType = null;
        m_ScrollBar.value = 0;
        SetInvenPage();
        m_SortBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tab 4 clears the type filter and filters by the craft-jewel subtype alone.
    /// </summary>
    public void OnTab4()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_Tab = ETAB.ETAB_4;
        m_Sort = EINVENTORY_SORT.ItemTypeSelect;
        m_SortItemType = null;
        m_SortItemSubType = m_SortItemTap4;
        m_ScrollBar.value = 0;
        SetInvenPage();
        m_SortBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tab 5 filters by the five jewel subtypes in m_SortItemTap5, ignoring type.
    /// </summary>
    public void OnTab5()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_Tab = ETAB.ETAB_5;
        m_Sort = EINVENTORY_SORT.ItemTypeSelect;
        m_SortItemType = null;
        m_SortItemSubType = m_SortItemTap5;
        m_ScrollBar.value = 0;
        SetInvenPage();
        m_SortBtn.gameObject.SetActive(false);
    }

    public void OnTab6()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_Tab = ETAB.ETAB_6;
        m_Sort = EINVENTORY_SORT.ItemTypeSelect;
        m_SortItemType = m_SortItemTap6;
        m_SortItemSubType = null;
        m_ScrollBar.value = 0;
        SetInvenPage();
        m_SortBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tab 7 lists boxes and potions.
    /// </summary>
    public void OnTab7()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_Tab = ETAB.ETAB_7;
        m_Sort = EINVENTORY_SORT.ItemTypeSelect;
        m_SortItemType = m_SortItemTap7;
        m_SortItemSubType = null;
        m_ScrollBar.value = 0;
        SetInvenPage();
        m_SortBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles whose index appears in Tabs get isEnabled = Value and all others get the opposite.
    /// Example: Tabs = {ETAB_2} with Value true enables only tab 2, and an empty Tabs array sets
    /// every toggle to !Value.
    /// </summary>
    public void SetTabLock(ETAB[] Tabs, bool Value)
    {
        bool going = false;
        for (int i = 0; i < m_Toggle.Length; i++)
        {
            going = false;
            for (int j = 0; j < Tabs.Length; j++)
            {
                if (i == (int)Tabs[j])
                {
                    going = true;
                    break;
                }
            }

            if (going)
            {
                m_Toggle[i].isEnabled = Value;
            }
            else
            {
                m_Toggle[i].isEnabled = !Value;
            }
        }
    }

    /// <summary>
    /// Does nothing when Tab is already current. Otherwise it turns every toggle off and the chosen
    /// one on. Tab must index m_Toggle, so NONE is not a valid argument.
    /// </summary>
    public void SetTab(ETAB Tab)
    {
        if (m_Tab == Tab) return;
        m_Tab = Tab;

        for (int i = 0; i < m_Toggle.Length; ++i)
        {
            m_Toggle[i].value = false;
        }

        m_Toggle[(int)m_Tab].value = true;
    }

    /// <summary>
    /// Only stores the flag and sets m_bAddEquip for the current tab; it does not refresh the page,
    /// and the next SetInvenPage recomputes m_bAddEquip from the mode.
    /// </summary>
    public void SetShowEquip(bool bShow)
    {
        if (bShow && m_Tab == ETAB.ETAB_2)
            m_bAddEquip = true;
        else
            m_bAddEquip = false;

        m_bShowEquip = bShow;
    }

    /// <summary>
    /// Finds the visible cell showing the item's slot position and returns its icon's world
    /// position, or Vector3.one when no visible cell shows it.
    /// </summary>
    public Vector3 InvenItemPos(CItem Item)
    {
        UIReuseScrollViewCell[] ListData = m_Grid.CellListData;
        if (ListData != null)
        {
            for (int i = 0; i < ListData.Length; ++i)
            {
                CInvenSlotCell Cell = ListData[i] as CInvenSlotCell;
                if (Cell.m_Data.m_ItemSlotPos == Item.m_SlotPos)
                    return Cell.m_Icon.transform.position;
            }
        }
        return Vector3.one;
    }

    public void SetSelectItemIcon(CItemIcon2D Icon)
    {
        m_SelectItemIcon = Icon;
    }

    /// <summary>
    /// Compares against the index stored by the last click; after ClearItem only an IDX of 0
    /// matches.
    /// </summary>
    public bool IsSelectItemIcon(long IDX)
    {
        if (m_SelectItemIDX == IDX)
            return true;

        return false;
    }

    /// <summary>
    /// Moves the highlight to the clicked icon and then dispatches on the mode; with None or any
    /// unlisted mode the click only selects. The icon must be a CItemIcon2D, because the cast
    /// result is used directly. An icon without an item keeps the previously stored index.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        if (m_SelectItemIcon != null)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }

        m_SelectItemIcon = Icon as CItemIcon2D;
		m_SelectItemIcon.SetSelect(true);

		if ( m_SelectItemIcon.m_Item != null )
			m_SelectItemIDX = m_SelectItemIcon.m_Item.m_IDX;

        switch (m_Mode)
        {
            case EINVENTORY_MODE.Use:
                IconClickUseMode();
                break;
            case EINVENTORY_MODE.Buy:
                IconClickBuyMode();
                break;
            case EINVENTORY_MODE.Sell:
                IconClickSellMode();
                break;
            case EINVENTORY_MODE.Craft:
                IconClickCraftMode();
                break;
            case EINVENTORY_MODE.Enhanced:
                IconClickEnhancedMode();
                break;
            case EINVENTORY_MODE.Reforge:
                IconClickReforgeMode();
                break;
            case EINVENTORY_MODE.Polishing:
                IconClickPolishingMode();
                break;
            case EINVENTORY_MODE.Decompose:
                IconClickDecomposeMode();
                break;
            case EINVENTORY_MODE.Alchemy:
                IconClickAlchemyMode();
                break;
            case EINVENTORY_MODE.Descent:
                IconClickDescentMode();
                break;
        }
    }

    void IconClickUseMode()
    {
        // The mask is 1 shifted left by the USEABLE enum value; for example, a value of 3 gives
        // mask 8, and the test is on that one bit of Attrib.
        if ((m_SelectItemIcon.m_Item.ItemDef.Value.Attrib & ((uint)(1<<(int)EITEM_ATTRIB.USEABLE))) == 0)
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE, false, 0);
        }
        else
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
        }
    }

    void IconClickBuyMode()
    {
        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
    }

    /// <summary>
    /// Shows the item tooltip and, if the item is not locked and the NPC store window is open and
    /// active, adds the item to the store's sell list.
    /// </summary>
    void IconClickSellMode()
    {
		if( null == m_SelectItemIcon )
			return;

		if( null == m_SelectItemIcon.m_Item )
			return;

        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);

        if (m_SelectItemIcon.m_Item.IsLock() == false)
        {
            CNpcStoreWindow npcStore = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
            if (null != npcStore && npcStore.IsActive())
            {
                npcStore.AddSellItem(m_SelectItemIcon.m_Item);
            }
        }
    }

    /// <summary>
    /// Without an active workshop window the click does nothing beyond selection. ENHANCEAID jewels
    /// go into the rate-item slot, and every other item becomes the item to enhance.
    /// </summary>
    void IconClickEnhancedMode()
    {
        CItemWorkshopWindow Win = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (Win != null)
        {
            if (m_SelectItemIcon.m_Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.ITEM_TYPE_JEWEL
                && m_SelectItemIcon.m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_ENHANCEAID)  // (604) 확률 증가 아이템
            {
                Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
                Win.Enhanced.SetRateItem(m_SelectItemIcon.m_Item);
            }
            else
            {
                Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
                Win.Enhanced.SetItem(m_SelectItemIcon.m_Item);
            }
        }
    }

    void IconClickReforgeMode()
    {
        CItemWorkshopWindow Win = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (Win != null)
        {
            // The first item picked is the one to reforge; the ones after it feed it as materials.
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
            // Materials are handed over as the icon, while the reforge target goes to the workshop
            // window's SetItem rather than to the Reforge panel.
            if (Win.Reforge.IsSetReforgeItem())
                Win.Reforge.SelectMaterialItem(m_SelectItemIcon);
            else
                Win.SetItem(m_SelectItemIcon.m_Item);
        }
    }

    /// <summary>
    /// Craft jewels are never placed by this click; they only show a CRAFTATTACH tooltip once a
    /// craft target is set, or a plain view tooltip otherwise. Any other item becomes the craft
    /// target.
    /// </summary>
    void IconClickCraftMode()
    {
        CItemWorkshopWindow Win = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (Win != null)
        {
            if (m_SelectItemIcon.m_Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.ITEM_TYPE_JEWEL 
                && m_SelectItemIcon.m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_CRAFT)
            {
                if (Win.Craft.IsSetItem())
                {
                    Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.CRAFTATTACH, false, 0);
                }
                else
                {
                    Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
                }
            }
            else
            {
                Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
                Win.Craft.SetItem(m_SelectItemIcon.m_Item);
            }
        }
    }

    /// <summary>
    /// Shows the tooltip and passes the item to the polishing panel, only while the workshop window
    /// is active.
    /// </summary>
    void IconClickPolishingMode()
    {
        CItemWorkshopWindow Win = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (Win != null)
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
            Win.Polishing.SetItem(m_SelectItemIcon.m_Item);
        }
    }

    /// <summary>
    /// Same as polishing, but the item goes to the decompose panel.
    /// </summary>
    void IconClickDecomposeMode()
    {
        CItemWorkshopWindow Win = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (Win != null)
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
            Win.Decompose.SetItem(m_SelectItemIcon.m_Item);
        }
    }

    /// <summary>
    /// Alchemy mode only shows the item's tooltip.
    /// </summary>
    void IconClickAlchemyMode()
    {
        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
    }

    /// <summary>
    /// Works only while the descent panel is active. Clicking the item already placed as the
    /// descent target or as the material clears that slot; any other item opens the DESCENT
    /// tooltip.
    /// </summary>
    void IconClickDescentMode()
    {
        CItemWorkshopWindow Win = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null != Win && Win.Descent.IsActive())
        {
            if (Win.Descent.IsDescentItem(m_SelectItemIcon.m_Item))
            {
                Win.Descent.ClearDescentIcon();
            }
            else if (Win.Descent.IsMaterialItem(m_SelectItemIcon.m_Item))
            {
                Win.Descent.ClearMaterialIcon();
            }
            else
            {
                Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.DESCENT, false, 0);
            }
        }
    }

    /// <summary>
    /// Changing the mode also re-checks whether the NPC store button may show.
    /// </summary>
    public void SetMode(EINVENTORY_MODE Mode)
    {
        m_Mode = Mode;
        SetNpcStoreBtn();
    }

    /// <summary>
    /// The button starts hidden and is shown and enabled only when the hero exists, is a VIP of
    /// type VIP_SLIVER and is not in item-stop state.
    /// </summary>
    void SetNpcStoreBtn()
    {
        m_NpcStoreBtn.gameObject.SetActive(false);

        if (Global.HERO != null && Global.VipMgr.IsVip() && Global.HERO.ObjectState.IsItemStop == false)
        {
            if (Global.VipMgr.GetVipType() == EVIP_TYPE.VIP_SLIVER)
            {
                m_NpcStoreBtn.gameObject.SetActive(true);
                m_NpcStoreBtn.isEnabled = true;
            }
        }
    }

    public EINVENTORY_MODE GetMode()
    {
        return m_Mode;
    }

    /// <summary>
    /// Re-applies the hero's state limits. In item-stop state it hides the tooltip and drops the
    /// highlight, but m_SelectItemIDX is kept, so IsSelectItemIcon can still match. Every cell's
    /// lock and the store button are then refreshed, and the sort button ends up shown on tab 0 and
    /// hidden elsewhere.
    /// </summary>
    public void CheckStateLimit()
    {
        if (Global.HERO != null)
        {
            if (Global.HERO.ObjectState.IsItemStop)
            {
                Global.ItemMgr.HideToolTip();
                if (m_SelectItemIcon != null)
                {
                    m_SelectItemIcon.SetSelect(false);
                    m_SelectItemIcon = null;
                }
                m_SortBtn.gameObject.SetActive(false);
            }

            UpdateInvenLock();
            SetNpcStoreBtn();

            if (m_Tab == ETAB.ETAB_0)
                m_SortBtn.gameObject.SetActive(true);
            else
                m_SortBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Walks only the tab-0 cache, so items shown only on other tabs are not marked; items whose
    /// definition id is 0 are skipped.
    /// </summary>
    public void MarkCollect()
    {
        for (int loop = 0; loop < m_InvenSlot.Count; ++loop)
        {
            CItem item = Global.ItemMgr.FindItem(m_InvenSlot[loop]);
            if (item != null)
            {
                if (item.m_ItemDefID != 0)
                    Global.AssetBundleMgr.MarkTexture(item.ItemDef.Value.IconId);
            }
        }
    }

    /// <summary>
    /// Returns the GameObject of the visible cell showing the item's slot position, or null when
    /// none does; the guide steps use it to locate their targets.
    /// </summary>
    GameObject GetInvenItem(CItem Item)
    {
        UIReuseScrollViewCell[] ListData = m_Grid.CellListData;
        if (ListData != null)
        {
            for (int i = 0; i < ListData.Length; ++i)
            {
                CInvenSlotCell Cell = ListData[i] as CInvenSlotCell;
                if (Cell.m_Data.m_ItemSlotPos == Item.m_SlotPos)
                    return Cell.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Clicks the first of the first MaxCellList cells whose icon holds an item with definition id
    /// ItemID, as if the player had tapped it. CellListData must be non-null and have at least
    /// MaxCellList entries.
    /// </summary>
    public void GuideClickItem(ushort ItemID)
    {
        UIReuseScrollViewCell[] ListData = m_Grid.CellListData;
        for (int i = 0; i < m_Grid.MaxCellList; ++i)
        {
            CInvenSlotCell InvenSlotCell = ListData[i].GetComponent<CInvenSlotCell>();

            if (InvenSlotCell != null
                && InvenSlotCell.m_Icon != null
                && InvenSlotCell.m_Icon.m_Item != null
                && InvenSlotCell.m_Icon.m_Item.m_ItemDefID == ItemID)
            {
                InvenSlotCell.OnIconClick(InvenSlotCell.m_Icon);
                break;
            }
        }
    }

    /// <summary>
    /// Added to the Tab2 toggle by EnableGuide; it advances the guide once tab 2 turns on. The
    /// guide window must be active, because its result is used without a null check.
    /// </summary>
    public void OnGuideTap2()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        CGuideWindow Guide = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        Guide.OnNextStep();
    }

    /// <summary>
    /// Switches to the tab-0 list through its toggle, where the guide steps turn a slot position
    /// into a grid position.
    /// </summary>
    void CheckTab0()
    {
        if (m_Tab != ETAB.ETAB_0)
            m_Toggle0.value = true;
    }

    /// <summary>
    /// Prepares one guide step: it scrolls the grid to the target, returns the target object,
    /// widget and button through the out parameters, and hooks the caller's callback. It returns
    /// false as soon as a lookup fails. The outs are nulled first, so an early return leaves any
    /// not yet found as null.
    /// </summary>
    public bool EnableGuide(EGUIDE_STEP curStep, ushort ItemID, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget, out UIButton UB)
    {
        if (m_Grid.MaxCellList < ConstValue.INVEN_POS_MOVE_VALUE)
            m_Grid.SetPostion(0);

        go = null;
        widget = null;
        UB = null;

        switch (curStep)
        {
            case EGUIDE_STEP.Equipment_UI_Inventory_Open:
            case EGUIDE_STEP.QuickSlot_UI_Inventory_Open:
                {
                    CheckTab0();

                    CItem item = Global.ItemMgr.FindItemByItemDefId(ItemID);

                    if (item == null)
                    {
                        Debug.LogWarning("Item == null");
                        return false;
                    }

                    // The grid is scrolled only when it has more cells than INVEN_POS_MOVE_VALUE.
                    // The position is the slot minus INVEN_POS_NORMAL, so an item in slot
                    // INVEN_POS_NORMAL + 5 scrolls to position 5.
                    if (m_Grid.MaxCellList > ConstValue.INVEN_POS_MOVE_VALUE)
                    {
                        int pos = item.m_SlotPos;
                        pos -= ConstValue.INVEN_POS_NORMAL;
                        m_Grid.SetPostion(pos);
                    }

                    go = GetInvenItem(item);
                    if (go == null)
                    {
                        Debug.LogWarning("go == null");
                        return false;
                    }


                    widget = go.transform.GetComponentInChildren<UIWidget>();

                    Transform trfItemIcon2D = go.transform.FindChild("Back/ItemIcon2D(Clone)");
                    if (trfItemIcon2D == null)
                    {
                        Debug.LogWarning("Back/ItemIcon2D(Clone) == null");
                        return false;
                    }

                    UB = trfItemIcon2D.GetComponent<UIButton>();
                    if (UB != null)
                    {
                        // The callback is added only while the button has exactly one handler, so
                        // repeated calls never stack callbacks, and DisableGuide removes the added
                        // one at index 1.
                        if (UB.onClick.Count == 1)
                        {
                            EventDelegate EventDele = new EventDelegate(target, FunctionName);
                            UB.onClick.Add(EventDele);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                break;

            // The equip-button steps point the guide at the Tab2 toggle and hook OnGuideTap2 to
            // it, again only while it has a single handler.
            case EGUIDE_STEP.Item_Enhanced_UI_Inventory_EquipButton:
            case EGUIDE_STEP.Item_Decompose_UI_Inventory_EquipButton:
                {
                    CheckTab0();

                    Transform Tap = base.transform.FindChild("WindowBack/Tab/Tab2");
                    if (Tap == null)
                    {
                        Debug.LogWarning("WindowBack/Tab/Tab2 == null");
                        return false;
                    }

                    widget = Tap.GetComponentInChildren<UIWidget>();

                    UIToggle Toggle = Tap.GetComponent<UIToggle>();
                    if (Toggle != null)
                    {
                        if (Toggle.onChange.Count == 1)
                        {
                            EventDelegate EventDele = new EventDelegate(this, "OnGuideTap2");
                            Toggle.onChange.Add(EventDele);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                break;

            // The passed ItemID is replaced by the id of the equipped right-hand weapon or,
            // without one, by a weapon found by FindItemByItemEquipType. That item is then looked
            // up including equipped slots and scrolled to.
            case EGUIDE_STEP.Item_Enhanced_UI_Inventory_EquipButton_Wait:
                {
                    CEquipItemInfo.CItemInfo Info = Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
                    if (Info != null)
                    {
                        ItemID = Info.Def.Value.Id;
                    }
                    else
                    {
                        CItem temp = Global.ItemMgr.FindItemByItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);
                        if (temp == null)
                        {
                            Debug.LogWarning("item == null");
                            return false;
                        }

                        ItemID = temp.ItemDef.Value.Id;
                    }

                    CItem item = Global.ItemMgr.FindItemByItemDefIdWithEquip(ItemID);
                    if (item == null)
                    {
                        Debug.LogWarning("Item == null");
                        return false;
                    }

                    if (m_Grid.MaxCellList > ConstValue.INVEN_POS_MOVE_VALUE)
                    {
                        int pos = item.m_SlotPos;
                        pos -= ConstValue.INVEN_POS_NORMAL;
                        m_Grid.SetPostion(pos);
                    }
                }
                break;

            // Same weapon choice as the wait step, but it also returns the item's cell, widget and
            // icon button and hooks the caller's callback.
            case EGUIDE_STEP.Item_Enhanced_UI_Inventory_Click_Item:
                {
                    CEquipItemInfo.CItemInfo Info = Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
                    if (Info != null)
                    {
                        ItemID = Info.Def.Value.Id;
                    }
                    else
                    {
                        CItem temp = Global.ItemMgr.FindItemByItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);
                        if (temp == null)
                        {
                            Debug.LogWarning("item == null");
                            return false;
                        }

                        ItemID = temp.ItemDef.Value.Id;
                    }

                    CItem item = Global.ItemMgr.FindItemByItemDefIdWithEquip(ItemID);
                    if (item == null)
                    {
                        Debug.LogError("Item == null");
                        return false;
                    }

                    go = GetInvenItem(item);
                    if (go == null)
                    {
                        Debug.LogWarning("go == null");
                        return false;
                    }

                    widget = go.transform.GetComponentInChildren<UIWidget>();
                    if (widget == null)
                    {
                        Debug.LogWarning("widget == null");
                        return false;
                    }

                    Transform trfItemIcon2D = go.transform.FindChild("Back/ItemIcon2D(Clone)");
                    if (trfItemIcon2D == null)
                    {
                        Debug.LogWarning("Back/ItemIcon2D(Clone) == null");
                        return false;
                    }

                    UB = trfItemIcon2D.GetComponent<UIButton>();
                    if (UB != null)
                    {
                        if (UB.onClick.Count == 1)
                        {
                            EventDelegate EventDele = new EventDelegate(target, FunctionName);
                            UB.onClick.Add(EventDele);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                break;

            // When the grid is long enough, it scrolls to the item and then switches the filter to
            // the tab-2 list directly, leaving m_Tab and the toggles unchanged.
            case EGUIDE_STEP.Item_Decompose_UI_Inventory_EquipButton_Wait:
                {
                    CItem item = Global.ItemMgr.FindItemByItemDefId(ItemID);
                    if (item == null)
                    {
                        Debug.LogWarning("Item == null");
                        return false;
                    }

                    if (m_Grid.MaxCellList > ConstValue.INVEN_POS_MOVE_VALUE)
                    {
                        int pos = item.m_SlotPos;
                        pos -= ConstValue.INVEN_POS_NORMAL;
                        m_Grid.SetPostion(pos);

                        m_Sort = EINVENTORY_SORT.ItemTypeSelect;
                        m_SortItemType = m_SortItemTap2;
                        m_ScrollBar.value = 0;
                        SetInvenPage();
                    }
                }
                break;

            // Returns the cell, widget and icon button of the item with definition id ItemID and
            // hooks the callback, as in the equipment click step.
            case EGUIDE_STEP.Item_Decompose_UI_Inventory_Click_Item:
                {
                    CItem item = Global.ItemMgr.FindItemByItemDefId(ItemID);
                    if (item == null)
                    {
                        Debug.LogWarning("Item == null");
                        return false;
                    }

                    go = GetInvenItem(item);
                    if (go == null)
                    {
                        Debug.LogWarning("go == null");
                        return false;
                    }

                    widget = go.transform.GetComponentInChildren<UIWidget>();
                    if (widget == null)
                    {
                        Debug.LogWarning("widget == null");
                        return false;
                    }

                    Transform trfItemIcon2D = go.transform.FindChild("Back/ItemIcon2D(Clone)");
                    if (trfItemIcon2D == null)
                    {
                        Debug.LogWarning("Back/ItemIcon2D(Clone) == null");
                        return false;
                    }

                    UB = trfItemIcon2D.GetComponent<UIButton>();
                    if (UB != null)
                    {
                        if (UB.onClick.Count == 1)
                        {
                            EventDelegate EventDele = new EventDelegate(target, FunctionName);
                            UB.onClick.Add(EventDele);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                break;

            default:
                {
                    Debug.LogError("Out of Range..." + curStep.ToString());
                    return false;
                }
        }

        return true;
    }

    /// <summary>
    /// Reverses EnableGuide. The wait steps drop the handler at index 1 from the Tab2 toggle. Any
    /// other step drops index 1 from the given button's onClick and clears the caller's reference
    /// through ref. Only the added handler is removed; the handler at index 0 stays.
    /// </summary>
    public void DisableGuide(EGUIDE_STEP curStep, ref UIButton UB)
    {
        switch (curStep)
        {
            case EGUIDE_STEP.Item_Enhanced_UI_Inventory_EquipButton_Wait:
            case EGUIDE_STEP.Item_Decompose_UI_Inventory_EquipButton_Wait:
                {
                    Transform Tap = base.transform.FindChild("WindowBack/Tab/Tab2");
                    if (Tap == null)
                    {
                        Debug.LogWarning("WindowBack/Tab/Tab2 == null");
                        return;
                    }

                    UIToggle Toggle = Tap.GetComponent<UIToggle>();
                    if (Toggle != null)
                    {
                        if (Toggle.onChange.Count != 1)
                        {
                            Toggle.onChange.RemoveAt(1);
                        }
                    }
                }
                break;
            default:
                if (UB != null)
                {
                    if (UB.onClick.Count != 1)
                    {
                        UB.onClick.RemoveAt(1);
                    }

                    UB = null;
                }
                break;
        }
    }
}
