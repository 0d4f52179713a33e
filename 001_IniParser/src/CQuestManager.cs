/*
 * Keeps the client's record of the hero's quests in step with the server. It holds one list of
 * active quests per quest type, plus separate lists for quests awaiting reward, completed quests,
 * quests waiting to be offered by an NPC, and auto quests already requested. The first batch from
 * the server arrives through AnsQuestList and is applied by ProcessQuestList; later changes come
 * through SynQuestInfo and AnsAddQuest, and each moves a quest between the lists according to a
 * state re-derived from progress. After changes it refreshes NPC markers, the quest windows and
 * notices, and it places world markers for move-type quests, which UpdateQuestPos polls for hero
 * proximity. Init must run first, because most methods index m_QuestList by quest type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CQuestManager
{
    /// <summary>
    /// Lazily created root transform under which every quest position effect is parented; see
    /// QuestPosParents.
    /// </summary>
    Transform m_QuestPosParent = null;
    /// <summary>
    /// Buffer filled by AnsQuestList and drained in one pass by ProcessQuestList, which then
    /// empties it.
    /// </summary>
    List<PacketDataDef.SYN_QUEST_INFO> m_TempQuestDataList = new List<PacketDataDef.SYN_QUEST_INFO>();
    /// <summary>
    /// Outer index is the quest type (0 up to EQUEST_TYPE_MAX - 1). Init creates one inner list per
    /// type, so a quest lives in the list matching its definition's Type.
    /// </summary>
    List<List<CQuest>> m_QuestList = new List<List<CQuest>>();            //활성 퀘스트 리스트
    List<SCompleteQuest> m_Rewardstandby = new List<SCompleteQuest>();    //보상 받기 대기 퀘스트
    List<SCompleteQuest> m_CompleteQuest = new List<SCompleteQuest>();    //보상 받은 퀘스트 (완료된 퀘스트)
    List<SCompleteQuest> m_WillRecvQuest = new List<SCompleteQuest>();    //받아야 하는 퀘스트
    List<SQuestDEF> m_AutoQuestList = new List<SQuestDEF>();            //자동 퀘스트 리스트
    /// <summary>
    /// Auto quests already requested from the server with ReqAddQuest. AutoQuestReq checks this
    /// list so it does not request them again before the reply arrives.
    /// </summary>
    List<SQuestDEF> m_AutoQuestAnsList = new List<SQuestDEF>();            //자동 퀘스트 보낸 리스트
    /// <summary>
    /// Keyed by quest id, so each quest has at most one marker entry.
    /// </summary>
    Dictionary<ushort, CQuestPos> m_QuestPos = new Dictionary<ushort, CQuestPos>(); //퀘스트 위치 저장리스트
    /// <summary>
    /// Shared builder reused for notice texts; each use clears it first.
    /// </summary>
    StringBuilder SB = new StringBuilder();

    public CQuestManager()
    {
    }

    /// <summary>
    /// Must run before any method that indexes m_QuestList by type, and again after any Clear,
    /// because ListClear removes the per-type lists themselves.
    /// </summary>
    public void Init()
    {
        // Clear also empties m_AutoQuestList, which is reassigned just below.
        Clear();
        for (int i = 0; i < (int)EQUEST_TYPE.EQUEST_TYPE_MAX; ++i)
            m_QuestList.Add(new List<CQuest>());

        // GetQuestDefAuto builds a new list on each call, so clearing it in ListClear leaves the
        // data manager's definitions as they are.
        m_AutoQuestList = Global.DataMgr.GetQuestDefAuto();
    }

    /// <summary>
    /// Empties every list and the left quest panel's grid, leaving m_QuestList with no per-type
    /// lists until Init runs again.
    /// </summary>
    public void Clear()
    {
        ListClear();

        CLeftQuestWindow QuestView = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        if (QuestView != null)
            QuestView.GridClear();
    }

    public void ListClear()
    {
        for (int i = 0; i < m_QuestList.Count; ++i)
            m_QuestList[i].Clear();

        // Drops the inner lists as well, so GetQuestList(Type), IsActiveQuest and similar calls
        // fail with an index error until Init rebuilds them.
        m_QuestList.Clear();

        //버퍼 리스트
        m_TempQuestDataList.Clear();

        //보상받는거
        m_Rewardstandby.Clear();

        //완료된 퀘스트
        m_CompleteQuest.Clear();

        //받아야하는 퀘스트
        m_WillRecvQuest.Clear();

        //퀘스트 포스 이펙트
        m_QuestPos.Clear();

        // Clears the contents only; the list objects are kept.
        if (m_AutoQuestList != null)
            m_AutoQuestList.Clear();

        if (m_AutoQuestAnsList != null)
            m_AutoQuestAnsList.Clear();
    }

    //일일퀘스트 초기화
    public void ClearDailyQuest(ushort Type)
    {
        CLeftQuestWindow QuestView = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        CQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);

        // Runs backwards because RemoveQuest deletes entries from this same list; a forward index
        // would shift past the element after each removal.
        for (int i = m_QuestList[Type].Count - 1; i >= 0; --i)
        {
            if (QuestView != null)
                QuestView.RemoveWindQuest(m_QuestList[Type][i].m_QuestID);

            RemoveCompleteQuest(m_QuestList[Type][i].m_QuestID);
            RemoveAnsAutoQUest(m_QuestList[Type][i].m_QuestID);
            RemoveRewardStandbyQuest(m_QuestList[Type][i].m_QuestID);

            PacketDataDef.SYN_QUEST_INFO Data = new PacketDataDef.SYN_QUEST_INFO();

            Data.QuestId = m_QuestList[Type][i].m_QuestID;
            Data.Progress = 0;
            Data.State = 0;

            // Only QuestId is read by RemoveQuest; the zeroed Progress and State just fill the
            // packet struct.
            RemoveQuest(Data);
        }

        // Auto quests of this type are cleared from the bookkeeping lists even when they are not
        // active, so AutoQuestReq at the end can request them again.
        for (int i = 0; i < m_AutoQuestList.Count; ++i)
        {
            if (m_AutoQuestList[i].Type == Type)
            {
                RemoveCompleteQuest(m_AutoQuestList[i].Id);
                RemoveAnsAutoQUest(m_AutoQuestList[i].Id);
                RemoveRewardStandbyQuest(m_AutoQuestList[i].Id);

                PacketDataDef.SYN_QUEST_INFO Data = new PacketDataDef.SYN_QUEST_INFO();

                Data.QuestId = m_AutoQuestList[i].Id;
                Data.Progress = 0;
                Data.State = 0;
                RemoveQuest(Data);
            }
        }

        // The type list is emptied afterwards as a whole.
        m_QuestList[Type].Clear();
        // Quests of this type waiting for an NPC, and completed ones, are removed too, so
        // prerequisites and next-quest offers are evaluated afresh.
        RemoveWillRecvQuestByType(Type);
        RemoveCompleteQuestByType(Type);

        if (null != QuestWindow)
            QuestWindow.UpdateQuest();

        // Re-requests the auto quests that now pass every check again, including the ones just
        // reset.
        AutoQuestReq();
    }

    /// <summary>
    /// Returns the live inner list, not a copy; changes made by the caller alter the manager's
    /// state.
    /// </summary>
    public List<CQuest> GetQuestList(EQUEST_TYPE Type)
    {
        return m_QuestList[(int)Type];
    }

    public List<List<CQuest>> GetQuestList()
    {
        return m_QuestList;
    }

    public List<SCompleteQuest> GetWillRecvList()
    {
        return m_WillRecvQuest;
    }

    /// <summary>
    /// Searches every type list in order and returns the first quest with a matching id, or null.
    /// </summary>
    public CQuest GetQuest(ushort Id)
    {
        if (m_QuestList == null)
            return null;

        for (int i = 0; i < m_QuestList.Count; ++i)
        {
            for (int j = 0; j < m_QuestList[i].Count; ++j)
            {
                if (m_QuestList[i][j].m_QuestID == Id)
                    return m_QuestList[i][j];
            }
        }

        return null;
    }

    /// <summary>
    /// Id 0 counts as complete, so a PrevQuestId of 0 (no prerequisite) always passes the callers'
    /// prerequisite checks.
    /// </summary>
    public bool IsCompleteQuest(ushort QuestId)
    {
        if (QuestId == 0)
            return true;

        if (m_CompleteQuest == null)
            return false;

        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            if (m_CompleteQuest[i].QuestId == QuestId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// GroupId 0 yields false at once. Otherwise it scans the completed quests and then the active
    /// ones, passing over entries whose group is 0 or equal to GroupId and returning true on the
    /// first entry with any other group.
    /// </summary>
    public bool IsCompleteGroupQuest(ushort GroupId)
    {
        if (GroupId == 0)
            return false;

        if (m_CompleteQuest == null)
            return false;

        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            SCompleteQuest CompleteQuest = m_CompleteQuest[i];
            // Reads QuestDef.Value, so every entry must carry a definition; the Add methods store
            // whatever GetQuestDef returned.
            if (CompleteQuest.QuestDef.Value.GroupId == 0)
                continue;

            if (m_CompleteQuest[i].QuestDef.Value.GroupId == GroupId)
                continue;

            return true;
        }

        for (int i = 0; i < m_QuestList.Count; ++i)
        {
            for (int j = 0; j < m_QuestList[i].Count; ++j)
            {
                if (m_QuestList[i][j].m_QuestDef.Value.GroupId == 0)
                    continue;

                if (m_QuestList[i][j].m_QuestDef.Value.GroupId == GroupId)
                    continue;

                return true;
            }
        }
            

        return false;
    }

    public bool IsRewardStandby(ushort QuestId)
    {
        if (m_Rewardstandby == null)
            return false;

        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].QuestId == QuestId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the id of the first reward-waiting quest whose reward NPC is NPCId, or 0 when there
    /// is none, so 0 doubles as "no quest".
    /// </summary>
    public ushort IsRewardStandbyNPC(ushort NPCId)
    {
        if (m_Rewardstandby == null)
            return 0;

        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].RewardNPCId == NPCId)
                return m_Rewardstandby[i].QuestId;
        }

        return 0;
    }

    /// <summary>
    /// Looks only in the list for the definition's type; an id with no definition is reported as
    /// not active.
    /// </summary>
    public bool IsActiveQuest(ushort QuestId)
    {
        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(QuestId);
        if (!pDef.HasValue)
            return false;

        for (int i = 0; i < m_QuestList[pDef.Value.Type].Count; ++i)
        {
            if (m_QuestList[pDef.Value.Type][i].m_QuestID == QuestId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false for an id with no definition, even if that id sits in the requested list.
    /// </summary>
    bool IsAnsAutoQuest(ushort QuestId)
    {
        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(QuestId);
        if (!pDef.HasValue)
            return false;

        for (int i = 0; i < m_AutoQuestAnsList.Count; ++i)
        {
            if (m_AutoQuestAnsList[i].Id == QuestId)
                return true;
        }

        return false;
    }

    public bool IsWillRecvQuest(ushort QuestId)
    {
        if (m_WillRecvQuest == null)
            return false;

        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            if (m_WillRecvQuest[i].QuestId == QuestId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the definition of the first waiting quest whose OrderNpcId matches, or null.
    /// </summary>
    public SQuestDEF? IsWillRecvQuestbyNPC(ushort NPCId)
    {
        if (m_WillRecvQuest == null)
            return null;

        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            SCompleteQuest CompleteQuest = m_WillRecvQuest[i];
            if (CompleteQuest.QuestDef.Value.OrderNpcId == NPCId)
                return m_WillRecvQuest[i].QuestDef;
        }

        return null;
    }


    /// <summary>
    /// Needs both a definition and its process, otherwise nothing is added. A quest id already
    /// present in its type list is ignored, which makes repeated packets harmless.
    /// </summary>
    public void AddQuest(PacketDataDef.SYN_QUEST_INFO Data)
    {
        CQuest QuestData = new CQuest();
        QuestData.m_QuestID = Data.QuestId;
        QuestData.m_QuestInfo = Data;
        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(Data.QuestId);
        SQuestProcess? pProcess = pDef.HasValue ? Global.DataMgr.GetQuestProcess(pDef.Value.ProcessId) : null;

        if (!pDef.HasValue) return;
        if (!pProcess.HasValue) return;

        QuestData.m_QuestDef = pDef;
        QuestData.m_QuestProcess = pProcess;

        for (int i = 0; i < m_QuestList[QuestData.m_QuestDef.Value.Type].Count; ++i)
        {
            if (m_QuestList[QuestData.m_QuestDef.Value.Type][i].m_QuestID == QuestData.m_QuestID) 
                return;
        }

        m_QuestList[QuestData.m_QuestDef.Value.Type].Add(QuestData);

        // Only State 2 places a position marker; other states are added without one.
        if (Data.State == 2) AddQuestPos(QuestData.m_QuestID, QuestData.m_QuestProcess);
        LeftWindowUpdate(QuestData);
    }

    /// <summary>
    /// Entries are unique by QuestId; a second call for the same id changes nothing, including the
    /// NPC id.
    /// </summary>
    public void AddCompleteQuest(ushort QuestId, ushort NpcId)
    {
        bool bCheck = true;

        if (m_CompleteQuest == null)
            return;

        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            if (m_CompleteQuest[i].QuestId == QuestId)
                bCheck = false;
        }

        if (bCheck == true)
        {
            SCompleteQuest Data;
            Data.QuestId = QuestId;
            Data.RewardNPCId = NpcId;
            // The definition is looked up here and may be null; the type-based removals and group
            // checks later read QuestDef.Value.
            Data.QuestDef = Global.DataMgr.GetQuestDef(QuestId);
            m_CompleteQuest.Add(Data);
        }
    }

    /// <summary>
    /// Same de-duplication as AddCompleteQuest, applied to the reward-waiting list.
    /// </summary>
    public void AddRewardStandby(ushort QuestId, ushort NpcId)
    {
        bool bCheck = true;

        if (m_Rewardstandby == null)
            return;

        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].QuestId == QuestId)
                bCheck = false;
        }

        if (bCheck == true)
        {
            SCompleteQuest Data;
            Data.QuestId = QuestId;
            Data.RewardNPCId = NpcId;
            Data.QuestDef = Global.DataMgr.GetQuestDef(QuestId);
            m_Rewardstandby.Add(Data);
        }
    }

    /// <summary>
    /// Skips ids with no definition and quests for which IsCompleteGroupQuest reports true for
    /// their group; otherwise it adds the quest once, with NpcId stored as RewardNPCId.
    /// </summary>
    public void AddWillRecvQuest(ushort QuestId, ushort NpcId)
    {
        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(QuestId);

        if (!pDef.HasValue)
            return;

        if (m_WillRecvQuest == null)
            return;

        if (IsCompleteGroupQuest(pDef.Value.GroupId) == true)
            return;

        bool bCheck = true;

        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            if (m_WillRecvQuest[i].QuestId == QuestId)
                bCheck = false;
        }

        if (bCheck == true)
        {
            SCompleteQuest Data;
            Data.QuestId = QuestId;
            Data.RewardNPCId = NpcId;
            Data.QuestDef = Global.DataMgr.GetQuestDef(QuestId);
            m_WillRecvQuest.Add(Data);
        }
    }

    /// <summary>
    /// Wraps the id in a CQuest only to find the definition's type; the quest is then removed from
    /// that type's list by id.
    /// </summary>
    public void RemoveQuest(PacketDataDef.SYN_QUEST_INFO Data)
    {
        CQuest QuestData = new CQuest();
        QuestData.m_QuestID = Data.QuestId;
        QuestData.m_QuestInfo = Data;
        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(Data.QuestId);

        if (!pDef.HasValue) return;

        QuestData.m_QuestDef = pDef;

        for (int i = 0; i < m_QuestList[QuestData.m_QuestDef.Value.Type].Count; ++i)
        {
            if (m_QuestList[QuestData.m_QuestDef.Value.Type][i].m_QuestID == QuestData.m_QuestID)
                m_QuestList[QuestData.m_QuestDef.Value.Type].Remove(m_QuestList[QuestData.m_QuestDef.Value.Type][i]);
        }
    }

    public void RemoveCompleteQuest(ushort Id)
    {
        if (m_CompleteQuest == null)
            return;

        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            if (m_CompleteQuest[i].QuestId == Id)
                m_CompleteQuest.Remove(m_CompleteQuest[i]);
        }
    }

    /// <summary>
    /// Collects matches first and removes them afterwards, so the scan never sees the list shift.
    /// Remove on this struct list deletes the first entry equal by value to each collected copy.
    /// </summary>
    public void RemoveCompleteQuestByType(ushort Type)
    {
        List<SCompleteQuest> RemoveList = new List<SCompleteQuest>();
        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            SCompleteQuest CompleteQuest = m_CompleteQuest[i];
            if (CompleteQuest.QuestDef.Value.Type != Type)
                continue;

            SCompleteQuest DelData = m_CompleteQuest[i];
            RemoveList.Add(DelData);
        }

        for (int i = 0; i < RemoveList.Count; ++i)
            m_CompleteQuest.Remove(RemoveList[i]);

        RemoveList.Clear();
    }

    public void RemoveRewardStandbyQuest(ushort Id)
    {
        if (m_Rewardstandby == null)
            return;

        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].QuestId == Id)
                m_Rewardstandby.Remove(m_Rewardstandby[i]);
        }
    }

    /// <summary>
    /// Unlike the other removals there is no null guard; m_WillRecvQuest is created with the object
    /// and is only ever cleared.
    /// </summary>
    public void RemoveWillRecvQuest(ushort Id)
    {
        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            if (m_WillRecvQuest[i].QuestId == Id)
                m_WillRecvQuest.Remove(m_WillRecvQuest[i]);
        }
    }

    /// <summary>
    /// Same two-phase collect-then-remove as RemoveCompleteQuestByType, applied to the waiting
    /// list.
    /// </summary>
    public void RemoveWillRecvQuestByType(ushort Type)
    {
        List<SCompleteQuest> RemoveList = new List<SCompleteQuest>();
        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            SCompleteQuest CompleteQuest = m_WillRecvQuest[i];
            if (CompleteQuest.QuestDef.Value.Type != Type)
                continue;

            SCompleteQuest DelData = m_WillRecvQuest[i];
            RemoveList.Add(DelData);
        }

        for (int i = 0; i < RemoveList.Count; ++i)
            m_WillRecvQuest.Remove(RemoveList[i]);

        RemoveList.Clear();
    }

    public void RemoveAnsAutoQUest(ushort Id)
    {
        for (int i = 0; i < m_AutoQuestAnsList.Count; ++i)
        {
            if (m_AutoQuestAnsList[i].Id == Id)
                m_AutoQuestAnsList.Remove(m_AutoQuestAnsList[i]);
        }
    }

    /// <summary>
    /// Replaces only the packet data of a quest already in its type list; it never adds one. A
    /// missing definition or entry is logged and ignored.
    /// </summary>
    public void UpdateQuest(PacketDataDef.SYN_QUEST_INFO Data)
    {
        CQuest QuestData = null;
        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(Data.QuestId);

        if (!pDef.HasValue)
        {
            Debug.LogError("QuestDef == null... Id" + Data.QuestId);
            return;
        }

        for (int i = 0; i < m_QuestList[pDef.Value.Type].Count; ++i)
        {
            if (m_QuestList[pDef.Value.Type][i].m_QuestID == Data.QuestId)
            {
                QuestData = m_QuestList[pDef.Value.Type][i];
                break;
            }
        }

        if (QuestData == null)
        {
            Debug.LogError(string.Format("Serach Not Found... m_QuestList type:{0} id:{1}", ((EQUEST_TYPE)pDef.Value.Type).ToString(), Data.QuestId));
            return;
        }

        QuestData.m_QuestInfo = Data;

        LeftWindowUpdate(QuestData);
    }

    /// <summary>
    /// AutoGet above 0 means the client asks the server for the quest itself; AutoGet 0 sends it
    /// through WIllRecvQuest so an NPC offers it. A quest is requested only if level, race,
    /// prerequisite and group checks pass and it is not already complete, active, awaiting reward
    /// or requested.
    /// </summary>
    public void AutoQuestReq()
    {
        if (m_AutoQuestList == null)
            return;

        bool FuncClose = false;

        for (int i = 0; i < m_AutoQuestList.Count; ++i)
        {
            //AutoGet = 0 : NPC 신청퀘스트
            //AutoGet = 1 ~ N : Daily 리셋 시간

            if(m_AutoQuestList[i].AutoGet > 0)
            {
                // The range is inclusive: with MinLev 10 and MaxLev 20, levels 10 through 20 pass
                // and 9 or 21 are skipped.
                if (Global.HERO.ObjectInfo.m_Lev < m_AutoQuestList[i].MinLev) continue;
                if (Global.HERO.ObjectInfo.m_Lev > m_AutoQuestList[i].MaxLev) continue;
                if (m_AutoQuestList[i].Race != 0)
                {
                    if (Global.HERO.ObjectInfo.m_Race != m_AutoQuestList[i].Race) continue;
                }
                if (m_AutoQuestList[i].PrevQuestId != 0)
                {
                    if (IsCompleteQuest(m_AutoQuestList[i].PrevQuestId) == false) continue;
                }

                if (IsCompleteQuest(m_AutoQuestList[i].Id)) continue;
                if (IsActiveQuest(m_AutoQuestList[i].Id)) continue;
                if (IsRewardStandby(m_AutoQuestList[i].Id)) continue;
                if (IsAnsAutoQuest(m_AutoQuestList[i].Id)) continue;
                if (IsCompleteGroupQuest(m_AutoQuestList[i].GroupId)) continue;

                Global.NetworkMgr.ReqAddQuest(m_AutoQuestList[i].Id);
                SQuestDEF stProcData = m_AutoQuestList[i];
                // Recorded right after the request so a later call before the server's reply does
                // not send it again; SynQuestInfo and AnsAddQuest remove it.
                m_AutoQuestAnsList.Add(stProcData);
                FuncClose = true;
            }
            else
            {
                WIllRecvQuest(m_AutoQuestList[i].Id);
            }
        }

        // The guide refresh and cash shop event request run only when this pass sent no quest
        // request.
        if (FuncClose == false)
        {
            if (Global.GameMgr.m_GuideData != null)
            {
                CGuideWindow Guide = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
                Guide.UpdateState();
            }

            Global.CashShopMgr.ReqCashShopEvent();
        }
    }

    /// <summary>
    /// Pushes the change only to windows that exist and are currently active; hidden windows are
    /// left as they are.
    /// </summary>
    public void LeftWindowUpdate(CQuest QData)
    {
        CLeftQuestWindow LeftQuests = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        if (null != LeftQuests && LeftQuests.IsActive())
            LeftQuests.LeftWindowUpdate(QData);

        CQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);
        if (null != QuestWindow && QuestWindow.IsActive())
            QuestWindow.UpdateQuest();
    }

    /// <summary>
    /// Places a marker only for a MOVE-type process in the hero's current field. The process's PosY
    /// becomes the world z coordinate, with height 0.
    /// </summary>
    public void AddQuestPos(ushort QuestId, SQuestProcess? Data)
    {
        if (!Data.HasValue)
            return;

        if (Global.HERO.ObjectInfo.m_FieldId != Data.Value.FieldId)
            return;

        if(Data.Value.SubjectType != CProcess.TYPE.MOVE)
            return;

        Vector3 Pos = new Vector3(Data.Value.PosX, 0, (float)Data.Value.PosY);

        // The marker entry is built inside the effect callback. If eff is null the entry is still
        // stored with no effect object, so proximity checks still run for it.
        Global.EffectMgr.CreateEffect(71, Pos, (CEffect eff) =>
        {
            if (eff != null)
            {
                eff.Play();
            }

            CQuestPos QuestPosData = new CQuestPos();

            QuestPosData.Id = QuestId;
            QuestPosData.FieldId = Data.Value.FieldId;
            QuestPosData.Pos = Pos;
            QuestPosData.bPick = false;

            QuestPosData.QuestObject = eff;

            if (QuestPosData.QuestObject != null)
            {            
                QuestPosData.QuestObject.transform.localRotation = Quaternion.LookRotation(Vector3.back);
                QuestPosData.QuestObject.transform.parent = QuestPosParents();
                // The effect's end callback is cleared, and its life type is set to NONE just
                // below.
                QuestPosData.QuestObject.SetEffectEndCallBack(null, QuestPosData.Id);
				QuestPosData.QuestObject.m_LifeType = EEFFECT_LIFE_TYPE.NONE;
			}
            else
                Debug.LogWarning("eff==null FileID: 601");

            // A second marker for the same quest id is not stored; the first entry remains.
            if (m_QuestPos.ContainsKey(QuestPosData.Id) == false) m_QuestPos.Add(QuestPosData.Id, QuestPosData);
        });

        // Tells the hero's auto manager that quest positions need checking again.
        if (Global.HERO != null && Global.HERO.AutoManager != null) Global.HERO.AutoManager.SetUpdateQuestPos(true);
    }

    /// <summary>
    /// Sets the pick flag of an existing marker; with the default false the quest becomes eligible
    /// again for the proximity request in UpdateQuestPos.
    /// </summary>
    public void QuestPosReset(ushort Id, bool bPickCheck = false)
    {
        CQuestPos QuestPosdata = GetQuestPos(Id);
        QuestPosdata.bPick = bPickCheck;
    }

    /// <summary>
    /// Rebuilds the marker table from the active quest lists, for example after a field change.
    /// Only MOVE quests in the hero's current field that are in the active state get a marker.
    /// </summary>
    public void CheckQuestPos()
    {
        // Empties the table without ending the effects stored in it.
        m_QuestPos.Clear();

        if (m_QuestList == null)
            return;

        for (int i = 0; i < (int)EQUEST_TYPE.EQUEST_TYPE_MAX; ++i)
        {
            for (int j = 0; j < m_QuestList[i].Count; ++j)
            {
                // Reads m_QuestProcess.Value and m_QuestInfo.Value, which AddQuest always sets
                // before adding a quest to a list.
                if (m_QuestList[i][j].m_QuestProcess.Value.SubjectType != CProcess.TYPE.MOVE) continue;
                if (Global.HERO.ObjectInfo.m_FieldId != m_QuestList[i][j].m_QuestProcess.Value.FieldId) continue;
                if (m_QuestList[i][j].m_QuestInfo.Value.State != (int)EQUEST_STATE.EQUEST_STATE_ACTIVE) continue;

                AddQuestPos(m_QuestList[i][j].m_QuestID, m_QuestList[i][j].m_QuestProcess);
            }
        }
    }

    /// <summary>
    /// Ends the marker's effect, if it has one, before dropping the entry; an unknown id does
    /// nothing.
    /// </summary>
    public void DeleteQuestPos(ushort Id)
    {
        if (m_QuestPos.ContainsKey(Id) == true)
        {
            if (m_QuestPos[Id].QuestObject != null)
            {
                m_QuestPos[Id].QuestObject.EffectEnd(false);
            }
            m_QuestPos.Remove(Id);
        }
    }

    public CQuestPos GetQuestPos(ushort Id)
    {
        if (m_QuestPos.ContainsKey(Id) == true)
        {
            return m_QuestPos[Id];
        }

        return null;
    }

    /// <summary>
    /// Creates the "QuestPos" GameObject on first use and reuses it afterwards.
    /// </summary>
    Transform QuestPosParents()
    {
        if (m_QuestPosParent == null)
        {
            GameObject Obj = new GameObject("QuestPos");
            m_QuestPosParent = Obj.transform;
        }

        return m_QuestPosParent;
    }

    /// <summary>
    /// Returns false only when no markers exist; otherwise true, whether or not a request was sent.
    /// </summary>
    public bool UpdateQuestPos()
    {
        if (m_QuestPos.Count == 0) return false;

        Dictionary<ushort, CQuestPos>.Enumerator it = m_QuestPos.GetEnumerator();
        while (it.MoveNext())
        {
            CQuestPos data = it.Current.Value;

            if(data != null)
            {
                if (data.bPick == true)
                    continue;

                float Dist = Vector3.Distance(data.Pos, Global.HERO.Unit.ModelTransform.position);

                // Distance is measured in world units in 3D. A hero 2.5 units from an unpicked
                // marker sends ReqQuestProcess once, and bPick then blocks repeats until
                // QuestPosReset clears it.
                if (Dist < 3)
                {
                    data.bPick = true;
                    Global.NetworkMgr.ReqQuestProcess(data.Id);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Only buffers the entry; nothing is applied until ProcessQuestList runs.
    /// </summary>
    public void AnsQuestList(PacketDataDef.SYN_QUEST_INFO Data)
    {
        m_TempQuestDataList.Add(Data);
    }

    /// <summary>
    /// Applies the buffered server list in arrival order, sorting each quest by state into the
    /// active, reward-waiting and completed lists.
    /// </summary>
    public void ProcessQuestList()
    {
        if (m_TempQuestDataList == null)
            return;

        for (int i = 0; i < m_TempQuestDataList.Count; ++i)
        {
            PacketDataDef.SYN_QUEST_INFO Data = m_TempQuestDataList[i];

            SQuestDEF? pCNTDef = Global.DataMgr.GetQuestDef(Data.QuestId);

            // An unknown id or process is logged and skipped, and the rest of the batch is
            // still applied.
            if (!pCNTDef.HasValue)
            {
                Global.DebugLog("Quest notDef : "+ Data.QuestId);
                continue;
            }

            //클라에서 프로세스 최신화안된 퀘스트 체크
            if (Data.State == (int)EQUEST_STATE.EQUEST_STATE_ACTIVE)
            {
                SQuestProcess? pProcDef = Global.DataMgr.GetQuestProcess(pCNTDef.Value.ProcessId);
                if (!pProcDef.HasValue)
                {
                    Global.DebugLog("Quest Proc notDef : " + pCNTDef.Value.ProcessId);
                    continue;
                }

                // A quest whose progress already meets the target is treated as achieved: with
                // SubjectValue 10, Progress 10 or 12 becomes ACHIEVE, while Progress 9 stays
                // ACTIVE.
                if(Data.Progress >= pProcDef.Value.SubjectValue)
                {
                    Data.State = (int)EQUEST_STATE.EQUEST_STATE_ACHIEVE;
                }
            }

            switch ((EQUEST_STATE)Data.State)
            {
                case EQUEST_STATE.EQUEST_STATE_ACTIVE:
                {
                    AddQuest(Data);

                    RemoveWillRecvQuest(Data.QuestId);
                }
                break;
                // An achieved quest is put both in the reward-waiting list and in the active list
                // of its type.
                case EQUEST_STATE.EQUEST_STATE_ACHIEVE:
                {
                    AddRewardStandby(Data.QuestId, pCNTDef.Value.RewardNpcId);

                    AddQuest(Data);
                }
                break;
                case EQUEST_STATE.EQUEST_STATE_COMPLETE:
                {
                    AddCompleteQuest(Data.QuestId, pCNTDef.Value.RewardNpcId);

                    // Offers the next quest in the chain through the usual waiting checks; a
                    // NextQuestId of 0 has no definition and is dropped there.
                    WIllRecvQuest(pCNTDef.Value.NextQuestId);

                }
                break;
                default:
                    Global.DebugLog("Quest State Err : AnsQuestList, SYN_QUEST_INFO State : " + Data.State);
                break;
            }
        }

        // The buffer is emptied after the whole pass, and the NPC markers are
        // refreshed once for the whole batch.
        m_TempQuestDataList.Clear();

        NpcQuestState();
    }

    /// <summary>
    /// Handles a server update for one quest. The packet's state is re-derived, the stored entry is
    /// updated, and the quest then moves between lists according to the result.
    /// </summary>
    public void SynQuestInfo(PacketDef.SYN_QUESTINFO Data)
    {
        PacketDataDef.SYN_QUEST_INFO QuestData = Data.QuestInfo;
        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(QuestData.QuestId);
        SQuestProcess? pProcDef = pDef.HasValue ? Global.DataMgr.GetQuestProcess(pDef.Value.ProcessId) : null;

        if (!pDef.HasValue)
            return;
        
        if (!pProcDef.HasValue)
            return;
        
        //프로세스 체크
        if(QuestData.State == (int)EQUEST_STATE.EQUEST_STATE_ACTIVE || QuestData.State == (int)EQUEST_STATE.EQUEST_STATE_ACHIEVE)
        {
            if (QuestData.Progress >= pProcDef.Value.SubjectValue)
            {
                QuestData.State = (int)EQUEST_STATE.EQUEST_STATE_ACHIEVE;
            }
            else
            {
                QuestData.State = (int)EQUEST_STATE.EQUEST_STATE_ACTIVE;
            }
        }
        // Runs before the switch so the stored quest already holds the new progress when windows
        // and notices read it.
        UpdateQuest(QuestData);
        RemoveAnsAutoQUest(QuestData.QuestId);

        switch ((EQUEST_STATE)QuestData.State)
        {
            case EQUEST_STATE.EQUEST_STATE_ACTIVE:
                {
                    // The progress notice is shown only for quests present in the active lists.
                    if (IsActiveQuest(QuestData.QuestId))
                    {
                        NpcQuestState();

                        SB.Clear();
                        // Formats the explanation text cut to 15 characters with "..", then
                        // progress over target, for example "text\n[3/10]".
                        SB.AppendFormat("{0}\n[{1}/{2}]", GlobalUtill.CutString(Global.DataMgr.GetGameTextList(pDef.Value.QuestExplainId).Value.Text, 15, ".."), QuestData.Progress, Global.DataMgr.GetQuestProcess(pDef.Value.ProcessId).Value.SubjectValue);

                        Global.NoticeMgr.AddNotic_Quest(48, QuestData.QuestId, SB.ToString());
                    }
                }
                break;
            case EQUEST_STATE.EQUEST_STATE_ACHIEVE:
                {
                    DeleteQuestPos(QuestData.QuestId);
                    RemoveWillRecvQuest(QuestData.QuestId);
                
                    // Guarded so the achievement notice, marker refresh and item-use effect happen
                    // only the first time a quest enters the reward-waiting list.
                    if (IsRewardStandby(QuestData.QuestId) == false)
                    {
                        AddRewardStandby(QuestData.QuestId, pDef.Value.RewardNpcId);

                        NpcQuestState();

                        SB.Clear();
                        SB.AppendFormat(Global.DataMgr.GetInterFaceText(607), Global.DataMgr.GetGameText(pDef.Value.NameId));
                        Global.NoticeMgr.AddPopUpNotice(SB.ToString());

                        if (pProcDef.Value.SubjectType == CProcess.TYPE.ITEM_USE_QUEST)
                            Global.HERO.SetAttachEffect(55);
                    }
                }
                break;
            // The quest leaves the reward-waiting and active lists, is recorded as complete, and
            // the next quest is offered. AutoQuestReq runs next because auto quests with this one
            // as prerequisite may now qualify.
            case EQUEST_STATE.EQUEST_STATE_COMPLETE:
                {
                    RemoveRewardStandbyQuest(QuestData.QuestId);
                    RemoveQuest(QuestData);
                    AddCompleteQuest(QuestData.QuestId, pDef.Value.RewardNpcId);

                    WIllRecvQuest(pDef.Value.NextQuestId);

                    NpcQuestState();

                    AutoQuestReq();

                    CNpcWindow NpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
                    if (null != NpcWindow && NpcWindow.IsActive())
                        NpcWindow.ClearQuest();

                    SB.Clear();
                    SB.AppendFormat(Global.DataMgr.GetInterFaceText(608), Global.DataMgr.GetGameText(pDef.Value.NameId));
                    Global.NoticeMgr.AddPopUpNotice(SB.ToString());

                    if (Global.GameMgr.m_GuideData != null)
                    {
                        CGuideWindow Guide = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
                        Guide.UpdateState();
                        Guide.CheckEndGuide(QuestData.QuestId);
                    }

					Global.SoundAction.PlaySFX(9017);

                }
                break;
        }

        CHeroMenuWindow MenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != MenuWindow && MenuWindow.IsActive())
            MenuWindow.UpdateContentsLimit();
    }

    /// <summary>
    /// Adds the granted quest, drops it from the requested and waiting lists, refreshes the NPC
    /// markers and shows the accepted notice.
    /// </summary>
    public void AnsAddQuest(PacketDef.ANS_ADDQUEST Data)
    {
        //패킷으로 온것이므로 신청 즉시 신청한 퀘스트 리스트에서 삭제하지 말고 새로받아(SYN_QUESTINFO) 확인하고 삭제한다.

        PacketDataDef.SYN_QUEST_INFO QuestData = Data.QuestInfo;
        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(QuestData.QuestId);

        if (!pDef.HasValue)
            return;

        AddQuest(QuestData);
        RemoveAnsAutoQUest(QuestData.QuestId);
        RemoveWillRecvQuest(QuestData.QuestId);
        NpcQuestState();

        SB.Clear();
        SB.AppendFormat(Global.DataMgr.GetInterFaceText(606), Global.DataMgr.GetGameText(pDef.Value.NameId));
        Global.NoticeMgr.AddPopUpNotice(SB.ToString());
    }

    /// <summary>
    /// Offers QuestId through an NPC when the chain check passes and no other quest of its type is
    /// waiting. It gets State 1 when level and prerequisite fit, State 0 if it is a sub quest that
    /// does not yet fit, and is dropped otherwise.
    /// </summary>
    public void WIllRecvQuest(ushort QuestId)
    {
        if (WillRecvQuestList(QuestId) == false) return;

        SQuestDEF? pDef = Global.DataMgr.GetQuestDef(QuestId);

        if (!pDef.HasValue)
            return;

        if (CanWillRecvQuestType(pDef.Value.Type) == false)
            return;

        PacketDataDef.SYN_QUEST_INFO Data = new PacketDataDef.SYN_QUEST_INFO();

        if (Global.HERO.ObjectInfo.m_Lev >= pDef.Value.MinLev && 
            Global.HERO.ObjectInfo.m_Lev <= pDef.Value.MaxLev && 
            IsCompleteQuest(pDef.Value.PrevQuestId) == true)
        { //현재퀘스트
            Data.State = 1;
        }
        else if (pDef.Value.Type == (ushort)EQUEST_TYPE.EQUEST_TYPE_SUB)
        { //추천퀘스트
            Data.State = 0;
        }
        else
        { 
            return;
        }

        Data.Progress = 0;
        Data.QuestId = QuestId;

        CQuest QuestData = new CQuest();
        QuestData.m_QuestID = QuestId;
        QuestData.m_QuestInfo = Data;
        SQuestDEF? pDef2 = Global.DataMgr.GetQuestDef(pDef.Value.Id);
        SQuestProcess? pProcDef = Global.DataMgr.GetQuestProcess(pDef2.Value.ProcessId);
        if (!pDef2.HasValue) return;
        if (!pProcDef.HasValue) return;

        QuestData.m_QuestDef = pDef2;
        QuestData.m_QuestProcess = pProcDef;

        // Stores the quest's OrderNpcId in the waiting list as its NPC.
        AddWillRecvQuest(pDef.Value.Id, pDef.Value.OrderNpcId);
        LeftWindowUpdate(QuestData);
    }

    /// <summary>
    /// Refuses quests that are complete, awaiting reward or active. It then follows the NextQuestId
    /// chain from Id and returns false if any link is already waiting or has no definition;
    /// reaching id 0 returns true. For a chain A then B then 0, it returns false if B is already
    /// waiting.
    /// </summary>
    public bool WillRecvQuestList(ushort Id)
    {
        if (IsCompleteQuest(Id)) return false;
        if (IsRewardStandby(Id)) return false;
        if (IsActiveQuest(Id)) return false;

        SQuestDEF? DataDef = Global.DataMgr.GetQuestDef(Id);

        if (!DataDef.HasValue)
            return false;

        ushort Prev = Id;
        bool Check = true;

        while (true)
        {
            if (Prev == 0)
            {
                Check = true;
                break;
            }

            if (!IsWillRecvQuest(Prev))
            {
                SQuestDEF? pDef = Global.DataMgr.GetQuestDef(Prev);

                if (!pDef.HasValue)
                {
                    Check = false;
                    break;
                }

                Prev = pDef.Value.NextQuestId;
            }
            else
            {
                Check = false;
                break;
            }
        }


        return Check;
    }

    /// <summary>
    /// Allows at most one waiting quest per type: false as soon as any waiting entry with a
    /// definition has this Type.
    /// </summary>
    public bool CanWillRecvQuestType(ushort Type)
    {
        if (m_WillRecvQuest == null)
            return true;

        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            SCompleteQuest CN2 = m_WillRecvQuest[i];
            if (CN2.QuestDef.HasValue)
            {
                if (m_WillRecvQuest[i].QuestDef.Value.Type == Type)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A quest awaiting reward at this NPC takes priority and returns REWARDRECV. Otherwise the
    /// first waiting quest ordered by this NPC decides; it returns QUESTRECV, or NONE when level or
    /// prerequisite fail, and QuestId is set to that quest either way.
    /// </summary>
    public ENPCQUEST_STATE NpcQuestState(ushort NpcId, ref ushort QuestId)
    {
        ENPCQUEST_STATE nRet = ENPCQUEST_STATE.NONE;

        //이벤트 보상을 줄수 있는 NPC인지 확인
        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].RewardNPCId == NpcId)
            {
                nRet = ENPCQUEST_STATE.ENPCQUEST_REWARDRECV;
                QuestId = m_Rewardstandby[i].QuestId;                
                return nRet;
            }
        }

        //추가해야 하는 퀘스트가 있는지 확인 (관리형, 일일, 주간)
        if (nRet == ENPCQUEST_STATE.NONE)
        {
            for (int i = 0; i < m_WillRecvQuest.Count; ++i)
            {
                SCompleteQuest CN2 = m_WillRecvQuest[i];
                SQuestDEF? stCNT = null;

                if (CN2.QuestDef.Value.OrderNpcId == NpcId)
                {
                    QuestId = m_WillRecvQuest[i].QuestId;
                    stCNT = Global.DataMgr.GetQuestDef(QuestId);

                    nRet = ENPCQUEST_STATE.ENPCQUEST_QUESTRECV;

                    // Lv체크
                    if (Global.HERO.ObjectInfo.m_Lev < stCNT.Value.MinLev) nRet = ENPCQUEST_STATE.NONE;
                    if (Global.HERO.ObjectInfo.m_Lev > stCNT.Value.MaxLev) nRet = ENPCQUEST_STATE.NONE;
                    if (IsCompleteQuest(stCNT.Value.PrevQuestId) == false) nRet = ENPCQUEST_STATE.NONE;

                    return nRet;
                }
            }
        }

        return nRet;
    }

    /// <summary>
    /// Asks every NPC object to rebuild its quest marker, which may read state from this manager.
    /// </summary>
    public void NpcQuestState()
    {
        Dictionary<uint, CBaseObject> Objects = Global.ObjectMgr.GetObjectDic(EOBJECT_TYPE.OBJECT_NPC);
        if (Objects == null)
            return;

        Dictionary<uint, CBaseObject>.Enumerator it = Objects.GetEnumerator();
        while (it.MoveNext())
        {
            CNpc Npc = it.Current.Value as CNpc;
            if (Npc != null)
            {
                Npc.SetQuestObject();
            }
        }
    }

    /// <summary>
    /// Counts quests linked to this NPC that the hero could accept now. Each is skipped when race,
    /// repeat type, reward-waiting, complete, active, prerequisite or level rules out accepting it.
    /// </summary>
    public int JudgmentQuestFunc(ushort Id)
    {
        List<SQuestDEF> stCNT = Global.DataMgr.GetQuestDefNPC(Id);
        int Count = 0;

        if (stCNT != null)
        {
            for (int i = 0; i < stCNT.Count; ++i)
            {
                //Race Check
                if (Global.HERO.ObjectInfo.m_Race != stCNT[i].Race && stCNT[i].Race != 0) continue;

                if (stCNT[i].RepeatType == 1) continue;  //반복 가능여부 확인 : 0 = 1회, 1 = 무한
                if (IsRewardStandby(stCNT[i].Id)) continue; //보상 가능여부 확인      
                if (IsCompleteQuest(stCNT[i].Id)) continue;  //이미 한 퀘스트인지 확인.
                if (IsActiveQuest(stCNT[i].Id)) continue;  //내가 받아서 진행중인 퀘스트인지 확인.
                if (stCNT[i].PrevQuestId != 0) { if (!IsCompleteQuest(stCNT[i].PrevQuestId)) continue; } //이전 퀘스트 수행완료여부 확인

                // The same inclusive level range as AutoQuestReq: only levels from MinLev through
                // MaxLev are counted.
                if (Global.HERO.ObjectInfo.m_Lev < stCNT[i].MinLev || Global.HERO.ObjectInfo.m_Lev > stCNT[i].MaxLev) continue; //Lv체크

                Count += 1;
            }
        }

        return Count;
    }
}
