/*
 * Holds the rest experience amount from the server and a flag for whether it is still to be
 * received, and opens or closes the rest-exp window, resetting both values when done.
 */
using UnityEngine;

public class CRestExpManager
{
	private bool m_bWillRecvRestExp = false;
	private int m_iRestExp = 0;

	public void SetWillRecv( bool bRecv )
	{
		m_bWillRecvRestExp = bRecv;
	}

	// 서버로부터 정보를 받아 내 데이타를 갱신시켜준다.
	public void SetRestExp( int iRestExp )
	{
		m_iRestExp = iRestExp;

		// The flag follows the amount: 0 or -5 clears it, 10 sets it.
		if( iRestExp <= 0 )
		{
			m_bWillRecvRestExp = false;
		}
		else
		{
			m_bWillRecvRestExp = true;
		}
	}

	public int GetRestExp()
	{
		return m_iRestExp;
	}

	public bool IsWillRecv()
	{
		return m_bWillRecvRestExp;
	}

	public bool IsWindowActive()
	{
		CRestExpWindow RestExpWin = Global.WindowMgr.GetActiveWindow<CRestExpWindow>(EWINDOW_ID.RestExpWindow);
		if(null == RestExpWin)
			return false;

		return RestExpWin.IsActive();
	}

	public void ShowRestExpUI( CRestExpWindow.ERESTEXP_UI_STATE eUIType, int iResetExp )
	{
		CRestExpWindow RestExpWin = Global.WindowMgr.GetDynamicWindow<CRestExpWindow>(EWINDOW_ID.RestExpWindow);
		if( null != RestExpWin )
		{
			// InitData is handed to the window as a callback, so the window can reset both fields
			// when it invokes it.
			RestExpWin.InitUI( eUIType, iResetExp, () => { InitData(); } );
		}
	}

	public void HideRestExpUI()
	{
		CRestExpWindow RestExpWin = Global.WindowMgr.GetActiveWindow<CRestExpWindow>(EWINDOW_ID.RestExpWindow);
		if( null != RestExpWin )
		{
			RestExpWin.OnClickAnsOKBtn();
		}

		// Data is reset even when no active window was found.
		InitData();
	}

	private void InitData()
	{
		m_bWillRecvRestExp = false;
		m_iRestExp = 0;
	}
}
