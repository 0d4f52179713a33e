/// <summary>
/// Notice icon kinds; the only member has the fixed value 48.
/// </summary>
public enum NOTICE_ICON_TYPE
{
    NOTICE_ICON_TYPE_QUEST = 48,
};
