// Part of the game-server stand-in: playing a dungeon. A match (a priced dungeon's paid first) asks the
// one player at once for the ready check (REQ_READYMATCHINGINDUN); its ready gives the dungeon server,
// which is this stand-in's own session server, and a token. The client logs out and in again there;
// the logout moves the character into the dungeon (held: the field it left), the map entry with the
// token starts it (SYN_INDUNSTATE wait, begin, run) with its monsters (the mission dungeon's: its picked
// target), which stay down when they fall. The last one clears it (SYH_INDUNCLEAR: EXP with the kill's
// level-up and money, one reward box: money; the boss event dungeon books its clear time, the arena a
// won duel, the mission dungeon a step of its mission); the logout from the dungeon brings the
// character back to the field and place it left. The team battle (a PvP event dungeon, open all day,
// SYN_PVPEVENTUPDATE after entering a field) is matched the same way; the one player plays the red
// team, each monster down scores a point for it (SYN_INDUNSCORE), the last wins the battle. A guild's
// den (its guild dungeon, entered from the guild window) holds no monsters: a member recalls the guild
// boss for money, and its fall clears the den; the guild's list tells the bosses recalled.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	// The dungeon matched and readied for (0: none), its token, and the field and place left for it.
	public ushort m_MatchingIndunId;
	public uint m_IndunToken;
	public ushort m_ReturnFieldId;
	public float m_ReturnPosX, m_ReturnPosY;
	public bool m_IndunReward;
	public long m_IndunStart;
	public ushort m_IndunScore;
}

public partial class CConnection
{
	// The ready check's, the run's and the reward's time (s).
	const int READY_TIMEOUT = 30, BEGIN_TIMEOUT = 3, RUN_TIMEOUT = 600, REWARD_TIMEOUT = 60;
	const uint CLEAR_EXP = 100;
	const int CLEAR_MONEY = 100, BOX_MONEY = 50;
	static uint g_LastIndunToken;

	// The team battle (indundef type 41), its teams (EPVP_TEAM red, blue) and the score that wins.
	public const ushort INDUN_TEAM = 2107;
	const ushort TEAM_RED = 1, TEAM_BLUE = 3;
	const int TEAM_MAX_SCORE = 3;

	// The guild den (a new guild's dungeon), its boss (guildboss, monsterdef) and the boss's price in money.
	public const ushort INDUN_GUILD = 2108;
	const ushort GUILD_BOSS_ID = 2;
	const int GUILD_BOSS_PRICE = 100;
	// The bosses recalled per guild (Reward 1: fallen).
	static readonly Dictionary<ulong, List<GUILDBOSSMEMBER>> g_GuildBosses = new Dictionary<ulong, List<GUILDBOSSMEMBER>>();

	// The dungeons that are played: the ones with a scene (fielddef).
	static bool IsIndunField(ushort FieldId)
	{
		return FieldId == INDUN_NORMAL || FieldId == INDUN_HARD || FieldId == INDUN_MISSION || FieldId == INDUN_BOSS || FieldId == INDUN_TEAM
			|| FieldId == INDUN_GUILD || FieldId == ARENA_ID;
	}

	[Answers(ESEND_CMD.SEND_CMD_MATCHINGINDUN)]
	void AnsMatchingIndun(CPacketReader Reader)
	{
		REQ_MATCHINGINDUN Req = Reader.Read<REQ_MATCHINGINDUN>();
		EERROR_CODE Rtn = PayIndunEntry(Req.FieldId);
		ANS_MATCHINGINDUN Ans = new ANS_MATCHINGINDUN();
		Ans.Header = Answer(EPAKCETCMD.ANS_MATCHINGINDUN, (short)Rtn);
		Ans.FieldId = Req.FieldId;
		Send(Ans);
		if (Rtn == EERROR_CODE.SUCCESS_NOERROR) Match(Req.FieldId, Req.bParty);
	}

	// The match is made at once: the ready check for the one player (a dungeon that is not played stays waiting).
	void Match(ushort IndunId, byte bParty)
	{
		m_Character.m_MatchingIndunId = IsIndunField(IndunId) ? IndunId : (ushort)0;
		if (m_Character.m_MatchingIndunId == 0) return;
		REQ_READYMATCHINGINDUN Ready = new REQ_READYMATCHINGINDUN();
		Ready.Header = Answer(EPAKCETCMD.REQ_READYMATCHINGINDUN, 0);
		Ready.FieldId = IndunId;
		Ready.bParty = bParty;
		Ready.UserNum = 1;
		Ready.Timeout = READY_TIMEOUT;
		Send(Ready);
	}

