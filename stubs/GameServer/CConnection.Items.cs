// Part of the game-server stand-in: the hero's own records. A new character's starting items (a weapon,
// armour, potions, a craft jewel, materials), money and skill points; use, remove, bag expansion, equip
// and unequip, the helmet option, stats and gear score, another character's view info, skill learn and
// reset and the quick slots, all answered from the records the stand-in holds. Results are plain: a use
// spends one (the potion heals), an expansion opens one slot for EXPAND_PRICE money, a learnt skill costs one skill point,
// stats and gear score count the equipped items.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	// The skill points spent on each held skill (learning a step moves them to the new step), given back on a reset.
	public Dictionary<ushort, int> m_SkillPointsSpent = new Dictionary<ushort, int>();
}

public partial class CConnection
{
	// The starting items (itemdef rows): ids kept simple for the jobs that build on them.
	public const ushort ITEM_SWORD = 1001, ITEM_ARMOR = 1101, ITEM_POTION = 2001, ITEM_CRAFTJEWEL = 3001, ITEM_MATERIAL = 4001;
	static readonly ushort[] START_ITEMS = { ITEM_SWORD, ITEM_ARMOR, ITEM_POTION, ITEM_CRAFTJEWEL, ITEM_MATERIAL };
	static readonly short[] START_AMOUNTS = { 1, 1, 10, 3, 20 };
	public const int START_MONEY = 10000, START_SKILLPOINT = 10, POTION_HEAL = 20;
	// Each bag expansion (invenexpanddef rows) opens one slot for this much money.
	const int EXPAND_PRICE = 1000;
	static long g_LastItemIdx;
	// The client's EPOINT_TYPE money and skill points; a quick slot id of EQUICK_SLOT_MAX names none.
	const ushort POINT_MONEY = 1, POINT_SKILL = 3, QUICKSLOT_NONE = 15;
	// The client's EITEM_INVEN: places below the bag are worn.
	const ushort INVEN_POS_MIN = 32, INVEN_POS_MAX = 132;

	[NewCharacter]
	void NewCharacterItems(CCharacter Character)
	{
		for (int i = 0; i < START_ITEMS.Length; i++)
		{
			ITEM_INFO Item = new ITEM_INFO();
			Item.Idx = ++g_LastItemIdx;
			Item.Pos = (ushort)(INVEN_POS_MIN + i);
			Item.ItemId = START_ITEMS[i];
			Item.Amount = START_AMOUNTS[i];
			Character.m_Items.Add(Item);
		}
		SetPoint(Character, POINT_MONEY, START_MONEY);
		// Half its health, so that a healing potion can be used (the client refuses one at full health).
		Character.m_Info.CurHp = Character.m_Info.MaxHp / 2;
		SetPoint(Character, POINT_SKILL, START_SKILLPOINT);
	}

	static POINT_INFO SetPoint(CCharacter Character, ushort Type, int Balance)
	{
		POINT_INFO Point = new POINT_INFO();
		Point.Type = Type;
		Point.Balance = Balance;
		int Index = Character.m_Points.FindIndex(p => p.Type == Point.Type);
		if (Index >= 0) Character.m_Points[Index] = Point;
		else Character.m_Points.Add(Point);
		return Point;
	}

	static int GetPoint(CCharacter Character, ushort Type)
	{
		return Character.m_Points.Find(p => p.Type == Type).Balance;
	}

	// Adds to the balance of a kind of point the character holds (a new one if it holds none); returns it.
	static POINT_INFO AddPoint(CCharacter Character, ushort Type, int Add)
	{
		return SetPoint(Character, Type, GetPoint(Character, Type) + Add);
	}

