/*
 * Holds a quest id and its definition for one row; Index is stored in m_Index.
 */
using System;

 
public class CNcpQuestCellData : IReuseCellData
{
    public uint m_QuestId;
    public SQuestDEF m_Def;

    int m_Index;

    public int Index
    {
        get
        {
            return m_Index;
        }

        set
        {
            m_Index = value;
        }
    }
}
