/*
 * Wraps an optional dungeon reward for one row; Index is always 0.
 */
using System;


public class CDungeonRewardCellData : IReuseCellData
{
    public SIndunReward? m_IndunReward;
  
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
