using System.Runtime.InteropServices;

// Record of the "npcfriendshipInfo" table; CDataManager.LoadNpcFriendshipInfo files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SNpcFriendshipInfo
{
	public ushort  Id;
	public ushort  NpcFieldId;
	public uint    GiftTalkId;
	public uint    JokeId;
	public uint    ListenId;
	public uint    SalutationId;
	public uint    friendshipTalkId;
}
