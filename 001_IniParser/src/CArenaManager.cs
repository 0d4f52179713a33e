/*
 * Holds the client's arena event state: cached hero rank numbers, the arena id, a ranking page
 * cursor, a cached matching list, and flags for being in the arena and for a running match. The
 * Req methods send requests through Global.NetworkMgr unless the in-dungeon network lock is set.
 * Replies come back through SetHeroInfo, AddMatchingList and AddRanking, and the UIReset methods
 * push cached data into the arena window. The State methods switch hero input, auto hunting, the
 * timer and the result window as a match changes stage.
 */
using UnityEngine;
using System.Collections.Generic;
using PacketDataDef;

public class CArenaManager
{
    /// <summary>
    /// Ranking rows per page; ReqPage divides the number of rows shown by this value to see which
    /// pages the window already holds.
    /// </summary>
    const int ViewRankCount = 20;

    uint m_HeroRank;
    uint m_HeroRankRate;
    uint m_HeroScore;
    uint m_HeroWin;
    uint m_HeroTotal;

    ushort m_ArenaId;
    bool m_bActiveArena;

    bool m_bMaxPage;
    ushort m_CurPage;

    float m_LifeTime;
    float m_LifeStartTime;

    List<ARENAEVENTCHARACTER_INFO> m_MatchingList;

    bool m_IsArena;

    bool m_IsArenaStart;

    // Constructor
    public CArenaManager()
    {
        
    }
    //--------------------------------------------------------------
    public bool IsArena { get { return m_IsArena; } }
    public bool IsArenaStart { get { return m_IsArenaStart; } }
    //--------------------------------------------------------------

    public ushort ArenaId { get { return m_ArenaId; } set { m_ArenaId = value; } }
    public bool IsActiveArena { get { return m_bActiveArena; } set { m_bActiveArena = value; } }

    /// <summary>
    /// Setting the life time also records Time.time as the start, so the remaining time can be
    /// worked out from these two values.
    /// </summary>
    public float ArenaLifeTime { get { return m_LifeTime; } set { m_LifeTime = value; m_LifeStartTime = Time.time; } }
    public float ArenaLifeStartTime { get { return m_LifeStartTime; } }

    public bool IsMaxPage { get { return m_bMaxPage; } set { m_bMaxPage = value; } }
    public ushort CurPage { get { return m_CurPage; } set { m_CurPage = value; } }

    // 매칭 리스트
    public List<ARENAEVENTCHARACTER_INFO> MatchingList { get { return m_MatchingList; } }

    /// <summary>
    /// Resets the rank numbers, page cursor, life time and both flags, and empties the matching
    /// list; ArenaId and IsActiveArena keep their values.
    /// </summary>
    public void Init()
    {
        m_HeroRank = 0;
        m_HeroRankRate = 0;
        m_HeroScore = 0;
        m_HeroWin = 0;
        m_HeroTotal = 0;

        m_bMaxPage = false;
        m_CurPage = 0;

        m_LifeTime = 0;
        m_LifeStartTime = 0;

        m_IsArena = false;
        m_IsArenaStart = false;

        RemoveAllMatchingList();
    }

    /// <summary>
    /// Cached only; the arena window receives these values on the next RankUIReset(true).
    /// </summary>
    public void SetHeroInfo(uint HeroRank, uint HeroRankRate, uint HeroScore, uint HeroWin, uint HeroTotal)
    {
        m_HeroRank = HeroRank;
        m_HeroScore = HeroScore;
        m_HeroWin = HeroWin;
        m_HeroTotal = HeroTotal;

        m_HeroRankRate = HeroRankRate;
    }

    public void AddMatchingList(ARENAEVENTCHARACTER_INFO Info)
    {
        // The list is created on the first add, so MatchingList returns null until an entry
        // arrives.
        if (null == m_MatchingList)
        {
            m_MatchingList = new List<ARENAEVENTCHARACTER_INFO>();
        }

        m_MatchingList.Add(Info);
    }
    public void RemoveAllMatchingList()
    {
        if (null != m_MatchingList)
        {
            m_MatchingList.Clear();
        }
    }

