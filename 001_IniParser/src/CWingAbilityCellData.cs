/*
 * One wing ability line: ability text, an effect flag and its ability type; Index always reads 0
 * and ignores writes.
 */
using System;
using UnityEngine;
 
public class CWingAbilityCellData : IReuseCellData
{
  
    public string m_szAbility;
    public bool m_bEffect;

    public EITEMABILITY_TYPE m_AbilityType;     // 일반 or 칭호()

    #region IReuseCellData member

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

    #endregion
}
