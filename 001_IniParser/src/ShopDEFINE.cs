/// <summary>
/// Cash shop store tab ids sent with the item list request (packages are tab 5, the growth plan
/// tab 6).
/// </summary>
public class ShopDEFINE
{
    public enum CASHSHOPSTORETABID
    {
        MOUNTHPAY = 4,
    }
}
