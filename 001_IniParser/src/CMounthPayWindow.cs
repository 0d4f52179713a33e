/*
 * Runs the monthly pay shop window with two product panels. Showing the window sets the shop type
 * and requests the monthly tab's item list. The server's reply reaches LoadCategory with items,
 * which puts VIP products in panel 0 and non-VIP products in panel 1. A pending purchase is stored
 * with SetBuyCashShopInfo. CompleteBuy reports it, updates the matching panel's count and then
 * resets the stored values.
 */
using UnityEngine;
using PacketDataDef;
using System;

public class CMounthPayWindow : CWindow 
{
    public CMounthPayInfo[] m_MounthPayInfo;

    private UInt16 m_iBuyProductId = 0;
    private long m_iBuyCashShopPrice = 0;
    /// <summary>
    /// -1 while no purchase is pending, paired with a product id of 0.
    /// </summary>
    private Int16 m_iPriceType = -1;
    private string m_szBuyCashItemName = string.Empty;
    private string m_szPriceName = string.Empty;

    protected override void InitWindow()
    {

    }

    public override void OnActive(bool bActive)
    {
        if(true == bActive)
        {
            SetChatItemList();
        }
        else
        {
            Global.CashShopMgr.ResetCashSHopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH);
        }        
    }

    private void SetChatItemList()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.CashShopMgr.SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH);
        Global.NetworkMgr.ReqCashItemList(2, (byte)ShopDEFINE.CASHSHOPSTORETABID.MOUNTHPAY);
    }

    public void LoadCategory()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.CashShopMgr.SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH);
        Global.NetworkMgr.ReqCashItemList(2, (byte)ShopDEFINE.CASHSHOPSTORETABID.MOUNTHPAY);
    }

    public void LoadCategory(UInt16 Category, PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        Global.WindowMgr.WaitingWindow.Stop(0f);
        // The window needs at least two items and exactly two panels. Otherwise every panel is
        // hidden.
        if (null == CashItem || CashItem.Length < 2 || m_MounthPayInfo.Length != 2)
        {
            for (int i = 0; i < m_MounthPayInfo.Length;++i)
                m_MounthPayInfo[i].gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < CashItem.Length; ++i)
        {
            // Items with no product definition are skipped, and so are types other than NONE and
            // VIP.
            SCashProduct? Def = Global.DataMgr.GetCashProduct(CashItem[i].ProductId);
            if (null == Def)
                continue;

            switch ((EVIP_TYPE)Def.Value.Type)
            {
                case EVIP_TYPE.NONE: m_MounthPayInfo[1].LoadCategory(CashItem[i], this, EVIP_TYPE.NONE); break;
                case EVIP_TYPE.VIP: m_MounthPayInfo[0].LoadCategory(CashItem[i], this, EVIP_TYPE.VIP); break;
            }
        }
    }

    public void SetBuyCashShopInfo(ushort Id, long Price, string szName, string szPriceName, Int16 PriceType)
    {
        m_iBuyProductId = Id;
        m_iBuyCashShopPrice = Price;
        m_szBuyCashItemName = szName;
        m_szPriceName = szPriceName;
        m_iPriceType = PriceType;
    }

    public void CompleteBuy()
    {
        Global.CashShopMgr.GetCompleteBuy(m_iBuyCashShopPrice, 0, m_szBuyCashItemName, m_szPriceName, m_iPriceType, this);

        UpdateCashItemInfo(m_iBuyProductId);

        // The id is reset to 0, so a later UpdateCashItemInfo call with it returns at once.
        SetBuyCashShopInfo(0, 0, string.Empty, string.Empty, -1);
    }

    public void UpdateCashItemInfo(ushort Id)
    {
        if (0 == Id)
            return;

        for (int i = 0; i < m_MounthPayInfo.Length; ++i)
        {
            if (null != m_MounthPayInfo[i].ProductData && m_MounthPayInfo[i].GetProductId == Id)
            {
                m_MounthPayInfo[i].IncreasedShopItemCnt();
                // A LimitCount of 0 means no limit, so only the cell is refreshed. For a limited
                // product, once the limit minus the bought count reaches 0 or less (for example,
                // limit 1 with 1 bought), the whole category is reloaded.
                if (0 != m_MounthPayInfo[i].ProductData.Value.LimitCount)
                {
                    if (0 >= m_MounthPayInfo[i].ProductData.Value.LimitCount - m_MounthPayInfo[i].BuyCnt)
                    {
                        Global.CashShopMgr.LoadCategory();
                        return;
                    }
                }
                else
                {
                    m_MounthPayInfo[i].UpdateCellInfo();
                    return;
                }
            }
        }
    }
}
