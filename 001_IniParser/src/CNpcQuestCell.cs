/*
 * Shows one quest name as a row in the NPC window and, when clicked, hands the quest definition to
 * the active NPC window.
 */
using UnityEngine;

public class CNpcQuestCell : UIReuseScrollViewCell
{
    public UILabel           m_Label       = null;
    private CNcpQuestCellData m_CellData   = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_CellData = CellData as CNcpQuestCellData;
        // Data of another type leaves m_CellData null, so the label keeps its old text and clicks
        // do nothing.
        if (m_CellData == null)
        {
            return;
        }
        m_Label.text = Global.DataMgr.GetGameTextList(m_CellData.m_Def.NameId).Value.Text;
    }

    public void OnBtnClick()
    {
        CNpcWindow npcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        if (npcWindow != null && m_CellData != null)
        {
            npcWindow.OnCellClick(m_CellData.m_Def);
        }
    }
}
