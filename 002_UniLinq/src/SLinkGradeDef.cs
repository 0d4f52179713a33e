using System.Runtime.InteropServices;

// Record of the "linkgradedef" table; CDataManager.LoadLinkGradeDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SLinkGradeDef
{
	public ushort  Id;
	public ushort  Grade;
	public uint    Score;
}
