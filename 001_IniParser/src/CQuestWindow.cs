/*
 * Shows the player's quest list in a reusable grid and, for a selected row, the quest's target
 * text, its progress and one icon per reward slot. The tab buttons store a tab state and call
 * UpdateQuest, which sends the normal tab to SetNormalQuest. SetNormalQuest fills the grid from
 * the quest manager's accepted quests and then from its will-receive list. BtnClick, called with a
 * row's sprite and quest index, highlights the row and fills the detail panel. It then hands the
 * definition to SetQuestReward, which stores the reward list that OnRwdClick later reads by slot
 * index. Clear resets the tab state to zero, and UpdateQuest treats zero as the normal tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CQuestWindow : CWindow
{
    /// <summary>
    /// Current tab as a byte cast of EQUESTTAB_STATE; zero means no tab has been chosen, and
    /// UpdateQuest replaces it with the normal tab.
    /// </summary>
    byte m_QuestTabState;

    public UIReuseGrid m_Grid;
    public UILabel m_QuestExplain;
    public UILabel m_QuestSubject;
    public GameObject m_QuestReward;
    public UISprite[] m_QuestRewardPos;

    /// <summary>
    /// Built in InitWindow with the same length as m_QuestRewardPos, so SetQuestReward can index
    /// both arrays with one counter.
    /// </summary>
    CIcon2D[] m_QuestRewards;
    /// <summary>
    /// Highlight sprite of the selected grid row; BtnClick hides the previous one before showing
    /// the new one, and Clear forgets it.
    /// </summary>
    UISprite m_SelectData;

    /// <summary>
    /// Rewards of the quest last shown in the detail panel; OnRwdClick indexes it with the clicked
    /// icon's slot number.
    /// </summary>
    List<SQuestReward> m_RwdList;
    SQuestDEF? m_SelectQuestData;

    protected override void InitWindow()
    {
        m_QuestRewards = new CIcon2D[m_QuestRewardPos.Length];
        for (int i = 0; i < m_QuestRewardPos.Length; ++i)
        {
            // Each icon is created under its slot object with OnRwdClick as its click handler. Its
            // Data holds the boxed slot index, which OnRwdClick unboxes to pick the matching entry
            // of m_RwdList.
            m_QuestRewards[i] = Global.WindowMgr.CreateIcon2D(m_QuestRewardPos[i].gameObject, this, "OnRwdClick").GetComponent<CIcon2D>();
            m_QuestRewards[i].Data = (object)i;
        }

        m_QuestTabState = 0;
        m_Grid.InitData(null);
        Clear();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // Clearing runs on both activation and deactivation, so opening the window starts from an
        // empty detail panel and, through the zeroed tab state, on the normal tab.
        Clear();

        if (bActive)
        {
            UpdateQuest();
        }
        else
        {
            m_QuestTabState = 0;
        }
    }

    /// <summary>
    /// The tab handlers set the tab and rebuild the list; they leave the detail panel and the
    /// reward list as they were.
    /// </summary>
    public void OnBtnNormal()
    {
        m_QuestTabState = (byte)EQUESTTAB_STATE.EQUESTTAB_NORMAL;
        UpdateQuest();
    }

    public void OnBtnMission()
    {
        m_QuestTabState = (byte)EQUESTTAB_STATE.EQUESTTAB_MISSION;
        UpdateQuest();
    }

    public void OnBtnAchivement()
    {
        m_QuestTabState = (byte)EQUESTTAB_STATE.EQUESTTAB_ACHIVEMENT;
        UpdateQuest();
    }

    public void Clear()
    {
        // Zeroing the tab makes the next UpdateQuest fall back to the normal tab.
        m_QuestTabState = 0;
        m_QuestReward.SetActive(false);
        m_QuestExplain.text = string.Empty;
        m_QuestSubject.text = string.Empty;
        m_RwdList = null;
        m_SelectQuestData = null;
        m_SelectData = null;
        m_Grid.ClearItem();
    }

    void SetNormalQuest()
    {
        m_QuestTabState = (byte)EQUESTTAB_STATE.EQUESTTAB_NORMAL;
        // The grid is emptied only when MaxCellData is nonzero, before the accepted quests are
        // added back.
        if (m_Grid.MaxCellData != 0)
        {
            m_Grid.ClearItem(false);
        }

        // Each inner list is flattened into the grid in order, and entries without a definition
        // are skipped.
        List<List<CQuest>> CanAceptQuest = Global.QuestMgr.GetQuestList();
        for (int i = 0; i < CanAceptQuest.Count; ++i)
        {
            for (int j = 0; j < CanAceptQuest[i].Count; ++j)
            {
                CQuestData QuestData = new CQuestData();
                QuestData.m_QuestIdx = CanAceptQuest[i][j].m_QuestID;
                var Type = string.Empty;
                var Explain = string.Empty;

                // A missing definition skips only this one entry.
                if (!CanAceptQuest[i][j].m_QuestDef.HasValue)
                    continue;

                // Picks an interface-text prefix for each quest type; any other type leaves the
                // prefix empty, so the name is just the quest's own text.
                switch ((EQUEST_TYPE)CanAceptQuest[i][j].m_QuestDef.Value.Type)
                {
                    case EQUEST_TYPE.EQUEST_TYPE_MAIN:
                        Type = Global.DataMgr.GetInterFaceText(809);
                        break;

                    case EQUEST_TYPE.EQUEST_TYPE_SUB:
                        Type = Global.DataMgr.GetInterFaceText(810);
                        break;

                    case EQUEST_TYPE.EQUEST_TYPE_RACE:
                        Type = Global.DataMgr.GetInterFaceText(811);
                        break;

                    case EQUEST_TYPE.EQUEST_TYPE_DAILY:
                        Type = Global.DataMgr.GetInterFaceText(812);
                        break;

                    case EQUEST_TYPE.EQUEST_TYPE_GUILDDAILY:
                        Type = Global.DataMgr.GetInterFaceText(813);
                        break;
                }

                string QuestName = Type + Global.DataMgr.GetGameTextList(CanAceptQuest[i][j].m_QuestDef.Value.NameId).Value.Text;
                // The explanation ends with the current progress over the process's target value;
                // for example, progress 3 and SubjectValue 10 give "<text> (3/10)".
                Explain = Global.DataMgr.GetGameTextList(CanAceptQuest[i][j].m_QuestDef.Value.QuestExplainId).Value.Text + " (" + CanAceptQuest[i][j].m_QuestInfo.Value.Progress.ToString() + "/" + Global.DataMgr.GetQuestProcess(CanAceptQuest[i][j].m_QuestDef.Value.ProcessId).Value.SubjectValue.ToString() + ")";

                QuestData.m_QuestName = QuestName;
                QuestData.m_QuestExplain = Explain;
                // Row state is the quest info's own State cast to EQUEST_STATE.
                QuestData.m_State = (EQUEST_STATE)CanAceptQuest[i][j].m_QuestInfo.Value.State;

                m_Grid.AddItem(QuestData, false);
            }
        }
        // Quests awaiting a reward are appended after the accepted ones and use the same type
        // prefixes.
        var WillRwdQuest = Global.QuestMgr.GetWillRecvList();
        for (int i = 0; i < WillRwdQuest.Count; ++i)
        {
            SCompleteQuest pQuest = WillRwdQuest[i];

            // As in the loop above, a missing definition here only skips this one entry.
            if (!pQuest.QuestDef.HasValue)
                continue;

            CQuestData QuestData = new CQuestData();
            QuestData.m_QuestIdx = WillRwdQuest[i].QuestId;
            var QuestType = string.Empty;
            var Explain = string.Empty;

            switch ((EQUEST_TYPE)WillRwdQuest[i].QuestDef.Value.Type)
            {
                case EQUEST_TYPE.EQUEST_TYPE_MAIN:
                    QuestType = Global.DataMgr.GetInterFaceText(809);
                    break;

                case EQUEST_TYPE.EQUEST_TYPE_SUB:
                    QuestType = Global.DataMgr.GetInterFaceText(810);
                    break;

                case EQUEST_TYPE.EQUEST_TYPE_RACE:
                    QuestType = Global.DataMgr.GetInterFaceText(811);
                    break;

                case EQUEST_TYPE.EQUEST_TYPE_DAILY:
                    QuestType = Global.DataMgr.GetInterFaceText(812);
                    break;

                case EQUEST_TYPE.EQUEST_TYPE_GUILDDAILY:
                    QuestType = Global.DataMgr.GetInterFaceText(813);
                    break;
            }
            // The name is the prefix, the quest text and interface text 817, joined with no
            // separator.
            string QuestName = string.Format("{0}{1}{2}", QuestType, Global.DataMgr.GetGameTextList(WillRwdQuest[i].QuestDef.Value.NameId).Value.Text, Global.DataMgr.GetInterFaceText(817));
            // Progress is written as a fixed 0 over the target value, e.g. " ( 0/10)", and these
            // rows are marked complete regardless of any quest info.
            Explain = Global.DataMgr.GetGameTextList(WillRwdQuest[i].QuestDef.Value.QuestExplainId).Value.Text + " ( 0/" + Global.DataMgr.GetQuestProcess(WillRwdQuest[i].QuestDef.Value.ProcessId).Value.SubjectValue.ToString() + ")";

            QuestData.m_QuestName = QuestName;
            QuestData.m_QuestExplain = Explain;
            QuestData.m_State = EQUEST_STATE.EQUEST_STATE_COMPLETE;

            m_Grid.AddItem(QuestData, false);
        }
        // Cells are refreshed once, after both loops have added their items.
        m_Grid.UpdateAllCellData();
    }

    void SetMissionQuest()
    {

    }

    void SetAchivementQuest()
    {

    }

    public void UpdateQuest()
    {
        // A zero state, as set by Clear, falls back to the normal tab.
        if (m_QuestTabState == 0)
            m_QuestTabState = (byte)EQUESTTAB_STATE.EQUESTTAB_NORMAL;

        switch ((EQUESTTAB_STATE)m_QuestTabState)
        {
            case EQUESTTAB_STATE.EQUESTTAB_NORMAL:
                SetNormalQuest();
                break;

            case EQUESTTAB_STATE.EQUESTTAB_MISSION:
                SetMissionQuest();
                break;

            case EQUESTTAB_STATE.EQUESTTAB_ACHIVEMENT:
                SetAchivementQuest();
                break;
        }
    }

    public void BtnClick(UISprite SpriteData, ushort QuestIdx)
    {
        // Only one row highlight is visible at a time: the previous selection is hidden before the
        // new sprite is shown.
        if (m_SelectData != null)
        {
            m_SelectData.gameObject.SetActive(false);
            m_SelectData = null;
        }

        m_SelectData = SpriteData;
        m_SelectData.gameObject.SetActive(true);

        // Without a definition the new row stays highlighted, but the detail panel and the reward
        // list keep their previous contents.
        if (!Global.DataMgr.GetQuestDef(QuestIdx).HasValue)
        {
            return;
        }

        m_QuestReward.SetActive(true);

        // A null result means the quest manager holds no CQuest for this index, which selects the
        // first branch below.
        CQuest CQuest = Global.QuestMgr.GetQuest(QuestIdx);

        m_QuestExplain.text = string.Empty;
        m_QuestSubject.text = string.Empty;

        if (CQuest == null)
        {
            // Without a CQuest, the explain label shows the target text and then a colour-tagged
            // line built from interface text 604, the definition's MinLev and interface text 14.
            // The subject shows progress as 0 over the target value.
            m_QuestExplain.text = string.Format("{0}\n[CC3D3D]{1} : {2}{3}", Global.DataMgr.GetGameTextList(Global.DataMgr.GetQuestDef(QuestIdx).Value.QuestTargetId).Value.Text, Global.DataMgr.GetInterFaceText(604), Global.DataMgr.GetQuestDef(QuestIdx).Value.MinLev, Global.DataMgr.GetInterFaceText(14));
            m_QuestSubject.text = string.Format("{0}(0/{1})", Global.DataMgr.GetGameTextList(Global.DataMgr.GetQuestDef(QuestIdx).Value.QuestExplainId).Value.Text, Global.DataMgr.GetQuestProcess(Global.DataMgr.GetQuestDef(QuestIdx).Value.ProcessId).Value.SubjectValue);
        }
        else
        {
            // With a CQuest, only the target text is shown, and the subject uses the quest's own
            // Progress, e.g. "<text>(4/10)".
            m_QuestExplain.text = string.Format("{0}", Global.DataMgr.GetGameTextList(Global.DataMgr.GetQuestDef(QuestIdx).Value.QuestTargetId).Value.Text);
            m_QuestSubject.text = string.Format("{0}({1}/{2})", Global.DataMgr.GetGameTextList(CQuest.m_QuestDef.Value.QuestExplainId).Value.Text, CQuest.m_QuestInfo.Value.Progress, Global.DataMgr.GetQuestProcess(CQuest.m_QuestDef.Value.ProcessId).Value.SubjectValue);
        }
        // Rewards are looked up from the same quest definition as the texts above.
        SetQuestReward(Global.DataMgr.GetQuestDef(QuestIdx));
    }

    void SetQuestReward(SQuestDEF? QuestDef)
    {
        m_SelectQuestData = QuestDef;

        if (!m_SelectQuestData.HasValue)
        {
            return;
        }
        m_QuestReward.SetActive(true);

        // The reward list depends on the definition's PostRewardId and on the hero's class.
        m_RwdList = Global.DataMgr.GetQuestRewardList(m_SelectQuestData.Value.PostRewardId, Global.HERO.ObjectInfo.m_Class);
        // All counts are blanked and all slots hidden first, so slots from a previous quest do not
        // stay visible when the new list is shorter.
        for (int i = 0; i < m_QuestRewards.Length; ++i)
        {
            m_QuestRewards[i].SetCount(string.Empty);
        }
        for (int i = 0; i < m_QuestRewards.Length; ++i)
        {
            m_QuestRewards[i].gameObject.SetActive(false);
            m_QuestRewardPos[i].gameObject.SetActive(false);
        }

        // Rewards beyond the slot count are dropped: with 3 slots and 5 rewards, only rewards 0 to
        // 2 are shown.
        for (int i = 0; i < m_RwdList.Count; ++i)
        {
            if (i >= m_QuestRewards.Length)
            {
                break;
            }
            m_QuestRewards[i].gameObject.SetActive(true);
            m_QuestRewardPos[i].gameObject.SetActive(true);

            switch ((EQUEST_REWARDTYPE)m_RwdList[i].Type)
            {
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP:
                    Global.DataMgr.SetExpSpriteIcon2D(m_QuestRewards[i]);
                    // "{0:n0}" groups thousands and shows no decimals, e.g. 12345 becomes "12,345"
                    // in an English culture.
                    m_QuestRewards[i].SetCount(string.Format("{0:n0}", m_RwdList[i].Value));
                    break;

                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT:
                    Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)m_RwdList[i].ObjectId, m_QuestRewards[i]);
                    m_QuestRewards[i].SetCount(string.Format("{0:n0}", m_RwdList[i].Value));
                    break;

                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM:
                    var Item = Global.DataMgr.GetItemDef(m_RwdList[i].ObjectId);
                    // An unknown item id leaves the slot visible, with its blanked count and
                    // whatever sprite it already had.
                    if (Item != null)
                    {
                        m_QuestRewards[i].SetSprite(Item.Value.IconId);
                        m_QuestRewards[i].SetCount(string.Format("{0:n0}", m_RwdList[i].Value));
                    }
                    break;

                // These reward types get no icon here, so their slot is hidden again.
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_DROPITEM:
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_MON:
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ENCHANT:
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_MAX:
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_REGION:
                    m_QuestRewards[i].gameObject.SetActive(false);
                    m_QuestRewardPos[i].gameObject.SetActive(false);
                    break;

                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_BOOTY:
                    var Booty = Global.DataMgr.GetBootyDef(m_RwdList[i].ObjectId);
                    if (Booty != null)
                    {
                        m_QuestRewards[i].SetSprite(Booty.Value.IconId);
                        m_QuestRewards[i].SetCount(string.Format("{0:n0}", m_RwdList[i].Value));
                    }
                    break;

                // Unlisted types are hidden as well and logged with their numeric type.
                default:
                    m_QuestRewards[i].gameObject.SetActive(false);
                    m_QuestRewardPos[i].gameObject.SetActive(false);
                    Debug.Log(string.Format("[ Type : {0} ] : That does not support Type.", m_RwdList[i].Type));
                    break;
            }
        }
    }

    public void OnRwdClick(CBaseIcon RwdSprite)
    {
        // The icon's Data is its slot index, which equals the index into m_RwdList because
        // SetQuestReward fills slot i with reward i. Each handled type opens its own tooltip, and
        // other types do nothing.
        if (m_RwdList[(int)RwdSprite.Data].Type == (int)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM)
        {
            var Item = Global.DataMgr.GetItemDef(m_RwdList[(int)RwdSprite.Data].ObjectId);
            if (Item != null)
            {
                Global.ItemMgr.ShowToolTipDef(Item);
            }
        }

        if (m_RwdList[(int)RwdSprite.Data].Type == (int)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_BOOTY)
        {
            var Booty = Global.DataMgr.GetBootyDef(m_RwdList[(int)RwdSprite.Data].ObjectId);
            if (Booty != null)
            {
                Global.BootyMgr.ShowToolTip(Booty);
            }
        }

        if (m_RwdList[(int)RwdSprite.Data].Type == (int)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT)
        {
            CCurrencyManager.ShowToolTip((EPOINT_TYPE)(int)m_RwdList[(int)RwdSprite.Data].ObjectId, m_RwdList[(int)RwdSprite.Data].Value);
        }

        if (m_RwdList[(int)RwdSprite.Data].Type == (int)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP)
        {
            CCurrencyManager.ShowToolTipExp(m_RwdList[(int)RwdSprite.Data].Value);
        }
    }
}
