/*
 * Shows the name and member count of a guild the player has applied to; its button cancels that
 * application through the network manager while the waiting window plays.
 */
using UnityEngine;

public class CGuildSubScriptCell : UIReuseScrollViewCell
{
    public UILabel m_GuildNameLabel;
    public UILabel m_GuildMemberCntLabel;

    //Data
    CGuildSubScriptCellData m_Data;
    public override void UpdateData( IReuseCellData CellData )
    {
        m_Data = CellData as CGuildSubScriptCellData;

        m_GuildNameLabel.text = m_Data.m_GuildName;
        m_GuildMemberCntLabel.text = m_Data.m_MemberCnt.ToString();
    }

    //길드 가입 신청 취소
    public void OnBtnClick()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqCancelJoinGuild(m_Data.m_GuildIdx);
    }
}
