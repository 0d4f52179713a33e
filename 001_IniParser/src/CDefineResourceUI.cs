/// <summary>
/// Atlas ids of the PvP team marks shown on name cards (the party mark is 76).
/// </summary>
public class CDefineResourceUI
{
    public const uint ID_PVPTEAM_B = 77;
    public const uint ID_PVPTEAM_R = 78;
    public const uint ID_PVPTEAM_G = 79;
}
