/// <summary>
/// The values are ordinal, so adding a window in one group shifts the value of every member after
/// it.
/// </summary>
public enum EWINDOW_ID
{
	/// <summary>
	/// Windows are grouped into ranges, each marked by a *_Begin and *_End member; a window belongs
	/// to a group when its value lies strictly between the two.
	/// </summary>
	NONE,

	/////////////////////////////////////////////////////////////////////////////////////////////////
	// MAIN_UI
	/////////////////////////////////////////////////////////////////////////////////////////////////
	Main_UI_Begin,

	// LOGIN
	LoginWindow,

	// 웹 공지사항
	WebNoticeWindow,

	// SELECT
	SelectWindow,

	// CREATE 
	CreateWindow,

	// DEBUG
	DebugWindow,

	/// <summary>
	/// A Main UI window has to be declared before this marker so that it falls inside the Main UI
	/// range.
	/// </summary>
	Main_UI_End,

	/////////////////////////////////////////////////////////////////////////////////////////////////
	// BASE_UI,
	/////////////////////////////////////////////////////////////////////////////////////////////////
	Base_UI_Begin,

	// BOTTOM
	BottomWindow,

	// HERO_STATE
	HeroStateWindow,

	// MyFlag
	TargetWindow,

	// RIGH_TOP_WINDOW
	RightTopWindow,

	// MAP
	MapWindow,

	// TIMER
	TimerWindow,

    // LOADING
    LoadingWindow,

	// Left Board Quest
	LeftQuestWindow,

	// Left Board Party
	LeftPartyWindow,

	// Gearscore
	GearscoreWindow,

	// Chat
	ChatWindow,

	// Skirmish State
	SkirmishStateWindow,

	SkirmishWindow,

	/// <summary>
	/// Closes the Base UI range; a new base window goes above this line.
	/// </summary>
	Base_UI_End,

	/////////////////////////////////////////////////////////////////////////////////////////////////
	// POPUP_BASE_UI,
	/////////////////////////////////////////////////////////////////////////////////////////////////
	PopUp_Base_UI_Begin,

	// NOTICE
	NoticeWindow,

    // Notice list
    NoticeListWindow,

	// SYSTEM MESSAGE
	SystemMsgWindow,

	// REVIVAL
	RevivalWindow,

	/// <summary>
	/// Closes the popup base range.
	/// </summary>
	PopUp_Base_UI_End,

	/////////////////////////////////////////////////////////////////////////////////////////////////
	// SYSTEM_UI
	/////////////////////////////////////////////////////////////////////////////////////////////////
	System_UI_Begin,

	// INVENTORY
	InventoryWindow,
	EquipmentWindow,
	HeroStatusWindow,

	// NPC
	NpcWindow,
	NpcStoreWindow,

	// FILTER
	FilterWindow,

	// MENU
	HeroMenuWindow,

	// QUEST
	QuestWindow,

  //MailBox
  MailBoxWIndow,

	// TRANSFORM
	TransformWindow,
	SkilllearnWindow,

	// NSInventory
	ItemWorkshopWindow,

	// Indun
	InsDungeonWindow,
	DungeonEnterWindow,
	DungeonReadyWindow,
	DungeonWindow,

	// GUILD
	GuildWindow,

	// ACHIEVE
	AchieveWindow,

	// WING
	WingWindow,

	//ARCANA
	AstraWindow,
	AstraDramaticWindow,

	//DICTIONARY
	TerritoryWindow,

	//MAKING
	MakingWindow,
	AlchemyWindow,

	// BOSS RANK
	BossRankingWindow,

    // GameOption Window
    GameOptionWindow,

	//Invite
	InviteWindow,

	//Messenger
	MessengerWindow,

	//ARENA
	ArenaWindow,

	//CASHSHOP
	CashShopWindow,

	//ARENARESULT
	ArenaResultWindow,

	//Terms of Service
	TOSWindow,

	//웹으로 접근시 팝업창
	ChangeUserSiteWindow,

	//Event
	EventWindow,

	//Rank
	RankWindow,

	/// <summary>
	/// Closes the system window range; a new system window goes above this line.
	/// </summary>
	System_UI_End,

	/////////////////////////////////////////////////////////////////////////////////////////////////
	// POPUP_SYSTEM_UI
	/////////////////////////////////////////////////////////////////////////////////////////////////
	PopUp_System_UI_Begin,
	ServerSelectWindow,

	// DICTIONARY CHARACTERINFO
	CharacterInfoWindow,

	// Tutorial Director
	DirectorWindow,

	// ToolTip
	GameToolTip,

	// Guide
	GuideWindow,

	// ItemWorkshopMenu
	ItemWorkshopMenuWindow,

	// ItemInfo
	ItemInfoWindow,

    // Popup Notice Window
    PopUpNoticeWindow,

    // Popup Menu Window
    PopUpMenuWindow,

	//Link System
	LinkSystemWindow,

	RestExpWindow,

	//GuildBoss
	GuildBossWindow,
    //CashShopEvent
    CashShopEventWindow,
    //TOSPopup
    TOSPopupWindow,
    //System Menu Window
    SystemMenuWindow,
	/// <summary>
	/// Closes the popup system range, which is the last of the ranges.
	/// </summary>
	PopUp_System_UI_End,

	/// <summary>
	/// Comes after every range, so it is greater than every grouped window ID.
	/// </summary>
	Max,

	// ONLY WINDOW
	MsgBox,

	GuildContribWindow,

	GuildManagementWindow,

	// Named by callers that only hide, test or destroy them; no prefab is loaded for these.
	SelectMenu,
	EquipmentLock,
	Splendor,
	PhilosoPhy,
	REWARD_POPUP,
	ENDLESSAUTOREPAIR,
}
