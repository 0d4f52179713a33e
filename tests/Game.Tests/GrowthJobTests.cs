/*
 * Drives the running client through its windows, one test per growth content. Every test first
 * reaches the town with LoginJobs.ToTown and then clicks paths of scene objects. It waits with
 * Until for the Global managers to take in the server's answer, and only then checks labels and
 * balances. All tests share the client and the Global state, so Dispose stops the client after
 * each test. Label paths name objects in the scene hierarchy, so renaming a window's objects
 * breaks the tests that use them.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The growth jobs (the hero's growth contents) from the start, through the client's own windows and the game-server
/// stand-in, as the Host's typed commands run them (LoginJobs has the steps before).
/// </summary>
public class GrowthJobTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for every test and disposes it afterwards, so the client is
	/// stopped between tests whether the test passed or failed.
	/// </summary>
	public void Dispose() { LoginJobs.StopClient(); }

	/// <summary>
	/// Joined with a button name: "WingButton" gives
	/// HeroMenuWindow/WindowBack/MainMenuBtns/Btns/WingButton.
	/// </summary>
	const string MENU = "HeroMenuWindow/WindowBack/MainMenuBtns/Btns/";

	// The right-top home button opens the hero menu's main menu; one of its content buttons.
	static void FromHeroMenu(string Button)
	{
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click(MENU + Button);
	}

	[Fact]
	public void WingWindowEquipsGrowsAndBuysAndWearsACostume()
	{
		LoginJobs.ToTown();
		// The hero starts with a grade 1 wing that is already worn, as the Take off label below
		// confirms.
		Assert.Equal(1, Global.HERO.Wing.m_WingDef.Value.Grade);
		FromHeroMenu("WingButton");
		Assert.Equal("Grade 1", LoginJobs.Label("WingWindow/WindowBack/Grade"));
		Assert.Equal("Take off", LoginJobs.Label("WingWindow/WindowBack/BtnEquip/Label"));

		LoginJobs.Click("WingWindow/WindowBack/BtnEquip");
		// The state changes only when the server's answer arrives, so the label is checked after
		// the wait and not straight after the click.
		LoginJobs.Until(() => Global.HERO.Wing.State == EWING_STATE.EWING_STATE_VISIBLE_OFF);
		Assert.Equal("Equip", LoginJobs.Label("WingWindow/WindowBack/BtnEquip/Label"));

		// The label reads held over needed: 20 ores held and 1 taken per growth. One growth
		// therefore leaves 19/1, while the grade stays 1.
		Assert.Equal("20/1", LoginJobs.Label("WingWindow/WindowBack/GrowingUpUI/GrowingUpOnOffUI/MaterialCount"));
		LoginJobs.Click("WingWindow/WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp");
		LoginJobs.Until(() => Global.HERO.Wing.CurExp == 1);
		Assert.Equal("Grade 1", LoginJobs.Label("WingWindow/WindowBack/Grade"));
		Assert.Equal("19/1", LoginJobs.Label("WingWindow/WindowBack/GrowingUpUI/GrowingUpOnOffUI/MaterialCount"));

		LoginJobs.Click("WingWindow/WindowBack/TabCostume");
		LoginJobs.Click("WingWindow/WindowBack/SelectCostumeUI/List/Grid/WingSlotCell");
		// The costume costs 100 crystals, so buying it takes the 1,000 balance to 900 once booty
		// 501 appears.
		Assert.Equal("100", LoginJobs.Label("WingWindow/WindowBack/CashUI/CashPriceUI/Cost"));
		LoginJobs.Click("WingWindow/WindowBack/CashUI/BtnBuyCash");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => Global.BootyMgr.GetBooty(501) != null);
		Assert.Equal(900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
		// While the costume tab is open, the same equip button wears the bought costume.
		LoginJobs.Click("WingWindow/WindowBack/BtnEquip");
		LoginJobs.Until(() => Global.HERO.Wing.CostumeID == 501);
		Assert.Equal("Take off", LoginJobs.Label("WingWindow/WindowBack/BtnEquip/Label"));

		// The second step fills the grade's EXP: grade 2.
		LoginJobs.Click("WingWindow/WindowBack/TabWing");
		LoginJobs.Click("WingWindow/WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp");
		LoginJobs.Until(() => Global.HERO.Wing.m_WingDef.Value.Grade == 2);
		Assert.Equal("Grade 2", LoginJobs.Label("WingWindow/WindowBack/Grade"));
		// The grade-up effect plays and ends; the screen takes touches again.
		LoginJobs.Until(() => Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask != 0);
	}

	// Without the material (the ore deleted) the growth offers the wing's price (wingdef PriceEx): OK grows it for 10 crystals.
	[Fact]
	public void WingGrowsForItsPriceWithoutTheMaterial()
	{
		LoginJobs.ToTown();
		LoginJobs.Click("HeroStateWindow/m_HeroFaceBtn");
		// Deletes the item in the first slot of the first inventory tab, then waits until no 4001
		// is held.
		LoginJobs.Click("InventoryWindow/WindowBack/Tab/Tab1");
		LoginJobs.Click("InventoryWindow/List/Grid/InvenSlotCell/m_Back/ItemIcon2D");
		LoginJobs.Click("ItemToolTip/Buttons/Delete");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => Global.ItemMgr.GetItemCount(4001) == 0);
		// The back button returns to the hero menu's main menu, so the wing button is clicked
		// there without going through the home button.
		LoginJobs.Click("HeroMenuWindow/WindowBack/Top/BackButton");
		LoginJobs.Click(MENU + "WingButton");

		LoginJobs.Click("WingWindow/WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp");
		Assert.Equal("There is no material. Grow the wings for this price?", LoginJobs.Label("MsgBoxPoint/Text"));
		Assert.Equal("10", LoginJobs.Label("MsgBoxPoint/Value"));
		// Accepting the price of 10 crystals grows the wing by one EXP and leaves 990 of the
		// 1,000.
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.Until(() => Global.HERO.Wing.CurExp == 1);
		Assert.Equal(990, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
	}

	[Fact]
	public void TransformWindowListsTheTransformsAndRegistersAnOwnedOne()
	{
		LoginJobs.ToTown();
		FromHeroMenu("TransformButton");
		// One transform is owned, at Lv.1, and it fills the first cell.
		Assert.Equal("Lv.1", LoginJobs.Label("TransformWindow/List/Grid/TransformCell/Level"));

		LoginJobs.Click("TransformWindow/List/Grid/TransformCell/SelectBtn");
		Assert.Equal("Take Stone Golem for the transform button?", LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		// The choice is done once the hero's info carries transform 540, the Stone Golem named in
		// the prompt.
		LoginJobs.Until(() => Global.HERO.ObjectInfo.m_TransformId == 540);
		Assert.Equal(540, Global.HERO.TransformMgr.TransformDef.Value.Id);
		// The chosen cell swaps its select button for the Selected mark.
		Assert.NotNull(Boot.Find("TransformWindow/List/Grid/TransformCell/Selected"));
		Assert.Null(Boot.Find("TransformWindow/List/Grid/TransformCell/SelectBtn"));
	}

	[Fact]
	public void AstraGoesOnASlotComesBackWithTheCharacterAndPlaysItsSkill()
	{
		LoginJobs.ToTown();
		FromHeroMenu("AstraButton");
		LoginJobs.Click("AstraWindow/List/Grid/AstraCell");
		Assert.Equal("Astra of Dawn", LoginJobs.Label("AstraWindow/ToolTip/Name"));
		LoginJobs.Click("AstraWindow/ToolTip/EquipBtn");
		// The astra goes on the window's Slot1, which the wait below reads as quick slot
		// EQUICK_SLOT_ASTRA2.
		LoginJobs.Click("AstraWindow/Slot1/Equip");
		Assert.Equal("1", LoginJobs.Label("AstraWindow/Slot1/Level"));
		Assert.NotNull(Boot.Find("AstraWindow/Slot1/Removal"));
		LoginJobs.Click("HeroMenuWindow/WindowBack/Top/CloseButton");
		// The hero menu is closed first, and the wait then holds until the quick slot shows astra
		// 520.
		LoginJobs.Until(() => Global.SlotMgr.GetAstra(EQUICK_SLOT.EQUICK_SLOT_ASTRA2) == 520);

		// The player starts the game again and signs in: the slot comes back, and the astra shows its skill on entering.
		string Saved = Environment.GetEnvironmentVariable("GAME_PERSISTENT");
		LoginJobs.StopClient(false);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT", Saved);
		// The sign-in is done step by step here: the notice, the login, the server list's only
		// cell, then the character's start.
		Boot.Start();
		LoginJobs.Click("WebNoticeWindow/Back");
		LoginJobs.WaitFor("LoginWindow/Login");
		LoginJobs.Click("LoginWindow/Login");
		LoginJobs.WaitFor("ServerSelectWindow/List/Grid/ServerSelectCell");
		LoginJobs.Click("ServerSelectWindow/List/Grid/ServerSelectCell");
		LoginJobs.Click("ServerSelectWindow/Select");
		LoginJobs.WaitFor("SelectWindow/Start");
		LoginJobs.Click("SelectWindow/Start");
		// Reaching the drama window means the field was entered with the astra still on its slot.
		LoginJobs.WaitFor("AstraDramaticWindow/StartPos/AstraDramatic");
		Assert.Equal(520, Global.SlotMgr.GetAstra(EQUICK_SLOT.EQUICK_SLOT_ASTRA2));
	}

	[Fact]
	public void TerritoryProducesCollectsUpgradesAndSells()
	{
		LoginJobs.ToTown();
		FromHeroMenu("CollectionButton");
		LoginJobs.WaitFor("TerritoryWindow/Map/Collection0");
		LoginJobs.Click("TerritoryWindow/Map/Collection0");
		LoginJobs.Click("TerritoryWindow/Info/Produce");
		// Production has ended once the territory's state is ETERRITORY_STATE_END; clicking the
		// building again collects the harvest.
		LoginJobs.Until(() => Global.TerritoryMgr.Get(0).Value.State == (int)ETERRITORY_STATE.ETERRITORY_STATE_END);
		LoginJobs.Click("TerritoryWindow/Map/Collection0");
		LoginJobs.Until(() => Global.BootyMgr.GetBooty(510) != null);
		// The harvest gives 3 of booty 510.
		Assert.Equal(3, Global.BootyMgr.GetBooty(510).GetAmount());
		Assert.Equal("Wheat", LoginJobs.Label("TerritoryWindow/Inventory/List/Grid/TerritorySlotCell/Name"));

		LoginJobs.Click("TerritoryWindow/Map/Collection0");
		// The upgrade uses one of the 3, leaving 2, and raises the territory to grade 2.
		LoginJobs.Click("TerritoryWindow/Info/Upgrade");
		LoginJobs.Until(() => Global.TerritoryMgr.Get(0).Value.Grade == 2);
		Assert.Equal(2, Global.BootyMgr.GetBooty(510).GetAmount());
		Assert.Equal("2", LoginJobs.Label("TerritoryWindow/Inventory/List/Grid/TerritorySlotCell/Icon/m_CountLabel"));

		// The balance before selling. One unit sells for 10, so the later checks are Money + 10
		// and, after the second sale, Money + 20.
		long Money = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY);
		LoginJobs.Click("TerritoryWindow/Inventory/List/Grid/TerritorySlotCell/Sell");
		LoginJobs.Type("NumberBox/Count", "1");
		LoginJobs.Click("NumberBox/OK");
		LoginJobs.Until(() => Global.BootyMgr.GetBooty(510).GetAmount() == 1);
		Assert.Equal(Money + 10, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY));
		Assert.Equal("1", LoginJobs.Label("TerritoryWindow/Inventory/List/Grid/TerritorySlotCell/Icon/m_CountLabel"));

		// A count past the number box's range is capped at what is held.
		LoginJobs.Click("TerritoryWindow/Inventory/List/Grid/TerritorySlotCell/Sell");
		// Typing 70000 is capped in the input to the 1 unit still held, so OK sells one more unit
		// for 10.
		LoginJobs.Type("NumberBox/Count", "70000");
		Assert.Equal("1", Boot.Find("NumberBox/Count").GetComponent<UIInput>().value);
		LoginJobs.Click("NumberBox/OK");
		LoginJobs.Until(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY) == Money + 20);
	}

	[Fact]
	public void RestedCharacterTakesItsRestExpOnEnteringAField()
	{
		LoginJobs.ToTown();
		// No rest EXP offer is shown on the first entry.
		Assert.Null(Boot.Find("RestExpWindow/Req/Exp"));
		// Goes back to the character select and confirms the prompt, so the character rests there.
		LoginJobs.Click("SystemMenuWindow/Select");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitFor("SelectWindow/Start");
		// Five seconds at the select screen rest the character.
		System.Threading.Thread.Sleep(8000);
		LoginJobs.Click("SelectWindow/Start");
		LoginJobs.WaitFor("RestExpWindow/Req/Exp");
		// The free offer gives 50 EXP, and the second offer gives 100.
		Assert.Equal("50", LoginJobs.Label("RestExpWindow/Req/Exp"));
		Assert.Equal("Free", LoginJobs.Label("RestExpWindow/Req/Price0"));
		Assert.Equal("100", LoginJobs.Label("RestExpWindow/Req/Exp1"));

		// Taking the second offer costs 100 crystals, which leaves 900 of the 1,000.
		LoginJobs.Click("RestExpWindow/Req/Btn1");
		LoginJobs.WaitFor("RestExpWindow/Ans/Exp");
		Assert.Equal("100", LoginJobs.Label("RestExpWindow/Ans/Exp"));
		// The 100 EXP fill the first level's 100: level 2 (SYN_CHARACTEREXP and the level-up may come in one frame).
		LoginJobs.Until(() => Global.HERO.ObjectInfo.m_Lev == 2 && Global.HERO.ObjectInfo.m_Exp == 0);
		Assert.Equal(900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
		LoginJobs.Click("RestExpWindow/Ans/OK");
		// OK closes the answer panel.
		Assert.Null(Boot.Find("RestExpWindow/Ans/Exp"));
	}

	[Fact]
	public void LinkButtonListsTheLinksOfEachTab()
	{
		LoginJobs.ToTown();
		// The link window opens from the hero state window, not from the hero menu.
		LoginJobs.Click("HeroStateWindow/m_LinkBtn");
		LoginJobs.WaitFor("LinkSystemWindow/List/Grid/LinkSystemCell/Growth/Label");
		Assert.Equal("Wing growth", LoginJobs.Label("LinkSystemWindow/List/Grid/LinkSystemCell/Growth/Label"));
		Assert.Equal("Wings", LoginJobs.Label("LinkSystemWindow/List/Grid/LinkSystemCell/Content2/Label"));
		// The growth link shows only one grade mark.
		Assert.NotNull(Boot.Find("LinkSystemWindow/List/Grid/LinkSystemCell/Grades/Grade0"));
		Assert.Null(Boot.Find("LinkSystemWindow/List/Grid/LinkSystemCell/Grades/Grade1"));

		LoginJobs.Click("LinkSystemWindow/Tab1");
		Assert.Equal("Star and land", LoginJobs.Label("LinkSystemWindow/List/Grid/LinkSystemCell/Take/Label"));
		Assert.Equal("Astra", LoginJobs.Label("LinkSystemWindow/List/Grid/LinkSystemCell/Content0/Label"));
		Assert.Equal("Territory", LoginJobs.Label("LinkSystemWindow/List/Grid/LinkSystemCell/Content1/Label"));

		// A content opens its window in the hero menu.
		LoginJobs.Click("LinkSystemWindow/List/Grid/LinkSystemCell/Content0");
		LoginJobs.WaitFor("AstraWindow/List/Grid/AstraCell");
		// Once the astra window opens from the link, the hero menu's title becomes text it_00420.
		Assert.Equal(Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00420), LoginJobs.Label("HeroMenuWindow/WindowBack/Top/Title"));
	}

	[Fact]
	public void PetComesOutAndFollowsTheHero()
	{
		LoginJobs.ToTown();
		CPet Pet = null;
		// A pet's object id is 0x70000000 plus its owner's id. The wait also needs the pet's Unit
		// and, for the hero's own pet, its PetAutoManager to exist.
		LoginJobs.Until(() => (Pet = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_PET, 0x70000000 + Global.HERO.GetId()) as CPet) != null && Pet.Unit != null && Pet.PetAutoManager != null);
		Assert.Same(Pet, Global.HERO.m_PetList[Pet.GetId()]);
		float HeroX = Global.HERO.Unit.GetPathFinderPos().x;
		// The pet comes out one unit along x from the hero.
		Assert.Equal(HeroX + 1f, Pet.Unit.GetPathFinderPos().x);

		// The hero walks off; the pet comes after it.
		Assert.True(Global.HERO.MoveToPosition(new Vector3(HeroX + 10f, 0f, Global.HERO.Unit.GetPathFinderPos().z), null));
		LoginJobs.Until(() => Pet.Unit.GetPathFinderPos().x > HeroX + 5f);

		// Another player enters the town: its pet comes out too, and follows its own owner, not the hero.
		using (Peer Other = new Peer("Other"))
		{
			Other.Send(new PacketDef.REQ_ENTERMAP { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_ENTERMAP), FieldId = 1000 });
			CPet OtherPet = null;
			// The other player's pet uses the same id rule, built from the peer's m_Idx.
			LoginJobs.Until(() => (OtherPet = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_PET, 0x70000000 + (uint)Other.m_Idx) as CPet) != null && OtherPet.Unit != null);
			// Only the hero's own pet gets a PetAutoManager and is entered in m_PetList.
			Assert.Null(OtherPet.PetAutoManager);
			Assert.False(Global.HERO.m_PetList.ContainsKey(OtherPet.GetId()));
		}
	}

	[Fact]
	public void HeroMenuShowsTheBalancesAndAChargedPointRefillsToItsMost()
	{
		LoginJobs.ToTown();
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		// The balance label shows 1000 crystals with a group separator.
		LoginJobs.Until(() => LoginJobs.Label("HeroMenuWindow/WindowBack/Points/Cristal") == "1,000");
		LoginJobs.Click("HeroMenuWindow/WindowBack/Points/Cristal");
		Assert.Equal("Crystal\n[-]Buy goods in the cash shop.", LoginJobs.Label("GameToolTip/Back/Text"));
		LoginJobs.Click("HeroMenuWindow/WindowBack/Points/Cristal/Add");
		// The add button switches the hero menu to the cash shop, whose title is text it_00926.
		Assert.Equal(Global.DataMgr.GetInterFaceText(ETEXT_INTERFACE.it_00926), LoginJobs.Label("HeroMenuWindow/WindowBack/Top/Title"));
		// The add button opens the shop on its charge tab, with the crystals the server sells.
		const string GOODS = "CashShopWindow/List/Grid/CashShopCell/Name";
		LoginJobs.Until(() => Boot.Find(GOODS) != null && LoginJobs.Label(GOODS) == "100 Crystals");
		Assert.True(Boot.Find("CashShopWindow/Tab0").GetComponent<UIToggle>().value);

		// The refill runs in real time (one a second from the map entry): a slow start may have seen the first.
		Assert.InRange(Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ARENA), 3, 4);
		LoginJobs.Until(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ARENA) == 4);
		// While the points are not full, m_EndTime is the time of the next point, so it lies ahead
		// of Time.time.
		Assert.True(Global.HERO.Money.GetCurrencyData(EPOINT_TYPE.POINT_TYPE_ARENA).m_EndTime > Time.time);
		LoginJobs.Until(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ARENA) == 5);
		// At its most it refills no more: two seconds pass with no sixth point.
		LoginJobs.Wait(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ARENA) != 5, 2);
		Assert.Equal(5, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ARENA));
	}
}
