using System.Runtime.InteropServices;

// Record of the "npcfriendshipgiftamount" table; CDataManager.LoadNpcFriendshipGiftAmountList files it by GiftId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SNpcFriendshipGiftAmount
{
	public ushort  GiftId;
	public ushort  Amount;
}
