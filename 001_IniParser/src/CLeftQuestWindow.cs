/*
 * Shows the player's quests in a collapsible panel on the left. LoadQuest gathers active quests
 * from Global.QuestMgr and receivable ones built from Global.DataMgr definitions, groups them by
 * quest type and adds one CLeftQuestData row each to m_Grid. Single-quest changes arrive through
 * LeftWindowUpdate, which removes a row or patches it in place, and rebuilds the whole list when
 * no row matches. m_QuestIdx holds the highlighted quest and survives rebuilds, and a watcher
 * coroutine clears it once the hero stops moving automatically. m_bOnOff follows the open or
 * closed state, which the m_WindowBack tween animates and whose completion callback swaps the
 * arrow backgrounds; the guide methods find on-screen cells to place highlights and to attach or
 * remove extra click handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PacketDataDef;

public class CLeftQuestWindow : CWindow
{
    /// <summary>
    /// True while the panel is open or opening; it is set before the tween starts, so it reflects
    /// the target state rather than the finished animation.
    /// </summary>
    bool m_bOnOff;              // On/Off 확인
    /// <summary>
    /// Its 'from' value is the closed position: OnTweenFinshed treats value == from as fully
    /// closed.
    /// </summary>
    public TweenPosition m_WindowBack;  // 윈도우 뒷배경
    public UIReuseGrid m_Grid;        // 퀘스트 목록
    /// <summary>
    /// Background1 is shown while the panel is closed and Background2 while it is open; InitWindow
    /// and OnTweenFinshed each activate one and deactivate the other.
    /// </summary>
    public UISprite Background1;        // 왼쪽 화살표 배경
    public UISprite Background2;        // 오른쪽 화살표 배경

    /// <summary>
    /// Highlighted quest id, with 0 meaning nothing is selected; AddLWinQuest reads it so a rebuilt
    /// row keeps its highlight.
    /// </summary>
    [System.NonSerialized]      //퀘스트 Idx
    ushort m_QuestIdx = 0;

    public bool OnOff
    {
        get { return m_bOnOff; }
    }

    /// <summary>
    /// Resets to the open state without animating: disabling the tween and setting tweenFactor to 1
    /// leaves m_WindowBack at its end position, which matches m_bOnOff = true and the open-state
    /// arrow background.
    /// </summary>
    protected override void InitWindow()
    {
        m_bOnOff = true;

        if ( m_WindowBack.enabled == true )
        {
            m_WindowBack.enabled = false;
            m_WindowBack.tweenFactor = 1;
        }
        // String-based StopCoroutine only stops coroutines started by name, which is how
        // SelectSpriteOn starts the watcher.
        StopCoroutine("Coroutine_LeftQuestSelect");

        m_Grid.InitData(null);

        Background1.gameObject.SetActive(false);
        Background2.gameObject.SetActive(true);

        // Opening this panel passes false to the left party window's MoveWindow, as both
        // MoveWindow overloads here do when opening.
        CLeftPartyWindow kLeftPartyWindow = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>( EWINDOW_ID.LeftPartyWindow );
        if (null != kLeftPartyWindow)
        {
            kLeftPartyWindow.MoveWindow( false );
        }
    }

    /// <summary>
    /// Clear runs on both activation and deactivation. On activation the list is rebuilt, and the
    /// previous highlight is kept only if QuestMgr still reports that quest as active; otherwise
    /// every highlight and m_QuestIdx are reset.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        Clear(bActive);
        if (bActive == true)
        {
            LoadQuest();
            if( 0 != m_QuestIdx && Global.QuestMgr.IsActiveQuest( m_QuestIdx ) == true )
            {
                SelectSpriteOn( m_QuestIdx );
            }
            else
            {
                AllSelectSpriteOff();
            }
        }
        
    }

    void Clear( bool bActive )
    {
        StopCoroutine("Coroutine_LeftQuestSelect");
        m_Grid.ClearItem( bActive );
    }

    /// <summary>
    /// Full rebuild from QuestMgr data; UpdateLWindQuest also falls back to this when a quest has
    /// no row yet.
    /// </summary>
    public void UpdateLeftQuest()
    {
        GridClear();
        LoadQuest();
    }

    /// <summary>
    /// Collects quests into per-type buckets so rows come out grouped by type. Inside a type,
    /// in-progress quests come before receivable ones because they are added first.
    /// </summary>
    void LoadQuest()
    {
        List<List<CQuest>> myQuestList = Global.QuestMgr.GetQuestList();
        Dictionary<EQUEST_TYPE, List<CQuest>> tempQuestList = new Dictionary<EQUEST_TYPE, List<CQuest>>();

        // 타입 초기화
        if (null != myQuestList)
        {
            for (int i = 0; i < myQuestList.Count; ++i)
            {
                for (int j = 0; j < myQuestList[i].Count; ++j)
                {
                    // Bucket keys are created on first use, so a type with no quests never gets a
                    // bucket.
                    if (!tempQuestList.ContainsKey((EQUEST_TYPE)myQuestList[i][j].m_QuestDef.Value.Type))
                        tempQuestList.Add((EQUEST_TYPE)myQuestList[i][j].m_QuestDef.Value.Type, new List<CQuest>());

                    tempQuestList[(EQUEST_TYPE)myQuestList[i][j].m_QuestDef.Value.Type].Add(myQuestList[i][j]);
                }
            }
        }
       

        List<SCompleteQuest> WillRecvList = Global.QuestMgr.GetWillRecvList();
        if (null != WillRecvList)
        {
            for (int i = 0; i < WillRecvList.Count; ++i)
            {
                SQuestDEF? Def = Global.DataMgr.GetQuestDef(WillRecvList[i].QuestId);
                SQuestProcess? Process = Global.DataMgr.GetQuestProcess(WillRecvList[i].QuestId);
                // A receivable quest with no definition or process row is skipped; the remaining
                // entries are still listed.
                if (false == Def.HasValue)
                    continue;
                if (false == Process.HasValue)
                    continue;

                //길드 미가입시 길드 퀘스트 보여주지 않음
                if (Def.Value.Type == (byte)EQUEST_TYPE.EQUEST_TYPE_GUILDDAILY && Global.GuildMgr.GuildId == 0)
                    continue;

                // Receivable quests have no progress record, so a CQuest is built here with state
                // 0 and progress 0.
                CQuest newQuest = new CQuest();
                newQuest.m_QuestID = WillRecvList[i].QuestId;
                SYN_QUEST_INFO QuestInfo = new SYN_QUEST_INFO
                {
                    State = 0,
                    Progress = 0,
                    QuestId = WillRecvList[i].QuestId,
                };

                // A receivable quest becomes RECVSTANDBY only when the hero level lies within
                // MinLev..MaxLev inclusive and the prerequisite quest is complete; e.g. level 20
                // with MinLev 15 and MaxLev 20 qualifies, level 21 does not. Quests that fail keep
                // state 0 but are still listed.
                if(Global.HERO.ObjectInfo.m_Lev >= Def.Value.MinLev &&
                    Global.HERO.ObjectInfo.m_Lev <= Def.Value.MaxLev)
                {
                    if(Global.QuestMgr.IsCompleteQuest(Def.Value.PrevQuestId) == true)
                    {
                        QuestInfo.State = (byte)EQUEST_STATE.EQUEST_STATE_RECVSTANDBY;
                    }
                }

                newQuest.m_QuestInfo = QuestInfo;
                newQuest.m_QuestDef = Def;
                newQuest.m_QuestProcess = Process;

                if (tempQuestList != null && !tempQuestList.ContainsKey(( EQUEST_TYPE )newQuest.m_QuestDef.Value.Type))
                    tempQuestList.Add(( EQUEST_TYPE )newQuest.m_QuestDef.Value.Type, new List<CQuest>());

                tempQuestList[( EQUEST_TYPE )newQuest.m_QuestDef.Value.Type].Add(newQuest);
            }
        }

        // Grid 그리기
        for (EQUEST_TYPE type = EQUEST_TYPE.EQUEST_TYPE_MAIN; type <= EQUEST_TYPE.EQUEST_TYPE_RACE; ++type)
        {
            // The enclosing loop steps the enum from MAIN to RACE with ++, so only types whose
            // values lie in that range are drawn.
            if (tempQuestList.ContainsKey(type))
            {
                for (int i = 0; i < tempQuestList[type].Count; ++i)
                {
                    CQuest kQuest = tempQuestList[type][i];

                    var name = Global.DataMgr.GetGameTextList( kQuest.m_QuestDef.Value.NameId ).Value.Text;
                    // The explanation text goes through GlobalUtill.CutString with 15 and ".."
                    // before the progress suffix is added.
                    string Explain = GlobalUtill.CutString( Global.DataMgr.GetGameTextList( kQuest.m_QuestDef.Value.QuestExplainId ).Value.Text, 15, ".." );
                    // Gives the explanation, a newline, then progress over the process target;
                    // progress 3 with SubjectValue 10 puts "[#3/10]" on the second line.
                    var stateSentence = string.Format( "{0}\n[#{1}/{2}]", Explain, kQuest.m_QuestInfo.Value.Progress, kQuest.m_QuestProcess.Value.SubjectValue );

                    // Here the process ItemId is passed for every quest, while LeftWindowUpdate
                    // passes it only for use-item objectives.
                    AddLWinQuest(kQuest.m_QuestDef.Value.Id, name, stateSentence, (EQUEST_STATE)kQuest.m_QuestInfo.Value.State, kQuest.m_QuestProcess.Value.ItemId, ( EQUEST_TYPE )kQuest.m_QuestDef.Value.Type);
                }
            }
        }
        
        //  위치 조정
        m_Grid.UpdateAllCellData();

        //  NPC 퀘스트 상태
        Global.QuestMgr.NpcQuestState();
    }

    public void GridClear()
    {
        StopCoroutine("Coroutine_LeftQuestSelect");
        m_Grid.ClearItem( true );
    }

    /// <summary>
    /// Scans every data entry (MaxCellData), not only the visible cells, and returns the first one
    /// whose id matches, or null.
    /// </summary>
    public CLeftQuestData GetGridData(ushort Id)
    {
        for (int i = 0; i < m_Grid.MaxCellData; i++)
        {
            CLeftQuestData kGridData = m_Grid.GetCellData(i) as CLeftQuestData;
            if (Id == kGridData.m_QuestIdx)
            {
                return kGridData;
            }
        }
        return null;
    }

    /// <summary>
    /// In this class m_WindowBack is deactivated only by OnTweenFinshed after a closing tween, so
    /// this reopens a fully closed panel and does nothing while the panel is open or still
    /// animating.
    /// </summary>
    public void RecoveryQuestGridPos()
    {
        if (m_WindowBack.gameObject.activeSelf == false)
        {
            MoveWindow();
        }
    }

    /// <summary>
    /// Toggles between open and closed based on m_bOnOff, and ignores the call while this window's
    /// GameObject is inactive.
    /// </summary>
    public void MoveWindow()
    {
        if( gameObject.activeSelf == false ) { return; }

        if (m_bOnOff == true)
        {
            CloseWIndow();
        }
            
        else
        {
            
            CLeftPartyWindow kLeftPartyWidnow = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>( EWINDOW_ID.LeftPartyWindow );
            if (null != kLeftPartyWidnow)
            {
                kLeftPartyWidnow.MoveWindow( false );
            }

            // Reactivation is needed because a finished close deactivates m_WindowBack;
            // PlayForward then animates from the closed 'from' position toward open.
            m_WindowBack.gameObject.SetActive(true);
            m_bOnOff = true;
            m_WindowBack.PlayForward();
        }
        
    }

    /// <summary>
    /// Like the parameterless overload, opening here reactivates m_WindowBack.
    /// </summary>
    public void MoveWindow( bool bState )
    {
        // Unlike the parameterless overload, this applies the requested state without checking
        // whether the GameObject is active or whether the panel is already in that state.
        if( bState )
        {
            CLeftPartyWindow kLeftPartyWidnow = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>( EWINDOW_ID.LeftPartyWindow );
            if (null != kLeftPartyWidnow)
            {
                kLeftPartyWidnow.MoveWindow( false );
            }

            m_WindowBack.gameObject.SetActive(true);
            m_bOnOff = true;
            m_WindowBack.PlayForward();
        }
        else
        {
            CloseWIndow();
        }
    }

    /// <summary>
    /// Only flips the flag and starts the reverse tween; OnTweenFinshed deactivates m_WindowBack
    /// and swaps the arrow backgrounds once the tween ends.
    /// </summary>
    public void CloseWIndow()
    {
        m_bOnOff = false;
        m_WindowBack.PlayReverse();
    }

    /// <summary>
    /// Builds one row's data and highlights it when its id equals m_QuestIdx, which keeps the
    /// selection across rebuilds. AddItem gets false here, and LoadQuest refreshes layout once
    /// after adding all rows.
    /// </summary>
    public void AddLWinQuest(ushort QuestIdx, string QuestName, string QuestExplain, EQUEST_STATE EState, ushort useItemId, EQUEST_TYPE Type)
    {
        CLeftQuestData Data = new CLeftQuestData();

        Data.m_QuestIdx = QuestIdx;
        Data.m_QuestType = string.Empty;
        if(m_QuestIdx == QuestIdx)
        {
           Data.m_bSelectSprite = true;            
        }
        else
        {
            Data.m_bSelectSprite = false;			
        }       
        
        
        // The type label is read from interface text; a type with no case keeps the empty string
        // set above.
        switch (Type)
        {
            case EQUEST_TYPE.EQUEST_TYPE_MAIN:
                {
                    Data.m_QuestType = Global.DataMgr.GetInterFaceText( 809u );
                }
                break;
            case EQUEST_TYPE.EQUEST_TYPE_SUB:
                {
                    Data.m_QuestType = Global.DataMgr.GetInterFaceText( 810u );
                }
                break;
            case EQUEST_TYPE.EQUEST_TYPE_DAILY:
                {
                    Data.m_QuestType = Global.DataMgr.GetInterFaceText( 811u );
                }
                break;
            case EQUEST_TYPE.EQUEST_TYPE_GUILDDAILY:
                {
                    Data.m_QuestType = Global.DataMgr.GetInterFaceText( 812u );
                }
                break;
            case EQUEST_TYPE.EQUEST_TYPE_RACE:
                {
                    Data.m_QuestType = Global.DataMgr.GetInterFaceText( 813u );
                }
                break;
        }
        
        Data.m_QuestName = QuestName;
        Data.m_QuestExplain = QuestExplain;
        Data.m_State = EState;
        Data.m_UseItemId = useItemId;

        m_Grid.AddItem(Data, false);
    }

    /// <summary>
    /// Removes the first row with a matching id and returns whether one was found; layout is
    /// refreshed even when nothing was removed.
    /// </summary>
    public bool RemoveWindQuest(ushort QuestIdx)
    {
        bool result = false;
        for (int i = 0; i < m_Grid.MaxCellData; i++)
        {
            CLeftQuestData kGridData = m_Grid.GetCellData(i) as CLeftQuestData;
            if (kGridData.m_QuestIdx == QuestIdx)
            {
                m_Grid.RemoveItem(kGridData, false);
                result = true;
                break;
            }
        }
        m_Grid.UpdateAllCellData();
        return result;
    }

    /// <summary>
    /// Patches an existing row in place, and bNewQuest becomes true when a row matches. A state
    /// change drops that row's highlight. When no row matches, the list is rebuilt from QuestMgr
    /// rather than from these arguments.
    /// </summary>
    public void UpdateLWindQuest(ushort QuestIdx, string QuestName, string QuestExplain, EQUEST_STATE EState,ushort UseItemId, EQUEST_TYPE Type)
    {

        bool bNewQuest = false;
        for (int i = 0; i < m_Grid.MaxCellData; i++)
        {
            CLeftQuestData kGridData = m_Grid.GetCellData(i) as CLeftQuestData;
            if (kGridData.m_QuestIdx == QuestIdx)
            {
                bNewQuest = true;
                if( false == ( kGridData.m_State == EState ) )
                {
                    if(kGridData.m_bSelectSprite )
                    {
                        kGridData.m_bSelectSprite = false;
                    }
                }
                kGridData.m_QuestName = QuestName;
                kGridData.m_QuestExplain = QuestExplain;
                kGridData.m_State = EState;
                break;
            }
        }

        if( false == bNewQuest )
        {
            UpdateLeftQuest();
        }
        else
        {
            m_Grid.UpdateAllCellData();
        }
    }

    /// <summary>
    /// Handles one quest's change. Null input is ignored, an ACHIEVE state removes the row, and any
    /// other state rebuilds the row text and updates or inserts it through UpdateLWindQuest.
    /// </summary>
    public void LeftWindowUpdate(CQuest QData)
    {
        if (QData == null)
            return;
        if (QData.m_QuestInfo.Value.State == ( int )EQUEST_STATE.EQUEST_STATE_ACHIEVE )
        {
            RemoveWindQuest(QData.m_QuestID);
        }
        else
        {
            string name = string.Empty;
            name += Global.DataMgr.GetGameTextList(QData.m_QuestDef.Value.NameId).Value.Text;

            string Explain = GlobalUtill.CutString( Global.DataMgr.GetGameTextList( QData.m_QuestDef.Value.QuestExplainId ).Value.Text, 15, ".." );
            // The target count is read from the process found by the definition's ProcessId, not
            // from QData.m_QuestProcess; progress 2 of 5 gives the suffix "[#2/5]".
            Explain = string.Format( "{0}\n[#{1}/{2}]", Explain, QData.m_QuestInfo.Value.Progress, Global.DataMgr.GetQuestProcess((ushort)QData.m_QuestDef.Value.ProcessId).Value.SubjectValue);

            // Stays 0 unless the objective is to use an item.
            ushort tempUseItem = 0;
            if (QData.m_QuestProcess.Value.SubjectType == (byte)EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_USEITEM)
            {
                tempUseItem = QData.m_QuestProcess.Value.ItemId;
            }

            UpdateLWindQuest(QData.m_QuestID, name, Explain, (EQUEST_STATE)QData.m_QuestInfo.Value.State, tempUseItem, ( EQUEST_TYPE )QData.m_QuestDef.Value.Type);          
        }
    }

    /// <summary>
    /// Clears the stored selection and every row's highlight. The grid is refreshed only if at
    /// least one row changed, and the selection watcher is then stopped.
    /// </summary>
    public void AllSelectSpriteOff()
    {
        m_QuestIdx = 0;
        int CheckCount = 0;
        for (int i = 0; i < m_Grid.MaxCellData; i++ )
        {
            CLeftQuestData kGridData = m_Grid.GetCellData(i) as CLeftQuestData;
            if(kGridData.m_bSelectSprite == true)
            {
                kGridData.m_bSelectSprite = false;
                CheckCount++;
            }
        }

        if(0 < CheckCount)
        {
            m_Grid.UpdateAllCellData();
        }

        StopCoroutine( "Coroutine_LeftQuestSelect" );
    }

    /// <summary>
    /// Highlights the matching row, stores the id so rebuilds keep it, and starts the watcher that
    /// clears the highlight once automatic movement ends.
    /// </summary>
    public void SelectSpriteOn(ushort QuestIdx)
    {
        m_QuestIdx = QuestIdx;
        for (int i = 0; i < m_Grid.MaxCellData; i++)
        {
            CLeftQuestData kGridData = m_Grid.GetCellData(i) as CLeftQuestData;
            if (QuestIdx == kGridData.m_QuestIdx)
            {
                kGridData.m_bSelectSprite = true;
            }
            else
            {
                kGridData.m_bSelectSprite = false;
            }
        }

        m_Grid.UpdateAllCellData();        
        StartCoroutine( "Coroutine_LeftQuestSelect" );
    }
    /// <summary>
    /// Polls every 0.1 seconds. Once the hero is neither auto-hunting, auto-moving nor moving to a
    /// quest map, it clears the selection and ends; while any of the three holds, the highlight
    /// stays.
    /// </summary>
    IEnumerator Coroutine_LeftQuestSelect()
    {
        // One WaitForSeconds instance is reused on every iteration.
        WaitForSeconds Wait = new WaitForSeconds(0.1f);

        while (true)
        {
            if(Global.HERO.ObjectState.IsAutoHunting == false && 
                Global.HERO.ObjectState.IsAutoMove == false &&
                    Global.HERO.AutoManager.QuestMapMove == false)
            {
                AllSelectSpriteOff();
                yield break;
            }

            yield return Wait;
        }
    }

    /// <summary>
    /// Tween completion callback: at the 'from' end the panel is closed, so the backing is
    /// deactivated and the closed-state arrow background shown; any other end value counts as open.
    /// </summary>
    public void OnTweenFinshed()
    {
        if (m_WindowBack.value == m_WindowBack.from)
        {
            m_WindowBack.gameObject.SetActive(false);
            Background1.gameObject.SetActive(true);
            Background2.gameObject.SetActive(false);
        }
        else
        {
            Background1.gameObject.SetActive(false);
            Background2.gameObject.SetActive(true);
        }
    }

    public void OnBtnOnOff()
    {
        MoveWindow();
    }

    /// <summary>
    /// Only quests bound to a cell in CellListData (MaxCellList entries) are found. Returns the
    /// center of the item icon widget or of the row's "Back" sprite in the guide window's
    /// m_BlockArea space, and Vector3.zero when no cell matches or the row has no "Back" child.
    /// </summary>
    public Vector3 GetGuideUIPos( ushort QuestID, bool ItemIcon )
    {
        UIReuseScrollViewCell[] pCellData = m_Grid.CellListData;
        for ( int i=0; i<m_Grid.MaxCellList; ++i )
        {
            CLeftQuestCell kCell = pCellData[i].GetComponent<CLeftQuestCell>();
            if ( null != kCell && kCell.m_QuestIdx == QuestID )
            {
                if ( ItemIcon == true )
                {
                    CGuideWindow kWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);                    
                    UIWidget widget = kCell.m_ItemIcon.GetComponentInChildren<UIWidget>();
                    return widget.CalculateBounds(kWindow.m_BlockArea.transform).center;
                }
                else
                {
                    Transform back = kCell.transform.FindChild("Back");
                    if ( null != back )
                    {
                        CGuideWindow kWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
                        UISprite sprite = back.GetComponent<UISprite>();
                        return sprite.CalculateBounds(kWindow.m_BlockArea.transform).center;
                    }
                }
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Returns the center of the on/off button's widget in the guide window's m_BlockArea space, or
    /// logs an error and returns Vector3.zero when the button path is missing.
    /// </summary>
    public Vector3 GetGuideUIPosOnOff()
    {
        Transform btn = this.transform.FindChild( "Btn/LeftWinOnOffBtn" );
        if ( null == btn )
        {
            Debug.LogError( "Btn/LeftWinOnOffBtn == null" );
            return Vector3.zero;
        }

        CGuideWindow kWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        
        UIWidget widget = btn.GetComponentInChildren<UIWidget>();
        return widget.CalculateBounds(kWindow.m_BlockArea.transform).center;
    }

    /// <summary>
    /// Handles only the NPC-talk-end navigation step: for the visible cell of QuestId it returns
    /// the row's button GameObject and its "Back" widget with true. Any other step, a missing cell
    /// or a cell without a UIButton returns false with both outputs null.
    /// </summary>
    public bool EnableGuide( EGUIDE_STEP step, ushort QuestId, MonoBehaviour target, out GameObject go, out UIWidget widget )
    {
        widget = null;
        go = null;

        switch ( step )
        {
            // 네비게이션 진행 - NPC와 대화시도 - 대화 종료 후 메인 퀘스트 강조
            case EGUIDE_STEP.Quest_Navigation_NpcTalk_End:
                {
                    UIReuseScrollViewCell[] pCellData = m_Grid.CellListData;
                    for ( int i=0; i<m_Grid.MaxCellList; ++i )
                    {
                        CLeftQuestCell kCell = pCellData[i].GetComponent<CLeftQuestCell>();
                        if ( null != kCell && kCell.m_QuestIdx == QuestId )
                        {
                            UIButton btn = kCell.GetComponent<UIButton>();
                            if ( null != btn )
                            {
                                // 마스크가 플레이어 이동경로를 가려 강조 이펙트를 늘려줌
                                Transform back = btn.transform.FindChild("Back");
                                if ( null == back )
                                {
                                    Debug.LogError( "FindChild() == null" );
                                    return false;
                                }

                                widget = back.GetComponent<UIWidget>();
                                go = btn.gameObject;
                                return true;
                            }
                        }
                    }
                }
                break;
        }
        
        return false;
    }

    //-------------------------------------------------------------------------
    //! GuideClickQuest
    /// <summary>
    /// 가이드 퀘스트 클릭 기능 추가
    /// </summary>
    /// <param name="QuestId"></param>
    //-------------------------------------------------------------------------
    public void GuideClickQuest( ushort QuestId )
    {
        UIReuseScrollViewCell[] pCellData = m_Grid.CellListData;
        for ( int i=0; i<m_Grid.MaxCellList; ++i )
        {
            CLeftQuestCell kCell = pCellData[i].GetComponent<CLeftQuestCell>();
            if ( null != kCell && kCell.m_QuestIdx == QuestId )
            {
                // Simulates a tap on the first matching visible cell, then notifies the guide
                // window only if it exists and is active.
                kCell.OnBtnClick();

                CGuideWindow kGuideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>( EWINDOW_ID.GuideWindow );
                if ( null != kGuideWindow && kGuideWindow.IsActive() )
                {
                    kGuideWindow.OnClickLeftWinodw( kCell );
                }
                break;
            }
        }
    }


    /// <summary>
    /// Adds one more click delegate to the on/off button and to each visible cell's row and
    /// item-icon buttons, each calling the named method on target. The cell delegates set their
    /// first parameter to the cell, so those target methods take one parameter. Cells not in
    /// CellListData at the time of the call get no delegates.
    /// </summary>
    public void EnableGuide( MonoBehaviour target, string FunctionName, string cellItemFunctionName, string OnOffFunctionName )
    {
        Transform btn = this.transform.FindChild( "Btn/LeftWinOnOffBtn" );
        if ( null == btn )
        {
            Debug.LogError( "Btn/LeftWinOnOffBtn == null" );
            return;
        }

        UIButton uiBtn = btn.GetComponent<UIButton>();
        EventDelegate eventDelegate = new EventDelegate( target, OnOffFunctionName );
        uiBtn.onClick.Add( eventDelegate );

        UIReuseScrollViewCell[] pCellData = m_Grid.CellListData;
        for ( int i=0; i<m_Grid.MaxCellList; ++i )
        {
            CLeftQuestCell kCell = pCellData[i].GetComponent<CLeftQuestCell>();
            if ( null != kCell )
            {
                UIButton QuestBtn = kCell.GetComponent<UIButton>();
                if ( null != QuestBtn )
                {
                    eventDelegate = new EventDelegate( target, FunctionName );
                    eventDelegate.parameters[0].value = kCell;
                    QuestBtn.onClick.Add( eventDelegate );
                }

                UIButton ItemBtn = kCell.m_ItemIcon.transform.GetComponentInChildren<UIButton>();
                if ( null != ItemBtn )
                {
                    eventDelegate = new EventDelegate( target, cellItemFunctionName );
                    eventDelegate.parameters[0].value = kCell;
                    ItemBtn.onClick.Add( eventDelegate );
                }
            }
        }
    }

    /// <summary>
    /// Undoes EnableGuide by removing the entry at index 1 of each onClick list. That entry is the
    /// one EnableGuide added only when each button had exactly one handler before, and when the
    /// same buttons are still bound to the visible cells.
    /// </summary>
    public void DisableGuide()
    {
        Transform btn = this.transform.FindChild( "Btn/LeftWinOnOffBtn" );
        if ( null == btn )
        {
            Debug.LogError( "Btn/LeftWinOnOffBtn == null" );
            return;
        }

        UIButton uiBtn = btn.GetComponent<UIButton>();
        uiBtn.onClick.RemoveAt( 1 );

        UIReuseScrollViewCell[] pCellData = m_Grid.CellListData;
        for ( int i=0; i<m_Grid.MaxCellList; ++i )
        {
            CLeftQuestCell kCell = pCellData[i].GetComponent<CLeftQuestCell>();
            if ( null != kCell )
            {
                UIButton QuestBtn = kCell.GetComponent<UIButton>();
                if ( null != QuestBtn )
                {
                    QuestBtn.onClick.RemoveAt( 1 );
                }

                UIButton ItemBtn = kCell.m_ItemIcon.transform.GetComponentInChildren<UIButton>();
                if ( null != ItemBtn )
                {
                    ItemBtn.onClick.RemoveAt( 1 );
                }
            }
        }
    }
}
