// Part of the game-server stand-in: guilds, mail, the coupon and the rankings. Guilds are held in memory with
// their members, applicants, history and chat; changes go to the members who are in game as the SYN_* updates
// the client waits for. A new character gets one mail with an item; receiving it puts the item in the bag.
// Plain: no odds, no formulas; creating a guild and a contribution cost a fixed sum of money.
using System;
using System.Collections.Generic;
using System.Linq;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public class CGuild
{
	public MYGUILDINFO m_Info;
	public GUILD_RECRUITINFO m_Recruit;
	public List<GUILDMEMBER_INFO> m_Members = new List<GUILDMEMBER_INFO>();
	public List<ulong> m_Waits = new List<ulong>();
	public List<GUILD_HISTORY> m_History = new List<GUILD_HISTORY>();
	public List<GUILD_CHAT_INFO> m_Chats = new List<GUILD_CHAT_INFO>();
}

public class CMail
{
	public POST_INFO m_Info;
	public List<ITEM_INFO> m_Items = new List<ITEM_INFO>();
}

public partial class CCharacter
{
	public List<CMail> m_Mails = new List<CMail>();
	public int m_ContribState;
}

public partial class CConnection
{
	// The createguild row 1 and the guildcontrib rows name the same sums (contribution 1 is free).
	const int CREATE_GUILD_COST = 1000;
	const int CONTRIB_COST = 100;
	const uint CONTRIB_POINT = 10;
	const int LIST_PAGE_SIZE = 10;
	const ushort RANK_PAGE_SIZE = 20;
	static readonly List<CGuild> g_Guilds = new List<CGuild>();
	static ulong g_LastGuildIdx;
	static long g_LastPostIdx;

	static CCharacter FindCharacter(ulong Idx)
	{
		return CAccount.All().SelectMany(Account => Account.m_Characters).FirstOrDefault(Character => Character.m_Info.Idx == Idx);
	}

	static CConnection FindSession(ulong Idx)
	{
		return g_Sessions.FirstOrDefault(Session => Session.m_CharacterIdx == Idx);
	}

	static CGuild FindGuild(ulong CharacterIdx)
	{
		return g_Guilds.FirstOrDefault(Guild => Guild.m_Members.Any(Member => Member.Idx == CharacterIdx));
	}

	CGuild MyGuild { get { return FindGuild(m_CharacterIdx); } }

	// To the members in game.
	static void SendGuild<T>(CGuild Guild, T Packet)
	{
		foreach (GUILDMEMBER_INFO Member in Guild.m_Members)
		{
			CConnection Session = FindSession(Member.Idx);
			if (Session != null) Session.Send(Packet);
		}
	}

	static void Log(CGuild Guild, EGUILD_HISTORY Type, string CharName, uint Value = 0)
	{
		GUILD_HISTORY History = new GUILD_HISTORY();
		History.strDate = DateTime.Now.ToString("yyyy-MM-dd");
		History.Type = (ushort)Type;
		History.CharName = CharName;
		History.Value = Value;
		Guild.m_History.Insert(0, History);
	}

	static GUILDMEMBER_INFO NewMember(CCharacter Character, EGUILDMEMBER_POSITION Position)
	{
		GUILDMEMBER_INFO Member = Copy(Character.m_Info, new GUILDMEMBER_INFO());
		Member.Position = (ushort)Position;
		Member.CharLev = Character.m_Info.Lev;
		Member.GearScore = GearScoreSum(Character);
		return Member;
	}

	// The character's guild record (ANS_CHARACTERINFO) follows its guild.
	static void SetGuildInfo(CCharacter Character, CGuild Guild)
	{
		Character.m_GuildInfo.Clear();
		if (Guild == null) return;
		CHARACTER_GUILDINFO Info = new CHARACTER_GUILDINFO();
		Info.GuildIdx = Guild.m_Info.Idx;
		Info.szGuildName = Guild.m_Info.GuildName;
		Character.m_GuildInfo.Add(Info);
	}

	// Takes Cost of the held money and gives the balance.
	int Pay(int Cost)
	{
		return SetPoint(m_Character, POINT_MONEY, Math.Max(0, GetPoint(m_Character, POINT_MONEY) - Cost)).Balance;
	}

	static void Join(CGuild Guild, CCharacter Character)
	{
		Guild.m_Waits.Remove(Character.m_Info.Idx);
		GUILDMEMBER_INFO Member = NewMember(Character, EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL);
		SYN_JOINGUILD Syn = new SYN_JOINGUILD();
		Syn.Header = Answer(EPAKCETCMD.SYN_JOINGUILD, 0);
		Syn.MemberInfo = Member;
		SendGuild(Guild, Syn);
		Guild.m_Members.Add(Member);
		Guild.m_Info.MemberCnt = (ushort)Guild.m_Members.Count;
		SetGuildInfo(Character, Guild);
		Log(Guild, EGUILD_HISTORY.EGUILD_HISTORY_ENTERMEMBER, Character.m_Info.szName);

		CConnection Session = FindSession(Character.m_Info.Idx);
		if (Session == null) return;
		ANS_JOINGUILD Ans = new ANS_JOINGUILD();
		Ans.Header = Answer(EPAKCETCMD.ANS_JOINGUILD, 0);
		Ans.GuildIdx = Guild.m_Info.Idx;
		Ans.GuildName = Guild.m_Info.GuildName;
		Session.Send(Ans);
	}

