/*
 * Keeps a set of one-time flags as bits of a single int, stored in PlayerPrefs under the
 * AdviceState key. LoadData must run first, or IsFirst compares against zero and reports every
 * flag as unset. FirstLock sets a flag's bit and writes the whole mask back only when that bit was
 * still clear. ReSet clears all bits and saves zero.
 */
using UnityEngine;
using System;

public class CAdviceData
{
    public enum EADIVCE_REF_NAME
    {
        AdviceState = 0,
    }

    public enum EADVICE_NAME
    {
        EADVICE_NAME_NONE = 0,
        EADVICE_NAME_ASTRA = (1 << 0),
        EADVICE_NAME_WING = (1 << 4),
        EADVICE_NAME_TRANSFORM = (1 << 6),
        EADVICE_NAME_ENHANCED = (1 << 7),
        EADVICE_NAME_DESCENT = (1 << 8),
        EADVICE_NAME_CRAFT = (1 << 9),
        EADVICE_NAME_POLISHING = (1 << 10),
        EADVICE_NAME_DECOMMPOSE = (1 << 11),
        EADVICE_NAME_MAKING = (1 << 12),
        EADVICE_NAME_ALCHEMY = (1 << 13),
        EADVICE_NAME_DUNGEON = (1 << 14)
    }

    private int m_AdviceState;

    public void LoadData()
    {
        m_AdviceState = PlayerPrefs.GetInt(EADIVCE_REF_NAME.AdviceState.ToString(), 0);
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt(EADIVCE_REF_NAME.AdviceState.ToString(), m_AdviceState);
    }

    public void ReSet()
    {
        m_AdviceState = 0;

        SaveData();
    }
    #region New Version
    public void FirstLock(EADVICE_NAME eAdviceType)
    {
        if (true == IsFirst(eAdviceType))
        {
            // Flags are single bits, so OR adds only this one. Example: state 1 locked with WING
            // (16) becomes 17.
            m_AdviceState |= (int)eAdviceType;
            SaveData();
        }
    }

    public bool IsFirst(EADVICE_NAME eAdviceType)
    {
        if (0 == (m_AdviceState & (int)eAdviceType))
            return true;

        return false;
    }
    #endregion
}
