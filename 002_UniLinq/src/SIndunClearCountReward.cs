using System.Runtime.InteropServices;

// Record of the "indunclearcountreward" table; CDataManager.LoadIndunClearCountRewardList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SIndunClearCountReward
{
	public ushort  Id;
	public ushort  Type;
	public ushort  ItemId;
	public uint    Count;
	public uint    Amount;
}
