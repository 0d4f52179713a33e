using System.Runtime.InteropServices;

// Record of the "contentslimitdef" table; CDataManager.LoadContentsLimitDef files it by Type.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SContentsLimitDef
{
	public byte    Type;
	public ushort  SubType;
	public ushort  Level;
	public ushort  QuestID;
	public uint    AtlasId;
	public uint    TextID;
}
