using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon play from the start: the dungeon list's entry, the ready check, the move to the dungeon server
/// (the game-server stand-in itself), the run, the clear and its reward box, and the way back.
/// </summary>
public class DungeonPlayJobTests : IDisposable
{
	const string ENTER = "DungeonEnterWindow/";
	const string DUNGEON = "DungeonWindow/";
	const ushort TOWN = 1000, GOBLIN_CAVE = 2001, MISSION = 2004, TEAM_BATTLE = 2107, GUILD_DEN = 2108;

	public void Dispose() { LoginJobs.StopClient(); }

	// The hero menu's dungeon button, the first normal dungeon, its enter button: the ready check shows (it hides the
	// other windows).
	static void EnterAlone()
	{
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/DungeonButton");
		LoginJobs.WaitFor(ENTER + "Dungeon/Normal1");
		LoginJobs.Click(ENTER + "Dungeon/Normal1");
		LoginJobs.Click(ENTER + "Enter/OneEnter");
		LoginJobs.WaitFor("DungeonReadyWindow/Ready");
	}

	[Fact]
	public void DungeonIsMatchedEnteredClearedRewardedAndLeft()
	{
		LoginJobs.ToTown();

		// The ready check's cancel ends the matching.
		EnterAlone();
		Assert.True(Global.InDungeonMgr.IsMatching);
		Assert.Equal("The dungeon is ready", LoginJobs.Label("DungeonReadyWindow/Title"));
		LoginJobs.Click("DungeonReadyWindow/Cancel");
		LoginJobs.Until(() => Global.InDungeonMgr.IsMatching == false);
		Assert.Null(Boot.Find("DungeonReadyWindow/Ready"));

		// Ready: the client moves to the dungeon server and loads the dungeon; the run starts with its timer.
		EnterAlone();
		LoginJobs.Click("DungeonReadyWindow/Ready");
		LoginJobs.WaitForField(GOBLIN_CAVE);
		Assert.True(Global.InDungeonMgr.IsInDun);
		LoginJobs.WaitFor(DUNGEON + "Exit/Button");
		Assert.Equal("Time left", LoginJobs.Label("TimerWindow/Back1/Text"));
		LoginJobs.Until(() => Global.ObjectMgr.Monsters.Values.Count(m => m != null && m.Unit != null) == 3);

		// The hero hunts by itself (its kills: level 2); the last monster down clears the dungeon: its EXP levels the hero
		// up, its result and the reward boxes, of which one is opened (a second is refused).
		LoginJobs.Until(() => Boot.Find(DUNGEON + "Result/Box/Box1") != null, LoginJobs.HUNT_SECONDS);
		Assert.Equal("Cleared", LoginJobs.Label(DUNGEON + "Result/Title"));
		Assert.Empty(Global.ObjectMgr.Monsters.Values.Where(m => m != null && m.Unit != null));
		Assert.Null(Boot.Find(DUNGEON + "Result/Exit"));
		LoginJobs.Until(() => Global.HERO.ObjectInfo.m_Lev == 3);
		LoginJobs.Click(DUNGEON + "Result/Box/Box1");
		LoginJobs.WaitFor(DUNGEON + "Result/Box/Icon1");
		LoginJobs.Click(DUNGEON + "Result/Box/Box2");
		LoginJobs.Until(() => Global.WindowMgr.GetActiveWindow<CPopUpNoticeWindow>(EWINDOW_ID.PopUpNoticeWindow)?.m_PopUpNoticePos
			.GetComponentsInChildren<UILabel>().Any(l => l.text == "The reward was already received.") == true);

		// Out: the hero stands in the town again, the dungeon's entry counted, its clear too (a new hero has none).
		LoginJobs.Click(DUNGEON + "InputCollider");
		LoginJobs.Click(DUNGEON + "Exit/Button");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitForField(TOWN);
		Assert.False(Global.InDungeonMgr.IsInDun);
		LoginJobs.WaitFor(ENTER + "Enter/OneEnter");
		LoginJobs.Until(() => Global.InDungeonMgr.GetClearCount(GOBLIN_CAVE) == 1);
		Assert.Equal(1u, Global.InDungeonMgr.GetEnterCount(GOBLIN_CAVE));
	}

