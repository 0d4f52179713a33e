/// <summary>
/// Two enums with explicit integer values; ESID's BEGIN and END alias its first and last members.
/// </summary>
public enum ELOCALE
{
    Korea_Test = 0,
    Korea = 1,
    Korea_ELVELIA = 2,
    ENG = 3,
    JPN = 4,
    TH = 5,
    VI = 6,
};


public enum ESID
{
    ESID_BEGIN = 0,
    ESID_GUEST = ESID_BEGIN,
    ESID_NAVER = 1,
    ESID_GOOGLE = 2,
    ESID_FACEBOOK = 3,
    /// <summary>
    /// END equals FACEBOOK (3), so the range from BEGIN to END is inclusive, covering 0 through 3.
    /// </summary>
    ESID_END = ESID_FACEBOOK,
};
