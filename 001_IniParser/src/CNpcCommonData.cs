using UnityEngine;
using System;

 
public class CNpcCommonData : IReuseCellData
{
  // Common None
  public ENPCCOMM_TYPE m_CommType;          // 타입
  // Talk Type
  public ENPC_COMM_TALKTYPE m_TalkType;
  public uint m_NpcId;                      // Npc Id
  public ushort m_NpcScriptId;              // Npc Script Id

  /// <summary>
  /// Nullable, so it is empty when the cell is not a gift entry.
  /// </summary>
  public SNpcFriendshipGift? m_GiftData;
 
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