	// Adds to the bag's stack of the item (a new stack in the first free bag place, gone at 0); returns it.
	ITEM_INFO AddBagItem(ushort ItemId, int Amount)
	{
		int Index = m_Character.m_Items.FindIndex(i => i.ItemId == ItemId && i.Pos >= INVEN_POS_MIN);
		ushort Pos = INVEN_POS_MIN;
		while (Index < 0 && m_Character.m_Items.Exists(i => i.Pos == Pos)) Pos++;
		ITEM_INFO Item = (Index >= 0) ? m_Character.m_Items[Index] : new ITEM_INFO { Idx = ++g_LastItemIdx, Pos = Pos, ItemId = ItemId };
		Item.Amount += (short)Amount;
		if (Index >= 0) m_Character.m_Items[Index] = Item; else m_Character.m_Items.Add(Item);
		if (Item.Amount <= 0) m_Character.m_Items.Remove(Item);
		return Item;
	}

	// Adds points or an item (EPROPERTY_TYPE) to the held records and sends the change: SYN_UPDATEPOINT (its Log the client's
	// eitemPointLog) or SYN_ADDITEM.
	void SynAdd(ushort Type, ushort Id, int Amount, byte Log)
	{
		if (Type == PROPERTY_POINT)
		{
			POINT_INFO Point = AddPoint(m_Character, Id, Amount);
			Send(new SYN_UPDATEPOINT { Header = Answer(EPAKCETCMD.SYN_UPDATEPOINT, 0), Type = Point.Type, Balance = Point.Balance, Log = Log });
			return;
		}
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(new SYN_ADDITEM { Header = Answer(EPAKCETCMD.SYN_ADDITEM, 0), ItemNum = 1, Log = Log });
		Writer.Write(AddBagItem(Id, Amount));
		Send(Writer.Buff, Writer.Size);
	}

	// Takes Amount of the item from its bag stack; the client gets the stack's new amount as an item used (ANS_USEITEM).
	void SpendBagItem(ushort ItemId, int Amount)
	{
		ANS_USEITEM Used = new ANS_USEITEM();
		Used.Header = Answer(EPAKCETCMD.ANS_USEITEM, 0);
		Used.ItemInfo = AddBagItem(ItemId, -Amount);
		Send(Used);
	}

	int FindItem(ushort Pos)
	{
		return m_Character.m_Items.FindIndex(i => i.Pos == Pos);
	}

