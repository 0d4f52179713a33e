using System.Runtime.InteropServices;

// Record of the "itemdescent" table; CDataManager.LoadItemRescent files it by Enhance.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemDescent
{
	public ushort  Enhance;
	public ushort  ItemId;
	public uint    Amount;
}
