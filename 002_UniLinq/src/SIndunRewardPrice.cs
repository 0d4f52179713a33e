using System.Runtime.InteropServices;

// Record of the "indunrewardprice" table; CDataManager.LoadIndunRewardPriceList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SIndunRewardPrice
{
	public ushort  Id;
	public uint    Count;
	public ushort  PriceType;
	public long    Price;
}
