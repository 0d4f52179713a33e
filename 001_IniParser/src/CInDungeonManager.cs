/*
 * Tracks the client's moves between the field (session) server and dungeon servers, along with
 * per-dungeon enter, clear, ranking and closed state and dungeon matching. A transfer starts in
 * IndunLogin or IndunLogout. Each saves connection details, sets ConnectServer and requests a
 * logout. AnsLoginInDun or AnsLoginSession then resets hero, quest and slot data, LoadInDun or
 * LoadSession loads the scene, and EndLoad finishes whichever load flag is set. Inside a dungeon,
 * WaitState, BeginState, RunState, EndState and DestroyState drive the dungeon windows and timer,
 * handing arena and PvP dungeons to ArenaMgr and PvpMgr. Most steps look up the definition by
 * m_InDunFieldId, so it must stay set from IndunLogin until EndLoadSession clears it.
 */
using UnityEngine;
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;
using PacketDataDef;


public class CInDungeonManager
{
    public enum ESTATE
    {
        STATE_WAIT,
        STATE_BEGIN,
        STATE_RUN,
        STATE_END,
        STATE_DESTROY,
        STATE_PAUSE,
        STATE_CONTINUE,
    }

// Variables
	public uint m_InDunServerToken = 0;
	/// <summary>
	/// Definition id of the current or last dungeon. IndunLogin sets it, and Reset or the end of
	/// EndLoadSession clears it. The state methods use it to choose between arena, PvP and generic
	/// handling.
	/// </summary>
	private ushort m_InDunFieldId = 0;
    public ushort m_MatchingInDunId = 0;

	/// <summary>
	/// Address of the server the client was connected to when IndunLogin ran, copied from
	/// NetworkMgr before the logout request.
	/// </summary>
	public ushort m_SessionPort = 0;
	public string m_SessionIP = null;
	
	/// <summary>
	/// Dungeon server address taken from the SERVER_INFO passed to IndunLogin.
	/// </summary>
	public ushort m_IndunPort = 0;
	public string m_IndunIP = null;
	
	/// <summary>
	/// Direction of the transfer in progress. It is set to SessionToInDun or InDunToSession just
	/// before ReqLogout, and set back to None when AnsLoginInDun or AnsLoginSession runs.
	/// </summary>
	private EFromToServer m_ConnectServer = EFromToServer.None;
	/// <summary>
	/// Scene-load flags, set when a load starts and cleared by the matching EndLoad method. That
	/// method returns early when its flag is false, so a second EndLoad call after a finished load
	/// does nothing.
	/// </summary>
	private bool m_bLodingInDun = false;
    private bool m_bLodingSession = false;
    private bool m_IsInDun = false;

    /// <summary>
    /// True once AnsIndunList has recorded a list reply; while it is true, ReqIndunList sends
    /// nothing, and InitReqIndunList or Reset sets it back to false.
    /// </summary>
    private bool m_bReqIndunInfo = false;

    /// <summary>
    /// Matching state, invite time and invite count are written together by SetMatching and zeroed
    /// together by Reset.
    /// </summary>
    private bool m_bMatching = false;
    private float m_InviteTime = 0f;
    private int m_InviteCount = 0;

    /// <summary>
    /// Enter and clear counts keyed by dungeon id; emptied each time the indun list is requested,
    /// then refilled through AddIndun, UpdateClearCount and UpdateEnterCount.
    /// </summary>
    Dictionary<ushort, INDUN_INFO> m_DungeonInfo = new Dictionary<ushort, INDUN_INFO>();
    /// <summary>
    /// Ranking sync flag per dungeon id; an id with no entry reads as false.
    /// </summary>
    Dictionary<ushort, bool> m_DungeonRankingSyn = new Dictionary<ushort, bool>();
    /// <summary>
    /// Holds the list object passed to AddDungeonRanking for each id, replacing any earlier list
    /// stored under that id.
    /// </summary>
    Dictionary<ushort, List<INDUNEVENTRANK_INFO>> m_DungeonRanking = new Dictionary<ushort, List<INDUNEVENTRANK_INFO>>();
    Dictionary<ushort, INDUNEVENTRANK_INFO> m_HeroRanking = new Dictionary<ushort, INDUNEVENTRANK_INFO>();
    /// <summary>
    /// Open/closed state per dungeon id, where a stored value of 0 means closed; Reset does not
    /// clear this table, so these states outlive a reset.
    /// </summary>
    Dictionary<ushort, ushort> m_CloseDungeon = new Dictionary<ushort, ushort>();

// Implementation
    public CInDungeonManager(){}
    
    public ushort InDunFieldId
    {
        get { return m_InDunFieldId; }    
    }

