/*
 * Holds the client's PvP state: whether the player is in a PvP area, a pending request flag, the
 * team id, and a team member dictionary keyed by character index. Login and load answers flip
 * IsPvp. WaitState, BeginState, RunState, EndState and DestroyState drive the skirmish, chat,
 * quest, map and party windows for each phase of a match. UpdateTeamMember fills the dictionary
 * and lights team icons through SetPvpTeamIcon, which acts only on members and picks the icon from
 * TeamID.
 */
using UnityEngine;
using PacketDataDef;

public class CPvpManager
{
	private bool m_IsPvp = false;
	private bool m_IsPvpRequest = false;
	private ushort m_TeamID = 0;
	/// <summary>
	/// Stays null until the first UpdateTeamMember; DeleteTeamMember and IsTeamMember check for
	/// that, while GetPvpMember can return null.
	/// </summary>
	private System.Collections.Generic.Dictionary<ulong, PVPTEAMMEMBER_INFO> m_TeamMember;

	public bool IsPvp
	{ 
		get { return m_IsPvp; } 
	}
	
	public bool IsPvpRequest
	{
		get { return m_IsPvpRequest; }
		set { m_IsPvpRequest = value; }
	}

	public ushort TeamID
	{
		get { return m_TeamID; }
		set { m_TeamID = value; }
	}


	/// <summary>
	/// Resets both flags and the team id and empties the member list, keeping the dictionary
	/// instance if one exists.
	/// </summary>
	public void Init()
	{
		m_IsPvp = false;
		m_IsPvpRequest = false;
		m_TeamID = 0;

		DeleteTeamMember();
	}

	
	/// <summary>
	/// Entering the dungeon and finishing a PvP load set IsPvp; the session-side answers, Init and
	/// EndLoadSession clear it.
	/// </summary>
	public void AnsLoginInDun()
	{
		m_IsPvp = true;
	}

	public void AnsLoginSession()
	{
		m_IsPvp = false;
	}


	public void EndLoadPvp()
	{
		m_IsPvp = true;
	}

