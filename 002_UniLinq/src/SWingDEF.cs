using System.Runtime.InteropServices;

// Record of the "wingdef" table; CDataManager.LoadWingDef files it by Grade.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SWingDEF
{
	public ushort  Grade;
	public ushort  Exp;
	public ushort  MaterialItemId;
	public uint    Amount;
	public ushort  PriceType;
	public ushort  PriceTypeEx;
	public long    Price;
	public long    PriceEx;
	public uint    AtlasId;
	public uint    ModelId;
	public uint    NameId;
}
