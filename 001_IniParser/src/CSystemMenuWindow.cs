/*
 * Runs the system menu: confirm dialogs for exiting via SelectMgr and quitting the application,
 * plus screenshot, hide-UI and quick-battle toggles. Both confirmations close the menu at once and
 * do their work in the message-box callback. Yes writes the friend block list before leaving; no
 * reopens the guide window when guide data exists. SetOnOffQuickBattleUIMode flips the static
 * flag, hides or reshows the bottom, party and system message windows, and passes the mode to the
 * hero state window. The quick battle button is disabled while guide data is present.
 */
using UnityEngine;

public class CSystemMenuWindow : CWindow 
{
	public UIButton m_ShortBattleUIBtn;
	/// <summary>
	/// Static, so the mode survives this window being destroyed and can be toggled without an
	/// instance.
	/// </summary>
	static public bool s_bQuickBattleMode = false;
	
	protected override void InitWindow()
	{
	}
	
	public override void OnActive( bool bActive)
	{
		base.OnActive( bActive);

		if( !bActive)
		{
			// Closing this menu also destroys the SelectMenu dynamic window.
			Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.SelectMenu);
		}
		else
		{
			if( Global.GameMgr.m_GuideData != null)
			{
				m_ShortBattleUIBtn.isEnabled = false;
			}
			else
			{
				m_ShortBattleUIBtn.isEnabled = true;
			}
		}
	}
	
	public void OnBtnSelect()
	{
		Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText(104), 
									   EMSG_BOX_STYLE.YES_NO,
									   null,
									   delegate(bool bResult) 
									   {
											if( bResult) 
											{ 
												Global.SelectMgr.ExitSelect();
												CloseGuideWindow();

												Global.FriendMgr.WriteBlockList();
											}
											else
												CheckGuideWindow();
										}
									   );
	
		// Runs right after the box is created, before the user answers; the delegate runs later.
		SetActiveWindow( false);
	}
	
	public void OnBtnExit()
	{
		Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText(103), 
									    EMSG_BOX_STYLE.YES_NO,
									    null,
									    delegate(bool bResult) 
									   {
											if( bResult)
											{
												Global.FriendMgr.WriteBlockList();

												Global.GameMgr.AppliactionQuit();
											}
											else
												CheckGuideWindow();
										}
										);
		
		SetActiveWindow( false);
	}
	
	public void OnBtnClose()
	{
		SetActiveWindow( false);
		CheckGuideWindow();
	}

	// 스크린샷 모드
	public void OnScrennShotMode()
	{
		Global.WindowMgr.SetScreenShotMode(3);
		Global.WindowMgr.HideWindowAll();
		Global.WindowMgr.NameCard_Root.gameObject.SetActive(true);

		// Unlike OnHideUI, screenshot mode also switches the camera view.
		Global.CurrentCamera.SetCameraView(3);
		
		ShowInfoMessage();
	}
	
	public void OnHideUI()
	{
		Global.WindowMgr.SetScreenShotMode(3);
		Global.WindowMgr.HideWindowAll();
		Global.WindowMgr.NameCard_Root.gameObject.SetActive(true);

		ShowInfoMessage();
	}
	
	//축약UI 모드.
	public void OnShortBattleUIMode()
	{ 
		SetOnOffQuickBattleUIMode();
		ShowInfoMessage();
	}
	
	private void ShowInfoMessage()
	{
		uint MascroTextID = 474;
		Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText( MascroTextID));
	}

	static public void SetOnOffQuickBattleUIMode()
	{ 
		s_bQuickBattleMode = !s_bQuickBattleMode;
		
		if( s_bQuickBattleMode)
		{
			Global.WindowMgr.HideWindow( EWINDOW_ID.BottomWindow);
			Global.WindowMgr.HideWindow( EWINDOW_ID.LeftPartyWindow);
			Global.WindowMgr.HideWindow( EWINDOW_ID.SystemMsgWindow);
		}
		else
		{
			Global.WindowMgr.ShowWindow( EWINDOW_ID.BottomWindow, false);
			Global.WindowMgr.ShowWindow( EWINDOW_ID.LeftPartyWindow, false);
			Global.WindowMgr.ShowWindow( EWINDOW_ID.SystemMsgWindow, false);
		}
		
		CHeroStateWindow HeroStateWin = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>( EWINDOW_ID.HeroStateWindow);
		if( HeroStateWin != null)
		{
			HeroStateWin.SetQuickBattleMode( s_bQuickBattleMode);
		}

		// SelectMenu is hidden in both modes.
		Global.WindowMgr.HideWindow( EWINDOW_ID.SelectMenu);

	}

	private void CheckGuideWindow()
	{
		if( Global.GameMgr.m_GuideData != null)
		{
			Global.WindowMgr.ActiveWindow( EWINDOW_ID.GuideWindow,false);
		}
	}

	private void CloseGuideWindow()
	{
		if( Global.GameMgr.m_GuideData != null)
		{
			CGuideWindow GuideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>( EWINDOW_ID.GuideWindow);
			if( GuideWindow != null)
			{
				GuideWindow.Close();
			}
		}
	}
}
