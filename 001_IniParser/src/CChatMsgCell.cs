/*
 * Renders one reusable row of the chat list and handles clicks on it. A row is either a text line,
 * colored by chat channel and given the sender's race icon on its first line, or a selected row
 * that shows a strip of action buttons enabled by party, guild and friend state. Clicking a text
 * row shows an item tooltip for linked system notices or passes the row to the chat window, and
 * the button handlers confirm with a message box before sending their request.
 */
using UnityEngine;

public class CChatMsgCell : UIReuseScrollViewCell
{
    //------------------------------------------------------------------------------
    enum EButton
    {
        /// <summary>
        /// Values index m_Buttons, so the prefab must list its buttons in this order, and OnButton0
        /// to OnButton5 follow the same order.
        /// </summary>
        INFO = 0,
        WHISPER,
        FRIEND,
        PARTY,
        GUILD,
        BLOCK
    }

    public UILabel          m_CellText  = null ;
    public UISprite         m_RaceMark  = null ;

    public GameObject       m_BtnCell   = null;
    /// <summary>
    /// Indexed by EButton, so it must hold at least six entries.
    /// </summary>
    public UIButton[]       m_Buttons   = null;

    /// <summary>
    /// Bound row; the buttons and confirmation handlers read the sender from its
    /// m_ChatData.SendInfo.
    /// </summary>
    private CChatMsgData m_Data = null ;

    //------------------------------------------------------------------------------
    public override void UpdateData(IReuseCellData CellData)
    {
        // The button strip and the race mark start hidden on every bind, so a reused cell does not
        // keep them from its previous row; the branches below turn on only what this row needs.
        m_Data = CellData as CChatMsgData;

        m_BtnCell.SetActive(false);
        m_RaceMark.gameObject.SetActive( false );
        // 텍스트 셀인 경우
        // 선택된 셀인 경우
        if (m_Data.m_bSelectCell)
        {
            // 초기화
            m_CellText.text = string.Empty;

            // 버튼 셋팅
            SetButton();
        }
        else
        {

            // 색상 처리
            m_CellText.supportEncoding = false;

            // supportEncoding was turned off just above, so only notice text may carry inline NGUI
            // color markup; other messages show literally in their channel color.
            switch( m_Data.m_ChatData.ChatType )
            {
                case ECHAT_TYPE.ECHAT_TYPE_NOTICE:
                    {
                        m_CellText.color = NGUIText.ParseColor("ffffff", 0);
                        m_CellText.supportEncoding = true;
                    }
                    break;

                case ECHAT_TYPE.ECHAT_TYPE_SYSTEM:
                {
                    m_CellText.color = NGUIText.ParseColor("ff8c00", 0);
                }
                break;

                case ECHAT_TYPE.ECHAT_TYPE_WORLD:
                {
                    m_CellText.color = NGUIText.ParseColor("ff8c00", 0);
                }
                break;

                case ECHAT_TYPE.ECHAT_TYPE_GUILD:
                {
                    m_CellText.color = NGUIText.ParseColor("1DDB16", 0);
                }
                break;

                case ECHAT_TYPE.ECHAT_TYPE_PARTY:
                {
                    m_CellText.color = NGUIText.ParseColor("12eaff", 0);
                }
                break;

                case ECHAT_TYPE.ECHAT_TYPE_WHISPER:
                {
                    m_CellText.color = NGUIText.ParseColor("8041D9", 0);
                }
                break;
                 
                case ECHAT_TYPE.ECHAT_TYPE_RACE:
                {
                    m_CellText.color = NGUIText.ParseColor("8a2be2", 0);
                }
                break;
            }

            // 텍스트
            m_CellText.text     = m_Data.m_CellText ;

            // 시작일 경우 레이스 아이콘 표시
            if( m_Data.m_bCellStart == true )
            {
                SetRaceMark();
            }
        }
    }

