/*
 * Shows the guild contribution options for the hero's level, with a flag for the guild's level. On
 * opening, it clears the grid, places the flag and refreshes the cached contribution info. It then
 * either asks the server for new contribution state, if the reset time has passed, or builds the
 * list from the cache. UpdateResult plays a director effect and rebuilds the list when the effect
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGuildContribWindow : CWindow {
	public GameObject m_flagPos;
	public GameObject[] m_Guildflag;
	public UIReuseGrid		m_Grid;

	protected override void InitWindow()
	{
		m_Grid.InitData();
	}
	public override void AndroidBackBtn()
	{
		SetActiveWindow(false);
	}
	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		if(bActive == true)
		{
			Clear();
			LoadFlag();
			Global.GuildMgr.SetContirbInfo();
			// Integer division of the time difference by 1000, then compared with LeftResetTime.
			// For example, a difference of 90500 gives 90, which exceeds 60 and triggers a
			// request. Because the values are uint, a ContribSysTime later than SystemTime wraps
			// to a large value and also triggers a request.
			uint TargetTime = (CSyncTimer.g_Instance.SystemTime - Global.GuildMgr.ContribSysTime)/1000;
			if(TargetTime > Global.GuildMgr.ContribInfo.LeftResetTime)
			{
				Global.NetworkMgr.ReqGuildContribState();
			}
			else
			{
				LoadContrib();
			}
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.GuildContribWindow, this);
        }
	}
	public void Clear()
	{
		m_Grid.ClearItem();
		for(int i =0;i<m_Guildflag.Length; ++i)
		{
			m_Guildflag[i].SetActive(false);
		}
	}
	/// <summary>
	/// Only contribution types that IsGuildContribType accepts for the hero's level get a cell.
	/// </summary>
	public void LoadContrib()
	{
		m_Grid.ClearItem(false);	

		Dictionary<ushort, SGuildContrib> ContribList = Global.DataMgr.GetGuildContrib();
		foreach(KeyValuePair<ushort, SGuildContrib> KeyValue in ContribList)
		{
			if(Global.DataMgr.IsGuildContribType(Global.HERO.ObjectInfo.m_Lev,KeyValue.Value.ContribType) == true)
			{
				CGuildContribCellData Data = new CGuildContribCellData();
				// ContribState is a bit mask. With state 0b0101, type 0b0010 gives 0, so the
				// option is still available; type 0b0100 is nonzero, so it is marked done.
				Data.m_bContrib  = ((Global.GuildMgr.ContribInfo.ContribState & KeyValue.Value.ContribType) == 0) ? true : false;
				Data.m_iContribType = KeyValue.Value.ContribType;
				Data.m_ContribData = KeyValue.Value;
				if(Data.m_RewardList == null)
				{
					Data.m_RewardList = new List<SGuildContribReward>();
				}
				// The reward list is filled through ref, so it must exist before the call.
				Global.DataMgr.GetGuildContribReward(Global.HERO.ObjectInfo.m_Lev,KeyValue.Value.ContribType,ref Data.m_RewardList);
				m_Grid.AddItem(Data);
			}
		}
		m_Grid.UpdateAllCellData();
	}
	public void UpdateResult()
	{
		CDirectorWindow DirWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
		if(null != DirWindow)
		{							
			// LoadContrib is passed as the callback, so the list is rebuilt after the 1.0f effect.
			DirWindow.ShowGuildContribEffect(1.0f,LoadContrib);
		}
	}
	/// <summary>
	/// Guild level Lev uses template m_Guildflag[Lev-1], so level 3 uses index 2. Levels above the
	/// array length show no flag. The template is copied under m_flagPos and stays hidden itself.
	/// </summary>
	void LoadFlag()
	{
		for(int i =0;i<m_Guildflag.Length; ++i)
		{
			m_Guildflag[i].SetActive(false);
		}
		if(Global.GuildMgr.GuildInfo != null)
		{
			if(Global.GuildMgr.GuildInfo.Value.Lev <= (m_Guildflag.Length))
			{
				GameObject FlagObj = null;
				if(null != m_Guildflag[(Global.GuildMgr.GuildInfo.Value.Lev-1)])
				{
					FlagObj = NGUITools.AddChild( m_flagPos, m_Guildflag[(Global.GuildMgr.GuildInfo.Value.Lev-1)]);
					// Moves the children of m_flagPos onto its layer so the copied flag renders
					// with it.
					NGUITools.SetChildLayer ( m_flagPos.transform, m_flagPos.layer);
					FlagObj.SetActive(true);
				}
			}
		}
	}

	public void Close()
	{
		SetActiveWindow(false);
		Global.WindowMgr.PopDisplayStack(false);
	}
}
