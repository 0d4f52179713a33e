/*
 * Handles the client's received packets for items, equipment, wings, booty, territories and gifts.
 * Each public method takes one received buffer and reads a fixed header struct with CPacketReader.
 * It then reads the variable-length ITEM_INFO, POINT_INFO, BOOTY_INFO or position arrays that
 * follow, in the order and counts the header gives. Most Ans handlers answer the hero's own
 * requests: they release a matching ENET_LOCK, show the error text and stop when Header.Rtn is
 * negative, and otherwise write the server's absolute counts and balances into Global.ItemMgr,
 * Global.BootyMgr, Global.HERO.Money or Global.TerritoryMgr. Syn handlers apply server-pushed
 * updates, several of them for other characters found through Global.ObjectMgr. After state
 * changes, open windows are refreshed through Global.WindowMgr, and every path returns true.
 */
using UnityEngine;
using System.Diagnostics;
using System.Reflection.Emit;
using System;

//------------------------------------------------------------------------
public class CRecvParser_Item
{
    /// <summary>
    /// DisplayPacket has an empty body, and because of the Conditional attribute, calls to it
    /// remain only in builds where the UNITY_EDITOR symbol is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }
    //--------------------------------------------------------------------
    // 아이템을 장/해제한 결과
    public bool AnsEquipItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        // Every handler builds a reader over the received buffer and reads the fixed struct first.
        // Each later Read continues where the previous one stopped, so the arrays after the header
        // must be read in exactly the order and count the packet gives, or every following value
        // is misread.
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_EQUIPITEM Packet = pr.Read<PacketDef.ANS_EQUIPITEM>();

        // The item lock is released before the result is checked, so a failed request does not
        // leave further item requests blocked.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        ushort EquipPos = Packet.EquipPos;
        ushort invenPos = Packet.InvenPos;

        // Both slots are unlocked whatever the result. FindItem returns null for an empty slot,
        // for example when equipping into an empty equipment position, which is why each unlock is
        // guarded.
        CItem pWearItem = Global.ItemMgr.FindItem(EquipPos);
        if (pWearItem != null)
        {
            pWearItem.SetLock(false);
        }
        CItem pInvenItem = Global.ItemMgr.FindItem(invenPos);
        if (pInvenItem != null)
        {
            pInvenItem.SetLock(false);
        }

        // A negative Rtn is an error code whose text is shown. No swap or model change happens,
        // but the two slot locks above have already been cleared.
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // Rtn selects the direction. 0 swaps the two slots and takes off the model part of
        // InvenItemId, the item that now sits in the inventory. Any positive value swaps and puts
        // on EquipItemId with its enhance level. The swap runs even when the definition lookup
        // fails, so only the model change is skipped then.
        if (Packet.Header.Rtn == 0)
        {
            Global.ItemMgr.SwapItem(EquipPos, invenPos);
            SItemDEF? ItemDefInfo = Global.DataMgr.GetItemDef(Packet.InvenItemId);

            if (ItemDefInfo != null)
            {
                // 아이템 해제
                Global.ItemMgr.UnEquipItem(Global.HERO, ItemDefInfo);
            }
        }
        else if (Packet.Header.Rtn > 1)
        {
            Global.ItemMgr.SwapItem(EquipPos, invenPos);
            SItemDEF? EquipItemDefInfo = Global.DataMgr.GetItemDef(Packet.EquipItemId);
            if (EquipItemDefInfo != null)
            {
                // 아이템 장착
                Global.ItemMgr.EquipItem(Global.HERO, Packet.EquipItemEnhanced, EquipItemDefInfo, false);
            }
        }
        else
        {
            Global.ItemMgr.SwapItem(EquipPos, invenPos);
            SItemDEF? EquipItemDefInfo = Global.DataMgr.GetItemDef(Packet.EquipItemId);
            if (EquipItemDefInfo != null)
            {
                // 아이템 장착
                Global.ItemMgr.EquipItem(Global.HERO, Packet.EquipItemEnhanced, EquipItemDefInfo, false);
            }
        }

        // UIReset runs after the slot contents have changed, so the inventory and equipment views
        // show the swapped positions.
        Global.ItemMgr.UIReset();

