using System.Runtime.InteropServices;

// Record of the "itemalchemy" table; CDataManager.LoadItemAlchemy files it by ItemId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemAlchemy
{
	public ushort  ItemId;
	public ushort  Amount;
	public ushort  AmountEx;
	public ushort  ItemIdEx;
	public ushort  PriceType;
	public long    Price;
}
