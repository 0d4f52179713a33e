/* 외형 변신 관련 */
public enum ETRANSFORM_SKILLTYPE
{
    /// <summary>
    /// The values are explicit, so reordering the members does not change them.
    /// </summary>
    ETRANSFORM_SKILLTYPE_ACTIVE = 0,
    ETRANSFORM_SKILLTYPE_PASSIVE = 1,
    ETRANSFORM_SKILLTYPE_INVOKE = 2,
}
