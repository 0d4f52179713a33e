/*
 * One guild history line: date text, type, character name and a value, with Index kept in m_Idx.
 */
using UnityEngine;
using System;

 
public class CGuildHistoryCellData : IReuseCellData
{
  
  int    m_Idx;

  public string m_strDate;

  public ushort m_Type;
  public string m_CharName;
  public uint m_Value;
 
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
