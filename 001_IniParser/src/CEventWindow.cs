/*
 * Hosts six event panels as tabs and shows one at a time, chosen by EEVENT_TYPE through tab
 * buttons whose index matches the enum value. m_eUIType remembers the shown tab. Opening the
 * window resets it to EEVENT_TYPE_MAX so the next selection always applies. Each selection
 * rebuilds the button highlights and the new marks on the growth plan and attendance tabs. Cash
 * shop category data and purchase results go only to the matching sub-window, and only while that
 * sub-window is open.
 */
using UnityEngine;
using System;

public class CEventWindow : CWindow 
{
	/// <summary>
	/// The values double as indices into m_Btns and m_BtnNewSprite. EEVENT_TYPE_MAX is the count
	/// and also means no tab is selected.
	/// </summary>
	public enum EEVENT_TYPE
	{
		EEVENT_TYPE_MOUNTHPAY = 0,
		EEVENT_TYPE_GROWTH_PLAN,
		EEVENT_TYPE_PACKAGE,
		EEVENT_TYPE_ATTENDANCE_REWARD,
		EEVENT_TYPE__ATTENDANCE_WEEK_REWARD,
		EEVENT_TYPE_COUPON,
		EEVENT_TYPE_MAX,
	}

	public UILabel m_TitleLabel;
	public CMounthPayWindow m_MounthPayWin;
	public CAttendanceWindow m_AttendanceWin;
	public CGrowthPlanWindow m_GrowthPlanWin;
	public CWeekAttendanceWindow m_WeekAttendWin;
	public CPackageWindow m_CPackageWin;
	public CCouponWindow m_CouponWin;

	private EEVENT_TYPE m_eUIType = EEVENT_TYPE.EEVENT_TYPE_MAX;
	public CButtonControl[] m_Btns;
	public TweenAlpha[] m_BtnNewSprite;

	// Use this for initialization
	protected override void InitWindow ()
	{
	}
	
	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

