/*
 * Shows ranking lists in a reusable grid, one tab per EWIN_TYPE, and loads them page by page
 * through the network manager. SetTab resets paging, highlights the tab and requests page 0 with a
 * waiting indicator. Received rows are added through AddRank or AddRankByIndun and drawn by
 * UpdateRankUI; none of these three is called within this class. ReqPage asks for the next page
 * only when the grid has filled the current page and the list has not ended. CurPage, PageSize and
 * IsEndPage are public, and this class only reads them, apart from SetTab resetting the page and
 * the end flag.
 */
using System;
using UnityEngine;

public class CRankWindow : CWindow
{
    /// <summary>
    /// UI 요소
    /// </summary>
    public UILabel m_TitleLabel;
    public CButtonControl[] m_Tab;
    public UIReuseGrid m_Grid;
    public UILabel m_MyRankLabel;
    /// <summary>
    /// Member Valuable
    /// </summary>
    private EWIN_TYPE m_Type;

    bool m_IsEndPage = false;
    ushort m_CurPage = 0;
    ushort m_PageSize = 0;

    /// <summary>
    /// Property
    /// </summary>
    public bool IsEndPage { get { return m_IsEndPage; } set { m_IsEndPage = value; } }
    public ushort CurPage { get { return m_CurPage; } set { m_CurPage = value; } }
    public ushort PageSize { get { return m_PageSize; } set { m_PageSize = value; } }

    // Enum
    public enum EWIN_TYPE
    {
        LEV,
        GEARSCORE,
        INDUN_4000,
        INDUN_4100,
    }

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }

    /// <summary>
    /// Method
    /// </summary>
    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            // Opening starts on the level tab and requests page 0 again, even if that tab was
            // already selected.
            SetTab(EWIN_TYPE.LEV);
        }
    }

    public void SetTab(EWIN_TYPE Type)
    {
        m_Type = Type;

        m_Grid.ClearItem();

        for (int i = 0; i < m_Tab.Length; ++i)
        {
            if (i == (int)m_Type)
            {
                m_Tab[i].SetHighlight(true);
                // The title text comes from the highlighted tab's own interface text id.
                m_TitleLabel.text = Global.DataMgr.GetInterFaceText((UInt32)m_Tab[i].m_InterfaceTextID);
            }
            else
            {
                m_Tab[i].SetHighlight(false);
            }
        }

        m_CurPage = 0;
        IsEndPage = false;

        switch (m_Type)
        {
            case EWIN_TYPE.LEV:
                // Character ranking kind 0 is used for level and kind 1 for gear score; the
                // dungeon rankings pass the dungeon id named in the enum.
                Global.NetworkMgr.ReqCharacterRankingList(0, m_CurPage);
                break;
            case EWIN_TYPE.GEARSCORE:
                Global.NetworkMgr.ReqCharacterRankingList(1, m_CurPage);
                break;
            case EWIN_TYPE.INDUN_4000:
                Global.NetworkMgr.ReqCharacterIndunRankingList(4000, m_CurPage);
                break;
            case EWIN_TYPE.INDUN_4100:
                Global.NetworkMgr.ReqCharacterIndunRankingList(4100, m_CurPage);
                break;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true);
    }

    public void ReqPage(ushort UIRankCount)
    {
        // UIRankCount is the number of rows shown, and integer division by PageSize gives the
        // number of full pages. For example, with PageSize 20 on page 0, 19 rows return early and
        // 20 rows request page 1. PageSize must be nonzero before this runs, or the division
        // throws.
        if ((UIRankCount / PageSize) <= m_CurPage)
            return;

        if (IsEndPage == true)
            return;

        switch (m_Type)
        {
            case EWIN_TYPE.LEV:
                Global.NetworkMgr.ReqCharacterRankingList(0, (ushort)(m_CurPage + 1));
                break;
            case EWIN_TYPE.GEARSCORE:
                Global.NetworkMgr.ReqCharacterRankingList(1, (ushort)(m_CurPage + 1));
                break;
            case EWIN_TYPE.INDUN_4000:
                Global.NetworkMgr.ReqCharacterIndunRankingList(4000, (ushort)(m_CurPage + 1));
                break;
            case EWIN_TYPE.INDUN_4100:
                Global.NetworkMgr.ReqCharacterIndunRankingList(4100, (ushort)(m_CurPage + 1));
                break;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true);
    }

    public void AddRank(PacketDataDef.CHARACTERRANKING Info)
    {
        var RankData = new CRankCellData();
        // m_Id is a 1-based position in arrival order, so the first row added gets 1.
        RankData.m_Id = (ushort)(m_Grid.DataList.Count + 1);
        RankData.Rank = Info.Rank;
        RankData.Idx = Info.Idx;
        RankData.szName = Info.szName;
        RankData.Race = Info.Race;
        RankData.Class = Info.Class;
        RankData.Lev = Info.Lev;
        RankData.Gender = Info.Gender;
        RankData.GearScore = Info.GearScore;
        RankData.TotalExp = Info.TotalExp;

        // The dungeon-only fields are zeroed for character rankings.
        RankData.RunningTime = 0;
        RankData.ClearRound = 0;
        RankData.ClearCount = 0;

        m_Grid.AddItem(RankData, false);
    }

    public void AddRankByIndun(PacketDataDef.CHARACTERINDUNRANKING Info)
    {
        var RankData = new CRankCellData();
        RankData.m_Id = (ushort)(m_Grid.DataList.Count + 1);
        RankData.Rank = Info.Rank;
        RankData.Idx = Info.Idx;
        RankData.szName = Info.szName;
        RankData.Race = Info.Race;
        RankData.Class = Info.Class;
        RankData.Lev = Info.Lev;
        RankData.Gender = Info.Gender;
        // Gear score and exp are zeroed for dungeon rankings.
        RankData.GearScore = 0;
        RankData.TotalExp = 0;

        RankData.RunningTime = Info.RunningTime;
        RankData.ClearRound = Info.ClearRound;
        RankData.ClearCount = Info.ClearCount;

        m_Grid.AddItem(RankData, false);
    }

    public void SetMyRank(UInt32 Rank)
    {
        // Rank 0 is shown as "-" in the same format.
        if (Rank != 0)
        {
            m_MyRankLabel.text = string.Format(Global.DataMgr.GetInterFaceText(348), Rank);
        }
        else
        {
            m_MyRankLabel.text = string.Format(Global.DataMgr.GetInterFaceText(348), "-");
        }
    }

    public void UpdateRankUI()
    {
        m_Grid.UpdateAllCellData();
    }

    public void OnTab0()
    {
        // Clicking the active tab does nothing, so no duplicate request is sent. Before the first
        // activation m_Type defaults to LEV, so OnTab0 is ignored then.
        if (m_Type == EWIN_TYPE.LEV)
            return;

        SetTab(EWIN_TYPE.LEV);
    }

    public void OnTab1()
    {
        if (m_Type == EWIN_TYPE.GEARSCORE)
            return;

        SetTab(EWIN_TYPE.GEARSCORE);
    }

    public void OnTab2()
    {
        if (m_Type == EWIN_TYPE.INDUN_4000)
            return;

        SetTab(EWIN_TYPE.INDUN_4000);
    }

    public void OnTab3()
    {
        if (m_Type == EWIN_TYPE.INDUN_4100)
            return;

        SetTab(EWIN_TYPE.INDUN_4100);
    }

}
