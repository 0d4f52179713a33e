/*
 * Drives the top-right HUD panel: a notice indicator, a camera-view button, a dungeon-matching
 * shortcut and a collapsible grid of event-dungeon icons. AddEventIndun keeps one CEventIndun per
 * dungeon id in m_EventList and creates or refreshes its icon. UIReset derives the open-count
 * badge and attention effect from that same dictionary, and RemoveEventIndun destroys every icon
 * and empties it. Icon clicks go through OnIconClick, which picks the boss ranking popup, the
 * arena tab or the PvP challenge flow by dungeon type. Each of these checks dungeon, matching and
 * level state before opening the hero menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class CRightTopWIndow : CWindow
{
    public GameObject m_EventBtnBack = null;
    public GameObject m_EventIndunIcon_Prefab = null;
    public GameObject m_NewSprite = null;
    public GameObject m_EventIcons = null;
    public GameObject m_DungeonMatchingBtn = null;

    public UILabel m_EventCount = null;
    public UISprite m_EventEff = null;
    public CButtonControl m_EventBtn = null;

    /// <summary>
    /// Keyed by dungeon id; each entry holds the icon GameObject created for it, which stays alive
    /// until RemoveEventIndun destroys it.
    /// </summary>
    Dictionary<ushort, CEventIndun> m_EventList = new Dictionary<ushort, CEventIndun>();

    protected override void InitWindow()
    {
        m_DungeonMatchingBtn.SetActive(false);
        m_EventIcons.SetActive(false);
        m_EventBtn.SetHighlight(false);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // Each activation refreshes the indicator from the managers' current flags.
        if (true == bActive)
        {
            SetNewSprite();
        }
    }

    public void OnHome()
    {
        CMapWindow mapwindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        // While the map window shows its minimap, the home button does nothing instead of opening
        // the hero menu.
        if (null != mapwindow && true == mapwindow.IsActiveMiniMap())
        {
            return;
        }

        Global.WindowMgr.ShowWindow(EWINDOW_ID.HeroMenuWindow);
    }
    
    /// <summary>
    /// The indicator is first reset, then decided in priority order. Territory news turns it on and
    /// returns early. Otherwise new mail, then an upgradable transform, turns it on. Only when
    /// neither holds does the skill-learn state set it, after which achievement rewards, guild
    /// waiting requests or an enterable challenge can still force it on.
    /// </summary>
    public void SetNewSprite()
    {
        if (true == m_NewSprite.activeSelf)
        {
            m_NewSprite.SetActive(false);
        }

        // Territory news counts only when territory content is unlocked; if it is locked,
        // evaluation falls through to the mail and other checks instead of returning.
        if (true == Global.TerritoryMgr.NewTerritory || true == Global.TerritoryMgr.IsRecvReward())
        {
            if(Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.TERRITORY) == true)
            {
                if (m_NewSprite.activeSelf == false)
                {
                    m_NewSprite.SetActive(true);
                }

                return;
            }
        }

        if(true == Global.PostMgr.NewPost)
        {
            if(false == m_NewSprite.activeSelf)
            {
                m_NewSprite.SetActive(true);
            }
        }
        else if (null != Global.HERO && true == Global.HERO.TransformMgr.IsTransfromUpgrade() && true == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.TRANSFORM))
        {
            if (false == m_NewSprite.activeSelf)
            {
                m_NewSprite.SetActive(true);
            }
        }
        else
        {
            // In this branch the skill-learn state can leave the indicator hidden; the checks
            // below can only turn it on.
            bool bSkill = Global.SkillMgr.IsSkillLearnState();
            if (m_NewSprite.activeSelf != bSkill)
            {
                m_NewSprite.SetActive(bSkill);
            }

            if (Global.AchieveMgr.IsRecvStanby() || (Global.GuildMgr.NewWait == true && Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.GUILD) == true) ||
                (Global.InDungeonMgr.IsEnterChanallenge() && Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DUNGEON) == true && !m_NewSprite.gameObject.activeSelf))
            {
                m_NewSprite.SetActive(true);
            }
        }
    }

    public void OnCamera()
    {
        // NextCameraView advances the view cycle and returns an index into CameraOptions, whose
        // entry becomes the zoom target.
        int index = Global.GameMgr.m_Option.NextCameraView();
        Global.CurrentCamera.SetZoom(0.5f, Global.GameMgr.m_Option.CameraOptions[index]);
    }

    public void SetDungeonMatching(bool bSet)
    {
        m_DungeonMatchingBtn.SetActive(bSet);
    }

    public void OnDungeonMatching()
    {
        // Acts only while a match is pending: normal and real-time monster-kill dungeons open the
        // hero menu on the dungeon tab, and every other type opens the challenge tab.
        if (Global.InDungeonMgr.IsMatching == true)
        {
            CHeroMenuWindow menuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != menuWindow)
            {
                menuWindow.SetActiveWindow(true);

                SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
                if (null != IndunDef)
                {
                    if(IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_NORMAL ||
                        IndunDef.Value.Type == (int)EINDUN_TYPE.REALTIME_MONKILL)
                    {
                        menuWindow.OnShowDungeon();
                    }
                    else
                    {
                        menuWindow.OnShowChallenge();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ids without a dungeon definition are ignored. For a known id the state is always forwarded
    /// to AddCloseDungeon. An existing entry only has its State replaced and keeps its icon and
    /// position, while a new entry gets a fresh icon placed according to the list size.
    /// </summary>
    public void AddEventIndun(ushort IndunId, ushort State, uint LeftTime, uint ClearCount, uint MaxClearCount)
    {
        SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(IndunId);
        if (null != IndunDef)
        {
            Global.InDungeonMgr.AddCloseDungeon(IndunId, State);

            CEventIndun EventIndun = null;
            if (true == m_EventList.ContainsKey(IndunId))
            {
                #region
                m_EventList[IndunId].State = State;
                EventIndun = m_EventList[IndunId];
                #endregion
            }
            else
            {
                #region
                EventIndun = new CEventIndun();

                EventIndun.IndunId = IndunId;
                EventIndun.State = State;
                EventIndun.Icon = CreateEventIndun(m_EventIcons, this).GetComponent<CEventIndunIcon>();
                m_EventList.Add(EventIndun.IndunId, EventIndun);

                if (null != EventIndun.Icon)
                {
                    EventIndun.Icon.gameObject.SetActive(true);
                    EventIndun.Icon.Data = EventIndun.IndunId;
                    int childCount = m_EventList.Count;
                    // Count already includes the new entry, giving a staggered two-column layout:
                    // 1st at (-97, 0), 2nd at (0, -85), 3rd at (-97, -85), 4th at (0, -170).
                    EventIndun.Icon.transform.localPosition = new Vector3(-97.0f * (childCount % 2), -85.0f * (childCount / 2), 0.0f);
                }
                #endregion
            }

            if (null != EventIndun.Icon)
            {
                #region
                // Progress shows only when both numbers are non-zero, e.g. 2 and 5 show "2 / 5"; a
                // zero in either clears the label.
                if (0 != ClearCount && 0 != MaxClearCount)
                {
                    EventIndun.Icon.SetTopTextLabel(string.Format("{0} / {1}", ClearCount, MaxClearCount));
                }
                else
                {
                    EventIndun.Icon.SetTopTextLabel(string.Empty);
                }

                EventIndun.Icon.SetCoolTime(LeftTime, true);

                // Only boss, arena and PvP types change the sprite; other types keep whatever
                // sprite was set before.
                if (IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_BOSS)
                {
                    EventIndun.Icon.SetSprite((uint)EICONAREA_INDEX.EVENTind00);
                }
                else if (IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_ARENA)
                {
                    EventIndun.Icon.SetSprite((uint)EICONAREA_INDEX.EVENTind01);
                }
                else if (IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_PVP)
                {
                    EventIndun.Icon.SetSprite((uint)EICONAREA_INDEX.HighEVENTind00);
                }

                // A positive state draws the icon as available: white and without the close
                // overlay. For a PvP event seen outside a dungeon with dungeon content unlocked,
                // the server is also asked for its matching state. A zero state greys the icon and
                // shows the overlay.
                if (State > 0)
                {
                    EventIndun.Icon.m_Button.defaultColor = Color.white;
                    EventIndun.Icon.m_Close.SetActive(false);

                    if (false == Global.InDungeonMgr.IsInDun)
                    {
                        if (IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_PVP &&
                            Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DUNGEON) == true)
                        {
                            Global.NetworkMgr.ReqPvpEventMatchingState(IndunDef.Value.Id);
                        }
                    }
                }
                else
                {
                    EventIndun.Icon.m_Button.defaultColor = Color.gray;
                    EventIndun.Icon.m_Close.SetActive(true);
                }
                #endregion
            }
        }
    }

    /// <summary>
    /// Destroys every entry's icon and then clears the dictionary, so the next AddEventIndun for
    /// any id builds a new icon at the first grid slot.
    /// </summary>
    public void RemoveEventIndun()
    {
        Dictionary<ushort, CEventIndun>.Enumerator iter = m_EventList.GetEnumerator();
        while(iter.MoveNext())
        {
            CEventIndun Data = iter.Current.Value;
            if(null != Data)
            {
                #region
                GameObject.Destroy(Data.Icon.gameObject);
                #endregion
            }
        }

        m_EventList.Clear();
    }

    public void UIReset()
    {
        // Counts entries whose State is exactly OPEN; with none, the badge is blanked and hidden.
        int EventOpenCount = 0;
        Dictionary<ushort, CEventIndun>.Enumerator iter = m_EventList.GetEnumerator();
        while(iter.MoveNext())
        {
            CEventIndun Event = iter.Current.Value;
            if(Event.State == (int)EINDUN_STATE.OPEN)
            {
                EventOpenCount++;
            }
        }

        if(0 != EventOpenCount)
        {
            m_EventCount.text = EventOpenCount.ToString();
            m_EventCount.gameObject.SetActive(true);
        }
        else
        {
            m_EventCount.text = string.Empty;
            m_EventCount.gameObject.SetActive(false);
        }

        // The effect needs the grid collapsed, at least one open event and the hero outside a
        // dungeon. For example, 2 open events with the grid closed in the field light it; opening
        // the grid or entering a dungeon hides it.
        if( false == m_EventIcons.activeSelf &&
            0 != EventOpenCount && false == Global.InDungeonMgr.IsInDun)
        {
            #region
            m_EventEff.gameObject.SetActive(true);
            #endregion
        }
        else
        {
            m_EventEff.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Instantiation goes through WindowMgr.MakeIcon with the event prefab, the parent and the
    /// receiver; AddEventIndun passes this window as the receiver and no method name.
    /// </summary>
    public GameObject CreateEventIndun(GameObject parent, MonoBehaviour Event, string methodName = null)
    {
        GameObject prefab = m_EventIndunIcon_Prefab;
        return Global.WindowMgr.MakeIcon(prefab, parent, Event, methodName);        
    }

    /// <summary>
    /// Shows or hides the grid like OnEventBtn, but the target state comes from the caller instead
    /// of being toggled; opening also hides the attention effect.
    /// </summary>
    public void SetEventBtn(bool bClose)
    {
        if(bClose)
        {
            m_EventIcons.SetActive(false);
            m_EventBtn.SetHighlight(false);
        }
        else
        {
            m_EventIcons.SetActive(true);
            m_EventBtn.SetHighlight(true);
            m_EventEff.gameObject.SetActive(false);
        }
    }

    public void OnEventBtn()
    {
        if(true == m_EventIcons.activeSelf)
        {
            m_EventIcons.SetActive(false);
            m_EventBtn.SetHighlight(false);
        }
        else
        {
            m_EventIcons.SetActive(true);
            m_EventBtn.SetHighlight(true);
            m_EventEff.gameObject.SetActive(false);
        }
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        // Icon.Data holds the dungeon id set in AddEventIndun and must still be a key of
        // m_EventList, or the indexer throws KeyNotFoundException.
        CEventIndun Data = m_EventList[(ushort)Icon.Data];
        SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef((ushort)Icon.Data);
        if(null != IndunDef)
        {
            if(IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_BOSS)
            {
                BossIndun(Data);
            }
            else if(IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_ARENA)
            {
                Arena(IndunDef);
            }
            else if(IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_PVP)
            {
                // Closed PvP events ignore clicks, while boss and arena events react in any state.
                if(Data.State == (int)EINDUN_STATE.CLOSE)
                {
                    return;
                }

                Pvp(IndunDef);
            }
        }
    }

    /// <summary>
    /// Checks run in order. Inside a dungeon shows text 419. Matching another dungeon type shows
    /// text 418, while an existing PvP match lets the flow continue. A level below a non-zero
    /// LevMin shows text 274, and then the dungeon content gate applies. If all pass, the hero menu
    /// opens on the challenge tab and an active enter window preselects this dungeon.
    /// </summary>
    void Pvp(SIndunDEF? Def)
    {
        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.OK, this);
            return;
        }
        else if (Global.InDungeonMgr.IsMatching == true)
        {
            SIndunDEF? MatchIndunDef = Global.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
            if (null != MatchIndunDef)
            {
                if (MatchIndunDef.Value.Type != (int)EINDUN_TYPE.EINDUN_TYPE_PVP)
                {
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.OK, this);
                    return;
                }
            }
        }

        if (null != Def)
        {
            // LevMin 0 means no minimum. The field definition is looked up with the dungeon's own
            // Id; if none exists the click is still refused, just without a message.
            if (0 != Def.Value.LevMin &&
                Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
            {
                SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(Def.Value.Id);
                if (null != FieldDef)
                {
                    string text = string.Format(Global.DataMgr.GetInterFaceText(274),
                        Global.DataMgr.GetNameText(FieldDef.Value.NameId), Def.Value.LevMin);
                    Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.OK, this);
                }

                return;
            }
        }

        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DUNGEON, true, this))
        {
            return;
        }

        CHeroMenuWindow menuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != menuWindow)
        {
            menuWindow.SetActiveWindow(true);

            menuWindow.OnShowChallenge();

            CDungeonEnterWindow EnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
            if (null != EnterWindow)
            {
                EnterWindow.SelectDungeon(Def);
            }
        }
    }

    /// <summary>
    /// Unlike Pvp, any pending match blocks the arena whatever its type (text 418), and a pending
    /// PvP request blocks it with text 434. The content gate runs before the level check; its empty
    /// true branch just lets execution continue.
    /// </summary>
    void Arena(SIndunDEF? Def)
    {
        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.OK, this);
            return;
        }
        else if(true == Global.PvpMgr.IsPvpRequest)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(434), EMSG_BOX_STYLE.OK, this);
            return;
        }
        else if (Global.InDungeonMgr.IsMatching == true)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.OK, this);
            return;
        }
        else if (true == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ARENA, true, this))
        {
        }
        else
        {
            return;
        }

        if (null != Def)
        {
            if (0 != Def.Value.LevMin &&
                Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
            {
                SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(Def.Value.Id);
                if (null != FieldDef)
                {
                    string text = string.Format(Global.DataMgr.GetInterFaceText(274),
                        Global.DataMgr.GetNameText(FieldDef.Value.NameId), Def.Value.LevMin);
                    Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.OK, this);
                }

                return;
            }
        }
        
        CHeroMenuWindow menuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != menuWindow)
        {
            menuWindow.SetActiveWindow(true);
            menuWindow.OnShowArena();
        }
    }

    /// <summary>
    /// Works as a toggle: an already active ranking popup is closed. Otherwise a new popup is
    /// anchored beside the icon, its enter button is enabled only outside a dungeon and for states
    /// above CLOSE, and rankings come from the cache or a server request.
    /// </summary>
    void BossIndun(CEventIndun Data)
    {
        CBossRankingWindow RankingWindow = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);
        if (null == RankingWindow)
        {
            RankingWindow = Global.WindowMgr.GetDynamicWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);
            if (null != RankingWindow)
            {
                #region
                Transform TargetTransform = Data.Icon.transform;
                Vector3 pos = TargetTransform.localPosition;
                // The icon is moved by (-270, -100) only long enough to project that offset point
                // to screen coordinates, then moved back, so the popup is placed relative to the
                // icon while the icon itself ends where it was.
                pos.x -= 270.0f;
                pos.y -= 100.0f;
                TargetTransform.localPosition = pos;
                Vector2 ScreenPos = UICamera.currentCamera.WorldToScreenPoint(TargetTransform.position);
                pos.x += 270.0f;
                pos.y += 100.0f;
                TargetTransform.localPosition = pos;
                RankingWindow.SetPosition(ScreenPos);
                RankingWindow.SetIndunId(Data.IndunId);

                if (Global.InDungeonMgr.IsInDun == true)
                {
                    RankingWindow.SetDungeonButton(false);
                }
                else
                {
                    if (Data.State > (int)EINDUN_STATE.CLOSE)
                    {
                        RankingWindow.SetDungeonButton(true);
                    }
                    else
                    {
                        RankingWindow.SetDungeonButton(false);
                    }
                }
                #endregion

                #region
                // A request is needed when no list is cached or the dungeon is flagged for resync;
                // it is not sent while the INDUNGEON network lock is held.
                bool NetRequest = false;
                List<PacketDataDef.INDUNEVENTRANK_INFO> RankingList = Global.InDungeonMgr.GetDungeonRanking(Data.IndunId);
                if (true == Global.InDungeonMgr.GetDungeonRankingSyn(Data.IndunId))
                {
                    NetRequest = true;
                }

                if(null == RankingList)
                {
                    NetRequest = true;
                }

                if (true == NetRequest)
                {
                    if (false == Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
                    {
                        Global.NetworkMgr.ReqIndunEventRanking(Data.IndunId);
                    }
                }
                else
                {
                    // With a usable cache, the hero's own record is shown if present, every cached
                    // row is added in list order, and UpdateUI runs once at the end.
                    PacketDataDef.INDUNEVENTRANK_INFO? HeroInfo = Global.InDungeonMgr.GetHeroRecord(Data.IndunId);
                    if (null != HeroInfo)
                    {
                        RankingWindow.HeroRecord(HeroInfo.Value.Rank, HeroInfo.Value.Score);
                    }

                    for (int i = 0; i < RankingList.Count; i++)
                    {
                        RankingWindow.AddRanking(RankingList[i].Rank, RankingList[i].szName, RankingList[i].Score);
                    }

                    RankingWindow.UpdateUI();
                }
                #endregion
            }
        }
        else
        {
            RankingWindow.SetActiveWindow(false);
        }
    }

    public void SetQuickBattleMode(bool enable)
    {
    }

    class CEventIndun
    {
        public ushort IndunId = 0;
        /// <summary>
        /// Entries start closed until AddEventIndun assigns the received state.
        /// </summary>
        public ushort State = (int)EINDUN_STATE.CLOSE;
        public CEventIndunIcon Icon = null;
    }

    /// <summary>
    /// Finds the home button by its hierarchy path; a failed path or UIButton lookup logs an error
    /// and returns null, which both guide methods treat as nothing to do.
    /// </summary>
    private UIButton GetGuideBtn()
    {
        Transform HomeBtn = this.transform.FindChild("WindowBack/Home Button");
        if(null == HomeBtn)
        {
            Debug.LogError("FindChild ... WindowBack/Home Button == null");
            return null;
        }

        UIButton ButtonCom = HomeBtn.GetComponent<UIButton>();
        if(null == ButtonCom)
        {
            Debug.LogError("UB == null");
            return null;
        }

        return ButtonCom;
    }
    /// <summary>
    /// Appends an EventDelegate calling FunctionName on target to the home button's onClick and
    /// returns the button object and its first child widget. Both outputs stay null when the button
    /// is not found.
    /// </summary>
    public void EnableGuide(MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        go = null;
        widget = null;

        UIButton ButtonCom = GetGuideBtn();
        if(null != ButtonCom)
        {
            EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
            ButtonCom.onClick.Add(eventDelegate);

            go = ButtonCom.gameObject;
            widget = ButtonCom.GetComponentInChildren<UIWidget>();
        }
    }

    public void DisableGuide()
    {
        UIButton ButtonCom = GetGuideBtn();
        if(null != ButtonCom)
        {
            // Index 1 is where a delegate appended by EnableGuide sits when onClick already held
            // one handler, so this pairs with one earlier EnableGuide call.
            ButtonCom.onClick.RemoveAt(1); // 설정 UI 제거
        }
    }
}
