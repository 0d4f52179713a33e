/*
 * Tracks character events received from the server by event id, pairing each packet with its
 * character-event definition from the data manager and the Time.time when it arrived. An event
 * counts as on while the seconds since that start time stay below the packet's InitTime. Queries
 * can ask by event id or by an attribute bit shared with any stored event.
 */
using System.Collections.Generic;
using UnityEngine;

public class CEventManager
{
    // key - eventID
    Dictionary<ushort, SEventInfo> m_EventList = new Dictionary<ushort, SEventInfo>();

    public CEventManager()
    {
    }

    public void Init()
    {
        m_EventList.Clear();
    }

    public void AddEvent(PacketDef.ANS_CHARACTEREVENT EventData)
    {
        var CharEventData = Global.DataMgr.GetCharacterEvent(EventData.EventId);
        // Events whose id has no definition are dropped, so every entry added here has
        // CharEventData set and IsEventOn can read .Value.
        if( true == CharEventData.HasValue )
        {
            SEventInfo Event;
            if (false == m_EventList.ContainsKey(EventData.EventId))
            {
                Event = new SEventInfo();
                Event.EventData = EventData;
                Event.CharEventData = CharEventData;
                Event.fEventStartTime = Time.time;

                m_EventList.Add(EventData.EventId, Event);
            }
            else
            {
                Event = m_EventList[EventData.EventId];
                Event.fEventStartTime = Time.time;
                Event.EventData = EventData;
            }            
        }

    }

    public bool IsEventOn(ECHARACTEREVENT_ATTRIB eEventType)
    {
        Dictionary<ushort, SEventInfo>.Enumerator etor = m_EventList.GetEnumerator();
        while( etor.MoveNext() )
        {
            var p = etor.Current.Value;
            if (true == IsEventEffectOn(p.CharEventData.Value.Attrib, eEventType))
            {
                // Example: with a start time of 10.0 and an InitTime of 30, the event is on at
                // Time.time 35 (25 < 30) and off at 41.
                if( Time.time - etor.Current.Value.fEventStartTime < etor.Current.Value.EventData.InitTime)
                    return true;
            }
        }

        return false;
    }

    public bool IsEventOn(ushort EventId)
    {
        if( true == m_EventList.ContainsKey(EventId) )
        {
            var Event = m_EventList[EventId];
            if (false == Event.CharEventData.HasValue)
                return false;

            if (Time.time - m_EventList[EventId].fEventStartTime < m_EventList[EventId].EventData.InitTime)
                return true;
        }

        return false;
    }

    bool IsEventEffectOn(int iEventAttrib, ECHARACTEREVENT_ATTRIB eEventType)
    {
        // Bit test: an attribute of 5 (0101) with a type of 4 (0100) gives 4, which is nonzero, so
        // the result is true.
        if ((iEventAttrib & (int)eEventType) != 0)
            return true;

        return false;
    }


}
