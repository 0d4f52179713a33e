/*
 * Drives the client through its social features: chat channels and whispers, party invites and
 * leaving, the messenger's friend and block lists, system notices, and the pop-up menu on another
 * character. Peer objects act as second players on the same server. Peer frames each packet the
 * way the client's socket does: a body compressed by CLHA follows a TCP_HEADER that carries a
 * CRC16 of the packed bytes, a per-connection sequence number and the total frame size.
 * Peer.Receive runs client frames while it polls its own socket, so the client and the peer
 * advance together on one thread. Each test starts in the town, and Dispose closes every peer
 * before it stops the client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Compression;
using Encryption;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using UnityEngine;
using Xunit;

/// <summary>
/// A second player: a bare connection to the stand-in's session role on the game's own packet classes
/// (framed as NetWork.Tcp.CSocket does), with a character of its own that enters the town. While it waits
/// for a packet, the client runs its frames.
/// </summary>
public class Peer : IDisposable
{
	/// <summary>
	/// The marshalled size of TCP_HEADER, which is also the offset where every frame's compressed
	/// body starts.
	/// </summary>
	static readonly int HEADER = Marshal.SizeOf<TCP_HEADER>();
	Socket m_Sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
	/// <summary>
	/// Starts at twice one socket chunk and is grown through Expand before each read.
	/// </summary>
	CBuffer m_Recv = new CBuffer(CTcp.SOCKET_BUFF_SIZE << 1);
	/// <summary>
	/// Both counters start at zero. The first frame sent carries 1, and each received frame must
	/// carry the next number or Next fails the test.
	/// </summary>
	uint m_SendSeq, m_RecvSeq;
	public ulong m_Idx;

	public Peer(string Name)
	{
		// The port is one above GAME_SERVER_PORT, so with the variable unset it connects to 27101.
		m_Sock.Connect("127.0.0.1", int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "27100") + 1);
		Receive<SYN_CONNECT>(EPAKCETCMD.SYN_CONNECT);
		// The user id is "peer-" plus the name, so a later Peer with the same name logs into the
		// same account and finds its character already made.
		REQ_LOGIN Login = new REQ_LOGIN { SId = 0, szUId = "peer-" + Name };
		Login.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_LOGIN;
		Send(Login);
		PACKET_HEADER List = new PACKET_HEADER { Cmd = (ushort)ESEND_CMD.SEND_CMD_SELECTCHARACTERLIST };
		Send(List);
		Tuple<ANS_SELECTCHARACTERLIST, CPacketReader> Got = Receive<ANS_SELECTCHARACTERLIST>(EPAKCETCMD.ANS_CHARACTERLIST);
		// A fresh account has no character, so one is inserted and the list asked for again. The
		// first CHARACTERLIST_INFO after the answer gives the index used by every later request.
		if (Got.Item1.CharacterNum == 0)
		{
			REQ_INSERTCHARACTER Insert = new REQ_INSERTCHARACTER { szName = Name, Race = 1, Class = 1 };
			Insert.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_INSERTCHARACTER;
			Send(Insert);
			Send(List);
			Got = Receive<ANS_SELECTCHARACTERLIST>(EPAKCETCMD.ANS_CHARACTERLIST);
		}
		m_Idx = Got.Item2.Read<CHARACTERLIST_INFO>().Idx;
		REQ_CHARACTERINFO Info = new REQ_CHARACTERINFO { CharacterIdx = m_Idx };
		Info.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_CHARACTERINFO;
		Send(Info);
		REQ_ENTERMAP Enter = new REQ_ENTERMAP { FieldId = 1000 };
		Enter.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_ENTERMAP;
		Send(Enter);
		// Waiting for ANS_ENTERMAP means the constructor returns only once the peer stands in the
		// map.
		Receive<ANS_ENTERMAP>(EPAKCETCMD.ANS_ENTERMAP);
	}

	public void Dispose() { m_Sock.Close(); }

	/// <summary>
	/// Builds a packet that is only a header, for commands that need no body.
	/// </summary>
	public static PACKET_HEADER Cmd(ESEND_CMD Cmd) { return new PACKET_HEADER { Cmd = (ushort)Cmd }; }

	public void Send<T>(T Packet) { byte[] Bytes = CPacket.PacketToBytes(Packet); Send(Bytes, Bytes.Length); }

	public void Send(byte[] Packet, int Size)
	{
		// The frame leaves 4 bytes beyond Size because compressed output can be longer than its
		// input. Packed goes in as the room available and comes back as the compressed length.
		byte[] Frame = new byte[HEADER + Size + 4];
		int Packed = Size + 4;
		Assert.True(CLHA.Compress(Packet, Size, Frame, HEADER, ref Packed));
		// The CRC covers only the compressed body, while Size counts header plus body. For
		// example, a 40-byte packed body gives Size = HEADER + 40.
		TCP_HEADER Header = new TCP_HEADER { Crc = CCRC.CRC16(Frame, HEADER, Packed), Seq = ++m_SendSeq, Ver = CPacket.TCP_PACKET_HEADER_VER, Size = (uint)(HEADER + Packed) };
		// The header is written last because its CRC and size depend on the body compressed above.
		Buffer.BlockCopy(CPacket.PacketToBytes(Header), 0, Frame, 0, HEADER);
		m_Sock.Send(Frame, 0, HEADER + Packed, SocketFlags.None);
	}

	public void Chat(ECHAT_TYPE Type, string Text)
	{
		// MsgLen counts characters, and the text follows the fixed struct one char at a time.
		// ReceiveChat reads it back the same way.
		REQ_CHATTINGMSG Req = new REQ_CHATTINGMSG { Type = (ushort)Type, MsgLen = (ushort)Text.Length };
		Req.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_CHATTINGMSG;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Req);
		foreach (char Letter in Text) Writer.Write(Letter);
		Send(Writer.Buff, Writer.Size);
	}

	// The next packet of that command (others are passed over), and a reader at the records after it.
	public Tuple<T, CPacketReader> Receive<T>(EPAKCETCMD Cmd)
	{
		// Bounded by LoginJobs.WAIT_SECONDS of wall time. Packets of other commands are thrown
		// away, so a test awaiting two different answers must ask for them in the order they
		// arrive.
		for (System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew(); Clock.Elapsed.TotalSeconds < LoginJobs.WAIT_SECONDS; )
		{
			byte[] Packet = Next();
			// With no complete frame buffered, the client runs one frame so it can handle its own
			// traffic before the next poll.
			if (Packet == null) { Boot.Frames(1); continue; }
			if (CPacket.BytesToStruct<PACKET_HEADER>(Packet).Cmd != (ushort)Cmd) continue;
			CPacketReader Reader = new CPacketReader(Packet, Packet.Length);
			// The reader is left just past T, so callers can read the records that follow it.
			return Tuple.Create(Reader.Read<T>(), Reader);
		}
		throw new TimeoutException(Cmd.ToString());
	}

	public string ReceiveChat(out ANS_CHATTINGMSG Ans)
	{
		Tuple<ANS_CHATTINGMSG, CPacketReader> Got = Receive<ANS_CHATTINGMSG>(EPAKCETCMD.ANS_CHATTINGMSG);
		Ans = Got.Item1;
		return new string(Enumerable.Range(0, Ans.MsgLen).Select(i => Got.Item2.Read<char>()).ToArray());
	}

	byte[] Next()
	{
		// Keeps going while bytes wait on the socket or at least a full header is buffered.
		while (m_Sock.Available > 0 || m_Recv.Offset >= HEADER)
		{
			if (m_Recv.Offset >= HEADER)
			{
				TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(m_Recv.Buff);
				// Header.Size is the whole frame length, so a frame longer than the buffered bytes
				// waits for more reads.
				if (m_Recv.Offset >= Header.Size)
				{
					int Packed = (int)Header.Size - HEADER;
					Assert.Equal(++m_RecvSeq, Header.Seq);
					Assert.Equal(Header.Crc, CCRC.CRC16(m_Recv.Buff, HEADER, Packed));
					byte[] Data = m_Recv.Buff.Skip(HEADER).Take(Packed).ToArray();
					// Shifts the remaining bytes to the front, so Buff always begins at a frame
					// header.
					m_Recv.Offset -= (int)Header.Size;
					Buffer.BlockCopy(m_Recv.Buff, (int)Header.Size, m_Recv.Buff, 0, m_Recv.Offset);
					int Size = 0;
					// This first call, with an empty destination and Size 0, is used only to
					// obtain the unpacked size. The second call fills an array of that size.
					CLHA.Uncompress(Data, Packed, new byte[0], ref Size);
					byte[] Packet = new byte[Size];
					Assert.True(CLHA.Uncompress(Data, Packed, Packet, ref Size));
					return Packet;
				}
			}
			// A partial frame with nothing more to read returns null, which lets Receive run a
			// client frame.
			if (m_Sock.Available == 0) return null;
			// Expand is called with one chunk's size before each read of up to that many bytes at
			// Offset.
			m_Recv.Expand(CTcp.SOCKET_BUFF_SIZE);
			m_Recv.Offset += m_Sock.Receive(m_Recv.Buff, m_Recv.Offset, CTcp.SOCKET_BUFF_SIZE, SocketFlags.None);
		}
		return null;
	}
}

/// <summary>
/// The social jobs from the start (LoginJobs has the steps to the town), with a second player on a bare connection.
/// </summary>
public class SocialJobTests : IDisposable
{
	/// <summary>
	/// Every joined peer is recorded so Dispose closes it even when an assertion throws partway
	/// through a test.
	/// </summary>
	List<Peer> m_Peers = new List<Peer>();

	public void Dispose()
	{
		m_Peers.ForEach(p => p.Dispose());
		LoginJobs.StopClient();
	}

	// In the town as a player past the guide (while the guide runs, the chat window hides its big layout).
	static void ToTown()
	{
		LoginJobs.ToTown();
		LoginJobs.PastTheGuide();
	}

	Peer Join(string Name) { Peer p = new Peer(Name); m_Peers.Add(p); return p; }

	/// <summary>
	/// Types the text, submits the input and runs a frame, so the send or UI change happens before
	/// the next step.
	/// </summary>
	static void Submit(string Path, string Text) { LoginJobs.Type(Path, Text); Boot.Find(Path).GetComponent<UIInput>().Submit(); Boot.Frames(1); }

	/// <summary>
	/// Looked up on every use, so it always returns the currently active chat window.
	/// </summary>
	static CChatWindow Chat { get { return Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow); } }

	// The chat lines a grid holds, each message's cells joined.
	static string[] Lines(UIReuseGrid Grid)
	{
		List<string> Lines = new List<string>();
		// A message split over several cells has m_bCellStart only on its first cell, and each
		// later cell is appended to the previous line.
		foreach (CChatMsgData Cell in Grid.DataList.Cast<CChatMsgData>())
			if (Cell.m_bCellStart) Lines.Add(Cell.m_CellText); else Lines[Lines.Count - 1] += Cell.m_CellText;
		return Lines.ToArray();
	}

	static void ClickEntry(uint TextId)
	{
		string Text = Global.DataMgr.GetInterFaceText(TextId);
		// Matches the pop-up entry by the interface text for TextId, not by its position. First
		// throws when no entry carries that text.
		CButtonControl Entry = Boot.Find("PopUpMenuWindow/Back").GetComponentsInChildren<CButtonControl>().First(b => b.m_Label.text == Text);
		UICamera.Click(Entry.gameObject);
		Boot.Frames(1);
	}

	[Fact]
	public void ChatReachesThePlayersOfItsChannelAndShowsInTheSmallAndBigChat()
	{
		ToTown();
		Peer Friend = Join("Friend");
		ANS_CHATTINGMSG Ans;

		LoginJobs.Click("ChatWindow/Small/ChatBtn");
		// An empty submit must send nothing, or the friend's first chat answer would be empty and
		// the check below would fail.
		Submit("ChatWindow/Small/InputObject/Input", "");
		Submit("ChatWindow/Small/InputObject/Input", "hello all");
		Assert.Equal("hello all", Friend.ReceiveChat(out Ans));
		Assert.Equal(("Hero", (ushort)ECHAT_TYPE.ECHAT_TYPE_WORLD), (Ans.CharacterInfo.szName, Ans.Type));
		LoginJobs.Until(() => Global.ChatMgr.GetWorldChatList().Count == 1);
		Assert.Contains("[All] [Hero] hello all", Lines(Chat.m_SmallChatGrid));

		Friend.Chat(ECHAT_TYPE.ECHAT_TYPE_WORLD, "hi Hero");
		// Drains the friend's own copy of its world line, so the next ReceiveChat returns the
		// whisper.
		Friend.ReceiveChat(out Ans);
		LoginJobs.Click("ChatWindow/Small/InputObject/InputMode");
		ClickEntry(3004);
		Assert.Equal("Whisper", LoginJobs.Label("ChatWindow/Small/InputObject/InputMode"));
		LoginJobs.Type("ChatWindow/Small/InputObject/Whisper", "Friend");
		Submit("ChatWindow/Small/InputObject/Input", "psst");
		Assert.Equal("psst", Friend.ReceiveChat(out Ans));
		Assert.Equal((ushort)ECHAT_TYPE.ECHAT_TYPE_WHISPER, Ans.Type);
		LoginJobs.Until(() => Lines(Chat.m_SmallChatGrid).Contains("[All] [Friend] hi Hero"));
		// A whisper to a name with no player makes the client record an error entry, which brings
		// the whisper list to two.
		LoginJobs.Type("ChatWindow/Small/InputObject/Whisper", "Nobody");
		Submit("ChatWindow/Small/InputObject/Input", "lost");
		LoginJobs.Until(() => Global.ChatMgr.GetWhisperChatList().Count == 2);

		// Clicking ChatBtn again brings up the Big layout whose tabs are used next.
		LoginJobs.Click("ChatWindow/Small/ChatBtn");
		LoginJobs.Click("ChatWindow/Big/TabWhisper");
		// The whisper tab lists the sent whisper, then the error text for the unknown name, in
		// that order.
		Assert.Equal(new[] { "[To] [Friend]  psst", "[Whisper] " + Global.DataMgr.GetErrorText(-1213) }, Lines(Chat.m_BigChatGrid));
		LoginJobs.Click("ChatWindow/Big/TabAll");
		Assert.Contains("[All] [Friend] hi Hero", Lines(Chat.m_BigChatGrid));
	}

	[Fact]
	public void PartyInviteFromAChatLinePartyChatPutOutAndAnInviteAcceptedInTheNoticeListThenLeft()
	{
		ToTown();
		Peer Friend = Join("Friend");
		ANS_CHATTINGMSG Ans;
		Friend.Chat(ECHAT_TYPE.ECHAT_TYPE_WORLD, "party?");
		LoginJobs.Until(() => Global.ChatMgr.GetWorldChatList().Count == 1);
		LoginJobs.Click("ChatWindow/Small/ChatBtn");
		LoginJobs.Click("ChatWindow/Small/ChatBtn");
		// Hero invites from Friend's line and leads; her list comes closed, its OnOff opens it (and it stays open).
		Action Invite = () =>
		{
			// Invite runs twice, so it reselects the World tab each time.
			LoginJobs.Click("ChatWindow/Big/TabWorld");
			LoginJobs.ChatLineButton("Friend", 3);
			Assert.Equal("Invite Friend to a party?", LoginJobs.Label("MsgBox/Text"));
			LoginJobs.Click("MsgBox/Yes");
			// The friend accepts by sending the received member info back in an ANS_JOINPARTY.
			REQ_JOINPARTY Req = Friend.Receive<REQ_JOINPARTY>(EPAKCETCMD.REQ_JOINPARTY).Item1;
			Assert.Equal(("Hero", Global.HERO.ObjectIdentity.m_Idx), (Req.MemberInfo.szName, Req.MemberInfo.Idx));
			ANS_JOINPARTY Accept = new ANS_JOINPARTY { MemberInfo = Req.MemberInfo };
			Accept.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_ANSJOINPARTY;
			Friend.Send(Accept);
			Tuple<SYN_PARTYMEMBER, CPacketReader> Members = Friend.Receive<SYN_PARTYMEMBER>(EPAKCETCMD.SYN_PARTYMEMBER);
			// The server's member sync reports two members with Hero's index as the party leader.
			Assert.Equal((2, Global.HERO.ObjectIdentity.m_Idx), (Members.Item1.MemberInfoNum, Members.Item1.PartyCharacterIdx));
			LoginJobs.WaitFor("LeftPartyWindow/OnOff");
			// Back is absent until OnOff is clicked, because the list comes up closed.
			Assert.Null(Boot.Find("LeftPartyWindow/Back"));
			LoginJobs.Click("LeftPartyWindow/OnOff");
			Boot.Frames(60);
			Assert.Equal("Friend", LoginJobs.Label("LeftPartyWindow/Back/List/Grid/LeftPartyCell/Name"));
			Assert.Equal("Gear score: 30", LoginJobs.Label("LeftPartyWindow/Back/List/Grid/LeftPartyCell/GearScore"));
			Assert.True(Global.PartyMgr.IsPartyOwner);
		};
		Invite();

		LoginJobs.Click("ChatWindow/Big/TabParty");
		Submit("ChatWindow/Big/Input", "follow me");
		Assert.Equal("follow me", Friend.ReceiveChat(out Ans));
		Assert.Equal((ushort)ECHAT_TYPE.ECHAT_TYPE_PARTY, Ans.Type);
		// SequenceEqual proves the party tab holds only this one line.
		LoginJobs.Until(() => Lines(Chat.m_BigChatGrid).SequenceEqual(new[] { "[Party] [Hero] follow me" }));

		LoginJobs.Click("LeftPartyWindow/Back/List/Grid/LeftPartyCell");
		ClickEntry(671);
		Assert.Equal("Put Friend out of the party?", LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		// The answer names the character that was put out.
		Assert.Equal(Friend.m_Idx, Friend.Receive<ANS_QUITPARTY>(EPAKCETCMD.ANS_QUITPARTY).Item1.CharacterIdx);
		// Waits until both the party state has cleared and the list window has been destroyed.
		LoginJobs.Until(() => Global.PartyMgr.IsParty == false && Boot.Find("LeftPartyWindow") == null);

		// Invited again, the leader leaves by her list's Quit: Friend is told, to lead a party of one (its list goes).
		Invite();
		LoginJobs.Click("LeftPartyWindow/Back/Quit");
		LoginJobs.Click("MsgBox/Yes");
		ANS_QUITPARTY Quit = Friend.Receive<ANS_QUITPARTY>(EPAKCETCMD.ANS_QUITPARTY).Item1;
		// Carries the leaver's index and then the index of the new leader.
		Assert.Equal((Global.HERO.ObjectIdentity.m_Idx, Friend.m_Idx), (Quit.CharacterIdx, Quit.PartyCharacterIdx));
		LoginJobs.Until(() => Global.PartyMgr.IsParty == false && Boot.Find("LeftPartyWindow") == null);

		// Friend, now leading a party of one, invites Hero with a bare request that holds only
		// Hero's index.
		REQ_JOINPARTY Back = new REQ_JOINPARTY();
		Back.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_JOINPARTY;
		Back.MemberInfo.Idx = Global.HERO.ObjectIdentity.m_Idx;
		Friend.Send(Back);
		LoginJobs.WaitFor("NoticeListWindow/List/Grid/NoticeListCell");
		Assert.Equal("1", LoginJobs.Label("NoticeListWindow/Party/Count"));
		Assert.Equal("Friend invites you to a party.", Global.NoticeMgr.GetNoticeAlarm(ENoticeAlarmType.PARTY).Single().m_NoticeMsg);
		Assert.StartsWith("Friend invit", LoginJobs.Label("NoticeListWindow/List/Grid/NoticeListCell/Label"));
		LoginJobs.Click("NoticeListWindow/List/Grid/NoticeListCell");
		Assert.Equal(Global.DataMgr.GetInterFaceText(106), LoginJobs.Label("MsgBox3Btn/Left/Label"));
		// The left button, labelled with interface text 106, joins the party, and the server then
		// syncs two members to Friend.
		LoginJobs.Click("MsgBox3Btn/Left");
		Assert.Equal(2, Friend.Receive<SYN_PARTYMEMBER>(EPAKCETCMD.SYN_PARTYMEMBER).Item1.MemberInfoNum);
		LoginJobs.WaitFor("LeftPartyWindow/OnOff");
		LoginJobs.Click("LeftPartyWindow/OnOff");
		// Now a member, Hero sees Friend's name with the leader prefix.
		Assert.Equal("[Leader] Friend", LoginJobs.Label("LeftPartyWindow/Back/List/Grid/LeftPartyCell/Name"));
		Assert.False(Global.PartyMgr.IsPartyOwner);

		// The leader Friend leaves: the member's list goes.
		REQ_QUITPARTY Leave = new REQ_QUITPARTY { CharacterIdx = Friend.m_Idx };
		Leave.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_QUITPARTY;
		Friend.Send(Leave);
		LoginJobs.Until(() => Global.PartyMgr.IsParty == false && Boot.Find("LeftPartyWindow") == null);
	}

	/// <summary>
	/// Waits for nothing after OK, so callers poll for the result.
	/// </summary>
	static void AddFriend(string Name)
	{
		LoginJobs.Click("MessengerWindow/Use");
		LoginJobs.Type("MsgBoxEdit/Input", Name);
		LoginJobs.Click("MsgBoxEdit/OK");
	}

	// The hero menu's messenger: the friend list first.
	static void ShowMessenger()
	{
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/MessengerButton");
		LoginJobs.WaitFor("MessengerWindow/Use");
	}

	static CFriendListCell FriendCell(string Name)
	{
		return Boot.Find("MessengerWindow/List/Grid").GetComponentsInChildren<CFriendListCell>().FirstOrDefault(c => c.m_CharNameLabel.text == Name);
	}

	[Fact]
	public void FriendsAddedByNameWithTheirOnlineStateAndDeleted()
	{
		ToTown();
		// Creates Pal's character and logs it out again, so Pal can be added while offline.
		Join("Pal").Dispose();
		Join("Friend");
		ShowMessenger();
		Assert.Equal("Messenger", LoginJobs.Label("HeroMenuWindow/WindowBack/Top/Title"));
		// The unknown name adds nothing: only Friend and Pal appear in FriendList below.
		AddFriend("Nobody");
		AddFriend("Friend");
		LoginJobs.Until(() => FriendCell("Friend") != null);
		AddFriend("Pal");
		LoginJobs.Until(() => FriendCell("Pal") != null);
		Assert.Equal(new[] { "Friend", "Pal" }, Global.FriendMgr.FriendList.Select(f => f.szName));
		Assert.Equal(("Online", "Offline", "2/50"), (FriendCell("Friend").m_LoginStateLabel.text, FriendCell("Pal").m_LoginStateLabel.text, LoginJobs.Label("MessengerWindow/Count")));

		// Same user id as before, so Pal's state flips to Online while the messenger stays open.
		Peer Pal = Join("Pal");
		LoginJobs.Until(() => FriendCell("Pal").m_LoginStateLabel.text == "Online");
		Pal.Dispose();
		LoginJobs.Until(() => FriendCell("Pal").m_LoginStateLabel.text == "Offline");

		// Each cell's Menu child opens the pop-up for that friend.
		UICamera.Click(FriendCell("Friend").transform.Find("Menu").gameObject);
		ClickEntry(3030);
		LoginJobs.Until(() => FriendCell("Friend") == null);
	}

	[Fact]
	public void SystemNoticesShowAsSystemLinesAndHeadline()
	{
		ToTown();
		LoginJobs.Until(() => Lines(Chat.m_SmallChatGrid).Contains("[Notice] Hero entered Town."));
		// After the entry notice arrives, the grid holds exactly the welcome line and that notice,
		// in that order.
		Assert.Equal(new[] { "[System] Welcome to Local.", "[Notice] Hero entered Town." }, Lines(Chat.m_SmallChatGrid));
		Assert.Equal("Welcome to Local.", LoginJobs.Label("SystemMsgWindow/HeadLineStartPos/HeadLine"));
		Join("Friend");
		LoginJobs.Until(() => Lines(Chat.m_SmallChatGrid).Contains("[Notice] Friend entered Town."));

		LoginJobs.Click("ChatWindow/Small/ChatBtn");
		LoginJobs.Click("ChatWindow/Small/ChatBtn");
		LoginJobs.Click("ChatWindow/Big/TabSystem");
		// The Big layout's System tab holds the same lines as the small grid.
		Assert.Equal(Lines(Chat.m_SmallChatGrid), Lines(Chat.m_BigChatGrid));
	}

	[Fact]
	public void BlockFromAChatLineDropsTheLinesAndInvitesAndIsKeptInTheFileAndTheFriendListIsPushedOnEntering()
	{
		ToTown();
		Peer Friend = Join("Friend");
		Friend.Chat(ECHAT_TYPE.ECHAT_TYPE_WORLD, "hi");
		LoginJobs.Until(() => Global.ChatMgr.GetWorldChatList().Count == 1);
		LoginJobs.Click("ChatWindow/Small/ChatBtn");
		LoginJobs.Click("ChatWindow/Small/ChatBtn");
		LoginJobs.Click("ChatWindow/Big/TabWorld");
		LoginJobs.ChatLineButton("Friend", 5);
		Assert.Equal("Block Friend?", LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		// The block is recorded locally at once, with no wait.
		Assert.True(Global.FriendMgr.IsBlockUser("Friend"));

		Friend.Chat(ECHAT_TYPE.ECHAT_TYPE_WORLD, "hi again");
		REQ_JOINPARTY Invite = new REQ_JOINPARTY();
		Invite.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_JOINPARTY;
		Invite.MemberInfo.Idx = Global.HERO.ObjectIdentity.m_Idx;
		Friend.Send(Invite);
		// Waiting for this answer runs client frames, which gives "hi again" time to arrive before
		// the checks below.
		Assert.Equal(-3203, Friend.Receive<ANS_JOINPARTY>(EPAKCETCMD.ANS_JOINPARTY).Item1.Header.Rtn);
		// The blocked player's second line adds nothing, so the world list still holds one entry.
		Assert.Single(Global.ChatMgr.GetWorldChatList());
		Assert.Null(Global.NoticeMgr.GetNoticeAlarm(ENoticeAlarmType.PARTY));

		// A friend from a chat line's friend button comes back in the list pushed on entering the town again.
		Join("Pal").Chat(ECHAT_TYPE.ECHAT_TYPE_WORLD, "hello");
		LoginJobs.Until(() => Chat.m_BigChatGrid.GetComponentsInChildren<CChatMsgCell>().Any(c => c.m_CellText.text.Contains("[Pal]")));
		LoginJobs.ChatLineButton("Pal", 2);
		Assert.Equal("Add Pal as a friend?", LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => Global.FriendMgr.FriendList.Any(f => f.szName == "Pal"));

		// Leaving to character selection is what gets BlockList.txt checked next.
		LoginJobs.Click("SystemMenuWindow/Select");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitFor("SelectWindow/Start");
		// One line for the blocked Friend. Only the name field is asserted by meaning.
		Assert.Equal(new[] { "1,1,Friend" }, File.ReadAllLines(Util.CFilePath.GetApplicationPathForFile("BlockList.txt")));
		LoginJobs.Click("SelectWindow/Start");
		LoginJobs.WaitFor("SystemMenuWindow/Select");
		LoginJobs.Until(() => Global.FriendMgr.FriendList.Any(f => f.szName == "Pal"));	// the hero's info cleared the list
		ShowMessenger();
		LoginJobs.Click("MessengerWindow/TabBlock");
		// Blocked entries show "-" in place of an online state.
		Assert.Equal("-", FriendCell("Friend").m_LoginStateLabel.text);
		UICamera.Click(FriendCell("Friend").transform.Find("Menu").gameObject);
		ClickEntry(3031);
		Assert.False(Global.FriendMgr.IsBlockUser("Friend"));
		Assert.Null(FriendCell("Friend"));
	}

	// A tap on the other player's character in the field targets it; the target window's button opens its menu.
	static void OpenMenuOn(string Name)
	{
		// The tap needs the character's collider, so this waits until that character exists with
		// its Unit loaded.
		LoginJobs.Until(() => Global.ObjectMgr.PCs.Values.Any(c => c.ObjectIdentity.m_Name == Name && c.Unit != null));
		Input.Tap(Global.ObjectMgr.PCs.Values.First(c => c.ObjectIdentity.m_Name == Name).Unit.GetComponentInChildren<Collider>());
		LoginJobs.Until(() => Global.HERO.GetTarget() != null && Global.HERO.GetTarget().ObjectIdentity.m_Name == Name);
		LoginJobs.WaitFor("TargetWindow/m_FunctionBtn");
		LoginJobs.Click("TargetWindow/m_FunctionBtn");
	}

	/// <summary>
	/// Labels in child order, compared exactly, so both the entries and their order are checked.
	/// </summary>
	static string[] Entries() { return Boot.Find("PopUpMenuWindow/Back").GetComponentsInChildren<CButtonControl>().Select(b => b.m_Label.text).ToArray(); }

	[Fact]
	public void PopUpMenuOnAnotherPlayerShowsInfoWhispersInvitesAddsAFriendAndBlocks()
	{
		ToTown();
		Peer Friend = Join("Friend");
		OpenMenuOn("Friend");
		Assert.Equal(new[] { "Info", "Whisper", "Add friend", "Block", "Invite to party" }, Entries());
		ClickEntry(669);
		LoginJobs.WaitFor("CharacterInfoWindow/m_InfoLabel");
		Assert.StartsWith("Friend\nLv.1", LoginJobs.Label("CharacterInfoWindow/m_InfoLabel").Replace("\r", ""));
		LoginJobs.Click("CharacterInfoWindow/Close");

		OpenMenuOn("Friend");
		ClickEntry(3004);
		// The whisper entry fills the big whisper input with the target's name and switches the
		// mode.
		Assert.Equal("Friend", Chat.m_BigWhisperInput.value);
		Assert.Equal("Whisper", Chat.m_BigInputModeLabel.text);

		OpenMenuOn("Friend");
		ClickEntry(670);
		LoginJobs.Click("MsgBox/Yes");
		Assert.Equal("Hero", Friend.Receive<REQ_JOINPARTY>(EPAKCETCMD.REQ_JOINPARTY).Item1.MemberInfo.szName);

		OpenMenuOn("Friend");
		ClickEntry(3022);
		LoginJobs.Until(() => Global.FriendMgr.IsFriend(Friend.m_Idx));
		OpenMenuOn("Friend");
		// Once Friend is a friend, Add friend and Block no longer appear in the menu.
		Assert.Equal(new[] { "Info", "Whisper", "Invite to party" }, Entries());
		LoginJobs.Click("PopUpMenuWindow/Close");
		Assert.Null(Boot.Find("PopUpMenuWindow/Back"));

		// Friend goes (it stood where the next one stands); a blocked player's menu keeps only its info (and a guild
		// invite, for a hero in a guild).
		Friend.Dispose();
		LoginJobs.Until(() => !Global.ObjectMgr.PCs.Values.Any(c => c.ObjectIdentity.m_Name == "Friend"));
		Peer Foe = Join("Foe");
		OpenMenuOn("Foe");
		ClickEntry(3029);
		Assert.True(Global.FriendMgr.IsBlockUser("Foe"));
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/GuildButton");
		// Waits for the waiting window to close before typing the guild name.
		LoginJobs.Until(() => !Global.WindowMgr.WaitingWindow.IsActive());
		LoginJobs.Type("GuildWindow/Create/Name", "Inviters");
		LoginJobs.Click("GuildWindow/Create/Submit");
		LoginJobs.Until(() => Global.GuildMgr.GuildInfo.HasValue);
		LoginJobs.Click("HeroMenuWindow/WindowBack/Top/CloseButton");
		OpenMenuOn("Foe");
		// After the block, the menu keeps Info, and Invite to guild appears because Hero now has a
		// guild.
		Assert.Equal(new[] { "Info", "Invite to guild" }, Entries());
		ClickEntry(3024);
		Assert.Equal("Inviters", Foe.Receive<REQ_INVITEGUILD>(EPAKCETCMD.REQ_INVITEGUILD).Item1.GuildName);
	}
}
