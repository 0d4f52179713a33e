// Part of the game-server stand-in: the social jobs between the characters it holds. Chat is relayed by
// channel to the players in game (world to all, guild to the same guild, party to the members, a whisper
// to the named character); entering a field brings a system notice line and a typed notice; a party is
// an invite relayed to the other player, whose answer makes or grows the party (the inviter leads it);
// friends are held per character by index, found by name, and hear of each other entering a field and leaving.
// The block list is the client's own file.
using System.Collections.Generic;
using System.Linq;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	public List<ulong> m_Friends = new List<ulong>();
}

public partial class CConnection
{
	const int PARTY_MAX = 4;
	// Each party member's index to the members' indices, the leader first.
	static readonly Dictionary<ulong, List<ulong>> g_Parties = new Dictionary<ulong, List<ulong>>();

	static CConnection FindSession(string Name)
	{
		return g_Sessions.FirstOrDefault(Session => Session.m_Character != null && Session.m_Character.m_Info.szName == Name);
	}

	static CCharacter FindCharacter(string Name)
	{
		return CAccount.All().SelectMany(Account => Account.m_Characters).FirstOrDefault(Character => Character.m_Info.szName == Name);
	}

	PARTYMEMBER_INFO MemberInfo()
	{
		PARTYMEMBER_INFO Info = Copy(m_Character.m_Info, new PARTYMEMBER_INFO());
		Info.UserIdx = m_Account.m_Idx;
		Info.bConnect = 1;
		Info.GearScore = GearScoreSum(m_Character);
		return Info;
	}

	static FRIEND_INFO FriendInfo(CCharacter Character)
	{
		FRIEND_INFO Info = Copy(Character.m_Info, new FRIEND_INFO());
		Info.UserIdx = CAccount.All().First(Account => Account.m_Characters.Contains(Character)).m_Idx;
		Info.bConnect = (byte)(FindSession(Character.m_Info.Idx) != null ? 1 : 0);
		Info.GearScore = GearScoreSum(Character);
		return Info;
	}

	void SendChat(List<CConnection> To, ushort Type, string Text, short Rtn)
	{
		ANS_CHATTINGMSG Ans = new ANS_CHATTINGMSG();
		Ans.Header = Answer(EPAKCETCMD.ANS_CHATTINGMSG, Rtn);
		Ans.Type = Type;
		Ans.MsgLen = (ushort)Text.Length;
		Ans.CharacterInfo = Copy(m_Character.m_Info, new CHATCHARACTER_INFO());
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (char Letter in Text) Writer.Write(Letter);
		foreach (CConnection Other in To) Other.Send(Writer.Buff, Writer.Size);
	}

	// A whisper's text is "<name> <message>": the sender gets it back whole, the named player the message.
	[Answers(ESEND_CMD.SEND_CMD_CHATTINGMSG)]
	void ReqChattingMsg(CPacketReader Reader)
	{
		REQ_CHATTINGMSG Req = Reader.Read<REQ_CHATTINGMSG>();
		char[] Letters = new char[Req.MsgLen];
		for (int i = 0; i < Req.MsgLen; i++) Letters[i] = Reader.Read<char>();
		string Text = new string(Letters);
		List<CConnection> To = new List<CConnection> { this };
		switch ((ECHAT_TYPE)Req.Type)
		{
			case ECHAT_TYPE.ECHAT_TYPE_WHISPER:
				int Space = Text.IndexOf(' ');
				CConnection Whispered = (Space > 0) ? FindSession(Text.Substring(0, Space)) : null;
				SendChat(To, Req.Type, (Whispered != null) ? Text : "", (short)(Whispered != null ? 0 : EERROR_CODE.NOTFOUND_TARGETCHARACTER));
				if (Whispered == null) return;
				To[0] = Whispered;
				Text = Text.Substring(Space + 1);
				break;
			case ECHAT_TYPE.ECHAT_TYPE_PARTY:
				List<ulong> Party;
				if (g_Parties.TryGetValue(m_CharacterIdx, out Party)) To = g_Sessions.FindAll(Other => Party.Contains(Other.m_CharacterIdx));
				break;
			case ECHAT_TYPE.ECHAT_TYPE_GUILD:
				CGuild Guild = MyGuild;
				if (Guild != null) To = g_Sessions.FindAll(Other => Guild.m_Members.Any(Member => Member.Idx == Other.m_CharacterIdx));
				AddGuildChat(m_Character, Text);
				break;
			default:
				To = g_Sessions.FindAll(Other => Other.m_Character != null);
				break;
		}
		SendChat(To, Req.Type, Text, 0);
	}