	// Takes the member out; an expelled one (bReject) hears it by ANS_QUITGUILD.
	static void Leave(CGuild Guild, ulong CharacterIdx, byte bReject)
	{
		GUILDMEMBER_INFO Member = Guild.m_Members.First(m => m.Idx == CharacterIdx);
		Guild.m_Members.Remove(Member);
		Guild.m_Info.MemberCnt = (ushort)Guild.m_Members.Count;
		SetGuildInfo(FindCharacter(CharacterIdx), null);
		Log(Guild, bReject == 1 ? EGUILD_HISTORY.EGUILD_HISTORY_QUIT_FORCE_MEMBER : EGUILD_HISTORY.EGUILD_HISTORY_QUITMEMBER, Member.szName);

		SYN_QUITGUILD Syn = new SYN_QUITGUILD();
		Syn.Header = Answer(EPAKCETCMD.SYN_QUITGUILD, 0);
		Syn.CharacterIdx = CharacterIdx;
		Syn.bReject = bReject;
		SendGuild(Guild, Syn);
		CConnection Session = FindSession(CharacterIdx);
		if (Session == null) return;
		ANS_QUITGUILD Ans = new ANS_QUITGUILD();
		Ans.Header = Answer(EPAKCETCMD.ANS_QUITGUILD, 0);
		Ans.bReject = bReject;
		Session.Send(Ans);
	}

	static GUILDLIST ListRecord(CGuild Guild, ulong CharacterIdx)
	{
		GUILDLIST Record = Copy(Guild.m_Info, new GUILDLIST());
		Record.MemberCnt = (ushort)Guild.m_Members.Count;
		Record.JoinState = Guild.m_Recruit.JoinState;
		Record.NeedCharLev = Guild.m_Recruit.NeedCharLev;
		Record.RecruitMsg = Guild.m_Recruit.RecruitMsg;
		Record.JoinWait = (byte)(Guild.m_Waits.Contains(CharacterIdx) ? 1 : 0);
		return Record;
	}

	// Guilds rank by experience, then by age.
	static List<CGuild> Ranked()
	{
		List<CGuild> Guilds = g_Guilds.OrderByDescending(Guild => Guild.m_Info.Exp).ThenBy(Guild => Guild.m_Info.Idx).ToList();
		for (int i = 0; i < Guilds.Count; ++i) Guilds[i].m_Info.Ranking = (uint)(i + 1);
		return Guilds;
	}

