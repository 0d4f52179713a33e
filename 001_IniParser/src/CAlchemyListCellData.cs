/*
 * Wraps an optional alchemy definition; Index always reads 0 and ignores assignments.
 */
using PacketDataDef;
using System;

 
public class CAlchemyListCellData : IReuseCellData
{
    public SItemAlchemy?    m_Def;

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
