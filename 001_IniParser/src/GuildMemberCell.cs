/*
 * Renders one guild member row in a reusable scroll list and builds the popup menu that opens when
 * the row is clicked. UpdateData stores the CGuildMemberCellData, fills the labels and caches the
 * viewer's guild permission. SetUserState, SetUserMark and SetPopupList then set the last-seen
 * text, the icons and the menu buttons from that data. OnCellClick opens a CPopUpMenuWindow with
 * the prepared buttons. Each button either sends a request, opens whisper chat, or asks for YES_NO
 * confirmation before requesting a position change, master handover or expulsion.
 */
using UnityEngine;
using System.Collections.Generic;
using PacketDataDef;

public class GuildMemberCell : UIReuseScrollViewCell
{
    /// <summary>
    /// 팝업 메뉴 TYPE
    /// </summary>
    public enum EPOPUP_TYPE
    {
        /// <summary>
        /// 관찰
        /// </summary>
        EPOPUP_TYPE_EXAMINE,

        /// <summary>
        /// 귓속말
        /// </summary>
        EPOPUP_TYPE_WHISPER,

        /// <summary>
        /// 직책 변겨
        /// </summary>
        EPOPUP_TYPE_CHANGEPOSITION,

        /// <summary>
        /// 마스터 권한 위임
        /// </summary>
        EPOPUP_TYPE_ENTRUST,

        /// <summary>
        /// 추방
        /// </summary>
        EPOPUP_TYPE_DEPORT
    }

    /// <summary>
    /// These public label and sprite references are written by UpdateData and its helpers without
    /// null checks, so each must be assigned before the cell is used.
    /// </summary>
    public UILabel  m_MemberName          = null;
    public UILabel  m_MemberState         = null;
    public UILabel  m_ContributionInfo    = null;
    public UILabel  m_GearsCoreInfo       = null;
    public UILabel  m_LevLabel            = null;

    public UISprite m_MemberGrade         = null;
    public UISprite m_MemberRaceType      = null;
    public UISprite m_MemberClassType     = null;

    /// <summary>
    /// Permission row for the local player's guild position, fetched in UpdateData; when it is null
    /// the menu offers only examine and whisper.
    /// </summary>
    SGuildPermit?          m_PermitData   = null;
    SPopUpMenuBtn[]        m_MenuBtn      = null;
    /// <summary>
    /// Member currently shown; replaced on every UpdateData as the cell is reused for other rows.
    /// </summary>
    CGuildMemberCellData   m_Data         = null;

    List<EPOPUP_TYPE>      m_PopupList    = new List<EPOPUP_TYPE>();

    /// <summary>
    /// CellData must be a CGuildMemberCellData with MemberInfo set: the as-cast yields null for any
    /// other type, and .Value throws on an empty nullable.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data                       = CellData as CGuildMemberCellData;

        m_MemberName.text            = m_Data.MemberInfo.Value.szName;
        m_ContributionInfo.text      = string.Format("{0}", m_Data.MemberInfo.Value.Contrib);        
        m_GearsCoreInfo.text         = string.Format("{0}", m_Data.MemberInfo.Value.GearScore);
        // Level is formatted into interface text 241, while contribution and gear score are shown
        // as plain numbers.
        m_LevLabel.text              = string.Format(Global.DataMgr.GetInterFaceText( 241 ), m_Data.MemberInfo.Value.CharLev);

