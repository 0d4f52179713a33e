/// <summary>
/// Atlas ids of UI sprites; ItemGrade plus a grade gives that grade's frame.
/// </summary>
public class UIAtlasIdDef
{
    public const uint ItemGrade = 150;
}
