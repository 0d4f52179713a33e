/*
 * Handles incoming party and PvP-team packets. Each public method wraps the buffer in a
 * CPacketReader and reads a header struct; for list packets it then reads that many member records
 * in sequence from the same reader. Results go to the global party, PvP, notice and window
 * managers. Roster changes end the same way: ownership is recomputed by comparing the owner
 * entry's Idx with the hero's m_Idx, PartyMgr.UIReset runs, names are reset in PvP scenes, and an
 * open chat window refreshes. Every handler returns true, including on server errors.
 */
using NetWork.Tcp;
using UnityEngine;

public class CRecvParser_Party
{
    /// <summary>
    /// The Conditional attribute drops every call to this empty hook from builds where UNITY_EDITOR
    /// is not defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    public CRecvParser_Party()
    {
    }

    /// <summary>
    /// Invite from another player. Invites from blocked users are refused at once (1), and the
    /// player sees nothing.
    /// </summary>
    public bool ReqJoinParty( CBuffer PacketBuff )
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.REQ_JOINPARTY info = Reader.Read<PacketDef.REQ_JOINPARTY>();

        PacketDataDef.PARTYMEMBER_INFO partyInfo = info.MemberInfo;

        // 유저가 차단한 유저여부 판단
        if (Global.FriendMgr.IsBlockUser(info.MemberInfo.szName))
        {
            Global.NetworkMgr.AnsJoinParty(partyInfo, 1);
        }
        else
        {
            string strMessage = string.Format(Global.DataMgr.GetInterFaceText(672), partyInfo.szName);
            // The inviter's member info is attached to the alarm so whatever handles the alarm has
            // it. Text 672 takes the inviter's name as its only argument.
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.PARTY, ENoticeAlarmSubType.PARTY_INVITE,
                                            strMessage, partyInfo);

        }

        // 채팅창에 상태 변경을 알린다.
        CChatWindow window2 = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        // This runs whether the invite was refused or queued, and is skipped when no chat window
        // is active.
        if (window2 != null)
        {
            window2.CellUpdate();
        }

        return true;
    }

    public bool AnsJoinParty(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_JOINPARTY info = Reader.Read<PacketDef.ANS_JOINPARTY>();

        // A non-negative return code needs no action here beyond the chat refresh below.
        if (info.Header.Rtn < 0)
        {
            // One return code gets a modal OK box naming the member from text 673. Every other
            // negative code falls back to a popup of its error text.
            if (info.Header.Rtn == -3203)
            {
                string strMessage = string.Format(Global.DataMgr.GetInterFaceText(673), info.MemberInfo.szName);
                Global.WindowMgr.CreateMsgBox(strMessage, EMSG_BOX_STYLE.OK, null, null);
            }
            else
            {
                Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(info.Header.Rtn));
            }
        }

        // 채팅창에 상태 변경을 알린다.
        CChatWindow window2 = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (window2 != null)
        {
            window2.CellUpdate();
        }

        return true;
    }

    public bool AnsQuitParty(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_QUITPARTY info = Reader.Read<PacketDef.ANS_QUITPARTY>();

        // 실패 
        if (info.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(info.Header.Rtn));
            // Returning early skips the roster, UI and chat updates, so local party state stays as
            // it was.
            return true;
        }

        // 성공 파티장 변경
        if (info.PartyCharacterIdx != 0)
        {
            Global.PartyMgr.PartyOwnerIdx = info.PartyCharacterIdx;
        }

        // 파티장 설정
        PacketDataDef.PARTYMEMBER_INFO ?partyOwnerInfo = Global.PartyMgr.GetParty(info.PartyCharacterIdx);
        // The owner entry is read before the leaving member is removed below. If the owner is not
        // in the local roster, IsPartyOwner keeps its old value.
        if (partyOwnerInfo != null)
        {
            if (partyOwnerInfo.Value.Idx == Global.HERO.ObjectIdentity.m_Idx)
            {
                Global.PartyMgr.IsPartyOwner = true;
            }
            else
            {
                Global.PartyMgr.IsPartyOwner = false;
            }
        }

        // 성공 해당 캐릭터가 파티 탈퇴
        PacketDataDef.PARTYMEMBER_INFO ?partyInfo = Global.PartyMgr.GetParty(info.CharacterIdx);
        if (partyInfo != null)
        {
            // When the hero is the one leaving, the whole local party is dropped. Otherwise only
            // that member is removed and a popup built from text 677 names them.
            if (partyInfo.Value.Idx == Global.HERO.ObjectIdentity.m_Idx)
            {
                Global.PartyMgr.ClearParty();
            }
            else
            {
                Global.PartyMgr.DeleteParty(info.CharacterIdx);

                string text = string.Format(Global.DataMgr.GetInterFaceText(677), partyInfo.Value.szName );
                Global.NoticeMgr.AddPopUpNotice(text);
            }
        }

        Global.PartyMgr.UIReset();

        // Name resets happen only in scenes whose definition has a nonzero PvpType.
        if (Global.SceneMgr.CurrentDef.Value.PvpType != 0)
        {
            Global.ObjectMgr.ResetCharacterName();
        }

        // 채팅창에 상태 변경을 알린다.
        CChatWindow window = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (window != null)
        {
            window.CellUpdate();
        }

        return true;
    }

    public bool SynPartyMember(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_PARTYMEMBER info = Reader.Read<PacketDef.SYN_PARTYMEMBER>();

        // A positive return code adds popup text 679 but does not stop the sync.
        if (info.Header.Rtn > 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(679));
        }

        if (info.MemberInfoNum > 0)
        {
            // Records follow the header in the same buffer, so they must be read in order with
            // this reader. Each one is merged through UpdateParty.
            for (int i = 0; i < info.MemberInfoNum; ++i)
            {
                PacketDataDef.PARTYMEMBER_INFO syn_info = Reader.Read<PacketDataDef.PARTYMEMBER_INFO>();
                Global.PartyMgr.UpdateParty(syn_info);

                // Only a sync carrying exactly one record that is not the hero's names that member
                // in a popup from text 678. A sync of 4 records shows none.
                if (info.MemberInfoNum == 1)
                {
                    if (syn_info.Idx != Global.HERO.ObjectIdentity.m_Idx)
                    {
                        string text = string.Format(Global.DataMgr.GetInterFaceText(678), syn_info.szName);
                        Global.NoticeMgr.AddPopUpNotice(text);
                    }
                }
            }
        }

        // 파티장 변경
        if (info.PartyCharacterIdx != 0)
        {
            Global.PartyMgr.PartyOwnerIdx = info.PartyCharacterIdx;
        }

        PacketDataDef.PARTYMEMBER_INFO ?partyOwnerInfo = Global.PartyMgr.GetParty(info.PartyCharacterIdx);
        if (partyOwnerInfo != null)
        {
            if (partyOwnerInfo.Value.Idx == Global.HERO.ObjectIdentity.m_Idx)
            {
                Global.PartyMgr.IsPartyOwner = true;
            }
            else
            {
                Global.PartyMgr.IsPartyOwner = false;
            }
        }

        Global.PartyMgr.UIReset();

        if (Global.SceneMgr.CurrentDef.Value.PvpType != 0)
        {
            Global.ObjectMgr.ResetCharacterName();
        }

        // 채팅창에 상태 변경을 알린다.
        CChatWindow window = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (window != null)
        {
            window.CellUpdate();
        }

        return true;
    }

    public bool SynPartyMemberInfo(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_PARTYMEMBERINFO info = Reader.Read<PacketDef.SYN_PARTYMEMBERINFO>();

        PacketDataDef.PARTYMEMBER_INFO ?memberInfo = Global.PartyMgr.GetParty(info.CharacterIdx);
        if (memberInfo != null)
        {
            // PARTYMEMBER_INFO is a struct, since it is used as a nullable, so member is a copy.
            // The three changed fields reach the roster only through UpdateParty.
            PacketDataDef.PARTYMEMBER_INFO member = memberInfo.Value;
            member.Lev = info.Lev;
            member.bConnect = info.bConnect;
            member.GearScore = info.GearScore;
            Global.PartyMgr.UpdateParty(member);
        }

        // UIReset runs even when the character is not in the roster.
        Global.PartyMgr.UIReset();

        return true;
    }

    public bool SynPvpTeamMember(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_PVPTEAMMEMBER info = Reader.Read<PacketDef.SYN_PVPTEAMMEMBER>();

        // The team id is stored before the member records are read. Records are merged one by one,
        // and nothing in this handler removes members missing from the packet.
        Global.PvpMgr.TeamID = info.TeamId;

        if (info.MemberInfoNum > 0)
        {
            for (int i = 0; i < info.MemberInfoNum; ++i)
            {
                PacketDataDef.PVPTEAMMEMBER_INFO syn_info = Reader.Read<PacketDataDef.PVPTEAMMEMBER_INFO>();
                Global.PvpMgr.UpdateTeamMember(syn_info);
            }

        }

        Global.PvpMgr.UIReset();

        return true;
    }
}
