using System.Runtime.InteropServices;

// Record of the "cashshopdef" table; CDataManager.LoadCashShopList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SCashShopDef
{
	public ushort  Id;
	public ushort  Category;
	public uint    AtlasId;
	public uint    ToolTipId;
}
