/// <summary>
/// Displays the player's own guild: its name, level, ranking, notice, member count, experience bar
/// and a grid of members. On activation it fills the labels from the guild manager's cached info
/// when that exists, or otherwise sends a network request, and in either case it rebuilds the
/// member grid. Whether the notice can be edited depends on the permit for the player's position. A
/// submitted notice must pass the filter check before it is sent, and SetNotice applies the new
/// text to both the label and the input.
/// </summary>
public class CMyGuildInfoWindow : CWindow
{
    public UILabel m_GuildName;
    public UILabel m_GuildLev;
    public UILabel m_GuildRank;
    public UILabel m_GUildNotice;
    public UILabel m_GUildMember;
    public UISlider m_GuildExp;
    public UIInput m_GuildNoticeInput;
    public UIReuseGrid m_Grid;

    SGuildPermit? m_PermitData = null;


    public CMyGuildInfoWindow()
    {
    }


    protected override void InitWindow()
    {
        // The grid is initialised with null data once, before any cells are added.
        m_Grid.InitData(null);
    }

    
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == true)
        {
            // The grid is emptied before new info is shown; UpdateMemberGrid clears it again, this
            // time with false.
            m_Grid.ClearItem(true);
            if (Global.GuildMgr.GuildInfo.HasValue == true)
                SetGuildInfo(Global.GuildMgr.GuildInfo.Value);
            else
            {
                // With no cached info, the request argument depends on membership: 0 for a member,
                // 1 otherwise.
                if (Global.GuildMgr.IsMember() == true)
                    Global.NetworkMgr.ReqGuildInfo(0);
                else
                    Global.NetworkMgr.ReqGuildInfo(1);
            }
            // The grid is rebuilt immediately from the manager's current member lists, even while
            // a guild-info reply is still pending.
            UpdateMemberGrid();
        }
    }


    public void Clear() 
    {
        m_GuildName.text = string.Empty;
        m_GuildLev.text = string.Empty;
        m_GuildRank.text = string.Empty;
        m_GUildNotice.text = string.Empty;
        m_GUildMember.text = string.Empty;

        m_GUildNotice.text = string.Empty;
        m_GuildExp.value = 0f;
        // Dropping the permit makes the next SetGuildInfo read it again.
        m_PermitData = null;

        m_Grid.ClearItem(true);
    }


	
	public void SetGuildInfo(PacketDataDef.MYGUILDINFO InfoData)
    {
        m_GuildName.text = InfoData.GuildName;
        m_GuildLev.text = string.Format(Global.DataMgr.GetInterFaceText(241), InfoData.Lev);

        // uint.MaxValue means the guild has no ranking, so '-' is put into the ranking format
        // instead of a number.
        if (InfoData.Ranking == uint.MaxValue)
            m_GuildRank.text = string.Format(Global.DataMgr.GetInterFaceText(45), '-');
        else
            m_GuildRank.text = string.Format(Global.DataMgr.GetInterFaceText(45), InfoData.Ranking);

        m_GUildNotice.text = InfoData.Notice;

        // If no level definition is found, the member and experience displays keep their previous
        // values. For example, Exp 150 against a level Exp of 600 sets the slider to 0.25.
        SGuildDevDEF? GuildDevData = Global.DataMgr.GetGuildLev(InfoData.Lev);
        if (GuildDevData.HasValue == true)
        {
            m_GUildMember.text = string.Format(Global.DataMgr.GetInterFaceText(46), InfoData.MemberCnt, GuildDevData.Value.TotalMemberCnt);
            m_GuildExp.value = (float)InfoData.Exp / (float)GuildDevData.Value.Exp;
        }

        // When the permit's Notice is 1, an editable input seeded with the current notice replaces
        // the label; any other value shows the read-only label. Without a permit, visibility is
        // left as it was.
        m_PermitData = Global.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
        if (m_PermitData.HasValue == true)
        {
            if (m_PermitData.Value.Notice == 1)
            {
                m_GuildNoticeInput.gameObject.SetActive(true);
                m_GUildNotice.gameObject.SetActive(false);

                m_GuildNoticeInput.value = InfoData.Notice;
                m_GuildNoticeInput.label.text = InfoData.Notice;
            }
            else
            {
                m_GuildNoticeInput.gameObject.SetActive(false);
                m_GUildNotice.gameObject.SetActive(true);
            }
        }
    }


    public void ChangeGuildNoticeSUbmit()
    {
        // The notice is read from the input's label text, not from its value.
        string szNotce = m_GuildNoticeInput.label.text;

        // Text that fails the filter only produces a message box; text that passes shows a
        // one-second waiting window and is sent. In both cases the input is cleared afterwards.
        if (Global.DataMgr.IsFilter(szNotce) == false)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(265), EMSG_BOX_STYLE.OK, null, null);
        }
        else
        {
            Global.WindowMgr.WaitingWindow.PlayWaitTime(null, EMSG_BOX_STYLE.OK, 1f);
            Global.NetworkMgr.ReqSetGuildNotice(szNotce);
        }

        m_GuildNoticeInput.value = string.Empty;
        m_GuildNoticeInput.label.text = string.Empty;
    }


    public void SetNotice(string szNotice)
    {
        // The label and the input are kept in sync so that either view shows the new notice.
        m_GUildNotice.text = szNotice;

        m_GuildNoticeInput.label.text = szNotice;
        m_GuildNoticeInput.value = szNotice;
    }


    public void RemoveGuildMember(string szCharName)
    {
        if (Global.GuildMgr.GuildInfo.HasValue == true)
        {
            // The count comes from the grid's cell count, not from the cached MemberCnt.
            SGuildDevDEF? GuildDevData = Global.DataMgr.GetGuildLev(Global.GuildMgr.GuildInfo.Value.Lev);
            if (GuildDevData.HasValue == true)
                m_GUildMember.text = string.Format(Global.DataMgr.GetInterFaceText(46), m_Grid.MaxCellData, GuildDevData.Value.TotalMemberCnt);
        }
    }


    public void UpdateMemberGrid()
    {
        m_Grid.ClearItem(false);

        // Offline times are refreshed before the lists are read.
        Global.GuildMgr.UpdateOfflineTime();

        // Online members are added before offline ones, so they come first in the grid. Entries
        // whose MemberInfo has no value are skipped.
        for (int i = 0; i < Global.GuildMgr.OnLineMembList.Count; ++i)
        {
            CGuildMemberCellData GuildMember = new CGuildMemberCellData();
            GuildMember.m_GuildIdx = Global.GuildMgr.GuildId;
            GuildMember.MemberInfo = Global.GuildMgr.OnLineMembList[i];

            if (GuildMember.MemberInfo.HasValue == true)
                m_Grid.AddItem(GuildMember, false);
        }

        for (int i = 0; i < Global.GuildMgr.OffLineMembList.Count; ++i)
        {
            CGuildMemberCellData GuildMember = new CGuildMemberCellData();
            GuildMember.m_GuildIdx = Global.GuildMgr.GuildId;
            GuildMember.MemberInfo = Global.GuildMgr.OffLineMembList[i];

            if (GuildMember.MemberInfo.HasValue == true)
                m_Grid.AddItem(GuildMember, false);
        }

        // Each AddItem call passes false, and all cells are then refreshed once here.
        m_Grid.UpdateAllCellData();

        if (Global.GuildMgr.GuildInfo.HasValue == true)
        {
            // For example, 12 cells against a TotalMemberCnt of 30 are both formatted into
            // interface text 46.
            SGuildDevDEF? GuildDevData = Global.DataMgr.GetGuildLev(Global.GuildMgr.GuildInfo.Value.Lev);
            if (GuildDevData.HasValue == true)
                m_GUildMember.text = string.Format(Global.DataMgr.GetInterFaceText(46), m_Grid.MaxCellData, GuildDevData.Value.TotalMemberCnt);
        }
    }


}
