/*
 * Shows the guild boss list from the data tables in a reusable grid and lets the player pick one
 * boss and confirm a summon request. When the window opens, it closes and destroys the boss
 * ranking window, clears the selection, builds or resets the cells and asks the server for the
 * boss list. The guide window is hidden while this window is open and shown again when it closes.
 * Cells report a pick through OnSelectBoss. UpdateGuildBoss(MonsterId) marks received cells, and
 * the parameterless overload redraws them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGuildBossWindow : CWindow
{
	/// <summary>
	/// The highlight sprite belongs to the selected cell; it is hidden before another cell's sprite
	/// takes its place.
	/// </summary>
	UISprite m_SelectImage;
	SGuildBoss? m_GuildBossData;
	/// <summary>
	/// Receive flag of the selected cell; it decides which confirmation text Summon shows.
	/// </summary>
	bool m_bBossRecvState;

	public UIReuseGrid		m_Grid;

	protected override void InitWindow()
	{
		m_Grid.InitData();
	}
	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		if(bActive == true)
		{
			CBossRankingWindow BossRankingWindow = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);
			if(null != BossRankingWindow)
			{
				BossRankingWindow.SetActiveWindow(false);
			}
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.BossRankingWindow);

			// The selection is cleared before the cells are reloaded, so a pick from an earlier
			// opening does not carry over.
			Clear();
			
			LoadData();

			Global.NetworkMgr.ReqGuildBossList();

			if(null != Global.GameMgr.m_GuideData)
			{
				Global.WindowMgr.HideWindow(EWINDOW_ID.GuideWindow);
			}
			Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.GuildBossWindow);
		}
		else
		{
			if(null != Global.GameMgr.m_GuideData)
			{
				Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);
			}
		}
	}
	public void Clear()
	{
		if(null != m_SelectImage)
		{	
			m_SelectImage.gameObject.SetActive(false);
		}
		m_GuildBossData = null;
		m_bBossRecvState = false;
	}
	/// <summary>
	/// Does nothing until a boss is selected. Both branches send the same recall request, and only
	/// the confirmation text differs. The callbacks read m_GuildBossData when the player answers,
	/// not when the box opens.
	/// </summary>
	public void Summon()
	{
		if(true == m_GuildBossData.HasValue)
		{
			if(true == m_bBossRecvState)
			{
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(4070), EMSG_BOX_STYLE.YES_NO, this, (bool bResult)=>
				{
					if(true == bResult)
					{
						Global.NetworkMgr.ReqRecallGuildBoss(m_GuildBossData.Value.MonsterId);
					}
				});
			}
			else
			{
				// The formatted text needs the point balance, the point name and the monster name.
				// If either definition is missing, no box is shown.
				SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_GuildBossData.Value.PointType);
				SMonsterDEF? MonsterDef = Global.DataMgr.GetMonsterDef(m_GuildBossData.Value.MonsterId);
				if(true == PointDef.HasValue && true == MonsterDef.HasValue)
				{
					Global.WindowMgr.CreateMsgBox(string.Format(Global.DataMgr.GetInterFaceText(4071), m_GuildBossData.Value.PointBalance, Global.DataMgr.GetGameText(PointDef.Value.NameId), Global.DataMgr.GetNameText(MonsterDef.Value.NameId)), EMSG_BOX_STYLE.YES_NO, this, (bool bResult)=>
					{
						if(true == bResult)
						{
							Global.NetworkMgr.ReqRecallGuildBoss(m_GuildBossData.Value.MonsterId);
						}
					});
				}
			}
		}
	}
	public void Close()
	{
		SetActiveWindow(false);
		Global.WindowMgr.PopDisplayStack(false);
	}
	/// <summary>
	/// SelectSprite is dereferenced without a check, so the calling cell must pass its sprite.
	/// </summary>
	public void OnSelectBoss(SGuildBoss? BossData, UISprite SelectSprite, bool bRecv)
	{
		m_GuildBossData = BossData;
		m_bBossRecvState = bRecv;
		if(null != m_SelectImage)
		{	
			m_SelectImage.gameObject.SetActive(false);
		}
		m_SelectImage = SelectSprite;
		m_SelectImage.gameObject.SetActive(true);
	}
	/// <summary>
	/// Cells are built only once, while the grid is empty. Later openings only reset m_bRewardRecv,
	/// and the server reply sets it again through UpdateGuildBoss.
	/// </summary>
	void LoadData()
	{
		if(m_Grid.MaxCellData == 0)
		{
			Dictionary<ushort, SGuildBoss> GuildBossData = Global.DataMgr.GetGuildBoss();
			foreach(KeyValuePair<ushort, SGuildBoss> KeyValue in GuildBossData)
			{
				CGuildBossCellData CellData = new CGuildBossCellData();
				CellData.m_GuildBossData = KeyValue.Value;
				CellData.m_bRewardRecv = false;
				CellData.m_GuildBossWin = this;
				m_Grid.AddItem(CellData);
			}
		}
		else
		{
			for(int i= 0; i <m_Grid.MaxCellData; ++i)
			{
				CGuildBossCellData CellData =  m_Grid.GetCellData(i) as CGuildBossCellData;
				CellData.m_bRewardRecv = false;
			}
		}
		m_Grid.UpdateAllCellData();
	}
	/// <summary>
	/// Flags every cell whose MonsterId matches but does not redraw; call UpdateGuildBoss()
	/// afterwards.
	/// </summary>
	public void UpdateGuildBoss(ushort MonsterId)
	{
		for(int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CGuildBossCellData CellData = m_Grid.GetCellData(i) as CGuildBossCellData;
			if(true == CellData.m_GuildBossData.HasValue)
			{
				if(CellData.m_GuildBossData.Value.MonsterId == MonsterId)
				{
					CellData.m_bRewardRecv = true;
				}
			}
		}
	}
	public void UpdateGuildBoss()
	{	
		m_Grid.UpdateAllCellData();
	}

}
