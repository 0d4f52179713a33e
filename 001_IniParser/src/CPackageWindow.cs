/// <summary>
/// Lists package products in a grid and tracks one pending purchase. Activation clears the grid,
/// marks the cash shop type as package, shows a waiting indicator and requests the item list, and
/// deactivation resets that shop type. The array overload of LoadCategory stops the indicator and
/// adds a cell for each entry whose product ID resolves in the data tables, skipping the rest.
/// SetBuyCashShopInfo stages a purchase, which CompleteBuy then reports, refreshes in its cell and
/// clears, so staging must come first.
/// </summary>
public class CPackageWindow : CWindow
{
    public UIReuseGrid m_Grid;

    private ushort m_iBuyProductId = 0;
    private long m_iBuyCashShopPrice = 0;
    private short m_iPriceType = -1;
    private string m_szBuyCashItemName = string.Empty;
    private string m_szPriceName = string.Empty;

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)		
	{
		if(bActive == true)
		{
			SetChatItemList();
		}
		else
		{
			Global.CashShopMgr.ResetCashSHopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE);
		}
	}

    // 패키지 아이템 정보를 요청합니다.
    private void SetChatItemList()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        m_Grid.ClearItem(true);

        Global.CashShopMgr.SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE);
        Global.NetworkMgr.ReqCashItemList((ushort)ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE, 0x5);
    }

    public void LoadCategory()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);
        m_Grid.ClearItem(true);

        Global.CashShopMgr.SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE);
        Global.NetworkMgr.ReqCashItemList((ushort)ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE, 0x5);
    }

    public void LoadCategory(ushort Category, PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        // A null array still stops the waiting indicator but leaves the grid empty, since it was
        // cleared when the request went out.
        if (CashItem == null)
            return;

        for (int i = 0; i < CashItem.Length; ++i)
        {
            SCashProduct? Product = Global.DataMgr.GetCashProduct(CashItem[i].ProductId);
            if (Product == null)
                continue;

            CPackageCellData Cell = new CPackageCellData();
            Cell.ProductData = Product;
            Cell.ShopItem = CashItem[i];
            Cell.m_Win = this;
            Cell.m_bText = false;

            m_Grid.AddItem(Cell, false);
        }

		// Cells are added without a refresh and redrawn once here after the loop.
		m_Grid.UpdateAllCellData();
    }

    public void SetBuyCashShopInfo(ushort Id, long Price, string szName, string szPriceName, short iPriceType)
    {
        m_iBuyProductId = Id;
        m_iBuyCashShopPrice = Price;
        m_szBuyCashItemName = szName;
        m_szPriceName = szPriceName;
        m_iPriceType = iPriceType;
    }

    public void CompleteBuy()
    {
        Global.CashShopMgr.GetCompleteBuy(m_iBuyCashShopPrice, 0, m_szBuyCashItemName, m_szPriceName, m_iPriceType, (CWindow)this);
        // The refresh must run before the reset below because it reads m_iBuyProductId, which the
        // reset sets back to 0.
        UpdateCashShopCell();
        SetBuyCashShopInfo(0, 0, string.Empty, string.Empty, -1);
    }

    // 캐시 상품 갱신
    private void UpdateCashShopCell()
    {
        // 0 means nothing is staged; only the first cell whose UpdateCashItemInfo returns true is
        // refreshed.
        if (m_iBuyProductId != 0)
        {
            for (int i = 0; i < m_Grid.CellListData.Length; ++i)
            {
                CPackageCell Cell = (CPackageCell)m_Grid.CellListData[i];
                if (Cell.UpdateCashItemInfo(m_iBuyProductId) == true)
                    break;
            }

            m_iBuyProductId = 0;
        }
    }
}
