using System.Runtime.InteropServices;

// Record of the "guildlev" table; CDataManager.LoadGuildLev files it by Lev.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SGuildDevDEF
{
	public ushort  Lev;
	public ushort  TotalMemberCnt;
	public uint    Exp;
}
