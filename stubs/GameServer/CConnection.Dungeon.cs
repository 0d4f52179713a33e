// Part of the game-server stand-in: dungeons. The enter and clear counts a character holds for each
// dungeon (ANS_INDUNLIST), and the daily mission of a mission dungeon: picking a target gives the
// first regen step (indunregen row 1), securing it without the hunt costs that step's clear price
// (MISSION_PRICE crystals), counts one step of progress and pays MISSION_EXP. The PvP state a
// character picks is held and told to the others in its field. The boss event dungeon is open all
// day (SYN_INDUNEVENTUPDATE after entering a field); its ranking ranks the characters the stand-in
// holds by level.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	public Dictionary<ushort, INDUN_INFO> m_Induns = new Dictionary<ushort, INDUN_INFO>();
	// The daily mission per mission dungeon: its regen step (0: none picked yet) and the steps cleared.
	public Dictionary<ushort, ANS_INDUNMISSION> m_IndunMissions = new Dictionary<ushort, ANS_INDUNMISSION>();
}

public partial class CConnection
{
	// The dungeons a new character has entered and cleared (indundef rows).
	public const ushort INDUN_NORMAL = 2001, INDUN_MISSION = 2004, INDUN_BOSS = 2104;
	const byte INDUN_EVENT_OPEN = 1;
	// The first regen step's point value and clear price (crystals, the client's EPOINT_TYPE 0), and its reward.
	const int MISSION_POINT = 100, MISSION_PRICE = 50, MISSION_EXP = 50;

	[NewCharacter]
	void NewCharacterInduns(CCharacter Character)
	{
		Character.m_Induns[INDUN_NORMAL] = new INDUN_INFO { IndunId = INDUN_NORMAL, EnterCount = 1, ClearCount = 1 };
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

	// Another target: the first regen step of the dungeon's mission, worth MISSION_POINT.
	[Answers(ESEND_CMD.SEND_CMD_CONFIRMINDUNMISSION)]
	void AnsConfirmIndunMission(CPacketReader Reader)
	{
		ANS_INDUNMISSION Mission = this.Mission(Reader.Read<REQ_CONFIRMINDUNMISSION>().IndunId);
		Mission.RegenId = 1;
		Mission.Value = MISSION_POINT;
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
		if (Mission.RegenId == 0 || GetPoint(m_Character, (ushort)EPOINT_TYPE.POINT_TYPE_CRISTAL) < MISSION_PRICE)
		{
			ANS_CLEARINDUNMISSION Refused = new ANS_CLEARINDUNMISSION();
			Refused.Header = Answer(EPAKCETCMD.ANS_CLEARINDUNMISSION, -1);
			Send(Refused);
			return;
		}
		Mission.Progress++;
		Mission.RegenId = 0;
		Mission.Value = 0;
		m_Character.m_IndunMissions[Mission.IndunId] = Mission;

		ANS_CLEARINDUNMISSION Ans = Copy(Mission, new ANS_CLEARINDUNMISSION());
		Ans.Header = Answer(EPAKCETCMD.ANS_CLEARINDUNMISSION, 0);
		Ans.RewardNum = 1;
		Ans.PointType = (ushort)EPOINT_TYPE.POINT_TYPE_CRISTAL;
		Ans.PointBalance = AddPoint(m_Character, Ans.PointType, -MISSION_PRICE).Balance;
		m_Character.m_Info.Exp += MISSION_EXP;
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
		List<CHARACTER_INFO> Ranked = new List<CHARACTER_INFO>();
		foreach (CAccount Account in CAccount.All())
			foreach (CCharacter Character in Account.m_Characters) Ranked.Add(Character.m_Info);
		Ranked.Sort((a, b) => b.Lev.CompareTo(a.Lev));

		ANS_INDUNEVENTRANKING Ans = new ANS_INDUNEVENTRANKING();
		Ans.Header = Answer(EPAKCETCMD.ANS_INDUNEVENTRANKING, 0);
		Ans.IndunId = Reader.Read<REQ_INDUNEVENTRANKING>().IndunId;
		Ans.Rank = (uint)(Ranked.FindIndex(Info => Info.Idx == m_CharacterIdx) + 1);
		Ans.RankInfoNum = (ushort)Ranked.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		for (int i = 0; i < Ranked.Count; i++)
			Writer.Write(new INDUNEVENTRANK_INFO { Rank = (uint)(i + 1), szName = Ranked[i].szName });
		Send(Writer.Buff, Writer.Size);
	}
}
