/*
 * One crafting slot: item, making and recipe ids plus the making window, with Index kept in m_Idx.
 */
using UnityEngine;
using System;

 
public class CMakeSlotData : IReuseCellData
{
  
  int         m_Idx;

  public ushort   m_ItemId;
  public ushort   m_MakingId;
  public ushort   m_RecipeId;


  public CMakingWindow m_Win;
 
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
