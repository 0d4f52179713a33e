/*
 * One quest row holding its id, name, explanation and state, with Index read and written through
 * m_Idx.
 */
using UnityEngine;
using System;

 
public class CQuestData : IReuseCellData
{
  
    int                     m_Idx;

    public ushort           m_QuestIdx;

    public string           m_QuestName;        // 퀘스트 이름
    public string           m_QuestExplain;     // 퀘스트 설명
    public EQUEST_STATE     m_State;            // 상태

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
