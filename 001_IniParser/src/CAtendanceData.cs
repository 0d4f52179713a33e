/*
 * Holds one optional attendance reward per row, with Index read and written through m_Idx.
 */
using PacketDataDef;
using System;


public class CAtendanceData : IReuseCellData
{
    int         m_Idx;

    public SAttendReward? m_AttendRwd;
 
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
