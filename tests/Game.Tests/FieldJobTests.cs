using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 4 and 5 from the start, through the client's own windows and the game-server stand-in, as the Host's typed
/// commands run them (LoginJobs has the steps before).
/// </summary>
public class FieldJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	[Fact]
	public void StartLoadsTheCharacterAndEntersTheTownWithTheBaseWindows()
	{
		LoginJobs.ToTown();

		Assert.Equal(1000, Global.SceneMgr.CurrentFieldID);
		Assert.Equal("VILLAGE", Application.loadedLevelName);
		Assert.Equal("Hero", Global.HERO.ObjectIdentity.m_Name);
		Assert.False(Global.HERO.ObjectState.IsMapchange);
		Assert.Same(Global.HERO.Unit.ModelTransform, Camera.main.GetComponent<CCameraFollow>().Target);
		Assert.Null(Boot.Find("SelectWindow/Start"));
		Assert.Equal("Town", LoginJobs.Label("MapWindow/m_MiniMapName"));
		Assert.Equal("1", LoginJobs.Label("HeroStateWindow/m_LevelLabel"));
		foreach (string w in new[] { "[MapWindow]", "[HeroStateWindow]", "[BottomWindow]", "[ChatWindow]", "[SystemMenuWindow]" })
			Assert.Contains(w, Boot.ScreenText());
	}

	[Fact]
	public void SystemMenuGoesBackToSelectAndDeleteLeavesTheCreateWindow()
	{
		LoginJobs.ToTown();

		// Right after entering, while the arena points still refill: at the select screen the client has no hero, and
		// nothing of the game (a point update, the pet) reaches it; a few seconds pass there and nothing throws.
		StringWriter Log = new StringWriter();
		LoginJobs.ErrorsWhile(() =>
		{
			LoginJobs.Click("SystemMenuWindow/Select");
			Assert.Equal(Global.DataMgr.GetInterFaceText(104), LoginJobs.Label("MsgBox/Text"));
			LoginJobs.Click("MsgBox/Yes");
			LoginJobs.WaitForField((ushort)EMAP.Select);
			LoginJobs.WaitFor("SelectWindow/Name");
			LoginJobs.Wait(() => Log.ToString().Contains("Exception"), 3);
		}, Log);
		Assert.DoesNotContain("Exception", Log.ToString());
		Assert.Null(Global.HERO);
		Assert.Null(Boot.Find("SystemMenuWindow/Select"));
		Assert.Equal("Hero", LoginJobs.Label("SelectWindow/Name"));

		LoginJobs.Click("SelectWindow/Delete");
		LoginJobs.Type("MsgBoxEdit/Input", Global.DataMgr.GetInterFaceText(39));
		LoginJobs.Click("MsgBoxEdit/OK");
		LoginJobs.WaitFor("CreateWindow/Create");
		Assert.Null(Boot.Find("SelectWindow/Name"));
	}
}
