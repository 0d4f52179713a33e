using System.Runtime.InteropServices;

// Record of the "indunreward" table; CDataManager.LoadIndunRewardList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SIndunReward
{
	public ushort  Id;
	public ushort  Type;
	public ushort  ItemId;
	public uint    MinAmount;
}
