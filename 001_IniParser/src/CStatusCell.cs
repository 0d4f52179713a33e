/*
 * Shows one status row by copying the bound data's text into its label.
 */
using UnityEngine;

public class CStatusCell : UIReuseScrollViewCell
{
    public UILabel m_CellText;

    CStatusCellData m_Data;
    
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CStatusCellData;

        m_CellText.text = m_Data.m_Text;
    }
}
