using System.Runtime.InteropServices;

// Record of the "attendrewardlist" table; CDataManager.LoadAttendRewardList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SAttendReward
{
	public ushort  Id;
	public ushort  Type;
	public ushort  Attend;
	public ushort  ItemId;
	public ushort  TicketBonus;
	public ushort  TicketGrade;
	public uint    Amount;
}
