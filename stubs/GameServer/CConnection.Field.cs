// Part of the game-server stand-in: field play. A new character learns one skill, set on the first
// quick slot, and stands inside the flat terrain. The hunting field beside the town holds a few
// monsters near its middle, pushed after ANS_ENTERMAP; a skill takes half of a monster's full HP, a
// kill gives the monster's EXP (a level when it passes MaxExp), drops one money and one item, and
// the monster comes back at once as a new one. Characters in one field see each other come, move,
// use skills and go.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CConnection
{
	// The hunting field beside the town, its monster (monsterdef), the new character's skill (skilldef).
	const ushort HUNT_FIELD_ID = 1001;
	const ushort MONSTER_RACE = 1, MONSTER_CLASS = 1;
	const int MONSTER_HP = 100;
	const int MONSTER_EXP = 60;
	const ushort START_SKILL_ID = 101;
	// The place in the middle of a field (the terrain is 2000 wide), and the monsters' places round it.
	const float FIELD_CENTER = 100f;
	static readonly float[,] MONSTER_OFFSETS = { { 4f, 4f }, { -5f, 3f }, { 3f, -6f } };
	// What a kill drops: money (pointdef) and an item (itemdef), and how long the drop lies.
	const short DROP_MONEY = 10;
	const ushort DROP_ITEM_ID = 2001;
	const uint DROP_LIFETIME = 30000;
	// The game's enum values sent here (SQEnums.cs, SQItem.cs and EHEnumProtocol.cs are not in the stand-in's build).
	// (PROPERTY_POINT, POINT_MONEY, INVEN_POS_MIN: the other parts.)
	const byte OBJECT_CHARACTER = 2, OBJECT_MONSTER = 3, ATTACK_SUCCESS = 3, STATE_DIE = 1;
	const ushort PROPERTY_ITEM = 0, QUICK_SLOT_SKILL1 = 0;

	static readonly Dictionary<ushort, List<MONSTER_INFO>> g_Monsters = new Dictionary<ushort, List<MONSTER_INFO>>();
	static readonly Dictionary<uint, DROPITEM_INFO> g_Drops = new Dictionary<uint, DROPITEM_INFO>();
	static uint g_LastMonsterId = 100000;
	static uint g_LastDropId;

	protected bool m_InField;

	[NewCharacter]
	void GiveStartSkill(CCharacter Character)
	{
		Character.m_Info.PosX = Character.m_Info.PosY = FIELD_CENTER;
		SKILL_INFO Skill = new SKILL_INFO();
		Skill.SkillId = START_SKILL_ID;
		Character.m_Skills.Add(Skill);
		QUICKSLOT_INFO Slot = new QUICKSLOT_INFO();
		Slot.SlotId = QUICK_SLOT_SKILL1;
		Slot.ObjectId = START_SKILL_ID;
		Character.m_QuickSlots.Add(Slot);
	}

	// The others in this character's field see it come, it sees them; a hunting field shows its monsters.
	[AfterEnterMap]
	void EnterField()
	{
		m_InField = true;
		foreach (CConnection Other in FieldOthers())
		{
			Other.SendCharacterIn(m_Character);
			SendCharacterIn(Other.m_Character);
		}
		foreach (MONSTER_INFO Monster in FieldMonsters(m_Character.m_Info.FieldId))
		{
			SYN_MONSTERIN Syn = new SYN_MONSTERIN();
			Syn.Header = Answer(EPAKCETCMD.SYN_MONSTERIN, 0);
			Syn.MonsterInfo = Monster;
			Send(Syn);
		}
	}

	// The world map's move: the character leaves its field and loads the one asked for, at its middle.
	[Answers(ESEND_CMD.SEND_CMD_MOVEWORLDMAP)]
	void AnsMoveWorldMap(CPacketReader Reader)
	{
		REQ_MOVEWORLDMAP Req = Reader.Read<REQ_MOVEWORLDMAP>();
		LeaveField();
		m_Character.m_Info.FieldId = Req.FieldId;
		m_Character.m_Info.PosX = m_Character.m_Info.PosY = FIELD_CENTER;
		ANS_MOVEMAP Ans = new ANS_MOVEMAP();
		Ans.Header = Answer(EPAKCETCMD.ANS_MOVEMAP, 0);
		Ans.FieldId = Req.FieldId;
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_EXITMAP)]
	void AnsExitMap(CPacketReader Reader)
	{
		LeaveField();
		Send(Answer(EPAKCETCMD.ANS_EXITMAP, 0));
	}

	// The character's place is held and shown to the others in its field.
	[Answers(ESEND_CMD.SEND_CMD_MOVECHARACTER)]
	void AnsMoveCharacter(CPacketReader Reader)
	{
		REQ_MOVECHARACTER Req = Reader.Read<REQ_MOVECHARACTER>();
		m_Character.m_Info.PosX = Req.PosX;
		m_Character.m_Info.PosY = Req.PosY;
		m_Character.m_Info.DestPosX = Req.DestPosX;
		m_Character.m_Info.DestPosY = Req.DestPosY;
		m_Character.m_Info.CellIdx = Req.CellIdx;
		ANS_MOVECHARACTER Ans = Copy(Req, new ANS_MOVECHARACTER());
		Ans.Header = Answer(EPAKCETCMD.ANS_MOVECHARACTER, 0);
		Send(Ans);
		SYN_MOVECHARACTER Syn = Copy(Req, new SYN_MOVECHARACTER());
		Syn.Header = Answer(EPAKCETCMD.SYN_MOVECHARACTER, 0);
		Syn.Id = m_Character.m_Info.Id;
		foreach (CConnection Other in FieldOthers()) Other.Send(Syn);
	}

	// A skill on monsters: each loses half its full HP; one at 0 dies, gives its EXP and drops.
	[Answers(ESEND_CMD.SEND_CMD_CHARACTERUSESKILL)]
	void AnsUseSkill(CPacketReader Reader)
	{
		REQ_CHARACTERUSESKILL Req = Reader.Read<REQ_CHARACTERUSESKILL>();
		List<TARGET_INFO> Targets = new List<TARGET_INFO>();
		for (int i = 0; i < Req.TargetNum; i++) Targets.Add(Reader.Read<TARGET_INFO>());

		ANS_CHARACTERUSESKILL Ans = Copy(Req, new ANS_CHARACTERUSESKILL());
		Ans.Header = Answer(EPAKCETCMD.ANS_CHARACTERUSESKILL, 0);
		Ans.Id = m_Character.m_Info.Id;
		Ans.TargetNum = 0;
		Send(Ans);
		CPacketWriter Writer = new CPacketWriter();
		Ans.Header = Answer(EPAKCETCMD.SYN_CHARACTERUSESKILL, 0);
		Ans.TargetNum = (ushort)Targets.Count;
		Writer.Write(Ans);
		Targets.ForEach(Writer.Write);
		foreach (CConnection Other in FieldOthers()) Other.Send(Writer.Buff, Writer.Size);

		List<MONSTER_INFO> Monsters = FieldMonsters(m_Character.m_Info.FieldId);
		foreach (TARGET_INFO Target in Targets)
		{
			int Index = Monsters.FindIndex(m => m.Id == Target.Id);
			if (Target.Type != OBJECT_MONSTER || Index < 0) continue;
			MONSTER_INFO Monster = Monsters[Index];
			Monster.CurHp = Math.Max(0, Monster.CurHp - Monster.MaxHp / 2);
			Monsters[Index] = Monster;

			SYN_MONSTERDAMAGE Damage = new SYN_MONSTERDAMAGE();
			Damage.Header = Answer(EPAKCETCMD.SYN_MONSTERDAMAGE, 0);
			Damage.Rtn = ATTACK_SUCCESS;
			Damage.TargetId = Monster.Id;
			Damage.Damage = Monster.MaxHp / 2;
			Damage.SkillId = Req.SkillId;
			Damage.Id = m_Character.m_Info.Id;
			Damage.Type = OBJECT_CHARACTER;
			Damage.TargetState = (Monster.CurHp == 0) ? STATE_DIE : 0;
			SendField(Damage);
			if (Monster.CurHp == 0) Kill(Monsters, Index);
		}
		AfterSkillOnMonsters(Targets);
	}

	// The drop goes into the money or the bag; the client has taken it off the ground already. A pick that reaches a
	// server move's new connection before its character is in (a dungeon's last drop) finds none.
	[Answers(ESEND_CMD.SEND_CMD_PICKITEM)]
	void AnsPickItem(CPacketReader Reader)
	{
		REQ_PICKITEM Req = Reader.Read<REQ_PICKITEM>();
		DROPITEM_INFO Drop = new DROPITEM_INFO();
		ANS_PICKITEM Ans = new ANS_PICKITEM();
		bool bFound = m_Character != null && g_Drops.TryGetValue(Req.Id, out Drop);
		Ans.Header = Answer(EPAKCETCMD.ANS_PICKITEM, (short)(bFound ? 0 : EERROR_CODE.DONTEXIST_ITEM));
		CPacketWriter Writer = new CPacketWriter();
		if (bFound && Drop.Type == PROPERTY_POINT)
		{
			Ans.PointNum = 1;
			Writer.Write(Ans);
			Writer.Write(AddPoint(m_Character, Drop.ItemId, Drop.Amount));
		}
		else if (bFound)
		{
			ITEM_INFO Item = AddBagItem(Drop.ItemId, Drop.Amount);
			Ans.ItemNum = 1;
			Writer.Write(Ans);
			Writer.Write(Item);
		}
		else Writer.Write(Ans);
		g_Drops.Remove(Req.Id);
		Send(Writer.Buff, Writer.Size);
	}

	// EXP for the hero (a kill, a clear, a reward): SYN_CHARACTEREXP, and a level-up that the field sees for each full EXP
	// (then the gear score that counts the level).
	void AddExp(int Amount)
	{
		CHARACTER_INFO Info = m_Character.m_Info;
		ushort Lev = Info.Lev;
		SYN_CHARACTEREXP Exp = new SYN_CHARACTEREXP();
		Exp.Header = Answer(EPAKCETCMD.SYN_CHARACTEREXP, 0);
		Exp.Id = Info.Id;
		Exp.Exp = Amount;
		Exp.CurExp = Info.Exp += Amount;
		Send(Exp);
		while (Info.Exp >= Info.MaxExp)
		{
			SYN_CHARACTERLEVELUP LevelUp = new SYN_CHARACTERLEVELUP();
			LevelUp.Header = Answer(EPAKCETCMD.SYN_CHARACTERLEVELUP, 0);
			LevelUp.Id = Info.Id;
			LevelUp.Lev = ++Info.Lev;
			LevelUp.Exp = Info.Exp -= Info.MaxExp;
			LevelUp.MaxExp = Info.MaxExp;
			SendField(LevelUp);
		}
		m_Character.m_Info = Info;
		if (Info.Lev != Lev) SendGearScore();
	}

	void Kill(List<MONSTER_INFO> Monsters, int Index)
	{
		MONSTER_INFO Monster = Monsters[Index];
		AddExp(MONSTER_EXP);
		QuestCount(EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_KILLMONSTER, Monster.Race);

		SYN_DROPITEMLIST DropList = new SYN_DROPITEMLIST();
		DropList.Header = Answer(EPAKCETCMD.SYN_DROPITEMLIST, 0);
		DropList.Id = Monster.Id;
		DropList.ItemNum = 2;
		DropList.PosX = Monster.PosX;
		DropList.PosY = Monster.PosY;
		DropList.LifeTime = DROP_LIFETIME;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(DropList);
		Writer.Write(NewDrop(PROPERTY_POINT, POINT_MONEY, DROP_MONEY));
		Writer.Write(NewDrop(PROPERTY_ITEM, DROP_ITEM_ID, 1));
		Send(Writer.Buff, Writer.Size);

		SYN_MONSTEROUT Out = new SYN_MONSTEROUT();
		Out.Header = Answer(EPAKCETCMD.SYN_MONSTEROUT, 0);
		Out.Id = Monster.Id;
		SendField(Out);

		// The field keeps its monsters: a new one stands where this one fell (a dungeon's stay down).
		if (IndunMonsterFell(Monsters, Index)) return;
		Monsters[Index] = NewMonster(Monster.FieldId, Monster.PosX, Monster.PosY);
		SYN_MONSTERIN In = new SYN_MONSTERIN();
		In.Header = Answer(EPAKCETCMD.SYN_MONSTERIN, 0);
		In.MonsterInfo = Monsters[Index];
		SendField(In);
	}

	static DROPITEM_INFO NewDrop(ushort Type, ushort ItemId, short Amount)
	{
		DROPITEM_INFO Drop = new DROPITEM_INFO();
		Drop.Id = ++g_LastDropId;
		Drop.Type = Type;
		Drop.ItemId = ItemId;
		Drop.Amount = Amount;
		g_Drops[Drop.Id] = Drop;
		return Drop;
	}

	// A hunting field's or dungeon's monsters, made when a character first enters it; other fields have none.
	static List<MONSTER_INFO> FieldMonsters(ushort FieldId)
	{
		List<MONSTER_INFO> Monsters;
		if (g_Monsters.TryGetValue(FieldId, out Monsters)) return Monsters;
		Monsters = new List<MONSTER_INFO>();
		if (FieldId == HUNT_FIELD_ID || IsIndunField(FieldId))
			for (int i = 0; i < MONSTER_OFFSETS.GetLength(0); i++)
				Monsters.Add(NewMonster(FieldId, FIELD_CENTER + MONSTER_OFFSETS[i, 0], FIELD_CENTER + MONSTER_OFFSETS[i, 1]));
		g_Monsters[FieldId] = Monsters;
		return Monsters;
	}

	static MONSTER_INFO NewMonster(ushort FieldId, float PosX, float PosY)
	{
		MONSTER_INFO Monster = new MONSTER_INFO();
		Monster.Id = ++g_LastMonsterId;
		Monster.Race = MONSTER_RACE;
		Monster.Class = MONSTER_CLASS;
		Monster.Lev = 1;
		Monster.CurHp = Monster.MaxHp = MONSTER_HP;
		Monster.FieldId = FieldId;
		Monster.MoveSpeed = Monster.AttackSpeed = Monster.Size = 1f;
		Monster.PosX = Monster.DestPosX = PosX;
		Monster.PosY = Monster.DestPosY = PosY;
		Monster.DirY = 1f;
		Monster.CellIdx = -1;
		return Monster;
	}

	// The other sessions whose character stands in this one's field.
	List<CConnection> FieldOthers()
	{
		List<CConnection> Others = new List<CConnection>();
		if (m_InField == false || m_Character == null) return Others;
		foreach (CConnection Other in g_Sessions)
			if (Other != this && Other.m_InField && Other.m_Character != null && Other.m_Character.m_Info.FieldId == m_Character.m_Info.FieldId) Others.Add(Other);
		return Others;
	}

	void SendField<T>(T Packet)
	{
		Send(Packet);
		foreach (CConnection Other in FieldOthers()) Other.Send(Packet);
	}

	void SendCharacterIn(CCharacter Character)
	{
		SYN_CHARACTERIN Syn = new SYN_CHARACTERIN();
		Syn.Header = Answer(EPAKCETCMD.SYN_CHARACTERIN, 0);
		Syn.CharacterInfo = Character.m_Info;
		Send(Syn);
	}

	// The others in the field see this character go (a field move, the select screen, a closed connection).
	protected void LeaveField()
	{
		SYN_CHARACTEROUT Syn = new SYN_CHARACTEROUT();
		Syn.Header = Answer(EPAKCETCMD.SYN_CHARACTEROUT, 0);
		Syn.Id = (m_Character != null) ? m_Character.m_Info.Id : 0;
		foreach (CConnection Other in FieldOthers()) Other.Send(Syn);
		m_InField = false;
	}
}
