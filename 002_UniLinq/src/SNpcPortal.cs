using System.Runtime.InteropServices;

// Record of the "npcportal" table; CDataManager.LoadNpcPortalDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SNpcPortal
{
	public ushort  Id;
	public ushort  FieldId;
}
