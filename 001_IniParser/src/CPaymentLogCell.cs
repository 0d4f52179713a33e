// System
using System;
using System.Collections.Generic;
using System.Linq;

//Unity
using UnityEngine;

/// <summary>
/// One row of the payment log list. UpdateData fills the labels from the log entry and the product
/// tables, and also builds m_szDeleteItemIntfo. Both button handlers reuse that text, so they show
/// whatever the last UpdateData built for this cell.
/// </summary>
public class CPaymentLogCell : UIReuseScrollViewCell
{
    public UILabel m_CashProductName;
    public UILabel m_CashProductPrice;
    public UILabel m_CashProductZBuyingDate;
    public UILabel m_CashProductwithdrawState;
    public UIButton m_WithdrawBtn;
    public UIButton m_InfoBtn;
    CPaymentLogCellData m_Data;
    /// <summary>
    /// Null when the product id is not in the data tables. The private setters read .Value without
    /// checking, so UpdateData calls them only after this lookup succeeded.
    /// </summary>
    SCashProduct? m_CashProductData;
    /// <summary>
    /// The product's item list. SetProductName reads only element 0, and only when the product has
    /// no NameId of its own.
    /// </summary>
    List<SCashProductitemList> m_ProductItemData;

    /// <summary>
    /// Summary of the product's contents or its deleted-state notice. The withdraw confirmation and
    /// the product info box both insert it.
    /// </summary>
    string m_szDeleteItemIntfo = string.Empty;

    public override void UpdateData(IReuseCellData CellData)
    {
        // Any other IReuseCellData type casts to null, and the cell is then left exactly as it
        // was.
        m_Data = CellData as CPaymentLogCellData;
        if (m_Data == null)
            return;

        // A product missing from the data tables shows only the row's price and date, with no name
        // and no claim button.
        m_CashProductData = Global.DataMgr.GetCashProduct(m_Data.m_PaymentLog.ProductId);
        if (m_CashProductData == null)
        {
            m_CashProductName.text = string.Empty;
            SetPrice();
            SetBuyingDate();
            m_WithdrawBtn.gameObject.SetActive(false);
            m_CashProductwithdrawState.gameObject.SetActive(false);
            return;
        }

        // Loaded before SetProductName and SetProductEventBonus because both of them read it.
        m_ProductItemData = Global.DataMgr.GetCashProductItemList(m_CashProductData.Value.Id);

        // Reset because this reused cell may still hold the previous row's text, and
        // SetProductEventBonus appends to any text already here.
        m_szDeleteItemIntfo = string.Empty;

        SetProductName();
        SetProductEventBonus();
        SetPrice();
        SetBuyingDate();
        SetWithdrawState();
    }

