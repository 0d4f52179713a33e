using System.Runtime.InteropServices;

// Record of the "characterevent" table; CDataManager.LoadCharacterEvent files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SCharacterEvent
{
	public ushort  Id;
	public int     Attrib;
}
