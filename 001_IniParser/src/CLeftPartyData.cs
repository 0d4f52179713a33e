/*
 * Wraps one party member's info for a list row; Index is read and written through m_Idx.
 */
using UnityEngine;
using PacketDataDef;
using System;

 
public class CLeftPartyData : IReuseCellData
{
  int            m_Idx;

  public PacketDataDef.PARTYMEMBER_INFO  m_PartyData;
 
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
