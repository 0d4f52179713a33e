using System.Runtime.InteropServices;

// Record of the "linkscoredef" table; CDataManager.LoadLinkScoreDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SLinkScoreDef
{
	public ushort  Id;
	public uint    LimitValue;
	public uint    Score;
}
