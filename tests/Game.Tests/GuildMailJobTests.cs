using System;
using System.Diagnostics;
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
/// What a second player (SocialJobTests' Peer) does in the guild jobs.
/// </summary>
public static class GuildPeer
{
	/// <summary>
	/// Sends the create request, then the recruit setting, and waits for each reply before the next
	/// step. The join state chosen here decides what a later Join gets: the tests that pass AUTO
	/// then take ANS_JOINGUILD, and the one that passes ACCEPT gets an application instead.
	/// </summary>
	public static void CreateGuild(this Peer Other, string Name, EGUILD_JOIN_STATE JoinState)
	{
		Other.Send(new REQ_CREATEGUILD { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_CREATEGUILD), GuildName = Name, RecruitMsg = "Welcome" });
		// A return of 0 is success; a name already taken fails the test here rather than later.
		Assert.Equal(0, Other.Receive<ANS_CREATEGUILD>(EPAKCETCMD.ANS_CREATEGUILD).Item1.Header.Rtn);
		// NeedCharLev 1 keeps the guild open to a new level 1 character.
		Other.Send(new REQ_SETGUILDRECRUIT { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_SETGUILDRECRUIT), JoinState = (byte)JoinState, NeedCharLev = 1 });
		// Waiting for the recruit broadcast means the setting is in place before the caller goes
		// on.
		Other.Receive<SYN_SETGUILDRECRUIT>(EPAKCETCMD.SYN_SETGUILDRECRUIT);
	}

	// Finds the guild by its name and asks to join it; the answer (ANS_JOINGUILD, or ANS_JOINWAITGUILD for an application).
	public static PACKET_HEADER Join(this Peer Other, string Guild, EPAKCETCMD Answer)
	{
		// A keyword search, so a name that is part of another guild's name can match more than one
		// guild.
		Other.Send(new REQ_GUILDLIST { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_GUILDLIST), SearchType = (byte)EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD, SearchKeyword = Guild });
		// Item1 of the reply is its header and Item2 reads the records after it; only the first
		// GUILDLIST record is read, so with several matches the first listed guild is the one
		// joined.
		ulong Idx = Other.Receive<ANS_GUILDLIST>(EPAKCETCMD.ANS_GUILDLIST).Item2.Read<GUILDLIST>().Idx;
		Other.Send(new REQ_JOINGUILD { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_JOINGUILD), GuildIdx = Idx });
		// Only the header of the expected answer is read; callers check its Rtn for success or for
		// the error code.
		return Other.Receive<PACKET_HEADER>(Answer).Item1;
	}
}

/// <summary>
/// The guild and mail jobs from the start, through the client's own windows and the game-server stand-in, as the Host's
/// typed commands run them (LoginJobs has the steps before): guild, mail, coupon, rankings. A second player is a
/// Peer.
/// </summary>
public class GuildMailJobTests : IDisposable
{
	/// <summary>
	/// Stopping the client here lets every test log in from the start.
	/// </summary>
	public void Dispose() { LoginJobs.StopClient(); }

	// In the town as a player past the new character's guide (which takes the home button and hides the big chat).
	static void ToTownPastTheGuide()
	{
		// The guide must be passed after entering the town, since it holds the home button and the
		// big chat that later steps use.
		LoginJobs.ToTown();
		LoginJobs.PastTheGuide();
	}

	// The hero menu (the right-top home button) and one of its buttons.
	static void HeroMenu(string Button)
	{
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/" + Button);
	}

	static void ShowGuild()
	{
		HeroMenu("GuildButton");
		// The guild data comes after the window opens; until the waiting window closes, its tabs
		// and fields are not filled.
		LoginJobs.Until(() => !Global.WindowMgr.WaitingWindow.IsActive());
	}

	// The entry of the open pop-up menu that shows Text.
	static void ClickMenu(uint Text)
	{
		LoginJobs.WaitFor("PopUpMenuWindow/Back");
		// Matches on the interface text table's string, so the entry is found whatever language
		// the table holds; First throws if no entry shows it.
		UILabel Entry = Boot.Find("PopUpMenuWindow/Back").GetComponentsInChildren<UILabel>().First(Label => Label.text == Global.DataMgr.GetInterFaceText(Text));
		// The label is a child of the clickable entry, so its parent gets the click.
		UICamera.Click(Entry.transform.parent.gameObject);
		// One frame lets the click's handler run before the caller checks what it opened.
		Boot.Frames(1);
	}

