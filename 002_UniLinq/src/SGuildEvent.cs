using System.Runtime.InteropServices;

// Record of the "guildevent" table; CDataManager.LoadGuildEvent files it by EventType.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SGuildEvent
{
	public ushort  EventType;
	public uint    BtnTextId;
	public uint    ExplainTextId;
	public uint    ImageId;
	public uint    TitleTextId;
}
