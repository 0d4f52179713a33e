/*
 * Handles the server's mail replies and pushes. Each method reads a typed packet from the buffer
 * with CPacketReader and releases the MAIL network lock where it answers a request. Most handlers
 * show a negative Rtn as a popup error, then update Global.PostMgr and any open mail, hero-menu or
 * top-right windows. Global.PostMgr.RecvAll drives a receive-all loop across the handlers:
 * AnsPostInfo asks for the post's item, or for its deletion when it has none; AnsGetPostItem then
 * asks for deletion; AnsDeletePost opens the first remaining post and clears RecvAll once
 * GetFirstIdx is zero or less. Every handler returns true on every path, errors included.
 */
using System.Diagnostics;
using PacketDef;
using PacketDataDef;
using NetWork.Tcp;

public class CRecvParser_Mail
{
    /// <summary>
    /// 생성자
    /// </summary>
    public CRecvParser_Mail()
    {
    }

    /// <summary>
    /// Marked Conditional on UNITY_EDITOR, so calls to it are compiled only when that symbol is
    /// defined; its body is empty.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    /// <summary>
    /// Sets PostMgr.NewPost from bNewPost, where any value above zero means true. It then refreshes
    /// the new-mail sprite on the top-right and hero-menu windows, each only when that window
    /// exists and is active.
    /// </summary>
    public bool AnsPostCount(CBuffer PacketBuff)
    {
        // The lock is released before the result check, so it is freed on error replies too.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_POSTCOUNT Data = Reader.Read<ANS_POSTCOUNT>();
        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        if (0 < Data.bNewPost)
        {
            Global.PostMgr.NewPost = true;
        }
        else
        {
            Global.PostMgr.NewPost = false;
        }

        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (null != RightTopWindow && RightTopWindow.IsActive())
        {
            RightTopWindow.SetNewSprite();
        }

        CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != HeroMenuWindow && HeroMenuWindow.IsActive())
        {
            HeroMenuWindow.SetNewSprite();
        }

