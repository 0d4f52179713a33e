using System.Runtime.InteropServices;

// Record of the "territoryClientdef" table; CDataManager.LoadTerritoryClientDef files it by Type.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct STerritoryClientDef
{
	public ushort  Type;
	public ushort  Grade;
	public ushort  SizeX;
	public ushort  SizeY;
	public uint    ExplainId;
	public uint    IconId;
	public uint    RewardIconId;
}
