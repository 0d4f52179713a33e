/*
 * Shows per-category alarm badges and, on request, a scrolling list of notices for one category,
 * placed against the chat window. Activating the window repositions the panel and starts a
 * coroutine that asks the notice manager to prune alarms once a second; deactivating stops it.
 * Each category handler stores its type in m_Type and rebuilds the list, unless a guide window is
 * running. Each notice is wrapped into width-limited lines, and every line becomes a grid item
 * tagged Top, Center or Bottom, so one notice spans several rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CNoticeListWindow : CWindow
{
    public UIWidget			    m_Notice;
    public UILabel[]		    m_AlarmLabel;
    public UIButton[]		    m_AlarmBtn;
    public UIReuseGrid		    m_Grid;
    public GameObject		    m_List;
    public Font             m_CutFont;

    /// <summary>
    /// Holds the last chosen category so that UIReset can rebuild the same list. OnListClose sets
    /// it back to NONE.
    /// </summary>
    private ENoticeAlarmType m_Type = ENoticeAlarmType.NONE;
    /// <summary>
    /// Every alarm button starts hidden, so a badge only appears after SetAlarm is called with a
    /// nonzero count.
    /// </summary>
    protected override void InitWindow()
    {
        SetNoticePos();

        for (int i = 0; i < m_AlarmBtn.Length; ++i)
        {
            m_AlarmBtn[i].gameObject.SetActive(false);
        }

        m_Grid.InitData(null);
        m_List.SetActive(false);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            m_List.SetActive(false);
            SetNoticePos();           
            // The coroutine is started by its name, so the StopCoroutine call with the same string
            // in the else branch can stop it.
            StartCoroutine("Co_Update");                           
        }
        else
        {
            StopCoroutine("Co_Update");   
        }
    }

    /// <summary>
    /// Runs until the coroutine is stopped. The WaitForSeconds object is built once and reused on
    /// every pass.
    /// </summary>
    IEnumerator Co_Update()
    {
        WaitForSeconds Wait = new WaitForSeconds(1f);

        while (true)
        {
            Global.NoticeMgr.UpdateAlarmDelete();          

            yield return Wait;
        }

    }

    /// <summary>
    /// Does nothing unless the chat window is active. SMALL and MIDDLE pin the notice to the small
    /// chat background, and BIG pins it inside the big chat frame. Any other type keeps the current
    /// anchors, but they are still reset and updated.
    /// </summary>
    public void SetNoticePos()
    {
        CChatWindow win = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if(win != null)
        {
            if (win.WinType == CChatWindow.EWIN_TYPE.SMALL || win.WinType == CChatWindow.EWIN_TYPE.MIDDLE)
            {
                m_Notice.bottomAnchor.target = win.m_SmallBackTween.transform;
                m_Notice.bottomAnchor.relative = m_Notice.topAnchor.relative;
                m_Notice.bottomAnchor.absolute = 2;                                             //웃쪽 위치임으로 +가 top자리

                m_Notice.leftAnchor.target = win.m_SmallBackTween.transform;
                m_Notice.rightAnchor.target = win.m_SmallBackTween.transform;
                m_Notice.topAnchor.target = win.m_SmallBackTween.transform;
                m_Notice.bottomAnchor.target = win.m_SmallBackTween.transform;
                // Left and right are measured from the target's left edge, and top and bottom from
                // its top edge. The offsets keep the widget's own size. For example, with height
                // 40 the bottom sits 5 below the target's top edge and the top sits 35 above it.
                m_Notice.leftAnchor.relative = 0;
                m_Notice.rightAnchor.relative = 0;
                m_Notice.bottomAnchor.relative = 1;
                m_Notice.topAnchor.relative = 1;

                m_Notice.leftAnchor.absolute = 0;
                m_Notice.rightAnchor.absolute = m_Notice.width;
                m_Notice.bottomAnchor.absolute = -5;
                m_Notice.topAnchor.absolute = -5 + m_Notice.height;
            }

            if(win.WinType ==  CChatWindow.EWIN_TYPE.BIG)
            {
                m_Notice.leftAnchor.target = win.m_Big.transform;
                m_Notice.rightAnchor.target = win.m_Big.transform;
                m_Notice.topAnchor.target = win.m_Big.transform;
                m_Notice.bottomAnchor.target = win.m_Big.transform;
                // Left and right are measured from the target's right edge, and top and bottom
                // from its bottom edge. For example, with width 200 the left edge sits at -310 and
                // the right edge at -110, so the notice ends 110 in from the right and starts 55
                // above the bottom.
                m_Notice.leftAnchor.relative = 1;
                m_Notice.rightAnchor.relative = 1;
                m_Notice.bottomAnchor.relative = 0;
                m_Notice.topAnchor.relative = 0;
                m_Notice.leftAnchor.absolute = (110 + m_Notice.width) * -1;
                m_Notice.rightAnchor.absolute = -110;
                m_Notice.bottomAnchor.absolute = 55;
                m_Notice.topAnchor.absolute = 55 + m_Notice.height;

            }

            // Makes the widget re-read the changed targets and recompute its rectangle.
            m_Notice.ResetAnchors();
            m_Notice.UpdateAnchors();
        }
     
    }  

    /// <summary>
    /// If IDX is out of range for either array, nothing changes. A Count of 0 hides the badge. Any
    /// other count shows the badge with that number, so a Count of 3 shows "3".
    /// </summary>
    public void SetAlarm(int IDX, int Count)
    {
        if (m_AlarmBtn.Length <= IDX)
        {
            return;
        }
        if (m_AlarmLabel.Length <= IDX)
        {
            return;
        }

        if (Count == 0)
        {
            if (m_AlarmBtn[IDX].gameObject.activeSelf)
            {
                m_AlarmBtn[IDX].gameObject.SetActive(false);
            }
            return;
        }

        if (m_AlarmBtn[IDX].gameObject.activeSelf == false)
        {
            m_AlarmBtn[IDX].gameObject.SetActive(true);
        }
        m_AlarmLabel[IDX].text = (Count).ToString();
    }


    /// <summary>
    /// The verbatim string replaces the two-character sequence backslash-n, not real newlines. Each
    /// pass asks CutStringRevisebyWidth how many characters fit, takes that many as one line, and
    /// removes them from str. Null or empty input gives an empty list.
    /// </summary>
    private List<string> CutChatText(string str)
    {
        str = str.Replace(@"\n", " ");
        List<string> m_CutMessageList = new List<string>();
        string remainString = null;
        int cutcount = 0;
        while (string.IsNullOrEmpty(str) == false)
        {
            StringBuilder send = new StringBuilder();
            // Text handed back through remainString by the previous cut is placed at the start of
            // the next line.
            if (string.IsNullOrEmpty(remainString) == false)
            {
                send.Append(remainString);
                remainString = null;
            }

            cutcount = GlobalUtill.CutStringRevisebyWidth(str, 280, out remainString, m_CutFont, 22);

            send.Append(str.Substring(0, cutcount));
            m_CutMessageList.Add(send.ToString());
            str = str.Substring(cutcount, str.Length - cutcount);
        }

        return m_CutMessageList;
    }

    /// <summary>
    /// Clears the grid first, so null input leaves the grid empty. Notices are read in reverse list
    /// order. A message that wraps into 3 lines becomes Top, Center, Bottom. A one-line message
    /// becomes Top and then a blank Bottom row, so every non-empty notice takes at least two rows.
    /// </summary>
    public void AddList(List<SNoticeAlarm> NoticeList)
    {
        m_Grid.ClearItem(false);

        if (NoticeList == null)
        {
            return;
        }

        for (int i = NoticeList.Count - 1; i >= 0; i--)
        {
            List<string> Msg = CutChatText(NoticeList[i].m_NoticeMsg);

            for (int j = 0; j < Msg.Count; ++j)
            {
                CNoticeListData data = new CNoticeListData();

                data.m_NoticeAlarm = NoticeList[i];
                data.m_NoticeMsg = Msg[j];

                if (j == 0)
                {
                    data.m_MsgType = CNoticeListData.EType.Top;
                }
                else if (Msg.Count - 1 == j && Msg.Count > 1)
                {
                    data.m_MsgType = CNoticeListData.EType.Bottom;
                }
                else
                {
                    data.m_MsgType = CNoticeListData.EType.Center;
                }

                // All items are added with false, and the cells are refreshed once after the loop
                // through UpdateAllCellData.
                m_Grid.AddItem(data, false);

                if (Msg.Count == 1 && Msg.Count - 1 == j ) //한줄 일때
                {
                    CNoticeListData data2 = new CNoticeListData();

                    data2.m_NoticeAlarm = NoticeList[i];
                    data2.m_NoticeMsg = string.Empty;
                    data2.m_MsgType = CNoticeListData.EType.Bottom;
                    m_Grid.AddItem(data2, false);
                }
             
            }
         
        }

        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// The list panel is shown only when the manager returns a non-empty list. The grid is rebuilt
    /// for any non-null result, so an empty result also clears the old rows. A null result hides
    /// the panel and leaves the grid as it is.
    /// </summary>
    void SetList(ENoticeAlarmType Type)
    {
        List<SNoticeAlarm> NoticeList = Global.NoticeMgr.GetNoticeAlarm(Type);

        if (NoticeList != null)
        {
            if (NoticeList.Count == 0)
            {
                m_List.SetActive(false);
            }
            else
            {
                m_List.SetActive(true);
            }

            AddList(NoticeList);
        }
        else
        {
            m_List.SetActive(false);
        }
    }

    public void UIReset()
    {
        if(m_List.activeSelf)
        {
            SetList(m_Type);            
        }
    }

    /// <summary>
    /// This handler and the category handlers below it do nothing while a guide window is active
    /// with IsGuide set.
    /// </summary>
    public void OnMail()
    {
        CGuideWindow win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (win != null && win.IsGuide == true)
        {
            return;
        }

        m_Type = ENoticeAlarmType.MAIL;
        SetList(m_Type);
    }

    public void OnParty()
    {
        CGuideWindow win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (win != null && win.IsGuide == true)
        {
            return;
        }

        m_Type = ENoticeAlarmType.PARTY;
        SetList(m_Type);
    }

    public void OnGuild()
    {
        CGuideWindow win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (win != null && win.IsGuide == true)
        {
            return;
        }

        m_Type = ENoticeAlarmType.GUILD;
        SetList(m_Type);
    }

    public void OnCommunity()
    {
        CGuideWindow win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (win != null && win.IsGuide == true)
        {
            return;
        }
        m_Type = ENoticeAlarmType.COMMUNITY;
        SetList(m_Type);
    }

    public void OnInvite()
    {
        CGuideWindow win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (win != null && win.IsGuide == true)
        {
            return;
        }
        m_Type = ENoticeAlarmType.INVITE;
        SetList(m_Type);
    }

    public void OnSystem()
    {
        CGuideWindow win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (win != null && win.IsGuide == true)
        {
            return;
        }
        m_Type = ENoticeAlarmType.SYSTEM;
        SetList(m_Type);
    }

    /// <summary>
    /// Has no guide check, so the list can be closed while a guide is running.
    /// </summary>
    public void OnListClose()
    {
        m_Type = ENoticeAlarmType.NONE;
        SetList(m_Type);
    }

}
