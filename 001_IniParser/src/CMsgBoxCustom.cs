/*
 * Shows a Yes/No popup whose two button captions are set by the caller, and reports the choice to
 * a MsgBoxEvent callback. OnActive handles the popup count, the panel depth and the display-stack
 * pop.
 */
using UnityEngine;

public class CMsgBoxCustom : CWindow
{
	// Yes & No 텍스트 설정 되는 박스
	public UILabel m_YesLabel;
	public UILabel m_NoLabel;

	public UILabel m_TextLabel;
    private UIPanel m_WindowPanel;

	private MsgBoxEvent m_BoxEvent = null;

	protected override void InitWindow()
	{
        m_WindowPanel = GetComponent<UIPanel>();
	}
	
	/// <summary>
	/// Deactivating the window lowers the popup count and also pops the display stack, so the
	/// button handlers do not pop it themselves.
	/// </summary>
	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );
		if ( bActive == false )
		{
			Global.WindowMgr.DecPopupCount();			
			Global.WindowMgr.PopDisplayStack( false );
		}
		else
		{			
			m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();
			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.MsgBox, this );
		}
	}

	public override void AndroidBackBtn()
	{
		// The back key reports false, the same as No.
		if ( m_BoxEvent != null )
			m_BoxEvent( false );

		NGUITools.Destroy( gameObject );
	}

	public void CreateMsgBox( string BoxText, string YesText, string NoText, MsgBoxEvent BoxEvent)
	{
		m_TextLabel.text = BoxText;
		m_YesLabel.text = YesText;
		m_NoLabel.text = NoText;		

		m_BoxEvent = BoxEvent;
	}

	// Yes On
    public void OnBtnYes()
	{
		// The callback runs before the window is deactivated and destroyed.
		if ( m_BoxEvent != null )
			m_BoxEvent( true );

		SetActiveWindow( false );
		NGUITools.Destroy( gameObject );		
	}

	// No On
    public void OnBtnNo()
	{
		if ( m_BoxEvent != null )
			m_BoxEvent( false );

		SetActiveWindow( false );
		NGUITools.Destroy( gameObject );
	}
}