	// A guild window tab, once its list has come.
	static void Tab(int Index)
	{
		LoginJobs.Click("GuildWindow/Tab" + Index);
		// Each tab asks for its own list; waiting here keeps the caller from reading the previous
		// tab's data.
		LoginJobs.Until(() => !Global.WindowMgr.WaitingWindow.IsActive());
	}

	[Fact]
	public void CreateGuildRefusesATakenNameAndShowsTheNewGuild()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Rival"))
		{
			// The peer takes the name first, so the hero's attempt with the same name must be
			// refused.
			Other.CreateGuild("Rivals", EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO);
			LoginJobs.ToTown();
			ShowGuild();
			Assert.Equal(Global.DataMgr.GetInterFaceText(4007), LoginJobs.Label("GuildWindow/Tab0/Label"));

			LoginJobs.Type("GuildWindow/Create/Name", "Rivals");
			LoginJobs.Click("GuildWindow/Create/Submit");
			// The notice window may not be active yet, hence the null check before reading its
			// labels; the poll ends once one of them shows the taken-name error text.
			LoginJobs.Until(() => Global.WindowMgr.GetActiveWindow<CPopUpNoticeWindow>(EWINDOW_ID.PopUpNoticeWindow) != null && Global.WindowMgr.GetActiveWindow<CPopUpNoticeWindow>(EWINDOW_ID.PopUpNoticeWindow)
				.m_PopUpNoticePos.GetComponentsInChildren<UILabel>().Any(Label => Label.text == Global.DataMgr.GetErrorText((short)EERROR_CODE.EXISTS_GUILD_NAME)));
			// A refused create leaves the hero guildless and the create form still shown.
			Assert.Equal(0ul, Global.GuildMgr.GuildId);
			Assert.NotNull(Boot.Find("GuildWindow/Create/Submit"));

			LoginJobs.Type("GuildWindow/Create/Name", "Knights");
			LoginJobs.Click("GuildWindow/Create/Submit");
			// The member cell shows only once the new guild's own info has arrived, so the labels
			// below are read after it.
			LoginJobs.WaitFor("GuildWindow/MyInfo/List/Grid/GuildMemberCell");
			Assert.Equal("Knights", LoginJobs.Label("GuildWindow/MyInfo/m_GuildName"));
			Assert.Equal("Hero", LoginJobs.Label("GuildWindow/MyInfo/List/Grid/GuildMemberCell/m_MemberName"));
			Assert.Equal("Lv.1", LoginJobs.Label("GuildWindow/MyInfo/m_GuildLev"));
			Assert.Equal((ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER, Global.GuildMgr.MyPosition);
			// A master's leave button shows interface text 4019; a plain member's shows 4020, as
			// the later tests check.
			Assert.Equal(Global.DataMgr.GetInterFaceText(4019), LoginJobs.Label("GuildWindow/Leave/Label"));
		}
	}

