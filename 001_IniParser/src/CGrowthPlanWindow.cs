/*
 * Displays one cash-shop package and the cash-attribute achievement steps it grants, and runs its
 * purchase. Activation clears the grid and requests the list for cash shop type PLAIN_FRAME behind
 * a waiting window. LoadCategory(ushort, items) stops that window, keeps the first item in
 * m_ShopItem, looks up its product row in m_ProductData, and fills the price area and the grid.
 * SetPrice, the countdown coroutine and the buy handlers all read those two fields, so they depend
 * on a loaded item. Deactivation sets the cash shop type back to CASH_PACKAGE.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;

public class CGrowthPlanWindow : CWindow
{
    public UIReuseGrid              m_Grid = null;
    public UIButton                 m_BuyBtn = null;
    public UI2DSprite               m_PriteTypeSprite = null;
    public UILabel                  m_ProductionPriceLabel = null;
    public UILabel                  m_PriceLabel = null;
    public UILabel                  m_LifeTimeLabel = null;
    public UISprite                 m_SaleSprite = null;    

    /// <summary>
    /// The first entry of the last list passed to LoadCategory. The countdown coroutine lowers its
    /// LeftTime and Count when time runs out.
    /// </summary>
    private PacketDataDef.CASHSHOPITEM m_ShopItem;
    /// <summary>
    /// The product table row for m_ShopItem.ProductId. SetPrice and CompleteBuy read Value without
    /// checking, so both need a successful lookup first.
    /// </summary>
    private SCashProduct? m_ProductData;

    /// <summary>
    /// The currency name set by SetPriceInfo and passed into the buy and completion messages. It
    /// keeps its old value when the price lookup fails or the price type has no case.
    /// </summary>
    private string m_szPriceName = string.Empty;
    #region COMMON
    protected override void InitWindow()
    {
        m_Grid.InitData();
    }

    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            Clear();
            SetChatItemList();
        }
        else
        {
            Global.CashShopMgr.ResetCashSHopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE);
        }
    }

    void Clear()
    {
        m_Grid.ClearItem();
        m_BuyBtn.isEnabled = false;
        // Stopping by name only matches a coroutine started with the same string, which is how
        // SetInitTime starts it.
        StopCoroutine("Coroutine_LifeTime");
    }
    #endregion

    #region FUNC
    void SetChatItemList()
    {
        // Started here and stopped by the LoadCategory overload that receives the items.
        Global.WindowMgr.WaitingWindow.Play();

        m_Grid.ClearItem();
        Global.CashShopMgr.SetCashShopType(ECASHSHOP_TYPE.ECASHSHOP_TYPE_PLAIN_FRAME);
        Global.NetworkMgr.ReqCashItemList(
            (ushort)ECASHSHOP_TYPE.ECASHSHOP_TYPE_PLAIN_FRAME, 
            6);
    }

    public void LoadCategory()
    {
        Clear();
        SetChatItemList();
    }

    public void LoadCategory(ushort Category, PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        if (null == CashItem)
        {
            m_BuyBtn.isEnabled = false;
            return;
        }
        // An empty list returns with the waiting window stopped, leaving the grid and button as
        // Clear set them.
        if (null == CashItem || 0 == CashItem.Length) //캐쉬상품이 없으면..
            return;

        // Only the first item is used. Without a product row the price area is not refreshed, but
        // the achievement grid is still built.
        m_ShopItem = CashItem[0];
        m_ProductData = Global.DataMgr.GetCashProduct(m_ShopItem.ProductId);
        if(m_ProductData.HasValue)
        {
            // A positive Count disables buying. SetPrice can disable the button for other reasons
            // but never enables it.
            if (0 < m_ShopItem.Count) //한정구매상품이면
            {
                m_BuyBtn.isEnabled = false;
            }
            else
            {
                m_BuyBtn.isEnabled = true;
            }

            SetPrice();
        }
        //목표달성기라....;;
        AddCashAchieveList();
    }
    /// <summary>
    /// Re-reads the hero's achieve record for each cell that has both a definition and a process
    /// step, then redraws all cells.
    /// </summary>
    public void UpdateCashAchieveList()
    {
        for (int i = 0; i < m_Grid.MaxCellData; ++i)
        {
            CAchieveCashListData pData = m_Grid.GetCellData(i) as CAchieveCashListData;
            if (null != pData.m_AchieveDef)
            {
                if (null != pData.m_AchieveProcess)
                {
                    pData.m_AchieveInfo = Global.AchieveMgr.GetAchieve(pData.m_AchieveDef.Value.Id);
                }
            }
        }

        m_Grid.UpdateAllCellData();
    }
    /// <summary>
    /// Rebuilds the grid from cash-attribute achievements whose Id appears as an ACHIEVE-type entry
    /// in this product's item list. It adds one row per process step, holding that step's rewards,
    /// the hero's record and the step before it.
    /// </summary>
    private void AddCashAchieveList()
    {
        m_Grid.ClearItem();

        List<SAchieveDEF> AchieveDefList = Global.DataMgr.GetAchieveDataByAttrib((uint)EACHIEVE_ATTRIB.EACHIEVE_ATTRIB_CASH);
        List<SCashProductitemList> ItemList = Global.DataMgr.GetCashProductItemList(m_ShopItem.ProductId);

        // If either list is missing, the grid stays empty because it was cleared above.
        if (null == AchieveDefList) return;
        if (null == ItemList) return;

        int GotoIndex = 0;
        for (int i = 0; i < AchieveDefList.Count; i++)
        {
            bool bViewItem = false;
            for (int j = 0; j < ItemList.Count; j++)
            {
                if ((int)EPROPERTY_TYPE.EPROPERTY_TYPE_ACHIEVE == ItemList[j].Type)
                {
                    if (AchieveDefList[i].Id == ItemList[j].Id)
                        bViewItem = true;
                }
            }
            if (false == bViewItem) continue;

            List<SAchieveProcess> AchieveProgressList = Global.DataMgr.GetAchieveProcessList(AchieveDefList[i].ProcessId);
            if (null == AchieveProgressList) continue;

            for (int j = 0; j < AchieveProgressList.Count; j++)
            {
                CAchieveCashListData pListData = new CAchieveCashListData();
                pListData.m_AchieveDef = AchieveDefList[i];
                pListData.m_AchieveProcess = AchieveProgressList[j];
                pListData.m_AchieveReward = Global.DataMgr.GetAchieveRewardList(AchieveProgressList[j].ProcessId);
                pListData.m_AchieveInfo = Global.AchieveMgr.GetAchieve(AchieveDefList[i].Id);
                pListData.m_iBeforeId = Global.DataMgr.GetBeforeAchieveProcessId(AchieveProgressList[j].ProcessId);
                pListData.m_bAheadState = (0 < m_ShopItem.Count) ? true : false;     //선수령 했는지 체크
                // GotoIndex takes the step index j, counted within its own achievement, of the
                // last row where the hero's record sits on the preceding step and its Progress
                // already reaches this step's, e.g. step Progress 10 against record Progress 12.
                if (pListData.m_bAheadState && pListData.m_AchieveInfo.HasValue)
                {
                    // m_AchieveInfo.Value is read here only when the hero has a record.
                    if (pListData.m_iBeforeId == pListData.m_AchieveInfo.Value.ProcessId)
                    {
                        if(pListData.m_AchieveProcess.Value.Progress <= pListData.m_AchieveInfo.Value.Progress)
                            GotoIndex = j;
                    }
                }
                m_Grid.AddItem(pListData);
            }            
        }

        m_Grid.UpdateAllCellData();

        // Scrolling only runs when at least one row was added.
        if(0 < m_Grid.MaxCellData)
        {
            m_Grid.SetPostion(GotoIndex);
        }
    }

    /// <summary>
    /// The badge is hidden first, so a product without a positive DiscountImageId clears any badge
    /// left from before.
    /// </summary>
    private void SetSaleState()
    {
        m_SaleSprite.gameObject.SetActive(false);

        if (m_ProductData.HasValue)
        {
            if (0 < m_ProductData.Value.DiscountImageId)
            {
                m_SaleSprite.gameObject.SetActive(true);
                Global.DataMgr.SetAtlasSprite(m_ProductData.Value.DiscountImageId, m_SaleSprite);
            }
        }
    }

    /// <summary>
    /// Shows the price parts, stops any countdown and applies sale and price info. It may then
    /// override that: a reached purchase limit hides the price, and a timed limited product starts
    /// the countdown.
    /// </summary>
    private void SetPrice()
    {
        m_PriceLabel.gameObject.SetActive(true);
        m_PriteTypeSprite.gameObject.SetActive(true);
        m_ProductionPriceLabel.gameObject.SetActive(true);

        StopCoroutine("Coroutine_LifeTime");

        SetSaleState();
        SetPriceInfo();

        //상품마감 / 구매횟수0이면...
        if (m_ShopItem.Count >= m_ProductData.Value.LimitCount && 0 != (m_ProductData.Value.Attrib & ((uint)ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_LIMITED)) ||
            (0 != (m_ProductData.Value.Attrib & ((uint)ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_LIMITED))) && m_ShopItem.Count >= m_ProductData.Value.LimitCount)
        {
            m_BuyBtn.isEnabled = false;
            m_LifeTimeLabel.gameObject.SetActive(true);
            m_LifeTimeLabel.text = Global.DataMgr.GetInterFaceText(340);
            m_PriceLabel.gameObject.SetActive(false);
            m_PriteTypeSprite.gameObject.SetActive(false);
            m_ProductionPriceLabel.gameObject.SetActive(false);
        }
        else if (0 < m_ShopItem.LeftTime) //판매기간 잔여시간..
        {
            // Reached with a positive LeftTime. The countdown starts only when LimitCount is
            // nonzero and already reached, which after the first branch means the LIMITED bit is
            // clear.
            if (0 != m_ProductData.Value.LimitCount)//한정구매 상품이면..
            {
                if (m_ShopItem.Count >= m_ProductData.Value.LimitCount)
                {
                    SetInitTime();
                }
            }
        }
    }

    private void SetInitTime()
    {
        m_LifeTimeLabel.gameObject.SetActive(true);
        m_PriteTypeSprite.gameObject.SetActive(false);
        m_PriceLabel.gameObject.SetActive(false);

        StartCoroutine("Coroutine_LifeTime");
    }

    private void SetPriceInfo()
    {
        m_LifeTimeLabel.gameObject.SetActive(false);
        m_PriteTypeSprite.gameObject.SetActive(true);
        m_PriceLabel.gameObject.SetActive(true);
        
        // The icon and currency name come from the booty, item or point table by PriceId. Cash has
        // no id, so it uses fixed sprite 282 and interface text 49. Other price types change
        // neither.
        switch ((EPROPERTY_TYPE)m_ShopItem.PriceType)
        {
            case EPROPERTY_TYPE.VIRTUALITEM:
                {
                    SBootyDEF? bootyDef = Global.DataMgr.GetBootyDef(m_ShopItem.PriceId);
                    if (bootyDef.HasValue)
                    {
                        Global.DataMgr.SetAtlasSprite2D(bootyDef.Value.IconId, m_PriteTypeSprite);
                        m_szPriceName = Global.DataMgr.GetNameText(bootyDef.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    SItemDEF? itemDef = Global.DataMgr.GetItemDef(m_ShopItem.PriceId);
                    if (itemDef.HasValue)
                    {
                        Global.DataMgr.SetAtlasSprite2D(itemDef.Value.IconId, m_PriteTypeSprite);
                        m_szPriceName = Global.DataMgr.GetNameText(itemDef.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                {
                    SPointDEF? pointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_ShopItem.PriceId);
                    if (pointDef.HasValue)
                    {
                        Global.DataMgr.SetAtlasSprite2D(pointDef.Value.IconId, m_PriteTypeSprite);
                        m_szPriceName = Global.DataMgr.GetGameText(pointDef.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_CASH:        //캐쉬는 ID가 없다.
                {  //유료캐쉬
                    Global.DataMgr.SetAtlasSprite2D(282, m_PriteTypeSprite);
                    m_szPriceName = Global.DataMgr.GetInterFaceText(49);
                }
                break;
        }

        // n0 adds group separators and no decimals under the current culture, e.g. 12345 becomes
        // 12,345 with an English culture.
        m_PriceLabel.text = string.Format("{0:n0}", m_ShopItem.Price);

        if (0 == m_ProductData.Value.ProductionCost)
        {
            m_ProductionPriceLabel.gameObject.SetActive(false);
        }
        else
        {
            m_ProductionPriceLabel.gameObject.SetActive(true);
            m_ProductionPriceLabel.text = string.Format("{0:n0}", m_ProductData.Value.ProductionCost);
        }
    }
    #endregion
    #region LIFE_TIME
    /// <summary>
    /// Counts down from m_ShopItem.LeftTime once a second. Each tick recomputes the remaining time
    /// against the start time instead of decrementing, so late frames do not add drift.
    /// </summary>
    IEnumerator Coroutine_LifeTime()
    {
        StringBuilder SB = new StringBuilder();
        int iLifeTime = (int)Time.time;
        WaitForSeconds Wait = new WaitForSeconds(1);

        while (true)
        {
            // E.g. started at Time.time 100.4 (iLifeTime 100) with LeftTime 3600, at 160.7 this
            // gives 3539.3, truncated to 3539. Negative results clamp to 0.
            int LTime = (int)(iLifeTime + (long)m_ShopItem.LeftTime - Time.time);
            if (0 >= LTime)
                LTime = 0;

            TimeSpan TS = System.TimeSpan.FromSeconds(LTime);

            int d = TS.Days;
            int h = TS.Hours;
            int m = TS.Minutes;
            int s = TS.Seconds;

            SB.Clear();
            SB.Append(Global.DataMgr.GetInterFaceText(118));
            SB.Append(": ");
            // Only the two largest units are shown, picked by the first nonzero of days, hours and
            // minutes. For 3539 seconds, text 327 gets 58 and 59.
            if (0 != d)
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(325), d, h);
            else if (0 != h)
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(326), h, m);
            else if (0 != m)
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(327), m, s);
            else
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(323), s);

            m_LifeTimeLabel.text = SB.ToString();

            // At zero the item's time is cleared and Count lowered. SetPrice then re-evaluates the
            // price area with those values before the loop ends.
            if (0 == LTime)
            {
                m_ShopItem.LeftTime = 0;

                --m_ShopItem.Count;

                SetPrice();

                break;
            }

            yield return Wait;
        }
    }

    #endregion
    #region BUY_EVENT
    public void OnbuyBtnClick()
    {
        if (!m_ProductData.HasValue) return;

        string szPoacuctName = Global.DataMgr.GetNameText(m_ProductData.Value.NameId);
        string msg = Global.CashShopMgr.GetBuyMsg(m_ShopItem.PriceType, m_ShopItem.Price, m_szPriceName, szPoacuctName,0);
        // Non-withdrawable products paid in cash get interface text 12130 on a second line.
        if(0 != (m_ProductData.Value.Attrib & (uint)ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_NOWITHDRAW) && (int)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH == m_ShopItem.PriceType)
        {
            msg = string.Format("{0}\n{1}", msg, Global.DataMgr.GetInterFaceText(12130));
        }
        
        // Nothing is sent unless the box returns true. Cash goes through the IAP payload request
        // with szCode; other price types go through the server buy request.
        Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.YES_NO, this, new MsgBoxEvent(delegate(bool bResult) { if (bResult)
        {
            Global.WindowMgr.WaitingWindow.Play();
            if ((int)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH == m_ShopItem.PriceType)
            {
                Global.WindowMgr.WaitingWindow.Play();
                Global.IAPManager.ReqPaymentPayload(m_ShopItem.szCode, m_ShopItem.ProductId);
            }
            else
            {
                Global.WindowMgr.WaitingWindow.Play();
                Global.NetworkMgr.ReqBuyCashItem(m_ShopItem.ProductId);
            }
        } }));
    }

    /// <summary>
    /// Needs m_ProductData to have a value. After the completion message it requests the list
    /// again, so the shown item is reloaded.
    /// </summary>
    public void CompleteBuy()
    {
        string szPoacuctName = Global.DataMgr.GetNameText(m_ProductData.Value.NameId);
        Global.CashShopMgr.GetCompleteBuy(m_ShopItem.Price, 0, szPoacuctName, m_szPriceName, (short)m_ShopItem.PriceType, this);
        //실시간 데이터..
        SetChatItemList();
    }
    #endregion
}
