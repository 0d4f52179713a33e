/*
 * Keeps the client's chat history. Server notice packets are turned into localized text. Every
 * message is wrapped in an SChatData, appended to an all-messages list and to one per-category
 * list, each trimmed from the front, and passed to the open chat window. SynSystemNotice and
 * SynSystemNoticeEX build the notice text and pass it to AnsChattingMsg, which filters player
 * text, fills in the sender and calls AddChattingMsg. The getters expose the stored lists to the
 * UI, and Init empties them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class CChatManager
{
    /// <summary>
    /// Trim threshold used by AddList. It trims only when the count is already above this value, so
    /// each list settles at 101 entries.
    /// </summary>
    const int m_AllChatCount = 100;

    private List<SChatData> m_AllList = new List<SChatData>();      //전채 리스트
    private List<SChatData> m_SystemList = new List<SChatData>();    //공지사항
    private List<SChatData> m_WorldChatList = new List<SChatData>();
    private List<SChatData> m_GuildChatList = new List<SChatData>();
    private List<SChatData> m_PartyChatList = new List<SChatData>();
    private List<SChatData> m_WhisperChatList = new List<SChatData>();
    private List<SChatData> m_RaceChatList = new List<SChatData>();
    private List<SChatData> m_TeamChatList = new List<SChatData>();   //원정대 ( 파티 그룹 ) 

    /// <summary>
    /// Init resets it to false and nothing in this class sets it true. It is public, so callers set
    /// it either directly or through IsRecvGuild.
    /// </summary>
    public bool m_IsRecvGuildChatList = false;

    public bool IsRecvGuild
    {
        get { return m_IsRecvGuildChatList; }
        set { m_IsRecvGuildChatList = value; }
    }

    /// <summary>
    /// Resets the history, including the chat window's small grid through Clear, and marks guild
    /// chat as not yet received.
    /// </summary>
    public void Init()
    {
        Clear();
        m_IsRecvGuildChatList = false;

    }



    private void Clear()
    {
        m_AllList.Clear();

		m_SystemList.Clear();

        m_WorldChatList.Clear();
        m_GuildChatList.Clear();
        m_PartyChatList.Clear();
        m_WhisperChatList.Clear();
        m_RaceChatList.Clear();
        m_TeamChatList.Clear();

        // Clearing only the stored lists would leave old lines on screen, so an open chat window's
        // small grid is emptied as well.
        CChatWindow Window = Global.WindowMgr.GetActiveWindow<CChatWindow>( EWINDOW_ID.ChatWindow );
        if (null != Window)
        {
            Window.SmallGridClear();
        }
    }

    /// <summary>
    /// Empties only the guild list. Guild messages already copied into the all-messages list stay
    /// there.
    /// </summary>
    public void ClearGuildChat()
    {
        m_GuildChatList.Clear();
    }

    /// <summary>
    /// Builds the text for a server notice from its Type, filling string-table templates with the
    /// actor name, a looked-up name for ObjectId and, for some types, Value. When the referenced
    /// definition is missing or the type is not handled, the message stays empty and is still
    /// recorded.
    /// </summary>
    public void SynSystemNotice(PacketDef.SYN_SYSTEMNOTICE Data)
    {


        string szMsg = string.Empty;

        switch ((ESYSTEMNOTICE_TYPE)Data.Type)
        {
            // 맵 전투
            case ESYSTEMNOTICE_TYPE.MAP_MONSTER:
                szMsg = Global.DataMgr.GetInterFaceText(30001);
                break;
            // 필드 층(던젼) 입장
            case ESYSTEMNOTICE_TYPE.MAP_FIELD:
                {
                    SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(Data.ObjectId);
                    if (FieldDef.HasValue)
                    {
                        szMsg = string.Format(Global.DataMgr.GetInterFaceText(30009), Data.szName, Global.DataMgr.GetNameText(FieldDef.Value.NameId), Data.Value);
                    }
                }
                break;
            // 장착 아이템
            case ESYSTEMNOTICE_TYPE.EQUIP_ITEM:
                {
                    SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Data.ObjectId);
                    if (ItemDef.HasValue)
                    {
                        szMsg = string.Format(Global.DataMgr.GetInterFaceText(30008), Data.szName, Global.DataMgr.GetNameText(ItemDef.Value.NameId));
                    }
                }
                break;
            // 소모 아이템
            case ESYSTEMNOTICE_TYPE.CONSUMABLE_ITEM:
                {
                    SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Data.ObjectId);
                    if (ItemDef.HasValue)
                    {
                        szMsg = string.Format(Global.DataMgr.GetInterFaceText(30003), Data.szName, Global.DataMgr.GetNameText(ItemDef.Value.NameId), Data.Value);
                    }
                }
                break;
            // 의류 아이템
            case ESYSTEMNOTICE_TYPE.CLOTH_ITEM:
                {
                    SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Data.ObjectId);
                    if (ItemDef.HasValue)
                    {
                        szMsg = string.Format(Global.DataMgr.GetInterFaceText(30004), Data.szName, Global.DataMgr.GetNameText(ItemDef.Value.NameId));
                    }
                }
                break;
			// 마을 점령(시즌6)
			case ESYSTEMNOTICE_TYPE.TERRITORY:
				{
					// Here ObjectId is read as a territory type and converted to an interface-text
					// id instead of being used for a definition lookup.
					uint szMessageStringId = GlobalUtill.ConvertToCollectionNameID(( ETERRITORY_TYPE )Data.ObjectId);
					szMsg = string.Format(Global.DataMgr.GetInterFaceText(30006), Data.szName, Global.DataMgr.GetInterFaceText(szMessageStringId), Data.Value);
				}
				break;
			// 플레이어 레벨업
			case ESYSTEMNOTICE_TYPE.LEVELUP:
				szMsg = string.Format(Global.DataMgr.GetInterFaceText(30007), Data.szName, Data.Value);
				break;
			// 보물찾기에서 보물 획득
			case ESYSTEMNOTICE_TYPE.GET_BOOTY:
				{
					SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(Data.ObjectId);
					if (BootyDef.HasValue)
					{
						szMsg = string.Format(Global.DataMgr.GetInterFaceText(30005), Data.szName, Global.DataMgr.GetNameText(BootyDef.Value.NameId));
					}
				}
				break;
            // 보스 출현
            case ESYSTEMNOTICE_TYPE.BOSS:
                {
                    SMonsterDEF? MonsterDef = Global.DataMgr.GetMonsterDef(Data.ObjectId);
                    if (MonsterDef.HasValue)
                    {
                        szMsg = string.Format(Global.DataMgr.GetInterFaceText(30002), Data.szName, Global.DataMgr.GetNameText(MonsterDef.Value.NameId));
                    }
                }
                break;
            // 해상전 전투
            case ESYSTEMNOTICE_TYPE.TIEFLUIDFIGHTBATTLE:
                {
                    // This case uses Value as a field id, unlike MAP_FIELD, where Value is only a
                    // printed number. Both definitions must exist, or the text stays empty.
                    SMonsterDEF? MonsterDef = Global.DataMgr.GetMonsterDef(Data.ObjectId);
                    SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(Data.Value);
                    if (MonsterDef.HasValue && FieldDef.HasValue)
                    {
                        szMsg = string.Format(Global.DataMgr.GetInterFaceText(30010), Global.DataMgr.GetNameText(MonsterDef.Value.NameId), Global.DataMgr.GetNameText(FieldDef.Value.NameId));
                    }
                }
                break;
        }

        
		// Type and ObjectId are stored on the chat entry as LinkType and LinkId.
		AnsChattingMsg(null, szMsg, ECHAT_TYPE.ECHAT_TYPE_NOTICE, Data.Type, Data.ObjectId );
    }

    /// <summary>
    /// Same flow for notices that name two players, guild creation and guild joining. LinkId is
    /// left at its default of 0.
    /// </summary>
    public void SynSystemNoticeEX(PacketDef.SYN_SYSTEMNOTICEEX Data)
    {
        string szMsg = string.Empty;

        switch ((ESYSTEMNOTICE_TYPE)Data.Type)
        {
            // 길드 생성시
            case ESYSTEMNOTICE_TYPE.GUILD_CREATE:
                {
                    szMsg = string.Format(Global.DataMgr.GetInterFaceText(30011), Data.szName, Data.szTargetName);
                }
                break;
            // 길드 가입시
            case ESYSTEMNOTICE_TYPE.GUILD_JOIN:
                {
                    szMsg = string.Format(Global.DataMgr.GetInterFaceText(30012), Data.szName, Data.szTargetName);
                }
                break;
        }

        AnsChattingMsg( null, szMsg, ECHAT_TYPE.ECHAT_TYPE_NOTICE, Data.Type );
    }

    /// <summary>
    /// Single entry point for adding a message. Non-empty text of any type other than NOTICE goes
    /// through the word filter, while notice text is stored as built. A null sender becomes a blank
    /// sender.
    /// </summary>
    public void AnsChattingMsg( PacketDataDef.CHATCHARACTER_INFO? SendInfo, string szChatMsg, ECHAT_TYPE ChatType, ushort LinkType = 0, ushort LinkId = 0 )
    {
        if (ChatType != ECHAT_TYPE.ECHAT_TYPE_NOTICE && string.IsNullOrEmpty(szChatMsg) == false)
        {
            szChatMsg = Global.DataMgr.ChangeFilterword(szChatMsg);
        }

        SChatData data = new SChatData();
        data.ChatType = ChatType;
        data.ChatMsg = szChatMsg;
        data.LinkType = LinkType;
        data.LinkId = LinkId;

		// Without a sender, the SendInfo fields are set explicitly, so notices carry an empty name
		// and zero Idx, Race and Class.
		if ( SendInfo.HasValue )
			data.SendInfo = SendInfo.Value;  
		else
		{
			data.SendInfo.szName = string.Empty; 
			data.SendInfo.Idx = 0;
			data.SendInfo.Race = 0;  
			data.SendInfo.Class = 0;  
		}

        AddChattingMsg(data);
    }

    /// <summary>
    /// Every message goes to the all-messages list first. SYSTEM and NOTICE share one list, and a
    /// type not listed in the switch is kept only in the all-messages list.
    /// </summary>
    private void AddChattingMsg(SChatData Data)
    {
        AddList(ref m_AllList, Data);

        switch (Data.ChatType)
        {
            case ECHAT_TYPE.ECHAT_TYPE_SYSTEM:
            case ECHAT_TYPE.ECHAT_TYPE_NOTICE:
                AddList(ref m_SystemList, Data);
                break;
            case ECHAT_TYPE.ECHAT_TYPE_WORLD:
                AddList(ref m_WorldChatList, Data);
                break;
            case ECHAT_TYPE.ECHAT_TYPE_GUILD:
                AddList(ref m_GuildChatList, Data);
                break;
            case ECHAT_TYPE.ECHAT_TYPE_PARTY:
                AddList(ref m_PartyChatList, Data);
                break;
            case ECHAT_TYPE.ECHAT_TYPE_RACE:
                AddList(ref m_RaceChatList, Data);
                break;
            case ECHAT_TYPE.ECHAT_TYPE_WHISPER:
                AddList(ref m_WhisperChatList, Data);
                break;
            case ECHAT_TYPE.ECHAT_TYPE_TEAM:
                AddList(ref m_TeamChatList, Data);
                break;
        }

        CChatWindow Window = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        // The message is always stored, but it is shown only when a chat window is active and the
        // current field ID is at least 1000. For example, in field 999 the line is recorded
        // without being displayed.
        if (null != Window && Global.SceneMgr.CurrentFieldID >= 1000)
        {
            Window.AddText(ref Data);
        }
    }

    /// <summary>
    /// The getters return the live lists, not copies, so a caller that edits one changes the stored
    /// history.
    /// </summary>
    public List<SChatData> GetAllList()
    {
        return m_AllList;
    }

    public List<SChatData> GetNoticeList()
    {
		return m_SystemList;
    }

    public List<SChatData> GetWorldChatList()
    {
        return m_WorldChatList;
    }

    public List<SChatData> GetGuildChatList()
    {
        return m_GuildChatList;
    }

    public List<SChatData> GetPartyChatList()
    {
        return m_PartyChatList;
    }

    public List<SChatData> GetTeamChatList()
    {
        return m_TeamChatList;
    }

    public List<SChatData> GetWhisperChatList()
    {
        return m_WhisperChatList;
    }

    public List<SChatData> GetRaceChatList()
    {
        return m_RaceChatList;
    }

    /// <summary>
    /// Drops the oldest entry before appending once the list holds more than m_AllChatCount items.
    /// Trace: at 100 items nothing is removed and the list grows to 101. At 101 the first item is
    /// removed and the new one appended, keeping 101.
    /// </summary>
    private void AddList(ref List<SChatData> ChatList, SChatData Data)
    {
        if (ChatList.Count > m_AllChatCount)
        {
            ChatList.Remove(ChatList[0]);
        }

        ChatList.Add(Data);
    }
};
