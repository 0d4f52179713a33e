/*
 * Lists the guild events with ids 1 and 2 from the data tables, and opens either the contribution
 * window or entry to the guild boss dungeon.
 */
using UnityEngine;

public class CGuildEventWindow : CWindow
{
	public UIReuseGrid			m_Grid;
	public CGuildContribWindow	m_ContribWin;

	protected override void InitWindow()
	{
		m_Grid.InitData();
	}
	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		if(bActive == true)
		{
			Clear();
			LoadEvent();
		}
	}
	public void Clear()
	{
		m_Grid.ClearItem();
	}
	void LoadEvent()
	{
		// Covers ids 1 and 2 only; ids with no data are skipped.
		for(ushort i = 1; i < 3; ++i)
		{
			SGuildEvent? EventData = Global.DataMgr.GetGuildEvent(i);
			if(EventData != null)
			{
				CGuildEventCellData Data = new CGuildEventCellData();
				Data.m_EventData = EventData;
				Data.m_EventType = EventData.Value.EventType;
				Data.m_Win = this;
				m_Grid.AddItem(Data);
			}
		}
		m_Grid.UpdateAllCellData();
	}
	public void OpenContribWin()
	{
		m_ContribWin.SetActiveWindow(true);
	}
	/// <summary>
	/// Blocked with an OK message while in a dungeon. Otherwise, after confirmation, it requests
	/// entry to the guild's IndunId, and nothing is sent if guild info is missing.
	/// </summary>
	public void OpenGuildBossWin()
	{
		if(Global.InDungeonMgr.IsInDun == true)
		{
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.OK, this, null);
			return;
		}
		Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(4068), EMSG_BOX_STYLE.YES_NO, this, (bool bResult)=>
		{
			if(true == bResult)
			{
				if(Global.GuildMgr.GuildInfo != null)
				{
					Global.NetworkMgr.ReqIndunEnter(Global.GuildMgr.GuildInfo.Value.IndunId);
				}
			}
		});
	}
}
