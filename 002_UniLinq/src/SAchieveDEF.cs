using System.Runtime.InteropServices;

// Record of the "achievedef" table; CDataManager.LoadAchieveDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SAchieveDEF
{
	public ushort  Id;
	public ushort  Type;
	public ushort  Category;
	public ushort  Group;
	public ushort  InitType;
	public ushort  ProcessId;
	public int     Value;
	public uint    NameId;
	public uint    Attrib;
}
