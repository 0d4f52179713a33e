using System.Runtime.InteropServices;

// Record of the "npcfriendshipreward" table; CDataManager.LoadNpcFriendshipRewardList files it by RewardId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SNpcFriendshipReward
{
	public ushort  RewardId;
	public ushort  Type;
	public ushort  ItemId;
}
