using System.Runtime.InteropServices;

// Record of the "npcfriendship" table; CDataManager.LoadNpcFriendship files it by ListId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SNpcFriendship
{
	public ushort  ListId;
	public ushort  GiftId;
	public int     Friendship;
}
