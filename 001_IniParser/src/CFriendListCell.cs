/*
 * Shows one entry of the messenger list, either a friend or a blocked character, and builds the
 * popup menu that its button opens. UpdateData stores the bound CFriendListData, fills the labels
 * and sprites, then calls SetPopupList. SetPopupList turns a list of menu kinds into the m_MenuBtn
 * array of text ids and callbacks. OnBtnClick hands that array to the shared popup menu window,
 * and each callback acts on the m_Idx or m_CharName of the data that was bound when the menu was
 * built. Blocked entries hide level, gear score, login state and both sprites, and offer only an
 * unblock action.
 */
using UnityEngine;
using System.Collections.Generic;

public class CFriendListCell : UIReuseScrollViewCell
{
	public UISprite m_RaceSprite;

	public UISprite m_ClassSprite;

	public UILabel m_CharNameLabel;

	public UILabel m_LevLabel;

	public UILabel m_GearScoreLabel;

	public UILabel m_LoginStateLabel;

	private CFriendListData m_Data;
	/// <summary>
	/// Rebuilt on every UpdateData, with one entry per item in m_PopupList in the same order.
	/// </summary>
	private SPopUpMenuBtn[] m_MenuBtn;
	/// <summary>
	/// Reused between updates and cleared at the start of SetPopupList.
	/// </summary>
	private List< EFRIENDPOPUP_TYPE > m_PopupList = new List< EFRIENDPOPUP_TYPE >();

	/// <summary>
	/// The menu buttons follow the order in which entries are added to m_PopupList, not the order
	/// of this enum.
	/// </summary>
	public enum EFRIENDPOPUP_TYPE
	{
		EPOPUP_TYPE_SHOWINFO,
		EPOPUP_TYPE_WHISPER,
		EPOPUP_TYPE_DELETEFRIEND,
		EPOPUP_TYPE_INVITEPARTY,
		EPOPUP_TYPE_INVITEGUILD,
		EPOPUP_TYPE_DELETEBLOCK,
	}

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CFriendListData;
		if ( m_Data == null )
			return;

		m_CharNameLabel.text = m_Data.m_CharName;
		// The race sprite id depends on gender: for race 2 the id is 302 with gender 0 and 402
		// otherwise.
		if(m_Data.m_Gender == 0)
			Global.DataMgr.SetAtlasSprite( 300u+m_Data.m_Race, m_RaceSprite );
		else
			Global.DataMgr.SetAtlasSprite( 400u+m_Data.m_Race, m_RaceSprite );

		if(m_Data.m_MessListType == CMessengerWindow.ELIST_TYPE.ELIST_TYPE_BLOCK)
		{
			m_LevLabel.text = string.Format( "{0}", "-" );
			m_GearScoreLabel.text = string.Format( "{0}", "-" );
			m_LoginStateLabel.text = string.Format( "{0}", "-" );
		}
		else
		{
			m_LevLabel.text = string.Format( "{0}", m_Data.m_Lev );
			m_GearScoreLabel.text = string.Format( "{0}", m_Data.m_GearsCore );
            // An m_bConnect value of exactly 1 picks one interface text; any other value picks the
            // other.
            m_LoginStateLabel.text = string.Format( "{0}", m_Data.m_bConnect == 1 ? Global.DataMgr.GetInterFaceText(4122) : Global.DataMgr.GetInterFaceText(3054));
		}

