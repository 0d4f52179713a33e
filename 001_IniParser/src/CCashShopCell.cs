/*
 * Drives one reusable scroll-view cell of the cash shop. UpdateData takes a CCashShopCellData
 * whose m_Product list holds one or more purchasable variants, and a slider lets the player pick
 * among them by setting m_iProductIdx. Every refresh runs the same chain of background, icon,
 * slider, price and text setters against the variant at m_iProductIdx, and SetText ends by
 * refreshing the amount labels. SetPrice picks one of three states: sold out, waiting on a
 * purchase-limit timer, or buyable. The timer state runs a once-a-second coroutine that counts
 * down from the Time.time snapshot in m_iLifeTime and calls SetPrice again at zero. A buy click
 * checks inventory room, opens a confirmation box matched to the price type and sends the purchase
 * only on a yes, and UpdateCashItemInfo then records the purchase on the matching variant and
 * redraws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CCashShopCell : UIReuseScrollViewCell
{
    public UIButton m_Btn;
    public UILabel m_NameLabel;
    public UILabel m_RiceLabel;
    public UILabel m_ToolTipLabel;
    public UILabel m_AmountCntLabel;
    public UILabel m_BeforeAmountCntLabel;
    public UILabel m_EventAmountCntLabel;
    public UILabel m_LifeTimeLabel;
    public UISprite m_Back;
    public UI2DSprite m_IconSprite;
    public UI2DSprite m_PriceTypeSprite;
    public UISlider m_CountSlider;

    /// <summary>
    /// Slider distance between neighbouring variants, 1/(Count-1); with 3 variants it is 0.5. It is
    /// set only when the slider is shown.
    /// </summary>
    private float m_fSectionValue;
    /// <summary>
    /// Half of m_fSectionValue; OnMoveSlider uses it to round a slider position up to the next
    /// variant once it passes the midpoint.
    /// </summary>
    private float m_fInterpolationValue;
    /// <summary>
    /// Index into m_Data.m_Product of the variant every setter reads; UpdateData resets it to 0 and
    /// OnMoveSlider changes it.
    /// </summary>
    private int m_iProductIdx;
    private CCashShopCellData m_Data;

    /// <summary>
    /// Display name of the currency last resolved by SetPriceInfo; it goes into the buy message and
    /// purchase record, and keeps its earlier value when the price definition lookup finds nothing.
    /// </summary>
    private string m_szPriceName = string.Empty;
    /// <summary>
    /// Time.time, in whole seconds, at which the current countdown started; Coroutine_LifeTime adds
    /// ShopItem.LeftTime to it to get the end time.
    /// </summary>
    private int m_iLifeTime = 0;

    /// <summary>
    /// Any early return below leaves the cell's widgets showing what they showed before, since
    /// nothing is reset first.
    /// </summary>
    public override  void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CCashShopCellData;

        if( null == m_Data )
        {
            return;
        }

        if( null == m_Data.m_Product )
        {
            return;
        }

        if( m_Data.m_Product.Count == 0 )
        {
            return;
        }

        // A freshly bound cell starts on the first variant, matching the slider value of 0 that
        // SetSlider sets.
        m_iProductIdx = 0 ;

        // Starts the countdown reference now, so a LeftTime that came with the data is counted
        // from the moment the cell is bound.
        m_iLifeTime = (int)Time.time;

        // SetText calls SetAmount, and SetPrice must have run before a buy click so that
        // m_szPriceName is filled.
        SetBackGroundImage();

        SetIconImage();

        SetSlider();

        SetPrice();
        
        SetText() ;
    }

    void SetBackGroundImage()
    {
        Global.DataMgr.SetAtlasSprite( m_Data.m_Product[m_iProductIdx].ProductData.Value.BackGroundId, m_Back );
    }

    void SetIconImage()
    {
        // Width and height are cast from the product data, so each variant sizes its own icon.
        m_IconSprite.width      = (int)m_Data.m_Product[m_iProductIdx].ProductData.Value.IconWidth;
        m_IconSprite.height     = (int)m_Data.m_Product[m_iProductIdx].ProductData.Value.IconHeight;

        Global.DataMgr.SetAtlasSprite2D( m_Data.m_Product[m_iProductIdx].ProductData.Value.AtlasId, m_IconSprite, true );
    }

    void SetSlider()
    {
        // With only one variant there is nothing to choose, so the slider is hidden and the
        // section values are not computed.
        m_CountSlider.gameObject.SetActive( m_Data.m_Product.Count > 1 ? true : false );
        if( m_CountSlider.gameObject.activeSelf )
        {
            m_CountSlider.value         = 0.0f;
            // One step per variant makes the slider snap to positions i/(Count-1), which
            // OnMoveSlider maps back to indices.
            m_CountSlider.numberOfSteps = m_Data.m_Product.Count;
            
            SetScrollValue();
        }
    }
    
    void SetScrollValue()
    {
        // Count is at least 2 here because SetSlider only calls this when the slider is active, so
        // the divisor is never zero. Example: 4 variants give 1/3, about 0.333, and a midpoint
        // offset of about 0.167.
        m_fSectionValue         = 1f/(m_Data.m_Product.Count - 1 );
        m_fInterpolationValue   = m_fSectionValue / 2 ;
    }

    void SetPrice()
    {
        // Any countdown from an earlier state is stopped first so at most one runs; the string
        // overload matches the way SetInitTime starts it by name.
        StopCoroutine( "Coroutine_LifeTime" );

        // Sold out when the 4u flag in Attrib is set and Count has reached LimitCount, or when
        // InitTime is 0, LimitCount is positive and Count has reached it. Example: LimitCount 3,
        // InitTime 0 and Count 3 give sold out; the same values with InitTime 3600 fall through to
        // the timer check.
        if( ((m_Data.m_Product[ m_iProductIdx ].ProductData.Value.Attrib & 4u) != 0 && m_Data.m_Product[m_iProductIdx].ShopItem.Count >= m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount )
            ||(m_Data.m_Product[m_iProductIdx].ProductData.Value.InitTime == 0 && 0 < m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount && m_Data.m_Product[m_iProductIdx].ShopItem.Count >= m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount ))
        {
             SetCompleteBuy();   
        }
        else
        {
            // 구매제한 시간이 있고 구매량이 제한에 달했을때
            if( m_Data.m_Product[m_iProductIdx].ShopItem.LeftTime > 0
                && m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount != 0 
                && m_Data.m_Product[m_iProductIdx].ShopItem.Count >= m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount )
            {
                SetInitTime();
            }
            else
            {
                // Every other case, including LimitCount 0 without the 4u flag, shows the price
                // and enables the button.
                SetPriceInfo();
            }
        }
    }

    /// <summary>
    /// Shows a fixed interface text in place of the price and disables buying; the button stays
    /// disabled until a later SetPrice takes another branch.
    /// </summary>
    void SetCompleteBuy()
    {
        m_LifeTimeLabel.gameObject.SetActive( true );
        m_PriceTypeSprite.gameObject.SetActive( false );
        
        m_RiceLabel.gameObject.SetActive( false );

        m_Btn.isEnabled = false;

        m_LifeTimeLabel.text = Global.DataMgr.GetInterFaceText( 340u );
    }

    /// <summary>
    /// Buying is blocked while the timer runs; the coroutine redraws m_LifeTimeLabel every second
    /// and calls SetPrice again when it reaches zero.
    /// </summary>
    void SetInitTime()
    {
        m_LifeTimeLabel.gameObject.SetActive( true );
        m_PriceTypeSprite.gameObject.SetActive( false );
        
        m_RiceLabel.gameObject.SetActive( false );

        m_Btn.isEnabled = false;

        StartCoroutine( "Coroutine_LifeTime" );
    }

    /// <summary>
    /// Shows the price, enables buying and resolves the currency icon and name from the price type;
    /// a price type not in the switch leaves both the icon and m_szPriceName unchanged.
    /// </summary>
    void SetPriceInfo()
    {
        m_LifeTimeLabel.gameObject.SetActive( false );
        m_PriceTypeSprite.gameObject.SetActive( true );
        
        m_RiceLabel.gameObject.SetActive( true );
        
        m_Btn.isEnabled = true;

        switch( (EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceType )
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                // PriceId is narrowed to ushort for the booty and item lookups and cast to
                // EPOINT_TYPE for points.
                SBootyDEF? kBootyDef = Global.DataMgr.GetBootyDef( (ushort)m_Data.m_Product[m_iProductIdx].ShopItem.PriceId );

                if( kBootyDef != null )
                {
                    Global.DataMgr.SetAtlasSprite2D( kBootyDef.Value.IconId, m_PriceTypeSprite, true );   
                    
                    m_szPriceName = Global.DataMgr.GetNameText( kBootyDef.Value.NameId );
                }

            break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                SItemDEF? kItemDef = Global.DataMgr.GetItemDef( (ushort)m_Data.m_Product[m_iProductIdx].ShopItem.PriceId );
                if( kItemDef != null )
                {
                    Global.DataMgr.SetAtlasSprite2D( kItemDef.Value.IconId, m_PriceTypeSprite, true );
                    m_szPriceName = Global.DataMgr.GetNameText( kItemDef.Value.NameId );
                }

            break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                SPointDEF? kPointDef = Global.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceId );
                if( kPointDef != null )
                {
                    Global.DataMgr.SetAtlasSprite2D( kPointDef.Value.IconId, m_PriceTypeSprite, true );
                    m_szPriceName = Global.DataMgr.GetGameText( kPointDef.Value.NameId );
                }
                
            break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_CASH:
                // Cash prices use a fixed atlas sprite and interface text instead of a definition
                // lookup; OnBuyBtnClick passes the same sprite id to the cash confirmation box.
                Global.DataMgr.SetAtlasSprite2D( 282, m_PriceTypeSprite, true );
                    m_szPriceName = Global.DataMgr.GetInterFaceText( 49u );   
                break;
        }

        // n0 formats with group separators and no decimals, so 12000 becomes 12,000 under a
        // culture that uses commas.
        m_RiceLabel.text = string.Format( "{0:n0}", m_Data.m_Product[m_iProductIdx].ShopItem.Price );

        // When part of a limit is left, the remaining count goes on a second line. Example:
        // LimitCount 5 and Count 2 append text 287 formatted with 3; with LimitCount 0 the
        // condition never holds and only the price shows.
        if( m_Data.m_Product[m_iProductIdx].ShopItem.Count < m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount )
        {
            string szMoney      = m_RiceLabel.text;
            string szUseCount   = string.Format( Global.DataMgr.GetInterFaceText( 287u ), m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount - m_Data.m_Product[m_iProductIdx].ShopItem.Count );

            m_RiceLabel.text = string.Format( "{0}\n{1}", szMoney, szUseCount );
        }
    }

    /// <summary>
    /// The title comes from the product's own NameId when it is nonzero, otherwise from the
    /// definition of the first ProductItemData entry, which must then hold at least one element.
    /// </summary>
    void SetText()
    {
        if( 0 != m_Data.m_Product[m_iProductIdx].ProductData.Value.NameId )
        {
            m_NameLabel.text = Global.DataMgr.GetNameText( m_Data.m_Product[m_iProductIdx].ProductData.Value.NameId );
        }
        else
        {
            // A type outside booty, item and point, or a failed lookup, leaves m_NameLabel with
            // its previous text, and OnBuyBtnClick puts that text into the buy message.
            switch( (EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ProductItemData[0].Type )
            {
                case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                    SBootyDEF? kBootyDef = Global.DataMgr.GetBootyDef( (ushort)m_Data.m_Product[m_iProductIdx].ProductItemData[0].Id );

                    if( kBootyDef != null )
                    {
                        m_NameLabel.text = Global.DataMgr.GetNameText( kBootyDef.Value.NameId );
                    }

                break;

                case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                    SItemDEF? kItemDef = Global.DataMgr.GetItemDef( (ushort)m_Data.m_Product[m_iProductIdx].ProductItemData[0].Id );
                    if( kItemDef != null )
                    {
                        m_NameLabel.text = Global.DataMgr.GetNameText( kItemDef.Value.NameId );
                    }

                break;

                case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                    SPointDEF? kPointDef = Global.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.m_Product[m_iProductIdx].ProductItemData[0].Id );
                    if( kPointDef != null )
                    {
                        m_NameLabel.text = Global.DataMgr.GetGameText( kPointDef.Value.NameId );
                    }
                break;
            }
        }

        m_ToolTipLabel.text = Global.DataMgr.GetGameText( m_Data.m_Product[m_iProductIdx].ProductData.Value.ToolTipId );

        // Amount labels are refreshed inside SetText, so every caller of SetText also refreshes
        // them.
        SetAmount() ;
    }
    
    /// <summary>
    /// Shows the first reward entry's amount, either plain or as a before/after pair when the
    /// window reports a bonus event.
    /// </summary>
    void SetAmount()
    {
        // Without an active window the amount labels are left untouched, not even set to the
        // default.
        if( null == m_Data.m_Win )
        {
            return ;
        }

        if( false == m_Data.m_Win.IsActive() )
        {
            return ;
        }
        
        PacketDataDef.CASHSHOPITEMEVENT? kCashItemEvent = m_Data.m_Win.GetCashItemEvent();
        if( null == kCashItemEvent )
        {
            SetDefaultAmount() ;
            return ;
        }

        if( null == kCashItemEvent )
        {
            SetDefaultAmount() ;
            return ;
        }

        // An event whose Count has reached MaxCount is treated as over, and the plain amount is
        // shown.
        if( kCashItemEvent.Value.MaxCount <= kCashItemEvent.Value.Count)
        {
            SetDefaultAmount() ;
            return ;
        }

        m_AmountCntLabel.gameObject.SetActive( false ) ;
        
        m_BeforeAmountCntLabel.gameObject.SetActive( true ) ;
        m_EventAmountCntLabel.gameObject.SetActive( true ) ;
        
        m_BeforeAmountCntLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 48u ), m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount );
        // Bonus is a multiplier added on top of the base amount. Example: Amount 100 and Bonus 0.5
        // show 100 before and 150 after.
        m_EventAmountCntLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 48u ), (float)m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount + (float)m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount * kCashItemEvent.Value.Bonus ) ;
    }

    /// <summary>
    /// Hides the event pair and shows one amount label, using the same format text 48u on the base
    /// amount.
    /// </summary>
    void SetDefaultAmount()
    {
        m_BeforeAmountCntLabel.gameObject.SetActive( false );
        m_EventAmountCntLabel.gameObject.SetActive( false );

        m_AmountCntLabel.gameObject.SetActive( true );
        m_AmountCntLabel.text = string.Format( Global.DataMgr.GetInterFaceText( 48u ), m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount );
    }

    /// <summary>
    /// Confirms the window is active and the inventory has room, builds the confirmation text, then
    /// shows a box chosen by price type whose answer callback sends the request.
    /// </summary>
    public void OnBuyBtnClick()
    {
        if( null == m_Data.m_Win )
         {
             return ;
         }

        if( null == m_Data.m_Win )
        {
            return ;
        }
         
        if( false == m_Data.m_Win.IsActive() )
        {
            return ;
        }

        // CheckInven shows its own notice on failure, so the click just stops here.
        if( false == CheckInven() )
        {
            return ;
        }

        // May be null; GetBuyMsg receives it as is, so the message can reflect a running bonus
        // event.
        PacketDataDef.CASHSHOPITEMEVENT? kCashItemEvent = m_Data.m_Win.GetCashItemEvent();

        string      szBuyingResult  = string.Empty;
        // Captured now and reused in the purchase record, which therefore holds the base amount of
        // the first reward entry.
        uint        iAmount         = m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount ;

        // Besides returning the message text, GetBuyMsg fills szBuyingResult through out, and that
        // value is later handed to SetBuyCashShopInfo.
        string szMsg = Global.CashShopMgr.GetBuyMsg( m_Data.m_Product[m_iProductIdx].ShopItem.PriceType, 
                                                     m_Data.m_Product[m_iProductIdx].ShopItem.Price, 
                                                     m_szPriceName, 
                                                     m_NameLabel.text, 
                                                     iAmount, 
                                                     out szBuyingResult,
                                                     kCashItemEvent ) ;

        // The callback reads m_Data and m_iProductIdx when the player answers, not when the button
        // was clicked, so it acts on the variant the cell holds at that moment; iAmount and
        // szBuyingResult keep their click-time values.
        System.Action<bool> msgBoxEvent = new System.Action<bool>( (bool bResult) => 
        {
            if( bResult == true)
            {
                Global.WindowMgr.WaitingWindow.Play( true, true );
                // Cash purchases go through the in-app payment request with the shop item's code
                // and ProductId; all other price types are bought with a direct server request by
                // ProductId.
                if( m_Data.m_Product[m_iProductIdx].ShopItem.PriceType == (uint)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH )
                {
                    Global.WindowMgr.WaitingWindow.Play( true, true );
                    Global.IAPManager.ReqPaymentPayload(m_Data.m_Product[ m_iProductIdx].ShopItem.szCode,  m_Data.m_Product[m_iProductIdx].ShopItem.ProductId );
                }
                else
                {
                    Global.WindowMgr.WaitingWindow.Play( true, true );
                    Global.NetworkMgr.ReqBuyCashItem( m_Data.m_Product[m_iProductIdx].ShopItem.ProductId );
                }

                // The window is checked again because it may have closed while the box was open,
                // and the purchase details are recorded only if it is still active.
                if( null != m_Data.m_Win && true == m_Data.m_Win.IsActive() )
                {
                    m_Data.m_Win.SetBuyCashShopInfo( m_Data.m_Product[m_iProductIdx].ProductData.Value.Id, 
                                                     m_Data.m_Product[m_iProductIdx].ShopItem.Price, 
                                                     iAmount, 
                                                     szBuyingResult, 
                                                     m_szPriceName,
                                                     (short)m_Data.m_Product[m_iProductIdx].ShopItem.PriceType ) ;
                }
            }

            return;
        } );

        // Each price type has its own box builder, fed the price id or sprite and the price; a
        // price type outside these four opens no box and so never buys.
        switch( (EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceType )
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                Global.WindowMgr.CreateMsgBoxPointByBooty( null, 
                                                           szMsg, 
                                                           m_Data.m_Product[m_iProductIdx].ShopItem.PriceId, 
                                                           m_Data.m_Product[m_iProductIdx].ShopItem.Price, 
                                                           m_Data.m_Win,
                                                           msgBoxEvent );
            break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                Global.WindowMgr.CreateMsgBoxPointByItem( null, 
                                                          szMsg, 
                                                          m_Data.m_Product[m_iProductIdx].ShopItem.PriceId, 
                                                          m_Data.m_Product[m_iProductIdx].ShopItem.Price, 
                                                          m_Data.m_Win,
                                                          msgBoxEvent );
            break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                Global.WindowMgr.CreateMsgBoxPoint( null, 
                                                    szMsg, 
                                                    (EPOINT_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceId, 
                                                    m_Data.m_Product[m_iProductIdx].ShopItem.Price, 
                                                    m_Data.m_Win,
                                                    msgBoxEvent );
            break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_CASH:

                // For cash products with the 8u flag in Attrib, interface text 12130 is appended
                // as an extra line of the confirmation message.
                if( 0 != (m_Data.m_Product[m_iProductIdx].ProductData.Value.Attrib & 8u) )
                {
                    szMsg = string.Format( "{0}\n{1}", szMsg, Global.DataMgr.GetInterFaceText( 12130 ) );
                }

                Global.WindowMgr.CreateMsgBoxPointByAtlas( null, 
                                                           szMsg, 
                                                           282, 
                                                           m_Data.m_Product[m_iProductIdx].ShopItem.Price, 
                                                           m_Data.m_Win,
                                                           msgBoxEvent );
            break;
        }
    }

    /// <summary>
    /// Searches every variant for the purchased Id, not just the one shown; returns false and
    /// changes nothing when none matches.
    /// </summary>
    public bool UpdateCashItemInfo( ushort Id )
    {
        for( int i = 0; i < m_Data.m_Product.Count; i++ )
        {
            if( m_Data.m_Product[i].ProductData.Value.Id == Id )
            {
                // Count is raised locally, so SetPrice can reach the sold-out or timer state
                // without fresh data.
                m_Data.m_Product[i].ShopItem.Count++ ;

                if( m_Data.m_Product[i].ProductData.Value.LimitCount != 0 )
                {
                    // A limited product with a reset time starts a new countdown of InitTime
                    // seconds from now; for example InitTime 3600 runs the timer text for one
                    // hour. m_iLifeTime is a single snapshot, so this also restarts the reference
                    // for whichever variant is shown.
                    if( m_Data.m_Product[i].ProductData.Value.InitTime != 0 )
                    {
                        m_Data.m_Product[i].ShopItem.LeftTime = m_Data.m_Product[i].ProductData.Value.InitTime ;
                        m_iLifeTime = (int)Time.time;
                    }
                }

                // Redraws the variant at m_iProductIdx, which need not be the one just updated.
                SetBackGroundImage();

                SetIconImage();

                SetSlider();

                SetPrice();

                SetText();

                return true ;
            }
        }

        return false ;
    }

    /// <summary>
    /// Maps the slider value to a variant index by whole sections, rounding up past the
    /// half-section mark. Example with 3 variants (section 0.5, midpoint offset 0.25): 0.6 gives 1
    /// and stays 1 since it is not above 0.75, while 0.9999 gives 1 and rounds up to 2.
    /// </summary>
    public void OnMoveSlider()
    {
        int iUpdateCount = (int)( m_CountSlider.value / m_fSectionValue ) ;
        // The increment below cannot pass Count-1, since that would need a slider value above 1
        // plus half a section.
        if( iUpdateCount < 0 || iUpdateCount >= m_Data.m_Product.Count ) 
        {
            return ;
        }

        if( m_CountSlider.value > iUpdateCount * m_fSectionValue + m_fInterpolationValue )
        {
            ++iUpdateCount ;
        }

        // Only a change of variant redraws. SetSlider is skipped because it would set the slider
        // value back to 0.
        if( m_iProductIdx != iUpdateCount )
        {
            m_iProductIdx = iUpdateCount ;

            SetBackGroundImage();

            SetIconImage();

            SetPrice();

            SetText();
        }
        
    }

    /// <summary>
    /// Checks that the rewards of the shown variant fit in the inventory. Each item-type entry for
    /// which FindEmptySlotPos returns 132 adds one to the slots needed. Example: two such entries
    /// and one empty slot fail, show error text 1603 as a popup and return false.
    /// </summary>
    bool CheckInven()
    {
        int iItemCount = 0 ;

        for( int iArray = 0; iArray < m_Data.m_Product[m_iProductIdx].ProductItemData.Count; iArray++ )
        {
            if( m_Data.m_Product[m_iProductIdx].ProductItemData[iArray].Type == (byte)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM )
            {
                ushort SlotNum = Global.ItemMgr.FindEmptySlotPos( m_Data.m_Product[m_iProductIdx].ProductItemData[iArray].Id, m_Data.m_Product[m_iProductIdx].ProductItemData[iArray].Amount );
                if( SlotNum == 132 )
                {
                    ++iItemCount ;
                }
            } 
        }

        if( iItemCount > Global.ItemMgr.EmptySlotCount() )
        {
            Global.NoticeMgr.AddPopUpNotice( Global.DataMgr.GetErrorText( System.Math.Abs( (short)(-1603) ) ) );
            return false ;
        }

        return true ;
    }

    /// <summary>
    /// Runs once per second while a purchase-limit timer is shown, writing a header line and the
    /// remaining time in the two largest units that apply to m_LifeTimeLabel.
    /// </summary>
    IEnumerator Coroutine_LifeTime()
    {
        // One WaitForSeconds and one StringBuilder are reused across ticks instead of allocating
        // each second.
        WaitForSeconds Wait = new WaitForSeconds( 1.0f );

        System.Text.StringBuilder SB = new System.Text.StringBuilder();

        while( true )
        {
            // End time is the start snapshot plus LeftTime seconds. Example: snapshot 100,
            // LeftTime 3700 and Time.time 160 give 3640 seconds, that is 1 hour 0 minutes 40
            // seconds, so text 326 is formatted with 1 and 0.
            int LeftTime = (int)( m_iLifeTime + m_Data.m_Product[ m_iProductIdx ].ShopItem.LeftTime - Time.time ); 

            // Clamping keeps a late tick from showing negative time and lets the finish branch
            // below fire.
            if( LeftTime <= 0 )
            {
                LeftTime = 0;
            }

             // 시간 갱신 
            System.TimeSpan kTimeSpan = System.TimeSpan.FromSeconds( LeftTime );
            
            int iDay    = kTimeSpan.Days;
            int iHours  = kTimeSpan.Hours; 
            int iMinutes= kTimeSpan.Minutes; 
            int iSeconds= kTimeSpan.Seconds;

            SB.Clear();
            SB.Append( Global.DataMgr.GetInterFaceText( 118u ) );
            SB.Append( "\n" );
            
            // The format is chosen by the largest nonzero unit; the seconds-only form is also used
            // at zero.
            if( 0 != iDay )
            {
                SB.AppendFormat( Global.DataMgr.GetInterFaceText( 325u ), iDay, iHours );
            }
            else if( 0 != iHours )
            {
                SB.AppendFormat( Global.DataMgr.GetInterFaceText( 326u ), iHours, iMinutes );
            }
            else if( 0 != iMinutes )
            {
                SB.AppendFormat( Global.DataMgr.GetInterFaceText( 327u ), iMinutes, iSeconds );
            }
            else
            {
                SB.AppendFormat( Global.DataMgr.GetInterFaceText( 323u ), iSeconds );
            }

            m_LifeTimeLabel.text = SB.ToString();

            // At zero the limit is lifted locally: LeftTime is cleared and Count drops by one, so
            // SetPrice can leave the timer state. SetPrice also stops this coroutine by name, and
            // yield break ends it in any case.
            if( LeftTime == 0 ) 
            {
                if( m_Data.m_Product[ m_iProductIdx ] != null )
                {
                    m_Data.m_Product[ m_iProductIdx ].ShopItem.LeftTime = 0;
                    m_Data.m_Product[ m_iProductIdx ].ShopItem.Count--;
                }
                    
                
                SetPrice();
                yield break;
            }
            yield return Wait;
        }
    }
}
