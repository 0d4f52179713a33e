/// <summary>
/// How a wing costume was obtained, and whether wings are shown.
/// </summary>
public enum EWING_COSTUME_GETTTYPE
{
    EWING_COSTUME_GETTTYPE_BUY = 0,
    EWING_COSTUME_GETTTYPE_PRODUCT = 1,
}

public enum EWING_STATE
{
    EWING_STATE_VISIBLE_OFF = 0,
    EWING_STATE_VISIBLE_ON = 1,
}
