using System.Runtime.InteropServices;

[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemMakingGroup
{
	// Group of the table: the making window's left tabs.
	public enum EMAKE_TYPE
	{
		EMAKE_TYPE_EQUIP = 1,
		EMAKE_TYPE_CONSUMABLES,
	}

	// Category inside a group: the sub tabs, button index = value - 1.
	public enum EMAKE_SUBCATEGORY
	{
		EMAKE_SUBCATEGORY_CONSUMABLES_WEAPON = 1,
		EMAKE_SUBCATEGORY_CONSUMABLES_DEFENSIVE,
	}

	public ushort	Group;
	public ushort	Category;
	public ushort	SubGroup;
	public ushort	ItemMakingId;
}
