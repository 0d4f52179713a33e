using System.Runtime.InteropServices;

// Record of the "transformdef" table; CDataManager.LoadTransformDef files it by Id then Lev.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct STransformDEF
{
	public ushort  Id;
	public byte    Lev;
	public ushort  ExId;
	public ushort  IndunId;
	public uint    LifeTime;
	public uint    AtlasId1;
	public uint    AtlasId2;
}
