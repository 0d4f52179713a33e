using UnityEngine;
using System;

 
public class CGuildSubScriptCellData : IReuseCellData
{

  int     m_Idx;

  // 정보를 선택하면 강퇴 혹은 임원 퇴임이 가능하도록 하기 위함.
  public ulong          m_GuildIdx;
  public string         m_GuildName;

  /// <summary>
  /// Member count shown for this guild.
  /// </summary>
  public ushort         m_MemberCnt;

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
