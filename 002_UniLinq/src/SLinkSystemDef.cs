using System.Runtime.InteropServices;

// Record of the "linksystemdef" table; CDataManager.LoadLinkSystemDef files it by Type.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SLinkSystemDef
{
	public byte    Type;
	public ushort  Id;
	public ushort  GradeType;
	public uint    IconId;
	public uint    NameId;
	public uint    ToolTipId;
}
