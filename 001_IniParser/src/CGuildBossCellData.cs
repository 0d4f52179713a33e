/*
 * Holds optional guild boss data, whether its reward was received, and the guild boss window;
 * Index uses m_Idx.
 */
using System;

 
public class CGuildBossCellData : IReuseCellData
{
    int m_Idx;

    public bool m_bRewardRecv;

    public SGuildBoss? m_GuildBossData;
    public CGuildBossWindow m_GuildBossWin;

  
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
