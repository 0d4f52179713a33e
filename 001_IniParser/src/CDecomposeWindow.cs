/*
 * Queues inventory items for decomposition in a fixed set of slots and shows the summed reward
 * range in a reusable grid. SetItem asks for confirmation when the item has options;
 * SetDecomposeItem then locks the item, shows its icon and adds its decompose, enhance and reforge
 * rewards to the grid. Clicking an icon reverses this through DelItem and DeleteDecomposeResult.
 * Rows are merged by reward id and type, so adding and removing an item must see the same tables
 * and levels or the totals drift. OnBtnDecompose checks inventory room and the item network lock
 * before sending the slot positions of every queued item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CDecomposeWindow : CWindow
{
    public UIReuseGrid m_Grid;

    /// <summary>
    /// One icon and one item slot per position, so the number of positions fixes how many items can
    /// be queued at once.
    /// </summary>
    public GameObject[] m_IconPos;
    public UIButton m_DecomposeBtn;

    /// <summary>
    /// m_Item[i] is the item queued in slot i, or null; m_ItemIcon[i].Data holds i when the slot is
    /// filled and ushort.MaxValue when it is empty.
    /// </summary>
    private CItem[] m_Item;
    private CIcon2D[] m_ItemIcon;

    protected override void InitWindow()
    {
        m_Grid.InitData(null);

        if (m_ItemIcon == null)
        {
            // Both arrays are sized to the number of icon positions.
            m_ItemIcon = new CIcon2D[m_IconPos.Length];
        }

        if (m_Item == null)
        {
            m_Item = new CItem[m_IconPos.Length];
        }

        for (int i = 0; i < m_IconPos.Length; ++i)
        {
            m_ItemIcon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], this, "OnIconClick").GetComponent<CIcon2D>();
            // MaxValue marks an empty icon, so DelItem ignores a click on it.
            m_ItemIcon[i].Data = ushort.MaxValue;
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == false)
        {
            // Closing the window unlocks and releases every queued item.
            Clear(false);
        }
    }

    /// <summary>
    /// bUpdate is passed on to the grid; the callers here pass false on deactivation and true from
    /// reset, cancel and result display.
    /// </summary>
    private void Clear(bool bUpdate)
    {
        m_Grid.ClearItem(bUpdate);

        if (m_Item != null)
        {
            for (int i = 0; i < m_Item.Length; ++i)
            {
                if (m_Item[i] != null)
                {
                    // The item is unlocked before the reference is dropped, because nothing can
                    // reach it to unlock it afterwards.
                    m_Item[i].SetLock(false);
                    m_Item[i] = null;
                }
            }
        }

        if (m_ItemIcon != null)
        {
            for (int i = 0; i < m_ItemIcon.Length; ++i)
            {
                m_ItemIcon[i].SetDefaultSprite();
                m_ItemIcon[i].SetTopTextLabel(string.Empty);
                m_ItemIcon[i].Data = ushort.MaxValue;
            }
        }
    }

    /// <summary>
    /// Rejects null items, items with no definition, items with DecomposeId 0 and items whose slot
    /// position is already queued. An item with options opens a yes/no box and is queued only on
    /// yes.
    /// </summary>
    public void SetItem(CItem Item)
    {
        if (Item == null)
            return;

        if (Item.ItemDef.HasValue == false)
            return;

        if (Item.ItemDef.Value.DecomposeId == 0)
            return;

        if (IsSlot(Item.m_SlotPos))
            return;

        if (Item.GetOptionCount() > 0)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(2500), EMSG_BOX_STYLE.YES_NO, this, (bool bResult) =>
            {
                if (bResult)
                {
                    SetDecomposeItem(Item);
                }
            });
        }
        else
        {
            SetDecomposeItem(Item);
        }
    }

    /// <summary>
    /// Repeats SetItem's checks, because the confirmation callback runs later and this method is
    /// public. When every slot is full, EmptySlot returns MaxValue and the item is ignored without
    /// a message.
    /// </summary>
    public void SetDecomposeItem(CItem Item)
    {
        if (Item == null)
            return;

        if (Item.ItemDef.HasValue == false)
            return;

        if (Item.ItemDef.Value.DecomposeId == 0)
            return;

        if (IsSlot(Item.m_SlotPos))
            return;

        ushort Index = EmptySlot();
        if (Index == ushort.MaxValue)
            return;

        m_Item[Index] = Item;
        // The lock marks the item as in use until DelItem or Clear unlocks it.
        Item.SetLock(true);

        m_ItemIcon[Index].SetSprite(Item.ItemDef.Value.IconId);
        // The +N label appears only for enhanced items; Clear and DelItem empty it.
        if (Item.GetEnhanced() > 0)
        {
            m_ItemIcon[Index].SetTopTextLabel(string.Format("+{0}", Item.GetEnhanced()));
        }
        m_ItemIcon[Index].Data = Index;

        AddDecomposeResult(Item);
    }

    private void DelItem(ushort IDX)
    {
        if (IDX == ushort.MaxValue)
            return;

        if (m_Item[IDX] == null)
            return;

        m_Item[IDX].SetLock(false);
        DeleteDecomposeResult(m_Item[IDX]);

        m_ItemIcon[IDX].SetDefaultSprite();
        m_ItemIcon[IDX].SetTopTextLabel(string.Empty);
        m_ItemIcon[IDX].Data = ushort.MaxValue;

        m_Item[IDX] = null;
    }

    /// <summary>
    /// Returns the first null slot index, or ushort.MaxValue when all slots are full.
    /// </summary>
    private ushort EmptySlot()
    {
        for (ushort i = 0; i < m_Item.Length; ++i)
        {
            if (m_Item[i] == null)
            {
                return i;
            }
        }

        return ushort.MaxValue;
    }

    /// <summary>
    /// Duplicates are detected by inventory slot position, not by item reference.
    /// </summary>
    private bool IsSlot(ushort SlotPos)
    {
        for (ushort i = 0; i < m_Item.Length; ++i)
        {
            if (m_Item[i] == null)
                continue;

            if (m_Item[i].m_SlotPos == SlotPos)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds three reward sources to the grid: the decompose list, the enhance materials for the
    /// item's current enhance level and the reforge item for its current reforge level. An entry
    /// with the same reward id and type as an existing row is added onto that row; for example, a
    /// row at 2..5 plus an entry of 1..3 becomes 3..8.
    /// </summary>
    private void AddDecomposeResult(CItem Item)
    {
        if (Item.ItemDef.HasValue)
        {
            List<SItemDecompose> ItemDecomposeList = Global.DataMgr.GetItemDecomposeList(Item.ItemDef.Value.DecomposeId);
            if (ItemDecomposeList != null)
            {
                for (int i = 0; i < ItemDecomposeList.Count; ++i)
                {
                    bool bAdd = true;
                    List<IReuseCellData> List = m_Grid.DataList;

                    for (int j = 0; j < List.Count; ++j)
                    {
                        // Every row in this grid is a CDecomposeResultData, since this method adds
                        // only that type.
                        CDecomposeResultData CurData = List[j] as CDecomposeResultData;
                        if (CurData.m_RewardId == ItemDecomposeList[i].ItemId)
                        {
                            if (CurData.m_RewardType == ItemDecomposeList[i].Type)
                            {
                                CurData.m_MinAmount += ItemDecomposeList[i].MinAmount;
                                CurData.m_MaxAmount += ItemDecomposeList[i].MaxAmount;
                                bAdd = false;
                                break;
                            }
                        }
                    }

                    if (bAdd)
                    {
                        // New rows are created only when the max amount is non-zero. A zero-amount
                        // row could never be removed by the <= 0 check in DeleteDecomposeResult.
                        if (ItemDecomposeList[i].MaxAmount != 0)
                        {
                            CDecomposeResultData MatrialData = new CDecomposeResultData();
                            MatrialData.m_RewardId = ItemDecomposeList[i].ItemId;
                            MatrialData.m_RewardType = ItemDecomposeList[i].Type;
                            MatrialData.m_MinAmount = ItemDecomposeList[i].MinAmount;
                            MatrialData.m_MaxAmount = ItemDecomposeList[i].MaxAmount;
                            // Rows are added without a refresh; one UpdateAllCellData call at the
                            // end covers every change.
                            m_Grid.AddItem(MatrialData, false);
                        }
                    }
                }
            }

            SItemEnhance? Enhance = Global.DataMgr.GetItemEnhance(Item.ItemDef.Value.EnhanceId, Item.GetEnhanced());
            if (Enhance.HasValue)
            {
                List<SItemEnhanceMaterial> EnhanceMaterialList = Global.DataMgr.GetItemEnhanceMaterial(Enhance.Value.MaterialListId);
                if (EnhanceMaterialList != null)
                {
                    for (int i = 0; i < EnhanceMaterialList.Count; ++i)
                    {
                        // Only enhance materials with a positive max and of type ITEM are counted;
                        // other types are not shown.
                        if (0 < EnhanceMaterialList[i].MaxAmount)
                        {
                            if (EnhanceMaterialList[i].Type == ITEM_REWARD_TYPE.ITEM)
                            {
                                bool bAdd = true;
                                List<IReuseCellData> List = m_Grid.DataList;

                                for (int j = 0; j < List.Count; ++j)
                                {
                                    CDecomposeResultData CurData = List[j] as CDecomposeResultData;
                                    if (CurData.m_RewardId == EnhanceMaterialList[i].ObjectId && CurData.m_RewardType == ITEM_REWARD_TYPE.ITEM)
                                    {
                                        CurData.m_MinAmount += EnhanceMaterialList[i].MinAmount;
                                        CurData.m_MaxAmount += EnhanceMaterialList[i].MaxAmount;
                                        bAdd = false;
                                        break;
                                    }
                                }

                                if (bAdd)
                                {
                                    if (EnhanceMaterialList[i].MaxAmount != 0)
                                    {
                                        CDecomposeResultData MatrialData = new CDecomposeResultData();
                                        MatrialData.m_RewardId = EnhanceMaterialList[i].ObjectId;
                                        MatrialData.m_RewardType = ITEM_REWARD_TYPE.ITEM;
                                        MatrialData.m_MinAmount = EnhanceMaterialList[i].MinAmount;
                                        MatrialData.m_MaxAmount = EnhanceMaterialList[i].MaxAmount;
                                        m_Grid.AddItem(MatrialData, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reforge rows are matched and created with reward type 0, while enhance rows use
            // ITEM, so the two merge only when those type values are equal.
            SItemReforge? Reforge = Global.DataMgr.GetItemReforge(Item.ItemDef.Value.ReforgeId, Item.GetReforgeLev());
            if (Reforge.HasValue)
            {
                if (0 < Reforge.Value.MaxItemAmount)
                {
                    bool bAdd = true;
                    List<IReuseCellData> List = m_Grid.DataList;

                    for (int j = 0; j < List.Count; ++j)
                    {
                        CDecomposeResultData CurData = List[j] as CDecomposeResultData;
                        if (CurData.m_RewardId == Reforge.Value.ItemId && CurData.m_RewardType == 0)
                        {
                            CurData.m_MinAmount += Reforge.Value.MinItemAmount;
                            CurData.m_MaxAmount += Reforge.Value.MaxItemAmount;
                            bAdd = false;
                            break;
                        }
                    }

                    if (bAdd)
                    {
                        // No separate non-zero check is needed here, because MaxItemAmount > 0 was
                        // already tested above.
                        CDecomposeResultData MatrialData = new CDecomposeResultData();
                        MatrialData.m_RewardId = Reforge.Value.ItemId;
                        MatrialData.m_RewardType = 0;
                        MatrialData.m_MinAmount = Reforge.Value.MinItemAmount;
                        MatrialData.m_MaxAmount = Reforge.Value.MaxItemAmount;
                        m_Grid.AddItem(MatrialData, false);
                    }
                }
            }
        }

        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Undoes AddDecomposeResult for one item by subtracting the same entries, looked up again with
    /// the item's current enhance and reforge levels. A row is removed when both its min and max
    /// fall to 0 or below. Example: a row at 3..8 minus 1..3 becomes 2..5 and stays, while 2..5
    /// minus 2..5 becomes 0..0 and is removed.
    /// </summary>
    private void DeleteDecomposeResult(CItem Item)
    {
        if (Item.ItemDef.HasValue)
        {
            List<SItemDecompose> ItemDecomposeList = Global.DataMgr.GetItemDecomposeList(Item.ItemDef.Value.DecomposeId);
            if (ItemDecomposeList != null)
            {
                for (int i = 0; i < ItemDecomposeList.Count; ++i)
                {
                    List<IReuseCellData> List = m_Grid.DataList;

                    for (int j = 0; j < List.Count; ++j)
                    {
                        CDecomposeResultData CurData = List[j] as CDecomposeResultData;
                        if (CurData.m_RewardId == ItemDecomposeList[i].ItemId)
                        {
                            if (CurData.m_RewardType == ItemDecomposeList[i].Type)
                            {
                                // Only the first matching row is changed, which agrees with the
                                // single merged row per id and type that AddDecomposeResult keeps.
                                CurData.m_MinAmount -= ItemDecomposeList[i].MinAmount;
                                CurData.m_MaxAmount -= ItemDecomposeList[i].MaxAmount;
                                
                                if (CurData.m_MinAmount <= 0 && CurData.m_MaxAmount <= 0)
                                {
                                    m_Grid.RemoveItem(CurData);
                                }
                                break;
                            }
                        }
                    }
                }
            }

            SItemEnhance? Enhance = Global.DataMgr.GetItemEnhance(Item.ItemDef.Value.EnhanceId, Item.GetEnhanced());
            if (Enhance.HasValue)
            {
                List<SItemEnhanceMaterial> EnhanceMaterialList = Global.DataMgr.GetItemEnhanceMaterial(Enhance.Value.MaterialListId);
                if (EnhanceMaterialList != null)
                {
                    for (int i = 0; i < EnhanceMaterialList.Count; ++i)
                    {
                        // Uses the same filters as AddDecomposeResult, so only amounts that were
                        // added are subtracted.
                        if (0 < EnhanceMaterialList[i].MaxAmount)
                        {
                            if (EnhanceMaterialList[i].Type == ITEM_REWARD_TYPE.ITEM)
                            {
                                List<IReuseCellData> List = m_Grid.DataList;

                                for (int j = 0; j < List.Count; ++j)
                                {
                                    CDecomposeResultData CurData = List[j] as CDecomposeResultData;
                                    if (CurData.m_RewardId == EnhanceMaterialList[i].ObjectId && CurData.m_RewardType == ITEM_REWARD_TYPE.ITEM)
                                    {
                                        CurData.m_MinAmount -= EnhanceMaterialList[i].MinAmount;
                                        CurData.m_MaxAmount -= EnhanceMaterialList[i].MaxAmount;

                                        if (CurData.m_MinAmount <= 0 && CurData.m_MaxAmount <= 0)
                                        {
                                            m_Grid.RemoveItem(CurData);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            SItemReforge? Reforge = Global.DataMgr.GetItemReforge(Item.ItemDef.Value.ReforgeId, Item.GetReforgeLev());
            if (Reforge.HasValue)
            {
                if (0 < Reforge.Value.MaxItemAmount)
                {
                    List<IReuseCellData> List = m_Grid.DataList;

                    for (int j = 0; j < List.Count; ++j)
                    {
                        CDecomposeResultData CurData = List[j] as CDecomposeResultData;
                        if (CurData.m_RewardId == Reforge.Value.ItemId && CurData.m_RewardType == 0)
                        {
                            CurData.m_MinAmount -= Reforge.Value.MinItemAmount;
                            CurData.m_MaxAmount -= Reforge.Value.MaxItemAmount;

                            if (CurData.m_MinAmount <= 0 && CurData.m_MaxAmount <= 0)
                            {
                                m_Grid.RemoveItem(CurData);
                            }
                            break;
                        }
                    }
                }
            }
        }

        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Icon.Data is the slot index set in SetDecomposeItem, or MaxValue for an empty icon.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        DelItem((ushort)Icon.Data);
    }

    public void UIReset()
    {
        Clear(true);
    }

    public void UpdateResult()
    {
        CDirectorWindow DeirectionWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        // The work effect plays first, and ShowResult runs when it hands back control, showing
        // success and clearing the slots and grid.
        DeirectionWindow.ShowWorkEffect(ShowResult);
    }

    private void ShowResult()
    {
        CDirectorWindow DeirectionWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        DeirectionWindow.ShowSuccessEffect();
        Clear(true);
    }

    /// <summary>
    /// Counts ITEM reward rows for which FindEmptySlotPos returns 132 and fails with the
    /// not-enough-slot notice when that count exceeds EmptySlotCount. Each row is checked at its
    /// max amount, the largest reward it can give.
    /// </summary>
    private bool CheckInven()
    {
        ushort invencount = 0;
        List<IReuseCellData> List = m_Grid.DataList;
        for (int i = 0; i < List.Count; i++)
        {
            CDecomposeResultData CurData = List[i] as CDecomposeResultData;

            if (CurData.m_RewardType == ITEM_REWARD_TYPE.ITEM)
            {
                ushort RewardIndex = Global.ItemMgr.FindEmptySlotPos(CurData.m_RewardId, (uint)CurData.m_MaxAmount);
                if (RewardIndex == 132)
                {
                    invencount++;
                }
            }
        }

        if (invencount > Global.ItemMgr.EmptySlotCount())
        {
            // The error code is cast to short and its absolute value used as the text id, e.g. -12
            // looks up 12.
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.NOTENOUGH_ITEMSLOT)));
            return false;
        }

        return true;
    }

    public void OnBtnDecompose()
    {
        // Guards a call made before InitWindow has allocated the slots.
        if (m_Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.DONTEXIST_ITEM)));
            return;
        }

        // CheckInven runs first, so its notice can appear even while the item lock is held;
        // nothing is sent while that lock is held.
        if (CheckInven() && Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == false)
        {
            // The list is created at the first filled slot and stays null when every slot is
            // empty, which shows the no-item notice instead of sending.
            List<ushort> list = null;
            for (int i = 0; i < m_Item.Length; ++i)
            {
                if (m_Item[i] != null)
                {
                    if (list == null)
                    {
                        list = new List<ushort>();
                    }

                    // Slot positions are collected in slot order.
                    list.Add(m_Item[i].m_SlotPos);
                }
            }

            if (list == null)
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.DONTEXIST_ITEM)));
                return;
            }

            // The items stay queued and locked here; ShowResult, UIReset or OnCancel clears them
            // later.
            Global.NetworkMgr.ReqDecomposeItem(list);
            Global.ItemMgr.HideToolTip();
        }
    }

    /// <summary>
    /// Cancel unlocks and releases all queued items and empties the grid rows.
    /// </summary>
    public void OnCancel()
    {
        Clear(true);
    }
}
