using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon jobs from the start, through the hero menu, the client's dungeon windows and the game-server stand-in.
/// </summary>
public class DungeonJobTests : IDisposable
{
	const string MENU = "HeroMenuWindow/WindowBack/";
	const string ENTER = "DungeonEnterWindow/";

	public void Dispose() { LoginJobs.StopClient(); }

	// The hero menu's dungeon button: the three tabs' dungeons with their levels and today's entries (a new hero's: none).
	static CDungeonEnterWindow ShowDungeon()
	{
		LoginJobs.ToTown();
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/DungeonButton");
		LoginJobs.WaitFor(ENTER + "Dungeon/Normal1");
		return Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
	}

	[Fact]
	public void DungeonListShowsTheTabsDungeonsAndTheEntriesOfToday()
	{
		CDungeonEnterWindow Win = ShowDungeon();

		Assert.Equal(Global.DataMgr.GetInterFaceText(924), LoginJobs.Label(MENU + "Top/Title"));
		Assert.Equal("Goblin Cave", LoginJobs.Label(ENTER + "Dungeon/Normal1/m_NameLabel"));
		Assert.Equal("0/3 today", LoginJobs.Label(ENTER + "Dungeon/Normal1/m_PointLabel"));
		Assert.True(Win.m_NormalBtn[0].m_Button.isEnabled);
		// Lv 10 is above the new hero's level: its button is off; a tab without a third dungeon has it off.
		Assert.Equal("Old Mine", LoginJobs.Label(ENTER + "Dungeon/Normal2/m_NameLabel"));
		Assert.False(Win.m_NormalBtn[1].m_Button.isEnabled);
		Assert.False(Win.m_NormalBtn[2].m_Button.isEnabled);
		Assert.Equal("10", LoginJobs.Label(ENTER + "Dungeon/Elite1/m_PointLabel"));

		LoginJobs.Click(ENTER + "Dungeon/Normal1");
		Assert.Equal("Goblin Cave", LoginJobs.Label(ENTER + "m_IndunName"));
		Assert.Equal("0/3 today", LoginJobs.Label(ENTER + "m_IndunCost"));
		Assert.Equal(3, Win.m_RewardGrid.DataList.Count);
		Assert.Equal("1 clears", LoginJobs.Label(ENTER + "Enter/ClearReward/Repeat1"));
		Assert.Null(Boot.Find(ENTER + "Enter/ClearReward/Complete1"));

		// Back closes the entry panel, then goes to the main menu, whose challenge button lists the challenge
		// that the table holds; the others are hidden.
		LoginJobs.Click(MENU + "Top/BackButton");
		Assert.Null(Boot.Find(ENTER + "Enter/OneEnter"));
		LoginJobs.Click(MENU + "Top/BackButton");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/ChallengeButton");
		LoginJobs.WaitFor(ENTER + "Challenge/Challenge1");
		Assert.Equal("Trial of Strength", LoginJobs.Label(ENTER + "Challenge/Challenge1/m_NameLabel"));
		Assert.Null(Boot.Find(ENTER + "Challenge/Challenge2"));
	}

