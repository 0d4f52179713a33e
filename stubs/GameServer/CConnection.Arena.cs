// Part of the game-server stand-in: the arena. The arena event (indundef row ARENA_ID, type 40) is open all day
// (SYN_AREAEVENTSUPDATE after entering a field). Each character holds its arena score (START_SCORE for a new one),
// wins and duels; the ranking ranks the characters the stand-in holds by score, then level (then the order they were made), in pages of RANK_PAGE.
// The opponents offered are the first MATCHING_MAX other characters of the ranking; picking one spends the arena's
// price (indundef Price, arena points) and holds the opponent, after which the client asks to match the arena dungeon.
// The duel is won when its last monster falls (the dungeon play's clear): WIN_SCORE more, one win and one duel more.
using System;
using System.Collections.Generic;
using System.Linq;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	public int m_ArenaScore;
	public uint m_ArenaWin, m_ArenaTotal;
	public ulong m_ArenaOpponent;
}

public partial class CConnection
{
	public const ushort ARENA_ID = 2201;
	const int START_SCORE = 1000, WIN_SCORE = 10, ARENA_PRICE = 1, RANK_PAGE = 20, MATCHING_MAX = 3;
	const byte ARENA_OPEN = 1;

	[NewCharacter]
	void NewCharacterArena(CCharacter Character)
	{
		Character.m_ArenaScore = START_SCORE;
	}

	// A won duel booked; the score it brought, for the arena's result.
	uint WinArenaDuel()
	{
		m_Character.m_ArenaScore += WIN_SCORE;
		m_Character.m_ArenaWin++;
		m_Character.m_ArenaTotal++;
		return WIN_SCORE;
	}

	[AfterEnterMap]
	void SynArenaEventUpdate()
	{
		SYN_ARENAEVENTUPDATE Syn = new SYN_ARENAEVENTUPDATE();
		Syn.Header = Answer(EPAKCETCMD.SYN_AREAEVENTSUPDATE, 0);
		Syn.ArenaEventInfo.IndunId = ARENA_ID;
		Syn.ArenaEventInfo.State = ARENA_OPEN;
		Syn.ArenaEventInfo.LeftTime = (uint)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		Send(Syn);
	}

	static List<CCharacter> ArenaRanking()
	{
		return CAccount.All().SelectMany(a => a.m_Characters).OrderByDescending(c => c.m_ArenaScore).ThenByDescending(c => c.m_Info.Lev).ToList();
	}

	// The ranks of one page (0: the first) after the packet's head.
	static void WriteRanks(CPacketWriter Writer, List<CCharacter> Ranked, int Page)
	{
		for (int i = Page * RANK_PAGE; i < Ranked.Count && i < (Page + 1) * RANK_PAGE; i++)
		{
			ARENAEVENTRANK_INFO Info = Copy(Ranked[i].m_Info, new ARENAEVENTRANK_INFO());
			Info.Score = Ranked[i].m_ArenaScore;
			Info.GearScore = GearScoreSum(Ranked[i]);
			Info.Rank = (uint)(i + 1);
			Writer.Write(Info);
		}
	}

	static ushort PageCount(List<CCharacter> Ranked, int Page)
	{
		return (ushort)Math.Max(0, Math.Min(RANK_PAGE, Ranked.Count - Page * RANK_PAGE));
	}

	// The hero's record with the first page of the ranking.
	[Answers(ESEND_CMD.SEND_CMD_ARENAEVENTSCORE)]
	void AnsArenaEventScore(CPacketReader Reader)
	{
		List<CCharacter> Ranked = ArenaRanking();
		ANS_ARENAEVENTSCORE Ans = new ANS_ARENAEVENTSCORE();
		Ans.Header = Answer(EPAKCETCMD.ANS_AREAEVENTSCORE, 0);
		Ans.Rank = (uint)(Ranked.IndexOf(m_Character) + 1);
		Ans.RankRate = (uint)(Ans.Rank * 100 / Ranked.Count);
		Ans.Score = (uint)m_Character.m_ArenaScore;
		Ans.Win = m_Character.m_ArenaWin;
		Ans.Total = m_Character.m_ArenaTotal;
		Ans.RankInfoNum = PageCount(Ranked, 0);
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		WriteRanks(Writer, Ranked, 0);
		Send(Writer.Buff, Writer.Size);
	}

	// A page past the last rank is refused: the client asks no further.
	[Answers(ESEND_CMD.SEND_CMD_ARENAEVENTRANKING)]
	void AnsArenaEventRanking(CPacketReader Reader)
	{
		List<CCharacter> Ranked = ArenaRanking();
		ANS_ARENAEVENTRANKING Ans = new ANS_ARENAEVENTRANKING();
		Ans.Page = Reader.Read<REQ_ARENAEVENTRANKING>().Page;
		Ans.RankInfoNum = PageCount(Ranked, Ans.Page);
		Ans.Header = Answer(EPAKCETCMD.ANS_AREANEVENTRANKING, (short)(Ans.RankInfoNum == 0 ? -1 : 0));
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		WriteRanks(Writer, Ranked, Ans.Page);
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_ARENAEVENTMATCHING)]
	void AnsArenaEventMatching(CPacketReader Reader)
	{
		List<CCharacter> Ranked = ArenaRanking();
		List<ARENAEVENTCHARACTER_INFO> Opponents = new List<ARENAEVENTCHARACTER_INFO>();
		for (int i = 0; i < Ranked.Count && Opponents.Count < MATCHING_MAX; i++)
		{
			if (Ranked[i] == m_Character) continue;
			ARENAEVENTCHARACTER_INFO Info = Copy(Ranked[i].m_Info, new ARENAEVENTCHARACTER_INFO());
			Info.Rank = (uint)(i + 1);
			Info.GearScore = GearScoreSum(Ranked[i]);
			Opponents.Add(Info);
		}
		ANS_ARENAEVENTMATCHING Ans = new ANS_ARENAEVENTMATCHING();
		Ans.Header = Answer(EPAKCETCMD.ANS_ARENAEVENTMATCHING, 0);
		Ans.CharacterInfoNum = (ushort)Opponents.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Opponents.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// The duel costs ARENA_PRICE arena points; without them it is refused.
	[Answers(ESEND_CMD.SEND_CMD_SELECTARENACHARACTER)]
	void AnsSelectArenaCharacter(CPacketReader Reader)
	{
		REQ_SELECTARENACHARACTER Req = Reader.Read<REQ_SELECTARENACHARACTER>();
		int Balance = GetPoint(m_Character, POINT_ARENA);
		ANS_SELECTARENACHARACTER Ans = new ANS_SELECTARENACHARACTER();
		Ans.Header = Answer(EPAKCETCMD.ANS_SELECTARENACHARACTER, (short)(Balance < ARENA_PRICE ? EERROR_CODE.NOTENOUGH_POINT : 0));
		if (Balance >= ARENA_PRICE)
		{
			m_Character.m_ArenaOpponent = Req.SelectCharacterIdx;
			SYN_UPDATEPOINT Syn = new SYN_UPDATEPOINT();
			Syn.Header = Answer(EPAKCETCMD.SYN_UPDATEPOINT, 0);
			Syn.Type = POINT_ARENA;
			Syn.Balance = SetPoint(m_Character, POINT_ARENA, Balance - ARENA_PRICE).Balance;
			Send(Syn);
		}
		Send(Ans);
	}
}
