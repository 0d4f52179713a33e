/*
 * Shows a message with a countdown that is redrawn about once a second. It reports true to the
 * callback when the countdown ends, and false when OK is pressed. CreateMsgBoxTime records the
 * duration and the start time, and the coroutine works out the remaining time from Time.time on
 * each pass. Only the two largest non-zero time units are shown, and the label is rewritten only
 * when those shown values change.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class CMsgBoxTime : CWindow
{	

	public UIButton m_OkButton;
    public UILabel m_TextLable;
    private UIPanel m_WindowPanel;

	private string m_BoxText;
	protected StringBuilder SB = new StringBuilder();
	private Action<bool> m_BoxEvent = null;

	private float m_CoolTime;
	private float m_CoolStartTime;

	/// <summary>
	/// The last shown value of each time unit, used to skip label rewrites when nothing visible has
	/// changed.
	/// </summary>
	private int m_Days;
	private int m_Hours;
	private int m_Minutes;
	private int m_Seconds;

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
		}
		else
		{			
			m_WindowPanel.depth += Global.WindowMgr.IncPopupCount();			
			
			// A CoolTime of 0 never starts the countdown, so the box then closes only through OK.
			if( m_CoolTime != 0 )
				StartCoroutine( "Coroutine_Time" );
		}
	}

	public void CreateMsgBoxTime( string BoxText, float CoolTime, Action<bool> BoxEvent)
	{
        m_TextLable.text = BoxText;
		m_BoxText = BoxText;
		m_BoxEvent = BoxEvent;

		m_CoolTime = CoolTime;
		m_CoolStartTime = Time.time;

		// Restarts the timer when the box is already active. It is started and stopped by name,
		// because StopCoroutine with a string can only stop coroutines started with that same
		// string.
		if( IsActive() )
		{
			StopCoroutine( "Coroutine_Time" );
			StartCoroutine( "Coroutine_Time" );
		}
	}

	public void OnBtnOK()
	{
		// Pressing OK reports false. Only the countdown ending reports true.
		if( m_BoxEvent != null ) m_BoxEvent( false );

		SetActiveWindow( false );
		NGUITools.Destroy( gameObject );
	}

	private IEnumerator Coroutine_Time()
	{
		WaitForSeconds Wait = new WaitForSeconds( 1.0f );

		while( true )
		{			
			// The remaining time is taken from the start time rather than by counting waits, so
			// time passing between frames does not make the countdown drift.
			float CoolTime = m_CoolTime - (Time.time - m_CoolStartTime);
			SB.Clear();
			SB.Append( m_BoxText );

			// Example: 3725 seconds left gives 1 hour, 2 minutes and 5 seconds. Days is 0, so the
			// hours-and-minutes text is used, and the label changes only when the hours or minutes
			// change.
			TimeSpan TS = TimeSpan.FromSeconds( CoolTime );

			int Days = TS.Days;
			int Hours = TS.Hours;
			int Minutes = TS.Minutes;
			int Seconds = TS.Seconds;

			if( 0 != Days )
			{
				if( m_Days != Days || m_Hours != Hours )
				{
					m_Days = Days;
					m_Hours = Hours;
					SB.AppendLine();
					SB.AppendFormat( Global.DataMgr.GetInterFaceText(325), Days, Hours );
					m_TextLable.text = SB.ToString();
				}				
			}
			else if( 0 != Hours )
			{
				if( m_Hours != Hours || m_Minutes != Minutes )
				{
					m_Hours = Hours;
					m_Minutes = Minutes;
					SB.AppendLine();
					SB.AppendFormat( Global.DataMgr.GetInterFaceText(326), Hours, Minutes );
					m_TextLable.text = SB.ToString();
				}				
			}
			else if( 0 != Minutes )
			{
				if( m_Minutes != Minutes || m_Seconds != Seconds )
				{
					m_Minutes = Minutes;
					m_Seconds = Seconds;
					SB.AppendLine();
					SB.AppendFormat( Global.DataMgr.GetInterFaceText(327), Minutes, Seconds );
					m_TextLable.text = SB.ToString();
				}				
			}
			else if( 0 != Seconds )
			{
				if( m_Seconds != Seconds )
				{
					m_Seconds = Seconds;
					SB.AppendLine();
					SB.AppendFormat( Global.DataMgr.GetInterFaceText(323), Seconds );
					m_TextLable.text = SB.ToString();
				}				
			}

			// 타이머가 종료되면.
			if( CoolTime <= 0.0f )
			{
				if( m_BoxEvent != null ) m_BoxEvent( true );
				
				SetActiveWindow( false );		
				NGUITools.Destroy( gameObject );
				yield break;
			}
			
			yield return Wait;
		}
	}
}
