using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 21's jobs from the start: the town's NPCs (the merchant's talk, friendship and shop, the elder's quests),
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

	static void WaitUntil(Func<bool> Done)
	{
		for (int i = 0; i < 400 && !Done(); i++) Boot.Frames(1);
		Assert.True(Done());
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
		WaitUntil(() => Money == Start - 10);
		Boot.Frames(60);
		Assert.Equal("70", LoginJobs.Label("NpcWindow/CommProgress/Percent"));

		// A second gift fills the gauge: the reward comes at once, 500 money and the merchant's token; the gauge starts again.
		LoginJobs.Click("NpcWindow/CommScroll/List/Grid/NpcCommCell");
		WaitUntil(() => Global.BootyMgr.GetBooty(2101) != null);
		Assert.Equal(Start - 20 + 500, Money);
		Assert.Equal(1, Global.BootyMgr.GetBooty(2101).GetAmount());
	}

	// The number box asks how many (one by default); the goods go into the bag and their price from the money. The sell tab
	// takes a bag item up (a click on it in the inventory), and the sale gives half the shop's price back.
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
		WaitUntil(() => Global.ItemMgr.GetItemCount(3050) == 2);
		Assert.Equal(Start - 100, Money);

		LoginJobs.Click("NpcStoreWindow/Tab/Sell");
		Assert.Equal("Sell", LoginJobs.Label("NpcStoreWindow/Back"));
		UICamera.Click(UnityEngine.Object.FindObjectsOfType<CItemIcon2D>().First(i => i.m_Item != null && i.m_Item.m_ItemDefID == 3050).gameObject);
		Boot.Frames(1);
		Assert.Equal("50", LoginJobs.Label("NpcStoreWindow/Icons/Gold"));
		LoginJobs.Click("NpcStoreWindow/SellBtn");
		LoginJobs.Click("MsgBox/Yes");
		WaitUntil(() => Global.ItemMgr.GetItemCount(3050) == 0);
		Assert.Equal(Start - 100 + 50, Money);
	}
}
