/*
 * Wraps one optional guild contribution reward, with Index read and written through m_Idx.
 */
using System;

public class CGuildContribRewardCellData : IReuseCellData
{
  int     m_Idx;

  public SGuildContribReward? m_RewardData;
 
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