	[AfterEnterMap]
	void SynPvpEventUpdate()
	{
		SYN_PVPEVENTUPDATE Syn = new SYN_PVPEVENTUPDATE();
		Syn.Header = Answer(EPAKCETCMD.SYN_PVPEVENTUPDATE, 0);
		Syn.PvpEventInfo.IndunId = INDUN_TEAM;
		Syn.PvpEventInfo.State = INDUN_EVENT_OPEN;
		Syn.PvpEventInfo.LeftTime = (uint)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		Send(Syn);
	}

	// Rtn 1: this character waits for the battle; 0: it does not.
	[Answers(ESEND_CMD.SEND_CMD_PVPEVENTMATCHINGSTATE)]
	void AnsPvpEventMatchingState(CPacketReader Reader)
	{
		ANS_PVPEVENTMATCHINGSTATE Ans = new ANS_PVPEVENTMATCHINGSTATE();
		Ans.IndunId = Reader.Read<REQ_PVPEVENTMATCHINGSTATE>().IndunId;
		Ans.Header = Answer(EPAKCETCMD.ANS_PVPEVENTMATCHINGSTATE, (short)(m_Character.m_MatchingIndunId == Ans.IndunId ? 1 : 0));
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_PVPEVENTMATCHING)]
	void AnsPvpEventMatching(CPacketReader Reader)
	{
		ANS_PVPEVENTMATCHING Ans = new ANS_PVPEVENTMATCHING();
		Ans.IndunId = Reader.Read<REQ_PVPEVENTMATCHING>().IndunId;
		Ans.Header = Answer(EPAKCETCMD.ANS_PVPEVENTMATCHING, (short)(Ans.IndunId == INDUN_TEAM ? 0 : EERROR_CODE.CLOSED_MATCHINGPVP));
		Send(Ans);
		if (Ans.IndunId == INDUN_TEAM) Match(Ans.IndunId, 0);
	}

	[Answers(ESEND_CMD.SEND_CMD_CANCELPVPEVENTMATCHING)]
	void AnsCancelPvpEventMatching(CPacketReader Reader)
	{
		m_Character.m_MatchingIndunId = 0;
		ANS_CANCELPVPEVENTMATCHING Ans = new ANS_CANCELPVPEVENTMATCHING();
		Ans.Header = Answer(EPAKCETCMD.ANS_CANCELPVPEVENTMATCHING, 0);
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_CANCELMATCHINGINDUN)]
	void AnsCancelMatchingIndun(CPacketReader Reader)
	{
		m_Character.m_MatchingIndunId = 0;
		ANS_CANCELMATCHINGINDUN Ans = new ANS_CANCELMATCHINGINDUN();
		Ans.Header = Answer(EPAKCETCMD.ANS_CANCELMATCHINGINDUN, 0);
		Send(Ans);
	}

	// All (the one player) are ready: the dungeon server to go to, this stand-in's session server.
	[Answers(ESEND_CMD.SEND_CMD_READYMATCHINGINDUN)]
	void AnsReadyMatchingIndun(CPacketReader Reader)
	{
		CCharacter Character = m_Character;
		ANS_READYMATCHINGINDUN Ready = new ANS_READYMATCHINGINDUN();
		Ready.Header = Answer(EPAKCETCMD.ANS_READYMATCHINGINDUN, (short)(Character.m_MatchingIndunId != 0 ? 0 : EERROR_CODE.NOTFOUND_MATCHINGUSERINFO));
		Ready.ReadyUserNum = 1;
		Send(Ready);
		if (Character.m_MatchingIndunId != 0) MoveToIndun();
	}

	// The dungeon server to go to, this stand-in's session server, with the token of the entry.
	void MoveToIndun()
	{
		CCharacter Character = m_Character;
		ANS_MATCHINGINDUN Ans = new ANS_MATCHINGINDUN();
		Ans.Header = Answer(EPAKCETCMD.ANS_MATCHINGINDUN, 0);
		Ans.ServerNum = 1;
		Ans.Token = Character.m_IndunToken = ++g_LastIndunToken;
		Ans.FieldId = Character.m_MatchingIndunId;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Writer.Write(new SERVER_INFO { Port = (ushort)(Program.m_Port + 1), szIp = "127.0.0.1" });
		Send(Writer.Buff, Writer.Size);
	}

	// The logout of a server move: the character leaves its field; after the ready it goes into the dungeon (a fresh one,
	// one entry more, at full HP and MP); out of a dungeon it goes back to the field and place it left.
	[Answers(ESEND_CMD.SEND_CMD_LOGOUT)]
	void AnsLogout(CPacketReader Reader)
	{
		CCharacter Character = m_Character;
		LeaveField();
		if (Character != null && Character.m_MatchingIndunId != 0)
		{
			ushort IndunId = Character.m_MatchingIndunId;
			Character.m_MatchingIndunId = 0;
			Character.m_ReturnFieldId = Character.m_Info.FieldId;
			Character.m_ReturnPosX = Character.m_Info.PosX;
			Character.m_ReturnPosY = Character.m_Info.PosY;
			Character.m_Info.FieldId = IndunId;
			Character.m_Info.PosX = Character.m_Info.PosY = FIELD_CENTER;
			Character.m_Info.CurHp = Character.m_Info.MaxHp;
			Character.m_Info.CurMp = Character.m_Info.MaxMp;
			Character.m_IndunReward = false;
			g_Monsters.Remove(IndunId);
			if (IndunId == INDUN_GUILD) g_Monsters[IndunId] = new List<MONSTER_INFO>();
			if (IndunId == INDUN_MISSION) g_Monsters[IndunId] = MissionMonsters(Mission(IndunId).RegenId);
			INDUN_INFO Info;
			Character.m_Induns.TryGetValue(IndunId, out Info);
			Info.IndunId = IndunId;
			Info.EnterCount++;
			Character.m_Induns[IndunId] = Info;
		}
		else if (Character != null && IsIndunField(Character.m_Info.FieldId)) ReturnFromIndun(Character);
		Send(Answer(EPAKCETCMD.ANS_LOGOUT, 0));
	}

	// The guild den: a member goes in at once.
	[Answers(ESEND_CMD.SEND_CMD_INDUNENTER)]
	void AnsIndunEnter(CPacketReader Reader)
	{
		ushort IndunId = Reader.Read<REQ_INDUNENTER>().FieldId;
		bool bMember = IndunId == INDUN_GUILD && MyGuild != null;
		ANS_INDUNENTER Ans = new ANS_INDUNENTER();
		Ans.Header = Answer(EPAKCETCMD.ANS_INDUNENTER, (short)(bMember ? 0
			: IndunId != INDUN_GUILD ? EERROR_CODE.INVALID_MATCHININDUN : EERROR_CODE.CANNOT_FIND_GUILDINFO));
		Send(Ans);
		if (bMember == false) return;
		m_Character.m_MatchingIndunId = IndunId;
		MoveToIndun();
	}

	List<GUILDBOSSMEMBER> GuildBosses()
	{
		List<GUILDBOSSMEMBER> Bosses;
		if (g_GuildBosses.TryGetValue(MyGuild.m_Info.Idx, out Bosses) == false) g_GuildBosses[MyGuild.m_Info.Idx] = Bosses = new List<GUILDBOSSMEMBER>();
		return Bosses;
	}

	[Answers(ESEND_CMD.SEND_CMD_GUILDBOSSLIST)]
	void AnsGuildBossList(CPacketReader Reader)
	{
		List<GUILDBOSSMEMBER> Bosses = (MyGuild != null) ? GuildBosses() : new List<GUILDBOSSMEMBER>();
		ANS_GUILDBOSSLIST Ans = new ANS_GUILDBOSSLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDBOSSLIST, (short)(MyGuild != null ? 0 : EERROR_CODE.CANNOT_FIND_GUILDINFO));
		Ans.BossNum = (ushort)Bosses.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Bosses.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// The boss comes into the den for its price, one at a time; the others there are told.
	[Answers(ESEND_CMD.SEND_CMD_RECALLGUILDBOSS)]
	void AnsRecallGuildBoss(CPacketReader Reader)
	{
		REQ_RECALLGUILDBOSS Req = Reader.Read<REQ_RECALLGUILDBOSS>();
		CCharacter Character = m_Character;
		List<MONSTER_INFO> Monsters = FieldMonsters(INDUN_GUILD);
		EERROR_CODE Rtn = (Character.m_Info.FieldId != INDUN_GUILD || MyGuild == null) ? EERROR_CODE.CANNOT_FIND_GUILDINFO
			: Req.MonsterId != GUILD_BOSS_ID ? EERROR_CODE.CANNOT_FIND_GUILDBOSSINFO : Monsters.Count != 0 ? EERROR_CODE.ALEADY_EXISTS_GUILDBOSS
			: GetPoint(Character, POINT_MONEY) < GUILD_BOSS_PRICE ? EERROR_CODE.CANNOT_RECALL_GUILDBOSS : EERROR_CODE.SUCCESS_NOERROR;
		bool bRecall = Rtn == EERROR_CODE.SUCCESS_NOERROR;
		ANS_RECALLGUILDBOSS Ans = new ANS_RECALLGUILDBOSS();
		Ans.Header = Answer(EPAKCETCMD.ANS_RECALLGUILDBOSS, (short)Rtn);
		Ans.PointType = POINT_MONEY;
		Ans.PointBalance = GetPoint(Character, POINT_MONEY);
		if (bRecall) Ans.PointBalance = SetPoint(Character, POINT_MONEY, Ans.PointBalance - GUILD_BOSS_PRICE).Balance;
		Send(Ans);
		if (bRecall == false) return;

		GuildBosses().Add(new GUILDBOSSMEMBER { MonsterId = Req.MonsterId });
		MONSTER_INFO Boss = NewMonster(INDUN_GUILD, FIELD_CENTER + MONSTER_OFFSETS[0, 0], FIELD_CENTER + MONSTER_OFFSETS[0, 1]);
		Boss.Race = GUILD_BOSS_ID;
		Monsters.Add(Boss);
		SendField(new SYN_RECALLGUILDBOSS { Header = Answer(EPAKCETCMD.SYN_RECALLGUILDBOSS, 0), bIsRecall = 1 });
		SendField(new SYN_MONSTERIN { Header = Answer(EPAKCETCMD.SYN_MONSTERIN, 0), MonsterInfo = Boss });
		SendField(new SYN_GUILDBOSSRECALLEFFECT { Header = Answer(EPAKCETCMD.SYN_GUILDBOSSRECALLEFFECT, 0), MonsterId = Boss.Race });
	}

	static void ReturnFromIndun(CCharacter Character)
	{
		Character.m_Info.FieldId = Character.m_ReturnFieldId;
		Character.m_Info.PosX = Character.m_ReturnPosX;
		Character.m_Info.PosY = Character.m_ReturnPosY;
		Character.m_IndunToken = 0;
	}

	// The map entry: a dungeon takes the token of its match; without it the character is sent back.
	[Answers(ESEND_CMD.SEND_CMD_ENTERMAP)]
	void AnsEnterIndun(CPacketReader Reader)
	{
		REQ_ENTERMAP Req = Reader.Read<REQ_ENTERMAP>();
		CCharacter Character = m_Character;
		if (Character != null && IsIndunField(Character.m_Info.FieldId) && (Req.Token == 0 || Req.Token != Character.m_IndunToken))
			ReturnFromIndun(Character);
		AnsEnterMap();
	}

	[AfterEnterMap]
	void StartIndun()
	{
		if (IsIndunField(m_Character.m_Info.FieldId) == false) return;
		m_Character.m_IndunStart = Environment.TickCount64;
		SendIndunState(CInDungeonState.WAIT, 0);
		SendIndunState(CInDungeonState.BEGIN, BEGIN_TIMEOUT);
		SendIndunState(CInDungeonState.RUN, RUN_TIMEOUT);
		m_Character.m_IndunScore = 0;
		if (m_Character.m_Info.FieldId == INDUN_TEAM) SendIndunScore();
	}

	// The teams' scores: the red team's (this character's), the blue team's none.
	void SendIndunScore()
	{
		SYN_INDUNSCORE Syn = new SYN_INDUNSCORE();
		Syn.Header = Answer(EPAKCETCMD.SYN_INDUNSCORE, 0);
		Syn.TeamNum = 2;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Syn);
		Writer.Write(new PVPINDUNSCORE_INFO { TeamId = TEAM_RED, Score = m_Character.m_IndunScore, MaxScore = TEAM_MAX_SCORE });
		Writer.Write(new PVPINDUNSCORE_INFO { TeamId = TEAM_BLUE, MaxScore = TEAM_MAX_SCORE });
		Send(Writer.Buff, Writer.Size);
	}

	// The client's CInDungeonManager.ESTATE values.
	enum CInDungeonState : byte { WAIT, BEGIN, RUN, END, DESTROY }

	void SendIndunState(CInDungeonState State, int Timeout)
	{
		SYN_INDUNSTATE Syn = new SYN_INDUNSTATE();
		Syn.Header = Answer(EPAKCETCMD.SYN_INDUNSTATE, 0);
		Syn.State = (byte)State;
		Syn.Timeout = Timeout;
		Send(Syn);
	}

	// A dungeon's monster stays down (called from Kill); the last one clears the dungeon.
	bool IndunMonsterFell(List<MONSTER_INFO> Monsters, int Index)
	{
		if (IsIndunField(Monsters[Index].FieldId) == false) return false;
		if (Monsters[Index].FieldId == INDUN_GUILD && MyGuild != null)
		{
			List<GUILDBOSSMEMBER> Bosses = GuildBosses();
			Bosses[Bosses.Count - 1] = new GUILDBOSSMEMBER { MonsterId = GUILD_BOSS_ID, Reward = 1 };
		}
		Monsters.RemoveAt(Index);
		m_Character.m_IndunScore++;
		if (m_Character.m_Info.FieldId == INDUN_TEAM) SendIndunScore();
		if (Monsters.Count == 0) ClearIndun();
		return true;
	}

	void ClearIndun()
	{
		CCharacter Character = m_Character;
		ushort IndunId = Character.m_Info.FieldId;
		INDUN_INFO Info = Character.m_Induns[IndunId];
		Info.ClearCount++;
		Character.m_Induns[IndunId] = Info;
		AddExp((int)CLEAR_EXP);
		AddPoint(Character, POINT_MONEY, CLEAR_MONEY);

		SYN_INDUNCLEAR Syn = new SYN_INDUNCLEAR();
		Syn.Header = Answer(EPAKCETCMD.SYH_INDUNCLEAR, 0);
		Syn.RewardNum = 2;
		Syn.FieldId = IndunId;
		Syn.bClear = 1;
		Syn.Timeout = REWARD_TIMEOUT;
		Syn.ClearTime = (uint)(Environment.TickCount64 - Character.m_IndunStart);
		if (IndunId == INDUN_BOSS && (Character.m_BossRecord == 0 || Syn.ClearTime < Character.m_BossRecord)) Character.m_BossRecord = Syn.ClearTime;
		if (IndunId == ARENA_ID) Syn.Score = WinArenaDuel();
		if (IndunId == INDUN_MISSION) CountMissionStep(IndunId);
		// The team battle ranks the teams and has no reward box.
		bool bTeam = IndunId == INDUN_TEAM;
		Syn.bReward = (byte)(bTeam ? 0 : 1);
		Syn.TeamInfoNum = (ushort)(bTeam ? 2 : 0);
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Syn);
		Writer.Write(new INDUNREWARD_INFO { Type = (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP, Amount = CLEAR_EXP });
		Writer.Write(new INDUNREWARD_INFO { Type = (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT, ItemId = POINT_MONEY, Amount = (uint)CLEAR_MONEY });
		if (bTeam)
		{
			Writer.Write(new PVPTEAMRANKING_INFO { Ranking = 1, TeamId = TEAM_RED, Score = Character.m_IndunScore });
			Writer.Write(new PVPTEAMRANKING_INFO { Ranking = 2, TeamId = TEAM_BLUE });
		}
		Send(Writer.Buff, Writer.Size);
	}

	// The one reward box of a clear: money.
	[Answers(ESEND_CMD.SEND_CMD_INDUNREWARD)]
	void AnsIndunReward(CPacketReader Reader)
	{
		CCharacter Character = m_Character;
		INDUN_INFO Info;
		bool bOpen = IsIndunField(Character.m_Info.FieldId) && Character.m_IndunReward == false
			&& Character.m_Induns.TryGetValue(Character.m_Info.FieldId, out Info) && FieldMonsters(Character.m_Info.FieldId).Count == 0;
		ANS_INDUNREWARD Ans = new ANS_INDUNREWARD();
		Ans.Header = Answer(EPAKCETCMD.ANS_INDUNREWARD, (short)(bOpen ? 0
			: Character.m_IndunReward ? EERROR_CODE.ALREADYRECV_INDUNREWARD : EERROR_CODE.NOTFOUND_INDUNREWARD));
		if (bOpen)
		{
			Character.m_IndunReward = true;
			Ans.Type = (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT;
			Ans.ItemId = POINT_MONEY;
			Ans.Amount = (uint)BOX_MONEY;
			AddPoint(Character, POINT_MONEY, BOX_MONEY);
		}
		Send(Ans);
	}
}
