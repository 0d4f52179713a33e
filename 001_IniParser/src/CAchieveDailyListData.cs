/*
 * Holds one achievement row for a reusable list cell: current and maximum experience, definition
 * and process ids, a byte flag and the name, with Index read and written through m_Idx.
 */
using System;
using UnityEngine;

/// <summary>
/// 업적 > 일반 리스트 셀 Data
/// </summary>
public class CAchieveDailyListData : IReuseCellData
{
    int                 m_Idx;


    public uint         m_AchieveCurExp;
    public uint         m_AchieveMaxExp;
    public ushort       m_AchieveDefId;
    public ushort       m_ProcessId;

    public byte         m_bRecvUpdate;

    public string       m_AchieveName;  // 업적 이름

    public int  Index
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
