/*
 * Runs the in-dungeon overlay, which holds several panels in one window: the entry info with its
 * countdown, the result screen with grade stars and reward totals, the paid reward boxes, the exit
 * prompt, the wait panel and the round banner. ShowResult resets the reward state and starts two
 * coroutines. One shows the panel and grade after a second, and the other counts down the reward
 * time. OnReward records which box slot was pressed and works out whether that box is free,
 * unaffordable or needs confirming. SetRewardIcon then fills that same slot through
 * m_SelectRewardNum. m_InputCollider is turned on while the info or result panel shows, and off by
 * the hide, wait and exit methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

public class CDungeonWindow : CWindow
{
    public GameObject m_InputCollider;
    // Dungeon Info
    public GameObject m_DungeonInfo;
    public TweenPosition m_DungeonInfoTweenPosition;
    public UI2DSprite m_DungeonSprite;
    public UILabel m_DungeonNameLabel;
    public UILabel m_DungeonTimeLabel;

    // Dungeon Result
    public GameObject m_Result;
    public GameObject m_DungeonExitButton;
    public UILabel m_ResultLable;
    public UILabel m_ClearTimeLabel;
    public TweenCountPoint m_GoldLabel;
    public TweenCountPoint m_ExpLabel;
    public TweenCountPoint m_SkillLabel;

    public GameObject m_Repeat;
    public TweenCountPoint m_RepeatLabel;
    public GameObject m_RepeatIconPos;
    /// <summary>
    /// Created once in InitWindow at 60×60. It shows the skill, point or booty reward in the result
    /// summary.
    /// </summary>
    private CIcon2D m_RepeatIcon;
    public UILabel m_RewardTimeLabel;

    // Dungeon Reward
    public GameObject m_ResultBox;
    public GameObject m_RewardBox;
    /// <summary>
    /// m_RewardBtn, m_RewardIconPos, m_RewardIcon and m_Hit are matched by index: slot i uses entry
    /// i of each. ShowResult walks m_RewardIcon.Length entries of m_Hit.
    /// </summary>
    public CButtonControl[] m_RewardBtn = null;
    public GameObject[] m_RewardIconPos = null;
    private CIcon2D[] m_RewardIcon = null;
    public GameObject[] m_Hit = null;
    /// <summary>
    /// One tween per grade star; Grade plays the first ClearGrade of them.
    /// </summary>
    public UIPlayTween[] m_ResultTween;

    // Dungeon Exit
    public GameObject m_Exit;
    public TweenPosition m_ExitTweenPosition;

    // Guild Dungeon
    public GameObject m_GuildSummon;

    // Wait Show
    public GameObject m_Wait;

    // Round Show
    public TweenAlpha m_Round;
    public UILabel m_RoundLabel;

    /// <summary>
    /// Number of reward boxes already claimed in this result. OnReward looks for the price entry
    /// whose Count equals it.
    /// </summary>
    ushort m_RewardCount = 0;
    /// <summary>
    /// Slot index of the box last pressed, taken from the button's m_TempData.
    /// </summary>
    int m_SelectRewardNum = 0;
    float m_DungeonWaitTime = 0.0f;
    float m_RewardTime = 0.0f;
    byte m_ClearGrade = 0;
    float m_ClearTime = 0.0f;
    INDUNREWARD_INFO[] m_RewardInfo = null;
    /// <summary>
    /// Base gold and experience from the result, which SetRewardIcon compares against a box's
    /// amount to decide on the hit effect.
    /// </summary>
    uint m_RewardGlod;
    uint m_RewardExp;

    bool m_bResult;
    /// <summary>
    /// m_bRewardBox controls whether the box panel replaces the exit button. m_bRewardBoxSelect
    /// must be true before OnExit lets the player leave.
    /// </summary>
    bool m_bRewardBox;
    bool m_bRewardBoxSelect;
    //------------------------------------------------------------------------------------
    protected override void InitWindow()
    {
        m_InputCollider.SetActive(false);
        // One icon is created for each icon position, so the icon array has the same length as
        // m_RewardIconPos.
        m_RewardIcon = new CIcon2D[m_RewardIconPos.Length];
        for(int i=0; i<m_RewardIconPos.Length; ++i)
        {
            if(m_RewardIcon[i] == null)
                m_RewardIcon[i] = Global.WindowMgr.CreateIcon2D(m_RewardIconPos[i]).GetComponent<CIcon2D>();
        }
        if(m_RepeatIcon == null)
        {
            m_RepeatIcon = Global.WindowMgr.CreateIcon2D(m_RepeatIconPos).GetComponent<CIcon2D>();
            m_RepeatIcon.SetSize(60,60);
        }
        m_Result.gameObject.SetActive(false);
        m_Wait.gameObject.SetActive(false);
        m_GuildSummon.SetActive(false);
    }
    //------------------------------------------------------------------------------------
    public void ShowDungeonInfo(SIndunDEF? Def, float WaitTime )
    {
        // A null definition returns before the window is activated, so nothing is shown.
        if(Def == null)
            return;

        if(IsActive() == false)
            SetActiveWindow(true);

        m_InputCollider.SetActive(true);
        m_DungeonInfo.SetActive(true);
        m_DungeonWaitTime = WaitTime;

        // The field definition is looked up with the same Id as the dungeon definition, to get the
        // display name.
        SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(Def.Value.Id);
        if(FieldDef != null)
        {
            m_DungeonNameLabel.text = Global.DataMgr.GetNameText(FieldDef.Value.NameId);
        }

        if(Def.Value.AtlasId != 0)
        {
            Global.DataMgr.SetAtlasSprite2D(Def.Value.AtlasId, m_DungeonSprite );
        }

        // Restarting the coroutine means a second call resets the countdown rather than running
        // two.
        StopCoroutine( "Coroutine_InfoTime" );
        StartCoroutine( "Coroutine_InfoTime" );
    }
    //------------------------------------------------------------------------------------
    public void HideDungeonInfo(bool bDestroy = true)
    {
        m_DungeonInfoTweenPosition.ResetToBeginning();
        StopCoroutine( "Coroutine_InfoTime" );
        m_DungeonInfo.SetActive(false);
        m_InputCollider.SetActive(false);

        // With the default true, hiding the info panel destroys the whole window, including the
        // other panels.
        if(bDestroy == true)
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow );
    }
    //------------------------------------------------------------------------------------
    IEnumerator Coroutine_InfoTime()
    {
        // The panel waits one second before sliding in, then counts down every frame.
        yield return new WaitForSeconds(1.0f);
        m_DungeonInfoTweenPosition.PlayForward();
        while(m_DungeonWaitTime >= 0.0f)
        {
            m_DungeonWaitTime -= Time.deltaTime;
            // The label is written only while the time is not negative. The loop ends on the first
            // frame below zero and does not hide the panel.
            if(m_DungeonWaitTime >= 0)
            {
                m_DungeonTimeLabel.text = string.Format(Global.DataMgr.GetInterFaceText(164), m_DungeonWaitTime);
            }

            yield return null;
        }
    }
    //------------------------------------------------------------------------------------
    public void OnTweenPositionFinished()
    {
        // In NGUI, amountPerDelta is negative when a tween plays in reverse. So only the slide
        // back out hides the panel and destroys the window; finishing the slide in leaves it up.
        if(m_DungeonInfoTweenPosition.amountPerDelta <= 0.0f)
        {
            m_DungeonInfo.SetActive(false);
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow );
        }
    }
    //------------------------------------------------------------------------------------
    public void ShowResult(short Round, bool Result, float TimeOut, INDUNREWARD_INFO[] Info, float ClearTime, byte ClearGrade, byte RewardBox )
    {
        if(IsActive() == false)
            SetActiveWindow(true);

        // 사운드
        Global.SoundAction.StopBGM();
        Global.SoundAction.PlaySFX(9019);

        m_bResult = Result;
        m_RewardInfo = Info;
        m_ClearGrade = ClearGrade;
        m_ClearTime = ClearTime;
        // Slot selection and the claim count are reset for every result, so box prices start again
        // from the first entry.
        m_SelectRewardNum = 0;
        m_RewardCount = 0;
        m_RewardTime = TimeOut;

        Global.WindowMgr.HideSystemWindow(this);


        CMapWindow CMapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if(CMapWindow != null && CMapWindow.IsActive())
            CMapWindow.Close(false);

        for(int i=0; i<m_RewardBtn.Length; ++i)
        {
            m_RewardBtn[i].SetEnabled(true);
            m_RewardBtn[i].SetBackground(true);
            m_RewardBtn[i].SetHighlight(false);
            // Each button carries its own slot index, which OnReward reads back.
            m_RewardBtn[i].m_TempData = i;
        }

        for(int i=0; i<m_RewardIcon.Length; ++i)
        {
            // The icon tweens are rewound and the slots hidden, so SetRewardIcon can play them
            // forward again from the start.
            m_RewardIconPos[i].gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
            m_RewardIconPos[i].gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            m_RewardIconPos[i].gameObject.SetActive(false);
            m_Hit[i].SetActive(false);
        }

        // A negative Round shows the win or loss text. Otherwise the text is round-based and shows
        // Round+1, so round 0 appears as 1.
        if(Round < 0)
        {
            if(m_bResult)
                m_ResultLable.text = Global.DataMgr.GetInterFaceText(169);
            else
                m_ResultLable.text = Global.DataMgr.GetInterFaceText(170);
        }
        else
        {
            m_ResultLable.text = string.Format(Global.DataMgr.GetInterFaceText(445), Round+1);
        }
        m_RewardTimeLabel.gameObject.SetActive(false);
        m_ResultBox.SetActive(false);
        // The summary totals are filled now, while the result panel itself appears a second later
        // in Coroutine_ShowResult.
        DefaultClearInfo(m_RewardInfo, m_ClearTime);

        // Boxes are offered only when there is reward info and RewardBox is nonzero. Otherwise
        // m_bRewardBoxSelect starts true so OnExit can go straight to the exit panel.
        if(Info == null)
        {
            m_bRewardBox = false;
            m_bRewardBoxSelect = true;
        }
        else
        {
            if(RewardBox == 0)
            {
                m_bRewardBox = false;
                m_bRewardBoxSelect = true;
            }
            else
            {
                m_bRewardBox = true;
                m_bRewardBoxSelect = false;
            }
        }

        if(m_bRewardBox == false)
        {
            m_DungeonExitButton.SetActive(true);
            m_RewardBox.SetActive(false);
        }
        else
        {
            m_DungeonExitButton.SetActive(false);
            m_RewardBox.SetActive(true);
        }

        // Both coroutines are stopped before being started, so calling ShowResult again restarts
        // the one-second delay and the reward countdown.
        StopCoroutine( "Coroutine_ShowResult" );
        StartCoroutine( "Coroutine_ShowResult" );

        StopCoroutine( "Coroutine_RewardTime" );
        StartCoroutine( "Coroutine_RewardTime" );
    }
    //------------------------------------------------------------------------------------
    IEnumerator Coroutine_ShowResult()
    {
        yield return new WaitForSeconds(1.0f);
        m_Result.SetActive(true);
        m_InputCollider.SetActive(true);
        // Grade can call DefaultClearInfo again when the grade is 0.
        Grade(m_ClearGrade);
    }
    //------------------------------------------------------------------------------------
    public void HideResult(bool bWait = false)
    {
        StopCoroutine( "Coroutine_RewardTime" );
        StopCoroutine( "Coroutine_ShowResult" );

        if(bWait == true)
        {
            // Unity cannot start a coroutine on an inactive object, so the delayed hide is skipped
            // when this object itself is inactive, and the panel is left as it is.
            if(gameObject.activeSelf == true)
                StartCoroutine("Coroutine_HideResult");
        }
        else
        {
            m_Result.SetActive(false);
            m_InputCollider.SetActive(false);
        }
    }
    //------------------------------------------------------------------------------------
    IEnumerator Coroutine_HideResult()
    {
        // The result panel stays visible for two seconds before it is hidden.
        yield return new WaitForSeconds(2.0f);
        m_Result.SetActive(false);
        m_InputCollider.SetActive(false);
    }
    //------------------------------------------------------------------------------------
    private void Grade(byte ClearGrade)
    {
        // Every star starts hidden, so a lower grade never leaves stars lit from an earlier
        // result.
        for(int i=0; i<m_ResultTween.Length; ++i)
            m_ResultTween[i].gameObject.SetActive(false);

        // A grade of 0 fills the summary again and does not show the star box.
        if(0 == ClearGrade )
        {
            DefaultClearInfo(m_RewardInfo, m_ClearTime );
            return;
        }

        // A grade higher than the number of star tweens returns with every star hidden and the
        // star box still off.
        if(ClearGrade > m_ResultTween.Length )
            return;

        m_ResultBox.SetActive(true);
        // Grade 2 with three tweens plays stars 0 and 1 and hides star 2.
        for(int i=0; i<m_ResultTween.Length; ++i)
        {
            if(i < ClearGrade)
            {
                m_ResultTween[i].gameObject.SetActive(true);
                m_ResultTween[i].Play(true);
            }
            else
            {
                m_ResultTween[i].gameObject.SetActive(false);
            }
        }
    }
    //------------------------------------------------------------------------------------
    private void DefaultClearInfo(INDUNREWARD_INFO[] Info, float ClearTime )
    {
        // Every counter is set to zero first, so a reward type missing from Info shows 0 rather
        // than the value from the previous result.
        m_ExpLabel.from = 0;
        m_ExpLabel.to = 0;
        m_GoldLabel.from = 0;
        m_GoldLabel.to = 0;
        m_SkillLabel.from = 0;
        m_SkillLabel.to = 0;
        m_RepeatLabel.from = 0;
        m_RepeatLabel.to = 0;
        m_Repeat.SetActive(false);

        // ClearTime is read as milliseconds, and only the minutes and seconds parts are shown. For
        // example, 125000 gives 2 and 5, while 3700000 gives 1 and 40 because the hour is dropped.
        m_ClearTimeLabel.text = string.Format(Global.DataMgr.GetInterFaceText(171), System.TimeSpan.FromMilliseconds(ClearTime).Minutes, System.TimeSpan.FromMilliseconds(ClearTime).Seconds);

        if(Info == null)
            return;

        // The reward-time label shows only on a win that has reward info.
        if(m_bResult == true)
            m_RewardTimeLabel.gameObject.SetActive(true);
        
        for(int i=0; i<Info.Length; ++i)
        {
            if(Info[i].Type == (byte)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP)
            {
                m_ExpLabel.from = 0;
                m_ExpLabel.to = Info[i].Amount;
                m_RewardExp = Info[i].Amount;
            }
            else if(Info[i].Type == (byte)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT)
            {
                // A point reward is split by ItemId: money fills the gold counter and bonus stat
                // fills the skill counter.
                if(Info[i].ItemId == (byte)EPOINT_TYPE.POINT_TYPE_MONEY)
                {
                    m_GoldLabel.from = 0;
                    m_GoldLabel.to = Info[i].Amount;
                    m_RewardGlod = Info[i].Amount;
                }
                if(Info[i].ItemId == (byte)EPOINT_TYPE.POINT_TYPE_BONUSSTAT)
                {
                    m_SkillLabel.from = 0;
                    m_SkillLabel.to = Info[i].Amount;
                }
            }
            else if(Info[i].Type == (byte)EINDUN_REWARDTYPE.SKILL)
            {
                SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Info[i].ItemId );
                if(ItemDef != null)
                {
                    m_RepeatIcon.SetSprite( ItemDef.Value.IconId );
                    m_RepeatLabel.from = 0;
                    m_RepeatLabel.to = Info[i].Amount;
                    m_Repeat.SetActive(true);
                }
            }
            else if(Info[i].Type == (byte)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT)
            {
                Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)Info[i].ItemId, m_RepeatIcon );
                m_RepeatLabel.from = 0;
                m_RepeatLabel.to = Info[i].Amount;
                m_Repeat.SetActive(true);
            }
            else if(Info[i].Type == (byte)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY)
            {
                SBootyDEF? Def = Global.DataMgr.GetBootyDef(Info[i].ItemId );
                if(Def != null)
                {
                    // The booty icon is also written into the currently selected slot, which is
                    // slot 0 right after ShowResult.
                    m_RewardIcon[m_SelectRewardNum].SetSprite( Def.Value.IconId );
                    m_RepeatIcon.SetSprite( Def.Value.IconId );
                    m_RepeatLabel.from = 0;
                    m_RepeatLabel.to = Info[i].Amount;
                    m_Repeat.SetActive(true);
                }
            }
        }
    }
    //------------------------------------------------------------------------------------
    IEnumerator Coroutine_RewardTime()
    {
        // Counts down every frame and writes the label only while the time is not negative.
        // Reaching zero changes nothing else.
        while(m_RewardTime >= 0.0f)
        {
            m_RewardTime -= Time.deltaTime;
            if(m_RewardTime >= 0.0f)
            {
                m_RewardTimeLabel.text = string.Format(Global.DataMgr.GetInterFaceText(172), m_RewardTime);
            }

            yield return null;
        }
    }
    //------------------------------------------------------------------------------------
    void OnRewardConfirm( bool bOk )
    {
        // Only a Yes answer claims the box, and it counts the claim before sending the request; No
        // leaves everything unchanged.
        if(bOk == true)
        {
            ++m_RewardCount;
            Global.NetworkMgr.ReqIndunReward(Global.InDungeonMgr.InDunFieldId);
        }
    }
    public void OnReward( CButtonControl Btn )
    {
        // The flag is set before any price check, so OnExit is allowed even if this box is then
        // refused or declined.
        m_bRewardBoxSelect = true;
        m_SelectRewardNum = (int)Btn.m_TempData;

        // 먼저 금액 체크
        SIndunDEF? Def = Global.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId );
        if(Def == null)
            return;


        ushort RewardId = 0;
        // When attribute bit 0x02 is clear, the dungeon's reward id is used directly. When it is
        // set, that id names a level-based table instead.
        if( (Def.Value.Attrib & 0x02) == 0 )
        {
            RewardId = Def.Value.RewardId;
        }
        else
        {
            List<SIndunLevReward> RewardInfoList = Global.DataMgr.GetIndunLevRewardList(Def.Value.RewardId );
            if(null != RewardInfoList )
            {
                ushort HeroLev = Global.HERO.ObjectInfo.m_Lev;
                // Entries are taken while their level is at or below the hero's, and the first
                // higher level stops the walk. With entries at levels 1, 20 and 40, a level 25
                // hero gets the level 20 reward id. A hero below the first level leaves the id at
                // 0.
                for(int ii=0; ii<RewardInfoList.Count; ++ii)
                {
                    if(RewardInfoList[ii].Lev <= HeroLev)
                    {
                        RewardId = RewardInfoList[ii].RewardId;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        List<SIndunRewardPrice> PriceList = Global.DataMgr.GetIndunRewardPriceList(RewardId );

        // With no price list the claim is free, and m_RewardCount is not increased.
        if(null == PriceList )
        {
            Global.NetworkMgr.ReqIndunReward(Global.InDungeonMgr.InDunFieldId);
        }
        else
        {
            for(int ii=0; ii<PriceList.Count; ++ii)
            {
                SIndunRewardPrice? Reward = PriceList[ii];

                if(Reward == null)
                {
                    Global.NetworkMgr.ReqIndunReward(Global.InDungeonMgr.InDunFieldId);
                    continue;
                }

                // Only the price entry whose Count equals the number of boxes already claimed
                // applies. If none matches, no request is sent.
                if(Reward.Value.Count != m_RewardCount )
                    continue;

                // A zero price is claimed at once and counts toward the next box's price.
                if(Reward.Value.Price == 0)
                {
                    ++m_RewardCount;
                    Global.NetworkMgr.ReqIndunReward(Global.InDungeonMgr.InDunFieldId);
                    return;
                }

                // When the hero's balance in this price's currency is below the price, only a
                // notice is shown, naming the currency through an interface-text id that shifts
                // with PriceType.
                if(Global.HERO.Money.GetCurrency((EPOINT_TYPE)Reward.Value.PriceType) < Reward.Value.Price)
                {
                    string msg =  string.Format(Global.DataMgr.GetInterFaceText(240), Global.DataMgr.GetInterFaceText((uint)206+1+Reward.Value.PriceType), Reward.Value.Price);
                    Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.OK, this);
                    return;
                }

                string message =  string.Format(Global.DataMgr.GetInterFaceText(173), Global.DataMgr.GetInterFaceText((uint)206+1+Reward.Value.PriceType), Reward.Value.Price);
                // A price the hero can pay needs a Yes/No confirmation, and OnRewardConfirm sends
                // the claim.
                Global.WindowMgr.CreateMsgBox(message, EMSG_BOX_STYLE.YES_NO, this, OnRewardConfirm );
                return;
            }
        }
    }
    //------------------------------------------------------------------------------------
    public void SetRewardIcon( EINDUN_REWARDTYPE Type, ushort ItemId, uint Amount )
    {
        m_bRewardBoxSelect = true;
        // The claimed slot's button is disabled and highlighted, so it can't be pressed again
        // during this result; ShowResult enables it again.
        m_RewardBtn[m_SelectRewardNum].SetEnabled(false);
        m_RewardBtn[m_SelectRewardNum].SetBackground(false);
        m_RewardBtn[m_SelectRewardNum].SetHighlight(true);

        if(Type == EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP)
        {
            Global.DataMgr.SetExpSpriteIcon2D(m_RewardIcon[m_SelectRewardNum] );
            m_RewardIconPos[m_SelectRewardNum].gameObject.SetActive(true);
            m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenAlpha>().PlayForward();
            m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenPosition>().PlayForward();
            m_RewardIcon[m_SelectRewardNum].SetCount(Amount);

            // The hit effect shows when the box gives at least the base experience from the
            // result.
            if(m_RewardExp <= Amount)
            {
                m_Hit[m_SelectRewardNum].SetActive(true);
                Global.SoundAction.PlaySFX(9026,true );
            }
        }
        else if(Type == EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM)
        {
            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(ItemId);
            if(ItemDef != null)
            {
                m_RewardIcon[m_SelectRewardNum].SetSprite( ItemDef.Value.IconId );
                m_RewardIconPos[m_SelectRewardNum].gameObject.SetActive(true);
                m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenAlpha>().PlayForward();
                m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenPosition>().PlayForward();
                m_RewardIcon[m_SelectRewardNum].SetCount(Amount);

                // Armor or weapons for the hero's class count as a hit, and so does any rare item.
                // Both checks can play the sound.
                if(ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_ARMOR || ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_WEAPON)
                {
                    SItemLimit? ItemLimitDef = Global.DataMgr.GetItemLimit(ItemDef.Value.LimitId );
                    if(ItemLimitDef != null)
                    {
                        if(ItemLimitDef.Value.Class == Global.HERO.ObjectInfo.m_Class )
                        {
                            m_Hit[m_SelectRewardNum].SetActive(true);
                            Global.SoundAction.PlaySFX(9026,true );
                        }
                    }
                }
                if(ItemDef.Value.Grade == (byte)EITEM_GRADE.ITEM_GRADE_RARE )
                {
                    m_Hit[m_SelectRewardNum].SetActive(true);
                    Global.SoundAction.PlaySFX(9026,true );
                }
            }
        }
        else if(Type == EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT)
        {
            Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)ItemId, m_RewardIcon[m_SelectRewardNum] );
            m_RewardIconPos[m_SelectRewardNum].gameObject.SetActive(true);
            m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenAlpha>().PlayForward();
            m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenPosition>().PlayForward();
            m_RewardIcon[m_SelectRewardNum].SetCount(Amount);
            // For points, only money is compared, against the base gold from the result.
            if(m_RewardGlod <= Amount && ItemId == (byte)EPOINT_TYPE.POINT_TYPE_MONEY)
            {
                m_Hit[m_SelectRewardNum].SetActive(true);
                Global.SoundAction.PlaySFX(9026,true );
            }
        }
        else if(Type == (EINDUN_REWARDTYPE)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY )
        {
            SBootyDEF? Def = Global.DataMgr.GetBootyDef(ItemId );
            if(Def != null)
            {
                m_RewardIcon[m_SelectRewardNum].SetSprite( Def.Value.IconId );
                m_RewardIconPos[m_SelectRewardNum].gameObject.SetActive(true);
                m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenAlpha>().PlayForward();
                m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenPosition>().PlayForward();
                m_RewardIcon[m_SelectRewardNum].SetCount(Amount);
            }
        }
    }

    //------------------------------------------------------------------------------------
    public void OnExit()
    {
        // Leaving is blocked with a message while boxes are offered and none has been picked.
        if(m_bRewardBoxSelect == true)
        {
            HideResult(false);
            ShowExitDungeon();
        }
        else
        {
            Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText(273), EMSG_BOX_STYLE.OK, this);
        }
    }
    //------------------------------------------------------------------------------------
    public void ShowExitDungeon()
    {
        if(IsActive() == false)
            SetActiveWindow(true);

        // The exit panel turns the input collider off.
        m_InputCollider.SetActive(false);
        m_Exit.SetActive(true);
        m_ExitTweenPosition.PlayForward();
    }
    //------------------------------------------------------------------------------------
    public void HideExitDungeon(bool bDestroy = true)
    {
        m_ExitTweenPosition.ResetToBeginning();
        m_Exit.SetActive(false);
        m_InputCollider.SetActive(false);

        if(bDestroy == true)
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow );
    }
    //------------------------------------------------------------------------------------
    public void SetGuildSummon(bool bActive)
    {
        m_GuildSummon.SetActive(bActive);
    }
    //------------------------------------------------------------------------------------
    public void OnExitDungeon()
    {
        // A stunned hero gets a notice and no confirmation. Leaving only happens after Yes,
        // through IndunLogout.
        if(Global.HERO != null && Global.HERO.ObjectState.IsStun == true)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(197));
            return;
        }

        Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText(165), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult){

            if(bResult == true)
            {
                Global.InDungeonMgr.IndunLogout();
            }
        });
    }
    //------------------------------------------------------------------------------------
    public void OnGuildSummon()
    {
        CGuildBossWindow GuildBossWindow = Global.WindowMgr.GetDynamicWindow<CGuildBossWindow>(EWINDOW_ID.GuildBossWindow );
        // The guild boss window is activated only if it is found.
        if(null != GuildBossWindow )
        {
            GuildBossWindow.SetActiveWindow(true );
        }
    }
    //------------------------------------------------------------------------------------
    public void ShowDungeonWait()
    {
        if(IsActive() == false)
            SetActiveWindow(true);

        m_InputCollider.SetActive(false);
        m_Wait.SetActive(true);
    }
    //------------------------------------------------------------------------------------
    public void HideDungeonWait(bool bDestroy = true)
    {
        m_Wait.SetActive(false);
        m_InputCollider.SetActive(false);

        if(bDestroy == true)
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow );
    }
    //------------------------------------------------------------------------------------
    public void ShowRound(ushort Round)
    {
        // Round is zero-based, so round 0 displays as "Round 1".
        m_RoundLabel.text = string.Format("Round {0}", Round+1);
        // Rewinding before playing forward makes each call replay the full fade, even when a fade
        // is already running.
        m_Round.ResetToBeginning();
        if(m_Round.gameObject.activeSelf == false)
            m_Round.gameObject.SetActive(true);
        m_Round.PlayForward();
    }
    //------------------------------------------------------------------------------------
    public void OnTweenShowRound()
    {
        // Meant to run when the round fade finishes; it hides the banner until ShowRound turns it
        // on again.
        if(m_Round.gameObject.activeSelf == true)
            m_Round.gameObject.SetActive(false);
    }
}
