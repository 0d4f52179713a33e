using System.Runtime.InteropServices;

// Record of the "invenexpanddef" table; CDataManager.LoadInvenExpandDef files it by SlotCnt.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SInvenExpandDef
{
	public ushort  SlotCnt;
	public ushort  PointType;
	public long    PointBalance;
}
