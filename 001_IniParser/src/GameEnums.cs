public enum EFRIEND
{
    EFRIEND_MAX = 50,
}

public enum EFromToServer
{
    None = 0,
    SessionToInDun = 1,
    InDunToSession = 2,
}

/// <summary>
/// Guide steps are stored as numbers, so existing values must not be renumbered; new steps go at
/// the end.
/// </summary>
public enum EGUIDE_STEP
{
    None = 0,
    Guide_Begin = 1,
    Guide_NPCTalk_Start = 2,
    Guide_NPCTalk_OpenBtn = 3,
    Guide_NPCTalk_Next = 4,
    Quest_None = 5,
    Quest_Disable = 6,
    Quest_OnOffLeftQuestWindow = 7,
    Quest_LeftWindow = 8,
    Quest_NpcTalk = 9,
    Quest_Move_Map = 10,
    Quest_Load_Map = 11,
    Quest_Move_Map_UseItem = 12,
    Quest_UseItem = 13,
    Quest_LeftWindowWillRecvQuest = 14,
    Quest_WaitLimitLevel = 15,
    Guide_End = 16,
    Quest_Navigation_Start = 17,
    Quest_Navigation_NpcTalk = 18,
    Quest_Navigation_NpcTalk_End = 19,
    Quest_Navigation_close = 20,
    Equipment_Start = 21,
    Equipment_UI_GuideNPCTalk = 22,
    Equipment_UI_GuideNPCTalk_End = 23,
    Equipment_UI_HomeButton = 24,
    Equipment_UI_Inventory_Open = 25,
    Equipment_UI_Inventory_Click_EquipItem = 26,
    Equipment_UI_Inventory_Tooltip_Click_EquipButton = 27,
    Equipment_UI_Inventory_Close = 28,
    QuickSlot_Start = 29,
    QuickSlot_UI_GuideNPCTalk = 30,
    QuickSlot_UI_GuideNPCTalk_End = 31,
    QuickSlot_UI_HomeButton = 32,
    QuickSlot_UI_Inventory_Open = 33,
    QuickSlot_UI_Inventory_Click_PotionItem = 34,
    QuickSlot_UI_Inventory_Tooltip_Click_QuickSlotButton = 35,
    QuickSlot_UI_Inventory_Close = 36,
    LearnSkill_Start = 37,
    LearnSkill_UI_GuideNPCTalk = 38,
    LearnSkill_UI_GuideNPCTalk_End = 39,
    LearnSkill_UI_HomeButton = 40,
    LearnSkill_UI_Skill_Open = 41,
    LearnSkill_UI_Skill_Click_ActiveSkill = 42,
    LearnSkill_UI_Skill_Click_LearnSkillButton = 43,
    LearnSkill_UI_Skill_Click_MsgBox_OK_Button = 44,
    LearnSkill_UI_Skill_Click_EditQuickSlotButton = 45,
    LearnSkill_UI_Skill_Click_ActiveSkill2 = 46,
    LearnSkill_UI_Skill_Click_Empty_QuickSlotButton = 47,
    LearnSkill_UI_Skill_OKButton = 48,
    LearnSkill_UI_Skill_Close = 49,
    Item_Enhanced_Start = 50,
    Item_Enhanced_GuideNPCTalk = 51,
    Item_Enhanced_GuideNPCTalk_End = 52,
    Item_Enhanced_HomeButton = 53,
    Item_Enhanced_UI_Inventory_EquipButton = 54,
    Item_Enhanced_UI_Inventory_EquipButton_Wait = 55,
    Item_Enhanced_UI_Inventory_Click_Item = 56,
    Item_Enhanced_UI_EnhancedButton = 57,
    Item_Enhanced_UI_EnhancedEnd = 58,
    Item_Enhanced_UI_Close = 59,
    Item_Decompose_Start = 60,
    Item_Decompose_GuideNPCTalk = 61,
    Item_Decompose_GuideNPCTalk_End = 62,
    Item_Decompose_HomeButton = 63,
    Item_Decompose_UI_Inventory_EquipButton = 64,
    Item_Decompose_UI_Inventory_EquipButton_Wait = 65,
    Item_Decompose_UI_Inventory_Click_Item = 66,
    Item_Decompose_UI_DecomposeButton = 67,
    Item_Decompose_UI_DecomposeEnd = 68,
    Item_Decompose_UI_Close = 69,
    Wing_Start = 70,
    Wing_GuideNPCTalk = 71,
    Wing_GuideNPCTalk_End = 72,
    Wing_HomeButton = 73,
    Wing_UI_Open = 74,
    Wing_UI_End = 75,
    Wing_UI_Close = 76,
    Territory_Start = 77,
    Territory_GuideNPCTalk = 78,
    Territory_GuideNPCTalk_End = 79,
    Territory_HomeButton = 80,
    Territory_UI_Open = 81,
    Territory_UI_Close = 82,
    Dungeon_Start = 83,
    Dungeon_GuideNPCTalk = 84,
    Dungeon_GuideNPCTalk_End = 85,
    Dungeon_HomeButton = 86,
    Dungeon_UI_Open = 87,
    Dungeon_UI_End = 88,
    Dungeon_UI_Close = 89,
    Event_Dungeon_Start = 90,
    Event_Dungeon_GuideNPCTalk = 91,
    Event_Dungeon_GuideNPCTalk_End = 92,
    Event_Dungeon_HomeButton = 93,
    Event_Dungeon_UI_Open = 94,
    Event_Dungeon_UI_End = 95,
    Event_Dungeon_UI_Close = 96,
    Astra_Start = 97,
    Astra_GuideNPCTalk = 98,
    Astra_GuideNPCTalk_End = 99,
    Astra_HomeButton = 100,
    Astra_UI_Open = 101,
    Astra_UI_End = 102,
    Astra_UI_Close = 103,
    Item_Craft_Start = 104,
    Item_Craft_GuideNPCTalk = 105,
    Item_Craft_GuideNPCTalk_End = 106,
    Item_Craft_HomeButton = 107,
    Item_Craft_UI_Open = 108,
    Item_Craft_UI_End = 109,
    Item_Craft_UI_Close = 110,
    Trans_Button_Start = 111,
    Trans_Button_UI_GuideNPCTalk = 112,
    Trans_Button_UI_GuideNPCTalk_End = 113,
    Trans_Button_UI_Button = 114,
    Trans_Button_UI_End = 115,
    Trans_Button_UI_Close = 116,
    Link_Button_Start = 117,
    Link_Button_UI_GuideNPCTalk = 118,
    Link_Button_UI_GuideNPCTalk_End = 119,
    Link_Button_UI_Button = 120,
    Link_Button_UI_End = 121,
    Link_Button_UI_Close = 122,
}

