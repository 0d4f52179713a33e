/*
 * Drives the arena screen: a main view with a ranking list and two reward lists, and a matching
 * view that reveals up to one opponent per slot before a paid match is confirmed. Activation asks
 * the arena manager for info, loads rewards and starts a once-per-second countdown that reads the
 * lifetime and start time copied from that manager. Opponent slots are hidden by ClearMatching,
 * filled by SetMatchingInfo with rotation tweens started, and shown only when each tween reports
 * finishing forward. One StringBuilder is shared by every label writer and is cleared before each
 * text is built.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;


public class CArenaWindow : CWindow
{
    public GameObject m_Main = null;

    public GameObject m_ArenaRank = null;
    public GameObject m_ArenaReward1 = null;
    public GameObject m_ArenaReward2 = null;

    public UIReuseGrid m_ArenaRankGrid = null;
    public UIReuseGrid m_ArenaRewardGrid1 = null;
    public UIReuseGrid m_ArenaRewardGrid2 = null;

    public UILabel m_TimeLabel = null;
    public UILabel m_ScoreLabel = null;
    public UILabel m_RankRateLabel = null;
    public UILabel m_RankLabel = null;
    public UILabel m_WinLabel = null;
    public UILabel m_TotalLabel = null;

    public GameObject m_Matching = null;
    public UIButton[] m_MatchingBtn = null;
    public TweenRotation[] m_MatchingTween = null;
    public UISprite[] m_MatchingFaceSprite = null;
    public UILabel[] m_MatchingRankLabel = null;
    public UILabel[] m_MatchingNameLabel = null;
    public UILabel[] m_MatchingInfoLabel = null;
    
    /// <summary>
    /// Remaining arena lifetime in seconds and the Time.time it was measured from, both copied from
    /// ArenaMgr on activation; zero lifetime means no countdown runs.
    /// </summary>
    float m_CoolTime = 0;
    float m_CoolStartTime = 0;

    /// <summary>
    /// Last countdown parts written to the label, so the label is rewritten only when the shown
    /// pair changes.
    /// </summary>
    int m_Days = 0;
    int m_Hours = 0;
    int m_Minutes = 0;
    int m_Seconds = 0;

    protected StringBuilder SB = new StringBuilder();

    protected override void InitWindow()
    {
        m_Main.SetActive(true);
        m_Matching.SetActive(false);

        m_ArenaRank.SetActive(true);
        m_ArenaReward1.SetActive(false);
        m_ArenaReward2.SetActive(false);

        m_ArenaRankGrid.InitData(null);
        m_ArenaRewardGrid1.InitData(null);
        m_ArenaRewardGrid2.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            Global.ArenaMgr.ReqInfo();
            m_TimeLabel.text = string.Empty;
            // Setting every cached part to -1 makes the first tick differ from the cache, so the
            // label is drawn at once.
            m_Days = m_Hours = m_Minutes = m_Seconds = -1;
            m_CoolTime = Global.ArenaMgr.ArenaLifeTime;
            m_CoolStartTime = Global.ArenaMgr.ArenaLifeStartTime;
            if (m_CoolTime != 0)
            {
                // Stopping by name first keeps a reactivation from leaving two countdowns writing
                // the same label.
                StopCoroutine("Coroutine_ArenaLifeTime");
                StartCoroutine("Coroutine_ArenaLifeTime");
            }
            SetReward();
        }
        else
        {
            // On close, the hero menu's arena point coroutine is stopped if that menu is active,
            // and the arena system alarm is removed.
            CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != HeroMenuWindow)
            {
                HeroMenuWindow.StopCor_ArenaPoint();
            }

            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_ARENA, true);
        }
    }

    public void Clear()
    {
        m_ArenaRankGrid.ClearItem(true);
    }

    public void UpdateRankUI()
    {
        m_ArenaRankGrid.UpdateAllCellData();
    }

    /// <summary>
    /// Ids follow the grid's current count, so rows are numbered in call order: after two adds the
    /// third gets id 3. Clear must run before a fresh list for numbering to restart at 1.
    /// </summary>
    public void AddRank(PacketDataDef.ARENAEVENTRANK_INFO Info)
    {
        CArenaRankCellData HighRank = new CArenaRankCellData();
        HighRank.m_Id = m_ArenaRankGrid.DataList.Count + 1;
        HighRank.m_Info = Info;
        m_ArenaRankGrid.AddItem(HighRank, false);
    }

    public void SetReward()
    {
        // Both reward grids are emptied first, so a missing event definition or reward list leaves
        // them empty instead of stale.
        m_ArenaRewardGrid1.ClearItem(false);
        m_ArenaRewardGrid2.ClearItem(false);

        SArenaEventDef? ArenaEventDef = Global.DataMgr.GetArenaEventDef(Global.ArenaMgr.ArenaId);
        if (ArenaEventDef == null)
        {
            return;
        }

        List<SArenaEventRankingReward> ArenaEventRankingRewardList = Global.DataMgr.GetArenaEventRankingReward(ArenaEventDef.Value.RewardId);
        if (ArenaEventRankingRewardList == null)
        {
            return;
        }

        // Rows whose reward list id resolves to null are skipped; for the rest only the first
        // entry of that list is shown.
        for (int a = 0; a < ArenaEventRankingRewardList.Count; a++)
        {
            SArenaEventRankingReward ArenaEventRankingReward = ArenaEventRankingRewardList[a];
            List<SIndunReward> IndunRewardList = Global.DataMgr.GetIndunRewardList(ArenaEventRankingReward.RewardListId);
            if (IndunRewardList == null)
            {
                continue;
            }

            CArenaRewardCellData ArenaRewardCellData = new CArenaRewardCellData();
            ArenaRewardCellData.m_ArenaReward = ArenaEventRankingReward;
            ArenaRewardCellData.m_IndunReward = IndunRewardList[0];

            // Type 0 rows go to the first reward grid and any other type to the second.
            if(ArenaRewardCellData.m_ArenaReward.Type == 0)
            {
                m_ArenaRewardGrid1.AddItem(ArenaRewardCellData, false);
            }
            else
            {
                m_ArenaRewardGrid2.AddItem(ArenaRewardCellData, false);
            }
        }

        m_ArenaRewardGrid1.UpdateAllCellData();
        m_ArenaRewardGrid2.UpdateAllCellData();
    }

    IEnumerator Coroutine_ArenaLifeTime()
    {
        WaitForSeconds Wait = new WaitForSeconds(1.0f);
        while (m_CoolTime != 0)
        {
            // Remaining time is the lifetime minus time elapsed since the start; with lifetime
            // 3600, start 100 and Time.time 160 this is 3540 seconds, giving 0 days, 0 hours, 59
            // minutes, 0 seconds, so the minutes branch runs.
            float CoolTime = m_CoolTime - (Time.time - m_CoolStartTime);

            TimeSpan ts = TimeSpan.FromSeconds(CoolTime);
            int Days = ts.Days;
            int Hours = ts.Hours;
            int Minutes = ts.Minutes;
            int Seconds = ts.Seconds;

            SB.Clear();

            SB.Append(Global.DataMgr.GetInterFaceText(716));

            // The first nonzero unit picks the format and the two parts it shows. Each branch
            // rewrites the label only when those parts change, so while days remain the text
            // changes at most once per hour.
            if (Days != 0)
            {
                if (m_Days != Days || m_Hours != Hours)
                {
                    m_Days = Days;
                    m_Hours = Hours;
                    SB.AppendLine();
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(325), Days, Hours);
                    m_TimeLabel.text = SB.ToString();
                }
            }
            else if (Hours != 0)
            {
                if (m_Hours != Hours || m_Minutes != Minutes)
                {
                    m_Hours = Hours;
                    m_Minutes = Minutes;
                    SB.AppendLine();
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(326), Hours, Minutes);
                    m_TimeLabel.text = SB.ToString();
                }
            }
            else if (Minutes != 0)
            {
                if (m_Minutes != Minutes || m_Seconds != Seconds)
                {
                    m_Minutes = Minutes;
                    m_Seconds = Seconds;
                    SB.AppendLine();
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(327), Minutes, Seconds);
                    m_TimeLabel.text = SB.ToString();
                }
            }
            else if (Seconds != 0)
            {
                if (m_Seconds != Seconds)
                {
                    m_Seconds = Seconds;
                    SB.AppendLine();
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(323), Seconds);
                    m_TimeLabel.text = SB.ToString();
                }
            }
            else
            {
                // With every part zero, the label is cleared once rather than on every tick.
                if (!string.IsNullOrEmpty(m_TimeLabel.text))
                {
                    m_TimeLabel.text = string.Empty;
                }
            }

            // Expiry is checked after the label update. When it hits, this window is re-activated,
            // the hero menu returns to its main view and a message box is shown before the
            // coroutine ends.
            if (CoolTime <= 0)
            {
                SetActiveWindow(true);
                CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (HeroMenuWindow != null)
                {
                    HeroMenuWindow.OnShowMain();
                }
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(748), EMSG_BOX_STYLE.OK, this, null);
                yield break;
            }
            // The loop condition tests the stored lifetime, not the remaining time, so only the
            // expiry branch above ends a running countdown.
            yield return Wait;
        }
    }

    /// <summary>
    /// Each value of zero is shown as "-". The rank rate is also shown as "-" whenever the rank is
    /// zero, even if a rate is given.
    /// </summary>
    public void SetHeroInfo(uint HeroRank, uint HeroRankRate, uint HeroScore, uint HeroWin, uint HeroTotal)
    {
        SB.Clear();
        if (HeroScore != 0)
        {
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(724), HeroScore);
        }
        else
        {
            SB.AppendFormat("-");
        }
        m_ScoreLabel.text = SB.ToString();
        SB.Clear();

        if (HeroRank != 0)
        {
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(722), HeroRank);
        }
        else
        {
            SB.AppendFormat("-");
        }
        m_RankLabel.text = SB.ToString();
        SB.Clear();

        if (HeroRankRate != 0 && HeroRank != 0)
        {
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(726), HeroRankRate);
        }
        else
        {
            SB.AppendFormat("-");
        }
        m_RankRateLabel.text = SB.ToString();
        SB.Clear();

        if (HeroWin != 0)
        {
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(721), HeroWin);
        }
        else
        {
            SB.AppendFormat("-");
        }
        m_WinLabel.text = SB.ToString();
        SB.Clear();

        if (HeroTotal != 0)
        {
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(721), HeroTotal);
        }
        else
        {
            SB.AppendFormat("-");
        }
        m_TotalLabel.text = SB.ToString();
    }

    void SetMain()
    {
        m_Matching.SetActive(false);
        m_Main.SetActive(true);
    }

    /// <summary>
    /// Resets every slot to hidden, empty and unclickable and rewinds its tween; a slot becomes
    /// visible again only through OnTweenMatchingFin after its tween finishes forward.
    /// </summary>
    void ClearMatching()
    {
        for (int a = 0; a < m_MatchingFaceSprite.Length; a++)
        {
            m_MatchingFaceSprite[a].gameObject.SetActive(false);
        }
        for (int a = 0; a < m_MatchingRankLabel.Length; a++)
        {
            m_MatchingRankLabel[a].gameObject.SetActive(false);
            m_MatchingRankLabel[a].text = string.Empty;
        }
        for (int a = 0; a < m_MatchingInfoLabel.Length; a++)
        {
            m_MatchingInfoLabel[a].gameObject.SetActive(false);
            m_MatchingInfoLabel[a].text = string.Empty;
        }
        for (int a = 0; a < m_MatchingNameLabel.Length; a++)
        {
            m_MatchingNameLabel[a].gameObject.SetActive(false);
            m_MatchingNameLabel[a].text = string.Empty;
        }

        for (int a = 0; a < m_MatchingTween.Length; a++)
        {
            m_MatchingTween[a].ResetToBeginning();
        }

        for (int a = 0; a < m_MatchingBtn.Length; a++)
        {
            m_MatchingBtn[a].isEnabled = false;
        }
    }

    void SetMatching()
    {
        m_Matching.SetActive(true);
        m_Main.SetActive(false);

        // If the cached list can't fill the slots, new opponents are requested from the arena
        // manager instead.
        if (!SetMatchingInfo())
        {
            Global.ArenaMgr.ReqMatching();
        }
    }

    /// <summary>
    /// Returns false on a null or empty list; otherwise fills one slot per entry until the tween
    /// array runs out. The sprite and label arrays are indexed by the same slot number, so they
    /// need at least as many elements as m_MatchingTween.
    /// </summary>
    public bool SetMatchingInfo()
    {
        List<PacketDataDef.ARENAEVENTCHARACTER_INFO> MatchingList = Global.ArenaMgr.MatchingList;
        if (MatchingList == null)
        {
            return false;
        }

        if (MatchingList.Count == 0)
        {
            return false;
        }

        for (int a = 0; a < MatchingList.Count; a++)
        {
            if (a >= m_MatchingTween.Length)
            {
                break;
            }
            // Portrait ids are 300 plus Race for gender 0 and 400 plus Race otherwise; Race 2 with
            // gender 1 gives 402.
            if (MatchingList[a].Gender == 0)
            {
                Global.DataMgr.SetAtlasSprite((uint)(300 + MatchingList[a].Race), m_MatchingFaceSprite[a]);
            }
            else
            {
                Global.DataMgr.SetAtlasSprite((uint)(400 + MatchingList[a].Race), m_MatchingFaceSprite[a]);
            }

            SB.Clear();
            // The name is wrapped in a colour prefix and NGUI's "[-]" tag, which ends that colour.
            SB.AppendFormat("{0}{1}[-]", NameCardColor.CharacterColor, MatchingList[a].szName);
            m_MatchingNameLabel[a].text = SB.ToString();

            SB.Clear();
            SB.AppendFormat("Lv.{0}", MatchingList[a].Lev);
            SB.AppendLine();
            // The class text id is 89 plus the class value, so class 3 reads text 92.
            SB.Append(Global.DataMgr.GetInterFaceText((uint)(89 + MatchingList[a].Class)));
            SB.AppendLine();
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(723), MatchingList[a].GearScore);
            m_MatchingInfoLabel[a].text = SB.ToString();

            SB.Clear();
            if (MatchingList[a].Rank != 0)
            {
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(722), MatchingList[a].Rank);
            }
            else
            {
                // Unranked opponents go through the same rank template with "-" in place of a
                // number.
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(722), "-");
            }
            m_MatchingRankLabel[a].text = SB.ToString();
            // Starting the tween forward is what later reveals this slot, through
            // OnTweenMatchingFin.
            m_MatchingTween[a].PlayForward();
        }

        return true;
    }

    /// <summary>
    /// IDX must be a valid index into the sprite, label and button arrays; the slot's button is
    /// enabled here and nowhere else.
    /// </summary>
    void ShowMatchingInfo(int IDX)
    {
        m_MatchingFaceSprite[IDX].gameObject.SetActive(true);
        m_MatchingRankLabel[IDX].gameObject.SetActive(true);
        m_MatchingInfoLabel[IDX].gameObject.SetActive(true);
        m_MatchingNameLabel[IDX].gameObject.SetActive(true);

        m_MatchingBtn[IDX].isEnabled = true;
    }

    public void OnTab0()
    {
        // UIToggle.current fires for the toggle being turned off as well, so only the one becoming
        // checked switches the panels.
        if (UIToggle.current == null)
        {
            return;
        }

        if (!UIToggle.current.value)
        {
            return;
        }

        m_ArenaRank.SetActive(true);
        m_ArenaReward1.SetActive(false);
        m_ArenaReward2.SetActive(false);
    }

    public void OnTab1()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (!UIToggle.current.value)
        {
            return;
        }

        m_ArenaRank.SetActive(false);
        m_ArenaReward1.SetActive(true);
        m_ArenaReward2.SetActive(true);
    }

    /// <summary>
    /// An inactive arena shows a message, and a missing definition for the arena id stops matching
    /// silently; otherwise all slots are cleared before the matching view is shown and filled.
    /// </summary>
    public void OnBtnMatchingStart()
    {
        if (!Global.ArenaMgr.IsActiveArena)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(748), EMSG_BOX_STYLE.OK, this, null);
            return;
        }
        
        SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(Global.ArenaMgr.ArenaId);
        if (IndunDef == null)
        {
            return;
        }

        ClearMatching();
        SetMatching();
    }

    public void OnBtnMatchingClose()
    {
        SetMain();
    }

    public override void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, CHeroMenuWindow.EWIN_TYPE BeforType)
    {
        // Back with the main view visible returns the hero menu to its main view. From the
        // matching view it returns to this window's main view and pushes Arena onto the hero
        // menu's history.
        bool IsActive = HeroMenuWindow.IsActive();
        if (IsActive == false)
        {
            return;
        }
        if (m_Main.activeSelf)
        {
            HeroMenuWindow.OnShowMain();
        }
        else
        {
            OnBtnMatchingClose();
            HeroMenuWindow.PushBeforStack(CHeroMenuWindow.EWIN_TYPE.Arena);
        }
    }

    public void OnTweenMatchingFin(TweenRotation Tween)
    {
        // A positive amountPerDelta means the tween finished playing forward; the rewind done by
        // ResetToBeginning doesn't reveal a slot.
        if (Tween.amountPerDelta > 0)
        {
            for (int a = 0; a < m_MatchingTween.Length; a++)
            {
                if (Tween == m_MatchingTween[a])
                {
                    ShowMatchingInfo(a);
                }
            }
        }
    }

    /// <summary>
    /// The clicked button's position selects the opponent. Clicks are ignored while the dungeon
    /// manager is matching or when the list has no entry at that position, and the definition
    /// lookup supplies the price for the confirm box.
    /// </summary>
    public void OnBtnMatching(UIButton Btn)
    {
        if (!Global.ArenaMgr.IsActiveArena)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(748), EMSG_BOX_STYLE.OK, this, null);
            return;
        }

        if (Global.InDungeonMgr.IsMatching)
        {
            return;
        }

        // IDX and MatchingList are captured by the confirm callback, so the list held at click
        // time is used when the player confirms.
        int IDX = 0;
        for (int a = 0; a < m_MatchingBtn.Length; a++)
        {
            if (Btn == m_MatchingBtn[a])
            {
                List<PacketDataDef.ARENAEVENTCHARACTER_INFO> MatchingList = Global.ArenaMgr.MatchingList;
                if (MatchingList == null)
                {
                    return;
                }
                if (MatchingList.Count == 0)
                {
                    return;
                }
                if (MatchingList.Count <= a)
                {
                    return;
                }
                IDX = a;
                SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(Global.ArenaMgr.ArenaId);
                if (IndunDef == null)
                {
                    return;
                }
                Global.WindowMgr.CreateMsgBoxPoint(Global.DataMgr.GetInterFaceText(908), Global.DataMgr.GetInterFaceText(745),
                    (EPOINT_TYPE)IndunDef.Value.PriceType, IndunDef.Value.Price, this, (bool b) =>
                {
                    if (b)
                    {
                        // The request is skipped while the dungeon network lock is held; otherwise
                        // the selected opponent's Idx is sent and the waiting indicator plays.
                        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
                        {
                            return;
                        }

                        Global.NetworkMgr.ReqSelectArenaCharacter(Global.ArenaMgr.ArenaId, MatchingList[IDX].Idx);
                        Global.WindowMgr.WaitingWindow.Play(true, true);
                    }
                });
                return;
            }
        }
    }
}
