/*
 * Keeps the client's view of the hero's items in one array indexed by slot position, where
 * positions below INVENTORY_START hold equipped items (CreatItem puts them on the hero) and the
 * rest form the inventory. Init empties the state, CreatItem fills slots from server ITEM_INFO
 * packets, and DeletItem or SwapItem change them as the server reports. Use, equip and remove
 * actions check limits and cooldowns, lock the item and send a request through Global.NetworkMgr,
 * so a locked item is refused until its lock is cleared. World drops are tracked as effects keyed
 * by drop id, group cooldowns as absolute Time.time spans, and the rest computes ability totals,
 * gear scores and tooltips.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Navigation;
using UnityEngine;

public class CItemManager
{
    /// <summary>
    /// Shared parent for every drop effect, created on first use by DropParents.
    /// </summary>
    private Transform m_DropItemParent;
    /// <summary>
    /// Indexed directly by slot position, with null meaning an empty slot; each stored item's
    /// m_SlotPos is kept equal to its index by CreatItem and SwapItem.
    /// </summary>
    private CItem[] m_Items = new CItem[(int) ITEM_DEFINE.INVEN_MAX];
    /// <summary>
    /// Drop id to drop record. Entries are added only inside the effect-creation callback in
    /// AddDropItem, and removed by pickup, DropTimeOut, DeleteDropItem or ClearDropItem.
    /// </summary>
    private Dictionary<uint, SDropItem?> m_DropItem = new Dictionary<uint, SDropItem?>();

    /// <summary>
    /// Group id to absolute cooldown start and end times in Time.time seconds; entries are
    /// overwritten but never removed.
    /// </summary>
    private Dictionary<uint, SGroupCoolTime?> m_GroupCoolTime = new Dictionary<uint, SGroupCoolTime?>();

    /// <summary>
    /// Usable slot limit, which may be below the array length. FindItem, both FindEmptySlotPos
    /// overloads and EmptySlotCount stop here, while the counting and search loops scan up to
    /// INVEN_MAX.
    /// </summary>
    private ushort m_InvenMaxSize = (ushort)ITEM_DEFINE.INVEN_MAX;

    /// <summary>
    /// The setter stores any value unchecked; keep it at or below INVEN_MAX, since the empty-slot
    /// scans index m_Items up to this value.
    /// </summary>
    public ushort InvenMaxSize
    {
        get { return m_InvenMaxSize; }
        set { m_InvenMaxSize = value; }
    }

    /// <summary>
    /// Returns the manager to an empty inventory with the full usable size; it only drops
    /// references to the items, drops and cooldowns it clears.
    /// </summary>
    public void Init()
    {
        m_DropItem.Clear();
        m_GroupCoolTime.Clear();

        m_InvenMaxSize = (ushort)ITEM_DEFINE.INVEN_MAX;
        for (int i = 0; i < m_Items.Length; ++i)
        {
            m_Items[i] = null;
        }
    }

    /// <summary>
    /// Two bounds checks: the first makes an occupied slot at or past the usable size read as
    /// empty, the second keeps the array index in range. Example: with size 40, FindItem(45)
    /// returns null even if m_Items[45] holds an item.
    /// </summary>
    public CItem FindItem(ushort SlotPos)
    {
        if (SlotPos >= m_InvenMaxSize)
            return null;

        if (SlotPos >= (ushort)ITEM_DEFINE.INVEN_MAX)
            return null;
        if (m_Items[SlotPos] != null)
            return m_Items[SlotPos];

        return null;
    }

    /// <summary>
    /// Scans inventory slots only, from INVENTORY_START upward, so the lowest-position match is
    /// returned and equipped items are never found here.
    /// </summary>
    public CItem FindItemByItemDefId(ushort ItemDefId)
    {
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (ushort)ITEM_DEFINE.INVEN_MAX; i++)
            if (m_Items[i] != null && m_Items[i].m_ItemDefID == ItemDefId)
                return m_Items[i];

        return null;
    }

    /// <summary>
    /// Returns the first inventory item whose definition matches type, subtype and value.
    /// ItemDef.Value throws InvalidOperationException if a stored item has no definition, so every
    /// stored item is expected to have one.
    /// </summary>
    public CItem FindItem(EITEM_TYPE Type, EITEM_SUBTYPE SubType, int Value)
    {
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (ushort)ITEM_DEFINE.INVEN_MAX; i++)
            if (m_Items[i] != null)
                if (m_Items[i].ItemDef.Value.Type == (ushort)Type)
                    if (m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
                        if (m_Items[i].ItemDef.Value.Value == Value)
                            return m_Items[i];

        return null;
    }

    /// <summary>
    /// Picks the largest stack of the given definition when bDesc is true, the smallest otherwise.
    /// The comparisons are strict, so ties keep the earlier slot: counts 5, 9, 9 give the first 9
    /// when descending and the 5 when ascending.
    /// </summary>
    public CItem FindItemByItemDefIdCount(ushort ItemDefId, bool bDesc)
    {
        CItem FindItem = null;
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (ushort)ITEM_DEFINE.INVEN_MAX; i++)
        {
            if (m_Items[i] != null && m_Items[i].m_ItemDefID == ItemDefId)
            {
                if (FindItem == null)
                {
                    FindItem = m_Items[i];
                }
                else
                {
                    if (bDesc)
                    {
                        if (FindItem.GetItemCount() < m_Items[i].GetItemCount())
                            FindItem = m_Items[i];
                    }
                    else
                    {
                        if (FindItem.GetItemCount() > m_Items[i].GetItemCount())
                            FindItem = m_Items[i];
                    }
                }
            }
        }
        return FindItem;
    }

    /// <summary>
    /// Scans the first 13 slots, and a later match overwrites an earlier one, so the last match in
    /// that range wins. The inventory search runs only when none of those slots match.
    /// </summary>
    public CItem FindItemByItemDefIdWithEquip(ushort ItemDefId)
    {
        CItem FindItem = null;
        for (ushort i = 0; i < 13; i++)
        {
            if (m_Items[i] != null && m_Items[i].m_ItemDefID == ItemDefId)
                FindItem = m_Items[i];
        }

        if (FindItem == null)
            FindItem = FindItemByItemDefId(ItemDefId);

        return FindItem;
    }

    /// <summary>
    /// The ref parameter is replaced with a new list, so whatever list the caller passed is not
    /// filled; items in the first 13 slots that have no definition are left out.
    /// </summary>
    public void GetEquipItemList(ref List<CItem> EquipGradeList)
    {
        EquipGradeList = null;
        EquipGradeList = new List<CItem>();

        for (ushort i = 0; i < 13; i++)
        {
            if (m_Items[i] != null)
            {
                if (m_Items[i].ItemDef != null)
                    EquipGradeList.Add(m_Items[i]);
            }
        }
    }

    /// <summary>
    /// Finds a grade 0 inventory item of the given type whose subtype is the weapon kind of the
    /// hero's class and whose level limit the hero meets. For a class outside the three cases,
    /// findSubType stays ITEM_SUMTYPE_UNKNOWN and only items stored with that subtype value match.
    /// </summary>
    public CItem FindItemByItemEquipType(EITEM_TYPE FindType)
    {
        EITEM_SUBTYPE findSubType = EITEM_SUBTYPE.ITEM_SUMTYPE_UNKNOWN;
        // Read once, so every candidate is compared against the same level.
        ushort findHeroLv = Global.HERO.ObjectInfo.m_Lev;
        switch ((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class)
        {
            case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER:
                findSubType = EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_SWORD; break;
            case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER:
                findSubType = EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_GUN; break;
            case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN:
                findSubType = EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_STAFF; break;
        }
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (ushort)ITEM_DEFINE.INVEN_MAX; i++)
        {
            if (m_Items[i] != null)
            {
                if (m_Items[i].ItemDef.Value.SubType == (int)findSubType)
                {
                    if (m_Items[i].ItemDef.Value.Type == (int)FindType)
                    {
                        if (m_Items[i].ItemDef.Value.Grade == 0)
                        {
                            // Limit.Value throws InvalidOperationException when the item has no
                            // limit row, so matching items need a limit entry.
                            var Limit = Global.DataMgr.GetItemLimit(m_Items[i].ItemDef.Value.LimitId);
                            if (Limit.Value.MinLev <= findHeroLv)
                                return m_Items[i];
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Adds stack counts across inventory slots only; stacks of 20 and 15 of the same definition
    /// give 35, and equipped copies are not counted.
    /// </summary>
    public uint GetItemCount(ushort ItemDefId)
    {
        uint Count = 0;
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (ushort)ITEM_DEFINE.INVEN_MAX; i++)
            if (m_Items[i] != null && m_Items[i].m_ItemDefID == ItemDefId)
                Count += m_Items[i].GetItemCount();
        return Count;
    }

    /// <summary>
    /// Same inventory-only sum, keyed by type and subtype instead of definition id.
    /// </summary>
    public uint GetItemCount(EITEM_TYPE Type, EITEM_SUBTYPE SubType)
    {
        uint Count = 0;
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (ushort)ITEM_DEFINE.INVEN_MAX; i++)
            if (m_Items[i] != null)
                if (m_Items[i].ItemDef.Value.Type == (ushort)Type)
                    if (m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
                        Count += m_Items[i].GetItemCount();
        return Count;
    }

    /// <summary>
    /// Adds the definition's Value field as a third filter to the type and subtype sum.
    /// </summary>
    public uint GetItemCount(EITEM_TYPE Type, EITEM_SUBTYPE SubType, int Value)
    {
        uint Count = 0;
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (ushort)ITEM_DEFINE.INVEN_MAX; i++)
            if (m_Items[i] != null)
                if (m_Items[i].ItemDef.Value.Type == (ushort)Type)
                    if (m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
                        if (m_Items[i].ItemDef.Value.Value == Value)
                            Count += m_Items[i].GetItemCount();

        return Count;
    }

    /// <summary>
    /// Inventory total from GetItemCount plus any matches in the first 13 slots. Example: 35 in the
    /// inventory and one equipped copy with count 1 gives 36.
    /// </summary>
    public uint GetItemCountWithEquip(ushort ItemDefId)
    {
        uint Count = 0;
        Count = GetItemCount(ItemDefId);
        for (ushort i = 0; i < 13; i++)
            if (m_Items[i] != null && m_Items[i].m_ItemDefID == ItemDefId)
                Count += m_Items[i].GetItemCount();
        return Count;
    }

    /// <summary>
    /// Returns the lowest empty position from INVENTORY_START up to the usable size, or INVEN_MAX
    /// when every slot is full; callers such as UseEquip and the drop pickup test for that value.
    /// </summary>
    public ushort FindEmptySlotPos()
    {
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < m_InvenMaxSize; ++i)
        {
            if (m_Items[i] == null)
                return i;
        }
        return (ushort)ITEM_DEFINE.INVEN_MAX;
    }

    /// <summary>
    /// Prefers an existing stack with room, where room means count plus Amount is at most the
    /// definition's Amount. Example: stack 95, limit 99: Amount 4 gives 99 and returns that slot,
    /// Amount 5 gives 100 and falls back to the first empty slot.
    /// </summary>
    public ushort FindEmptySlotPos(ushort Id, uint Amount)
    {
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < m_InvenMaxSize; ++i)
        {
            if (m_Items[i] != null && m_Items[i].m_ItemDefID == Id)
            {
                if (m_Items[i].GetItemCount() + Amount <= m_Items[i].ItemDef.Value.Amount)
                    return i;
            }
        }
        return FindEmptySlotPos();
    }

    /// <summary>
    /// Counts null slots in the usable inventory range; equipment slots and slots past the usable
    /// size are not included.
    /// </summary>
    public ushort EmptySlotCount()
    {
        ushort count = 0;
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < m_InvenMaxSize; ++i)
        {
            if (m_Items[i] == null)
                ++count;
        }
        return count;

    }

    /// <summary>
    /// Either slot may be empty, which turns the swap into a move. Each item's m_SlotPos is updated
    /// along with the array so the stored position keeps matching its new index.
    /// </summary>
    public void SwapItem(ushort SlotPosA, ushort SlotPosB)
    {
        if (m_Items.Length <= SlotPosA || m_Items.Length <= SlotPosB)
            return;

        // Read through FindItem, so the usable-size limit applies to both positions here.
        CItem ItemA = FindItem(SlotPosA);
        CItem ItemB = FindItem(SlotPosB);

        if (ItemA != null)
            ItemA.m_SlotPos = SlotPosB;

        if (ItemB != null)
            ItemB.m_SlotPos = SlotPosA;

        m_Items[SlotPosA] = ItemB;
        m_Items[SlotPosB] = ItemA;
    }

    /// <summary>
    /// Builds a CItem from a server ITEM_INFO and stores it at Info.Pos, replacing any previous
    /// reference there. Returns null when the position is out of range or the item id has no
    /// definition.
    /// </summary>
    public CItem CreatItem(PacketDataDef.ITEM_INFO Info)
    {
        if (Info.Pos >= (ushort)ITEM_DEFINE.INVEN_MAX)
            return null;

        SItemDEF? Def = Global.DataMgr.GetItemDef(Info.ItemId);
        if (Def != null)
        {
            CItem Item = new CItem();
            Item.m_IDX = Info.Idx;
            Item.m_ItemDefID = Info.ItemId;
            Item.m_SlotPos = Info.Pos;
            // The definition is given to the item first; the setters after it copy the
            // per-instance values (count, enhancement, lifetime, reforge, options, polishing) out
            // of the packet.
            Item.Init(Def);
            Item.SetItemCount((uint)Info.Amount);
            Item.SetEnhanced(Info.Enhanced);
            Item.SetLifeTime(Info.LifeTime);
            Item.SetReforge(Info.Lev, Info.Exp);
            Item.SetOptionItem(Info);
            Item.SetPolishing(Info);

            // Stored before the equip and cooldown steps, so those steps and the return value work
            // on the array entry.
            m_Items[Info.Pos] = Item;
            // Positions below INVENTORY_START are equipment slots, so the model is put on the hero
            // right away, with loading allowed to be asynchronous.
            if (Info.Pos < (int)ITEM_DEFINE.INVENTORY_START)
                EquipItem(Global.HERO, Info.Enhanced, Def.Value, true);

            // A new item in a group that already has a recorded cooldown copies its absolute start
            // and end times. GetItemGroupCoolTime does not check expiry, so a finished cooldown is
            // copied too.
            float StratCoolTime = 0f, EndCoolTime = 0f;
            if (GetItemGroupCoolTime(Def.Value.GroupId, out StratCoolTime, out EndCoolTime))
            {
                Item.SetStartCoolTime(StratCoolTime);
                Item.SetEndCoolTime(EndCoolTime);
            }

            // 인벤토리 생성 시점엔 UI 가 열리지 않았으므로
            if (Info.Pos == (int)ITEM_DEFINE.INVEN_VIP)
            {
                // The VIP slot hands the item to the VIP manager as it is created, since no window
                // is there yet to do it.
                Global.VipMgr.SetVipType(Item);
            }

            return m_Items[Info.Pos];
        }
        return null;
    }

    /// <summary>
    /// Clears a slot the server reports as removed. The VIP manager is reset for any delete aimed
    /// at the VIP slot, before the emptiness check. The slot is cleared only when the stored item's
    /// m_ItemDefID equals ItemIdx; the count is zeroed before Dispose.
    /// </summary>
    public void DeletItem(ulong ItemIdx, ushort SlotPos)
    {
        if (SlotPos >= (ushort)ITEM_DEFINE.INVEN_MAX)
            return;

        if (SlotPos == (int)ITEM_DEFINE.INVEN_VIP)
            Global.VipMgr.Init();

        if (m_Items[SlotPos] == null)
            return;

        if (m_Items[SlotPos].m_ItemDefID != ItemIdx)
            return;

        m_Items[SlotPos].SetItemCount(0);
        m_Items[SlotPos].Dispose();
        m_Items[SlotPos] = null;
    }

    /// <summary>
    /// Refreshes only windows that exist and are active, passing WingAsync to the hero menu alone;
    /// the territory CheckUpgradeNew(false) call runs every time.
    /// </summary>
    public void UIReset(bool WingAsync = false)
    {
        CEquipmentWindow equipmentWindow
            = Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
        if (equipmentWindow != null && equipmentWindow.IsActive())
            equipmentWindow.UIReset();

        CInventoryWindow inventoryWindow
            = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (inventoryWindow != null && inventoryWindow.IsActive())
            inventoryWindow.UIReset();

        CHeroMenuWindow heroMenu
            = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (heroMenu != null && heroMenu.IsActive())
        {
            heroMenu.UIReset(WingAsync);
            heroMenu.UpdateItem();
        }
        Global.TerritoryMgr.CheckUpgradeNew(false);
    }

    /// <summary>
    /// Only the inventory window re-checks its state limits, and only while it is active.
    /// </summary>
    public void UpdateUIAccordingToRestric()
    {
        CInventoryWindow inventoryWindow
            = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (null != inventoryWindow && inventoryWindow.IsActive())
            inventoryWindow.CheckStateLimit();
    }

    /// <summary>
    /// Finds the equip slot from the item's limit row and puts the model on the object. A missing
    /// limit logs a warning and equips nothing; a null ItemDef throws at ItemDef.Value.
    /// </summary>
    public void EquipItem(CBaseObject BaseObject, byte Enhance, SItemDEF? ItemDef, bool bAsync = true, bool bVisible = true)
    {
        if (BaseObject == null)
            return;
        var Limit = Global.DataMgr.GetItemLimit(ItemDef.Value.LimitId);
        if (Limit.HasValue == false)
        {
            Debug.LogWarning("Limit == null LimitId:" + ItemDef.Value.LimitId);
            return;
        }
        EITEM_EQUIP ItemEquip = (EITEM_EQUIP)Limit.Value.Equip;

        // HideMode comes from the model table for this model and the object's gender and is passed
        // straight to ItemEquip.
        bool HideMode = Global.DataMgr.GetModelBasePartsActive(ItemDef.Value.ModelId,
                        (ECHARACTER_GENDER)BaseObject.ObjectInfo.m_Gender);
        BaseObject.ItemEquip(ItemEquip, HideMode, bAsync, bVisible, Enhance, ItemDef);
    }

    /// <summary>
    /// Removes whatever the object wears in the slot named by the item's limit; nothing happens
    /// when the limit row is missing.
    /// </summary>
    public void UnEquipItem(CBaseObject BaseObject, SItemDEF? ItemDef)
    {
        if (BaseObject == null)
            return;
        var Limit = Global.DataMgr.GetItemLimit(ItemDef.Value.LimitId);
        if (Limit.HasValue == false)
            return;

        EITEM_EQUIP ItemEquip = (EITEM_EQUIP)Limit.Value.Equip;
        BaseObject.ItemRemoveEquip(ItemEquip);

        // When the unit is idle, the idle clip is crossfaded again in loop mode after the part is
        // removed.
        if (BaseObject.Unit != null && BaseObject.Unit.m_AniContorl.IsIdle(true))
            BaseObject.Unit.m_AniContorl.CrossFade(BaseObject.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }

    /// <summary>
    /// Attaches the enhancement glow to an equipped weapon. Players' objects only: null inputs,
    /// level 0, emotion, NPC and auctioneer objects, and slots with no equipment object all return
    /// early.
    /// </summary>
    public void SetEnhanceItemEffect(CBaseObject BaseObject, EITEM_EQUIP Type, ushort Enhance, SItemDEF? Def)
    {
        if (BaseObject == null)
            return;
        if (Def == null)
            return;
        if (Enhance == 0)
            return;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_EMOTION ||
            BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_NPC ||
            BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_AUCTIONEER)
            return;
        GameObject EquipmentGameObject = BaseObject.GetEquipmentGameObject(Type);
        if (EquipmentGameObject == null)
            return;

        var ItemEnhanceEffect = Global.DataMgr.GetItemEnhanceEffect(Enhance);
        if (ItemEnhanceEffect == null)
            return;

        // The level is recorded before the weapon-type check, so non-weapons get it stored but
        // never receive an effect.
        BaseObject.EquipItemInfo[Type].Enhance = (byte)Enhance;
        uint id = 0;
        if (Def.Value.Type != (ushort)(EITEM_TYPE.ITEM_TYPE_WEAPON))
            return;

        // Sword, gun and staff read Weapon1, Weapon2 and Weapon3 of the effect row; any other
        // subtype logs an error and leaves id at 0, so no effect is made.
        switch ((EITEM_SUBTYPE)Def.Value.SubType)
        {
            case EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_SWORD: id = ItemEnhanceEffect.Value.Weapon1; break;
            case EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_GUN: id = ItemEnhanceEffect.Value.Weapon2; break;
            case EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_STAFF: id = ItemEnhanceEffect.Value.Weapon3; break;
            default: Debug.LogError("Out of Range..." + (EITEM_SUBTYPE)Def.Value.SubType); break;
        }

        if (id != 0)
        {
            // The old effect is ended before the new one is requested, so repeated calls leave one
            // glow per slot.
            if (BaseObject.EquipItemInfo[Type].EnhanceEff != null)
                BaseObject.EquipItemInfo[Type].EnhanceEff.EffectEnd(false);

            // The effect arrives through a callback, possibly after the equipment object is gone.
            // Unity objects compare equal to null once destroyed, so such an effect is ended
            // instead of attached.
            Global.EffectMgr.CreateEffect(id, delegate(CEffect eff)
            {
                if (eff == null)
                    return;

                if (EquipmentGameObject != null && BaseObject != null)
                {
                    // Attaches to a child named Weapon_Dummy when present, else to the equipment
                    // root.
                    Transform targetHand = EquipmentGameObject.transform.FindChild("Weapon_Dummy");
                    if (targetHand == null)
                        targetHand = EquipmentGameObject.transform;

                    // After parenting, local position, rotation and scale are reset, so the effect
                    // sits exactly at the target's origin with unit scale.
                    eff.transform.position = targetHand.position;
                    eff.transform.parent = targetHand;
                    eff.transform.localScale = Vector3.one;
                    eff.transform.localPosition = Vector3.zero;
                    eff.transform.localRotation = Quaternion.identity;

                    // The effect and all its children take the weapon's layer, so cameras that
                    // draw or skip the weapon treat the effect the same way.
                    eff.gameObject.layer = targetHand.gameObject.layer;
                    GlobalUtill.SetChildLayer(eff.transform, targetHand.gameObject.layer);
                    // Remembered here so the next call, or another owner of EquipItemInfo, can end
                    // it.
                    BaseObject.EquipItemInfo[Type].EnhanceEff = eff;
                    eff.Play();
                }
                else
                {
                    eff.EffectEnd(false);
                }
            });
        }
    }

    /// <summary>
    /// Checks run in order and the first failure returns false. Network lock, null item, missing
    /// definition and an item lock fail silently; the item-stop state, group cooldown and limit
    /// checks show a popup. In the limit row, 0 for Class, MinLev or MaxLev means no restriction;
    /// MinLev 10 with hero level 9 is refused.
    /// </summary>
    public bool TryItemUse(CItem Item, EITEM_EQUIP EquipPos)
    {
        // Only the ITEM network lock is checked here; ItemRemove checks IsNetLock with no
        // argument.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
            return false;

        if (Item == null)
            return false;

        if (Item.ItemDef == null)
            return false;

        if (Item.IsLock())
            return false;

        if (Global.HERO.ObjectState.IsItemStop)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.EST_ITEM_LOCK)));
            return false;
        }

        if (IsItemGroupCoolTime(Item.ItemDef.Value.GroupId))
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.GROUP_COOLTIME)));
            return false;
        }

        if (Item.ItemLimit != null)
        {
            if (Item.ItemLimit.Value.Class > 0)
            {
                if (Item.ItemLimit.Value.Class != Global.HERO.ObjectInfo.m_Class)
                {
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.ITEM_CLASS)));
                    return false;
                }
            }

            if (Item.ItemLimit.Value.MinLev > 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev < Item.ItemLimit.Value.MinLev)
                {
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.ITEM_MIN_LEV)));
                    return false;
                }
            }

            if (Item.ItemLimit.Value.MaxLev > 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev > Item.ItemLimit.Value.MaxLev)
                {
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.ITEM_MIN_LEV)));
                    return false;
                }
            }

            // Passing ITEM_EQUIP_MAX or above skips the slot check, which is how ItemUse calls
            // this.
            if (EquipPos < EITEM_EQUIP.ITEM_EQUIP_MAX)
            {
                if (Item.ItemLimit.Value.Equip != (int)EquipPos)
                {
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.ITEM_CLASS)));
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Validates the slot's item, then dispatches on item type. Equipment types go to UseEquip,
    /// potions and boxes to UseItem; any other type returns false. The popup for equipment shows
    /// only when the request went out and bNotic is set.
    /// </summary>
    public bool ItemUse(ushort SlotPos, bool bNotic)
    {
        CItem Item = FindItem(SlotPos);
        if (Item == null)
            return false;

        if (TryItemUse(Item, EITEM_EQUIP.ITEM_EQUIP_MAX) == false)
            return false;

        string noticeStr = string.Format(Global.DataMgr.GetInterFaceText((uint)EINTERFACE.NTC_USE_ITEM), Global.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
        bool result = false;

        switch ((EITEM_TYPE) Item.ItemDef.Value.Type)
        {
            case EITEM_TYPE.ITEM_TYPE_WEAPON:           // 장비
            case EITEM_TYPE.ITEM_TYPE_ARMOR:            // 날개
            case EITEM_TYPE.ITEM_TYPE_ACCESSORY:            // 꾸미기
            case EITEM_TYPE.ITEM_TYPE_COSTUME:          // 재력
                // Equipment types act only when the limit names a real slot; otherwise result
                // stays false. ItemLimit.Value throws when the item has no limit.
                if (Item.ItemLimit.Value.Equip < (int)EITEM_EQUIP.ITEM_EQUIP_MAX)
                {
                    result = UseEquip(Item);

                    // An item already in an equipment slot is being taken off, so the return text
                    // is used instead of the equip text.
                    if (Item.m_SlotPos < (ushort)ITEM_DEFINE.INVENTORY_START)
                        noticeStr = string.Format(Global.DataMgr.GetInterFaceText((uint)EINTERFACE.NTC_EQUIP_RETURN_ITEM), Global.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
                    else
                        noticeStr = string.Format(Global.DataMgr.GetInterFaceText((uint)EINTERFACE.NTC_EQUIP_ITEM), Global.DataMgr.GetNameText(Item.ItemDef.Value.NameId));

                    if (noticeStr != null && result && bNotic)
                        Global.NoticeMgr.AddPopUpNotice(noticeStr);
                }
                break;
            case EITEM_TYPE.ITEM_TYPE_POTION:          // 물약
                {
                    // A recovery potion is refused when HP and MP are both full; if either is
                    // below its maximum it is used. With no hero or status, result stays false.
                    if (Item.ItemDef.Value.SubType == (int) EITEM_SUBTYPE.ITEM_SUBTYPE_POTION_RECOVERY) // 회복포션
                    {
                        if (Global.HERO != null)
                        {
                            var status = Global.HERO.ObjectStatus;
                            if (status != null)
                            {
                                if (status.m_HP >= status.m_MaxHP && status.m_MP >= status.m_MaxMP)
                                {
                                    result = false;

                                    if(bNotic)
                                        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText((uint)EINTERFACE.NTC_HP_MP_RECOVERY_MAX));
                                }
                                else
                                {
                                    result = UseItem(Item);
                                }
                            }
                        }
                    }
                    else if (Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.ITEM_SUBTYPE_POTION_TRANSFORM)    // 펫 소환 포션
                    {
                        // A transform potion is refused while the hero is already transformed.
                        if (Global.HERO != null)
                        {
                            if (Global.HERO.ObjectState.IsTransform)
                            {
                                result = false;

                                if (bNotic)
                                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText((uint)EINTERFACE.NTC_TRANSFORM_PET_TIP_NON_USE));
                            }
                            else
                            {
                                result = UseItem(Item);
                            }
                        }
                    }
                    else
                    {
                        result = UseItem(Item);
                    }
                }
                break;
            case EITEM_TYPE.ITEM_TYPE_BOX:       // 즉시사용
                result = UseItem(Item);
                break;
        }

        return result;
    }

    /// <summary>
    /// Sends a use request only for inventory positions and locks the item first, so TryItemUse
    /// refuses it until the lock is cleared. The return value is always true.
    /// </summary>
    private bool UseItem(CItem Item)
    {
        if (Item.m_SlotPos >= (int)ITEM_DEFINE.INVENTORY_START && Item.m_SlotPos < (ushort)ITEM_DEFINE.INVEN_MAX)
        {
            Item.SetLock(true);
            Global.NetworkMgr.ReqUseItem(Item.m_SlotPos);
        }

        return true;
    }

    /// <summary>
    /// Reruns TryItemUse with the item's own slot. An equipped item is being taken off and needs a
    /// free inventory slot; otherwise the item goes into the equip slot named by its limit.
    /// </summary>
    public bool UseEquip(CItem Item)
    {
        if (TryItemUse(Item, (EITEM_EQUIP)Item.ItemLimit.Value.Equip) == false)
            return false;

        // The equip slot number from the limit also serves as a slot position in m_Items, and
        // ReqEquipItem always takes the equipment position first.
        if (Item.m_SlotPos < (ushort)ITEM_DEFINE.INVENTORY_START)
        {
            ushort SlotPos = FindEmptySlotPos();
            if (SlotPos == (ushort)ITEM_DEFINE.INVEN_MAX)
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.ITEM_NOT_FOUND_SLOT)));
                return false;
            }

            Global.NetworkMgr.ReqEquipItem(Item.m_SlotPos, SlotPos);
        }
        else
        {
            // The item currently in the target equip slot is locked too, since the server will
            // swap it out.
            CItem PairItem = FindItem(Item.ItemLimit.Value.Equip);
            if (PairItem != null)
                PairItem.SetLock(true);

            Global.NetworkMgr.ReqEquipItem((ushort)Item.ItemLimit.Value.Equip, Item.m_SlotPos);
        }

        // Locked only after the request is sent, and left locked when either branch fails.
        Item.SetLock(true);
        return true;
    }

    public bool ItemRemove(ushort SlotPos)
    {
        CItem Item = FindItem(SlotPos);
        if (Item == null)
            return false;

        return ItemRemove(Item);
    }

    /// <summary>
    /// Refused while any network lock is held or the item is already locked; otherwise the item is
    /// locked and a remove request is sent.
    /// </summary>
    public bool ItemRemove(CItem Item)
    {
        if (Global.NetworkMgr.IsNetLock())
            return false;

        if (Item == null)
            return false;

        if (Item.IsLock())
            return false;

        Item.SetLock(true);
        Global.NetworkMgr.ReqRemoveItem(Item.m_SlotPos);
        return true;
    }

    /// <summary>
    /// Ends every tracked drop effect, then forgets all drop records.
    /// </summary>
    public void ClearDropItem()
    {
        var Iter = m_DropItem.GetEnumerator();
        while (Iter.MoveNext())
        {
            var Effect = Iter.Current.Value.Value.ItemObject;
            if (Effect != null)
            {
                Effect.EffectEnd(false);
            }
        }

        m_DropItem.Clear();
    }

    /// <summary>
    /// Finds the visual for a drop. ItemId is read as an item definition id, a point type or a
    /// booty id depending on Type. Returns 0 for an unknown type or a missing row, and AddDropItem
    /// shows nothing for 0.
    /// </summary>
    public uint SelectDropObjectId(EPROPERTY_TYPE Type, ushort ItemId)
    {
        uint Id = 0;
        switch (Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    var Def = Global.DataMgr.GetItemDef(ItemId);
                    if (Def == null)
                        return Id;

                    Id = Def.Value.DropObjId;
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                {
                    var Def = Global.DataMgr.GetPointDef((EPOINT_TYPE)ItemId);
                    if (Def == null)
                        return Id;

                    Id = Def.Value.DropObjId;
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                {
                    var Def = Global.DataMgr.GetBootyDef(ItemId);
                    if (Def == null)
                        return Id;
                    Id = Def.Value.DropObjId;
                }
                break;
        }
        return Id;
    }

    /// <summary>
    /// With a monster, the landing point is moved on the XZ plane in a random direction, by a
    /// distance derived from the monster's radius, and the fall height comes from the monster.
    /// Without one, the drop lands where it starts with height 1.
    /// </summary>
    public void AddDropItem(CMonster Monster,
        uint Id, ushort Type, ushort ItemId,
        int Amount, Vector3 Pos, uint LifeTime)
    {
        float Height = 1.0f;
        Vector3 DestPos = Pos;

        if (Monster != null)
        {
            float rotY = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
            Vector2 vec;
            vec.x = vec.y = Monster.ObjectRadius();

            vec.x = vec.magnitude * Mathf.Cos(rotY);
            vec.y = vec.magnitude * Mathf.Sin(rotY);
            DestPos.x += vec.x;
            DestPos.z += vec.y;
            Height = Monster.GetHeight();
        }

        // The unmoved Pos stays the start point; only the destination is offset.
        AddDropItem(Id, Type, ItemId, Amount, Pos, DestPos, Height, LifeTime);
    }

    /// <summary>
    /// Replaces any drop with the same id before creating the visual, so a repeated drop id does
    /// not leave a second effect.
    /// </summary>
    public void AddDropItem(uint Id, ushort Type, ushort ItemId,
            int Amount, Vector3 StartPos, Vector3 DestPos, float Height, uint LifeTime)
    {
        DeleteDropItem(Id);
        uint EffectID = SelectDropObjectId((EPROPERTY_TYPE)Type, ItemId);
        if (EffectID != 0)
        {
            // StartPos is snapped onto the navigation mesh in place. The callback captures the
            // snapped value, while DestPos is not snapped.
            CPathFinder.SnapPointToCell(ref Global.NaviMap.m_NaviMesh, ref StartPos);

            // Runs once the effect is built. The drop record is registered here even when eff is
            // null, then with no ItemObject.
            Global.EffectMgr.CreateEffect(EffectID, StartPos, delegate (CEffect eff)
            {
                SDropItem DropItem;
                if (eff != null)
                {
                    eff.m_LifeTime = LifeTime;
                    eff.Play();
                }
                DropItem.Id = Id;
                DropItem.ItemObject = eff;
                DropItem.Type = Type;
                DropItem.ItemId = ItemId;
                DropItem.Amount = Amount;

                if (DropItem.ItemObject != null)
                {
                    // Faces the drop along Vector3.back, parents it under the shared drop root and
                    // registers DropTimeOut with the drop id, so the record is dropped when the
                    // effect ends on its own.
                    DropItem.ItemObject.transform.localRotation = Quaternion.LookRotation(Vector3.back);
                    DropItem.ItemObject.transform.parent = DropParents();
                    DropItem.ItemObject.SetEffectEndCallBack(DropTimeOut, DropItem.Id);

                    CDropObject MoveObject = DropItem.ItemObject.GetComponent<CDropObject>();
                    // Called by the drop object when it is picked up. The drop id is read back
                    // from the effect's callback value; a record already removed by timeout or
                    // delete stops the pickup. Item drops first check for stack or slot space, and
                    // a full inventory shows a popup and re-enables the collider so it can be
                    // tried again. Points and booty skip that check.
                    MoveObject.Init(StartPos, DestPos, delegate()
                    {
                        CEffect EffRtn = MoveObject.gameObject.GetComponent<CEffect>();
                        if (EffRtn != null)
                        {
                            EffRtn.Play();
                            SDropItem? DropItemRtn = Global.ItemMgr.GetDropItem((uint)EffRtn.GetCallBackRtn());
                            if (DropItemRtn != null)
                            {
                                if (DropItem.Type == (int)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM)
                                {
                                    if (FindEmptySlotPos(DropItemRtn.Value.ItemId, (uint)DropItemRtn.Value.Amount) == (ushort)ITEM_DEFINE.INVEN_MAX)
                                    {
                                        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.ITEM_NOT_FOUND_SLOT)));
                                        MoveObject.EnableCollider(true);
                                        return;
                                    }
                                }

                                // The local record and effect are removed right after the request,
                                // without waiting for the server's answer.
                                Global.NetworkMgr.ReqPickItem(DropItem.Id);
                                Global.ItemMgr.DeleteDropItem(DropItem.Id);
                            }
                        }
                    });

                    // Starts the fall using the height from the monster, or 1.
                    MoveObject.Move(Height);
                }
                else
                {
                    Debug.LogWarning("eff==null");
                }

                m_DropItem.Add(DropItem.Id, DropItem);
            });
        }
    }

    /// <summary>
    /// Effect-end callback registered in AddDropItem. CallBackRtn has to be a boxed uint or the
    /// unboxing cast throws InvalidCastException; the effect is already ending, so only the record
    /// is removed.
    /// </summary>
    public void DropTimeOut(object CallBackRtn)
    {
        uint DropItemId = (uint)CallBackRtn;
        if (m_DropItem.ContainsKey(DropItemId))
            m_DropItem.Remove(DropItemId);
    }

    /// <summary>
    /// Ends the drop's effect and forgets the record; an unknown id does nothing.
    /// </summary>
    public void DeleteDropItem(uint Id)
    {
        if (m_DropItem.ContainsKey(Id))
        {
            if (m_DropItem[Id].Value.ItemObject != null)
            {
                m_DropItem[Id].Value.ItemObject.EffectEnd(false);
            }

            m_DropItem.Remove(Id);
        }
    }

    /// <summary>
    /// SDropItem is a struct, so the caller receives a copy, and changing it does not change the
    /// stored record.
    /// </summary>
    public SDropItem? GetDropItem(uint Id)
    {
        if (m_DropItem.ContainsKey(Id))
        {
            return m_DropItem[Id];
        }

        return null;
    }

    /// <summary>
    /// Unity's == null is also true once the root has been destroyed, so a new root named DropItem
    /// is made in that case.
    /// </summary>
    private Transform DropParents()
    {
        if (m_DropItemParent == null)
        {
            GameObject DropItemObj = new GameObject("DropItem");
            m_DropItemParent = DropItemObj.transform;
        }

        return m_DropItemParent;
    }

    /// <summary>
    /// A position at or past INVEN_MAX locks or unlocks every inventory item; equipment slots are
    /// left out. Any other position affects only that slot.
    /// </summary>
    public void SetLockItem(ushort SlotPos, bool bLock)
    {
        if (SlotPos >= (int)ITEM_DEFINE.INVEN_MAX)
        {
            for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (int)ITEM_DEFINE.INVEN_MAX; ++i)
            {
                if (m_Items[i] != null)
                    m_Items[i].SetLock(bLock, true);
            }
        }
        else
        {
            if (m_Items[SlotPos] != null)
                m_Items[SlotPos].SetLock(bLock, true);
        }
    }

    /// <summary>
    /// Starts a cooldown for a whole group; group 0 or a non-positive time is ignored. At Time.time
    /// 120 with CoolTime 5 the span is 120 to 125.
    /// </summary>
    public void SetItemCoolTimeGroup(ushort ItemDefID, ushort GroupId, float CoolTime)
    {
        if (GroupId == 0 || CoolTime <= 0f)
            return;

        if (m_GroupCoolTime.ContainsKey((uint)GroupId))
        {
            // The stored value is a struct copy, so it is changed and written back; changing it
            // alone would leave the dictionary untouched. ItemDefId stays whatever the first call
            // for the group set.
            var ItemCoolTime = m_GroupCoolTime[GroupId].Value;
            ItemCoolTime.StartCoolTime = Time.time;
            ItemCoolTime.EndCoolTime = ItemCoolTime.StartCoolTime + CoolTime;

            m_GroupCoolTime[GroupId] = ItemCoolTime;
        }
        else
        {
            var ItemCoolTime = new SGroupCoolTime();
            ItemCoolTime.GroupId = GroupId;
            ItemCoolTime.ItemDefId = ItemDefID;
            ItemCoolTime.StartCoolTime = Time.time;
            ItemCoolTime.EndCoolTime = ItemCoolTime.StartCoolTime + CoolTime;

            m_GroupCoolTime.Add(GroupId, ItemCoolTime);
        }

        // 그룹 기준으로 쿨타임 설정
        for (ushort i = (ushort)ITEM_DEFINE.INVENTORY_START; i < (ushort)ITEM_DEFINE.INVEN_MAX; i++)
            if (m_Items[i] != null)
                if (m_Items[i].ItemDef.Value.GroupId == GroupId)
                    m_Items[i].SetCoolTime(CoolTime);
    }

    /// <summary>
    /// Outputs the stored span whether or not it has ended; both outputs are 0 and the result false
    /// when the group has none.
    /// </summary>
    public bool GetItemGroupCoolTime(ushort GroupId, out float StartCoolTime, out float EndCoolTime)
    {
        StartCoolTime = 0f;
        EndCoolTime = 0f;
        if (m_GroupCoolTime.ContainsKey(GroupId))
        {
            StartCoolTime = m_GroupCoolTime[GroupId].Value.StartCoolTime;
            EndCoolTime = m_GroupCoolTime[GroupId].Value.EndCoolTime;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The end is inclusive: with end 125 the group is still cooling at Time.time 125. Ended
    /// entries stay in the map and just return false.
    /// </summary>
    public bool IsItemGroupCoolTime(ushort GroupId)
    {
        if (m_GroupCoolTime.ContainsKey(GroupId))
        {
            if (m_GroupCoolTime[GroupId].Value.EndCoolTime >= Time.time)
                return true;
        }
        return false;
    }

    /// <summary>
    /// ITEM_SUMTYPE_UNKNOWN as SubType matches any subtype of the type; a null definition never
    /// matches.
    /// </summary>
    public static bool CompItemType(SItemDEF? ItemDef, EITEM_TYPE Type, EITEM_SUBTYPE SubType)
    {
        if (ItemDef != null)
        {
            if (SubType == EITEM_SUBTYPE.ITEM_SUMTYPE_UNKNOWN)
                return (ItemDef.Value.Type == (ushort)Type);
            return (ItemDef.Value.Type == (ushort)Type) && (ItemDef.Value.SubType == (ushort)SubType);
        }
        return false;
    }

    /// <summary>
    /// Tests whether the object carries a weapon that satisfies the Weapon requirement. Emotion,
    /// NPC and auctioneer objects always fail. A Weapon of 0 means no requirement and returns true.
    /// </summary>
    public bool IsEquipWeapon(CBaseObject BaseObject, ushort Weapon)
    {
        if (BaseObject == null)
            return false;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_EMOTION ||
            BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_NPC ||
            BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_AUCTIONEER)
            return false;

        if (Weapon > 0)
        {
            // Checks the two slots starting at ITEM_EQUIP_RWEAPON, which GetCharParts maps to the right and
            // left weapon dummies.
            for (int i = (int)EITEM_EQUIP.ITEM_EQUIP_RWEAPON; i < (int)EITEM_EQUIP.ITEM_EQUIP_RWEAPON + 2; ++i)
            {

                EITEM_EQUIP Type = (EITEM_EQUIP)i;
                if (BaseObject.EquipItemInfo[Type] != null)
                {
                    // Weapon is a bit mask: 1 strength, 2 agility, 4 intelligence. A value of 8 or
                    // more accepts any equipped item of type ITEM_TYPE_WEAPON. Example: 3 accepts strength
                    // or agility weapons.
                    if (Weapon >= 8)
                    {
                        if (CompItemType(BaseObject.EquipItemInfo[Type].Def, EITEM_TYPE.ITEM_TYPE_WEAPON, EITEM_SUBTYPE.ITEM_SUMTYPE_UNKNOWN) == true)
                            return true;
                    }
                    else
                    {
                        if ((Weapon & 0x001) != 0 &&
                            CompItemType(BaseObject.EquipItemInfo[Type].Def, EITEM_TYPE.ITEM_TYPE_WEAPON,
                                              EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_SWORD) == true)
                            return true;
                        if ((Weapon & 0x002) != 0 &&
                            CompItemType(BaseObject.EquipItemInfo[Type].Def, EITEM_TYPE.ITEM_TYPE_WEAPON,
                                              EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_GUN) == true)
                            return true;
                        if ((Weapon & 0x004) != 0 &&
                            CompItemType(BaseObject.EquipItemInfo[Type].Def, EITEM_TYPE.ITEM_TYPE_WEAPON,
                                              EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_STAFF) == true)
                            return true;
                    }
                }
            }

            // No weapon slot satisfied the mask.
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when either weapon slot holds anything, without checking its type; the same object
    /// types as above always fail.
    /// </summary>
    public bool IsEquipWeapon(CBaseObject BaseObject)
    {
        if (BaseObject == null)
            return false;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_EMOTION ||
            BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_NPC ||
            BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_AUCTIONEER)
            return false;
        for (int i = (int)EITEM_EQUIP.ITEM_EQUIP_RWEAPON; i < (int)EITEM_EQUIP.ITEM_EQUIP_RWEAPON + 2; ++i)
        {

            EITEM_EQUIP Type = (EITEM_EQUIP)i;
            if (BaseObject.EquipItemInfo[Type] != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Normal and costume slots map to the same body part; any other slot returns NONE.
    /// </summary>
    public ECHAR_PARTS GetCharParts(EITEM_EQUIP Type)
    {
        switch (Type)
        {
            case EITEM_EQUIP.ITEM_EQUIP_HEAD:
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
                {
                    return ECHAR_PARTS.hair;
                }
            case EITEM_EQUIP.ITEM_EQUIP_BODY:
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY:
                {
                    return ECHAR_PARTS.body;
                }
            case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON:
                {
                    return ECHAR_PARTS.R_Weapon_Dummy;
                }
            case EITEM_EQUIP.ITEM_EQUIP_LWEAPON:
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON:
                {
                    return ECHAR_PARTS.L_Weapon_Dummy;
                }
            case EITEM_EQUIP.ITEM_EQUIP_FOOT:
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT:
                {
                    return ECHAR_PARTS.foot;
                }
            case EITEM_EQUIP.ITEM_EQUIP_HAND:
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND:
                {
                    return ECHAR_PARTS.hand;
                }
        }
        return ECHAR_PARTS.NONE;
    }

    /// <summary>
    /// Total of one stat: base, enhancement, polishing, reforge and craft. A null base, polishing
    /// or craft dictionary adds 0, and the enhance and reforge helpers add 0 unless both of their
    /// inputs are present. A dictionary that is present but lacks the key throws
    /// KeyNotFoundException.
    /// </summary>
    public float Calculate_ItemAllAbility(EITEMABILITY_TYPE Type,
        Dictionary<EITEMABILITY_TYPE, float> ItemAbility,
        Dictionary<EITEMABILITY_TYPE, float> EnhancedAbility,
        Dictionary<EITEMABILITY_TYPE, float> ReforgeAbility,
        Dictionary<EITEMABILITY_TYPE, float> PolishingAbility,
        Dictionary<EITEMABILITY_TYPE, float> CraftAbility)
    {
        float SetValue = (ItemAbility == null ? 0f : ItemAbility[Type])
            + Calculate_ItemEnhanceAbility(Type, ItemAbility, EnhancedAbility)
            + (PolishingAbility == null ? 0f : PolishingAbility[Type])
            + Calculate_ReforgeAbility(Type, ReforgeAbility, PolishingAbility)
            + (CraftAbility == null ? 0f : CraftAbility[Type]);

        return SetValue;
    }

    /// <summary>
    /// For the eight listed stats the result is the flat enhancement plus the base scaled by the
    /// matching rate percentage. Example: base PHYATT 200, enhanced PHYATT 10, PHYATTRATE 5 gives
    /// 10 + 200 * 5 / 100 = 20.
    /// </summary>
    public float Calculate_ItemEnhanceAbility(EITEMABILITY_TYPE Type,
        Dictionary<EITEMABILITY_TYPE, float> ItemAbility,
        Dictionary<EITEMABILITY_TYPE, float> EnhancedAbility)
    {
        if (ItemAbility != null && EnhancedAbility != null)
        {
            float SetValue = 0.0f;

            switch (Type)
            {
                #region 어태커
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT:
                    {
                        SetValue = EnhancedAbility[Type] + ItemAbility[Type] * EnhancedAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTRATE] / 100;
                    }
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT:
                    {
                        SetValue = EnhancedAbility[Type] + ItemAbility[Type] * EnhancedAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTRATE] / 100;
                    }
                    break;
                #endregion
                #region 디펜더
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF:
                    {
                        SetValue = EnhancedAbility[Type] + ItemAbility[Type] * EnhancedAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEFRATE] / 100;
                    }
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF:
                    {
                        SetValue = EnhancedAbility[Type] + ItemAbility[Type] * EnhancedAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEFRATE] / 100;
                    }
                    break;
                #endregion
                #region 기타
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL:
                    {
                        SetValue = EnhancedAbility[Type] + ItemAbility[Type] * EnhancedAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICALATTACK] / 100;
                    }
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT:
                    {
                        SetValue = EnhancedAbility[Type] + ItemAbility[Type] * EnhancedAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PENETRATERATE] / 100;
                    }
                    break;
                #endregion
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHP:
                    {
                        SetValue = EnhancedAbility[Type] + ItemAbility[Type] * EnhancedAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHPRATE] / 100;
                    }
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP:
                    {
                        SetValue = EnhancedAbility[Type] + ItemAbility[Type] * EnhancedAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMPRATE] / 100;
                    }
                    break;
                default:
                    {
                        // Other stats use their own enhancement value as a percentage of the base:
                        // base 50 with enhanced 20 gives 10, and base 0 gives 0.
                        SetValue = ItemAbility[Type] != 0 ? ItemAbility[Type] * (EnhancedAbility[Type] / 100) : 0;
                    }
                    break;
            }
            return SetValue;
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// Same shape as the enhancement math, but the scaled part is the polishing value and both rate
    /// and flat part come from reforge. Example: polishing PHYATT 100, reforge PHYATTRATE 10,
    /// reforge PHYATT 3 gives 100 * 0.1 + 3 = 13.
    /// </summary>
    public float Calculate_ReforgeAbility(EITEMABILITY_TYPE Type,
        Dictionary<EITEMABILITY_TYPE, float> ReforgeAbility,
        Dictionary<EITEMABILITY_TYPE, float> PolishingAbility)
    {
        if (ReforgeAbility != null && PolishingAbility != null)
        {
            float SetValue = 0.0f;

            switch (Type)
            {
                #region 어태커
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT:
                    {
                        SetValue = PolishingAbility[Type] * (ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTRATE] / 100) + ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT];
                    }
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT:
                    {
                        SetValue = PolishingAbility[Type] * (ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTRATE] / 100) + ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT];
                    }
                    break;
                #endregion
                #region 디펜더
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF:
                    {
                        SetValue = PolishingAbility[Type] * (ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEFRATE] / 100) + ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF];
                    }
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF:
                    {
                        SetValue = PolishingAbility[Type] * (ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEFRATE] / 100) + ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF];
                    }
                    break;
                #endregion
                #region 기타
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL:
                    {
                        SetValue = PolishingAbility[Type] * (ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICALATTACK] / 100) + ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL];
                    }
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT:
                    {
                        SetValue = PolishingAbility[Type] * (ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PENETRATERATE] / 100) + ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT];
                    }
                    break;
                #endregion
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHP:
                    {
                        SetValue = PolishingAbility[Type] * (ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHPRATE] / 100) + ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHP];
                    }
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP:
                    {
                        SetValue = PolishingAbility[Type] * (ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMPRATE] / 100) + ReforgeAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP];
                    }
                    break;
                default:
                    {
                        // Other stats scale polishing by their own reforge percentage; polishing 0
                        // gives 0.
                        SetValue = PolishingAbility[Type] != 0 ? PolishingAbility[Type] * (ReforgeAbility[Type] / 100) : 0;
                    }
                    break;
            }
            return SetValue;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Weighted score from the item's full ability totals: critical at 0.6, hit at 1, the four
    /// attack and defense sums at 1.5, and attack, attack rate, dodge and defense at 3. HpValue and
    /// HpExValue both read MAXHP and are added into those four sums. Example: critical 10, hit 5,
    /// physical attack 100 and all else 0 give 6 + 5 + 150 = 161.
    /// </summary>
    public float Calculate_ItemGearscore(CItem Item)
    {
        float HpValue = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHP);
        float HpExValue = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHP);
        float ETCPad = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT) + HpValue;
        float ETCMad = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT) + HpValue;
        float ETCPdd = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF) + HpExValue;
        float ETCMdd = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF) + HpExValue;

        float Pas = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK);
        float PasEx = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKRATE);
        float Cri = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL);
        float Accuracy = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT);
        float Dodge = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_DODGE);

        float MHD = (float)Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE);


        float Result = Cri * 0.6f + Accuracy
                            + (ETCPad + ETCMad + ETCPdd + ETCMdd) * 1.5f
                            + PasEx * 3 + Pas * 3 + Dodge * 3 + MHD * 3;
        return Result;
    }

    /// <summary>
    /// Score of a bare definition: only the table's base ability dictionary is used, so each term
    /// is just that base value. Returns 0 when the definition or its ability row is missing.
    /// </summary>
    public float Calculate_ItemGearscore(SItemDEF? ItemDef)
    {
        if (ItemDef == null)
            return 0f;

        var Ability = Global.DataMgr.GetItemAbilitybyDic(ItemDef.Value.AbilityId);

        if (Ability == null)
            return 0f;

        float HpValue = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHP, Ability, null, null, null, null);
        // Here HpExValue reads MAXMP and is added to the two defense sums, while HpValue goes to
        // the two attack sums.
        float HpExValue = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP, Ability, null, null, null, null);
        float ETCPad = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT, Ability, null, null, null, null) + HpValue;
        float ETCMad = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT, Ability, null, null, null, null) + HpValue;
        float ETCPdd = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF, Ability, null, null, null, null) + HpExValue;
        float ETCMdd = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF, Ability, null, null, null, null) + HpExValue;

        float Pas = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK, Ability, null, null, null, null);
        float PasEx = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKRATE, Ability, null, null, null, null);
        float Cri = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL, Ability, null, null, null, null);
        float Accuracy = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT, Ability, null, null, null, null);
        float Dodge = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_DODGE, Ability, null, null, null, null);

        float MHD = (float)Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE, Ability, null, null, null, null);


        float Result = Cri * 0.6f + Accuracy
                            + (ETCPad + ETCMad + ETCPdd + ETCMdd) * 1.5f
                            + PasEx * 3 + Pas * 3 + Dodge * 3 + MHD * 3;
        return Result;
    }

    /// <summary>
    /// Wing models need a file list entry to be equipped; HideMode comes from the model and gender,
    /// and ModelId itself is not passed to WingEquip.
    /// </summary>
    public void EquipWing(CBaseObject BaseObject, uint ModelId, bool bAsync, bool bVisible)
    {
        if (BaseObject == null)
            return;

        var Info = Global.DataMgr.GetModelFileList(ModelId);
        if (Info == null)
            return;

        bool HideMode = false;
        HideMode = Global.DataMgr.GetModelBasePartsActive(ModelId, (ECHARACTER_GENDER)BaseObject.ObjectInfo.m_Gender);

        BaseObject.WingEquip(HideMode, bAsync, bVisible);
    }

    public void UnEquipWing(CBaseObject BaseObject)
    {
        if (BaseObject == null)
            return;

        // Removes the wing with false passed as its only option.
        BaseObject.WingRemoveEquip(false);
    }

    #region Define
    /// <summary>
    /// Maps a grade to its interface text; LEGEND uses the NAME_EPIC text, and any grade not listed
    /// gives an empty string.
    /// </summary>
    string SetItemGrade(EITEM_GRADE Grade)
    {
        uint GradeText = 0;
        switch (Grade)
        {
            case EITEM_GRADE.ITEM_GRADE_NORMAL: GradeText = (uint)EINTERFACE.NAME_NORMAL; break;
            case EITEM_GRADE.ITEM_GRADE_RARE: GradeText = (uint)EINTERFACE.NAME_RARE; break;
            case EITEM_GRADE.ITEM_GRADE_LEGEND: GradeText = (uint)EINTERFACE.NAME_EPIC; break;
            case EITEM_GRADE.ITEM_GRADE_UNIQUE: GradeText = (uint)EINTERFACE.NAME_UNIQUE; break;
            default: return string.Empty;
        }

        return Global.DataMgr.GetInterFaceText(GradeText);
    }
    #endregion
    /// <summary>
    /// 툴팁 표시
    /// </summary>
    public void ShowSimpleToolTip(SItemDEF? Def, bool bIcon = false, float Time = 0f)
    {
        // Builds the tooltip text as name, type line, class line, level line and description, then
        // shows it. Def.Value throws on a null definition.
        StringBuilder Str = new StringBuilder();

        Str.AppendFormat(Global.DataMgr.GetNameText(Def.Value.NameId));
        Str.AppendFormat("[-]");
        Str.AppendLine();

        var Limit = Global.DataMgr.GetItemLimit(Def.Value.LimitId);
        if (Limit != null)
        {
            // Types up to COSTUME show the equip slot name, taken as an offset from EQUIPMENT_HEAD
            // by the limit's Equip value; only types up to ACCESSORY add the grade. Other types
            // show a category name offset from CON_LIST_1 by the type.
            if (Def.Value.Type <= (int)EITEM_TYPE.ITEM_TYPE_COSTUME)
            {
                Str.AppendFormat("{0} : {1}", Global.DataMgr.GetInterFaceText((uint)EINTERFACE.EQUIPMENT_TYPE), Global.DataMgr.GetInterFaceText((uint)((int)EINTERFACE.EQUIPMENT_HEAD + Limit.Value.Equip)));

                if (Def.Value.Type <= (int)EITEM_TYPE.ITEM_TYPE_ACCESSORY)
                    Str.AppendFormat("   [#{0}[FFFFFF]]", SetItemGrade((EITEM_GRADE)Def.Value.Grade));

                Str.AppendLine();
            }
            else
            {
                Str.AppendFormat("{0} : {1}", Global.DataMgr.GetInterFaceText((uint)EINTERFACE.EQUIPMENT_TYPE), Global.DataMgr.GetInterFaceText((uint)((int)EINTERFACE.CON_LIST_1 + Def.Value.Type)));
                Str.AppendLine();
            }

            if (Limit.Value.Class != 0)
            {
                Str.AppendFormat("{0} : {1}", Global.DataMgr.GetInterFaceText((uint)EINTERFACE.HAVE_CLASS), Global.DataMgr.GetNameText((uint)(100 * Limit.Value.Class + 10000)));
                Str.AppendLine();
            }

            // Level text by case: min only gives 10, max only gives ~ 60, both give 10 ~ 60, and
            // neither adds no line.
            if (Limit.Value.MinLev != 0 && Limit.Value.MaxLev == 0)
            {
                Str.AppendFormat("{0} : {1}", Global.DataMgr.GetInterFaceText((uint)EINTERFACE.LEVEL), Limit.Value.MinLev);
                Str.AppendLine();
            }
            else if (Limit.Value.MinLev == 0 && Limit.Value.MaxLev != 0)
            {
                Str.AppendFormat("{0} : ~ {1}", Global.DataMgr.GetInterFaceText((uint)EINTERFACE.LEVEL), Limit.Value.MaxLev);
                Str.AppendLine();
            }
            else if (Limit.Value.MinLev != 0 && Limit.Value.MaxLev != 0)
            {
                Str.AppendFormat("{0} : {1} ~ {2}", Global.DataMgr.GetInterFaceText((uint)EINTERFACE.LEVEL), Limit.Value.MinLev, Limit.Value.MaxLev);
                Str.AppendLine();
            }
        }
        else
        {
            // Without a limit row only the category line for non-equipment types is added.
            if (Def.Value.Type > (int)EITEM_TYPE.ITEM_TYPE_COSTUME)
            {
                Str.AppendFormat("{0} : {1}", Global.DataMgr.GetInterFaceText((uint)EINTERFACE.EQUIPMENT_TYPE), Global.DataMgr.GetInterFaceText((uint)((int)EINTERFACE.CON_LIST_1 + Def.Value.Type)));
                Str.AppendLine();
            }
        }

        Str.AppendFormat(Global.DataMgr.GetGameText(Def.Value.ToolTipId));

        // bIcon chooses the overloads that also show the definition's icon. A non-zero Time is
        // passed as the display duration; 0 uses the overloads that take true instead.
        if (bIcon)
        {
            if (Time != 0)
                CGameToolTip.Show(Str.ToString(), Def.Value.IconId, Time);
            else
                CGameToolTip.Show(Str.ToString(), Def.Value.IconId, true);
        }
        else
        {
            if (Time != 0)
                CGameToolTip.Show(Str.ToString(), Time);
            else
                CGameToolTip.Show(Str.ToString(), true);
        }
    }

    /// <summary>
    /// Uses the dynamically created item info window, activating it if needed. Depth 0 leaves its
    /// current depth, and the definition is shown in the Center layout.
    /// </summary>
    public void ShowToolTipDef(SItemDEF? Def, bool bCloseCollider = false, int Depth = 0)
    {
        var ItemInfoWindow = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
        if (null != ItemInfoWindow)
        {
            if (ItemInfoWindow.IsActive() == false)
                ItemInfoWindow.SetActiveWindow(true);

            if (Depth != 0)
                ItemInfoWindow.SetDepth(Depth);

            ItemInfoWindow.SetItemToolTip(Def, CItemInfoWindow.EType.Center, bCloseCollider);
        }
    }

    /// <summary>
    /// Same window handling as ShowToolTipDef, but shows a live item with the given tooltip type.
    /// </summary>
    public void ShowToolTip(CItem Item, EITEM_TOOL_TIP_TYPE Type, bool bCloseCollider = false, int Depth = 0)
    {
        var ItemInfoWindow = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
        if (ItemInfoWindow != null)
        {
            if (ItemInfoWindow.IsActive() == false)
                ItemInfoWindow.SetActiveWindow(true);

            if (Depth != 0)
                ItemInfoWindow.SetDepth(Depth);

            ItemInfoWindow.SetItemToolTip(Item, Type, bCloseCollider);
        }
    }

    /// <summary>
    /// Same window handling, showing the item through the view variant with the window's own layout
    /// type.
    /// </summary>
    public void ShowToolTipView(CItem Item, CItemInfoWindow.EType Type,
        bool bCloseCollider = false, int Depth = 0)
    {
        var ItemInfoWindow = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
        if (ItemInfoWindow  != null)
        {
            if (ItemInfoWindow.IsActive() == false)
                ItemInfoWindow.SetActiveWindow(true);

            if (Depth != 0)
                ItemInfoWindow.SetDepth(Depth);

            ItemInfoWindow.SetItemToolTipView(Item, Type, bCloseCollider);
        }
    }

    /// <summary>
    /// Looks the window up with GetActiveWindow rather than GetDynamicWindow, and closes it only
    /// when one is returned.
    /// </summary>
    public void HideToolTip()
    {
        var ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
        if (ItemInfoWindow != null)
        {
            ItemInfoWindow.Close();
        }
    }
}
