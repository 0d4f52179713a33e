/*
 * Tracks which game features are still locked for the hero. Each limit type from ENHANCED up to
 * END gets an SContentsLimitInfo holding its lock sub-type, where NONE means unlocked, and a
 * NONE/OLD/NEW state for the new-feature marker. Init builds the entries from the contents-limit
 * definitions. CheckContentsLimit re-tests level and quest requirements, unlocks entries, sends
 * unlock notices and refreshes two windows. The query methods answer the UI and can explain why a
 * feature is locked. Init must run before CheckContentsLimit or CheckContentsLimit_Cheat, because
 * both index the dictionary directly and throw for a missing key, as happens after Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CContentsManager
{
    /// <summary>
    /// Per-type record. Because it is a struct, it is copied out of the dictionary, changed, and
    /// written back each time.
    /// </summary>
    private struct SContentsLimitInfo
    {
        /// <summary>
        /// NONE means no unlock has been recorded yet. OLD means unlocked without a new marker. NEW
        /// means unlocked with a marker that stays until SetNew is called.
        /// </summary>
        public enum EState
        {
            NONE,
            OLD,
            NEW,
        }

        public EState State;
        public ECONTENTS_LIMIT_SUB_TYPE LimitType;
    }

    /// <summary>
    /// True from Init until the end of the next CheckContentsLimit. During that first check,
    /// unlocks are recorded as OLD and no notices are sent.
    /// </summary>
    private bool m_LimitInit;
    /// <summary>
    /// Keyed by the ECONTENTS_LIMIT_TYPE value cast to a byte.
    /// </summary>
    private Dictionary<byte, SContentsLimitInfo> m_ContentsLimit = new Dictionary<byte, SContentsLimitInfo>();

    /// <summary>
    /// Re-reads each type's lock sub-type from its definition, using NONE when no definition
    /// exists, while keeping any existing State. Re-running Init therefore keeps new markers but
    /// locks again every type whose definition carries a sub-type, until the next check.
    /// </summary>
    public void Init()
    {
        for (byte i = (byte)ECONTENTS_LIMIT_TYPE.ENHANCED; i < (byte)ECONTENTS_LIMIT_TYPE.END; ++i)
        {
            if (m_ContentsLimit.ContainsKey(i))
            {
                SContentsLimitInfo Info = m_ContentsLimit[i];
                Info.LimitType = ECONTENTS_LIMIT_SUB_TYPE.NONE;
                SContentsLimitDef? LimitDef = Global.DataMgr.GetContentsLimitDef(i);
                if (LimitDef.HasValue)
                {
                    Info.LimitType = (ECONTENTS_LIMIT_SUB_TYPE)LimitDef.Value.SubType;
                }
                m_ContentsLimit[i] = Info;
            }
            else
            {
                SContentsLimitInfo Info = new SContentsLimitInfo();
                Info.State = SContentsLimitInfo.EState.NONE;
                Info.LimitType = ECONTENTS_LIMIT_SUB_TYPE.NONE;
                SContentsLimitDef? LimitDef = Global.DataMgr.GetContentsLimitDef(i);
                if (LimitDef.HasValue)
                {
                    Info.LimitType = (ECONTENTS_LIMIT_SUB_TYPE)LimitDef.Value.SubType;
                }
                m_ContentsLimit.Add(i, Info);
            }
        }

        m_LimitInit = true;
    }

    public void Clear()
    {
        m_ContentsLimit.Clear();
    }

    /// <summary>
    /// Re-tests every still-locked type. A definition's Level requires the hero's level to be at
    /// least that value, and its QuestID requires the quest to be active or complete. bNotic
    /// decides whether an unlock found now is announced and marked NEW or silently marked OLD.
    /// </summary>
    public void CheckContentsLimit(bool bNotic)
    {
        for (byte i = (byte)ECONTENTS_LIMIT_TYPE.ENHANCED; i < (byte)ECONTENTS_LIMIT_TYPE.END; ++i)
        {
            if (m_ContentsLimit[i].LimitType == ECONTENTS_LIMIT_SUB_TYPE.NONE)
            {
                continue;
            }

            SContentsLimitDef? LimitDef = Global.DataMgr.GetContentsLimitDef(i);
            if (LimitDef.HasValue)
            {
                bool bActive = true;
                // A Level of 0 means there is no level requirement.
                if (LimitDef.Value.Level != 0)
                {
                    if ((int)LimitDef.Value.Level > (int)Global.HERO.ObjectInfo.m_Lev)
                    {
                        bActive = false;
                    }
                }

                // The quest result overrides the level result. With Level 10, hero level 5 and the
                // quest complete, bActive ends true. With the quest neither active nor complete,
                // it ends false whatever the level.
                if (LimitDef.Value.QuestID != 0)
                {
                    if (Global.QuestMgr.IsActiveQuest(LimitDef.Value.QuestID) == false)
                    {
                        bActive = false;
                    }

                    if (Global.QuestMgr.IsCompleteQuest(LimitDef.Value.QuestID) == true)
                    {
                        bActive = true;
                    }
                }

                if (bActive)
                {
                    SContentsLimitInfo Info = m_ContentsLimit[i];

                    // Setting the sub-type to NONE is what unlocks the feature for
                    // IsActiveContents and the getters.
                    Info.LimitType = ECONTENTS_LIMIT_SUB_TYPE.NONE;
                    // Notices go out only for an unlock seen for the first time (State NONE), when
                    // the definition has a text id, and not during the first check after Init.
                    if (bNotic && Info.State == SContentsLimitInfo.EState.NONE)
                    {
                        if (LimitDef.Value.TextID != 0 && !m_LimitInit)
                        {
                            Global.NoticeMgr.AddNotic(LimitDef.Value.AtlasId, Global.DataMgr.GetInterFaceText(LimitDef.Value.TextID));
                            // Every notice also adds a system alarm. AUTO_BATTLE, JUMP and
                            // ROLL_DICE share the shortcut-open alarm, and CHAT_TEAM uses the same
                            // hero alarm as the default case.
                            switch ((ECONTENTS_LIMIT_TYPE)LimitDef.Value.Type)
                            {
                                case ECONTENTS_LIMIT_TYPE.CHAT_TEAM:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_HERO, Global.DataMgr.GetInterFaceText(LimitDef.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.VISUAL_CLOTH:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_ALARM_SHOW_COSTUME, Global.DataMgr.GetInterFaceText(LimitDef.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.DUEL_WING:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_WING_OPEN, Global.DataMgr.GetInterFaceText(LimitDef.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.AUTO_BATTLE:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SHORTCUT_ALARM_SHORTCUT_OPEN, Global.DataMgr.GetInterFaceText(LimitDef.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.JUMP:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SHORTCUT_ALARM_SHORTCUT_OPEN, Global.DataMgr.GetInterFaceText(LimitDef.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.ROLL_DICE:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SHORTCUT_ALARM_SHORTCUT_OPEN, Global.DataMgr.GetInterFaceText(LimitDef.Value.TextID));
                                    break;
                                default:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, ENoticeAlarmSubType.SYSTEM_HERO, Global.DataMgr.GetInterFaceText(LimitDef.Value.TextID));
                                    break;
                            }
                        }
                    }

                    // State moves only out of NONE. The first check after Init, or any check with
                    // bNotic false, gives OLD. A later check with bNotic true gives NEW. Entries
                    // already OLD or NEW keep their state.
                    if (m_LimitInit)
                    {
                        if (Info.State == SContentsLimitInfo.EState.NONE)
                        {
                            Info.State = SContentsLimitInfo.EState.OLD;
                        }
                    }
                    else
                    {
                        if (bNotic)
                        {
                            if (Info.State == SContentsLimitInfo.EState.NONE)
                            {
                                Info.State = SContentsLimitInfo.EState.NEW;
                            }
                        }
                        else
                        {
                            if (Info.State == SContentsLimitInfo.EState.NONE)
                            {
                                Info.State = SContentsLimitInfo.EState.OLD;
                            }
                        }
                    }
                    m_ContentsLimit[i] = Info;
                }
            }
            else
            {
                SContentsLimitInfo Info = m_ContentsLimit[i];
                Info.LimitType = ECONTENTS_LIMIT_SUB_TYPE.NONE;

                if (m_LimitInit)
                {
                    if (Info.State == SContentsLimitInfo.EState.NONE)
                    {
                        Info.State = SContentsLimitInfo.EState.OLD;
                    }
                }
                else
                {
                    if (bNotic)
                    {
                        if (Info.State == SContentsLimitInfo.EState.NONE)
                        {
                            Info.State = SContentsLimitInfo.EState.NEW;
                        }
                    }
                    else
                    {
                        if (Info.State == SContentsLimitInfo.EState.NONE)
                        {
                            Info.State = SContentsLimitInfo.EState.OLD;
                        }
                    }
                    m_ContentsLimit[i] = Info;
                }
            }
        }

        // Clearing the flag here ends the silent first pass, so later checks can send notices. The
        // windows are refreshed after every check.
        m_LimitInit = false;
        UpdateUI();
    }

    /// <summary>
    /// Asks the bottom and hero-state windows, when open, to re-query the lock states. Closed
    /// windows are skipped.
    /// </summary>
    public void UpdateUI()
    {
        CBottomWindow bottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if(bottomWindow != null)
        {
            bottomWindow.CheckContentsLimit();
        }
        CHeroStateWindow heroStaleWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        if (heroStaleWindow != null)
        {
            heroStaleWindow.CheckContentsLimit();
        }
    }

    /// <summary>
    /// Reports whether a feature is unlocked, treating a type with no entry as unlocked. With
    /// bNotic set and the feature locked, a message box parented to NoticParent explains the
    /// requirement. It uses the level text when the definition has a Level, and otherwise the quest
    /// text with the quest's minimum level and name. Nothing is shown if both are 0.
    /// </summary>
    public bool IsActiveContents(ECONTENTS_LIMIT_TYPE Type, bool bNotic = false, CWindow NoticParent = null)
    {
        bool bActive = true;

        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            bActive = m_ContentsLimit[(byte)Type].LimitType == ECONTENTS_LIMIT_SUB_TYPE.NONE ? true : false;
        }

        if (bNotic && bActive == false)
        {
            SContentsLimitDef? LimitDef = Global.DataMgr.GetContentsLimitDef((byte)Type);
            if (LimitDef.Value.Level != 0)
            {
                //Lv %d 이상만 이용할 수 있습니다.
                string Content = string.Format(Global.DataMgr.GetInterFaceText(7100), LimitDef.Value.Level);
                Global.WindowMgr.CreateMsgBox(Content, EMSG_BOX_STYLE.OK, NoticParent);
            }
            else if (LimitDef.Value.QuestID != 0)
            {
                SQuestDEF? QuestDef = Global.DataMgr.GetQuestDef(LimitDef.Value.QuestID);
                //%d레벨이 넘어가면 %s 모험가의길을 시작해보도록 하자.
                string Content = string.Format(Global.DataMgr.GetInterFaceText(7099), QuestDef.Value.MinLev, Global.DataMgr.GetGameText(QuestDef.Value.NameId));
                Global.WindowMgr.CreateMsgBox(Content, EMSG_BOX_STYLE.OK, NoticParent);
            }
        }

        return bActive;
    }

    /// <summary>
    /// Same test as IsActiveContents, but a locked feature always produces an explanation, shown as
    /// a popup notice instead of a message box.
    /// </summary>
    public bool IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE Type)
    {
        bool bActive = true;

        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            bActive = m_ContentsLimit[(byte)Type].LimitType == ECONTENTS_LIMIT_SUB_TYPE.NONE ? true : false;
        }

        if (bActive == false)
        {
            SContentsLimitDef? LimitDef = Global.DataMgr.GetContentsLimitDef((byte)Type);
            if (LimitDef.Value.Level != 0)
            {
                //Lv %d 이상만 이용할 수 있습니다.
                string Content = string.Format(Global.DataMgr.GetInterFaceText(7100), LimitDef.Value.Level);
                Global.NoticeMgr.AddPopUpNotice(Content);
            }
            else if (LimitDef.Value.QuestID != 0)
            {
                SQuestDEF? QuestDef = Global.DataMgr.GetQuestDef(LimitDef.Value.QuestID);
                //%d레벨이 넘어가면 %s 모험가의길을 시작해보도록 하자.
                string Content = string.Format(Global.DataMgr.GetInterFaceText(7099), QuestDef.Value.MinLev, Global.DataMgr.GetGameText(QuestDef.Value.NameId));
                Global.NoticeMgr.AddPopUpNotice(Content);
            }
        }

        return bActive;
    }

    /// <summary>
    /// Returns the stored lock sub-type, or NONE for a type with no entry, so callers cannot tell a
    /// missing entry from an unlocked one.
    /// </summary>
    public ECONTENTS_LIMIT_SUB_TYPE GetContentsLimtType(ECONTENTS_LIMIT_TYPE Type)
    {
        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            return m_ContentsLimit[(byte)Type].LimitType;
        }
       
        return ECONTENTS_LIMIT_SUB_TYPE.NONE;
    }

    /// <summary>
    /// Also reports through bNew whether the entry carries the NEW marker. bNew is false for a type
    /// with no entry.
    /// </summary>
    public ECONTENTS_LIMIT_SUB_TYPE GetContentsLimtType(ECONTENTS_LIMIT_TYPE Type, out bool bNew)
    {
        bNew = false;
        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            bNew = m_ContentsLimit[(byte)Type].State == SContentsLimitInfo.EState.NEW ? true : false;
            return m_ContentsLimit[(byte)Type].LimitType;
        }

        return ECONTENTS_LIMIT_SUB_TYPE.NONE;
    }

    /// <summary>
    /// Moves the entry's state to OLD whatever it was, which removes a NEW marker. A type with no
    /// entry is ignored.
    /// </summary>
    public void SetNew(ECONTENTS_LIMIT_TYPE Type)
    {
        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            SContentsLimitInfo Info = m_ContentsLimit[(byte)Type];
            Info.State = SContentsLimitInfo.EState.OLD;
            m_ContentsLimit[(byte)Type] = Info;
        }
    }

    /// <summary>
    /// Unlocks every locked type at once with state OLD. Unlike CheckContentsLimit, it sends no
    /// notices and does not call UpdateUI, so open windows keep the earlier state until something
    /// refreshes them.
    /// </summary>
    public void CheckContentsLimit_Cheat()
    {
        for ( byte i = (byte)ECONTENTS_LIMIT_TYPE.ENHANCED; i < (byte)ECONTENTS_LIMIT_TYPE.END; ++i )
        {
            if ( m_ContentsLimit[i].LimitType == ECONTENTS_LIMIT_SUB_TYPE.NONE )
                continue;

            SContentsLimitInfo Info = m_ContentsLimit[i];
            Info.LimitType = ECONTENTS_LIMIT_SUB_TYPE.NONE;
            Info.State = SContentsLimitInfo.EState.OLD;
            m_ContentsLimit[i] = Info;
        }
    }
}
