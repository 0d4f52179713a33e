using System.Runtime.InteropServices;

// Record of the "npcfriendshipgift" table; CDataManager.LoadNpcFriendshipGiftList files it by GiftId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SNpcFriendshipGift
{
	public ushort  GiftId;
	public ushort  Type;
	public ushort  Amount;
	public ushort  ItemId;
	public int     MinFriendship;
	public int     MaxFriendship;
}
