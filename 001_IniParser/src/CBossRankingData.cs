/*
 * One boss ranking row: rank, name and record value, with Index stored in m_Idx.
 */
using UnityEngine;
using System;

 
public class CBossRankingData : IReuseCellData
{
  
  int    m_Idx;

  public uint  m_Rank;
  public string m_RankName;
  public uint m_Record;
 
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
