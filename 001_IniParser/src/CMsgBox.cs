/*
 * Shows a modal message with either one OK button or a Yes/No pair, and reports the choice through
 * a MsgBoxEvent callback. CreateMsgBox sets the text, stores the callback and picks the buttons.
 * OnActive registers the box with the window manager and undoes the popup count on deactivation.
 * Each button handler calls the callback first, then deactivates, pops the display stack and
 * destroys the object.
 */
using UnityEngine;
using System;


public class CMsgBox : CWindow
{
	public UIButton m_YesButton;
	public UIButton	 m_NoButton;
	public UIButton m_OkButton;
	public UILabel m_TextLable;
	private UIPanel m_WindowPanel;

	private MsgBoxEvent m_BoxEvent = null;
	/// <summary>
	/// Set once the display stack has been popped for this box, so that pop happens only once.
	/// </summary>
	private bool m_bPopDisplayStack = false;

	/// <summary>
	/// Label height limit used by ResizeHeight, before the font size is subtracted.
	/// </summary>
	private int m_iMaxTextLabelSize = 182;

	protected override void InitWindow()
	{		
        m_WindowPanel = GetComponent<UIPanel>();
	}
	
	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );
		if ( bActive == false )
		{
			Global.WindowMgr.DecPopupCount();
			PopDisplayStack();
		}
		else
		{			
			// Adds the value returned by IncPopupCount to the panel depth.
			m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();
			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.MsgBox, this );
		}
	}

	public int GetDepth()
	{
		return m_WindowPanel.depth;
	}

	/// <summary>
	/// When both OnActive(false) and a button handler reach this, the flag turns the second call
	/// into a no-op.
	/// </summary>
	public void PopDisplayStack()
	{
		if ( m_bPopDisplayStack == false )
		{
			Global.WindowMgr.PopDisplayStack( false );
			m_bPopDisplayStack = true;
		}
	}

	public override void AndroidBackBtn() 
	{ 
		// The back key acts like No: the callback gets false before the object is destroyed.
		if( m_BoxEvent != null ) m_BoxEvent( false );
		NGUITools.Destroy( gameObject );
	}

	public void CreateMsgBox( string BoxText, EMSG_BOX_STYLE BoxStyle, MsgBoxEvent BoxEvent)
	{
		m_TextLable.text = BoxText;
		m_BoxEvent = BoxEvent;		

		// All three buttons are hidden first. Any style other than OK then shows both Yes and No.
		m_YesButton.gameObject.SetActive( false );
		m_NoButton.gameObject.SetActive( false );
		m_OkButton.gameObject.SetActive( false );

		if ( BoxStyle == EMSG_BOX_STYLE.OK )
		{
			m_OkButton.gameObject.SetActive( true );
		}
		else
		{
			m_YesButton.gameObject.SetActive( true );
			m_NoButton.gameObject.SetActive( true );
		}
	}

    public void OnBtnYes()	
	{ 
        if (m_BoxEvent != null)
            m_BoxEvent(true);

        SetActiveWindow(false);
        PopDisplayStack();
        NGUITools.Destroy(gameObject);
	}
	
	public void OnBtnNo()	
	{ 
        if (m_BoxEvent != null)
            m_BoxEvent(false);

        SetActiveWindow(false);
        PopDisplayStack();
        NGUITools.Destroy(gameObject);
	}

	public void OnBtnOK()
	{
        if (m_BoxEvent != null)
            m_BoxEvent(true);

        SetActiveWindow(false);
        PopDisplayStack();
        NGUITools.Destroy(gameObject);
	}

	public void ResizeHeight()
	{
		// Example: with fontSize 22 the limit is 160. A label 200 tall gives fMove 40, so each
		// visible button moves down 40 and the first UISprite found grows by 62.
		int iSize = m_iMaxTextLabelSize - m_TextLable.fontSize;
		if ( m_TextLable.height > iSize )
		{
			float fMove = m_TextLable.localSize.y - iSize;

			if ( m_OkButton.gameObject.activeSelf )
			{
				m_OkButton.transform.localPosition = new Vector3( m_OkButton.transform.localPosition.x, 
																  m_OkButton.transform.localPosition.y - fMove, 
																  m_OkButton.transform.localPosition.z );
			}
			if ( m_YesButton.gameObject.activeSelf )
			{
				m_YesButton.transform.localPosition = new Vector3( m_YesButton.transform.localPosition.x,
																   m_YesButton.transform.localPosition.y - fMove, 
																   m_YesButton.transform.localPosition.z);
			}
			if ( m_NoButton.gameObject.activeSelf )
			{
				m_NoButton.transform.localPosition = new Vector3( m_NoButton.transform.localPosition.x, 
																  m_NoButton.transform.localPosition.y - fMove, 
																  m_NoButton.transform.localPosition.z );
			}

			// GetComponentInChildren also checks this object itself, not only its children.
			UISprite Sprite = GetComponentInChildren<UISprite>();
			if ( null != Sprite )
				Sprite.height += (int)( fMove + m_TextLable.fontSize ); 			
		}
	}

	public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out UIWidget widget)
	{
		widget = null;

		// Only the skill-learn step is handled. It disables the No button component, returns a
		// widget under Yes as the guide target, and adds a delegate that calls FunctionName on
		// target. Any other step logs an error and leaves widget null.
		switch( step)
		{
		// 스킬창에서 스킬습득 설명 메세지 출력 Ui Skill
		case EGUIDE_STEP.LearnSkill_UI_Skill_Click_LearnSkillButton:
			{
				m_NoButton.enabled = false;

				widget = m_YesButton.GetComponentInChildren<UIWidget>();
				
				EventDelegate del_ = new EventDelegate(target, FunctionName);
				m_YesButton.onClick.Add(del_);
				break;
			}
		default:
			Debug.LogError("Out of Range... " + step);
			break;
		}
	}
}
