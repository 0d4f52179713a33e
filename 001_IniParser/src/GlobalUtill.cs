using UnityEngine;

/// <summary>
/// Small helpers shared by the windows and managers.
/// </summary>
public class GlobalUtill
{
    /// <summary>
    /// Puts every child below Parent (not Parent itself) on Layer.
    /// </summary>
    public static void SetChildLayer(Transform Parent, int Layer)
    {
        for (int i = 0; i < Parent.childCount; ++i)
        {
            Transform Child = Parent.GetChild(i);
            Child.gameObject.layer = Layer;
            SetChildLayer(Child, Layer);
        }
    }

    public static T ConvertToEnum<T>(string Value)
    {
        return (T)System.Enum.Parse(typeof(T), Value, true);
    }

    /// <summary>
    /// Interface text of a territory building's name: the names are texts 7130 to 7139, in the
    /// order of ETERRITORY_TYPE.
    /// </summary>
    public static uint ConvertToCollectionNameID(ETERRITORY_TYPE Type)
    {
        return 7130u + (uint)Type;
    }

    /// <summary>
    /// Keeps the first Length characters and adds Tail when the text is longer.
    /// </summary>
    public static string CutString(string Text, int Length, string Tail)
    {
        if (Text == null || Text.Length <= Length)
            return Text;

        return Text.Substring(0, Length) + Tail;
    }

    public static int CutStringRevisebyWidth(string Text, int Width, Font CutFont, int FontSize)
    {
        string Munch;
        return CutStringRevisebyWidth(Text, Width, out Munch, CutFont, FontSize);
    }

    /// <summary>
    /// Number of characters from the start of Text that fit in Width pixels at FontSize (at least
    /// one). NGUI colour tags take no width and are never split; Munch returns the colour tag
    /// still open at the cut, so that the next line can start with it (null if none).
    /// </summary>
    public static int CutStringRevisebyWidth(string Text, int Width, out string Munch, Font CutFont, int FontSize)
    {
        Munch = null;
        if (CutFont != null)
            CutFont.RequestCharactersInTexture(Text, FontSize);

        int Sum = 0;
        int i = 0;
        while (i < Text.Length)
        {
            int TagLength = GetColorTagLength(Text, i);
            if (TagLength > 0)
            {
                Munch = (TagLength == 3) ? null : Text.Substring(i, TagLength);
                i += TagLength;
                continue;
            }

            CharacterInfo Info;
            int Advance = (CutFont != null && CutFont.GetCharacterInfo(Text[i], out Info, FontSize)) ? Info.advance : FontSize;
            if (Sum > 0 && Sum + Advance > Width)
                break;

            Sum += Advance;
            ++i;
        }

        return i;
    }

    // [-], [rrggbb] or [rrggbbaa] at Index: its length, else 0.
    static int GetColorTagLength(string Text, int Index)
    {
        if (Text[Index] != '[')
            return 0;

        if (string.CompareOrdinal(Text, Index, "[-]", 0, 3) == 0)
            return 3;

        for (int Length = 8; Length <= 10; Length += 2)
        {
            if (Index + Length > Text.Length || Text[Index + Length - 1] != ']')
                continue;

            bool bHex = true;
            for (int i = Index + 1; i < Index + Length - 1; ++i)
                bHex &= System.Uri.IsHexDigit(Text[i]);

            if (bHex)
                return Length;
        }

        return 0;
    }
}
