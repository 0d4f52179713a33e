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
    DECOMPOSE = 8,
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
    SYSTEM_ALARM_SHOW_COSTUME = 611,
    SHORTCUT_ALARM_SHORTCUT_OPEN = 612,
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

/// <summary>
/// Data assets in load order: CDataManager.LoadAsset loads 0 to 110; the binary tables come before
/// animationdef and the text lists from it on. regendata is loaded on its own, outside that range.
/// </summary>
public enum EDATA_IN_ASSET_NAME
{
    influencedef = 0,
    itemability,
    itemdef,
    itemenhance,
    itemenhancematerial,
    itemenhanceeffect,
    itemreforge,
    itemreforgeexp,
    itemcraft,
    itempolishing,
    itempolishingprice,
    itemmaking,
    itemmakingrecipe,
    itemmakinggroup,
    itemdecompose,
    itemalchemy,
    itemdescent,
    itemlimit,
    pointdef,
    pointuse,
    bootydef,
    bootyexptable,
    bootyexppricetable,
    characterdef,
    characterdefault,
    monsterdef,
    npcdef,
    npcfunclist,
    npcfriendship,
    npcfriendshipInfo,
    npcfriendshipgift,
    npcfriendshipgiftamount,
    npcfriendshipreward,
    npcportal,
    fieldportaldef,
    petdef,
    questdef,
    questprocess,
    questreward,
    achievedef,
    achieveprocess,
    achievereward,
    skilldef,
    skillaction,
    skilllearn,
    linkskilllist,
    fielddef,
    regendef,
    indundef,
    indunreward,
    indunrewardprice,
    indunclearcountreward,
    indunlevreward,
    indunregen,
    indunmission,
    transformdef,
    transformExdef,
    transformskilldef,
    guildlev,
    guildpermit,
    createguild,
    guildevent,
    guildcontrib,
    guildcontribreward,
    guildboss,
    beastlevdef,
    elflevdef,
    humanlevdef,
    fighterlevdef,
    magicianlevdef,
    rangerlevdef,
    wingdef,
    wingability,
    territoryClientdef,
    territorydef,
    territorymateriallist,
    territoryrewardlist,
    guidedef,
    guideobjlist,
    cutscenedef,
    attenddef,
    attendrewardlist,
    invenexpanddef,
    arenaevent,
    arenaeventrankingreward,
    cashshopdef,
    cashproduct,
    cashproductitemlist,
    cashadbrixname,
    contentslimitdef,
    filterworddef,
    linksystemdef,
    linkcontenctdef,
    linkscoredef,
    linkgradedef,
    characterevent,
    characterexpprice,
    animationdef,
    atlasfilelist,
    filelist,
    modelfilelist,
    modellist,
    nametextlist,
    nametextlist_local,
    gametextlist,
    gametextlist_local,
    interfacetextlist,
    interfacetextlist_local,
    errortextlist,
    errortextlist_local,
    loadinginfolist,
    regendata,
}

/// <summary>
/// Model parts: the names are the bones and anchors looked up in the model. Values before
/// L_Weapon_Dummy are skinned body parts, the rest anchors that take whole props.
/// </summary>
public enum ECHAR_PARTS
{
    hair = 0,
    face,
    body,
    hand,
    foot,
    L_Weapon_Dummy,
    R_Weapon_Dummy,
    hair_Dummy,
    L_Shoulder_Dummy,
    R_Shoulder_Dummy,
    Back_Dummy,
    Tail_Dummy,
    foot_Dummy,
    NONE,
}

/// <summary>
/// None (0) means not measured yet.
/// </summary>
public enum EDEVICE_MEMORY_LEVEL
{
    None = 0,
    Low = 1,
    Normal = 2,
    High = 3,
}

public enum EDYNAMIC_POOL_TYPE
{
    File = 1,
    ModelFile = 0,
}

public enum EDYNAMIC_POOL_STATE
{
    EmptyPool = 0,
    LoadAsset = 1,
    Complete = 2,
}