    /// <summary>
    /// System, world, guild, party, whisper and race lines show the sender's race icon only if its
    /// sprite could be set; notices and unknown races keep the icon hidden.
    /// </summary>
    private void SetRaceMark()
    {
        switch( m_Data.m_ChatData.ChatType )
        {
            case ECHAT_TYPE.ECHAT_TYPE_NOTICE:
            {
                m_RaceMark.gameObject.SetActive( false );
            }
            break;

            case ECHAT_TYPE.ECHAT_TYPE_SYSTEM:
            case ECHAT_TYPE.ECHAT_TYPE_WORLD:
            case ECHAT_TYPE.ECHAT_TYPE_GUILD:
            case ECHAT_TYPE.ECHAT_TYPE_PARTY:
            case ECHAT_TYPE.ECHAT_TYPE_WHISPER:
            case ECHAT_TYPE.ECHAT_TYPE_RACE:
            {
                switch( ( ECHARACTER_RACE )m_Data.m_ChatData.SendInfo.Race )
                {
                    case ECHARACTER_RACE.BULKAN:

                        if( Global.DataMgr.SetAtlasSprite( 200, m_RaceMark ) == true )
                        {
                            m_RaceMark.gameObject.SetActive( true );
                        }

                        break;

                    case ECHARACTER_RACE.DECALOS:

                        if( Global.DataMgr.SetAtlasSprite( 201, m_RaceMark ) == true )
                        {
                            m_RaceMark.gameObject.SetActive( true );
                        }

                        break;

                    case ECHARACTER_RACE.ELYSION:

                        if( Global.DataMgr.SetAtlasSprite( 202, m_RaceMark ) == true )
                        {
                            m_RaceMark.gameObject.SetActive( true );
                        }

                        break;

                    default:
                        m_RaceMark.gameObject.SetActive(false);
                        break;
                };
            }
            break;

        }
    }

    //------------------------------------------------------------------------------
    public void OnClick()
    {
        // Clicks do nothing while the cash shop window is active. A row with a link type shows an
        // item tooltip for the listed notice kinds, and other link kinds do nothing; a plain row
        // goes to the chat window unless it has no sender name or was sent by the player.
        if( Global.WindowMgr.IsActiveWindow( EWINDOW_ID.CashShopWindow ) == true )
        {
            return ;
        }

        // 거래, 시스템 공지인 경우 툴팁 처리
        if( m_Data.m_ChatData.LinkType != (byte)ESYSTEMNOTICE_TYPE.ESYSTEMNOTICE_NONE )
        {
            switch( ( ESYSTEMNOTICE_TYPE )m_Data.m_ChatData.LinkType )
            {
                case ESYSTEMNOTICE_TYPE.TRADE_PROPOSAL_ITEM:
                case ESYSTEMNOTICE_TYPE.ITEM_ENCHANT_SUC:
                case ESYSTEMNOTICE_TYPE.ITEM_ENCHANT_FAIL:

                    SItemDEF? kItemDef = Global.DataMgr.GetItemDef( m_Data.m_ChatData.LinkId ) ;

                    if( kItemDef != null )
                    {
                        Global.ItemMgr.ShowSimpleToolTip( kItemDef, true, 5.0f );
                    }

                    break;
            }
        }
        else
        {
            // 이름 없으면 리턴
            if( string.IsNullOrEmpty( m_Data.m_ChatData.SendInfo.szName ) == true )
            {
                return ;
            }

            // 내꺼면 리턴
            if( Global.HERO.ObjectIdentity.m_Idx == m_Data.m_ChatData.SendInfo.Idx )
            {
                return ;
            }

            // 캐릭터 정보 확인 요청
            CChatWindow ChatWin = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
            // The chat window decides what a selected row does; when it is not active the click is
            // dropped.
            if( ChatWin != null )
            {
                ChatWin.OnCellClick( m_Data ) ;
            }
        }
    }