        return true;
    }

    /// <summary>
    /// Rebuilds PostMgr's list from scratch: Init clears it, then the PostNum POST_LIST records
    /// that follow the header are read in order and added. With PostNum zero or less the list stays
    /// empty, but the UI is still reset and the page info still set.
    /// </summary>
    public bool AnsPostList(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_POSTLIST Data = Reader.Read<ANS_POSTLIST>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);
        Global.PostMgr.Init();

        POST_LIST[] PostList = null;
        if (0 < Data.PostNum)
        {
            PostList = new POST_LIST[Data.PostNum];
            for (int i = 0; i < Data.PostNum; ++i)
            {
                PostList[i] = Reader.Read<POST_LIST>();
                Global.PostMgr.AddPost(PostList[i]);
            }
        }

        Global.PostMgr.ReSetUI();
        // Page size and post count come straight from the reply header, and the waiting window is
        // stopped at once with a zero delay.
        Global.PostMgr.SetPostInfo(Data.PageSize, Data.PostNum);
        Global.WindowMgr.WaitingWindow.Stop(0f);

        return true;
    }

    /// <summary>
    /// Shows one post's details and its PostItemNum POST_ITEM attachments in the mailbox window.
    /// The attachments are read only while the window is active; otherwise RecvAll is cleared,
    /// ending any receive-all run.
    /// </summary>
    public bool AnsPostInfo(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_POSTINFO Data = Reader.Read<ANS_POSTINFO>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            Global.PostMgr.RecvAll = false;
            return true;
        }

        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        // Returns without touching RecvAll when no mailbox window exists.
        if (MailBoxWindow==null)
        {
            return true;
        }
        if (MailBoxWindow.IsActive())
        {
            POST_ITEM[] PostItem = null;
            if (0 < Data.PostItemNum)
            {
                PostItem = new POST_ITEM[Data.PostItemNum];
                for (int i = 0; i < Data.PostItemNum; ++i)
                {
                    PostItem[i] = Reader.Read<POST_ITEM>();
                }
            }

            MailBoxWindow.AnsPostInfo(Data.PostInfo, PostItem, Data.PostItemNum);

            // The next request in the run is sent from the waiting window's callback after a 0.5
            // second wait, using the post's Idx.
            if (Global.PostMgr.RecvAll)
            {
                if (0 < Data.PostItemNum)
                {
                    Global.WindowMgr.WaitingWindow.PlayWaitTime((bool result) => {
                        Global.WindowMgr.WaitingWindow.Stop(0f);
                        Global.NetworkMgr.ReqGetPostItem(Data.PostInfo.Idx);
                    }, EMSG_BOX_STYLE.UNKNOWN, 0.5f);
                }
                else
                {
                    Global.WindowMgr.WaitingWindow.PlayWaitTime((bool result) => {
                        Global.WindowMgr.WaitingWindow.Stop(0f);
                        Global.NetworkMgr.ReqDeletePost(Data.PostInfo.Idx);
                    }, EMSG_BOX_STYLE.UNKNOWN, 0.5f);
                }
            }
        }
        else
        {
            Global.PostMgr.RecvAll = false;
        }

        return true;
    }

    /// <summary>
    /// Releases both the MAIL and ITEM locks. On success the mailbox window, if present, is told
    /// which post was taken. Deletion of that post is requested whether or not the window exists.
    /// </summary>
    public bool AnsGetPostItem(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_GETPOSTITEM Data = Reader.Read<ANS_GETPOSTITEM>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            Global.PostMgr.RecvAll = false;
            return true;
        }

        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (null != MailBoxWindow)
        {
            MailBoxWindow.AnsGetPostItem(Data.PostIdx);
        }

        Global.NetworkMgr.ReqDeletePost(Data.PostIdx);

        return true;
    }

    /// <summary>
    /// Removes the post locally, then opens the first remaining post. The mail alarm keyed by the
    /// same PostIdx, which AnsAddPost creates, is deleted as well.
    /// </summary>
    public bool AnsDeletePost(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_DELETEPOST Data = Reader.Read<ANS_DELETEPOST>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            Global.PostMgr.RecvAll = false;
            return true;
        }

        Global.PostMgr.RemovePost(Data.PostIdx);
        Global.PostMgr.OpenFirstPost();
        if (Global.PostMgr.GetFirstIdx() <= 0)
        {
            Global.PostMgr.RecvAll = false;
        }

        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_NOTIC, Data.PostIdx, true);

        return true;
    }

    /// <summary>
    /// Clears the mailbox list and PostMgr only when a mailbox window exists; if it does not,
    /// PostMgr's data is left as it is.
    /// </summary>
    public bool AnsClearPostList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_CLEARPOSTLIST Data = Reader.Read<ANS_CLEARPOSTLIST>();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.MAIL);

        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (MailBoxWindow == null)
        {
            return true;
        }
        MailBoxWindow.ClearPostList();
        Global.PostMgr.Init();

        return true;
    }

    /// <summary>
    /// Server push announcing a new post, so no lock is released here. The popup and the mail alarm
    /// use interface text 862 when the sender name is null or empty. Otherwise they use text 861
    /// formatted with the sender name, and the alarm is keyed by PostIdx.
    /// </summary>
    public bool AnsAddPost(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_ADDPOST Data = Reader.Read<ANS_ADDPOST>();
        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        string strPopUpMsg = string.Empty;
        if (string.IsNullOrEmpty(Data.szSenderName))
        {
            strPopUpMsg = Global.DataMgr.GetInterFaceText(862);
            Global.NoticeMgr.AddPopUpNotice(strPopUpMsg);
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_NOTIC, strPopUpMsg, Data.PostIdx);
        }
        else
        {
            strPopUpMsg = string.Format(Global.DataMgr.GetInterFaceText(861), Data.szSenderName);
            Global.NoticeMgr.AddPopUpNotice(strPopUpMsg);
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_NOTIC, strPopUpMsg, Data.PostIdx);
        }


        Global.PostMgr.NewPost = true;

        // Unlike AnsPostCount, this sprite refresh needs only that the window exists, not that it
        // is active.
        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (null != RightTopWindow)
        {
            RightTopWindow.SetNewSprite();
        }

        // An active mailbox is reset and page 0 is requested again; an inactive one gets no
        // update. The hero-menu sprite is refreshed only when no mailbox window exists at all.
        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (null != MailBoxWindow)
        {
            if (MailBoxWindow.IsActive())
            {
                Global.PostMgr.Init();
                Global.PostMgr.ReqPostList(0);
                MailBoxWindow.ClearPostList();
            }
        }
        else
        {
            CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != HeroMenuWindow)
            {
                HeroMenuWindow.SetNewSprite();
            }
        }

        return true;
    }
}
