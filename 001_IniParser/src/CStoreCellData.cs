/*
 * One store entry: NPC id and function id, both zero by default, with shop item info; Index reads
 * and writes m_Index.
 */
using UnityEngine;
using System;
using PacketDataDef;

 
public class CStoreCellData : IReuseCellData
{
  
  public uint m_NpcId = 0;
  public ushort m_FuncId = 0;
  public PacketDataDef.SHOPITEM_INFO  m_ShopInfo;

  private int m_Index = 0;
 
  public int Index
  {
   
    get 
    {
        return m_Index;
    }

    set
    {
        m_Index = value;
    }
  }

}
