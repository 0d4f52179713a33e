// Part of the game-server stand-in: dungeons. The enter and clear counts a character holds for each
// dungeon (ANS_INDUNLIST; a new character has none), the action points a new character holds (its
// pointdef MaxPoint), which a priced dungeon's entry spends (its indundef price), and the daily mission
// of a mission dungeon: picking a target gives the regen step after the steps done (its indunregen
// rows in turn), whose monsters the mission dungeon holds (the row's monster, as many as its count);
// securing it without the hunt costs that step's clear price (its ClearPoint crystals), counts one
// step of progress as the hunt's clear does and pays the mission's reward EXP (indunreward row of its
// RewardId). The PvP state a character picks is held and told to the others in its field. The boss
// event dungeon is open all day (SYN_INDUNEVENTUPDATE after entering a field); its ranking ranks the
// characters that cleared it by their best clear time (ms), the fastest first.
using System;
using System.Collections.Generic;
using System.Linq;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	public Dictionary<ushort, INDUN_INFO> m_Induns = new Dictionary<ushort, INDUN_INFO>();
	// The daily mission per mission dungeon: its regen step (0: none picked yet) and the steps cleared.
	public Dictionary<ushort, ANS_INDUNMISSION> m_IndunMissions = new Dictionary<ushort, ANS_INDUNMISSION>();
	// The best clear time (ms) of the boss event dungeon (0: not cleared).
	public uint m_BossRecord;
}

public partial class CConnection
{
	// The Goblin Cave, the mission dungeon and the boss event dungeon (indundef rows).
	public const ushort INDUN_NORMAL = 2001, INDUN_MISSION = 2004, INDUN_BOSS = 2104;
	const byte INDUN_EVENT_OPEN = 1;
	// The mission dungeon's regen steps, each one's clear price (indunregen ClearPoint, crystals), its target (TempData1 monster,
	// TempData2 count), and its reward (indunreward 2: EXP).
	static readonly int[] MISSION_PRICES = { 50 };
	static readonly ushort[] MISSION_RACES = { 1 };
	static readonly int[] MISSION_COUNTS = { 10 };
	const int MISSION_EXP = 50;
	// The priced dungeon (indundef 2003: Price 10 of PriceType action points) and the client's EPOINT_TYPE action points, which a
	// new character holds at their pointdef MaxPoint. (The arena's price is paid when its opponent is picked.)
	public const ushort INDUN_HARD = 2003;
	const ushort POINT_ACTION = 4;
	const int HARD_PRICE = 10, START_ACTION = 100;

	[NewCharacter]
	void NewActionPoints(CCharacter Character)
	{
		SetPoint(Character, POINT_ACTION, START_ACTION);
	}

	// A match's entry: the priced dungeon spends its price (SYN_UPDATEPOINT), refused where it falls short; the mission dungeon
	// asks for a picked target.
	EERROR_CODE PayIndunEntry(ushort IndunId)
	{
		if (IndunId == INDUN_MISSION && Mission(IndunId).RegenId == 0) return EERROR_CODE.NOTFOUND_INDUNMISSION;
		if (IndunId != INDUN_HARD) return EERROR_CODE.SUCCESS_NOERROR;
		if (GetPoint(m_Character, POINT_ACTION) < HARD_PRICE) return EERROR_CODE.NOTENOUGH_INDUNPRICE;
		SynAdd(PROPERTY_POINT, POINT_ACTION, -HARD_PRICE, 0);
		return EERROR_CODE.SUCCESS_NOERROR;
	}

	// The mission dungeon's monsters: the picked step's target, as many as its count, round the middle.
	static List<MONSTER_INFO> MissionMonsters(ushort RegenId)
	{
		List<MONSTER_INFO> Monsters = new List<MONSTER_INFO>();
		int Places = MONSTER_OFFSETS.GetLength(0);
		for (int i = 0; i < MISSION_COUNTS[RegenId - 1]; i++)
		{
			float Far = 1 + i / Places;
			MONSTER_INFO Monster = NewMonster(INDUN_MISSION, FIELD_CENTER + MONSTER_OFFSETS[i % Places, 0] * Far, FIELD_CENTER + MONSTER_OFFSETS[i % Places, 1] * Far);
			Monster.Race = MISSION_RACES[RegenId - 1];
			Monsters.Add(Monster);
		}
		return Monsters;
	}

	// A step of the daily mission is done (secured, or its monsters hunted down): counted, the next target to be picked.
	ANS_INDUNMISSION CountMissionStep(ushort IndunId)
	{
		ANS_INDUNMISSION Mission = this.Mission(IndunId);
		Mission.Progress++;
		Mission.RegenId = 0;
		Mission.Value = 0;
		m_Character.m_IndunMissions[IndunId] = Mission;
		return Mission;
	}

