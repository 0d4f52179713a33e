/*
 * Handles server replies and server pushes for instanced dungeons, arena events and PvP events.
 * Each public method takes a received CBuffer, reads a fixed header struct with CPacketReader and,
 * where the header carries a count, reads that many trailing records from the same reader in
 * order. Results go into shared global managers: InDungeonMgr (matching state, m_MatchingInDunId,
 * clear counts, rankings), ArenaMgr (arena id, ranking pages, matching list) and
 * PvpMgr.IsPvpRequest. They also go into windows fetched from WindowMgr. Many handlers release the
 * INDUNGEON network lock and stop the waiting window before parsing, so the UI is unblocked
 * whatever the return code. Every handler returns true; negative return codes are shown as popups
 * or message boxes, or are dropped silently.
 */
using UnityEngine;
using System.Collections.Generic;
using NetWork.Tcp;

/// <summary>
/// Has no fields of its own; every value it reads or writes lives in Global managers or windows, so
/// handlers can run in any order the server sends them.
/// </summary>
public class CRecvParser_InDun
{
    public CRecvParser_InDun()
    {

    }

    // Network Debug메시지용
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    /// <summary>
    /// Reply to a matching request. A negative Rtn resets matching and the PvP request flag and
    /// hides the ready window. A positive ServerNum means a dungeon server was assigned and the
    /// client logs in at once. Otherwise the client enters the matching state, and a positive Rtn
    /// also records an invite with the dungeon's minimum level.
    /// </summary>
    public bool AnsMatchingIndun(CBuffer PacketBuff)
    {
		// Runs before the packet is read so the lock is released on every path, including the
		// error return.
		Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
		Global.WindowMgr.WaitingWindow.Stop( 0f );
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_MATCHINGINDUN Recv = Packet.Read< PacketDef.ANS_MATCHINGINDUN >();

		if( Recv.Header.Rtn < 0 )
		{
            // Same reset used by the other failure paths: not matching, zero time, zero users.
            Global.InDungeonMgr.SetMatching( false, 0f, 0 );
            Global.PvpMgr.IsPvpRequest = false;

            CDungeonReadyWindow DungeonReady = Global.WindowMgr.GetDynamicWindow<CDungeonReadyWindow>( EWINDOW_ID.DungeonReadyWindow );
            if( DungeonReady != null )
            {
                if( DungeonReady.IsActive() == true )
                {
                    DungeonReady.SetActiveWindow( false );
                }
            }

            
            // Only EM_RETURN_INDUN_MATCHINGONLY gets a modal OK box; every other negative code
            // becomes a passive popup.
            if( Recv.Header.Rtn == ( int )NetWork.Tcp.ENET_RETURN.EM_RETURN_INDUN_MATCHINGONLY )
            {
                Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetErrorText( Recv.Header.Rtn ), EMSG_BOX_STYLE.OK, null, null );
            }
            else
            {
                Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            }
            

			return true;
		}

		// The SERVER_INFO record is read only in this branch, from the same reader right after the
		// header.
		if( Recv.ServerNum > 0 )
		{
			PacketDataDef.SERVER_INFO AloneServerInfo = new PacketDataDef.SERVER_INFO();
			AloneServerInfo = Packet.Read< PacketDataDef.SERVER_INFO >();

            // Matching is cleared and the ready window destroyed before IndunLogin, so no matching
            // UI is left open when the login starts.
            Global.InDungeonMgr.SetMatching( false, 0f, 0 );
            Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.DungeonReadyWindow );