    /// <summary>
    /// Enables the action buttons for the row's sender. INFO and WHISPER are never touched and keep
    /// whatever state the prefab or an earlier bind gave them.
    /// </summary>
    public void SetButton()
    {
        m_BtnCell.SetActive(true);

        // Party invite is allowed when the player has no party, or leads a party that does not
        // already contain the sender.
        if( Global.PartyMgr.IsParty == true )
        {
            if( Global.PartyMgr.IsPartyOwner == false
             || Global.PartyMgr.IsPartyMember( m_Data.m_ChatData.SendInfo.Idx ) == true )
            {
                m_Buttons[ (int)EButton.PARTY ].isEnabled = false;
            }
            else
            {
                m_Buttons[ (int)EButton.PARTY ].isEnabled = true;
            }
        }
        else
        {
            m_Buttons[ (int)EButton.PARTY ].isEnabled = true;
        }

        // 길드맺고 있지 않은 경우
        // 길드 가입 신청 권한이 없는 경우
        // 가입된 길드가 있는 경우
        bool bGuild = false;
        // Guild invite needs all three: the player is in a guild, the sender is not a member by
        // name, and the permit for the player's own position has AcceptJoin equal to 1. A missing
        // permit counts as no.
        if( Global.GuildMgr.GuildId != 0 && Global.GuildMgr.IsGuildMember( m_Data.m_ChatData.SendInfo.szName ) == false )
        {
            SGuildPermit? kGuildPermit = Global.DataMgr.GetGuildPermit( Global.GuildMgr.MyPosition );

            if( kGuildPermit != null )
            {
                if( kGuildPermit.Value.AcceptJoin == 1 )
                {
                    bGuild = true;
                }
            }
        }

        if( bGuild == true )
        {
            m_Buttons[ (int)EButton.GUILD ].isEnabled = true;
        }
        else
        {
            m_Buttons[ (int)EButton.GUILD ].isEnabled = false;
        }

        // 친구맺기, 차단하기 버튼
        if( Global.FriendMgr.IsFriend( m_Data.m_ChatData.SendInfo.Idx ) == true
         || Global.FriendMgr.IsBlockUser( m_Data.m_ChatData.SendInfo.szName ) == true )
        {
            // Friend and block share one state: an existing friend (matched by Idx) or a blocked
            // user (matched by name) disables both.
            m_Buttons[ (int)EButton.FRIEND ].isEnabled = false;
            m_Buttons[ (int)EButton.BLOCK ].isEnabled = false;
        }
        else
        {
            m_Buttons[ (int)EButton.FRIEND ].isEnabled = true;
            m_Buttons[ (int)EButton.BLOCK ].isEnabled = true;
        }
    }
    
    //------------------------------------------------------------------------------
    public void OnButton0()
    {
        // 정보보기
        ReqInfo();
    }

    //------------------------------------------------------------------------------
    public void OnButton1()
    {
        // Opens the chat window in its large whisper tab with the sender's name prefilled as the
        // target.
        CChatWindow ChatWin = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        ChatWin.SetBigMode(CChatWindow.ETab.WHISPER, true);
        ChatWin.SetWhisperInput(m_Data.m_ChatData.SendInfo.szName);
    }

    //------------------------------------------------------------------------------
    public void OnButton2()
    {
        // 친구 맺기
        ReqInviteFriend();
    }

    //------------------------------------------------------------------------------
    public void OnButton3()
    {
        // 파티 신청
        ReqParty();
    }

    //------------------------------------------------------------------------------
    public void OnButton4()
    {
        // 길드 초대
        ReqInviteGuild();
    }

    //------------------------------------------------------------------------------
    public void OnButton5()
    {
        // 차단 리스트 등록
        InsertBlockList();
    }

