/*
 * Lets the player pick invitees from a community list of friends, guild members or party members,
 * chosen by tab, and passes the chosen user indices to a callback the caller supplies. Each tab
 * handler clears the community grid and refills it through AddCommunity. AddCommunity drops
 * players below the optional minimum level and flags, by name, anyone already in the invite grid.
 * The caller sets the invite and close callbacks through write-only properties. Both are cleared
 * when the window deactivates, and the window then asks the window manager to destroy it.
 */
using System.Collections.Generic;
using PacketDataDef;
using UnityEngine;

public class CInviteWindow : CWindow
{
    public UIReuseGrid m_CommunityGrid = null;
    public UIReuseGrid m_InviteGrid = null;

    /// <summary>
    /// Receives the list built by OnInviteButton, which is null when the invite grid is empty.
    /// </summary>
    System.Action<List<USER_INFO>> m_InviteAction = null;
    System.Action m_CloseAction = null;

    // Minimum level
    ushort m_Level = 0;

    public CInviteWindow()
    {

    }

    public System.Action<List<USER_INFO>> InviteAction { set { m_InviteAction = value; } }
    public System.Action CloseAction { set { m_CloseAction = value; } }

    protected override void InitWindow()
    {
        m_CommunityGrid.InitData();
        m_InviteGrid.InitData();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // On deactivation both callbacks are dropped before the dynamic window is destroyed, so a
        // reused reference cannot run stale handlers.
        if (bActive == false)
        {
            if (m_InviteAction != null)
            {
                m_InviteAction = null;
            }
            if (m_CloseAction != null)
            {
                m_CloseAction = null;
            }

            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.InviteWindow);
        }
    }

    public void SetLevel(ushort Level)
    {
        m_Level = Level;
    }
    /// <summary>
    /// Stacks the panels above the given depth: the window panel goes to Depth+1 and both scroll
    /// views to Depth+2. For example, Depth 10 gives 11 and 12, so the lists draw over the window
    /// panel.
    /// </summary>
    public void SetDepth(int Depth)
    {
        UIPanel Panel = gameObject.GetComponent<UIPanel>();
        Panel.depth = Depth + 1;

        m_InviteGrid.m_ReuseScrollView.panel.depth = Depth + 2;
        m_CommunityGrid.m_ReuseScrollView.panel.depth = Depth + 2;
    }
    public void AddCommunity(ulong Idx, string Name, ushort Level, ushort Race, ushort Class, byte Gender, uint Gear, bool bInvite)
    {
        // A minimum of zero disables the filter. With m_Level 30, a level-29 player is skipped and
        // a level-30 player is added.
        if (m_Level != 0 && Level < m_Level)
            return;

        CInviteCellData Data = new CInviteCellData();
        Data.m_Idx = Idx;
        Data.m_Name = Name;
        Data.m_Level = Level;
        Data.m_Class = Class;
        Data.m_Gear = Gear;
        Data.m_Gender = Gender;
        Data.m_Race = Race;
        Data.m_bInvite = bInvite;
        // Cells are not refreshed here; the Set*List callers call UpdateAllCellData once after
        // their loop.
        m_CommunityGrid.AddItem(Data);
    }
    /// <summary>
    /// Matches by name and changes only the first match. Only the data flag changes; no cell
    /// refresh is done here.
    /// </summary>
    public void SetCommunityInvite(string Name, bool bInvite)
    {
        List<IReuseCellData> DataList = m_CommunityGrid.DataList;
        for (int i = 0; i < DataList.Count; ++i)
        {
            CInviteCellData Data = DataList[i] as CInviteCellData;
            if (Data == null)
                continue;

            if (Data.m_Name.Equals(Name))
            {
                Data.m_bInvite = bInvite;
                break;
            }
        }
    }
    public void AddInvite(CInviteCellData Data, bool bUpdata)
    {
        m_InviteGrid.AddItem(Data, bUpdata);
    }
    public void DeleteInvite(CInviteCellData Data, bool bUpdata)
    {
        m_InviteGrid.RemoveItem(Data, bUpdata);
    }
    /// <summary>
    /// Linear search by name, used to pre-mark community entries that are already queued for
    /// invite.
    /// </summary>
    public bool IsInviteList(string Name)
    {
        List<IReuseCellData> DataList = m_InviteGrid.DataList;
        for (int i = 0; i < DataList.Count; ++i)
        {
            CInviteCellData Data = DataList[i] as CInviteCellData;
            if (Data == null)
                continue;

            if (Data.m_Name.Equals(Name))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Comparison that sorts in descending order: higher level first, then higher gear score.
    /// Levels 40 versus 50 return 1, so the level-50 entry comes first; equal level and gear return
    /// 0.
    /// </summary>
    int SetSort(IReuseCellData D1, IReuseCellData D2)
    {
        CInviteCellData CD1 = D1 as CInviteCellData;
        CInviteCellData CD2 = D2 as CInviteCellData;

        if (CD1.m_Level < CD2.m_Level)
            return 1;
        else if (CD1.m_Level == CD2.m_Level)
        {
            if (CD1.m_Gear < CD2.m_Gear)
                return 1;
            else if (CD1.m_Gear == CD2.m_Gear)
                return 0;
            else
                return -1;
        }

        return -1;
    }

    void SetPartyList()
    {
        m_CommunityGrid.ClearItem(false);

        var temp = Global.PartyMgr.GetParty();
        if (temp == null)
            return;
        Dictionary<ulong, PARTYMEMBER_INFO> Party = temp;

        var em = Party.GetEnumerator();
        while(em.MoveNext())
        {
            // Offline members are skipped, and the hero's own entry is skipped by its key.
            if (em.Current.Value.bConnect == 0)
                continue;

            if (Global.HERO.ObjectIdentity.m_Idx == em.Current.Key)
                continue;

            AddCommunity( em.Current.Value.UserIdx, em.Current.Value.szName, em.Current.Value.Lev, em.Current.Value.Race, em.Current.Value.Class, em.Current.Value.Gender, em.Current.Value.GearScore, IsInviteList(em.Current.Value.szName));
        }

        // Only the party list is sorted. The guild and friend lists keep their source order.
        m_CommunityGrid.DataList.Sort(SetSort);
        m_CommunityGrid.UpdateAllCellData();
    }
    void SetGuildList()
    {
        m_CommunityGrid.ClearItem(false);

        List<GUILDMEMBER_INFO> OnLine = Global.GuildMgr.OnLineMembList;
        for (int i = 0; i < OnLine.Count; ++i)
        {
            // The guild list excludes the hero by name rather than index. It takes the online list
            // as it is, with no connection check.
            if (Global.HERO.ObjectIdentity.m_Name.Equals(OnLine[i].szName))
                continue;

            AddCommunity(OnLine[i].UserIdx, OnLine[i].szName, OnLine[i].CharLev, OnLine[i].Race, OnLine[i].Class, OnLine[i].Gender, OnLine[i].GearScore, IsInviteList(OnLine[i].szName));
        }
        
        m_CommunityGrid.UpdateAllCellData();
    }
    void SetFriendList()
    {
        m_CommunityGrid.ClearItem(false);

        List<PacketDataDef.FRIEND_INFO> Friend = Global.FriendMgr.FriendList;
        for (int i = 0; i < Friend.Count; ++i)
        {
            if (Friend[i].bConnect == 0)
                continue;

            AddCommunity(Friend[i].UserIdx, Friend[i].szName, Friend[i].Lev, Friend[i].Race, Friend[i].Class, Friend[i].Gender, Friend[i].GearScore, IsInviteList(Friend[i].szName));
        }

        m_CommunityGrid.UpdateAllCellData();
    }

    public void UIReset()
    {
        m_CommunityGrid.UpdateAllCellData();
    }

    public void OnTab0()
    {
        // Toggle callbacks fire on both select and deselect. Acting only when the toggle turns on
        // rebuilds the list once per tab switch.
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetFriendList();
    }
    public void OnTab1()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetGuildList();
    }
    public void OnTab2()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetPartyList();
    }
    public void OnClose()
    {
        if (m_CloseAction != null)
        {
            m_CloseAction();
            // Cleared after the call so the close callback runs at most once.
            m_CloseAction = null;
        }

        SetActiveWindow(false);
    }

    /// <summary>
    /// Sends only each entry's user index. With an empty invite grid, InviteList stays null and the
    /// callback receives null.
    /// </summary>
    public void OnInviteButton()
    {
        List<USER_INFO> InviteList = null;

        List<IReuseCellData> DataList = m_InviteGrid.DataList;
        for (int i = 0; i < DataList.Count; ++i)
        {
            if (InviteList == null)
                InviteList = new List<USER_INFO>();

            CInviteCellData Data = DataList[i] as CInviteCellData;
            USER_INFO Info = new USER_INFO();
            Info.Idx = Data.m_Idx;

            InviteList.Add(Info);
        }

        if (m_InviteAction != null)
        {
            m_InviteAction(InviteList);
        }
    }
}
