using System.Runtime.InteropServices;

// Record of the "achievereward" table; CDataManager.LoadAchieveRewardList files it by RewardId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SAchieveReward
{
	public ushort  RewardId;
	public ushort  Type;
	public ushort  ItemId;
	public uint    Amount;
}
