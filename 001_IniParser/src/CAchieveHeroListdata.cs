/*
 * Same layout as the daily achievement row: an experience pair, definition and process ids, a byte
 * flag and the name, with Index backed by m_Idx.
 */
using System;
using UnityEngine;

/// <summary>
/// 업적 > 전설 리스트 셀 Data
/// </summary>
public class CAchieveHeroListdata : IReuseCellData
{
    int             m_Idx;


    public uint     m_AchieveCurExp;
    public uint     m_AchieveMaxExp;
    public ushort   m_AchieveDefId;
    public ushort   m_ProcessId;

    public byte     m_bRecvUpdate;

    public string   m_AchieveName;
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
