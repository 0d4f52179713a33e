using System.Runtime.InteropServices;

// Record of the "fieldportaldef" table; CDataManager.LoadFieldPortalDef files it by SourceFieldId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SFieldPortalDEF
{
	public ushort  SourceFieldId;
	public ushort  DestinationFieldId;
	public ushort  NpcId;
}