/// <summary>
/// Higher values are better frame rates; AutoQuality counts states below Bad_21_25 as bad.
/// </summary>
public enum EFRAME_RATE_STATE
{
    Bad_00_10 = 0,
    Bad_11_20 = 1,
    Bad_21_25 = 2,
    Good = 3,
    VeryGood = 4,
}

public enum EAniEventType
{
    Cancel = 0,
    Complete = 1,
    Return = 2,
}

public enum ECAMERA_RUN_TYPE
{
    DEF = 0,
}

public enum EEFFECT_LIFE_TYPE
{
    NONE = 0,
    ANI_EVENT = 1,
    LIFE_TIME_EVENT = 2,
    FADE_IN_FADE_OUT = 3,
}

/// <summary>
/// Parsed from [Patch Path] Cur of the patch list; the name is the patch server's folder.
/// </summary>
public enum ECONNECT_PATCH_SERVER_TYPE
{
    Dev = 0,
    Live = 1,
}

/// <summary>
/// Equip positions shown by CCharacterInfoWindow: the normal slots run on from
/// ITEM_EQUIP_BEGIN, the costume slots from ITEM_EQUIP_COSTUME_BEGIN, and RIGHT_CESTUS is the
/// first position past them.
/// </summary>
public enum EEQUIP_POS
{
    HELMET = EITEM_EQUIP.ITEM_EQUIP_BEGIN,
    ARMOR,
    BELT,
    GAUNTLET,
    FIRST_RING,
    AMULET,
    LEFT_RING,
    SECOND_RING,
    THIRD_RING,
    FOURTH_RING,
    NECKLACE,
    BOOTS,
    SHOULDER,
    COSTUME_HELMET = EITEM_EQUIP.ITEM_EQUIP_COSTUME_BEGIN,
    COSTUME_ARMOR,
    COSTUME_SASH,
    COSTUME_WEAPON,
    COSTUME_ARTIFACT1,
    COSTUME_ARTIFACT2,
    RIGHT_CESTUS = EITEM_EQUIP.ITEM_EQUIP_COSTUME_END,
}

/// <summary>
/// The fog kind of a field, as stored in its table row.
/// </summary>
public enum EFIELD_FOG
{
    NORMAL = 0,
    FRONT = 1,
    LONG = 2,
    JAMSIL_STADIUM = 3,
    DUNGEON = 4,
}

/// <summary>
/// The camera preset, SGameOption.CameraViewIndex 0 to 2.
/// </summary>
public enum ECameraViewType
{
    Long = 0,
    Short = 1,
    Front = 2,
}

/// <summary>
/// Interface text ids: each name carries its id.
/// </summary>
public static class ETEXT_INTERFACE
{
    public const uint it_00202 = 202, it_00330 = 330, it_00400 = 400, it_00417 = 417, it_00418 = 418, it_00419 = 419,
        it_00420 = 420, it_00434 = 434, it_00747 = 747, it_00801 = 801, it_00908 = 908, it_00909 = 909, it_00911 = 911,
        it_00912 = 912, it_00913 = 913, it_00915 = 915, it_00917 = 917, it_00918 = 918, it_00919 = 919, it_00920 = 920,
        it_00923 = 923, it_00924 = 924, it_00925 = 925, it_00926 = 926, it_00927 = 927, it_00928 = 928, it_00929 = 929,
        it_00932 = 932, it_00935 = 935, it_00958 = 958, it_03026 = 3026;
}

/// <summary>
/// Item positions: equip slots below INVENTORY_START, the VIP ticket at INVEN_VIP, the bag up to
/// INVEN_MAX (exclusive).
/// </summary>
public enum ITEM_DEFINE
{
    INVEN_VIP = EITEM_EQUIP.ITEM_TICKET_VIP,
    INVENTORY_START = EITEM_INVEN.ITEM_INVEN_POS_MIN,
    INVEN_MAX = EITEM_INVEN.ITEM_INVEN_POS_MAX,
}

