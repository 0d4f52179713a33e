using System.Runtime.InteropServices;

// Record of the "questreward" table; CDataManager.LoadQuestRewardList files it by RewardId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SQuestReward
{
	public ushort  RewardId;
	public ushort  Type;
	public ushort  Class;
	public ushort  ObjectId;
	public int     Value;
}
