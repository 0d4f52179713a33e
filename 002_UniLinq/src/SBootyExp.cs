using System.Runtime.InteropServices;

// Record of the "bootyexptable" table; CDataManager.LoadBootyExpTable files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SBootyExp
{
	public ushort  Id;
	public byte    Lev;
	public uint    Exp;
	public int     Value;
	public float   Rate;
}
