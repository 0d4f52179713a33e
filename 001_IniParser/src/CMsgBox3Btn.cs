/*
 * Shows a popup with a message and three labelled buttons, and reports which one was pressed
 * through an Action<EResult> callback. CreateMsgBox sets the texts and the callback, SetBtnOnOff
 * shows or hides buttons, and SetClose decides per button whether pressing it also closes the box.
 * A point icon and balance can be shown beside the left button. Close deactivates the box, pops
 * the window manager's display stack and destroys the object.
 */
using UnityEngine;
using System;


public class CMsgBox3Btn : CWindow
{
	public enum EResult
	{
		/// <summary>
		/// NONE is reported by the back key and by the close button.
		/// </summary>
		NONE,
		LEFT,
		CENTER,
		RIGHT,
	};

	public UILabel m_LabelLeft;
	public UILabel m_LabelCenter;
	public UILabel m_LabelRight;
    public UILabel m_TextLable;

	public UILabel m_PointCountLabel;
	public UI2DSprite m_PointSprite;

	public GameObject m_ButtonLeft;
	public GameObject m_ButtonCenter;
	public GameObject m_ButtonRight;

    private UIPanel m_WindowPanel;

	private Action<EResult> m_BoxEvent = null;
	/// <summary>
	/// All default to true, so every button closes the box unless SetClose changes it.
	/// </summary>
	private bool m_bLeftClose = true;
	private bool m_bCenterClose = true;
	private bool m_bRightClose = true;	

	protected override void InitWindow()
	{
        m_WindowPanel = GetComponent<UIPanel>();
	}

	public override void AndroidBackBtn()
	{
		// The back key reports NONE and destroys the object without going through Close.
		if ( m_BoxEvent != null )
			m_BoxEvent( EResult.NONE );

		NGUITools.Destroy( gameObject );
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );
		if ( bActive == false )
		{
			// Unlike CMsgBox, deactivation here only lowers the popup count. Close pops the
			// display stack itself.
			Global.WindowMgr.DecPopupCount();			
		}
		else
		{			
			m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();
			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.MsgBox, this );
		}
	}

	/// <summary>
	/// MsgBox 생성
	/// </summary>
	public void CreateMsgBox( string BoxText, string LeftText, string CneterText, string RightText, Action<EResult> BoxEvent)
	{
        m_TextLable.text = BoxText;
		m_LabelLeft.text = LeftText;
		m_LabelCenter.text = CneterText;
		m_LabelRight.text = RightText;

		m_BoxEvent = BoxEvent;
	}

	/// <summary>
	/// A button whose flag is false still calls the callback but leaves the box open, so the same
	/// box can report several presses.
	/// </summary>
	public void SetClose( bool bLeftClose, bool bCenterClose, bool bRightClose )
	{
		m_bLeftClose = bLeftClose;
		m_bCenterClose = bCenterClose;
		m_bRightClose = bRightClose;
	}

	public void SetBtnOnOff( bool LeftOnOff, bool CenterOnOff, bool RightOnOff )
	{
		m_ButtonLeft.SetActive( LeftOnOff );
		m_ButtonCenter.SetActive( CenterOnOff );
		m_ButtonRight.SetActive( RightOnOff );
	}

	public void SetLeftBtnPoint( EPOINT_TYPE LeftPointType, long LeftBalance)
	{
		SPointDEF? PointDef = Global.DataMgr.GetPointDef( LeftPointType);

		// The icon and count are hidden first. They come back only when a point definition exists
		// and the balance is above zero, so a balance of 0 or less keeps them hidden.
		m_PointSprite.gameObject.SetActive( false );
		m_PointCountLabel.gameObject.SetActive( false );

		if( PointDef != null && 0 < LeftBalance )
		{
			m_PointSprite.gameObject.SetActive( true );
			m_PointCountLabel.gameObject.SetActive( true );

			Global.DataMgr.SetAtlasSprite2D( PointDef.Value.IconId, m_PointSprite, true );

			m_PointCountLabel.text = string.Format( "{0}", LeftBalance );
		}
	}

	public void OnBtnLeft()
	{
		if ( m_BoxEvent != null )
			m_BoxEvent( EResult.LEFT );

		if ( m_bLeftClose == true )
			Close();
	}

	public void OnBtnCenter()
	{
		if ( m_BoxEvent != null )
			m_BoxEvent( EResult.CENTER );

		if ( m_bCenterClose == true )
			Close();
	}

	public void OnBtnRight()
	{
		if ( m_BoxEvent != null )
			m_BoxEvent( EResult.RIGHT );

		if ( m_bRightClose == true )
			Close();
	}

	/// <summary>
	/// Always closes the box, whatever the SetClose flags say.
	/// </summary>
	public void OnBtnClose()
	{
		if ( m_BoxEvent != null )
			m_BoxEvent( EResult.NONE );

		Close();
	}

	public void Close()
	{
		SetActiveWindow( false );
		Global.WindowMgr.PopDisplayStack( false );
		NGUITools.Destroy( gameObject );
	}
}
