/*
 * Shows one cash-shop product as a reusable row, with its icon, texts, price, purchase limit and
 * restock countdown, and starts its purchase. UpdateData records the current game time as the
 * countdown base, then runs SetSprite, SetText and SetPrice in that order. SetPrice chooses
 * between a sold-out state, a restock countdown in Coroutine_LifeTime and a remaining-purchases
 * line. OnBuyBtnClick repeats the same limit tests, checks inventory space and asks for
 * confirmation before paying. UpdateCashItemInfo applies a purchase of this product, and
 * m_Data.m_bText keeps the expanded tooltip panel open or closed across rebinding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CPackageCell : UIReuseScrollViewCell
{
    public UIButton         m_Btn                  = null;
    public UISprite         m_BackGround           = null;
    public UI2DSprite       m_IconSprite           = null;
    public UILabel          m_NameLabel            = null;
    public UILabel          m_ToolTipLabel         = null;
    public UILabel          m_ExplainLabel         = null;
    public UILabel          m_LifeTimeLabel        = null;
    public UI2DSprite       m_PriceTypeSprite      = null;
    public UILabel          m_PriceLabel           = null;
    public UILabel          m_ProductionPriceLabel = null;

    public UISprite         m_SaleSprite           = null;

    public GameObject       m_Text                 = null;
    public UILabel          m_TextLabel            = null;

    CPackageCellData        m_Data                 = null;

    /// <summary>
    /// Name of the price currency, set by SetPriceInfo and reused in the buy message and the
    /// purchase report.
    /// </summary>
    string                  m_szPriceName          = string.Empty;
    /// <summary>
    /// Whole seconds of game time when LeftTime was last set; the countdown is this value plus
    /// LeftTime minus the current time.
    /// </summary>
    int                     m_iLifeTime            = 0;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CPackageCellData;
        // Hides an expanded panel left open by the previous product unless the new data wants it
        // open.
        if (m_Text.activeSelf == true && m_Data.m_bText == false)
        {
            m_Text.SetActive(false);
        }
        m_TextLabel.text = string.Empty;
        if (m_Data == null)
        {
            return;
        }
        SCashProduct? kProductData = m_Data.ProductData;
        if (kProductData == null)
        {
            return;
        }
        m_iLifeTime = (int)Time.time;
        SetSprite();
        SetText();
        SetPrice();
    }

    void SetSprite()
    {
        Global.DataMgr.SetAtlasSprite(m_Data.ProductData.Value.BackGroundId, m_BackGround);

        Global.DataMgr.SetAtlasSprite2D(m_Data.ProductData.Value.AtlasId, m_IconSprite, true);
        m_IconSprite.width = (int)m_Data.ProductData.Value.IconWidth;
        m_IconSprite.height = (int)m_Data.ProductData.Value.IconHeight;
    }

    void SetText()
    {
        m_NameLabel.text    = Global.DataMgr.GetNameText(m_Data.ProductData.Value.NameId);
        m_ExplainLabel.text = Global.DataMgr.GetGameText(m_Data.ProductData.Value.ExplainId);
        m_ToolTipLabel.text = Global.DataMgr.GetGameText(m_Data.ProductData.Value.ToolTipId);

        // The tooltip label is cut after the third literal "\n" sequence (two characters, not a
        // newline) and a suffix is added; text with fewer than three is shown whole.
        string ToolTipText = Global.DataMgr.GetGameText(m_Data.ProductData.Value.ToolTipId);
        StringBuilder SB = new StringBuilder();

        int iIndex = 0;
        for (int i = 0; i < 3; ++i)
        {
            int idx = ToolTipText.IndexOf(@"\n", iIndex);
            if (idx >= 0)
            {
                iIndex = idx + 2;
            }
            else
            {
                iIndex = 0;
                break;
            }
        }

        // Example: in "a\nb\nc\nd" the third sequence ends at index 9, so "a\nb\nc\n" is kept and
        // interface text 328 is appended. For "a\nb", iIndex is reset to 0 and the text is shown
        // whole.
        if (iIndex > 0)
        {
            ToolTipText = ToolTipText.Substring(0, iIndex);
            SB.Append(ToolTipText);
            SB.Append(Global.DataMgr.GetInterFaceText(328));
        }
        else
        {
            SB.Append(ToolTipText);
        }
        m_ToolTipLabel.text = SB.ToString();
        
        // The expanded panel gets the uncut tooltip text.
        m_TextLabel.text = Global.DataMgr.GetGameText(m_Data.ProductData.Value.ToolTipId);
        if (m_Text.activeSelf == false && m_Data.m_bText == true)
        {
            m_Data.m_bText = true;
            m_Text.SetActive(true);
        }
    }

    /// <summary>
    /// The sale badge is hidden first and shown with the discount image only when DiscountImageId
    /// is not 0.
    /// </summary>
    void SetSaleState()
    {
        m_SaleSprite.gameObject.SetActive(false);
        {
            SCashProduct? Temp = m_Data.ProductData;
            if(Temp != null)
            {
                if (m_Data.ProductData.Value.DiscountImageId != 0)
                {
                    m_SaleSprite.gameObject.SetActive(true);
                    Global.DataMgr.SetAtlasSprite(m_Data.ProductData.Value.DiscountImageId, m_SaleSprite);
                }
            }
        }
    }

    void SetPrice()
    {
        // Stopped first so a countdown from the previous binding cannot keep writing this row's
        // label.
        StopCoroutine("Coroutine_LifeTime");

        SetSaleState();
        // SetPriceInfo re-enables the button and makes the price icon white, so each branch below
        // starts from the purchasable state.
        SetPriceInfo();

        // && binds before ||. The product is sold out either when InitTime is 0 and Count has
        // reached a LimitCount above 0, or when attribute bit 0x04 is set and Count has reached
        // LimitCount. Example: InitTime 0, LimitCount 2 and Count 2 is sold out.
        if (m_Data.ProductData.Value.InitTime == 0 && (0 < m_Data.ProductData.Value.LimitCount && m_Data.ShopItem.Count >= m_Data.ProductData.Value.LimitCount) || 
            ((m_Data.ProductData.Value.Attrib & 0x04) != 0 &&  m_Data.ShopItem.Count >= m_Data.ProductData.Value.LimitCount))
        {
            SetCompleteBuy();
        }
        else
        {
            // A restocking product that has reached its limit waits out LeftTime with the button
            // disabled.
            if (m_Data.ShopItem.LeftTime > 0 && m_Data.ProductData.Value.LimitCount != 0 && m_Data.ShopItem.Count >= m_Data.ProductData.Value.LimitCount)
            {
                SetInitTime();
            }
            else if (m_Data.ShopItem.Count >= m_Data.ProductData.Value.LimitCount)
            {
                // Reached when Count is at or above LimitCount but neither branch above applied,
                // including LimitCount 0 with Count 0.
                m_LifeTimeLabel.text = Global.DataMgr.GetInterFaceText(341);
            }
        }                
    }

    /// <summary>
    /// Disables the button, grays the price icon and shows interface text 340 as the sold-out
    /// state.
    /// </summary>
    private void SetCompleteBuy()
    {
        m_LifeTimeLabel.gameObject.SetActive(true);
        m_Btn.isEnabled = false;
        m_PriceTypeSprite.color = Color.gray;

        m_LifeTimeLabel.text = Global.DataMgr.GetInterFaceText(340);        
    }

    /// <summary>
    /// The countdown coroutine writes the label text from its first step onward.
    /// </summary>
    private void SetInitTime()
    {
        m_LifeTimeLabel.gameObject.SetActive(true);
        m_Btn.isEnabled = false;
        m_PriceTypeSprite.color = Color.gray;

        StartCoroutine("Coroutine_LifeTime");        
    }

    private void SetPriceInfo()
    {
        m_Btn.isEnabled = true;
        m_PriceTypeSprite.color = Color.white;

        // A missing definition or an unlisted price type leaves the price icon and m_szPriceName
        // from the previous binding.
        switch ((EPROPERTY_TYPE)m_Data.ShopItem.PriceType)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                {
                    SBootyDEF? kBooty = Global.DataMgr.GetBootyDef(m_Data.ShopItem.PriceId);
                    if (null != kBooty)
                    {
                        Global.DataMgr.SetAtlasSprite2D(kBooty.Value.IconId,m_PriceTypeSprite,true);
                        m_szPriceName = Global.DataMgr.GetNameText(kBooty.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    SItemDEF? kItem = Global.DataMgr.GetItemDef(m_Data.ShopItem.PriceId);
                    if (null != kItem)
                    {
                        Global.DataMgr.SetAtlasSprite2D(kItem.Value.IconId, m_PriceTypeSprite, true);
                        m_szPriceName = Global.DataMgr.GetNameText(kItem.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                {
                    SPointDEF? kMoney = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.ShopItem.PriceId);
                    if(null != kMoney)
                    {
                        Global.DataMgr.SetAtlasSprite2D(kMoney.Value.IconId,m_PriceTypeSprite,true);
                        m_szPriceName = Global.DataMgr.GetGameText(kMoney.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_CASH:
                {
                    // Cash prices use a fixed sprite id and interface text instead of a definition
                    // lookup.
                    Global.DataMgr.SetAtlasSprite2D(282, m_PriceTypeSprite, true);
                    m_szPriceName = Global.DataMgr.GetInterFaceText(49);
                }
                break;
        }

        // "{0:n0}" groups thousands and shows no decimals, e.g. 12000 appears as "12,000" under an
        // English culture.
        m_PriceLabel.text = string.Format("{0:n0}",m_Data.ShopItem.Price);
        if (m_Data.ProductData.Value.ProductionCost == 0)
        {
            m_ProductionPriceLabel.gameObject.SetActive(false);
        }
        else
        {
            m_ProductionPriceLabel.gameObject.SetActive(true);
            m_ProductionPriceLabel.text = string.Format("{0:n0}",m_Data.ProductData.Value.ProductionCost);
        }

        // Applies only while purchases remain. The label shows the price over interface text 287
        // with the remaining count; e.g. limit 5 and count 2 give 3. All the branches in SetPrice
        // require Count at or above LimitCount, so none of them overwrite this line.
        if (m_Data.ShopItem.Count < m_Data.ProductData.Value.LimitCount)
        {
            string str1 = m_PriceLabel.text;
            string str2 = string.Format(Global.DataMgr.GetInterFaceText(287), m_Data.ProductData.Value.LimitCount - m_Data.ShopItem.Count);
            m_LifeTimeLabel.text = string.Format("{0}\n{1}", str1, str2);
        }
    }

    public void OnBuyBtnClick()
    {
        if (m_Data == null)
        {
            return;
        }
        SCashProduct? kProduct = m_Data.ProductData;
        if (kProduct == null)
        {
            return;
        }

        // Inventory space is checked before the limit tests.
        if (CheckInven() == false)
        {
            return;
        }

        if (m_Data.ProductData.Value.InitTime == 0 && (0 < m_Data.ProductData.Value.LimitCount && m_Data.ShopItem.Count >= m_Data.ProductData.Value.LimitCount) ||
            ((m_Data.ProductData.Value.Attrib & 0x04) != 0 &&  m_Data.ShopItem.Count >= m_Data.ProductData.Value.LimitCount))
        {
            return;
        }
        else
        {
            // During a restock wait, the purchase is blocked while LeftTime is positive and the
            // limit is reached.
            if (m_Data.ShopItem.LeftTime > 0 && m_Data.ProductData.Value.LimitCount != 0)
            {
                if (m_Data.ShopItem.Count >= m_Data.ProductData.Value.LimitCount)
                {
                    return;
                }
            }
        }                

        string msg = Global.CashShopMgr.GetBuyMsg(m_Data.ShopItem.PriceType, m_Data.ShopItem.Price, m_szPriceName, m_NameLabel.text, 0);
        // When attribute bit 0x08 is set on a cash-priced product, interface text 12130 is
        // appended to the confirmation.
        if((m_Data.ProductData.Value.Attrib & 0x08) != 0 && m_Data.ShopItem.PriceType == (int)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH)
        {
            msg = string.Format("{0}\n{1}", msg, Global.DataMgr.GetInterFaceText(12130));
        }

        Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.YES_NO, m_Data.m_Win,
           delegate(bool bResult)
           {
               if (bResult)
               {
                   // The waiting window is shown first. Cash prices then go through the store
                   // payment request with the shop code, and other prices through a server buy
                   // request.
                   Global.WindowMgr.WaitingWindow.Play(true);
                   if (m_Data.ShopItem.PriceType == (int)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH)
                   {
                       Global.IAPManager.ReqPaymentPayload(m_Data.ShopItem.szCode, m_Data.ShopItem.ProductId);
                   }
                   else
                   {
                       Global.NetworkMgr.ReqBuyCashItem(m_Data.ShopItem.ProductId);
                   }

                   // The owning window receives the purchase details only while it is active.
                   if (null != m_Data.m_Win && m_Data.m_Win.IsActive())
                   {
                       m_Data.m_Win.SetBuyCashShopInfo(m_Data.ProductData.Value.Id, m_Data.ShopItem.Price, m_NameLabel.text, m_szPriceName, (short)m_Data.ShopItem.PriceType);
                   }
               }
           }
        );
    }

    /// <summary>
    /// Applies one purchase of the product with this Id. Count grows even for unlimited products,
    /// but only limited ones are redrawn and return true. A restocking product restarts its wait at
    /// the full InitTime, counted from now.
    /// </summary>
    public bool UpdateCashItemInfo(ushort Id)
    {
        if (m_Data.ProductData.Value.Id == Id)
        {
            m_Data.ShopItem.Count++;
            if ((m_Data.ProductData.Value.LimitCount != 0) && (m_Data.ProductData.Value.InitTime != 0))
            {
                m_Data.ShopItem.LeftTime = m_Data.ProductData.Value.InitTime;
                m_iLifeTime = (int)Time.time;
            }
            if (m_Data.ProductData.Value.LimitCount == 0)
            {
                return false;
            }
            SetSprite();
            SetText();
            SetPrice();
            return true;
        }
        return false;
    }

    IEnumerator Coroutine_LifeTime()
    {
        StringBuilder SB = new StringBuilder();
        WaitForSeconds Wait = new WaitForSeconds(1.0f);

        while (true)
        {
            // Example: base 100, LeftTime 90061 and Time.time 100 give 90061 seconds, which is 1
            // day 1 hour 1 minute 1 second, so format 325 gets day 1 and hour 1.
            int LTime = (int)(m_iLifeTime + m_Data.ShopItem.LeftTime - Time.time);
            if (LTime <= 0)
                LTime = 0;
            TimeSpan TS = TimeSpan.FromSeconds(LTime);
            int iDay = TS.Days;
            int iHour = TS.Hours;
            int iMin = TS.Minutes;
            int iSec = TS.Seconds;

            SB.Clear();
            SB.Append(Global.DataMgr.GetInterFaceText(118));
            SB.Append("\n");
            // Only the two largest units are shown, starting from the first nonzero one; below one
            // minute only the seconds appear.
            if (iDay != 0)
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(325), iDay, iHour);
            else if (iHour != 0)
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(326), iHour, iMin);
            else if (iMin != 0)
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(327), iMin, iSec);
            else
                SB.AppendFormat(Global.DataMgr.GetInterFaceText(323), iSec);

            m_LifeTimeLabel.text = SB.ToString();
            // At zero the restock is applied locally: LeftTime is cleared and Count drops by one
            // before SetPrice redraws the row.
            if (LTime == 0)
            {
                m_Data.ShopItem.LeftTime = 0;
                m_Data.ShopItem.Count--;
                SetPrice();
                break;
            }

            yield return Wait;
        }
    }

    public void OnToolTipBtnClick()
    {
        // The open state is stored in the data so a rebound cell reopens the panel through
        // UpdateData and SetText.
        if (m_Text.activeSelf == false)
        {
            m_Data.m_bText = true;
            m_Text.SetActive(true);
        }
    }

    public void OnTextCloseBtnClick()
    {
        if (m_Text.activeSelf == true)
        {
            m_Data.m_bText = false;
            m_Text.SetActive(false);
        }
    }

    /// <summary>
    /// Counts the product's item rewards for which FindEmptySlotPos returns 132. If that count
    /// exceeds the empty slot count, it shows the not-enough-slot error and returns false. Non-item
    /// rewards are ignored.
    /// </summary>
    private bool CheckInven()
    {
        ushort DefferItemCount = 0;
        List<SCashProductitemList> kCashProductList = Global.DataMgr.GetCashProductItemList(m_Data.ProductData.Value.Id);
        for (int i = 0; i < kCashProductList.Count; ++i)
        {
            if (kCashProductList[i].Type == (int)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM)
            {
                ushort nSlot = Global.ItemMgr.FindEmptySlotPos(kCashProductList[i].Id, kCashProductList[i].Amount);
                if (nSlot == 132)
                {
                    DefferItemCount++;
                }
            }
        }

        if (DefferItemCount > Global.ItemMgr.EmptySlotCount())
        {
            // The error text id is the absolute value of the error code taken as a short.
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Math.Abs((short)EERROR_CODE.NOTENOUGH_ITEMSLOT)));
            return false;
        }
        return true;
    }
}
