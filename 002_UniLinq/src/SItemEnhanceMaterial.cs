using System.Runtime.InteropServices;

// Record of the "itemenhancematerial" table; CDataManager.LoadItemEnhanceMaterial files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemEnhanceMaterial
{
	public ushort  Id;
	public ushort  Type;
	public ushort  MinAmount;
	public ushort  MaxAmount;
	public ushort  Amount;
	public ushort  ObjectId;
}
