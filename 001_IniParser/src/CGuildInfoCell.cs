/*
 * Fills one row of a guild list in a reusable scroll view and handles its join button. UpdateData
 * casts the cell data and then takes one of two paths. For the empty-subscription type it shows a
 * single text label. Otherwise it shows the guild details and the join button. In both cases it
 * finally tints the background by the same type. OnbtnClick reads the same cached data: a pending
 * application is cancelled at once, and otherwise a yes/no box asks before a join request goes
 * out.
 */
using UnityEngine;

public class CGuildInfoCell : UIReuseScrollViewCell
{
    public UILabel m_RankLabel;
    public UILabel m_GuildNameLabel;
    public UILabel m_GuildLevelLabel;
    public UILabel m_GuildMemberCntLabel;
    public UILabel m_GuildJoinTypeLabel;
    public UILabel m_RecuitLabel;
    public UILabel m_TextLabel;
    public UISprite m_Back;

    public CButtonControl m_GuildJoinBtn;

    //Data
    SGuildDevDEF? m_GuildLevDef;
    CGuildInfoCelldata m_Data;

    /// <summary>
    /// Cells are reused, so each handled type sets the visibility of every label and the button
    /// explicitly; a recycled cell would otherwise keep the layout of its previous row.
    /// </summary>
    public override void UpdateData( IReuseCellData CellData )
    {
        m_Data = CellData as CGuildInfoCelldata;

        switch (m_Data.m_InfoType)
        {
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT_NONE:
                SetSubScriptNone();
                break;
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_NORMAL:
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT:
                // The level definition is fetched before SetGuildInfo, which reads its
                // TotalMemberCnt for the member count text; when the lookup yields null that label
                // keeps its previous text.
                m_GuildLevDef = Global.DataMgr.GetGuildLev(Global.GuildMgr.CalcGuildLev(1, m_Data.m_GuildExp));
                m_TextLabel.gameObject.SetActive(false);
                m_RankLabel.gameObject.SetActive(true);
                m_GuildNameLabel.gameObject.SetActive(true);
                m_GuildLevelLabel.gameObject.SetActive(true);
                m_GuildMemberCntLabel.gameObject.SetActive(true);
                m_GuildJoinTypeLabel.gameObject.SetActive(true);
                m_RecuitLabel.gameObject.SetActive(true);
                m_GuildJoinBtn.gameObject.SetActive(true);
                SetGuildInfo();
                SetBtnState();
                break;
        }

        // Runs for every type, including ones matched by no case above; those only log an error
        // inside SetBackGround.
        SetBackGround();
    }

    /// <summary>
    /// A rank of uint.MaxValue is shown as '-' in the same format text used for real ranks. The
    /// level shown is computed from the guild's experience with CalcGuildLev.
    /// </summary>
    void SetGuildInfo()
    {
        //Rank
        if (m_Data.m_GuildRank == uint.MaxValue)
            m_RankLabel.text = string.Format(Global.DataMgr.GetInterFaceText(45), '-');
        else
            m_RankLabel.text = string.Format(Global.DataMgr.GetInterFaceText(45), m_Data.m_GuildRank);

        m_GuildNameLabel.text = string.Format("{0}", m_Data.m_GuildName);
        m_GuildLevelLabel.text = string.Format(Global.DataMgr.GetInterFaceText((int)TEXT_GUILD.LEV), Global.GuildMgr.CalcGuildLev(CGuildManager.GUILD_TYPE_NEW, m_Data.m_GuildExp));

        //길드 멤버수
        if (m_GuildLevDef != null)
            m_GuildMemberCntLabel.text = string.Format(Global.DataMgr.GetInterFaceText((int)TEXT_GUILD.MEMBER_COUNT), m_Data.m_GuildMemberCnt, m_GuildLevDef.Value.TotalMemberCnt);

        //가입 조건 타입
        switch ((EGUILD_JOIN_STATE)m_Data.m_GuildJoinState)
        {
            // Join states other than these three leave the label with whatever text the reused
            // cell had before.
            case EGUILD_JOIN_STATE.eJoinLev:
                m_GuildJoinTypeLabel.text = string.Format(Global.DataMgr.GetInterFaceText(241), m_Data.m_NeedCharLev);
                break;
            case EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_ACCEPT:
                m_GuildJoinTypeLabel.text = Global.DataMgr.GetInterFaceText((int)TEXT_GUILD.JOIN_REQUEST);
                break;
            case EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO:
                m_GuildJoinTypeLabel.text = Global.DataMgr.GetInterFaceText((int)TEXT_GUILD.JOIN_FREE);
                break;
        }

        //모집 문구
        m_RecuitLabel.text = m_Data.m_RecruitMsg;
    }

