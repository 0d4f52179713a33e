/*
 * Boots from a fresh persistent folder named by GAME_PERSISTENT, and checks that the web notice
 * holds back the login screen until it is tapped, after which data is loaded and the login and
 * terms windows show.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootsThroughPatchAndWebNoticeToLoginScreen()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Boot.Start();
		Boot.Frames(60);

		Assert.NotNull(Boot.Find("WebNoticeWindow/Back"));
		Assert.Null(Boot.Find("LoginWindow/Login"));
		UICamera.Click(Boot.Find("WebNoticeWindow/Back"));
		Boot.Frames(30);

		Assert.True(Global.DataMgr.m_bIsLoad);
		Assert.NotNull(Boot.Find("LoginWindow/Login"));
		Assert.NotNull(Boot.Find("TOSWindow/LeftToggle"));
		Assert.Contains("[TOSWindow]", Boot.ScreenText());
	}
}
