using System.Runtime.InteropServices;

// Record of the "linkcontenctdef" table; CDataManager.LoadLinkContenctDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SLinkContenctDef
{
	public ushort  Id;
	public ushort  Type;
	public ushort  Amount;
	public ushort  DataValue;
	public uint    MsgId;
	public uint    NameId;
}
