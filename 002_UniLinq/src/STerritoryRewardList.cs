using System.Runtime.InteropServices;

// Record of the "territoryrewardlist" table; CDataManager.LoadTerritoryRewardList files it by RewardListId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct STerritoryRewardList
{
	public ushort  RewardListId;
	public ushort  Id;
	public ushort  Type;
	public uint    MinAmount;
	public uint    MaxAmount;
}
