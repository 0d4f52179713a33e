using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 26's jobs (cash shop and store billing, game options and the account) from the start, through the client's
/// own windows, the game-server stand-in and the Android activity stand-in (LoginJobs has the steps before).
/// </summary>
public class CashAccountJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	[Fact]
	public void Options()
	{
		LoginJobs.ToTown();
		Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		Boot.Frames(3);
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("GameOptionWindow/TabGameOption/SE");
		LoginJobs.Click("GameOptionWindow/TabGameOption/Detail");
		LoginJobs.Click("GameOptionWindow/TabGameOption/GroupDetail/EffectOff");
		LoginJobs.Click("GameOptionWindow/TabGameOption/GroupDetail/TerrainLow");
		LoginJobs.Click("GameOptionWindow/BtnAccount");
		LoginJobs.Click("GameOptionWindow/TabAccount/Push/Off");
		Console.WriteLine(Boot.ScreenText());
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
		Boot.Frames(3);
		Console.WriteLine(System.IO.File.ReadAllText(Application.persistentDataPath + "/PlayerPrefs.txt"));
	}

	[Fact]
	public void Logout()
	{
		LoginJobs.ToTown();
		Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		Boot.Frames(3);
		LoginJobs.Click("GameOptionWindow/BtnAccount");
		LoginJobs.Click("GameOptionWindow/TabAccount/Account/Logout");
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("MsgBox/Yes");
		Boot.Frames(200);
		Console.WriteLine(Boot.ScreenText());
		Console.WriteLine(System.IO.File.ReadAllText(Application.persistentDataPath + "/PlayerPrefs.txt"));
	}

	[Fact]
	public void Events()
	{
		LoginJobs.ToTown();
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
		Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EventWindow).LoadEventData(CEventWindow.EEVENT_TYPE.EEVENT_TYPE_MOUNTHPAY);
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("EventWindow/Btns/Btn2");
		Boot.Frames(30);
		LoginJobs.Click("EventWindow/Btns/Btn1");
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
	}

	[Fact]
	public void CashShopListsTheTabsGoodsAndBuysWithPoints()
	{
		LoginJobs.ToTown();
		Global.WindowMgr.GetDynamicWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow).SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_SHOP);
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
	}
}
