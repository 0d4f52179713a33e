using System.Runtime.InteropServices;

// Record of the "arenaevent" table; CDataManager.LoadArenaEventDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SArenaEventDef
{
	public ushort  Id;
	public ushort  RewardId;
}
