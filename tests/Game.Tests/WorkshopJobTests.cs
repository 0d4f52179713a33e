using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The workshop jobs from the start, through the hero menu (or an item's info), the client's workshop, making and
/// alchemy windows and the game-server stand-in. The new character starts with a sword, armour, 10 potions, 3 craft
/// jewels and 20 ore; an enhancement takes 500 money and 2 ore, a decomposed item gives 3 ore.
/// </summary>
public class WorkshopJobTests : IDisposable
{
	const string MENU = "HeroMenuWindow/WindowBack/";
	const string SHOP = "ItemWorkshopWindow/";
	const string CELL = "InventoryWindow/List/Grid/InvenSlotCell/m_Back/ItemIcon2D";

	public void Dispose() { LoginJobs.StopClient(); }

	// The town, with the requests of the entry answered (a request sent under the net lock is dropped).
	static void ToTown()
	{
		LoginJobs.ToTown();
		LoginJobs.Until(() => !Global.NetworkMgr.IsNetLock());
	}

	// The home button, then the hero menu's button of a workshop page, making or alchemy.
	static void ShowMenu(string Button)
	{
		ToTown();
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/" + Button);
	}

	// The bag's icon of the item at that place, clicked.
	static void ClickItem(ushort SlotPos)
	{
		CItemIcon2D Icon = Array.Find(Boot.Find("InventoryWindow/List/Grid").GetComponentsInChildren<CItemIcon2D>(), i => i.m_Item != null && i.m_Item.m_SlotPos == SlotPos);
		UICamera.Click(Icon.gameObject);
		Boot.Frames(1);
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
		LoginJobs.Until(() => LoginJobs.Label(SHOP + "Enhanced/m_ItemIconPos/Icon2D/m_TopTextLabel") == "+1");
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
		LoginJobs.Until(() => Global.ItemMgr.FindItem(32) == null && Global.ItemMgr.GetItemCount(4001) == 23);
		LoginJobs.Until(() => Boot.Find(SHOP + "Decompose/List/Grid/DecomposeResultCell") == null);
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
		LoginJobs.Until(() => LoginJobs.Label("MakingWindow/Recipe/Item1/Icon2D/m_CountLabel") == "18/2");
		Assert.Equal(11ul, Global.ItemMgr.GetItemCount(2001));
		Assert.Equal(Before - 100, Money());
	}

	[Fact]
	public void AlchemyTurnsOreIntoACraftJewel()
	{
		ShowMenu("AlchemyButton");
		LoginJobs.Click("AlchemyWindow/Tabs/Tab2");
		Assert.Equal(Global.DataMgr.GetInterFaceText(370), LoginJobs.Label("AlchemyWindow/List/Grid/AlchemyListCell/m_CheckLabel"));
		LoginJobs.Click("AlchemyWindow/List/Grid/AlchemyListCell/m_IconPos/Icon2D");
		Assert.Equal("Craft Jewel", LoginJobs.Label("AlchemyWindow/m_ItemNameLabel"));
		Assert.Equal("200", LoginJobs.Label("AlchemyWindow/PriceIcon/m_CountLabel"));
		long Before = Money();

		LoginJobs.Click("AlchemyWindow/m_AlchemyBtn");
		LoginJobs.Until(() => Global.ItemMgr.GetItemCount(3001) == 4);
		Assert.Equal(15ul, Global.ItemMgr.GetItemCount(4001));
		LoginJobs.Until(() => LoginJobs.Label("AlchemyWindow/m_ItemNameLabel") == "");
		Assert.Equal(Before - 200, Money());
	}

	[Fact]
	public void CraftAttachesAJewelToTheSwordAndDetachesIt()
	{
		ShowMenu("CraftButton");
		LoginJobs.Click(CELL);
		Assert.Equal("Short Sword", LoginJobs.Label(SHOP + "Craft/m_ItemName"));
		Assert.Null(Boot.Find(SHOP + "Craft/CraftSlotPos0/ItemIcon2D"));
		long Ian = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_IAN);

		// The jewel's info attaches it, for its price in Ian.
		LoginJobs.Click("InventoryWindow/WindowBack/Tab/Tab4");
		LoginJobs.Click(CELL);
		Assert.Equal(Global.DataMgr.GetInterFaceText(401), LoginJobs.Label("ItemToolTip/Buttons/Button2/m_Label"));
		LoginJobs.Click("ItemToolTip/Buttons/Button2");
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.Until(() => Boot.Find(SHOP + "Craft/CraftSlotPos0/ItemIcon2D") != null);
		Assert.Equal(3001, Global.ItemMgr.FindItem(32).GetOptionItem(0).Value.OptionItemId);
		Assert.Equal(2ul, Global.ItemMgr.GetItemCount(3001));
		Assert.Equal(Ian - 100, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_IAN));

		// The jewel's place on the page detaches it back to the bag.
		LoginJobs.Click(SHOP + "Craft/CraftSlotPos0/ItemIcon2D");
		Assert.Equal(Global.DataMgr.GetInterFaceText(402), LoginJobs.Label("ItemToolTip/Buttons/Button2/m_Label"));
		LoginJobs.Click("ItemToolTip/Buttons/Button2");
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.Until(() => Boot.Find(SHOP + "Craft/CraftSlotPos0/ItemIcon2D") == null);
		Assert.Equal(0, Global.ItemMgr.FindItem(32).GetOptionItem(0).Value.OptionItemId);
		Assert.Equal(3ul, Global.ItemMgr.GetItemCount(3001));
	}

	[Fact]
	public void TheSwordsUpgradeButtonOpensTheWorkshopMenuAndAPageWithTheSword()
	{
		ToTown();
		LoginJobs.Click("HeroStateWindow/m_HeroFaceBtn");
		LoginJobs.Click("InventoryWindow/WindowBack/Tab/Tab2");
		LoginJobs.Click(CELL);
		Assert.Equal(Global.DataMgr.GetInterFaceText(863), LoginJobs.Label("ItemToolTip/Buttons/Button0/m_Label"));
		LoginJobs.Click("ItemToolTip/Buttons/Button0");
		Assert.Null(Boot.Find("ItemToolTip/m_ItemName"));

		LoginJobs.Click("ItemWorkshopMenuWindow/EnhancedBtn");
		Assert.Equal("Short Sword", LoginJobs.Label(SHOP + "Enhanced/m_ItemInfoLabel"));
		Assert.Equal("+1", LoginJobs.Label(SHOP + "Enhanced/m_NextItemIconPos/Icon2D/m_TopTextLabel"));
	}

	[Fact]
	public void PolishFillsTheSwordsFirstAbilityPlaceForItsPrice()
	{
		ShowMenu("PolishingButton");
		LoginJobs.Click(CELL);
		Assert.Equal("Short Sword", LoginJobs.Label(SHOP + "Polishing/m_ItemName"));
		Assert.Equal("300", LoginJobs.Label(SHOP + "Polishing/MaterialIcon/m_CountLabel"));
		long Before = Money();

		LoginJobs.Click(SHOP + "Polishing/PolishingBtn");
		LoginJobs.Until(() => Global.ItemMgr.FindItem(32).GetPolishingAbilityCount() == 1);
		Assert.Equal(1, Global.ItemMgr.FindItem(32).GetPolishingAbility(EABILITY_NUM.EABILITY_NUM_SLOT0));
		Assert.Equal(Before - 300, Money());
		LoginJobs.Until(() => LoginJobs.Label(SHOP + "Polishing/m_AbilityLabel") != "");
	}

	[Fact]
	public void ReforgeFromTheSwordsWorkshopMenuFeedsItTheArmourForALevel()
	{
		ToTown();
		LoginJobs.Click("HeroStateWindow/m_HeroFaceBtn");
		LoginJobs.Click("InventoryWindow/WindowBack/Tab/Tab2");
		LoginJobs.Click(CELL);
		LoginJobs.Click("ItemToolTip/Buttons/Button0");
		LoginJobs.Click("ItemWorkshopMenuWindow/ReforgeBtn");
		Assert.Equal("Short Sword", LoginJobs.Label(SHOP + "Reforge/m_ItemName"));
		long Before = Money();

		// The next item picked in the bag is a material: its exp and price.
		ClickItem(33);
		Assert.Equal("200", LoginJobs.Label(SHOP + "Reforge/m_ReforgeGoldCostLabel"));
		LoginJobs.Click(SHOP + "Reforge/ReforgeBtn");
		LoginJobs.Until(() => Global.ItemMgr.FindItem(32).GetReforgeLev() == 1);
		Assert.Null(Global.ItemMgr.FindItem(33));
		Assert.Equal(Before - 200, Money());
	}

	[Fact]
	public void DescentGivesASecondSwordTheEnhancedSwordsStep()
	{
		// The sword enhanced to +2 (the enhance page's last step), a second sword from five potions.
		ShowMenu("EnhancedButton");
		LoginJobs.Click(CELL);
		LoginJobs.Click(SHOP + "Enhanced/EnhanceBtn");
		LoginJobs.Until(() => Global.ItemMgr.FindItem(32).GetEnhanced() == 1);
		LoginJobs.Click(SHOP + "Enhanced/EnhanceBtn");
		LoginJobs.Until(() => Global.ItemMgr.FindItem(32).GetEnhanced() == 2);
		LoginJobs.Click(MENU + "Top/BackButton");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/AlchemyButton");
		LoginJobs.Click("AlchemyWindow/List/Grid/AlchemyListCell/m_IconPos/Icon2D");
		LoginJobs.Click("AlchemyWindow/m_AlchemyBtn");
		// The bag's first free place (37) holds it.
		LoginJobs.Until(() => Global.ItemMgr.FindItem(37) != null);
		CItem Second = Global.ItemMgr.FindItem(37);
		Assert.Equal(1001, Second.m_ItemDefID);
		Assert.Equal(5ul, Global.ItemMgr.GetItemCount(2001));

		// On the descent page the +2 sword is the material, the new one the item; the ore pays.
		LoginJobs.Click(MENU + "Top/BackButton");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/DescentButton");
		ClickItem(32);
		LoginJobs.Click("ItemToolTip/Buttons/Button1");
		Assert.Equal("+2", LoginJobs.Label(SHOP + "Descent/m_MaterialItemIconPos/Icon2D/m_TopTextLabel"));
		Assert.Equal("16/1", LoginJobs.Label(SHOP + "Descent/m_NeedItemIconPos/Icon2D/m_CountLabel"));
		ClickItem(37);
		LoginJobs.Click("ItemToolTip/Buttons/Button3");
		Assert.Equal("Short Sword", LoginJobs.Label(SHOP + "Descent/m_ItemInfoLabel"));

		LoginJobs.Click(SHOP + "Descent/DescentBtn");
		LoginJobs.Until(() => Global.ItemMgr.FindItem(32) == null && Second.GetEnhanced() == 2);
		Assert.Equal(15ul, Global.ItemMgr.GetItemCount(4001));
		LoginJobs.Until(() => LoginJobs.Label(SHOP + "Descent/m_ItemInfoLabel") == "");
	}
}
