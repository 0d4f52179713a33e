/*
 * Shows one quest in the side quest list with its state text and, when the quest has a usable
 * item, an item icon. UpdateData copies the quest index, item id and state into fields and caches
 * the quest's process definition, and the click handlers work from those copies. Clicking the icon
 * of an achieved quest asks the server to process it when the process has no position or the hero
 * stands near that position. Clicking the cell either shows why a waiting quest cannot be taken or
 * starts auto questing and moves the window's selection marker.
 */
using UnityEngine;

public class CLeftQuestCell : UIReuseScrollViewCell
{
    public UILabel m_QuestName;
    public UILabel m_QuestExplain;
    public UILabel m_QuestState;
    public GameObject m_ItemIcon;
    public EQUEST_STATE m_State;
    public UISprite m_SelectSpirte;
    public UISprite m_SelectItemSpirte;

    public ushort m_QuestIdx;
    public ushort m_UseItemId;
    

    /// <summary>
    /// Created on the first update that needs an item icon and reused afterwards.
    /// </summary>
    CIcon2D m_Icon;

    //Data
    CLeftQuestData m_Data;
    /// <summary>
    /// Process definition of the shown quest; OnIconClick reads its position.
    /// </summary>
    SQuestProcess? m_QuestProcess;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CLeftQuestData;
        m_QuestIdx = m_Data.m_QuestIdx;
        m_UseItemId = m_Data.m_UseItemId;

        m_QuestName.text = string.Format("{0} [FEBB2D]{1}", m_Data.m_QuestType, m_Data.m_QuestName);
        m_QuestExplain.text = m_Data.m_QuestExplain;

        m_State = m_Data.m_State;

        // The marker is turned off first, so a reused cell shows it only when this row's data asks
        // for it.
        m_SelectSpirte.gameObject.SetActive(false);
        if (m_Data.m_bSelectSprite == true)
            m_SelectSpirte.gameObject.SetActive(true);

        if(m_Data.m_State != m_State)
            m_SelectSpirte.gameObject.SetActive(false);

        SQuestDEF? questDef = Global.DataMgr.GetQuestDef(m_QuestIdx);
        m_QuestProcess = Global.DataMgr.GetQuestProcess(questDef.Value.ProcessId);

        // States other than these four leave the previous state text.
        switch (m_State)
        {
            case EQUEST_STATE.EQUEST_STATE_RECVSTANDBY:
                m_QuestState.text = Global.DataMgr.GetInterFaceText(817);
                break;
            case EQUEST_STATE.EQUEST_STATE_ACTIVE:
                m_QuestState.text = Global.DataMgr.GetInterFaceText(818);
                break;
            case EQUEST_STATE.EQUEST_STATE_ACHIEVE:
                m_QuestState.text = Global.DataMgr.GetInterFaceText(815);
                break;
            case EQUEST_STATE.EQUEST_STATE_COMPLETE:
                m_QuestState.text = Global.DataMgr.GetInterFaceText(816);
                break;
        }
        
        // An item id of 0 or an unknown item hides the icon holder and returns early, leaving the
        // item marker as it was.
        if( m_UseItemId == 0 )
        {
            m_ItemIcon.SetActive( false );
            return;
        }

        SItemDEF? ItemDef = Global.DataMgr.GetItemDef( m_UseItemId );
        if( ItemDef == null )
        {
            m_ItemIcon.SetActive( false );
            return;
        }

        m_ItemIcon.SetActive( true );
        if( null == m_Icon )
        {
            // The string argument matches this class's OnIconClick; keep the two in step if either
            // is renamed.
            m_Icon = Global.WindowMgr.CreateIcon2D( m_ItemIcon, this, "OnIconClick" ).GetComponent<CIcon2D>();
        }

        m_Icon.SetSprite( ItemDef.Value.IconId );

