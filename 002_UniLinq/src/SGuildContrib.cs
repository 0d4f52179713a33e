using System.Runtime.InteropServices;

// Record of the "guildcontrib" table; CDataManager.LoadGuildContrib files it by ContribType.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SGuildContrib
{
	public ushort  ContribType;
	public ushort  PointType;
	public long    PointBalance;
}
