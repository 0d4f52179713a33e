/*
 * Runs the achievements window, which has a daily pane and a hero pane with four category tabs,
 * and shows one pane at a time. OnActive, the pane buttons and the toggle handlers all go through
 * SetMode, which refreshes the "new" badges, hides both panes and rebuilds the chosen one.
 * SetDailyMode and SetHeroMode each turn achievement definitions from Global.DataMgr and player
 * records from Global.AchieveMgr into list rows for a reuse grid. The rows are then split into
 * three groups, reordered, and redrawn. The shared StringBuilder SB is cleared before every use,
 * and the exchange button sends a network request once the achievement currency reaches the
 * configured minimum.
 */
using System.Collections.Generic;
using UnityEngine;

public class CAchieveWindow : CWindow
{
    /// <summary>
    /// Pane roots: SetMode and UpdateWindow deactivate both of them before activating exactly one.
    /// </summary>
    public GameObject                   m_DailyAchieveObj;
    public GameObject                   m_HeroAchieveObj;

    /// <summary>
    /// Badge slots are addressed by fixed index: 1 is the daily group, 0 is the hero-side group or
    /// exchange badge, and 2 to 5 are the hero categories. SetNewSprite touches indexes up to 5, so
    /// the array needs at least six entries.
    /// </summary>
    public GameObject[]                 m_NewSpirte;

    //Daily
    public UIButton                     m_DailyExchangeBtn;
    /// <summary>
    /// Shown only while the daily progress bar is full, together with the exchange button being
    /// enabled.
    /// </summary>
    public UISprite                     m_DailyExchangeAni;
    /// <summary>
    /// Indexed by the offset of an EACHIEVE_UI_TYPE value from EACHIEVE_UI_TYPE_DAILY. SetMode
    /// checks that offset against Length, but UpdateWindow indexes with it directly.
    /// </summary>
    public UIToggle[]                   m_Toggle;

    //Hero 
    public UIToggle[]                   m_HeroToggle;

    /// <summary>
    /// SetHeroMode and SetDailyMode fill these grids, and the sort methods then rewrite their items
    /// in display order.
    /// </summary>
    public UIReuseGrid                  m_HeroAhcieve_Grid;
    public UIReuseGrid                  m_DailyAhcieve_Grid;

    /// <summary>
    /// Holds achievement currency divided by ExchangeMinPoint, clamped to 1 in SetDailyMode.
    /// </summary>
    public UISlider                     m_DailyAchieve_Progress;
    public UILabel                      m_DailyAchievePoint;

    /// <summary>
    /// Blanked on every daily refresh and refilled only when the achievement point definition
    /// exists.
    /// </summary>
    public UILabel                      m_ExchangeValue;
    // 달성도 창 구분을 위한 것
    private EACHIEVE_UI_TYPE m_eToggleType;
    /// <summary>
    /// Remembers the last hero category so UpdateWindow can rebuild the same tab.
    /// </summary>
    private EACHIEVE_HERO_TYPE m_eHeroAchieveToggleType;
    /// <summary>
    /// Shared by the label and name formatting in several methods, so each use starts with Clear.
    /// </summary>
    protected System.Text.StringBuilder SB = new System.Text.StringBuilder();

    /// <summary>
    /// Makes the first activation open the daily pane, because OnActive replays whatever
    /// m_eToggleType holds.
    /// </summary>
    protected override void        InitWindow()
    {
        m_eToggleType = EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY;
    }

    /// <summary>
    /// Only activation does anything here: the last accepted pane is rebuilt from fresh data, while
    /// deactivation leaves the state untouched.
    /// </summary>
    public override void        OnActive(bool bActive)
    {
        if(bActive)
        {
            SetMode(m_eToggleType);
        }
    } 

    /// <summary>
    /// Unchecks both toggle sets, hides both panes and turns off every badge.
    /// </summary>
    void Clear()
    {
        ReSetToggle();
        ReSetHeroToggle();
        m_DailyAchieveObj.SetActive(false);
        m_HeroAchieveObj.SetActive(false);
        for (int i = 0; i < m_NewSpirte.Length; i++)
        {
            m_NewSpirte[i].SetActive(false);
        }
    }

