/*
 * Holds one guild join request: the applicant's id, name, level, class, gear score, race and
 * gender, plus the guild management window; Index uses m_Idx.
 */
using UnityEngine;
using System;

 
public class CGuildJounRequestCellData : IReuseCellData
{
  
  int                   m_Idx;

  public ulong          m_CharacterIdx;
  public string         m_CharName;
  public ushort         m_Lev;
  public ushort         m_Class;
  public uint           m_GearScore;
  public ushort         m_Race;
  public byte           m_Gender;

  public CGuildManagementWindow m_Win;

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
