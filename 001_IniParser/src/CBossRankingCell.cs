/*
 * Formats one boss ranking row. The rank caption gets an NGUI color tag (red, yellow and blue for
 * ranks 1 to 3, white otherwise), followed by the player's name and the record divided by 1000.
 */
using UnityEngine;
using System;

public class CBossRankingCell : UIReuseScrollViewCell
{
    public UILabel m_RankLabel = null;
    public UILabel m_NameLabel = null;
    public UILabel m_RecordLabel = null;

    CBossRankingData m_Data = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CBossRankingData;
            
        string colorCode = "[FFFFFF]";

        if(m_Data.m_Rank == 1)
        {
            colorCode = "[FF0000]";
        }

        else if (m_Data.m_Rank == 2)
        {
            colorCode = "[FFFF00]";
        }

        else if (m_Data.m_Rank == 3)
        {
            colorCode = "[0000FF]";                
        }

        string rankString = String.Format(Global.DataMgr.GetInterFaceText(872), m_Data.m_Rank);

        m_RankLabel.text = string.Format("{0}{1}[-] :", colorCode, rankString);
        m_NameLabel.text = m_Data.m_RankName;
        // Example: a record of 2500000 shows as 2,500 under a culture that uses commas to group
        // digits.
        m_RecordLabel.text = string.Format("{0:n0}", m_Data.m_Record / 1000);
    }
}
