/// <summary>
/// Each numbered comment gives the member's value and which notice arguments it uses.
/// </summary>
public enum ESYSTEMNOTICE_TYPE
{
    /// <summary>
    /// Only the first member has an explicit value, so each comment number depends on the order of
    /// the members; inserting one shifts all the values after it.
    /// </summary>
    ESYSTEMNOTICE_NONE = 0,
    ESYSTEMNOTICE_EVENT,                       //1 : Event Notice , arg_01 = EventID
    ESYSTEMNOTICE_INDUN_ROUND,                  //2 : Indun Round , arg_01 = Round, arg_02 = MonsterID
    ESYSTEMNOTICE_ITEM_GRADE,                   //3 : Item Enchant , arg_01 = ItemID
    ESYSTEMNOTICE_ITEM_ENHANCE,                 //4 : Item Accumulate , arg_01 = Enhance, arg_02 = ItemID
    ESYSTEMNOTICE_ITEM_ALCHEMY_JEWEL,           //5 : Item Info , arg_01 = JewleID
    ESYSTEMNOTICE_TERRITORY_GRADE,              //6 : Territory Grade , arg_01 = Type, arg_02 = Grade
    ESYSTEMNOTICE_WING_GRADE,                   //7 : Wing Grade Notice
    ESYSTEMNOTICE_ASTRA_GRADE,                   //8 : Astra Grade Notice
    ESYSTEMNOTICE_MONSTER_KILL,                 //9 : Monster Kill
    ESYSTEMNOTICE_MONSTER_REGEN,                //10: Monster Regen
    ESYSTEMNOTICE_CHARACTER_PVP,                //11: character & pvp
    ESYSTEMNOTICE_CHARACTER_PVPEX,                //12: character & pvp
    MAP_MONSTER = 13,
    MAP_FIELD = 14,
    EQUIP_ITEM = 15,
    CONSUMABLE_ITEM = 16,
    CLOTH_ITEM = 17,
    TERRITORY = 18,
    LEVELUP = 19,
    GET_BOOTY = 20,
    BOSS = 21,
    TIEFLUIDFIGHTBATTLE = 22,
    GUILD_CREATE = 23,
    GUILD_JOIN = 24,
    TRADE_PROPOSAL_ITEM = 25,
    ITEM_ENCHANT_SUC = 26,
    ITEM_ENCHANT_FAIL = 27,
}