            Global.InDungeonMgr.IndunLogin( Recv.Token, Recv.FieldId, AloneServerInfo );

		}
		else
		{
            if( Recv.Header.Rtn > 0 )
            {
                // Stays 0 when GetIndunDef has no definition for FieldId, so SetInvite then
                // receives 0.
                ushort nMinLevel = 0;
                SIndunDEF? IndunData = Global.DataMgr.GetIndunDef( Recv.FieldId );
                if( IndunData.HasValue == true )
                {
                    nMinLevel = IndunData.Value.LevMin;
                }

                Global.InDungeonMgr.SetInvite( nMinLevel );
            }

			// Storing FieldId lets SynMatchingIndun skip announcements for the dungeon this client
			// is already matching.
			Global.InDungeonMgr.SetMatching( true, 0f, 0 );
			Global.InDungeonMgr.m_MatchingInDunId = Recv.FieldId;
		}

		return true;
	}

	/// <summary>
	/// Broadcast that matching opened for a dungeon. It adds an alarm only when all of these hold:
	/// the dungeon differs from the one being matched, a definition and a hero exist, the hero
	/// meets LevMin, the type is PARTY or RAID, and a field definition exists.
	/// </summary>
	public bool SynMatchingIndun( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.SYN_MATCHINGINDUN Recv = Packet.Read< PacketDef.SYN_MATCHINGINDUN >();

        if( Global.InDungeonMgr.m_MatchingInDunId == Recv.FieldId )
        {
            return true;
        }

		// 알림메세지
		SIndunDEF? IndunData = Global.DataMgr.GetIndunDef( Recv.FieldId );
        if( IndunData.HasValue == true && Global.HERO != null )
        {
            // For example, LevMin 30 with a hero at level 25 returns here without an alarm; at
            // level 30 it continues.
            if( IndunData.Value.LevMin > Global.HERO.ObjectInfo.m_Lev )
            {
                return true;
            }

            if( IndunData.Value.Type == ( byte )EINDUN_TYPE.PARTY || IndunData.Value.Type == ( byte )EINDUN_TYPE.RAID )
            {
                SFieldDEF? FieldData = Global.DataMgr.GetFieldDef( Recv.FieldId );
                if( FieldData.HasValue == true )
                {
                    // Interface text 275 is the format string, and the field's name text fills its
                    // placeholder.
                    string str = string.Format( Global.DataMgr.GetInterFaceText( 275 ), Global.DataMgr.GetNameText( FieldData.Value.NameId ) );
                    // The alarm carries FieldId as its payload and 60f as its time argument.
                    Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.COMMUNITY, ENoticeAlarmSubType.COMMUNITY_DUNGEON, str, Recv.FieldId, 60f, true );
                }
            }
        }

		return true;
	}

	/// <summary>
	/// Reply to a cancel. A negative Rtn clears matching and shows the error. Zero clears matching.
	/// A positive value keeps matching on, passing the current InviteTime and the server's UserNum.
	/// </summary>
	public bool AnsCancelMatchingIndun( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_CANCELMATCHINGINDUN Recv = Packet.Read< PacketDef.ANS_CANCELMATCHINGINDUN >();

		if( Recv.Header.Rtn < 0 )
		{
			Global.InDungeonMgr.SetMatching( false, 0f, 0 );			
			Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
		}
		else if( Recv.Header.Rtn == 0 )
		{
			Global.InDungeonMgr.SetMatching( false, 0f, 0 );
		}
		else
		{
            Global.InDungeonMgr.SetMatching( true, Global.InDungeonMgr.InviteTime, Recv.UserNum );
		}

		return true;
	}

	/// <summary>
	/// Server asks this client to confirm readiness. The request is ignored on the select scene.
	/// Otherwise open display-stack windows and system windows are cleared first, then the client
	/// either auto-confirms or shows the ready window.
	/// </summary>
	public bool ReqReadyMatchingIndun( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.REQ_READYMATCHINGINDUN Recv = Packet.Read< PacketDef.REQ_READYMATCHINGINDUN >();

        if( !Global.SceneMgr.IsSelectScene() )
        {
            Global.WindowMgr.RemoveDisplayStack();
            Global.WindowMgr.HideSystemWindow();

            SIndunDEF? IndunData = Global.DataMgr.GetIndunDef( Recv.FieldId );
            if( IndunData.HasValue == true )
            {
                // Bit test on Attrib: when the AUTO_READY bit is set, the client sends
                // ReqReadyMatchingIndun right away and opens no window.
                if( ( IndunData.Value.Attrib & ( uint )EINDUN_ATTRIB.AUTO_READY ) != 0 )
                {
                    Global.NetworkMgr.ReqReadyMatchingIndun();
                    return true;
                }
            }

            {
                // Reached when the definition is missing or AUTO_READY is clear; the window is
                // activated if needed and filled from the request.
                CDungeonReadyWindow DungeonReady = Global.WindowMgr.GetDynamicWindow<CDungeonReadyWindow>( EWINDOW_ID.DungeonReadyWindow );
                if( DungeonReady != null )
                { 
                    if( DungeonReady.IsActive() == false )
                    {
                        DungeonReady.SetActiveWindow( true );
                    }

                    DungeonReady.SetShowInfo( Recv.bParty );
                    DungeonReady.SetReadyMaxCount( Recv.UserNum );
                    // Timeout is cast to float for the window's close timer; SetReadyMaxCount
                    // takes the server's UserNum.
                    DungeonReady.SetCloseTime( (float)Recv.Timeout );
                }

            }
        }
		return true;
	}

	/// <summary>
	/// Reply to this client's ready confirmation. On success, the ready-user count in the ready
	/// window is updated if that window is found. On error, only a popup is shown.
	/// </summary>
	public bool AnsReadyMatchingIndun( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_READYMATCHINGINDUN Recv = Packet.Read< PacketDef.ANS_READYMATCHINGINDUN >();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }

		CDungeonReadyWindow DungeonReady = Global.WindowMgr.GetActiveWindow<CDungeonReadyWindow>( EWINDOW_ID.DungeonReadyWindow );
		if( DungeonReady != null )
		{
			DungeonReady.SetReadyUpdateCount( Recv.ReadyUserNum );
		}

		return true;
	}

	/// <summary>
	/// Invite reply. A negative Rtn shows a popup. Zero starts matching with an absolute deadline
	/// and one user. One raises an invite alarm. Other positive values change nothing.
	/// </summary>
	public bool AnsInviteMatchingIndun( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_INVITEMATCHINGINDUN Recv =Packet.Read< PacketDef.ANS_INVITEMATCHINGINDUN >();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }

        if( Recv.Header.Rtn == 0 )
        {
            // The deadline is built from Unity's Time.time. For example, Timeout 30 at Time.time
            // 100.5 passes 130.5.
            Global.InDungeonMgr.SetMatching( true, Recv.Timeout + Time.time, 1 );
            Global.InDungeonMgr.m_MatchingInDunId = Recv.FieldId;
        }
        else if( Recv.Header.Rtn == 1 )
        {
            // Text 680 takes the character name and the dungeon name. Text 681 takes only the name
            // and is used when FieldId has no field definition.
            string message = null;

            SFieldDEF? FieldData = Global.DataMgr.GetFieldDef( Recv.FieldId );
            if( FieldData.HasValue == true )
            {
                message = string.Format( Global.DataMgr.GetInterFaceText( 680 ), Recv.szCharacterName, Global.DataMgr.GetNameText( FieldData.Value.NameId ) );
            }
            else
            {
                message = string.Format( Global.DataMgr.GetInterFaceText( 681 ), Recv.szCharacterName );
            }
            
            // The whole Recv struct is passed as the alarm payload, with Timeout as the alarm's
            // time argument.
            Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.INVITE, ENoticeAlarmSubType.INVITE_DUNGEON, message, Recv, Recv.Timeout, true );
        }

		return true;
	}

	/// <summary>
	/// Join reply. On a negative Rtn, matching is cleared unless the code is
	/// EM_RETURN_INDUN_NEXTROUND, which leaves matching as it was; either way a popup shows the
	/// error.
	/// </summary>
	public bool AnsJoinMatchingIndun( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_JOINMATCHINGINDUN Recv =Packet.Read< PacketDef.ANS_JOINMATCHINGINDUN >();

		if( Recv.Header.Rtn < 0 )
		{		
            if( Recv.Header.Rtn != ( int )NetWork.Tcp.ENET_RETURN.EM_RETURN_INDUN_NEXTROUND )
            {
                Global.InDungeonMgr.SetMatching( false, 0f, 0 );
            }

			Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
			return true;
		}

        // On success, the current InviteTime is kept while the user count and the matched dungeon
        // id are updated.
        Global.InDungeonMgr.SetMatching( true, Global.InDungeonMgr.InviteTime, Recv.UserNum );
		Global.InDungeonMgr.m_MatchingInDunId = Recv.FieldId;
		
		return true;
	}

	/// <summary>
	/// Maps the server's state byte onto CInDungeonManager's state methods; BEGIN and RUN also pass
	/// Timeout.
	/// </summary>
	public bool SynIndunState( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.SYN_INDUNSTATE Recv =Packet.Read< PacketDef.SYN_INDUNSTATE >();

        switch( (CInDungeonManager.ESTATE)Recv.State )
        {
            case CInDungeonManager.ESTATE.STATE_WAIT: 
                Global.InDungeonMgr.WaitState();
            break;

            case CInDungeonManager.ESTATE.STATE_BEGIN:
                Global.InDungeonMgr.BeginState( Recv.Timeout );
            break;

            case CInDungeonManager.ESTATE.STATE_RUN:  
                Global.InDungeonMgr.RunState( Recv.Timeout );
            break;

            // STATE_END calls nothing here; EndState is called from SynIndunClear instead.
            case CInDungeonManager.ESTATE.STATE_END:
            break;

            case CInDungeonManager.ESTATE.STATE_DESTROY:
                Global.InDungeonMgr.DestroyState();
            // A value that matches no case falls out of the switch without any action.
            break;
        }


		return true;
	}

	/// <summary>
	/// Scene push. A positive CutSceneId plays that cutscene, except in BOSSRUSH dungeons. With no
	/// cutscene id, BOSSRUSH shows the round number. Other types close a running dungeon cutscene
	/// and bring back the timer and the exit button.
	/// </summary>
	public bool SynIndunScene( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.SYN_INDUNSCENE Recv =Packet.Read< PacketDef.SYN_INDUNSCENE >();

        if( Recv.CutSceneId > 0 )
        {
			SIndunDEF? IndunData = Global.DataMgr.GetIndunDef( Recv.FieldId );
			if( IndunData.HasValue == true )
			{
				// BOSSRUSH dungeons never play the cutscene here, even when an id is sent.
				if( IndunData.Value.Type != ( byte )EINDUN_TYPE.BOSSRUSH )
				{
                    Global.CutSceneManager.ShowIndunCutScene( Recv.CutSceneId );
				}

			}
        }
        else
        {
			SIndunDEF? IndunData = Global.DataMgr.GetIndunDef( Recv.FieldId );
			if( IndunData.HasValue == true )
			{
				if( IndunData.Value.Type == ( byte )EINDUN_TYPE.BOSSRUSH )
				{
		            CDungeonWindow dungeonDisplay = Global.WindowMgr.GetActiveWindow<CDungeonWindow>( EWINDOW_ID.DungeonWindow );
		            if( dungeonDisplay != null )
		            {
		                // Round comes from the packet and is shown only when the dungeon window is
		                // active.
		                dungeonDisplay.ShowRound( Recv.Round );
		            }
				}
                else if( Global.CutSceneManager.IsIndunCutScene == true )
                {
                    // 인던 컷신 끝. 인던 표시
                    Global.CutSceneManager.HideIndunCutScene();

					// The timer window is activated only if it is not already active.
					CTimerWindow TimerWindow = Global.WindowMgr.GetDynamicWindow< CTimerWindow >( EWINDOW_ID.TimerWindow );
					if( TimerWindow.IsActive() == false )
						TimerWindow.SetActiveWindow( true );


                    CDungeonWindow dungeonDisplay = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>( EWINDOW_ID.DungeonWindow );
                    if ( dungeonDisplay != null )
                    {
                        dungeonDisplay.ShowExitDungeon();
                    }
                }
			}
        }
        

		return true;
	}

	/// <summary>
	/// Clear or fail result. RewardNum INDUNREWARD_INFO records are read first, then TeamInfoNum
	/// PVPTEAMRANKING_INFO records. Both arrays go to EndState, and an array stays null when its
	/// count is 0. A reward item box is shown only for cleared quest dungeons.
	/// </summary>
	public bool SynIndunClear( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.SYN_INDUNCLEAR Recv =Packet.Read< PacketDef.SYN_INDUNCLEAR >();

		PacketDataDef.INDUNREWARD_INFO[] RewardInfo = null;
		if( Recv.RewardNum > 0 )
		{
            SIndunDEF? IndunData = Global.DataMgr.GetIndunDef( Recv.FieldId );

            RewardInfo = new PacketDataDef.INDUNREWARD_INFO[ Recv.RewardNum ];

            SMsgItemBoxData[] ItemBoxData = null;
            // ItemBoxData is allocated only when the dungeon is cleared and is a quest dungeon.
            // The loop checks the same condition before writing, so it never writes to a null
            // array.
            if( Recv.bClear != 0 && IndunData.HasValue == true )
            {
                if( IndunData.Value.Type == ( byte )EINDUN_TYPE.EINDUN_TYPE_QUEST )
                {
                    ItemBoxData = new SMsgItemBoxData[ Recv.RewardNum ];
                }
            }
			
			// Every reward record is read even when no box is built; this moves the reader past
			// them so the team records that follow are read from the right place.
			for( int i = 0; i < Recv.RewardNum; i++ )
			{
				RewardInfo[ i ] = Packet.Read< PacketDataDef.INDUNREWARD_INFO >();

                if( Recv.bClear != 0 && IndunData.HasValue == true )
                {
                    if( IndunData.Value.Type == ( byte )EINDUN_TYPE.EINDUN_TYPE_QUEST )
                    {
                        // Reward types map in pairs: ITEM or SOX becomes ITEM, BOOTY or SOXBOOTY
                        // becomes BOOTY, PINEORB or SOXPINEORB becomes POINT, and EXP becomes EXP.
                        // Any other type keeps the array element's default Type.
                        switch( ( EINDUN_REWARDTYPE )RewardInfo[ i ].Type )
                        {
                            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                            case EINDUN_REWARDTYPE.SOX:
                                ItemBoxData[ i ].Type = EMSGITEMBOX_TYPE.ITEM;
                            break;

                            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
                            case EINDUN_REWARDTYPE.SOXBOOTY:
                                ItemBoxData[ i ].Type = EMSGITEMBOX_TYPE.BOOTY;
                            break;

                            case EINDUN_REWARDTYPE.PINEORB:
                            case EINDUN_REWARDTYPE.SOXPINEORB:
                                ItemBoxData[ i ].Type = EMSGITEMBOX_TYPE.POINT;
                                break;

                            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
                                ItemBoxData[ i ].Type = EMSGITEMBOX_TYPE.EXP;
                                break;
                        }

                        ItemBoxData[ i ].Id = RewardInfo[ i ].ItemId;
                        ItemBoxData[ i ].Count = RewardInfo[ i ].Amount;
                    }
                }
			}

            if( ItemBoxData != null )
            {
                // Title is interface text 465; no parent window is given.
                Global.WindowMgr.CreateMsgItemBox( Global.DataMgr.GetInterFaceText( 465 ), null, ItemBoxData );
            }
		}

		PacketDataDef.PVPTEAMRANKING_INFO[] PvpTeamRankingInfo = null;
		if( Recv.TeamInfoNum > 0 )
		{
			PvpTeamRankingInfo = new PacketDataDef.PVPTEAMRANKING_INFO[ Recv.TeamInfoNum ];

            for( int i = 0; i < Recv.TeamInfoNum; i++ )
			{
				PvpTeamRankingInfo[ i ] = Packet.Read< PacketDataDef.PVPTEAMRANKING_INFO >();
			}
		}

        if( Recv.bClear != 0 )
        {
            // On a clear, EndState gets true plus the round, timeout, reward and team arrays,
            // clear time as float, grade, score and bReward.
            Global.InDungeonMgr.EndState( Recv.Round, true, Recv.Timeout, RewardInfo, PvpTeamRankingInfo, ( float )Recv.ClearTime, Recv.ClearGrade, Recv.Score, Recv.bReward );

            // 클리어 횟수 저장
            Global.InDungeonMgr.UpdateClearCount( Recv.FieldId, Global.InDungeonMgr.GetClearCount( Recv.FieldId ) + 1 );
        }
        else
        {
            Global.InDungeonMgr.EndState( Recv.Round, false, Recv.Timeout, RewardInfo, PvpTeamRankingInfo, ( float )Recv.ClearTime, Recv.ClearGrade, Recv.Score, Recv.bReward );
        }

		return true;
	}

	/// <summary>
	/// Reward reply. On success, the reward's type, item id and amount are shown as an icon in the
	/// active dungeon window, and sound effect 9003 plays even when that window is absent.
	/// </summary>
	public bool AnsIndunReward( CBuffer PacketBuff )
	{
		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_INDUNREWARD Recv =Packet.Read< PacketDef.ANS_INDUNREWARD >();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }

        CDungeonWindow dungeonDisplay = Global.WindowMgr.GetActiveWindow<CDungeonWindow>( EWINDOW_ID.DungeonWindow );
        if ( dungeonDisplay != null )
        {
            dungeonDisplay.SetRewardIcon( ( EINDUN_REWARDTYPE )Recv.Type, Recv.ItemId, Recv.Amount );
        }

		Global.SoundAction.PlaySFX( 9003, false );
		return true;
	}

	/// <summary>
	/// Dungeon list reply; errors return silently after the lock is released.
	/// </summary>
	public bool AnsIndunList( CBuffer PacketBuff )
	{
		Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );

		CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_INDUNLIST Recv = Packet.Read< PacketDef.ANS_INDUNLIST >();

		if( Recv.Header.Rtn < 0 )
		{
			return true;
		}

        // When LeftInitTime is 0 or below, interface text 272 is shown, InitReqIndunList is
        // called, and the handler returns without reading any INDUN_INFO records or calling
        // AnsIndunList.
        if( Recv.LeftInitTime <= 0 )
        {
            {
                Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetInterFaceText( 272 ) );
                Global.InDungeonMgr.InitReqIndunList();
                return true;
        
            }
        }

        if( Recv.IndunInfoNum > 0 )
        {
            for( int i = 0; i < Recv.IndunInfoNum; i++ )
            {
                PacketDataDef.INDUN_INFO IndunInfo = Packet.Read< PacketDataDef.INDUN_INFO >();

                // Each record is added under its own IndunId.
                Global.InDungeonMgr.AddIndun( IndunInfo.IndunId, IndunInfo );
            }
        }

        // Called after all records are added, also when IndunInfoNum is 0.
        Global.InDungeonMgr.AnsIndunList();

		return true;
	}

    /// <summary>
    /// Enter reply; only a negative Rtn has any effect here, a popup with the error text.
    /// </summary>
    public bool AnsIndunEnter( CBuffer PacketBuff )
    {
        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_INDUNENTER Recv = Packet.Read< PacketDef.ANS_INDUNENTER >();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }

        return true;
    }

    /// <summary>
    /// Mission info reply. On success, the mission's dungeon id, regen id, value and progress are
    /// passed to the dungeon enter window, but only when it is found and active.
    /// </summary>
    public bool AnsIndunMission( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_INDUNMISSION Recv = Packet.Read< PacketDef.ANS_INDUNMISSION >();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }

        //신속 입장 윈도우
        CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow< CDungeonEnterWindow >( EWINDOW_ID.DungeonEnterWindow );
        if( DungeonEnterWindow != null && DungeonEnterWindow.IsActive() == true )
        {
            DungeonEnterWindow.SetMission( Recv.IndunId, Recv.RegenId, Recv.Value, Recv.Progress );
        }

        return true;
    }

    /// <summary>
    /// Confirm-mission reply. It does the same as AnsIndunMission on the confirm packet: release
    /// the lock, show errors as a popup, and on success pass the mission to the active enter
    /// window.
    /// </summary>
    public bool AnsConfirmIndunMission( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_CONFIRMINDUNMISSION Recv = Packet.Read< PacketDef.ANS_CONFIRMINDUNMISSION >();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }
        else
        {
            //신속 입장 윈도우
            CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow< CDungeonEnterWindow >( EWINDOW_ID.DungeonEnterWindow );
            if( DungeonEnterWindow != null && DungeonEnterWindow.IsActive() == true )
            {
                DungeonEnterWindow.SetMission( Recv.IndunId, Recv.RegenId, Recv.Value, Recv.Progress );
            }
        }

        return true;
    }

    /// <summary>
    /// Mission-clear reply. On success, it shows any rewards in an item box, overwrites the hero's
    /// currency balance, and refreshes the mission in the enter window. Unlike the two mission
    /// handlers above, it does not stop the waiting window.
    /// </summary>
    public bool AnsClearIndunMission( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_CLEARINDUNMISSION Recv = Packet.Read< PacketDef.ANS_CLEARINDUNMISSION >();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }
        else
        {
            // 보상
            if( Recv.RewardNum > 0 )
            {
                // Every reward record is turned into a box entry using the same type pairs as
                // SynIndunClear, without the quest-only condition.
                SMsgItemBoxData[] ItemBoxData = new SMsgItemBoxData[ Recv.RewardNum ];

                for( int i = 0; i < Recv.RewardNum; i++ )
                {
                    PacketDataDef.INDUNREWARD_INFO RewardInfo = Packet.Read< PacketDataDef.INDUNREWARD_INFO >();

                    switch( ( EINDUN_REWARDTYPE )RewardInfo.Type )
                    {
                        case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                        case EINDUN_REWARDTYPE.SOX:
                            ItemBoxData[ i ].Type = EMSGITEMBOX_TYPE.ITEM;
                        break;

                        case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
                        case EINDUN_REWARDTYPE.SOXBOOTY:
                            ItemBoxData[ i ].Type = EMSGITEMBOX_TYPE.BOOTY;
                        break;

                        case EINDUN_REWARDTYPE.PINEORB:
                        case EINDUN_REWARDTYPE.SOXPINEORB:
                            ItemBoxData[ i ].Type = EMSGITEMBOX_TYPE.POINT;
                            break;

                        case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
                            ItemBoxData[ i ].Type = EMSGITEMBOX_TYPE.EXP;
                        break;
                    }

                    ItemBoxData[ i ].Id = RewardInfo.ItemId;
                    ItemBoxData[ i ].Count = RewardInfo.Amount;
                }

                // The box is parented to the active enter window as a plain CWindow;
                // CreateMsgItemBox also accepts null here, as SynIndunClear passes.
                CWindow Window = Global.WindowMgr.GetActiveWindow<CWindow>( EWINDOW_ID.DungeonEnterWindow );
                Global.WindowMgr.CreateMsgItemBox( Global.DataMgr.GetInterFaceText( 465 ), Window, ItemBoxData );
            }

            // The balance is set from the server's PointBalance for the given PointType, with 0 as
            // the third argument.
            Global.HERO.Money.SetCurrency( (EPOINT_TYPE)Recv.PointType, Recv.PointBalance, 0 );

            CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>( EWINDOW_ID.DungeonEnterWindow );
            if( DungeonEnterWindow != null && DungeonEnterWindow.IsActive() == true )
            {
                // UpdateMission is used here, whereas the mission and confirm replies use
                // SetMission.
                DungeonEnterWindow.UpdateMission( Recv.IndunId, Recv.RegenId, Recv.Value, Recv.Progress );
            }
        }

        return true;
    }

    #region 완료시스템
    /// <summary>
    /// Dungeon event push. It is applied only when the right-top window is active: the event's
    /// state, time left and clear counts are added, the UI is reset, and dungeon ranking is flagged
    /// with true.
    /// </summary>
    public bool SynIndunEventUpdate( CBuffer PacketBuff )
    {
        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.SYN_INDUNEVENTUPDATE Recv = Packet.Read<PacketDef.SYN_INDUNEVENTUPDATE>();

        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
        if( null != RightTopWindow )
        {
            RightTopWindow.AddEventIndun( Recv.IndunEventInfo.IndunId, Recv.IndunEventInfo.State, Recv.IndunEventInfo.LeftTime, Recv.IndunEventInfo.ClearCount, Recv.IndunEventInfo.MaxClearCount );
            RightTopWindow.UIReset();

            // Passing true here pairs with the false passed from AnsIndunEventRanking after that
            // ranking is received.
            Global.InDungeonMgr.UpdateDungeonRankingSyn( Recv.IndunEventInfo.IndunId, true );
        }

        return true;
    }

    /// <summary>
    /// Arena event push. The right-top window entry gets 0 for both clear counts. ArenaMgr is
    /// updated even when that window is missing.
    /// </summary>
    public bool SynArenaEventUpdate( CBuffer PacketBuff )
    {
        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.SYN_ARENAEVENTUPDATE Recv = Packet.Read<PacketDef.SYN_ARENAEVENTUPDATE>();

        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
        if( null != RightTopWindow )
        {
            RightTopWindow.AddEventIndun( Recv.ArenaEventInfo.IndunId, Recv.ArenaEventInfo.State, Recv.ArenaEventInfo.LeftTime, 0, 0 );
            RightTopWindow.UIReset();
        }

        // A nonzero State stores the arena id and marks the arena active. State 0 sets the id to 0
        // and marks it inactive. LeftTime is stored in both cases.
        if( 0 != Recv.ArenaEventInfo.State )
        {
            Global.ArenaMgr.ArenaId = Recv.ArenaEventInfo.IndunId;
            Global.ArenaMgr.ArenaLifeTime = Recv.ArenaEventInfo.LeftTime;
            Global.ArenaMgr.IsActiveArena = true;
        }
        else
        {
            Global.ArenaMgr.ArenaId = 0;
            Global.ArenaMgr.ArenaLifeTime = Recv.ArenaEventInfo.LeftTime;
            Global.ArenaMgr.IsActiveArena = false;
        }

        return true;
    }

    /// <summary>
    /// PvP event push; only the right-top window is updated, with 0 clear counts, and no manager
    /// state changes.
    /// </summary>
    public bool SynPvpEventUpdate( CBuffer PacketBuff )
    {
        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.SYN_PVPEVENTUPDATE Recv = Packet.Read<PacketDef.SYN_PVPEVENTUPDATE>();

        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
        if( null != RightTopWindow )
        {
            RightTopWindow.AddEventIndun( Recv.PvpEventInfo.IndunId, Recv.PvpEventInfo.State, Recv.PvpEventInfo.LeftTime, 0, 0 );
            RightTopWindow.UIReset();
        }

        return true;
    }
    #endregion

    #region 랭킹
    /// <summary>
    /// Boss ranking reply. Nothing is stored unless the boss ranking window is active. The hero's
    /// rank and score come from the header, and RankInfoNum ranking records follow it.
    /// </summary>
    public bool AnsIndunEventRanking( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_INDUNEVENTRANKING Recv = Packet.Read<PacketDef.ANS_INDUNEVENTRANKING>();

        if( Recv.Header.Rtn < 0 )
        {
            return true;
        }

        CBossRankingWindow BossWindow = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>( EWINDOW_ID.BossRankingWindow );
        if( null == BossWindow )
        {
            return true;
        }

        BossWindow.HeroRecord( Recv.Rank, Recv.Score );

        // All three fields are assigned because C# requires a struct local to be fully assigned
        // before it is passed. szName is empty because the header carries only rank and score.
        PacketDataDef.INDUNEVENTRANK_INFO HeroRecord;
        HeroRecord.Rank = Recv.Rank;
        HeroRecord.Score = Recv.Score;
        HeroRecord.szName = string.Empty;
        Global.InDungeonMgr.UpdateHeroRecord( Recv.IndunId, HeroRecord );

        List<PacketDataDef.INDUNEVENTRANK_INFO> listRanking = new List<PacketDataDef.INDUNEVENTRANK_INFO>();
        if( Recv.RankInfoNum > 0 )
        {
            for( int i = 0; i < Recv.RankInfoNum; i++ )
            {
                PacketDataDef.INDUNEVENTRANK_INFO Ranking = Packet.Read<PacketDataDef.INDUNEVENTRANK_INFO>();
                BossWindow.AddRanking( Ranking.Rank, Ranking.szName, Ranking.Score );
                listRanking.Add( Ranking );
            }
            // The window's UI is refreshed only when at least one record was read.
            BossWindow.UpdateUI();
        }

        // The list is stored even when empty, and the ranking sync flag for this dungeon is then
        // cleared with false.
        Global.InDungeonMgr.AddDungeonRanking( Recv.IndunId, listRanking );
        Global.InDungeonMgr.UpdateDungeonRankingSyn( Recv.IndunId, false );

        return true;
    }
    #endregion // 인던랭킹

    #region 대전
    /// <summary>
    /// First arena ranking page. It sets the hero's rank, rate, score, wins and total. It then
    /// clears IsMaxPage, resets CurPage to 0, appends the records and resets the ranking UI with
    /// true.
    /// </summary>
    public bool AnsArenaEventScore( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_ARENAEVENTSCORE Recv = Packet.Read<PacketDef.ANS_ARENAEVENTSCORE>();

        if( Recv.Header.Rtn < 0 )
        {
            return true;
        }

        // Info
        Global.ArenaMgr.SetHeroInfo( Recv.Rank, Recv.RankRate, Recv.Score, Recv.Win, Recv.Total );

        // Ranking
        Global.ArenaMgr.IsMaxPage = false;
        Global.ArenaMgr.CurPage = 0;

        for ( int i = 0; i < Recv.RankInfoNum; i++ )
        {
            PacketDataDef.ARENAEVENTRANK_INFO Ranking = Packet.Read<PacketDataDef.ARENAEVENTRANK_INFO>();
            Global.ArenaMgr.AddRanking( Ranking );
        }

        Global.ArenaMgr.RankUIReset( true );

        return true;
    }

    public bool SynArenaEventScore( CBuffer PacketBuff )
    {
        return true;
    }

    /// <summary>
    /// Next arena ranking page. A negative Rtn only sets IsMaxPage, which AnsArenaEventScore clears
    /// again. On success, CurPage becomes the server's Page and the records are appended, with
    /// RankUIReset(false).
    /// </summary>
    public bool AnsArenaEventRanking( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_ARENAEVENTRANKING Recv = Packet.Read<PacketDef.ANS_ARENAEVENTRANKING>();

        if( Recv.Header.Rtn < 0 )
        {
            Global.ArenaMgr.IsMaxPage = true;
            return true;
        }

        // Ranking
        Global.ArenaMgr.CurPage = Recv.Page;

        for ( int i = 0; i < Recv.RankInfoNum; i++ )
        {
            PacketDataDef.ARENAEVENTRANK_INFO Ranking = Packet.Read<PacketDataDef.ARENAEVENTRANK_INFO>();
            Global.ArenaMgr.AddRanking( Ranking );
        }

        Global.ArenaMgr.RankUIReset( false );
        return true;
    }

    /// <summary>
    /// Arena opponents reply. The matching list is emptied before the records are added, so it
    /// holds only this reply's CharacterInfoNum entries.
    /// </summary>
    public bool AnsArenaEventMatching( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_ARENAEVENTMATCHING Recv = Packet.Read<PacketDef.ANS_ARENAEVENTMATCHING>();

        if( Recv.Header.Rtn < 0 )
        {
            return true;
        }

        Global.ArenaMgr.RemoveAllMatchingList();

        for ( int i = 0; i < Recv.CharacterInfoNum; i++ )
        {
            PacketDataDef.ARENAEVENTCHARACTER_INFO Ranking = Packet.Read<PacketDataDef.ARENAEVENTCHARACTER_INFO>();
            Global.ArenaMgr.AddMatchingList( Ranking );
        }

        Global.ArenaMgr.MatchingUIReset();
        return true;
    }

    /// <summary>
    /// Arena character-select reply. On success, a matching request is sent for ArenaMgr.ArenaId,
    /// the value SynArenaEventUpdate stores (0 after an inactive state), with both other arguments
    /// 0.
    /// </summary>
    public bool AnsSelectArenaCharacter( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_SELECTARENACHARACTER Recv = Packet.Read<PacketDef.ANS_SELECTARENACHARACTER>();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }

        Global.NetworkMgr.ReqMatchingIndun( Global.ArenaMgr.ArenaId, 0, 0 );

        return true;
    }
    #endregion // 대전
    #region PVP
    /// <summary>
    /// PvP matching reply. Success turns matching and IsPvpRequest on and records IndunId. Failure
    /// turns both off and sets the matched id to 0, without a popup.
    /// </summary>
    public bool AnsPvpEventMatching( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_PVPEVENTMATCHING Recv = Packet.Read<PacketDef.ANS_PVPEVENTMATCHING>();

        if( Recv.Header.Rtn < 0 )
        {
            Global.InDungeonMgr.SetMatching( false, 0f, 0 );
            Global.PvpMgr.IsPvpRequest = false;
            Global.InDungeonMgr.m_MatchingInDunId = 0;

            return true;
        }

        Global.InDungeonMgr.SetMatching( true, 0f, 0 );
        Global.PvpMgr.IsPvpRequest = true;
        Global.InDungeonMgr.m_MatchingInDunId = Recv.IndunId;

        return true;
    }

    /// <summary>
    /// PvP cancel reply. An error only shows a popup and leaves matching as it was. Success clears
    /// matching, the PvP flag and the matched id.
    /// </summary>
    public bool AnsCancelPvpEventMatching( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_CANCELPVPEVENTMATCHING Recv = Packet.Read<PacketDef.ANS_CANCELPVPEVENTMATCHING>();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }

        Global.InDungeonMgr.SetMatching( false, 0f, 0 );
        Global.PvpMgr.IsPvpRequest = false;
        Global.InDungeonMgr.m_MatchingInDunId = 0;

        return true;
    }

    /// <summary>
    /// PvP matching state reply. Rtn 0 offers a yes/no box when the hero meets the dungeon's
    /// LevMin, and leaves matching untouched. A positive Rtn turns matching and IsPvpRequest on for
    /// IndunId.
    /// </summary>
    public bool AnsPvpEventMatchingState( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.INDUNGEON );
        Global.WindowMgr.WaitingWindow.Stop( 0f );

        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.ANS_PVPEVENTMATCHINGSTATE Recv = Packet.Read< PacketDef.ANS_PVPEVENTMATCHINGSTATE >();

        if( Recv.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( Recv.Header.Rtn ) );
            return true;
        }

        if( Recv.Header.Rtn == 0 )
        {
            SIndunDEF? IndunData = Global.DataMgr.GetIndunDef( Recv.IndunId );
            if( IndunData.HasValue == true )
            {
                if ( IndunData.Value.LevMin <= Global.HERO.ObjectInfo.m_Lev )
                {
                    CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
                    // Interface text 433 is the prompt, and the box is parented to the active
                    // right-top window.
                    Global.WindowMgr.CreateMsgBox( Global.DataMgr.GetInterFaceText( 433 ),
                        EMSG_BOX_STYLE.YES_NO, RightTopWindow,
                        delegate( bool bResult )
                        {
                            // On yes, the hero menu is opened on its challenge view, and the
                            // captured IndunData is selected in the dungeon enter window if that
                            // window is active.
                            if( bResult == true )
                            {
                                CHeroMenuWindow MenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>( EWINDOW_ID.HeroMenuWindow );
                                if( null != MenuWindow )
                                {
                                    MenuWindow.SetActiveWindow( true );
                                    MenuWindow.OnShowChallenge();
                                    CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow< CDungeonEnterWindow >( EWINDOW_ID.DungeonEnterWindow );
                                    if( DungeonEnterWindow != null )
                                    {
                                        DungeonEnterWindow.SelectDungeon( IndunData );
                                    }
                                }
                            }
                            return;
                        } );
                }
            }
            return true;
        }

        Global.InDungeonMgr.SetMatching( true, 0f, 0 );
        Global.PvpMgr.IsPvpRequest = true;
        Global.InDungeonMgr.m_MatchingInDunId = Recv.IndunId;

        return true;
    }
    #endregion

    #region 인던 스코어
    /// <summary>
    /// Score push. TeamNum PVPINDUNSCORE_INFO records are read in order, and each is passed to
    /// SetScore on the skirmish window when that window is active; the records are read either way.
    /// </summary>
    public bool SynIndunScore( CBuffer PacketBuff )
    {
        CPacketReader Packet = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        PacketDef.SYN_INDUNSCORE Recv = Packet.Read< PacketDef.SYN_INDUNSCORE >();

        CSkirmishStateWindow SkirmishStateWindow = Global.WindowMgr.GetActiveWindow< CSkirmishStateWindow >( EWINDOW_ID.SkirmishStateWindow );
        for( int i = 0; i < Recv.TeamNum; i++ )
        {
            PacketDataDef.PVPINDUNSCORE_INFO scoreInfo = Packet.Read<PacketDataDef.PVPINDUNSCORE_INFO>();
            if( SkirmishStateWindow != null )
            {
                SkirmishStateWindow.SetScore( scoreInfo );
            }
        }
        return true;
    }

    #endregion
}
