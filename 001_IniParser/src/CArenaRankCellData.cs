/*
 * Carries an id and arena ranking info for one row; Index is fixed at 0.
 */
using PacketDataDef;
using System;


public class CArenaRankCellData : IReuseCellData
{
    public int m_Id;
    public ARENAEVENTRANK_INFO m_Info;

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