    /// <summary>
    /// Turns off every pane toggle by assigning value directly, whereas SetToggle uses Set.
    /// </summary>
    void ReSetToggle()
    {
        for (int i = 0; i < m_Toggle.Length; i++)
        {
            m_Toggle[i].value = false;
        }
    }
    /// <summary>
    /// Turns all pane toggles off and then turns on the one at Idx, so Idx must be within m_Toggle.
    /// </summary>
    public void SetToggle(int Idx)
    {
        // First Reset Toggle
        for (int i = 0; i < m_Toggle.Length; i++)
            m_Toggle[i].Set(false);

        // Now Select
        m_Toggle[Idx].Set(true);
    }
    
    /// <summary>
    /// SetHeroMode calls this before selecting a tab, so only one hero tab ends up on.
    /// </summary>
    void ReSetHeroToggle()
    {
        for(int i = 0; i < m_HeroToggle.Length; i++)
        {
            m_HeroToggle[i].value = false;
        }
    }

    /// <summary>
    /// Leaves the hero grid empty by resetting its data and clearing its items with the false
    /// argument.
    /// </summary>
    void HeroAchieveListAdd(ushort iType)
    {
        m_HeroAhcieve_Grid.InitData();
        m_HeroAhcieve_Grid.ClearItem(false);
    }

    /// <summary>
    /// Does the same work as the overload below, but decides between daily and hero badges from
    /// m_Toggle[0].value instead of from a parameter.
    /// </summary>
    public void SetNewSprite()
    {
        for(int i = 0; i < m_NewSpirte.Length; i++)
        {
            m_NewSpirte[i].SetActive(false);
        }

        // Pane toggle 0 being on selects the daily badge logic.
        if (m_Toggle[0].value)
        {
            m_NewSpirte[1].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(0));
        }
        else
        {
            //0 우수 유저 랭킹 인덱스
            m_NewSpirte[0].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(1));

