using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The cash and account jobs (cash shop and store billing, game options and the account) from the start, through the client's
/// own windows, the game-server stand-in and the Android activity stand-in (LoginJobs has the steps before).
/// </summary>
public class CashAccountJobTests : IDisposable
{
	const string MENU = "HeroMenuWindow/WindowBack/";
	const string CELL = "CashShopWindow/List/Grid/CashShopCell/";

	public void Dispose() { UnityPlayerActivity.s_BuyResponse = (int)EIABHELPER_ERROR.IABHELPER_USER_CANCELLED; LoginJobs.StopClient(); }

	// The hero menu's main menu (the face button opens the bag view; back shows the menu), then one of its buttons.
	static void ShowFromHeroMenu(string Button)
	{
		LoginJobs.Click("HeroStateWindow/m_HeroFaceBtn");
		LoginJobs.WaitFor(MENU + "Top/BackButton");
		LoginJobs.Click(MENU + "Top/BackButton");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/" + Button);
	}

	// The app started again on the same device (its saved options and Google account), to the login screen.
	static void Restart()
	{
		string Saved = Application.persistentDataPath;
		LoginJobs.StopClient(false);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT", Saved);
		Boot.Start();
		LoginJobs.Click("WebNoticeWindow/Back");
		LoginJobs.WaitFor("LoginWindow/Login");
	}

	// Runs frames until the label at Path shows Text.
	static void WaitForText(string Path, string Text)
	{
		LoginJobs.Wait(() => Boot.Find(Path) != null && LoginJobs.Label(Path) == Text);
		Assert.Equal(Text, LoginJobs.Label(Path));
	}

	// Change account on the login screen signs out of Google; the next login picks another account.
	[Fact]
	public void ChangeAccountOnTheLoginScreenSignsInWithAnotherGoogleAccount()
	{
		LoginJobs.ToServerList();
		string First = GlobalValue.AccountID;
		Restart();

		LoginJobs.Click("LoginWindow/ChangeAccount");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.Until(() => Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.None);
		Assert.Null(Boot.Find("LoginWindow/ChangeAccount"));
		LoginJobs.Click("LoginWindow/Login");
		LoginJobs.WaitFor("ServerSelectWindow/List/Grid/ServerSelectCell");

		Assert.Equal(EACCOUNT_TYPE.Google, Global.GameMgr.m_Option.AccountType);
		Assert.NotEqual(First, GlobalValue.AccountID);
	}

	// The options' log out signs out of Google, tells the server and goes back to the login scene.
	[Fact]
	public void LogoutGoesBackToTheLoginSceneAsANewPlayer()
	{
		LoginJobs.ToTown();
		ShowFromHeroMenu("OptionButton");
		LoginJobs.Click("GameOptionWindow/BtnAccount");
		Assert.Equal("Linked account: Google", LoginJobs.Label("GameOptionWindow/TabAccount/Account/Linked"));
		LoginJobs.Click("GameOptionWindow/TabAccount/Account/Logout");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitFor("LoginWindow/Login");

		Assert.Equal(EACCOUNT_TYPE.None, Global.GameMgr.m_Option.AccountType);
		Assert.Null(Global.HERO);
		Assert.Null(Boot.Find("LoginWindow/ChangeAccount"));
		LoginJobs.Click("LoginWindow/Login");
		LoginJobs.WaitFor("ServerSelectWindow/List/Grid/ServerSelectCell");
		Assert.Equal(EACCOUNT_TYPE.Google, Global.GameMgr.m_Option.AccountType);
	}

