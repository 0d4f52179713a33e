using System.Runtime.InteropServices;

// Record of the "pointuse" table; CDataManager.LoadPointUse files it by Type.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SPointUse
{
	public ushort  Type;
	public ushort  PointType;
	public long    PointBalance;
}
