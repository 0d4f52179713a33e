using System.Runtime.InteropServices;

// Record of the "itemcraft" table; CDataManager.LoadItemCraft files it by Id, at list index Grade (rows in that order).
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemCraft
{
	public ushort  Id;
	public ushort  Grade;
	public ushort  PriceType;
	public long    Price;
}