	// The options' change account tells the server and goes back to the login scene's account move; Cancel
	// shows the login buttons of the account kept.
	[Fact]
	public void OptionsChangeAccountGoesBackToTheLoginScene()
	{
		LoginJobs.ToTown();
		ShowFromHeroMenu("OptionButton");
		LoginJobs.Click("GameOptionWindow/BtnAccount");
		LoginJobs.Click("GameOptionWindow/TabAccount/Account/ChangeAccount");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitFor("ChangeUserSiteWindow/Cancel");

		Assert.Null(Global.HERO);
		Assert.Null(Boot.Find("LoginWindow/Login"));
		LoginJobs.Click("ChangeUserSiteWindow/Cancel");
		Assert.NotNull(Boot.Find("LoginWindow/Login"));
		Assert.NotNull(Boot.Find("LoginWindow/ChangeAccount"));
		Assert.Equal(EACCOUNT_TYPE.Google, Global.GameMgr.m_Option.AccountType);
	}

	// Delete account asks for the check word, revokes Google, and the server drops the account; the game ends
	// and the next start is a new player.
	[Fact]
	public void DeleteAccountClearsTheSavedAccountAndEndsTheGame()
	{
		LoginJobs.ToTown();
		ShowFromHeroMenu("OptionButton");
		LoginJobs.Click("GameOptionWindow/BtnAccount");
		LoginJobs.Click("GameOptionWindow/TabAccount/Account/DeleteAccount");
		LoginJobs.Type("MsgBoxEditCheck/Input", "DEL");
		Assert.False(Boot.Find("MsgBoxEditCheck/OK").GetComponent<UIButton>().isEnabled);
		LoginJobs.Type("MsgBoxEditCheck/Input", Global.DataMgr.GetInterFaceText(12039));
		LoginJobs.Click("MsgBoxEditCheck/OK");
		LoginJobs.WaitFor("MsgBox/OK");
		Assert.Equal(EACCOUNT_TYPE.None, Global.GameMgr.m_Option.AccountType);
		Assert.False(File.Exists(Application.persistentDataPath + "/GoogleAccount.txt"));
		LoginJobs.Click("MsgBox/OK");
		Assert.True(Engine.QuitRequested);

		Restart();
		Assert.NotNull(Boot.Find("TOSWindow/LeftToggle"));
	}

	// The options changed in the window are saved when it closes and read at the next start; push goes to the server.
	[Fact]
	public void OptionsAreKeptForTheNextStart()
	{
		LoginJobs.ToTown();
		ShowFromHeroMenu("OptionButton");
		LoginJobs.Click("GameOptionWindow/TabGameOption/SE");
		Assert.Equal("OFF", LoginJobs.Label("GameOptionWindow/TabGameOption/SE/Label"));
		LoginJobs.Click("GameOptionWindow/TabGameOption/Detail");
		LoginJobs.Click("GameOptionWindow/TabGameOption/GroupDetail/EffectOff");
		LoginJobs.Click("GameOptionWindow/TabGameOption/GroupDetail/TerrainLow");
		LoginJobs.Click("GameOptionWindow/BtnAccount");
		LoginJobs.Click("GameOptionWindow/TabAccount/Push/Off");
		LoginJobs.Click(MENU + "Top/CloseButton");
		Assert.Null(Boot.Find("GameOptionWindow/BtnAccount"));
		Boot.Frames(30);

		Restart();
		Assert.False(Global.GameMgr.m_Option.SE);
		Assert.False(Global.GameMgr.m_Option.Effect);
		Assert.Equal(0, Global.GameMgr.m_Option.TerrainViewLevel);
		Assert.False(Global.GameMgr.m_Option.UseGCM);
	}

	// The input mode changed alone is saved too.
	[Fact]
	public void InputModeIsKeptForTheNextStart()
	{
		LoginJobs.ToTown();
		ShowFromHeroMenu("OptionButton");
		LoginJobs.Click("GameOptionWindow/BtnInput");
		LoginJobs.Click("GameOptionWindow/TabInput/JoystickOff");
		LoginJobs.Click(MENU + "Top/CloseButton");
		Boot.Frames(30);

		Restart();
		Assert.Equal(EINPUT_SYSTEM.Touch, Global.GameMgr.m_Option.InputSystem);
	}