        // Must run before SetPopupList, which reads m_PermitData to decide which management
        // entries to add.
        m_PermitData                 = Global.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);

        SetUserState();
        SetUserMark();
        SetPopupList();
    }

    void SetUserState()
    {
        // A LastConnect of zero gets its own text (4122); any other value is divided into whole
        // days, hours and minutes of seconds.
        if(m_Data.MemberInfo.Value.LastConnect == 0)
            m_MemberState.text       = Global.DataMgr.GetInterFaceText( 4122 );
        else
        {
        // The largest nonzero unit wins. For example, 7200 gives iDay 0 and iHour 2, so text 4143
        // shows 2. A value of 45 gives zero in every unit and falls to text 4123 with 0.
        uint iDay = m_Data.MemberInfo.Value.LastConnect / 86400;
        uint iHour= m_Data.MemberInfo.Value.LastConnect / 3600;
        uint iMin = m_Data.MemberInfo.Value.LastConnect / 60;

            if (0 < iDay)
                m_MemberState.text   = string.Format( Global.DataMgr.GetInterFaceText( 4144 ), iDay );
            else if (0 < iHour)
                m_MemberState.text   = string.Format( Global.DataMgr.GetInterFaceText( 4143 ), iHour );
            else if (0 < iMin)
                m_MemberState.text   = string.Format( Global.DataMgr.GetInterFaceText( 4146 ), iMin );
            else
                m_MemberState.text   = string.Format( Global.DataMgr.GetInterFaceText( 4123 ), iMin );
        }
    }

    void SetUserMark()
    {
        // Only the three listed classes set an icon; any other class leaves whatever sprite the
        // reused cell showed before.
        switch (m_Data.MemberInfo.Value.Class)
        {
            case (int)ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER   : Global.DataMgr.SetAtlasSprite( 100, m_MemberClassType );   break;
            case (int)ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN  : Global.DataMgr.SetAtlasSprite( 101, m_MemberClassType );   break;
            case (int)ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER    : Global.DataMgr.SetAtlasSprite( 102, m_MemberClassType );   break;
        }

        m_MemberGrade.gameObject.SetActive(true);

        // Likewise, a position outside these three keeps the previous grade sprite, although the
        // sprite is still made active above.
        switch( (EGUILDMEMBER_POSITION)m_Data.MemberInfo.Value.Position )
        {
            case EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER  :   Global.DataMgr.SetAtlasSprite( 601,  m_MemberGrade );  break;
            case EGUILDMEMBER_POSITION.EGUILDMEMBER_SUBMASTER:   Global.DataMgr.SetAtlasSprite( 600,  m_MemberGrade );  break;
            case EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL   :   Global.DataMgr.SetAtlasSprite( 602,  m_MemberGrade );  break;
        }

        // The race icon id is offset by gender: gender 0 uses 300 plus race, any other value 400
        // plus race, so race 2 with gender 1 gives 402.
        if(m_Data.MemberInfo.Value.Gender == 0)
            Global.DataMgr.SetAtlasSprite( (uint)(300 + (int)m_Data.MemberInfo.Value.Race),    m_MemberRaceType );        
        else
            Global.DataMgr.SetAtlasSprite( (uint)(400 + (int)m_Data.MemberInfo.Value.Race),    m_MemberRaceType );        
    }

    void SetPopupList()
    {
        // The cell is reused, so the list is emptied first; otherwise entries from the previous
        // member would carry over.
        m_PopupList.Clear();

        // Examine is always added first, so the menu never has zero buttons.
        m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_EXAMINE);

        // Whisper is offered only when the member is found online by name.
        if(Global.GuildMgr.IsGuildMember_Online(m_Data.MemberInfo.Value.szName))          
            m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_WHISPER);

        // Change position, entrust and deport all need a permit row. Entrust is further limited to
        // the guild master; the other two need their permit flag to equal 1.
        if (m_PermitData != null)
        {
            // 권한이 있는 경우는 직책 변경
            if ( 1 == m_PermitData.Value.ChangePosition )
                m_PopupList.Add( EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION );

            // 길드장만 마스터 권한 위임이 가능하다.
            if( Global.GuildMgr.MyPosition == (int)EGUILDMEMBER_POSITION.EGUILDMEMBER_MASTER )
                m_PopupList.Add( EPOPUP_TYPE.EPOPUP_TYPE_ENTRUST );

            // 추방 권한이 있는 경우는 추방
            if ( 1 == m_PermitData.Value.Reject )
                m_PopupList.Add( EPOPUP_TYPE.EPOPUP_TYPE_DEPORT );
        }

        // 팝업 버튼 설정
        m_MenuBtn = null;
        // The array is rebuilt with one button per list entry, so buttons keep the order in which
        // entries were added.
        m_MenuBtn = new SPopUpMenuBtn[m_PopupList.Count];

        for(int i = 0; i < m_PopupList.Count; ++i )
        {
            switch(m_PopupList[i])
            {
                case EPOPUP_TYPE.EPOPUP_TYPE_EXAMINE     :
                    {
                        m_MenuBtn[i].InterfaceMsgID     = 4021;

                        // The callbacks call instance methods, which read m_Data when clicked
                        // rather than when built, so they act on the member the cell holds at that
                        // moment.
                        m_MenuBtn[i].ClickCallBack      = () => { CallbackExamine(); };
                        break;
                    }
                case EPOPUP_TYPE.EPOPUP_TYPE_WHISPER        :
                    {
                        m_MenuBtn[i].InterfaceMsgID     = 3004;

                        m_MenuBtn[i].ClickCallBack      = () => { Callbackwhisper(); };
                        break;
                    }
                case EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION  :
                    {
                        // Label and action mirror each other: a submaster gets text 4149 and is
                        // set to normal on confirm; anyone else gets 4150 and is set to submaster.
                        m_MenuBtn[i].InterfaceMsgID     = (m_Data.MemberInfo.Value.Position == (int)EGUILDMEMBER_POSITION.EGUILDMEMBER_SUBMASTER) ? 4149u : 4150u;
                        m_MenuBtn[i].ClickCallBack      = () => { CallbackChangePostion(); };
                        break;
                    }
                case EPOPUP_TYPE.EPOPUP_TYPE_ENTRUST        :
                    {
                        m_MenuBtn[i].InterfaceMsgID     = 4023;
                        m_MenuBtn[i].ClickCallBack      = () => { CallbackEntrust(); };
                        break;
                    }
                case EPOPUP_TYPE.EPOPUP_TYPE_DEPORT         :
                    {
                        m_MenuBtn[i].InterfaceMsgID     = 4024;
                        m_MenuBtn[i].ClickCallBack      = () => { CallbackDeport(); };
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// 셀을 선택하면 팝업 메뉴가 나온다.
    /// </summary>
    public void OnCellClick()
    {
        // 길드 권한이 있고.
        if (Global.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition) != null)
        {
            // 자신이 아닌 경우
            if(m_Data.MemberInfo.Value.szName != Global.HERO.ObjectIdentity.m_Name)
            {
                // The permit check above re-reads the current position instead of using
                // m_PermitData, and the viewer's own row never opens a menu. m_MenuBtn is null
                // only if UpdateData has not run yet.
                if( m_MenuBtn != null )
                {
                    // 길드 팝업 메뉴 창을 연다.
                    CPopUpMenuWindow csWindow = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);

                    csWindow.SetPopUpMenu( m_MenuBtn, new Vector2( 140.0f, 60.0f ), null, null );

                    csWindow.SetActiveWindow(true);
                }
            }
        }                
    }

    /// <summary>
    /// 관찰
    /// </summary>
    void CallbackExamine()
    {
        // Does nothing while the VIEW network lock is held.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
            return;

        // 관찰 정보 요청
        Global.NetworkMgr.ReqViewCharacterInfo( m_Data.MemberInfo.Value.Idx );
    }


    /// <summary>
    /// 귓속말
    /// </summary>
    void Callbackwhisper()
    {
        CChatWindow csChatWindow = Global.WindowMgr.GetDynamicWindow<CChatWindow>( EWINDOW_ID.ChatWindow );

        if( null != csChatWindow )
        {
            // Shows the chat window if it is hidden and closes an open hero menu. It then switches
            // to the big whisper tab with this member's name as the target.
            if( false == csChatWindow.IsActive() )
                    csChatWindow.SetActiveWindow(true);

            CHeroMenuWindow csMenu    = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if(null != csMenu && csMenu.IsActive() == true)
                csMenu.OnClose();

            csChatWindow.SetChatWin( CChatWindow.EWIN_TYPE.BIG );
            csChatWindow.SetBigMode( CChatWindow.ETab.WHISPER, true );
            csChatWindow.SetWhisperInput( m_Data.MemberInfo.Value.szName );
        }
    }

    /// <summary>
    /// 직책 변경
    /// </summary>
    void CallbackChangePostion()
    {
        // 길드 직책 변경 메세지 박스 출력
        Global.WindowMgr.CreateMsgBox(
           string.Format(Global.DataMgr.GetInterFaceText(4151), m_Data.MemberInfo.Value.szName),
           EMSG_BOX_STYLE.YES_NO, null,
           // 확인 버튼을 눌렀을때 호출되는 함수
            (bool bResult) =>
            {
                // 확인을 누를 경우,
                if(bResult)
                {
                    // Runs only after the user confirms; the new position is chosen from the
                    // member's position at confirm time.
                    if( m_Data.MemberInfo.Value.Position == (int)EGUILDMEMBER_POSITION.EGUILDMEMBER_SUBMASTER )
                        Global.NetworkMgr.ReqChangeGuildPosition( m_Data.MemberInfo.Value.Idx, (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_NORMAL );
                    else
                        Global.NetworkMgr.ReqChangeGuildPosition( m_Data.MemberInfo.Value.Idx, (ushort)EGUILDMEMBER_POSITION.EGUILDMEMBER_SUBMASTER );
                }
            }
        );            
    }
    
    /// <summary>
    /// 마스터 권한 위임
    /// </summary>
    void CallbackEntrust()
    {
        // 마스터 권한 위임 메세지 박스 출력
        Global.WindowMgr.CreateMsgBox(
           string.Format(Global.DataMgr.GetInterFaceText(4117), m_Data.MemberInfo.Value.szName),
           EMSG_BOX_STYLE.YES_NO, null,
           // 확인 버튼을 눌렀을때 호출되는 함수
            (bool bResult) =>
            {
                // 확인을 누를 경우,
                if(bResult)
                {
                    // 해당 길드원에게 마스터 권한을 위임한다.
                    Global.NetworkMgr.ReqChangeGuildMater(m_Data.MemberInfo.Value.Idx);
                }
            }
        );            
    }

    /// <summary>
    /// 길드원 추방
    /// </summary>
    void CallbackDeport()
    {
        // 길드원 추방 메세지 박스 출력
        Global.WindowMgr.CreateMsgBox(
           string.Format(Global.DataMgr.GetInterFaceText(4118), m_Data.MemberInfo.Value.szName),
           EMSG_BOX_STYLE.YES_NO, null,
           // 확인 버튼을 눌렀을때 호출되는 함수
            (bool bResult) =>
            {
                // 확인을 누를 경우,
                if(bResult)
                {
                    // 해당 길드원을 추방 시킨다.
                    Global.NetworkMgr.ReqRejectGuildMember(m_Data.MemberInfo.Value.Idx);
                }
            }
        );            
    }
}
