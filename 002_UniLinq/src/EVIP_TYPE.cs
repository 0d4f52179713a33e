/// <summary>
/// VIP tiers counting up from zero; NONE takes value four, right before RED.
/// </summary>
public enum EVIP_TYPE
{ 
    NORMAL = 0,
    RARE,
    UNIQUE,
    LEGEND,
    NONE,
    RED = 5,
    YELLOW = 6,
    VIP = 7,
    VIP_SLIVER = 8,
}
