/*
 * Holds an optional cash product, its shop item, the package window and a text flag; Index always
 * reads 0 and ignores writes.
 */
using PacketDataDef;
using System;

 
public class CPackageCellData : IReuseCellData
{
    public SCashProduct? ProductData;
    public PacketDataDef.CASHSHOPITEM ShopItem;


    public CPackageWindow                  m_Win;

    public bool m_bText;

  
    public int Index
    {

        get
        {
            return 0;
        }

        set
        {

        }
    }
}
