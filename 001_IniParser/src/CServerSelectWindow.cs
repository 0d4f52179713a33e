/*
 * Lists servers in a reusable grid, pairs each server group with the account's character there,
 * and lets the user pick one to enter. The group id of the last entered server is read from
 * LastConnectServer.txt at init; it sorts that server first and preselects it. BtnCheck records
 * the clicked server's group and index, and OnBtnServer sends the enter request with that index
 * and writes the group back to the file. Live updates add, replace or remove grid entries by
 * server index, and SetWaitingLines shows a queue count that blocks further enter clicks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class CServerSelectWindow : CWindow
{
	public UIReuseGrid					m_Grid = null;
	public UIButton						m_ServerSelectBtn = null;
	private UISprite					m_SelectBtn = null;

	public UILabel						m_LastConnectServerName = null;
	public UILabel						m_LastConnectServerChrName = null;

    public GameObject                   m_WaitingLines = null;
	public UILabel						m_WaitingLabel = null;
	private bool						m_bWaiting = false;

	private StringBuilder				SB = new StringBuilder();
  	
	private string						m_LastServer;

    private ushort                      m_SelectServer = (int)EWORLD.NONE;
    private ulong                       m_SelectServerIdx = 0;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if(true == bActive)
        {
            CLoginWindow LoginWindow = Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow);
            if (null != LoginWindow)
            {
                // 버튼 비활성화
                LoginWindow.m_Back.SetActive(false);
            }
        }
    }
	
	/// <summary>
	/// Puts the last connected group before every other group, then orders the rest by ascending
	/// GrpId. For example, with last server "3" and groups 5, 3, 1, the result is 3, 1, 5. The
	/// group is compared as the decimal string stored in the file.
	/// </summary>
	public int CompareServerList(PacketDataDef.SERVER_STATEINFO Info1, PacketDataDef.SERVER_STATEINFO Info2)
	{
		if(Info1.GrpId == Info2.GrpId)
		{
			return 0;
		}

		if(m_LastServer == Info1.GrpId.ToString())
		{
			return -1;
		}

		if(m_LastServer == Info2.GrpId.ToString())
		{
			return 1;
		}

		if(Info1.GrpId > Info2.GrpId)
		{
			return 1;
		}
		else if(Info1.GrpId == Info2.GrpId)
		{
			return 0;
		}
			
		return -1;
	}
	
	public void AddServerList(PacketDataDef.SERVER_STATEINFO[] List,PacketDataDef.USER_CHARACTERINFO[] CharacterList)
	{
		if (List.Length == 0) return;

        Array.Sort(List, CompareServerList);

        for(int i = 0; i < List.Length; ++i)
		{
            CServerSelectData data = new CServerSelectData();
            data.ServerList = List[i];
            data.CharacterInfo = null;
            if (CharacterList != null)
            {
                for (int j = 0; j < CharacterList.Length; ++j)
                {
                    // There is no break, so if several characters share a group, the last one in
                    // CharacterList is shown.
                    if (CharacterList[j].GrpId == List[i].GrpId)
                        data.CharacterInfo = CharacterList[j];
                }
            }

			m_Grid.AddItem(data, false);

			if(m_LastServer == List[i].GrpId.ToString())
			{
				m_LastConnectServerName.text = List[i].szName;

				if(data.CharacterInfo != null)
				{
					// The [00ff00] prefix is an NGUI colour tag that draws the level and name in
					// green.
					m_LastConnectServerChrName.text = string.Format("[00ff00]Lv.{0} {1}", data.CharacterInfo.Value.Lev, data.CharacterInfo.Value.szName);
				}
				else
				{
					m_LastConnectServerChrName.text = string.Empty;
				}

                m_SelectServer = List[i].GrpId;
			}
		}
		
		// 이전에 접속했던 서버 선택되게 처리
		SetSelectServer();
		
		m_Grid.UpdateAllCellData();
	}
		
	public void UpdateServerState(PacketDataDef.SERVER_STATEINFO Info)
	{
		bool exist = false;
		for (int i=0; i<m_Grid.DataList.Count; i++)
		{
			CServerSelectData serverData = m_Grid.DataList[i] as CServerSelectData;
			if (null != serverData)
			{
				// Servers are matched by Idx, not GrpId: a known index has its data replaced in
				// place, and an unknown one is appended at the end without re-sorting.
				if (serverData.ServerList.Value.Idx == Info.Idx)
				{
					serverData.ServerList = Info;
					exist = true;

					break;
				}
			}
		}

		if (!exist)
		{
			CServerSelectData data = new CServerSelectData();
			data.ServerList = Info;
			data.CharacterInfo = null;

			m_Grid.AddItem(data, false);
		}

        m_Grid.UpdateAllCellData();
    }

    public void DeleteServerState(PacketDataDef.SERVER_STATEINFO Info)
    {
        for (int i=0; i<m_Grid.DataList.Count; i++)
        {
            CServerSelectData serverData = m_Grid.DataList[i] as CServerSelectData;
            if (null != serverData)
            {
                if(serverData.ServerList.Value.Idx == Info.Idx)
                {
                    m_Grid.RemoveItem(serverData, false);
                    break;
                }
            }
        }

        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// ServerInfo must have a value. The previously marked row is hidden before the new one is
    /// shown, so selections made here leave one mark visible.
    /// </summary>
    public void BtnCheck(UISprite SelctBtn, PacketDataDef.SERVER_STATEINFO? ServerInfo)
	{
		if(m_SelectBtn != null)
		{
			m_SelectBtn.gameObject.SetActive(false);
			m_ServerSelectBtn.isEnabled = true;
		}

		m_SelectBtn = SelctBtn;
		m_SelectBtn.gameObject.SetActive(true);
		
		m_ServerSelectBtn.isEnabled = true;
		m_SelectServer = ServerInfo.Value.GrpId;
        m_SelectServerIdx = ServerInfo.Value.Idx;
	}
	
    protected override void InitWindow()
	{	
		m_ServerSelectBtn.isEnabled = false;
		m_LastServer = string.Empty;
        m_SelectServer = (ushort)EWORLD.NONE;
		
		ConfigServer();
	}

	private void ConfigServer()
	{
		Util.CConfigFile ConfigFile = new Util.CConfigFile("LastConnectServer.txt");
		m_LastServer = ConfigFile.ReadStringFromFile();
	}
	
	private void WriteLastConnectServer()
	{
		Util.CConfigFile ConfigFile = new Util.CConfigFile("LastConnectServer.txt");
		ConfigFile.WriteStringToFile(m_SelectServer.ToString());
	}
	
	private void SetSelectServer()
	{
		if(m_SelectServer != (int)EWORLD.NONE)
		{
			// Scans the first MaxCellData cells and sets m_bLastSelectServer on each whose group
			// matches the preselected one.
			for(int i = 0; i < m_Grid.MaxCellData; i++)
			{
				CServerSelectData data = (CServerSelectData)m_Grid.GetCellData(i);
				
				if(m_SelectServer == data.ServerList.Value.GrpId)
				{
					data.m_bLastSelectServer = true;
				}
			}
		}
	}
	
	public void OnBtnServer()
	{
		// While a queue count is displayed, server clicks are ignored until SetWaitingLines clears
		// the flag.
		if(m_bWaiting == true)
		{
			return;
		}

		Global.WindowMgr.WaitingWindow.Play(true, true);
		
		// Entering is only possible on the entry server. Otherwise the app quits after the message.
		if(Global.NetworkMgr.ServerType == PacketDataDef.ESERVER_TYPE.SERVER_TYPE_ENTRY)
		{
			Global.NetworkMgr.ReqEnterServer(m_SelectServerIdx);
		}
		else
		{
			Global.WindowMgr.WaitingWindow.Stop(0.0f);

			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(98),
				EMSG_BOX_STYLE.OK, null, (bool bResult) =>
			{
				// 종료
				Global.GameMgr.AppliactionQuit();
			});

			return;
		}

		// 파일쓰기
		WriteLastConnectServer();

		Global.GameMgr.LoadServerData(m_SelectServerIdx);
	}
	
	public void OnBtnBackToLogin()
	{
		// Drops the network connection and this window, then resets the login window if it is
		// active.
		Global.NetworkMgr.Delete();

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ServerSelectWindow);

        CLoginWindow LoginWindow = Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow);
        if(null != LoginWindow)
        {
            LoginWindow.ResetUI();
        }
	}

	public void OnWaitingBtn()
	{
		Global.WindowMgr.WaitingWindow.Play(true, true);
		Global.NetworkMgr.ReqEnterServer(0);
	}

	public void SetWaitingLines(bool bActive, uint Count)
	{
		if(bActive == true)
		{
			if(m_WaitingLines.activeSelf == false)
			{
				m_WaitingLines.SetActive(true);
			}

			m_bWaiting = true;

			SB.Clear();
			// Interface text 294 is a format string that receives Count as its first argument,
			// e.g. 12 fills its {0}.
			SB.AppendFormat(Global.DataMgr.GetInterFaceText(294), Count);
			m_WaitingLabel.text = SB.ToString();
		}
		else
		{
			if (m_WaitingLines.activeSelf == true)
			{
				m_WaitingLines.SetActive(false);
			}

			m_bWaiting = false;
		}
	}
}
