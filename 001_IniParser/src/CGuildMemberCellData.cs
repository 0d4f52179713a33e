/*
 * Pairs a guild id with optional member info read by GuildMemberCell; Index is stored in m_Idx.
 */
using UnityEngine;
using System;

 
public class CGuildMemberCellData : IReuseCellData
{
    int m_Idx;

    public ulong m_GuildIdx;

    public PacketDataDef.GUILDMEMBER_INFO? MemberInfo;
 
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