	// A use spends one; the item goes with its new amount (0: gone). The potion heals POTION_HEAL (its itemdef Value).
	[Answers(ESEND_CMD.SEND_CMD_USEITEM)]
	void AnsUseItem(CPacketReader Reader)
	{
		REQ_USEITEM Req = Reader.Read<REQ_USEITEM>();
		int Index = FindItem(Req.InvenPos);
		ANS_USEITEM Ans = new ANS_USEITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_USEITEM, (short)(Index >= 0 ? 0 : EERROR_CODE.DONTEXIST_ITEM));
		if (Index >= 0)
		{
			ITEM_INFO Item = m_Character.m_Items[Index];
			Item.Amount--;
			if (Item.Amount > 0) m_Character.m_Items[Index] = Item;
			else m_Character.m_Items.RemoveAt(Index);
			Ans.ItemInfo = Item;
		}
		Send(Ans);
		if (Index >= 0 && Ans.ItemInfo.ItemId == ITEM_POTION)
		{
			CHARACTER_INFO Info = m_Character.m_Info;
			m_Character.m_Info.CurHp = Math.Min(Info.MaxHp, Info.CurHp + POTION_HEAL);
			SYN_CHARACTERHP Hp = new SYN_CHARACTERHP();
			Hp.Header = Answer(EPAKCETCMD.SYN_CHARACTERHP, 0);
			Hp.Id = Info.Id;
			Hp.CurHp = m_Character.m_Info.CurHp;
			Hp.MaxHp = Info.MaxHp;
			Send(Hp);
		}
	}

	[Answers(ESEND_CMD.SEND_CMD_REMOVEITEM)]
	void AnsRemoveItem(CPacketReader Reader)
	{
		REQ_REMOVEITEM Req = Reader.Read<REQ_REMOVEITEM>();
		int Index = FindItem(Req.InvenPos);
		ANS_REMOVEITEM Ans = new ANS_REMOVEITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_REMOVEITEM, (short)(Index >= 0 ? 0 : EERROR_CODE.DONTEXIST_ITEM));
		CPacketWriter Writer = new CPacketWriter();
		if (Index >= 0)
		{
			m_Character.m_Items.RemoveAt(Index);
			Ans.InvenPosNum = 1;
		}
		Writer.Write(Ans);
		if (Index >= 0) Writer.Write(Req.InvenPos);
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_EXPANDINVEN)]
	void AnsExpandInven(CPacketReader Reader)
	{
		CCharacter Character = m_Character;
		int Money = GetPoint(Character, POINT_MONEY);
		bool bPaid = Money >= EXPAND_PRICE && Character.m_InvenMaxSize < INVEN_POS_MAX;
		if (bPaid)
		{
			Money -= EXPAND_PRICE;
			SetPoint(Character, POINT_MONEY, Money);
			Character.m_InvenMaxSize++;
		}
		ANS_EXPANDINVEN Ans = new ANS_EXPANDINVEN();
		Ans.Header = Answer(EPAKCETCMD.ANS_EXPANDINVEN, (short)(bPaid ? 0
			: Character.m_InvenMaxSize >= INVEN_POS_MAX ? EERROR_CODE.NOMORE_EXPAND_INVEN : EERROR_CODE.NEED_GOLD));
		Ans.PointType = (ushort)POINT_MONEY;
		Ans.PointBalance = Money;
		Ans.InvenMaxSize = Character.m_InvenMaxSize;
		Send(Ans);
	}

	// The records at the two places swap; Rtn 1 names what is now worn, Rtn 0 what went back to the bag.
	[Answers(ESEND_CMD.SEND_CMD_EQUIPITEM)]
	void AnsEquipItem(CPacketReader Reader)
	{
		REQ_EQUIPITEM Req = Reader.Read<REQ_EQUIPITEM>();
		List<ITEM_INFO> Items = m_Character.m_Items;
		int Equip = FindItem(Req.EquipPos), Inven = FindItem(Req.InvenPos);
		ANS_EQUIPITEM Ans = new ANS_EQUIPITEM();
		Ans.EquipPos = Req.EquipPos;
		Ans.InvenPos = Req.InvenPos;
		if (Equip >= 0) { ITEM_INFO Item = Items[Equip]; Item.Pos = Req.InvenPos; Items[Equip] = Item; Ans.InvenItemId = Item.ItemId; }
		if (Inven >= 0) { ITEM_INFO Item = Items[Inven]; Item.Pos = Req.EquipPos; Items[Inven] = Item; Ans.EquipItemId = Item.ItemId; Ans.EquipItemEnhanced = Item.Enhanced; }
		Ans.Header = Answer(EPAKCETCMD.ANS_EQUIPITEM, (short)(Equip < 0 && Inven < 0 ? (int)EERROR_CODE.DONTEXIST_ITEM : Inven >= 0 ? 1 : 0));
		Send(Ans);
		SendStat();
	}

	[Answers(ESEND_CMD.SEND_CMD_UPDATECHARACTEROPTION)]
	void AnsUpdateCharacterOption(CPacketReader Reader)
	{
		REQ_UPDATECHARACTEROPTION Req = Reader.Read<REQ_UPDATECHARACTEROPTION>();
		m_Character.m_Info.Options = Req.Options;
		ANS_UPDATECHARACTEROPTION Ans = new ANS_UPDATECHARACTEROPTION();
		Ans.Header = Answer(EPAKCETCMD.ANS_UPDATECHARACTEROPTION, 0);
		Ans.Options = Req.Options;
		Send(Ans);
	}

	// Stats and gear score: plain values from the level, the skills and the count of worn items.
	[AfterEnterMap]
	void SendStat()
	{
		CCharacter Character = m_Character;
		int Worn = Character.m_Items.FindAll(i => i.Pos < INVEN_POS_MIN).Count;
		SYN_CHARACTERSTAT Stat = new SYN_CHARACTERSTAT();
		Stat.Header = Answer(EPAKCETCMD.SYN_CHARACTERSTAT, 0);
		Stat.Id = Character.m_Info.Id;
		Stat.PhyAttack = Stat.MagAttack = 10 + 10 * Worn;
		Stat.PhyDefense = Stat.MagDefense = 5 + 5 * Worn;
		Stat.Hit = Stat.Dodge = Stat.Critical = 10;
		Send(Stat);
		SendGearScore();
	}

	// The hero's own gear score for its screens: on entering, an equip change, a skill learnt or reset and a level-up.
	void SendGearScore()
	{
		SYN_CHARACTERGEARSCORE Score = GearScore(m_Character);
		Score.Header = Answer(EPAKCETCMD.SYN_CHARACTERGEARSCORE, 0);
		Send(Score);
	}

	// The gear score's parts, for the hero's own screen; their sum (GearScoreSum) in every record that shows a character's.
	static SYN_CHARACTERGEARSCORE GearScore(CCharacter Character)
	{
		SYN_CHARACTERGEARSCORE Score = new SYN_CHARACTERGEARSCORE();
		Score.Id = Character.m_Info.Id;
		Score.LevScore = (uint)Character.m_Info.Lev * 10;
		Score.SkillScore = (uint)Character.m_Skills.Count * 10;
		Score.ItemScore = (uint)Character.m_Items.FindAll(i => i.Pos < INVEN_POS_MIN).Count * 100;
		return Score;
	}

	static uint GearScoreSum(CCharacter Character)
	{
		SYN_CHARACTERGEARSCORE Score = GearScore(Character);
		return Score.LevScore + Score.SkillScore + Score.ItemScore;
	}

	// Another character's info and worn items, from whichever account holds it.
	[Answers(ESEND_CMD.SEND_CMD_VIEWCHARACTER)]
	void AnsViewCharacterInfo(CPacketReader Reader)
	{
		REQ_VIEWCHARACTERINFO Req = Reader.Read<REQ_VIEWCHARACTERINFO>();
		CCharacter Character = null;
		foreach (CConnection Other in g_Sessions)
			if (Other.m_CharacterIdx == Req.CharacterIdx) Character = Other.m_Character;
		ANS_VIEWCHARACTERINFO Ans = new ANS_VIEWCHARACTERINFO();
		Ans.Header = Answer(EPAKCETCMD.ANS_VIEWCHARACTERINFO, (short)(Character != null ? 0 : EERROR_CODE.NOTFOUND_TARGETCHARACTER));
		CPacketWriter Writer = new CPacketWriter();
		if (Character == null)
		{
			Writer.Write(Ans);
			Send(Writer.Buff, Writer.Size);
			return;
		}
		List<ITEM_INFO> Worn = Character.m_Items.FindAll(i => i.Pos < INVEN_POS_MIN);
		Ans.bCharacter = 1;
		Ans.EquipItemNum = (ushort)Worn.Count;
		Writer.Write(Ans);
		VIEWCHARACTER_INFO Info = Copy(Character.m_Info, new VIEWCHARACTER_INFO());
		Info.szGuildName = "";
		Info.GearScore = GearScoreSum(Character);
		Writer.Write(Info);
		Worn.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// The skill learnt replaces the one before it (also on its quick slot) for one skill point.
	[Answers(ESEND_CMD.SEND_CMD_LEARNSKILL)]
	void AnsLearnSkill(CPacketReader Reader)
	{
		REQ_LEARNSKILL Req = Reader.Read<REQ_LEARNSKILL>();
		CCharacter Character = m_Character;
		int SkillPoint = GetPoint(Character, POINT_SKILL);
		ANS_LEARNSKILL Ans = new ANS_LEARNSKILL();
		Ans.Header = Answer(EPAKCETCMD.ANS_LEARNSKILL, (short)(SkillPoint > 0 ? 0 : EERROR_CODE.NOTENOUGH_SKILLPOINT));
		Ans.CurSkillId = Req.CurSkillId;
		Ans.NextSkillId = Req.NextSkillId;
		Ans.QuickSlotId = QUICKSLOT_NONE;
		if (SkillPoint <= 0)
		{
			Send(Ans);
			return;
		}
		int Spent;
		Character.m_SkillPointsSpent.TryGetValue(Req.CurSkillId, out Spent);
		Character.m_SkillPointsSpent.Remove(Req.CurSkillId);
		Character.m_SkillPointsSpent[Req.NextSkillId] = Spent + 1;
		Ans.QuickSlotId = ReplaceSkill(Character, Req.CurSkillId, Req.NextSkillId);
		Ans.PointNum = 1;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Writer.Write(SetPoint(Character, POINT_SKILL, SkillPoint - 1));
		Send(Writer.Buff, Writer.Size);
		SendGearScore();
	}

	// A reset takes the skill back and gives back the points spent on it; no skill follows it.
	[Answers(ESEND_CMD.SEND_CMD_INITSKILL)]
	void AnsInitSkill(CPacketReader Reader)
	{
		REQ_INITSKILL Req = Reader.Read<REQ_INITSKILL>();
		CCharacter Character = m_Character;
		bool bHeld = Character.m_Skills.Exists(s => s.SkillId == Req.SkillId);
		ANS_INITSKILL Ans = new ANS_INITSKILL();
		Ans.Header = Answer(EPAKCETCMD.ANS_INITSKILL, (short)(bHeld ? 0 : EERROR_CODE.INVALID_SKILL));
		Ans.CurSkillId = Req.SkillId;
		Ans.QuickSlotId = QUICKSLOT_NONE;
		if (bHeld == false)
		{
			Send(Ans);
			return;
		}
		int Spent;
		Character.m_SkillPointsSpent.TryGetValue(Req.SkillId, out Spent);
		Character.m_SkillPointsSpent.Remove(Req.SkillId);
		Ans.QuickSlotId = ReplaceSkill(Character, Req.SkillId, 0);
		Ans.PointNum = 1;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Writer.Write(AddPoint(Character, POINT_SKILL, Spent));
		Send(Writer.Buff, Writer.Size);
		SendGearScore();
	}

	// Puts NextId (0: none) in CurId's place, on the skills and the quick slots; answers CurId's quick slot or EQUICK_SLOT_MAX.
	static ushort ReplaceSkill(CCharacter Character, ushort CurId, ushort NextId)
	{
		Character.m_Skills.RemoveAll(s => s.SkillId == CurId);
		if (NextId != 0)
		{
			SKILL_INFO Skill = new SKILL_INFO();
			Skill.SkillId = NextId;
			Character.m_Skills.Add(Skill);
		}
		int Slot = Character.m_QuickSlots.FindIndex(q => CurId != 0 && q.ObjectId == CurId);
		if (Slot < 0) return QUICKSLOT_NONE;
		QUICKSLOT_INFO Quick = Character.m_QuickSlots[Slot];
		Quick.ObjectId = NextId;
		Character.m_QuickSlots[Slot] = Quick;
		return Quick.SlotId;
	}

	// The quick slots sent replace the held ones of the same slot.
	[Answers(ESEND_CMD.SEND_CMD_REGISTERQUICKSLOTLIST)]
	void AnsRegisterQuickSlotList(CPacketReader Reader)
	{
		REQ_REGISTERQUICKSLOTLIST Req = Reader.Read<REQ_REGISTERQUICKSLOTLIST>();
		for (int i = 0; i < Req.SlotNum; i++) RegisterQuickSlot(Reader.Read<QUICKSLOT_INFO>());
		Send(Answer(EPAKCETCMD.ANS_REGISTERQUICKSLOTLIST, 0));
	}

	[Answers(ESEND_CMD.SEND_CMD_REGISTERQUICKSLOT)]
	void AnsRegisterQuickSlot(CPacketReader Reader)
	{
		RegisterQuickSlot(Reader.Read<REQ_REGISTERQUICKSLOT>().QuickSlotInfo);
		Send(Answer(EPAKCETCMD.ANS_REGISTERQUICKSLOT, 0));
	}

	void RegisterQuickSlot(QUICKSLOT_INFO Quick)
	{
		m_Character.m_QuickSlots.RemoveAll(q => q.SlotId == Quick.SlotId);
		m_Character.m_QuickSlots.Add(Quick);
	}
}
