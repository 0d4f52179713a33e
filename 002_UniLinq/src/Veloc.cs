/// <summary>
/// Supplies the fixed passphrase that every SRAV lookup passes to Raptor.D.
/// </summary>
public class Veloc
{
    public static string g
    {
        get
        {
            return "<DECRYPTION_KEY>";
        }
    }
}
