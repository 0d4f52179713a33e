/*
 * Shows a confirmation popup whose OK button stays disabled until the typed input matches a given
 * string exactly. The callback gets true for OK, and false for the close button or the back key.
 * OnChangeInputData re-checks the match, so it must run whenever the input changes for OK to
 * become usable.
 */
using UnityEngine;
using System;

public class CMsgBoxEditCheck : CWindow
{	

	public UIButton m_OkButton;
    public UILabel m_TextTitle;
    public UILabel m_TextDesc;
	public UIInput m_Input;
    private UIPanel m_WindowPanel;

	/// <summary>
	/// The text the input must match. String == compares case by case, and two null values also
	/// count as equal.
	/// </summary>
	private string m_Compare;
	private Action<bool> m_BoxEvent = null;

	protected override void InitWindow()
	{		
        m_WindowPanel = GetComponent<UIPanel>();
	}

	public override void AndroidBackBtn() 
	{ 
		if( m_BoxEvent != null ) m_BoxEvent( false );
		NGUITools.Destroy( gameObject );
	}
	
	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );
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

	public void CreateMsgBoxEdit( string titleText, string BoxText, string Compare, Action<bool> BoxEvent)
	{
        m_TextTitle.text = titleText;
        m_TextDesc.text = BoxText;
		m_Compare = Compare;
		m_BoxEvent = BoxEvent;

		// OK starts disabled for each new box, even if the input already holds text.
		m_OkButton.isEnabled = false;
	}

	public void OnBtnClose()	
	{ 
		if( m_BoxEvent != null ) m_BoxEvent( false );
		
		SetActiveWindow( false );
		Global.WindowMgr.PopDisplayStack( false );
		NGUITools.Destroy( gameObject );
	}

	public void OnBtnOk()
	{
		if( m_BoxEvent != null ) m_BoxEvent( true );
		
		SetActiveWindow( false );
		Global.WindowMgr.PopDisplayStack( false );
		NGUITools.Destroy( gameObject );
	}

	public void OnChangeInputData()
	{
		// Example: with m_Compare "abc", the input "ABC" keeps OK disabled and "abc" enables it.
		if( m_Compare == m_Input.value )
			m_OkButton.isEnabled = true;
		else
			m_OkButton.isEnabled = false;
	}
}
