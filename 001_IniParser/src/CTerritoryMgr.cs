/// <summary>
/// Territory constants: an upgrade takes at most one material of each kind (booty, item, point).
/// </summary>
public class CTerritoryMgr
{
    public enum MATERIAL_TYPE
    {
        MAX_MATERIAL = 3,
    }
}