    public void AddRanking(ARENAEVENTRANK_INFO Info)
    {
        CArenaWindow Win = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        // Rows go straight to the arena window; when it is not open, the entry is dropped and
        // nothing is cached here.
        if (Win)
        {
            Win.AddRank(Info);
        }
    }
    public void RankUIReset(bool bUpdateInfo)
    {
        CArenaWindow Win = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (Win)
        {
            if (bUpdateInfo)
            {
                Win.SetHeroInfo(m_HeroRank, m_HeroRankRate, m_HeroScore, m_HeroWin, m_HeroTotal);
            }

            Win.UpdateRankUI();
        }
    }

    /// <summary>
    /// Example: with 40 rows shown and CurPage 1, 40/20 = 2 &gt; 1, so page 2 is requested; with 39
    /// rows, 39/20 = 1 &lt;= 1 and nothing is sent. IsMaxPage also stops further requests.
    /// </summary>
    public void ReqPage(uint UIRankCount)
    {
        if (UIRankCount / ViewRankCount <= m_CurPage)
            return;

        if (m_bMaxPage)
            return;

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        Global.NetworkMgr.ReqArenaEventRanking(ArenaId, (ushort)(m_CurPage + 1));
        // The waiting window is shown only when a request is actually sent; the early returns do
        // not show it.
        Global.WindowMgr.WaitingWindow.Play(true, true);
    }

    public void ReqInfo()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        CArenaWindow Win = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if(Win)
        {
            // The window is cleared before the score request, so the reply fills an empty view.
            Win.Clear();
        }

        Global.WindowMgr.WaitingWindow.Play(true, true);

