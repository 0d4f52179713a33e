/*
 * Groups one cash shop cell's product, its item list and shop entry.
 */
using System.Collections.Generic;

public class CCashShopCellInfo
{
    public SCashProduct? ProductData; // null : 타이틀 값이 들어감.
    public List<SCashProductitemList> ProductItemData;
    public PacketDataDef.CASHSHOPITEM ShopItem;
}