    /// <summary>
    /// Cleared only by InitReqIndunList, Reset or an outside setter; AnsIndunList is what sets it
    /// true.
    /// </summary>
    public bool IsReqIndunInfo
    {
        get { return m_bReqIndunInfo; }
        set { m_bReqIndunInfo = value ; }
    }
    /// <summary>
    /// 던전 매칭 대기상태
    /// </summary>
    public bool IsMatching
    {
        get { return m_bMatching; }
    }
    /// <summary>
    /// 던전 매칭 초대시간
    /// </summary>
    public float InviteTime
    {
        get { return m_InviteTime; }
        set { m_InviteTime = value; }
    }
    /// <summary>
    /// 던전 매칭 초대 카운트
    /// </summary>
    public int InviteCount
    {
        // Read-only here; only SetMatching and Reset change the count.
        get { return m_InviteCount; }
    }
    
    public EFromToServer ConnectServer
    {
        get { return m_ConnectServer; }
        set { m_ConnectServer = value; }
    }
    
    public bool IsInDun
    {
        get { return m_IsInDun; }
        set { m_IsInDun = value; }
    }
    
    public bool LodingInDun
    {
        get { return m_bLodingInDun; }
        set { m_bLodingInDun = value; }
    }

    public bool LodingSession
    {
        get { return m_bLodingSession; }
        set { m_bLodingSession = value; }
    }