    //------------------------------------------------------------------------------
    private void ReqInfo()
    {
        // The request is sent only when no VIEW network lock is held; clicks while it is held are
        // dropped without a notice.
        if( Global.NetworkMgr.IsNetLock( ENET_LOCK.VIEW ) == false )
        {
            Global.NetworkMgr.ReqViewCharacterInfo( m_Data.m_ChatData.SendInfo.Idx );
        }
    }

    //------------------------------------------------------------------------------
    private void ReqParty()
    {
        // A party count of 4 or more is refused with a notice before any confirmation is shown.
        if( Global.PartyMgr.PartyCount >= 4 )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetInterFaceText( 3053 ) );
            return ;
        }

        // The row data is kept in a local so the confirmation callback uses this sender even if
        // the cell is rebound to another row before the player answers; the guild, friend and
        // block requests do the same.
        CChatMsgData kData = m_Data;
        string szMsg = string.Format( Global.DataMgr.GetInterFaceText( 674 ), m_Data.m_ChatData.SendInfo.szName );

        Global.WindowMgr.CreateMsgBox( szMsg, EMSG_BOX_STYLE.YES_NO, null, new MsgBoxEvent( ( bool bResult ) =>
        {
            if( bResult == true )
            {
                Global.NetworkMgr.ReqJoinParty( kData.m_ChatData.SendInfo.Idx );
            }

        } ) );
    }

    //------------------------------------------------------------------------------
    public void ReqInviteGuild()
    {
        CChatMsgData kData = m_Data;
        string szMsg = string.Format( Global.DataMgr.GetInterFaceText( 691 ), m_Data.m_ChatData.SendInfo.szName );

        Global.WindowMgr.CreateMsgBox( szMsg, EMSG_BOX_STYLE.YES_NO, null, new MsgBoxEvent( ( bool bResult ) =>
        {
            if( bResult == true )
            {
                // 신청서 보내기
                Global.NetworkMgr.ReqInviteGuild( kData.m_ChatData.SendInfo.Idx );
            }

        } ) );
    }

    //------------------------------------------------------------------------------
    public void ReqInviteFriend()
    {
        CChatMsgData kData = m_Data;
        string szMsg = string.Format( Global.DataMgr.GetInterFaceText( 689 ), m_Data.m_ChatData.SendInfo.szName );

        Global.WindowMgr.CreateMsgBox( szMsg, EMSG_BOX_STYLE.YES_NO, null, new MsgBoxEvent( ( bool bResult ) =>
        {
            if( bResult == true )
            {
                // 신청서 보내기
                Global.NetworkMgr.ReqInsertFriend( kData.m_ChatData.SendInfo.szName );
            }

        } ) );
    }

    private void InsertBlockList()
    {
        CChatMsgData kData = m_Data;
        string szMsg = string.Format( Global.DataMgr.GetInterFaceText( 690 ), kData.m_ChatData.SendInfo.szName );

        Global.WindowMgr.CreateMsgBox( szMsg, EMSG_BOX_STYLE.YES_NO, null, new MsgBoxEvent( ( bool bResult ) =>
        {
            if( bResult == true )
            {
                Global.FriendMgr.InsertBlock( kData.m_ChatData.SendInfo.Class, kData.m_ChatData.SendInfo.Race, kData.m_ChatData.SendInfo.szName );
                // Blocking disables friend and block on this cell at once, matching what SetButton
                // computes for a blocked user.
                m_Buttons[ (int)EButton.FRIEND ].isEnabled = false;
                m_Buttons[ (int)EButton.BLOCK ].isEnabled = false;
            }

        } ) );
    }

    //------------------------------------------------------------------------------
    private void OnDrag( Vector2 delta )
    {
        // 위도우가 있을때만
        CChatWindow chatWin = Global.WindowMgr.GetActiveWindow<CChatWindow>( EWINDOW_ID.ChatWindow ) as CChatWindow;
        // Drags on a row are forwarded so the chat window can update its scroll; nothing happens
        // without an active chat window.
        if( chatWin != null )
        {
            chatWin.SetScroll();
        }
    }
}
