/*
 * Turns guild-related server packets into client state and UI updates. Each public handler takes a
 * received buffer, decodes one fixed packet struct with a new CPacketReader, and then updates the
 * shared Global managers (GuildMgr, HERO, ChatMgr, NoticeMgr, InDungeonMgr) and any open guild
 * window panels. Reply handlers usually release the GUILD network lock and stop the waiting window
 * first, then show an error popup and return early when Header.Rtn is negative. List packets carry
 * a count in the fixed part, followed by that many records, which must be read from the same
 * reader in order. Every handler returns true on every path.
 */
using UnityEngine;
using System.Collections.Generic;
using NetWork;

/// <summary>
/// Has no fields, so handlers share no state with each other; everything they change lives in the
/// Global managers or in window objects.
/// </summary>
public class CRecvParser_Guild
{
    public CRecvParser_Guild()
    {
    }

    /// <summary>
    /// Because of the Conditional attribute, the compiler drops calls to this method unless
    /// UNITY_EDITOR is defined; the body is empty either way.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    /// <summary>
    /// Reply to the hero's own guild creation request; on success the hero becomes a member of the
    /// new guild.
    /// </summary>
    public bool AnsCreateGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        // The lock is released and the waiting window stopped before decoding, so the UI is freed
        // on both the error and success paths.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        Global.WindowMgr.WaitingWindow.Stop();

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_CREATEGUILD packet = Reader.Read<PacketDef.ANS_CREATEGUILD>();

