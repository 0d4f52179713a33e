/*
 * Lists mail in a reusable grid, shows the selected mail's sender, subject, contents, remaining
 * lifetime and attached rewards, and sends read, receive, delete and delete-all requests to the
 * network layer. Activating the window clears it and asks the post manager for the first page.
 * Answers come back through AddMail, AnsPostInfo, AnsDeletePost and AnsGetPostItem, which update
 * the grid and the detail panel. m_SelectMailIdx holds the shown mail, with 0 meaning none, and it
 * gates the buttons and repeated info requests. Scrolling to the bottom asks for the next page
 * until SetPostInfo marks a short page as the last.
 */
using UnityEngine;

public class CMailBoxWindow : CWindow
{
	/// <summary>
	/// Holds one icon per m_RwdPos slot. Each icon's Data is its slot index, which ShowToolTip uses
	/// to find the matching m_PostItem entry.
	/// </summary>
	private CIcon2D[] m_RwdIcon;
	/// <summary>
	/// Sets the size of m_PostItem and bounds the loops over m_RwdIcon, so m_RwdPos must hold at
	/// least this many positions.
	/// </summary>
	public static uint MAX_ATTACHITEM = 5;
	public UILabel m_SenderName;
	public UILabel m_LifeTime;
	public UILabel m_MailSubject;
	public UILabel m_MailContents;
	public UILabel m_RecvTimeLabel;

	public GameObject m_Reward;
	public UIButton m_RemoveBtn;
	public UIButton m_RecvBtn;
	public UISprite[] m_RwdPos;

	public UIReuseGrid m_Grid;
	public UIScrollBar m_Scroll;

	private long m_SelectMailIdx = 0;
	/// <summary>
	/// Set by SetPostInfo when a page comes back short. Once true, ScrollValueChange stops
	/// requesting further pages.
	/// </summary>
	private bool m_bLastPage = false;
	/// <summary>
	/// A null slot means no attachment there. ShowToolTip then does nothing for that icon.
	/// </summary>
	private PacketDataDef.POST_ITEM?[] m_PostItem = new PacketDataDef.POST_ITEM?[MAX_ATTACHITEM];
	/// <summary>
	/// Lets OpenPostCheck request mail info only once after each Clear or ClearPostList.
	/// </summary>
	private bool		m_bFirstOpen = true;