    /// <summary>
    /// Destroys an open dungeon window, then asks for the indun list, a request ReqIndunList skips
    /// when a list reply is already recorded.
    /// </summary>
    public void Init()
    {
        CDungeonWindow DungeonWindow = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
        if (null != DungeonWindow)
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow);
        }

        ReqIndunList();
    }

	/// <summary>
	/// Returns transfer, loading, matching and per-dungeon data to defaults, then refreshes any
	/// open matching displays, which by then see IsMatching as false.
	/// </summary>
	public void Reset()
	{
		m_InDunServerToken = 0;
		m_InDunFieldId = 0;

		m_SessionPort = 0;
		m_SessionIP = null;
		
		m_IndunPort = 0;
		m_IndunIP = null;
		
		m_ConnectServer = EFromToServer.None;
		m_bLodingInDun = false;
        m_bLodingSession = false;
        m_IsInDun = false;

        m_bReqIndunInfo = false;

        m_bMatching = false;
        m_MatchingInDunId = 0;
        m_InviteTime= 0;
        m_InviteCount = 0;

        m_DungeonInfo.Clear();
        m_DungeonRankingSyn.Clear();
        m_DungeonRanking.Clear();
        m_HeroRanking.Clear();

        CDungeonEnterWindow EnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if (null != EnterWindow)
        {
            EnterWindow.UpdateMatching();
        }

        CRightTopWIndow RightTopWIndow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (null != RightTopWIndow)
        {
            RightTopWIndow.SetDungeonMatching(IsMatching);
        }
	}

    /// <summary>
    /// Run after a scene load; the in-dungeon and session paths are checked separately, and each
    /// finishes only when its own flag is set.
    /// </summary>
    public void EndLoad()
    {
        if (LodingInDun)
            EndLoadInDun();
        
        if (m_bLodingSession)
            EndLoadSession();
    }

	// 인던 서버 로그인 성공
	public void AnsLoginInDun()
	{
		// 내 캐릭터 삭제
		if (Global.HERO != null)
		{
			Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());
		}

		// 퀘스트 삭제
		Global.QuestMgr.Init();
		// Quest and slot state are reset before the character list is requested again, here with
		// argument 0.
		Global.SlotMgr.Init();

		// 내 캐릭터 리스트 요청
		Global.NetworkMgr.ReqCharacterList(0);

		// Marks the client as inside a dungeon and ends the transfer. The id saved by IndunLogin
		// then selects the arena or PvP follow-up, and other dungeon types have none here.
		m_IsInDun = true;
		m_ConnectServer = EFromToServer.None;

        SIndunDEF? InDunDef = Global.DataMgr.GetIndunDef(InDunFieldId);
        if (InDunDef.HasValue)
        {
            switch ((EINDUN_TYPE)InDunDef.Value.Type)
            {
                case EINDUN_TYPE.EINDUN_TYPE_ARENA: Global.ArenaMgr.AnsLoginInDun(); break;
                case EINDUN_TYPE.EINDUN_TYPE_PVP: Global.PvpMgr.AnsLoginInDun(); break;
            }
        }
	}

    /// <summary>
    ///  신Id로 씬을 로드 하는 곳
    /// </summary>
    public void LoadInDun()
    {
        // Setting the flag first makes EndLoad route to EndLoadInDun. The hero's field id is
        // switched to the dungeon field before the scene load starts.
        LodingInDun = true;
        Global.HERO.ObjectInfo.m_FieldId = InDunFieldId;

        Global.WindowMgr.WaitingWindow.Stop();

        Global.SceneMgr.LoadLevel_Scene(InDunFieldId);
    }

    public void EndLoadInDun()
    {
        if (false == LodingInDun)
            return;

		// Clearing the flag before the dispatch keeps a repeated EndLoad from running the arena or
		// PvP end-load work twice.
		LodingInDun = false;
        
        SIndunDEF? InDunDef = Global.DataMgr.GetIndunDef(InDunFieldId);
        if (InDunDef.HasValue)
        {
            switch ((EINDUN_TYPE)InDunDef.Value.Type)
            {
                case EINDUN_TYPE.EINDUN_TYPE_ARENA: Global.ArenaMgr.EndLoadArena(); break;
                case EINDUN_TYPE.EINDUN_TYPE_PVP: Global.PvpMgr.EndLoadPvp(); break;
            }
        }
    }

	// 필드 서버 로그인 성공
	public void AnsLoginSession()
	{
        // Setting the session load flag on login means the next EndLoad call will run
        // EndLoadSession.
        m_bLodingSession = true;

		// 내 캐릭터 삭제
		if (Global.HERO != null)
		{
			Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());
		}

		// 퀘스트 삭제
		Global.QuestMgr.Init();
		Global.SlotMgr.Init();

		// 내 캐릭터 리스트 요청
		Global.NetworkMgr.ReqCharacterList(1);

		// Marks the client as outside a dungeon but keeps m_InDunFieldId, because the switch below
		// and EndLoadSession still read it.
		m_IsInDun = false;
		m_ConnectServer = EFromToServer.None;

        SIndunDEF? InDunDef = Global.DataMgr.GetIndunDef(InDunFieldId);
        if (InDunDef.HasValue)
        {
            switch ((EINDUN_TYPE)InDunDef.Value.Type)
            {
                case EINDUN_TYPE.EINDUN_TYPE_ARENA: Global.ArenaMgr.AnsLoginSession(); break;
                case EINDUN_TYPE.EINDUN_TYPE_PVP: Global.PvpMgr.AnsLoginSession(); break;
            }
        }
	}

    /// <summary>
    /// 필드 로드 하는 곳
    /// </summary>
    public void LoadSession()
    {
        m_bLodingSession = true;

        Global.WindowMgr.WaitingWindow.Stop();

        // Loads whichever field id the hero object holds at this moment.
        Global.SceneMgr.LoadLevel_Scene(Global.HERO.ObjectInfo.m_FieldId);
    }

    /// <summary>
    /// 필드 로드 끝난 후 반환 받는 곳
    /// </summary>
    public void EndLoadSession()
    {
        if (false == m_bLodingSession)
            return;

        // Resets PK mode on the hero state window, then uses the dungeon just left to reopen the
        // matching part of the hero menu.
        CHeroStateWindow HeroStateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        if (null != HeroStateWindow)
        {
            HeroStateWindow.ResetPkMode();
        }

        CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        // All of the menu restoring below is skipped when GetActiveWindow returns no hero menu
        // window or the dungeon id has no definition.
        if (null != HeroMenuWindow)
        {
            SIndunDEF? InDunDef = Global.DataMgr.GetIndunDef(InDunFieldId);
            if (InDunDef.HasValue)
            {
                switch ((EINDUN_TYPE)InDunDef.Value.Type)
                {
                    case EINDUN_TYPE.EINDUN_TYPE_PVP: Global.PvpMgr.EndLoadSession(); break;
                    case EINDUN_TYPE.EINDUN_TYPE_ARENA: Global.ArenaMgr.EndLoadSession(); break;
                    case EINDUN_TYPE.EINDUN_TYPE_NORMAL:
                    case EINDUN_TYPE.EINDUN_TYPE_ELITE:
                    case EINDUN_TYPE.EINDUN_TYPE_CHAOS:
                        {
                            if (false == HeroMenuWindow.IsActive())
                            {
                                HeroMenuWindow.SetActiveWindow(true);
                            }
                            HeroMenuWindow.OnShowDungeon();

                            CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                            if (null != DungeonEnterWindow)
                            {
                                // Chaos and normal have their own tabs; elite is the only other
                                // type that reaches this branch, and it gets the hard tab.
                                if (InDunDef.Value.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_CHAOS)
                                    DungeonEnterWindow.SetChaosTab();
                                else if (InDunDef.Value.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_NORMAL)
                                    DungeonEnterWindow.SetNormalTab();
                                else
                                    DungeonEnterWindow.SetHardTab();

                                DungeonEnterWindow.SelectDungeon(InDunDef);
                            }
                        } break;
                    // Challenge, wave, boss and mission dungeons reopen the challenge view
                    // instead, with the same dungeon selected but no tab switch.
                    case EINDUN_TYPE.EINDUN_TYPE_CHALLENGE:
                    case EINDUN_TYPE.EINDUN_TYPE_WAVE:
                    case EINDUN_TYPE.EINDUN_TYPE_BOSS:
                    case EINDUN_TYPE.EINDUN_TYPE_MISSION:
                        {
                            if (false == HeroMenuWindow.IsActive())
                            {
                                HeroMenuWindow.SetActiveWindow(true);
                            }

                            HeroMenuWindow.OnShowChallenge();

                            CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                            if (null != DungeonEnterWindow)
                            {
                                DungeonEnterWindow.SelectDungeon(InDunDef);
                            }
                        } break;
                }
            }
        }

        // The list is re-requested regardless of the reply flag. The dungeon id is cleared only
        // after the switch above has used it.
        InitReqIndunList();
        m_InDunFieldId = 0;

        m_bLodingSession = false;
    }

    // 인던 로그인 정보
    public void IndunLogin(uint Token, ushort FieldId, SERVER_INFO ServerInfo)
    {
        // Records the target dungeon id, the login token and the dungeon address. It also records
        // the server still connected, so both ends of the transfer are known before the logout.
        m_InDunFieldId = FieldId;

        // 인던 Login 정보
        m_InDunServerToken = Token;

        m_IndunPort = ServerInfo.Port;
        m_IndunIP = ServerInfo.szIp;

        // 현재 컨넥션 정보
        m_SessionPort = Global.NetworkMgr.Port;
        m_SessionIP = Global.NetworkMgr.Ip;

        // Auto item use stops and a waiting window plays for the transfer; LoadInDun or
        // LoadSession later stops that window.
        Global.HERO.AutoManager.StopAutoUseItem();

        // 대기 창 보여주기
        Global.WindowMgr.WaitingWindow.Play();

        // 인던으로 서버 이동
        ConnectServer = EFromToServer.SessionToInDun;
        // The direction is set before the logout request; AnsLoginInDun resets it to None.
        Global.NetworkMgr.ReqLogout();
    }

    public void IndunLogout()
    {
        // Stops the dungeon timer and hides the exit control, re-enables input, then starts the
        // same logout transfer in the opposite direction.
        CTimerWindow TimerWindow = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
        if (null != TimerWindow)
        {
            TimerWindow.StopTime();
        }

        CDungeonWindow DungeonWindow = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
        if (null != DungeonWindow)
        {
            DungeonWindow.HideExitDungeon(true);
        }

        Global.HERO.AutoManager.StopAutoUseItem();

        Global.InputMgr.SetInputStop(false);

        // 대기 창 보여주기
        Global.WindowMgr.WaitingWindow.Play();

        ConnectServer = EFromToServer.InDunToSession;
        Global.NetworkMgr.ReqLogout();
    }


    public void WaitState()
    {
        // Shows the wait panel, then counts this entry. A stored enter count of 2 becomes 3. A
        // dungeon with no record gets a new one with enter count 1 and clear count 0.
        CDungeonWindow DungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
        DungeonWindow.ShowDungeonWait();


        // 입장횟수 증가
        Global.InDungeonMgr.UpdateEnterCount(InDunFieldId, Global.InDungeonMgr.GetEnterCount(InDunFieldId) + 1);

        SIndunDEF? InDunDef = Global.DataMgr.GetIndunDef(InDunFieldId);
        if(InDunDef.HasValue)
        {
            switch ((EINDUN_TYPE)InDunDef.Value.Type)
            {
                case EINDUN_TYPE.EINDUN_TYPE_ARENA: Global.ArenaMgr.WaitState(); break;
                case EINDUN_TYPE.EINDUN_TYPE_PVP: Global.PvpMgr.WaitState(); break;
            }
        }
    }

    public void BeginState(float WaitTime)
    {
        // Arena hides the wait panel and shows dungeon info with WaitTime before starting
        // ArenaMgr. PvP only hides the wait panel, passing true. Every other type hides it with
        // false and shows the info panel.
        SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(InDunFieldId);
        if (IndunDef.HasValue)
        {
            switch ((EINDUN_TYPE)IndunDef.Value.Type)
            {
                case EINDUN_TYPE.EINDUN_TYPE_ARENA:
                    {
                        CDungeonWindow DungeonWindow = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                        if (null != DungeonWindow)
                        {
                            DungeonWindow.HideDungeonWait();
                            DungeonWindow.ShowDungeonInfo(IndunDef, WaitTime);
                        }

                        Global.ArenaMgr.BeginState();
                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_PVP:
                    {
                        CDungeonWindow DungeonWindow = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                        if (null != DungeonWindow)
                        {
                            DungeonWindow.HideDungeonWait(true);
                        }

                        Global.PvpMgr.BeginState();
                    }
                    break;
                default:
                    {
                        CDungeonWindow DungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                        DungeonWindow.HideDungeonWait(false);
                        DungeonWindow.ShowDungeonInfo(IndunDef, WaitTime);
                    }
                    break;
            }
        }        
    }

    public void RunState(float RunTime)
    {
        // Input is re-enabled first for every dungeon, even when the id has no definition.
        Global.InputMgr.SetInputStop(false);

        SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(InDunFieldId);
        if (IndunDef.HasValue)
        {
            switch ((EINDUN_TYPE)IndunDef.Value.Type)
            {
                case EINDUN_TYPE.EINDUN_TYPE_ARENA:
                    {
                        CDungeonWindow DungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                        DungeonWindow.HideDungeonInfo();

                        Global.ArenaMgr.RunState(RunTime);
                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_PVP:
                    {
                        CTimerWindow TimerWindow = Global.WindowMgr.GetDynamicWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
                        // PvP shows the run countdown with interface text 179, the same call the
                        // generic branch makes.
                        TimerWindow.SetTime(CTimerWindow.EType.Normal, RunTime, Global.DataMgr.GetInterFaceText(179));
                        Global.PvpMgr.RunState(RunTime);
                    }
                    break;
                default:
                    {
                        CDungeonWindow DungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                        DungeonWindow.HideDungeonInfo(false);

                        CTimerWindow TimerWindow = Global.WindowMgr.GetDynamicWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
                        TimerWindow.SetTime(CTimerWindow.EType.Normal, RunTime, Global.DataMgr.GetInterFaceText(179));

                        DungeonWindow.ShowExitDungeon();
                        // Guild dungeons skip the 0.5 second auto-hunting delay and turn on guild
                        // summon instead; every other generic type gets the delay.
                        if(IndunDef.Value.Type != (ushort)EINDUN_TYPE.EINDUN_TYPE_GUILD)
                            Global.HERO.AutoManager.AutoHuntingDelay(0.5f);

                        if (IndunDef.Value.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_GUILD)
                        {
                            DungeonWindow.SetGuildSummon(true);
                        }
                    }
                    break;
            }
        }
    }

    public void EndState(ushort Round, bool bResult, float TimeOut, INDUNREWARD_INFO[] Info, PVPTEAMRANKING_INFO[] TeamInfo, float ClearTime, byte ClearGrade, uint Score, byte RewardBox)
    {
        // Hides system windows and stops the timer, then routes the results. Arena and PvP each
        // pass their own subset of the arguments to their manager, and all other types show the
        // result panel.
        Global.WindowMgr.HideSystemWindow();

        CTimerWindow TimerWindow = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
        if (null != TimerWindow)
        {
            TimerWindow.StopTime();
        }         

        SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(InDunFieldId);

        switch ((EINDUN_TYPE)IndunDef.Value.Type)
        {
            case EINDUN_TYPE.EINDUN_TYPE_ARENA: Global.ArenaMgr.EndState(bResult, TimeOut, Info, Score); break;
            case EINDUN_TYPE.EINDUN_TYPE_PVP: Global.PvpMgr.EndState(bResult, TimeOut, Info, TeamInfo); break;
            case EINDUN_TYPE.EINDUN_TYPE_WAVE:
                {
                    Global.WindowMgr.HideWindow(EWINDOW_ID.ENDLESSAUTOREPAIR);
                    CDungeonWindow DungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                    DungeonWindow.HideExitDungeon(false);
                    // Only wave dungeons pass their round number, cast to short; the default
                    // branch passes -1 instead.
                    DungeonWindow.ShowResult((short)Round, bResult, TimeOut, Info, ClearTime, ClearGrade, RewardBox);
                } break;
            default:
                {
                    Global.WindowMgr.HideWindow(EWINDOW_ID.ENDLESSAUTOREPAIR);
                    CDungeonWindow DungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                    DungeonWindow.HideExitDungeon(false);
                    DungeonWindow.ShowResult(-1, bResult, TimeOut, Info, ClearTime, ClearGrade, RewardBox);
                } break;
        }
    }

    public void DestroyState()
    {
        // Arena and PvP go back to the field at once by setting InDunToSession and logging out.
        // Other types show the exit control and a 60 second countdown with text 180, whose
        // callback performs the same logout.
        SIndunDEF? InDunDef = Global.DataMgr.GetIndunDef(InDunFieldId);
        switch ((EINDUN_TYPE)InDunDef.Value.Type)
        {
            case EINDUN_TYPE.EINDUN_TYPE_ARENA:
                {
                    Global.ArenaMgr.DestroyState();

                    ConnectServer = EFromToServer.InDunToSession;
                    Global.NetworkMgr.ReqLogout();
                } break;
            case EINDUN_TYPE.EINDUN_TYPE_PVP:
                {
                    Global.PvpMgr.DestroyState();

                    ConnectServer = EFromToServer.InDunToSession;
                    Global.NetworkMgr.ReqLogout();
                } break;
            default:
                {
                    CDungeonWindow DungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                    DungeonWindow.HideResult();
                    DungeonWindow.ShowExitDungeon();
                    
                    CTimerWindow TimerWindow = Global.WindowMgr.GetDynamicWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
                    // The callback captures this DungeonWindow, so the exit control it hides is
                    // the one fetched here.
                    TimerWindow.SetTime(CTimerWindow.EType.Normal, 60.0f, Global.DataMgr.GetInterFaceText(180), true,
                        ()=>
                        {
                            DungeonWindow.HideExitDungeon(true);

                            ConnectServer = EFromToServer.InDunToSession;
                            Global.NetworkMgr.ReqLogout();
                        }
                        );
                }break;
        }
    }

    /// <summary>
    /// Passing false also clears m_MatchingInDunId. Invite time and count fall back to 0 unless
    /// given. Both matching displays are refreshed afterwards.
    /// </summary>
    public void SetMatching(bool IsMatching, float InviteTime = 0, int InviteCount = 0)
    {
        m_bMatching = IsMatching;
        m_InviteTime = InviteTime;
        m_InviteCount = InviteCount;
        if (IsMatching == false)
        {
            m_MatchingInDunId = 0;
        }
        CDungeonEnterWindow EnterDungeonWindow =  Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if (null != EnterDungeonWindow)
        {
            EnterDungeonWindow.UpdateMatching();
        }

        CRightTopWIndow RightTopWIndow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (null != RightTopWIndow)
        {
            RightTopWIndow.SetDungeonMatching(IsMatching);
        }
    }

    /// <summary>
    /// Keeps the first record for an id; a later one for the same id is ignored, unlike
    /// UpdateClearCount and UpdateEnterCount, which overwrite.
    /// </summary>
    public void AddIndun(ushort IndunId, INDUN_INFO Info)
    {
        if(!m_DungeonInfo.ContainsKey(IndunId))
        {
            m_DungeonInfo.Add(IndunId, Info);
        }
    }

    /// <summary>
    /// True when the stored clear count reaches the required one. With 3 stored, asking for 2 gives
    /// true and asking for 4 gives false. An unknown id always gives false.
    /// </summary>
    public bool IsClearIndun(ushort IndunId, uint ClearCount)
    {
        if(m_DungeonInfo.ContainsKey(IndunId))
        {
            return m_DungeonInfo[IndunId].ClearCount >= ClearCount ? true : false;
        }

        return false;
    }

    /// <summary>
    /// The entry is read, changed and stored again under the same key. A dungeon with no record
    /// gets one with this clear count and an enter count of 1.
    /// </summary>
    public void UpdateClearCount(ushort IndunId, uint Count)
    {
        if (m_DungeonInfo.ContainsKey(IndunId))
        {
            INDUN_INFO Info = m_DungeonInfo[IndunId];
            Info.ClearCount = Count;
            m_DungeonInfo[IndunId] = Info;
        }
        else
        {
            INDUN_INFO Info = new INDUN_INFO();
            Info.IndunId = IndunId;
            Info.ClearCount = Count;
            Info.EnterCount = 1;
            m_DungeonInfo.Add(IndunId, Info);
        }
    }

    public uint GetClearCount(ushort IndunId)
    {
        if(m_DungeonInfo.ContainsKey(IndunId))
        {
            return m_DungeonInfo[IndunId].ClearCount;
        }
        
        return 0;
    }

    /// <summary>
    /// Same read-change-store pattern as UpdateClearCount, but a new record starts with a clear
    /// count of 0.
    /// </summary>
    public void UpdateEnterCount(ushort IndunId, uint Count)
    {
        if (m_DungeonInfo.ContainsKey(IndunId))
        {
            INDUN_INFO Info = m_DungeonInfo[IndunId];
            Info.EnterCount = Count;
            m_DungeonInfo[IndunId] = Info;
        }
        else
        {
            INDUN_INFO Info = new INDUN_INFO();
            Info.IndunId = IndunId;
            Info.ClearCount = 0;
            Info.EnterCount = Count;
            m_DungeonInfo.Add(IndunId, Info);
        }
    }

    public uint GetEnterCount(ushort IndunId)
    {
        if(m_DungeonInfo.ContainsKey(IndunId))
        {
            return m_DungeonInfo[IndunId].EnterCount;
        }

        return 0;
    }

    public void AnsIndunList()
    {
        IsReqIndunInfo = true;
    }

    /// <summary>
    /// Clears the cached counts and sends the request only while no reply has been recorded. After
    /// AnsIndunList it does nothing until InitReqIndunList or Reset clears the flag.
    /// </summary>
    public void ReqIndunList()
    {
        if (IsReqIndunInfo == false)
        {
            m_DungeonInfo.Clear();
            Global.NetworkMgr.ReqIndunList();
        }
    }

    /// <summary>
    /// Forces a fresh request whatever the reply flag holds, discarding the cached counts first.
    /// </summary>
    public void InitReqIndunList()
    {
        IsReqIndunInfo = false;
        m_DungeonInfo.Clear();
        Global.NetworkMgr.ReqIndunList();
    }

    public void AddDungeonRanking(ushort DungeonID, List<INDUNEVENTRANK_INFO> RankingList)
    {
        if(m_DungeonRanking.ContainsKey(DungeonID))
        {
            m_DungeonRanking[DungeonID] = RankingList;
        }
        else
        {
            m_DungeonRanking.Add(DungeonID, RankingList);
        }
    }

    /// <summary>
    /// Returns null for an id with no stored ranking, so callers need to check before using the
    /// list.
    /// </summary>
    public List<INDUNEVENTRANK_INFO> GetDungeonRanking(ushort DungeonID)
    {
        if(m_DungeonRanking.ContainsKey(DungeonID))
        {
            return m_DungeonRanking[DungeonID];
        }

        return null;
    }

    public void UpdateDungeonRankingSyn(ushort DungeonID, bool bUpdate)
    {
        if(m_DungeonRankingSyn.ContainsKey(DungeonID))
        {
            m_DungeonRankingSyn[DungeonID] = bUpdate;
        }
        else
        {
            m_DungeonRankingSyn.Add(DungeonID, bUpdate);
        }
    }

    public bool GetDungeonRankingSyn(ushort DungeonID)
    {
        if(m_DungeonRankingSyn.ContainsKey(DungeonID))
        {
            return m_DungeonRankingSyn[DungeonID];
        }
		return false;
    }

    public void UpdateHeroRecord(ushort DungeonID, INDUNEVENTRANK_INFO HeroRanking)
    {
        if (m_HeroRanking.ContainsKey(DungeonID))
        {
            m_HeroRanking[DungeonID] = HeroRanking;
        }
        else
        {
            m_HeroRanking.Add(DungeonID, HeroRanking);
        }
    }

    /// <summary>
    /// Returns null when no hero record has been stored for the id.
    /// </summary>
    public INDUNEVENTRANK_INFO? GetHeroRecord(ushort DungeonID)
    {
        if(m_HeroRanking.ContainsKey(DungeonID))
        {
            return m_HeroRanking[DungeonID];
        }

        return null;
    }

    /// <summary>
    /// If the dungeon enter window is open and has a UIPanel, the invite window's depth is set 5
    /// above it, so panel depth 10 gives 15 and it draws on top. Then the level and both callbacks
    /// are set, and closing cancels matching.
    /// </summary>
    public void SetInvite(ushort Level)
    {
        CInviteWindow InviteWindow = Global.WindowMgr.GetDynamicWindow<CInviteWindow>(EWINDOW_ID.InviteWindow);
        if (null != InviteWindow)
        {
            CDungeonEnterWindow EnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
            if (null != EnterWindow)
            {
                UIPanel panel = EnterWindow.gameObject.GetComponent<UIPanel>();
                if( null != panel )
                {
                    InviteWindow.SetDepth(panel.depth + 5);
                }
            }

            InviteWindow.SetLevel(Level);
            InviteWindow.InviteAction = new System.Action<List<USER_INFO>>(ReqInviteMatching);
            InviteWindow.CloseAction = new System.Action(ReqCancelMatchingIndun);
        }
    }

    /// <summary>
    /// Does nothing without an invite list or an open enter window. The confirm box shows the
    /// selected dungeon's price. Either answer hides the invite window: yes sends the invite and no
    /// cancels matching.
    /// </summary>
    void ReqInviteMatching(List<USER_INFO> InviteList)
    {
        if (null == InviteList)
        {
            return;
        }

        CDungeonEnterWindow EnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if (null != EnterWindow)
        {
            string Msg = string.Format(Global.DataMgr.GetInterFaceText(177), CCurrencyManager.GetPointName((EPOINT_TYPE)EnterWindow.SelectDef.Value.PriceType), EnterWindow.SelectDef.Value.Price);
            Global.WindowMgr.CreateMsgBoxPoint(string.Empty,
                Msg,
                (EPOINT_TYPE)EnterWindow.SelectDef.Value.PriceType, EnterWindow.SelectDef.Value.Price, null,
                (b) => {
                    Global.WindowMgr.HideWindow(EWINDOW_ID.InviteWindow);
                    if (b == true)
                    {
                        Global.NetworkMgr.ReqInviteMatchingIndun(InviteList);
                    }
                    else
                    {
                        Global.NetworkMgr.ReqCancelMatchingIndun();
                    }
                });
        }
    }

    void ReqCancelMatchingIndun()
    {        
        Global.NetworkMgr.ReqCancelMatchingIndun();
    }

    /// <summary>
    /// Returns when the id has no definition. A priced dungeon asks for confirmation, and only a
    /// yes sends the request. A free one is requested at once. The id sent is Def.Value.Id.
    /// </summary>
    public void ReqMatchingIndun(ushort IndunId)
    {
        SIndunDEF? Def = Global.DataMgr.GetIndunDef(IndunId);
        if (Def.Equals(null)) return;

        if (Def.Value.Price != 0)
        {
            StringBuilder Msg = new StringBuilder();
            Msg.AppendFormat(Global.DataMgr.GetInterFaceText(177), CCurrencyManager.GetPointName((EPOINT_TYPE)Def.Value.PriceType), Def.Value.Price);
            Global.WindowMgr.CreateMsgBoxPoint(string.Empty,
                Msg.ToString(),
                (EPOINT_TYPE)Def.Value.PriceType, Def.Value.Price, null,
                (b) => {
                    if (b == true)
                    {
                        Global.NetworkMgr.ReqMatchingIndun(Def.Value.Id, 0, 0);
                    }
                });
        }
        else
        {
            Global.NetworkMgr.ReqMatchingIndun(Def.Value.Id, 0, 0);
        }
    }

    public void AddCloseDungeon(ushort IndunId, ushort State)
    {
        if (!m_CloseDungeon.ContainsKey(IndunId))
        {
            m_CloseDungeon.Add(IndunId, State);
        }
        else
        {
            m_CloseDungeon[IndunId] = State;
        }
    }

    /// <summary>
    /// Unknown ids count as open. After AddCloseDungeon(7, 0), IsCloseDungeon(7) is true; after a
    /// stored state of 1 it is false.
    /// </summary>
    public bool IsCloseDungeon(ushort IndunId)
    {
        if (!m_CloseDungeon.ContainsKey(IndunId))
        {
            return false;
        }

        uint State = m_CloseDungeon[IndunId];

        return State == 0 ? true : false;
    }

    /// <summary>
    /// Checks challenge, wave, boss and PvP in that order and stops at the first type with an
    /// enterable dungeon.
    /// </summary>
    public bool IsEnterChanallenge()
    {
        bool enter = false;
        enter = IsDungeonTypeEnter(EINDUN_TYPE.EINDUN_TYPE_CHALLENGE);
        if (!enter) enter = IsDungeonTypeEnter(EINDUN_TYPE.EINDUN_TYPE_WAVE);
        if (!enter) enter = IsDungeonTypeEnter(EINDUN_TYPE.EINDUN_TYPE_BOSS);
        if (!enter) enter = IsDungeonTypeEnter(EINDUN_TYPE.EINDUN_TYPE_PVP);

        return enter;
    }

    public bool IsEnterNormal()
    { 
        return IsDungeonTypeEnter(EINDUN_TYPE.EINDUN_TYPE_NORMAL);
    }

    public bool IsEnterElite()
    {
        return IsDungeonTypeEnter(EINDUN_TYPE.EINDUN_TYPE_ELITE);
    }

    public bool IsEnterChaos()
    {
        return IsDungeonTypeEnter(EINDUN_TYPE.EINDUN_TYPE_CHAOS);
    }


    /// <summary>
    /// Scans every dungeon definition and returns true as soon as one of the given type passes
    /// IsDungeonEnter.
    /// </summary>
    bool IsDungeonTypeEnter(EINDUN_TYPE Type)
    {
        Dictionary<ushort, SIndunDEF> dataSets = Global.DataMgr.GetIndunDef();
        foreach (var data in dataSets)
        {
            SIndunDEF? def = data.Value;
            if (def == null) continue;

            if ((ushort)Type == def.Value.Type && IsDungeonEnter(def))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Enterable only when a field definition exists under the same id, the hero's level is at
    /// least LevMin, the enter limit is not used up, the price can be paid and the dungeon is not
    /// closed.
    /// </summary>
    bool IsDungeonEnter(SIndunDEF? Def)
    {
        if (Def == null) return false;

        SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(Def.Value.Id);
        if (FieldDef == null) return false;

        // 레벨
        if (Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
            return false;

        // 횟수
        if (Def.Value.EnterLimit != 0)
        {
            // An EnterLimit of 0 means unlimited. With a limit of 3, an enter count of 3 blocks
            // entry and a count of 2 allows it.
            if (Def.Value.EnterLimit <= GetEnterCount(Def.Value.Id))
                return false;
        }

        // 비용
        if (Def.Value.Price != 0)
        {
            // A priced dungeon also needs a known point definition for its currency and at least
            // Price of it in hand. With a price of 100, holding 99 fails.
            SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)Def.Value.PriceType);
            if (PointDef == null) return false;
            if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)Def.Value.PriceType) < Def.Value.Price)
                return false;
        }

        // 닫힌 던전
        if (IsCloseDungeon(Def.Value.Id))
        {
            return false;
        }
        return true;
    }
}
