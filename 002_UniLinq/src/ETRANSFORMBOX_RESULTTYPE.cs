/// <summary>
/// Kinds of result a transform box can yield, numbered from one.
/// </summary>
public enum ETRANSFORMBOX_RESULTTYPE
{
    ETRANSFORMBOX_RESULTTYPE_ITEM = 1,
    ETRANSFORMBOX_RESULTTYPE_POINT = 2,
    ETRANSFORMBOX_RESULTTYPE_TRANSFORM = 3,
}
