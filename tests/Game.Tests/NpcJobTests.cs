using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs from the start: the town's NPCs (the merchant's talk, friendship and shop, the elder's quests),
/// achievements, attendance and the guide, as the Host's typed commands run them.
/// </summary>
public class NpcJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	const string MERCHANT = "Objects/Npc01.unity3d", ELDER = "Objects/Npc02.unity3d";
	const string MENU = "HeroMenuWindow/WindowBack/";

	// A tap on the NPC's model: the hero walks to it and asks to talk; its window opens.
	static void TalkTo(string Model)
	{
		LoginJobs.WaitFor(Model);
		Input.Tap(Boot.Find(Model).GetComponentInChildren<Collider>());
		LoginJobs.WaitFor("NpcWindow/Name");
	}

	static long Money { get { return Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY); } }

	[Fact]
	public void TalkToTheMerchantShowsHerWordsAndFunctions()
	{
		LoginJobs.ToTown();
		TalkTo(MERCHANT);

		Assert.Equal("Merchant Mira", LoginJobs.Label("NpcWindow/Name"));
		Assert.Equal("Welcome to town, traveller. What can I do for you?", LoginJobs.Label("NpcWindow/Text"));
		Assert.Equal("Shop", LoginJobs.Label("NpcWindow/MainBtns/Btn0/Label"));
		Assert.Equal("Friendship", LoginJobs.Label("NpcWindow/MainBtns/Btn1/Label"));
		Assert.Null(Boot.Find("NpcWindow/MainBtns/Btn2"));

		LoginJobs.Click("NpcWindow/Close");
		Assert.Null(Boot.Find("NpcWindow/Name"));
		Assert.Contains("[BottomWindow]", Boot.ScreenText());
	}

	[Fact]
	public void FriendshipTalkAndGiftsFillTheGaugeAndItsRewardBringsMoneyAndAToken()
	{
		LoginJobs.ToTown();
		TalkTo(MERCHANT);
		long Start = Money;
		LoginJobs.Click("NpcWindow/MainBtns/Btn1");
		Assert.Equal("Talk", LoginJobs.Label("NpcWindow/CommScroll/TypeName"));
		Assert.Equal("The town is quiet today.", LoginJobs.Label("NpcWindow/AstraText"));

		// A talk: +20, and the window turns to the gifts.
		LoginJobs.Click("NpcWindow/CommScroll/List/Grid/NpcCommCell");
		LoginJobs.WaitFor("NpcWindow/CommScroll/List/Grid/NpcCommCell/Explain01");
		Assert.Equal("+20", LoginJobs.Label("NpcWindow/CommProgress/Change"));
		Assert.Equal("Gift", LoginJobs.Label("NpcWindow/CommScroll/TypeName"));
		Boot.Frames(60);
		Assert.Equal("20", LoginJobs.Label("NpcWindow/CommProgress/Percent"));

		// A gift of 10 money: +50.
		LoginJobs.Click("NpcWindow/CommScroll/List/Grid/NpcCommCell");
		LoginJobs.Until(() => Money == Start - 10);
		Boot.Frames(60);
		Assert.Equal("70", LoginJobs.Label("NpcWindow/CommProgress/Percent"));

		// A second gift fills the gauge: the reward comes at once, 500 money and the merchant's token; the gauge starts again.
		LoginJobs.Click("NpcWindow/CommScroll/List/Grid/NpcCommCell");
		LoginJobs.Until(() => Global.BootyMgr.GetBooty(2101) != null);
		Assert.Equal(Start - 20 + 500, Money);
		Assert.Equal(1, Global.BootyMgr.GetBooty(2101).GetAmount());
	}

	// The number box asks how many (one by default); the goods go into the bag and their price from the money. The sell tab
	// takes bag items up (a click on each in the inventory), and the sale pays the price it shows.
	[Fact]
	public void ShopSellsGoodsForMoneyAndBuysBagItems()
	{
		LoginJobs.ToTown();
		TalkTo(MERCHANT);
		long Start = Money;
		LoginJobs.Click("NpcWindow/MainBtns/Btn0");
		LoginJobs.WaitFor("NpcStoreWindow/Scroll/List/Grid/StoreCell/Name");
		Assert.Null(Boot.Find("NpcWindow/Name"));
		Assert.Equal(new[] { "Red Potion", "Iron Ring" }, Boot.ScreenText().Split('\n').Where(l => l.Contains("StoreCell/Name")).Select(l => l.Split('"')[1]));
		Assert.Equal("50", LoginJobs.Label("NpcStoreWindow/Scroll/List/Grid/StoreCell/Price"));

		LoginJobs.Click("NpcStoreWindow/Scroll/List/Grid/StoreCell");
		Assert.Equal("Red Potion", LoginJobs.Label("NumberBox/Name"));
		LoginJobs.Click("NumberBox/Right");
		LoginJobs.Click("NumberBox/OK");
		LoginJobs.Until(() => Global.ItemMgr.GetItemCount(3050) == 2);
		Assert.Equal(Start - 100, Money);
		// More than the money held buys nothing.
		Global.NetworkMgr.ReqBuyItem(50001, 3051, 1, 999, 0);
		LoginJobs.Until(() => !Global.NetworkMgr.IsNetLock());
		Assert.Equal(0u, Global.ItemMgr.GetItemCount(3051));
		Assert.Equal(Start - 100, Money);

		LoginJobs.Click("NpcStoreWindow/Tab/Sell");
		Assert.Equal("Sell", LoginJobs.Label("NpcStoreWindow/Back"));
		foreach (ushort ItemId in new ushort[] { 3050, 1001 })
		{
			UICamera.Click(UnityEngine.Object.FindObjectsOfType<CItemIcon2D>().First(i => i.m_Item != null && i.m_Item.m_ItemDefID == ItemId).gameObject);
			Boot.Frames(1);
		}
		Assert.Equal("150", LoginJobs.Label("NpcStoreWindow/Icons/Gold"));
		LoginJobs.Click("NpcStoreWindow/SellBtn");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => Global.ItemMgr.GetItemCount(3050) == 0);
		Assert.Equal(0u, Global.ItemMgr.GetItemCount(1001));
		Assert.Equal(Start - 100 + 150, Money);
	}

	// The quest given by itself is tracked; a talk to the merchant counts nothing, the elder's (the NPC its step names) counts its
	// step once; he turns it in (its 100 EXP, a level up) and offers the next quest (go to a place), accepted after its text
	// pages; the quest log lists it.
	[Fact]
	public void QuestsAreTrackedTurnedInAtTheElderAndListedInTheLog()
	{
		LoginJobs.ToTown();
		const string CELL = "LeftQuestWindow/WindowBack/List/Grid/LeftQuestCell/";
		Assert.Contains("A Word with the Elder", LoginJobs.Label(CELL + "Name"));
		Assert.Equal("In progress", LoginJobs.Label(CELL + "State"));

		TalkTo(MERCHANT);
		LoginJobs.Click("NpcWindow/Close");
		Assert.Equal("In progress", LoginJobs.Label(CELL + "State"));

		TalkTo(ELDER);
		LoginJobs.Click("NpcWindow/Close");
		Assert.Equal("Done", LoginJobs.Label(CELL + "State"));
		TalkTo(ELDER);
		Assert.Equal(1, Global.QuestMgr.GetQuest(1).m_QuestInfo.Value.Progress);
		Assert.Equal("Elder Bran", LoginJobs.Label("NpcWindow/Name"));
		Assert.Equal("Ah, there you are! Welcome to town.", LoginJobs.Label("NpcWindow/Text"));
		Assert.Equal("100", LoginJobs.Label("NpcWindow/QuestReward/Reward0/Icon2D/m_CountLabel"));
		LoginJobs.Click("NpcWindow/SubBtns/Btn0");
		LoginJobs.Until(() => Global.HERO.ObjectInfo.m_Lev == 2);
		Assert.True(Global.QuestMgr.IsCompleteQuest(1));

		// The next quest's text, two pages: Next, then Accept.
		Assert.Equal("Could you help me with something?", LoginJobs.Label("NpcWindow/Text"));
		LoginJobs.Click("NpcWindow/SubBtns/Btn0");
		Assert.Equal("Go to the well south of the square, then come back.", LoginJobs.Label("NpcWindow/Text"));
		Assert.Equal("Accept", LoginJobs.Label("NpcWindow/SubBtns/Btn0/Label"));
		LoginJobs.Click("NpcWindow/SubBtns/Btn0");
		LoginJobs.Until(() => Global.QuestMgr.IsActiveQuest(2));
		LoginJobs.WaitFor(CELL + "Name");
		Assert.Contains("The Elder's Errand", LoginJobs.Label(CELL + "Name"));

		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/QuestButton");
		LoginJobs.Click("QuestWindow/List/Grid/QuestCell");
		Assert.Equal("[Sub] The Elder's Errand", LoginJobs.Label("QuestWindow/List/Grid/QuestCell/Name"));
		Assert.Equal("Go to the well(0/1)", LoginJobs.Label("QuestWindow/Subject"));
	}

	// The kill quest given by itself counts a kill of the hunting field's Slime (SYN_QUESTINFO); its tracker shows it.
	[Fact]
	public void AKillInTheHuntingFieldCountsTheKillQuestsStep()
	{
		FieldPlayJobTests.ToHuntingField();
		Assert.Equal(0, Global.QuestMgr.GetQuest(3).m_QuestInfo.Value.Progress);
		Input.Tap(Boot.Find("Monster01.unity3d").GetComponent<Collider>());
		LoginJobs.Until(() => Global.HERO.GetTarget() != null);
		CBaseObject Slime = Global.HERO.GetTarget();
		for (int Hit = 0; Hit < 2; Hit++)
		{
			LoginJobs.Until(() => Global.SkillMgr.GetHeroSkillLearnList(101).m_CoolTime < CSyncTimer.g_Instance.SystemTime && !Global.HERO.ObjectState.IsAttack);
			LoginJobs.Click("BottomWindow/Skill1");
			LoginJobs.Until(() => Slime.ObjectStatus.m_HP == 50 - 50 * Hit);
		}
		LoginJobs.Until(() => Global.QuestMgr.GetQuest(3).m_QuestInfo.Value.Progress == 1);
		Assert.Contains("Slay Slimes\n[#1/2]", Boot.ScreenText());
	}

	// The achievement done at the start is claimed once for its points; the points are exchanged for money.
	[Fact]
	public void AchievementIsClaimedOnceAndItsPointsExchanged()
	{
		LoginJobs.ToTown();
		long Start = Money;
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/AchieveButton");
		const string CELL = "AchieveWindow/Daily/List/Grid/AchieveDailyListCell/";
		LoginJobs.WaitFor(CELL + "Name");
		Assert.Equal("Enter the world 1 time(s)", LoginJobs.Label(CELL + "Name"));
		Assert.Equal("1 / 1", LoginJobs.Label(CELL + "ExpLabel"));
		Assert.Equal("Claim", LoginJobs.Label(CELL + "Move/Label"));
		Assert.Equal("0/10", LoginJobs.Label("AchieveWindow/Daily/Point"));
		Assert.False(Boot.Find("AchieveWindow/Daily/Exchange").GetComponent<UIButton>().isEnabled);

		LoginJobs.Click(CELL + "Move");
		LoginJobs.Until(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE) == 10);
		Assert.Equal("10/10", LoginJobs.Label("AchieveWindow/Daily/Point"));
		Assert.Null(Boot.Find(CELL + "Move"));
		// A second claim of the same process is refused by the stand-in.
		Global.NetworkMgr.ReqRewardAchieve(1, 1);
		LoginJobs.Until(() => !Global.NetworkMgr.IsNetLock());
		Assert.Equal(10, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE));

		LoginJobs.Click("AchieveWindow/Daily/Exchange");
		LoginJobs.Until(() => Money == Start + 10);
		Assert.Equal(0, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE));
	}

	// The bottom window's attendance button opens the hero menu's event window on the monthly attendance, which claims
	// today's reward: the first day is marked and its 100 money paid; the weekly tab claims its own (50).
	[Fact]
	public void AttendanceMarksTheDayClaimed()
	{
		LoginJobs.ToTown();
		long Start = Money;
		LoginJobs.Click("BottomWindow/AttendBtn");
		LoginJobs.WaitFor("EventWindow/Attendance/Fixed/Day0/Day");
		Assert.Equal("Monthly Attendance", LoginJobs.Label("EventWindow/Title"));
		LoginJobs.Until(() => Global.AttendanceMgr.IsRecved(1, 0));
		Assert.False(Global.AttendanceMgr.IsRecved(1, 1));
		Assert.NotNull(Boot.Find("EventWindow/Attendance/Fixed/Day0/Complete"));
		Assert.Null(Boot.Find("EventWindow/Attendance/Fixed/Day1/Complete"));
		Assert.Equal("x100", LoginJobs.Label("EventWindow/Attendance/Fixed/Day0/Amount"));
		LoginJobs.Until(() => Money == Start + 100);

		LoginJobs.Click("EventWindow/Btns/Btn4");
		Assert.Equal("Weekly Attendance", LoginJobs.Label("EventWindow/Title"));
		LoginJobs.Until(() => Global.AttendanceMgr.IsRecved(2, 0));
		Assert.Equal("Day 1", LoginJobs.Label("EventWindow/WeekAttendance/Day0/Title"));
		Assert.NotNull(Boot.Find("EventWindow/WeekAttendance/Day0/Complete"));
		Assert.Null(Boot.Find("EventWindow/WeekAttendance/Day1/Complete"));
		LoginJobs.Until(() => Money == Start + 150);
	}

	// While the guide runs it hooks the tracker: the tracker's arrow button folds it and the guide's arrow stands at that
	// button; unfolded, a click on the guide's quest reaches the guide (it takes its arrow away). At the elder's the guide's
	// arrow stands at his window's first button.
	[Fact]
	public void GuideArrowStandsAtTheTrackersButtonAndTheNpcsButtonAndTheTrackerReachesTheGuide()
	{
		LoginJobs.ToTown();
		LoginJobs.WaitFor("GuideWindow/Guid/Top/Open");
		LoginJobs.Click("GuideWindow/Guid/Top/Open");
		LoginJobs.Click("GuideWindow/Guid/NpcTalk/Next");
		LoginJobs.Click("GuideWindow/Guid/NpcTalk/Next");
		CGuideWindow Guide = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
		GameObject Arrow = Guide.m_GuidArrow.gameObject;
		Func<string, Vector3> At = Path => Boot.Find(Path).GetComponent<UIWidget>().CalculateBounds(Guide.m_BlockArea.transform).center;

		const string ONOFF = "LeftQuestWindow/Btn/LeftWinOnOffBtn";
		LoginJobs.Click(ONOFF);
		Assert.False(Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow).OnOff);
		Assert.True(Arrow.activeSelf);
		Assert.NotEqual(Vector3.zero, At(ONOFF));
		Assert.Equal(At(ONOFF), Arrow.transform.localPosition);
		LoginJobs.Click(ONOFF);
		LoginJobs.Until(() => Arrow.activeSelf);
		LoginJobs.Click("LeftQuestWindow/WindowBack/List/Grid/LeftQuestCell");
		Assert.False(Arrow.activeSelf);

		TalkTo(ELDER);
		const string BUTTON = "NpcWindow/SubBtns/Btn0/Background";
		LoginJobs.Until(() => Arrow.activeSelf);
		Assert.NotEqual(Vector3.zero, At(BUTTON));
		Assert.Equal(At(BUTTON), Arrow.transform.localPosition);
	}

	// A new character's guide: its button opens the guide NPC's pages, and their end saves the guide done (GD_<server>).
	// The hero menu's share button is locked below level 2; the first quest's level opens it.
	[Fact]
	public void GuideRunsForANewCharacterAndALockedContentOpensWithALevel()
	{
		LoginJobs.ToTown();
		LoginJobs.WaitFor("GuideWindow/Guid/Top/Open");
		LoginJobs.Click("GuideWindow/Guid/Top/Open");
		Assert.Equal("Welcome, hero! Elder Bran is waiting for you.", LoginJobs.Label("GuideWindow/Guid/NpcTalk/Label"));
		Assert.Equal("Next", LoginJobs.Label("GuideWindow/Guid/NpcTalk/Next/Label"));
		LoginJobs.Click("GuideWindow/Guid/NpcTalk/Next");
		Assert.Equal("Tap him to walk over and talk to him.", LoginJobs.Label("GuideWindow/Guid/NpcTalk/Label"));
		Assert.Equal("Close", LoginJobs.Label("GuideWindow/Guid/NpcTalk/Next/Label"));
		LoginJobs.Click("GuideWindow/Guid/NpcTalk/Next");
		Assert.Null(Boot.Find("GuideWindow/Guid/NpcTalk/Label"));
		CGuideData Saved = new CGuideData("GD_" + GlobalValue.ServerIdx);
		Saved.LoadData();
		Assert.Equal(1, Saved.GuideDefComplteID);

		const string LOCK = MENU + "MainMenuBtns/Btns/LinkButton/m_Lock";
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		Assert.NotNull(Boot.Find(LOCK));
		LoginJobs.Click(MENU + "Top/CloseButton");

		TalkTo(ELDER);
		LoginJobs.Click("NpcWindow/SubBtns/Btn0");
		LoginJobs.Until(() => Global.HERO.ObjectInfo.m_Lev == 2);
		LoginJobs.Click("NpcWindow/Close");
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		Assert.Null(Boot.Find(LOCK));
		Assert.NotNull(Boot.Find(MENU + "MainMenuBtns/Btns/LinkButton"));
		LoginJobs.Click(MENU + "Top/CloseButton");

		// The guide goes on to its last step, which ends it at level 3: the next quest done.
		Assert.NotNull(Global.GameMgr.m_GuideData);
		TalkTo(ELDER);
		Assert.Equal("Quest", LoginJobs.Label("NpcWindow/MainBtns/Btn0/Label"));
		LoginJobs.Click("NpcWindow/MainBtns/Btn0");
		Assert.Equal("The Elder's Errand", LoginJobs.Label("NpcWindow/Quest/List/Grid/NpcQuestCell/Label"));
		LoginJobs.Click("NpcWindow/Quest/List/Grid/NpcQuestCell");
		LoginJobs.Click("NpcWindow/SubBtns/Btn0");
		LoginJobs.Click("NpcWindow/SubBtns/Btn0");
		LoginJobs.Until(() => Global.QuestMgr.IsActiveQuest(2));
		// Its tracker cell walks the hero to the quest's place, which counts its step (ReqQuestProcess).
		LoginJobs.Click("LeftQuestWindow/WindowBack/List/Grid/LeftQuestCell");
		LoginJobs.Until(() => Global.QuestMgr.IsRewardStandby(2));
		TalkTo(ELDER);
		LoginJobs.Click("NpcWindow/SubBtns/Btn0");
		// Its 200 EXP: two levels of 100.
		LoginJobs.Until(() => Global.HERO.ObjectInfo.m_Lev == 4);
		Assert.Equal(0u, Global.HERO.ObjectInfo.m_Exp);
		LoginJobs.Until(() => Global.GameMgr.m_GuideData == null);
		Saved.LoadData();
		Assert.Equal(2, Saved.GuideDefComplteID);
	}
}
