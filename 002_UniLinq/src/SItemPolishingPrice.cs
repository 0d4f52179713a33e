using System.Runtime.InteropServices;

// Record of the "itempolishingprice" table; CDataManager.LoadItemPolishingPrice files it by Id, at list index Count (rows in that order).
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemPolishingPrice
{
	public ushort  Id;
	public ushort  Type;
	public ushort  Count;
	public ushort  ItemId;
	public uint    Amount;
}
