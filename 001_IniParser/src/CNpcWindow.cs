/*
 * Drives the NPC conversation window. SetNpc records the NPC, builds the main-button function list
 * and picks the opening screen: the quest-complete text if a reward is waiting, the text of a
 * receivable quest the hero qualifies for, or otherwise the NPC's default talk. SetWindow is the
 * central switch: it hides every panel, records m_NpcWinType and then builds the quest-accept
 * list, the quest text pages, or the communion (friendship) view. Button clicks go through two
 * slot-index maps, m_NpcMainFunction and m_NpcSubFunction, to MainFunction and SubFunction, which
 * request server actions or move between text pages. Server replies come back through
 * SetFriendShip, SetFriendShipChange, SetRecvAstraEffect and ClearQuest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CNpcWindow : CWindow
{
    /// <summary>
    /// Modes that SetWindow switches between. NONE shows the NPC's default talk text and the main
    /// function buttons.
    /// </summary>
    public enum ENPC_WIN_TYPE
    {
        NONE = 0,
        QUEST_ACCEPT,                           //퀘스트 받기
        QUEST_COMPLETE,                         //퀘스트 완료
        COMMUNION_MAIN,                         //교감
    }

    /// <summary>
    /// SubFunction dispatches on these values. Each value also equals the text id passed to SetText
    /// when that sub button is labelled (NEXT = 602 with SetText(602u), for example), and
    /// COMMUNION_TALK and COMMUNION_GIFT equal the interface text ids used for the communion grid
    /// title.
    /// </summary>
    public enum ENPC_SUB_BTNS
    {
        NONE = 0,
        CLOSE = 600,
        PREV = 601,
        NEXT = 602,
        SKIP = 603,
        QUEST_ACCEPT = 604,
        QUEST_COMPLETE = 605,
        COMMUNION_TALK = 611,
        COMMUNION_GIFT = 612,
    }

    public GameObject m_MainBtns;
    public GameObject m_SubBtns;
    public GameObject m_Quest;
    public GameObject m_QuestReward;
    public GameObject m_CommProgress;               //교감도
    public GameObject m_CommScroll;                 //교감창
    public GameObject m_AstraRewardBtn;             //호감도 보상 버튼
    public GameObject m_AstraRecvEffect;
    public GameObject m_AstraUIEffect;

    public UILabel m_CommTypeName;                  //교감창 분류 이름
    public UIReuseGrid m_QuestGrid;
    public UIReuseGrid m_CommGrid;                  //교감 그리드
    public CButtonControl[] m_MainButtons;
    public CButtonControl[] m_SubButtons;
    public UISprite[] m_QuestRewardPos;
    /// <summary>
    /// Parallel to m_QuestRewardPos, with one icon per slot. InitWindow stores each icon's slot
    /// index in Data so that OnRwdClick can find the matching entry in m_RwdList.
    /// </summary>
    CIcon2D[] m_QuestRewardIcons;

    public UILabel m_NpcName;                       //NPC 이름
    public UILabel m_NpcText;                       //NPC의 대화 내용
    public UILabel m_NpcAstraText;                  //NPC의 아스트라 교감 대화 내용
    public UI2DSprite m_NpcImage;

    public TweenSlider m_CommPointExp;              //교감도 그래프
    public TweenCountPoint m_CommProgressLabel;     //교감도 그래프 텍스트
    public UILabel m_ChangeFriendshipLabel;         //증가한 호감도
    public TweenPosition m_FriendshipLabelPos;      //증가한 호감도 위치 트윈

    //아스트라 보상
    public UIPlayTween m_AstraEff;
    public UI2DSprite m_AstraSprite;
    public UILabel m_AstraLabel;

    private CNpc                    m_Npc;
    /// <summary>
    /// Nullable. SetWindow does nothing while it is null, and SetNpc fills it from the NPC before
    /// any screen is built.
    /// </summary>
    private SNpcDEF?                m_NpcDef;
    private SQuestDEF?              m_QuestDef;
    /// <summary>
    /// Filled only by SetNpc, and only when the NPC lists a friendship function and NPC content is
    /// active. SetFriendShip, SetCommProgress and the gift grid all check HasValue before reading
    /// it.
    /// </summary>
    private SNpcFriendship?         m_FriendShipDef;
    /// <summary>
    /// The key is the main-button slot index. AddNpcFunction uses the current Count as the key, so
    /// the keys run 0, 1, 2 with no gaps.
    /// </summary>
    private Dictionary<int, ENPC_FUNCTION> m_NpcMainFunction = new Dictionary<int, ENPC_FUNCTION>();
    /// <summary>
    /// The key is the sub-button slot index. Each Set*SubBtns method clears the map and rebuilds it
    /// for its own layout, so only the latest layout dispatches.
    /// </summary>
    private Dictionary<int, ENPC_SUB_BTNS> m_NpcSubFunction = new Dictionary<int, ENPC_SUB_BTNS>();
    /// <summary>
    /// Index of the quest text page currently shown in m_TextList. The last page is Count - 1.
    /// </summary>
    private int                     m_CurTextId;
    private List<STextList?>        m_TextList = new List<STextList?>();
    private int                     m_FriendShip;
    private ushort                  m_CashCount;
    /// <summary>
    /// Starts at -1, and SetFriendShip only overwrites it with a non-negative server value.
    /// SetCommunionWindow shows the talk grid only for 0 and shows the gift grid for any other
    /// value, -1 included.
    /// </summary>
    private short                   m_CommState = -1;
    /// <summary>
    /// Game text id shown by the parameterless SetCommAnser. It is stored by SetCommAnser(uint) and
    /// reset to 0 in SetNpc.
    /// </summary>
    private uint                    m_CommAnwerId = 0;
    private ENPC_WIN_TYPE           m_NpcWinType = ENPC_WIN_TYPE.NONE;
    /// <summary>
    /// Filled by SetQuestReward. OnRwdClick indexes it with a slot number, so it must be filled
    /// before a reward icon can be clicked.
    /// </summary>
    private List<SQuestReward>      m_RwdList;


    //==============================================================================//
    #region //NPC 윈도우 초기화
    public ENPC_WIN_TYPE NpcWinType { get { return m_NpcWinType; } }

    public ushort CashCount { get { return m_CashCount; } }

    /// <summary>
    /// Creates one 64x64 clickable icon per reward slot position and routes its clicks to
    /// OnRwdClick by method name. Each icon's Data is its slot index, which OnRwdClick uses to
    /// index m_RwdList.
    /// </summary>
    protected override void InitWindow()
    {
        m_QuestRewardIcons = new CIcon2D[m_QuestRewardPos.Length];
        for (int i = 0; i < m_QuestRewardPos.Length; i++)
        {
            m_QuestRewardIcons[i] = Global.WindowMgr.CreateIcon2D(m_QuestRewardPos[i].gameObject, this, "OnRwdClick").GetComponent<CIcon2D>();
            m_QuestRewardIcons[i].SetSize(64, 64);
            m_QuestRewardIcons[i].Data = i;
        }
    }


    protected override void Start()
    {
        base.Start();
    }


    /// <summary>
    /// On activation, clears the left quest window's selection, stops the hero and hides every
    /// other window except the cash shop event window, then registers this window as displayed. On
    /// deactivation, it clears the cutscene NPC model, restores the base window and destroys this
    /// dynamic window.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if(bActive)
        {
            CLeftQuestWindow LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);

            if(null != LeftQuestWindow)
            {
                LeftQuestWindow.AllSelectSpriteOff();
            }

            Global.HERO.MoveStop();

            // Windows that HideWindowAll leaves alone: this window and the cash shop event window.
            EWINDOW_ID[] WIndowId = { EWINDOW_ID.NpcWindow, EWINDOW_ID.CashShopEventWindow};
            Global.WindowMgr.HideWindowAll(WIndowId);
            Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.NpcWindow, null);
        }
        else
        {
            Global.CutSceneManager.SetNpcModelCutScene(null);
            Global.WindowMgr.ShowBaseWindow();
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.NpcWindow);
        }
    }


    /// <summary>
    /// Everything is reset here, because the same window is reused for different NPCs. Panels are
    /// hidden and the function map is rebuilt, so the choice of opening screen below starts from a
    /// blank state.
    /// </summary>
    public void SetNpc(CNpc Npc, List<SNpcFunc> NpcFuncList)
    {
        m_Npc = Npc;
        m_NpcDef = Npc.m_NpcDef;
        m_NpcMainFunction.Clear();

        m_MainBtns.SetActive(false);
        m_SubBtns.SetActive(false);
        m_Quest.SetActive(false);
        m_QuestReward.SetActive(false);
        m_CommProgress.SetActive(false);
        m_CommScroll.SetActive(false);
        m_CommAnwerId = 0;

        Global.DataMgr.SetAtlasSprite2D(m_NpcDef.Value.NpcAtlasId, m_NpcImage, false);
        Global.CutSceneManager.SetNpcModelCutScene(Npc.Unit);

        if(null != NpcFuncList)
        {
            for (int i = 0; i < NpcFuncList.Count; ++i)
            {
                // The quest button is listed only when JudgmentQuestFunc returns a positive value
                // for this NPC's id. A result of 0 or below skips the function.
                if(NpcFuncList[i].FuncId == (int)ENPC_FUNCTION.ENPC_FUNCTION_QUEST)
                {
                    if(0 >= Global.QuestMgr.JudgmentQuestFunc(Npc.m_NpcDef.Value.Id))
                    {
                        continue;
                    }
                }

                // The friendship function is dropped while NPC content is inactive. Otherwise its
                // ListId selects the friendship definition used by the communion screens.
                if(NpcFuncList[i].FuncId == (int)ENPC_FUNCTION.ENPC_FUNCTION_FRIENDSHIP)
                {
                    if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.NPC) == false)
                    {
                        continue;
                    }

                    m_FriendShipDef = Global.DataMgr.GetNpcFriendship(NpcFuncList[i].ListId);
                }

                AddNpcFunction((ENPC_FUNCTION)NpcFuncList[i].FuncId);
            }
        }

        // The NPC's m_Race is used as the key for the quest lookups. A pending reward takes
        // priority over a quest to receive.
        ushort RewardQuest      = Global.QuestMgr.IsRewardStandbyNPC(m_Npc.ObjectInfo.m_Race);
        SQuestDEF? RecvQuest    = Global.QuestMgr.IsWillRecvQuestbyNPC(m_Npc.ObjectInfo.m_Race);

        if (RewardQuest != 0)
        {
            m_QuestDef = Global.DataMgr.GetQuestDef(RewardQuest);
            SetWindow(ENPC_WIN_TYPE.QUEST_COMPLETE);
        }
        else if (RecvQuest != null)
        {
            // Both level bounds are inclusive. With MinLev 10 and MaxLev 20, a level-20 hero gets
            // the quest text at once, while a level-21 hero falls back to the default talk screen.
            if(Global.HERO.ObjectInfo.m_Lev >= RecvQuest.Value.MinLev
                && Global.HERO.ObjectInfo.m_Lev <= RecvQuest.Value.MaxLev
                && Global.QuestMgr.IsCompleteQuest(RecvQuest.Value.PrevQuestId))
            {
                // The name is set here because OnCellClick goes straight to the quest text without
                // passing through SetWindow, whose NONE branch is what normally fills the name.
                m_NpcName.text = Global.DataMgr.GetNameText(m_NpcDef.Value.JobNameId) + " " + Global.DataMgr.GetNameText(m_NpcDef.Value.NameId);
                OnCellClick(RecvQuest.Value);
            }
            else
            {
                SetWindow(ENPC_WIN_TYPE.NONE);
            }
        }
        else
        {
            SetWindow(ENPC_WIN_TYPE.NONE);
        }
    }


    //서버로부터 받아온 호감도 설정
    public void SetFriendShip(int friendShip, short CommState, uint NpcId)
    {
        // The server value is ignored when this NPC has no friendship definition or when NpcId
        // belongs to another NPC.
        if (false == m_FriendShipDef.HasValue)
            return;

        if (m_Npc.ObjectIdentity.m_Id == NpcId)
        {
            m_FriendShip = friendShip;

            //* 교감 상태 초기 설정(-1은 무시)
            if(-1 < CommState)
            {
                m_CommState = CommState;
            }

            // SetCommProgress returns early unless the communion screen is open, so the gauge only
            // animates while it is visible.
            SetCommProgress();

            // The progress ratio against the definition's target. For example, friendship 150
            // against a target of 100 gives 1.5, which requests the reward right away. A target of
            // 0 with positive friendship gives infinity, which also counts as at least 1.
            float value = m_FriendShip / (float)m_FriendShipDef.Value.Friendship;

            if (1.0 <= value)
            {
                OnBtnReward();
            }

            // Rebuilds the communion screen so that a new m_CommState switches between the talk
            // grid and the gift grid.
            if(ENPC_WIN_TYPE.COMMUNION_MAIN == m_NpcWinType)
            {
                SetWindow(ENPC_WIN_TYPE.COMMUNION_MAIN);
            }
        }
    }

    
    /// <summary>
    /// Starts the reward effect with the sprite and label hidden. OnRecvAstraEffect reveals them
    /// later. Booty that is not of the astra type returns before anything changes.
    /// </summary>
    public void SetRecvAstraEffect(ushort Id, short Amount)
    {
        SBootyDEF? bootyDef = Global.DataMgr.GetBootyDef(Id);
        if (bootyDef != null)
        {
            //* 아스트라 아이템이 아니라면 
            if (bootyDef.Value.Type != (int)EBOOTY_TYPE.BOOTY_TYPE_ASTRA)
                return;

            m_AstraEff.gameObject.SetActive(true);
            m_AstraEff.Play(true);

            //* 획득연출 잘보이기 위한 임시
            m_AstraSprite.gameObject.SetActive(false);
            m_AstraLabel.gameObject.SetActive(false);
            Global.DataMgr.SetAtlasSprite2D((uint)bootyDef.Value.ModelId, m_AstraSprite, true);
            m_AstraLabel.text = string.Format("{0} X{1}", Global.DataMgr.GetNameText((uint)bootyDef.Value.NameId), Amount);
        }

        // Cancels a pending Co_RecvAstraEffect timer, started by name in OnRecvAstraEffect, so an
        // earlier 3-second hide cannot cut off the newly started effect.
        StopCoroutine("Co_RecvAstraEffect");
    }

    /// <summary>
    /// Reveals the reward sprite and label, starts the timer that hides the effect, and plays the
    /// sound.
    /// </summary>
    public void OnRecvAstraEffect()
    {
        m_AstraSprite.gameObject.SetActive(true);
        m_AstraLabel.gameObject.SetActive(true);
        StartCoroutine("Co_RecvAstraEffect");
        Global.SoundAction.PlaySFX(9012u, true);
    }

    /// <summary>
    /// Waits 3 seconds, then hides the whole effect object. SetRecvAstraEffect can cancel it first.
    /// </summary>
    IEnumerator Co_RecvAstraEffect()
    {
        yield return new WaitForSeconds(3);
        m_AstraEff.gameObject.SetActive(false);
    }

    public void SetCashCount(ushort CashCount)
    {
        m_CashCount = CashCount;
    }

    /// <summary>
    /// Shows how much friendship rose. The difference is taken against the stored m_FriendShip, so
    /// the result depends on whether SetFriendShip has already stored the new value.
    /// </summary>
    public void SetFriendShipChange(bool bRecv, int iChangeValue)
    {
        int nAmount = 0;

        m_FriendshipLabelPos.gameObject.SetActive(true);

        if (bRecv)
        {
            if (m_FriendShipDef.HasValue)
            {
                // Received branch: target + change - current. With a target of 100, a change of 30
                // and a current value of 90, the amount is 40.
                nAmount = m_FriendShipDef.Value.Friendship + iChangeValue - m_FriendShip;
            }
        }
        else
        {
            // Otherwise iChangeValue acts as the new total. A change of 120 with a current value
            // of 90 shows +30.
            nAmount = iChangeValue - m_FriendShip;
        }

        if (iChangeValue > 0)
        {
            m_ChangeFriendshipLabel.text = string.Format("+{0}", nAmount);
            m_FriendshipLabelPos.gameObject.SetActive(true);
            m_FriendshipLabelPos.PlayForward();
            Global.SoundAction.PlaySFX(9014u, false);
        }  
    }
    
    /// <summary>
    /// Replaces the normal talk text with the communion text and shows the answer id stored by
    /// SetCommAnser(uint).
    /// </summary>
    public void SetCommAnser()
    {
        if (false == m_NpcAstraText.gameObject.activeSelf)
        {
            m_NpcAstraText.gameObject.SetActive(true);
        }

        if(m_NpcText.gameObject.activeSelf)
        {
            m_NpcText.gameObject.SetActive(false);
        }
        

        m_NpcAstraText.text = string.Format("{0}", Global.DataMgr.GetGameText(m_CommAnwerId));
    }

    public void SetCommAnser(uint Id)
    {
        m_CommAnwerId = Id;
    }
    
    /// <summary>
    /// Returns true whenever the label tween is away from its start value, whether it is still
    /// moving or has already finished at its end.
    /// </summary>
    public bool IsFriendshipChangePlay()
    {
        if(m_FriendshipLabelPos.value == m_FriendshipLabelPos.from)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Resets and hides the label only after the tween has reached its end value. Calls made while
    /// it is still moving do nothing.
    /// </summary>
    public void ReSetFriendShipChange()
    {
        if (m_FriendshipLabelPos.value == m_FriendshipLabelPos.to)
        {
            m_FriendshipLabelPos.ResetToBeginning();
            m_FriendshipLabelPos.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds functions in order, up to the number of main buttons. NONE is skipped. With two buttons
    /// and three valid functions, the third is dropped.
    /// </summary>
    void AddNpcFunction(ENPC_FUNCTION Function)
    {
        if (m_NpcMainFunction.Count >= m_MainButtons.Length)
            return;

        if (Function == ENPC_FUNCTION.ENPC_FUNCTION_NONE)
            return;

        m_NpcMainFunction.Add(m_NpcMainFunction.Count, Function);
    }

    /// <summary>
    /// Fills the quest list with the NPC's quests that the hero can take now. A quest is skipped
    /// for the wrong race, for being repeatable, for being already waiting on a reward, completed
    /// or active, for an unfinished previous quest, or for a level out of range.
    /// </summary>
    void SetNpcQuest()
    {
        m_QuestGrid.ClearItem();

        List<SQuestDEF> DefList = Global.DataMgr.GetQuestDefNPC(m_NpcDef.Value.Id);

        if(null != DefList)
        {
            for (int i = 0; i < DefList.Count; ++i)
            {
                if(Global.HERO.ObjectInfo.m_Race != DefList[i].Race)
                {
                    if (0 != DefList[i].Race)	    //races from NPC. If not all then ignore
						continue;
                }

                if(1 == DefList[i].RepeatType)   //* Repeatable
                    continue;

                if (Global.QuestMgr.IsRewardStandby(DefList[i].Id)) //* Check the reward standby quest
                    continue;

                if (Global.QuestMgr.IsCompleteQuest(DefList[i].Id))  //* Check complete quests
                    continue;

                if (Global.QuestMgr.IsActiveQuest(DefList[i].Id))    //* Check the active quest   
                    continue;

                // A PrevQuestId of 0 means there is no prerequisite quest.
                if(0 != DefList[i].PrevQuestId)
                {
                    if(!Global.QuestMgr.IsCompleteQuest(DefList[i].PrevQuestId))
                        continue;
                }

                // Inclusive range: the hero qualifies when MinLev <= level <= MaxLev.
                if(Global.HERO.ObjectInfo.m_Lev < DefList[i].MinLev
                || Global.HERO.ObjectInfo.m_Lev > DefList[i].MaxLev)
                    continue;

                AddQuest(DefList[i]);
            }
        }
        // When MaxCellData is 0 after filtering, this switches to the default talk screen. It runs
        // inside SetWindow(QUEST_ACCEPT), so SetWindow is re-entered with NONE.
        if(m_QuestGrid.MaxCellData == 0)
        {
            m_Quest.SetActive(false);
            SetWindow(ENPC_WIN_TYPE.NONE);
        }
    }

    /// <summary>
    /// Wraps a quest definition as grid cell data, keeping both the id and the full definition.
    /// </summary>
    void AddQuest(SQuestDEF Def)
    {
        CNcpQuestCellData data  = new CNcpQuestCellData();
        data.m_QuestId          = Def.Id;
        data.m_Def              = Def;

        m_QuestGrid.AddItem(data);
    }
    /// <summary>
    /// Shows one button for each filled slot in m_NpcMainFunction and hides the rest. The label's
    /// interface text id is 250 plus the function's enum value, so a function with value 3 reads
    /// text 253.
    /// </summary>
    void SetMainBtns()
    {
        for (int i = 0; i < m_MainButtons.Length; ++i)
        {
            if (m_NpcMainFunction.ContainsKey(i))
            {
                ENPC_FUNCTION function = m_NpcMainFunction[i];
                string sText = Global.DataMgr.GetInterFaceText(250u + (uint)(int)function);
                m_MainButtons[i].SetText(sText);
                m_MainButtons[i].gameObject.SetActive(true);
            }
            else
            {
                m_MainButtons[i].gameObject.SetActive(false);
            }
        }

        // The parent panel is shown whenever the window has any main buttons, even if no slot is
        // filled.
        if (m_MainButtons.Length != 0)
        {
            m_MainBtns.SetActive(true);
        }
    }

    /// <summary>
    /// Fixed layout for quest text that is not on its last page: slot 0 is Next, slot 1 is Prev and
    /// slot 2 is Skip. It needs at least three sub buttons, and slots past 2 are left as they were.
    /// </summary>
    void SetTextSubBtns()
    {
        m_NpcSubFunction.Clear();

        m_SubButtons[0].gameObject.SetActive(true);
        m_SubButtons[0].SetText(602u);
        m_NpcSubFunction.Add(0, ENPC_SUB_BTNS.NEXT);

        m_SubButtons[1].gameObject.SetActive(true);
        m_SubButtons[1].SetText(601u);
        m_NpcSubFunction.Add(1, ENPC_SUB_BTNS.PREV);

        m_SubButtons[2].gameObject.SetActive(true);
        m_SubButtons[2].SetText(603u);
        m_NpcSubFunction.Add(2, ENPC_SUB_BTNS.SKIP);

        m_SubBtns.SetActive(true);
    }

    /// <summary>
    /// Layout for the last page of quest-accept text. bPrev is false for a single-page text, which
    /// has no earlier page. It is true when the last page was reached through Next or Skip.
    /// </summary>
    void SetQuestAcceptSubBtns(bool bPrev)
    {
        m_NpcSubFunction.Clear();

        m_SubButtons[0].gameObject.SetActive(true);
        m_SubButtons[0].SetText(604u);
        m_NpcSubFunction.Add(0, ENPC_SUB_BTNS.QUEST_ACCEPT);

        if(bPrev)
        {
            m_SubButtons[1].gameObject.SetActive(true);
            m_SubButtons[1].SetText(601u);
            m_NpcSubFunction.Add(1, ENPC_SUB_BTNS.PREV);
        }
        else
        {
            m_SubButtons[1].gameObject.SetActive(false);
        }

        m_SubButtons[2].gameObject.SetActive(false);

        m_SubBtns.SetActive(true);
    }
    
    /// <summary>
    /// Hides every sub button, then shows only slot 0 as the reward claim button.
    /// </summary>
    void SetQuestCompleteSubBtns()
    {
        m_NpcSubFunction.Clear();

        for(int i =0; i < m_SubButtons.Length; ++i)
        {
            m_SubButtons[i].gameObject.SetActive(false);
        }
        m_SubButtons[0].gameObject.SetActive(true);
        m_SubButtons[0].SetText(605u);
        m_NpcSubFunction.Add(0, ENPC_SUB_BTNS.QUEST_COMPLETE);

        m_SubBtns.SetActive(true);
    }

    /// <summary>
    /// Builds the communion view inside SetWindow, after the panels have been reset and
    /// m_NpcWinType is COMMUNION_MAIN.
    /// </summary>
    void SetCommunionWindow()
    {
        //리스트 초기화
        m_NpcSubFunction.Clear();

        //*텍스트 창 비활성화
        m_NpcText.gameObject.SetActive(false);
        //*아스트라 텍스트 창 활성화
        m_NpcAstraText.gameObject.SetActive(true);
        //*교감게이지 창 활성화
        m_CommProgress.SetActive(true);
        //*하단 버튼 창 비활성화
        m_SubBtns.SetActive(false);

        // Runs after SetWindow has stored COMMUNION_MAIN, so the mode check in SetCommProgress
        // passes.
        SetCommProgress();

        SNpcFriendshipInfo? Info = Global.DataMgr.GetNpcFriendshipInfo(m_NpcDef.Value.Id);

        if (Info != null)
        {
            //*아스트라 대화 텍스트
            m_NpcAstraText.text = Global.DataMgr.GetGameText(Info.Value.friendshipTalkId);
        }

        //*선물창 혹은 대화창
        if (m_CommState == 0)
        {
            // State 0 opens the talk grid. Every other state, including the initial -1, opens the
            // gift grid.
            SetCommunionTalkWindow();
        }
        else
        {
            SetCommunionGiftWindow();
        }
    }

    /// <summary>
    /// Shows either the reward button, once friendship meets its target, or the animated gauge. It
    /// only acts in communion mode.
    /// </summary>
    void SetCommProgress()
    {
        //*Window 타입 확인
        if (m_NpcWinType != ENPC_WIN_TYPE.COMMUNION_MAIN)
            return;

        //*게이지바 비활성화
        m_CommPointExp.gameObject.SetActive(false);

        //*보상버튼 비활성화
        m_AstraRewardBtn.SetActive(false);

        //*호감도 정보가 없다면?
        if(false == m_FriendShipDef.HasValue)
        {
            // Without a friendship definition, the gauge is shown empty at 0 and the label at 0.
            m_CommPointExp.gameObject.SetActive(true);
            m_CommPointExp.value = 0.0f;
            m_CommPointExp.ResetToBeginning();
            m_CommProgressLabel.value = 0;
            m_CommProgressLabel.ResetToBeginning();
            return;
        }

        //*게이지 수치
        float value = m_FriendShip / (float)m_FriendShipDef.Value.Friendship;
       
        //*게이지 수치가 1.0 이상이라면?
        if (1.0 <= value)
        {
            //*게이지바는 비활성화, 보상버튼 활성화
            m_AstraRewardBtn.SetActive(true);
        }
        else
        {
            //*보상버튼은 비활성화, 게이지바 활성화
            m_CommPointExp.gameObject.SetActive(true);
            // The tween starts from the gauge's current value, so the bar moves on from where it
            // was instead of restarting at zero. For a ratio of 0.45, the bar animates up to 0.45.
            m_CommPointExp.from = m_CommPointExp.value;
            m_CommPointExp.to = value;
            m_CommPointExp.ResetToBeginning();
            m_CommPointExp.PlayForward();

            // The label counts on a percentage scale. With the same 0.45 ratio, it counts up to
            // 45.
            m_CommProgressLabel.from = m_CommPointExp.value * 100;
            m_CommProgressLabel.to = value * 100;
            m_CommProgressLabel.ResetToBeginning();
            m_CommProgressLabel.PlayForward();
        }
    }

    
    /// <summary>
    /// Fetches the rewards for the quest's PostRewardId and the hero's class. It hides every slot,
    /// then fills them in order. Rewards beyond the number of slots are not shown.
    /// </summary>
    void SetQuestReward()
    {
        m_QuestReward.SetActive(true);

        m_RwdList = Global.DataMgr.GetQuestRewardList(m_QuestDef.Value.PostRewardId, Global.HERO.ObjectInfo.m_Class);

        for (int i = 0; i < m_QuestRewardIcons.Length; ++i)
        {
            m_QuestRewardIcons[i].gameObject.SetActive(false);
            m_QuestRewardPos[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_RwdList.Count; ++i)
        {
            if(m_QuestRewardIcons.Length <= i)
                break;

            m_QuestRewardIcons[i].gameObject.SetActive(true);
            m_QuestRewardPos[i].gameObject.SetActive(true);
            // Font size 22 is restored for every slot because the EXP case lowers it to 18, and
            // icons are reused between quests.
            m_QuestRewardIcons[i].m_CountLabel.fontSize = 22;
            switch ((EQUEST_REWARDTYPE)m_RwdList[i].Type)
            {
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP:
                {
                    Global.DataMgr.SetExpSpriteIcon2D(m_QuestRewardIcons[i]);
                    // n0 formatting adds group separators and drops decimals, so 12345 shows as
                    // 12,345 in a culture that uses commas.
                    m_QuestRewardIcons[i].SetCount(string.Format("{0:n0}", m_RwdList[i].Value));
                    m_QuestRewardIcons[i].m_CountLabel.fontSize = 18;
                }
                break;

                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT:
                {
                    Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)m_RwdList[i].ObjectId, m_QuestRewardIcons[i]);
                    m_QuestRewardIcons[i].SetCount(string.Format("{0:n0}", m_RwdList[i].Value));
                }
                break;

                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM:
                {
                    SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_RwdList[i].ObjectId);
                    if (ItemDef != null)
                    {
                        m_QuestRewardIcons[i].SetSprite(ItemDef.Value.IconId);
                        m_QuestRewardIcons[i].SetCount(string.Format("{0:n0}", m_RwdList[i].Value));
                    }
                }
                break;

                // These reward types have no icon here, so their slot stays hidden.
                case EQUEST_REWARDTYPE.POPULARITY:
                case EQUEST_REWARDTYPE.COMMUNITY:
                case EQUEST_REWARDTYPE.ANTI_HACK:
                case EQUEST_REWARDTYPE.PARTY:
                case EQUEST_REWARDTYPE.TITLE:
                {
                    m_QuestRewardIcons[i].gameObject.SetActive(false);
                    m_QuestRewardPos[i].gameObject.SetActive(false); //* 이미지 비활성화 에러로 임시 적용
                }
                break;

                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_BOOTY:
                {
                    SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(m_RwdList[i].ObjectId);
                    if (BootyDef != null)
                    {
                        m_QuestRewardIcons[i].SetSprite((uint)BootyDef.Value.IconId);
                        m_QuestRewardIcons[i].SetCount(string.Format("{0:n0}", m_RwdList[i].Value));
                    }
                    break;
                }
                // Any other type is hidden and logged.
                default:
                {
                    m_QuestRewardIcons[i].gameObject.SetActive(false);
                    m_QuestRewardPos[i].gameObject.SetActive(false); //* 이미지 비활성화 에러로 임시 적용
                    Debug.Log(string.Format("[ Type : {0} ] : That does not support Type.", m_RwdList[i].Type));
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Icon.Data holds the slot index set in InitWindow, and that index selects the entry in
    /// m_RwdList. Item, booty, point and EXP rewards each open their own tooltip. Other types do
    /// nothing.
    /// </summary>
    public void OnRwdClick(CBaseIcon Icon)
    {
        int index = (int)Icon.Data;

        if (m_RwdList[index].Type == (byte)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM)
        {
            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_RwdList[index].ObjectId);
            if (null == ItemDef)
                return;

            Global.ItemMgr.ShowSimpleToolTip(ItemDef);
        }
        else if (m_RwdList[index].Type == (byte)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_BOOTY)
        {
            SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(m_RwdList[index].ObjectId);
            if (null == BootyDef)
                return;

            Global.BootyMgr.ShowToolTip(BootyDef);
        }
        else if (m_RwdList[index].Type == (byte)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT)
        {
            CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_RwdList[index].ObjectId, m_RwdList[index].Value);
        }
        else if (m_RwdList[index].Type == (byte)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP)
        {
            CCurrencyManager.ShowToolTipExp(m_RwdList[index].Value);
        }
    }
    #endregion
    //==============================================================================//



    //==============================================================================//
    #region //윈도우 상태 변화(퀘스트, 교감) / UI 설정
    void SetWindow(ENPC_WIN_TYPE Type)
    {
        if (null == m_NpcDef)
            return;

        m_MainBtns.SetActive(false);
        m_SubBtns.SetActive(false);
        m_QuestReward.SetActive(false);
        m_NpcText.gameObject.SetActive(false);
        m_NpcAstraText.gameObject.SetActive(false);
        m_Quest.SetActive(false);
        m_CommProgress.SetActive(false);
        m_CommScroll.SetActive(false);
        m_AstraRewardBtn.SetActive(false);
        // The type is stored before the builders run, because SetQuestTextWindow and
        // SetCommProgress check m_NpcWinType.
        m_NpcWinType = Type;

        switch (Type)
        {
            case ENPC_WIN_TYPE.QUEST_ACCEPT:
            {
                SetQuestAcceptWindow();
            }
            break;
            case ENPC_WIN_TYPE.QUEST_COMPLETE:
            {
                SetQuestCompleteWindow();
            }
            break;
            case ENPC_WIN_TYPE.COMMUNION_MAIN:
            {
                SetCommunionWindow();
            }
            break;
            case ENPC_WIN_TYPE.NONE:
            {
                m_NpcName.text = Global.DataMgr.GetNameText(m_NpcDef.Value.JobNameId) + " " + Global.DataMgr.GetNameText(m_NpcDef.Value.NameId);
                m_NpcText.text = Global.DataMgr.GetGameText(m_NpcDef.Value.TalkId);
                m_NpcText.gameObject.SetActive(true);
                SetMainBtns();
            }
            break;
        }
    }

    /// <summary>
    /// Shows the list of quests that can be accepted. SetNpcQuest may fall back to the default talk
    /// screen if the list is empty.
    /// </summary>
    void SetQuestAcceptWindow()
    {
        m_Quest.SetActive(true);
        SetNpcQuest();
    }

    /// <summary>
    /// Relies on m_QuestDef having been set by the caller (SetNpc or ClearQuest) before
    /// SetWindow(QUEST_COMPLETE).
    /// </summary>
    void SetQuestCompleteWindow()
    {
        m_NpcName.text = Global.DataMgr.GetNameText(m_NpcDef.Value.JobNameId) + " " + Global.DataMgr.GetNameText(m_NpcDef.Value.NameId);
        SetQuestTextWindow();
    }

    //ui 세팅 중복코드를 정리한
    void SetQuestTextWindow()
    {
        if (ENPC_WIN_TYPE.QUEST_ACCEPT != m_NpcWinType && ENPC_WIN_TYPE.QUEST_COMPLETE != m_NpcWinType)
            return;

        m_CurTextId = 0;
        m_TextList.Clear();

        uint Id = 0;

        if (m_NpcWinType == ENPC_WIN_TYPE.QUEST_ACCEPT)
        {
            Id = m_QuestDef.Value.AcceptTextId;
        }
        else if (m_NpcWinType == ENPC_WIN_TYPE.QUEST_COMPLETE)
        {
            Id = m_QuestDef.Value.ComplateTextId;
        }

        while (Id > 0)
        {
            STextList? Def = Global.DataMgr.GetGameTextList(Id);
            if (Def != null)
            {
                m_TextList.Add(Def);
                Id = Def.Value.LinkId;
            }
            else
            {
                break;
            }
        }

        if (m_TextList.Count > 0)
        {
            m_NpcText.gameObject.SetActive(true);
            m_NpcText.text = m_TextList[m_CurTextId].Value.Text;
        }

        // A single page is already the last one, so rewards and the final buttons appear at once.
        // With no pages, the text stays hidden and the Next/Prev/Skip layout is used.
        if (m_TextList.Count == 1)
        {
            SetQuestReward();

            if (m_NpcWinType == ENPC_WIN_TYPE.QUEST_ACCEPT)
            {
                SetQuestAcceptSubBtns(false);
            }
            else if (m_NpcWinType == ENPC_WIN_TYPE.QUEST_COMPLETE)
            {
                SetQuestCompleteSubBtns();
            }
        }
        else
        {
            SetTextSubBtns();
        }


        
    }

    /// <summary>
    /// Jumps to the last page and shows the rewards. In accept mode, Prev is offered so the player
    /// can go back.
    /// </summary>
    void SetSkipText()
    {
        if(m_TextList.Count > 0)
        {
            m_CurTextId = m_TextList.Count - 1;
            m_NpcText.text = m_TextList[m_CurTextId].Value.Text;
        }

        SetQuestReward();

        if (m_NpcWinType == ENPC_WIN_TYPE.QUEST_ACCEPT)
        {
            SetQuestAcceptSubBtns(true);
        }
        else if (m_NpcWinType == ENPC_WIN_TYPE.QUEST_COMPLETE)
        {
            SetQuestCompleteSubBtns();
        }
    }

    /// <summary>
    /// Moves forward one page. When the last page is reached, it shows the rewards and replaces
    /// Next/Prev/Skip with the final buttons. With three pages, the second press lands on page 2
    /// and triggers this.
    /// </summary>
    void SetNextText()
    {
        if (m_CurTextId < (m_TextList.Count - 1))
        {
            m_CurTextId += 1;
            m_NpcText.text = m_TextList[m_CurTextId].Value.Text;
        }
        if (m_CurTextId == (m_TextList.Count - 1))
        {
            SetQuestReward();

            if (m_NpcWinType == ENPC_WIN_TYPE.QUEST_ACCEPT)
            {
                SetQuestAcceptSubBtns(true);
            }
            else if (m_NpcWinType == ENPC_WIN_TYPE.QUEST_COMPLETE)
            {
                SetQuestCompleteSubBtns();
            }
        }
    }

    /// <summary>
    /// Leaving the last page hides the rewards and restores Next/Prev/Skip before stepping back. On
    /// page 0 it does nothing.
    /// </summary>
    void SetPrevText()
    {
        if (m_CurTextId > 0)
        {
            if (m_CurTextId == (m_TextList.Count - 1)) 
            {
                m_QuestReward.SetActive(false);
                SetTextSubBtns();
            }

            m_CurTextId -= 1;
            m_NpcText.text = m_TextList[m_CurTextId].Value.Text;
        }
    }

    /// <summary>
    /// Fills the communion grid with three talk cells, one for each of talk types 1 to 3. Cells are
    /// added without refreshing, then refreshed once at the end.
    /// </summary>
    void SetCommunionTalkWindow()
    {
        m_SubBtns.SetActive(false);
        m_CommScroll.SetActive(true);
        m_CommGrid.ClearItem(false);
        m_CommTypeName.text = Global.DataMgr.GetInterFaceText(611u);

        //* 교감 - 대화 버튼을 만들어라
        for (int i = 1; i < 4; ++i)
        {
            CNpcCommonData data = new CNpcCommonData();
            data.m_CommType = ENPCCOMM_TYPE.ENPCCOMM_TYPE_TALK;
            data.m_TalkType = (ENPC_COMM_TALKTYPE)i;
            data.m_NpcId = m_Npc.ObjectIdentity.m_Id;
            data.m_NpcScriptId = m_NpcDef.Value.Id;

            m_CommGrid.AddItem(data, false);
        }

        m_CommGrid.UpdateAllCellData();
    }

    /// <summary>
    /// The title is set and the grid is cleared before the definition check, so an NPC without a
    /// friendship definition shows an empty gift grid.
    /// </summary>
    void SetCommunionGiftWindow()
    {
        m_SubBtns.SetActive(false);
        m_CommScroll.SetActive(true);
        m_CommGrid.ClearItem(false);
        m_CommTypeName.text = Global.DataMgr.GetInterFaceText(612u);

        if (false == m_FriendShipDef.HasValue)
            return;

        List<SNpcFriendshipGift> GiftsList = Global.DataMgr.GetNpcFriendshipGiftList(m_FriendShipDef.Value.GiftId);
        if (null == GiftsList)
            return;

        for (int i = 0; i < GiftsList.Count; ++i)
        {
            //* 아이템인데 아이템 아이디가 없으면 버튼을 만들지마라.
            if (EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM == (EPROPERTY_TYPE)GiftsList[i].Type)
            {
                if (0 == GiftsList[i].ItemId)
                    continue;
            }

            CNpcCommonData data = new CNpcCommonData();
            data.m_CommType = ENPCCOMM_TYPE.ENPCCOMM_TYPE_GIFT;
            data.m_TalkType = ENPC_COMM_TALKTYPE.ENPC_COMM_TALKTYPE_NONE;
            data.m_NpcId = m_Npc.ObjectIdentity.m_Id;
            data.m_NpcScriptId = m_NpcDef.Value.Id;
            data.m_GiftData = GiftsList[i];

            //* 교감 - 선물 버튼을 만들어라
            m_CommGrid.AddItem(data, false);
        }

        m_CommGrid.UpdateAllCellData();
    }
    #endregion
    //==============================================================================//



    //==============================================================================//
    #region //* 버튼 함수
    public void OnCellClick(SQuestDEF Def)
    {
        m_QuestDef = Def;
        m_Quest.SetActive(false);
        m_NpcWinType = ENPC_WIN_TYPE.QUEST_ACCEPT;

        SetQuestTextWindow();
    }

    /// <summary>
    /// Pops the display stack and deactivates this window. It also activates the guide window while
    /// guide data is set.
    /// </summary>
    public void OnBtnClose()
    {
        Global.WindowMgr.PopDisplayStack(false);
        SetActiveWindow(false);

        if (Global.GameMgr.m_GuideData != null)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, false);
        }
    }

    /// <summary>
    /// Finds the pressed button's slot and runs the function mapped to it. Slots with no mapping
    /// are ignored.
    /// </summary>
    public void OnBtnMain(CButtonControl Btn)
    {
        for (int i = 0; i < m_MainButtons.Length; ++i)
        {
            if (m_MainButtons[i] == Btn)
            {
                if (m_NpcMainFunction.ContainsKey(i))
                {
                    MainFunction(m_NpcMainFunction[i]);
                }
            }
        }
    }

    /// <summary>
    /// Same slot lookup as OnBtnMain, using whichever sub-button layout was built last.
    /// </summary>
    public void OnBtnSub(CButtonControl Btn)
    {
        for (int i = 0; i < m_SubButtons.Length; ++i)
        {
            if (m_SubButtons[i] == Btn)
            {
                if (m_NpcSubFunction.ContainsKey(i))
                {
                    SubFunction(m_NpcSubFunction[i]);
                }
            }
        }
    }

    //호감도 리워드 요청
    public void OnBtnReward()
    {
        // Also called by SetFriendShip on its own once the friendship ratio reaches 1.
        Global.NetworkMgr.ReqNpcFriendshipReward(m_Npc.ObjectIdentity.m_Id);
    }

    //==============================================================================//
    //* NPC 첫번째 버튼 기능
    public void MainFunction(ENPC_FUNCTION Function)
    {
        switch (Function)
        {
            case ENPC_FUNCTION.ENPC_FUNCTION_SHOP:
                Global.NetworkMgr.ReqNpcShopItemList(m_Npc.GetId(), 0);
                break;
            case ENPC_FUNCTION.ENPC_FUNCTION_PORTAL:
                // Uses the first portal entry in the NPC's function list. The target field's
                // LevMin or LevMax is only checked when it is non-zero. For example, with LevMin
                // 30 a level-25 hero gets the popup filled with 30 and no move is requested.
                List<SNpcFunc> vNpcFuncList = Global.DataMgr.GetNpcFuncList(m_Npc.m_NpcDef.Value.FuncListId);

                // NPC 기능별 관련 부가 정보.
                if (null != vNpcFuncList)
                {
                    for (int i = 0; i < vNpcFuncList.Count; ++i)
                    {
                        // Check the function of portal from NPC-Portal Function
                        if (vNpcFuncList[i].FuncId == (int)ENPC_FUNCTION.ENPC_FUNCTION_PORTAL)
                        {
                            // get the detailed data
                            SNpcPortal? sNpcInfo = Global.DataMgr.GetNpcPortal(vNpcFuncList[i].ListId);

                            if (null != sNpcInfo)
                            {
                                if (sNpcInfo.Value.FieldId != 0)
                                {
                                    SFieldDEF? SFieldDef = Global.DataMgr.GetFieldDef(sNpcInfo.Value.FieldId);
                                    if (SFieldDef != null)
                                    {
                                        if (SFieldDef.Value.LevMin != 0)
                                        { // Compare player level with the portal's minimum level.
                                            if (Global.HERO.ObjectInfo.m_Lev < SFieldDef.Value.LevMin)
                                            {
                                                Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(365u), SFieldDef.Value.LevMin));
                                                return;
                                            }
                                        }

                                        if (SFieldDef.Value.LevMax != 0)
                                        { // Compare player level with the portal's maximum level.
                                            if (Global.HERO.ObjectInfo.m_Lev > SFieldDef.Value.LevMax)
                                            {
                                                Global.HERO.MoveStop();
                                                Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(366u), SFieldDef.Value.LevMax));
                                                return;
                                            }
                                        }
                                    }
                                }
                            }

                            //이동
                            break;
                        }
                    }
                }

                // IsMapchange is set before the request, so repeated presses cannot send a second
                // move while one is pending. A missing portal, field or definition still reaches
                // this request.
                if (Global.HERO.ObjectState.IsMapchange == false)
                {
                    Global.HERO.ObjectState.IsMapchange = true;
                    Global.NetworkMgr.ReqMoveMap(m_Npc.GetId(), 0);
                }
                break;
            case ENPC_FUNCTION.ENPC_FUNCTION_QUEST:
                SetWindow(ENPC_WIN_TYPE.QUEST_ACCEPT);
                break;
            case ENPC_FUNCTION.ENPC_FUNCTION_FRIENDSHIP:
                SetWindow(ENPC_WIN_TYPE.COMMUNION_MAIN);
                break;
        }
    }

    //==============================================================================//
    //*NPC 두번째 버튼 기능
    public void SubFunction(ENPC_SUB_BTNS Function)
    {
        // CLOSE here does not bring back the guide window the way OnBtnClose does.
        switch (Function)
        {
            case ENPC_SUB_BTNS.CLOSE:
                Global.WindowMgr.PopDisplayStack(false);
                SetActiveWindow(false);
            break;
            case ENPC_SUB_BTNS.PREV:
                SetPrevText();
                break;
            case ENPC_SUB_BTNS.NEXT:
                SetNextText();
                break;
            case ENPC_SUB_BTNS.SKIP:
                SetSkipText();
                break;
            case ENPC_SUB_BTNS.QUEST_ACCEPT:
                // Accept and claim requests are sent only while the quest network lock is free, so
                // presses made while it is held are ignored.
                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.QUEST) == false)
                {
                    Global.NetworkMgr.ReqAddQuest(m_QuestDef.Value.Id);
                }
                break;
            case ENPC_SUB_BTNS.QUEST_COMPLETE:
                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.QUEST) == false)
                {
                    Global.NetworkMgr.ReqQuestReward(m_QuestDef.Value.Id);
                }
                break;
            case ENPC_SUB_BTNS.COMMUNION_GIFT:
                SetCommunionGiftWindow();
                break;
            case ENPC_SUB_BTNS.COMMUNION_TALK:
                SetCommunionTalkWindow();
                break;
        }
    }
    #endregion
    //==============================================================================//



    //==============================================================================//

    //* 퀘스트 완료 후, 바로 연속퀘스트가 있는 경우
    public void ClearQuest()
    {
        ushort RewardQuest = Global.QuestMgr.IsRewardStandbyNPC(m_Npc.ObjectInfo.m_Race);
        SQuestDEF? NextQuest = Global.DataMgr.GetQuestDef(m_QuestDef.Value.NextQuestId);

        //보상을 받을 것이 있는 경우
        if (RewardQuest != 0)
        {
            m_QuestDef = Global.DataMgr.GetQuestDef(RewardQuest);
            SetWindow(ENPC_WIN_TYPE.QUEST_COMPLETE);
        }
        else if(m_QuestDef.Value.NextQuestId != 0 
            && Global.QuestMgr.IsCompleteQuest(m_QuestDef.Value.Id))
        {
            // The follow-up needs this NPC as its order NPC, an inclusive level range and a
            // completed previous quest. Failing any of these closes the window.
            if (NextQuest != null
                && NextQuest.Value.OrderNpcId == m_Npc.ObjectInfo.m_Race
                && Global.HERO.ObjectInfo.m_Lev >= NextQuest.Value.MinLev
                && Global.HERO.ObjectInfo.m_Lev <= NextQuest.Value.MaxLev
                && Global.QuestMgr.IsCompleteQuest(NextQuest.Value.PrevQuestId))
            {
                m_NpcWinType = ENPC_WIN_TYPE.QUEST_ACCEPT;
                OnCellClick(NextQuest.Value);

                // Reward slot sprites are hidden at once for the new quest. SetQuestReward turns
                // them back on when its last page is reached, which a one-page text already is.
                for (int i = 0; i < m_QuestRewardPos.Length && m_TextList.Count != 1; ++i)
                {
                    m_QuestRewardPos[i].gameObject.SetActive(false);
                }
            }
            else
            {
                Global.WindowMgr.PopDisplayStack(false);
                SetActiveWindow(false);
            }
        }
        else if (false == Global.QuestMgr.IsWillRecvQuest(m_QuestDef.Value.Id) || m_QuestDef.Value.OrderNpcId != m_Npc.ObjectInfo.m_Race)
        {
            Global.WindowMgr.PopDisplayStack(false);
            SetActiveWindow(false);
        }
    }

    /// <summary>
    /// Returns the center of the first sub button's Background sprite, measured in the guide
    /// window's block area space, so the guide can point at that button. When the child or its
    /// sprite is missing, it logs an error and returns Vector3.zero.
    /// </summary>
    public Vector3 GetGuideUIPos()
    {
        Transform t = m_SubButtons[0].transform.FindChild("Background");
        

        if (null == t)
        {
            Debug.LogError("FindChild...Backgound == null");
            return Vector3.zero;
        }

        UISprite Sprite = t.GetComponent<UISprite>();
        if(null == Sprite)
        {
            Debug.LogError("GetComponent<UISprite>() == null");
            return Vector3.zero;
        }

        UISprite BaseSprite = t.GetComponent<UISprite>();

        CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

        return BaseSprite.CalculateBounds(guideWindow.m_BlockArea.transform).center;
    }
}
