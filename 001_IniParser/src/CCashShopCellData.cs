/*
 * Groups a list of shop product infos under one group id, with a reference to the cash shop
 * window; Index is always 0.
 */
using System;
using System.Collections.Generic;
using PacketDataDef;

 
public class CCashShopCellData : IReuseCellData
{
    public CCashShopWindow          m_Win;


    public ushort                   m_GroupId;
    public List<CCashShopCellInfo>  m_Product;
  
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
