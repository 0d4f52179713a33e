/*
 * Shows one mail's sender, subject, read state and selection in the mailbox list; clicking it asks
 * the active mailbox window for that mail's details.
 */
using UnityEngine;

public class CMailCell : UIReuseScrollViewCell
{
    CMailData m_Data;

    public long m_MailIdx;
    byte m_bRead;

    public UILabel m_MailSender;
    public UILabel m_MailSubject;

    public UISprite m_MailRead;
    public UISprite m_MailNotRead;
    public UISprite m_MailSelect;

    public bool m_bOpenCheck;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CMailData;
        m_MailIdx = m_Data.m_MailIdx;
        m_bRead = m_Data.m_bRead;

        m_MailSender.text = m_Data.m_szSenderName;
        m_MailSubject.text = m_Data.m_szTitle;

        m_MailRead.gameObject.SetActive(false);
        m_MailNotRead.gameObject.SetActive(false);
        m_MailSelect.gameObject.SetActive(false);

        // A read flag of 0 shows the unread mark and 1 the read mark; any other value leaves both
        // hidden.
        switch (m_bRead)
        {
            case 0:
                m_MailNotRead.gameObject.SetActive(true);
                break;
            case 1:
                m_MailRead.gameObject.SetActive(true);
                break;
        }

        m_MailSelect.gameObject.SetActive(false);
        // The selection mark is shown only while the mailbox window is active and reports this
        // mail index as selected.
        CMailBoxWindow win = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (win != null && win.IsActive())
        {
            if (win.IsSelectIdx(m_Data.m_MailIdx) == true)
            {
                m_MailSelect.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Uses the index copied in UpdateData; nothing happens when no mailbox window is active.
    /// </summary>
    public void OnBtnClick()
    {
        CMailBoxWindow win = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);

        if (win == null)
            return;

        win.ReqPostInfo(m_MailIdx);
    }
}
