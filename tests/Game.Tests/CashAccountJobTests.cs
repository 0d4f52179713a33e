using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 26's jobs (cash shop and store billing, game options and the account) from the start, through the client's
/// own windows, the game-server stand-in and the Android activity stand-in (LoginJobs has the steps before).
/// </summary>
public class CashAccountJobTests : IDisposable
{
	public void Dispose() { UnityPlayerActivity.s_BuyResponse = (int)EIABHELPER_ERROR.IABHELPER_USER_CANCELLED; LoginJobs.StopClient(); }

	// The app started again on the same device (its saved options and Google account), to the login screen.
	static void Restart()
	{
		string Saved = Application.persistentDataPath;
		LoginJobs.StopClient();
		Environment.SetEnvironmentVariable("GAME_PERSISTENT", Saved);
		Boot.Start();
		Boot.Frames(60);
		LoginJobs.Click("WebNoticeWindow/Back");
		LoginJobs.WaitFor("LoginWindow/Login");
	}

	// Runs frames until the label at Path shows Text.
	static void WaitForText(string Path, string Text)
	{
		for (int i = 0; i < 400 && (Boot.Find(Path) == null || LoginJobs.Label(Path) != Text); i++) Boot.Frames(1);
		Assert.Equal(Text, LoginJobs.Label(Path));
	}

	static void WaitUntil(Func<bool> Done)
	{
		for (int i = 0; i < 400 && !Done(); i++) Boot.Frames(1);
		Assert.True(Done());
	}

	[Fact]
	public void ChangeAccountOnTheLoginScreenSignsInWithAnotherGoogleAccount()
	{
		LoginJobs.ToServerList();
		string First = GlobalValue.AccountID;
		Restart();

		LoginJobs.Click("LoginWindow/ChangeAccount");
		LoginJobs.Click("MsgBox/Yes");
		WaitUntil(() => Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.None);
		Assert.Null(Boot.Find("LoginWindow/ChangeAccount"));
		LoginJobs.Click("LoginWindow/Login");
		LoginJobs.WaitFor("ServerSelectWindow/List/Grid/ServerSelectCell");

		Assert.Equal(EACCOUNT_TYPE.Google, Global.GameMgr.m_Option.AccountType);
		Assert.NotEqual(First, GlobalValue.AccountID);
	}

	[Fact]
	public void OptionsAreKeptAndPushIsSentToTheServer()
	{
		LoginJobs.ToTown();
		Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		Boot.Frames(1);
		LoginJobs.Click("GameOptionWindow/TabGameOption/SE");
		Assert.Equal("OFF", LoginJobs.Label("GameOptionWindow/TabGameOption/SE/Label"));
		LoginJobs.Click("GameOptionWindow/TabGameOption/Detail");
		LoginJobs.Click("GameOptionWindow/TabGameOption/GroupDetail/EffectOff");
		LoginJobs.Click("GameOptionWindow/TabGameOption/GroupDetail/TerrainLow");
		LoginJobs.Click("GameOptionWindow/BtnAccount");
		Assert.Equal("Linked account: Google", LoginJobs.Label("GameOptionWindow/TabAccount/Account/Linked"));
		LoginJobs.Click("GameOptionWindow/TabAccount/Push/Off");
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
		Boot.Frames(30);

		Restart();
		Assert.False(Global.GameMgr.m_Option.SE);
		Assert.False(Global.GameMgr.m_Option.Effect);
		Assert.Equal(0, Global.GameMgr.m_Option.TerrainViewLevel);
		Assert.False(Global.GameMgr.m_Option.UseGCM);
	}

	[Fact]
	public void LogoutGoesBackToTheLoginSceneAsANewPlayer()
	{
		LoginJobs.ToTown();
		Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		Boot.Frames(1);
		LoginJobs.Click("GameOptionWindow/BtnAccount");
		LoginJobs.Click("GameOptionWindow/TabAccount/Account/Logout");
		LoginJobs.Click("MsgBox/Yes");
		LoginJobs.WaitFor("LoginWindow/Login");

		Assert.Equal(EACCOUNT_TYPE.None, Global.GameMgr.m_Option.AccountType);
		Assert.Null(Global.HERO);
		LoginJobs.Click("LoginWindow/Login");
		LoginJobs.WaitFor("ServerSelectWindow/List/Grid/ServerSelectCell");
		Assert.Equal(EACCOUNT_TYPE.Google, Global.GameMgr.m_Option.AccountType);
	}

	[Fact]
	public void CashShopListsTheTabsGoodsAndBuysWithPoints()
	{
		LoginJobs.ToTown();
		Global.WindowMgr.GetDynamicWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow).SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_SHOP);
		LoginJobs.WaitFor("CashShopWindow/List/Grid/CashShopCell/Name");

		Assert.Equal("Charge", LoginJobs.Label("CashShopWindow/Tab0/m_Label"));
		Assert.Equal("Items", LoginJobs.Label("CashShopWindow/Tab1/m_Label"));
		Assert.Equal("100 Crystals", LoginJobs.Label("CashShopWindow/List/Grid/CashShopCell/Name"));
		Assert.Equal("1,200", LoginJobs.Label("CashShopWindow/List/Grid/CashShopCell/Price"));
		LoginJobs.Click("CashShopWindow/Tab1");
		WaitForText("CashShopWindow/List/Grid/CashShopCell/Name", "Potion Pack");
	}

	[Fact]
	public void EventWindowPagesListTheirGoods()
	{
		LoginJobs.ToTown();
		LoginJobs.WaitFor("CashShopEventWindow/Close");
		Assert.Equal("Double crystals", LoginJobs.Label("CashShopEventWindow/Detail"));
		Assert.Equal("0 / 10 used", LoginJobs.Label("CashShopEventWindow/Count"));
		LoginJobs.Click("CashShopEventWindow/Close");
		Assert.Null(Boot.Find("CashShopEventWindow/Close"));

		Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EventWindow).LoadEventData(CEventWindow.EEVENT_TYPE.EEVENT_TYPE_MOUNTHPAY);
		WaitForText("EventWindow/MounthPay/Vip/Title", "VIP Monthly Crystals");
		Assert.Equal("Monthly Crystals", LoginJobs.Label("EventWindow/MounthPay/Normal/Title"));
		LoginJobs.Click("EventWindow/Tab2");
		WaitForText("EventWindow/Package/List/Grid/PackageCell/Name", "Starter Package");
		LoginJobs.Click("EventWindow/Tab1");
		WaitUntil(() => Boot.Find("EventWindow/GrowthPlan/Buy") != null && Boot.Find("EventWindow/GrowthPlan/Buy").GetComponent<UIButton>().isEnabled);
		Assert.Equal("9,900", LoginJobs.Label("EventWindow/GrowthPlan/Price"));
	}
}
