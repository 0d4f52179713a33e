/*
 * Holds a guild event type id, its optional event data and the guild event window; Index uses
 * m_Idx.
 */
using UnityEngine;
using System;

 
public class CGuildEventCellData : IReuseCellData
{
  int             m_Idx;

  public ushort   m_EventType;

  public SGuildEvent? m_EventData;

  public CGuildEventWindow m_Win;

  public int Index
  {
    get
    {
        return m_Idx;
    }

    set
    {
        m_Idx = value;
    }
  }
}
