/*
 * Shows one cash-shop product cell inside a CMounthPayWindow and handles its purchase button.
 * LoadCategory binds a server shop record and its product definition; SetPrice, which runs on load
 * and from UpdateCellInfo, redraws the sale badge, the price or VIP view, the sold-out view and
 * the refill countdown. The button checks inventory space, then asks for confirmation before
 * starting an in-app payment or a network buy and reporting the purchase to the window.
 * m_ShopItemInfo is a local copy whose Count is changed by IncreasedShopItemCnt and by the
 * countdown coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class CMounthPayInfo : MonoBehaviour
{
    public UILabel m_TitleLabel;
    public UIButton m_Btn;
    public UI2DSprite m_PriceSprite;
    public UILabel m_PriceLabel;
    public UILabel m_ProductionPriceLabel;
    public UILabel m_CompleteLabel;
    public UILabel m_LifeTimeLabel;
    public UISprite m_SaleSprite;
    public UILabel m_DailyGetInfoLabel;
        
    /// <summary>
    /// A local copy; its Count and LeftTime change here without going back to the server record.
    /// </summary>
    PacketDataDef.CASHSHOPITEM m_ShopItemInfo;
    /// <summary>
    /// Stays null if LoadCategory finds no product, and most methods check it first.
    /// </summary>
    SCashProduct? m_ProductDef = null;
    /// <summary>
    /// Set by SetPriceType and later used in the buy message and passed to the window.
    /// </summary>
    string m_szPriceName = string.Empty;
    CMounthPayWindow m_Win;
    EVIP_TYPE m_eVipType;
    /// <summary>
    /// Time.time in whole seconds when LoadCategory ran; the shop record's LeftTime is counted from
    /// this moment.
    /// </summary>
    int m_iLifeTime;

    /// <summary>
    /// Returns 0 when no product definition is bound.
    /// </summary>
    public ushort GetProductId
    {
        get
        {
            if (!m_ProductDef.HasValue)
                return 0;
            return m_ProductDef.Value.Id;
        }
    }

    public SCashProduct? ProductData
    {
        get { return m_ProductDef; }
    }

    public uint BuyCnt
    {
        get { return m_ShopItemInfo.Count; }
    }

    void Init()
    {
        m_PriceLabel.text = null;
    }

    /// <summary>
    /// Changes only the local count; UpdateCellInfo must then be called for the cell to redraw.
    /// </summary>
    public void IncreasedShopItemCnt()
    {
        m_ShopItemInfo.Count++;
    }

    /// <summary>
    /// Returns false when the product is unknown, in which case nothing else is stored, or when its
    /// LimitCount is 0; the cell is still drawn in the second case.
    /// </summary>
    public bool LoadCategory(PacketDataDef.CASHSHOPITEM ShopInfo, CMounthPayWindow Win, EVIP_TYPE eVipType)
    {
        m_ProductDef = Global.DataMgr.GetCashProduct(ShopInfo.ProductId);
        // m_ProductDef has already been overwritten, so a failed lookup also clears any earlier
        // definition.
        if (m_ProductDef == null)
            return false;

        m_ShopItemInfo = ShopInfo;
        m_Win = Win;
        m_eVipType = eVipType;
        m_iLifeTime = (int)Time.time;

        m_TitleLabel.text = Global.DataMgr.GetNameText(m_ProductDef.Value.NameId);
        SetPrice();
        return m_ProductDef.Value.LimitCount == 0 ? false : true;
    }

    public void UpdateCellInfo()
    {
        SetPrice();
    }

    void SetPrice()
    {
        if (m_ProductDef == null)
            return;

        // The name must match the string passed to StartCoroutine in SetInitTime, so that a redraw
        // never leaves two countdowns running.
        StopCoroutine("Coroutine_LifeTime");

        SetSaleState();
        SetPriceInfo();

        m_LifeTimeLabel.text = string.Empty;
        m_DailyGetInfoLabel.gameObject.SetActive(false);

        // && binds tighter than ||, so the product counts as sold out when it is LIMITED and Count
        // has reached LimitCount, or when InitTime is 0 with a positive LimitCount that Count has
        // reached; for example, LimitCount 1, Count 1 and InitTime 0 is sold out even without the
        // LIMITED attribute.
        if ((m_ProductDef.Value.Attrib & (uint)ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_LIMITED) != 0 &&
            m_ShopItemInfo.Count >= m_ProductDef.Value.LimitCount ||
            m_ProductDef.Value.InitTime == 0 && 0 < m_ProductDef.Value.LimitCount && m_ShopItemInfo.Count >= m_ProductDef.Value.LimitCount)
        {
            SetCompleteBuy();
        }
        else
        {
            // Otherwise, a reached limit with refill time left disables the button and starts the
            // countdown.
            if (0 < m_ShopItemInfo.LeftTime)
            {                
                if (m_ProductDef.Value.LimitCount != 0)
                {
                    if (m_ShopItemInfo.Count >= m_ProductDef.Value.LimitCount)
                    {
                        m_DailyGetInfoLabel.gameObject.SetActive(true);
                        SetInitTime();
                    }
                }
            }
        }

    }

    void SetSaleState()
    {
        m_SaleSprite.gameObject.SetActive(false);
        if (m_ProductDef != null)
        {
            if (m_ProductDef.Value.DiscountImageId != 0)
            {
                m_SaleSprite.gameObject.SetActive(true);
                Global.DataMgr.SetAtlasSprite(m_ProductDef.Value.DiscountImageId, m_SaleSprite);
            }
        }
    }

    /// <summary>
    /// Shows completion text 340 with the button disabled; the life-time label is active but
    /// SetPrice has already emptied it.
    /// </summary>
    void SetCompleteBuy()
    {
        m_LifeTimeLabel.gameObject.SetActive(true);

        m_PriceSprite.gameObject.SetActive  ( false );
        m_PriceLabel.gameObject.SetActive   ( false );
        m_ProductionPriceLabel.gameObject.SetActive( false );

        m_Btn.isEnabled = false;

        m_CompleteLabel.gameObject.SetActive(true);
        m_CompleteLabel.text = Global.DataMgr.GetInterFaceText(340);            
    }

    void SetInitTime()
    {
        m_LifeTimeLabel.gameObject.SetActive( true );
        m_Btn.isEnabled = false ;

        StartCoroutine("Coroutine_LifeTime");
    }

    /// <summary>
    /// The VIP check chooses between the VIP view and the normal price view.
    /// </summary>
    void SetPriceInfo()
    {
        m_LifeTimeLabel.gameObject.SetActive( false );

        m_PriceSprite.gameObject.SetActive( true );
        m_PriceLabel.gameObject.SetActive ( true );        

        if (Global.VipMgr.IsVip())
        {
            SetVIP();
        }
        else
        {
            SetPriceType();
        }
    }

    /// <summary>
    /// The cell changes only if item 31 is found; the text is 8700 when this cell's VIP type equals
    /// the current one and 8701 otherwise.
    /// </summary>
    void SetVIP()
    {
        CItem vip = Global.ItemMgr.FindItem( 31 );
        if (vip != null)
        {
            m_Btn.isEnabled = false;
            m_PriceSprite.gameObject.SetActive( false );
            m_PriceLabel.gameObject.SetActive ( false );
            m_ProductionPriceLabel.gameObject.SetActive( false );

            if (m_eVipType == Global.VipMgr.GetVipType())
            {
                m_CompleteLabel.gameObject.SetActive(true);
                m_CompleteLabel.text = Global.DataMgr.GetInterFaceText( 8700 );
            }
            else
            {
                m_CompleteLabel.gameObject.SetActive(true);
                m_CompleteLabel.text = Global.DataMgr.GetInterFaceText(8701);
            }
        }
    }

    /// <summary>
    /// Enables the button and sets the icon, amount and price name for the price type; an unmatched
    /// type leaves the earlier icon and name in place.
    /// </summary>
    void SetPriceType()
    {
        m_Btn.isEnabled = true;

        switch ((EPROPERTY_TYPE)m_ShopItemInfo.PriceType)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                SBootyDEF? Booty = Global.DataMgr.GetBootyDef(m_ShopItemInfo.PriceId);
                if (Booty != null)
                {
                    Global.DataMgr.SetAtlasSprite2D(Booty.Value.IconId, m_PriceSprite, true);
                    m_PriceLabel.text = string.Format("{0:n0}", m_ShopItemInfo.Price);
                    m_szPriceName = Global.DataMgr.GetNameText(Booty.Value.NameId);
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                SItemDEF? Item = Global.DataMgr.GetItemDef(m_ShopItemInfo.PriceId);
                if (Item != null)
                { 
                    Global.DataMgr.SetAtlasSprite2D(Item.Value.IconId, m_PriceSprite, true);
                    m_PriceLabel.text = string.Format("{0:n0}", m_ShopItemInfo.Price);
                    m_szPriceName = Global.DataMgr.GetNameText(Item.Value.NameId);
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                SPointDEF? Point = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_ShopItemInfo.PriceId);
                if (Point != null)
                { 
                    Global.DataMgr.SetAtlasSprite2D(Point.Value.IconId, m_PriceSprite, true);
                    m_PriceLabel.text = string.Format("{0:n0}", m_ShopItemInfo.Price);
                    m_szPriceName = Global.DataMgr.GetNameText(Point.Value.NameId);
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_CASH:
                Global.DataMgr.SetAtlasSprite2D(282, m_PriceSprite, true);                
                m_PriceLabel.text = string.Format("{0:n0}", m_ShopItemInfo.Price);
                m_szPriceName = Global.DataMgr.GetInterFaceText( 49 );
                break;
        }

        // {0:n0} adds group separators, so 12000 appears as 12,000 under a comma-grouping culture.
        if (m_ProductDef.Value.ProductionCost == 0)
        {
            m_ProductionPriceLabel.gameObject.SetActive(false);
        }
        else
        {
            m_ProductionPriceLabel.text = string.Format("{0:n0}", m_ProductDef.Value.ProductionCost);
        }
    }

    public void OnBtnPayMounth()
    {
        // The window is needed as the owner of the message box and for the purchase report.
        if (null == m_Win) return;
        if (true != m_Win.IsActive()) return;

        if (!m_ProductDef.HasValue)
            return;

        if (CheckInven() == false)
            return;

        string szName = Global.DataMgr.GetNameText(m_ProductDef.Value.NameId);

        string szComment = Global.CashShopMgr.GetBuyMsg(m_ShopItemInfo.PriceType, m_ShopItemInfo.Price, m_szPriceName, szName, 0);
        if (((uint)m_ProductDef.Value.Attrib & ( uint )ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_NOWITHDRAW ) == ( uint )ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_NOWITHDRAW
            && m_ShopItemInfo.PriceType == (int)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH )
        {
            szComment = string.Format( "{0}\n{1}", szComment, Global.DataMgr.GetInterFaceText( 12130 ) );
        }

        Global.WindowMgr.CreateMsgBox(szComment, EMSG_BOX_STYLE.YES_NO, m_Win, (bool bResult) =>
        {
            if (bResult)
            {
                // Cash prices go through the in-app payment request; other prices show the waiting
                // window and send a buy request.
                if (m_ShopItemInfo.PriceType == (int)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH)
                {
                    Global.IAPManager.ReqPaymentPayload(m_ShopItemInfo.szCode, m_ShopItemInfo.ProductId);
                }
                else
                {
                    Global.WindowMgr.WaitingWindow.Play(true, true);
                    Global.NetworkMgr.ReqBuyCashItem(m_ShopItemInfo.ProductId);
                }

                // The window is checked again because the answer arrives later, when the window
                // may have closed.
                if (null != m_Win && m_Win.IsActive() )
                {
                    m_Win.SetBuyCashShopInfo(m_ShopItemInfo.ProductId, m_ShopItemInfo.Price, szName, m_szPriceName,
                                             (short)m_ShopItemInfo.PriceType);
                }
            }
        });
    }

    /// <summary>
    /// Counts the item entries (Type 0) for which FindEmptySlotPos returns 132, and fails if there
    /// are more of them than EmptySlotCount; for example, 3 such entries with 2 empty slots shows
    /// error 1603 and blocks the purchase.
    /// </summary>
    private bool CheckInven()
    {
        ushort nAddInvenCount = 0;
        List<SCashProductitemList> CPList = Global.DataMgr.GetCashProductItemList(m_ProductDef.Value.Id);
        for (int i = 0; i < CPList.Count; ++i)
        {
            var CPData = CPList[i];

            if (CPData.Type == 0) // 아이템
            {
                ushort FindIndex = Global.ItemMgr.FindEmptySlotPos(CPData.Id, CPData.Amount);
                if (FindIndex == 132)
                    ++nAddInvenCount;
            }
        }

        if (nAddInvenCount > Global.ItemMgr.EmptySlotCount())
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)(-1603))));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Once a second it computes the time left as m_iLifeTime + LeftTime − Time.time, clamped at 0,
    /// and shows it with the format for its largest nonzero unit; for example, 100 + 3700 − 200 =
    /// 3600 seconds uses text 326 with 1 hour and 0 minutes.
    /// </summary>
    IEnumerator Coroutine_LifeTime()
    {
        StringBuilder SB = new StringBuilder();
        WaitForSeconds Wait = new WaitForSeconds(1.0f);

        while( true )
        {
            // The sum is widened to long before the float subtraction and then truncated back to
            // whole seconds.
            int LTime = ( int )(( m_iLifeTime + ( long )m_ShopItemInfo.LeftTime ) - Time.time);
            if( LTime <= 0 ) LTime = 0;

            TimeSpan TS = TimeSpan.FromSeconds(LTime);

            int nDay    = TS.Days;
            int nHour   = TS.Hours;
            int nMinute = TS.Minutes;
            int nSecond = TS.Seconds;

            SB.Clear();

            /// ALGO( 12 ) - 리필 시간까지 남은 시간을 표시한다.
            SB.Append( Global.DataMgr.GetInterFaceText(118) );
            SB.Append( "\n" );
            if( 0 != nDay )         SB.AppendFormat( Global.DataMgr.GetInterFaceText( 325 ), nDay, nHour );
            else if( 0 != nHour )   SB.AppendFormat( Global.DataMgr.GetInterFaceText( 326 ), nHour, nMinute );
            else if( 0 != nMinute ) SB.AppendFormat( Global.DataMgr.GetInterFaceText( 327 ), nMinute, nSecond );
            else                    SB.AppendFormat( Global.DataMgr.GetInterFaceText( 323 ), nSecond );

            m_LifeTimeLabel.text = SB.ToString();

            // At zero the refill is applied locally: LeftTime is cleared and Count drops by one
            // (Count 1 with LimitCount 1 becomes 0), so SetPrice redraws the cell as buyable.
            if( LTime == 0 )
            {
                m_ShopItemInfo.LeftTime = 0;
                m_ShopItemInfo.Count--;
                SetPrice();
                break;
            }

            yield return Wait;
        }
    }
}