	// The shop's tabs list their goods; goods for crystals are bought, the crystals and the bag follow; goods for ore
	// list only the goods bought.
	[Fact]
	public void CashShopListsTheTabsGoodsAndBuysWithPoints()
	{
		LoginJobs.ToTown();
		long Cristal = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL);
		uint Potions = Global.ItemMgr.GetItemCount(2001);
		ShowFromHeroMenu("CashShopButton");
		WaitForText(CELL + "Name", "100 Crystals");
		Assert.Equal("Charge", LoginJobs.Label("CashShopWindow/Tab0/m_Label"));
		Assert.Equal("1,200", LoginJobs.Label(CELL + "Price"));
		// The server's charge event (its list asked for on entering): its uses on the tab, its bonus on the goods.
		Assert.Equal("Double crystals\n0 / 10", LoginJobs.Label("CashShopWindow/Tab1/Event"));
		Assert.Equal("100", LoginJobs.Label(CELL + "m_BeforeAmountCntLabel"));
		Assert.Equal("200", LoginJobs.Label(CELL + "m_EventAmountCntLabel"));

		LoginJobs.Click("CashShopWindow/Tab1");
		WaitForText(CELL + "Name", "Potion Pack");
		LoginJobs.Click(CELL + "Buy");
		Assert.Equal("Pay 50 Crystal for Potion Pack x5?", LoginJobs.Label("MsgBoxPoint/Text"));
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.WaitFor("MsgItemBox/OK");
		Assert.Equal("x5", LoginJobs.Label("MsgItemBox/IconPos/0/Count"));
		Assert.Equal(Cristal - 50, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
		Assert.Equal(Potions + 5, Global.ItemMgr.GetItemCount(2001));
		foreach (string Box in new[] { "MsgBox/OK", "MsgItemBox/OK" })
			while (Boot.Find(Box) != null) LoginJobs.Click(Box);

		LoginJobs.Click(CELL + "Buy#2");
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.WaitFor("MsgItemBox/OK");
		Assert.Equal("x10", LoginJobs.Label("MsgItemBox/IconPos/0/Count"));
		Assert.Null(Boot.Find("MsgItemBox/IconPos/1/Count"));
		Assert.Equal(15u, Global.ItemMgr.GetItemCount(4001));
		Assert.Equal(Cristal - 40, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
	}

	// A money item goes to the store (billing stand-in), which answers unpaid: the client cancels the payload
	// and offers the restore page, where the store has nothing to restore.
	[Fact]
	public void BuyWithMoneyIsUnpaidCancelledAndRestoreFindsNothing()
	{
		LoginJobs.ToTown();
		long Cristal = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL);
		ShowFromHeroMenu("CashShopButton");
		WaitForText(CELL + "Name", "100 Crystals");
		LoginJobs.Click(CELL + "Buy");
		Assert.Equal("Buy 100 Crystals for 1,200 KRW?", LoginJobs.Label("MsgBoxPoint/Text"));
		LoginJobs.Click("MsgBoxPoint/OK");
		WaitForText("MsgBox/Text", Global.DataMgr.GetInterFaceText(12068));
		Assert.Equal(Cristal, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
		LoginJobs.Until(() => Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH) == false);

		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitFor("GameOptionWindow/TabRestore/Restore");
		Assert.Equal("Google Play", LoginJobs.Label("GameOptionWindow/TabRestore/Store"));
		LoginJobs.Click("GameOptionWindow/TabRestore/Restore");
		WaitForText("MsgBox/Text", Global.DataMgr.GetInterFaceText(12067));
	}

