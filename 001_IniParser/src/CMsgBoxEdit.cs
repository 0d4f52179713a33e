/*
 * Shows a popup with a prompt and a text input field. The OK button passes true and the entered
 * text to an Action<bool, string> callback; the close button and the back key pass false and null.
 * Every exit path destroys the object.
 */
using UnityEngine;
using System;

public class CMsgBoxEdit : CWindow
{	

	public UIButton m_OkButton;
    public UILabel m_TextLable;
	public UIInput m_Input;
    private UIPanel m_WindowPanel;

	private Action<bool, string> m_BoxEvent = null;

	protected override void InitWindow()
	{		
        m_WindowPanel = GetComponent<UIPanel>();
	}

	public override void AndroidBackBtn() 
	{ 
		if( m_BoxEvent != null ) m_BoxEvent( false, null );
		NGUITools.Destroy( gameObject );
	}
	
	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );
		// Deactivation only lowers the popup count. The close and OK handlers pop the display
		// stack themselves.
		if ( bActive == false )
		{
			Global.WindowMgr.DecPopupCount();			
		}
		else
		{			
			m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();
			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.MsgBox, this );
		}
	}

	public void CreateMsgBoxEdit( string BoxText, Action<bool, string> BoxEvent)
	{
        m_TextLable.text = BoxText;
		m_BoxEvent = BoxEvent;		
	}

	public void OnBtnClose()	
	{ 
		if( m_BoxEvent != null ) m_BoxEvent(false, null);

		SetActiveWindow( false );
		Global.WindowMgr.PopDisplayStack( false );
		NGUITools.Destroy( gameObject );
	}

	public void OnBtnOk()
	{
		// Sends the input's value exactly as it is, without any check or trimming.
		if( m_BoxEvent != null ) m_BoxEvent( true, m_Input.value );
	
		SetActiveWindow( false );		
		Global.WindowMgr.PopDisplayStack( false );
		NGUITools.Destroy( gameObject );
	}
}
