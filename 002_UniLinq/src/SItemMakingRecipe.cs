using System.Runtime.InteropServices;

// Record of the "itemmakingrecipe" table; CDataManager.LoadItemMakingRecipe files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemMakingRecipe
{
	public ushort  Id;
	public ushort  Type;
	public ushort  ItemId;
	public uint    Amount;
}
