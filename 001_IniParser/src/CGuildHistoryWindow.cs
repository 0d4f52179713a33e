/*
 * Paged guild history log. The first opening with an empty grid requests m_CurrPage. Scrolling to
 * the bottom requests the next page until a short page arrives. Server replies add rows through
 * AddHistoryList and update paging through AddHistoryInfo.
 */
using UnityEngine;

public class CGuildHistoryWindow : CWindow
{	
	public UIReuseGrid		m_Grid;
	public UIScrollBar		m_Scroll;

	int						m_CurrPage;
	bool					m_bLastPage;

	protected override void InitWindow()
	{		
		m_Grid.InitData();
	}
	public override void OnActive(bool bActive)
	{
		if(bActive == true)
		{
			if(m_Grid.MaxCellData == 0)
			{
				Global.WindowMgr.WaitingWindow.Play(true);
				Global.NetworkMgr.ReqGuildHistoryList((ushort)(m_CurrPage));
			}
		}
	}
	public void Clear()
	{		
		m_Grid.ClearItem(true);
		m_CurrPage = 0;
		m_bLastPage = false;
	}
	public void AddHistoryInfo(int CurrPage, int PageSize, ushort ListNum)
	{
		// A page shorter than PageSize is the last one: with PageSize 20 and ListNum 5, paging
		// stops.
		if(ListNum < PageSize)
		{
			m_bLastPage = true;
		}
		m_CurrPage = CurrPage;
	}
	public void AddHistoryList(PacketDataDef.GUILD_HISTORY ListData)
	{
		CGuildHistoryCellData Data = new CGuildHistoryCellData();
		Data.m_strDate = ListData.strDate;
		Data.m_Type = ListData.Type;
		Data.m_CharName = ListData.CharName;
		Data.m_Value = ListData.Value;
		m_Grid.AddItem(Data);
	}
	public void ScrollValueChange()
	{
		// Scroll events are ignored while the window is inactive.
		if(!IsActive())
		{
			return;
		}

		if(1.0f <= m_Scroll.value &&  false == m_bLastPage && false == Global.WindowMgr.WaitingWindow.IsActive())
		{
			Global.WindowMgr.WaitingWindow.Play(true);
			Global.NetworkMgr.ReqGuildHistoryList((ushort)(m_CurrPage + 1));
		}
	}
}
