/*
 * Holds one quest row: quest and use-item ids, name, explanation, state, a type text and whether
 * its sprite is selected; Index reads and writes m_Idx.
 */
using UnityEngine;
using System;

 
public class CLeftQuestData : IReuseCellData
{
    int                     m_Idx;

    public ushort           m_QuestIdx;
    public ushort           m_UseItemId;

    public string           m_QuestName;        // 퀘스트 이름
    public string           m_QuestExplain;     // 퀘스트 설명
    public EQUEST_STATE     m_State;            // 상태

    public string           m_QuestType;        // 메인 OR 후속

    public bool             m_bSelectSprite;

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
