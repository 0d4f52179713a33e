/*
 * Guild search window with two grids: the main grid of guild listings, either recommended or found
 * by name with paging, and a second grid for the guild the player has applied to. The applied
 * guild is kept out of the main grid by moving its listing into m_HideList, and it is put back
 * when the application ends. Server replies arrive through AddGuildList, AddFindInfo,
 * AddSubScriptList and UpdateGuildJoinState. Scrolling loads more pages only in find mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGuildFindWindow : CWindow {

	enum EFIND_TYPE
	{
		EFIND_TYPE_RECOMMENED = 0,
		EFIND_TYPE_FIND,
	}

	public UILabel			m_GuildNameLabel;
	public UIInput			m_GuildNameInput;
	public UIReuseGrid		m_Grid;
	public UIReuseGrid		m_SubScriptGrid;
	public UIScrollBar		m_Scroll;

	int						m_CurrPage;
	bool					m_bLastPage;
	string					m_SearchKeyword = string.Empty;
	/// <summary>
	/// Idx of the guild shown in the application grid; 0 when none is shown.
	/// </summary>
	ulong					m_JoinWaitIdx;
	EFIND_TYPE				m_eType = EFIND_TYPE.EFIND_TYPE_RECOMMENED;
	/// <summary>
	/// Listings removed from the main grid because they match the pending application;
	/// UpdateGuildJoinState restores them from here.
	/// </summary>
	List<PacketDataDef.GUILDLIST>	m_HideList = new List<PacketDataDef.GUILDLIST>();

	protected override void InitWindow()
	{
		m_Grid.InitData();
		m_SubScriptGrid.InitData();
	}
	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		if(bActive == true)
		{
			bool Request = false;
			// Join-wait info is requested only when no SUBSCRIPT cell exists. A grid holding just
			// the SUBSCRIPT_NONE placeholder still triggers the request.
			for(int i = 0; i< m_SubScriptGrid.MaxCellData; ++i)
			{
				CGuildInfoCelldata CellData = m_SubScriptGrid.GetCellData(i) as CGuildInfoCelldata;
				if(CellData.m_InfoType == CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT)
				{
					Request = true;
				}
			}
			if(Request == false)
			{
				m_SubScriptGrid.ClearItem(true);
				Global.NetworkMgr.ReqJoinWaitGuildInfo();
			}

			if(m_eType == EFIND_TYPE.EFIND_TYPE_RECOMMENED)
			{
				// The recommended list is fetched only when both the grid and m_HideList are
				// empty, so reopening keeps earlier results.
				if(m_Grid.MaxCellData == 0 && m_HideList.Count == 0)
				{
					Global.WindowMgr.WaitingWindow.Play(true);
					Global.NetworkMgr.ReqGuildList(0, 1, string.Empty);	
				}
			}
		}
	}
	public void Clear()
	{
		m_GuildNameLabel.text = string.Empty;
		m_CurrPage = 0;
		m_bLastPage = false;
		m_JoinWaitIdx = 0;
		m_eType = EFIND_TYPE.EFIND_TYPE_RECOMMENED;
		m_SearchKeyword = string.Empty;
		m_HideList.Clear();

		m_Grid.ClearItem();
		m_SubScriptGrid.ClearItem();
	}
	public void OnFindGuild()
	{
		string GuildName = m_GuildNameLabel.text;
		// Checks the label text, not the input value. Lengths 2 to 16 pass, so one character is
		// rejected and sixteen are accepted. The error code is cast to short and its absolute
		// value becomes the text id.
		if(string.Empty == GuildName || 2 > GuildName.Length ||  16 < GuildName.Length)
		{
			Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText ( (ushort)System.Math.Abs((short)EERROR_CODE.INVALID_GUILD_NAME_SIZE )));
			return;
		}
		m_GuildNameLabel.text = string.Empty;
		m_GuildNameInput.value = string.Empty;
		m_Grid.ClearItem(true);
		Global.WindowMgr.WaitingWindow.Play(true);
		// The search request uses type 2 and page 0; the recommended request uses type 1.
		Global.NetworkMgr.ReqGuildList(0, 2, GuildName);	
		m_eType = EFIND_TYPE.EFIND_TYPE_FIND;
	}
	public void OnRecommendGuid()
	{
		m_GuildNameLabel.text = string.Empty;
		m_GuildNameInput.value = string.Empty;
		Global.WindowMgr.WaitingWindow.Play(true);
		Global.NetworkMgr.ReqGuildList(0, 1, string.Empty);	
		m_Grid.ClearItem();
	}
	/// <summary>
	/// Ignored outside find mode. A page shorter than PageSize ends paging: with PageSize 10 and
	/// ListNum 7, m_bLastPage becomes true.
	/// </summary>
	public void AddFindInfo(int CurrPage, int PageSize, ushort ListNum, string SearchKeyword)
	{
		if(m_eType != EFIND_TYPE.EFIND_TYPE_FIND)
		{
			return;
		}
		if(ListNum < PageSize)
		{
			m_bLastPage = true;
		}
		m_CurrPage = CurrPage;
		m_SearchKeyword = SearchKeyword;
	}
	public void AddGuildList(PacketDataDef.GUILDLIST GuildData, byte Type)
	{
		// For any type other than the search type 2, paging state is reset, and the guild the
		// player applied to goes to m_HideList instead of the grid.
		if(Type != 2)
		{
			m_SearchKeyword = string.Empty;
			m_CurrPage = 0;
			m_bLastPage = false;
			if(GuildData.Idx == m_JoinWaitIdx)
			{
				m_HideList.Add(GuildData);
				return;
			}
		}
		CGuildInfoCelldata Data = new CGuildInfoCelldata();
		Data.m_GuildIdx = GuildData.Idx;
		Data.m_GuildRank = GuildData.Ranking;
		Data.m_GuildExp = GuildData.Exp;
		Data.m_GuildMemberCnt = GuildData.MemberCnt;
		Data.m_NeedCharLev = GuildData.NeedCharLev;
		Data.m_GuildJoinState = GuildData.JoinState;
		Data.m_GuildJoinWait = GuildData.JoinWait;
		Data.m_GuildName = GuildData.GuildName;
		Data.m_RecruitMsg = GuildData.RecruitMsg;
		m_Grid.AddItem(Data);
	}
	/// <summary>
	/// With null, the grid is emptied and a SUBSCRIPT_NONE placeholder is added. Otherwise, a
	/// placeholder in the first cell is removed, the applied guild is added and recorded, and its
	/// main-grid listing is hidden.
	/// </summary>
	public void AddSubScriptList(PacketDataDef.GUILDLIST? GuildData)
	{
		CGuildInfoCelldata Data = new CGuildInfoCelldata();
		if(null == GuildData)
		{
			m_SubScriptGrid.ClearItem(false);
			Data.m_InfoType = CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT_NONE;
			m_JoinWaitIdx = 0;
		}
		else
		{
			CGuildInfoCelldata CheckCell = m_SubScriptGrid.GetCellData(0) as CGuildInfoCelldata;
			if(null != CheckCell && CheckCell.m_InfoType == CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT_NONE)
			{
				m_SubScriptGrid.ClearItem(false);
			}

			Data.m_GuildIdx = GuildData.Value.Idx;
			Data.m_InfoType = CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT;
			Data.m_GuildRank = GuildData.Value.Ranking;
			Data.m_GuildExp = GuildData.Value.Exp;
			Data.m_GuildMemberCnt = GuildData.Value.MemberCnt;
			Data.m_NeedCharLev = GuildData.Value.NeedCharLev;
			Data.m_GuildJoinState = GuildData.Value.JoinState;
			Data.m_GuildJoinWait = GuildData.Value.JoinWait;
			Data.m_GuildName = GuildData.Value.GuildName;

			Data.m_RecruitMsg = GuildData.Value.RecruitMsg;
			m_JoinWaitIdx = GuildData.Value.Idx;

			CheckRandomList(GuildData.Value);
		}
		m_SubScriptGrid.AddItem(Data, true);
	}
	/// <summary>
	/// Only the first matching cell is moved to m_HideList.
	/// </summary>
	void CheckRandomList(PacketDataDef.GUILDLIST HideData)
	{
		for(int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CGuildInfoCelldata GuildInfo = m_Grid.GetCellData(i) as CGuildInfoCelldata;
			if(GuildInfo.m_GuildIdx == HideData.Idx)
			{
				m_HideList.Add(HideData);
				m_Grid.RemoveItem(GuildInfo, true);
				return;
			}
		}
	}
	/// <summary>
	/// WaitType 0 restores the listing; any other value, including the default 1, hides it.
	/// </summary>
	public void UpdateGuildJoinState(ulong Idx, byte WaitType = 1)
	{
		if(WaitType == 0)
		{
			OnGuildListbyIdx(Idx);
		}
		else
		{
			HideGuildListbyIdx(Idx);
		}
	}
	/// <summary>
	/// Rebuilds the hidden listing with JoinWait 0 and returns it to the grid. If that guild is now
	/// in the main grid, the application grid falls back to the placeholder.
	/// </summary>
	void OnGuildListbyIdx(ulong Idx)
	{
		for(int i = 0; i< m_HideList.Count; ++i)
		{
			if(Idx == m_HideList[i].Idx)
			{
				CGuildInfoCelldata Data = new CGuildInfoCelldata();
				Data.m_GuildIdx = m_HideList[i].Idx;
				Data.m_GuildRank = m_HideList[i].Ranking;
				Data.m_GuildExp = m_HideList[i].Exp;
				Data.m_GuildMemberCnt = m_HideList[i].MemberCnt;
				Data.m_NeedCharLev = m_HideList[i].NeedCharLev;
				Data.m_GuildJoinState = m_HideList[i].JoinState;
				Data.m_GuildJoinWait = 0;
				Data.m_GuildName = m_HideList[i].GuildName;
				Data.m_RecruitMsg = m_HideList[i].RecruitMsg;
				m_Grid.AddItem(Data,true);
				m_HideList.Remove(m_HideList[i]);
				break;
			}
		}
		for(int i = 0; i< m_Grid.MaxCellData; ++i)
		{
			CGuildInfoCelldata CellData = m_Grid.GetCellData(i) as CGuildInfoCelldata;
			if(Idx == CellData.m_GuildIdx)
			{
				AddSubScriptList(null);
				return;
			}
		}
	}
	/// <summary>
	/// Turns the cell back into a GUILDLIST with JoinWait 1, removes it from the main grid, shows
	/// it as the application and keeps it in m_HideList.
	/// </summary>
	void HideGuildListbyIdx(ulong Idx)
	{
		for(int i = 0; i< m_Grid.MaxCellData; ++i)
		{
			CGuildInfoCelldata CellData = m_Grid.GetCellData(i) as CGuildInfoCelldata;
			if(Idx == CellData.m_GuildIdx)
			{
				PacketDataDef.GUILDLIST GuildData = new PacketDataDef.GUILDLIST();
				GuildData.Idx = CellData.m_GuildIdx;
				GuildData.Ranking = CellData.m_GuildRank;
				GuildData.Exp = CellData.m_GuildExp;
				GuildData.MemberCnt = CellData.m_GuildMemberCnt;
				GuildData.NeedCharLev = CellData.m_NeedCharLev;
				GuildData.JoinState = CellData.m_GuildJoinState;
				GuildData.JoinWait = 1;
				GuildData.GuildName = CellData.m_GuildName;
				GuildData.RecruitMsg = CellData.m_RecruitMsg;
				m_Grid.RemoveItem(CellData, true);
				AddSubScriptList(GuildData);
				m_HideList.Add(GuildData);
				break;
			}
		}
	}
	public void ScrollValueChange()
	{
		if(m_eType != EFIND_TYPE.EFIND_TYPE_FIND)
		{
			return;
		}
		// Asks for page m_CurrPage + 1 only when the scroll bar is at its end, paging has not
		// ended, no request is waiting and a keyword exists. The waiting check prevents repeated
		// requests while one is still pending.
		if(1.0f <= m_Scroll.value &&  false == m_bLastPage && false == Global.WindowMgr.WaitingWindow.IsActive() && false == string.IsNullOrEmpty(m_SearchKeyword))
		{
			Global.WindowMgr.WaitingWindow.Play(true);
			Global.NetworkMgr.ReqGuildList((ushort)(m_CurrPage + 1), 2, m_SearchKeyword);	
		}
	}
}
