using System.Runtime.InteropServices;

// Record of the "characterdefault" table; CDataManager.LoadCharacterDefault files it by Class.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SCharacterDefault
{
	public ushort  Class;
	public ushort  Id;
	public ushort  Type;
	public ushort  Pos;
}
