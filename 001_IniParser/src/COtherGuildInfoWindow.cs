/*
 * Shows another guild's summary and lets the player send a join request or cancel one.
 * SetDefaultGuildInfo stores the guild index and pending-join flag that OnJoinGuild uses, so it
 * must run before the button is pressed; Clear resets both values. OnJoinGuild shows the waiting
 * window, sends the matching request, and closes the window.
 */
using System;


public class COtherGuildInfoWindow : CWindow
{
    public UILabel m_GuildLevLabel;
    public UILabel m_GuildNameLabel;
    public UILabel m_GuildRankLabel;
    public UILabel m_GuildMemberCntLabel;
    public UILabel m_GuildMasterLabel;
    public UILabel m_GuildJoinTypeLabel;
    public UILabel m_GuildInstructionLabel;

    public CButtonControl m_JoinGuildBtn;



    /// <summary>
    /// Index of the displayed guild, sent with the join or cancel request; it is 0 after Clear.
    /// </summary>
    UInt64 m_iGuildIdx = 0;
    /// <summary>
    /// When true, a join request is already pending, so the button cancels it instead.
    /// </summary>
    bool m_bJoinWaitState = false;



    public COtherGuildInfoWindow()
    {
    }


    protected override void InitWindow()
    {

    }

    
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == true)
        {

        }
    }


    public void Clear()
    {
        m_GuildLevLabel.text = string.Empty;
        m_GuildNameLabel.text = string.Empty;
        m_GuildRankLabel.text = string.Empty;
        m_GuildMemberCntLabel.text = string.Empty;
        m_GuildMasterLabel.text = string.Empty;
        m_GuildJoinTypeLabel.text = string.Empty;
        m_GuildInstructionLabel.text = string.Empty;

        m_iGuildIdx = 0L;
        m_bJoinWaitState = false;
    }
	
	public void SetDefaultGuildInfo(string GuildName, string GuildRank, string GuildLev, string JoinType, ushort MemberCnt, ulong GuildIdx, bool bJoinWaitState)
    {
        m_bJoinWaitState = bJoinWaitState;
        m_iGuildIdx = GuildIdx;

        m_GuildNameLabel.text = GuildName;
        m_GuildLevLabel.text = GuildLev;
        m_GuildRankLabel.text = GuildRank;
        // Only the member count is formatted here; the other values arrive as ready-made strings.
        m_GuildMemberCntLabel.text = string.Format(Global.DataMgr.GetInterFaceText(47), MemberCnt);
        m_GuildJoinTypeLabel.text = JoinType;
    }


    public void OnCloseWindow()
    {
        SetActiveWindow(false);
    }


    public void OnJoinGuild()
    { 
        if (m_bJoinWaitState == true)
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqCancelJoinGuild(m_iGuildIdx);
        }
        else
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqJoinGuild(m_iGuildIdx);
        }
        
        // The window closes as soon as the request is sent, without waiting for a reply.
        SetActiveWindow(false);
    }


}
