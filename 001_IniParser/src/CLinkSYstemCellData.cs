/*
 * Holds an optional link-system definition, its content definition list and a grade; Index always
 * returns 0.
 */
using UnityEngine;
using System.Collections.Generic;
using PacketDataDef;
using System;

 
public class CLinkSYstemCellData : IReuseCellData
{
  
  public SLinkSystemDef? m_LinkDef;
  public List<SLinkContenctDef > m_ContenctList;
  public ushort m_Grade;
 
  public int Index
  {
   
    get
    {
        return 0;
    }

    set
    {

    }
  }
}