        // A negative Rtn is an error code that GetErrorText turns into display text; nothing else
        // changes in that case.
        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        // The packet carries the resulting balance of one currency, not a delta, so the stored
        // amount is overwritten directly.
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.PointType, packet.PointBalance);
        // The guild id and name are written to both GuildMgr and the hero object, because guild
        // logic and the hero's name display read them from different places.
        Global.GuildMgr.SetGuildId(packet.GuildIdx);
        Global.GuildMgr.SetGuildName(packet.GuildName);

        Global.HERO.SetGulidName(packet.GuildName);
        Global.HERO.ObjectIdentity.m_GuildId = packet.GuildIdx;

        // The guild window is refreshed only if it exists and is visible; a closed window picks up
        // GuildMgr state when it next builds its content.
        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Win && Win.IsActive())
        {
            Win.SetGuildWin();
        }

        return true;
    }

    /// <summary>
    /// Reply confirming that the hero has left the guild, whether they quit or were rejected
    /// (bReject == 1); it clears all local guild membership.
    /// </summary>
    public bool AnsQuitGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_QUITGUILD packet = Reader.Read<PacketDef.ANS_QUITGUILD>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        string msg;
        // Both message formats are filled with GuildMgr.GuildName, so they must be built before
        // GuildMgr.Init below runs.
        if (packet.bReject == 1)
        {
            msg = string.Format(Global.DataMgr.GetInterFaceText(4142), Global.GuildMgr.GuildName);
        }
        else
        {
            msg = string.Format(Global.DataMgr.GetInterFaceText(4145), Global.GuildMgr.GuildName);
        }

        Global.NoticeMgr.AddPopUpNotice(msg);

        // Init runs after the notice is built; the hero's guild name and id are then cleared
        // separately, because they live on the hero object and not in GuildMgr.
        Global.GuildMgr.Init();

        Global.HERO.SetGulidName(string.Empty);
        Global.HERO.ObjectIdentity.m_GuildId = 0;
        // 길드 채팅 창 제거
        Global.ChatMgr.ClearGuildChat();

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        // Unlike AnsCreateGuild, this only checks that the window exists, so SetGuildWin also runs
        // on a hidden guild window.
        if (null != Win)
        {
            Win.SetGuildWin();
        }

        CLeftQuestWindow LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        if (null != LeftQuestWindow)
        {
            if (LeftQuestWindow.IsActive())
            {
                LeftQuestWindow.UpdateLeftQuest();
            }
        }

        // A hero inside a dungeon whose definition type is the guild type is logged out of it,
        // since they no longer belong to the guild; other dungeon types are left alone.
        if (Global.InDungeonMgr.IsInDun)
        {
            SIndunDEF? _IndunDef = Global.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
            if (_IndunDef.HasValue)
            {
                if (_IndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_GUILD)
                {
                    Global.InDungeonMgr.IndunLogout(); //인던.. 로그아웃!
                }
            }
        }


        return true;
    }

    /// <summary>
    /// Broadcast that another member left or was rejected; it posts a popup and a guild chat line,
    /// then drops the member from the local roster.
    /// </summary>
    public bool SynQuitGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_QUITGUILD packet = Reader.Read<PacketDef.SYN_QUITGUILD>();

        // The name is looked up while the member is still in GuildMgr's list; RemoveGuildMember
        // runs only after the messages are built.
        string name = Global.GuildMgr.GetGuildMemberName(packet.CharacterIdx);

        // If the member can't be found, no popup or chat line is shown, but the removal and grid
        // refresh below still run.
        if (false == string.IsNullOrEmpty(name))
        {
            string quitMsg = string.Empty;
            string quitChatMsg = string.Empty;
            if (packet.bReject == 1)
            {
                quitMsg = string.Format(Global.DataMgr.GetInterFaceText(4136), name);
                quitChatMsg = string.Format(Global.DataMgr.GetInterFaceText(4236), name);
            }
            else
            {
                quitMsg = string.Format(Global.DataMgr.GetInterFaceText(4127), name);
                quitChatMsg = string.Format(Global.DataMgr.GetInterFaceText(4227), name);
            }

            Global.NoticeMgr.AddPopUpNotice(quitMsg);

            // A null character info with the guild chat type posts the line into guild chat
            // without a speaking character.
            Global.ChatMgr.AnsChattingMsg(null, quitChatMsg, ECHAT_TYPE.ECHAT_TYPE_GUILD, 0, 0);
        }

        Global.GuildMgr.RemoveGuildMember(packet.CharacterIdx);

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Win && Win.MyInfoWin.IsActive())
        {
            Win.MyInfoWin.UpdateMemberGrid();
        }

        return true;
    }

    /// <summary>
    /// Reply carrying the full guild record, the hero's position and the member list; GuildMgr is
    /// rebuilt from it.
    /// </summary>
    public bool AnsGuildInfo(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDINFO packet = Reader.Read<PacketDef.ANS_GUILDINFO>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        Global.GuildMgr.SetGuildInfo(packet.GuildInfo);
        Global.GuildMgr.SetGuildId(packet.GuildInfo.Idx);
        Global.GuildMgr.SetPosition(packet.Position);

        // The old member list is cleared only when the packet brings members. With MemberNum 0,
        // the previous list is kept as it was.
        if (0 < packet.MemberNum)
        {
            Global.GuildMgr.ClearMemberLIst();
        }

        // Each iteration reads the next GUILDMEMBER_INFO after the fixed header. For example,
        // MemberNum 3 reads three records in sequence, and each is passed together with the total
        // count 3.
        for (int i = 0; i < packet.MemberNum; i++)
        {
            PacketDataDef.GUILDMEMBER_INFO meMber = Reader.Read<PacketDataDef.GUILDMEMBER_INFO>();
            Global.GuildMgr.AddGUildMember(meMber, packet.MemberNum);
        }

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive())
        {
            Win.SetGuildWin();

            // The member grid is rebuilt only when members arrived, which matches the clear step
            // above.
            if (0 < packet.MemberNum && Win.MyInfoWin.IsActive())
            {
                Win.MyInfoWin.UpdateMemberGrid();
            }
        }
        return true;
    }

    /// <summary>
    /// Reply to a guild search, sent as a page of GUILDLIST records; SearchType decides which panel
    /// consumes them.
    /// </summary>
    public bool AnsGuildList(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDLIST packet = Reader.Read<PacketDef.ANS_GUILDLIST>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }


        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        // If the guild window is closed, the records after the header are never read; the reader
        // is local, so the skipped data is simply dropped.
        if (null != Win && Win.IsActive())
        {
            switch ((EGUILD_SEARCHTYPE)packet.SearchType)
            {
                case EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_RANKING:
                    {
                        if (Win.RankWin.IsActive())
                        {
                            // Paging info is set before the records are added, so the rank panel
                            // knows the page, page size and count before it fills rows;
                            // UpdateRankList then redraws once after all rows are in.
                            Win.RankWin.AddRankInfo(packet.Page, packet.PageSize, packet.GuildNum);
                            for (int i = 0; i < packet.GuildNum; i++)
                            {
                                PacketDataDef.GUILDLIST Sguild = Reader.Read<PacketDataDef.GUILDLIST>();
                                Win.RankWin.AddRankList(Sguild);
                            }
                            Win.RankWin.UpdateRankList();
                        }
                    }
                    break;
                // Keyword and random searches share a branch: they go to the find panel when it is
                // open, and to the rank panel's find list only for keyword searches.
                case EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD:
                case EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_RANDOM:
                    {
                        if (Win.FindWin.IsActive())
                        {
                            // SearchKeyword is passed along with the paging info, and SearchType
                            // goes to each AddGuildList call, so the find panel can tell a keyword
                            // result from a random one.
                            Win.FindWin.AddFindInfo(packet.Page, packet.PageSize, packet.GuildNum, packet.SearchKeyword);
                            for (int i = 0; i < packet.GuildNum; i++)
                            {
                                PacketDataDef.GUILDLIST Sguild = Reader.Read<PacketDataDef.GUILDLIST>();
                                Win.FindWin.AddGuildList(Sguild, packet.SearchType);
                            }
                            Win.FindWin.m_Grid.UpdateAllCellData();
                        }
                        else if (Win.RankWin.IsActive() && (EGUILD_SEARCHTYPE)packet.SearchType == EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD)
                        {
                            for (int i = 0; i < packet.GuildNum; i++)
                            {
                                PacketDataDef.GUILDLIST Sguild = Reader.Read<PacketDataDef.GUILDLIST>();
                                Win.RankWin.AddFindList(Sguild);
                            }
                        }
                    }
                    break;
                
            }
        }

        return true;
    }

    /// <summary>
    /// Reply listing the guilds the hero has applied to; they are shown in the find panel's
    /// subscription grid.
    /// </summary>
    public bool AnsJoinWaitGuildInfo(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_JOINWAITGUILDINFO packet = Reader.Read<PacketDef.ANS_JOINWAITGUILDINFO>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive())
        {
            if (Win.FindWin.IsActive())
            {
                // A positive JoinWaitNum reads that many GUILDLIST records in order, then
                // refreshes the subscription grid once.
                if (0 < packet.JoinWaitNum)  //신청길드정보가있으면추가
                {
                    for (int i = 0; i < packet.JoinWaitNum; i++)
                    {
                        PacketDataDef.GUILDLIST Sguild = Reader.Read<PacketDataDef.GUILDLIST>();
                        Win.FindWin.AddSubScriptList(Sguild);
                    }
                    Win.FindWin.m_SubScriptGrid.UpdateAllCellData();
                }
                else //0이면... 전부날아간거므로 신청길드팝업도 날아가야함
                {
                    // A zero count means every application is gone, so null is passed to clear the
                    // applied-guild popup.
                    Win.FindWin.AddSubScriptList(null);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Broadcast of the guild's recruit settings (join state and required character level); it is
    /// applied only to an open management panel.
    /// </summary>
    public bool SynSetGuildRecruit(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        PacketDef.SYN_SETGUILDRECRUIT packet = Reader.Read<PacketDef.SYN_SETGUILDRECRUIT>();

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive()
            && Win.MangeWin.IsActive())
        {
            // AcceptCancel runs before the new state is applied to the management panel.
            Win.MangeWin.AcceptCancel();
            Win.MangeWin.RecruiStatetInfo(packet.JoinState, packet.NeedCharLev);

        }

        return true;
    }

    /// <summary>
    /// Reply with one page of guild history entries.
    /// </summary>
    public bool AnsGuildHistoryList(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDHISTORYLIST packet = Reader.Read<PacketDef.ANS_GUILDHISTORYLIST>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win)
        {
            // Paging info is recorded whenever the window object exists, even if hidden; the
            // entries themselves are read only when both the window and the history panel are
            // visible.
            Win.HistoryWin.AddHistoryInfo(packet.Page, packet.PageSize, packet.HistoryNum);

            if (0 < packet.HistoryNum && Win.IsActive() && Win.HistoryWin.IsActive())
            {
                // For example, HistoryNum 5 with the panel open reads five GUILD_HISTORY records,
                // then refreshes the grid once.
                for (int i = 0; i < packet.HistoryNum; i++)
                {
                    PacketDataDef.GUILD_HISTORY history = Reader.Read<PacketDataDef.GUILD_HISTORY>();
                    Win.HistoryWin.AddHistoryList(history);
                }
                Win.HistoryWin.m_Grid.UpdateAllCellData();
            }
        }

        return true;
    }

    /// <summary>
    /// Reply with the guild's recruit info; it is stored in GuildMgr whether or not any window
    /// shows it.
    /// </summary>
    public bool AnsGuildRecruitInfo(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDRECRUITINFO packet = Reader.Read<PacketDef.ANS_GUILDRECRUITINFO>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        Global.GuildMgr.SetGuildRecruitInfo(packet.GuildRecruitInfo);

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Win && Win.IsActive()
            && Win.MangeWin.IsActive())
        {
            // The management panel gets the same struct that was just stored in GuildMgr.
            Win.MangeWin.RecruitInfo(packet.GuildRecruitInfo);
        }

        return true;
    }


    /// <summary>
    /// Reply confirming that the hero joined a guild; it sets membership on the hero and in
    /// GuildMgr, like AnsCreateGuild.
    /// </summary>
    public bool AnsJoinGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_JOINGUILD packet = Reader.Read<PacketDef.ANS_JOINGUILD>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        Global.HERO.ObjectIdentity.m_GuildId = packet.GuildIdx;
        Global.HERO.SetGulidName(packet.GuildName);
        Global.GuildMgr.SetGuildId(packet.GuildIdx);
        Global.GuildMgr.SetGuildName(packet.GuildName);

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Win && Win.IsActive())
        {
            // The find panel's search results are cleared before SetGuildWin switches the window
            // to its member view.
            if ( Win.FindWin.IsActive())
            {
                Win.FindWin.Clear();
            }

            Win.SetGuildWin();
        }
        // Guild daily quest progress kept from before joining is cleared; ClearDailyQuest gets the
        // guild daily quest type as an int.
        Global.QuestMgr.ClearDailyQuest((int)EQUEST_TYPE.EQUEST_TYPE_GUILDDAILY);

        Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(4160), packet.GuildName));

        return true;
    }

    /// <summary>
    /// Reply confirming a join application; the guild is marked with join state 1 in both the rank
    /// and find panels.
    /// </summary>
    public bool AnsJoinWaitGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_JOINWAITGUILD packet = Reader.Read<PacketDef.ANS_JOINWAITGUILD>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive())
        {
            // State 1 here pairs with state 0 in AnsCancelJoinGuild. Both panels are updated
            // without checking which one is visible.
            Win.RankWin.UpdateGuildJoinState(packet.GuildIdx,1);
            Win.FindWin.UpdateGuildJoinState(packet.GuildIdx, 1);
        }

        return true;
    }

    /// <summary>
    /// Broadcast that a new member joined; GuildMgr gets the member without a total count, unlike
    /// the bulk load in AnsGuildInfo.
    /// </summary>
    public bool SynJoinGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_JOINGUILD packet = Reader.Read<PacketDef.SYN_JOINGUILD>();

        Global.GuildMgr.AddGUildMember(packet.MemberInfo);

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive())
        {
            if (Win.MyInfoWin.IsActive())
            {
                Win.MyInfoWin.UpdateMemberGrid();
            }

            // If the management panel is open, its wait list is cleared and page 0 is requested
            // again, because the newcomer may have come off that list; the fresh list arrives
            // through AnsGuildWaitList.
            if (Win.MangeWin.IsActive())
            {
                Win.MangeWin.ClearWaitList();
                Global.NetworkMgr.ReqGuildWaitList(0);
            }
        }
    
        // The popup and the guild chat line use different text ids but the same name argument.
        Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(4126), packet.MemberInfo.szName));
        Global.ChatMgr.AnsChattingMsg(null, string.Format(Global.DataMgr.GetInterFaceText(4226), packet.MemberInfo.szName), ECHAT_TYPE.ECHAT_TYPE_GUILD, 0,0);
        return true;
    }

    /// <summary>
    /// Incoming guild invitation; it is queued as a notice alarm and nothing is decoded beyond the
    /// fixed struct.
    /// </summary>
    public bool ReqInviteGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.REQ_INVITEGUILD packet = Reader.Read<PacketDef.REQ_INVITEGUILD>();

        string msg = string.Format(Global.DataMgr.GetInterFaceText(4124), packet.GuildName);

        // The whole decoded packet is attached to the alarm, so whatever the alarm does later can
        // reach the invitation data.
        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_INVITE, msg, packet);

        return true;
    }

    /// <summary>
    /// Reply to an invitation the hero sent; it reports whether the invited character accepted.
    /// </summary>
    public bool AnsInviteGuild(NetWork.Tcp.CBuffer PacketBuff)
    {

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_INVITEGUILD packet = Reader.Read<PacketDef.ANS_INVITEGUILD>();

        if(packet.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        // On a positive bAccept, the acceptance is forwarded to the server as an accept-join
        // request for that character with value 1; otherwise a popup names the character who
        // declined.
        if (0 < packet.bAccept)
        {
            Global.NetworkMgr.ReqAcceptJoinGuild(packet.CharacterIdx, 1);
        }
        else
        {
            Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(673), packet.CharName));
        }

        
        return true;
    }
    /// <summary>
    /// Decodes the reply and shows a popup only when Rtn is negative; success changes no local
    /// state.
    /// </summary>
    public bool AnsRejectGuildMember(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_REJECTGUILDMEMBER packet = Reader.Read<PacketDef.ANS_REJECTGUILDMEMBER>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        

        return true;

    }

    /// <summary>
    /// Broadcast of a new recruit message; unlike recruit info, it is not stored in GuildMgr, so
    /// only an open management panel shows the new text.
    /// </summary>
    public bool SynSetGuildRecruitmsg(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        PacketDef.SYN_SET_GUILDRECRUITMSG packet = Reader.Read<PacketDef.SYN_SET_GUILDRECRUITMSG>();




       

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Win && Win.IsActive()
            && Win.MangeWin.IsActive())
        {
            Win.MangeWin.SetRecruit(packet.szRecruit);
           
        }
        return true;
    }

    /// <summary>
    /// Reply with one page of join applicants for the management panel.
    /// </summary>
    public bool AnsGuildWaitList(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDWAITLIST packet = Reader.Read<PacketDef.ANS_GUILDWAITLIST>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win)
        {
            // Like the history page, paging info is set whenever the window exists, but GUILD_WAIT
            // records are read only when the window and the management panel are both visible.
            Win.MangeWin.AddRequestUserInfo(packet.Page, packet.PageSize, packet.WaitNum);

            if (0 < packet.WaitNum && Win.IsActive() && Win.MangeWin.IsActive())
            {
                for (int i = 0; i < packet.WaitNum; i++)
                {
                    PacketDataDef.GUILD_WAIT WaitList = Reader.Read<PacketDataDef.GUILD_WAIT>();
                    Win.MangeWin.AddRequestList(WaitList);
                }
                Win.MangeWin.m_Grid.UpdateAllCellData();
            }
        }

        return true;
    }

    /// <summary>
    /// Reply with the guild's contribution state; the whole packet is stored in GuildMgr and the
    /// contribution panel reloads from it if open.
    /// </summary>
    public bool AnsGuildContribState(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDCONTRIBSTATE packet = Reader.Read<PacketDef.ANS_GUILDCONTRIBSTATE>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        Global.GuildMgr.SetContribInfo(packet);

        CGuildWindow Win = Global.WindowMgr.GetDynamicWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        // The contribution panel sits inside the event panel, so the guild window, the event panel
        // and the contribution panel must all be visible.
        if (null != Win && Win.IsActive() && Win.EventWin.IsActive() && Win.EventWin.m_ContribWin.IsActive())
        {
            Win.EventWin.m_ContribWin.LoadContrib();
        }

        return true;
    }

    /// <summary>
    /// Reply to a contribution made by the hero; it updates currency and contribution info,
    /// refreshes the panel and shows the rewards in a message box.
    /// </summary>
    public bool AnsGuildContrib(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDCONTRIB packet = Reader.Read<PacketDef.ANS_GUILDCONTRIB>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        // As in AnsCreateGuild, the packet gives the currency's new balance after the contribution
        // was paid.
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.PointType, packet.PointBalance);

        Global.GuildMgr.SetContirbInfo(packet.ContribType);



        CGuildWindow Win = Global.WindowMgr.GetDynamicWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive() && Win.EventWin.IsActive() && Win.EventWin.m_ContribWin.IsActive())
        {

                
            Win.EventWin.m_ContribWin.UpdateResult();
        }

        // Rewards come from local data tables keyed by the hero's level and the contribution type,
        // not from the packet.
        List<SGuildContribReward> Reward = new List<SGuildContribReward>();

        Global.DataMgr.GetGuildContribReward(Global.HERO.ObjectInfo.m_Lev, packet.ContribType, ref Reward);
        if (Reward.Count > 0)
        {
            SMsgItemBoxData[] kItemDatas = new SMsgItemBoxData[Reward.Count];
            for (int i = 0; i < Reward.Count; ++i)
            {
                // Only the EXP and POINT reward types set Type; any other type leaves that slot's
                // Type at its default value, while Id and Count are still filled.
                switch ((EGUILD_CONTRIBREWARDTYPE)Reward[i].Type)
                {
                    case EGUILD_CONTRIBREWARDTYPE.EGUILD_CONTRIBREWARDTYPE_EXP:
                        kItemDatas[i].Type = EMSGITEMBOX_TYPE.EXP;

                        break;
                    case EGUILD_CONTRIBREWARDTYPE.EGUILD_CONTRIBREWARDTYPE_POINT:
                        kItemDatas[i].Type = EMSGITEMBOX_TYPE.POINT;
                        break;
                }
                kItemDatas[i].Id = Reward[i].Id;
                // For example, a table row with Type EXP and Amount 500 becomes an entry with Type
                // EXP and Count 500; the amount is widened to long.
                kItemDatas[i].Count = (long)Reward[i].Amount;
            }
            // The box is created with Win as its owner even when the guild window was not found or
            // not shown.
            Global.WindowMgr.CreateMsgItemBox(Global.DataMgr.GetInterFaceText(467), Win, kItemDatas);
        }
        

        return true;
    }

    /// <summary>
    /// Broadcast of contribution points earned by a member; the same amount goes to that member's
    /// total and to the guild's experience.
    /// </summary>
    public bool SynGuildContribPoint(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_GUILDCONTRIBPOINT packet = Reader.Read<PacketDef.SYN_GUILDCONTRIBPOINT>();

        // A GuildId of 0 or less is treated as having no guild, so the update is ignored.
        if (Global.GuildMgr.GuildId > 0)
        {
            Global.GuildMgr.AddContribPoint(packet.CharacterIdx, packet.AddContribPoint);
            Global.GuildMgr.AddExp(packet.AddContribPoint);

            CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

            if (null != Win && Win.IsActive() && Win.MyInfoWin.IsActive())
            {
                Win.MyInfoWin.UpdateMemberGrid();
                // Reading .Value requires GuildMgr.GuildInfo to hold a value; if it were null,
                // this would throw InvalidOperationException.
                Win.MyInfoWin.SetGuildInfo((Global.GuildMgr.GuildInfo).Value);
            }
        }

        return true;
    }

    /// <summary>
    /// Broadcast of the guild's new ranking; it is stored and shown only while the hero has a guild
    /// id above 0.
    /// </summary>
    public bool SynGuildRanking(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_GUILD_RANKING packet = Reader.Read<PacketDef.SYN_GUILD_RANKING>();

        if (Global.GuildMgr.GuildId > 0)
        {
            Global.GuildMgr.SetRanking(packet.Ranking);

            CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

            if (null != Win && Win.IsActive() && Win.MyInfoWin.IsActive())
            {
                Win.MyInfoWin.SetGuildInfo((Global.GuildMgr.GuildInfo).Value);
            }
        }

        return true;
    }


    /// <summary>
    /// Broadcast that guild leadership moved from one member to another; it notifies the guild and
    /// swaps the two members' roles locally.
    /// </summary>
    public bool SynChangeGuildMaster(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHANGEGUILDMASTER packet = Reader.Read<PacketDef.SYN_CHANGEGUILDMASTER>();

        string NewMasterName = Global.GuildMgr.GetGuildMemberName(packet.NewMasterIdx);
        string OldMasterName = Global.GuildMgr.GetGuildMemberName(packet.OldMasterIdx);

        // Both names must resolve before the popup and chat line are posted; if either member is
        // unknown locally, the messages are skipped, but the role swap still happens.
        if (false == string.IsNullOrEmpty(NewMasterName) && false == string.IsNullOrEmpty(OldMasterName))
        {
            Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(4159), OldMasterName, NewMasterName));
            Global.ChatMgr.AnsChattingMsg(null, string.Format(Global.DataMgr.GetInterFaceText(4259), OldMasterName, NewMasterName), ECHAT_TYPE.ECHAT_TYPE_GUILD, 0, 0);
        }

        // If the hero is the old or the new master, the full guild info (page 0) is requested
        // again, so the hero's own position and view get fresh server data through AnsGuildInfo.
        if (Global.HERO.ObjectIdentity.m_Idx == packet.NewMasterIdx || Global.HERO.ObjectIdentity.m_Idx == packet.OldMasterIdx)
        {
            Global.NetworkMgr.ReqGuildInfo(0);
        }

        Global.GuildMgr.ChangeGuildMaster(packet.OldMasterIdx, packet.NewMasterIdx);

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive() && Win.MyInfoWin.IsActive())
        {
            Win.MyInfoWin.UpdateMemberGrid();
        }
    

        return true;
    }

    /// <summary>
    /// Broadcast that a member's guild position changed.
    /// </summary>
    public bool SynChangeGuildPosition(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_CHANGEGUILDPOSITION packet = Reader.Read<PacketDef.SYN_CHANGEGUILDPOSITION>();

        string Name = Global.GuildMgr.GetGuildMemberName(packet.CharacterIdx);

        if (false == string.IsNullOrEmpty(Name))
        {
            string strPostion = string.Empty;

            // The position text is chosen by position id; an id outside the three cases leaves
            // strPostion empty, so the message is formatted with a blank position.
            switch ((EGUILDMEMBER_POSITION)packet.Position)
            {
                case EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER:
                    strPostion = Global.DataMgr.GetInterFaceText(4111);
                    break;
                case EGUILDMEMBER_POSITION.EGUILDMEMBER_SUBMASTER:
                    strPostion = Global.DataMgr.GetInterFaceText(4112);
                    break;
                case EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL:
                    strPostion = Global.DataMgr.GetInterFaceText(4114);
                    break;
            }
            Global.NoticeMgr.AddPopUpNotice(string.Format(Global.DataMgr.GetInterFaceText(4131), Name, strPostion));
            Global.ChatMgr.AnsChattingMsg(null, string.Format(Global.DataMgr.GetInterFaceText(4231), Name, strPostion), ECHAT_TYPE.ECHAT_TYPE_GUILD, 0, 0);
        }

        // When the change is the hero's own, the hero's position is set locally at once, and the
        // full guild info is also requested again.
        if (Global.HERO.ObjectIdentity.m_Idx == packet.CharacterIdx)
        {
            Global.GuildMgr.SetPosition(packet.Position);
            Global.NetworkMgr.ReqGuildInfo(0);
        }

        Global.GuildMgr.ChangeGuildMemberPosition(packet.CharacterIdx, packet.Position);

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive() && Win.MyInfoWin.IsActive())
        {
            Win.MyInfoWin.UpdateMemberGrid();
        }

        return true;
    }

    /// <summary>
    /// Reply to accepting an applicant; the accepted character is removed from the management
    /// panel's request list.
    /// </summary>
    public bool AnsAcceptJoinGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_ACCEPTJOINGUILD packet = Reader.Read<PacketDef.ANS_ACCEPTJOINGUILD>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        // This checks only that the management panel is visible, not the guild window itself.
        if (null != Win && Win.MangeWin.IsActive())
        {
            Win.MangeWin.RemoveRequestList(packet.CharacterIdx);
        }

        return true;
    }

    

    /// <summary>
    /// Reply confirming that the guild was disbanded; it resets local guild state just as a quit
    /// does.
    /// </summary>
    public bool AnsDeleteGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_DELETEGUILD packet = Reader.Read<PacketDef.ANS_DELETEGUILD>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(4154));

        Global.GuildMgr.Init();
        Global.HERO.SetGulidName(string.Empty);
        Global.HERO.ObjectIdentity.m_GuildId = 0;

        // 길드 채팅 창 제거
        Global.ChatMgr.ClearGuildChat();

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Win)
        {
            Win.SetGuildWin();
        }

        // Any dungeon is left here, with no check of the dungeon type, which differs from
        // AnsQuitGuild.
        if (Global.InDungeonMgr.IsInDun)
        {
            //이미 해산처리 되어있으므로 강퇴로 처리
            Global.InDungeonMgr.IndunLogout();
        }


        return true;
    }

    /// <summary>
    /// Reply with stored guild chat history; it is replayed into ChatMgr once.
    /// </summary>
    public bool AnsGuildChatList(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDCHATLIST packet = Reader.Read<PacketDef.ANS_GUILDCHATLIST>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        // IsRecvGuild acts as a once-only guard: after the first successful list is applied, later
        // lists are ignored, so no history line is added twice.
        if (Global.ChatMgr.IsRecvGuild)
        {
            return true;
        }

        // Each GUILD_CHAT_INFO record is read in order, and its sender fields are copied into a
        // CHATCHARACTER_INFO for ChatMgr. For example, ChatNum 3 posts three guild chat lines.
        for (int i = 0; i < packet.ChatNum; i++)
        {
            PacketDataDef.GUILD_CHAT_INFO chatInfo = Reader.Read<PacketDataDef.GUILD_CHAT_INFO>();

            PacketDataDef.CHATCHARACTER_INFO charinfo;
            charinfo.szName = chatInfo.szName;
            charinfo.Idx = chatInfo.Idx;
            charinfo.Race = chatInfo.Race;
            charinfo.Class = chatInfo.Class;

            // 여기서 ChatMgr에 메시지 전달만 한다.
            Global.ChatMgr.AnsChattingMsg(charinfo, chatInfo.szChatMsg, ECHAT_TYPE.ECHAT_TYPE_GUILD, 0, 0);
        }

        // The flag is set only after the loop, so an error reply or an early return leaves it
        // unset and a later list can still be applied.
        Global.ChatMgr.IsRecvGuild = true;
        return true;
    }

    /// <summary>
    /// Broadcast of a new guild notice; it is stored in GuildMgr in all cases and shown at once
    /// only if the guild info panel is open.
    /// </summary>
    public bool SynSetGuildNotice(NetWork.Tcp.CBuffer PacketBuff)
    {

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_SETGUILDNOTICE packet = Reader.Read<PacketDef.SYN_SETGUILDNOTICE>();

        Global.GuildMgr.SetNotice(packet.szNotice);

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive() && Win.MyInfoWin.IsActive())
        {
            Win.MyInfoWin.SetNotice(packet.szNotice);
        }

        return true;
    }

    

    /// <summary>
    /// Reply to cancelling a join application, used both by an applicant and by the guild side.
    /// </summary>
    public bool AnsCancelJoinGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_CANCELJOINGUILD packet = Reader.Read<PacketDef.ANS_CANCELJOINGUILD>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Win && Win.IsActive())
        {
            // With GuildMgr.GuildId at 0 the hero has no guild, so this is the applicant's own
            // cancel: the guild's join marker goes back to 0. Otherwise the hero is in a guild,
            // and the applicant is removed from the management request list.
            if (0 == Global.GuildMgr.GuildId)
            {
                Win.RankWin.UpdateGuildJoinState(packet.GuildIdx, 0);
                Win.FindWin.UpdateGuildJoinState(packet.GuildIdx, 0);
            }
            else
            {
                Win.MangeWin.RemoveRequestList(packet.CharacterIdx);
            }
        }

        return true;
    }

    /// <summary>
    /// Broadcast that a nearby character joined a guild; only the name and id shown on that
    /// character object are updated.
    /// </summary>
    public bool SynGuildIn(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_GUILDIN packet = Reader.Read<PacketDef.SYN_GUILDIN>();

        // The character is looked up by object id, and the as-cast yields null when the object is
        // missing or not a CCharacter, in which case the packet is ignored.
        CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, packet.Id) as CCharacter;

        if (null != Character)
        {
            Character.SetGulidName(packet.GuildName);
            Character.ObjectIdentity.m_GuildId = packet.GuildIdx;
        }

        return true;
    }

    /// <summary>
    /// Mirror of SynGuildIn: it clears the guild name and sets the guild id to 0 on that character,
    /// if found.
    /// </summary>
    public bool SynGuildOut(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_GUILDOUT packet = Reader.Read<PacketDef.SYN_GUILDOUT>();

        CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, packet.Id) as CCharacter;

        if (null != Character)
        {
            Character.SetGulidName(string.Empty);
            Character.ObjectIdentity.m_GuildId = 0;
        }

        return true;
    }

    /// <summary>
    /// Generic guild error broadcast; it releases the lock and shows the error text for the code in
    /// packet.Rtn.
    /// </summary>
    public bool SynGuildError(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        // The waiting window is stopped only if it is showing, because this packet may arrive
        // without a pending request.
        if (Global.WindowMgr.WaitingWindow.IsActive())
        {
            Global.WindowMgr.WaitingWindow.Stop();
        }

        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_GUILDERROR packet = Reader.Read<PacketDef.SYN_GUILDERROR>();

        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Rtn));

        return true;
    }

    /// <summary>
    /// Reply with the guild boss list; bosses with a positive Reward are marked in the guild boss
    /// window.
    /// </summary>
    public bool AnsGuildBossList(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_GUILDBOSSLIST packet = Reader.Read<PacketDef.ANS_GUILDBOSSLIST>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }


        CGuildBossWindow Win = Global.WindowMgr.GetDynamicWindow<CGuildBossWindow>(EWINDOW_ID.GuildBossWindow);
        // Records are read only when the boss window is visible and BossNum is positive; otherwise
        // the trailing data is left unread.
        if (null != Win && Win.IsActive() && 0 < packet.BossNum)
        {
            for (int i = 0; i < packet.BossNum; i++)
            {
                PacketDataDef.GUILDBOSSMEMBER bossMember = Reader.Read<PacketDataDef.GUILDBOSSMEMBER>();

                if (0 < bossMember.Reward)
                {
                    // Each boss with Reward above 0 is passed by monster id. For example, three
                    // records with Reward values 0, 2 and 1 mark the second and third bosses, and
                    // the call without arguments afterwards refreshes the window once.
                    Win.UpdateGuildBoss(bossMember.MonsterId);
                }
            }
            Win.UpdateGuildBoss();
        }

        return true;
    }

    /// <summary>
    /// Reply to summoning a guild boss; it applies the currency balance after the cost and closes
    /// the boss window if it is open.
    /// </summary>
    public bool AnsRecallGuildBoss(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_RECALLGUILDBOSS packet = Reader.Read<PacketDef.ANS_RECALLGUILDBOSS>();

        if (packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.PointType, packet.PointBalance);


        CGuildBossWindow Win = Global.WindowMgr.GetDynamicWindow<CGuildBossWindow>(EWINDOW_ID.GuildBossWindow);
        if (null != Win && Win.IsActive() )
        {
                Win.SetActiveWindow(false);
        }

       
        return true;
    }


    /// <summary>
    /// Broadcast of a member's level, gear score and login state; it is applied only if the
    /// packet's guild id matches the hero's guild.
    /// </summary>
    public bool SynGuildMemberInfo(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_GUILDMEMBERINFO packet = Reader.Read<PacketDef.SYN_GUILDMEMBERINFO>();


        if (Global.GuildMgr.GuildId == packet.GuildIdx)
        {

            Global.GuildMgr.ChangeMemberState(packet.CharacterIdx, packet.Lev, packet.GearScore, packet.bLogIn);


            CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

            if (null != Win && Win.IsActive() && Win.MyInfoWin.IsActive())
            {
                Win.MyInfoWin.UpdateMemberGrid();
            }
        }

        return true;
    }

    /// <summary>
    /// Broadcast that the applicant list changed; bIsAdd 1 means a new applicant arrived.
    /// </summary>
    public bool SynJoinWaitGuild(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_JOINWAITGUILD packet = Reader.Read<PacketDef.SYN_JOINWAITGUILD>();

        CGuildWindow Win = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (1 == packet.bIsAdd)
        {
          

            CHeroMenuWindow heroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(4157));
            // NewWait is set in GuildMgr so the new-applicant marker survives even when neither
            // the hero menu nor the guild window is open now.
            Global.GuildMgr.NewWait = true;
            if (null != heroWindow && heroWindow.IsActive())
            {
                
                heroWindow.SetGuildNewSprite(true);
            }

            if (null != Win && Win.IsActive())
            {
                // When the management panel is already visible, the applicant list is on screen,
                // so the new marker is hidden; otherwise it is shown.
                if (Win.MangeWin.IsActive())
                {
                   
                    Win.SetWaitNewSprite(false);
                }
                else
                {
                 
                    Win.SetWaitNewSprite(true);
                }
            }

        }

        // Whether an applicant was added or removed, an open management panel clears its wait list
        // and requests page 0 again.
        if (null != Win && Win.IsActive())
        {
            if (Win.MangeWin.IsActive())
            {
                Win.MangeWin.ClearWaitList();

                Global.NetworkMgr.ReqGuildWaitList(0);
            }
        }


        return true;
    }

    /// <summary>
    /// Broadcast of the guild boss summon result; bIsRecall above 0 picks one text and any other
    /// value picks the other, and each goes to both a popup and system chat.
    /// </summary>
    public bool SynRecallGuildBoss(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_RECALLGUILDBOSS packet = Reader.Read<PacketDef.SYN_RECALLGUILDBOSS>();

        if (packet.bIsRecall > 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(4069));
            Global.ChatMgr.AnsChattingMsg(null, Global.DataMgr.GetInterFaceText(4069), ECHAT_TYPE.ECHAT_TYPE_SYSTEM, 0, 0);
        }
        else
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(4073));
            Global.ChatMgr.AnsChattingMsg(null, Global.DataMgr.GetInterFaceText(4073), ECHAT_TYPE.ECHAT_TYPE_SYSTEM, 0, 0);
        }


        return true;
    }

    /// <summary>
    /// Plays the summon effect on a boss monster, but only while the hero is in a dungeon whose
    /// definition has the guild type.
    /// </summary>
    public bool SynGuildBossRecallEffect(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_GUILDBOSSRECALLEFFECT packet = Reader.Read<PacketDef.SYN_GUILDBOSSRECALLEFFECT>();

        if (Global.InDungeonMgr.IsInDun)
        {
            SIndunDEF? _IndunDef = Global.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
            if (_IndunDef.HasValue)
            {
                if (_IndunDef.Value.Type == (byte)EINDUN_TYPE.EINDUN_TYPE_GUILD)
                {
                    // The monster is looked up by its monster id; if it is not present locally, no
                    // effect or sound plays.
                    CMonster Monster = Global.ObjectMgr.GetObjectByMonsterId(packet.MonsterId);
                    if (null != Monster)
                    {
                        Monster.SetAttachEffect(52);
                        Global.SoundAction.PlaySFX(9021);
                    }
                }
            }
        }
       
        return true;
    }

    /// <summary>
    /// Broadcast of guild boss rewards; each INDUNREWARD_INFO record becomes one entry in a reward
    /// message box.
    /// </summary>
    public bool SynGuildBossReward(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader Reader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_GUILDBOSSREWARD packet = Reader.Read<PacketDef.SYN_GUILDBOSSREWARD>();


        if (0 < packet.RewardNum)
        {
            // The array is sized to RewardNum, and entry i is filled from the i-th record read, so
            // the records must be consumed in this loop in order.
            SMsgItemBoxData[] kItemDatas = new SMsgItemBoxData[packet.RewardNum];
            for (int i = 0; i < packet.RewardNum; ++i)
            {
                PacketDataDef.INDUNREWARD_INFO rewardInfo = Reader.Read<PacketDataDef.INDUNREWARD_INFO>();

                // Reward types are folded in pairs: ITEM and ITEMEX become ITEM, BOOTY and
                // REPEAT_BOOTY become BOOTY, POINT and POINTEX become POINT, and EXP stays EXP. A
                // type outside these cases keeps the default Type.
                switch ((EINDUN_REWARDTYPE)rewardInfo.Type)
                {
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEMEX:
                        kItemDatas[i].Type = EMSGITEMBOX_TYPE.ITEM;
                        break;
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
                    case EINDUN_REWARDTYPE.REPEAT_BOOTY:
                        kItemDatas[i].Type = EMSGITEMBOX_TYPE.BOOTY;
                        break;
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINTEX:
                        kItemDatas[i].Type = EMSGITEMBOX_TYPE.POINT;
                        break;
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
                        kItemDatas[i].Type = EMSGITEMBOX_TYPE.EXP;
                        break;
                }
                kItemDatas[i].Id = rewardInfo.ItemId;
                // For example, a record with Type POINTEX, ItemId 7 and Amount 300 becomes an
                // entry with Type POINT, Id 7 and Count 300.
                kItemDatas[i].Count = (long)rewardInfo.Amount;
            }

            // The box is owned by the hero menu window if GetActiveWindow returns it.
            CWindow wnd = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
            Global.WindowMgr.CreateMsgItemBox(Global.DataMgr.GetInterFaceText(466), wnd, kItemDatas);
        }

        return true;
    }

}
