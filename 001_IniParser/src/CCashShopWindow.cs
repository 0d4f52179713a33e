/*
 * Drives the cash shop window: it fills the category tabs, asks the network for a category's items
 * and groups the returned products into grid cells. InitWindow requests the event list.
 * SetCashItemEventInfo receives that list, then replays any category load that was blocked while
 * the cash network lock was held. Tab handlers go through ShopBtnFunction to LoadCategory(ushort),
 * and the reply comes back through LoadCategory(ushort, CASHSHOPITEM[]). A purchase is staged with
 * SetBuyCashShopInfo and finished by CompleteBuy, which reports it, refreshes event labels and the
 * bought cell, then clears the staged values.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCashShopWindow : CWindow
{    
    [SerializeField]
    public UIReuseGrid m_Grid = null;
    [SerializeField]
    public UIToggle[] m_Toggle = null;
    [SerializeField]
    public UILabel[] m_EventLabel = null;
    [SerializeField]
    public CButtonControl[] m_Btns = null;
    [SerializeField]
    public UISprite[] m_CashShopBtnTitle = null;
    [SerializeField]
    public GameObject m_LeftArrow = null;
    [SerializeField]
    public GameObject m_RightArrow = null;

    ECASHSHOP_TYPE      m_eShopType;
    /// <summary>
    /// Category id for each tab index; SetCategoryData writes SConfig.INVALID_CONFIG into slots
    /// with no tab, and ShopBtnFunction skips negative entries.
    /// </summary>
    short[]             m_ShopCategory = new short[5];
    long                m_iBuyCashShopPrice = 0; 
    string              m_szBuyCashItemName = string.Empty;
    string              m_szPriceName = string.Empty;
    short               m_iPriceType = -1;
    ushort              m_iBuyProductId = 0;
    uint                m_iBuyAmount = 0;
    PacketDataDef.CASHSHOPITEMEVENT[] m_CashItemEvent = null;
    ushort m_iCategory;
    /// <summary>
    /// Category to load once the cash network lock clears; -1 means nothing is pending.
    /// </summary>
    short m_iWaitCategory = -1;

    /// <summary>
    /// Both scroll arrows are shown only when the grid holds more cells than this.
    /// </summary>
    int m_iMaxScrollCellCnt = 4;


    public CCashShopWindow() { }
    protected override void InitWindow()
    {
        m_Grid.InitData(null);
        // The waiting window started here is stopped in SetCashItemEventInfo.
        Global.WindowMgr.WaitingWindow.Play(true);
        Global.NetworkMgr.ReqCashItemEventList(ushort.MaxValue);
    }

    /// <summary>
    /// Resets the grid, the staged purchase and the event labels; m_CashItemEvent and m_iCategory
    /// are kept.
    /// </summary>
    void Clear()
    {
        m_Grid.ClearItem(true);
        m_iBuyCashShopPrice = 0;
        m_szBuyCashItemName = string.Empty;
        m_szPriceName = string.Empty;
        m_iPriceType = -1;
        m_iBuyProductId = 0;
        m_iBuyAmount = 0;

        for (int i = 0; i < m_EventLabel.Length; ++i) {
            if (m_EventLabel[i].gameObject.activeSelf)
                m_EventLabel[i].gameObject.SetActive(false);
        }
    }
    
    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            Clear();
        }
        else
        {
            // On deactivation the manager's shop type is reset with the same rule LoadCategory
            // uses: NONE for the charge category, the current shop type otherwise.
            if (m_iCategory == (ushort)ECASHSHOP_CATEGORY.ECSC_CHARGE)
            {
                Global.CashShopMgr.ResetCashSHopType(ECASHSHOP_TYPE.NONE);
            }
            else
            {
                Global.CashShopMgr.ResetCashSHopType(m_eShopType);
            }
            Global.CashShopMgr.CashEventOpen();
        }
    }    

    /// <summary>
    /// Only CASH_LIMITED changes the outcome, by returning early; any other value loads the
    /// charge-type categories and turns on the first tab.
    /// </summary>
    public void SetCashShopType(ECASHSHOP_TYPE eType)
    {
        if (eType == ECASHSHOP_TYPE.CASH_LIMITED)
            return;

        SetCategoryData(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_CHARGE);

        m_Toggle[0].value = true;
    }

    public void SetCategoryData(ECASHSHOP_TYPE eType = ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_CHARGE)
    {
        // m_eShopType is always set to the charge type; eType only chooses which category list is
        // read.
        m_eShopType = ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_CHARGE;

        for (int i = 0; i < m_ShopCategory.Length; ++i)
        {
            m_ShopCategory[i] = SConfig.INVALID_CONFIG;
        }

        for (int i = 0; i < m_Toggle.Length; ++i)
        {
            m_Toggle[i].gameObject.SetActive(false);
        }

        List<SCashShopDef> ShopdefList = Global.DataMgr.GetCashShopList((ushort)eType);

        // Tabs past the list's count stay hidden with invalid category slots. The list must not
        // have more entries than m_Toggle, m_Btns, m_CashShopBtnTitle and the five-slot
        // m_ShopCategory.
        for (int i = 0; i < ShopdefList.Count; ++i )
        {
            m_Toggle[i].gameObject.SetActive(true);
            m_Toggle[i].value = false;
            m_Btns[i].SetText(ShopdefList[i].ToolTipId);
            Global.DataMgr.SetAtlasSprite(ShopdefList[i].AtlasId, m_CashShopBtnTitle[i]);
            m_ShopCategory[i] = (short)ShopdefList[i].Category;
        }
    }


 	/// <summary>
 	/// Each tab handler acts only while the current toggle is being switched on, so the off event
 	/// from the previously selected tab does not start a second load.
 	/// </summary>
 	public void Tab00()
    {
        if (UIToggle.current == null)
            return;
        if (!UIToggle.current.value)
            return;
        ShopBtnFunction(0);
    }

    public void Tab01()
    {
        if (UIToggle.current == null)
            return;
        if (!UIToggle.current.value)
            return;
        ShopBtnFunction(1);
    }

    public void Tab02()
    {
        if (UIToggle.current == null)
            return;
        if (!UIToggle.current.value)
            return;
        ShopBtnFunction(2);
    }

    public void Tab03()
    {
        if (UIToggle.current == null)
            return;
        if (!UIToggle.current.value)
            return;
        ShopBtnFunction(3);
    }

    public void Tab04()
    {
        if (UIToggle.current == null)
            return;
        if (!UIToggle.current.value)
            return;

        m_Toggle[4].value = true;
        ShopBtnFunction(4);
    }

    /// <summary>
    /// Turns on the toggle at iTabNum and turns off every other one; an index out of range turns
    /// all of them off.
    /// </summary>
    public void OnShowTab(int iTabNum)
    {
        for (int i = 0; i < m_Toggle.Length; ++i)
        {
            if (i == iTabNum)
            {
                m_Toggle[i].value = true;
            }
            else
            {
                m_Toggle[i].value = false;
            }

        }
    }

    void ShopBtnFunction(int i)
    {
        // Indices past the category array, and tabs with no valid category, are ignored.
        if (i > m_ShopCategory.Length - 1)
        {
            return;
        }

        if (m_ShopCategory[i] < 0)
        {
            return;
        }

        // 캐쉬 로드
        LoadCategory((ushort)m_ShopCategory[i]);

        // 방향버튼 on/off
        SetArrow();
    }

    void SetArrow()
    {
        m_LeftArrow.gameObject.SetActive(false);
        m_RightArrow.gameObject.SetActive(false);

        // Example: five cells is more than the limit of four, so both arrows show; four cells
        // leaves them hidden.
        if (m_Grid.MaxCellData > m_iMaxScrollCellCnt)
        {
            m_LeftArrow.gameObject.SetActive(true);
            m_RightArrow.gameObject.SetActive(true);
        }    
    }

    private void LoadCategory(ushort Category)
    {
        // While the cash lock is held, only the latest blocked category is remembered.
        // SetCashItemEventInfo loads it later.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
        {
            m_iWaitCategory = (short)Category;
            Global.WindowMgr.WaitingWindow.Play(true);
            return;
        }

        m_Grid.m_ReuseScrollView.StopScroll();
        m_Grid.ClearItem(true);
        Global.WindowMgr.WaitingWindow.Play(true);

        // The charge category is requested with shop type NONE, and every other category with
        // m_eShopType.
        if(Category == (int)ECASHSHOP_CATEGORY.ECSC_CHARGE)
        {
            Global.CashShopMgr.SetCashShopType(ECASHSHOP_TYPE.NONE);
            Global.NetworkMgr.ReqCashItemList((ushort)ECASHSHOP_TYPE.NONE, Category);
        }
        else
        {
            Global.CashShopMgr.SetCashShopType(m_eShopType);
            Global.NetworkMgr.ReqCashItemList((ushort)m_eShopType, Category);
        }
     
        // m_iCategory changes as soon as the request is sent, so GetCashItemEvent matches the new
        // category before its items arrive.
        m_iCategory = Category;
    }

    /// <summary>
    /// Reloads the current m_iCategory; unlike the overload, a held cash lock drops the request
    /// rather than deferring it.
    /// </summary>
    public void LoadCategory()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
        {
            return;
        }

        m_Grid.m_ReuseScrollView.StopScroll();
        m_Grid.ClearItem(true);
        Global.WindowMgr.WaitingWindow.Play(true);

        if (m_iCategory == (ushort)ECASHSHOP_CATEGORY.ECSC_CHARGE)
        {
            Global.CashShopMgr.SetCashShopType(ECASHSHOP_TYPE.NONE);
            Global.NetworkMgr.ReqCashItemList((ushort)ECASHSHOP_TYPE.NONE, m_iCategory);
        }
        else
        {
            Global.CashShopMgr.SetCashShopType(m_eShopType);
            Global.NetworkMgr.ReqCashItemList((ushort)m_eShopType, m_iCategory);
        }
    }

    /// <summary>
    /// Handles the item list for a category. It always stops the waiting window and empties the
    /// grid. A null list leaves the grid empty and keeps m_iCategory unchanged.
    /// </summary>
    public void LoadCategory(ushort Category, PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        m_Grid.m_ReuseScrollView.StopScroll();
        m_Grid.ClearItem(true);

        if (CashItem == null)
        {
            return;
        }

        m_iCategory = Category;

        if (CashItem != null)
        {
            List<CCashShopCellData> CashSHopInfoList = new List<CCashShopCellData>();

            for (int i = 0; i < CashItem.Length; ++i)
            {
                SCashProduct? ProductData = Global.DataMgr.GetCashProduct(CashItem[i].ProductId);
                List<SCashProductitemList> ProductItemData = Global.DataMgr.GetCashProductItemList(CashItem[i].ProductId);

                // Products with no definition or no item list are skipped and get no cell.
                if (!ProductData.HasValue)
                {
                    continue;
                }
                
                if (ProductItemData == null)
                {
                    continue;
                }

                // 데이터 설정
                SetCategoryList(ProductData, ProductItemData, CashItem[i], ref CashSHopInfoList);
            }
        
            for (int i = 0; i < CashSHopInfoList.Count; ++i)
            {
                m_Grid.AddItem(CashSHopInfoList[i]);
            }
        }
        m_Grid.UpdateAllCellData();
        SetArrow();
    }


    /// <summary>
    /// Adds one product to the cell list, grouped by GroupId. Example: A (group 3), B (group 0), C
    /// (group 3) give two cells, [A, C] and [B]. Group 0 never merges, so each group-0 product gets
    /// its own cell. Products with an empty item list are dropped.
    /// </summary>
    void SetCategoryList(SCashProduct? ProductData, List<SCashProductitemList> ProductItemData, PacketDataDef.CASHSHOPITEM CashShopItem, ref List<CCashShopCellData> CashSHopInfoList)
    {
        if (!ProductData.HasValue)
        {
            return;
        }

        if (ProductItemData == null)
        {
            return;
        }

        if (ProductItemData.Count == 0)
        {
            return;
        }

        if (CashSHopInfoList == null)
        {
            CashSHopInfoList = new List<CCashShopCellData>();
        }

        CCashShopCellData Data = new CCashShopCellData();
        CCashShopCellInfo Info = new CCashShopCellInfo();

        if (Data.m_Product == null)
        {
            Data.m_Product = new List<CCashShopCellInfo>();
        }

        Info.ProductData = ProductData;
        Info.ProductItemData = ProductItemData;
        Info.ShopItem = CashShopItem;
        Data.m_Win = this;

        bool bIsIn = false;

        if (ProductData.Value.GroupId != 0)
        {
            for (int i = 0; i < CashSHopInfoList.Count; ++i)
            {
                if (CashSHopInfoList[i].m_GroupId == ProductData.Value.GroupId)
                {
                    if (CashSHopInfoList[i].m_Product == null)
                    {
                        CashSHopInfoList[i].m_Product = new List<CCashShopCellInfo>();
                    }

                    CashSHopInfoList[i].m_Product.Add(Info);
                    bIsIn = true;
                    break;
                }
            }
        }

        if (!bIsIn)
        {
            Data.m_GroupId = ProductData.Value.GroupId;
            Data.m_Product.Add(Info);
            CashSHopInfoList.Add(Data);
        }
    }

    /// <summary>
    /// Stages the purchase details that CompleteBuy reads; CompleteBuy resets them by calling this
    /// with zeros, empty strings and -1.
    /// </summary>
    public void SetBuyCashShopInfo(ushort Id, long Price,uint Amount, string szName, string szPriceName, short PriceType)
    {
        m_iBuyProductId = Id;
        m_iBuyCashShopPrice = Price;
        m_szBuyCashItemName = szName;
        m_szPriceName = szPriceName;
        m_iBuyAmount = Amount;
        m_iPriceType = PriceType;
    }

    public void CompleteBuy()
    {
        // The order matters: UpdateCashShopCell needs m_iBuyProductId, so the reset has to come
        // last. If it ran earlier, the cell update would see id 0 and do nothing.
        Global.CashShopMgr.GetCompleteBuy(m_iBuyCashShopPrice, m_iBuyAmount, m_szBuyCashItemName, m_szPriceName, m_iPriceType, this);
        UpdateEventLabel();
        UpdateCashShopCell();
        SetBuyCashShopInfo(0, 0, 0, string.Empty, string.Empty, -1);
    }

    void UpdateCashShopCell()
    {
        // A product id of 0 means nothing is staged. The loop stops at the first cell whose
        // UpdateCashItemInfo returns true.
        if (m_iBuyProductId != 0)
        {            
            for (int i = 0; i < m_Grid.CellListData.Length; ++i)
            {
                CCashShopCell pCell = m_Grid.CellListData[i] as CCashShopCell;

                if (pCell.UpdateCashItemInfo(m_iBuyProductId))
                {
                    break;
                }
            }

            m_iBuyProductId = 0;
        }
    }

    /// <summary>
    /// Stores the event list and refreshes the labels. After that, any category deferred by the
    /// network lock is loaded and the pending marker is cleared.
    /// </summary>
    public void SetCashItemEventInfo(PacketDataDef.CASHSHOPITEMEVENT[] CashItemEvent)
    {
        m_CashItemEvent = CashItemEvent;        
        UpdateEventLabel();        

        Global.WindowMgr.WaitingWindow.Stop();

        if (m_iWaitCategory != -1)
        {
            LoadCategory((ushort)m_iWaitCategory);  
            m_iWaitCategory = -1;
        }
    }

    /// <summary>
    /// Returns the first event whose category equals m_iCategory, or null when the list is null or
    /// has no match.
    /// </summary>
    public PacketDataDef.CASHSHOPITEMEVENT? GetCashItemEvent()
    {
        if (m_CashItemEvent == null)
        {
            return null;
        }

        if (0 < m_CashItemEvent.Length)
        {
            for (int i = 0; i < m_CashItemEvent.Length; ++i)
            {
                // 카테고리가 같으면
                if (m_CashItemEvent[i].Category == m_iCategory)
                {
                    return m_CashItemEvent[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Raises Count by one for each event of the current category that is still below MaxCount, and
    /// refreshes the grid each time. Example: Count 2 and MaxCount 3 becomes 3, and later calls
    /// change nothing.
    /// </summary>
    public void UpdateCashItemEvent()
    {
        if (m_CashItemEvent != null)
        {
            if (0 < m_CashItemEvent.Length)
            {
                for (int i = 0; i < m_CashItemEvent.Length; ++i)
                {
                    // 카테고리가 같으면
                    if (m_CashItemEvent[i].Category == m_iCategory)
                    {
                        if (m_CashItemEvent[i].Count < m_CashItemEvent[i].MaxCount)
                        {
                            ++m_CashItemEvent[i].Count;
                            m_Grid.UpdateAllCellData();
                        }

                    }

                }
            }
        }
    }

    private void UpdateEventLabel()
    {
        if (m_CashItemEvent != null)
        {
            for (int i = 0; i < m_CashItemEvent.Length; ++i)
            {
                for (int j = 0; j < m_ShopCategory.Length; ++j)
                {
                    // Event labels are indexed by category id, not by tab index, so categories at
                    // or above the label count, or equal to -1, have no label.
                    if (m_ShopCategory[j] < m_EventLabel.Length && m_ShopCategory[j] != -1)
                    {
                        // 카테고리가 같으면
                        if (m_ShopCategory[j] == m_CashItemEvent[i].Category)
                        {
                            if (m_CashItemEvent[i].MaxCount > m_CashItemEvent[i].Count)
                            {
                                m_EventLabel[m_ShopCategory[j]].gameObject.SetActive(true);
                                // Example text: the comment, a newline, then "2 / 5" for Count 2
                                // of MaxCount 5.
                                m_EventLabel[m_ShopCategory[j]].text = m_CashItemEvent[i].szComment + '\n' + m_CashItemEvent[i].Count + " / " + m_CashItemEvent[i].MaxCount;
                            }
                            else
                            {
                                // A used-up event hides its label. If that category is the one on
                                // screen, its cells are refreshed as well.
                                m_EventLabel[m_ShopCategory[j]].gameObject.SetActive(false);

                                if (m_iCategory == m_ShopCategory[j])
                                {
                                    m_Grid.UpdateAllCellData();
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // With no event list, every label is hidden.
            for (int i = 0; i < m_EventLabel.Length; ++i)
            {
                m_EventLabel[i].gameObject.SetActive(false);
            }
        }
    }


    public void onClickWithrowExplain()
    {
        Global.WindowMgr.GetDynamicWindow<CTOSPopupWindow>(EWINDOW_ID.TOSPopupWindow);
    }
}