        // The item marker is shown only for achieved quests, the only state in which OnIconClick
        // acts.
        if (m_State == EQUEST_STATE.EQUEST_STATE_ACHIEVE)
            m_SelectItemSpirte.gameObject.SetActive(true);
        else
            m_SelectItemSpirte.gameObject.SetActive(false);
    }

    void OnIconClick( CBaseIcon Icon )
    {
		if( m_QuestProcess == null )
        {
            return;
        }

        if( m_State != EQUEST_STATE.EQUEST_STATE_ACHIEVE )
        {
            return;
        }
        
        // A process whose PosX and PosY are both 0 is requested without any distance check.
        if(m_QuestProcess.Value.PosX == 0 && m_QuestProcess.Value.PosY == 0)
        {
            Global.NetworkMgr.ReqQuestProcess(m_QuestIdx);
            return;
        }

        // Otherwise the hero's path-finder x and z must each lie within 15 of PosX and PosY, which
        // gives a square area. For example, a target at 100,200 accepts x from 85 to 115 and z
        // from 185 to 215. Outside that area only a notice is shown.
        Vector3 v = Global.HERO.Unit.GetPathFinderPos();
        if(v.x >= m_QuestProcess.Value.PosX - 15 && v.x <= m_QuestProcess.Value.PosX + 15 &&
            v.z >= m_QuestProcess.Value.PosY - 15 && v.z <= m_QuestProcess.Value.PosY + 15)
        {
            Global.NetworkMgr.ReqQuestProcess(m_QuestIdx);
            return;
        }
        else
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(821));
            return;
        }
    }

    /// <summary>
    /// A click on a quest waiting to be taken only posts notices, one for the minimum level and one
    /// for an unfinished previous quest, and then returns. For other states nothing happens inside
    /// a dungeon; otherwise auto questing starts and the marker moves.
    /// </summary>
    public void OnBtnClick()
    {
        SQuestDEF? questDef = Global.DataMgr.GetQuestDef(m_QuestIdx);

        if (questDef != null)
        {
            if (m_State == EQUEST_STATE.EQUEST_STATE_RECVSTANDBY)
            {
                if(Global.HERO.ObjectInfo.m_Lev < questDef.Value.MinLev)
                {
                    Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(8006),questDef.Value.MinLev));
                }

                if(Global.QuestMgr.IsCompleteQuest(questDef.Value.PrevQuestId) == false)
                {
                    SQuestDEF? questDefPrev = Global.DataMgr.GetQuestDef(questDef.Value.PrevQuestId);
                    if(questDefPrev != null)
                    {
                        Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(8007), Global.DataMgr.GetGameTextList(questDefPrev.Value.NameId).Value.Text));
                    }
                }
                return;
            }

            if(Global.InDungeonMgr.IsInDun == true)
            {
                return;
            }

            Global.HERO.AutoManager.AutoQuest(questDef, m_State);
            SelectCellSprite(questDef);
        }
    }

    /// <summary>
    /// Moves the window's marker to this quest only when the quest has somewhere to go. Active
    /// quests need a nonzero order NPC and field, and complete quests a nonzero reward NPC and
    /// field. Achieved quests need an existing process whose subject type is not 9, with a nonzero
    /// field and both coordinates nonzero. Any other state moves the marker unconditionally.
    /// </summary>
    void SelectCellSprite(SQuestDEF? Data)
    {
        if (Data == null)
            return;

        CLeftQuestWindow win = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);

        if (win == null)
            return;

        switch (m_State)
        {
            case EQUEST_STATE.EQUEST_STATE_ACTIVE:
                if (Data.Value.OrderNpcId == 0)
                    return;
                if (Data.Value.OrderNpcFieldId == 0)
                    return;
                break;
            case EQUEST_STATE.EQUEST_STATE_COMPLETE:
                if (Data.Value.RewardNpcId == 0)
                    return;
                if (Data.Value.RewardNpcFieldId == 0)
                    return;
                break;
            case EQUEST_STATE.EQUEST_STATE_ACHIEVE:
                SQuestProcess? questProcess = Global.DataMgr.GetQuestProcess(Data.Value.ProcessId);
                if (questProcess == null)
                    return;
                if (questProcess.Value.SubjectType == 9)
                    return;
                if (questProcess.Value.FieldId == 0)
                    return;
                if (questProcess.Value.PosX == 0 || questProcess.Value.PosY == 0)
                    return;
                break;
        }

        win.AllSelectSpriteOff();
        win.SelectSpriteOn(Data.Value.Id);
    }

}
