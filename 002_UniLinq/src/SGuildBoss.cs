using System.Runtime.InteropServices;

// Record of the "guildboss" table; CDataManager.LoadGuildBoss files it by MonsterId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SGuildBoss
{
	public ushort  MonsterId;
	public ushort  PointType;
	public long    PointBalance;
	public uint    ImageId;
}