    /// <summary>
    /// Uses the product's own NameId when it is non-zero. Otherwise it falls back to the name of
    /// the first listed item, looked up in the booty, item or point table according to that item's
    /// type.
    /// </summary>
    void SetProductName()
    {
        if (m_CashProductData.Value.NameId != 0)
        {
            m_CashProductName.text = Global.DataMgr.GetNameText(m_CashProductData.Value.NameId);
            return;
        }

        // When NameId is 0, this relies on the item list holding at least one entry.
        switch ((EPROPERTY_TYPE)m_ProductItemData[0].Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                SBootyDEF? BootyData = Global.DataMgr.GetBootyDef(m_ProductItemData[0].Id);
                if (BootyData != null)
                {
                    m_CashProductName.text = Global.DataMgr.GetNameText(BootyData.Value.NameId);
                }
                break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                SItemDEF? ItemData = Global.DataMgr.GetItemDef(m_ProductItemData[0].Id);
                if (ItemData != null)
                {
                    m_CashProductName.text = Global.DataMgr.GetNameText(ItemData.Value.NameId);
                }
                break;

            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                SPointDEF? PointData = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_ProductItemData[0].Id);
                if (PointData != null)
                {
                    // Point names come from the game text table, while booty and item names come
                    // from the name text table.
                    m_CashProductName.text = Global.DataMgr.GetGameText(PointData.Value.NameId);
                }
                break;
        }
    }

    /// <summary>
    /// When the product has the delete attribute, the text becomes one fixed notice and no items
    /// are listed. Otherwise each item adds one line, joined with newlines, and every line names
    /// the item and its amount.
    /// </summary>
    void SetProductEventBonus()
    {
        if ((m_CashProductData.Value.Attrib & (int)ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_DELETE) != 0)
        {
            m_szDeleteItemIntfo = Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_DELETE_STATE_TEXT);
            return;
        }

        if (m_ProductItemData == null)
            return;

        if (m_ProductItemData.Count == 0)
            return;

        for (int i = 0; i < m_ProductItemData.Count; i++)
        {
            string szBonusIntfo = string.Empty;
            uint iamount = m_ProductItemData[i].Amount;
            // Bonus is the item amount times the log's EventBonus as a float. For example, amount
            // 100 with EventBonus 0.1 gives 10.
            float bonus = (float)m_ProductItemData[i].Amount * m_Data.m_PaymentLog.EventBonus;
            switch ((EPROPERTY_TYPE)m_ProductItemData[i].Type)
            {
                case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                    SBootyDEF? BootyData = Global.DataMgr.GetBootyDef(m_ProductItemData[i].Id);
                    if (BootyData != null)
                    {
                        string szName = Global.DataMgr.GetNameText(BootyData.Value.NameId);
                        // A positive EventBonus selects the format that takes name, amount and
                        // bonus. A zero or negative bonus selects the format that takes only name
                        // and amount.
                        if (0f < m_Data.m_PaymentLog.EventBonus)
                            szBonusIntfo = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_ADDITIONAL_STATE_TEXT), szName, iamount, bonus);
                        else
                            szBonusIntfo = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_DELETE_STATE_BONUS_TEXT), szName, iamount);
                    }
                    break;

                case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                    SItemDEF? ItemData = Global.DataMgr.GetItemDef(m_ProductItemData[i].Id);
                    if(ItemData != null)
                    {
                        string szName = Global.DataMgr.GetNameText(ItemData.Value.NameId);
                        if (0f < m_Data.m_PaymentLog.EventBonus)
                            szBonusIntfo = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_ADDITIONAL_STATE_TEXT), szName, iamount, bonus);
                        else
                            szBonusIntfo = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_DELETE_STATE_BONUS_TEXT), szName, iamount);
                    }
                    break;

                case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                    SPointDEF? PointData = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_ProductItemData[i].Id);
                    if (PointData != null)
                    {
                        string szName = Global.DataMgr.GetGameText(PointData.Value.NameId);
                        if (0f < m_Data.m_PaymentLog.EventBonus)
                            szBonusIntfo = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_ADDITIONAL_STATE_TEXT), szName, iamount, bonus);
                        else
                            szBonusIntfo = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_DELETE_STATE_BONUS_TEXT), szName, iamount);
                    }
                    break;

                case EPROPERTY_TYPE.USELESS:
                    break;
            }

            // An item adds no line when its amount is 0, when its definition is not found, or when
            // its type is USELESS or not handled above.
            if((0 != iamount) && (false == string.IsNullOrEmpty(szBonusIntfo)))
            {
                // The first line goes in without a leading newline, so two items A and B give
                // "A\nB".
                if (string.IsNullOrEmpty(m_szDeleteItemIntfo))
                    m_szDeleteItemIntfo = szBonusIntfo;
                else
                    m_szDeleteItemIntfo = string.Format("{0}\n{1}", m_szDeleteItemIntfo, szBonusIntfo);
            }
        }
    }
    /// <summary>
    /// "{0:n0}" rounds to no decimals and groups digits by the current culture. Under a culture
    /// that groups with commas, 12000 becomes "12,000", and the price unit text follows it.
    /// </summary>
    void SetPrice()
    {
        string price = string.Format("{0:n0}", m_Data.m_PaymentLog.Price);
        m_CashProductPrice.text = string.Format("{0} {1}", price, Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ITEM_PRICE));
    }
    /// <summary>
    /// Each field is padded to at least two digits. Month 3, day 7, hour 9 and minute 5 give
    /// ".../03/07\n09:05".
    /// </summary>
    void SetBuyingDate()
    {
        m_CashProductZBuyingDate.text = string.Format("{0:00}/{1:00}/{2:00}\n{3:00}:{4:00}", m_Data.m_PaymentLog.RegDt.Year, m_Data.m_PaymentLog.RegDt.Month, m_Data.m_PaymentLog.RegDt.Day, m_Data.m_PaymentLog.RegDt.Hour, m_Data.m_PaymentLog.RegDt.Min);
    }
    /// <summary>
    /// The delete attribute overrides the payment state: the claim button is hidden and a fixed
    /// state text is shown. Otherwise a normal state shows the button, while withdrawing and
    /// withdrawn states hide it and show their own text.
    /// </summary>
    void SetWithdrawState()
    {
        if ((m_CashProductData.Value.Attrib & (int)ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_DELETE) != 0)
        {
            m_WithdrawBtn.gameObject.SetActive(false);
            m_CashProductwithdrawState.gameObject.SetActive(true);
            m_CashProductwithdrawState.text = Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_WITHDRAWBLE_STATE_NONE_TEXT);
            return;
        }

        // Only this path enables the info button. The deleted-product path returns before reaching
        // it.
        m_InfoBtn.isEnabled = true;
        switch ((EPAYMENT_STATE)m_Data.m_PaymentLog.State)
        {
            case EPAYMENT_STATE.EPAYMENT_STATE_NORMAL:
                {
                    m_WithdrawBtn.gameObject.SetActive(true);
                    m_WithdrawBtn.enabled = true;
                    m_CashProductwithdrawState.gameObject.SetActive(false);
                }
                break;
            case EPAYMENT_STATE.EPAYMENT_STATE_WITHDRAWING:
                {
                    m_WithdrawBtn.gameObject.SetActive(false);
                    m_CashProductwithdrawState.gameObject.SetActive(true);
                    m_CashProductwithdrawState.text = Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_WITHDRAWBLE_STATE_WITHDRAWING_TEXT);
                }
                break;
            case EPAYMENT_STATE.EPAYMENT_STATE_WITHDRAWED:
                {
                    m_WithdrawBtn.gameObject.SetActive(false);
                    m_CashProductwithdrawState.gameObject.SetActive(true);
                    m_CashProductwithdrawState.text = Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_WITHDRAWBLE_STATE_WITHDRAW_TEXT);
                }
                break;
        }
    }

    /**
     * @brief 아이템 수령 버튼(Ok, No) 설정.
     **/
    #region WithdrawButton

    static MsgBoxEvent pc;
    /// <summary>
    /// The guards mirror the conditions under which SetWithdrawState shows the button. The window
    /// must exist and be active, the payment must be in the normal state, and the product must be
    /// known and not deleted. Answering yes sends the withdraw request with the log index and
    /// character index.
    /// </summary>
    public void OnBtnClickWithdraw()
    {
        if (m_Data == null)
            return;

        if(null == m_Data.m_Win) 
            return;

        if (m_Data.m_Win.IsActive() == false)
            return;

        if (m_Data.m_PaymentLog.State != (byte)EPAYMENT_STATE.EPAYMENT_STATE_NORMAL)
            return;

        if (m_CashProductData == null)
            return;

        if ((m_CashProductData.Value.Attrib & (int)ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_DELETE) != 0)
            return;

        CMsgBox msgbox = Global.WindowMgr.CreateMsgBox(string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_ITEM_WITHDRAW_CONFIRM_TEXT), m_szDeleteItemIntfo), EMSG_BOX_STYLE.YES_NO, m_Data.m_Win, (bool bResult) =>
        {
            if (true == bResult)
            {
                m_Data.m_Win.ReqOnWithdrawPayment(m_Data.m_PaymentLog.Idx, m_Data.m_PaymentLog.CharacterIdx);
            }
        });
        // CreateMsgBox can return null, so the height is adjusted only when a box was created.
        if (null != msgbox)
            msgbox.ResizeHeight();
    }

    #endregion

    /**
     * @brief 결제 상품 정보 버튼(Ok, yes/no) 설정.
     **/    
    #region ProductIfnoButton

    public void OnBtnClickProductInfo()
    {       
        // A deleted product gets a yes/no box; yes opens the web notice window on the product URL,
        // with text prefilled from the hero's name and the stored email. Any other product gets an
        // OK box showing the purchase time followed by its contents.
        CMsgBox msgbox = null;

        if (m_CashProductData == null)
            return;

        // Unlike the row's date label, this purchase time also passes the seconds into its format.
        string szTime = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_PCTIME_TEXT), m_Data.m_PaymentLog.RegDt.Year, m_Data.m_PaymentLog.RegDt.Month, m_Data.m_PaymentLog.RegDt.Day, m_Data.m_PaymentLog.RegDt.Hour, m_Data.m_PaymentLog.RegDt.Min, m_Data.m_PaymentLog.RegDt.Sec);
        string szInfo = string.Empty;

        if ((m_CashProductData.Value.Attrib & (int)ECASHPRODUCT_ATTRIB.ECASHPRODUCT_ATTRIB_DELETE) != 0)
        {
            szInfo = m_szDeleteItemIntfo;

            msgbox = Global.WindowMgr.CreateMsgBox(szInfo, EMSG_BOX_STYLE.YES_NO, m_Data.m_Win, (bool bResult) =>
            {
                if (true == bResult)
                {
                    // The support text needs the hero's name, so a yes with no hero present does
                    // nothing.
                    if (Global.HERO == null)
                        return;

                    CWebNoticeWindow webWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
                    if (null != webWindow)
                    {
                        string szSupportText = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_EMAIL_OPTION_TEXT), Global.HERO.ObjectIdentity.m_Name);

                        string szEMail = string.Empty;
                        // The email part is added only when an email is stored, so otherwise only
                        // the support text is sent.
                        if (false == string.IsNullOrEmpty(GlobalValue.EMail))
                            szEMail = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_LOGIN_56), GlobalValue.EMail);

                        webWindow.Init(EWEB_TYPE.URL, Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_CASH_PRODUCT_URL), string.Format("{0}{1}", szSupportText, szEMail));
                    }
                }
            });
        }
        else
        {
            szInfo = string.Format(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_WITHDRAW_NONDELETE_OPTION_TEXT), m_szDeleteItemIntfo);

            // The time and info texts are joined with no separator, so any spacing must come from
            // the interface texts themselves.
            msgbox = Global.WindowMgr.CreateMsgBox(string.Format("{0}{1}", szTime, szInfo), EMSG_BOX_STYLE.OK, m_Data.m_Win, null);
        }
        if (null != msgbox)
            msgbox.ResizeHeight();
    }

    #endregion
}
