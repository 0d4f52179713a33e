using System.Runtime.InteropServices;

// Record of the "itemenhance" table; CDataManager.LoadItemEnhance files it by Id, at list index Enhance (rows in that order).
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemEnhance
{
	public ushort  Id;
	public ushort  Enhance;
	public ushort  AbilityId;
	public ushort  MaterialListId;
	public ushort  Prob;
}
