/*
 * Ties an optional dungeon definition to the dungeon entry window; Index reads and writes m_Idx.
 */
using System;

 
public class CDungeonInfoCellData : IReuseCellData
{
    public CDungeonEnterWindow m_Window;

    public SIndunDEF?   m_IndunDef;

    int m_Idx;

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