public static class ConstValue
{
    public const ushort INVEN_POS_NORMAL = (ushort)EITEM_INVEN.ITEM_INVEN_POS_MIN;
    public const ushort INVEN_POS_NORMAL_MAX = (ushort)EITEM_INVEN.ITEM_INVEN_POS_MAX;
    public const ushort INVEN_SLOT_MIN_SIZE = (ushort)EITEM_GLOBALS.ITEM_INVEN_POS_COUNT;
    // Rank of item types without a sort order: after every listed type.
    public const ushort NONE_SLOTPOS = byte.MaxValue;
    // GetVIPNpcFuncByType answers 0 when no NPC has the function.
    public const ushort INVALID_NPC_ID = 0;
    // Grids with more cells than this scroll to the guided cell.
    public const int INVEN_POS_MOVE_VALUE = 20;
}

// An empty cash shop tab; the window skips negative categories.
public struct SConfig
{
    public const short INVALID_CONFIG = -1;
}

/// <summary>
/// Interface text ids.
/// </summary>
public enum EINTERFACE_TEXT_DEF
{
    ITF_ETC_WITHDRAW_DELETE_STATE_TEXT = 9100,
    ITF_ETC_WITHDRAW_ADDITIONAL_STATE_TEXT,
    ITF_ETC_WITHDRAW_DELETE_STATE_BONUS_TEXT,
    ITF_ETC_RANK_NUMBER,
    ITF_ETC_GEARSCORE_TEXT,
    ITF_DUNGEON,
    ITF_CELL_RUNING_TIME_TYPE5,
    ITF_CELL_RUNING_TIME_TYPE4,
    ITF_ITEM_PRICE,
    ITF_ETC_WITHDRAW_WITHDRAWBLE_STATE_NONE_TEXT,
    ITF_ETC_WITHDRAW_WITHDRAWBLE_STATE_WITHDRAWING_TEXT,
    ITF_ETC_WITHDRAW_WITHDRAWBLE_STATE_WITHDRAW_TEXT,
    ITF_ETC_ITEM_WITHDRAW_CONFIRM_TEXT,
    ITF_ETC_WITHDRAW_PCTIME_TEXT,
    ITF_ETC_WITHDRAW_NONDELETE_OPTION_TEXT,
    ITF_ETC_WITHDRAW_EMAIL_OPTION_TEXT,
    ITF_LOGIN_56,
    ITF_CASH_PRODUCT_URL,
    ITF_CHARACTER_SERVER_ENTROPY_NORMAL_TEXT,
    ITF_CHARACTER_SERVER_ENTROPY_BUSY_TEXT,
    ITF_CHARACTER_SERVER_ENTROPY_FULL_TEXT,
    ITF_ETC_INVENTORY_SLOT_NOT_SPACE_TEXT,
}

/// <summary>
/// Interface text ids. The grade names are 480 on and the item type names 550 + type, as in
/// CItemToolTip; EQUIPMENT_HEAD + equip slot names the slot.
/// </summary>
public enum EINTERFACE
{
    NAME_NORMAL = 480,
    NAME_RARE = 481,
    NAME_UNIQUE = 482,
    NAME_EPIC = 483,
    EQUIPMENT_TYPE = 499,
    CON_LIST_1 = 550,
    EQUIPMENT_HEAD = 9200,
    NTC_USE_ITEM = 9240,
    NTC_EQUIP_RETURN_ITEM,
    NTC_EQUIP_ITEM,
    NTC_HP_MP_RECOVERY_MAX,
    NTC_TRANSFORM_PET_TIP_NON_USE,
    HAVE_CLASS,
    LEVEL,
}

/// <summary>
/// Tabs of CAchieveWindow in toggle order; the value is also the achievement group.
/// </summary>
public enum EACHIEVE_UI_TYPE
{
    EACHIEVE_UI_TYPE_DAILY = 0,
    EACHIEVE_UI_TYPE_HERO = 1,
}