	[Fact]
	public void GuildsAreRankedFoundAppliedToCancelledAndJoined()
	{
		LoginJobs.StartServer();
		using (Peer Closed = new Peer("Asker"))
		using (Peer Open = new Peer("Opener"))
		{
			// One guild takes applications and the other takes joins at once, so both answers can
			// be tried in one run.
			Closed.CreateGuild("Askers", EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_ACCEPT);
			Open.CreateGuild("Openers", EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO);
			LoginJobs.ToTown();
			ShowGuild();
			Tab(1);
			CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
			// At least two, since the ranking may hold other guilds besides these two.
			LoginJobs.Until(() => Guild.RankWin.m_Grid.DataList.Count >= 2);
			Assert.Contains(Guild.RankWin.m_Grid.DataList, Data => ((CGuildInfoCelldata)Data).m_GuildName == "Openers");

			Tab(2);
			// The default find list comes first; waiting for it keeps its arrival from being read
			// as the search's reply below.
			LoginJobs.Until(() => Guild.FindWin.m_Grid.DataList.Count > 0);
			LoginJobs.Type("GuildWindow/Find/Name", "Askers");
			LoginJobs.Click("GuildWindow/Find/Find");
			LoginJobs.Until(() => Guild.FindWin.m_Grid.DataList.Count == 1);
			LoginJobs.Click("GuildWindow/Find/List/Grid/GuildInfoCell/Join");
			LoginJobs.Click("MsgBox/Yes");
			// Applying to the guild that needs acceptance moves it out of the find list and into
			// the applied list, and the hero stays guildless.
			LoginJobs.Until(() => Guild.FindWin.m_Grid.DataList.Count == 0);
			Assert.Equal("Askers", LoginJobs.Label("GuildWindow/Find/SubScript/Grid/GuildInfoCell/m_GuildNameLabel"));
			Assert.Equal(0ul, Global.GuildMgr.GuildId);

			// The applied guild's join button takes the application back, and the guild returns to
			// the find list.
			LoginJobs.Click("GuildWindow/Find/SubScript/Grid/GuildInfoCell/Join");
			LoginJobs.Until(() => Guild.FindWin.m_Grid.DataList.Count == 1);

			LoginJobs.Type("GuildWindow/Find/Name", "Openers");
			LoginJobs.Click("GuildWindow/Find/Find");
			// The name is checked too, because the list already held one row, the earlier guild.
			LoginJobs.Until(() => Guild.FindWin.m_Grid.DataList.Count == 1 && ((CGuildInfoCelldata)Guild.FindWin.m_Grid.DataList[0]).m_GuildName == "Openers");
			LoginJobs.Click("GuildWindow/Find/List/Grid/GuildInfoCell/Join");
			LoginJobs.Click("MsgBox/Yes");
			LoginJobs.WaitFor("GuildWindow/MyInfo/m_GuildName");
			LoginJobs.Until(() => LoginJobs.Label("GuildWindow/MyInfo/m_GuildName") == "Openers");
			Assert.Equal((ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL, Global.GuildMgr.MyPosition);
			// The master's peer is told of the new member; reading it also keeps it from being
			// taken for a later packet.
			Open.Receive<SYN_JOINGUILD>(EPAKCETCMD.SYN_JOINGUILD);

			// A member's ranking tab finds by name: every guild of the reply is listed.
			Tab(2);
			// "ers" is part of both "Askers" and "Openers", so the reply holds exactly these two
			// guilds.
			LoginJobs.Type("GuildWindow/Rank/Guild/Name", "ers");
			LoginJobs.Click("GuildWindow/Rank/Guild/Find");
			LoginJobs.Until(() => Guild.RankWin.m_FindGrid.DataList.Count == 2);
		}
	}

	[Fact]
	public void HistoryListsWhatHappenedAndTheMasterDisbandsAMemberLeaves()
	{
		LoginJobs.StartServer();
		using (Peer Master = new Peer("Founder"))
		{
			Master.CreateGuild("Founders", EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO);
			LoginJobs.ToTown();
			ShowGuild();
			CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
			Tab(2);
			LoginJobs.Until(() => Guild.FindWin.m_Grid.DataList.Count > 0);
			LoginJobs.Type("GuildWindow/Find/Name", "Founders");
			LoginJobs.Click("GuildWindow/Find/Find");
			LoginJobs.Until(() => Guild.FindWin.m_Grid.DataList.Count == 1);
			LoginJobs.Click("GuildWindow/Find/List/Grid/GuildInfoCell/Join");
			LoginJobs.Click("MsgBox/Yes");
			LoginJobs.Until(() => Global.GuildMgr.GuildInfo.HasValue);

			Tab(3);
			// The history lists the newest first: the hero's joining at index 0, the guild's
			// creation at index 1.
			LoginJobs.Until(() => Guild.HistoryWin.m_Grid.DataList.Count == 2);
			Assert.Equal((ushort)EGUILD_HISTORY.EGUILD_HISTORY_ENTERMEMBER, ((CGuildHistoryCellData)Guild.HistoryWin.m_Grid.DataList[0]).m_Type);
			Assert.Equal("Hero", ((CGuildHistoryCellData)Guild.HistoryWin.m_Grid.DataList[0]).m_CharName);
			Assert.Contains(Guild.HistoryWin.m_Grid.GetComponentsInChildren<CGuildHistoryCell>(), Cell => Cell.m_HistoryLabel.text == "Hero joined the guild.");
			Assert.Equal((ushort)EGUILD_HISTORY.EGUILD_HISTORY_CREATEGUILD, ((CGuildHistoryCellData)Guild.HistoryWin.m_Grid.DataList[1]).m_Type);

			Assert.Equal(Global.DataMgr.GetInterFaceText(4020), LoginJobs.Label("GuildWindow/Leave/Label"));
			LoginJobs.Click("GuildWindow/Leave");
			LoginJobs.Click("MsgBox/Yes");
			LoginJobs.Until(() => Global.GuildMgr.GuildId == 0);
			// The master is told who left, by the hero's character index.
			Assert.Equal(Global.HERO.ObjectIdentity.m_Idx, Master.Receive<SYN_QUITGUILD>(EPAKCETCMD.SYN_QUITGUILD).Item1.CharacterIdx);
			LoginJobs.WaitFor("GuildWindow/Create/Submit");

			LoginJobs.Type("GuildWindow/Create/Name", "Leavers");
			LoginJobs.Click("GuildWindow/Create/Submit");
			// Both values are awaited, since the position and the guild id can arrive apart.
			LoginJobs.Until(() => Global.GuildMgr.MyPosition == (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER && Global.GuildMgr.GuildId != 0);
			LoginJobs.Click("GuildWindow/Leave");
			// The master's leave asks a different question (interface text 4102), and its yes
			// disbands the guild, so the id goes back to 0.
			Assert.Equal(Global.DataMgr.GetInterFaceText(4102), LoginJobs.Label("MsgBox/Text"));
			LoginJobs.Click("MsgBox/Yes");
			LoginJobs.Until(() => Global.GuildMgr.GuildId == 0);
			LoginJobs.WaitFor("GuildWindow/Create/Submit");
		}
	}

	[Fact]
	public void ManagementSetsTheRecruitAndTakesOrRefusesAnApplicant()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Applicant"))
		{
			LoginJobs.ToTown();
			ShowGuild();
			CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
			LoginJobs.Type("GuildWindow/Create/Name", "Managers");
			LoginJobs.Click("GuildWindow/Create/Submit");
			LoginJobs.Until(() => Global.GuildMgr.GuildInfo.HasValue);
			Tab(4);
			// A new guild's join type first shows interface text 4099.
			LoginJobs.Until(() => LoginJobs.Label("GuildWindow/Manage/m_JoinTypeLabel") == Global.DataMgr.GetInterFaceText(4099));

			LoginJobs.Click("GuildWindow/Manage/Edit");
			LoginJobs.Click("GuildWindow/Manage/EditBox/Accept2");
			// Raises the level limit from Lv.1 to Lv.2, as asserted below.
			LoginJobs.Click("GuildWindow/Manage/EditBox/LevUp");
			LoginJobs.Click("GuildWindow/Manage/EditBox/OK");
			LoginJobs.Until(() => Boot.Find("GuildWindow/Manage/EditBox") == null);
			// The guild lock is released once the answer has come, so the next guild request is
			// not blocked.
			Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.GUILD));
			Assert.Equal(Global.DataMgr.GetInterFaceText(4098), LoginJobs.Label("GuildWindow/Manage/m_JoinTypeLabel"));
			Assert.Equal("Lv.2", LoginJobs.Label("GuildWindow/Manage/m_LimitLevLabel"));
			LoginJobs.Type("GuildWindow/Manage/Recruit", "Come along");
			LoginJobs.Click("GuildWindow/Manage/RecruitOK");
			LoginJobs.Until(() => LoginJobs.Label("GuildWindow/Manage/m_RecruitLabel") == "Come along");
			Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.GUILD));

			// With the limit at Lv.2 the peer's join is refused with the join-condition error.
			Assert.Equal((short)EERROR_CODE.NOTENOUGH_JOIN_CONDITION, Other.Join("Managers", EPAKCETCMD.ANS_JOINGUILD).Rtn);
			LoginJobs.Click("GuildWindow/Manage/Edit");
			LoginJobs.Click("GuildWindow/Manage/EditBox/LevDown");
			LoginJobs.Click("GuildWindow/Manage/EditBox/OK");
			LoginJobs.Until(() => LoginJobs.Label("GuildWindow/Manage/m_LimitLevLabel") == "Lv.1");

			// Back at Lv.1, the join type set above turns the join into an application.
			Assert.Equal(0, Other.Join("Managers", EPAKCETCMD.ANS_JOINWAITGUILD).Rtn);
			LoginJobs.WaitFor("GuildWindow/Manage/List/Grid/GuildJounRequestCell/m_NameLabel");
			Assert.Equal("Applicant", LoginJobs.Label("GuildWindow/Manage/List/Grid/GuildJounRequestCell/m_NameLabel"));
			// Cancel refuses the applicant, which empties the request list.
			LoginJobs.Click("GuildWindow/Manage/List/Grid/GuildJounRequestCell/Cancel");
			LoginJobs.Until(() => Guild.MangeWin.m_Grid.DataList.Count == 0);

			Assert.Equal(0, Other.Join("Managers", EPAKCETCMD.ANS_JOINWAITGUILD).Rtn);
			LoginJobs.WaitFor("GuildWindow/Manage/List/Grid/GuildJounRequestCell/OK");
			LoginJobs.Click("GuildWindow/Manage/List/Grid/GuildJounRequestCell/OK");
			// Accepting a second application sends the applicant a join answer with the guild's
			// name.
			Assert.Equal("Managers", Other.Receive<ANS_JOINGUILD>(EPAKCETCMD.ANS_JOINGUILD).Item1.GuildName);
			// The new member may be listed online or offline, so both lists are searched.
			LoginJobs.Until(() => Global.GuildMgr.OffLineMembList.Concat(Global.GuildMgr.OnLineMembList).Any(Member => Member.szName == "Applicant"));
			LoginJobs.Until(() => Guild.MangeWin.m_Grid.DataList.Count == 0);
		}
	}

	[Fact]
	public void GuildEventContributionRaisesTheGuildOnceADay()
	{
		LoginJobs.ToTown();
		ShowGuild();
		CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
		LoginJobs.Type("GuildWindow/Create/Name", "Givers");
		LoginJobs.Click("GuildWindow/Create/Submit");
		LoginJobs.Until(() => Global.GuildMgr.GuildInfo.HasValue);
		Tab(1);
		Assert.Equal("Contribution", LoginJobs.Label("GuildWindow/Event/List/Grid/GuildEventCell/m_TitleLabel"));
		LoginJobs.Click("GuildWindow/Event/List/Grid/GuildEventCell/OK");
		LoginJobs.WaitFor("GuildWindow/Event/Contrib/List/Grid/GuildContribCell/Contrib");
		Assert.NotNull(Boot.Find("GuildWindow/Event/Contrib/m_flagPos/Flag1(Clone)"));
		// The contribution list holds two entries; the first is the free daily one.
		Assert.Equal(2, Guild.EventWin.m_ContribWin.m_Grid.DataList.Count);
		Assert.Equal("Free once a day.", LoginJobs.Label("GuildWindow/Event/Contrib/List/Grid/GuildContribCell/m_RewardExplain"));

		LoginJobs.Click("GuildWindow/Event/Contrib/List/Grid/GuildContribCell/Contrib");
		LoginJobs.WaitFor("MsgItemBox/Text");
		Assert.Equal(Global.DataMgr.GetInterFaceText(467), LoginJobs.Label("MsgItemBox/Text"));
		// The free contribution raises the guild's EXP by 10 and marks the day's contribution as
		// done.
		LoginJobs.Until(() => Global.GuildMgr.GuildInfo.Value.Exp == 10);
		Assert.Equal(1, Global.GuildMgr.ContribInfo.ContribState);
		// The button is disabled once the day's contribution is taken; that is the once-a-day rule
		// the test names.
		LoginJobs.Until(() => !Boot.Find("GuildWindow/Event/Contrib/List/Grid/GuildContribCell/Contrib").GetComponent<UIButton>().isEnabled);
		// The hero is the guild's only member, so Single holds, and its own contribution is the
		// same 10.
		Assert.True(Global.GuildMgr.OnLineMembList.Concat(Global.GuildMgr.OffLineMembList).Single().Contrib == 10);
	}

	[Fact]
	public void AnInviteFromAChatLineIsAcceptedAndTheGuildChatIsListedOnEntering()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Invitee"))
		{
			ToTownPastTheGuide();
			ShowGuild();
			LoginJobs.Type("GuildWindow/Create/Name", "Inviters");
			LoginJobs.Click("GuildWindow/Create/Submit");
			LoginJobs.Until(() => Global.GuildMgr.GuildInfo.HasValue);
			// Closes the hero menu so the chat window underneath can be used.
			LoginJobs.Click("HeroMenuWindow/WindowBack/Top/CloseButton");

			Other.Chat(ECHAT_TYPE.ECHAT_TYPE_WORLD, "any guild?");
			LoginJobs.Until(() => Global.ChatMgr.GetWorldChatList().Count == 1);
			LoginJobs.Click("ChatWindow/Small/ChatBtn");
			LoginJobs.Click("ChatWindow/Small/ChatBtn");
			LoginJobs.Click("ChatWindow/Big/TabWorld");
			LoginJobs.ChatLineButton("Invitee", 4);
			Assert.Equal("Invite Invitee to the guild?", LoginJobs.Label("MsgBox/Text"));
			LoginJobs.Click("MsgBox/Yes");
			// The invitation reaches the peer as a request that carries the guild's name and the
			// inviting hero's index.
			REQ_INVITEGUILD Invite = Other.Receive<REQ_INVITEGUILD>(EPAKCETCMD.REQ_INVITEGUILD).Item1;
			Assert.Equal(("Inviters", Global.HERO.ObjectIdentity.m_Idx), (Invite.GuildName, Invite.CharacterIdx));
			// The peer accepts by echoing the request's character and guild indexes with bAccept
			// set to 1.
			Other.Send(new ANS_INVITEGUILD { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_ANSINVITEGUILD), CharacterIdx = Invite.CharacterIdx, bAccept = 1, GuildIdx = Invite.GuildIdx });
			Assert.Equal("Inviters", Other.Receive<ANS_JOINGUILD>(EPAKCETCMD.ANS_JOINGUILD).Item1.GuildName);
			LoginJobs.Until(() => Global.GuildMgr.OnLineMembList.Concat(Global.GuildMgr.OffLineMembList).Any(Member => Member.szName == "Invitee"));

			Other.Chat(ECHAT_TYPE.ECHAT_TYPE_GUILD, "Hello guild");
			LoginJobs.Until(() => Global.ChatMgr.GetGuildChatList().Any(Chat => Chat.ChatMsg == "Hello guild"));
			// Entering a field sends the peer the guild chat kept so far, with the line it has
			// just said.
			REQ_ENTERMAP Enter = new REQ_ENTERMAP { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_ENTERMAP), FieldId = 1000 };
			Other.Send(Enter);
			Tuple<ANS_GUILDCHATLIST, CPacketReader> List = Other.Receive<ANS_GUILDCHATLIST>(EPAKCETCMD.ANS_GUILDCHATLIST);
			Assert.Equal(1, List.Item1.ChatNum);
			GUILD_CHAT_INFO Said = List.Item2.Read<GUILD_CHAT_INFO>();
			Assert.Equal(("Invitee", "Hello guild"), (Said.szName, Said.szChatMsg));
			Assert.Equal("Inviters", Global.HERO.ObjectIdentity.m_GuildName);
		}
	}

	[Fact]
	public void NoticeReachesTheMembersAndANewMemberIsListed()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Member"))
		{
			LoginJobs.ToTown();
			ShowGuild();
			CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
			LoginJobs.Type("GuildWindow/Create/Name", "Noticers");
			LoginJobs.Click("GuildWindow/Create/Submit");
			LoginJobs.Until(() => Global.GuildMgr.GuildInfo.HasValue);
			Assert.Equal(0, Other.Join("Noticers", EPAKCETCMD.ANS_JOINGUILD).Rtn);
			// The joined peer makes two members, shown against a limit of 20.
			LoginJobs.Until(() => Guild.MyInfoWin.m_Grid.DataList.Count == 2);
			Assert.Equal("Members 2/20", LoginJobs.Label("GuildWindow/MyInfo/m_GUildMember"));

			LoginJobs.Type("GuildWindow/MyInfo/Notice", "Meet at noon");
			LoginJobs.Click("GuildWindow/MyInfo/NoticeOK");
			LoginJobs.Until(() => Guild.MyInfoWin.m_GuildNoticeInput.value == "Meet at noon");
			// The notice is broadcast to the other member as well as stored in the hero's guild
			// info.
			Assert.Equal("Meet at noon", Other.Receive<SYN_SETGUILDNOTICE>(EPAKCETCMD.SYN_SETGUILDNOTICE).Item1.szNotice);
			Assert.Equal("Meet at noon", Global.GuildMgr.GuildInfo.Value.Notice);
		}
	}

	[Fact]
	public void AMembersPopUpChangesItsPositionExpelsItAndHandsTheGuildOver()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Deputy"))
		{
			LoginJobs.ToTown();
			ShowGuild();
			CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
			LoginJobs.Type("GuildWindow/Create/Name", "Deputies");
			LoginJobs.Click("GuildWindow/Create/Submit");
			LoginJobs.Until(() => Global.GuildMgr.GuildInfo.HasValue);
			// Member info is cast to a nullable so that FirstOrDefault gives null when the peer is
			// not in either list.
			Func<GUILDMEMBER_INFO?> Deputy = () => Global.GuildMgr.OnLineMembList.Concat(Global.GuildMgr.OffLineMembList).Where(m => m.szName == "Deputy").Cast<GUILDMEMBER_INFO?>().FirstOrDefault();
			Action Open = () =>
			{
				// The peer must be both in the member lists and in the window's grid before its
				// cell can be clicked.
				LoginJobs.Until(() => Deputy() != null && Guild.MyInfoWin.m_Grid.DataList.Count == 2);
				UICamera.Click(Guild.MyInfoWin.m_Grid.GetComponentsInChildren<GuildMemberCell>().First(Cell => Cell.m_MemberName.text == "Deputy").gameObject);
				Boot.Frames(1);
			};

			Assert.Equal(0, Other.Join("Deputies", EPAKCETCMD.ANS_JOINGUILD).Rtn);
			Open();
			// Menu entry 4150 raises the peer to sub-master.
			ClickMenu(4150);
			LoginJobs.Click("MsgBox/Yes");
			LoginJobs.Until(() => Deputy().Value.Position == (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_SUBMASTER);

			Open();
			ClickMenu(4024);
			// The expel confirmation fills the member's name into interface text 4118.
			Assert.Equal(string.Format(Global.DataMgr.GetInterFaceText(4118), "Deputy"), LoginJobs.Label("MsgBox/Text"));
			LoginJobs.Click("MsgBox/Yes");
			// The expelled peer gets a quit answer marked as rejected, and drops out of the member
			// lists.
			Assert.Equal(1, Other.Receive<ANS_QUITGUILD>(EPAKCETCMD.ANS_QUITGUILD).Item1.bReject);
			LoginJobs.Until(() => Deputy() == null);

			Assert.Equal(0, Other.Join("Deputies", EPAKCETCMD.ANS_JOINGUILD).Rtn);
			Open();
			// Menu entry 4023 hands the guild over: the hero becomes a plain member and the peer
			// the master.
			ClickMenu(4023);
			LoginJobs.Click("MsgBox/Yes");
			LoginJobs.Until(() => Global.GuildMgr.MyPosition == (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL);
			LoginJobs.Until(() => Deputy().Value.Position == (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER);
			// The leave button switches to the plain member's text once the hand-over has come
			// through.
			LoginJobs.Until(() => LoginJobs.Label("GuildWindow/Leave/Label") == Global.DataMgr.GetInterFaceText(4020));
		}
	}

	[Fact]
	public void MailIsReadItsItemReachesTheBagAndANewMailArrives()
	{
		LoginJobs.ToTown();
		HeroMenu("PostButton");
		LoginJobs.WaitFor("MailBoxWIndow/Reward/Item0/Icon2D");
		Assert.Equal("Welcome", LoginJobs.Label("MailBoxWIndow/m_MailSubject"));
		// The welcome mail carries one item, which the receive below adds to the bag as one more
		// potion (itemdef 2001).
		Assert.Equal("1", LoginJobs.Label("MailBoxWIndow/Reward/Item0/Icon2D/m_CountLabel"));

		uint Potions = Global.ItemMgr.GetItemCount(2001);
		LoginJobs.Click("MailBoxWIndow/Recv");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => Global.ItemMgr.GetItemCount(2001) == Potions + 1);
		// The received mail is removed from the list, which is then empty.
		LoginJobs.Until(() => Boot.Find("MailBoxWIndow/List/Grid/MailCell") == null);
	}

	// Two more mails come as the coupons' gifts (ANS_ADDPOST); the first one opened is deleted, receive all takes the rest.
	[Fact]
	public void MailIsDeletedAndReceiveAllTakesTheRest()
	{
		ToTownPastTheGuide();
		// The event window is left once the day's attendance is claimed (its tabs claim it as they open).
		LoginJobs.Click("BottomWindow/AttendBtn");
		LoginJobs.Until(() => Global.AttendanceMgr.IsRecved(1, 0));
		LoginJobs.Click("EventWindow/Btns/Btn4");
		LoginJobs.Until(() => !Global.AttendanceMgr.IsRecv());
		LoginJobs.Click("EventWindow/Btns/Btn5");
		foreach (string Serial in new[] { "GIFT-1", "GIFT-2" })
		{
			LoginJobs.Type("EventWindow/Coupon/Input", Serial);
			LoginJobs.Click("EventWindow/Coupon/Send");
			LoginJobs.WaitFor("MsgBox/OK");
			LoginJobs.Click("MsgBox/OK");
		}
		// The coupon gifts arrive as new mail; the mail box is opened only after this, so its list
		// holds them.
		LoginJobs.Until(() => Global.PostMgr.NewPost);
		LoginJobs.Click("HeroMenuWindow/WindowBack/Top/BackButton");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/PostButton");
		UIReuseGrid Mails = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow).m_Grid;
		// Three mails: the welcome mail first, then the two coupon gifts.
		LoginJobs.Until(() => Mails.MaxCellData == 3 && LoginJobs.Label("MailBoxWIndow/m_MailSubject") == "Welcome");

		uint Potions = Global.ItemMgr.GetItemCount(2001);
		LoginJobs.Click("MailBoxWIndow/Remove");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => Mails.MaxCellData == 2 && LoginJobs.Label("MailBoxWIndow/m_MailSubject") == "Coupon");
		// Deleting the open welcome mail drops its item instead of giving it.
		Assert.Equal(Potions, Global.ItemMgr.GetItemCount(2001));

		LoginJobs.Click("MailBoxWIndow/RecvAll");
		LoginJobs.Click("MsgBox/Yes");
		// The two remaining mails raise the potion count by 2 in all and leave the list empty.
		LoginJobs.Until(() => Mails.MaxCellData == 0 && Global.ItemMgr.GetItemCount(2001) == Potions + 2);
	}

	[Fact]
	public void CouponIsTakenOnceAndItsGiftArrivesAsANewMail()
	{
		ToTownPastTheGuide();
		HeroMenu("EventButton");
		LoginJobs.Click("EventWindow/Btns/Btn5");
		LoginJobs.Click("EventWindow/Coupon/Send");
		// Sending an empty serial gets nothing from the server and leaves the send button enabled.
		Assert.True(Boot.Find("EventWindow/Coupon/Send").GetComponent<UIButton>().isEnabled);

		LoginJobs.Type("EventWindow/Coupon/Input", "GIFT-2026");
		LoginJobs.Click("EventWindow/Coupon/Send");
		LoginJobs.WaitFor("MsgBox/Text");
		Assert.Equal(Global.DataMgr.GetInterFaceText(3950), LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/OK");
		// The gift shows both as new post and as a mail alarm with interface text 862.
		LoginJobs.Until(() => Global.PostMgr.NewPost && Global.NoticeMgr.GetNoticeAlarm(ENoticeAlarmType.MAIL) != null
			&& Global.NoticeMgr.GetNoticeAlarm(ENoticeAlarmType.MAIL).Any(Alarm => Alarm.m_NoticeMsg == Global.DataMgr.GetInterFaceText(862)));

		LoginJobs.Type("EventWindow/Coupon/Input", "GIFT-2026");
		LoginJobs.Click("EventWindow/Coupon/Send");
		LoginJobs.WaitFor("MsgBox/Text");
		// The same serial a second time is refused as already used.
		Assert.Equal(Global.DataMgr.GetErrorText((short)EERROR_CODE.ALREADYUSED_COUPON), LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/OK");
	}

	[Fact]
	public void RankingsListTheCharactersTheStandInHolds()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Ranker"))
		{
			LoginJobs.ToTown();
			HeroMenu("RankButton");
			LoginJobs.WaitFor("RankWindow/List/Grid/RankCell/m_NameLabel");
			CRankWindow Rank = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);
			Assert.True(Rank.PageSize > 0);
			// Drags the list to its end until a drag adds no rows; each drag may ask for the next
			// page. For example, 10 rows then 10 again ends the loop.
			for (int Count = 0; Count != Rank.m_Grid.DataList.Count; )
			{
				Count = Rank.m_Grid.DataList.Count;
				Rank.m_Grid.SetDragAmount(1f);
				Boot.Frames(1);
				// The next page comes through the waiting window; until it closes, the row count
				// is not final.
				LoginJobs.Until(() => !Global.WindowMgr.WaitingWindow.IsActive());
			}
			Assert.Contains(Rank.m_Grid.DataList, Data => ((CRankCellData)Data).szName == "Ranker");
			// FindIndex is zero-based, so the rank label shows Mine + 1.
			int Mine = Rank.m_Grid.DataList.FindIndex(Data => ((CRankCellData)Data).Idx == Global.HERO.ObjectIdentity.m_Idx);
			Assert.Equal(string.Format(Global.DataMgr.GetInterFaceText(348), Mine + 1), LoginJobs.Label("RankWindow/m_MyRankLabel"));

			LoginJobs.Click("RankWindow/Tab2");
			// No one has a dungeon ranking yet, so that tab's list is empty and already at its
			// last page.
			LoginJobs.Until(() => Rank.m_Grid.DataList.Count == 0 && Rank.IsEndPage);
			Assert.Equal("Dungeon", LoginJobs.Label("RankWindow/m_TitleLabel"));
		}
	}
}
