/*
 * Fills one reusable scroll-list cell from an achievement entry and turns its button into either a
 * shortcut to a game screen or a reward claim. UpdateData looks up the achievement definition, the
 * process step and the server-side achievement record, then clamps progress. It then calls
 * SetReward, SetBtnState and SetCompleteState in that order, and each later step overrides colours
 * and visibility set by an earlier one. SetBtnState stores the chosen mode in m_eBtnState, and
 * OnbtnClick reads it to either open a screen matching the achievement type or send a reward
 * request. Each reward icon carries its slot index, so OnRwdClick can show the matching tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cells are reused across rows, so SetBtnState and SetCompleteState first reset the colours and
/// visibility they later change; otherwise the look of an earlier row would remain.
/// </summary>
public class CAchieveDailyListCell : UIReuseScrollViewCell
{
    public UILabel m_AchieveName;     // 연적 이름
    public UILabel m_Point;
    public UILabel m_AchieveExpLabel; // 연적 경험치 표시
    
    public UISprite m_RewardSprite;
    public UILabel m_RewardLabel; // 보상 받기 글귀  

    public UISlider m_AchieveExp;    // 연적 경험치 

    public UIButton m_MoveBtn; // 이동 버튼
    public UISprite m_Back;

    public UISprite m_CompleteSprite; // 완료 스프라이트
    /// <summary>
    /// Receive marker, shown only in claim mode for a process that has a button.
    /// </summary>
    public UISprite m_RecvSprite;

    public UISprite m_PointBackSprite;
    public UILabel m_PointLabel;

    public UISprite m_SliderBack;

    /// <summary>
    /// Icon slots for the rewards. UpdateData stores each slot's index in its Data, and OnRwdClick
    /// uses that index to find the reward entry behind a click.
    /// </summary>
    public CIcon2D[] m_AchieveRwdIcons; // 연적 보상

    /// <summary>
    /// Switches the button's sprite (54 or 55) and its label between move mode and claim mode.
    /// </summary>
    public CButtonControl m_MoveBtnControl;



    // data
    private CAchieveDailyListData m_Data;

    /// <summary>
    /// Nullable because a lookup may find no row. UpdateData stops early when the definition or the
    /// process is missing, and leaves the rest of the cell as it was. The definition's Type picks
    /// the screen for move mode, and its Value is a parameter for some types.
    /// </summary>
    private System.Nullable<SAchieveDEF> m_AchieveData;
    // 연적 테이블 Data

    private System.Nullable<SAchieveProcess> m_ProcessData;
    // 연적 Process테이블 Data

    private System.Nullable<PacketDataDef.SYN_ACHIEVE_INFO> m_AchieveValue;


    /// <summary>
    /// Runs each time the list binds this cell to a row. The reward label text is set before the
    /// null checks, so it is refreshed even when a lookup fails and the rest of the method is
    /// skipped.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CAchieveDailyListData;

        // The slot index goes into Data for OnRwdClick. The click sound is attached to every slot,
        // hidden ones included.
        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            m_AchieveRwdIcons[(int)i].Data = i;

            m_AchieveRwdIcons[(int)i].SetSound(9003, UIABPlaySound.Trigger.OnClick);
        }

        m_AchieveData = Global.DataMgr.GetAchieveDef(m_Data.m_AchieveDefId);
        m_ProcessData = Global.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);
        // Server-side record for this achievement. Only SetCompleteState reads it, to tell whether
        // the record is at this process.
        m_AchieveValue = Global.AchieveMgr.GetAchieve(m_Data.m_AchieveDefId, 0);

        m_RewardLabel.text = Global.DataMgr.GetInterFaceText(6105);

        if (m_AchieveData == null)
            return;

        if (m_ProcessData == null)
            return;

        // The name text is a format string whose {0} receives the process target with thousands
        // separators. For example, a Progress of 25000 appears as 25,000 in the name.
        string strName = string.Format(Global.DataMgr.GetGameText(m_AchieveData.Value.NameId), string.Format("{0:n0}",m_ProcessData.Value.Progress));
        // 연적 이름

        m_AchieveName.text = strName;

        {
            // 연적 경험치가 목표 연적 경험치보다 높을 경우, 목표 연적 경험치로 설정
            if (m_Data.m_AchieveCurExp > m_Data.m_AchieveMaxExp)
            {
                // Clamping writes back into the row data, so the later equality checks (cur ==
                // max) hold for overfilled progress. For example, cur 130 with max 100 becomes
                // 100, the label shows 100 / 100 and the slider shows 1.0.
                m_Data.m_AchieveCurExp = m_Data.m_AchieveMaxExp;
            }

            // 연적경험치
            m_AchieveExpLabel.text = string.Format("{0} / {1}",
                        string.Format("{0:n0}", m_Data.m_AchieveCurExp), string.Format("{0:n0}", m_Data.m_AchieveMaxExp));
            // The slider fill is cur divided by max in floats; for example, 40 of 160 gives 0.25.
            m_AchieveExp.value = (float)m_Data.m_AchieveCurExp / (float)m_Data.m_AchieveMaxExp;
        }

        // Starts at 0 and is then replaced by the process's reward points. The process is non-null
        // at this point because of the earlier return.
        m_Point.text = string.Format("{0}", 0);
        if (m_ProcessData != null)
        {
            m_Point.text = string.Format("{0}", m_ProcessData.Value.RewardPoint);
        }

        // 보상 셋팅
        SetReward();

        // 버튼 셋팅
        SetBtnState();

        // 옵션 셋팅
        SetCompleteState();
    }

    // 보상 아이템 정보
    private void SetReward()
    {
        // base
        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            // Every slot is hidden first, so a reused cell shows no slots left from a previous row
            // with more rewards.
            m_AchieveRwdIcons[(int)i].gameObject.SetActive(false);
        }

        if (m_ProcessData == null)
            return;

        // Reward rows come from the process's RewardId. A null list leaves all slots hidden.
        List<SAchieveReward> Achievereward = Global.DataMgr.GetAchieveRewardList(m_ProcessData.Value.RewardId);
        if (Achievereward == null)
            return;

        for (int i = 0; i < Achievereward.Count; i++)
        {
            // Rewards beyond the number of icon slots are not shown.
            if (i >= (int)m_AchieveRwdIcons.Length)
                break;

            m_AchieveRwdIcons[i].gameObject.SetActive(true);

            // Re-enables the click, because SetCompleteState may have disabled it for a finished
            // row while this cell showed another entry.
            m_AchieveRwdIcons[i].m_Button.isEnabled = true;

            // Type selects the lookup: 1 is a point currency whose ItemId is cast to EPOINT_TYPE,
            // 0 is an item definition and 2 is a booty definition.
            if (Achievereward[i].Type == 1)
            {
                // 포인트 (원유, 다이아)
                Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)Achievereward[i].ItemId, m_AchieveRwdIcons[i]);
                m_AchieveRwdIcons[i].SetCount(string.Format("{0:n0}", Achievereward[i].Amount));
            }
            else if (Achievereward[i].Type == 0)
            {
                // 아이템
                SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Achievereward[i].ItemId);
                if (ItemDef.HasValue)
                {
                    m_AchieveRwdIcons[i].SetSprite(ItemDef.Value.IconId);
                    m_AchieveRwdIcons[i].SetCount(string.Format("{0:n0}", Achievereward[i].Amount));
                }
            }
            else if (Achievereward[i].Type == 2)
            {
                // 바우처
                SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(Achievereward[i].ItemId);
                if (BootyDef.HasValue)
                {
                    m_AchieveRwdIcons[i].SetSprite(BootyDef.Value.IconId);
                    m_AchieveRwdIcons[i].SetCount(string.Format("{0:n0}", Achievereward[i].Amount));
                }
            }
        }
    }

    /// <summary>
    /// Chooses between claim mode and move mode. It first puts the button, reward label, box sprite
    /// and icons in the grey look with the receive marker hidden, then brightens them only when
    /// progress reaches the target.
    /// </summary>
    private void SetBtnState()
    {
        m_MoveBtn.gameObject.SetActive(true);

        m_RecvSprite.gameObject.SetActive(false);
        // 보상받기 라벨
        m_RewardLabel.color = Color.grey;
        // 보상받기 라벨 뒤에 나타나는 상자 스프라이트
        m_RewardSprite.color = Color.grey;

        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            m_AchieveRwdIcons[i].SetColor(Color.gray);
        }

        m_MoveBtnControl.SetSprite(54);

        // Reaching the target, including after clamping in UpdateData, selects claim mode;
        // progress below the target selects move mode.
        if (m_Data.m_AchieveCurExp >= m_Data.m_AchieveMaxExp)
        {
            m_eBtnState = EBTN_STATE_TYPE.EBTN_STATE_TYPE_RECV;
            m_MoveBtnControl.SetText(Global.DataMgr.GetInterFaceText(852));
            // 수령

            if(m_ProcessData.Value.NextProcessId == 0 && m_ProcessData.Value.ProcessId == 0)
            {
                // In claim mode, a process whose own id and next id are both 0 gets no button.
                m_MoveBtn.gameObject.SetActive(false);
            }
            else
            {
                // This branch undoes the grey defaults set at the top of the method and enables
                // the button.
                m_MoveBtnControl.SetSprite(55);
                m_RecvSprite.gameObject.SetActive(true);

                // 보상받기 라벨
                m_RewardLabel.color = Color.white;
                // 보상받기 라벨 뒤에 나타나는 상자 스프라이트
                m_RewardSprite.color = Color.white;

                for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
                {
                    m_AchieveRwdIcons[i].SetColor(Color.white);
                }

                m_MoveBtn.gameObject.SetActive(true);
                m_MoveBtn.isEnabled = true;
            }

        }
        else
        {
            // Move mode starts disabled, and only the first case group below can enable it.
            m_eBtnState = EBTN_STATE_TYPE.EBTN_STATE_TYPE_MOVE;
            m_MoveBtnControl.SetText(Global.DataMgr.GetInterFaceText(112));
            // 이동

            // 버튼 비활성화 조건
            m_MoveBtn.isEnabled = false;

            // m_AchieveData is non-null here because UpdateData returns before calling this method
            // when the lookup fails.
            switch ((EACHIEVE_TYPE)m_AchieveData.Value.Type)
            {
                // 일일퀘스트 이동버튼 작동 조건 //
                case EACHIEVE_TYPE.EACHIEVE_EFFUSE:
                case EACHIEVE_TYPE.EACHIEVE_TOTAL_MONEY_STONE:
                case EACHIEVE_TYPE.EACHIEVE_TOTAL_COST_STONE:
                case EACHIEVE_TYPE.EACHIEVE_DECOMPOSE:
                case EACHIEVE_TYPE.EACHIEVE_MAKE_SENTENCE:
                case EACHIEVE_TYPE.EACHIEVE_UP_SENTENCE:
                case EACHIEVE_TYPE.EACHIEVE_MAKE_TRANS:
                case EACHIEVE_TYPE.EACHIEVE_SWITCH_TRANS:
                case EACHIEVE_TYPE.EACHIEVE_ST_SOLO:
                case EACHIEVE_TYPE.EACHIEVE_MYBEST_FIRE:
                case EACHIEVE_TYPE.EACHIEVE_TRACKING_OKAY:
                case EACHIEVE_TYPE.EACHIEVE_CAPACITY_UP:
                case EACHIEVE_TYPE.EACHIEVE_ST_STORY1:
                case EACHIEVE_TYPE.EACHIEVE_ST_STORY2:
                case EACHIEVE_TYPE.EACHIEVE_COST_MAKE:
                case EACHIEVE_TYPE.EACHIEVE_ANNEALING:
                case EACHIEVE_TYPE.EACHIEVE_ST_STORY3:
                case EACHIEVE_TYPE.EACHIEVE_COST_RIGSPELL:
                case EACHIEVE_TYPE.EACHIEVE_DAILY_MASTER:
                case EACHIEVE_TYPE.EACHIEVE_DAILY_ENHANCED:
                case EACHIEVE_TYPE.EACHIEVE_ST_INDOOR:
                case EACHIEVE_TYPE.EACHIEVE_MAKE_ARMOR:
                case EACHIEVE_TYPE.EACHIEVE_DEPTA_DUN:
                case EACHIEVE_TYPE.EACHIEVE_FIELD_DUN:
                case EACHIEVE_TYPE.EACHIEVE_ZERO_DUN:
                case EACHIEVE_TYPE.EACHIEVE_OZ_DUN:

                    // Inside move mode, current progress is below the target, so this equality
                    // test fails and the button is enabled. Each type in this group has a case in
                    // OnbtnClick, though the two stone totals do nothing there.
                    if (m_Data.m_AchieveCurExp == m_Data.m_AchieveMaxExp)
                    {
                        m_MoveBtn.isEnabled = false;
                    }
                    else
                    {
                        m_MoveBtn.isEnabled = true;
                        m_MoveBtnControl.SetSprite(54);
                    }
                    break;
                // 일일퀘스트 이동버튼 고정 //
                case EACHIEVE_TYPE.EACHIEVE_DAILY_SCUFFLE:
                case EACHIEVE_TYPE.EACHIEVE_DAILY_INVASION:
                case EACHIEVE_TYPE.EACHIEVE_DAILY_STRONGER:
                    // These three types always show a disabled move button.
                    m_MoveBtn.isEnabled = false;
                    break;

                default:
                    // Any other type replaces the label with text 6104 and keeps the button
                    // disabled.
                    m_MoveBtnControl.SetText(Global.DataMgr.GetInterFaceText(6104));
                    break;
            }

        }

    }

    /// <summary>
    /// Runs last, so its grey finished look overrides what SetBtnState set. It first restores the
    /// unfinished look. It then marks the row finished only when four conditions hold: the server
    /// record exists, progress equals the target, the record's ProcessId is this process, and there
    /// is no next process.
    /// </summary>
    private void SetCompleteState()
    {
        // 완료 안 한 상태
        m_RewardLabel.gameObject.SetActive(true);
        m_CompleteSprite.gameObject.SetActive(false);

        // 배경 색
        m_PointLabel.color = Color.white;
        m_PointBackSprite.color = Color.white;
        m_SliderBack.color = Color.white;
        m_Back.color = Color.white;

        m_AchieveName.color = Color.white;
        m_Point.color = Color.white;
        m_AchieveExpLabel.color = Color.white;

        // Without a server record, the row stays in the unfinished look.
        if (m_AchieveValue == null)
            return;

        // 연적 경험치를 넘길 경우, 현재 연적 경험치 상태 셋팅
        if (m_Data.m_AchieveCurExp == m_Data.m_AchieveMaxExp)
        {
            // 연적 경험치 = 목표 연적 경험치
            if (m_AchieveValue.Value.ProcessId == m_ProcessData.Value.ProcessId)
            {
                // 연적 = 해당 프로세스
                if (m_ProcessData.Value.NextProcessId == 0)
                {
                    // 연적 다음 프로세스 아이디가 
                    m_RewardLabel.gameObject.SetActive(false);
                    m_CompleteSprite.gameObject.SetActive(true);

                    // Hiding the button here overrides the claim mode chosen by SetBtnState, so a
                    // finished final step shows no button.
                    m_MoveBtn.gameObject.SetActive(false);

                    m_RecvSprite.gameObject.SetActive(false);

                    m_RewardLabel.color = Color.grey;
                    m_RewardSprite.color = Color.grey;

                    // 배경 색
                    m_Back.color = Color.gray;
                    m_PointLabel.color = Color.gray;
                    m_PointBackSprite.color = Color.gray;
                    m_SliderBack.color = Color.gray;

                    m_AchieveName.color = Color.grey;
                    m_AchieveExpLabel.color = Color.grey;

                    for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
                    {
                        m_AchieveRwdIcons[i].SetColor(Color.gray);
                        // The icon buttons are disabled here, and SetReward re-enables the visible
                        // ones on the next bind.
                        m_AchieveRwdIcons[i].m_Button.isEnabled = false;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts on the mode stored by SetBtnState: move mode opens a screen tied to the achievement
    /// type, and claim mode asks the server for the reward.
    /// </summary>
    public void OnbtnClick()
    {
        // 버튼 상태별로
        switch (m_eBtnState)
        {
            case EBTN_STATE_TYPE.EBTN_STATE_TYPE_MOVE:
                {
                    if (m_AchieveData == null)
                        return;

                    // Both windows are looked up once. Most cases below act only when both are
                    // open and do nothing otherwise.
                    CAchieveWindow Window = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
                    CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                    switch ((EACHIEVE_TYPE)m_AchieveData.Value.Type)
                    {
                        case EACHIEVE_TYPE.EACHIEVE_EFFUSE:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowEnhanced();
                            }
                            break;
                        // The stone-total types have no destination.
                        case EACHIEVE_TYPE.EACHIEVE_TOTAL_MONEY_STONE:
                        case EACHIEVE_TYPE.EACHIEVE_TOTAL_COST_STONE:
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_COST_MAKE:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowMake();
                            }
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_COST_RIGSPELL:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowCraft();
                            }
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_DECOMPOSE:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowDecompose();
                            }
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_ANNEALING:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowAlchemy();
                            }
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_ST_STORY3:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowDescent();
                            }
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_MAKE_SENTENCE:
                        case EACHIEVE_TYPE.EACHIEVE_UP_SENTENCE:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowWing();
                            }
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_MAKE_TRANS:
                        case EACHIEVE_TYPE.EACHIEVE_SWITCH_TRANS:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowTransform();
                            }
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_ST_SOLO:
                        case EACHIEVE_TYPE.EACHIEVE_ST_STORY1:
                        case EACHIEVE_TYPE.EACHIEVE_ST_STORY2:
                            // Territory 0,1 supplies the level the hero must have before the
                            // territory screen opens. This check runs before the window check, so
                            // it applies even when the windows are closed.
                            STerritoryDef? territory = Global.DataMgr.GetTerritoryList(0, 1);
                            if (territory == null)
                            {
                                // A missing territory row logs an error and aborts the click.
                                UnityEngine.Debug.LogError("Critical Error");
                                return;
                            }

                            if (Global.HERO.ObjectInfo.m_Lev < territory.Value.Lev)
                            {
                                // Text 7100 is a format string that receives the required level.
                                // For example, a hero at level 25 against a territory Lev of 30
                                // sees the box with 30 in it, and no screen opens.
                                String msg = string.Format(Global.DataMgr.GetInterFaceText(7100), territory.Value.Lev);
                                Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.OK, null, null);
                                return;
                            }

                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowTerritory();
                            }
                            break;
                        case EACHIEVE_TYPE.EACHIEVE_MYBEST_FIRE:
                        case EACHIEVE_TYPE.EACHIEVE_TRACKING_OKAY:
                        case EACHIEVE_TYPE.EACHIEVE_CAPACITY_UP:
                            if (null != Window && null != HeroWindow)
                            {
                                HeroWindow.OnShowAstra();
                            }
                            break;

                        case EACHIEVE_TYPE.EACHIEVE_ST_INDOOR:
                        case EACHIEVE_TYPE.EACHIEVE_MAKE_ARMOR:
                            {
                                // These types also require that the player is not in a dungeon.
                                // Here Value is read as an EINDUN_TYPE, not as a dungeon id.
                                if (null != Window && null != HeroWindow && Global.InDungeonMgr.IsInDun == false)
                                {
                                    switch ((EINDUN_TYPE)m_AchieveData.Value.Value)
                                    {
                                        case EINDUN_TYPE.EINDUN_TYPE_NORMAL:
                                            {
                                                // The enter window is looked up after OnShowDungeon,
                                                // and its tab is switched only when it is found and
                                                // active.
                                                HeroWindow.OnShowDungeon();
                                                CDungeonEnterWindow _window = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonWindow);
                                                if (null != _window && _window.IsActive())
                                                    _window.SetNormalTab();
                                            }
                                            break;
                                        case EINDUN_TYPE.EINDUN_TYPE_ELITE:
                                            {
                                                HeroWindow.OnShowDungeon();
                                                CDungeonEnterWindow _window = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonWindow);

                                                if (null != _window && _window.IsActive())
                                                    _window.SetHardTab();
                                            }
                                            break;
                                        case EINDUN_TYPE.EINDUN_TYPE_CHAOS:
                                            {
                                                HeroWindow.OnShowDungeon();
                                                CDungeonEnterWindow _window = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonWindow);

                                                if (null != _window && _window.IsActive())
                                                    _window.SetChaosTab();
                                            }
                                            break;
                                        case EINDUN_TYPE.EINDUN_TYPE_GUILD:
                                            {
                                                HeroWindow.OnShowGuild();
                                                CGuildWindow _window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

                                                if (null != _window && _window.IsActive())
                                                    _window.Tab01();
                                            }
                                            break;
                                        case EINDUN_TYPE.EINDUN_TYPE_ARENA:
                                            HeroWindow.OnShowArena();
                                            break;
                                        case EINDUN_TYPE.OZ:
                                        case EINDUN_TYPE.IZ:
                                        case EINDUN_TYPE.HI:
                                        case EINDUN_TYPE.RGB:
                                        case EINDUN_TYPE.AK:
                                            {
                                                HeroWindow.OnShowChallenge();

                                                List<SIndunDEF> list = null;
                                                // Value is passed as the dungeon type to fill the
                                                // list of its definitions. The first entry is
                                                // selected when the enter window exists.
                                                Global.DataMgr.GetIndunDef((ushort)m_AchieveData.Value.Value, ref list);
                                                if (list != null && list.Count > 0)
                                                {
                                                    CDungeonEnterWindow Danwindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonWindow);
                                                    if (Danwindow != null)
                                                    {
                                                        Danwindow.SelectDungeon(list[0]);
                                                    }
                                                }

                                            }
                                            break;
                                        // DESCENT and unknown types do nothing in this group.
                                        case EINDUN_TYPE.DESCENT:
                                            break;
                                        default:
                                            break;
                                    }


                                }

                                break;
                            }
                        case EACHIEVE_TYPE.EACHIEVE_DEPTA_DUN:
                        case EACHIEVE_TYPE.EACHIEVE_FIELD_DUN:
                        case EACHIEVE_TYPE.EACHIEVE_ZERO_DUN:
                        case EACHIEVE_TYPE.EACHIEVE_OZ_DUN:
                            {
                                // Here Value is a dungeon id, and the screen is chosen by that
                                // dungeon's type. Nothing happens while the hero menu is closed.
                                if (null == HeroWindow)
                                    break;
                                SIndunDEF? indunDef = Global.DataMgr.GetIndunDef((ushort)m_AchieveData.Value.Value);
                                if (indunDef != null)
                                {
                                    // Unlike the group above, this group needs only the hero menu,
                                    // not the achievement window, and does not check whether the
                                    // player is in a dungeon. For the dungeon and challenge types,
                                    // the found dungeon is also preselected in the enter window.
                                    switch ((EINDUN_TYPE)indunDef.Value.Type)
                                    {
                                        case EINDUN_TYPE.EINDUN_TYPE_NORMAL:
                                            {
                                                HeroWindow.OnShowDungeon();
                                                CDungeonEnterWindow _window = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonWindow);
                                                if (null != _window && _window.IsActive())
                                                {
                                                    _window.SetNormalTab();
                                                    _window.SelectDungeon(indunDef);
                                                }
                                            }
                                            break;
                                        case EINDUN_TYPE.EINDUN_TYPE_ELITE:
                                            {
                                                HeroWindow.OnShowDungeon();
                                                CDungeonEnterWindow _window = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonWindow);

                                                if (null != _window && _window.IsActive())
                                                {
                                                    _window.SetHardTab();
                                                    _window.SelectDungeon(indunDef);
                                                }
                                            }
                                            break;
                                        case EINDUN_TYPE.EINDUN_TYPE_CHAOS:
                                            {
                                                HeroWindow.OnShowDungeon();
                                                CDungeonEnterWindow _window = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonWindow);

                                                if (null != _window && _window.IsActive())
                                                {
                                                    _window.SetChaosTab();
                                                    _window.SelectDungeon(indunDef);
                                                }
                                            }
                                            break;
                                        case EINDUN_TYPE.EINDUN_TYPE_GUILD:
                                            {
                                                HeroWindow.OnShowGuild();
                                                CGuildWindow _window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

                                                if (null != _window && _window.IsActive())
                                                    _window.Tab01();
                                            }
                                            break;
                                        case EINDUN_TYPE.EINDUN_TYPE_ARENA:
                                            HeroWindow.OnShowArena();
                                            break;
                                        case EINDUN_TYPE.OZ:
                                        case EINDUN_TYPE.IZ:
                                        case EINDUN_TYPE.HI:
                                        case EINDUN_TYPE.RGB:
                                        case EINDUN_TYPE.AK:
                                            {
                                                HeroWindow.OnShowChallenge();
                                                CDungeonEnterWindow Danwindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonWindow);
                                                if (Danwindow != null)
                                                {
                                                    Danwindow.SelectDungeon(indunDef);
                                                }
                                            }
                                            break;
                                        // DESCENT and any unknown dungeon type fall back to the
                                        // challenge screen.
                                        case EINDUN_TYPE.DESCENT:
                                        default:
                                            HeroWindow.OnShowChallenge();
                                            break;
                                    }

                                }
                                else
                                {
                                    // Falls back to the challenge screen when the dungeon was not found.
                                    HeroWindow.OnShowChallenge();
                                }

                                break;


                            }
                        case EACHIEVE_TYPE.EACHIEVE_DAILY_MASTER:
                        case EACHIEVE_TYPE.EACHIEVE_DAILY_ENHANCED:
                            if (null != Window && null != HeroWindow)
                            {
                                // Both types open the guild screen.
                                HeroWindow.OnShowGuild();
                            }
                            break;

                        default:
                            break;
                    }
                }
                break;
            case EBTN_STATE_TYPE.EBTN_STATE_TYPE_RECV:
                {
                    // The claim request is sent only when the ACHIEVE network lock is not held;
                    // otherwise the click is ignored. The cell itself is not refreshed here.
                    if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
                    {
                        Global.NetworkMgr.ReqRewardAchieve(m_Data.m_ProcessId, m_Data.m_AchieveDefId);
                    }

                    break;
                }

            default:
                break;
        }
    }

    /// <summary>
    /// Written by SetBtnState on every full bind and read by OnbtnClick. If UpdateData returns
    /// before SetBtnState, the field keeps its previous value, or the enum's default before any
    /// bind.
    /// </summary>
    private EBTN_STATE_TYPE m_eBtnState;

    /// <summary>
    /// The slot index comes from the Data set in UpdateData. The process and its reward list are
    /// looked up again by the row's process id, rather than taken from the cached m_ProcessData.
    /// </summary>
    public void OnRwdClick(CBaseIcon Icon)
    {
        int Idx = (int)Icon.Data;

        System.Nullable<SAchieveProcess> ProcessData = Global.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);
        if (ProcessData == null)
            return;

        List<SAchieveReward> Achievereward = Global.DataMgr.GetAchieveRewardList(ProcessData.Value.RewardId);

        // 아이템
        if (Achievereward[Idx].Type == 0)
        {
            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Achievereward[Idx].ItemId);

            if (ItemDef != null)
            {
                Global.ItemMgr.ShowSimpleToolTip(ItemDef, false, 0);
            }

        }
        // 바우처
        else if (Achievereward[Idx].Type == 2)
        {
            SBootyDEF? pkBootyDefine = Global.DataMgr.GetBootyDef(Achievereward[Idx].ItemId);

            if (pkBootyDefine != null)
            {
                Global.BootyMgr.ShowToolTip(pkBootyDefine);
            }
        }
        // 원유, 다이아
        else if (Achievereward[Idx].Type == 1)
        {
            // Point rewards cast ItemId to EPOINT_TYPE and pass the amount as a long.
            CCurrencyManager.ShowToolTip((EPOINT_TYPE)Achievereward[Idx].ItemId, (long)Achievereward[Idx].Amount);
        }
    }
}
