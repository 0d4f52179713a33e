// System
using System;

// UnityEngine
using UnityEngine;

/// <summary>
/// Row of the quest list. Shows the name, the description and a completed mark.
/// </summary>
public class CQuestCell : UIReuseScrollViewCell
{
    //퀘스트 번호
    UInt16 m_QuestIdx;

    //완료 상태
    public UISprite m_CompleteState;

    //선택 상태
    public UISprite m_SelectSpite;

    //이름
    public UILabel m_QuestName;

    //설명 6줄제한
    public UILabel m_QUestExplain;

    //스크롤 Cell에 실제로 Setting되는 Data임.
    CQuestData m_Data;

    //CQuestCell Update
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CQuestData;

        //완료 상태 표시
        m_CompleteState.gameObject.SetActive(false);
        //선택 상태 표시
        m_SelectSpite.gameObject.SetActive(false);

        m_QuestIdx = m_Data.m_QuestIdx;
        m_QuestName.text = m_Data.m_QuestName;
        m_QUestExplain.text = m_Data.m_QuestExplain;

        if(m_Data.m_State == EQUEST_STATE.EQUEST_STATE_COMPLETE)
        {
            m_CompleteState.gameObject.SetActive(true);
        }

    }

    //Quest Cell Click
    public void OnBtnClick()
    {
        CQuestWindow questWindow = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);

        if (questWindow != null)
        {
            // The window is given this cell's selection sprite so it can manage which row looks
            // selected.
            questWindow.BtnClick(m_SelectSpite, m_QuestIdx);
        }
    }
}
