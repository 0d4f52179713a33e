using System.Runtime.InteropServices;

// Record of the "territorydef" table; CDataManager.LoadTerritoryList files it by Type.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct STerritoryDef
{
	public ushort  Type;
	public ushort  Grade;
	public ushort  Lev;
	public ushort  MaterialListId;
	public ushort  RewardListId;
	public ushort  RewardPriceId;
	public uint    YieldCount;
	public ushort  RewardPriceType;
	public uint    RewardPrice;
}
