/*
 * Drives the dungeon matching "ready" prompt. It shows a solo or party title and a ready-count
 * line, counts down to an automatic close, and sends the ready or cancel request. m_CloseTime is
 * shared by SetCloseTime, OnActive and the Coroutine_Time countdown. SetReadyMaxCount stores the
 * total that later SetReadyUpdateCount calls format against, so it has to come first.
 */
using System.Collections;
using UnityEngine;
using PacketDataDef;

//====================================================================================
// CDungeonReadyWindow
//====================================================================================

public class CDungeonReadyWindow : CWindow
{
    public UILabel m_TitleLabel;
    public UILabel m_InfoLabel;
    public UILabel m_TimeLabel;

    public CButtonControl m_ReadyButton;
    public CButtonControl m_CancelButton;

    /// <summary>
    /// Seconds left before the window closes by itself, lowered by Coroutine_Time in steps of 0.5.
    /// </summary>
    [HideInInspector]
    public float m_CloseTime = 0.0f;

    /// <summary>
    /// Total entered with SetReadyMaxCount; it stays 0 until that call.
    /// </summary>
    ushort m_MaxCount = 0;
    //------------------------------------------------------------------------------------
    protected override void InitWindow()
    {
    }
    //------------------------------------------------------------------------------------
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if(bActive == false)
            Reset();
        else
        {
            // The countdown is restarted on activation only when time is left. Stopping it first
            // keeps two copies from both lowering m_CloseTime.
            if(m_CloseTime > 0.0f)
            {
                StopCoroutine( "Coroutine_Time" );
                StartCoroutine( "Coroutine_Time" );
            }

            Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.DungeonReadyWindow, null );
        }
    }
	//------------------------------------------------------------------------------------
    void Reset()
    {
        if(CRevivalWindow.IsOpen())
        {
            CRevivalWindow CRevivalWindow = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
            if(CRevivalWindow == null || CRevivalWindow.IsActive() == false)
            {
                CRevivalWindow = Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow );
            }
        }
    }
	//------------------------------------------------------------------------------------
    public void SetShowInfo( byte bParty )
    {
        // A byte can only be 0 here, which picks the solo title and hides the ready-count line;
        // any other value shows it.
        if(bParty <= 0)
        {
            m_TitleLabel.text = Global.DataMgr.GetInterFaceText(270);
            m_InfoLabel.gameObject.SetActive(false);
        }
        else
        {
            m_TitleLabel.text = Global.DataMgr.GetInterFaceText(161);
            m_InfoLabel.gameObject.SetActive(true);
        }
        // Both buttons are enabled again here, undoing OnBtnReady.
        m_ReadyButton.SetEnabled(true);
        m_CancelButton.SetEnabled(true);
    }
    //------------------------------------------------------------------------------------
    public void SetReadyMaxCount(ushort MaxCount)
    {
        m_MaxCount = MaxCount;
        // The ready count starts at 0 against the stored maximum.
        m_InfoLabel.text = string.Format(Global.DataMgr.GetInterFaceText(162), 0, m_MaxCount );
    }
	//------------------------------------------------------------------------------------
    public void SetReadyUpdateCount(ushort ReadyUserNum)
    {
        m_InfoLabel.text = string.Format(Global.DataMgr.GetInterFaceText(162), ReadyUserNum, m_MaxCount );
    }
	//------------------------------------------------------------------------------------
    public void SetCloseTime( float CloseTime )
    {
        m_CloseTime = CloseTime;
        // Stopping before starting means a new close time replaces a running countdown instead of
        // adding a second one.
        StopCoroutine( "Coroutine_Time" );
        StartCoroutine( "Coroutine_Time" );
    }
	//------------------------------------------------------------------------------------
    IEnumerator Coroutine_Time()
    {
        WaitForSeconds Wait = new WaitForSeconds(0.5f);
        // Each pass removes 0.5 and then waits 0.5 s. From 3.0 the label shows 2.5, 2.0, 1.5 and
        // 1.0, skips 0.5 and 0.0, and the loop ends after about 3 s.
        while(m_CloseTime > 0.0f)
        {
            m_CloseTime -= 0.5f;
            if(m_CloseTime >= 1.0f)
            {
                m_TimeLabel.text = string.Format(Global.DataMgr.GetInterFaceText(163), m_CloseTime);
            }
            yield return Wait;
        }

        // After the countdown the window destroys itself without sending a cancel request.
        Reset();
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonReadyWindow );
    }
	//------------------------------------------------------------------------------------
    public void OnBtnReady()
    {
        Global.NetworkMgr.ReqReadyMatchingIndun();
        // The buttons stay disabled until SetShowInfo runs again.
        m_ReadyButton.SetEnabled(false);
        m_CancelButton.SetEnabled(false);
        Global.WindowMgr.PopDisplayStack(false);
    }
	//------------------------------------------------------------------------------------
    public void OnCancel()
    {
        Global.NetworkMgr.ReqCancelMatchingIndun();
        Reset();
        Global.WindowMgr.PopDisplayStack(false);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonReadyWindow );
    }
    /// <summary>
    /// Sends the same cancel request and does the same teardown as OnCancel, but does not pop the
    /// display stack.
    /// </summary>
    public override void AndroidBackBtn()
    {
        Global.NetworkMgr.ReqCancelMatchingIndun();
        Reset();
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonReadyWindow );
    }
}
