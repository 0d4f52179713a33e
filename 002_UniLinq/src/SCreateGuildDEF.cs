using System.Runtime.InteropServices;

// Record of the "createguild" table; CDataManager.LoadCreateGuild files it by CreateType.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SCreateGuildDEF
{
	public ushort  CreateType;
	public ushort  CharLev;
	public ushort  PointType;
	public long    PointBalance;
}