	// A purchase the store has been paid for (the test's own call) gives the goods, uses the charge event once and
	// shows in the payment log, whose withdraw takes them back.
	[Fact]
	public void PaidPurchaseShowsInThePaymentLogAndIsWithdrawn()
	{
		LoginJobs.ToTown();
		long Cristal = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL);
		UnityPlayerActivity.s_BuyResponse = (int)EIABHELPER_ERROR.OK;
		ShowFromHeroMenu("CashShopButton");
		WaitForText(CELL + "Name", "100 Crystals");
		LoginJobs.Click(CELL + "Buy");
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.Until(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL) == Cristal + 100);
		LoginJobs.Until(() => Boot.ScreenText().Contains(Global.DataMgr.GetInterFaceText(12060)));
		Assert.Contains("Bought 100 Crystals for 1,200 KRW.", Boot.ScreenText());
		foreach (string Box in new[] { "MsgBox/OK", "MsgItemBox/OK" })
			while (Boot.Find(Box) != null) LoginJobs.Click(Box);
		LoginJobs.Click(MENU + "Top/BackButton");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/CashShopButton");
		WaitForText("CashShopWindow/Tab1/Event", "Double crystals\n1 / 10");

		LoginJobs.Click(MENU + "Top/BackButton");
		LoginJobs.Click(MENU + "MainMenuBtns/Btns/OptionButton");
		LoginJobs.Click("GameOptionWindow/BtnPaymentLog");
		WaitForText("GameOptionWindow/TabPaymentLog/List/Grid/PaymentLogCell/Name", "100 Crystals");
		Assert.Equal("1,200 KRW", LoginJobs.Label("GameOptionWindow/TabPaymentLog/List/Grid/PaymentLogCell/Price"));
		LoginJobs.Click("GameOptionWindow/TabPaymentLog/List/Grid/PaymentLogCell/Withdraw");
		LoginJobs.Click("MsgBox/Yes");
		WaitForText("GameOptionWindow/TabPaymentLog/List/Grid/PaymentLogCell/State", "Withdrawing");
		Assert.Equal(Cristal, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
	}

	// The event window's monthly pay, package and growth plan pages list their goods.
	[Fact]
	public void EventPagesListTheirGoods()
	{
		LoginJobs.ToTown();
		ShowFromHeroMenu("EventButton");
		WaitForText("EventWindow/MounthPay/Vip/Title", "VIP Monthly Crystals");
		Assert.Equal("Monthly Crystals", LoginJobs.Label("EventWindow/MounthPay/Normal/Title"));
		Assert.Equal("3,300", LoginJobs.Label("EventWindow/MounthPay/Normal/Price"));
		LoginJobs.Click("EventWindow/Btns/Btn2");
		WaitForText("EventWindow/Package/List/Grid/PackageCell/Name", "Starter Package");
		LoginJobs.Click("EventWindow/Btns/Btn1");
		WaitForText("EventWindow/GrowthPlan/Price", "9,900");
		Assert.True(Boot.Find("EventWindow/GrowthPlan/Buy").GetComponent<UIButton>().isEnabled);
	}

	// For a player past the guide, the server's event list (asked for on entering) opens its pop-up once the
	// rest EXP of a re-entry is taken; Close shows no event twice.
	[Fact]
	public void EventPopUpOpensAfterTheRestExpOfAReEntry()
	{
		LoginJobs.ToTown();
		LoginJobs.Until(() => Global.CashShopMgr.IsEventInfo(1));
		Assert.Null(Boot.Find("CashShopEventWindow/Title"));
		LoginJobs.PastTheGuide();
		LoginJobs.Click("SystemMenuWindow/Select");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitFor("SelectWindow/Start");
		// Five seconds at the select screen rest the character.
		System.Threading.Thread.Sleep(8000);
		LoginJobs.Click("SelectWindow/Start");
		LoginJobs.WaitFor("RestExpWindow/Req/Btn0");
		LoginJobs.Click("RestExpWindow/Req/Btn0");
		LoginJobs.WaitFor("RestExpWindow/Ans/OK");
		LoginJobs.Click("RestExpWindow/Ans/OK");

		LoginJobs.WaitFor("CashShopEventWindow/Title");
		Assert.Equal("Double crystals", LoginJobs.Label("CashShopEventWindow/Detail"));
		Assert.Equal("0 / 10 used", LoginJobs.Label("CashShopEventWindow/Count"));
		LoginJobs.Click("CashShopEventWindow/Close");
		Assert.Null(Boot.Find("CashShopEventWindow/Title"));
	}
}
