/*
 * Describes one possible decomposition reward: its type, its id and an amount range from minimum
 * to maximum, with Index kept in m_Idx.
 */
using UnityEngine;
using System;

 
public class CDecomposeResultData : IReuseCellData
{
    int             m_Idx;

    public ushort   m_RewardType;
    public ushort   m_RewardId;
    public int      m_MinAmount;
    public int      m_MaxAmount;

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
