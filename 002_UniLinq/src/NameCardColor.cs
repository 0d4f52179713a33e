/*
 * Picks the color tag shown on an object's name card from its object type, using five fixed
 * bracketed six-digit hex color strings.
 */
using UnityEngine;

public struct NameCardColor
{
    public static readonly string CharacterColor = "[ABF200]";
    public static readonly string MonsterColor = "[FF9436]";
    public static readonly string NpcColor = "[FF7EFF]";
    public static readonly string PkColor = "[FF0000]";
    public static readonly string PetColor = "[A566FF]";

    /// <summary>
    /// 오브젝트 타입에 따라 이름 색깔 값을 반환한다.
    /// </summary>
    public static string GetNameColor(EOBJECT_TYPE Type)
    {
        // Hero and character share CharacterColor, and any type not listed also falls back to
        // CharacterColor, so no input produces null or an exception.
        switch (Type)
        {
            case EOBJECT_TYPE.OBJECT_HERO:
                return CharacterColor;
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                return CharacterColor;
            case EOBJECT_TYPE.OBJECT_MONSTER:
                return MonsterColor;
            case EOBJECT_TYPE.OBJECT_NPC:
                return NpcColor;
            case EOBJECT_TYPE.OBJECT_PET:
                return PetColor;
            default:
                return CharacterColor;
        }
    }
}
