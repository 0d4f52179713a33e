using System.Runtime.InteropServices;

// Record of the "itemreforge" table; CDataManager.LoadItemReforge files it by Id, at list index Lev (rows in that order).
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemReforge
{
	public ushort  Id;
	public ushort  Lev;
	public ushort  MinItemAmount;
	public ushort  MaxEnhance;
	public ushort  MaxItemAmount;
	public ushort  MaxOptionCount;
	public ushort  AbilityId;
	public ushort  ItemId;
	public uint    Exp;
	public float   PriceRate;
}
