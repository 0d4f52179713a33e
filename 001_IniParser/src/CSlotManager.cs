/*
 * Mirrors the server's quick-slot list on the client and pushes it to the bottom window.
 * AddQuitSlot puts each QUICKSLOT_INFO into the skill, item or companion dictionary, chosen by
 * where its slot falls in EQUICK_SLOT order, and replaces whatever was there. Skill entries also
 * cache the learned skill object. Item changes are bound to the bottom window at once, while
 * UpdateSkillUI refreshes the cached skills and rebinds skill and item icons in one pass. Item use
 * and the cooldown display go through Global.ItemMgr and Global.DataMgr, using the item def id
 * stored in the slot.
 */
using System.Collections.Generic;
using PacketDataDef;

/// <summary>
/// Quick slots of the hero: skills on slots SKILL1..SKILL5, items on ITEM1..ITEM2 and companions
/// on ASTRA1..ASTRA3, as the server lists them. An ObjectId of 0 empties a slot.
/// </summary>
public class CSlotManager
{
    private Dictionary<EQUICK_SLOT, SQuickSlotSkill> m_SkillSlot = new Dictionary<EQUICK_SLOT, SQuickSlotSkill>();
    private Dictionary<EQUICK_SLOT, SQuickSlotItem>  m_ItemSlot  = new Dictionary<EQUICK_SLOT, SQuickSlotItem>();
    private Dictionary<EQUICK_SLOT, SQuickSlotAstra> m_AstraSlot = new Dictionary<EQUICK_SLOT, SQuickSlotAstra>();

    //초기화
    public void Init()
    {
        m_SkillSlot.Clear();
        m_ItemSlot.Clear();
        m_AstraSlot.Clear();
    }

    //슬롯 등록
    public void AddQuitSlot(QUICKSLOT_INFO Info)
    {
        EQUICK_SLOT Slot = (EQUICK_SLOT)Info.SlotId;

        // The branches rely on enum order: any slot at or below SKILL5 is a skill slot, anything
        // after it up to ITEM2 is an item slot, and a value past ITEM2 that is not ASTRA1..ASTRA3
        // is ignored.
        if (Slot <= EQUICK_SLOT.EQUICK_SLOT_SKILL5)
        {
            // Removing first means Add never meets a duplicate key, so a repeated slot id replaces
            // the earlier entry.
            m_SkillSlot.Remove(Slot);
            if (Info.ObjectId != 0)
            {
                SQuickSlotSkill Data = new SQuickSlotSkill();
                Data.m_SlotInfo = Info;
                // The skill is looked up once here, and UpdateSkillUI repeats the lookup so that a
                // later learn or level change reaches the cached object.
                Data.m_Skill = Global.SkillMgr.GetHeroSkillLearnList((ushort)Info.ObjectId);
                m_SkillSlot.Add(Slot, Data);
            }
        }
        else if (Slot <= EQUICK_SLOT.EQUICK_SLOT_ITEM2)
        {
            AddQuitSlotItem(Slot, (ushort)Info.ObjectId);
        }
        else if (Slot >= EQUICK_SLOT.EQUICK_SLOT_ASTRA1 && Slot <= EQUICK_SLOT.EQUICK_SLOT_ASTRA3)
        {
            m_AstraSlot.Remove(Slot);
            if (Info.ObjectId != 0)
            {
                SQuickSlotAstra Data = new SQuickSlotAstra();
                Data.m_SlotInfo = Info;
                m_AstraSlot.Add(Slot, Data);
            }
        }
    }

    public void UpdateQuickSlot(QUICKSLOT_INFO Info)
    {
        AddQuitSlot(Info);
    }

