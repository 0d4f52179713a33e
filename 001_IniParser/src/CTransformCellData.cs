/*
 * Holds an optional booty definition with a CBooty object; Index is always 0.
 */
using System;


public class CTransformCellData : IReuseCellData
{

    public SBootyDEF?  m_BootyDef;

    public CBooty       m_Booty;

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