/// <summary>
/// Item subtypes as CItemToolTip reads them: the first five are the first subtype of the armor,
/// accessory, costume, potion and ticket blocks.
/// </summary>
public enum ESUBITEM_TYPE
{
    ARMGEAR = EITEM_SUBTYPE.ITEM_SUBTYPE_ARMOR_BEGIN,
    ARMLEATHER = EITEM_SUBTYPE.ITEM_SUBTYPE_ACCESSORY_BEGIN,
    ARMCLOTH = EITEM_SUBTYPE.ITEM_SUBTYPE_COSTUME_BEGIN,
    CONSUMABLE_POTION_HP_MP = EITEM_SUBTYPE.ITEM_SUBTYPE_POTION_RECOVERY,
    CASH = EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_BEGIN,
    CONSUMABLE_EXP_POINT = EITEM_SUBTYPE.ITEM_SUBTYPE_POTION_EXP,
    CONSUMABLE_SP_POINT = EITEM_SUBTYPE.ITEM_SUBTYPE_POTION_FILLPOINT,
    CONSUMABLE_POTION_HP = EITEM_SUBTYPE.ITEM_SUBTYPE_POTION_END,
    CONSUMABLE_POTION_MP,
}

public enum EABILITY_NUM
{
    EABILITY_NUM_SLOT0 = 0,
    EABILITY_NUM_SLOT1 = 1,
    EABILITY_NUM_SLOT2 = 2,
    EABILITY_NUM_SLOT3 = 3,
}

public enum EBTN_STATE_TYPE
{
    EBTN_STATE_TYPE_RECV = 0,
    EBTN_STATE_TYPE_MOVE = 1,
}

/// <summary>
/// Atlas sprite ids: a race or class value is added to the base, as the literal 300 + race,
/// 400 + race and 104 + class elsewhere.
/// </summary>
public static class ATLAS_SPRITE_ID
{
    public const uint ATLAS_COMETITION_RANK_1 = 180;
    public const uint ATLAS_RACE_HUMAN_MALE = 300;
    public const uint ATLAS_RACE_HUMAN_FEMALE = 400;
    public const uint ATLAS_CLASS_WARRIOR = 104;
}

public enum EMARK_ATLAS_TABLE
{
    ATLAS_IMAGE_CLASS_MARK_01 = 104,
    ATLAS_IMAGE_RACE_MARK_MALE_01 = 300,
    ATLAS_IMAGE_RACE_MARK_FEMALE_01 = 400,
}

/// <summary>
/// Atlas sprite ids; the booty grade sprites are 150 + grade, as in CAstraToolTip.
/// </summary>
public enum EOBJ_ATLAS_TABLE
{
    ATLAS_IMAGE_BOOTY_GRAID_BASE = 150,
    ATLAS_IMAGE_BOOTY_EMPTY_LINE = 160,
    ATLAS_IMAGE_BOOTY_EMPTY_NEXT_LINE = 161,
}

public enum EICONAREA_INDEX
{
    EVENTind00 = 200,
    EVENTind01 = 201,
    HighEVENTind00 = 202,
}

/// <summary>
/// State of an event dungeon: 0 is closed, any other value open.
/// </summary>
public enum EINDUN_STATE
{
    CLOSE = 0,
    OPEN = 1,
}

/// <summary>
/// Interface text ids.
/// </summary>
public enum TEXT_GUILD
{
    LEV = 9300,
    MEMBER_COUNT,
    JOIN_REQUEST,
    JOIN_FREE,
}

public enum TEXT_COMMON
{
    LEVEL = 9310,
}

public enum EGAME_TEXT
{
    ASTRA_CURRENT_LEVEL = 9320,
    ASTRA_NEXT_LEVEL,
}

public enum EINTERFACE_TEXT
{
    eInterface_Text_241 = 241,
}

