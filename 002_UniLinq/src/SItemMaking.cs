using System.Runtime.InteropServices;

// Record of the "itemmaking" table; CDataManager.LoadItemMaking files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemMaking
{
	public ushort  Id;
	public ushort  ItemId;
	public ushort  RecipeId;
	public ushort  PriceType;
	public long    Price;
}
