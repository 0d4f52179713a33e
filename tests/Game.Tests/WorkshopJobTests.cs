using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 20's jobs from the start, through the hero menu (or an item's info), the client's workshop, making and
/// alchemy windows and the game-server stand-in. The new character starts with a sword, armour, 10 potions, 3 craft
/// jewels and 20 ore; an enhancement takes 500 money and 2 ore, a decomposed item gives 3 ore.
/// </summary>
public class WorkshopJobTests : IDisposable
{
	const string MENU = "HeroMenuWindow/WindowBack/";
	const string SHOP = "ItemWorkshopWindow/";
	const string CELL = "InventoryWindow/List/Grid/InvenSlotCell/m_Back/ItemIcon2D";

	public void Dispose() { LoginJobs.StopClient(); }

	static void Until(Func<bool> Done)
	{
		for (int i = 0; i < 400 && !Done(); i++) Boot.Frames(1);
		Assert.True(Done());
	}

	// The home button, then the hero menu's button of a workshop page, making or alchemy.
	static void ShowMenu(string Button)
	{
		LoginJobs.ToTown();
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/" + Button);
	}

	static long Money() { return Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY); }

	[Fact]
	public void EnhanceRaisesTheSwordOneStepForItsOreAndMoney()
	{
		ShowMenu("EnhancedButton");
		Assert.Equal(Global.DataMgr.GetInterFaceText(202), LoginJobs.Label(MENU + "Top/Title"));
		Assert.Null(Boot.Find(SHOP + "Decompose/DecomposeBtn"));

		// The inventory shows the equipment tab; the sword goes on the page with its cost and next step.
		LoginJobs.Click(CELL);
		Assert.Equal("Short Sword", LoginJobs.Label(SHOP + "Enhanced/m_ItemInfoLabel"));
		Assert.Equal("500", LoginJobs.Label(SHOP + "Enhanced/m_EnhancedCostLabel"));
		Assert.Equal("20/2", LoginJobs.Label(SHOP + "Enhanced/NeedItemIconPos0/Icon2D/m_CountLabel"));
		Assert.Equal("+1", LoginJobs.Label(SHOP + "Enhanced/m_NextItemIconPos/Icon2D/m_TopTextLabel"));
		long Before = Money();

		LoginJobs.Click(SHOP + "Enhanced/EnhanceBtn");
		Until(() => LoginJobs.Label(SHOP + "Enhanced/m_ItemIconPos/Icon2D/m_TopTextLabel") == "+1");
		Assert.Equal(1, Global.ItemMgr.FindItem(32).GetEnhanced());
		Assert.Equal("18/2", LoginJobs.Label(SHOP + "Enhanced/NeedItemIconPos0/Icon2D/m_CountLabel"));
		Assert.Equal(Before - 500, Money());
		Assert.Null(Boot.Find("DirectorWindow/SuccessEffect"));
	}

	[Fact]
	public void DecomposeTakesTheSwordAndGivesOre()
	{
		ShowMenu("DecomposeButton");
		LoginJobs.Click(CELL);
		Assert.Equal("x 3", LoginJobs.Label(SHOP + "Decompose/List/Grid/DecomposeResultCell/m_ItemCountLabel"));
		Assert.Equal("Iron Ore", LoginJobs.Label(SHOP + "Decompose/List/Grid/DecomposeResultCell/m_ItemNameLabel"));

		LoginJobs.Click(SHOP + "Decompose/DecomposeBtn");
		Until(() => Global.ItemMgr.FindItem(32) == null && Global.ItemMgr.GetItemCount(4001) == 23);
		Until(() => Boot.Find(SHOP + "Decompose/List/Grid/DecomposeResultCell") == null);
		Assert.Equal("4 / 40", LoginJobs.Label("InventoryWindow/m_PageText"));
	}

	[Fact]
	public void MakingListsTheSupplyRecipeAndMakesAPotion()
	{
		ShowMenu("MakeButton");
		LoginJobs.Click("MakingWindow/WindowBack/Tab/Tab1");
		// The tab's first recipe is picked: the potion, its ore and its price.
		Assert.Equal("Healing Potion", LoginJobs.Label("MakingWindow/m_ItemName"));
		Assert.Equal("20/2", LoginJobs.Label("MakingWindow/Recipe/Item1/Icon2D/m_CountLabel"));
		Assert.Equal("100", LoginJobs.Label("MakingWindow/PriceIcon/m_CountLabel"));
		long Before = Money();

		LoginJobs.Click("MakingWindow/MakeBtn");
		Until(() => LoginJobs.Label("MakingWindow/Recipe/Item1/Icon2D/m_CountLabel") == "18/2");
		Assert.Equal(11ul, Global.ItemMgr.GetItemCount(2001));
		Assert.Equal(Before - 100, Money());
	}

	[Fact]
	public void AlchemyTurnsOreIntoACraftJewel()
	{
		ShowMenu("AlchemyButton");
		Assert.Null(Boot.Find("AlchemyWindow/List/Grid/AlchemyListCell"));
		LoginJobs.Click("AlchemyWindow/Tabs/Tab2");
		Assert.Equal(Global.DataMgr.GetInterFaceText(370), LoginJobs.Label("AlchemyWindow/List/Grid/AlchemyListCell/m_CheckLabel"));
		LoginJobs.Click("AlchemyWindow/List/Grid/AlchemyListCell/m_IconPos/Icon2D");
		Assert.Equal("Craft Jewel", LoginJobs.Label("AlchemyWindow/m_ItemNameLabel"));
		Assert.Equal("200", LoginJobs.Label("AlchemyWindow/PriceIcon/m_CountLabel"));
		long Before = Money();

		LoginJobs.Click("AlchemyWindow/m_AlchemyBtn");
		Until(() => Global.ItemMgr.GetItemCount(3001) == 4);
		Assert.Equal(15ul, Global.ItemMgr.GetItemCount(4001));
		Until(() => LoginJobs.Label("AlchemyWindow/m_ItemNameLabel") == "");
		Assert.Equal(Before - 200, Money());
	}
}
