using System.Runtime.InteropServices;

// Record of the "itemreforgeexp" table; CDataManager.LoadItemReforgeExp files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemReforgeExp
{
	public ushort  Id;
}
