/*
 * One ranking row: an id, the rank, the character's identity and stats, total experience, run
 * time, clear round and clear count; Index always reads 0 and ignores assignments.
 */
using System;
using PacketDataDef;

 
public class CRankCellData : IReuseCellData
{
  
    public ushort   m_Id;
    public uint     Rank;
    public ulong    Idx;
    public string   szName;
    public ushort   Race;
    public ushort   Class;
    public ushort   Lev;
    public byte     Gender;
    public uint     GearScore;
    public long     TotalExp;
    public uint     RunningTime;
    public ushort   ClearRound;
    public uint     ClearCount;
 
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