	// The team battle opens from level 2: after the hunt the town's event icon asks to go; the battle's scores count the
	// monsters down for the hero's team, the last wins it, the result's exit brings the hero back.
	[Fact]
	public void TeamBattleIsOfferedMatchedScoredWonAndLeft()
	{
		LoginJobs.ToTown();
		Assert.Null(Boot.Find("MsgBox/Yes"));
		Global.NetworkMgr.ReqMoveWorldMap(1001);
		LoginJobs.WaitForField(1001);
		LoginJobs.Until(() => Global.ObjectMgr.Monsters.Values.Count(m => m != null && m.Unit != null) == 3);
		LoginJobs.Click("BottomWindow/AutoHunting");
		LoginJobs.Until(() => Global.HERO.ObjectInfo.m_Lev == 2, LoginJobs.HUNT_SECONDS);
		LoginJobs.Click("BottomWindow/AutoHunting");
		Global.NetworkMgr.ReqMoveWorldMap(TOWN);
		LoginJobs.WaitForField(TOWN);

		LoginJobs.WaitFor("MsgBox/Yes");
		Assert.Equal("The team battle is open. Go to it?", LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		Assert.Equal("Team Battle", LoginJobs.Label(ENTER + "m_IndunName"));
		LoginJobs.Click(ENTER + "Enter/OneEnter");
		LoginJobs.WaitFor("DungeonReadyWindow/Ready");
		Assert.True(Global.PvpMgr.IsPvpRequest);
		LoginJobs.Click("DungeonReadyWindow/Ready");
		LoginJobs.WaitForField(TEAM_BATTLE);
		LoginJobs.WaitFor("SkirmishStateWindow/WindowBack/Blue");
		LoginJobs.Until(() => LoginJobs.Label("SkirmishStateWindow/WindowBack/Red") == "0 [sub]/ 3");
		Assert.Equal("0 [sub]/ 3", LoginJobs.Label("SkirmishStateWindow/WindowBack/Blue"));

		LoginJobs.Click("BottomWindow/AutoHunting");
		LoginJobs.Until(() => Boot.Find("SkirmishWindow/Result/Exit") != null, LoginJobs.HUNT_SECONDS);
		Assert.Equal("3 [sub]/ 3", LoginJobs.Label("SkirmishStateWindow/WindowBack/Red"));
		Assert.Equal("X100", LoginJobs.Label("SkirmishWindow/Result/RewardCount"));
		LoginJobs.Click("SkirmishWindow/Result/Exit");
		LoginJobs.WaitForField(TOWN);
		Assert.False(Global.PvpMgr.IsPvp);
		Assert.Null(Boot.Find("SkirmishStateWindow/WindowBack"));
	}

	static int Monsters() { return Global.ObjectMgr.Monsters.Values.Count(m => m != null && m.Unit != null); }

	// The chaos tab's daily mission: the picked target (10 Slimes) stands in the mission dungeon; its clear counts the step.
	[Fact]
	public void MissionDungeonHoldsTheTargetAndItsClearCountsTheStep()
	{
		LoginJobs.ToTown();
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/DungeonButton");
		LoginJobs.WaitFor(ENTER + "Dungeon/Normal1");
		LoginJobs.Click(ENTER + "Dungeon/Tab2");
		LoginJobs.Click(ENTER + "Dungeon/Chaos1");
		LoginJobs.Until(() => LoginJobs.Label(ENTER + "m_MissionProgressLabel") == "0 / 3");
		LoginJobs.Click(ENTER + "Enter/MissionRandom");
		LoginJobs.Until(() => LoginJobs.Label(ENTER + "m_MissionCountLabel") == "10");
		LoginJobs.Click(ENTER + "Enter/MissionEnter");
		LoginJobs.WaitFor("DungeonReadyWindow/Ready");
		LoginJobs.Click("DungeonReadyWindow/Ready");
		LoginJobs.WaitForField(MISSION);
		LoginJobs.Until(() => Monsters() == 10);

		LoginJobs.Until(() => Boot.Find(DUNGEON + "Result/Box/Box1") != null, LoginJobs.HUNT_SECONDS);
		LoginJobs.Click(DUNGEON + "Result/Box/Box1");
		LoginJobs.Click(DUNGEON + "InputCollider");
		LoginJobs.Click(DUNGEON + "Exit/Button");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitForField(TOWN);
		LoginJobs.Until(() => Boot.Find(ENTER + "m_MissionProgressLabel") != null && LoginJobs.Label(ENTER + "m_MissionProgressLabel") == "1 / 3");
	}

	// A new guild's event list offers its den; there the dungeon window's summon button lists the guild boss, which comes
	// for its price; its fall clears the den and the list marks it.
	[Fact]
	public void GuildBossIsRecalledInTheGuildDenAndFalls()
	{
		LoginJobs.ToTown();
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/GuildButton");
		LoginJobs.Until(() => !Global.WindowMgr.WaitingWindow.IsActive());
		LoginJobs.Type("GuildWindow/Create/Name", "Hunters");
		LoginJobs.Click("GuildWindow/Create/Submit");
		LoginJobs.Until(() => Global.GuildMgr.GuildInfo.HasValue);
		LoginJobs.Click("GuildWindow/Tab1");
		LoginJobs.WaitFor("GuildWindow/Event/List/Grid/GuildEventCell/OK");
		UILabel Title = Boot.Find("GuildWindow/Event/List/Grid").GetComponentsInChildren<UILabel>().First(l => l.name == "m_TitleLabel" && l.text == "Guild Boss");
		UICamera.Click(Title.transform.parent.Find("OK").gameObject);
		Boot.Frames(1);
		Assert.Equal("Enter the guild den?", LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitForField(GUILD_DEN);
		LoginJobs.WaitFor(DUNGEON + "GuildSummon");
		Assert.Equal(0, Monsters());

		long Money = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY);
		LoginJobs.Click(DUNGEON + "GuildSummon");
		LoginJobs.WaitFor("GuildBossWindow/List/Grid/GuildBossCell/Name");
		Assert.Equal("Goblin Chief", LoginJobs.Label("GuildBossWindow/List/Grid/GuildBossCell/Name"));
		Assert.Equal("100", LoginJobs.Label("GuildBossWindow/List/Grid/GuildBossCell/Point"));
		LoginJobs.Click("GuildBossWindow/List/Grid/GuildBossCell");
		LoginJobs.Click("GuildBossWindow/Summon");
		Assert.Equal("Spend 100 Gold to summon Goblin Chief?", LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => Monsters() == 1);
		Assert.Null(Boot.Find("GuildBossWindow/Summon"));
		Assert.Equal(Money - 100, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY));
		Assert.Equal("Goblin Chief", Global.ObjectMgr.Monsters.Values.Single(m => m != null && m.Unit != null).ObjectIdentity.m_Name);

		LoginJobs.Click("BottomWindow/AutoHunting");
		LoginJobs.Until(() => Boot.Find(DUNGEON + "Result/Box/Box1") != null, LoginJobs.HUNT_SECONDS);
		LoginJobs.Click(DUNGEON + "GuildSummon");
		LoginJobs.WaitFor("GuildBossWindow/List/Grid/GuildBossCell/RewardRecv");
	}
}
