using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 업적 > 프리미엄 리스트 셀 Data
/// </summary>
public class CAchieveCashListData : IReuseCellData
{
    int m_Idx;


    public uint m_AchieveCurExp;
    /// <summary>
    /// Kept with m_bAheadState so chained achievements can be shown as complete.
    /// </summary>
    public ushort m_iBeforeId; 

    public SAchieveDEF? m_AchieveDef;

    public SAchieveProcess? m_AchieveProcess;

    public List<SAchieveReward> m_AchieveReward;

    public PacketDataDef.SYN_ACHIEVE_INFO?      m_AchieveInfo;


    // 선행 업적 달성 시 다음 업적으로 update state이지만
    // 선행업적 success는 false이지만 후행업적 달성 시 true 달성완료 표시 위함
    public bool m_bAheadState = false;

    /// <summary>
    /// Index keeps its value, unlike cells whose Index always returns 0.
    /// </summary>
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