	// The hard tab's dungeon has a price: its enter button asks for it in the price box; a new hero holds its most action
	// points (100), and its OK spends the 10 (90 left) and matches the dungeon: the ready check, then in.
	[Fact]
	public void PricedDungeonsEnterSpendsItsPrice()
	{
		ShowDungeon();
		Assert.Equal("/100", LoginJobs.Label(MENU + "Points/ActionPoint/Max"));
		LoginJobs.Until(() => LoginJobs.Label(MENU + "Points/ActionPoint") == "100");
		LoginJobs.Click(ENTER + "Dungeon/Tab1");
		LoginJobs.Click(ENTER + "Dungeon/Elite1");
		LoginJobs.Click(ENTER + "Enter/OneEnter");
		Assert.Equal("Enter for 10 Action Points?", LoginJobs.Label("MsgBoxPoint/Text"));

		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.WaitFor("DungeonReadyWindow/Ready");
		Assert.Equal(90, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACTION));
		LoginJobs.Click("DungeonReadyWindow/Ready");
		LoginJobs.WaitForField(2003);
		Assert.Equal(2003, (int)Global.SceneMgr.CurrentFieldID);
	}

	[Fact]
	public void DailyMissionPicksATargetAndIsSecuredForCrystals()
	{
		CDungeonEnterWindow Win = ShowDungeon();
		long Crystals = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL);
		LoginJobs.Click(ENTER + "Dungeon/Tab2");
		LoginJobs.Click(ENTER + "Dungeon/Chaos1");
		LoginJobs.Until(() => LoginJobs.Label(ENTER + "m_MissionProgressLabel") == "0 / 3");
		Assert.False(Win.m_MissionClearButton.m_Button.isEnabled);

		LoginJobs.Click(ENTER + "Enter/MissionRandom");
		LoginJobs.Until(() => Win.m_MissionClearButton.m_Button.isEnabled);
		Assert.Equal("50", LoginJobs.Label(ENTER + "m_MissionPointLabel"));
		Assert.Equal("10", LoginJobs.Label(ENTER + "m_MissionCountLabel"));

		LoginJobs.Click(ENTER + "Enter/MissionClear");
		Assert.Equal("Secure the mission for 50 Crystal?", LoginJobs.Label("MsgBoxPoint/Text"));
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.Until(() => LoginJobs.Label(ENTER + "m_MissionProgressLabel") == "1 / 3");
		Assert.Equal(Crystals - 50, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
		Assert.True(Win.m_MissionRandomButton.m_Button.isEnabled);
	}

	// In a field with PvP the hero state's PK button offers the modes; the state the stand-in holds comes back and
	// the other player in the field is told.
	[Fact]
	public void PvpModeChangesTheHeroStateAndTellsTheOthersInTheField()
	{
		LoginJobs.ToTown();
		Assert.Null(Boot.Find("HeroStateWindow/PkMode"));
		TravelJobTests.ToHuntingField();
		using (Peer Other = new Peer("Other"))
		{
			Other.Send(new PacketDef.REQ_MOVEWORLDMAP { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_MOVEWORLDMAP), FieldId = 1001 });
			Other.Receive<PacketDef.ANS_MOVEMAP>(PacketDef.EPAKCETCMD.ANS_MOVEMAP);
			Other.Send(new PacketDef.REQ_ENTERMAP { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_ENTERMAP), FieldId = 1001 });
			Other.Receive<PacketDef.ANS_ENTERMAP>(PacketDef.EPAKCETCMD.ANS_ENTERMAP);
			Assert.Equal("PK", LoginJobs.Label("HeroStateWindow/PkMode/Label"));

			LoginJobs.Click("HeroStateWindow/PkMode");
			LoginJobs.Click("HeroStateWindow/PkModeBack/Mode3");
			Assert.Null(Boot.Find("HeroStateWindow/PkModeBack/Mode3"));
			Assert.Equal(Global.HERO.ObjectIdentity.m_Id, Other.Receive<PacketDef.SYN_CHANGEPVPSTATE>(PacketDef.EPAKCETCMD.SYN_CHANGEPVPSTATE).Item1.Id);
			LoginJobs.Until(() => Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL);
			Assert.Equal("All PK", LoginJobs.Label("HeroStateWindow/PkMode/Label"));

			// A skill with no target takes the player near and is cast on him.
			LoginJobs.Click("BottomWindow/Skill1");
			Other.Receive<PacketDef.ANS_CHARACTERUSESKILL>(PacketDef.EPAKCETCMD.SYN_CHARACTERUSESKILL);
			Assert.Equal(Other.m_Idx, Global.HERO.GetTarget().ObjectIdentity.m_Idx);
		}
	}

	// In "All PK" with no other player near, auto-hunt looks for players first, then for monsters: away from the Slimes (out
	// of a skill's reach, within the hunt's search), it walks to one and takes it (its EXP).
	[Fact]
	public void AutoHuntInAllPkWithNoPlayerNearTakesASlime()
	{
		FieldPlayJobTests.ToHuntingField();
		UICamera.Press(Boot.Find("BottomWindow/Joystick"));
		UICamera.Drag(new Vector2(80, 0));
		LoginJobs.Until(() => Global.ObjectMgr.Monsters.Values.All(m => Vector3.Distance(m.Unit.ModelTransform.position, Global.HERO.Unit.ModelTransform.position) > 25f));
		UICamera.Release();
		LoginJobs.Click("HeroStateWindow/PkMode");
		LoginJobs.Click("HeroStateWindow/PkModeBack/Mode3");
		LoginJobs.Until(() => Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL);

		Assert.Equal("0%", LoginJobs.Label("HeroStateWindow/m_ExpLabel"));
		LoginJobs.Click("BottomWindow/AutoHunting");
		LoginJobs.Until(() => LoginJobs.Label("HeroStateWindow/m_ExpLabel") == "60%");
	}

	// The boss event's icon on the right-top HUD: its ranking of the characters that cleared the boss dungeon (none yet), and
	// its button to the challenge where the boss dungeon stands; the hero's clear (the hero hunts by itself) ranks it.
	[Fact]
	public void BossEventIconShowsTheRankingAndGoesToTheChallenge()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Other"))
		{
			LoginJobs.ToTown();
			LoginJobs.Click("RightTopWindow/WindowBack/Event Button");
			LoginJobs.Click("RightTopWindow/WindowBack/EventIcons/EventIndunIcon#2");
			LoginJobs.Until(() => Global.InDungeonMgr.GetDungeonRanking(2104) != null);
			CBossRankingWindow Ranking = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);
			Assert.Empty(Ranking.m_Grid.DataList);
			Assert.Equal("", LoginJobs.Label("BossRankingWindow/WindowBack/HeroRecord"));

			LoginJobs.Click("BossRankingWindow/WindowBack/Dungeon");
			Assert.Null(Boot.Find("BossRankingWindow/WindowBack/Dungeon"));
			Assert.Equal("Goblin King", LoginJobs.Label(ENTER + "m_IndunName"));
			Assert.Equal("Goblin King", LoginJobs.Label(ENTER + "Challenge/Challenge4/m_NameLabel"));

			LoginJobs.Click(ENTER + "Enter/OneEnter");
			LoginJobs.WaitFor("DungeonReadyWindow/Ready");
			LoginJobs.Click("DungeonReadyWindow/Ready");
			LoginJobs.WaitForField(2104);
			LoginJobs.Until(() => Boot.Find("DungeonWindow/Result/Box/Box1") != null, LoginJobs.HUNT_SECONDS);
			LoginJobs.Click("DungeonWindow/Result/Box/Box1");
			LoginJobs.Click("DungeonWindow/InputCollider");
			LoginJobs.Click("DungeonWindow/Exit/Button");
			LoginJobs.Click("MsgBox/Yes");
			LoginJobs.WaitForField(1000);
			LoginJobs.WaitFor(ENTER + "Enter/OneEnter");
			LoginJobs.Until(() => !Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON));
			LoginJobs.Click(MENU + "Top/CloseButton");
			LoginJobs.Click("RightTopWindow/WindowBack/EventIcons/EventIndunIcon#2");
			LoginJobs.WaitFor("BossRankingWindow/WindowBack/List/Grid/BossRankingCell/Name");
			Ranking = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);
			Assert.Equal(new[] { "Hero" }, Ranking.m_Grid.DataList.Select(d => ((CBossRankingData)d).m_RankName).ToArray());
			Assert.Contains("Rank 1", LoginJobs.Label("BossRankingWindow/WindowBack/HeroRecord"));
		}
	}
}

