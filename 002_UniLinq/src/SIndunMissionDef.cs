using System.Runtime.InteropServices;

// Record of the "indunmission" table; CDataManager.LoadIndunMission files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SIndunMissionDef
{
	public ushort  Id;
	public ushort  RewardId;
	public uint    Progress;
}