public enum EIGNORE_TYPE
{
    None = 0,
    CSV = 1,
}

public enum EINPUT_SYSTEM
{
    Joystick = 0,
    Touch = 1,
}

public enum EINVENTORY_MODE
{
    None = 0,
    Use = 1,
    Buy = 2,
    Sell = 3,
    Enhanced = 4,
    Reforge = 5,
    Craft = 6,
    Polishing = 7,
    Decompose = 8,
    Alchemy = 9,
    Descent = 10,
}

public enum EINVENTORY_SORT
{
    None = 0,
    ItemTypeOrder = 1,
    ItemTypeSelect = 2,
}

public enum EITEM_TOOL_TIP_TYPE
{
    NONE = 0,
    USE = 1,
    EQUIP = 2,
    SELL = 3,
    VIEW = 4,
    CRAFTATTACH = 5,
    CRAFTDETACH = 6,
    DESCENT = 7,
}

public enum ELOGIN_SCENE_TYPE
{
    None = 0,
    ChangeUserSite = 1,
    Logout = 2,
    BackLogin = 3,
}

public enum ELWIN_STATE
{
    ELWIN_NONE = 0,
    ELWIN_QUEST = 1,
    ELWIN_PARTY = 2,
    ELWIN_MAX = 3,
}

public enum ELayerName
{
    Terrain = 0,
    Monster = 1,
    Npc = 2,
    Bullet = 3,
    Minimap = 4,
    Hero = 5,
    Unit = 6,
    DropBox = 7,
    QuestPlace = 8,
    QuestNpcState = 9,
}