	public void EndLoadSession()
	{
		m_IsPvp = false;

		// Returning to the session also removes the skirmish window.
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SkirmishWindow);
	}


	public void WaitState()
	{
		// IsPvp is set here as well as on login and load.
		m_IsPvp = true;

		// 점령전 시작전 상태 UI 활성화
		CHeroStateWindow HeroStateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
		if(HeroStateWindow != null)
		{
			HeroStateWindow.SetPkActive(Global.SceneMgr.CurrentDef.Value.PvpType);
		}

		// Quest UI 비활성화
		Global.WindowMgr.HideWindow(EWINDOW_ID.LeftQuestWindow);

		// SkrimishState UI
		CSkirmishStateWindow SkirmishStateWindow = Global.WindowMgr.GetDynamicWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
		// The state window is activated only if not already active, so a repeated WaitState does
		// not toggle it.
		if(SkirmishStateWindow != null)
		{
			if( !SkirmishStateWindow.IsActive() )
			{
				SkirmishStateWindow.SetActiveWindow(true);
			}
		}

		// Chat UI
		CChatWindow ChatWin = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
		if(ChatWin != null)
		{
			ChatWin.SetTeamMode(true);
		}

		// 결투훈련관 전투 시작하면 닫기.
		CMapWindow pMapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
		if (pMapWindow != null)
		{
			pMapWindow.OnBtnOpenMap();
		}

		// right top button set event
		CRightTopWIndow pRightTopWIndow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
		if( null != pRightTopWIndow )
		{
			pRightTopWIndow.SetEventBtn( true );
		}
	}

	public void BeginState()
	{
		// 결투훈련관 전투 시작 카운터 UI
		CSkirmishWindow SkirmishWindow = Global.WindowMgr.GetDynamicWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
		if(SkirmishWindow != null)
		{
			if( !SkirmishWindow.IsActive() )
			{
				SkirmishWindow.SetActiveWindow(true);
			}

			// The window is activated if needed, then the start counter is shown; RunState later
			// hides it with HideStart.
			SkirmishWindow.ShowStart();
		}
	}

    public void RunState(float RunTime)
    {
		// 결투훈련관 시작 카운터 UI 비활성화.
		CSkirmishWindow SkirmishWindow = Global.WindowMgr.GetActiveWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
		if(SkirmishWindow != null)
		{
			SkirmishWindow.HideStart();
		}

		// 정보 업데이트.
		CSkirmishStateWindow SkirmishStateWindow = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
		if(SkirmishStateWindow != null)
		{
			// MoveWindow(true) here pairs with MoveWindow(false) in UIReset, which runs when the
			// left party window has to be created.
			SkirmishStateWindow.MoveWindow(true);
		}
	}

	public void EndState(bool Result, 
						 float TimeOut, 
						 PacketDataDef.INDUNREWARD_INFO[] Info, 
						 PacketDataDef.PVPTEAMRANKING_INFO[] TeamInfo)
	{
		// 오토 기능 stop
		Global.HERO.AutoManager.StopAutoHunting();

		// 보스 소환
		Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.GuildBossWindow );

		// Before the result is shown, auto hunting is stopped, the guild boss window destroyed and
		// the quest window hidden.
		Global.WindowMgr.HideWindow(EWINDOW_ID.QuestWindow);


		// 시작 UI 보이기
		CSkirmishWindow SkirmishWindow = Global.WindowMgr.GetActiveWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
		if(SkirmishWindow != null)
		{
			if( !SkirmishWindow.IsActive() )
			{
				SkirmishWindow.SetActiveWindow(true);
			}
			
			// Result, reward and ranking arrays go to ShowResult as received.
			SkirmishWindow.ShowResult( Result, Info, TeamInfo );
		}
	}


	public void DestroyState()
	{
		// Clears the members, turns chat team mode off and destroys the left party and skirmish
		// state windows that the earlier states set up.
		DeleteTeamMember();

		CChatWindow ChatWin = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
		if(ChatWin != null)
		{
			ChatWin.SetTeamMode( false );
		}

		Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.LeftPartyWindow );
		Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.SkirmishStateWindow );
	}


	public void UpdateTeamMember( PacketDataDef.PVPTEAMMEMBER_INFO Info )
	{
		if( null == m_TeamMember )
		{
			m_TeamMember = new System.Collections.Generic.Dictionary<ulong, PVPTEAMMEMBER_INFO>();
		}

		if( m_TeamMember.ContainsKey( Info.Idx ) )
		{
			m_TeamMember[Info.Idx] = Info;
		}
		else
		{
			m_TeamMember.Add( Info.Idx, Info ); 
		}

		// Runs whenever the dictionary holds exactly one entry, which covers the first insert and
		// later updates of that sole entry; the hero's icon only appears if the hero's index is in
		// the dictionary.
		if( 1 == m_TeamMember.Count )
		{
			SetPvpTeamIcon( Global.HERO, true );
		}

		// 캐릭터 관련 팀 아이콘 추가
		CCharacter Obj = Global.ObjectMgr.GetObjectByCharacterIdx( Info.Idx );
		// Members with no spawned character get no icon here.
		if( null != Obj )
		{
			SetPvpTeamIcon(Obj, true);
		}
	}
	
	public void DeleteTeamMember()
	{
		if( null != m_TeamMember )
		{
			m_TeamMember.Clear();
		}
	}

	public bool IsTeamMember( ulong Idx )
	{
		if( null == m_TeamMember )
		{
			return false;
		}

		if( m_TeamMember.ContainsKey( Idx ) )
		{
			return true;
		}

		return false;
	}

	public System.Collections.Generic.Dictionary<ulong, PVPTEAMMEMBER_INFO> GetPvpMember()
	{
		return m_TeamMember;
	}

	public void UIReset()
	{
		// Reads IsPvp through Global.PvpMgr rather than this instance's own field.
		if( Global.PvpMgr.IsPvp == false )
		{
			return;
		}

		CLeftPartyWindow LeftPartyWindow = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);

		// Party UI 생성
		if(null == LeftPartyWindow)
		{
			CSkirmishStateWindow SkirmishStateWindow = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
			if( null != SkirmishStateWindow )
			{
				SkirmishStateWindow.MoveWindow(false);
			}

			LeftPartyWindow = Global.WindowMgr.GetDynamicWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);
		}

		if(null != LeftPartyWindow)
		{
			// Passes true where CPartyManager.UIReset passes false.
			LeftPartyWindow.UIReset(true);
		}

		// The minimap refresh runs even when no left party window could be obtained.
		Global.MiniMap.UpdateCharacter();	// 팀 정보가 다 구해지면 캐릭터들의 아이콘을 세팅한다.
	}

	public void SetPvpTeamIcon(CBaseObject BaseObject, bool bActive)
	{
		if( null == BaseObject )
		{
			return;
		}

		if(IsTeamMember(BaseObject.GetIdx()) == true)
		{
			if( null == BaseObject.Unit )
			{
				Debug.LogWarning("BaseObject.Unit == null");
				return;
			}

			// Blue is the default, so any TeamID other than RED or GREEN shows the blue icon.
			uint ResID = CDefineResourceUI.ID_PVPTEAM_B;
			switch((EPVP_TEAM)m_TeamID)
			{
			case EPVP_TEAM.BLUE:
				ResID = CDefineResourceUI.ID_PVPTEAM_B;
				break;

			case EPVP_TEAM.RED:
				ResID = CDefineResourceUI.ID_PVPTEAM_R;
				break;

			case EPVP_TEAM.GREEN:
				ResID = CDefineResourceUI.ID_PVPTEAM_G;
				break;
			}

			BaseObject.Unit.NameCard.SetIcon(ResID, bActive, new Vector2(64.0f, 64.0f));
			// The name is reapplied from the object's identity after the icon change.
			BaseObject.SetName(BaseObject.ObjectIdentity.m_Name, true);
		}
	}
}
