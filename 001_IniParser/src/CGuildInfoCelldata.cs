/*
 * Holds one guild row: guild and master ids, rank, experience, member count, required level, join
 * bytes and display texts, tagged with a cell kind; Index uses m_Idx.
 */
using UnityEngine;
using System;

 
public class CGuildInfoCelldata : IReuseCellData
{
  /// <summary>
  /// Only the values 0 to 2 are defined, and m_InfoType starts as ECELLTYPE_NORMAL because that
  /// member is 0.
  /// </summary>
  public enum ECELLTYPE : int
  {
      ECELLTYPE_NORMAL = 0,
      ECELLTYPE_SUBSCRIPT = 1,
      ECELLTYPE_SUBSCRIPT_NONE = 2,
  }

  int    m_Idx;

  public ECELLTYPE m_InfoType;

  public ulong    m_GuildIdx;
  public ulong    m_MasterIdx;
  public uint     m_GuildRank;
  public uint     m_GuildExp;
  public ushort   m_GuildMemberCnt;
  public ushort   m_NeedCharLev;
  
  public byte     m_GuildJoinState; 
  public byte     m_GuildJoinWait; 

  public string   m_GuildName;
  public string   m_MasterName;
  public string   m_RecruitMsg;
 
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
