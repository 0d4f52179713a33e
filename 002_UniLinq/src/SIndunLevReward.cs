using System.Runtime.InteropServices;

// Record of the "indunlevreward" table; CDataManager.LoadIndunLevRewardList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SIndunLevReward
{
	public ushort  Id;
	public ushort  Lev;
	public ushort  RewardId;
}
