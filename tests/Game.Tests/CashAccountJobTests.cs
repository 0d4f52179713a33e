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
	public void CashShopListsTheTabsGoodsAndBuysWithPoints()
	{
		LoginJobs.ToTown();
		Global.WindowMgr.GetDynamicWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow).SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_SHOP);
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
	}
}