	[Answers(ESEND_CMD.SEND_CMD_CREATEGUILD)]
	void AnsCreateGuild(CPacketReader Reader)
	{
		REQ_CREATEGUILD Req = Reader.Read<REQ_CREATEGUILD>();
		ANS_CREATEGUILD Ans = new ANS_CREATEGUILD();
		short Rtn = 0;
		if (MyGuild != null) Rtn = (short)EERROR_CODE.ALREADY_GUILD_IN;
		else if (g_Guilds.Any(Guild => Guild.m_Info.GuildName == Req.GuildName)) Rtn = (short)EERROR_CODE.EXISTS_GUILD_NAME;
		Ans.Header = Answer(EPAKCETCMD.ANS_CREATEGUILD, Rtn);
		if (Rtn == 0)
		{
			CGuild Guild = new CGuild();
			Guild.m_Info.Idx = ++g_LastGuildIdx;
			Guild.m_Info.GuildName = Req.GuildName;
			Guild.m_Info.Lev = 1;
			Guild.m_Info.Notice = "";
			Guild.m_Info.MemberCnt = 1;
			Guild.m_Info.IndunId = INDUN_GUILD;
			Guild.m_Recruit.RecruitMsg = Req.RecruitMsg;
			Guild.m_Recruit.JoinState = (byte)EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO;
			Guild.m_Recruit.NeedCharLev = 1;
			Guild.m_Members.Add(NewMember(m_Character, EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER));
			Log(Guild, EGUILD_HISTORY.EGUILD_HISTORY_CREATEGUILD, m_Character.m_Info.szName);
			g_Guilds.Add(Guild);
			SetGuildInfo(m_Character, Guild);
			Ans.PointType = POINT_MONEY;
			Ans.PointBalance = Pay(CREATE_GUILD_COST);
			Ans.GuildIdx = Guild.m_Info.Idx;
			Ans.GuildName = Guild.m_Info.GuildName;
		}
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_GUILDINFO)]
	void AnsGuildInfo(CPacketReader Reader)
	{
		CGuild Guild = MyGuild;
		ANS_GUILDINFO Ans = new ANS_GUILDINFO();
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDINFO, (short)(Guild != null ? 0 : EERROR_CODE.CANNOT_FIND_GUILDINFO));
		if (Guild == null)
		{
			Send(Ans);
			return;
		}
		Ranked();
		Ans.GuildInfo = Guild.m_Info;
		Ans.Position = Guild.m_Members.First(Member => Member.Idx == m_CharacterIdx).Position;
		Ans.MemberNum = (ushort)Guild.m_Members.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (GUILDMEMBER_INFO Member in Guild.m_Members)
		{
			GUILDMEMBER_INFO Info = Member;
			Info.GearScore = GearScoreSum(FindCharacter(Member.Idx));
			Writer.Write(Info);
		}
		Send(Writer.Buff, Writer.Size);
	}

	// By ranking (a page), at random (the others) or by a word in the name.
	[Answers(ESEND_CMD.SEND_CMD_GUILDLIST)]
	void AnsGuildList(CPacketReader Reader)
	{
		REQ_GUILDLIST Req = Reader.Read<REQ_GUILDLIST>();
		IEnumerable<CGuild> Guilds = Ranked();
		if (Req.SearchType == (byte)EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD) Guilds = Guilds.Where(Guild => Guild.m_Info.GuildName.Contains(Req.SearchKeyword));
		else if (Req.SearchType == (byte)EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_RANDOM) Guilds = Guilds.Where(Guild => Guild != MyGuild);
		List<CGuild> Page = Guilds.Skip(Req.Page * LIST_PAGE_SIZE).Take(LIST_PAGE_SIZE).ToList();

		ANS_GUILDLIST Ans = Copy(Req, new ANS_GUILDLIST());
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDLIST, 0);
		Ans.PageSize = LIST_PAGE_SIZE;
		Ans.GuildNum = (ushort)Page.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (CGuild Guild in Page) Writer.Write(ListRecord(Guild, m_CharacterIdx));
		Send(Writer.Buff, Writer.Size);
	}

	// Auto-joining guilds take the character in; the others put it on their wait list.
	[Answers(ESEND_CMD.SEND_CMD_JOINGUILD)]
	void AnsJoinGuild(CPacketReader Reader)
	{
		REQ_JOINGUILD Req = Reader.Read<REQ_JOINGUILD>();
		CGuild Guild = g_Guilds.FirstOrDefault(g => g.m_Info.Idx == Req.GuildIdx);
		short Rtn = 0;
		if (Guild == null) Rtn = (short)EERROR_CODE.CANNOT_FIND_GUILDINFO;
		else if (MyGuild != null) Rtn = (short)EERROR_CODE.ALREADY_GUILD_IN;
		else if (Guild.m_Recruit.JoinState == (byte)EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_BLOCK) Rtn = (short)EERROR_CODE.INVALID_JOINSTATE;
		else if (m_Character.m_Info.Lev < Guild.m_Recruit.NeedCharLev) Rtn = (short)EERROR_CODE.NOTENOUGH_JOIN_CONDITION;
		else if (g_Guilds.Any(g => g != Guild && g.m_Waits.Contains(m_CharacterIdx))) Rtn = (short)EERROR_CODE.ALREADY_JOINWAIT_OTHERGUILD;
		if (Rtn != 0)
		{
			ANS_JOINGUILD Refused = new ANS_JOINGUILD();
			Refused.Header = Answer(EPAKCETCMD.ANS_JOINGUILD, Rtn);
			Send(Refused);
		}
		else if (Guild.m_Recruit.JoinState == (byte)EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO) Join(Guild, m_Character);
		else
		{
			if (Guild.m_Waits.Contains(m_CharacterIdx) == false) Guild.m_Waits.Add(m_CharacterIdx);
			ANS_JOINWAITGUILD Ans = new ANS_JOINWAITGUILD();
			Ans.Header = Answer(EPAKCETCMD.ANS_JOINWAITGUILD, 0);
			Ans.GuildIdx = Guild.m_Info.Idx;
			Send(Ans);
			SynJoinWait(Guild, 1);
		}
	}

	static void SynJoinWait(CGuild Guild, byte bIsAdd)
	{
		SYN_JOINWAITGUILD Syn = new SYN_JOINWAITGUILD();
		Syn.Header = Answer(EPAKCETCMD.SYN_JOINWAITGUILD, 0);
		Syn.bIsAdd = bIsAdd;
		foreach (GUILDMEMBER_INFO Member in Guild.m_Members.Where(m => m.Position != (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL))
			if (FindSession(Member.Idx) != null) FindSession(Member.Idx).Send(Syn);
	}

	[Answers(ESEND_CMD.SEND_CMD_CANCELJOINGUILD)]
	void AnsCancelJoinGuild(CPacketReader Reader)
	{
		REQ_CANCELJOINGUILD Req = Reader.Read<REQ_CANCELJOINGUILD>();
		CGuild Guild = g_Guilds.FirstOrDefault(g => g.m_Info.Idx == Req.GuildIdx);
		ANS_CANCELJOINGUILD Ans = Copy(Req, new ANS_CANCELJOINGUILD());
		Ans.Header = Answer(EPAKCETCMD.ANS_CANCELJOINGUILD, (short)(Guild != null && Guild.m_Waits.Remove(m_CharacterIdx) ? 0 : EERROR_CODE.CANNOT_FIND_GUILDINFO));
		Ans.CharacterIdx = m_CharacterIdx;
		Send(Ans);
		if (Ans.Header.Rtn == 0) SynJoinWait(Guild, 0);
	}

	// The guilds the character waits for (the client reads them as GUILDLIST records).
	[Answers(ESEND_CMD.SEND_CMD_JOINWAITGUILDINFO)]
	void AnsJoinWaitGuildInfo(CPacketReader Reader)
	{
		List<CGuild> Guilds = g_Guilds.Where(Guild => Guild.m_Waits.Contains(m_CharacterIdx)).ToList();
		ANS_JOINWAITGUILDINFO Ans = new ANS_JOINWAITGUILDINFO();
		Ans.Header = Answer(EPAKCETCMD.ANS_JOINWAITGUILDINFO, 0);
		Ans.JoinWaitNum = (ushort)Guilds.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (CGuild Guild in Guilds) Writer.Write(ListRecord(Guild, m_CharacterIdx));
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_SETGUILDNOTICE)]
	void AnsSetGuildNotice(CPacketReader Reader)
	{
		REQ_SETGUILDNOTICE Req = Reader.Read<REQ_SETGUILDNOTICE>();
		CGuild Guild = MyGuild;
		Guild.m_Info.Notice = Req.szNotice;
		SYN_SETGUILDNOTICE Syn = Copy(Req, new SYN_SETGUILDNOTICE());
		Syn.Header = Answer(EPAKCETCMD.SYN_SETGUILDNOTICE, 0);
		SendGuild(Guild, Syn);
	}

	[Answers(ESEND_CMD.SEND_CMD_CHANGEGUILDPOSITION)]
	void AnsChangeGuildPosition(CPacketReader Reader)
	{
		REQ_CHANGEGUILDPOSITION Req = Reader.Read<REQ_CHANGEGUILDPOSITION>();
		CGuild Guild = MyGuild;
		int Index = Guild.m_Members.FindIndex(Member => Member.Idx == Req.CharacterIdx);
		GUILDMEMBER_INFO Changed = Guild.m_Members[Index];
		Changed.Position = Req.Position;
		Guild.m_Members[Index] = Changed;
		Log(Guild, EGUILD_HISTORY.EGUILD_HISTORY_GIVEAUTHORITY, Changed.szName, Req.Position);
		SYN_CHANGEGUILDPOSITION Syn = Copy(Req, new SYN_CHANGEGUILDPOSITION());
		Syn.Header = Answer(EPAKCETCMD.SYN_CHANGEGUILDPOSITION, 0);
		SendGuild(Guild, Syn);
	}

	[Answers(ESEND_CMD.SEND_CMD_CHANGEGUILDMASTER)]
	void AnsChangeGuildMaster(CPacketReader Reader)
	{
		REQ_CHANGEGUILDMASTER Req = Reader.Read<REQ_CHANGEGUILDMASTER>();
		CGuild Guild = MyGuild;
		for (int i = 0; i < Guild.m_Members.Count; ++i)
		{
			GUILDMEMBER_INFO Member = Guild.m_Members[i];
			if (Member.Idx == Req.CharacterIdx) Member.Position = (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER;
			else if (Member.Idx == m_CharacterIdx) Member.Position = (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL;
			Guild.m_Members[i] = Member;
		}
		Log(Guild, EGUILD_HISTORY.EGUILD_HISTORY_CHANGE_MASTER, Guild.m_Members.First(Member => Member.Idx == Req.CharacterIdx).szName);
		SYN_CHANGEGUILDMASTER Syn = new SYN_CHANGEGUILDMASTER();
		Syn.Header = Answer(EPAKCETCMD.SYN_CHANGEGUILDMASTER, 0);
		Syn.NewMasterIdx = Req.CharacterIdx;
		Syn.OldMasterIdx = m_CharacterIdx;
		SendGuild(Guild, Syn);
	}

	// A member expelled.
	[Answers(ESEND_CMD.SEND_CMD_REJECTGUILDMEMBER)]
	void AnsRejectGuildMember(CPacketReader Reader)
	{
		REQ_REJECTGUILDMEMBER Req = Reader.Read<REQ_REJECTGUILDMEMBER>();
		ANS_REJECTGUILDMEMBER Ans = new ANS_REJECTGUILDMEMBER();
		Ans.Header = Answer(EPAKCETCMD.ANS_REJECTGUILDMEMBER, 0);
		Send(Ans);
		Leave(MyGuild, Req.CharacterIdx, 1);
	}

	[Answers(ESEND_CMD.SEND_CMD_QUITGUILD)]
	void AnsQuitGuild(CPacketReader Reader)
	{
		CGuild Guild = MyGuild;
		if (Guild.m_Members.First(Member => Member.Idx == m_CharacterIdx).Position == (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER)
		{
			ANS_QUITGUILD Ans = new ANS_QUITGUILD();
			Ans.Header = Answer(EPAKCETCMD.ANS_QUITGUILD, (short)EERROR_CODE.CANNOT_QUIT_MASTER);
			Send(Ans);
			return;
		}
		Leave(Guild, m_CharacterIdx, 0);
	}

	// Only the master disbands; every member in game hears it.
	[Answers(ESEND_CMD.SEND_CMD_DELETEGUILD)]
	void AnsDeleteGuild(CPacketReader Reader)
	{
		CGuild Guild = MyGuild;
		ANS_DELETEGUILD Ans = new ANS_DELETEGUILD();
		if (Guild.m_Members.First(Member => Member.Idx == m_CharacterIdx).Position != (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER)
		{
			Ans.Header = Answer(EPAKCETCMD.ANS_DELETEGUILD, (short)EERROR_CODE.ONLY_MASTER_RIGHT);
			Send(Ans);
			return;
		}
		Ans.Header = Answer(EPAKCETCMD.ANS_DELETEGUILD, 0);
		SendGuild(Guild, Ans);
		foreach (GUILDMEMBER_INFO Member in Guild.m_Members) SetGuildInfo(FindCharacter(Member.Idx), null);
		g_Guilds.Remove(Guild);
	}

	[Answers(ESEND_CMD.SEND_CMD_GUILDRECRUITINFO)]
	void AnsGuildRecruitInfo(CPacketReader Reader)
	{
		ANS_GUILDRECRUITINFO Ans = new ANS_GUILDRECRUITINFO();
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDRECRUITINFO, 0);
		Ans.GuildRecruitInfo = MyGuild.m_Recruit;
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_SETGUILDRECRUIT)]
	void AnsSetGuildRecruit(CPacketReader Reader)
	{
		REQ_SETGUILDRECRUIT Req = Reader.Read<REQ_SETGUILDRECRUIT>();
		CGuild Guild = MyGuild;
		Guild.m_Recruit.JoinState = Req.JoinState;
		Guild.m_Recruit.NeedCharLev = Req.NeedCharLev;
		SYN_SETGUILDRECRUIT Syn = Copy(Req, new SYN_SETGUILDRECRUIT());
		Syn.Header = Answer(EPAKCETCMD.SYN_SETGUILDRECRUIT, 0);
		SendGuild(Guild, Syn);
	}

	[Answers(ESEND_CMD.SEND_CMD_SETGUILDRECRUITMSG)]
	void AnsSetGuildRecruitMsg(CPacketReader Reader)
	{
		REQ_SETGUILDRECRUITMSG Req = Reader.Read<REQ_SETGUILDRECRUITMSG>();
		CGuild Guild = MyGuild;
		Guild.m_Recruit.RecruitMsg = Req.szRecruit;
		SYN_SET_GUILDRECRUITMSG Syn = Copy(Req, new SYN_SET_GUILDRECRUITMSG());
		Syn.Header = Answer(EPAKCETCMD.SYN_SETGUILDRECRUITMSG, 0);
		SendGuild(Guild, Syn);
	}

	[Answers(ESEND_CMD.SEND_CMD_GUILDWAITLIST)]
	void AnsGuildWaitList(CPacketReader Reader)
	{
		REQ_GUILDWAITLIST Req = Reader.Read<REQ_GUILDWAITLIST>();
		List<ulong> Page = MyGuild.m_Waits.Skip(Req.Page * LIST_PAGE_SIZE).Take(LIST_PAGE_SIZE).ToList();
		ANS_GUILDWAITLIST Ans = Copy(Req, new ANS_GUILDWAITLIST());
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDWAITLIST, 0);
		Ans.PageSize = LIST_PAGE_SIZE;
		Ans.WaitNum = (ushort)Page.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (ulong Idx in Page)
		{
			GUILD_WAIT Wait = Copy(FindCharacter(Idx).m_Info, new GUILD_WAIT());
			Wait.CharacterIdx = Idx;
			Wait.CharName = FindCharacter(Idx).m_Info.szName;
			Wait.GearScore = GearScoreSum(FindCharacter(Idx));
			Writer.Write(Wait);
		}
		Send(Writer.Buff, Writer.Size);
	}

	// An applicant taken in or refused; an invited player who accepted is taken in the same way.
	[Answers(ESEND_CMD.SEND_CMD_ACCEPTJOINGUILD)]
	void AnsAcceptJoinGuild(CPacketReader Reader)
	{
		REQ_ACCEPTJOINGUILD Req = Reader.Read<REQ_ACCEPTJOINGUILD>();
		CGuild Guild = MyGuild;
		CCharacter Character = FindCharacter(Req.CharacterIdx);
		ANS_ACCEPTJOINGUILD Ans = Copy(Req, new ANS_ACCEPTJOINGUILD());
		Ans.Header = Answer(EPAKCETCMD.ANS_ACCEPTJOINGUILD, (short)(Character == null ? EERROR_CODE.CANNOT_FIND_MEMBERINFO : FindGuild(Req.CharacterIdx) != null ? EERROR_CODE.ALREADY_GUILD_IN : 0));
		Send(Ans);
		if (Ans.Header.Rtn != 0) return;
		if (Req.bAccept == 1) Join(Guild, Character);
		else Guild.m_Waits.Remove(Req.CharacterIdx);
		SynJoinWait(Guild, 0);
	}

	[Answers(ESEND_CMD.SEND_CMD_GUILDHISTORYLIST)]
	void AnsGuildHistoryList(CPacketReader Reader)
	{
		REQ_GUILDHISTORYLIST Req = Reader.Read<REQ_GUILDHISTORYLIST>();
		List<GUILD_HISTORY> Page = MyGuild.m_History.Skip(Req.Page * LIST_PAGE_SIZE).Take(LIST_PAGE_SIZE).ToList();
		ANS_GUILDHISTORYLIST Ans = Copy(Req, new ANS_GUILDHISTORYLIST());
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDHISTORYLIST, 0);
		Ans.PageSize = LIST_PAGE_SIZE;
		Ans.HistoryNum = (ushort)Page.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Page.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// ContribState holds the contribution types (bits) given today.
	[Answers(ESEND_CMD.SEND_CMD_GUILDCONTRIBSTATE)]
	void AnsGuildContribState(CPacketReader Reader)
	{
		ANS_GUILDCONTRIBSTATE Ans = new ANS_GUILDCONTRIBSTATE();
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDCONTRIBSTATE, 0);
		Ans.LeftResetTime = (uint)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		Ans.ContribState = m_Character.m_ContribState;
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_GUILDCONTRIB)]
	void AnsGuildContrib(CPacketReader Reader)
	{
		REQ_GUILDCONTRIB Req = Reader.Read<REQ_GUILDCONTRIB>();
		CGuild Guild = MyGuild;
		ANS_GUILDCONTRIB Ans = Copy(Req, new ANS_GUILDCONTRIB());
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDCONTRIB, (short)((m_Character.m_ContribState & Req.ContribType) != 0 ? EERROR_CODE.NOMORE_CONTRIB_TODAY : 0));
		if (Ans.Header.Rtn == 0)
		{
			m_Character.m_ContribState |= Req.ContribType;
			Ans.PointType = POINT_MONEY;
			Ans.PointBalance = Pay(Req.ContribType == 1 ? 0 : CONTRIB_COST);
			Guild.m_Info.Exp += CONTRIB_POINT;
			int Index = Guild.m_Members.FindIndex(Member => Member.Idx == m_CharacterIdx);
			GUILDMEMBER_INFO Me = Guild.m_Members[Index];
			Me.Contrib += CONTRIB_POINT;
			Guild.m_Members[Index] = Me;
			Log(Guild, EGUILD_HISTORY.EGUILD_HISTORY_ADD_EVENT, Me.szName, CONTRIB_POINT);
		}
		Send(Ans);
		if (Ans.Header.Rtn != 0) return;
		SYN_GUILDCONTRIBPOINT Syn = new SYN_GUILDCONTRIBPOINT();
		Syn.Header = Answer(EPAKCETCMD.SYN_GUILDCONTRIBPOINT, 0);
		Syn.CharacterIdx = m_CharacterIdx;
		Syn.AddContribPoint = CONTRIB_POINT;
		SendGuild(Guild, Syn);
	}

	// The invite goes on to the other player as REQ_INVITEGUILD with the inviter and the guild.
	[Answers(ESEND_CMD.SEND_CMD_INVITEGUILD)]
	void AnsInviteGuild(CPacketReader Reader)
	{
		REQ_INVITEGUILD Req = Reader.Read<REQ_INVITEGUILD>();
		CGuild Guild = MyGuild;
		CConnection Other = FindSession(Req.CharacterIdx);
		if (Guild == null || Other == null || FindGuild(Req.CharacterIdx) != null)
		{
			ANS_INVITEGUILD Refused = new ANS_INVITEGUILD();
			Refused.Header = Answer(EPAKCETCMD.ANS_INVITEGUILD, (short)(Guild == null || Other == null ? EERROR_CODE.CANNOT_FIND_MEMBERINFO : EERROR_CODE.ALREADY_GUILD_IN));
			Send(Refused);
			return;
		}
		REQ_INVITEGUILD Invite = new REQ_INVITEGUILD();
		Invite.Header = Answer(EPAKCETCMD.REQ_INVITEGUILD, 0);
		Invite.CharacterIdx = m_CharacterIdx;
		Invite.GuildIdx = Guild.m_Info.Idx;
		Invite.GuildName = Guild.m_Info.GuildName;
		Other.Send(Invite);
	}

	// The invited player's reply goes back to the inviter with its name.
	[Answers(ESEND_CMD.SEND_CMD_ANSINVITEGUILD)]
	void AnsInviteGuildReply(CPacketReader Reader)
	{
		ANS_INVITEGUILD Reply = Reader.Read<ANS_INVITEGUILD>();
		CConnection Inviter = FindSession(Reply.CharacterIdx);
		if (Inviter == null) return;
		Reply.Header = Answer(EPAKCETCMD.ANS_INVITEGUILD, 0);
		Reply.CharacterIdx = m_CharacterIdx;
		Reply.CharName = m_Character.m_Info.szName;
		Inviter.Send(Reply);
	}

	// A guild member's saying, kept for the chat list that comes with each entry to the game.
	public static void AddGuildChat(CCharacter Character, string Msg)
	{
		CGuild Guild = FindGuild(Character.m_Info.Idx);
		if (Guild == null) return;
		GUILD_CHAT_INFO Chat = Copy(Character.m_Info, new GUILD_CHAT_INFO());
		Chat.szChatMsg = Msg;
		Chat.szDate = DateTime.Now.ToString("HH:mm");
		Guild.m_Chats.Add(Chat);
	}

	[AfterEnterMap]
	void SendGuildChatList()
	{
		CGuild Guild = MyGuild;
		if (Guild == null) return;
		ANS_GUILDCHATLIST Ans = new ANS_GUILDCHATLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_GUILDCHATLIST, 0);
		Ans.ChatNum = (ushort)Guild.m_Chats.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Guild.m_Chats.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// ---- Mail ----

	static CMail NewMail(string Sender, string Title, string Contents, ushort ItemId, short Amount)
	{
		CMail Mail = new CMail();
		Mail.m_Info.Idx = ++g_LastPostIdx;
		Mail.m_Info.szSenderName = Sender;
		Mail.m_Info.szTitle = Title;
		Mail.m_Info.szContents = Contents;
		ITEM_INFO Item = new ITEM_INFO();
		Item.ItemId = ItemId;
		Item.Amount = Amount;
		Mail.m_Items.Add(Item);
		return Mail;
	}

	[NewCharacter]
	void GiveWelcomeMail(CCharacter Character)
	{
		Character.m_Mails.Add(NewMail("", "Welcome", "A gift for the road.", ITEM_POTION, 1));
	}

	// Sends a mail to a character; one in game hears it by ANS_ADDPOST.
	public static void AddMail(CCharacter Character, CMail Mail)
	{
		Character.m_Mails.Add(Mail);
		CConnection Session = FindSession(Character.m_Info.Idx);
		if (Session == null) return;
		ANS_ADDPOST Ans = new ANS_ADDPOST();
		Ans.Header = Answer(EPAKCETCMD.ANS_ADDPOST, 0);
		Ans.szSenderName = Mail.m_Info.szSenderName;
		Ans.PostIdx = (ulong)Mail.m_Info.Idx;
		Session.Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_POSTCOUNT)]
	void AnsPostCount(CPacketReader Reader)
	{
		ANS_POSTCOUNT Ans = new ANS_POSTCOUNT();
		Ans.Header = Answer(EPAKCETCMD.ANS_POSTCOUNT, 0);
		Ans.bNewPost = (byte)(m_Character.m_Mails.Any(Mail => Mail.m_Info.Read == 0) ? 1 : 0);
		Send(Ans);
	}

	// The mails after PostIdx (0: from the first).
	[Answers(ESEND_CMD.SEND_CMD_POSTLIST)]
	void AnsPostList(CPacketReader Reader)
	{
		REQ_POSTLIST Req = Reader.Read<REQ_POSTLIST>();
		List<CMail> Page = m_Character.m_Mails.Where(Mail => Mail.m_Info.Idx > Req.PostIdx).Take(LIST_PAGE_SIZE).ToList();
		ANS_POSTLIST Ans = new ANS_POSTLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_POSTLIST, 0);
		Ans.PostNum = (ushort)Page.Count;
		Ans.PageSize = LIST_PAGE_SIZE;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (CMail Mail in Page)
		{
			POST_LIST Post = Copy(Mail.m_Info, new POST_LIST());
			Post.bRead = Mail.m_Info.Read;
			Writer.Write(Post);
		}
		Send(Writer.Buff, Writer.Size);
	}

	CMail FindMail(long Idx)
	{
		return m_Character.m_Mails.FirstOrDefault(Mail => Mail.m_Info.Idx == Idx);
	}

	[Answers(ESEND_CMD.SEND_CMD_POSTINFO)]
	void AnsPostInfo(CPacketReader Reader)
	{
		CMail Mail = FindMail(Reader.Read<REQ_POSTINFO>().PostIdx);
		ANS_POSTINFO Ans = new ANS_POSTINFO();
		Ans.Header = Answer(EPAKCETCMD.ANS_POSTINFO, (short)(Mail != null ? 0 : EERROR_CODE.INVALID_POST));
		CPacketWriter Writer = new CPacketWriter();
		if (Mail != null)
		{
			Mail.m_Info.Read = 1;
			Ans.PostInfo = Mail.m_Info;
			Ans.PostItemNum = (ushort)Mail.m_Items.Count;
		}
		Writer.Write(Ans);
		if (Mail != null)
			foreach (ITEM_INFO Item in Mail.m_Items)
			{
				POST_ITEM Post = Copy(Item, new POST_ITEM());
				Post.Type = (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM;
				Writer.Write(Post);
			}
		Send(Writer.Buff, Writer.Size);
	}

	// The mail's items join a stack of their kind in the bag, else a free place, and reach the client by SYN_ADDITEM.
	[Answers(ESEND_CMD.SEND_CMD_GET_POSTITEM)]
	void AnsGetPostItem(CPacketReader Reader)
	{
		REQ_GET_POSTITEM Req = Reader.Read<REQ_GET_POSTITEM>();
		CMail Mail = FindMail(Req.PostIdx);
		ANS_GETPOSTITEM Ans = Copy(Req, new ANS_GETPOSTITEM());
		Ans.Header = Answer(EPAKCETCMD.ANS_GETPOSTITEM, (short)(Mail != null && Mail.m_Items.Count > 0 ? 0 : EERROR_CODE.NOTFOUND_POSTITEM));
		if (Ans.Header.Rtn == 0)
		{
			SYN_ADDITEM Syn = new SYN_ADDITEM();
			Syn.Header = Answer(EPAKCETCMD.SYN_ADDITEM, 0);
			Syn.ItemNum = (ushort)Mail.m_Items.Count;
			CPacketWriter Writer = new CPacketWriter();
			Writer.Write(Syn);
			foreach (ITEM_INFO Mailed in Mail.m_Items)
			{
				int Index = m_Character.m_Items.FindIndex(i => i.ItemId == Mailed.ItemId && i.Pos >= INVEN_POS_MIN);
				ITEM_INFO Item = Mailed;
				if (Index >= 0)
				{
					Item = m_Character.m_Items[Index];
					Item.Amount += Mailed.Amount;
					m_Character.m_Items[Index] = Item;
				}
				else
				{
					Item.Idx = ++g_LastItemIdx;
					for (Item.Pos = INVEN_POS_MIN; FindItem(Item.Pos) >= 0; Item.Pos++) { }
					m_Character.m_Items.Add(Item);
				}
				Writer.Write(Item);
			}
			Mail.m_Items.Clear();
			Send(Writer.Buff, Writer.Size);
		}
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_DELETEPOST)]
	void AnsDeletePost(CPacketReader Reader)
	{
		REQ_DELETEPOST Req = Reader.Read<REQ_DELETEPOST>();
		ANS_DELETEPOST Ans = Copy(Req, new ANS_DELETEPOST());
		Ans.Header = Answer(EPAKCETCMD.ANS_DELETEPOST, (short)(m_Character.m_Mails.RemoveAll(Mail => Mail.m_Info.Idx == Req.PostIdx) > 0 ? 0 : EERROR_CODE.INVALID_POST));
		Send(Ans);
	}

	// ---- Coupon ----

	// Each serial is taken once; its gift comes as a mail.
	static readonly HashSet<string> g_UsedCoupons = new HashSet<string>();

	[Answers(ESEND_CMD.SEND_CMD_RECVCOUPON)]
	void AnsRecvCoupon(CPacketReader Reader)
	{
		REQ_RECVCOUPON Req = Reader.Read<REQ_RECVCOUPON>();
		ANS_RECVCOUPON Ans = new ANS_RECVCOUPON();
		Ans.Header = Answer(EPAKCETCMD.ANS_RECVCOUPON, (short)(g_UsedCoupons.Add(m_Account.m_Idx + "/" + Req.szSerial) ? 0 : EERROR_CODE.ALREADYUSED_COUPON));
		Send(Ans);
		if (Ans.Header.Rtn == 0) AddMail(m_Character, NewMail("", "Coupon", Req.szSerial, ITEM_POTION, 1));
	}

	// ---- Rankings ----

	// The characters the stand-in holds, by level, a page at a time.
	[Answers(ESEND_CMD.SEND_CMD_CHARACTERRANK)]
	void AnsCharacterRankingList(CPacketReader Reader)
	{
		REQ_CHARACTERRANKINGLIST Req = Reader.Read<REQ_CHARACTERRANKINGLIST>();
		List<CCharacter> All = CAccount.All().SelectMany(Account => Account.m_Characters)
			.OrderByDescending(Character => Character.m_Info.Lev).ThenBy(Character => Character.m_Info.Idx).ToList();
		ANS_CHARACTERRANKINGLIST Ans = Copy(Req, new ANS_CHARACTERRANKINGLIST());
		Ans.Header = Answer(EPAKCETCMD.ANS_CHARACTERRANKINGLIST, 0);
		Ans.PageSize = RANK_PAGE_SIZE;
		Ans.Rank = (uint)(All.FindIndex(Character => Character.m_Info.Idx == m_CharacterIdx) + 1);
		List<CCharacter> Page = All.Skip(Req.Page * RANK_PAGE_SIZE).Take(RANK_PAGE_SIZE).ToList();
		Ans.RankingNum = (ushort)Page.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (CCharacter Character in Page)
		{
			CHARACTERRANKING Rank = Copy(Character.m_Info, new CHARACTERRANKING());
			Rank.Rank = (uint)(All.IndexOf(Character) + 1);
			Rank.GearScore = GearScoreSum(Character);
			Writer.Write(Rank);
		}
		Send(Writer.Buff, Writer.Size);
	}

	// No dungeon has been cleared: the list is empty and no one has a rank.
	[Answers(ESEND_CMD.SEND_CMD_CHARACTERINDUNRANK)]
	void AnsCharacterIndunRankingList(CPacketReader Reader)
	{
		REQ_CHARACTERINDUNRANKINGLIST Req = Reader.Read<REQ_CHARACTERINDUNRANKINGLIST>();
		ANS_CHARACTERINDUNRANKINGLIST Ans = Copy(Req, new ANS_CHARACTERINDUNRANKINGLIST());
		Ans.Header = Answer(EPAKCETCMD.ANS_CHARACTERINDUNRANKINGLIST, 0);
		Ans.PageSize = RANK_PAGE_SIZE;
		Send(Ans);
	}
}
