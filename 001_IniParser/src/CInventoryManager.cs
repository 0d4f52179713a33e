/// <summary>
/// Inventory sizes: the equipment slots come before the bag.
/// </summary>
public class CInventoryManager
{
    public const ushort INVEN_MAX_SIZE_EQUIP = (ushort)ITEM_DEFINE.INVENTORY_START;
}
