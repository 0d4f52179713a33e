/*
 * Shows a cash shop event popup. SetEventInfo stores the event and fills the title, bonus, detail
 * and count labels. The move button opens the hero menu on the event's category. OnClose can save
 * a "not again today" choice, then destroys the window and calls CashEventOpen.
 */
using UnityEngine;
////////////////////////////////////////////////////////////////////////////////
//
// CCashShopEventWindow
//
// 
////////////////////////////////////////////////////////////////////////////////
public class CCashShopEventWindow : CWindow
{
    public UILabel m_TitleLabel;
    public UILabel m_BonusLabel;
    public UILabel m_DetailLabel;
    public UILabel m_CountLabel;

    public UIToggle m_TodayOpenToggle;

    public UIButton m_MoveCashItem;

    /// <summary>
    /// Stays null until SetEventInfo runs, and both the move and close handlers check it.
    /// </summary>
    private PacketDataDef.CASHSHOPITEMEVENT? m_CashShopEvent = null;
    protected override void InitWindow()
    {

    }

    public override void OnActive(bool bActive)
    {
        // Showing the window blanks it, so SetEventInfo must come after activation or its text is
        // wiped.
        if (bActive)
        {
            Clear();
        }
    }

    private void Clear()
    {
        m_TodayOpenToggle.value = false;

        m_TitleLabel.text     = string.Empty;
        m_BonusLabel.text     = string.Empty;
        m_DetailLabel.text    = string.Empty;
       
        m_CountLabel.text     = string.Empty;
    }

    public void SetEventInfo(PacketDataDef.CASHSHOPITEMEVENT CashShopEvent)
    {
        m_CashShopEvent = CashShopEvent;

        // The bonus is shown as a multiplier: a Bonus of 0.5 is formatted as 1.5.
        m_TitleLabel.text     =string.Format(Global.DataMgr.GetInterFaceText(2900),1.0f + CashShopEvent.Bonus);
        m_BonusLabel.text     =string.Format(Global.DataMgr.GetInterFaceText(2902),1.0f + CashShopEvent.Bonus);
        m_DetailLabel.text    = CashShopEvent.szComment;

        // 최대 수량이랑 비교
        int tempCount = CashShopEvent.Count > CashShopEvent.MaxCount ? CashShopEvent.MaxCount : CashShopEvent.Count;
        // Count is capped at MaxCount, so 12 of 10 is shown as 10 of 10.
        m_CountLabel.text     = string.Format(Global.DataMgr.GetInterFaceText(2903), tempCount,CashShopEvent.MaxCount);

        m_MoveCashItem.isEnabled = true;

        CGuideWindow guideWin = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

        // The move button stays disabled while an active guide is running.
        if (null != guideWin && guideWin.IsActive() && guideWin.IsGuide)
            m_MoveCashItem.isEnabled = false;
    }
    
    public void OnMoveCashItemWindow()
    {
        if (m_CashShopEvent == null)
            return;

        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (HeroMenu != null)
        {
            if (!HeroMenu.IsActive())
                HeroMenu.SetActiveWindow(true);

            HeroMenu.OnShowCashShopbyCategory(m_CashShopEvent.Value.Category);
        }

        SetActiveWindow(false);
    }

    public void OnClose()
    {
        if (m_CashShopEvent != null)
        {
            // 오늘 다시 열지 않기
            if (m_TodayOpenToggle.value)
                Global.GameMgr.m_CashShopEventData.SaveData(m_CashShopEvent.Value.Idx, m_CashShopEvent.Value.Category);
        }

        // The window is destroyed, not hidden, and CashEventOpen is called afterwards.
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);
        Global.CashShopMgr.CashEventOpen();
    }
}
