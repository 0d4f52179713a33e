/*
 * Shows each PVP team's score and slides a panel in and out. SetScore writes "score / max" into
 * the label at team id minus one and keeps the last score per team. For positive scores it also
 * pops a team-specific notice with the gain since the previous update. MoveWindow toggles or
 * forces the slide-in, first pushing the left party window aside, and CloseWIndow plays the tween
 * back. OnTweenFinshed uses the tween's end position to hide the panel or swap the two
 * backgrounds.
 */
using UnityEngine;

public class CSkirmishStateWindow : CWindow 
{
	private bool			m_bOnOff = false;
	public TweenPosition	m_WindowBack;

	public UISprite			Background1;
	public UISprite			Background2;

	public UILabel[]		m_Score;


	/// <summary>
	/// Last score per team, indexed by team id minus one; the three slots match the three team
	/// cases below.
	/// </summary>
	private ushort[]		m_Scores = new ushort[3];

	public bool		OnOff
	{
		get{ return m_bOnOff; }
	}
	protected override void InitWindow()
	{
		Background1.gameObject.SetActive(true);
		Background2.gameObject.SetActive(false);
	}
	
	public override void OnActive( bool bActive)
	{
	}

	public void SetScore( PacketDataDef.PVPINDUNSCORE_INFO Info)
	{
		// Drops updates whose team id has no label slot, since id minus one would index past
		// m_Score.
		if( m_Score.Length <= Info.TeamId-1)
			return;

		// 스코어가 0이면 초기화 해준것임.
		if( 0 < Info.Score)
		{
			string TeamMsg = null;
			switch( (EPVP_TEAM)Info.TeamId)
			{
				case EPVP_TEAM.RED:
					// The notice shows the gain, not the total: previous 5, new 8 gives 3.
					TeamMsg = string.Format( Global.DataMgr.GetInterFaceText( 436), Info.Score-m_Scores[Info.TeamId-1]);
					break;
					
				case EPVP_TEAM.BLUE:
					TeamMsg = string.Format( Global.DataMgr.GetInterFaceText( 437), Info.Score-m_Scores[Info.TeamId-1]);
					break;

				case EPVP_TEAM.Yellow:
					TeamMsg = string.Format( Global.DataMgr.GetInterFaceText( 438), Info.Score-m_Scores[Info.TeamId-1]);
					break;

				default:
					break;
			}

			if( TeamMsg != null)
			{
				Global.NoticeMgr.AddPopUpNotice( TeamMsg);
			}
		}
		m_Score[Info.TeamId-1].text = string.Format( "{0} [sub]/ {1}", Info.Score, Info.MaxScore);

		// Stored after the notice and label, so the next update subtracts this value.
		m_Scores[Info.TeamId-1] = Info.Score;

	}
	
	public void MoveWindow()
	{
		if( gameObject.activeSelf == false)
			return ;

		if( m_bOnOff) 
		{
			CloseWIndow();
		}
		else
		{
			CLeftPartyWindow LeftParty = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>( EWINDOW_ID.LeftPartyWindow);

			if( LeftParty != null)
				LeftParty.MoveWindow( false);
			m_WindowBack.gameObject.SetActive( true);
			
			m_bOnOff = true;
			m_WindowBack.PlayForward();
		}
	}

	public void MoveWindow( bool bState)
	{
		if( bState)
		{
			CLeftPartyWindow LeftParty = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>( EWINDOW_ID.LeftPartyWindow);
			
			if( LeftParty != null)
				LeftParty.MoveWindow( false);
			m_bOnOff = true;

			if( m_WindowBack.gameObject.activeSelf == false)
				m_WindowBack.gameObject.SetActive( true);

			m_WindowBack.PlayForward();
		}
		else
		{
			CloseWIndow();
		}
	}
	
	public void CloseWIndow()
	{
		m_bOnOff = false;
		m_WindowBack.PlayReverse();
	}
	
	public void OnTweenFinshed()
	{
		// Ending at the start value means the tween ran in reverse, so the panel is closed and
		// hidden.
		if( m_WindowBack.value == m_WindowBack.from)
		{	
			m_WindowBack.gameObject.SetActive( false);
			Background1.gameObject.SetActive(true);
			Background2.gameObject.SetActive(false);
		}
		else
		{	
			Background1.gameObject.SetActive(false);
			Background2.gameObject.SetActive(true);
		}
	}
	
	public void	OnBtnOnOff()				{ MoveWindow(); }
}
