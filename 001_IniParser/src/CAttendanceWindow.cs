/*
 * Shows the rewards of attendance definition 1, either in a fixed set of slots or in a scrolling
 * grid, chosen by m_eUIType, which starts as the fixed layout. On activation it either requests a
 * reward from the network manager or fills the UI directly. SetAttendInfo sends the fill to the
 * method for the current layout.
 */
using UnityEngine;

public class CAttendanceWindow : CWindow
{
    //===========================================================================
	// public Variable
	//===========================================================================

    public GameObject m_ScrollUI;
    public UIReuseGrid m_Grid;

    public GameObject m_FixedUI;
    public CAttendanceFixedUIInfo[] m_FixedUIList;

    //===========================================================================
	// Enum
	//===========================================================================
    private enum EATTEND_UI_TYPE
    {
        EATTEND_UI_TYPE_SCROLL_UI,
        EATTEND_UI_TYPE_FIXED_UI,
    }

    //===========================================================================
	// private Variable
	//===========================================================================

    private EATTEND_UI_TYPE m_eUIType = EATTEND_UI_TYPE.EATTEND_UI_TYPE_FIXED_UI;

    //===========================================================================
	// Function
	//===========================================================================

    protected override void InitWindow()
    {
        // m_eUIType is never reassigned in this class, so the scroll grid is initialized only when
        // its initial value is the scroll layout.
        switch (m_eUIType)
        {
            case EATTEND_UI_TYPE.EATTEND_UI_TYPE_FIXED_UI:
                m_FixedUI.SetActive(true);
                m_ScrollUI.SetActive(false);
                break;
            case EATTEND_UI_TYPE.EATTEND_UI_TYPE_SCROLL_UI:
                m_FixedUI.SetActive(false);
                m_ScrollUI.SetActive(true);
                // Data Gird Init
                m_Grid.InitData(null);
                break;
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            // ref Data
            var AttendDef = Global.DataMgr.GetAttendDef((ushort)1);

            // confirm data
            if (AttendDef != null)
            {
                // A request is sent when there is no attendance info for the id or IsRecv is true;
                // the waiting window stays up and the UI is not filled in this branch.
                if (!Global.AttendanceMgr.IsAttendInfo(AttendDef.Value.Id) || Global.AttendanceMgr.IsRecv(AttendDef.Value.Id))
                {
                    Global.WindowMgr.WaitingWindow.Play(true, true);
                    Global.NetworkMgr.ReqAttendReward(AttendDef.Value.Id);
                }
                else
                {
                    SetAttendInfo();
                }
            }    
        }
    }

    public void SetAttendInfo()
    {
        switch (m_eUIType)
        {
            case EATTEND_UI_TYPE.EATTEND_UI_TYPE_FIXED_UI:
                SetAttendInfoByFixedUI();
                break;
            case EATTEND_UI_TYPE.EATTEND_UI_TYPE_SCROLL_UI:
                SetAttendInfoByScroll();
                break;
        }
    }

    /** Scroll UI */
    public void SetAttendInfoByScroll()
    {
        // Clear Item
        m_Grid.ClearItem(true);

        // ref reword
        var AttendRwdList = Global.DataMgr.GetAttendRewardList(1);

        // reward info
        for (int i = 0; i < AttendRwdList.Count; ++i)
        {
            // Adds one grid cell for each reward entry, in list order.
            CAtendanceData AttendData = new CAtendanceData();

            AttendData.m_AttendRwd = AttendRwdList[i];

            m_Grid.AddItem(AttendData, false);
        }

        // Refresh Grid
        m_Grid.UpdateAllCellData();
    }

    public void SetAttendInfoByFixedUI()
    {
        var AttendRwdList = Global.DataMgr.GetAttendRewardList(1);

        for (int i = 0; i < AttendRwdList.Count; ++i)
        {
            // Rewards beyond the number of fixed slots are dropped; with 10 rewards and 7 slots,
            // only the first 7 are shown.
            if (i > m_FixedUIList.Length - 1)
                break;

            m_FixedUIList[i].Init(AttendRwdList[i]);
        }
    }
}