public enum EMAILBOX_STATE
{
    NONE = 0,
    ACTIVE = 1,
    DISABLE = 2,
}

public enum EMAP_STATE
{
    CurMap = 0,
    WorldMap = 1,
}

public enum EMONSTER_SHADOW_ATTACH_TYPE
{
    FootStep = 0,
    Base = 1,
}

public enum EMOVE_STATE
{
    Def = 0,
    PushPull = 1,
    DashWait = 2,
    Dash = 3,
}

public enum EMSGITEMBOX_TYPE
{
    ITEM = 0,
    POINT = 1,
    BOOTY = 2,
    EXP = 3,
}

public enum EMSG_BOX_STYLE
{
    YES_NO = 0,
    OK = 1,
    UNKNOWN = 2,
}

public enum EMinimpMode
{
    Short = 0,
    FullCurMap = 1,
    FullWorldMap = 2,
    SimpleCurMap = 3,
}

public enum ENAME_CARD_COLOR_TYPE
{
    MissOrSuccess = 0,
    Block = 1,
    Critical = 2,
    Dot = 3,
    Reflect = 4,
    MissOrSuccess1 = 5,
    Block1 = 6,
    Critical1 = 7,
    Dot1 = 8,
    Reflect1 = 9,
    MP = 10,
    DamageOrHP = 11,
    Max = 12,
    /// <summary>
    /// These aliases share values with existing members, so a switch cannot list both names.
    /// </summary>
    AttackResultTypeAttack = MissOrSuccess1,
    AttackResultTypeTarget = MissOrSuccess,
}

/// <summary>
/// Bit flags that are combined into one mask; ALL sets every bit of the uint.
/// </summary>
public enum ENET_LOCK : uint
{
    NONE = 0u,
    ITEM = 1u,
    ITEM_PICK = 16u,
    TRANSFORM = 64u,
    INDUNGEON = 128u,
    GUILD = 256u,
    PKMODE = 512u,
    MAIL = 1024u,
    ACHIEVE = 2048u,
    WING = 4096u,
    NPC = 8192u,
    TERRITORY = 16384u,
    QUEST = 32768u,
    EXCHANGE = 65536u,
    VIEW = 131072u,
    CASH = 262144u,
    LOGIN = 524288u,
    /// <summary>
    /// The unused bits below ITEM_PICK and between ITEM_PICK and TRANSFORM are still covered by
    /// ALL.
    /// </summary>
    ALL = 4294967295u,
}

public enum ENPCQUEST_STATE
{
    NONE = 0,
    ENPCQUEST_REWARDRECV = 1,
    ENPCQUEST_QUESTRECV = 2,
}

public enum ENUMBER_BOX_STYLE
{
    BUY = 0,
    SELL = 1,
    MOVE = 2,
    BootySell = 3,
}