		// Runs after the labels and overwrites the race sprite set above, so blocked entries end
		// up with no race sprite.
		SetRaceSprite();
		SetPopupList();
	}

	public void OnBtnClick()
	{
		CPopUpMenuWindow popUpWin = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>( EWINDOW_ID.PopUpMenuWindow );
		// The menu is placed using this fixed offset, which is passed along with the buttons.
		Vector2 vOffset = new Vector2( 120f, 45f );
		popUpWin.SetPopUpMenu( m_MenuBtn, vOffset );
		popUpWin.SetActiveWindow( true );
	}

	private void SetRaceSprite()
	{
		if(m_Data.m_MessListType == CMessengerWindow.ELIST_TYPE.ELIST_TYPE_BLOCK)
		{
			// 직업
			m_ClassSprite.spriteName = string.Empty;
			// 종족
			m_RaceSprite.spriteName = string.Empty;
		}
		else
		{
			// 직업
			switch( (ECHARACTER_CLASS)m_Data.m_Class )
			{
			// A class other than these three leaves the class sprite as it was from the cell's
			// previous use.
			case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER:
				Global.DataMgr.SetAtlasSprite( 100u, m_ClassSprite );
				break;
			case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN:
				Global.DataMgr.SetAtlasSprite( 101u, m_ClassSprite );
				break;
			case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER:
				Global.DataMgr.SetAtlasSprite( 102u, m_ClassSprite );
				break;
			}
			// 종족
			if(m_Data.m_Gender == 0)
				Global.DataMgr.SetAtlasSprite( 300u+m_Data.m_Race, m_RaceSprite );
			else
				Global.DataMgr.SetAtlasSprite( 400u+m_Data.m_Race, m_RaceSprite );
		}
	}

	private void SetPopupList()
	{
		m_PopupList.Clear();
		if(m_Data.m_MessListType == CMessengerWindow.ELIST_TYPE.ELIST_TYPE_FRIEND)
		{
			m_PopupList.Add( EFRIENDPOPUP_TYPE.EPOPUP_TYPE_SHOWINFO );
			m_PopupList.Add( EFRIENDPOPUP_TYPE.EPOPUP_TYPE_WHISPER );
			m_PopupList.Add( EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEFRIEND );

			// The party invite is offered when the player has no party, or when they own the party
			// they are in.
			if (false == Global.PartyMgr.IsParty || Global.PartyMgr.IsPartyOwner)
			{
				m_PopupList.Add( EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEPARTY );
			}
			
			// The guild invite needs a guild and a position whose permit has AcceptJoin equal to
			// 1; a missing permit hides it.
			if(Global.GuildMgr.GuildId != 0)
			{
				SGuildPermit? guildPermit = Global.DataMgr.GetGuildPermit( Global.GuildMgr.MyPosition );
				if ( guildPermit != null )
				{
					if ( (int)guildPermit.Value.AcceptJoin == 1 )
					{
						m_PopupList.Add( EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEGUILD );
					}
				}
			}
		}
		else
		{
			// Any list type other than friend gets only the unblock entry.
			m_PopupList.Add( EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEBLOCK );
		}

		m_MenuBtn = null;
		// Example: a friend entry, when the player has no party and no invite permit, yields four
		// buttons: show info, whisper, delete friend and invite party.
		m_MenuBtn = new SPopUpMenuBtn[(int)m_PopupList.Count];
		for ( int i = 0; i < m_PopupList.Count; ++i )
		{
			switch ( m_PopupList[i] )
			{
			case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_SHOWINFO:
				m_MenuBtn[i].InterfaceMsgID = 4021;
				m_MenuBtn[i].ClickCallBack = ShowInfo;
				break;
			case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_WHISPER:
				m_MenuBtn[i].InterfaceMsgID = 3004;
				m_MenuBtn[i].ClickCallBack = Whisper;
				break;
			case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEFRIEND:
				m_MenuBtn[i].InterfaceMsgID = 3030;
				m_MenuBtn[i].ClickCallBack = DeleteFriend;
				break;
			case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEPARTY:
				m_MenuBtn[i].InterfaceMsgID = 670;
				m_MenuBtn[i].ClickCallBack = InviteParty;
				break;
			case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEGUILD:
				m_MenuBtn[i].InterfaceMsgID = 3024;
				m_MenuBtn[i].ClickCallBack = InviteGuild;
				break;
			case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEBLOCK:
				m_MenuBtn[i].InterfaceMsgID = 3031;
				m_MenuBtn[i].ClickCallBack = DeleteBlock;
				break;
			}
		}
	}

	private void ShowInfo()
	{
		// The request is skipped while the VIEW network lock is held.
		if(false == Global.NetworkMgr.IsNetLock( ENET_LOCK.VIEW ))
		{
			Global.NetworkMgr.ReqViewCharacterInfo( m_Data.m_Idx );
		}
	}

	private void Whisper()
	{
		// Opens the chat window if it is inactive and closes an open hero menu. It then switches
		// chat to big mode on the whisper tab, with this entry's name as the target. If the chat
		// window is not found, nothing happens.
		CChatWindow chatWin = Global.WindowMgr.GetDynamicWindow<CChatWindow>( EWINDOW_ID.ChatWindow );

		if ( null != chatWin )
		{
			if ( false == chatWin.IsActive())
				chatWin.SetActiveWindow( true );

			CHeroMenuWindow heroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>( EWINDOW_ID.HeroMenuWindow );
			if ( null != heroMenuWin && heroMenuWin.IsActive() )
			{
				heroMenuWin.OnClose();
			}

			chatWin.SetChatWin( CChatWindow.EWIN_TYPE.BIG );
			chatWin.SetBigMode( CChatWindow.ETab.WHISPER, true );
			chatWin.SetWhisperInput( m_Data.m_CharName );
		}
	}

	private void DeleteFriend()
	{
		Global.NetworkMgr.ReqDeleteFriend(m_Data.m_CharName);
	}

	private void InviteParty()
	{
		Global.NetworkMgr.ReqJoinParty(m_Data.m_Idx);
	}

	private void InviteGuild()
	{
		Global.NetworkMgr.ReqInviteGuild(m_Data.m_Idx);
	}

	private void DeleteBlock()
	{
		// After the block is removed, LoadList is called only when the messenger window is found
		// and active.
		Global.FriendMgr.DeleteBlock( m_Data.m_CharName );

		CMessengerWindow messengeWin = Global.WindowMgr.GetActiveWindow<CMessengerWindow>( EWINDOW_ID.MessengerWindow );
		if ( null != messengeWin && messengeWin.IsActive() )
		{
			messengeWin.LoadList();
		}
	}
}