		// Opening clears the tabs, highlights and new marks, and hides the cash shop window when
		// guide data is present. Closing asks the active bottom window, if there is one, to
		// refresh its attendance button.
		if( bActive == true )
		{
			Clear();

			if( Global.GameMgr.m_GuideData != null )
			{
				Global.WindowMgr.HideWindow(EWINDOW_ID.CashShopWindow);
			}
		}
		else
		{
			CBottomWindow Window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
			if(Window != null)
			{
				Window.UpdateAttendBtnState();
			}
		}
	}

	private void Clear()
	{
		// Resetting to EEVENT_TYPE_MAX keeps the early return in SetActiveEventWindow from
		// skipping the first selection after reopening, even for the tab that was shown last.
		m_eUIType = EEVENT_TYPE.EEVENT_TYPE_MAX;
		ClearWindow();
		ClearBtn();
		ClearNewMark();
	}

	private void ClearWindow()
	{
		m_MounthPayWin.SetActiveWindow(false);
		m_AttendanceWin.SetActiveWindow(false);
		m_GrowthPlanWin.SetActiveWindow(false);
		m_WeekAttendWin.SetActiveWindow(false);
		m_CPackageWin.SetActiveWindow(false);
		m_CouponWin.SetActiveWindow(false);
	}

	private void ClearBtn()
	{
		for(int i=0; i<m_Btns.Length; ++i)
		{
			m_Btns[i].SetHighlight(false);
		}

		// Tags buttons with their enum value for OnEventBtnClick, as far as both the enum and the
		// array reach. With 4 buttons, only the first four types get a button.
		for(int i=0; i<(int)EEVENT_TYPE.EEVENT_TYPE_MAX; ++i)
		{
			if( i < m_Btns.Length)
			{
				m_Btns[i].m_TempData = (EEVENT_TYPE)i;
			}
		}
	}

	private void ClearNewMark()
	{
		for(int i=0; i<m_BtnNewSprite.Length; ++i)
		{
			m_BtnNewSprite[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the month pay tab when no type is given.
	/// </summary>
	public void LoadEventData(EEVENT_TYPE eEventType = EEVENT_TYPE.EEVENT_TYPE_MOUNTHPAY)
	{
		SetActiveEventWindow(eEventType);
	}

	public void SetActiveEventWindow(EEVENT_TYPE eType)
	{
		// Selecting the tab already shown does nothing, so its panel is not hidden and reopened.
		if(m_eUIType == eType)
		{
			return;
		}

		m_eUIType = eType;
		ClearWindow();
		// The first three types hide the title label, while attendance, week attendance and coupon
		// show it with an interface text. Any other value, such as EEVENT_TYPE_MAX, leaves every
		// panel hidden.
		switch(eType)
		{
		case EEVENT_TYPE.EEVENT_TYPE_MOUNTHPAY:
			m_TitleLabel.gameObject.SetActive(false);
			m_MounthPayWin.SetActiveWindow(true);
			break;

		case EEVENT_TYPE.EEVENT_TYPE_GROWTH_PLAN:
			m_TitleLabel.gameObject.SetActive(false);
			m_GrowthPlanWin.SetActiveWindow(true);
			break;

		case EEVENT_TYPE.EEVENT_TYPE_PACKAGE:
			m_TitleLabel.gameObject.SetActive(false);
			m_CPackageWin.SetActiveWindow(true);
			break;

		case EEVENT_TYPE.EEVENT_TYPE_ATTENDANCE_REWARD:
			m_TitleLabel.gameObject.SetActive(true);
			m_TitleLabel.text = Global.DataMgr.GetInterFaceText(3903);
			m_AttendanceWin.SetActiveWindow(true);
			break;

		case EEVENT_TYPE.EEVENT_TYPE__ATTENDANCE_WEEK_REWARD:
			m_TitleLabel.gameObject.SetActive(true);
			m_TitleLabel.text = Global.DataMgr.GetInterFaceText(3904);
			m_WeekAttendWin.SetActiveWindow(true);
			break;
            

		case EEVENT_TYPE.EEVENT_TYPE_COUPON:
			m_TitleLabel.gameObject.SetActive(true);
			m_TitleLabel.text = Global.DataMgr.GetInterFaceText(3906);
			m_CouponWin.SetActiveWindow(true);
			break;
		default:
			break;
		}

		SetBtnState((int)eType);
		SetNewSprite ();
	}

	/// <summary>
	/// The chosen button gets SetHighlight(false) and each other button gets SetHighlight(true).
	/// Example: type 2 with six buttons turns highlight off at index 2 and on for the other five.
	/// EEVENT_TYPE_MAX turns it on for all.
	/// </summary>
	private void SetBtnState(int iEventType)
	{
		for(int i = 0; i < (int)EEVENT_TYPE.EEVENT_TYPE_MAX; ++i)
		{
			if(i >= m_Btns.Length)
			{
				break;
			}

			if(i == iEventType)
			{
				m_Btns[i].SetHighlight(false);
			}
			else
			{
				m_Btns[i].SetHighlight(true);
			}
		}
	}

	private void SetNewSprite()
	{
		// The guards return before any mark is set unless both arrays reach the week attendance
		// index, the highest one used here. If either array has fewer than five entries, no new
		// marks appear.
		ClearNewMark();

		if ((int)EEVENT_TYPE.EEVENT_TYPE_GROWTH_PLAN > m_Btns.Length - 1)
			return;

		if ((int)EEVENT_TYPE.EEVENT_TYPE_ATTENDANCE_REWARD > m_Btns.Length - 1)
			return;

		if ((int)EEVENT_TYPE.EEVENT_TYPE__ATTENDANCE_WEEK_REWARD > m_Btns.Length - 1)
			return;

		if ((int)EEVENT_TYPE.EEVENT_TYPE_GROWTH_PLAN > m_BtnNewSprite.Length - 1)
			return;

		if ((int)EEVENT_TYPE.EEVENT_TYPE_ATTENDANCE_REWARD > m_BtnNewSprite.Length - 1)
			return;

		if ((int)EEVENT_TYPE.EEVENT_TYPE__ATTENDANCE_WEEK_REWARD > m_BtnNewSprite.Length - 1)
			return;
        
		// A mark is shown only on tabs whose panel is not open. SetActiveEventWindow opens the
		// selected panel before calling this, so that tab's own mark stays off.
		if(!m_GrowthPlanWin.IsActive ()
			&& Global.AchieveMgr.IsRecvStanbyProcess((uint)EACHIEVE_ATTRIB.EACHIEVE_ATTRIB_CASH))
		{
			m_BtnNewSprite[(int)EEVENT_TYPE.EEVENT_TYPE_GROWTH_PLAN].gameObject.SetActive(true);
			m_BtnNewSprite [(int)EEVENT_TYPE.EEVENT_TYPE_GROWTH_PLAN].ResetToBeginning ();
			m_BtnNewSprite [(int)EEVENT_TYPE.EEVENT_TYPE_GROWTH_PLAN].PlayForward ();
		}

		if (!m_AttendanceWin.IsActive ())
		{
			// The monthly attendance mark is shown when there is no attendance info for that type,
			// or when IsRecv or IsNewAttendRecvforDirect holds. The weekly check below uses the
			// same rule.
			if (!Global.AttendanceMgr.IsAttendInfo ((ushort)EATTEND_TYPE.EATTEND_TYPE_MOUNTH) ||
					Global.AttendanceMgr.IsRecv ((ushort)EATTEND_TYPE.EATTEND_TYPE_MOUNTH) ||
					Global.AttendanceMgr.IsNewAttendRecvforDirect ((ushort)EATTEND_TYPE.EATTEND_TYPE_MOUNTH))
			{
				m_BtnNewSprite[(int)EEVENT_TYPE.EEVENT_TYPE_ATTENDANCE_REWARD].gameObject.SetActive(true);
				m_BtnNewSprite [(int)EEVENT_TYPE.EEVENT_TYPE_ATTENDANCE_REWARD].ResetToBeginning ();
				m_BtnNewSprite [(int)EEVENT_TYPE.EEVENT_TYPE_ATTENDANCE_REWARD].PlayForward ();
			}
		}

		if (!m_WeekAttendWin.IsActive ())
		{
			if (!Global.AttendanceMgr.IsAttendInfo ((ushort)EATTEND_TYPE.EATTEND_TYPE_WEEK) ||
					Global.AttendanceMgr.IsRecv ((ushort)EATTEND_TYPE.EATTEND_TYPE_WEEK) ||
					Global.AttendanceMgr.IsNewAttendRecvforDirect ((ushort)EATTEND_TYPE.EATTEND_TYPE_WEEK))
			{
				m_BtnNewSprite[(int)EEVENT_TYPE.EEVENT_TYPE__ATTENDANCE_WEEK_REWARD].gameObject.SetActive(true);
				m_BtnNewSprite [(int)EEVENT_TYPE.EEVENT_TYPE__ATTENDANCE_WEEK_REWARD].ResetToBeginning ();
				m_BtnNewSprite [(int)EEVENT_TYPE.EEVENT_TYPE__ATTENDANCE_WEEK_REWARD].PlayForward ();
			}
		}        
	}

	public void OnEventBtnClick(CButtonControl BtnCtrl)
	{
		if(null == BtnCtrl)
		{
			return;
		}

		// ClearBtn set m_TempData to the button's index, so the cast gives its tab type.
		SetActiveEventWindow((EEVENT_TYPE)BtnCtrl.m_TempData);
	}

	public void LoadCategory(ECASHSHOP_TYPE eCashShopType, UInt16 Category, PacketDataDef.CASHSHOPITEM[] CashItem)
	{
		// Cash month items go to the month pay panel, package items to the package panel, and
		// plain frame items to the growth plan panel. Other shop types and closed panels ignore
		// the data.
		switch(eCashShopType)
		{
		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH:
			{
				if(m_MounthPayWin.IsActive() == true)
				{
					m_MounthPayWin.LoadCategory(Category, CashItem);
				}
			}
			break;

		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE:
			{
				if(m_CPackageWin.IsActive() == true)
				{
					m_CPackageWin.LoadCategory(Category, CashItem);
				}
			}
			break;

		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_PLAIN_FRAME:
			{
				if(m_GrowthPlanWin.IsActive() == true)
				{
					m_GrowthPlanWin.LoadCategory(Category, CashItem);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Routes the same way as the overload above, but asks the open panel to load with no data
	/// passed.
	/// </summary>
	public void LoadCategory(ECASHSHOP_TYPE eCashShopType)
	{
		switch(eCashShopType)
		{
		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH:
			{
				if(m_MounthPayWin.IsActive() == true)
				{
					m_MounthPayWin.LoadCategory();
				}
			}
			break;

		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE:
			{
				if(m_CPackageWin.IsActive() == true)
				{
					m_CPackageWin.LoadCategory();
				}
			}
			break;

		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_PLAIN_FRAME:
			{
				if(m_GrowthPlanWin.IsActive() == true)
				{
					m_GrowthPlanWin.LoadCategory();
				}
			}
			break;
		}
	}

	public void CompleteBuy(ECASHSHOP_TYPE eCashShopType, bool bSeccessComplete)
	{
		// On success the open panel completes the purchase. On failure the month pay and package
		// panels get zero ids, empty strings and -1 through SetBuyCashShopInfo, while the growth
		// plan panel is left as it was.
		switch(eCashShopType)
		{
		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH:
			{
				if(m_MounthPayWin.IsActive() == true)
				{
					if(bSeccessComplete == true)
					{
						m_MounthPayWin.CompleteBuy();
					}
					else
					{
						m_MounthPayWin.SetBuyCashShopInfo(0, 0, string.Empty, string.Empty, -1);
					}
				}
			}
			break;

		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE:
			{
				if(m_CPackageWin.IsActive() == true)
				{
					if(bSeccessComplete == true)
					{
						m_CPackageWin.CompleteBuy();
					}
					else
					{
						m_CPackageWin.SetBuyCashShopInfo(0, 0, string.Empty, string.Empty, -1);
					}
				}
			}
			break;

		case ECASHSHOP_TYPE.ECASHSHOP_TYPE_PLAIN_FRAME:
			{
				if(m_GrowthPlanWin.IsActive() == true)
				{
					if(bSeccessComplete == true)
					{
						m_GrowthPlanWin.CompleteBuy();
					}
				}
			}
			break;
		}
	}

	public void onClickWithrowExplain()
	{
		// Requests the TOS popup window from the window manager and does not use the window it
		// returns.
		Global.WindowMgr.GetDynamicWindow<CTOSPopupWindow>(EWINDOW_ID.TOSPopupWindow);
	}
}