/// <summary>
/// SetAtlasSprite takes atlas entries of type 0; SetAtlasSprite2D only this type.
/// </summary>
public enum EATLAS_TYPE
{
    EATLAS_TYPE_SPRITE = 1,
}

/// <summary>
/// Server group id; NONE is no server chosen.
/// </summary>
public enum EWORLD
{
    NONE = 0,
}

/// <summary>
/// Index into CFilterWindow.m_SpriteList.
/// </summary>
public enum EFILTER_ID
{
    E_LOWHP = 0,
}

/// <summary>
/// File list ids of sounds; 9003 is the button sound used elsewhere.
/// </summary>
public enum ESOUND
{
    BUTTION = 9003,
}

public enum ESound_DEF
{
    Con_Indun_start = 9030,
    Con_Indun_win = 9031,
}

/// <summary>
/// Territory grades start at 1; a grade of 0 means none yet.
/// </summary>
public enum ETERRITORY_GRADE
{
    GRADE_1 = 1,
    FIRST = GRADE_1,
}

public enum ECOMMON_TRUEORFALSE
{
    eFalse = 0,
    eTrue = 1,
}

public enum EGUILD_TYPE
{
    ECONOMY = 0,
}

public enum EARENA_REWARDTYPE
{
    ARENA_REWARD_WEEKLY = 0,
}

public enum ESKILL_ADD_USE_TYPE
{
    ADD_USE = 0,
}

/// <summary>
/// Function ids of the VIP NPC functions; CInventoryWindow asks for the shop as 2.
/// </summary>
public enum EVIP_NPCFUNC_TYPE
{
    POTION = 1,
}

[System.Flags]
public enum ESKILLACTION_EFFECT_ATTRIB
{
    TARGET_CAMERA_SHAKE = 1 << 0,
}

/// <summary>
/// Number of option slots of an item (CItem.m_Option).
/// </summary>
public enum EQUIPMENT_OPTION
{
    MAX = 4,
}

/// <summary>
/// Cash shop categories (SCashShopDef.Category). Buying crystals (point type 0) is the charge
/// category; gold and happy points are bought in the next.
/// </summary>
public enum ECASHSHOP_CATEGORY
{
    ECSC_CHARGE = 1,
}

public enum ECASH_CATEGORY
{
    POINT = ECASHSHOP_CATEGORY.ECSC_CHARGE,
    HAPPY_POINT,
}

/// <summary>
/// Types of dungeon rewards in a result packet: the plain reward types of EINDUN_REWARDTYPE go
/// to the inventory, the EX ones are picked up.
/// </summary>
public enum EARGS_DUNGEON_REWARD
{
    REWARD_EXP = EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP,
    REWARD_POINT_INVEN = EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT,
    REWARD_ITEM_INVEN = EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM,
    REWARD_BOOTY_INVEN = EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY,
    REWARD_POINT_PICK = EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINTEX,
    REWARD_ITEM_PICK = EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEMEX,
    REWARD_BOOTY_PICK = EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTYEX,
}

/// <summary>
/// First equip slot and first bag position.
/// </summary>
public enum EItemSlot_TYPE
{
    EQUEPMENT1 = EITEM_EQUIP.ITEM_EQUIP_BEGIN,
    IVEN1 = EITEM_INVEN.ITEM_INVEN_POS_MIN,
}

/// <summary>
/// Reward types of the decompose and enhance material tables (ushort), as EPROPERTY_TYPE.
/// </summary>
public static class ITEM_REWARD_TYPE
{
    public const ushort ITEM = (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM;
}

/// <summary>
/// Target bits of a skill definition; NONE (0) is a skill that finds its own target.
/// </summary>
[System.Flags]
public enum ETARGET_BIT
{
    ETARGET_NONE = 0,
    ETARGET_ALLY = ESKILL_TARGET.SKILL_TARGET_FRIEND,
    ETARGET_ENEMY = 1 << 2,
}
