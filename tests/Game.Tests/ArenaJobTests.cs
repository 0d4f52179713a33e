using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The arena from the start: the hero menu's arena button, the client's arena window and the game-server stand-in.
/// </summary>
public class ArenaJobTests : IDisposable
{
	const string ARENA = "ArenaWindow/";
	const ushort ARENA_ID = 2201;

	public void Dispose() { LoginJobs.StopClient(); }

	// The arena announced on entering: the hero's record and the ranking of the characters the stand-in holds, the
	// rewards tab, the opponents; a duel matches the arena dungeon, whose run (the stand-in's dungeon play) ends in the
	// arena's result; its exit brings the hero back to the opponents, and the won duel is booked: score, rank and record.
	[Fact]
	public void ArenaShowsTheRankingAndOpponentsAndADuelEndsInItsResult()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Other"))
		{
			LoginJobs.ToTown();
			Assert.True(Global.ArenaMgr.IsActiveArena);
			LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
			LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/ArenaButton");
			LoginJobs.WaitFor(ARENA + "Main/Ranking/Grid/ArenaRankCell/Name");
			CArenaWindow Win = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
			Assert.Equal("Arena", LoginJobs.Label("HeroMenuWindow/WindowBack/Top/Title"));
			Assert.Equal(new[] { "Other", "Hero" }, Win.m_ArenaRankGrid.DataList.Select(d => ((CArenaRankCellData)d).m_Info.szName).ToArray());
			Assert.EndsWith("Gear score 30", LoginJobs.Label(ARENA + "Main/Ranking/Grid/ArenaRankCell/Name"));
			Assert.Equal("Rank 2", LoginJobs.Label(ARENA + "Main/Rank"));
			Assert.Equal("1000 points", LoginJobs.Label(ARENA + "Main/Score"));
			Assert.Equal("Top 100%", LoginJobs.Label(ARENA + "Main/RankRate"));
			Assert.Equal("-", LoginJobs.Label(ARENA + "Main/Win"));

			LoginJobs.Click(ARENA + "Main/Tab1");
			Assert.Null(Boot.Find(ARENA + "Main/Ranking"));
			Assert.Equal("Week rank 1", LoginJobs.Label(ARENA + "Main/Reward1/Grid/ArenaRewardCell/Rank"));
			Assert.Equal("Duel ranks 2-10", LoginJobs.Label(ARENA + "Main/Reward2/Grid/ArenaRewardCell/Rank"));
			Assert.Equal("EXP x50", LoginJobs.Label(ARENA + "Main/Reward2/Grid/ArenaRewardCell/Name"));

			LoginJobs.Click(ARENA + "Main/MatchingStart");
			LoginJobs.WaitFor(ARENA + "Matching/Slot1/Name");
			Assert.Contains("Other", LoginJobs.Label(ARENA + "Matching/Slot1/Name"));
			Assert.EndsWith("Gear score 30", LoginJobs.Label(ARENA + "Matching/Slot1/Info"));
			Assert.Equal("Rank 1", LoginJobs.Label(ARENA + "Matching/Slot1/Rank"));
			Assert.False(Win.m_MatchingBtn[1].isEnabled);

			LoginJobs.Click(ARENA + "Matching/Slot1");
			Assert.Equal("Duel this opponent?", LoginJobs.Label("MsgBoxPoint/Text"));
			Assert.Equal("1", LoginJobs.Label("MsgBoxPoint/Value"));
			LoginJobs.Click("MsgBoxPoint/OK");
			LoginJobs.WaitFor("DungeonReadyWindow/Ready");
			LoginJobs.Click("DungeonReadyWindow/Ready");
			LoginJobs.WaitForField(ARENA_ID);
			LoginJobs.Wait(() => Boot.Find("ArenaResultWindow/Exit") != null, LoginJobs.HUNT_SECONDS);
			LoginJobs.WaitFor("ArenaResultWindow/Result/Icon1");
			Assert.Equal("100", LoginJobs.Label("ArenaResultWindow/Result/Icon1/Icon2D/m_CountLabel"));
			Assert.Equal("10", LoginJobs.Label("ArenaResultWindow/Result/Icon2/Icon2D/m_CountLabel"));

			// Out: back in the town, the arena's opponents again; back to the main panel: the duel booked.
			LoginJobs.Click("ArenaResultWindow/Exit");
			LoginJobs.WaitForField(1000);
			LoginJobs.WaitFor(ARENA + "Matching/Slot1/Name");
			LoginJobs.Click("HeroMenuWindow/WindowBack/Top/BackButton");
			Assert.Equal("1010 points", LoginJobs.Label(ARENA + "Main/Score"));
			Assert.Equal("Rank 1", LoginJobs.Label(ARENA + "Main/Rank"));
			Assert.Equal("1", LoginJobs.Label(ARENA + "Main/Win"));
			Assert.Equal("1", LoginJobs.Label(ARENA + "Main/Total"));
			Win = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
			Assert.Equal(new[] { "Hero", "Other" }, Win.m_ArenaRankGrid.DataList.Select(d => ((CArenaRankCellData)d).m_Info.szName).ToArray());
		}
	}

	// A duel left with the back key once it runs stops auto hunting at once, before the way back to the town.
	[Fact]
	public void ADuelLeftWhileItRunsStopsAutoHunting()
	{
		LoginJobs.StartServer();
		using (Peer Other = new Peer("Other"))
		{
			LoginJobs.ToTown();
			LoginJobs.PastTheGuide();
			LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
			LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/ArenaButton");
			LoginJobs.WaitFor(ARENA + "Main/Ranking/Grid/ArenaRankCell/Name");
			LoginJobs.Click(ARENA + "Main/MatchingStart");
			LoginJobs.WaitFor(ARENA + "Matching/Slot1/Name");
			LoginJobs.Click(ARENA + "Matching/Slot1");
			LoginJobs.Click("MsgBoxPoint/OK");
			LoginJobs.WaitFor("DungeonReadyWindow/Ready");
			LoginJobs.Click("DungeonReadyWindow/Ready");
			LoginJobs.WaitForField(ARENA_ID);
			LoginJobs.Until(() => Global.HERO.ObjectState.IsAutoHunting);
			Input.Press(KeyCode.Escape);
			LoginJobs.Click("MsgBox/Yes");
			Assert.False(Global.HERO.ObjectState.IsAutoHunting);
			LoginJobs.WaitForField(1000);
		}
	}

	// The ranking comes in pages of 20: dragged to its end, the twentieth row asks for the next page, which the stand-in
	// answers with the rest; a page past the end is refused.
	[Fact]
	public void ArenaRankingAsksForTheNextPageAtItsEnd()
	{
		LoginJobs.StartServer();
		Peer[] Others = Enumerable.Range(1, 20).Select(i => new Peer("Other" + i)).ToArray();
		try
		{
			LoginJobs.ToTown();
			LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
			LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/ArenaButton");
			CArenaWindow Win = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
			LoginJobs.Until(() => Win.m_ArenaRankGrid.DataList.Count == 20);
			UICamera.Press(Boot.Find(ARENA + "Main/Ranking"));
			UICamera.Drag(new Vector2(0f, 5000f));
			UICamera.Release();
			LoginJobs.Until(() => Win.m_ArenaRankGrid.DataList.Count == 21);
			Assert.Equal("Hero", ((CArenaRankCellData)Win.m_ArenaRankGrid.DataList[20]).m_Info.szName);
			Assert.Equal((ushort)1, Global.ArenaMgr.CurPage);
			Assert.False(Global.ArenaMgr.IsMaxPage);

			Global.ArenaMgr.ReqPage(40);
			LoginJobs.Until(() => Global.ArenaMgr.IsMaxPage);
			Assert.Equal(21, Win.m_ArenaRankGrid.DataList.Count);
		}
		finally { foreach (Peer Other in Others) Other.Dispose(); }
	}
}