            // When the group check leaves badge 0 off, it is still lit once the currency reaches
            // ExchangeMinPoint. This needs a point definition for POINT_TYPE_ACHIEVE, because
            // .Value on an empty nullable throws. Each hero category badge below is lit only if
            // its own tab (index 0 growth, 1 combat, 2 equip, 3 community) is not selected and
            // that category has entries waiting.
            if(!m_NewSpirte[0].gameObject.activeSelf)
            {
                SPointDEF? psdef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ACHIEVE);
                if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE) >= psdef.Value.ExchangeMinPoint)
                {
                    m_NewSpirte[0].SetActive(true);
                }
            }

            //3 전투 경험의 달인
            m_NewSpirte[3].SetActive(!m_HeroToggle[1].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_COMBAT) : false);
            //5 채집의 달인
            m_NewSpirte[5].SetActive(!m_HeroToggle[3].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_COMMUNITY) : false);
            //4 장비 수집의 달인
            m_NewSpirte[4].SetActive(!m_HeroToggle[2].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_EQUIP) : false);
            //2 성장의 달성
            m_NewSpirte[2].SetActive(!m_HeroToggle[0].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_GROWTH) : false);
        }
    }

    /// <summary>
    /// Takes the pane explicitly, so SetMode can refresh badges for the requested pane before its
    /// toggle state changes.
    /// </summary>
    public void SetNewSprite(EACHIEVE_UI_TYPE eType)
    {
        for (int i = 0; i < m_NewSpirte.Length; i++)
        {
            m_NewSpirte[i].SetActive(false);
        }

        if (eType == EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY)
        {
            m_NewSpirte[1].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(0));
        }
        else
        {
            //0 우수 유저 랭킹
            m_NewSpirte[0].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(1));

            if (!m_NewSpirte[0].gameObject.activeSelf)
            {
                // Same currency-versus-ExchangeMinPoint rule as the parameterless version, with
                // the same need for a point definition.
                SPointDEF? psdef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ACHIEVE);
                if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE) >= psdef.Value.ExchangeMinPoint)
                {
                    m_NewSpirte[0].SetActive(true);
                }
            }

            //3 전투 경험의 달인
            m_NewSpirte[3].SetActive(!m_HeroToggle[1].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_COMBAT) : false);
            //5 채집의 달인
            m_NewSpirte[5].SetActive(!m_HeroToggle[3].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_COMMUNITY) : false);
            //4 장비 수집의 달인
            m_NewSpirte[4].SetActive(!m_HeroToggle[2].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_EQUIP) : false);
            //2 성장의 달성
            m_NewSpirte[2].SetActive(!m_HeroToggle[0].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_GROWTH) : false);
        }
    }
    // 데일리 / 영웅 달성도창 선택
    void        SetMode(EACHIEVE_UI_TYPE eType)
    {
        // Badges are refreshed before the range check, so they update even when the mode is then
        // rejected.
        SetNewSprite(eType);

        // Only the upper bound is checked. With two pane toggles, offsets 0 and 1 pass and 2
        // returns early, leaving m_eToggleType unchanged.
        if((int)eType - (int)EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY >= m_Toggle.Length)
            return;
        // Stored only after the guard, so OnActive and UpdateWindow reopen the last pane that was
        // accepted.
        m_eToggleType = eType;
        m_DailyAchieveObj.SetActive(false);
        m_HeroAchieveObj.SetActive(false);
        switch(eType)
        {
            case EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY:
                m_DailyAchieveObj.SetActive(true);
                SetDailyMode();
                break;
            case EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO:
                m_HeroAchieveObj.SetActive(true);
                // Entering the hero pane through SetMode always starts at the growth tab,
                // replacing m_eHeroAchieveToggleType. UpdateWindow keeps the stored tab instead.
                SetHeroMode(EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_GROWTH);
                break;
        }
    }

    // 데일리 달성도창
    void SetDailyMode() 
    {
        // Both values are cast to float so the division is not integer division. For example, 30
        // points against a minimum of 100 gives 0.3, which disables the button; 150 against 100
        // gives 1.5, which is clamped to 1 below and enables it.
        m_DailyAchieve_Progress.value = (float)Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE) / (float)Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ACHIEVE).Value.ExchangeMinPoint;
        if(m_DailyAchieve_Progress.value < 1f)
        {
            m_DailyExchangeBtn.isEnabled = false;
            m_DailyExchangeAni.gameObject.SetActive(false);
        }
        else
        {
            m_DailyAchieve_Progress.value = 1f;
            m_DailyExchangeBtn.isEnabled = true;
            m_DailyExchangeAni.gameObject.SetActive(true);
        }

        // A second lookup of the same definition; here HasValue is checked before .Value is used.
        SPointDEF? PointDef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ACHIEVE);
        // 달성도 수치
        m_ExchangeValue.text = string.Empty;
        if (PointDef.HasValue)
        {
            SB.Clear();
            // Writes the progress label as current over minimum, for example "30/100".
            SB.AppendFormat("{0}/{1}", Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE), PointDef.Value.ExchangeMinPoint);
            m_DailyAchievePoint.text = SB.ToString();

            SB.Clear();
            // Interface text 217 is used as a format string with a single argument,
            // ExchangeMinPoint times ExchangeRate. For example, 100 and 5 give 500.
            SB.AppendFormat(Global.DataMgr.GetInterFaceText(217), PointDef.Value.ExchangeMinPoint * PointDef.Value.ExchangeRate);
            m_ExchangeValue.text = SB.ToString();
        }
       
        //데일리 interface_Type = 1
        var achieveDEFData = Global.DataMgr.GetAchieveDataByGroup((byte)EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY);
                
        // The grid is emptied before the rows are rebuilt, so rows from an earlier refresh do not
        // remain.
        m_DailyAhcieve_Grid.InitData();
        m_DailyAhcieve_Grid.ClearItem();
        // GetAchieveDataByGroup may return null; in that case the method returns before any row is
        // built or sorted.
        if(achieveDEFData == null)
        {
            // 목록이 없어도 하단의 전체 다운등급(빈 목록일 경우만 해당)이 이루어지지 않아 강제호출
            m_DailyAhcieve_Grid.UpdateAllCellData();
            return;
        }
        
        for (int i = 0; i < achieveDEFData.Count; i++)
        {
            // Each definition is paired with the player's record, if there is one, and with the
            // stage named by the definition. Definitions whose stage is not found are skipped.
            var achiveInfo = Global.AchieveMgr.GetAchieve(achieveDEFData[i].Id);
            CAchieveDailyListData achieveData = new CAchieveDailyListData();

            SAchieveProcess? process = Global.DataMgr.GetAchieveProcess(achieveDEFData[i].ProcessId);
            if (!process.HasValue)
                continue;
            // 기록이 없을 경우 초기화
            if (!achiveInfo.HasValue)
            {
                // With no record, the row shows the definition's first stage with current progress
                // 0 and the flag set to 1. Because 0 is below the goal, sorting puts the row in
                // the middle group.
                achieveData.m_AchieveMaxExp = process.Value.Progress;
                achieveData.m_AchieveCurExp = 0;
                achieveData.m_AchieveDefId = achieveDEFData[i].Id;
                achieveData.m_ProcessId = achieveDEFData[i].ProcessId;
                achieveData.m_AchieveName = Global.DataMgr.GetGameText(achieveDEFData[i].NameId);
                achieveData.m_bRecvUpdate = (byte)1;
            }
            // 기록이 있을 경우
            else
            {
                // 달성도 최대치 설정
                if(achiveInfo.Value.ProcessId != 0)
                {
                    // With a record, the target stage is the one after the recorded stage when one
                    // exists. For example, recorded stage 10 with NextProcessId 11 targets stage
                    // 11, while a recorded final stage stays the target. A recorded ProcessId of 0
                    // keeps the definition's stage.
                    process = Global.DataMgr.GetAchieveProcess(achiveInfo.Value.ProcessId);
                    if(process.HasValue && process.Value.NextProcessId != 0)
                    {
                        process = Global.DataMgr.GetAchieveProcess(process.Value.NextProcessId);
                    }

                    if (!process.HasValue)
                        continue;
                }
                // Current progress comes from the record and the maximum from the target stage;
                // the row's ProcessId is the target stage, not the recorded one.
                achieveData.m_AchieveMaxExp = process.Value.Progress;
                achieveData.m_AchieveCurExp = achiveInfo.Value.Progress;
                achieveData.m_AchieveDefId = achieveDEFData[i].Id;
                achieveData.m_ProcessId = process.Value.ProcessId;
                achieveData.m_AchieveName = Global.DataMgr.GetGameText(achieveDEFData[i].NameId);
                // At the final stage the flag is 1 only when the recorded id is numerically lower
                // than the target's. If the record already names the final stage, the ids are
                // equal and the flag stays 0.
                if(process.Value.NextProcessId == 0)
                {
                    //마지막 진행도
                    achieveData.m_bRecvUpdate = 0;
                    if(achiveInfo.Value.ProcessId < process.Value.ProcessId)
                    {
                        achieveData.m_bRecvUpdate = 1;
                    }
                }
                else
                {
                    // For an intermediate stage the flag is 1 once recorded progress reaches the
                    // target: 50 against 50 gives 1, and 49 gives 0.
                    achieveData.m_bRecvUpdate = (byte)(achiveInfo.Value.Progress >= process.Value.Progress ? 1 : 0);
                }
            }
            m_DailyAhcieve_Grid.AddItem(achieveData);
        }
        // Sorting rewrites the grid items, so it must run before UpdateAllCellData draws the
        // cells.
        sortDailyAchieve();
        m_DailyAhcieve_Grid.UpdateAllCellData();
    }

    // 영웅 달성도창
    void SetHeroMode(EACHIEVE_HERO_TYPE eType) 
    {
        // Stored before the lookup so UpdateWindow can rebuild this same category later.
        m_eHeroAchieveToggleType = eType;
        var achieveDEFData = Global.DataMgr.GetAchieveDataByCarecory((uint)eType, (ushort)EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO);

        ReSetHeroToggle();
        // The tab index is the category's enum value cast to int.
        m_HeroToggle[(int)eType].value = true;

        m_HeroAhcieve_Grid.InitData();
        // The hero grid is cleared with the true argument here, while the daily grid uses the
        // default.
        m_HeroAhcieve_Grid.ClearItem(true);

        if (achieveDEFData == null)
        {
            m_HeroAhcieve_Grid.UpdateAllCellData();
            return;
        }
        for (int i = 0; i < achieveDEFData.Count; i++)
        {
            var achiveInfo = Global.AchieveMgr.GetAchieve(achieveDEFData[i].Id);
            CAchieveHeroListdata achieveData = new CAchieveHeroListdata();
            SAchieveProcess? process = Global.DataMgr.GetAchieveProcess(achieveDEFData[i].ProcessId);
            if (!process.HasValue)
                continue;
            if (!achiveInfo.HasValue)
            {
                achieveData.m_AchieveMaxExp = process.Value.Progress;
                achieveData.m_AchieveCurExp = 0;
                achieveData.m_AchieveDefId = achieveDEFData[i].Id;
                achieveData.m_ProcessId = achieveDEFData[i].ProcessId;

                // The achievement name text acts as a format string. Its argument is the stage
                // Value when that is positive, otherwise its Progress, written with "{0:n0}", so
                // 12000 becomes "12,000" in a culture that groups with commas.
                SB.Clear();
                if (process.Value.Value <= 0)
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveDEFData[i].NameId), string.Format("{0:n0}", process.Value.Progress));
                else
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveDEFData[i].NameId), string.Format("{0:n0}", process.Value.Value));

                achieveData.m_AchieveName = SB.ToString();
                achieveData.m_bRecvUpdate = (byte)1;
            }
            else
            {
                // Picks the target stage with the same next-stage rule as the daily list.
                if (achiveInfo.Value.ProcessId != 0)
                {
                    process = Global.DataMgr.GetAchieveProcess(achiveInfo.Value.ProcessId);
                    if (process.HasValue && process.Value.NextProcessId != 0)
                    {
                        process = Global.DataMgr.GetAchieveProcess(process.Value.NextProcessId);
                    }

                    if (!process.HasValue)
                        continue;
                }
                achieveData.m_AchieveMaxExp = process.Value.Progress;
                achieveData.m_AchieveCurExp = achiveInfo.Value.Progress;
                achieveData.m_AchieveDefId = achieveDEFData[i].Id;
                achieveData.m_ProcessId = process.Value.ProcessId;

                SB.Clear();
                if (process.Value.Value <= 0)
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveDEFData[i].NameId), string.Format("{0:n0}", process.Value.Progress));
                else
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveDEFData[i].NameId), string.Format("{0:n0}", process.Value.Value));

                achieveData.m_AchieveName =  SB.ToString();
                // The flag rule matches the daily list: at the final stage it depends on comparing
                // ids, and otherwise on comparing progress.
                if (process.Value.NextProcessId == 0)
                {
                    //마지막 진행도
                    achieveData.m_bRecvUpdate = 0;
                    if (achiveInfo.Value.ProcessId < process.Value.ProcessId)
                    {
                        achieveData.m_bRecvUpdate = 1;
                    }
                }
                else
                {
                    achieveData.m_bRecvUpdate = (byte)(achiveInfo.Value.Progress >= process.Value.Progress ? 1 : 0);
                }
            }
            m_HeroAhcieve_Grid.AddItem(achieveData);
        }
        sortHeroAchieve();
        m_HeroAhcieve_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Rebuilds the current pane while keeping the stored hero category, unlike SetMode, which
    /// resets to growth. It also turns on the matching pane toggle without SetMode's range check.
    /// </summary>
    public void UpdateWindow()
    {
        m_Toggle[(int)m_eToggleType - (int)EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY].value = true;
        m_DailyAchieveObj.SetActive(false);
        m_HeroAchieveObj.SetActive(false);
        switch (m_eToggleType)
        {
            case EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY:
                m_DailyAchieveObj.SetActive(true);
                SetDailyMode();
                break;
            case EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO:
                m_HeroAchieveObj.SetActive(true);
                SetHeroMode(m_eHeroAchieveToggleType);
                break;
        }
    }

    /// <summary>
    /// The right-top window is reactivated before this window hides itself.
    /// </summary>
    public void OnBtnClose()
    {
        Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow).SetActiveWindow(true);
        SetActiveWindow(false);
    }

    // 데일리 달성도버튼 클릭
    public void OnBtnDaily()
    {
        SetMode(EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY);
    }

    // 영웅 달성도 버튼 클릭
    public void OnBtnHero()
    {
        SetMode(EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO);
    }

    /// <summary>
    /// Each category button rebuilds the list first and then recomputes the hero badges. Because
    /// the new tab is now on, its own badge is suppressed.
    /// </summary>
    public void OnBtnGrowth()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_GROWTH);

        SetNewSprite(EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO);
    }

    public void OnBtnCombat()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_COMBAT);

        SetNewSprite(EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO);
    }

    public void OnBtnEquip()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_EQUIP);

        SetNewSprite(EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO);
    }

    public void OnBtnCommunity()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.EACHIEVE_HERO_TYPE_COMMUNITY);

        SetNewSprite(EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO);
    }

    /// <summary>
    /// The request always exchanges exactly ExchangeMinPoint points, not the whole balance, and it
    /// is sent only when the balance covers that amount.
    /// </summary>
    public void OnBtnRecvcash()
    {
        // 달성도가 최소달성도 이상일 경우에만 교환가능
        if(Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE) >= Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ACHIEVE).Value.ExchangeMinPoint)
        {
            Global.NetworkMgr.ReqExchangePoint((ushort)EPOINT_TYPE.POINT_TYPE_ACHIEVE, Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ACHIEVE).Value.ExchangeMinPoint);
        }
    }

    /// <summary>
    /// Toggle change handler. It ignores calls with no current toggle and calls where the toggle
    /// turned off, so the tab being deselected does not rebuild the pane.
    /// </summary>
    public void SetToggleHero()
    {
        if(UIToggle.current == null)
        {
            return;
        }
        if(!UIToggle.current.value)
        {
            return;
        }
        SetMode(EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_HERO);
    }
    /// <summary>
    /// Same filtering as SetToggleHero, but it opens the daily pane.
    /// </summary>
    public void SetToggleDaily()
    {
        if (UIToggle.current == null)
        {
            return;
        }
        if (!UIToggle.current.value)
        {
            return;
        }
        SetMode(EACHIEVE_UI_TYPE.EACHIEVE_UI_TYPE_DAILY);
    }

    /// <summary>
    /// Rows split into three groups. Rows that reached the goal and are not a final stage with flag
    /// 0 come first, rows below the goal come in the middle, and final-stage rows with flag 0 that
    /// reached the goal come last. Each group is ordered by CompareHeroAchieve. Rows whose
    /// definition or stage is no longer found are dropped, because they are never re-added after
    /// ClearItem.
    /// </summary>
    void sortHeroAchieve()
    {
        List<CAchieveHeroListdata> TwoDArray = new List<CAchieveHeroListdata>();
        List<CAchieveHeroListdata> OneDArray = new List<CAchieveHeroListdata>();
        List<CAchieveHeroListdata> ThreeDArray = new List<CAchieveHeroListdata>();

        // Every current cell is read before ClearItem empties the grid further down.
        for (int i = 0; i < m_HeroAhcieve_Grid.MaxCellData; i++)
        {
            CAchieveHeroListdata castData = m_HeroAhcieve_Grid.GetCellData(i) as CAchieveHeroListdata;
            SAchieveDEF? Def = Global.DataMgr.GetAchieveDef(castData.m_AchieveDefId);
            SAchieveProcess? ProDef = Global.DataMgr.GetAchieveProcess(castData.m_ProcessId);
            if (!Def.HasValue)
                continue;
            if (!ProDef.HasValue)
                continue;
            //완료상태일 때
            if (castData.m_AchieveCurExp >= ProDef.Value.Progress)
            {
                //마지막 상태일때와 다음 상태가 있을 때
                if (ProDef.Value.NextProcessId == 0 && castData.m_bRecvUpdate == 0)
                {
                    ThreeDArray.Add(castData);
                }
                else
                {

                    TwoDArray.Add(castData);
                }
            }
            //미달성 상태일 때
            else
            {
                OneDArray.Add(castData);
            }
        }

        TwoDArray.Sort(CompareHeroAchieve);
        OneDArray.Sort(CompareHeroAchieve);
        ThreeDArray.Sort(CompareHeroAchieve);

        // Cleared only after all rows are collected into the three lists, which keep the
        // references.
        m_HeroAhcieve_Grid.ClearItem();

        for (int i = 0; i < TwoDArray.Count; i++)
        {
            m_HeroAhcieve_Grid.AddItem(TwoDArray[i]);
        }

        for (int i = 0; i < OneDArray.Count; i++)
        {
            m_HeroAhcieve_Grid.AddItem(OneDArray[i]);
        }

        for (int i = 0; i < ThreeDArray.Count; i++)
        {
            m_HeroAhcieve_Grid.AddItem(ThreeDArray[i]);
        }
    }

    /// <summary>
    /// Applies the same three-group ordering as sortHeroAchieve to the daily rows, dropping rows
    /// whose definition or stage is missing.
    /// </summary>
    void sortDailyAchieve()
    {
        List<CAchieveDailyListData> TwoDArray = new List<CAchieveDailyListData>();
        List<CAchieveDailyListData> OneDArray = new List<CAchieveDailyListData>();
        List<CAchieveDailyListData> ThreeDArray = new List<CAchieveDailyListData>();

        for (int i = 0; i < m_DailyAhcieve_Grid.MaxCellData; i++)
        {
            CAchieveDailyListData castData = m_DailyAhcieve_Grid.GetCellData(i) as CAchieveDailyListData;
            SAchieveDEF? Def = Global.DataMgr.GetAchieveDef(castData.m_AchieveDefId);
            SAchieveProcess? ProDef = Global.DataMgr.GetAchieveProcess(castData.m_ProcessId);
            if (!Def.HasValue)
                continue;
            if (!ProDef.HasValue)
                continue;
            //완료상태일 때
            if (castData.m_AchieveCurExp >= ProDef.Value.Progress)
            {
                //마지막 상태일때와 다음 상태가 있을 때
                if (ProDef.Value.NextProcessId == 0 && castData.m_bRecvUpdate == 0)
                {
                    ThreeDArray.Add(castData);
                }
                else
                {

                    TwoDArray.Add(castData);
                }
            }
            //미달성 상태일 때
            else
            {
                OneDArray.Add(castData);
            }
        }

        TwoDArray.Sort(CompareDailyAchieve);
        OneDArray.Sort(CompareDailyAchieve);
        ThreeDArray.Sort(CompareDailyAchieve);

        m_DailyAhcieve_Grid.ClearItem();

        for(int i = 0; i < TwoDArray.Count; i++)
        {
            m_DailyAhcieve_Grid.AddItem(TwoDArray[i]);
        }

        for (int i = 0; i < OneDArray.Count; i++)
        {
            m_DailyAhcieve_Grid.AddItem(OneDArray[i]);
        }

        for (int i = 0; i < ThreeDArray.Count; i++)
        {
            m_DailyAhcieve_Grid.AddItem(ThreeDArray[i]);
        }
    }

    /// <summary>
    /// Orders ascending by definition id and then by stage id; the first parameter is rhs. For
    /// example, (5,3) against (5,7) returns -1, and 0 is returned only when both ids match.
    /// </summary>
    int CompareHeroAchieve(CAchieveHeroListdata rhs, CAchieveHeroListdata lhs)
    {
        //Data ID 비교
        if (rhs.m_AchieveDefId < lhs.m_AchieveDefId)
            return -1;
        if (rhs.m_AchieveDefId > lhs.m_AchieveDefId)
            return  1;

        //process ID 비교
        if (rhs.m_ProcessId < lhs.m_ProcessId)
            return -1;
        if (rhs.m_ProcessId > lhs.m_ProcessId)
            return 1;
        return 0;
    }

    /// <summary>
    /// Uses the same ascending order by definition id, then stage id, for daily rows.
    /// </summary>
    int CompareDailyAchieve(CAchieveDailyListData rhs, CAchieveDailyListData lhs)
    {
        //Data ID 비교
        if (rhs.m_AchieveDefId < lhs.m_AchieveDefId)
            return -1;
        if (rhs.m_AchieveDefId > lhs.m_AchieveDefId)
            return 1;

        //process ID 비교
        if (rhs.m_ProcessId < lhs.m_ProcessId)
            return -1;
        if (rhs.m_ProcessId > lhs.m_ProcessId)
            return 1;
        return 0;
    }
}