	// Entering a field: a welcome line for the player, and to everyone in game the typed notice of it.
	[AfterEnterMap]
	void SendSystemNotice()
	{
		string Text = "Welcome to " + SERVER_NAME + ".";
		SYN_SYSTEMNOTICEMSG Msg = new SYN_SYSTEMNOTICEMSG();
		Msg.Header = Answer(EPAKCETCMD.SYN_SYSTEMNOTICEMSG, 0);
		Msg.MsgLen = (ushort)Text.Length;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Msg);
		foreach (char Letter in Text) Writer.Write(Letter);
		Send(Writer.Buff, Writer.Size);

		SYN_SYSTEMNOTICE Notice = new SYN_SYSTEMNOTICE();
		Notice.Header = Answer(EPAKCETCMD.SYN_SYSTEMNOTICE, 0);
		Notice.Type = (ushort)ESYSTEMNOTICE_TYPE.MAP_FIELD;
		Notice.ObjectId = m_Character.m_Info.FieldId;
		Notice.szName = m_Character.m_Info.szName;
		foreach (CConnection Other in g_Sessions.FindAll(Other => Other.m_Character != null)) Other.Send(Notice);
	}

	// A party invite goes to the named character's player, from the inviter (ANS_JOINPARTY with an error if it can't).
	[Answers(ESEND_CMD.SEND_CMD_JOINPARTY)]
	void ReqJoinParty(CPacketReader Reader)
	{
		REQ_JOINPARTY Req = Reader.Read<REQ_JOINPARTY>();
		CConnection Other = FindSession(Req.MemberInfo.Idx);
		List<ulong> Party;
		g_Parties.TryGetValue(m_CharacterIdx, out Party);
		EERROR_CODE Error = EERROR_CODE.SUCCESS_NOERROR;
		if (Other == null || Other == this) Error = EERROR_CODE.NOTFOUND_TARGETCHARACTER;
		else if (g_Parties.ContainsKey(Other.m_CharacterIdx)) Error = EERROR_CODE.ALREADY_JOINPARTY;
		else if (Party != null && Party.Count >= PARTY_MAX) Error = EERROR_CODE.OVERFLOW_PARTYMEMBER;
		if (Error != EERROR_CODE.SUCCESS_NOERROR)
		{
			ANS_JOINPARTY Ans = new ANS_JOINPARTY();
			Ans.Header = Answer(EPAKCETCMD.ANS_JOINPARTY, (short)Error);
			Ans.MemberInfo = Req.MemberInfo;
			Send(Ans);
			return;
		}
		REQ_JOINPARTY Invite = new REQ_JOINPARTY();
		Invite.Header = Answer(EPAKCETCMD.REQ_JOINPARTY, 0);
		Invite.MemberInfo = MemberInfo();
		Other.Send(Invite);
	}

	// The invited player's answer (Rtn 0 accepts): both get the members, or the inviter hears of the refusal.
	[Answers(ESEND_CMD.SEND_CMD_ANSJOINPARTY)]
	void AnsJoinParty(CPacketReader Reader)
	{
		ANS_JOINPARTY Req = Reader.Read<ANS_JOINPARTY>();
		CConnection Inviter = FindSession(Req.MemberInfo.Idx);
		if (Inviter == null || g_Parties.ContainsKey(m_CharacterIdx)) return;
		if (Req.Header.Rtn != 0)
		{
			ANS_JOINPARTY Ans = new ANS_JOINPARTY();
			Ans.Header = Answer(EPAKCETCMD.ANS_JOINPARTY, (short)EERROR_CODE.CANCEL_JOINPARTY);
			Ans.MemberInfo = MemberInfo();
			Inviter.Send(Ans);
			return;
		}
		List<ulong> Party;
		if (g_Parties.TryGetValue(Inviter.m_CharacterIdx, out Party) == false)
		{
			Party = new List<ulong> { Inviter.m_CharacterIdx };
			g_Parties[Inviter.m_CharacterIdx] = Party;
		}
		if (Party.Count >= PARTY_MAX) return;
		Party.Add(m_CharacterIdx);
		g_Parties[m_CharacterIdx] = Party;
		SendPartyMembers(Party);
	}

	static void SendPartyMembers(List<ulong> Party)
	{
		SYN_PARTYMEMBER Syn = new SYN_PARTYMEMBER();
		Syn.Header = Answer(EPAKCETCMD.SYN_PARTYMEMBER, 0);
		Syn.MemberInfoNum = (ushort)Party.Count;
		Syn.PartyCharacterIdx = Party[0];
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Syn);
		foreach (ulong Idx in Party)
		{
			CConnection Member = FindSession(Idx);
			if (Member != null)
			{
				Writer.Write(Member.MemberInfo());
				continue;
			}
			PARTYMEMBER_INFO Info = Copy(FindCharacter(Idx).m_Info, new PARTYMEMBER_INFO());
			Info.GearScore = GearScoreSum(FindCharacter(Idx));
			Writer.Write(Info);
		}
		foreach (ulong Idx in Party)
			if (FindSession(Idx) != null) FindSession(Idx).Send(Writer.Buff, Writer.Size);
	}

	// Leaving (one's own index) or, for the leader, putting a member out: all members hear of it; the
	// next member leads when the leader goes; a party of one is no more.
	[Answers(ESEND_CMD.SEND_CMD_QUITPARTY)]
	void ReqQuitParty(CPacketReader Reader)
	{
		REQ_QUITPARTY Req = Reader.Read<REQ_QUITPARTY>();
		List<ulong> Party;
		ANS_QUITPARTY Ans = new ANS_QUITPARTY();
		Ans.CharacterIdx = Req.CharacterIdx;
		if (g_Parties.TryGetValue(m_CharacterIdx, out Party) == false || Party.Contains(Req.CharacterIdx) == false
			|| (Req.CharacterIdx != m_CharacterIdx && Party[0] != m_CharacterIdx))
		{
			Ans.Header = Answer(EPAKCETCMD.ANS_QUITPARTY, (short)EERROR_CODE.CANOT_QUITPARTY);
			Send(Ans);
			return;
		}
		Ans.Header = Answer(EPAKCETCMD.ANS_QUITPARTY, 0);
		if (Party[0] == Req.CharacterIdx && Party.Count > 1) Ans.PartyCharacterIdx = Party[1];
		foreach (ulong Idx in Party)
			if (FindSession(Idx) != null) FindSession(Idx).Send(Ans);
		Party.Remove(Req.CharacterIdx);
		g_Parties.Remove(Req.CharacterIdx);
		if (Party.Count == 1) g_Parties.Remove(Party[0]);
	}

	// A friend by name among the characters held (not oneself); a name no character has is refused.
	[Answers(ESEND_CMD.SEND_CMD_INSERTFRIEND)]
	void ReqInsertFriend(CPacketReader Reader)
	{
		REQ_INSERTFRIEND Req = Reader.Read<REQ_INSERTFRIEND>();
		CCharacter Friend = FindCharacter(Req.FriendInfo.szName);
		ANS_INSERTFRIEND Ans = new ANS_INSERTFRIEND();
		if (Friend == null || Friend == m_Character) Ans.Header = Answer(EPAKCETCMD.ANS_INSERTFRIEND, (short)EERROR_CODE.DONTEXISTS_FRIEND);
		else if (m_Character.m_Friends.Contains(Friend.m_Info.Idx)) Ans.Header = Answer(EPAKCETCMD.ANS_INSERTFRIEND, (short)EERROR_CODE.ALREADYEXISTS_FRIEND);
		else
		{
			m_Character.m_Friends.Add(Friend.m_Info.Idx);
			Ans.Header = Answer(EPAKCETCMD.ANS_INSERTFRIEND, 0);
			Ans.FriendInfo = FriendInfo(Friend);
		}
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_DELETEFRIEND)]
	void ReqDeleteFriend(CPacketReader Reader)
	{
		REQ_DELETEFRIEND Req = Reader.Read<REQ_DELETEFRIEND>();
		CCharacter Friend = FindCharacter(Req.szFriendName);
		ANS_DELETEFRIEND Ans = new ANS_DELETEFRIEND();
		bool bFriend = Friend != null && m_Character.m_Friends.Remove(Friend.m_Info.Idx);
		Ans.Header = Answer(EPAKCETCMD.ANS_DELETEFRIEND, (short)(bFriend ? EERROR_CODE.SUCCESS_NOERROR : EERROR_CODE.DONTEXISTS_FRIEND));
		Ans.FriendIdx = bFriend ? Friend.m_Info.Idx : 0;
		Send(Ans);
	}

	// Entering a field: the player's friends, and to the players who hold this one as a friend, that it is on.
	[AfterEnterMap]
	void SendFriendList()
	{
		ANS_FRIENDLIST Ans = new ANS_FRIENDLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_FRIENDLIST, 0);
		List<FRIEND_INFO> Friends = m_Character.m_Friends.Select(FindCharacter).Where(Friend => Friend != null).Select(FriendInfo).ToList();
		Ans.FriendInfoNum = (ushort)Friends.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Friends.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);

		SendFriendState(1);
	}

	// The players in game who hold this character as a friend hear whether it is on (1) or gone (0).
	protected void SendFriendState(byte bConnect)
	{
		if (m_Character == null) return;
		SYN_FRIENDINFO Syn = new SYN_FRIENDINFO();
		Syn.Header = Answer(EPAKCETCMD.SYN_FRIENDINFO, 0);
		Syn.CharacterIdx = m_CharacterIdx;
		Syn.Lev = m_Character.m_Info.Lev;
		Syn.GearScore = GearScoreSum(m_Character);
		Syn.bConnect = bConnect;
		foreach (CConnection Other in g_Sessions)
			if (Other != this && Other.m_Character != null && Other.m_Character.m_Friends.Contains(m_CharacterIdx)) Other.Send(Syn);
	}
}