        return true;
    }

    /// <summary>
    /// Applies another character's equip change. The hero's own broadcast is ignored, since
    /// AnsEquipItem already handled it, and characters not found or without a Unit are skipped.
    /// </summary>
    public bool SynEquipItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_EQUIPITEM Packet = pr.Read<PacketDef.SYN_EQUIPITEM>();
        if (Global.HERO.GetId() == Packet.Id)
            return true;

        CBaseObject pObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Packet.Id);
        if (pObject == null || pObject.Unit == null)
            return true;

        // A positive EquipItemId means the slot now holds that item and its model part is put on.
        // Otherwise the slot at EquipPos was emptied and its part is removed from the character.
        if (0 < Packet.EquipItemId)
        {
            SItemDEF? EquipItemDefInfo = Global.DataMgr.GetItemDef(Packet.EquipItemId);
            if (EquipItemDefInfo != null)
            {
                // 아이템 장착
				pObject.Unit.LoadModelCnt++;
                // LoadModelCnt is raised by one just before each EquipItem call made here with the
                // last argument true, and only when the definition exists, so the count matches
                // the calls actually made.
                Global.ItemMgr.EquipItem(pObject, Packet.EquipItemEnhanced, EquipItemDefInfo, true);
            }
        }
        else
        {
            pObject.ItemRemoveEquip((EITEM_EQUIP)Packet.EquipPos);
        }

        return true;
    }

    //--------------------------------------------------------------------
    // 소모성 아이템의 사용 결과
    public bool AnsUseItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_USEITEM Packet = pr.Read<PacketDef.ANS_USEITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        // On failure SetLockItem(132, false) is called before the error popup; the single slot at
        // ItemInfo.Pos is not looked up on this path.
        if (Packet.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(132, false);
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // The server reports the item's absolute remaining Amount at ItemInfo.Pos. It is compared
        // with the local count before that count is overwritten below.
        CItem pItem = Global.ItemMgr.FindItem(Packet.ItemInfo.Pos);
        if (pItem != null)
        {
            pItem.SetLock(false);
            
            // A changed count means a unit was consumed, so the item, the quick slot holding this
            // definition and the quick slots of its GroupId start their cooldown. Local 5 and
            // server 4 start the cooldown; local 5 and server 5 do not.
            if (pItem.GetItemCount() != Packet.ItemInfo.Amount)
            {
                pItem.SetCoolTime();
                Global.SlotMgr.SetQuitSlotPostionCoolTime(pItem.m_ItemDefID);
                Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(pItem.ItemDef.Value.GroupId);
            }

            // The count is written only when the slot still holds the same definition. An Amount
            // of 0 deletes the item instead of leaving an empty stack.
            if (pItem.m_ItemDefID == Packet.ItemInfo.ItemId)
            {
                if (Packet.ItemInfo.Amount != 0)
                    pItem.SetItemCount((uint)Packet.ItemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(Packet.ItemInfo.ItemId, Packet.ItemInfo.Pos);
            }
        }

        Global.ItemMgr.UIReset();

        return true;
    }

    public bool AnsRemoveItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_REMOVEITEM Packet = pr.Read<PacketDef.ANS_REMOVEITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(132, false);
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // InvenPosNum ushort slot positions follow the header. Each is read even when no local
        // item sits there, which keeps the reader aligned.
        for (int i = 0; i < Packet.InvenPosNum; i++)
        {
            ushort InvenPos = pr.Read<ushort>();

            CItem pItem = Global.ItemMgr.FindItem(InvenPos);
            if (pItem != null)
            {
                pItem.SetLock(false);
                Global.ItemMgr.DeletItem(pItem.m_ItemDefID, InvenPos);
                // A position below EITEM_EQUIP.ITEM_EQUIP_MAX is an equipment slot, so the hero's model
                // part is removed as well. The `>= 0` test is always true for a ushort.
                if (InvenPos >= 0 && InvenPos < (ushort)EITEM_EQUIP.ITEM_EQUIP_MAX)
                    Global.HERO.ItemRemoveEquip((EITEM_EQUIP)InvenPos);
            }
        }

        Global.ItemMgr.UIReset();

        return true;
    }

    public bool SynRemoveItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_REMOVEITEM Packet = pr.Read<PacketDef.SYN_REMOVEITEM>();

        // Unlike SynEquipItem, this handler does not skip the hero and does not require a Unit;
        // only a missing character ends it.
        CBaseObject pObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Packet.Id);
        if (pObject == null)
            return true;

        // Only equipment positions matter for another character. A removal from an equipment slot
        // strips that model part, and inventory positions are ignored.
        if (0 <= Packet.InvenPos && Packet.InvenPos < (ushort)EITEM_EQUIP.ITEM_EQUIP_MAX)
        {
            pObject.ItemRemoveEquip((EITEM_EQUIP)Packet.InvenPos);
        }

        return true;
    }

    //--------------------------------------------------------------------
    // 강화 결과
    /// <summary>
    /// 강화 물품을 함께 사용하는데 물품 하나가 수량이 부족해 못쓸 겨우
    /// 결과를 보고 상태를 갱신하기 방식이 아니라서
    /// 명령 요청 직후에 버튼을 잠궈야한다.
    /// </summary>
    public bool AnsEnhanceItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_ENHANCEITEM Packet = pr.Read<PacketDef.ANS_ENHANCEITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        // The enhance sub-window is looked up before the result check because both the failure and
        // success paths report to it. It stays null when the workshop window is not active.
        CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        CEnhancedWindow pEnhanced = null;
        if (ItemWorkshopWindow != null)
            pEnhanced = ItemWorkshopWindow.Enhanced;

        if (Packet.Header.Rtn < 0)
        {
            // On failure SetLockItem(132, false) is called, and the enhance panel is told the
            // attempt failed, but only if it is showing.
            Global.ItemMgr.SetLockItem(132, false);
            if ( pEnhanced != null && pEnhanced.IsActive() == true)
                pEnhanced.UpdateResult(false);
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // Material changes come first. Each ITEM_INFO gives the absolute new amount of a slot, and
        // 0 deletes it. Entries for empty local slots are still read so the reader stays aligned.
        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

            CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
            if (pItem != null)
            {
                if (ItemInfo.Amount != 0)
                    pItem.SetItemCount((uint)ItemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
            }
        }

        // PointNum balances come next and are written as absolute values per currency type.
        for (int i = 0; i < Packet.PointNum; i++)
        {
            PacketDataDef.POINT_INFO PointInfo = pr.Read<PacketDataDef.POINT_INFO>();
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance);
        }

        for (int i = 0; i < Packet.BootyNum; i++)
        {
            PacketDataDef.BOOTY_INFO Info = pr.Read<PacketDataDef.BOOTY_INFO>();

            // Booty gain is the new absolute amount minus the held one, taken before AddBooty
            // stores the new entry. Holding 5 and receiving 8 gives a notice of 3, and an unknown
            // booty counts from 0. A zero or negative difference shows no notice.
            short nPrevAmount = 0;
            CBooty pBooty = Global.BootyMgr.GetBooty((ushort)Info.BootyId);
            if (pBooty != null)
            {
                nPrevAmount = pBooty.GetAmount();
            }

            nPrevAmount = (short)(Info.Amount - nPrevAmount);
            Global.BootyMgr.AddBooty(Info);

            if (0 < nPrevAmount)
            {
                Global.NoticeMgr.AddMsgNotice_BootyCollect(((ushort)Info.BootyId), (ushort)nPrevAmount);
            }
        }

        Global.ItemMgr.UIReset();

        // The worked item is checked after the inventory refresh, and success is judged by its
        // enhance level. A level that differs from the local one reports success to the panel and
        // stores the new level. When the item sits in its own equipment slot (Pos equal to its
        // limit's Equip), the hero's enhance effect is updated as well. An unchanged level reports
        // failure.
        CItem pWorkItem = Global.ItemMgr.FindItem(Packet.ItemInfo.Pos);
        if (pWorkItem != null)
        {
            if (pWorkItem.GetEnhanced() != Packet.ItemInfo.Enhanced)
            {
                if (pEnhanced != null && pEnhanced.IsActive() == true)
                    pEnhanced.UpdateResult(true);

                pWorkItem.SetEnhanced(Packet.ItemInfo.Enhanced);
                if (Packet.ItemInfo.Pos == pWorkItem.ItemLimit.Value.Equip)
                {
                    Global.ItemMgr.SetEnhanceItemEffect(Global.HERO, (EITEM_EQUIP)pWorkItem.ItemLimit.Value.Equip, Packet.ItemInfo.Enhanced, pWorkItem.ItemDef);
                }
            }
            else if (pEnhanced != null && pEnhanced.IsActive() == true)
            {
                pEnhanced.UpdateResult(false);
            }
        }

        return true;
    }

    public bool SynEnhanceItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_ENHANCEITEM Packet = pr.Read<PacketDef.SYN_ENHANCEITEM>();

        // Applies another character's enhance result. The character is looked up by Packet.Id, and
        // each failed lookup ends the handler without a message.
        CBaseObject pObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Packet.Id);
        if (pObject == null)
            return true;

        // The definition and its limit entry come from the packet's ItemId. The visible effect
        // changes only when Pos equals the limit's Equip slot, meaning the item is worn in the
        // slot it belongs to.
        SItemDEF? ItemDefInfo = Global.DataMgr.GetItemDef(Packet.ItemInfo.ItemId);
        if (ItemDefInfo == null)
            return true;

        SItemLimit? ItemLimit = Global.DataMgr.GetItemLimit(ItemDefInfo.Value.LimitId);
        if (ItemLimit == null)
            return true;

        if (Packet.ItemInfo.Pos == ItemLimit.Value.Equip)
        {
            Global.ItemMgr.SetEnhanceItemEffect(pObject, (EITEM_EQUIP)ItemLimit.Value.Equip, Packet.ItemInfo.Enhanced, ItemDefInfo);
        }

        return true;
    }

    public bool AnsReforgeItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_REFORGEITEM Packet = pr.Read<PacketDef.ANS_REFORGEITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // A single PointType and Point pair carries the new balance of the currency spent.
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.Point);
        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

            CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
            if (pItem != null)
            {
                if (ItemInfo.Amount != 0)
                    pItem.SetItemCount((uint)ItemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
            }
        }

        // The worked item takes the reforge level and experience from the header's ItemInfo. The
        // material array has to be read before this, because it precedes nothing else in the
        // buffer and the order is fixed.
        CItem pWorkItem = Global.ItemMgr.FindItem(Packet.ItemInfo.Pos);
        if (pWorkItem != null)
        {
            pWorkItem.SetReforge(Packet.ItemInfo.Lev, Packet.ItemInfo.Exp);
        }

        Global.ItemMgr.UIReset();

        // The reforge panel receives ItemExpRate only when the workshop window is found and
        // active.
        CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWindow != null && ItemWorkshopWindow.IsActive() == true)
            ItemWorkshopWindow.Reforge.UpdateResult(Packet.ItemExpRate);

        return true;
    }

    public bool AnsCraftItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CRAFTITEM Packet = pr.Read<PacketDef.ANS_CRAFTITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.Point);

        // Two positions come back: the target item, which receives its new options, and the
        // material slot.
        CItem pTargetItem = Global.ItemMgr.FindItem(Packet.ItemInfo.Pos);
        CItem pMatItem = Global.ItemMgr.FindItem(Packet.MatItemInfo.Pos);

        pTargetItem.SetOptionItem(Packet.ItemInfo);

        // A material missing locally is created from MatItemInfo. An existing one is deleted when
        // Amount is below 1, and otherwise set to the new count; for example, 3 left becomes a
        // stack of 3.
        if (pMatItem == null)
            Global.ItemMgr.CreatItem(Packet.MatItemInfo);
        else
        {
            if (1 > Packet.MatItemInfo.Amount)
            {
                Global.ItemMgr.DeletItem(pMatItem.m_ItemDefID, pMatItem.m_SlotPos);
            }
            else
            {
                pMatItem.SetItemCount((uint)Packet.MatItemInfo.Amount);
            }
        }

        Global.ItemMgr.UIReset();

        CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWindow != null)
            ItemWorkshopWindow.Craft.UpdateResult();

        return true;
    }

    public bool AnsPolishingItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_POLISHINGITEM Packet = pr.Read<PacketDef.ANS_POLISHINGITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }


        // PriceType decides the shape of the PriceNum entries after the header: POINT_INFO
        // balances for a point price, ITEM_INFO slots for an item price. Any other type reads no
        // entries.
        switch ((EPROPERTY_TYPE)Packet.PriceType)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                {
                    for (ushort i = 0; i < Packet.PriceNum; i++)
                    {
                        PacketDataDef.POINT_INFO PointInfo = pr.Read<PacketDataDef.POINT_INFO>();
                        Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance);
                    }
                }
                break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    for (ushort i = 0; i < Packet.PriceNum; i++)
                    {
                        PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

                        CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
                        // Only a slot still holding the same definition is updated, and an Amount
                        // of 0 deletes it.
                        if (pItem != null && pItem.m_ItemDefID == ItemInfo.ItemId)
                        {
                            if (ItemInfo.Amount != 0)
                                pItem.SetItemCount((uint)ItemInfo.Amount);
                            else
                                Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
                        }
                    }
                }
                break;
        }

        // SetPolishing receives the whole ItemInfo of the worked item, after the price has been
        // applied.
        CItem pWorkItem = Global.ItemMgr.FindItem(Packet.ItemInfo.Pos);
        if (pWorkItem != null)
        {
            pWorkItem.SetPolishing(Packet.ItemInfo);
        }

        Global.ItemMgr.UIReset();

        CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWindow != null)
            ItemWorkshopWindow.Polishing.UpdateResult();

        return true;
    }

    public bool AnsMakingItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_MAKINGITEM Packet = pr.Read<PacketDef.ANS_MAKINGITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointInfo.Type, Packet.PointInfo.Balance);

        // Each ITEM_INFO is either a consumed material or the produced item. An existing slot is
        // unlocked and, when its definition matches, set to the new amount or deleted at 0. The
        // continue statement then skips creation. An empty local slot means a new item, which
        // CreatItem places from the info.
        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

            CItem Item = Global.ItemMgr.FindItem(ItemInfo.Pos);
            if ( Item != null )
            {
                Item.SetLock(false);
                if ( Item.m_ItemDefID == ItemInfo.ItemId )
                {
                    if ( ItemInfo.Amount != 0 )
                        Item.SetItemCount((uint)ItemInfo.Amount);
                    else
                        Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
                }
                continue;
            }
            Global.ItemMgr.CreatItem(ItemInfo);
        }



        // Booty follows the same difference rule as in AnsEnhanceItem, and a notice appears only
        // for a positive gain.
        for (int i = 0; i < Packet.BootyNum; i++)
        {
            PacketDataDef.BOOTY_INFO Info = pr.Read<PacketDataDef.BOOTY_INFO>();

            short nPrevAmount = 0;
            CBooty pBooty = Global.BootyMgr.GetBooty((ushort)Info.BootyId);
            if (pBooty != null)
            {
                nPrevAmount = pBooty.GetAmount();
            }

            nPrevAmount = (short)(Info.Amount - nPrevAmount);
            Global.BootyMgr.AddBooty(Info);

            if (0 < nPrevAmount)
            {
                Global.NoticeMgr.AddMsgNotice_BootyCollect(((ushort)Info.BootyId), (ushort)nPrevAmount);
            }
        }

        // The making window refreshes last, after items and booty are stored, and only if it is
        // open and active.
        CMakingWindow MakingWindow = Global.WindowMgr.GetActiveWindow<CMakingWindow>(EWINDOW_ID.MakingWindow);
        if ( null != MakingWindow && MakingWindow.IsActive() )
        {
            MakingWindow.UpdateResult();
        }
        return true;
    }

    public bool AnsDecomposeItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_DECOMPOSEITEM Packet = pr.Read<PacketDef.ANS_DECOMPOSEITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // Two arrays follow in this order. First come InvenPosNum positions of the decomposed
        // items, each unlocked and deleted. Then come ItemNum ITEM_INFO entries for what was
        // obtained.
        if (0 < Packet.InvenPosNum)
        {
            for (int i = 0; i < Packet.InvenPosNum; i++)
            {
                ushort InvenPos = pr.Read<ushort>();

                CItem pItem = Global.ItemMgr.FindItem(InvenPos);
                if (pItem != null)
                {
                    pItem.SetLock(false);
                    Global.ItemMgr.DeletItem(pItem.m_ItemDefID, InvenPos);
                }
            }
        }

        // An obtained entry on an existing slot with the same definition sets its count, and an
        // Amount of 0 leaves that stack untouched here. A slot with no local item gets a new item
        // from the info.
        if (0 < Packet.ItemNum)
        {
            for (int i = 0; i < Packet.ItemNum; i++)
            {
                PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

                CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
                if (pItem != null)
                {
                    pItem.SetLock(false);
                    if (pItem.m_ItemDefID == ItemInfo.ItemId)
                    {
                        if (ItemInfo.Amount != 0)
                            pItem.SetItemCount((uint)ItemInfo.Amount);
                    }
                    continue;
                }
                Global.ItemMgr.CreatItem(ItemInfo);
            }
        }

        Global.ItemMgr.UIReset();

        // The decompose panel refreshes whenever the workshop window is found, without an IsActive
        // check.
        CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshopWindow != null)
            ItemWorkshopWindow.Decompose.UpdateResult();

        return true;
    }

    public bool AnsAlchemyItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_ALCHEMYITEM Packet = pr.Read<PacketDef.ANS_ALCHEMYITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // The spent currency arrives as one POINT_INFO inside the header rather than as an array.
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointInfo.Type, Packet.PointInfo.Balance);

        // Items follow the same rule as in AnsMakingItem: unlock, then update or delete matching
        // stacks, and create items for empty slots.
        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

            CItem Item = Global.ItemMgr.FindItem(ItemInfo.Pos);
            if (Item != null)
            {
                Item.SetLock(false);
                if (Item.m_ItemDefID == ItemInfo.ItemId)
                {
                    if (ItemInfo.Amount != 0)
                        Item.SetItemCount((uint)ItemInfo.Amount);
                    else
                        Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
                }
                continue;
            }
            Global.ItemMgr.CreatItem(ItemInfo);
        }

        // The alchemy window refreshes once the item changes are stored, provided it is open and
        // active.
        CAlchemyWindow AlchemyWindow = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
        if ( null != AlchemyWindow && AlchemyWindow.IsActive() )
        {
            AlchemyWindow.UpdateResult();
        }

        if (0 < Packet.ItemNum)
        {
            for (int i = 0; i < Packet.ItemNum; i++)
            {
                PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

                CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
                if (pItem != null)
                {
                    pItem.SetLock(false);
                    if (pItem.m_ItemDefID == ItemInfo.ItemId)
                    {
                        if (ItemInfo.Amount != 0)
                            pItem.SetItemCount((uint)ItemInfo.Amount);
                    }
                    continue;
                }
                Global.ItemMgr.CreatItem(ItemInfo);
            }
        }

        return true;
    }

    public bool AnsDescentItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_DESCENTITEM Packet = pr.Read<PacketDef.ANS_DESCENTITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        // The descent panel is captured up front, like the enhance panel in AnsEnhanceItem. On
        // failure only the error text is shown; the panel is not told.
        CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        CDescentWindow pDescent = null;
        if (ItemWorkshopWindow != null)
            pDescent = ItemWorkshopWindow.Descent;

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

            CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
            if (pItem != null)
            {
                if (ItemInfo.Amount != 0)
                    pItem.SetItemCount((uint)ItemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
            }
        }

        Global.ItemMgr.UIReset();

        // Success is judged by the worked item's enhance level changing, and the panel is told the
        // outcome. When the item is in its own equipment slot, the hero's enhance effect is
        // updated to the new level.
        CItem pWorkItem = Global.ItemMgr.FindItem(Packet.ItemInfo.Pos);
        if ( pWorkItem != null )
        {
            if (pWorkItem.GetEnhanced() != Packet.ItemInfo.Enhanced)
            {
                if (pDescent != null && pDescent.IsActive() == true)
                    pDescent.UpdateResult(true);

                pWorkItem.SetEnhanced(Packet.ItemInfo.Enhanced);
                if (Packet.ItemInfo.Pos == pWorkItem.ItemLimit.Value.Equip)
                {
                    Global.ItemMgr.SetEnhanceItemEffect(Global.HERO, (EITEM_EQUIP)pWorkItem.ItemLimit.Value.Equip, Packet.ItemInfo.Enhanced, pWorkItem.ItemDef);
                }
            }
            else if (pDescent != null && pDescent.IsActive() == true)
            {
                pDescent.UpdateResult(false);
            }
        }

        return true;
    }

    //--------------------------------------------------------------------
    // NPC로부터 아이템을 구매한 결과
    public bool AnsBuyItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_BUYITEM Packet = pr.Read<PacketDef.ANS_BUYITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(132, false);
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // nItemNameId ends as the name id of the last bought entry whose definition exists.
        // nItemCount sums the gains of all such entries, and both feed a single purchase popup.
        uint nItemNameId = 0;
        uint nItemCount = 0;

        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

            CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
            uint nPrevAmount = 0;

            if (pItem != null)
            {
                // For an existing stack of the same definition, the gain is the new amount minus
                // the old count, so 3 held and 10 reported adds 7. A newly created slot adds its
                // whole Amount. A slot holding a different definition adds 0 and is left as it is.
                if (pItem.m_ItemDefID == ItemInfo.ItemId)
                {
                    nPrevAmount = ((uint)ItemInfo.Amount - pItem.GetItemCount());
                    if (ItemInfo.Amount != 0)
                        pItem.SetItemCount((uint)ItemInfo.Amount);
                    else
                        Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
                }
            }
            else
            {
                Global.ItemMgr.CreatItem(ItemInfo);
                nPrevAmount = (uint)ItemInfo.Amount;
            }

            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(ItemInfo.ItemId);
            if (ItemDef != null)
            {
                nItemNameId = ItemDef.Value.NameId;
                nItemCount += nPrevAmount;
            }
        }

        for (int i = 0; i < Packet.PointNum; i++)
        {
            PacketDataDef.POINT_INFO PointInfo = pr.Read<PacketDataDef.POINT_INFO>();

            Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance);
        }

        // The popup formats interface text 20000 with the item name and the total count. It is
        // skipped when no entry had a definition, because nItemNameId then stays 0.
        if (0 < nItemNameId)
            Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(20000), Global.DataMgr.GetNameText(nItemNameId), nItemCount));

        Global.ItemMgr.UIReset();
        
        return true;
    }

    //--------------------------------------------------------------------
    // NPC로부터 아이템을 판매한 결과
    public bool AnsSellItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_SELLITEM Packet = pr.Read<PacketDef.ANS_SELLITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (Packet.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(132, false);
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // The balance after the sale is written as an absolute value.
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.PointBalance);

        // Each sold slot is deleted whole using the info's ItemId and Pos, and the Amount field is
        // not consulted. The info is read even when the slot is empty, to keep the reader aligned.
        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

            CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
            if (pItem != null)
            {
                Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
            }
        }

        Global.ItemMgr.UIReset();

        return true;
    }

    //--------------------------------------------------------------------
	//--------------------------------------------------------------------
	// 몬스터를 잡은 후 떨어지는 아이템의 리스트
	public bool SynDropItemList( NetWork.Tcp.CBuffer PacketBuff )
	{
		NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.SYN_DROPITEMLIST Packet = pr.Read<PacketDef.SYN_DROPITEMLIST>();

		// The monster is looked up by Packet.Id and cast with as. A missing or non-monster object
		// yields null, which is passed on to AddDropItem unchanged.
		CMonster pMonster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.OBJECT_MONSTER, Packet.Id ) as CMonster;

		for( int i = 0; i < Packet.ItemNum; i++ )
		{
			PacketDataDef.DROPITEM_INFO Info = pr.Read<PacketDataDef.DROPITEM_INFO>();

			// All drops in the packet share one spawn point and the same LifeTime. PosX maps to x
			// and PosY to z on the ground plane, with y fixed at 0.
			Vector3 vPosition;
			vPosition.x = Packet.PosX;
			vPosition.y = 0.0f;
			vPosition.z = Packet.PosY;

			Global.ItemMgr.AddDropItem( pMonster, Info.Id, Info.Type, Info.ItemId, Info.Amount, vPosition, Packet.LifeTime );
		}
		return true;
	}

	//--------------------------------------------------------------------
	// 떨어지는 물품을 주웠다
	public bool AnsPickItem( NetWork.Tcp.CBuffer PacketBuff )
	{
		NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_PICKITEM Packet = pr.Read<PacketDef.ANS_PICKITEM>();

		// Picking up uses its own ITEM_PICK lock, separate from the ITEM lock used by the other
		// item requests.
		Global.NetworkMgr.NetUnLock( ENET_LOCK.ITEM_PICK );

		if( Packet.Header.Rtn < 0 )
		{
			Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Packet.Header.Rtn ) );
			return true;
		}

		for( int i = 0; i < Packet.ItemNum; i++ )
		{
			PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

			// The gain shown is the new amount minus the held count for an existing matching
			// stack, or the full amount for a new slot. It stays 0 when the slot holds another
			// definition, whose count is then left alone.
			short nPrevAmount = 0;
			CItem pItem = Global.ItemMgr.FindItem( ItemInfo.Pos );

			if( pItem != null )
			{
				if( pItem.m_ItemDefID == ItemInfo.ItemId )
				{
					nPrevAmount = (short)(ItemInfo.Amount - pItem.GetItemCount());
					pItem.SetItemCount( (uint)ItemInfo.Amount );
				}
			}
			else
			{
				nPrevAmount = ItemInfo.Amount;
				Global.ItemMgr.CreatItem( ItemInfo );
			}

			SItemDEF? ItemDef = Global.DataMgr.GetItemDef( ItemInfo.ItemId );
			if( ItemDef != null )
			{
				// Only the notice for the final entry passes true, so a pickup of several items
				// plays its sound once.
				bool bOkSound = (i == Packet.ItemNum - 1) ? true : false;
				Global.NoticeMgr.AddMsgNotice_Item( ItemDef, (ushort)nPrevAmount, ItemInfo.Pos, bOkSound );
			}
		}

		for( int i = 0; i < Packet.PointNum; i++ )
		{
			PacketDataDef.POINT_INFO PointInfo = pr.Read<PacketDataDef.POINT_INFO>();

			// The point gain is the new balance minus the current one, read before SetCurrency.
			// For example, 1200 reported over 1000 held shows 200. A zero or negative change shows
			// no notice.
			long nPrevAmount = PointInfo.Balance - Global.HERO.Money.GetCurrency( (EPOINT_TYPE)PointInfo.Type );

			Global.HERO.Money.SetCurrency( (EPOINT_TYPE)PointInfo.Type, PointInfo.Balance );

            if( 0 < nPrevAmount )
                Global.NoticeMgr.AddMsgNotice_Point( (EPOINT_TYPE)PointInfo.Type, nPrevAmount );
		}

        // Booty entries come last in the buffer and use the same difference rule as the items and
        // points above.
        for (int i = 0; i < Packet.BootyNum; i++)
        {
            PacketDataDef.BOOTY_INFO Info = pr.Read<PacketDataDef.BOOTY_INFO>();

            short nPrevAmount = 0;
            CBooty pBooty = Global.BootyMgr.GetBooty((ushort)Info.BootyId);
            if (pBooty != null)
            {
                nPrevAmount = pBooty.GetAmount();
            }

            nPrevAmount = (short)(Info.Amount - nPrevAmount);
            Global.BootyMgr.AddBooty(Info);

			if( 0 < nPrevAmount )
			{
				Global.NoticeMgr.AddMsgNotice_BootyCollect( ((ushort)Info.BootyId), (ushort)nPrevAmount );
			}
        }

		Global.ItemMgr.UIReset();

		return true;
	}

    //--------------------------------------------------------------------
    // 아이템
    public bool SynAddItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_ADDITEM Packet = pr.Read<PacketDef.SYN_ADDITEM>();

        // An empty list returns at once, so no zero-length message box data is built.
        if (Packet.ItemNum == 0)
            return true;

        // There is one message-box entry per ITEM_INFO, in packet order. Entries whose definition
        // is missing keep their default values.
        SMsgItemBoxData[] ItemBox = new SMsgItemBoxData[Packet.ItemNum];

        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO Info = pr.Read<PacketDataDef.ITEM_INFO>();


            short nPrevAmount = 0;
            CItem pItem = Global.ItemMgr.FindItem(Info.Pos);

            if (pItem != null)
            {
                if (pItem.m_ItemDefID == Info.ItemId)
                {
                    // The gain is computed as in AnsPickItem, with Amount on an existing matching
                    // stack treated as the new total.
                    nPrevAmount = (short)(Info.Amount - pItem.GetItemCount());
                    pItem.SetItemCount((uint)Info.Amount);
                }
            }
            else
            {
                nPrevAmount = Info.Amount;
                Global.ItemMgr.CreatItem(Info);
            }

            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Info.ItemId);
            if (ItemDef != null)
            {
                // Only the final entry's notice passes true for the sound flag.
                bool bOkSound = (i == Packet.ItemNum - 1) ? true : false;
                Global.NoticeMgr.AddMsgNotice_Item(ItemDef, (ushort)nPrevAmount, Info.Pos, bOkSound);
                
                ItemBox[i].Id = Info.ItemId;
                ItemBox[i].Type = EMSGITEMBOX_TYPE.ITEM;
                ItemBox[i].Count = nPrevAmount;
            }
        }

        // For Log values 17 and 16, the gathered entries are also shown in a message box titled
        // with interface text 468. The box is attached to whatever GetActiveWindow returns for the
        // hero menu.
        if (Packet.Log == 17 || Packet.Log == 16)
        {
			CWindow pActiveWindow = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
			Global.WindowMgr.CreateMsgItemBox(Global.DataMgr.GetInterFaceText(468),
				pActiveWindow, ItemBox);
        }

        Global.ItemMgr.UIReset();

        return true;
    }

    //--------------------------------------------------------------------
    // 날개
    //--------------------------------------------------------------------
    public bool AnsAddWing(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_ADD_WING Packet = pr.Read<PacketDef.ANS_ADD_WING>();

        // No network lock is released in this handler. On success the hero gets a wing object
        // first, then Init fills its grade, experience, state and costume from the packet.
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        Global.HERO.CreateWing();
		Global.HERO.Wing.Init(Packet.WingGrade, Packet.WingExp, (EWING_STATE)Packet.State, Packet.CostumeId, true, true );

        return true;
    }

    public bool AnsGrowingUpWing(NetWork.Tcp.CBuffer PacketBuff)
    {
        // The wing lock and the ESC lock are both released before the packet is parsed, so they
        // are cleared even on a failed result.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);
        Global.GameMgr.LockESC = false;

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GROWINGUP_WING Packet = pr.Read<PacketDef.ANS_GROWINGUP_WING>();

        if ( Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        bool BLevelUp = false;
        
        
        // The slider values are computed before GrowingUp changes the wing, because they rely on
        // the old grade, that grade's definition Exp and CurExp.
        CWingWindow WingWindows = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (WingWindows != null)
        {
            float fcurExp = 0.0f;
            float fMaxExp = 0.0f;
            // sliderValue always takes the old definition's Exp, whether or not the grade rises.
            float sliderValue = Global.HERO.Wing.m_WingDef.Value.Exp;

            // A higher grade means a level up, and the slider fills the rest of the old grade:
            // definition Exp 500 and CurExp 420 give 80 of 500. Otherwise the gain is the new exp
            // minus the old one within the same grade: 450 reported over 420 gives 30, with a
            // maximum of 450.
            if (Packet.WingGrade > Global.HERO.Wing.m_WingDef.Value.Grade)
            {
                BLevelUp = true;

                fcurExp = (float)Global.HERO.Wing.m_WingDef.Value.Exp - Global.HERO.Wing.CurExp;
                fMaxExp = (float)Global.HERO.Wing.m_WingDef.Value.Exp;
            }
            else
            {
                fcurExp = (float)Packet.WingExp - Global.HERO.Wing.CurExp;
                fMaxExp = (float)Packet.WingExp;
            }
             WingWindows.SetSliderExp(BLevelUp, (float)Global.HERO.Wing.CurExp, fMaxExp, sliderValue, fcurExp);

        }
        // Only after the slider is set does the wing take the new grade and experience.
        Global.HERO.Wing.GrowingUp(Packet.WingGrade, Packet.WingExp);

        // NowGrowingUpID keeps the ItemId of the last consumed entry, and stays 0 when there are
        // none. The window later shows the remaining count of that id.
        ushort NowGrowingUpID = 0;
        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();
            NowGrowingUpID = ItemInfo.ItemId;

            CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);
            if (pItem != null)
            {
                if (pItem.m_ItemDefID == ItemInfo.ItemId)
                {
                    if (ItemInfo.Amount != 0)
                        pItem.SetItemCount((uint)ItemInfo.Amount);
                    else
                        Global.ItemMgr.DeletItem(ItemInfo.ItemId, ItemInfo.Pos);
                }
            }

            
        }

        // The window refreshes in steps: first the remaining material count, then the data cell
        // only after a level up. After the balances below are written, it refreshes the wing info
        // and the equipped model.
        if (WingWindows != null)
        {
            WingWindows.UpdateUIGrowingUp(Global.ItemMgr.GetItemCount(NowGrowingUpID));
        }       
        
        if (BLevelUp && WingWindows != null)
        {
            WingWindows.UpdateDataCell();
        }

        // Balances are read after the items, matching the order of the arrays in the buffer.
        for (int i = 0; i < Packet.PointNum; i++)
        {
            PacketDataDef.POINT_INFO pointInfo = pr.Read<PacketDataDef.POINT_INFO>();
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance);
        }



        if (WingWindows != null)
        {
            WingWindows.UpdateWingInfo();
            
            WingWindows.UpdateEquipModel();
            
        }


        return true;
    }

    public bool AnsEquipWing(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_EQUIP_WING Packet = pr.Read<PacketDef.ANS_EQUIP_WING>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // The hero's wing is switched to the reported state. Then the hero menu's equipment view
        // refreshes if it is active, and the wing window refreshes if it is found.
        Global.HERO.Wing.Equip((EWING_STATE)Packet.State, true, true);

        CHeroMenuWindow win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (win != null && win.IsActive())
        {
            win.UpdateEquipment();
        }

        CWingWindow wingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (wingWindow != null)
        {
            wingWindow.UpdateUIEquip();
            wingWindow.UpdateEquipModel();
        }

        return true;
    }

	public bool AnsChangeWingCostume(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);

		NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_CHANGE_WING_COSTUME Packet = pr.Read<PacketDef.ANS_CHANGE_WING_COSTUME>();

		if (Packet.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
			return true;
		}

		// The costume is put on the hero's wing before the window updates its equip state, costume
		// view and model.
		Global.HERO.Wing.EquipCostume(Packet.CostumeId, true, true);

		CWingWindow wingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
		if (wingWindow != null)
		{
			wingWindow.UpdateUIEquip();
			wingWindow.UpdateChangeCostumeUI(Packet.CostumeId);

			wingWindow.UpdateEquipModel();

		}

		return true;
	}

    public bool SynEquipWing(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_EQUIP_WING Packet = pr.Read<PacketDef.SYN_EQUIP_WING>();

        CBaseObject pObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, Packet.Id);
        // Characters that are not found or that have no Unit are skipped with a warning.
        if (pObject == null || pObject.Unit == null)
        {
            UnityEngine.Debug.LogWarning("Search Not Found");
            return true;
        }

        // An existing wing is updated in place: grade, state, and the costume only when its id
        // differs. A character without a wing gets one created and initialised with experience 0,
        // since this packet carries none.
        if (pObject.Wing != null)
        {
            pObject.Wing.ChangeGrade(Packet.WingGrade);
            pObject.Wing.Equip((EWING_STATE)Packet.State, true, true);

			if (Packet.WingCostumeId != pObject.Wing.CostumeID)
			{
				pObject.Wing.EquipCostume(Packet.WingCostumeId, true, true);
            }                
        }
        else
        {
            pObject.CreateWing();
            pObject.Wing.Init(Packet.WingGrade, 0, (EWING_STATE)Packet.State, Packet.WingCostumeId, true, true);
        }
        return true;
    }

	public bool AnsBuyWingCostume(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);

		NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_BUY_WING_COSTUME Packet = pr.Read<PacketDef.ANS_BUY_WING_COSTUME>();

		if (Packet.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
			return true;
		}

		Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.PointBalance);

		// The wing window is looked up once, and the per-booty UI updates are skipped when it is
		// null.
		CWingWindow Window = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);

		for (int i = 0; i < Packet.BootyNum; i++)
		{
			PacketDataDef.BOOTY_INFO Info = pr.Read<PacketDataDef.BOOTY_INFO>();

			// Each BOOTY_INFO is an absolute amount. 0 deletes the booty; otherwise it is added
			// when unknown and updated when already held.
			if (Info.Amount == 0)
			{
				Global.BootyMgr.DeleteBooty((ushort)Info.BootyId);
			}
			else
			{
				if (Global.BootyMgr.GetBooty((ushort)Info.BootyId) == null)
				{
					Global.BootyMgr.AddBooty(Info);
				}
				else
				{
					Global.BootyMgr.UpdateBooty(Info);
				}

				if (Window != null)
				{
					Window.UpdateCostumeUI(Info.BootyId);

					// The cash UI refresh happens only when the purchase's PointType is 0.
					if(Packet.PointType == 0)
					{
						Window.UpdateCashUI(Info.BootyId);
					}
				}
			}
		}

		return true;
	}

    //--------------------------------------------------------------------
    // 가디언
    //--------------------------------------------------------------------
    public bool SynUpdateBooty(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_UPDATEBOOTY Packet = pr.Read<PacketDef.SYN_UPDATEBOOTY>();

        
        short nPrevAmount = 0;

        CBooty pBooty = Global.BootyMgr.GetBooty(Packet.BootyInfo.BootyId);

        // The gain shown to the player depends on the booty definition's Type. For types 20 and 40
        // it is measured in experience across levels; for every other type, or a missing
        // definition, it is the plain amount difference.
        SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef((ushort)Packet.BootyInfo.BootyId);

        if (BootyDef != null && (BootyDef.Value.Type == 20 || BootyDef.Value.Type == 40))
        {
            // The experience gain is the new Exp minus the old Exp, plus the table Exp of each
            // level passed from the old level up to the new one. For example, old level 2 with 30
            // exp, new level 3 with 10 exp and a level-2 table entry of 100 give 10 - 30 + 100 =
            // 80. Missing table entries add nothing.
            short acqExp = (short)Packet.BootyInfo.Exp;
            CBooty booty = Global.BootyMgr.GetBooty(Packet.BootyInfo.BootyId);
            if (booty != null)
            {
                acqExp -= (short)booty.GetExp();

                for (byte i = booty.GetLevel(); i < Packet.BootyInfo.Lev; i++)
                {
                    SBootyExp? BootyExpDef = Global.DataMgr.GetBootyExpTable(BootyDef.Value.ExpTableId, i);

                    if (BootyExpDef != null)
                    {
                        acqExp += (short)BootyExpDef.Value.Exp;
                    }
                }
            }
            else
            {
                // With no booty held, the levels are summed from 0 and the old experience counts
                // as 0.
                for (byte i = 0; i < Packet.BootyInfo.Lev; i++)
                {
                    SBootyExp? BootyExpDef = Global.DataMgr.GetBootyExpTable(BootyDef.Value.ExpTableId, i);

                    if (BootyExpDef != null)
                    {
                        acqExp += (short)BootyExpDef.Value.Exp;
                    }
                }
            }

            nPrevAmount = acqExp;
        }
        else
        {
            if (pBooty != null)
            {
                nPrevAmount = pBooty.GetAmount();
            }

            // For the amount difference, holding 4 and receiving 9 gives 5, and an unknown booty
            // counts from 0.
            nPrevAmount = (short)(Packet.BootyInfo.Amount - nPrevAmount);
        }

        if (0 < nPrevAmount)
        {
            Global.NoticeMgr.AddMsgNotice_BootyCollect(((ushort)Packet.BootyInfo.BootyId), (ushort)nPrevAmount);
		}

        // The box entry is built even when no box is shown. It is displayed under interface text
        // 468 only for Log values 14 and 13.
        SMsgItemBoxData[] ItemBox = new SMsgItemBoxData[1];
        ItemBox[0].Type = EMSGITEMBOX_TYPE.BOOTY;
        ItemBox[0].Id = Packet.BootyInfo.BootyId;
        ItemBox[0].Count = nPrevAmount;
       
        if (Packet.Log == 14 || Packet.Log == 13)
        {
			CWindow pActiveWindow = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
			Global.WindowMgr.CreateMsgItemBox(Global.DataMgr.GetInterFaceText(468),
				pActiveWindow, ItemBox);
        }
        // The new entry is stored only after the gain was computed, because that calculation reads
        // the held level, exp and amount.
        Global.BootyMgr.AddBooty(Packet.BootyInfo);

        // The territory window refreshes its director view and the inventory cell for this booty
        // only when it is open and active.
        CTerritoryWindow TerritoryWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (null != TerritoryWindow && TerritoryWindow.IsActive())
        {
            TerritoryWindow.UpdateUIDirector();
            TerritoryWindow.UpdateUIInventory(Packet.BootyInfo.BootyId, (ushort)Packet.BootyInfo.Amount);
        }

        return true;
    }

    //--------------------------------------------------------------------
    // 지역점령
    //--------------------------------------------------------------------
    public bool AnsTerritoryList(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_TERRITORYLIST Packet = pr.Read<PacketDef.ANS_TERRITORYLIST>();

        // The waiting window is stopped before the result check, so it closes on errors too.
        Global.WindowMgr.WaitingWindow.Stop();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // Territory data is re-initialised and the existing collection alarms are removed, so the
        // alarms reflect only the list that follows.
        Global.TerritoryMgr.Init();
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_COLLECTION, true);

        bool bNotice = false;

        for (int i = 0; i < Packet.TerritoryInfoNum; i++)
        {
            PacketDataDef.CHARACTER_TERRITORY Info = pr.Read<PacketDataDef.CHARACTER_TERRITORY>();

            // The entry TerritoryMgr holds for this type is read before Set stores the new one. A
            // change from any other state into state 2 adds a collection alarm naming the
            // territory through ConvertToCollectionNameID and interface text 7119.
            PacketDataDef.CHARACTER_TERRITORY? Territory = Global.TerritoryMgr.Get(Info.Type);
            if (Territory != null)
            {
                if (Territory.Value.State != 2 && Info.State == 2)
                {
                    bNotice = true;

                    uint nNameID = GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)Info.Type);                   
                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_COLLECTION, String.Format(Global.DataMgr.GetInterFaceText(7119), Global.DataMgr.GetInterFaceText(nNameID)), Info.Type);
				}
            }

            Global.TerritoryMgr.Set(Info);
        }

		//Notice
        if (bNotice == true)
        {
            // A single general notice is added after the loop when at least one territory changed
            // this way.
            Global.NoticeMgr.AddNotic(43, Global.DataMgr.GetInterFaceText(292));
        }

        // The window's territory list is rebuilt if the window exists, whether or not it is
        // active, and CheckUpgradeNew runs afterwards.
        CTerritoryWindow ThisWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if( ThisWindow != null )
        {
            ThisWindow.InitTerritoryLIst();
        }

        Global.TerritoryMgr.CheckUpgradeNew();

        return true;
    }

    public bool SynInitTerritoryList(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_INITTERRITORYLIST Packet = pr.Read<PacketDef.SYN_INITTERRITORYLIST>();

        // The header fields are not used. TerritoryMgr.InitCount runs, an active territory window
        // rebuilds its list, and CheckUpgradeNew runs last.
        Global.TerritoryMgr.InitCount();

        CTerritoryWindow ThisWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (null != ThisWindow && ThisWindow.IsActive())
        {
            ThisWindow.InitTerritoryLIst();
        }

        Global.TerritoryMgr.CheckUpgradeNew();

        return true;
    }

    public bool AnsTerritory(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_TERRITORY Packet = pr.Read<PacketDef.ANS_TERRITORY>();

        Global.WindowMgr.WaitingWindow.Stop();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CTerritoryWindow Window = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        // Without the territory window the handler stops here, before TerritoryMgr.Start, so the
        // collection is not started locally in that case.
        if (Window == null)
        {
            UnityEngine.Debug.LogWarning("Con == null");
            return true;
        }

        // Start receives the type and DurationTime. The lookups that follow (territory entry,
        // definition by type and grade, reward list) only confirm the data exists; each logs a
        // warning and stops if it does not, before the window shows the collection.
        Global.TerritoryMgr.Start(Packet.Type, Packet.DurationTime);

        PacketDataDef.CHARACTER_TERRITORY? Territory = Global.TerritoryMgr.Get(Packet.Type);
        if (Territory == null)
        {
            UnityEngine.Debug.LogWarning("Territory == null");
            return true;
        }

        STerritoryDef? TerritoryData = Global.DataMgr.GetTerritoryList(Territory.Value.Type, Territory.Value.Grade);
        if (TerritoryData == null)
        {
            UnityEngine.Debug.LogWarning("TerritoryData == null");
            return true;
        }

        STerritoryRewardList? RewardData = Global.DataMgr.GetTerritoryRewardList(TerritoryData.Value.RewardListId);

        if (RewardData == null)
        {
            UnityEngine.Debug.LogWarning("RewardData == null");
            return true;
        }

        Window.UpdateCollection(Packet.Type);

        Global.TerritoryMgr.CheckUpgradeNew();

        return true;
    }

	public bool AnsTerritoryReward(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_TERRITORYREWARD Packet = pr.Read<PacketDef.ANS_TERRITORYREWARD>();

        Global.WindowMgr.WaitingWindow.Stop();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        PacketDataDef.CHARACTER_TERRITORY? Territory = Global.TerritoryMgr.Get(Packet.Type);
        if (Territory == null)
        {
            UnityEngine.Debug.LogWarning("Territory == null");
            return true;
        }

        STerritoryDef? TerritoryData = Global.DataMgr.GetTerritoryList(Territory.Value.Type, Territory.Value.Grade);
        if (TerritoryData == null)
        {
            UnityEngine.Debug.LogWarning("TerritoryData == null");
            return true;
        }

        STerritoryRewardList? RewardData = Global.DataMgr.GetTerritoryRewardList(TerritoryData.Value.RewardListId);

        if (RewardData == null)
        {
            UnityEngine.Debug.LogWarning("RewardData == null");
            return true;
        }
        // nRewardCnt captures the gain of the one reward the reward list names. RewardData.Type
        // selects which array holds it (1 points, 0 items, 2 booty), and RewardData.Id selects the
        // entry. It stays 0 if no entry matches.
        uint nRewardCnt = 0;
        // A territory in state 1 also calls TerritoryCount, before TerritoryReward.
        if(Territory.Value.State == 1)
        {
            Global.TerritoryMgr.TerritoryCount(Packet.Type);
        }
        Global.TerritoryMgr.TerritoryReward(Packet.Type);

        for (int i = 0; i < Packet.PointNum; i++)
        {
            PacketDataDef.POINT_INFO PointInfo = pr.Read<PacketDataDef.POINT_INFO>();

            if (RewardData.Value.Type == 1)
            {
                if (RewardData.Value.Id == PointInfo.Type)
                {
                    // The difference is taken before SetCurrency, so a balance of 5000 over 4200
                    // held gives 800.
                    nRewardCnt = (uint)((long)PointInfo.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointInfo.Type));
                }
            }

            Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance);
        }

        for (int i = 0; i < Packet.ItemNum; i++)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

            CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);

            if (pItem != null)
            {
                if (pItem.m_ItemDefID == ItemInfo.ItemId)
                {
                    if (RewardData.Value.Type == 0)
                    {
                        if (RewardData.Value.Id == ItemInfo.ItemId)
                        {
                            // The gain is the new count minus the old count, as in the other cases.
                            nRewardCnt = (uint)((long)ItemInfo.Amount - pItem.GetItemCount());
                        }
                    }
                    pItem.SetItemCount((uint)ItemInfo.Amount);
                }
            }
            else
            {
                // A newly created item slot counts its full Amount as the reward.
                Global.ItemMgr.CreatItem(ItemInfo);

                if (RewardData.Value.Type == 0)
                {
                    if (RewardData.Value.Id == ItemInfo.ItemId)
                    {
                        nRewardCnt = (uint)ItemInfo.Amount;
                    }
                }
            }
        }

        for (int i = 0; i < Packet.BootyNum; i++)
        {
            PacketDataDef.BOOTY_INFO Info = pr.Read<PacketDataDef.BOOTY_INFO>();

            if (RewardData.Value.Type == 2)
            {
                if (RewardData.Value.Id == Info.BootyId)
                {
                    // The booty gain uses the same difference rule, reading the held amount before
                    // AddBooty stores the new one.
                    CBooty booty = Global.BootyMgr.GetBooty((ushort)Info.BootyId);
                    if (booty != null)
                    {
                        nRewardCnt = (uint)(Info.Amount - booty.GetAmount());
                    }
                    else
                    {
                        nRewardCnt = (uint)Info.Amount;
                    }
                }
            }

            Global.BootyMgr.AddBooty(Info);
        }

        // The window shows the reward effect with the computed count only if it is active.
        CTerritoryWindow Window = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (null != Window && Window.IsActive())
        {
            Window.UpdateCollection(Packet.Type);
            Window.InitInventoryData();
            Window.CreateRewardEffect(0, RewardData.Value.Type, RewardData.Value.Id, nRewardCnt);
        }

        Global.ItemMgr.UIReset();

        return true;
    }

    public bool SynNoticeTerritory(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_NOTICETERRITORY Packet = pr.Read<PacketDef.SYN_NOTICETERRITORY>();

        // The same text, built from interface text 7119 and the territory's collection name, is
        // used for both the notice and the system alarm.
        uint nNameID = GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)Packet.Type);

		string content = String.Format(Global.DataMgr.GetInterFaceText(7119), Global.DataMgr.GetInterFaceText(nNameID));
        Global.NoticeMgr.AddNotic(43, content);

        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_COLLECTION, content, Packet.Type);

        // End is called before TerritoryCount for this type.
        Global.TerritoryMgr.End(Packet.Type);
        Global.TerritoryMgr.TerritoryCount(Packet.Type);

        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        CTerritoryWindow TerritoryWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        // The hero menu and top-right windows get their new-marker sprites whenever they are
        // found, while the territory window updates only if it is active.
        if (null != RightTopWindow)
        {
            RightTopWindow.SetNewSprite();
        }
        if (null != HeroMenuWindow)
        {
            HeroMenuWindow.SetCollectionNewPrite(true);
        }
        if (null != TerritoryWindow && TerritoryWindow.IsActive())
        {
            TerritoryWindow.UpdateCollection(Packet.Type);
        }

        Global.TerritoryMgr.CheckUpgradeNew();

        return true;
    }

    public bool AnsUpGradeTerritory(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_UPGRADETERRITORY Packet = pr.Read<PacketDef.ANS_UPGRADETERRITORY>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // The grade change is applied first. Then a notice is built from interface text 7125 with
        // the territory name and the new grade.
        Global.TerritoryMgr.LevelUp(Packet.Type, Packet.Grade);

        uint nNameID = GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)Packet.Type);
        Global.NoticeMgr.AddNotic(String.Format(Global.DataMgr.GetInterFaceText(7125), Global.DataMgr.GetInterFaceText(nNameID), Packet.Grade));

        if (0 < Packet.PointNum)
        {
            for (int i = 0; i < Packet.PointNum; i++)
            {
                PacketDataDef.POINT_INFO PointInfo = pr.Read<PacketDataDef.POINT_INFO>();

                Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance);
            }
        }

        // Item entries only overwrite the counts of existing slots holding the same definition.
        // Unknown slots are not created here, and zero amounts are not deleted.
        if (0 < Packet.ItemNum)
        {
            for (int i = 0; i < Packet.ItemNum; i++)
            {
                PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();

                CItem pItem = Global.ItemMgr.FindItem(ItemInfo.Pos);

                if (pItem != null)
                {
                    if (pItem.m_ItemDefID == ItemInfo.ItemId)
                    {
                        pItem.SetItemCount((uint)ItemInfo.Amount);
                    }
                }
            }
        }
        // The window is fetched once, before the booty loop, because it is also needed for
        // zero-amount entries inside it.
        CTerritoryWindow Window = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        for (int i = 0; i < Packet.BootyNum; i++)
        {
            PacketDataDef.BOOTY_INFO Info = pr.Read<PacketDataDef.BOOTY_INFO>();

            short nPrevAmount = 0;
            CBooty pBooty = Global.BootyMgr.GetBooty((ushort)Info.BootyId);
            if (pBooty != null)
            {
                nPrevAmount = pBooty.GetAmount();
            }

            nPrevAmount = (short)(Info.Amount - nPrevAmount);
            Global.BootyMgr.AddBooty(Info);

            // A positive gain shows a collect notice. An entry dropping to 0 instead refreshes
            // that inventory cell whenever the window exists.
            if( 0 < nPrevAmount )
            {
                Global.NoticeMgr.AddMsgNotice_BootyCollect(((ushort)Info.BootyId), (ushort)nPrevAmount);
            }
			else if( Info.Amount == 0 && Window != null)
			{
				Window.UpdateUIInventory( Info.BootyId, (ushort)Info.Amount );
			}
        }

        if (null != Window && Window.IsActive())
        {
            Window.UpdateCollection(Packet.Type);
        }

        Global.TerritoryMgr.CheckUpgradeNew();

        return true;
    }

    public bool AnsSellBooty(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_SELL_BOOTY Packet = pr.Read<PacketDef.ANS_SELL_BOOTY>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // Amount is the booty left after the sale. 0 deletes it; otherwise the held entry is set
        // to that count.
        if (Packet.Amount == 0)
        {
            Global.BootyMgr.DeleteBooty(Packet.BootyId);
        }
        else
        {
            CBooty booty = Global.BootyMgr.GetBooty(Packet.BootyId);
            booty.SetAmount((short)Packet.Amount);
        }

        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.PointBalance);

        CTerritoryWindow TerritoryWin = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        // Without the territory window the handler logs an error, and it also skips the inventory
        // refresh and CheckUpgradeNew.
        if (TerritoryWin == null)
        {
            UnityEngine.Debug.LogError("TerritoryWin == null");
            return true;
        }

        TerritoryWin.UpdateUIInventory(Packet.BootyId, Packet.Amount);
        TerritoryWin.UpdateUIDirector();
        Global.TerritoryMgr.CheckUpgradeNew();
        return true;
    }

    public bool AnsExpandInven(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_EXPANDINVEN Packet = pr.Read<PacketDef.ANS_EXPANDINVEN>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // The cost is written as the new balance, and the inventory capacity takes the server's
        // InvenMaxSize before the UI refresh.
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.PointBalance);
        Global.ItemMgr.InvenMaxSize = Packet.InvenMaxSize;

        Global.ItemMgr.UIReset();
        return true;
    }

    // Post
    public bool SynNewGift(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_NEWGIFT Packet = pr.Read<PacketDef.SYN_NEWGIFT>();

        // The contents of this packet are not used; its arrival only triggers ReqRecvGift.
        Global.NetworkMgr.ReqRecvGift();
        return true;
    }

    public bool AnsRecvGift(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader pr = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_RECVGIFT Packet = pr.Read<PacketDef.ANS_RECVGIFT>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // With at least one gift, the player gets a popup and a mail alarm with interface text
        // 862. PostMgr.NewPost is set, and active menus show their new-marker sprites.
        if (0 < Packet.GiftNum)
        {
            string strText = Global.DataMgr.GetInterFaceText(862);
            Global.NoticeMgr.AddPopUpNotice(strText);
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_NOTIC, strText, 0);

            Global.PostMgr.NewPost = true;
            CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != HeroMenuWindow && HeroMenuWindow.IsActive())
            {
                HeroMenuWindow.SetNewSprite();
            }

            CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
            if (null != RightTopWindow && RightTopWindow.IsActive())
            {
                RightTopWindow.SetNewSprite();
            }

            // An open mailbox is reset: PostMgr is re-initialised, the shown list is cleared, and
            // the post list is requested again with ReqPostList(0).
            CMailBoxWindow Window = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
            if (null != Window && Window.IsActive())
            {
                Global.PostMgr.Init();
                Window.ClearPostList();

                Global.NetworkMgr.ReqPostList(0);
            }
        }
        return true;
    }
}
