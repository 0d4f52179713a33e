/*
 * Caches the hero's achievement progress records, keyed by achievement id, and answers whether any
 * reward is ready to collect. Each query walks the cache and skips records whose definition
 * Global.DataMgr does not return. For the rest it resolves a target stage: the definition's
 * process when the record's ProcessId is 0, otherwise the current process's NextProcessId. A
 * record is ready when that stage's Progress is at most the record's Progress. The queries differ
 * in their filters and in whether the achievement-point balance counts, and
 * UpdateRecvStanbyProcessAlarm turns the same test into mail alarms.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using PacketDataDef;

public class CAchieveManager
{
    /// <summary>
    /// SYN_ACHIEVE_INFO is a value type (it is used as SYN_ACHIEVE_INFO?), so reading an entry
    /// gives a copy, and changes stick only when written back.
    /// </summary>
    private Dictionary<ushort, SYN_ACHIEVE_INFO> m_AchieveList = new Dictionary<ushort, SYN_ACHIEVE_INFO>();

    // Constructor
    public CAchieveManager()
    {
    }
    public void Init()
    {
        m_AchieveList.Clear();
    }
    public void AddAchieveInfo(SYN_ACHIEVE_INFO Data)
    {
        // Records without a definition are not stored, so each cached entry had a definition when
        // it was added.
        SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(Data.AchieveId);
        if (null == AchieveDef)
        {
            return;
        }

        // A repeated AchieveId replaces the earlier record instead of throwing, as a bare Add
        // would.
        if (m_AchieveList.ContainsKey(Data.AchieveId))
            m_AchieveList[Data.AchieveId] = Data;
        else
            m_AchieveList.Add(Data.AchieveId, Data);
    }
    public SYN_ACHIEVE_INFO? GetAchieve(ushort Id, uint iAchieveAttrib = 0)
    {
        // Returns null when the id was never added or was removed in ClearDailyAchieve.
        if (m_AchieveList.ContainsKey(Id))
            return m_AchieveList[Id];

        return null;
    }
    public void UpdateRecvStanbyProcessAlarm()
    {
        // Both mail sub-types are cleared first, so alarms for rewards already taken disappear.
        // The loop then re-adds one alarm for each achievement that is still ready.
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ACHIEVE, true);
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_CASHACHIEVE, true);
        IEnumerator<KeyValuePair<ushort, SYN_ACHIEVE_INFO>> Enumerator = m_AchieveList.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);
            if (null == AchieveDef)
            {
                continue;
            }

            SAchieveProcess? Process = null;
            // A record ProcessId of 0 is compared against the definition's own ProcessId.
            if (0 == Enumerator.Current.Value.ProcessId)
            {
                Process = Global.DataMgr.GetAchieveProcess(AchieveDef.Value.ProcessId);
            }
            else
            {
                Process = Global.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);
                if (null == Process)
                    continue;

                // When the current process has NextProcessId 0, the record is skipped, so it can
                // never be reported ready.
                if (0 != Process.Value.NextProcessId)
                    Process = Global.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
                else
                    continue;
            }

            if (null == Process)
                continue;

            // Example: a target stage with Progress 10 and a record with Progress 12 gives 10 <=
            // 12, so an alarm is added; with record Progress 9, nothing is added.
            if(Process.Value.Progress <= Enumerator.Current.Value.Progress)
            {
                // The achievement's name text serves as a format string, with the target stage's
                // Progress as {0}.
                string msg = string.Format(Global.DataMgr.GetGameText(AchieveDef.Value.NameId), Process.Value.Progress);
                EACHIEVE_ATTRIB AchieveAttrib = (EACHIEVE_ATTRIB)AchieveDef.Value.Attrib;
                switch (AchieveAttrib)
                {
                    default:
                        // Ordinary achievements pass their Group as the alarm data; cash
                        // achievements pass 0 and use the separate cash sub-type.
                        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ACHIEVE, msg, (object)AchieveDef.Value.Group, 0f, true);
                        break;
                    case EACHIEVE_ATTRIB.EACHIEVE_ATTRIB_CASH:
                        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_CASHACHIEVE, msg, (object)0, 0f, true);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// True if an achievement of any attribute is ready, or if the achievement-point balance has
    /// reached the point definition's ExchangeMinPoint.
    /// </summary>
    public bool IsRecvStanby()
    {
        // Achieve
        IEnumerator<KeyValuePair<ushort, SYN_ACHIEVE_INFO>> Enumerator = m_AchieveList.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);
            if (null == AchieveDef)
                continue;

            SAchieveProcess? Process = null;
            if (0 == Enumerator.Current.Value.ProcessId)
            {
                Process = Global.DataMgr.GetAchieveProcess(AchieveDef.Value.ProcessId);
            }
            else
            {
                Process = Global.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);
                if (null == Process)
                    continue;

                if (0 != Process.Value.NextProcessId)
                    Process = Global.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
                else
                    continue;
            }

            if (null == Process)
                continue;


            if (Process.Value.Progress <= Enumerator.Current.Value.Progress)
                return true;
        }

        // Cash
        SPointDEF? PointDef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ACHIEVE);
        // Example: with ExchangeMinPoint 100, a balance of exactly 100 already counts as ready,
        // since the test is >=.
        if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE) >= PointDef.Value.ExchangeMinPoint)
            return true;

        return false;
    }
    public bool IsRecvStanbyProcess(uint iAchieveAttrib = 0)
    {
        IEnumerator<KeyValuePair<ushort, SYN_ACHIEVE_INFO>> Enumerator = m_AchieveList.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);
            if (null == AchieveDef)
                continue;

            // Only definitions whose Attrib equals the argument are checked; the default 0 selects
            // attribute 0, not every attribute.
            if (iAchieveAttrib != AchieveDef.Value.Attrib)
                continue;

            SAchieveProcess? Process = null;
            if (0 == Enumerator.Current.Value.ProcessId)
            {
                Process = Global.DataMgr.GetAchieveProcess(AchieveDef.Value.ProcessId);
            }
            else
            {
                Process = Global.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);
                if (null == Process)
                    continue;

                if (0 != Process.Value.NextProcessId)
                    Process = Global.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
                else
                    continue;
            }

            if (null == Process)
                continue;


            if (Process.Value.Progress <= Enumerator.Current.Value.Progress)
                return true;
        }

        // Cash
        if(0 == iAchieveAttrib)
        {
            SPointDEF? PointDef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_TYPE_ACHIEVE);
            if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_ACHIEVE) >= PointDef.Value.ExchangeMinPoint)
                return true;
        }        

        return false;
    }
    /// <summary>
    /// Same readiness test limited to one Group and one attribute; the point balance is never
    /// considered here.
    /// </summary>
    public bool IsRecvStanbyProcessbyGroup(ushort Group, uint iAchieveAttrib = 0)
    {
        IEnumerator<KeyValuePair<ushort, SYN_ACHIEVE_INFO>> Enumerator = m_AchieveList.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);
            if (null == AchieveDef)
                continue;

            if (iAchieveAttrib != AchieveDef.Value.Attrib)
                continue;

            if (AchieveDef.Value.Group != Group)
                continue;

            SAchieveProcess? Process = null;
            if (0 == Enumerator.Current.Value.ProcessId)
            {
                Process = Global.DataMgr.GetAchieveProcess(AchieveDef.Value.ProcessId);
            }
            else
            {
                Process = Global.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);
                if (null == Process)
                    continue;

                if (0 != Process.Value.NextProcessId)
                    Process = Global.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
                else
                    continue;
            }

            if (null == Process)
                continue;


            if (Process.Value.Progress <= Enumerator.Current.Value.Progress)
                return true;
        }

        return false;
    }
    public bool IsRecvStanbyProcessbyCategory(uint Category, uint iAchieveAttrib = 0)
    {
        IEnumerator<KeyValuePair<ushort, SYN_ACHIEVE_INFO>> Enumerator = m_AchieveList.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);
            if (null == AchieveDef)
                continue;

            if (iAchieveAttrib != AchieveDef.Value.Attrib)
                continue;

            // Only definitions with InitType 0 qualify, which leaves out the InitType 1
            // achievements that ClearDailyAchieve resets.
            if (AchieveDef.Value.InitType != 0)
                continue;

            if (AchieveDef.Value.Category != Category)
                continue;

            SAchieveProcess? Process = null;
            if (0 == Enumerator.Current.Value.ProcessId)
            {
                Process = Global.DataMgr.GetAchieveProcess(AchieveDef.Value.ProcessId);
            }
            else
            {
                Process = Global.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);
                if (null == Process)
                    continue;

                if (0 != Process.Value.NextProcessId)
                    Process = Global.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
                else
                    continue;
            }

            if (null == Process)
                continue;


            if (Process.Value.Progress <= Enumerator.Current.Value.Progress)
                return true;
        }

        return false;
    }
    /// <summary>
    /// Sets records of InitType 1 achievements to Progress 0 and ProcessId 0, so they are compared
    /// against the definition's process again.
    /// </summary>
    public void ClearDailyAchieve()
    {
        // Changes are gathered in two lists and applied after the loop, because removing or
        // re-adding dictionary entries during enumeration would invalidate the enumerator.
        List<SYN_ACHIEVE_INFO> vecAchieveInfo = new List<SYN_ACHIEVE_INFO>();
        List<SYN_ACHIEVE_INFO> vecAchieveInfoDel = new List<SYN_ACHIEVE_INFO>();

        IEnumerator<KeyValuePair<ushort, SYN_ACHIEVE_INFO>> Enumerator = m_AchieveList.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);
            if (AchieveDef != null)
            {
                // 일일 업적인가.
                if (AchieveDef.Value.InitType != (byte)1)
                    continue;

                // 업적 정보 갱신.
                SYN_ACHIEVE_INFO AchieveInfo = m_AchieveList[Enumerator.Current.Value.AchieveId];
                SAchieveDEF? NextAchieveDef = Global.DataMgr.GetAchieveDef(AchieveInfo.AchieveId);
                if (null == NextAchieveDef)
                {
                    vecAchieveInfoDel.Add(AchieveInfo);
                    continue;
                }

                // AchieveInfo is a copy, so these resets take effect only when AddAchieveInfo
                // writes it back after the loop.
                AchieveInfo.Progress = 0;
                AchieveInfo.ProcessId = 0;
                vecAchieveInfo.Add(AchieveInfo);
            }
        }

        for (int i = 0; i < vecAchieveInfoDel.Count; ++i)
            m_AchieveList.Remove(vecAchieveInfoDel[i].AchieveId);

        // The key is already present, so AddAchieveInfo overwrites the existing entry rather than
        // adding a second one.
        for (int i = 0; i < vecAchieveInfo.Count; ++i)
            AddAchieveInfo(vecAchieveInfo[i]);
    }
    public void UpdateUI(uint iAtrrib)
    {
        // The attribute picks which window to refresh. Cash achievements refresh the growth-plan
        // list in the event window; any other value refreshes the achievement window.
        EACHIEVE_ATTRIB AchieveAttrib = (EACHIEVE_ATTRIB)iAtrrib;
        switch (AchieveAttrib)
        {
            default:
                CAchieveWindow AchieveWin = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
                if(null != AchieveWin && AchieveWin.IsActive())
                {
                    AchieveWin.UpdateWindow();
                    AchieveWin.SetNewSprite();
                }
                break;
            case EACHIEVE_ATTRIB.EACHIEVE_ATTRIB_CASH:
                CEventWindow ActEventWin = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
                if (null != ActEventWin && ActEventWin.IsActive())
                {
                    // The growth-plan list is refreshed only while that sub-window is itself
                    // active, not merely its parent.
                    if (ActEventWin.m_GrowthPlanWin.IsActive())
                        ActEventWin.m_GrowthPlanWin.UpdateCashAchieveList();
                }
                break;
        }
    }
    
    /// <summary>
    /// Refreshes both windows whatever the attribute; each one is skipped when missing or inactive.
    /// </summary>
    public void UpdateUI()
    {
        CAchieveWindow AchieveWin = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        if (null != AchieveWin && AchieveWin.IsActive())
        {
            AchieveWin.UpdateWindow();
            AchieveWin.SetNewSprite();
        }

        CEventWindow ActEventWin = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (null != ActEventWin && ActEventWin.IsActive())
        {
            if (ActEventWin.m_GrowthPlanWin.IsActive())
                ActEventWin.m_GrowthPlanWin.UpdateCashAchieveList();
        }
    }
}
