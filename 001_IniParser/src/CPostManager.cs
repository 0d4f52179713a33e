/*
 * Keeps a client-side list of mail entries and relays it to the mailbox window. Count and list
 * requests go to the network manager only while the mail net lock is not held. Entries are
 * appended by AddPost and found by post index with linear scans. ReSetUI, OpenFirstPost,
 * SetPostInfo and RemovePost touch the window only when it is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPostManager 
{
	private bool m_bNewNewPost;
	public bool NewPost
	{
		get{return m_bNewNewPost;}
		set{m_bNewNewPost = value;}
	}

	private bool m_bRecvAll;
	public bool RecvAll
	{
		get{return m_bRecvAll;}
		set{m_bRecvAll = value;}
	}

	private List<SPostInfo> m_PostList = new List<SPostInfo>();

	public void Init()
	{
		m_PostList.Clear();
	}

	/// <summary>
	/// Returns 0 when the list is empty; GetLastIdx does the same.
	/// </summary>
	public long GetFirstIdx()
	{
		if(0 < m_PostList.Count)
			return m_PostList[0].Info.Idx;

		return 0;
	}

	public long GetLastIdx()
	{
		if(0 < m_PostList.Count)
			return m_PostList[m_PostList.Count - 1].Info.Idx;

		return 0;
	}

	public void ReqPostCount()
	{
		// A held mail lock makes the request return silently, with no retry.
		if(Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL)) return;
		Global.NetworkMgr.ReqPostCount();
	}
	
	public void ReqPostList(long PostIdx)
	{
		if(Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL)) return;
		Global.NetworkMgr.ReqPostList(PostIdx);
		// The waiting window starts only when the request was actually sent, not when the lock
		// stopped it.
		Global.WindowMgr.WaitingWindow.Play(true, true);
	}

	public void AddPost(PacketDataDef.POST_LIST Info)
	{
		SPostInfo PostInfo = new SPostInfo();

		PostInfo.Info = Info;
		// RemoveTime starts as the server's LiftTime converted to float.
		PostInfo.RemoveTime = (float)Info.LiftTime;

		m_PostList.Add(PostInfo);
	}

	public void ReSetUI()
	{
		CMailBoxWindow Window = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
		if(null == Window)
			return;

		// Every stored entry is re-sent to the window, then the first entry in list order is
		// passed to OpenPostCheck.
		if(Window.IsActive())
		{
			// 정보를 보내온다
			for(int i=0; i<m_PostList.Count; ++i)
				Window.AddMail(m_PostList[i].Info);

			// 읽지 않은 첫 번째 메일을 읽게 한다.
			if(0 < m_PostList.Count)
				Window.OpenPostCheck(m_PostList[0].Info.Idx);
		}
	}

	public void OpenFirstPost()
	{
		CMailBoxWindow Window = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
		if(null == Window)
			return;

		// 첫 번째 메일을 읽게 한다.
		if(0 < m_PostList.Count)
			Window.OpenPost(m_PostList[0].Info.Idx);
	}

	public void SetPostInfo(int PageSize, ushort ListNum)
	{
		CMailBoxWindow Window = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
		if(null == Window)
			return;

		if(Window.IsActive())
		{
			Window.SetPostInfo(PageSize, ListNum);
		}
	}

	public void RemovePost(long PostIdx)
	{
		// Only the first entry with a matching index is removed, and the loop stops right after so
		// the shifted list is not walked further.
		for(int i=0; i<m_PostList.Count; ++i)
		{
			if(m_PostList[i].Info.Idx == PostIdx)
			{
				// 리스트에서 지운다.
				m_PostList.Remove(m_PostList[i]);
				break;
			}
		}

		// UI 처리
		CMailBoxWindow Window = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
		// The window is told to delete the post even when no list entry matched.
		if(null != Window && Window.IsActive())
			Window.AnsDeletePost(PostIdx);
	}

	public uint GetLifeTime(long PostIdx)
	{
		for(int i=0; i<m_PostList.Count; ++i)
		{
			if(m_PostList[i].Info.Idx == PostIdx)
			{
				// A LiftTime below Time.time gives a negative value, which is reported as 0.
				var Remain = m_PostList[i].Info.LiftTime - Time.time;
				return Remain > 0 ? (uint)Remain : 0u;
			}
		}
		// An index not in the list also yields 0.
		return 0;
	}

	public void SetRead(long PostIdx, byte bRead = 1)
	{
		for(int i=0; i<m_PostList.Count; ++i)
		{
			if(m_PostList[i].Info.Idx == PostIdx)
			{
				// The entry is rebuilt and stored back into slot i, copying Info and RemoveTime so
				// that only bRead changes.
				SPostInfo Temp = new SPostInfo();
				Temp.Info = m_PostList[i].Info;
				Temp.Info.bRead = bRead;
				Temp.RemoveTime = m_PostList[i].RemoveTime;

				m_PostList[i] = Temp;
				return;
			}
		}
	}
}
