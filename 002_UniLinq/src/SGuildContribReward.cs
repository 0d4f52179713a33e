using System.Runtime.InteropServices;

// Record of the "guildcontribreward" table; CDataManager.LoadGuildContribReward files it by CharLev.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SGuildContribReward
{
	public ushort  CharLev;
	public ushort  Id;
	public ushort  Type;
	public ushort  ContribType;
	public uint    Amount;
}
