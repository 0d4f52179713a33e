using System.Runtime.InteropServices;

// Record of the "territorymateriallist" table; CDataManager.LoadTerritoryMaterialList files it by MaterialListId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct STerritoryMaterialList
{
	public ushort  MaterialListId;
	public ushort  Id;
	public ushort  Type;
	public uint    Amount;
}
