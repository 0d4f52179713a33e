using System.Runtime.InteropServices;

// Record of the "itempolishing" table; CDataManager.LoadItemPolishing files it by Id, at list index AbilityId (rows in that order).
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemPolishing
{
	public ushort  Id;
	public ushort  Type;
	public ushort  AbilityId;
	public int     Value;
}
