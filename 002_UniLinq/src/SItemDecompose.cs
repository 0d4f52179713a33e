using System.Runtime.InteropServices;

// Record of the "itemdecompose" table; CDataManager.LoadItemDecompose files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemDecompose
{
	public ushort  Id;
	public ushort  Type;
	public ushort  MinAmount;
	public ushort  MaxAmount;
	public ushort  ItemId;
}
