/*
 * Keeps a per-category list of notice alarms for the player and mirrors their counts into the
 * notice list window, while also forwarding one-off messages such as item drops, experience,
 * currency and pop-up text to their own windows. Alarms enter through AddNoticeAlarm, may carry an
 * absolute expiry time that UpdateAlarmDelete sweeps against Time.time, and leave through the
 * DeleteNoticeAlarm overloads, AlarmDelete or Clear. SetFunction is the entry point when the
 * player picks an alarm: it routes by type and subtype to a handler that opens a menu or a
 * confirmation box, and the handler or SetFunction then removes the alarm. After most removals
 * CloseNoticeListWindow hides the list window once no list holds an entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class CNoticeManager {
    /// <summary>
    /// Incremented after each use, so the first alarm gets Id 0, the next 1, and so on; Ids are
    /// never reused while this instance lives.
    /// </summary>
    private uint m_IdGenerator;                 // Gen Id
    /// <summary>
    /// One list per alarm type, created lazily on the first add of that type. Deletions empty a
    /// list but leave its key in place, so an existing key does not mean there are alarms; only
    /// AlarmDelete and Clear remove keys.
    /// </summary>
    private Dictionary<ENoticeAlarmType, List<SNoticeAlarm>> m_NoticeAlarms = new Dictionary<ENoticeAlarmType,List<SNoticeAlarm>>();

    public CNoticeManager() {
        
    }

    /// <summary>
    /// DeleteTime is relative seconds; 0 means the alarm never expires on its own. The UI is
    /// refreshed only when bUIUpdate is true, and the list window is shown only if
    /// IsShowNoticeAlarms allows it, though its counts are still updated while hidden.
    /// </summary>
    public void AddNoticeAlarm( ENoticeAlarmType Type, ENoticeAlarmSubType SubType, string NoticeStr, object Data = null, float DeleteTime = 0f, bool bUIUpdate = true ) {
        //  새로운 노티스를 추가한다.
        SNoticeAlarm NoticeData = new SNoticeAlarm();
        NoticeData.m_Id = m_IdGenerator++;
        NoticeData.m_NoticeMsg = NoticeStr;
        NoticeData.m_Type = Type;
        NoticeData.m_SubType = SubType;
        NoticeData.m_Data = Data;
        if ( DeleteTime != 0f ) {
            // Stored as an absolute Time.time value so UpdateAlarmDelete can compare directly:
            // added at Time.time 100 with DeleteTime 5 gives 105, and the alarm is swept on the
            // first sweep at or after 105.
            NoticeData.m_DeleteTime = Time.time + DeleteTime;
        } else {
            // Zero is the marker UpdateAlarmDelete skips, so such an alarm stays until it is
            // deleted explicitly.
            NoticeData.m_DeleteTime = 0f;
        }
        // Creates the list on first use so the Add below and the count lookup after it cannot fail
        // on a missing key.
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            m_NoticeAlarms.Add(Type, new List<SNoticeAlarm>());
        }
        m_NoticeAlarms[Type].Add(NoticeData);
        //  UI에 반영한다.
        if (bUIUpdate) {
            CNoticeListWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (Wnd != null) {
                // Unlike UpdateNoticeAlarm, this path respects the loading, arena, director and
                // hero-menu checks before making the window visible.
                if (!Wnd.IsActive() && IsShowNoticeAlarms()) {
                    Wnd.SetActiveWindow(true);
                }
                Wnd.UIReset();
                // The window receives the type as an int together with the full count of that
                // type, not the number just added.
                Wnd.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);
                switch (Type) {
                    case ENoticeAlarmType.INVITE:
                        Wnd.OnInvite();
                        break;
                    case ENoticeAlarmType.PARTY:
                        Wnd.OnParty();
                        break;
                    case ENoticeAlarmType.GUILD:
                        Wnd.OnGuild();
                        break;
                    case ENoticeAlarmType.COMMUNITY:
                        Wnd.OnCommunity();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Forces the list window visible without the IsShowNoticeAlarms checks, then pushes the count
    /// of every type that has a key, including types whose list is now empty (count 0).
    /// </summary>
    public void UpdateNoticeAlarm() {
        CNoticeListWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (Wnd != null) {
            if (!Wnd.IsActive()) {
                Wnd.SetActiveWindow(true);
            }
            Wnd.UIReset();
            foreach( KeyValuePair<ENoticeAlarmType, List<SNoticeAlarm>> kvp in m_NoticeAlarms ) {
                Wnd.SetAlarm((int)kvp.Key, kvp.Value.Count);
            }
        }        
    }
    
    /// <summary>
    /// Hides the list window only when every list is empty; with no keys at all the loop does not
    /// run, bNone stays true and the window is hidden too.
    /// </summary>
    private void CloseNoticeListWindow()
    {
        bool bNone = true;
        foreach (KeyValuePair<ENoticeAlarmType, List<SNoticeAlarm>> kvp in m_NoticeAlarms)
        {
            if (kvp.Value.Count != 0)
            {
                bNone = false;
                break;
            }
        }

        if (bNone)
        {
            CNoticeListWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (Wnd != null)
            {
                Wnd.SetActiveWindow(false);
            }
        }
    }

    /// <summary>
    /// Empties every list and reports a count of 0 per type to the window before dropping all keys,
    /// so the window sees the zero counts while the types are still known; afterwards
    /// GetNoticeAlarm returns null for every type.
    /// </summary>
    public void AlarmDelete()
    {
        CNoticeListWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        foreach ( KeyValuePair<ENoticeAlarmType, List<SNoticeAlarm>> kvp in m_NoticeAlarms ) {
            List<SNoticeAlarm> alarm = kvp.Value;
            alarm.Clear();
            if ( Wnd != null ) {
                Wnd.SetAlarm( (int)kvp.Key, alarm.Count );
            }
        }
        m_NoticeAlarms.Clear();
        if ( Wnd != null ) {
            Wnd.UIReset();
        }
    }

    /// <summary>
    /// Meant to run repeatedly: removes alarms whose absolute expiry has passed. It does nothing at
    /// all, not even the close check, when the list window is not available.
    /// </summary>
    public void UpdateAlarmDelete() {
        CNoticeListWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (Wnd == null) {
            return;
        }
        // Set by any removal and not reset between types, so once one type loses an alarm every
        // type visited after it in the loop also has its count re-sent.
        bool bRefresh = false;
        foreach (KeyValuePair<ENoticeAlarmType, List<SNoticeAlarm>> kvp in m_NoticeAlarms) {
            List<SNoticeAlarm> alarm = kvp.Value;
            for ( int i = 0; i < alarm.Count; i++ ) {
                // A zero expiry means no automatic removal, so such entries are skipped even
                // though 0 is always less than Time.time.
                if ( alarm[i].m_DeleteTime != 0f ) {
                    if (alarm[i].m_DeleteTime <= Time.time) {
                        bRefresh = true;
                        alarm.RemoveAt(i);
                        // RemoveAt shifts the next element into index i; stepping back keeps it
                        // from being skipped. With expired entries at 0 and 1, i goes 0, removes,
                        // back to -1, then 0 again and removes the former entry 1.
                        i--;
                    }
                }
            }
            if ( bRefresh ) {
                Wnd.SetAlarm((int)kvp.Key, alarm.Count);
            }
        }
        if (bRefresh) {
            Wnd.UIReset();
        }
        // Called on every sweep that reaches this point, so the window is hidden as soon as the
        // last alarm anywhere expires.
        CloseNoticeListWindow();
    }

    /// <summary>
    /// AlarmData must hold a value; reading .Value on an empty nullable throws. Removes only the
    /// first list entry that compares equal to the given struct, using the list's equality, so a
    /// copy taken from GetNoticeAlarm matches its stored original.
    /// </summary>
    public void DeleteNoticeAlarm(SNoticeAlarm? AlarmData, bool bUIUpdate = true) {
        if (!m_NoticeAlarms.ContainsKey(AlarmData.Value.m_Type)) {
            return;
        }
        // Remove returns false and changes nothing when no entry matches, as happens if a handler
        // already deleted this alarm.
        m_NoticeAlarms[AlarmData.Value.m_Type].Remove(AlarmData.Value);
        //  UI에 반영한다.
        if (bUIUpdate) {
            CNoticeListWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (Wnd != null) {
                Wnd.UIReset();
                Wnd.SetAlarm((int)AlarmData.Value.m_Type, m_NoticeAlarms[AlarmData.Value.m_Type].Count);
            }
        }

        CloseNoticeListWindow();
    }

    /// <summary>
    /// Removes every alarm of the type whose subtype matches, not just the first; the key stays
    /// even when the list becomes empty.
    /// </summary>
    public void DeleteNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, bool bUIUpdate = true) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return;
        }
        for (int i = 0; i < m_NoticeAlarms[Type].Count; ++i) {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType) {
                m_NoticeAlarms[Type].RemoveAt(i);
                i--;
            }
        }
        //  UI에 반영한다.
        if (bUIUpdate) {
            CNoticeListWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (Wnd != null) {
                Wnd.UIReset();
                Wnd.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);
            }
        }

        CloseNoticeListWindow();
    }

    /// <summary>
    /// Same as the subtype overload but also requires the stored data to match; object.Equals
    /// treats two nulls as equal and compares boxed values by their own Equals, so a boxed ushort 5
    /// matches another boxed ushort 5.
    /// </summary>
    public void DeleteNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, object Data, bool bUIUpdate = true) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return;
        }
        for (int i = 0; i < m_NoticeAlarms[Type].Count; ++i) {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType ) {
                if ( object.Equals(m_NoticeAlarms[Type][i].m_Data, Data) ) {
                    m_NoticeAlarms[Type].RemoveAt(i);
                    i--;
                }
            }
        }
        //  UI에 반영한다.
        if (bUIUpdate) {
            CNoticeListWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (Wnd != null) {
                Wnd.UIReset();
                Wnd.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);
            }
        }

        CloseNoticeListWindow();
    }

    /// <summary>
    /// True as soon as one alarm of the type has the subtype; a type that was never added or was
    /// cleared gives false.
    /// </summary>
    public bool IsNoticeAlarm( ENoticeAlarmType Type, ENoticeAlarmSubType SubType ) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return false;
        }
        for ( int i = 0; i < m_NoticeAlarms[Type].Count; ++i ) {
            if ( m_NoticeAlarms[Type][i].m_SubType == SubType ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the manager's own list, not a copy, so changes made by the caller change the stored
    /// alarms; null when the type has no key.
    /// </summary>
    public List<SNoticeAlarm> GetNoticeAlarm( ENoticeAlarmType Type ) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return null;
        }
        return m_NoticeAlarms[Type];
    }

    /// <summary>
    /// Handles a player's choice of an alarm. For most types the handler runs first and the chosen
    /// alarm is removed afterward. INVITE alarms are not removed here: ActionInviteDungeon removes
    /// them only after the player accepts, so a declined invite stays listed.
    /// </summary>
    public void SetFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_Type) {
            case ENoticeAlarmType.MAIL:
                SetMailSubFunction(AlarmData);
                // SetMailSubFunction has already removed every alarm with this type and subtype,
                // so for those this removal finds nothing.
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.PARTY:
                SetPartSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.GUILD:
                SetGuildSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.COMMUNITY:
                SetCommunitySubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.INVITE:
                SetInviteSubFunction(AlarmData);
                break;
            case ENoticeAlarmType.SYSTEM:
                // For SYSTEM_NOTIC the handler returns before its own removal, so this call is the
                // one that removes the chosen alarm; for other system subtypes the handler has
                // already removed it.
                SetSystemSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            default:
                // Types without a handler are just removed.
                DeleteNoticeAlarm(AlarmData, true);
                break;
        }
    }

    private void SetPartSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            // A plain party notice has no action; selecting it only leads to its removal in
            // SetFunction.
            case ENoticeAlarmSubType.PARTY_NOTIC:
                break;
            case ENoticeAlarmSubType.PARTY_INVITE:
                ActionPartyInvite(AlarmData);
                break;
        }
    }

    /// <summary>
    /// m_Data must hold a party member record for this alarm type or the cast throws before any box
    /// is shown. The three buttons map left to accept (0), right to reject (1) and center to
    /// viewing the inviter's character.
    /// </summary>
    private void ActionPartyInvite(SNoticeAlarm? AlarmData) {
        PacketDataDef.PARTYMEMBER_INFO MemberInfo = (PacketDataDef.PARTYMEMBER_INFO)AlarmData.Value.m_Data;
        CMsgBox3Btn MsgBox = Global.WindowMgr.CreateMsgBox3Btn(AlarmData.Value.m_NoticeMsg,
                                                               Global.DataMgr.GetInterFaceText(106), Global.DataMgr.GetInterFaceText(3020),
                                                               Global.DataMgr.GetInterFaceText(105), null,
                                                               delegate (CMsgBox3Btn.EResult Result) {
                                                                   switch (Result) {
                                                                       case CMsgBox3Btn.EResult.LEFT:
                                                                           Global.NetworkMgr.AnsJoinParty(MemberInfo, 0);//승인
                                                                           break;
                                                                       case CMsgBox3Btn.EResult.CENTER:
                                                                           // The view request is skipped while the VIEW network
                                                                           // lock is set, so repeated presses cannot send
                                                                           // overlapping requests.
                                                                           if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
                                                                               Global.NetworkMgr.ReqViewCharacterInfo(MemberInfo.Idx);
                                                                           break;
                                                                       case CMsgBox3Btn.EResult.RIGHT:
                                                                           Global.NetworkMgr.AnsJoinParty(MemberInfo, 1);//거부
                                                                           break;
                                                                   }
                                                               });
        MsgBox.SetClose(true, false, true);
    }

    /// <summary>
    /// GUILD_NOTIC opens the hero menu on its guild page, activating the menu first if it is
    /// hidden; GUILD_INVITE asks for a yes or no answer.
    /// </summary>
    private void SetGuildSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.GUILD_NOTIC:
                CHeroMenuWindow GuildWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != GuildWnd) {
                    if (!GuildWnd.IsActive()) {
                        GuildWnd.SetActiveWindow(true);
                    }
                    GuildWnd.OnShowGuild();
                }
                break;
            case ENoticeAlarmSubType.GUILD_INVITE:
                ActionGuildInvite(AlarmData);
                break;
        }
    }

    /// <summary>
    /// m_Data must hold the guild invite request. The answer is sent as byte 1 for yes and 0 for
    /// no, along with the inviter's character index and the guild index.
    /// </summary>
    private void ActionGuildInvite(SNoticeAlarm? AlarmData) {
        PacketDef.REQ_INVITEGUILD Data = (PacketDef.REQ_INVITEGUILD)AlarmData.Value.m_Data;
        Global.WindowMgr.CreateMsgBox(AlarmData.Value.m_NoticeMsg, EMSG_BOX_STYLE.YES_NO, null,
                                                  delegate (bool bResult) {
                                                      Global.NetworkMgr.AnsInviteGuild(Data.CharacterIdx, bResult ? (byte)1 : (byte)0, Data.GuildIdx);
                                                      if (bResult) {
                                                          // On yes every remaining guild invite alarm is
                                                          // removed, not only the one chosen; SetFunction has
                                                          // already removed the chosen one either way.
                                                          this.DeleteNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_INVITE, true);
                                                      }
                                                  });
    }

    /// <summary>
    /// Only friend invites and dungeon notices have actions; COMMUNITY_NOTIC alarms are simply
    /// removed by SetFunction.
    /// </summary>
    private void SetCommunitySubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.COMMUNITY_NOTIC:
                break;
            case ENoticeAlarmSubType.COMMUNITY_FRIEND_INVITE:
                ActionFriendInvite(AlarmData);
                break;
            case ENoticeAlarmSubType.COMMUNITY_DUNGEON:
                ActionCommunityDungeon(AlarmData);
                break;
        }
    }
    
    /// <summary>
    /// The blocked and already-friend checks run before any box appears, so in those cases the
    /// player sees only a pop-up text and no answer is sent, while SetFunction still removes the
    /// alarm.
    /// </summary>
    private void ActionFriendInvite(SNoticeAlarm? AlarmData) {
        PacketDef.REQ_INSERTFRIEND Data = (PacketDef.REQ_INSERTFRIEND)AlarmData.Value.m_Data;
        if (Global.FriendMgr.IsBlockUser(Data.FriendInfo.szName)) {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(684));   // 차단된 유저입니다.
            return;
        }
        if (Global.FriendMgr.IsFriend(Data.FriendInfo.Idx)) {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(685));   // 이미 친구입니다.
            return;
        }

        Global.WindowMgr.CreateMsgBox(AlarmData.Value.m_NoticeMsg, EMSG_BOX_STYLE.YES_NO, null, delegate (bool bResult) {
            // The answer goes out as short 1 for yes and 0 for no, with the friend info taken from
            // the request.
            Global.NetworkMgr.AnsInsertFriend(Data.FriendInfo, bResult ? (short)1 : (short)0);
        });
    }

    /// <summary>
    /// m_Data must be a boxed ushort field id; unboxing to ushort throws for any other boxed type,
    /// even another integer type.
    /// </summary>
    private void ActionCommunityDungeon(SNoticeAlarm? AlarmData) {
        ushort FieldId = (ushort)AlarmData.Value.m_Data;
        SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(FieldId);
        CHeroMenuWindow HeroWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null == HeroWnd) {
            return;
        }

        // The hero menu is activated even when the field id has no dungeon definition, in which
        // case nothing further happens.
        if ( !HeroWnd.IsActive() ) {
            HeroWnd.SetActiveWindow(true);
        }

        if (IndunDef.HasValue) {
            switch ((EINDUN_TYPE)IndunDef.Value.Type) {
                case EINDUN_TYPE.EINDUN_TYPE_ELITE:
                    HeroWnd.OnShowDungeon();
                    // The dungeon tab and selection are applied only if the enter window is active
                    // after OnShowDungeon; otherwise the menu stays on the dungeon page with no
                    // preselection.
                    CDungeonEnterWindow DungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                    if (null != DungeonWnd && DungeonWnd.IsActive()) {
                        DungeonWnd.SetHardTab();
                        DungeonWnd.SelectDungeon(IndunDef);
                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_CHALLENGE:
                    HeroWnd.OnShowDungeon();
                    CDungeonEnterWindow ChaosWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                    if (null != ChaosWnd && ChaosWnd.IsActive()) {
                        ChaosWnd.SetChaosTab();
                        ChaosWnd.SelectDungeon(IndunDef);
                    }
                    break;
                default:
                    break;
            }
        }        
    }

    /// <summary>
    /// Only INVITE_DUNGEON has an action; other invite subtypes do nothing, and since SetFunction
    /// does not remove INVITE alarms they stay in the list.
    /// </summary>
    private void SetInviteSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.INVITE_DUNGEON:
                ActionInviteDungeon(AlarmData);
                break;
        }
    }

    /// <summary>
    /// m_Data must hold the matching-dungeon invite answer. Declining the box does nothing, so the
    /// alarm stays listed and can be chosen again until it expires or is deleted.
    /// </summary>
    private void ActionInviteDungeon(SNoticeAlarm? AlarmData) {
        PacketDef.ANS_INVITEMATCHINGINDUN Data = (PacketDef.ANS_INVITEMATCHINGINDUN)AlarmData.Value.m_Data;
        Global.WindowMgr.CreateMsgBox(AlarmData.Value.m_NoticeMsg, EMSG_BOX_STYLE.YES_NO, null,
                                                  delegate (bool bResult) {
                                                      if (bResult) {
                                                          // The block check runs only after the player says
                                                          // yes, and it ends the flow with a pop-up and no
                                                          // join request.
                                                          if (Global.FriendMgr.IsBlockUser(Data.szCharacterName)) {
                                                              Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(683));   // 차단된 유저입니다.
                                                              return;
                                                          }

                                                          SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(Data.FieldId);
                                                          // A dungeon with a nonzero price needs a second
                                                          // confirmation showing the currency name and price;
                                                          // a missing definition or a price of 0 joins at
                                                          // once.
                                                          if (IndunDef.HasValue && IndunDef.Value.Price != 0) {
                                                              string Message = string.Format(Global.DataMgr.GetInterFaceText(177),
                                                                                             CCurrencyManager.GetPointName((EPOINT_TYPE)IndunDef.Value.PriceType), IndunDef.Value.Price);
                                                              Global.WindowMgr.CreateMsgBoxPoint(string.Empty, Message, (EPOINT_TYPE)IndunDef.Value.PriceType, IndunDef.Value.Price, null,
                                                                                                          delegate (bool b) {
                                                                                                              if (b) {
                                                                                                                  // Removal and the join request happen only when the
                                                                                                                  // player confirms the payment; cancelling it leaves
                                                                                                                  // the alarm in place.
                                                                                                                  DeleteNoticeAlarm(ENoticeAlarmType.INVITE, ENoticeAlarmSubType.INVITE_DUNGEON, true);
                                                                                                                  Global.NetworkMgr.ReqJoinMatchingIndun(Data.UserIdx, Data.FieldId);
                                                                                                              }
                                                                                                          });
                                                          } else {
                                                              DeleteNoticeAlarm(ENoticeAlarmType.INVITE, ENoticeAlarmSubType.INVITE_DUNGEON, true);
                                                              Global.NetworkMgr.ReqJoinMatchingIndun(Data.UserIdx, Data.FieldId);
                                                          }
                                                          // Copies the alarm's absolute expiry (0 if it had
                                                          // none) into the dungeon manager. This runs as soon
                                                          // as the first box is accepted, before the player
                                                          // answers any price box.
                                                          Global.InDungeonMgr.InviteTime = AlarmData.Value.m_DeleteTime;
                                                      }
                                                  });
    }

    /// <summary>
    /// Each mail subtype opens a different hero menu page; afterward every alarm of the same type
    /// and subtype is removed and the list window is told to close its list.
    /// </summary>
    private void SetMailSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.MAIL_NOTIC:
                CHeroMenuWindow MailWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != MailWnd) {
                    if (!MailWnd.IsActive()) {
                        MailWnd.SetActiveWindow(true);
                    }
                    MailWnd.OnShowPost();
                }
                break;
            case ENoticeAlarmSubType.MAIL_ACHIEVE:
                CHeroMenuWindow AchieveWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != AchieveWnd) {
                    if (!AchieveWnd.IsActive()) {
                        AchieveWnd.SetActiveWindow(true);
                    }
                    AchieveWnd.OnShowAchieve();
                    CAchieveWindow Wnd = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
                    if (Wnd != null) {
                        // m_Data must be a boxed ushort here; a value of 1 selects toggle 0 and
                        // any other value selects toggle 1.
                        if ((ushort)AlarmData.Value.m_Data == 1) {
                            Wnd.SetToggle(0);
                        } else {
                            Wnd.SetToggle(1);
                        }
                    }
                }
                break;
            case ENoticeAlarmSubType.MAIL_CASHACHIEVE:
                CHeroMenuWindow CashWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != CashWnd) {
                    if (!CashWnd.IsActive()) {
                        CashWnd.SetActiveWindow(true);
                    }
                    CashWnd.OnShowEventByEventType(CEventWindow.EEVENT_TYPE.EEVENT_TYPE_GROWTH_PLAN);
                }
                break;
        }
        // Removes all alarms sharing this subtype, so choosing one of several mail notices removes
        // them all.
        this.DeleteNoticeAlarm(AlarmData.Value.m_Type, AlarmData.Value.m_SubType, true);
        CNoticeListWindow Wnd2 = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (Wnd2 != null) {
            Wnd2.OnListClose();
        }
    }

    /// <summary>
    /// Opens the hero menu page that matches the system subtype, then removes every alarm of that
    /// subtype and closes the list.
    /// </summary>
    private void SetSystemSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.SYSTEM_NOTIC:
                // Returns before the subtype-wide removal and OnListClose, so only the chosen
                // alarm is removed, by SetFunction, and the list stays open.
                return;
            case ENoticeAlarmSubType.SYSTEM_SKILL:
                CHeroMenuWindow SkillWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != SkillWnd) {
                    if (!SkillWnd.IsActive()) {
                        SkillWnd.SetActiveWindow(true);
                    }
                    SkillWnd.OnShowSkillLearn();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_TRANS:
            case ENoticeAlarmSubType.SYSTEM_TRANS_OPEN:
                CHeroMenuWindow TransWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != TransWnd) {
                    if (!TransWnd.IsActive()) {
                        TransWnd.SetActiveWindow(true);
                    }
                    TransWnd.OnShowTransform();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_COLLECTION:
                CHeroMenuWindow TerritoryWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != TerritoryWnd) {
                    if (!TerritoryWnd.IsActive()) {
                        TerritoryWnd.SetActiveWindow(true);
                    }
                    TerritoryWnd.OnShowTerritory();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_ARENA:
                CHeroMenuWindow ArenaWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != ArenaWnd) {
                    if (!ArenaWnd.IsActive()) {
                        ArenaWnd.SetActiveWindow(true);
                    }
                    ArenaWnd.OnShowArena();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_HERO:
                // No page is opened, but the removal and list close below still run.
                break;
            case ENoticeAlarmSubType.SYSTEM_ASTRA:
            case ENoticeAlarmSubType.SYSTEM_ASTRA_OPEN:
                CHeroMenuWindow AstraWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != AstraWnd) {
                    if (!AstraWnd.IsActive()) {
                        AstraWnd.SetActiveWindow(true);
                    }
                    AstraWnd.OnShowAstra();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_WING:
            case ENoticeAlarmSubType.SYSTEM_WING_OPEN:
                CHeroMenuWindow WingWnd = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != WingWnd) {
                    if (!WingWnd.IsActive()) {
                        WingWnd.SetActiveWindow(true);
                    }
                    WingWnd.OnShowWing();
                }
                break;
        }
        this.DeleteNoticeAlarm(AlarmData.Value.m_Type, AlarmData.Value.m_SubType, true);
        CNoticeListWindow Wnd2 = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (Wnd2 != null) {
            Wnd2.OnListClose();
        }
    }

    /// <summary>
    /// Same emptying as AlarmDelete but without touching any window, so the list window keeps
    /// showing its last counts.
    /// </summary>
    public void Clear() {
        foreach (KeyValuePair<ENoticeAlarmType, List<SNoticeAlarm>> kvp in m_NoticeAlarms) {
            kvp.Value.Clear();
        }
        m_NoticeAlarms.Clear();
    }

    /// <summary>
    /// Counts entries rather than keys, because keys stay behind after deletions empty their lists.
    /// </summary>
    public bool IsNoticeAlarms() {
        foreach (KeyValuePair<ENoticeAlarmType, List<SNoticeAlarm>> kvp in m_NoticeAlarms) {
            if (kvp.Value.Count != 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The list window may be shown only when not loading, not in the arena, with at least one
    /// alarm, with no director window active, and when the hero menu is either inactive or on its
    /// Main page.
    /// </summary>
    public bool IsShowNoticeAlarms() {
        if (Global.IsLoading) {
            return false;
        }
        if (Global.ArenaMgr.IsArena) {
            return false;
        }        
        if (!IsNoticeAlarms()) {
            return false;
        }
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.DirectorWindow)) {
            return false;
        }
        CHeroMenuWindow HeroWnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroWnd != null && HeroWnd.IsActive() && HeroWnd.WinType != CHeroMenuWindow.EWIN_TYPE.Main) {
            return false;
        }        
        return true;
    }

    /// <summary>
    /// Null or empty text is ignored, so the head-line window is never activated without a message.
    /// </summary>
    public void AddMsgHeadLine( string str ) {
        if ( !string.IsNullOrEmpty(str) ) {
            CSystemMsgWindow Wnd = Global.WindowMgr.GetDynamicWindow<CSystemMsgWindow>(EWINDOW_ID.SystemMsgWindow);
            if (Wnd != null) {
                if (!Wnd.IsActive() ) {
                    Wnd.SetActiveWindow( true );
                }
                Wnd.AddMsgHeadLine( str );
            }
        }
    }

    /// <summary>
    /// A missing item definition is ignored. With bPop true the item is pushed and popped right
    /// away; with false it is only queued.
    /// </summary>
    public void AddMsgNotice_Item( SItemDEF? Def, ushort Count, ushort SlotPos, bool bPop ) {
        if ( Def.HasValue ) {
            CNoticeWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
            if (Wnd != null) {
                if ( !Wnd.IsActive() ) {
                    Wnd.SetActiveWindow( true );
                }
                Wnd.PushItem( Def, Count, SlotPos );
                if ( bPop ) {
                    Wnd.PopItem();
                }
            }
        }
    }

    /// <summary>
    /// Looks up the definition by id; an unknown id is ignored without activating the window.
    /// </summary>
    public void AddMsgNotice_BootyCollect(ushort DefId, ushort Count, bool bPop = true) {
        SBootyDEF? Def = Global.DataMgr.GetBootyDef(DefId);
        if (Def.HasValue) {
            CNoticeWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
            if (Wnd != null) {
                if (!Wnd.IsActive()) {
                    Wnd.SetActiveWindow(true);
                }
                Wnd.PushBooty(Def, Count);
                if (bPop) {
                    Wnd.PopBooty();
                }
            }
        }
    }

    public void AddNotic_Quest( uint SpriteId, ushort Id, string Notic ) {
        CNoticeWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
        if (Wnd != null) {
            if (!Wnd.IsActive()) {
                Wnd.SetActiveWindow(true);
            }
            Wnd.AddRightNotic_Quest( SpriteId, Id, Notic );
        }
    }

    public void AddNotic( ushort Id, uint SpriteId, string Notic ) {
        CNoticeWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
        if (Wnd != null) {
            if (!Wnd.IsActive()) {
                Wnd.SetActiveWindow(true);
            }
            Wnd.AddRightNotic( Id, SpriteId, Notic );
        }
    }

    /// <summary>
    /// Convenience form that passes 0 as the id.
    /// </summary>
    public void AddNotic( uint SpriteId, string Notic ) {
        AddNotic( 0, SpriteId, Notic );
    }
    /// <summary>
    /// Convenience form that passes 0 for both id and sprite.
    /// </summary>
    public void AddNotic( string Notic ) {
        AddNotic( 0, 0, Notic );
    }

    // 경험치 획득 시 알림 추가
    public void AddMsgNotice_Exp(uint Exp ) {
        // Skipped entirely while the director window is active; an amount of 0 is skipped as well.
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.DirectorWindow)) {
            return;
        }
        if (Exp > 0) {
            CNoticeWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
            if (Wnd != null) {
                if (!Wnd.IsActive()) {
                    Wnd.SetActiveWindow(true);
                }
                Wnd.AddPointNotice( CNoticeWindow.EPointNoticType.Exp, (long)Exp );
            }
        }
    }

    //  재화 획득 시 알림 추가
    public void AddMsgNotice_Point(EPOINT_TYPE Type, long Point) {
        // Also skipped while the director window is active, but unlike the experience notice a
        // point amount of 0 or less is still passed on.
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.DirectorWindow)) {
            return;
        }

        CNoticeWindow Wnd = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
        if (Wnd != null) {
            if (!Wnd.IsActive()) {
                Wnd.SetActiveWindow(true);
            }
            Wnd.AddPointNotice(Type, Point);
        }
    }    

    /// <summary>
    /// Empty or null text is ignored, so no empty pop-up is shown.
    /// </summary>
    public void AddPopUpNotice(string Text) {
        if (!string.IsNullOrEmpty(Text)) {
            CPopUpNoticeWindow PopUpWnd = Global.WindowMgr.GetDynamicWindow<CPopUpNoticeWindow>(EWINDOW_ID.PopUpNoticeWindow);
            if (PopUpWnd != null) {
                if (!PopUpWnd.IsActive()) {
                    PopUpWnd.SetActiveWindow(true);
                }
                PopUpWnd.AddPopUpNotice(Text);
            }
        }
    }
}
