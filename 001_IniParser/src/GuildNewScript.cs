/*
 * Runs the guild screens of a Unity UI: a tab host that opens one child panel per tab, a panel for
 * guild rankings and name search, a panel listing the guilds the player has applied to, and a
 * panel for recruit settings and join requests. Panels send requests through Global.NetworkMgr,
 * mostly after showing the waiting window, and the replies come back through the public Add, Set
 * and Remove methods, which fill UIReuseGrid lists. Paged lists keep a current page and a
 * last-page flag. Scrolling to the end asks for the next page only while the waiting window is
 * hidden. Whether GuildId is zero, and the player's guild position, decide which tabs and panels
 * appear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PacketDataDef;

/// <summary>
/// Lists guilds by rank, page by page, and searches guilds by name. m_eWinType records which of the
/// three modes the panel is in, and that mode decides which grid and which scroll handler respond.
/// </summary>
public class CGuildRankWindow : CWindow
{
    public enum ERANKWIN_TYPE
    {
        ERANKWIN_TYPE_NONEGUILD_RANK    = 0,
        ERANKWIN_TYPE_GUILD_RANK        = 1,
        ERANKWIN_TYPE_GUILD_FIND        = 2,
    }
    
    // Instance

    public GameObject               m_NoneGuildFindRank;
    /// <summary>
    /// Shown only when the player belongs to a guild. m_NoneGuildFindRank is shown in the other
    /// case, and SetUI switches between the two.
    /// </summary>
    public GameObject               m_GuildFindRank;

    /// <summary>
    /// m_Grid takes ranking rows when the player has no guild. m_FindGrid takes ranking rows when
    /// the player has a guild, and it also takes every name-search result.
    /// </summary>
    public UIReuseGrid              m_Grid;
    public UIReuseGrid              m_FindGrid;
    public UIScrollBar              m_Scroll;
    public UIScrollBar              m_FindScroll;

    // UI 
    public UILabel                  m_GuildNameLabel;
    public UIInput                  m_GuildNameInput;

    // Variable

    private int                     m_CurrPage;
    /// <summary>
    /// Set by AddRankInfo when a reply holds less than a full page. Together with m_CurrPage it
    /// stops any further page requests.
    /// </summary>
    private bool                    m_bLastPage;
    private ERANKWIN_TYPE           m_eWinType = ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_RANK;

    // System

    private List<CGuildInfoCelldata> m_RankList = new List<CGuildInfoCelldata>();
    
    protected override void    InitWindow()
    {
        m_Grid.InitData(null);
        m_FindGrid.InitData(null);
    }
    /// <summary>
    /// Every activation drops earlier rows and starts again from page 0, because Clear resets the
    /// list and the page, and that makes SetUI's request condition true.
    /// </summary>
    public  override void    OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            Clear();
            SetUI();
        }
    }

    public void     Clear()
    {
        m_RankList.Clear();
        m_Grid.ClearItem(true);
        m_FindGrid.ClearItem(true);
        m_bLastPage     = false;
        m_CurrPage      = 0;
    }

    /// <summary>
    /// Picks the mode from guild membership, so leaving search mode always lands in one of the two
    /// ranking modes.
    /// </summary>
    private void    SetUI()
    {
        bool bNoneGuild     = (Global.GuildMgr.GuildId == 0) ? true : false;
        
        m_NoneGuildFindRank.SetActive(bNoneGuild);
        m_GuildFindRank.SetActive(!bNoneGuild);
        m_eWinType  = bNoneGuild ? ERANKWIN_TYPE.ERANKWIN_TYPE_NONEGUILD_RANK : ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_RANK;
        
        // The first page is requested only while nothing has been loaded yet, which is the state
        // right after Clear. Later calls from OnRankGuild just redisplay m_RankList.
        if (!m_bLastPage && m_CurrPage == 0 && m_RankList.Count == 0)
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);
            // In this file, a second argument of 0 with an empty name is the paged ranking form.
            // OnFindGuild uses 2 with a name.
            Global.NetworkMgr.ReqGuildList((ushort)m_CurrPage, 0, string.Empty);
        }

        // Runs at once so rows already held in m_RankList appear. Rows from the reply show only
        // when UpdateRankList runs again.
        UpdateRankList();
    }

    /// <summary>
    /// Moves rank rows from m_RankList into the grid that matches membership. In search mode it
    /// returns, and the rows stay in m_RankList until OnRankGuild leaves search mode.
    /// </summary>
    public void     UpdateRankList()
    {
        // Find Guild Return
        if (m_eWinType == ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND)
            return;

        if (Global.GuildMgr.GuildId == 0)
        {
            // Only the rows of m_RankList that the grid does not hold yet are appended, so a next
            // page or a return from a search adds no row twice.
            for (int i = m_Grid.MaxCellData; i < m_RankList.Count; ++i)
            {
                m_Grid.AddItem(m_RankList[i], false);
            }

            // Rows are added without a refresh and the grid is redrawn once after the loop.
            m_Grid.UpdateAllCellData();
        }
        else
        {
            for (int i = m_FindGrid.MaxCellData; i < m_RankList.Count; ++i)
            {
                m_FindGrid.AddItem(m_RankList[i], false);
            }

            m_FindGrid.UpdateAllCellData();
        }
    }

    /// <summary>
    /// Example: with PageSize 20, a reply of 13 rows marks the last page and ends scroll paging,
    /// while a reply of 20 rows leaves paging open. m_CurrPage takes the reply's page, so the next
    /// request asks for CurrPage + 1.
    /// </summary>
    public void     AddRankInfo(int CurrPage, int PageSize, ushort ListNum)
    {
        if (ListNum < PageSize)
            m_bLastPage     = true;

        m_CurrPage      = CurrPage;
    }

    /// <summary>
    /// Turns one server row into a cell and adds it only to m_RankList. No grid changes until
    /// UpdateRankList runs.
    /// </summary>
    public void     AddRankList(GUILDLIST ListData)
    {
        CGuildInfoCelldata Data     = new CGuildInfoCelldata();
        Data.m_GuildIdx             = ListData.Idx;
        Data.m_GuildRank            = ListData.Ranking;
        Data.m_GuildExp             = ListData.Exp;
        Data.m_GuildMemberCnt       = ListData.MemberCnt;
        Data.m_NeedCharLev          = ListData.NeedCharLev;
        Data.m_GuildJoinState       = ListData.JoinState;
        Data.m_GuildJoinWait        = ListData.JoinWait;

        Data.m_GuildName            = ListData.GuildName;
        Data.m_RecruitMsg           = ListData.RecruitMsg;

        m_RankList.Add(Data);
    }

    public void     AddFindList(GUILDLIST ListData)
    {
        // Search rows that arrive outside search mode are dropped. OnFindGuild enters search mode
        // in the same call that sends the request.
        if (m_eWinType != ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND)
            return;

        // OnFindGuild clears the search grid before it asks, so every result of the reply is kept.
        CGuildInfoCelldata Data     = new CGuildInfoCelldata();
        Data.m_GuildIdx             = ListData.Idx;
        Data.m_GuildRank            = ListData.Ranking;
        Data.m_GuildExp             = ListData.Exp;
        Data.m_GuildMemberCnt       = ListData.MemberCnt;
        Data.m_NeedCharLev          = ListData.NeedCharLev;
        Data.m_GuildJoinState       = ListData.JoinState;
        Data.m_GuildJoinWait        = ListData.JoinWait;

        Data.m_GuildName            = ListData.GuildName;
        Data.m_RecruitMsg           = ListData.RecruitMsg;
        
        // Each search row goes straight into m_FindGrid with true as AddItem's second argument.
        // Ranking rows instead use false followed by one UpdateAllCellData.
        m_FindGrid.AddItem(Data, true);
    }

    /// <summary>
    /// Pages m_Scroll. Of the three modes, only NONEGUILD_RANK gets past both early returns.
    /// </summary>
    public void     ScrollValueChange()
    {
        if (!IsActive())
            return;

        if (m_eWinType == ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND)
            return;

        if (m_eWinType == ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_RANK)
            return;

        // A value of 1 or more means the list is scrolled to its end. The waiting window is played
        // before the request, so checking it stops repeated scroll events from requesting the same
        // page again while a reply is pending.
        if (m_Scroll.value >= 1.0f && !m_bLastPage && !Global.WindowMgr.WaitingWindow.IsActive())
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqGuildList((ushort)(m_CurrPage + 1), 0, string.Empty);
        }
    }

    /// <summary>
    /// Counterpart for m_FindScroll. It acts only in GUILD_RANK mode, so search results never load
    /// more pages.
    /// </summary>
    public void     ScrollFindValueChange()
    {
        if (!IsActive())
            return;

        if (m_eWinType == ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND)
            return;

        if (m_eWinType == ERANKWIN_TYPE.ERANKWIN_TYPE_NONEGUILD_RANK)
            return;

        if (m_FindScroll.value >= 1.0f && !m_bLastPage && !Global.WindowMgr.WaitingWindow.IsActive())
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqGuildList((ushort)(m_CurrPage + 1), 0, string.Empty);
        }
    }

    /// <summary>
    /// Sets the join wait value on the row for guild Idx in m_Grid only. Every row is checked
    /// without stopping, so duplicate rows all change. An Idx of 0 changes no row, but the grid is
    /// still redrawn.
    /// </summary>
    public void     UpdateGuildJoinState(UInt64 Idx, byte WaitType = 1)
    {
        if (m_Grid.CellListData == null)
            return;

        for (int i = 0; i < m_Grid.MaxCellData; ++i)
        {
            CGuildInfoCelldata Data     = m_Grid.GetCellData(i) as CGuildInfoCelldata;

            if (Idx != 0)
            {
                if (Data.m_GuildIdx == Idx)
                {
                    Data.m_GuildJoinWait    = WaitType;
                }
            }
        }

        m_Grid.UpdateAllCellData();
    }

    /// Find

    public void     OnFindGuild()
    {
        // The name is taken from the label, not the input. An empty name or one shorter than 2 or
        // longer than 16 characters shows a popup and sends nothing. Example: 1 character fails,
        // 16 pass, 17 fail.
        string GuildName    = m_GuildNameLabel.text;

        if (string.Empty == GuildName || 2 > GuildName.Length || 16 < GuildName.Length)
        {
            // The error code is cast to short and made positive to get the key for the error text.
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.INVALID_GUILD_NAME_SIZE)));
            return;
        }

        // The inputs are emptied only after the name passes the check.
        m_GuildNameLabel.text   = string.Empty;
        m_GuildNameInput.value  = string.Empty;
        
        m_FindGrid.ClearItem(true);
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqGuildList(0, 2, GuildName);
        // Entering search mode lets AddFindList accept results, and it makes UpdateRankList and
        // both scroll handlers stand idle.
        m_eWinType  = ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND;
    }

    public void     OnRankGuild()
    {
        // SetUI below replaces this with the membership mode. Setting it here just takes the panel
        // out of search mode first.
        m_eWinType = ERANKWIN_TYPE.ERANKWIN_TYPE_GUILD_RANK;
        m_GuildNameLabel.text   = string.Empty;
        m_GuildNameInput.value  = string.Empty;

        // For a guild member, the ranking rows were also in m_FindGrid. After this clear,
        // UpdateRankList starts from index 0 and adds all of m_RankList back.
        m_FindGrid.ClearItem(true);
        SetUI();
    }
}

/// <summary>
/// Lists the guilds the player has applied to, along with a count label.
/// </summary>
public class CGuildSubSriptionWindow : CWindow
{
    public UILabel          m_PresentConditionInfo;
    public UIReuseGrid      m_Grid;

    /// <summary>
    /// The count shown in m_PresentConditionInfo. SetSubScriptCount sets it and
    /// RemoveSubScriptGuild lowers it.
    /// </summary>
    private ushort          m_iCount = 0;
    
    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        
        // Requests only when the grid is empty, so reopening the panel keeps earlier rows until
        // Clear runs.
        if (bActive && m_Grid.MaxCellData == 0)
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqJoinWaitGuildInfo();
        }
    }

    public void Clear()
    {
        m_PresentConditionInfo.text     = string.Empty;
        m_Grid.ClearItem(true);
    }

    public void     SetSubScriptCount(UInt16 iCount)
    {
        m_iCount                        = iCount;
        m_PresentConditionInfo.text     = string.Format("{0}", m_iCount);
    }

    /// <summary>
    /// Adds one applied guild to the grid without a refresh.
    /// </summary>
    public void     AddSubScriptGuildInfo(JOINWAITGUILDINFO JoinData)
    {
        CGuildSubScriptCellData Data = new CGuildSubScriptCellData();
        Data.m_GuildIdx          = JoinData.Idx;
        Data.m_MemberCnt         = JoinData.MemberCnt;
        Data.m_GuildName         = JoinData.GuildName;

        m_Grid.AddItem(Data, false);
    }

    /// <summary>
    /// Removes the first row for guild Idx, then lowers the count by one even if no row matched,
    /// but never below zero. Example: a count of 3 becomes 2, and a count of 0 stays 0.
    /// </summary>
    public void     RemoveSubScriptGuild(UInt64 Idx)
    {
        if (m_Grid.CellListData == null)
            return;

        for (int i = 0; i < m_Grid.MaxCellData; ++i)
        {
            CGuildSubScriptCellData Data = m_Grid.GetCellData(i) as CGuildSubScriptCellData;
            
            if (Data.m_GuildIdx == Idx)
            {
                m_Grid.RemoveItem(Data, true);
                break;
            }
        }

        if (m_iCount > 0)
        {
            m_iCount--;
        }

        m_PresentConditionInfo.text = m_iCount.ToString();
    }
}

/// <summary>
/// Edits the guild's recruit message, join state and required level, and lists join requests page
/// by page so they can be removed.
/// </summary>
public class CGuildManagementWindow : CWindow
{
    // Info
    public UILabel          m_RecruitLabel;
    public UILabel          m_RequestCntLabel;
    public UILabel          m_JoinTypeLabel;
    public UILabel          m_LimitLevLabel;
    public UILabel          m_ScrollInterfaceLabel;

    // List GridBox
    public UIReuseGrid      m_Grid;
    public UIScrollBar      m_Scroll;

    // InputBox
    public UIInput          m_GuildRecruitInput;

    // Change Button Obj
    public CButtonControl   m_EditBtn;

    // Accpet Edit Obj
    public GameObject       m_EditObj;
    public UILabel          m_EditLevLabel;
    public UIToggle[]       m_AcceptToggle;

    // Variable
    ushort                  m_RecruitLev        = 0;
    /// <summary>
    /// Bounds for m_RecruitLev. Clear takes the minimum from GetCreateGuild(1).CharLev and sets the
    /// maximum to 99, and the level buttons keep m_RecruitLev between them.
    /// </summary>
    ushort                  m_RecruitLevMin     = 0;
    ushort                  m_RecruitLevMax     = 0;
    /// <summary>
    /// Paging state for the join-request list, used in the same way as in the ranking panel.
    /// </summary>
    int                     m_CurrPage          = 0;
    bool                    m_bLastPage         = false;

    // System INFO
    private SGuildPermit?   m_PermitData        = null;
    /// <summary>
    /// Loaded on activation. AcceptLevelDown lowers the level only when this is set.
    /// </summary>
    private SCreateGuildDEF? m_CreateData       = null;
    /// <summary>
    /// Character index stored by SetRemoveRequestList. RemoveRequestList() uses it and then resets
    /// it to 0.
    /// </summary>
    private UInt64          m_RemoveCharIdx     = 0;
    /// <summary>
    /// Join state from the server. EditBtn uses it as the index of the toggle to select.
    /// </summary>
    private byte            m_JoinState         = 0;
    
    protected override void    InitWindow()
    {
        m_Grid.InitData(null);
    }

    /// <summary>
    /// The back button closes only the edit sub-panel.
    /// </summary>
    public override void    AndroidBackBtn()
    {
        m_EditObj.SetActive(false);
    }

    public  override void    OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            Clear();
            Global.NetworkMgr.ReqGuildRecruitInfo();

            m_PermitData    = Global.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
            m_CreateData    = Global.DataMgr.GetCreateGuild(1);

            // Keeps m_RecruitLev at or above the guild creation level.
            if (m_RecruitLev < m_CreateData.Value.CharLev)
                m_RecruitLev = m_CreateData.Value.CharLev;

            // With no permit data for the player's position, the input and the edit button keep
            // their previous state.
            if (m_PermitData != null)
            {
                // you can edit recruit message
                if (m_PermitData.Value.Recruit == 1)
                {
                    m_GuildRecruitInput.gameObject.SetActive(true);
                    m_EditBtn.m_Button.isEnabled = true;
                }
                else
                {
                    m_GuildRecruitInput.gameObject.SetActive(false);
                    m_EditBtn.m_Button.isEnabled = false;
                }
            }

            m_ScrollInterfaceLabel.gameObject.SetActive(true);

            // Registers this panel as a displayed popup, then requests page 0 of the join-request
            // list.
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.GuildManagementWindow, this);
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqGuildWaitList(0);
        }    
    }

    public void     Clear()
    {
        m_CurrPage          = 0;
        m_RecruitLev        = 0;
        m_JoinState         = 0;
        
        // When no creation data is found, the minimum and maximum keep their previous values and
        // m_RecruitLev stays at 0.
        SCreateGuildDEF? data   = Global.DataMgr.GetCreateGuild(1);
        
        if (data != null)
        {
            m_RecruitLevMin     = data.Value.CharLev;
            m_RecruitLev        = m_RecruitLevMin;
            m_RecruitLevMax     = 99;
        }

        m_bLastPage         = false;
        m_EditObj.SetActive(false);
        m_Grid.ClearItem(true);
    }

    /// <summary>
    /// Resets only the join-request paging and grid. Recruit settings are kept.
    /// </summary>
    public void     ClearWaitList()
    {
        m_CurrPage          = 0;
        m_bLastPage         = false;
        m_Grid.ClearItem(true);
    }

    //---------------------------------
    // GuildSystem 
    public void     RecruitInfo(PacketDataDef.GUILD_RECRUITINFO GuildRecruitInfo)
    {
        m_RecruitLabel.text         = GuildRecruitInfo.RecruitMsg;
        m_GuildRecruitInput.value   = GuildRecruitInfo.RecruitMsg;
        // Interface text 241 is a format string that takes the level. The auto and refuse branches
        // below replace it with "-".
        m_LimitLevLabel.text        = string.Format(Global.DataMgr.GetInterFaceText(241u), GuildRecruitInfo.NeedCharLev);
        m_JoinState                 = GuildRecruitInfo.JoinState;

        switch((EGUILD_JOIN_STATE)GuildRecruitInfo.JoinState)
        {
            case EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO   :   m_JoinTypeLabel.text    = Global.DataMgr.GetInterFaceText(4099u);   // Auto Accept
                                                                m_LimitLevLabel.text    = string.Format("-");
                                                                break;

            case EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_ACCEPT :   m_JoinTypeLabel.text    = Global.DataMgr.GetInterFaceText(4098u);   // Accept
                                                                break;

            case EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_BLOCK :   m_JoinTypeLabel.text    = Global.DataMgr.GetInterFaceText(4097u);   // Refuse
                                                                m_LimitLevLabel.text    = string.Format("-");
                                                                break;

            // An unknown state logs an error. The join type label stays unchanged and the level
            // label keeps its formatted value.
            default                                         :   Debug.LogError("Out of Range");
                                                                break;
        }
    }

    /// <summary>
    /// Same state and level display as RecruitInfo, but without the recruit message.
    /// </summary>
    public void     RecruiStatetInfo(byte JoinState, ushort NeedLev)
    {
        m_JoinState                 = JoinState;
        m_LimitLevLabel.text        = string.Format(Global.DataMgr.GetInterFaceText(241u), NeedLev);

        switch((EGUILD_JOIN_STATE)JoinState)
        {
            case EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO   :   m_JoinTypeLabel.text    = Global.DataMgr.GetInterFaceText(4099u);   // Auto Accept
                                                                m_LimitLevLabel.text    = string.Format("-");
                                                                break;

            case EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_ACCEPT :   m_JoinTypeLabel.text    = Global.DataMgr.GetInterFaceText(4098u);   // Accept
                                                                break;

            case EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_BLOCK :   m_JoinTypeLabel.text    = Global.DataMgr.GetInterFaceText(4097u);   // Refuse
                                                                m_LimitLevLabel.text    = string.Format("-");
                                                                break;

            default                                         :   Debug.LogError("Out of Range");
                                                                break;
        }
    }

    public void     SetRecruit(string szRecruit)
    {
        m_RecruitLabel.text         = szRecruit;
        m_GuildRecruitInput.value   = szRecruit;
    }

    /// <summary>
    /// Same last-page rule as the ranking panel: a reply with fewer rows than PageSize ends paging.
    /// </summary>
    public void     AddRequestUserInfo(int CurrPage, int PageSize, ushort ListNum)
    {
        if (ListNum < PageSize)
            m_bLastPage     = true;

        m_CurrPage          = CurrPage;
    }

    /// <summary>
    /// Builds one join-request row and stores this window in the cell.
    /// </summary>
    public void     AddRequestList(GUILD_WAIT ListData)
    {
        CGuildJounRequestCellData Data = new CGuildJounRequestCellData();
        Data.m_CharacterIdx         = ListData.CharacterIdx;
        Data.m_CharName             = ListData.CharName;
        Data.m_Lev                  = ListData.Lev;
        Data.m_Class                = ListData.Class;
        Data.m_GearScore            = ListData.GearScore;
        Data.m_Race                 = ListData.Race;
        Data.m_Gender               = ListData.Gender;

        Data.m_Win                  = this;

        m_Grid.AddItem(Data, true);

        // The hint label is hidden once any request row exists.
        m_ScrollInterfaceLabel.gameObject.SetActive(false);
    }
    // 
    // GuildSystem
    // ---------------------------------

    // ---------------------------------
    // Network Receive Function
    public void     SetRemoveRequestList(UInt64 CharIdx)
    {
        // First half of a two-step removal. RemoveRequestList() later removes the row with this
        // index.
        m_RemoveCharIdx     = CharIdx;
    }

    /// <summary>
    /// Removes the first row that matches the stored index. It then shows the hint label only if
    /// the grid is left empty.
    /// </summary>
    public void     RemoveRequestList()
    {
        for (int i = 0; i < m_Grid.MaxCellData; ++i)
        {
            CGuildJounRequestCellData Data =  m_Grid.GetCellData(i) as CGuildJounRequestCellData;
            
            if (Data.m_CharacterIdx == m_RemoveCharIdx)
            {
                m_Grid.RemoveItem(Data, true);
                break;
            }
        }

        // Reset so that a repeated call does not remove a second row for the same character.
        m_RemoveCharIdx = 0;

        if (m_Grid.MaxCellData == 0)
        {
            m_ScrollInterfaceLabel.gameObject.SetActive(true);
        }
        else
        {
            m_ScrollInterfaceLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Removes the given character directly without a refresh, then redraws once. The stored index
    /// is cleared only when it names the same character, so another pending removal survives.
    /// </summary>
    public void     RemoveRequestList(UInt64 RemoveCharIdx)
    {
        for (int i = 0; i < m_Grid.MaxCellData; ++i)
        {
            CGuildJounRequestCellData Data = m_Grid.GetCellData(i) as CGuildJounRequestCellData;
            
            if (Data.m_CharacterIdx == RemoveCharIdx)
            {
                m_Grid.RemoveItem(Data, false);
                break;
            }
        }
        
        m_Grid.UpdateAllCellData();
        
        if (m_Grid.MaxCellData == 0)
        {
            m_ScrollInterfaceLabel.gameObject.SetActive(true);
        }
        else
        {
            m_ScrollInterfaceLabel.gameObject.SetActive(false);
        }

        if (m_RemoveCharIdx == RemoveCharIdx)
        {
            m_RemoveCharIdx = 0;
        }
    }
    //
    // Network
    //-------------------------------

    // Button
    public void     ScrollValueChange()
    {
        // Ignores scroll events while the panel is inactive.
        if (!IsActive())
            return;

        // Same end-of-scroll rule as the ranking panel, applied to the join-request list.
        if (m_Scroll.value >= 1.0f && !m_bLastPage && !Global.WindowMgr.WaitingWindow.IsActive())
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqGuildWaitList((ushort)(m_CurrPage + 1));
        }
    }

    public void     ChangeGuildRecruitSubmit()
    {
        // Shows the waiting window for 1 second, then sends the text shown by the input's label.
        Global.WindowMgr.WaitingWindow.PlayWaitTime(null, EMSG_BOX_STYLE.OK, 1.0f);
        Global.NetworkMgr.ReqSetGuildRecruitMsg(m_GuildRecruitInput.label.text);

        // The input is emptied after sending. The message label is updated by SetRecruit when a
        // reply arrives.
        m_GuildRecruitInput.value   = string.Empty;
    }

    /// <summary>
    /// Opens the edit sub-panel with the toggles and level set to the current recruit settings.
    /// </summary>
    public void     EditBtn()
    {
        m_EditObj.SetActive(true);

        // Shows the minimum first. If RecruitInfo exists, both the label and m_RecruitLev are
        // replaced with its NeedCharLev, so the level buttons start from the current setting.
        m_EditLevLabel.text         = string.Format("{0}", m_RecruitLevMin);

        // The toggle index matches the join state. Example: with m_JoinState 2, only toggle 2 is
        // on.
        for (int i = 0; i < m_AcceptToggle.Length; ++i)
        {
            if (i == m_JoinState)
            {   
                m_AcceptToggle[i].value     = true;
            }
            else
            {
                m_AcceptToggle[i].value     = false;
            }
        }

        if (Global.GuildMgr.RecruitInfo != null)
        {
            m_EditLevLabel.text             = string.Format("{0}", Global.GuildMgr.RecruitInfo.Value.NeedCharLev);
            m_RecruitLev                    = Global.GuildMgr.RecruitInfo.Value.NeedCharLev;
        }
    }

    /// <summary>
    /// Reads the join state back from the toggles. If several are on, the last one wins, and if
    /// none is on, the state is 0.
    /// </summary>
    public void     AcceptOk()
    {
        byte JoinState      = 0;

        for (byte i = 0; i < m_AcceptToggle.Length; ++i)
        {
            if (m_AcceptToggle[i].value)
                JoinState   = i;
        }

        Global.WindowMgr.WaitingWindow.PlayWaitTime(null, EMSG_BOX_STYLE.OK, 1.0f);
        // Sends the chosen state and level. The edit sub-panel stays open.
        Global.NetworkMgr.ReqSetGuildRecruit(JoinState, m_RecruitLev);
    }
    
    public void     AcceptCancel()
    {
        m_EditObj.SetActive(false);
    }

    /// <summary>
    /// Lowers the level by one, down to the minimum. Example with a minimum of 10: 12 becomes 11,
    /// and 10 stays 10. Without creation data the level is unchanged but the label is still
    /// rewritten.
    /// </summary>
    public void     AcceptLevelDown()
    {
        if (m_CreateData != null)
        {
            if (m_RecruitLevMin < m_RecruitLev)
            {
                m_RecruitLev--;
            }
            else
                m_RecruitLev    = m_RecruitLevMin;
        }


        m_EditLevLabel.text = string.Format("{0}", m_RecruitLev);
    }

    public void     AcceptLevelUp()
    {
        // Raises the level by one up to the maximum. With the maximum of 99, a level of 99 stays
        // 99.
        if (m_RecruitLevMax > m_RecruitLev)
        {
            m_RecruitLev++;
        }
        else
            m_RecruitLev    = m_RecruitLevMax;

        m_EditLevLabel.text = string.Format("{0}", m_RecruitLev);
    }
}

/// <summary>
/// Tab host for the guild screens. It maps five tab slots to child panels, based on membership and
/// position, and shows one panel at a time.
/// </summary>
public class CGuildWindow : CWindow
{
    public enum EGUILDBTN_FUNC
    {
        // None Guild
        EGUILDBTN_FUNC_NONE             = 0,
        EGUILDBTN_FUNC_CREATE           = 1,
        EGUILDBTN_FUNC_RANK             = 2,
        EGUILDBTN_FUNC_FIND             = 3,
        EGUILDBTN_FUNC_SUBSCRIPTION     = 4,
        // Join Guild
        EGUILDBTN_FUNC_MY_GUILDINFO     = 5,
        EGUILDBTN_FUNC_MANAGEMENT       = 6,
        EGUILDBTN_FUNC_EVENT            = 7,
        EGUILDBTN_FUNC_HISTORY          = 8,

        EGUILDBTN_FUNC_MAX              = 9,
    }

    // System FUNC
    EGUILDBTN_FUNC[] m_BtnFunc          = new EGUILDBTN_FUNC[5];

    // TabBox
    public UIToggle[]           m_Toggle;
    /// <summary>
    /// m_Toggle, m_ToggleLabel and m_BtnFunc share slot indexes: toggle i opens the panel named by
    /// m_BtnFunc[i]. Slots 0 to 4 are used, so each array needs five entries.
    /// </summary>
    public UILabel[]            m_ToggleLabel;

    // Guild Or NonGuild Button
    public CButtonControl       m_LeaveBtns;

    // Window
    public CCreateGuildWindow   CreateWin;
    public CGuildRankWindow     RankWin;
    public CGuildFindWindow     FindWin;
    public CMyGuildInfoWindow   MyInfoWin;
    public CGuildManagementWindow   MangeWin;
    public CGuildEventWindow        EventWin;
    public CGuildHistoryWindow      HistoryWin;

    /// <summary>
    /// Marker on the fifth tab. SetWaitNewSprite shows it and opening that tab hides it.
    /// </summary>
    public GameObject           m_WaitListNewSprite;

    protected override void    InitWindow()
    {
        
    }
    public override void    OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            if (Global.GuildMgr.GuildId == 0)
            {
                SetNoneGuildUI();
            }
            else
            {
                if (Global.GuildMgr.GuildInfo == null)
                {
                    // With guild data not loaded yet, only a request is sent. Tabs and panels stay
                    // unset until SetGuildWin runs.
                    Global.NetworkMgr.ReqGuildInfo(0);
                }
                else
                    SetGuildWin();
            }
        }
        else
        {
            // Closing the host clears every child panel and every slot.
            Clear();
        }      
    }

    private void    Clear()
    {
        ClearToggle();
        ClearChild();

        for (int i = 0; i < m_BtnFunc.Length; ++i)
        {
            m_BtnFunc[i]    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;
        }
    }

    /// <summary>
    /// Each child is cleared first and then hidden.
    /// </summary>
    private void    ClearChild()
    {
        CreateWin.Clear();
        RankWin.Clear();
        FindWin.Clear();
        MyInfoWin.Clear();
        MangeWin.Clear();
        EventWin.Clear();
        HistoryWin.Clear();

        CreateWin.SetActiveWindow(false);
        RankWin.SetActiveWindow(false);
        FindWin.SetActiveWindow(false);
        MyInfoWin.SetActiveWindow(false);
        MangeWin.SetActiveWindow(false);
        EventWin.SetActiveWindow(false);
        HistoryWin.SetActiveWindow(false);
    }

    private void    ClearToggle()
    {
        for (int i = 0; i < m_Toggle.Length; ++i)
        {
            m_Toggle[i].value   = false;
        }
    }

    //-- call only network receive function
    public void     SetGuildWin()
    {
        // All five toggles are shown first, because SetNoneGuildUI hides toggles 3 and 4 and
        // SetGuildUI hides toggle 4 for normal members.
        for (int i = 0; i < m_Toggle.Length; ++i)
            m_Toggle[i].gameObject.SetActive(true);

        ClearToggle();
        ClearChild();

        if (Global.GuildMgr.GuildId == 0)
        {
            SetNoneGuildUI();
        }
        else
        {
            SetGuildUI();
        }
    }

    /// <summary>
    /// A player with no guild gets three tabs. Slots 3 and 4 are NONE and their toggles are hidden.
    /// </summary>
    private void    SetNoneGuildUI()
    {
        m_BtnFunc[0]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_CREATE;
        m_BtnFunc[1]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_RANK;
        m_BtnFunc[2]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_FIND;
        m_BtnFunc[3]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;
        m_BtnFunc[4]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;
        
        m_ToggleLabel[0].text           = Global.DataMgr.GetInterFaceText(4007u);
        m_ToggleLabel[1].text           = Global.DataMgr.GetInterFaceText(4013u);
        m_ToggleLabel[2].text           = Global.DataMgr.GetInterFaceText(4047u);

        m_Toggle[3].gameObject.SetActive(false);
        m_Toggle[4].gameObject.SetActive(false);
        m_LeaveBtns.gameObject.SetActive(false);

        // first toggle active
        m_Toggle[0].value               = true;
        // The first tab's panel is opened directly, because setting the toggle here is not treated
        // as a tab click.
        CreateWin.SetActiveWindow(true);
    }

    /// <summary>
    /// Guild members get four tabs. Every position other than normal member also gets management in
    /// slot 4.
    /// </summary>
    private void    SetGuildUI()
    {
        ClearToggle();
        m_Toggle[0].value               = true;
        MyInfoWin.SetActiveWindow(true);

        // Normal Member
        if (Global.GuildMgr.MyPosition == (int)EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL )
        {
            m_BtnFunc[0]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_MY_GUILDINFO;
            m_BtnFunc[1]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_EVENT;
            m_BtnFunc[2]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_RANK;
            m_BtnFunc[3]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_HISTORY;
            m_BtnFunc[4]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;

            m_ToggleLabel[0].text           = Global.DataMgr.GetInterFaceText(4000u);
            m_ToggleLabel[1].text           = Global.DataMgr.GetInterFaceText(920u);
            m_ToggleLabel[2].text           = Global.DataMgr.GetInterFaceText(4055u);
            m_ToggleLabel[3].text           = Global.DataMgr.GetInterFaceText(4002u);

            m_Toggle[4].gameObject.SetActive(false);
        }
        else
        {
            m_BtnFunc[0]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_MY_GUILDINFO;
            m_BtnFunc[1]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_EVENT;
            m_BtnFunc[2]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_RANK;
            m_BtnFunc[3]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_HISTORY;
            m_BtnFunc[4]                    = EGUILDBTN_FUNC.EGUILDBTN_FUNC_MANAGEMENT;

            m_ToggleLabel[0].text           = Global.DataMgr.GetInterFaceText(4000u);
            m_ToggleLabel[1].text           = Global.DataMgr.GetInterFaceText(920u);
            m_ToggleLabel[2].text           = Global.DataMgr.GetInterFaceText(4055u);
            m_ToggleLabel[3].text           = Global.DataMgr.GetInterFaceText(4002u);
            m_ToggleLabel[4].text           = Global.DataMgr.GetInterFaceText(4050u);
        }

        // The master's leave button gets text 4019 and everyone else gets 4020, matching the two
        // branches of BtnClickLeave.
        if (Global.GuildMgr.MyPosition == (int)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER)
        {
            m_LeaveBtns.SetText(4019u);
        }
        else
        {
            m_LeaveBtns.SetText(4020u);
        }

        m_LeaveBtns.gameObject.SetActive(true);
    }

    /// <summary>
    /// UIToggle.current is the toggle whose change is being reported. Group toggles also report
    /// being switched off, so only the toggle turning on goes on. While the waiting window shows,
    /// the tab does not change.
    /// </summary>
    public void     Tab00()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;
        
        if (!Global.WindowMgr.WaitingWindow.IsActive())
            SetChildWindow(0);
    }

    public void     Tab01()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        if (!Global.WindowMgr.WaitingWindow.IsActive())
            SetChildWindow(1);
    }

    public void     Tab02()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        if (!Global.WindowMgr.WaitingWindow.IsActive())
            SetChildWindow(2);
    }

    public void     Tab03()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        if (!Global.WindowMgr.WaitingWindow.IsActive())
            SetChildWindow(3);
    }

    public void     Tab04()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        // The marker is hidden even when the waiting window blocks the panel switch.
        m_WaitListNewSprite.SetActive(false);

        if (!Global.WindowMgr.WaitingWindow.IsActive())
            SetChildWindow(4);
    }

    public void     SetWaitNewSprite(bool bCheck)
    {
        m_WaitListNewSprite.SetActive(bCheck);
    }

    /// <summary>
    /// The master is asked to delete the guild and anyone else is asked to quit. The request is
    /// sent only after YES.
    /// </summary>
    public void     BtnClickLeave()
    {
        if (Global.GuildMgr.MyPosition == (int)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(4102u), EMSG_BOX_STYLE.YES_NO, this,
                (bool bResult) =>
                {
                    if (bResult)
                    {
                        Global.NetworkMgr.ReqDeleteGuild();
                    }
                });
        }
        else
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(4101u), EMSG_BOX_STYLE.YES_NO, this,
                (bool bResult) =>
                {
                    if (bResult)
                    {
                        Global.NetworkMgr.ReqQuitGuild();
                    }
                });
        }
    }

    /// <summary>
    /// Slots past the array or with a hidden toggle are ignored. Otherwise every panel is hidden
    /// and the slot's panel is shown.
    /// </summary>
    private void    SetChildWindow(int BtnNum)
    {
        if (BtnNum >= m_BtnFunc.Length)
            return;

        if (!m_Toggle[BtnNum].gameObject.activeSelf)
            return;

        CreateWin.SetActiveWindow(false);
        RankWin.SetActiveWindow(false);
        FindWin.SetActiveWindow(false);
        MyInfoWin.SetActiveWindow(false);
        MangeWin.SetActiveWindow(false);
        EventWin.SetActiveWindow(false);
        HistoryWin.SetActiveWindow(false);

        switch(m_BtnFunc[BtnNum])
        {
            case EGUILDBTN_FUNC.EGUILDBTN_FUNC_CREATE       : CreateWin.SetActiveWindow(true);      break;
            case EGUILDBTN_FUNC.EGUILDBTN_FUNC_RANK         : RankWin.SetActiveWindow(true);        break;
            case EGUILDBTN_FUNC.EGUILDBTN_FUNC_FIND         : FindWin.SetActiveWindow(true);        break;
            // SUBSCRIPTION and NONE open no panel, so all panels stay hidden.
            case EGUILDBTN_FUNC.EGUILDBTN_FUNC_SUBSCRIPTION :                                       break;
            case EGUILDBTN_FUNC.EGUILDBTN_FUNC_MY_GUILDINFO : MyInfoWin.SetActiveWindow(true);      break;
            case EGUILDBTN_FUNC.EGUILDBTN_FUNC_MANAGEMENT   : MangeWin.SetActiveWindow(true);       break;
            case EGUILDBTN_FUNC.EGUILDBTN_FUNC_EVENT        : EventWin.SetActiveWindow(true);       break;
            case EGUILDBTN_FUNC.EGUILDBTN_FUNC_HISTORY      : HistoryWin.SetActiveWindow(true);     break;
        }
    }
}