public enum ENoticeAlarmSubType
{
    MAIL_NOTIC = 100,
    MAIL_ACHIEVE = 101,
    MAIL_CASHACHIEVE = 102,
    PARTY_NOTIC = 200,
    PARTY_INVITE = 201,
    GUILD_NOTIC = 300,
    GUILD_INVITE = 301,
    COMMUNITY_NOTIC = 400,
    COMMUNITY_FRIEND_INVITE = 401,
    COMMUNITY_DUNGEON = 402,
    INVITE_DUNGEON = 500,
    SYSTEM_NOTIC = 600,
    SYSTEM_SKILL = 601,
    SYSTEM_TRANS = 602,
    SYSTEM_TRANS_OPEN = 603,
    SYSTEM_COLLECTION = 604,
    SYSTEM_ARENA = 605,
    SYSTEM_HERO = 606,
    SYSTEM_ASTRA = 607,
    SYSTEM_ASTRA_OPEN = 608,
    SYSTEM_WING = 609,
    SYSTEM_WING_OPEN = 610,
}

public enum ENoticeAlarmType
{
    MAIL = 0,
    PARTY = 1,
    GUILD = 2,
    COMMUNITY = 3,
    INVITE = 4,
    SYSTEM = 5,
    NONE = 6,
}

public enum EPARTY
{
    PARTY_MAX_COUNT = 4,
}

public enum EPLAYER_PREFS_NAME
{
    MapListNPC = 0,
    MapListMonster = 1,
}

public enum EQUALITY_STATE
{
    VeryLow = 0,
    Low = 1,
    Normal = 2,
    High = 3,
    VeryHigh = 4,
}

public enum EQUESTTAB
{
    NONE = 0,
    NORMALQUEST = 1,
    MISSION = 2,
    ACHIVEMENT = 3,
}

public enum EQUESTTAB_STATE
{
    EQUESTTAB_NONE = 0,
    EQUESTTAB_NORMAL = 1,
    EQUESTTAB_MISSION = 2,
    EQUESTTAB_ACHIVEMENT = 3,
}

public enum EQUEST_CHEK
{
    EQUEST_CHEK_USEITEM_RANGE = 15,
}

public enum EROPEN_TYPE
{
    NONE = 0,
    MAIL = 1,
}

public enum ESELECTBTN_ID
{
    /// <summary>
    /// -1 means no button was chosen; the real buttons start at 0 so they can index arrays.
    /// </summary>
    NONE = -1,
    SELECT_BTN1 = 0,
    SELECT_BTN2 = 1,
    SELECT_BTN3 = 2,
}

public enum ESHAKE_ID
{
    Damaged = 0,
    Critical = 1,
    Side = 2,
    UpDown = 3,
    Max = 4,
}

public enum ESKILLLEARN_STATE
{
    NOT_LEARN = 0,
    LEARN = 1,
    MAX_STEP = 2,
}

public enum ESKILLLEARN_TYPE
{
    ESKILLLEARN_TYPE_NONE = 0,
    ESKILLLEARN_TYPE_ACTIVE = 1,
    ESKILLLEARN_TYPE_PASSIVE = 2,
}

public enum ESKILL_ACTION_TYPE
{
    None = 0,
    Play = 1,
    Bullet = 2,
    Dash = 3,
}

public enum ESKILL_STATE
{
    Start = 0,
    Run = 1,
    TargetStart = 2,
    TargetRun = 3,
    TargetHit = 4,
}

public enum ESKILL_TARGET_ACT_TYPE
{
    None = 0,
    Execute = 1,
    Follow = 2,
}

public enum ETERRITORY_INVEN_STATE
{
    Close = 0,
    Open = 1,
}

public enum EWEB_TYPE
{
    Start = 0,
    Notice = 1,
    URL = 2,
    Patch = 3,
}

public enum EWINDOW_SELECT
{
    None = 0,
    GameOptionRestore = 1,
}

public enum EWING_TAB_KIND
{
    Wing = 0,
    Costume = 1,
}

public enum EWINOW_ACTIVE_ANIMATION_TYPE
{
    None = 0,
    ScaleHV = 1,
    ScaleHorizontal = 2,
    ScaleVertical = 3,
    FadeIn = 4,
    FadeOut = 5,
    ScaleHV_FadeIn = 6,
    ScaleHorizontal_FadeIn = 7,
    ScaleVertical_FadeIn = 8,
}
