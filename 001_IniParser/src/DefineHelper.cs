/// <summary>
/// Sound ids of UI actions (the file list ids that CSoundAction plays).
/// </summary>
public class DefineHelper
{
    public enum SOUNDS
    {
        SOUND_1OPEN = 9003,
    }
}
