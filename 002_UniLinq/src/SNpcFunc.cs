using System.Runtime.InteropServices;

// Record of the "npcfunclist" table; CDataManager.LoadNpcFuncList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SNpcFunc
{
	public ushort  Id;
	public ushort  FuncId;
	public ushort  ListId;
	public uint    Attrib;
}
