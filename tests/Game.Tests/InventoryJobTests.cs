/*
 * Drives the client through the hero's own jobs by clicking objects found by path and running
 * frames until a result shows, then checks labels, the hero's status and money, and the item and
 * quick-slot managers. Every test starts from LoginJobs.ToTown, either directly or through
 * OpenBag, so each one runs on a freshly started client. Dispose calls LoginJobs.StopClient after
 * each test, which clears the game server's static state so no accounts carry over. The extern
 * alias lets the tests read the server's own types and constants, such as its starting money.
 */
extern alias GameServer;
using System;
using System.Linq;
using PacketDef;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero's own jobs (inventory, item info, bag expansion, equipment, status, inspect, skills, quick slots) from
/// the start, through the client's own windows and the game-server stand-in (LoginJobs has the steps before). The
/// new character starts with a sword, armour, 10 potions, 3 craft jewels and 20 ore in a bag of 40.
/// </summary>
public class InventoryJobTests : IDisposable
{
	/// <summary>
	/// This path reaches the icon of an inventory grid cell, and the tests read it as the first
	/// item shown. After a tab change or a sort, the same path names a different item.
	/// </summary>
	const string CELL = "InventoryWindow/List/Grid/InvenSlotCell/m_Back/ItemIcon2D";

	/// <summary>
	/// With the default argument this also clears the server's accounts, guilds and parties, not
	/// only the client.
	/// </summary>
	public void Dispose() { LoginJobs.StopClient(); }

	// The hero's face opens the hero menu's bag view: equipment, status and the inventory in Use mode.
	static void OpenBag()
	{
		LoginJobs.ToTown();
		// Click returns after one frame, so later steps reach the bag only through Click or
		// WaitFor. Those wait out the net lock and the window's creation.
		LoginJobs.Click("HeroStateWindow/m_HeroFaceBtn");
	}

	// The home button opens the hero menu's main menu.
	static void OpenSkillLearn()
	{
		// The hero menu must be closed first, because the home button lives in RightTopWindow,
		// which is a base window.
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/SkillButton");
	}

	// The first item of a tab, with its item info.
	public static void ClickFirst(string Tab)
	{
		LoginJobs.Click("InventoryWindow/WindowBack/Tab/" + Tab);
		LoginJobs.Click(CELL);
		// The tooltip appears only after the cell's click is handled, so the caller reads item
		// names only once this wait succeeds.
		LoginJobs.WaitFor("ItemToolTip/m_ItemName");
	}

	/// <summary>
	/// Money checks follow the server's own value rather than a copied number.
	/// </summary>
	static long StartMoney() { return GameServer::CConnection.START_MONEY; }

	static string GearScore()
	{
		CBaseObjectStatus S = Global.HERO.ObjectStatus;
		// This sums all six score parts. The on-screen gear score labels are compared as text, so
		// any other score part the client adds would break the equality.
		return (S.LevScore + S.SkillScore + S.ItemScore + S.AstraScore + S.TaroScore + S.WingScore).ToString();
	}

	[Fact]
	public void InventoryListsTheStartingItemsTabsFilterAndSortOrders()
	{
		OpenBag();

		// The label reads as used over size: five stacks, namely the sword, armour, potions,
		// jewels and ore, in the 40-slot bag.
		Assert.Equal("5 / 40", LoginJobs.Label("InventoryWindow/m_PageText"));
		ClickFirst("Tab7");
		Assert.Equal("Healing Potion", LoginJobs.Label("ItemToolTip/m_ItemName"));
		Assert.Equal("10", LoginJobs.Label(CELL + "/m_CountLabel"));
		ClickFirst("Tab1");
		Assert.Equal("Iron Ore", LoginJobs.Label("ItemToolTip/m_ItemName"));
		ClickFirst("Tab2");
		Assert.Equal("Short Sword", LoginJobs.Label("ItemToolTip/m_ItemName"));
		// Tab 0 lists the bag as it lies (the sword first); the sort puts materials first.
		ClickFirst("Tab0");
		Assert.Equal("Short Sword", LoginJobs.Label("ItemToolTip/m_ItemName"));
		LoginJobs.Click("InventoryWindow/SortBtn");
		LoginJobs.Click(CELL);
		Assert.Equal("Iron Ore", LoginJobs.Label("ItemToolTip/m_ItemName"));
	}