    //스킬 레벨업(초기화)으로 슬롯의 스킬이 바뀜
    public void UpdateQuickSlot(EQUICK_SLOT Slot, ushort SkillId)
    {
        QUICKSLOT_INFO Info = new QUICKSLOT_INFO();
        // This reuses AddQuitSlot, so a slot outside the skill range is filed by its own range
        // like any other.
        Info.SlotId = (ushort)Slot;
        Info.ObjectId = SkillId;
        AddQuitSlot(Info);
    }

    public Dictionary<EQUICK_SLOT, SQuickSlotSkill> GetQuickSkillSLotList()
    {
        // Returns the live dictionary, not a copy, so callers see this manager's state and can
        // change it.
        return m_SkillSlot;
    }

    public CSkill GetSKill(EQUICK_SLOT Slot)
    {
        SQuickSlotSkill Data;
        if (m_SkillSlot.TryGetValue(Slot, out Data))
            return Data.m_Skill;

        return null;
    }

    //스킬이 슬롯에 있는지
    public bool IsAddSkillSlot(ushort SkillId)
    {
        foreach (SQuickSlotSkill Data in m_SkillSlot.Values)
        {
            if (Data.m_SlotInfo.ObjectId == SkillId)
                return true;
        }

        return false;
    }

    public ushort GetAstra(EQUICK_SLOT Slot)
    {
        SQuickSlotAstra Data;
        if (m_AstraSlot.TryGetValue(Slot, out Data))
            return (ushort)Data.m_SlotInfo.ObjectId;

        return 0;
    }

