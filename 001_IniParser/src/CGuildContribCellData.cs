/*
 * Holds one guild contribution option: whether contribution applies, its type id, the optional
 * contribution data and its reward list, with Index stored in m_Idx.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

 
public class CGuildContribCellData : IReuseCellData
{
    int             m_Idx;
    public bool     m_bContrib;

    // 실질적인 데이터로 변경되어야 하는 경우가 존재함.
    public ushort                               m_iContribType;

    
    public SGuildContrib?                       m_ContribData;
    public List<SGuildContribReward>            m_RewardList;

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
