using UnityEngine;
using PacketDataDef;
using System;

 
public class CServerSelectData : IReuseCellData
{
    public PacketDataDef.SERVER_STATEINFO? ServerList;
  
    public PacketDataDef.USER_CHARACTERINFO? CharacterInfo;

    /// <summary>
    /// True when this button leads to the recent server list.
    /// </summary>
    public bool m_bLastSelectServer; // 여기 들어 왔을 때 설정되는 변수. 이 버튼으로 가면 최근 서버 목록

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
