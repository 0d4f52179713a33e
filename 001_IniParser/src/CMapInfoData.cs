/*
 * One map info row naming an object by type and id; Index uses m_Idx.
 */
using UnityEngine;
using PacketDataDef;
using System;

 
public class CMapInfoData : IReuseCellData
{
  
  int    m_Idx;
    public ushort m_ObjectType;
    public ushort m_ObjectId;
 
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
