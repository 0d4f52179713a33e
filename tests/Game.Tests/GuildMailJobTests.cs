using System;
using UnityEngine;
using Xunit;

public class GuildMailJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	[Fact]
	public void Mail()
	{
		LoginJobs.ToTown();
		Global.WindowMgr.GetDynamicWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("MailBoxWIndow/Recv");
		LoginJobs.Click("MsgBox/Yes");
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
		Console.WriteLine(Global.ItemMgr.FindItem(20));
		Global.WindowMgr.GetDynamicWindow<CRankWindow>(EWINDOW_ID.RankWindow);
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
	}
}