    //아이템 슬롯 등록, 0이면 비운다.
    public void AddQuitSlotItem(EQUICK_SLOT Slot, ushort ItemDefID)
    {
        m_ItemSlot.Remove(Slot);
        if (ItemDefID != 0)
        {
            SQuickSlotItem Data = new SQuickSlotItem();
            Data.m_SlotInfo.SlotId = (ushort)Slot;
            Data.m_SlotInfo.ObjectId = ItemDefID;
            m_ItemSlot.Add(Slot, Data);
        }

        // The UI is rebound only when the bottom window is active, because BindItemUI ignores a
        // null window; UpdateSkillUI binds it later.
        BindItemUI(Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow), Slot);
    }

    public ushort GetQuitSlotItemID(EQUICK_SLOT Slot)
    {
        SQuickSlotItem Data;
        if (m_ItemSlot.TryGetValue(Slot, out Data))
            return (ushort)Data.m_SlotInfo.ObjectId;

        return 0;
    }

    public bool IsSetQuitSlotItem(EQUICK_SLOT Slot)
    {
        return GetQuitSlotItemID(Slot) != 0;
    }

    //이미 같은 아이템이 등록되어 있는지
    public bool IsQuitSlotItem(EQUICK_SLOT Slot, ushort ItemDefID)
    {
        // An ItemDefID of 0 never counts as registered, so an empty slot does not match a request
        // for 0.
        return ItemDefID != 0 && GetQuitSlotItemID(Slot) == ItemDefID;
    }

    //등록된 아이템을 가지고 있는지
    public bool IsQuitSlotUseItem(EQUICK_SLOT Slot)
    {
        ushort ItemDefID = GetQuitSlotItemID(Slot);
        return ItemDefID != 0 && Global.ItemMgr.GetItemCount(ItemDefID) > 0;
    }

    //등록된 아이템의 회복량
    public int GetQuitSlotUseItemPoint(EQUICK_SLOT Slot)
    {
        // An empty slot asks for def 0, and any missing def yields 0 points.
        SItemDEF? ItemDef = Global.DataMgr.GetItemDef(GetQuitSlotItemID(Slot));
        if (ItemDef == null)
            return 0;

        return ItemDef.Value.Value;
    }

    //자동 사용: 쿨타임 중이면 조용히 넘어간다.
    public void QuitSlotUseItem(EQUICK_SLOT Slot)
    {
        // Also returns quietly when the item is not held or has no def.
        CItem Item = Global.ItemMgr.FindItemByItemDefIdCount(GetQuitSlotItemID(Slot), false);
        if (Item == null || Item.ItemDef == null)
            return;

        if (Global.ItemMgr.IsItemGroupCoolTime(Item.ItemDef.Value.GroupId))
            return;

        Global.ItemMgr.ItemUse(Item.m_SlotPos, false);
    }

    //해당 아이템이 등록된 퀵슬롯 쿨타임 표시
    public void SetQuitSlotPostionCoolTime(ushort ItemDefID)
    {
        CBottomWindow Window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if (Window == null)
            return;

        for (EQUICK_SLOT Slot = EQUICK_SLOT.EQUICK_SLOT_ITEM1; Slot <= EQUICK_SLOT.EQUICK_SLOT_ITEM2; ++Slot)
        {
            // Icons are indexed from ITEM1, so ITEM1 is icon 0 and ITEM2 is icon 1, and both slots
            // holding the same item get the cooldown.
            if (IsQuitSlotItem(Slot, ItemDefID))
                Window.m_QuickItemIcon[Slot - EQUICK_SLOT.EQUICK_SLOT_ITEM1].SetCoolTime();
        }
    }

    //같은 그룹 아이템이 등록된 퀵슬롯은 그룹 쿨타임으로 다시 맞춘다.
    public void SetQuitSlotPostionCoolTimeGroup(ushort GroupId)
    {
        CBottomWindow Window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if (Window == null)
            return;

        for (EQUICK_SLOT Slot = EQUICK_SLOT.EQUICK_SLOT_ITEM1; Slot <= EQUICK_SLOT.EQUICK_SLOT_ITEM2; ++Slot)
        {
            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(GetQuitSlotItemID(Slot));
            if (ItemDef != null && ItemDef.Value.GroupId == GroupId)
                Window.m_QuickItemIcon[Slot - EQUICK_SLOT.EQUICK_SLOT_ITEM1].ResetCoolTime();
        }
    }

    //하단 UI 갱신. 하단창이 아직 없으면 숨긴 채로 만들어 둔다.
    public void UpdateSkillUI()
    {
        // The keys are copied first because the loop assigns into m_SkillSlot, which enumerating
        // the dictionary itself would not allow.
        List<EQUICK_SLOT> Slots = new List<EQUICK_SLOT>(m_SkillSlot.Keys);
        for (int i = 0; i < Slots.Count; ++i)
        {
            SQuickSlotSkill Data = m_SkillSlot[Slots[i]];
            Data.m_Skill = Global.SkillMgr.GetHeroSkillLearnList((ushort)Data.m_SlotInfo.ObjectId);
            m_SkillSlot[Slots[i]] = Data;
        }

        CBottomWindow Window = Global.WindowMgr.GetDynamicWindow<CBottomWindow>(EWINDOW_ID.BottomWindow, false);
        if (Window == null)
            return;

        // Skill icons take the raw enum value as their index, unlike item icons, and an empty
        // skill slot binds null.
        for (EQUICK_SLOT Slot = EQUICK_SLOT.EQUICK_SLOT_SKILL1; Slot <= EQUICK_SLOT.EQUICK_SLOT_SKILL5; ++Slot)
            Window.BindSkill(GetSKill(Slot), (int)Slot);

        for (EQUICK_SLOT Slot = EQUICK_SLOT.EQUICK_SLOT_ITEM1; Slot <= EQUICK_SLOT.EQUICK_SLOT_ITEM2; ++Slot)
            BindItemUI(Window, Slot);
    }

    private void BindItemUI(CBottomWindow Window, EQUICK_SLOT Slot)
    {
        if (Window == null)
            return;

        ushort IDX = (ushort)(Slot - EQUICK_SLOT.EQUICK_SLOT_ITEM1);
        ushort ItemDefID = GetQuitSlotItemID(Slot);
        if (ItemDefID != 0)
            Window.BindQuickItem(IDX, ItemDefID);
        else
            Window.UnBindQuickItem(IDX);
    }
}