	[Fact]
	public void ItemInfoUsesDeletesAndPutsAPotionOnTheQuickSlot()
	{
		OpenBag();

		ClickFirst("Tab7");
		LoginJobs.Click("ItemToolTip/Buttons/Button3");
		// Using the potion needs the server's answer, so the test runs frames until both the count
		// and the HP update instead of asserting at once.
		LoginJobs.Until(() => LoginJobs.Label(CELL + "/m_CountLabel") == "9");
		LoginJobs.Until(() => Global.HERO.ObjectStatus.m_HP == 70);

		LoginJobs.Click("ItemToolTip/Buttons/Button1");
		Assert.Null(Boot.Find("ItemToolTip/m_ItemName"));
		// The quick slot shows the same stack as the bag, so it reports 9 after one use, and using
		// it from the slot drops the bag count to 8.
		Assert.Equal("9", LoginJobs.Label("BottomWindow/Item1/m_CountLabel"));
		LoginJobs.Click("BottomWindow/Item1");
		LoginJobs.Until(() => LoginJobs.Label(CELL + "/m_CountLabel") == "8");

		ClickFirst("Tab1");
		LoginJobs.Click("ItemToolTip/Buttons/Delete");
		Assert.Equal(Global.DataMgr.GetInterFaceText(127), LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		// Deleting takes a confirmation and a server answer; the used count falls from 5 to 4
		// while the size stays 40.
		LoginJobs.Until(() => LoginJobs.Label("InventoryWindow/m_PageText") == "4 / 40");
		Assert.Null(Global.ItemMgr.FindItem(36));
	}

	[Fact]
	public void ALockedSlotOpensOneMoreSlotForItsPrice()
	{
		OpenBag();
		Assert.Equal(StartMoney(), Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY));

		// Dragged to the end, the list shows locked slots only.
		UICamera.Press(Boot.Find("InventoryWindow/List"));
		// A drag far past the list's length scrolls to the end, so the first cell found by path is
		// a locked one.
		UICamera.Drag(new Vector2(0f, 5000f));
		UICamera.Release();
		Boot.Frames(2);
		LoginJobs.Click("InventoryWindow/List/Grid/InvenSlotCell");
		Assert.Equal(Global.DataMgr.GetInterFaceText(149), LoginJobs.Label("MsgBoxPoint/Text"));
		Assert.Equal("1,000", LoginJobs.Label("MsgBoxPoint/Value"));
		LoginJobs.Click("MsgBoxPoint/OK");
		// One slot is bought: the size goes from 40 to 41 and the money drops by the 1,000 price
		// shown.
		LoginJobs.Until(() => LoginJobs.Label("InventoryWindow/m_PageText") == "5 / 41");
		Assert.Equal(StartMoney() - 1000, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY));
	}

	[Fact]
	public void EquipAndUnequipChangeTheHeroStatusAndGearScoreAndTheHelmetToggle()
	{
		OpenBag();
		// Status arrives after entering town, so the test waits until the level score is set and
		// the gear score label matches the sum before comparing stats.
		LoginJobs.Until(() => Global.HERO.ObjectStatus.LevScore == 10 && LoginJobs.Label("HeroStateWindow/GearScore") == GearScore());
		Assert.Equal(0u, Global.HERO.ObjectStatus.ItemScore);
		Assert.Equal("Physical Attack 10", LoginJobs.Label("HeroStatusWindow/List/Grid/StatusCell/m_CellText"));

		ClickFirst("Tab2");
		Assert.Equal(Global.DataMgr.GetInterFaceText(114), LoginJobs.Label("ItemToolTip/Buttons/Button3/m_Label"));
		LoginJobs.Click("ItemToolTip/Buttons/Button3");
		// FindItem is keyed by position: inventory position 32 before equipping, and the equipment
		// slot's enum value after.
		LoginJobs.Until(() => Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.ITEM_EQUIP_RWEAPON) != null);
		Assert.Null(Global.ItemMgr.FindItem(32));
		Assert.Equal(1001, Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON].Def.Value.Id);
		// Both gear score labels, on the hero state window and the hero menu, must catch up with
		// the new item score.
		LoginJobs.Until(() => Global.HERO.ObjectStatus.ItemScore == 100 && LoginJobs.Label("HeroStateWindow/GearScore") == GearScore()
			&& LoginJobs.Label("HeroMenuWindow/WindowBack/GearScore") == GearScore());
		Assert.Equal("Physical Attack 20", LoginJobs.Label("HeroStatusWindow/List/Grid/StatusCell/m_CellText"));

		// The sword's place in the equipment window (the right hand is its fifth icon): its info takes it off.
		LoginJobs.Click("EquipmentWindow/IconPos/4/ItemIcon2D");
		Assert.Equal(Global.DataMgr.GetInterFaceText(115), LoginJobs.Label("ItemToolTip/Buttons/Button3/m_Label"));
		LoginJobs.Click("ItemToolTip/Buttons/Button3");
		LoginJobs.Until(() => Global.ItemMgr.FindItem(32) != null);
		Assert.Null(Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.ITEM_EQUIP_RWEAPON));
		Assert.False(Global.HERO.EquipItemInfo.IsEquipment(EITEM_EQUIP.ITEM_EQUIP_RWEAPON));
		LoginJobs.Until(() => Global.HERO.ObjectStatus.ItemScore == 0);

		// The helmet toggle starts on. Clicking it sets IsHideHelmet on the hero, and the toggle
		// then reads off.
		Assert.True(Boot.Find("EquipmentWindow/VisibleHead").GetComponent<UIToggle>().value);
		LoginJobs.Click("EquipmentWindow/VisibleHead");
		LoginJobs.Until(() => Global.HERO.ObjectState.IsHideHelmet);
		Assert.False(Boot.Find("EquipmentWindow/VisibleHead").GetComponent<UIToggle>().value);
	}

	[Fact]
	public void InfoFromAChatLineShowsTheOtherPlayerAndWhatItWears()
	{
		LoginJobs.ToTown();
		// Drops the guide's data and window before the chat clicks.
		LoginJobs.PastTheGuide();
		using (Peer Friend = new Peer("Friend"))
		{
			REQ_EQUIPITEM Equip = new REQ_EQUIPITEM { EquipPos = (ushort)EITEM_EQUIP.ITEM_EQUIP_RWEAPON, InvenPos = 32 };
			Equip.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_EQUIPITEM;
			Friend.Send(Equip);
			// Waiting for the answer makes sure the sword is worn before the chat line, so the
			// info window shows it.
			Friend.Receive<ANS_EQUIPITEM>(EPAKCETCMD.ANS_EQUIPITEM);
			Friend.Chat(ECHAT_TYPE.ECHAT_TYPE_WORLD, "look at my sword");
			// Clicks on the chat line need it to have arrived on the client.
			LoginJobs.Until(() => Global.ChatMgr.GetWorldChatList().Count == 1);

			LoginJobs.Click("ChatWindow/Small/ChatBtn");
			LoginJobs.Click("ChatWindow/Small/ChatBtn");
			LoginJobs.Click("ChatWindow/Big/TabWorld");
			LoginJobs.ChatLineButton("Friend", 0);
			// The info request goes out while the peer is still connected; the window has already
			// appeared before the using block disposes it.
			LoginJobs.WaitFor("CharacterInfoWindow/m_InfoLabel");
		}
		// Removing carriage returns makes the comparison independent of the platform's line
		// breaks.
		Assert.Equal("Friend\nLv.1\n\n[FFBB00]Gear Score 130", LoginJobs.Label("CharacterInfoWindow/m_InfoLabel").Replace("\r", ""));
		// The sword in its place (the window's slot 2), with its info.
		LoginJobs.Click("CharacterInfoWindow/Icon2/ItemIcon2D");
		Assert.Equal("Short Sword", LoginJobs.Label("ItemInfoWindow/m_RightPos/ItemToolTip/m_ItemName"));
		LoginJobs.Click("CharacterInfoWindow/Close");
		Assert.Null(Boot.Find("CharacterInfoWindow/m_InfoLabel"));
	}

	[Fact]
	public void SkillLearnLevelsUpSetsAQuickSlotKeptForTheNextEntryAndResets()
	{
		LoginJobs.ToTown();
		OpenSkillLearn();

		Assert.Equal("Cleave Lv.1", LoginJobs.Label("SkilllearnWindow/m_SkillName"));
		LoginJobs.Click("SkilllearnWindow/LvUp");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => LoginJobs.Label("SkilllearnWindow/Active1/m_CountLabel") == "1/3");
		LoginJobs.Click("SkilllearnWindow/LvUp");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => LoginJobs.Label("SkilllearnWindow/Active1/m_CountLabel") == "2/3");
		Assert.Equal("Cleave Lv.2", LoginJobs.Label("SkilllearnWindow/m_SkillName"));
		// Two level-ups at one point each take the skill points from 10 to 8; the reset below
		// returns them to 10.
		Assert.Equal(8, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_SKILL));

		LoginJobs.Click("SkilllearnWindow/BuiltIn");
		LoginJobs.Click("SkilllearnWindow/Active1");
		LoginJobs.Click("SkilllearnWindow/SkillBuiltIn/Slot4");
		LoginJobs.Click("SkilllearnWindow/SkillBuiltIn/OK");
		// Slot4 in the learn window is index 3 of the bottom window's skill icons.
		Assert.Equal(212, Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow).m_SkillIcon[3].m_SkillDef.Value.Id);

		// The player starts the game again and signs in: the stand-in kept the skill and its slot.
		string Saved = Environment.GetEnvironmentVariable("GAME_PERSISTENT");
		LoginJobs.StopClient(false);
		// StopClient sets a new temp folder for GAME_PERSISTENT, so restoring the saved value
		// keeps the client's saved settings across the restart. Passing false keeps the server's
		// accounts.
		Environment.SetEnvironmentVariable("GAME_PERSISTENT", Saved);
		Boot.Start();
		LoginJobs.Click("WebNoticeWindow/Back");
		LoginJobs.WaitFor("LoginWindow/Login");
		LoginJobs.Click("LoginWindow/Login");
		LoginJobs.WaitFor("ServerSelectWindow/List/Grid/ServerSelectCell");
		LoginJobs.Click("ServerSelectWindow/List/Grid/ServerSelectCell");
		LoginJobs.Click("ServerSelectWindow/Select");
		LoginJobs.WaitFor("SelectWindow/Start");
		LoginJobs.Click("SelectWindow/Start");
		LoginJobs.WaitFor("SystemMenuWindow/Select");
		// The slot comes back from the server at sign-in, not from anything left over in the
		// client.
		Assert.Equal(212, Global.SlotMgr.GetSKill(EQUICK_SLOT.EQUICK_SLOT_SKILL4).m_SkillId);
		// Its button casts it: a monster of the hunting field loses half its HP.
		TravelJobTests.ToHuntingField();
		LoginJobs.WaitFor("Monster01.unity3d");
		Input.Tap(Boot.Find("Monster01.unity3d").GetComponent<Collider>());
		// Tapping the collider selects a target, but only after frames run, so the cast waits for
		// it.
		LoginJobs.Until(() => Global.HERO.GetTarget() != null);
		CBaseObject Slime = Global.HERO.GetTarget();
		LoginJobs.Click("BottomWindow/Skill4");
		LoginJobs.Until(() => Slime.ObjectStatus.m_HP == 50);

		OpenSkillLearn();
		LoginJobs.Click("SkilllearnWindow/Active1");
		LoginJobs.Click("SkilllearnWindow/Reset");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => LoginJobs.Label("SkilllearnWindow/Active1/m_CountLabel") == "0/3");
		Assert.Equal(10, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_SKILL));
		// The reset frees the slot too, since the skill is no longer learned.
		Assert.Null(Global.SlotMgr.GetSKill(EQUICK_SLOT.EQUICK_SLOT_SKILL4));
	}
}
