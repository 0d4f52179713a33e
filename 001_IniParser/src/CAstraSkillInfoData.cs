/*
 * Carries an optional skill definition and one of three view kinds (current, next level, next
 * level new), defaulting to current; Index always reads 0 and ignores writes.
 */
using System;

public class CAstraSkillInfoData : IReuseCellData
{
    public SSkillDEF? m_SkillInfo;


    public EASTRA_SKILLINFO_UIYPE m_eUIType = EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_CURRENT;

    public enum EASTRA_SKILLINFO_UIYPE : int
    {
        EASTRA_SKILLINFO_UIYPE_CURRENT,
        EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL,
        EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL_NEW
    }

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