    /// <summary>
    /// Order matters: being in any guild (nonzero GuildId) is checked first and disables the button
    /// whatever the row's state, leaving its colour unchanged. Only after that does a pending
    /// application (m_GuildJoinWait == 1) make the button enabled and red, which OnbtnClick treats
    /// as a cancel.
    /// </summary>
    void SetBtnState()
    {
        //이미 길드에 가입된 상태
        if (Global.GuildMgr.GuildId != 0)
        {
            m_GuildJoinBtn.SetText(Global.DataMgr.GetInterFaceText(4032));
            m_GuildJoinBtn.m_Button.isEnabled = false;
        }
        else if (m_Data.m_GuildJoinWait == 1)
        {
            m_GuildJoinBtn.SetText(Global.DataMgr.GetInterFaceText(4053));
            m_GuildJoinBtn.m_Button.isEnabled = true;
            m_GuildJoinBtn.m_Button.defaultColor = Color.red;
        }
        else
        {
            m_GuildJoinBtn.SetText(Global.DataMgr.GetInterFaceText(4032));
            m_GuildJoinBtn.m_Button.isEnabled = true;
            m_GuildJoinBtn.m_Button.defaultColor = Color.white;
        }
    }

    /// <summary>
    /// Hides every guild detail widget and the join button, and shows one text line in their place.
    /// </summary>
    void SetSubScriptNone()
    {
        m_TextLabel.gameObject.SetActive(true);
        m_TextLabel.text = Global.DataMgr.GetInterFaceText(4156);
        m_RankLabel.gameObject.SetActive(false);
        m_GuildNameLabel.gameObject.SetActive(false);
        m_GuildLevelLabel.gameObject.SetActive(false);
        m_GuildMemberCntLabel.gameObject.SetActive(false);
        m_GuildJoinTypeLabel.gameObject.SetActive(false);
        m_RecuitLabel.gameObject.SetActive(false);
        m_GuildJoinBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tints the background by row type: white for the empty-subscription row, green for normal and
    /// red for subscribed.
    /// </summary>
    void SetBackGround()
    {
        switch (m_Data.m_InfoType)
        {
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT_NONE:
                m_Back.color = Color.white;
                break;
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_NORMAL:
                m_Back.color = Color.green;
                break;
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT:
                m_Back.color = Color.red;
                break;
            default:
                Debug.LogError("Out of Range");
                break;
        }
    }

    /// <summary>
    /// A wait flag of 1 cancels the pending application with no confirmation. Any other value first
    /// shows a yes/no box with the guild name and sends the join request only on yes. The waiting
    /// window is played just before each request.
    /// </summary>
    public void OnbtnClick()
    {
        if (m_Data.m_GuildJoinWait == 1)
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqCancelJoinGuild(m_Data.m_GuildIdx);
        }
        else
        {
            // The callback reads m_Data when the box is answered, not when it opens, so it uses
            // whatever row this cell holds at that moment.
            Global.WindowMgr.CreateMsgBox(string.Format(Global.DataMgr.GetInterFaceText(4120), m_Data.m_GuildName), EMSG_BOX_STYLE.YES_NO, null, (btnCase) =>
            {
                if (btnCase == true)
                {
                    Global.WindowMgr.WaitingWindow.Play(true, true);
                    Global.NetworkMgr.ReqJoinGuild(m_Data.m_GuildIdx);
                }
            });
        }
    }
}
