/// <summary>
/// Territory event states, plus territory kinds bounded by BEGIN and MAX.
/// </summary>
public enum ETERRITORY_STATE
{
    ETERRITORY_STATE_NONE = 0,
    ETERRITORY_STATE_START = 1,
    ETERRITORY_STATE_END = 2,
}

public enum ETERRITORY_TYPE
{
    ETERRITORY_TYPE_BEGIN = 0,
    /// <summary>
    /// FARM shares zero with BEGIN, so a loop from BEGIN to below MAX covers the ten kinds FARM
    /// through INN.
    /// </summary>
    ETERRITORY_TYPE_FARM = 0,
    ETERRITORY_TYPE_PORT = 1,
    ETERRITORY_TYPE_SAWMILL = 2,
    ETERRITORY_TYPE_MINE = 3,
    ETERRITORY_TYPE_MARKET = 4,
    ETERRITORY_TYPE_TOWER = 5,
    ETERRITORY_TYPE_COLLEGE = 6,
    ETERRITORY_TYPE_CASTLE = 7,
    ETERRITORY_TYPE_OFFICE = 8,
    ETERRITORY_TYPE_INN = 9,
    ETERRITORY_TYPE_MAX = 10,
    ALL = 11,
    None_Type = 12,
    ANCIENT_RIVER_OF_FIRE = 13,
}
