/// <summary>
/// Atlas ids of the team marks of the skirmish score board.
/// </summary>
public class MiniMapDef
{
    public enum SpriteName
    {
        Team_Red = 91,
        Team_Blue = 92,
        Team_Yellow = 93,
    }
}
