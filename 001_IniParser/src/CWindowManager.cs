/*
 * Keeps one instance of each UI window, keyed by window ID, and a stack of what is on screen so
 * the back button can close the newest window or popup first. Windows are loaded on first request
 * under the UI root that matches their ID range, and are then shown, hidden or destroyed through
 * that cache. Windows that implement IMark are also listed so that MarkCollect can forward to
 * them. Message boxes, number boxes and effect windows are created fresh under the popup root on
 * each call and are not cached. A re-entry flag and a saved camera event mask are the only other
 * shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



// 누군가는 창 관리를 해주어야 되니까 만든 스크립트
// 창간에 이벤트레이션은 안됨.
// BackUp 메뉴가 나오면
// Stack 에 넣는다.
// Close
// 하면서 마지막 녀석을 뺀다.
public class CWindowManager : IMark
{
	/// <summary>
	/// One back-stack slot: the window ID plus the window object, which may be null when the caller
	/// passes none.
	/// </summary>
	public struct SDisplayStackPopup
	{
		public EWINDOW_ID	WinID;
		public CWindow		Windows;
	};

	/// <summary>
	/// A class rather than a struct, so the entry returned by Peek() is a reference;
	/// AddDisplayPopup can then attach a popup stack to the top entry in place.
	/// </summary>
	public class SDisplayStack
	{
		public SDisplayStackPopup				Win;
		public Stack<SDisplayStackPopup>	Popups;
	};

	private	CWindowRoot								m_WindowRoot			= null;
	private CPopUpRoot								m_PopUpRoot				= null;
	private	CNameCardRoot							m_NameCardRoot			= null;

	/// <summary>
	/// Cache of loaded windows, at most one per ID; the first registration of an ID wins and later
	/// ones are ignored.
	/// </summary>
	private Dictionary<EWINDOW_ID, CWindow>			m_Windows				= new Dictionary<EWINDOW_ID, CWindow>();
	/// <summary>
	/// Subset of the cached windows that implement IMark; entries are added when a window is cached
	/// and removed in DestroyDynamicWindow.
	/// </summary>
	private List<IMark>								m_MarkWindows			= new List<IMark>();

	/// <summary>
	/// Each entry is a window with its own popup stack; back handling closes that entry's popups,
	/// newest first, before the window itself.
	/// </summary>
	private Stack<SDisplayStack>					m_DisplayStack			= new Stack<SDisplayStack>();
	private	CWaitingWindow							m_WaitingWindow			= null;

	/// <summary>
	/// Popup counter changed only through IncPopupCount and DecPopupCount.
	/// </summary>
	private int										m_ShowPopupWindow		= 0;
	/// <summary>
	/// Re-entry guard: set while a HideSystemWindow pass runs, so a nested call made while windows
	/// close returns at once.
	/// </summary>
	private bool									m_bSystemUIHide			= false;
	private int										m_nScreenModeIndex		= 0;

	/// <summary>
	/// Zero means nothing is saved; UIEventBlockAll uses it to keep the original camera mask across
	/// repeated blocks.
	/// </summary>
	private LayerMask								m_BackupLayerMask		= (LayerMask)0;

	public void	ClearDisplayStack()
	{
		m_DisplayStack.Clear();
	}

	/// <summary>
	/// Pushes a new top-level entry with no popups yet; the popup stack is created lazily by
	/// AddDisplayPopup.
	/// </summary>
	public void AddDisplayWindow(EWINDOW_ID id,CWindow win = null)
	{
		SDisplayStack		Stack = new SDisplayStack();
		Stack.Win.WinID		= id;
		Stack.Win.Windows	= win;
		Stack.Popups		= null;

		m_DisplayStack.Push(Stack);
	}

	/// <summary>
	/// With an empty stack there is no window to attach to, so the popup becomes a top-level window
	/// entry instead.
	/// </summary>
	public void AddDisplayPopup(EWINDOW_ID id, CWindow win = null)
	{
		if(m_DisplayStack.Count==0)
		{
			AddDisplayWindow(id, win);
			return;
		}

		// Popups always belong to the current top window entry, never to an earlier one.
		SDisplayStack	WinStack = m_DisplayStack.Peek();

		if(WinStack.Popups == null)
			WinStack.Popups	= new Stack<SDisplayStackPopup>();

		SDisplayStackPopup	Popup;

		Popup.WinID = id;
		Popup.Windows = win;
		WinStack.Popups.Push(Popup);
	}

	/// <summary>
	/// Drops the whole top entry, including any popups still stacked on it.
	/// </summary>
	public void RemoveDisplayStack()
	{
		if(m_DisplayStack.Count == 0)
		{
			Debug.LogWarning("Check count == 0");
			return;
		}

		m_DisplayStack.Pop();
	}

	/// <summary>
	/// Back-button handler: returns true only when the stack is empty, false in every other case.
	/// Each call handles one step, either the newest popup of the top entry or the top window
	/// itself. Whether the entry is popped and the window hidden or destroyed depends on the ID
	/// range; destroying usually happens only when isAndroidBackBtn is true.
	/// </summary>
	public bool PopDisplayStack(bool isAndroidBackBtn)
	{
		// While the waiting window is active, back presses are swallowed and nothing is popped.
		if(m_WaitingWindow != null && m_WaitingWindow.IsActive())
		{
			return false;
		}

		// True tells the caller there is nothing left to close.
		if(m_DisplayStack.Count == 0)
		{
			return true;
		}

		CWindowManager.SDisplayStack	Stack = m_DisplayStack.Peek();

		// Popups are closed before their owning window, so the window entry is only handled once
		// its popup stack is null or empty.
		if(Stack.Popups == null || (Stack.Popups != null && Stack.Popups.Count == 0))
		{
			// IDs above Max are outside the cached window ranges; of these, only MsgBox is handled
			// here, and any other such ID only logs an error.
			if(Stack.Win.WinID > EWINDOW_ID.Max)
			{
				switch(Stack.Win.WinID)
				{
				// The message box entry is popped first; its own back handler runs only for a real
				// back-button press.
				case EWINDOW_ID.MsgBox:		
					m_DisplayStack.Pop();
					if(Stack.Win.Windows != null)
					{
						if(isAndroidBackBtn)
						{
							Stack.Win.Windows.AndroidBackBtn();
						}
					}
					else
					{
						Debug.LogWarning("Window == null");
					}
					break;

				default:
					Debug.LogError("PDS Out of Range");
					break;
				}
			}
			else if((Stack.Win.WinID > EWINDOW_ID.Base_UI_Begin && Stack.Win.WinID < EWINDOW_ID.Base_UI_End)
				|| Stack.Win.WinID == EWINDOW_ID.MsgBox)
			{
				// Range checks are strict on both ends, so the Begin and End markers themselves
				// never match.
				switch(Stack.Win.WinID)
				{
				// The map is popped whatever the input; it is asked to handle back only when the
				// minimap is not in Short mode.
				case	EWINDOW_ID.MapWindow:
					{
						m_DisplayStack.Pop();
						if(Global.MiniMap.MinimapMode != EMinimpMode.Short)
						{
							CMapWindow	ActiveWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
							if(ActiveWindow!=null)
							{
								ActiveWindow.AndroidBackBtn();
							}
						}
					}
					break;

				// Other base windows are only hidden, and this branch does not pop their stack
				// entry.
				default:
					HideWindow(Stack.Win.WinID);
					break;
				}
			}
			else if(Stack.Win.WinID > EWINDOW_ID.System_UI_Begin && Stack.Win.WinID < EWINDOW_ID.System_UI_End)
			{
				CHeroMenuWindow hmw;
				CDungeonReadyWindow drw;

				switch (Stack.Win.WinID)
				{
				// The hero menu entry is popped only when its own back handler returns true,
				// letting the window consume the press, for example to close an inner page first.
				case EWINDOW_ID.HeroMenuWindow:
					hmw = GetActiveWindow<CHeroMenuWindow>(Stack.Win.WinID);
					if(hmw != null)
					{
						if(isAndroidBackBtn	&& hmw.BackBtnAndroid())
						{
							m_DisplayStack.Pop();
						}
					}
					else
					{
						Debug.LogWarning("Window == null");
					}
					break;
				// The dungeon ready entry is always popped; the window is notified only on a real
				// back press.
				case EWINDOW_ID.DungeonReadyWindow:
					drw = GetActiveWindow<CDungeonReadyWindow>(Stack.Win.WinID);
					if(drw != null && isAndroidBackBtn)
					{
						drw.AndroidBackBtn();
					}
					m_DisplayStack.Pop();
					break;
				// Other system windows are popped; they are destroyed, rather than hidden, only on
				// a real back press.
				default:
					m_DisplayStack.Pop();
					if (isAndroidBackBtn)
					{
						DestroyDynamicWindow(Stack.Win.WinID);
					}
					break;
				};

			}
			else
			{
				// Windows from any other range follow the same rule: always popped, destroyed only
				// on a real back press.
				m_DisplayStack.Pop();
				if (isAndroidBackBtn)
				{
					DestroyDynamicWindow(Stack.Win.WinID);
				}
			}
		}
		else
		{
			// The popup is removed from the stack before it is closed, so a popup that is only
			// hidden is not closed again by the next back press.
			SDisplayStackPopup	Popup = Stack.Popups.Pop();

			// Popups above Max are not cached windows, so their own back handler is called
			// directly when one is available.
			if (Popup.WinID > EWINDOW_ID.Max)
			{
				if(isAndroidBackBtn && Popup.Windows !=null)
				{
					Popup.Windows.AndroidBackBtn();
				}
			}
			else if (Popup.WinID > EWINDOW_ID.PopUp_System_UI_Begin && Popup.WinID < EWINDOW_ID.PopUp_System_UI_End)
			{
				// Item and character info popups are destroyed and reloaded next time; other
				// system popups are only hidden and stay cached.
				switch (Popup.WinID)
				{
				case EWINDOW_ID.ItemInfoWindow:		// 재료 설명창
				case EWINDOW_ID.CharacterInfoWindow:
					if (isAndroidBackBtn)
					{
						DestroyDynamicWindow(Popup.WinID);
					}
					break;

				default:
					if (isAndroidBackBtn)
					{
						HideWindow(Popup.WinID);
					}
				break;
				}
			}
			else
			{
				// Popups from other ranges are destroyed even when the call is not a real back
				// press.
				DestroyDynamicWindow(Popup.WinID);
			}
		}

		// Reached after any single pop or hide; the stack may still hold entries.
		return false;
	}

	/// <summary>
	/// Forgets every cached window without destroying its GameObject.
	/// </summary>
	public void	ClearWindowID()
	{
		m_Windows.Clear();
		m_MarkWindows.Clear();
	}

	public CWindowRoot Win_Root
	{
		get { return m_WindowRoot; }
		set { m_WindowRoot = value; }
	}

	public CPopUpRoot PopUp_Root
	{
		get { return m_PopUpRoot; }
		set { m_PopUpRoot = value; }
	}

	public CNameCardRoot NameCard_Root
	{
		get { return m_NameCardRoot; }
		set { m_NameCardRoot = value; }
	}

	public CWaitingWindow WaitingWindow
	{
		get { return m_WaitingWindow; }
		set { m_WaitingWindow = value; }
	}


	/// <summary>
	/// Registers a window that was created elsewhere; a duplicate ID is ignored, so the earlier
	/// window stays.
	/// </summary>
	public void AddWindows(EWINDOW_ID ID, CWindow Win)
	{
		if (!m_Windows.ContainsKey(ID))
		{
			m_Windows.Add(ID, Win);

			IMark	mark = Win as IMark;

			if(mark!=null)
			{
				m_MarkWindows.Add(mark);
			}
		}
	}

	/// <summary>
	/// Creates the window active if it is not yet loaded.
	/// </summary>
	public T GetDynamicWindow<T>(EWINDOW_ID ID) where T : CWindow
	{
		return GetDynamicWindow<T>(ID, true);
	}

	/// <summary>
	/// Returns the cached window if there is one, otherwise loads it under the root for its ID
	/// range and caches it. bActive is applied only when the window is first loaded; a cached
	/// window keeps its current state. An ID outside every range, or a failed load, returns null.
	/// </summary>
	public T GetDynamicWindow<T>(EWINDOW_ID ID, bool bActive) where T : CWindow
	{
		// The 'as T' cast yields null when the cached window is of another type, and nothing new
		// is loaded in that case.
		if (m_Windows.ContainsKey(ID))
		{
			return m_Windows[ID] as T;
		}

		GameObject go = null;

		// The range picks the parent root; both popup ranges load under the same popup UI root.
		if (ID > EWINDOW_ID.Main_UI_Begin && ID < EWINDOW_ID.Main_UI_End)
		{
			go = Global.ResMgr.LoadWindow(ID, Win_Root.m_MainUIRoot) as GameObject;
		}
		else if (ID > EWINDOW_ID.Base_UI_Begin && ID < EWINDOW_ID.Base_UI_End)
		{
			go = Global.ResMgr.LoadWindow(ID, Win_Root.m_BaseUIRoot) as GameObject;
		}
		else if (ID > EWINDOW_ID.System_UI_Begin && ID < EWINDOW_ID.System_UI_End)
		{
			go = Global.ResMgr.LoadWindow(ID, Win_Root.m_SystemUIRoot) as GameObject;
		}
		else if (ID > EWINDOW_ID.PopUp_Base_UI_Begin && ID < EWINDOW_ID.PopUp_Base_UI_End)		//popup는 먼저만들어졋으면 사용	한번만로딩
		{
			go = Global.ResMgr.LoadWindow(ID, PopUp_Root.m_PopUpUI) as GameObject;
		}
		else if(ID > EWINDOW_ID.PopUp_System_UI_Begin && ID < EWINDOW_ID.PopUp_System_UI_End)
		{
			go = Global.ResMgr.LoadWindow(ID, PopUp_Root.m_PopUpUI) as GameObject;
		}

		if (go == null)
		{
			return null;
		}

		// The window is cached only when the loaded object carries a T component.
		T result = go.GetComponent<T>();

		if (result != null)
		{
			m_Windows.Add(ID, result);
			result.SetActiveWindow(bActive);

			IMark	mark = result as IMark;

			if(mark!=null)
			{
				m_MarkWindows.Add(mark);
			}
		}
		return result;
	}

	public T GetActiveWindow<T>(EWINDOW_ID ID) where T : CWindow
	{
		if (m_Windows.ContainsKey(ID))
		{
			return m_Windows[ID] as T;
		}
		else
			return null;
	}


	/// <summary>
	/// Removes the window from the IMark list before destroying its GameObject, and drops the ID
	/// from the cache even when the stored entry is null, so the next GetDynamicWindow loads it
	/// again.
	/// </summary>
	public void DestroyDynamicWindow(EWINDOW_ID ID)
	{
		if (!m_Windows.ContainsKey(ID))
		{
			return;
		}

		if (m_Windows[ID] != null)
		{
			IMark	mark = m_Windows[ID] as IMark;

			if(mark!=null)
			{
				m_MarkWindows.Remove(mark);
			}

			GameObject.Destroy(m_Windows[ID].gameObject);
		}

		m_Windows.Remove(ID);
	}

	/// <summary>
	/// With bCreate false an unloaded window stays unloaded; SetActiveWindow(true) is called only
	/// when the window is not already active.
	/// </summary>
	public void ShowWindow(EWINDOW_ID ID, bool bCreate = true)
	{
		CWindow window = GetActiveWindow<CWindow>(ID);

		if(bCreate && window == null)
		{
			window = GetDynamicWindow<CWindow>(ID);
		}

		if (window != null && !window.IsActive())
		{
			window.SetActiveWindow(true);
		}
	}

	/// <summary>
	/// Differs from ShowWindow in calling SetActiveWindow(true) even on an already active window,
	/// so activation logic runs again.
	/// </summary>
	public void ActiveWindow(EWINDOW_ID ID, bool bCreate = true)
	{
		CWindow window = GetActiveWindow<CWindow>(ID);

		if (bCreate && window == null)
		{
			window = GetDynamicWindow<CWindow>(ID);
		}

		if (window != null)
		{
			window.SetActiveWindow(true);
		}
	}

	/// <summary>
	/// A window that is not loaded is ignored; nothing is created.
	/// </summary>
	public void HideWindow(EWINDOW_ID ID)
	{
		CWindow window = GetActiveWindow<CWindow>(ID);
		if (window != null)
		{
			window.SetActiveWindow(false);
		}
	}

	/// <summary>
	/// Hides every cached window whose ID lies in 0 to Max-1, except CharacterInfoWindow and any ID
	/// listed in caller. It then hides the name card root and the minimap.
	/// </summary>
	public void HideWindowAll(EWINDOW_ID[] caller = null)
	{
		int 		nWindowStart = 0;
		// Max is exclusive, so popup and message IDs above it are never touched here.
		int			nWindowEnd = (int)EWINDOW_ID.Max;

		for (int i = nWindowStart; i < nWindowEnd; i++)
		{
			// CharacterInfoWindow is never hidden by this loop, whatever caller holds.
			if(i == (int)EWINDOW_ID.CharacterInfoWindow)
			{
				continue;
			}

			if (caller != null)
			{
				bool bContinue = true;
				for (int j = 0; j < caller.Length; j++)
				{
					if ((int)caller[j] == i)
					{
						bContinue = false;
						break;
					}
				}

				if (bContinue == false)
				{
					continue;
				}
			}
			
			CWindow window = GetActiveWindow<CWindow>((EWINDOW_ID)i);
			if (window != null && window.IsActive() == true)
			{
				window.SetActiveWindow(false);
			}
		}

		NameCard_Root.gameObject.SetActive(false);

		if (Global.MiniMap != null)
		{
			if (Global.MiniMap.gameObject.activeSelf)
			{
				Global.MiniMap.gameObject.SetActive(false);
			}
		}

		// With the debug flag set, the debug window's GameObject is switched back on directly
		// after the loop, even if the loop has just hidden it.
		if (Global.GameMgr.m_DebugWindow)
		{
			CWindow window = Global.WindowMgr.GetActiveWindow<CDebugWindow>(EWINDOW_ID.DebugWindow);
			if(window!=null)
			{
				window.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Loads the hero state window inactive if needed, then builds the hero model from the current
	/// hero's gender, race, class, face and hair values.
	/// </summary>
	public void InitBaseWindow()
	{
		CWindow window = GetActiveWindow<CWindow>(EWINDOW_ID.HeroStateWindow);
		if (window == null)
			window = GetDynamicWindow<CWindow>(EWINDOW_ID.HeroStateWindow, false);

		Global.ViewCharacter.CreateHeroModel((ECHARACTER_GENDER)Global.HERO.ObjectInfo.m_Gender,
														(ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race,
														(ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class,
														(UInt16)Global.HERO.ObjectInfo.m_Face,
														(UInt16)Global.HERO.ObjectInfo.m_Hair);
	}

	// 미니맵,캐릭터시트,퀵슬롯,NPC대화,체인지인벤토리,
	public void ShowBaseWindow()
	{
		// Windows are created on first show, in the order listed.
		ShowWindow(EWINDOW_ID.MapWindow, true);
		ShowWindow(EWINDOW_ID.HeroStateWindow, true);
		ShowWindow(EWINDOW_ID.BottomWindow, true);
		ShowWindow(EWINDOW_ID.SystemMsgWindow, true);
		ShowWindow(EWINDOW_ID.RightTopWindow, true);
		ShowWindow(EWINDOW_ID.LeftQuestWindow, true);

		// In quick battle mode the system menu and inventory are not shown, and not loaded if they
		// are absent.
		if (false == CSystemMenuWindow.s_bQuickBattleMode)
		{
			ShowWindow(EWINDOW_ID.SystemMenuWindow, true);
			ShowWindow(EWINDOW_ID.InventoryWindow, true);
		}

		ShowWindow(EWINDOW_ID.ChatWindow, true);

		// bCreate false: the NPC window is shown only if it was already loaded.
		ShowWindow(EWINDOW_ID.NpcWindow, false);
		// The notice windows are preloaded inactive, so the check below can show the list without
		// a first-load delay.
		GetDynamicWindow<CWindow>(EWINDOW_ID.NoticeWindow, false);
		GetDynamicWindow<CWindow>(EWINDOW_ID.NoticeListWindow, false);

		if( Global.NoticeMgr.IsShowNoticeAlarms() )
		{
			ShowWindow(EWINDOW_ID.NoticeListWindow, true);
			Global.NoticeMgr.UpdateNoticeAlarm();
		}

		if(Global.RestExpMgr.IsWillRecv())
		{
			Global.RestExpMgr.ShowRestExpUI(CRestExpWindow.ERESTEXP_UI_STATE.ERESTEXP_UI_STATE_REQ
				, Global.RestExpMgr.GetRestExp());
		}

		if (Global.MiniMap != null)
		{
			if (!Global.MiniMap.gameObject.activeSelf)
			{
				Global.MiniMap.gameObject.SetActive(true);
			}
		}

		if (Global.InDungeonMgr.IsMatching == true)
		{
			CDungeonReadyWindow win = GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.DungeonReadyWindow);
			if(win!=null)
			{
				win.SetActiveWindow(true);
			}
		}

		// The name card root is turned back on here; HideWindowAll turns it off, while
		// HideBaseWindow leaves it unchanged.
		NameCard_Root.gameObject.SetActive(true);
	}

	// 미니맵,캐릭터시트,퀵슬롯,NPC대화,체인지인벤토리,
	public void HideBaseWindow()
	{
		// Hides the same set as ShowBaseWindow plus the notice and director windows; the system
		// menu and inventory are hidden even in quick battle mode.
		HideWindow(EWINDOW_ID.MapWindow);
		HideWindow(EWINDOW_ID.HeroStateWindow);
		HideWindow(EWINDOW_ID.BottomWindow);
		HideWindow(EWINDOW_ID.SystemMsgWindow);
		HideWindow(EWINDOW_ID.RightTopWindow);
		HideWindow(EWINDOW_ID.LeftQuestWindow);
		HideWindow(EWINDOW_ID.SystemMenuWindow);
		HideWindow(EWINDOW_ID.InventoryWindow);
		HideWindow(EWINDOW_ID.NpcWindow);
		HideWindow(EWINDOW_ID.NoticeWindow);
		HideWindow(EWINDOW_ID.NoticeListWindow);
		HideWindow(EWINDOW_ID.ChatWindow);
		HideWindow(EWINDOW_ID.DirectorWindow);

		if (Global.MiniMap != null)
		{
			if (Global.MiniMap.gameObject.activeSelf)
			{
				Global.MiniMap.gameObject.SetActive(false);
			}
		}
	}

	public void HideSystemWindow()
	{
		HideSystemWindow (null);
	}

	/// <summary>
	/// Hides every active system window and system popup except caller, then closes the map (unless
	/// it is caller) and the chat window. The guard flag stops nested calls made while windows
	/// close from starting a second pass.
	/// </summary>
	public void HideSystemWindow(CWindow caller)
	{
		if(m_bSystemUIHide)
		{
			return;
		}

		m_bSystemUIHide = true;

		//System
		for (int i = (int)EWINDOW_ID.System_UI_Begin + 1; i < (int)EWINDOW_ID.System_UI_End; ++i)
		{
			// The loops start at Begin + 1 and stop before End, covering only IDs strictly inside
			// each range.
			CWindow	window = GetActiveWindow<CWindow>((EWINDOW_ID)i);
			if (window != null && window != caller && window.IsActive() == true)
			{
				window.SetActiveWindow(false);
			}
		}

		// 윈도간 SEPERATOR
		for (int i = (int)EWINDOW_ID.PopUp_System_UI_Begin + 1; i < (int)EWINDOW_ID.PopUp_System_UI_End; ++i)
		{
			CWindow	window = GetActiveWindow<CWindow>((EWINDOW_ID)i);
			if (window != null && window != caller && window.IsActive() == true)
			{
				window.SetActiveWindow(false);
			}
		}

		// The map is closed through Close(false) rather than hidden.
		CMapWindow map = GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
		if(map !=null && map != caller && map.IsActive()==true)
		{
			map.Close(false);
		}

		// Chat is closed whenever it is loaded, even if it is the caller or already inactive.
		CChatWindow chat = GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
		if(chat != null)
		{
			chat.Close();
		}

		// Cleared at the end so the next top-level call runs again.
		m_bSystemUIHide = false;
	}	//	HideSystemWindow

	/// <summary>
	/// Same pass as HideSystemWindow, except that every ID in caller is spared. A null caller
	/// spares nothing in the loops but leaves the map open, because the map is only closed when an
	/// array is passed that does not list MapWindow.
	/// </summary>
	public void HideSystemWindowbyArray(EWINDOW_ID[] caller)
	{
		if(m_bSystemUIHide)
		{
			return;
		}

		m_bSystemUIHide = true;

		//System
		for (int i = (int)EWINDOW_ID.System_UI_Begin + 1; i < (int)EWINDOW_ID.System_UI_End; ++i)
		{
			if(caller != null)
			{
				bool	bContinue = true;

				for(int j = 0; j < caller.Length; ++j)
				{
					if((int)caller[j] == i)
					{
						bContinue = false;
						break;
					}
				}

				if(bContinue == false)
				{
					continue;
				}
			}

			CWindow	window = GetActiveWindow<CWindow>((EWINDOW_ID)i);
			if (window != null && window.IsActive() == true)
			{
				window.SetActiveWindow(false);
			}
		}

		// 윈도간 SEPERATOR
		for (int i = (int)EWINDOW_ID.PopUp_System_UI_Begin + 1; i < (int)EWINDOW_ID.PopUp_System_UI_End; ++i)
		{
			if(caller != null)
			{
				bool	bContinue = true;

				for(int j = 0; j < caller.Length; ++j)
				{
					if((int)caller[j] == i)
					{
						bContinue = false;
						break;
					}
				}

				if(bContinue == false)
				{
					continue;
				}
			}

			CWindow	window = GetActiveWindow<CWindow>((EWINDOW_ID)i);
			if (window != null && window.IsActive() == true)
			{
				window.SetActiveWindow(false);
			}
		}

		if(caller != null)
		{
			bool	bContinue = true;

			for(int j = 0; j < caller.Length; ++j)
			{
				if(caller[j] == EWINDOW_ID.MapWindow )
				{
					bContinue = false;
					break;
				}
			}

			// Reached only with a non-null caller; bContinue is false when MapWindow is in the
			// array.
			CMapWindow map = GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
			if(map !=null && bContinue && map.IsActive()==true)
			{
				map.Close(false);
			}
		}

		// Chat is closed in every case, even when ChatWindow is listed in caller.
		CChatWindow chat = GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
		if(chat != null)
		{
			chat.Close();
		}

		m_bSystemUIHide = false;
	}	//	HideSystemWindowbyArray

	/// <summary>
	/// A window that is not loaded counts as inactive.
	/// </summary>
	public bool IsActiveWindow(EWINDOW_ID ID)
	{
		CWindow win = GetActiveWindow<CWindow>(ID);
		if (win != null)
		{
			return win.IsActive();
		}

		return false;
	}

	/// <summary>
	/// Each CreateIcon variant takes a different prefab from the window root and passes it to
	/// MakeIcon, so all of them share its null and event rules.
	/// </summary>
	public GameObject CreateIcon(GameObject parent, MonoBehaviour Event, string methodName)
	{
		GameObject go = Win_Root.m_Icon_Prefab;			// 액티브가 꺼진 원본.비활성오브젝트
		go = MakeIcon(go,parent, Event, methodName);
		return go;
	}

	public GameObject CreateIcon2D(GameObject parent, MonoBehaviour Event = null, string methodName = null)
	{
		GameObject go = Win_Root.m_Icon2D_Prefab;
		go = MakeIcon(go,parent, Event, methodName);
		return go;
	}

	public GameObject CreateIconEx(GameObject parent, MonoBehaviour Event, string methodName)
	{
		GameObject go = Win_Root.m_IconEx_Prefab;
		go = MakeIcon(go,parent, Event, methodName);
		return go;
	}

	public GameObject CreateIconEx2D(GameObject parent, MonoBehaviour Event, string methodName)
	{
		GameObject go = Win_Root.m_IconEx2D_Prefab;
		go = MakeIcon(go,parent, Event, methodName);
		return go;
	}

	public GameObject CreateItemIcon(GameObject parent, MonoBehaviour Event, string methodName)
	{
		GameObject go = Win_Root.m_ItemIcon_Prefab;
		go = MakeIcon(go,parent, Event, methodName);
		return go;
	}

	public GameObject CreateItemIcon2D(GameObject parent, MonoBehaviour Event = null, string methodName = null)
	{
		GameObject go = Win_Root.m_ItemIcon2D_Prefab;
		go = MakeIcon(go,parent, Event, methodName);
		return go;
	}

	public GameObject CreateBuffIcon(GameObject parent, MonoBehaviour Event, string methodName)
	{
		GameObject go = Win_Root.m_BuffIcon_Prefab;
		go = MakeIcon(go,parent, Event, methodName);
		return go;
	}

	public GameObject CreateBuffIcon2D(GameObject parent, MonoBehaviour Event, string methodName)
	{
		GameObject go = Win_Root.m_BuffIcon2D_Prefab;
		go = MakeIcon(go,parent, Event, methodName);
		return go;
	}

	/// <summary>
	/// Instantiates the prefab under parent, sets the new subtree to the parent's layer and wires
	/// the click event. It returns null when the prefab is null.
	/// </summary>
	public GameObject MakeIcon(GameObject GO,GameObject parent, MonoBehaviour Event, string methodName)
	{
		if (GO != null)
		{
			GO = NGUITools.AddChild(parent, GO);
			// The copy may carry the prefab's layer; the parent's layer is applied so the UI
			// camera that draws the parent also draws and hits the icon.
			NGUITools.SetChildLayer(parent.transform,parent.layer);
			CreateIconEventDelegate(GO, Event, methodName);

			CBaseIcon bi = GO.GetComponent<CBaseIcon>();
			if(bi!=null && Event != null)
			{
				// A click sound is set only when there is an event target, so icons that cannot be
				// clicked stay silent.
				bi.SetSound(9003, UIABPlaySound.Trigger.OnClick);
			}

			return GO;
		}
		return null;
	}

	/// <summary>
	/// Adds a click handler to the icon's UIButton that calls methodName on Event. Icons without a
	/// UIButton, or calls with a null Event, get no handler.
	/// </summary>
	private void CreateIconEventDelegate(GameObject IconGO, MonoBehaviour Event, string methodName)
	{
		if(null == IconGO.GetComponent<UIButton>())		return;

		if (IconGO != null && Event != null)
		{
			// A null name falls back to OnIconClick on the target.
			if(methodName == null)
				methodName = "OnIconClick";

			EventDelegate EventDelegate01 = new EventDelegate(Event, methodName);
			// The icon's CBaseIcon is bound as the first argument, so the target method must take
			// a CBaseIcon as its first parameter.
			EventDelegate01.parameters[0] = Global.WindowMgr.MakeParameter(IconGO.GetComponent<CBaseIcon>(), typeof(CBaseIcon));
			EventDelegate.Add(IconGO.GetComponent<UIButton>().onClick, EventDelegate01);
		}
	}

	/// <summary>
	/// Builds an NGUI delegate argument holding a fixed object and the type the target method
	/// expects.
	/// </summary>
	public EventDelegate.Parameter MakeParameter(UnityEngine.Object Value, System.Type Type)
	{
		EventDelegate.Parameter parameter = new EventDelegate.Parameter();
		parameter.obj = Value;
		parameter.expectedType = Type;
		return parameter;
	}

	/// <summary>
	/// Each call instantiates a new box under the popup UI root; Initialization runs before the box
	/// is filled with text and callbacks.
	/// </summary>
	public CMsgBoxCustom CreateMsgBoxCustom(string BoxText, string YesText, string NoText, MsgBoxEvent BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBoxCustom_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBoxCustom msg = go.GetComponent<CMsgBoxCustom>();
			msg.Initialization();
			msg.CreateMsgBox(BoxText, YesText, NoText, BoxEvent);
			return msg;
		}
		return null;
	}

	public CMsgBox CreateMsgBox(string BoxText, EMSG_BOX_STYLE BoxStyle, CWindow Parent, MsgBoxEvent BoxEvent = null)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBox_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBox msg = go.GetComponent<CMsgBox>();
			msg.Initialization();
			msg.CreateMsgBox(BoxText, BoxStyle, BoxEvent);
			if (Parent != null)
			{
				// Registering with the parent window links the box to it; with a null Parent the
				// box stands alone.
				Parent.AddBox(msg);
			}
			return msg;
		}
		return null;
	}

	public CMsgBoxTime CreateMsgBoxTime(string BoxText, float CoolTime, CWindow Parent, Action<bool> BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBoxTime_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBoxTime msg = go.GetComponent<CMsgBoxTime>();
			msg.Initialization();
			msg.CreateMsgBoxTime(BoxText, CoolTime, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(msg);
			}
			return msg;
		}
		return null;
	}

	public CMsgBox3Btn CreateMsgBox3Btn(string boxText, string leftText, string centerText, string rightText, CWindow Parent, Action<CMsgBox3Btn.EResult> BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBox3Btn_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBox3Btn msg = go.GetComponent<CMsgBox3Btn>();
			msg.Initialization();
			msg.CreateMsgBox(boxText, leftText, centerText, rightText, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(msg);
			}
			return msg;
		}
		return null;
	}

	public CMsgBox3Btn CreateMsgBox3Btn(string boxText, string leftText, string centerText, string rightText, bool LeftOnOff, bool CenterOnOff, bool RightOnOff, EPOINT_TYPE LeftPointType,long LeftBalance, CWindow Parent, Action<CMsgBox3Btn.EResult> BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBox3Btn_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBox3Btn msg = go.GetComponent<CMsgBox3Btn>();
			msg.Initialization();
			msg.CreateMsgBox(boxText, leftText, centerText, rightText, BoxEvent);
			msg.SetBtnOnOff( LeftOnOff, CenterOnOff, RightOnOff );
			msg.SetLeftBtnPoint(LeftPointType, LeftBalance);
			if (Parent != null)
			{
				Parent.AddBox(msg);
			}
			return msg;
		}
		return null;
	}

	/// <summary>
	/// Loaded by path from the windows folder on every call, not taken from a prefab on the root.
	/// </summary>
	public CNumberBox CreateNumberBox(SItemDEF? ItemDef, EPOINT_TYPE Type, long Price, ushort MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
	{
		// NumberBox PopUpUI 는 계속 만들고 지운다.
		UnityEngine.Object Obj = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] +  "NumberBox");
		if (Obj != null)
		{
			GameObject go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, Obj as GameObject);
			CNumberBox numbox = go.GetComponent<CNumberBox>();
			numbox.Initialization();
			numbox.CreateNumberBox(ItemDef, Type, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(numbox);
			}
			return numbox;
		}
		return null;
	}

	/// <summary>
	/// Same load-and-attach steps as the overload above, with the price given as another item
	/// definition.
	/// </summary>
	public CNumberBox CreateNumberBox(SItemDEF? ItemDef, SItemDEF? PriceItem, long Price, ushort MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
	{
		// NumberBox PopUpUI 는 계속 만들고 지운다.
		UnityEngine.Object Obj = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] +  "NumberBox");
		if (Obj != null)
		{
			GameObject go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, Obj as GameObject);
			CNumberBox numbox = go.GetComponent<CNumberBox>();
			numbox.Initialization();
			numbox.CreateNumberBox(ItemDef, PriceItem, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(numbox);
			}
			return numbox;
		}
		return null;
	}

	public CNumberBox CreateNumberBox(SItemDEF? ItemDef, SBootyDEF? PriceItem, long Price, ushort MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
	{
		// NumberBox PopUpUI 는 계속 만들고 지운다.
		UnityEngine.Object Obj = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] +  "NumberBox");
		if (Obj != null)
		{
			GameObject go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, Obj as GameObject);
			CNumberBox numbox = go.GetComponent<CNumberBox>();
			numbox.Initialization();
			numbox.CreateNumberBox(ItemDef, PriceItem, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(numbox);
			}
			return numbox;
		}
		return null;
	}

	/// <summary>
	/// Booty variant: only the booty ID and callback are passed on, with no price or count.
	/// </summary>
	public CNumberBox CreateNumberBox(ushort BootyID, CWindow Parent, NumberBoxBootyEvent BoxEvent)
	{
		// NumberBox PopUpUI 는 계속 만들고 지운다.
		UnityEngine.Object Obj = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] +  "NumberBox");
		if (Obj != null)
		{
			GameObject go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, Obj as GameObject);
			CNumberBox numbox = go.GetComponent<CNumberBox>();
			numbox.Initialization();
			numbox.CreateNumberBox(BootyID, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(numbox);
			}
			return numbox;
		}
		return null;
	}

	public CNumberBox CreateNumberBox(
		EPROPERTY_TYPE eType, ushort Id ,
		EPROPERTY_TYPE eTPriceType, ushort PriceId,
		long Price, ushort MaxCount, object ReturnObject,
		ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
	{
		// NumberBox PopUpUI 는 계속 만들고 지운다.
		UnityEngine.Object Obj = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] +  "NumberBox");
		if (Obj != null)
		{
			GameObject go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, Obj as GameObject);
			CNumberBox numbox = go.GetComponent<CNumberBox>();
			numbox.Initialization();
			numbox.CreateNumberBox( eType, Id , eTPriceType, PriceId, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent );
			if (Parent != null)
			{
				Parent.AddBox(numbox);
			}
			return numbox;
		}
		return null;
	}

	public CMsgBoxPoint CreateMsgBoxPoint(string Title, string Desc, EPOINT_TYPE Type, long Value, CWindow Parent, Action<bool> BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBoxPoint_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBoxPoint msg = go.GetComponent<CMsgBoxPoint>();
			msg.Initialization();
			msg.CreateMsgBoxPoint(Title, Desc, Type, Value, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(msg);
			}
			return msg;
		}
		return null;
	}

	public CMsgBoxPoint CreateMsgBoxPointByItem(string Title, string Desc, ushort ItemDefId, long Value, CWindow Parent, Action<bool> BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBoxPoint_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBoxPoint msg = go.GetComponent<CMsgBoxPoint>();
			msg.Initialization();
			msg.CreateMsgBoxPointByItem(Title, Desc, ItemDefId, Value, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(msg);
			}
			return msg;
		}
		return null;
	}

	public CMsgBoxPoint CreateMsgBoxPointByBooty(string Title, string Desc, ushort BootyId, long Value, CWindow Parent, Action<bool> BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBoxPoint_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBoxPoint msg = go.GetComponent<CMsgBoxPoint>();
			msg.Initialization();
			msg.CreateMsgBoxPointByBooty(Title, Desc, BootyId, Value, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(msg);
			}
			return msg;
		}
		return null;
	}

	public CMsgBoxPoint CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, long Value, CWindow Parent, Action<bool> BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBoxPoint_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBoxPoint msg = go.GetComponent<CMsgBoxPoint>();
			msg.Initialization();
			msg.CreateMsgBoxPointByAtlas(Title, Desc, AtlasId, Value, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(msg);
			}
			return msg;
		}
		return null;
	}

	public CMsgBoxEdit CreateMsgBoxEdit(string BoxText, CWindow Parent, Action<bool, string> BoxEvent)
	{
		// MSGBOX PopUpUI 는 계속 만들고 지운다.
		GameObject go = PopUp_Root.m_MsgBoxEdit_Prefab;
		if (go != null)
		{
			go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, go);
			CMsgBoxEdit msgBoxEdit = go.GetComponent<CMsgBoxEdit>();
			msgBoxEdit.Initialization();
			msgBoxEdit.CreateMsgBoxEdit(BoxText, BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(msgBoxEdit);
			}
			return msgBoxEdit;
		}
		return null;

	}

	public CMsgBoxEditCheck CreateMsgBoxEditCheck(string title, string desc, string compare, CWindow Parent, Action<bool> BoxEvent)
	{
		// MsgBoxEditCheck PopUpUI 는 계속 만들고 지운다.
		UnityEngine.Object Obj = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] + "MsgBoxEditCheck");
		if (Obj != null)
		{
			GameObject go = NGUITools.AddChild(PopUp_Root.m_PopUpUI, Obj as GameObject);
			CMsgBoxEditCheck MsgBoxEditCheck = go.GetComponent<CMsgBoxEditCheck>();
			MsgBoxEditCheck.Initialization();
			MsgBoxEditCheck.CreateMsgBoxEdit(title,desc,compare,BoxEvent);
			if (Parent != null)
			{
				Parent.AddBox(MsgBoxEditCheck);
			}
			return MsgBoxEditCheck;
		}
		return null;
	}

	/// <summary>
	/// Loaded by path on each call like the number box; it has no parent window, and EndCallBack is
	/// passed to Create for the effect to use.
	/// </summary>
	public CWindowEffectConsign	CreateWindowEffectConsign( byte GreateSuccess ,
														   ushort RewardType ,
														   ushort RewardID ,
														   uint GetAmount ,
														   Action EndCallBack )
	{
		UnityEngine.Object Obj = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] +  "WindowEffectConsign");
		if (Obj != null)
		{
			GameObject	go = NGUITools.AddChild( PopUp_Root.m_PopUpUI , Obj as GameObject );
			CWindowEffectConsign kWindowEffectConsign = go.GetComponent<CWindowEffectConsign>();
			kWindowEffectConsign.Initialization();
			kWindowEffectConsign.Create( GreateSuccess , RewardType , RewardID , GetAmount , EndCallBack );
			return kWindowEffectConsign;
		}
		return null;
	}

	/// <summary>
	/// Loaded by path on each call, then filled with the text and item data and attached to the
	/// parent when one is given.
	/// </summary>
	public	CMsgItemBox		CreateMsgItemBox( string BoxText , CWindow Parent , SMsgItemBoxData[] Data )
	{
		UnityEngine.Object 	kObj = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] +  "MsgItemBox");
		if(null != kObj)
		{
			GameObject			kGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, kObj as GameObject );
			CMsgItemBox			kMsgItemBox = kGO.GetComponent<CMsgItemBox>();
			kMsgItemBox.Initialization();
			kMsgItemBox.CreateMsgItemBox( BoxText , Data ) ;

			if(null != Parent)
			{
				Parent.AddBox( kMsgItemBox );
			}

			return kMsgItemBox;
		}

		return null;

	}

	/// <summary>
	/// Not clamped, so more decrements than increments drive the count below zero.
	/// </summary>
	public void DecPopupCount()
	{
		--m_ShowPopupWindow;
	}

	/// <summary>
	/// Returns the value before the increment: with a count of 0 it returns 0 and leaves the count
	/// at 1.
	/// </summary>
	public int	IncPopupCount()
	{
		return m_ShowPopupWindow++;
	}

	public int	GetPopupCount()
	{
		return m_ShowPopupWindow;
	}

	/// <summary>
	/// Before a level load, every window below Max except CharacterInfoWindow is hidden.
	/// </summary>
	public void		StartLoadLevel()
	{
		HideWindowAll( null );
	}

	/// <summary>
	/// After a map is entered: shows the base windows, sets the hero state's PvP display from the
	/// current scene definition when there is one, then starts the minimap terrain update.
	/// </summary>
	public void		AnsEnterMap()
	{
		ShowBaseWindow();

		CHeroStateWindow	heroStateWnd = GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
		if(null != heroStateWnd)
		{
			if(Global.SceneMgr.CurrentDef != null)
				heroStateWnd.SetPkActive(Global.SceneMgr.CurrentDef.Value.PvpType);
		}

		// Global.MiniMap is used without a null check here, unlike in the show and hide methods.
		Global.MiniMap.StartUpdateTerrain();
	}



	/// <summary>
	/// true loads the loading window once, keeps it on the window root and returns its component;
	/// false destroys it and clears the reference, and always returns null.
	/// </summary>
	public CLoadingWindow	OpenLoadingWindow(bool Active)
	{
		if(Active)
		{
			if(Win_Root.m_LoadingWindow == null)
			{
				Win_Root.m_LoadingWindow = Global.ResMgr.LoadWindow( EWINDOW_ID.LoadingWindow,  Win_Root.m_MainUIRoot ) as GameObject;
			}
			Win_Root.m_LoadingWindow.SetActive(Active);
			return Win_Root.m_LoadingWindow.GetComponent<CLoadingWindow>();
		}
		else
		{
			if(Win_Root.m_LoadingWindow != null)
			{
				GameObject.Destroy(Win_Root.m_LoadingWindow.gameObject);
				Win_Root.m_LoadingWindow = null;
			}
		}
		return null;
	}

	/// <summary>
	/// Switches the popup root's input stop object on or off.
	/// </summary>
	public void		SetInputStop(bool bActive)
	{
		PopUp_Root.m_InputStop.SetActive(bActive);
	}

	/// <summary>
	/// Instantiates the prefab under the main UI root; the local position and scale are reset
	/// because assigning transform.parent keeps the world transform.
	/// </summary>
	public GameObject		CreateBlackScreen(GameObject Prefab)
	{
		GameObject go = GameObject.Instantiate(Prefab) as GameObject;
		go.transform.parent = m_WindowRoot.m_MainUIRoot.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>
	/// Only stores the index; it is read back through ScreenModeIdex.
	/// </summary>
	public void		SetScreenShotMode(int Index)
	{
		m_nScreenModeIndex = Index;
	}

	public int ScreenModeIdex 	{	get { return m_nScreenModeIndex; }	}

	/// <summary>
	/// Blocking sets the UI camera's event mask to 0 so no UI receives events; unblocking restores
	/// the saved mask and clears the backup.
	/// </summary>
	public void UIEventBlockAll(bool Block)
	{
		if (Block)
		{
			// Saves only when nothing is saved yet, so a second block cannot replace the real mask
			// with 0. Example: mask M, block, block, unblock gives back M.
			if (m_BackupLayerMask == 0)
			{
				m_BackupLayerMask = Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask;
			}

			Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask = 0;
		}
		else
		{
			// An unblock without a prior block restores 0 and leaves UI events blocked.
			Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask = m_BackupLayerMask;
			m_BackupLayerMask = 0;
		}
	}

	/// <summary>
	/// Forwards MarkCollect to each registered window that implements IMark, in the order the
	/// windows were cached.
	/// </summary>
	public void		MarkCollect()
	{
		for(int i=0; i < m_MarkWindows.Count; ++i)
		{
			m_MarkWindows[i].MarkCollect();
		}
	}
}
