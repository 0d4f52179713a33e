using System.Text;

/// <summary>
/// Text helpers for game texts.
/// </summary>
public class StringUtil
{
    /// <summary>
    /// Turns wiki emphasis in a game text into NGUI markup: '''bold''' into [b]bold[/b] and
    /// ''italic'' into [i]italic[/i].
    /// </summary>
    public class WikiString
    {
        public static void Set(ref string Text)
        {
            if (string.IsNullOrEmpty(Text) || Text.IndexOf("''") < 0)
                return;

            StringBuilder SB = new StringBuilder(Text.Length + 8);
            bool bBold = false;
            bool bItalic = false;
            for (int i = 0; i < Text.Length; ++i)
            {
                if (string.CompareOrdinal(Text, i, "'''", 0, 3) == 0)
                {
                    SB.Append(bBold ? "[/b]" : "[b]");
                    bBold = !bBold;
                    i += 2;
                }
                else if (string.CompareOrdinal(Text, i, "''", 0, 2) == 0)
                {
                    SB.Append(bItalic ? "[/i]" : "[i]");
                    bItalic = !bItalic;
                    i += 1;
                }
                else
                {
                    SB.Append(Text[i]);
                }
            }

            Text = SB.ToString();
        }
    }
}
