using System.Runtime.InteropServices;

// Record of the "arenaeventrankingreward" table; CDataManager.LoadArenaEventRankingReward files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SArenaEventRankingReward
{
	public ushort  Id;
	public ushort  Type;
	public ushort  MinRank;
	public ushort  MaxRank;
	public ushort  RewardListId;
}