        Global.NetworkMgr.ReqArenaEventScore(ArenaId);
    }
    public void ReqMatching()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        // A non-empty cached matching list is shown again without a network request. Only
        // RemoveAllMatchingList or Init makes the next call ask the server.
        if (null != m_MatchingList && 0 != m_MatchingList.Count)
        {
            MatchingUIReset();
            return;
        }

        Global.NetworkMgr.ReqArenaEventMatching(ArenaId);
        Global.WindowMgr.WaitingWindow.Play(true, true);
    }
    public void MatchingUIReset()
    {
        CArenaWindow Win = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (Win)
        {
            Win.SetMatchingInfo();
        }
    }

    #region Packet Func
    public void AnsLoginInDun()
    {
        // 던전
        m_IsArena = true;
    }
    public void AnsLoginSession()
    {
        m_IsArena = false;
    }
    #endregion

    #region Load, State
    public void EndLoadArena()
    {
        m_IsArena = true;

        Global.CurrentCamera.Target = null;
        Global.CurrentCamera.TargetSearch = false;

        // Camera placement depends on the aspect ratio, matched within 0.001: 16:9, 1.6 and 4:3
        // each get their own position, and 4:3 also uses a field of view of 30.
        float fAspect = (float)Screen.width / (float)Screen.height;
        if (Mathf.Abs(fAspect - (16.0f / 9.0f)) < 0.001f)
        {
            Global.CurrentCamera.transform.position = new Vector3(60.5f, 3.0f, 49.0f);
            Global.CurrentCamera.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Camera.main.farClipPlane = 60.0f;
            Camera.main.nearClipPlane = 9.0f;
            Camera.main.fieldOfView = 25.0f;
        }
        else if (Mathf.Abs(fAspect - (1.6f)) < 0.001f)
        {
            Global.CurrentCamera.transform.position = new Vector3(60.5f, 3.5f, 45.0f);
            Global.CurrentCamera.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Camera.main.farClipPlane = 60.0f;
            Camera.main.nearClipPlane = 9.0f;
            Camera.main.fieldOfView = 25.0f;
        }
        else if (Mathf.Abs(fAspect - (4.0f / 3.0f)) < 0.001f)
        {
            Global.CurrentCamera.transform.position = new Vector3(60.5f, 3.8f, 43.0f);
            Global.CurrentCamera.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Camera.main.farClipPlane = 60.0f;
            Camera.main.nearClipPlane = 9.0f;
            Camera.main.fieldOfView = 30.0f;
        }
        else
        {
            // Any other ratio, for example 2340x1080 = 2.1667, gets the same settings as 16:9.
            Global.CurrentCamera.transform.position = new Vector3(60.5f, 3.0f, 49.0f);
            Global.CurrentCamera.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Camera.main.farClipPlane = 60.0f;
            Camera.main.nearClipPlane = 9.0f;
            Camera.main.fieldOfView = 25.0f;
        }
    }
    public void EndLoadSession() // EndLoadSession
    {
        m_IsArena = false;

        // Leaving the arena turns camera target search back on, which EndLoadArena switched off.
        Global.CurrentCamera.TargetSearch = true;

        CHeroMenuWindow Win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null == Win)
            return;

        // The hero menu is opened if needed before OnShowArena; when the menu window does not
        // exist, the arena window is not touched either.
        if (Win.IsActive() == false)
            Win.SetActiveWindow(true);

        Win.OnShowArena();

        CArenaWindow OkfWin = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (null != OkfWin)
        {
            OkfWin.OnBtnMatchingStart();
        }
    }
    
    public void WaitState() // WaitArenaState
    {
        m_IsArena = true;

        Global.WindowMgr.HideBaseWindow();
        Global.WindowMgr.ShowWindow(EWINDOW_ID.HeroStateWindow);

        CHeroStateWindow Win = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        if(Win != null )
        {
            // Needs a current scene definition, since reading .Value of an empty nullable throws.
            Win.SetPkActive(Global.SceneMgr.CurrentDef.Value.PvpType);            
        }

        // Movement input stays blocked from here until EndState or DestroyState releases it.
        Global.HERO.InputMoveStop = true;
    }

    public void BeginState()
    {
        // Start Arena State
        m_IsArenaStart = true;
    }

    /// <summary>
    /// Also sets the start flag, so it is set whether or not BeginState ran first. Auto hunting
    /// starts, automatic item use stops, and the top timer gets RunTime.
    /// </summary>
    public void RunState(float RunTime) // Run ArenaState
    {
        // Is Arena Start Check
        m_IsArenaStart = true;

        // Auto Hunting
        Global.HERO.AutoManager.AutoHunting();
        Global.HERO.AutoManager.StopAutoUseItem();

        CTimerWindow Win = Global.WindowMgr.GetDynamicWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
        Win.SetTime(CTimerWindow.EType.Top, RunTime);        
    }

    public void EndState(bool Result, float TimeOut, INDUNREWARD_INFO[] Info, uint Score) // EndArenaState
    {
        // Is Arena Start Check
        m_IsArenaStart = false;

        // Hero Input Stop
        Global.HERO.InputMoveStop = false;

        // Auto Hunting
        Global.HERO.AutoManager.StopAutoHunting();
        // Reverses RunState's auto settings: hunting stops and automatic item use resumes.
        Global.HERO.AutoManager.AutoUseItem();

        // Result Window
        CArenaResultWindow ArenaResultWin = Global.WindowMgr.GetDynamicWindow<CArenaResultWindow>(EWINDOW_ID.ArenaResultWindow);
        if (null != ArenaResultWin)
        {
            // If hidden, the result window is activated before ShowResult fills it with the
            // outcome, timeout, rewards and score.
            if (ArenaResultWin.IsActive() == false)
                ArenaResultWin.SetActiveWindow(true);

            ArenaResultWin.ShowResult(Result, TimeOut, Info, Score);
        }

        // Timer Window
        CTimerWindow Win = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
        if (null != Win)
            Win.StopTime();
    }

    /// <summary>
    /// Repeats EndState's timer stop and input release, so this teardown works even if EndState
    /// never ran. It then destroys the result window instead of hiding it.
    /// </summary>
    public void DestroyState() // 파괴
    {
        // Timer Window
        CTimerWindow Win = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
        if (null != Win)
            Win.StopTime();

        // Hero Input Stop
        Global.HERO.InputMoveStop = false;

        // Auto Hunting (automatic item use starts again on entering the next map)
        Global.HERO.AutoManager.StopAutoHunting();

        // Result Window
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ArenaResultWindow);

        // Is Arena Start Check
        m_IsArenaStart = false;
    }
    #endregion
}
