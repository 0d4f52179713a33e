/*
 * Pairs a dungeon reward with an arena ranking reward for one row; Index always returns 0 and
 * drops writes.
 */
using PacketDataDef;
using System;

 
public class CArenaRewardCellData : IReuseCellData
{

    public SIndunReward         m_IndunReward;
    public SArenaEventRankingReward m_ArenaReward;
  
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
