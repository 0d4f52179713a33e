using System.Runtime.InteropServices;

// Record of the "guildpermit" table; CDataManager.LoadGuildPermit files it by Position.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SGuildPermit
{
	public ushort  Position;
	public ushort  AcceptJoin;
	public ushort  ChangePosition;
	public ushort  Notice;
	public ushort  Recruit;
	public ushort  Reject;
}
