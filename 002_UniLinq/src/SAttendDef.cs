using System.Runtime.InteropServices;

// Record of the "attenddef" table; CDataManager.LoadAttendDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SAttendDef
{
	public ushort  Id;
	public ushort  InitType;
	public uint    Attrib;
}
