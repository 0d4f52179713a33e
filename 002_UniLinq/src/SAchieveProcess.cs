using System.Runtime.InteropServices;

// Record of the "achieveprocess" table; CDataManager.LoadAchieveProcess files it by ProcessId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SAchieveProcess
{
	public ushort  ProcessId;
	public ushort  NextProcessId;
	public ushort  RewardId;
	public uint    Progress;
	public uint    RewardPoint;
	public int     Value;
}
