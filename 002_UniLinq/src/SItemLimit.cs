using System.Runtime.InteropServices;

// Record of the "itemlimit" table; CDataManager.LoadItemLimit files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemLimit
{
	public ushort  Id;
	public ushort  Class;
	public ushort  MinLev;
	public ushort  MaxLev;
	public ushort  Equip;
}
