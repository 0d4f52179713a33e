/*
 * Checks three UI windows in isolation: the terms window's toggles and alarm animation, a yes/no
 * message box, and an edit box. Each is set up through the window manager or by hand after
 * Engine.Reset. Each test then confirms the window destroyed itself, using Unity's overloaded null
 * comparison on the component.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WindowTests
{
	[Fact]
	public void TermsTogglesPlayTheAlarmAndCloseTheWindowOnceBothAreOn()
	{
		Engine.Reset();
		Global.DataMgr.LoadPatchTextList();
		// Removes any existing terms window, so GetDynamicWindow creates one under the root added
		// next.
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TOSWindow);
		Boot.Add<CWindowRoot>("Game UI Root", r => r.m_SystemUIRoot = Boot.Child(r, "System"));
		CTOSWindow tos = Global.WindowMgr.GetDynamicWindow<CTOSWindow>(EWINDOW_ID.TOSWindow);
		// The label ends with the run day's date in parentheses, taken from DateTime.Now.
		Assert.EndsWith("(" + System.DateTime.Now.ToString("yyyy-MM-dd") + ")", tos.m_Label.text);
		Engine.RunFrame();
		GameObject alarm = tos.m_TweenScale.gameObject;

		UICamera.Click(tos.m_LeftToggle.gameObject);
		// Turning one toggle on plays the alarm.
		Assert.True(alarm.activeSelf);
		UICamera.Click(tos.m_LeftToggle.gameObject);		// off again before the alarm ends: it hides at once
		Assert.False(alarm.activeSelf);

		tos.m_LeftToggle.value = true;
		tos.m_RightToggle.value = true;
		for (int i = 0; i < 15; i++) Engine.RunFrame();		// the alarm grows 0.2 s, holds 0.5 s, shrinks 0.2 s
		Assert.True(tos != null);
		// Up to 30 more frames, stopping as soon as the window is destroyed.
		for (int i = 0; i < 30 && tos != null; i++) Engine.RunFrame();
		Assert.True(tos == null);
		Assert.Null(Global.WindowMgr.GetActiveWindow<CTOSWindow>(EWINDOW_ID.TOSWindow));
	}

	[Fact]
	public void MessageBoxButtonAnswersTheCallerAndClosesTheBox()
	{
		Engine.Reset();
		Boot.Add<CPopUpRoot>("PopUp Root", p => { p.m_PopUpUI = Boot.Child(p, "PopUp"); p.m_MsgBox_Prefab = Resources.Load("Windows/MsgBox") as GameObject; });
		List<bool> answers = new List<bool>();
		CMsgBox box = Global.WindowMgr.CreateMsgBox("Leave?", EMSG_BOX_STYLE.YES_NO, null, r => answers.Add(r));

		Assert.Equal("Leave?", box.m_TextLable.text);
		// The YES_NO style hides the OK button.
		Assert.False(box.m_OkButton.gameObject.activeSelf);
		UICamera.Click(box.m_NoButton.gameObject);
		Engine.RunFrame();
		// No reports false, exactly once.
		Assert.Equal(new[] { false }, answers);
		Assert.True(box == null);
	}

	[Fact]
	public void EditBoxHandsTheTypedTextToTheCallerOnOk()
	{
		Engine.Reset();
		CMsgBoxEdit box = Boot.Add<CMsgBoxEdit>("MsgBoxEdit", b =>
		{
			b.gameObject.AddComponent<UIPanel>();
			b.m_TextLable = Boot.Child(b, "Text").AddComponent<UILabel>();
			b.m_Input = Boot.Child(b, "Input").AddComponent<UIInput>();
			b.m_OkButton = Boot.Child(b, "OK").AddComponent<UIButton>();
			// OK is wired to OnBtnOk by method name.
			b.m_OkButton.onClick.Add(new EventDelegate(b, "OnBtnOk"));
		});
		string got = null;
		box.CreateMsgBoxEdit("Name?", (ok, text) => got = ok + ":" + text);

		box.m_Input.value = "Aria";
		UICamera.Click(box.m_OkButton.gameObject);
		Engine.RunFrame();
		// The callback gets true and the typed text.
		Assert.Equal("True:Aria", got);
		Assert.True(box == null);
	}
}