	protected override void	InitWindow()
	{
		// ItemInfo
		m_RwdIcon = new CIcon2D[m_RwdPos.Length];
		for (int i = 0; i < m_RwdPos.Length; i++) {
			// The icon calls back into OnRewardIconClick, given here by method name.
			m_RwdIcon[i] = Global.WindowMgr.CreateIcon2D(m_RwdPos[i].gameObject, this, "OnRewardIconClick").GetComponent<CIcon2D>();
			m_RwdIcon[i].Data = i;
		}

		m_Grid.InitData(null);
		Clear();
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		
		if (bActive)
		{
			Clear();
			// Starting index 0 asks for the first page. Later pages start from GetLastIdx in
			// ScrollValueChange.
			Global.PostMgr.ReqPostList(0);
		}
		else {
			// On close, the mail count is requested again and the mail notice alarm is removed.
			Global.NetworkMgr.ReqPostCount();

			Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_NOTIC, true);
		}
	}

	public void		Clear()
	{
		m_Reward.SetActive(false);
		m_RecvTimeLabel.gameObject.SetActive(false);
		m_RemoveBtn.isEnabled = false;
		m_RecvBtn.isEnabled = false;
		m_SelectMailIdx = 0;

		m_SenderName.text = string.Empty;
		m_LifeTime.text = string.Empty;
		m_MailSubject.text = string.Empty;
		m_MailContents.text = string.Empty;
		m_bLastPage = false;

		m_bFirstOpen = true;
	}

	/// <summary>
	/// Unlike Clear, this empties the grid but leaves the reward panel's active state as it is.
	/// </summary>
	public void		ClearPostList()
	{
		m_Grid.ClearItem(true);
		m_RecvTimeLabel.gameObject.SetActive(false);
		m_RemoveBtn.isEnabled = false;
		m_RecvBtn.isEnabled = false;
		m_SelectMailIdx = 0;

		m_SenderName.text = string.Empty;
		m_LifeTime.text = string.Empty;
		m_MailSubject.text = string.Empty;
		m_MailContents.text = string.Empty;
		m_bLastPage = false;

		m_bFirstOpen = true;
	}

	public bool IsSelectIdx(long Idx)
	{
		// With nothing selected the result is false, even when Idx is 0.
		if (m_SelectMailIdx == 0)
			return false;

		if (Idx == m_SelectMailIdx)
		{
			return true;
		}

		return false;
	}

	public void AddMail(PacketDataDef.POST_LIST PData)
	{
		bool exist = false;
		// A mail whose index is already in the grid is skipped, so a page that is received again
		// adds no duplicate rows.
		for (int i = 0; i < m_Grid.MaxCellData; i++)
		{
			CMailData MailData = m_Grid.GetCellData(i) as CMailData;
			if (MailData.m_MailIdx == PData.Idx)
			{
				exist = true;
			}
		}
		if (!exist)
		{
			CMailData MailData = new CMailData();
			MailData.m_MailIdx = PData.Idx;
			MailData.m_bRead = PData.bRead;
			MailData.m_szSenderName = PData.szSenderName;
			MailData.m_szTitle = PData.szTitle;
			MailData.m_Type = PData.Type;
			m_Grid.AddItem(MailData, false);
		}
	}

	public void OpenPostCheck(long Idx)
	{
		m_Grid.UpdateAllCellData();
		// Only the first call after a clear requests info; later calls just refresh the cells.
		if (m_bFirstOpen)
		{
			m_bFirstOpen = false;
			Global.NetworkMgr.ReqPostInfo(Idx);
		}
	}

	public void OpenPost(long Idx)
	{
		m_Grid.UpdateAllCellData();
		Global.NetworkMgr.ReqPostInfo(Idx);
	}

	public void AnsDeletePost(long Idx)
	{
		// remove cell data from grid
		for (int i = 0; i < m_Grid.MaxCellData; i++)
		{
			CMailData MailData = m_Grid.GetCellData(i) as CMailData;
			if (MailData.m_MailIdx == Idx)
			{
				m_Grid.RemoveItem(MailData, false);
				break;
			}
		}

		// update all cell data
		m_Grid.UpdateAllCellData();

		// If the deleted mail is the one shown, the detail panel is emptied and both buttons are
		// disabled.
		if (m_SelectMailIdx == Idx)
		{
			m_Reward.SetActive(false);
			m_RemoveBtn.isEnabled = false;
			m_RecvBtn.isEnabled = false;
			m_SelectMailIdx = 0;

			m_SenderName.text = string.Empty;
			m_LifeTime.text = string.Empty;
			m_MailSubject.text = string.Empty;
			m_MailContents.text = string.Empty;
			m_RecvBtn.isEnabled = false;
		}
	}

	/// <summary>
	/// Runs as the confirm callback of OnBtnRemoveAll and acts only on yes. It requests info for
	/// the post manager's first index and sets RecvAll, so it runs at most once until RecvAll is
	/// reset elsewhere.
	/// </summary>
	void		ReqClearPostList(bool bResult)
	{
		if (bResult == false)
			return;

		if (!(Global.PostMgr.RecvAll))
		{
			long FirstIdx = Global.PostMgr.GetFirstIdx();
			if (FirstIdx > 0)
			{
				m_Grid.UpdateAllCellData();
				Global.NetworkMgr.ReqPostInfo(FirstIdx);

				Global.PostMgr.RecvAll = true;
			}
		}
	}
	
	public void ReqPostInfo(long iSelectIdx)
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL))
			return;

		// Reselecting the mail already shown sends no request.
		if (m_SelectMailIdx == iSelectIdx)
			return;

		Global.NetworkMgr.ReqPostInfo(iSelectIdx);
	}

	public void AnsPostInfo(PacketDataDef.POST_INFO info, PacketDataDef.POST_ITEM[] item, int iRwdNum)
	{
		m_RecvTimeLabel.gameObject.SetActive(true);
		Global.PostMgr.SetRead(info.Idx, 1);
		Global.ItemMgr.HideToolTip();

		m_SelectMailIdx = info.Idx;
		m_SenderName.text = info.szSenderName;
		m_MailSubject.text = info.szTitle;

		// Contents :(folderIdfor front field)/(text).   ex 118/Enter the grove of sorrows!
		m_MailContents.text = string.Empty;

		// Dungeon failure mails carry an id and text separated by a slash. They are shown as the
		// field's name text followed by that text.
		switch ((EPOST_TYPE)info.Type)
		{
			case EPOST_TYPE.INDUN_START_FAIL:
			case EPOST_TYPE.INDUN_CLEAR_FAIL:
			case EPOST_TYPE.INDUN_NEVER_ENTER:
			{
				int indexof = info.szContents.IndexOf("/");
				ushort indunId = 0;
				string file = string.Empty;
				// Without a slash, indunId stays 0 and file stays empty, so display depends on a
				// def existing for id 0.
				if (indexof != -1)
				{
					string fileID = info.szContents.Substring(0, indexof);
					indunId = ushort.Parse(fileID);
					file = info.szContents.Substring(indexof+1, info.szContents.Length-(indexof+1));
				}

				SIndunDEF? indunDef = Global.DataMgr.GetIndunDef(indunId);
				if (indunDef == null) break;

				// The field name is looked up through the dungeon def's Id, not through the parsed
				// id directly.
				SFieldDEF? def = Global.DataMgr.GetFieldDef(indunDef.Value.Id);
				if (def == null) break;

				m_MailContents.text = string.Format("{0} {1}", Global.DataMgr.GetNameText(def.Value.NameId), file);
			}
				break;
			default:
			{
				m_MailContents.text = info.szContents;
			}
				break;
		}

		// Set Life Time
		uint curTime = Global.PostMgr.GetLifeTime(info.Idx);
		// Example: 180000 s gives day 2 and remain 7200, so "3" plus the day text, rounded up.
		// 90000 s gives day 1, so it falls to hours, 25. 7000 s gives 1 hour, so minutes, 116.
		uint day = curTime/(24*3600);
		uint remain = curTime%(24*3600);
		uint display = 0;
		string strSubp = string.Empty;
		m_LifeTime.text = string.Empty;
		if (curTime > 0)
		{
			if (day > 1)
			{
				if (remain > 0)
					display = day+(uint)(1);
				else
					display = day;

				strSubp = Global.DataMgr.GetInterFaceText(858);	// day
			}
			else
			{
				day = curTime/(3600);
				if (day > 1)
				{
					display = day;
					strSubp = Global.DataMgr.GetInterFaceText(859);	// hour
				}
				else
				{
					display = curTime/(60);
					strSubp = Global.DataMgr.GetInterFaceText(860);	// min
				}
			}

			m_LifeTime.text = string.Format( "{0}{1}", display, strSubp);
		}
		
		// Receive stays disabled unless the mail has rewards, which is checked below.
		m_RemoveBtn.isEnabled = true;
		m_RecvBtn.isEnabled = false;

		for (int i = 0; i < m_Grid.MaxCellData; i++)
		{
			CMailData MailData = m_Grid.GetCellData(i) as CMailData;
			if (MailData.m_MailIdx == info.Idx)
			{
				MailData.m_bRead = info.Read;
			}
		}

		m_Grid.UpdateAllCellData();

		m_Reward.SetActive(false);
		// Every slot is reset first so icons from the previously shown mail do not linger.
		for (int i = 0; i < MAX_ATTACHITEM; ++i) {
			m_RwdIcon[i].gameObject.SetActive(false);
			m_PostItem[i] = null;
		}
		if (iRwdNum > 0)
		{
			m_Reward.SetActive(true);
			m_RecvBtn.isEnabled = true;
			// iRwdNum must not exceed MAX_ATTACHITEM or the length of item.
			for (int i = 0; i < iRwdNum; ++i)
			{
				m_PostItem[i] = item[i];
				m_RwdIcon[i].gameObject.SetActive(true);
				if (item[i].Type == (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM)
				{
					SItemDEF? itemData = Global.DataMgr.GetItemDef(item[i].ItemId);
					if (itemData != null)
					{
						m_RwdIcon[i].SetSprite(itemData.Value.IconId);
						m_RwdIcon[i].SetCount(string.Format("{0:n0}", item[i].Amount));
					}
					else
					{
						m_RwdIcon[i].SetDefaultSprite();
					}
				}
				else if (item[i].Type == (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_POINT)
				{
					Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)item[i].ItemId, m_RwdIcon[i]);
					m_RwdIcon[i].SetCount(string.Format("{0:n0}", item[i].Amount));
				}
				else if (item[i].Type == (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY)
				{
					SBootyDEF? bootyData = Global.DataMgr.GetBootyDef(item[i].ItemId);

					if (bootyData != null)
					{
						m_RwdIcon[i].SetSprite(bootyData.Value.IconId);
						m_RwdIcon[i].SetCount(string.Format("{0:n0}", item[i].Amount));
					}
				}
				else
				{
					m_RwdIcon[i].SetDefaultSprite();
					m_RwdIcon[i].SetCount(string.Empty);
				}
			}
		}
	}

	public void AnsGetPostItem(long Idx)
	{
		// After rewards are received, the icons and the panel are hidden and receive is disabled.
		for (int i = 0; i < MAX_ATTACHITEM; ++i) {
			m_RwdIcon[i].gameObject.SetActive(false);
		}

		m_Reward.SetActive(false);
		m_RecvBtn.isEnabled = false;
	}

	public void		OnRewardIconClick(CBaseIcon Icon)
	{
		// Data is the slot index stored in InitWindow.
		ShowToolTip((int)Icon.Data);
	}

	void		ShowToolTip(int iSelectBtn)
	{
		if (m_PostItem[iSelectBtn] == null)
			return;

		if (m_PostItem[iSelectBtn].Value.Type == (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM)
		{
			SItemDEF ? def = Global.DataMgr.GetItemDef(m_PostItem[iSelectBtn].Value.ItemId);
			if (def == null)
				return;

			Global.ItemMgr.ShowSimpleToolTip(def, false, 0f);
		}
		else if (m_PostItem[iSelectBtn].Value.Type == (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY)
		{
			SBootyDEF? bootyData = Global.DataMgr.GetBootyDef(m_PostItem[iSelectBtn].Value.ItemId);
			if (bootyData == null)
				return;

			Global.BootyMgr.ShowToolTip(bootyData);
		}
		else if (m_PostItem[iSelectBtn].Value.Type == (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_POINT)
		{
			CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_PostItem[iSelectBtn].Value.ItemId, (long)m_PostItem[iSelectBtn].Value.Amount);
		}
	}

	public void		OnBtnRemove()
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL))
			return;
		if (m_SelectMailIdx == 0)
			return;

		// The callback reads m_SelectMailIdx when the answer arrives, not when the box opens.
		Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(855), EMSG_BOX_STYLE.YES_NO, this,
			delegate (bool bResult) {
				if (bResult)
				{
					Global.NetworkMgr.ReqDeletePost(m_SelectMailIdx);
				}
			}
		);
	}

	public void		OnBtnRecv()
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL))
			return;
		if (m_SelectMailIdx == 0)
			return;

		Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(857), EMSG_BOX_STYLE.YES_NO, this,
			delegate (bool bResult) {
				if (bResult)
				{
					Global.NetworkMgr.ReqGetPostItem(m_SelectMailIdx);
				}
			}
		);
	}

	public void OnBtnRemoveAll()
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL))
			return;

		// The confirmation box is shown only when the grid holds entries. Its answer goes to
		// ReqClearPostList.
		if (m_Grid.MaxCellData > 0)
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(856), EMSG_BOX_STYLE.YES_NO, this, ReqClearPostList);
	}
	
	public void		SetReadAll()
	{
		// Marks every loaded cell as read on the client only. No request is sent.
		for (int i = 0; i < m_Grid.MaxCellData; i++)
		{
			CMailData MailData = m_Grid.GetCellData(i) as CMailData;
			MailData.m_bRead = 1;
		}

		m_Grid.UpdateAllCellData();
	}

	public void SetPostInfo(int PageSize, ushort ListNum)
	{
		// Example: PageSize 20 and ListNum 12 mark this as the last page. ListNum 20 leaves paging
		// open.
		if (ListNum < PageSize)
			m_bLastPage = true;
	}

	public void ScrollValueChange()
	{
		if (!(IsActive()))
			return;

		// A value of 1.0 is the bottom of the list. While the waiting window is showing, no new
		// page is requested.
		if (((m_Scroll).value >= (1.0f)) && (m_bLastPage == false))
		{
			if (!(Global.WindowMgr.WaitingWindow.IsActive()))
			{
				Global.PostMgr.ReqPostList(Global.PostMgr.GetLastIdx());
			}
		}
	}
}
