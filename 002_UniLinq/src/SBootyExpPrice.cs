using System.Runtime.InteropServices;

// Record of the "bootyexppricetable" table; CDataManager.LoadBootyExpPrice files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SBootyExpPrice
{
	public ushort  Id;
	public ushort  PriceType;
	public long    Price;
}
