/*
 * Keeps the client's attendance state for each attendance type: the latest ATTEND_INFO record,
 * plus a separate per-type flag that SetNewAttendRecvforDirect sets. The query methods combine
 * that state with the type's definition from Global.DataMgr. They report which day slots are
 * already past, which slot came last and whether a reward flag is set. OpenAttendUI uses those
 * answers to choose the hero menu event page to show, and the UpdateUI overloads refresh whichever
 * attendance windows are open. Init empties both maps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CAttenanceManager
{
    /// <summary>
    /// Latest attendance record for each type id. Each type holds at most one entry, and an update
    /// replaces the whole entry.
    /// </summary>
    private Dictionary<ushort, PacketDataDef.ATTEND_INFO> m_AttnedInfo = new Dictionary<ushort, PacketDataDef.ATTEND_INFO>();
    /// <summary>
    /// Per-type flag written by SetNewAttendRecvforDirect. A type that was never set reads as
    /// false.
    /// </summary>
    private Dictionary<ushort, bool> m_AttendNewRecv = new Dictionary<ushort, bool>();

    public CAttenanceManager()
    {

    }

    public void Init()
    {
        m_AttnedInfo.Clear();
        m_AttendNewRecv.Clear();
    }

    public void SetAttendInfo(PacketDataDef.ATTEND_INFO AttendData)
    {
        // The record is removed and then added again because Dictionary.Add throws on a duplicate
        // key.
        if (m_AttnedInfo.ContainsKey(AttendData.Id))
        {
            m_AttnedInfo.Remove(AttendData.Id);
        }

        m_AttnedInfo.Add((ushort)AttendData.Id, AttendData);
    }

    public bool IsAttendInfo(ushort iType)
    {
        if (!m_AttnedInfo.ContainsKey(iType))
            return false;

        return true;
    }

    /// <summary>
    /// Adds the flag, or overwrites it when the type already has one.
    /// </summary>
    public void SetNewAttendRecvforDirect( ushort iType, bool bRecv )
    {
        if( !m_AttendNewRecv.ContainsKey( iType ) )
        {
            m_AttendNewRecv.Add( iType, bRecv );
        }
        else
        {
            m_AttendNewRecv[iType] = bRecv;
        }
    }

    public bool IsNewAttendRecvforDirect(ushort iType)
    {
        if (!m_AttendNewRecv.ContainsKey(iType))
            return false;

        return m_AttendNewRecv[iType];
    }

    /// <summary>
    /// True as soon as any type's flag is true. An empty map gives false.
    /// </summary>
    public bool IsNewAttendRecvforDirect()
    {
        if (m_AttendNewRecv == null)
            return false;
        if (m_AttendNewRecv.Count == 0)
            return false;

        Dictionary<ushort, bool>.Enumerator iter = m_AttendNewRecv.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value == true)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Tells whether zero-based slot iAttend is already past for type iType. With InitType 0 the
    /// count wraps at the reward max: with max 7 and Attend 9, 9 % 7 = 2, so slots 0 and 1 are past
    /// and slot 2 is not. Other InitTypes compare Attend directly. A missing definition or record
    /// gives false.
    /// </summary>
    public bool IsRecved(ushort iType, ushort iAttend)
    {
        SAttendDef? Attendef = Global.DataMgr.GetAttendDef(iType);
        if (!Attendef.HasValue)
            return false;

        if (!m_AttnedInfo.ContainsKey(iType))
            return false;

        if(Attendef.Value.InitType == 0)
        {
            if (m_AttnedInfo[iType].Attend % Global.DataMgr.GetAttendRewardMax(iType) > iAttend)
                return true;
        }
        else
        {
            if (m_AttnedInfo[iType].Attend > iAttend)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Tells whether iAttend is the most recent slot. With InitType 0 it needs Attend % max ==
    /// iAttend + 1; with max 7 and Attend 9 that is 2, so slot 1 is last. Otherwise, once Attend
    /// reaches max the last slot is max - 1 (Attend 10, max 7 gives slot 6); before that it is
    /// Attend - 1 (Attend 3 gives slot 2).
    /// </summary>
    public bool IsLastRecved(ushort iType, ushort iAttend)
    {
        SAttendDef? Attendef = Global.DataMgr.GetAttendDef(iType);
        if (!Attendef.HasValue)
            return false;

        if (!m_AttnedInfo.ContainsKey(iType))
            return false;

        if(Attendef.Value.InitType == 0)
        {
            if (m_AttnedInfo[iType].Attend % Global.DataMgr.GetAttendRewardMax(iType) == iAttend + 1)
                return true;
        }
        else
        {
            if (m_AttnedInfo[iType].Attend > iAttend)
            {
                if(m_AttnedInfo[iType].Attend >= Global.DataMgr.GetAttendRewardMax(iType))
                {
                    if (iAttend + 1 == Global.DataMgr.GetAttendRewardMax(iType))
                        return true;
                }
                else
                {
                    if (iAttend == m_AttnedInfo[iType].Attend - 1)
                        return true;
                }
            }

        }
        
        return false;
    }

    /// <summary>
    /// True only when iAttend is the current slot and its record's bReward is nonzero. The current
    /// slot is Attend, wrapped by the reward max when InitType is 0.
    /// </summary>
    public bool IsRecv(ushort iType, ushort iAttend)
    {
        SAttendDef? Attendef = Global.DataMgr.GetAttendDef(iType);
        if (!Attendef.HasValue)
            return false;

        if (!m_AttnedInfo.ContainsKey(iType))
            return false;

        if(Attendef.Value.InitType == 0)
        {
            if (m_AttnedInfo[iType].Attend % Global.DataMgr.GetAttendRewardMax(iType) == iAttend)
                return m_AttnedInfo[iType].bReward == 0 ? false : true;
        }
        else
        {
            if( m_AttnedInfo[iType].Attend == iAttend)
                return m_AttnedInfo[iType].bReward == 0? false : true;
        }

        return false;
    }

    /// <summary>
    /// Only a bReward of exactly 1 counts here, whereas the slot overload accepts any nonzero
    /// value.
    /// </summary>
    public bool IsRecv(ushort iType)
    {
        if (!m_AttnedInfo.ContainsKey(iType))
            return false;
        if (m_AttnedInfo[iType].bReward == 1)
            return true;

        return false;
    }

    /// <summary>
    /// Returns true when fewer than two records are held, when any record has bReward 1, or when
    /// any direct flag is set.
    /// </summary>
    public bool IsRecv()
    {
        //Attend 서버에서 All 로 보내줌 , 0이면 초기 접속
        if (m_AttnedInfo.Count < 2)
            return true;

        Dictionary<ushort, PacketDataDef.ATTEND_INFO>.Enumerator iter = m_AttnedInfo.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.bReward == 1)
                return true;
        }

        return IsNewAttendRecvforDirect();
    }

    /// <summary>
    /// Just Reward after Class TableView gModel.SetIsReward( true );
    /// </summary>
    public void SynAttendInfoAfterReward(ushort iType, uint Attend)
    {
        // Types without a definition are left untouched. Otherwise the record is rebuilt from
        // scratch with bReward 0, so any other field of the old record returns to its default.
        SAttendDef? Attendef = Global.DataMgr.GetAttendDef(iType);
        if (Attendef.HasValue)
        {
            //clear bReward
            PacketDataDef.ATTEND_INFO attendInfo;
            attendInfo = new PacketDataDef.ATTEND_INFO();
            attendInfo.Id = iType;
            attendInfo.Attend = Attend;
            attendInfo.bReward = 0;
            if (m_AttnedInfo.ContainsKey(iType))
            {
                m_AttnedInfo.Remove(iType);
            }
            m_AttnedInfo.Add(attendInfo.Id, attendInfo);
        }
    }

    /// <summary>
    /// Refreshes only the event window tab that matches iType, and only when that window is active.
    /// The monthly tab must itself be active; the weekly tab is refreshed either way. Other types
    /// do nothing.
    /// </summary>
    public void UpdateUI( ushort iType )
    {
        CEventWindow win = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if( null != win && win.IsActive() )
        {
            switch( (EATTEND_TYPE)iType )
            {
                // 배틀 계정일 경우 IsActive 체크
                case EATTEND_TYPE.EATTEND_TYPE_MOUNTH: // Basic
                    if( win.m_AttendanceWin.IsActive() )
                        win.m_AttendanceWin.SetAttendInfo();
                        break;
                case EATTEND_TYPE.EATTEND_TYPE_WEEK:
                        win.m_WeekAttendWin.SetAttendInfo();
                        break;
            }
        }
    }

    /// <summary>
    /// Refreshes every active attendance tab. The bottom window's button state is updated even when
    /// the event window is closed.
    /// </summary>
    public void UpdateUI()
    {
        CEventWindow win = Global.WindowMgr.GetActiveWindow<CEventWindow>( EWINDOW_ID.EventWindow );        
        if( null != win && win.IsActive() )
        {
            if( win.m_AttendanceWin.IsActive() )
                win.m_AttendanceWin.SetAttendInfo();

            if( win.m_WeekAttendWin.IsActive() )
                win.m_WeekAttendWin.SetAttendInfo(); 
        }

        CBottomWindow botWin = Global.WindowMgr.GetActiveWindow<CBottomWindow>( EWINDOW_ID.BottomWindow );
        if( botWin != null )
        {
            botWin.UpdateAttendBtnState();
        }        
    }

    /// <summary>
    /// Does nothing when IsRecv() finds nothing to show. Otherwise it takes the first definition
    /// met in enumeration that has bReward 1, has no record yet, or has its direct flag set. The
    /// event type is Id + 2, so Id 1 gives 3. When no definition matches, the default attendance
    /// reward page stays selected.
    /// </summary>
    public void OpenAttendUI()
    {
        if (!IsRecv())
            return;

        CEventWindow.EEVENT_TYPE eventType = CEventWindow.EEVENT_TYPE.EEVENT_TYPE_ATTENDANCE_REWARD;

        Dictionary<ushort, SAttendDef> attendList = new Dictionary<ushort, SAttendDef>();
        Global.DataMgr.GetAttendDef(ref attendList);

        Dictionary<ushort, SAttendDef>.Enumerator iter = attendList.GetEnumerator();
        while (iter.MoveNext())
        {
            if (!IsRecv(iter.Current.Value.Id))
            {
                if (m_AttnedInfo.ContainsKey(iter.Current.Value.Id))
                {
                    if (!IsNewAttendRecvforDirect( iter.Current.Value.Id ))
                        continue;
                }
            }

            eventType = (CEventWindow.EEVENT_TYPE)(iter.Current.Value.Id + 2);
            break;
        }

        // If the hero menu is not active, it is fetched through GetDynamicWindow instead. If both
        // calls return null, nothing is shown.
        CHeroMenuWindow heroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null == heroMenu)
            heroMenu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (null == heroMenu)
            return;

        if (!heroMenu.IsActive())
            heroMenu.SetActiveWindow(true);        

        heroMenu.OnShowEventByEventType(eventType);
    }
}