	// The list holds until the daily reset at midnight (an answer of 0 left would ask again at once).
	[Answers(ESEND_CMD.SEND_CMD_INDUNLIST)]
	void AnsIndunList(CPacketReader Reader)
	{
		CCharacter Character = m_Character;
		ANS_INDUNLIST Ans = new ANS_INDUNLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_INDUNLIST, 0);
		Ans.LeftInitTime = (uint)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		Ans.IndunInfoNum = (ushort)(Character != null ? Character.m_Induns.Count : 0);
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		if (Character != null)
			foreach (INDUN_INFO Info in Character.m_Induns.Values) Writer.Write(Info);
		Send(Writer.Buff, Writer.Size);
	}

	ANS_INDUNMISSION Mission(ushort IndunId)
	{
		ANS_INDUNMISSION Mission;
		if (m_Character.m_IndunMissions.TryGetValue(IndunId, out Mission) == false)
			Mission.IndunId = IndunId;
		return Mission;
	}

	[Answers(ESEND_CMD.SEND_CMD_INDUNMISSION)]
	void AnsIndunMission(CPacketReader Reader)
	{
		ANS_INDUNMISSION Ans = Mission(Reader.Read<REQ_INDUNMISSION>().IndunId);
		Ans.Header = Answer(EPAKCETCMD.ANS_INDUNMISSION, 0);
		Send(Ans);
	}

	// Another target: the mission's regen step after the steps done (RegenId from 1), worth its clear price.
	[Answers(ESEND_CMD.SEND_CMD_CONFIRMINDUNMISSION)]
	void AnsConfirmIndunMission(CPacketReader Reader)
	{
		ANS_INDUNMISSION Mission = this.Mission(Reader.Read<REQ_CONFIRMINDUNMISSION>().IndunId);
		Mission.RegenId = (ushort)(Mission.Progress % MISSION_PRICES.Length + 1);
		Mission.Value = (uint)MISSION_PRICES[Mission.RegenId - 1];
		m_Character.m_IndunMissions[Mission.IndunId] = Mission;

		ANS_CONFIRMINDUNMISSION Ans = Copy(Mission, new ANS_CONFIRMINDUNMISSION());
		Ans.Header = Answer(EPAKCETCMD.ANS_CONFIRM_INDUNMISSION, 0);
		Send(Ans);
	}

	// Securing a step spends its price, counts it and pays EXP; the next target is to be picked.
	[Answers(ESEND_CMD.SEND_CMD_CLEARINDUNMISSION)]
	void AnsClearIndunMission(CPacketReader Reader)
	{
		ANS_INDUNMISSION Mission = this.Mission(Reader.Read<REQ_CLEARINDUNMISSION>().IndunId);
		if (Mission.RegenId == 0 || GetPoint(m_Character, (ushort)EPOINT_TYPE.POINT_TYPE_CRISTAL) < Mission.Value)
		{
			ANS_CLEARINDUNMISSION Refused = new ANS_CLEARINDUNMISSION();
			Refused.Header = Answer(EPAKCETCMD.ANS_CLEARINDUNMISSION, (short)(Mission.RegenId == 0 ? EERROR_CODE.NOTFOUND_INDUNMISSION : EERROR_CODE.NOTENOUGH_POINT));
			Send(Refused);
			return;
		}
		int Price = (int)Mission.Value;
		Mission = CountMissionStep(Mission.IndunId);

		ANS_CLEARINDUNMISSION Ans = Copy(Mission, new ANS_CLEARINDUNMISSION());
		Ans.Header = Answer(EPAKCETCMD.ANS_CLEARINDUNMISSION, 0);
		Ans.RewardNum = 1;
		Ans.PointType = (ushort)EPOINT_TYPE.POINT_TYPE_CRISTAL;
		Ans.PointBalance = AddPoint(m_Character, Ans.PointType, -Price).Balance;
		AddExp(MISSION_EXP);
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Writer.Write(new INDUNREWARD_INFO { Type = (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP, Amount = MISSION_EXP });
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_CHANGEPVPSTATE)]
	void AnsChangePvpState(CPacketReader Reader)
	{
		m_Character.m_Info.PvpState = Reader.Read<REQ_CHANGEPVPSTATE>().PvpState;
		ANS_CHANGEPVPSTATE Ans = new ANS_CHANGEPVPSTATE();
		Ans.Header = Answer(EPAKCETCMD.ANS_CHANGEPVPSTATE, 0);
		Ans.PvpState = m_Character.m_Info.PvpState;
		Send(Ans);

		SYN_CHANGEPVPSTATE Syn = new SYN_CHANGEPVPSTATE();
		Syn.Header = Answer(EPAKCETCMD.SYN_CHANGEPVPSTATE, 0);
		Syn.Id = m_Character.m_Info.Id;
		Syn.PvpState = Ans.PvpState;
		foreach (CConnection Other in FieldOthers()) Other.Send(Syn);
	}

	[AfterEnterMap]
	void SynIndunEventUpdate()
	{
		SYN_INDUNEVENTUPDATE Syn = new SYN_INDUNEVENTUPDATE();
		Syn.Header = Answer(EPAKCETCMD.SYN_INDUNEVENTUPDATE, 0);
		Syn.IndunEventInfo.IndunId = INDUN_BOSS;
		Syn.IndunEventInfo.State = INDUN_EVENT_OPEN;
		Syn.IndunEventInfo.LeftTime = (uint)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		Send(Syn);
	}

	[Answers(ESEND_CMD.SEND_CMD_INDUNEVENTRANKING)]
	void AnsIndunEventRanking(CPacketReader Reader)
	{
		List<CCharacter> Ranked = CAccount.All().SelectMany(a => a.m_Characters).Where(c => c.m_BossRecord != 0).OrderBy(c => c.m_BossRecord).ToList();

		ANS_INDUNEVENTRANKING Ans = new ANS_INDUNEVENTRANKING();
		Ans.Header = Answer(EPAKCETCMD.ANS_INDUNEVENTRANKING, 0);
		Ans.IndunId = Reader.Read<REQ_INDUNEVENTRANKING>().IndunId;
		Ans.Rank = (uint)(Ranked.IndexOf(m_Character) + 1);
		Ans.Score = m_Character.m_BossRecord;
		Ans.RankInfoNum = (ushort)Ranked.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		for (int i = 0; i < Ranked.Count; i++)
			Writer.Write(new INDUNEVENTRANK_INFO { Rank = (uint)(i + 1), Score = Ranked[i].m_BossRecord, szName = Ranked[i].m_Info.szName });
		Send(Writer.Buff, Writer.Size);
	}
}
