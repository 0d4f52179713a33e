using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs from the start: the hero menu and its bag view, the base windows RightTopWindow and LeftQuestWindow,
/// a pop-up notice and the Escape key, as the Host's typed commands run them.
/// </summary>
public class HeroMenuJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	const string MENU = "HeroMenuWindow/WindowBack/";

	[Fact]
	public void HeroMenuOpensTheBagGoesBackToTheMainMenuAndCloses()
	{
		LoginJobs.ToTown();
		foreach (string w in new[] { "[RightTopWindow]", "[LeftQuestWindow]" })
			Assert.Contains(w, Boot.ScreenText());

		// The face button opens the bag view: equipment, inventory in Use mode and status.
		LoginJobs.Click("HeroStateWindow/m_HeroFaceBtn");
		LoginJobs.WaitFor("HeroStatusWindow/m_Level");
		Assert.Equal(Global.DataMgr.GetInterFaceText(911), LoginJobs.Label(MENU + "Top/Title"));
		foreach (string w in new[] { "[EquipmentWindow]", "[InventoryWindow]", "[HeroStatusWindow]" })
			Assert.Contains(w, Boot.ScreenText());
		Assert.Equal(Global.DataMgr.GetInterFaceText(14) + " : 1", LoginJobs.Label("HeroStatusWindow/m_Level"));

		// Back: the main menu with its 18 content buttons, in the order of the content types.
		LoginJobs.Click(MENU + "Top/BackButton");
		Assert.Equal(Global.DataMgr.GetInterFaceText(801), LoginJobs.Label(MENU + "Top/Title"));
		Assert.Null(Boot.Find("HeroStatusWindow/m_Level"));
		CHeroMenuWindow Menu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		Assert.Equal((int)ECONTENTS_LIMIT_TYPE.END - 1, Menu.m_ContentsBtn.Length);
		Assert.All(Menu.m_ContentsBtn, b => Assert.True(b.gameObject.activeInHierarchy));
		Assert.Equal("GuildButton", Menu.m_ContentsBtn[(int)ECONTENTS_LIMIT_TYPE.GUILD - 1].name);

		// Close: the base windows stay; the right-top home button opens the main menu again.
		LoginJobs.Click(MENU + "Top/CloseButton");
		Assert.DoesNotContain("[HeroMenuWindow]", Boot.ScreenText());
		Assert.Contains("[HeroStateWindow]", Boot.ScreenText());
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		Assert.Equal(Global.DataMgr.GetInterFaceText(801), LoginJobs.Label(MENU + "Top/Title"));
		LoginJobs.Click(MENU + "Top/CloseButton");

		// A pop-up notice shows its text and goes after 2.5 seconds.
		LoginJobs.Click("ChatWindow/Small/Filter");
		Func<string[]> Notices = () => Global.WindowMgr.GetActiveWindow<CPopUpNoticeWindow>(EWINDOW_ID.PopUpNoticeWindow)
			.m_PopUpNoticePos.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
		Assert.Contains(Global.DataMgr.GetInterFaceText(692), Notices());
		Boot.Frames(100);
		Assert.DoesNotContain(Global.DataMgr.GetInterFaceText(692), Notices());
	}

	[Fact]
	public void EscapeTogglesTheSystemMenu()
	{
		LoginJobs.ToSelectScene();
		LoginJobs.WaitFor("CreateWindow/Create");

		Input.Press(KeyCode.Escape);
		Boot.Frames(2);
		Assert.NotNull(Boot.Find("SystemMenuWindow/Close"));
		Input.Press(KeyCode.Escape);
		Boot.Frames(2);
		Assert.Null(Boot.Find("SystemMenuWindow/Close"));
	}
}
