using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 25's jobs (the hero's growth contents) from the start, through the client's own windows and the game-server
/// stand-in, as the Host's typed commands run them (LoginJobs has the steps before).
/// </summary>
public class GrowthJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	static void WaitUntil(Func<bool> Done)
	{
		for (int i = 0; i < 400 && !Done(); i++) Boot.Frames(1);
		Assert.True(Done());
	}

	[Fact]
	public void WingWindowEquipsGrowsAndBuysAndWearsACostume()
	{
		LoginJobs.ToTown();
		Assert.Equal(1, Global.HERO.Wing.m_WingDef.Value.Grade);
		Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Global.HERO.Wing.m_WingDef.Value.Grade, Global.HERO.Wing.CostumeID);
		Global.WindowMgr.GetDynamicWindow<CWingWindow>(EWINDOW_ID.WingWindow);
		Boot.Frames(2);
		Assert.Equal("Grade 1", LoginJobs.Label("WingWindow/WindowBack/Grade"));
		Assert.Equal("Take off", LoginJobs.Label("WingWindow/WindowBack/BtnEquip/Label"));

		LoginJobs.Click("WingWindow/WindowBack/BtnEquip");
		WaitUntil(() => Global.HERO.Wing.State == EWING_STATE.EWING_STATE_VISIBLE_OFF);

		Assert.Equal("5/1", LoginJobs.Label("WingWindow/WindowBack/GrowingUpUI/GrowingUpOnOffUI/MaterialCount"));
		LoginJobs.Click("WingWindow/WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp");
		WaitUntil(() => Global.HERO.Wing.CurExp == 1);
		Assert.Equal("Grade 1", LoginJobs.Label("WingWindow/WindowBack/Grade"));
		Assert.Equal("4/1", LoginJobs.Label("WingWindow/WindowBack/GrowingUpUI/GrowingUpOnOffUI/MaterialCount"));

		LoginJobs.Click("WingWindow/WindowBack/TabCostume");
		LoginJobs.Click("WingWindow/WindowBack/SelectCostumeUI/List/Grid/WingSlotCell");
		Assert.Equal("100", LoginJobs.Label("WingWindow/WindowBack/CashUI/CashPriceUI/Cost"));
		LoginJobs.Click("WingWindow/WindowBack/CashUI/BtnBuyCash");
		LoginJobs.Click("MsgBox/Yes");
		WaitUntil(() => Global.BootyMgr.GetBooty(501) != null);
		Assert.Equal(900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
		LoginJobs.Click("WingWindow/WindowBack/BtnEquip");
		WaitUntil(() => Global.HERO.Wing.CostumeID == 501);
		Assert.Equal("Take off", LoginJobs.Label("WingWindow/WindowBack/BtnEquip/Label"));
	}
}
