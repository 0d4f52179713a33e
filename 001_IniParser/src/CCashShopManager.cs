/*
 * Coordinates the cash shop screens. It stores server event data per category, tracks which event
 * pages have been opened since Init, and remembers which shop type is current. ReqCashShopEvent
 * asks the server for the event list once. SetCashItemEventInfo stores the reply and either
 * forwards it to an open shop window or calls CashEventOpen to pop up the first eligible event
 * page. The LoadCategory overloads, UpdateUI and CompleteBuy route server results to either
 * CCashShopWindow or CEventWindow, depending on the type set by SetCashShopType. CheckProperty,
 * GetBuyMsg and GetCompleteBuy check whether the player owns enough of the price currency and
 * build the confirmation and result texts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CCashShopManager
{
    /// <summary>
    /// Makes ReqCashShopEvent send only once until Init clears this flag.
    /// </summary>
    private bool m_bFistCashShopEvent = false;
    /// <summary>
    /// Latest server event data for each category. It is merged by SetCashItemEventInfo and cleared
    /// when that method receives null.
    /// </summary>
    private Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT> m_CashShopEventInfo = new Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>();
    /// <summary>
    /// Categories whose event page has already been shown or loaded since the last Init.
    /// </summary>
    private Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT> m_OpenCashShopEventInfo = new Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>();

    /// <summary>
    /// Current shop type, which decides the window that the routing methods below talk to.
    /// ECASHSHOP_TYPE_MAX means no type is set, so those switches do nothing.
    /// </summary>
    private ECASHSHOP_TYPE m_CashShopType = ECASHSHOP_TYPE.ECASHSHOP_TYPE_MAX;
    private bool m_bOpenCashEvent = true;   //캐시샵 이벤트 리스트가 없으면 자동 오픈되지 않도록 함.

	public bool bOPenCashEvent	{  get { return m_bOpenCashEvent; }  }

    public CCashShopManager()
    {

    }

    public void Init()
    {
        // Init resets the request guard and both maps, but leaves m_CashShopType and
        // m_bOpenCashEvent as they were.
        m_bFistCashShopEvent = false;

        if (m_CashShopEventInfo != null)
            m_CashShopEventInfo.Clear();
        if (m_OpenCashShopEventInfo != null)
            m_OpenCashShopEventInfo.Clear();
    }

    public void ReqCashShopEvent()
    {
        if (!m_bFistCashShopEvent)
        {
            m_bFistCashShopEvent = true;
            Global.NetworkMgr.ReqCashItemEventList(65535);
        }
    }

    /// <summary>
    /// Merges the incoming events into the map by Category, with later entries replacing earlier
    /// ones; a null array clears the map. An existing shop window gets the array only when it is
    /// active, and an inactive one gets nothing. When no shop window exists at all, the method
    /// tries to pop up an event page.
    /// </summary>
    public void SetCashItemEventInfo(PacketDataDef.CASHSHOPITEMEVENT[] CashItemEvent)
    {
        if (CashItemEvent != null)
        {
            if (m_CashShopEventInfo == null)
                m_CashShopEventInfo = new Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>();

            for (int i = 0; i < CashItemEvent.Length; ++i)
            {
                if (m_CashShopEventInfo.ContainsKey(CashItemEvent[i].Category))
                {
                    m_CashShopEventInfo.Remove(CashItemEvent[i].Category);
                }
                m_CashShopEventInfo.Add(CashItemEvent[i].Category, CashItemEvent[i]);
            }
        }
        else if (m_CashShopEventInfo != null)
            m_CashShopEventInfo.Clear();

        CCashShopWindow winCashShop = Global.WindowMgr.GetActiveWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow);
        if (null != winCashShop)
        {
            if (winCashShop.IsActive())
                winCashShop.SetCashItemEventInfo(CashItemEvent);
        }
        else
        {
            
            CashEventOpen();
        }
    }

    /// <summary>
    /// Checks first because Dictionary.Add throws on a category that is already marked.
    /// </summary>
    private void AddOpenCashShopEvent(PacketDataDef.CASHSHOPITEMEVENT CashShopData)
    {
        if (m_OpenCashShopEventInfo == null)
            m_OpenCashShopEventInfo = new Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>();

        if (!CheckOpenedEventPage(CashShopData.Category))
        {
            m_OpenCashShopEventInfo.Add(CashShopData.Category, CashShopData);
        }
    }

    public bool IsEventInfo(ushort iCategory)
    {
        if (m_CashShopEventInfo == null)
            return false;

        if (!m_CashShopEventInfo.ContainsKey(iCategory))
            return false;

        return true;
    }

    private bool CheckOpenedEventPage(ushort Category)
    {
        if (m_OpenCashShopEventInfo == null)
            return false;

        if (!m_OpenCashShopEventInfo.ContainsKey(Category))
            return false;

        return true;
    }

    public void SetCashShopType(ECASHSHOP_TYPE eType)
    {
        if (m_CashShopType != eType)
            m_CashShopType = eType;
    }

    /// <summary>
    /// Clears the type only when it still equals eType, so a caller cannot wipe a type that another
    /// screen set after it.
    /// </summary>
    public void ResetCashSHopType(ECASHSHOP_TYPE eType)
    {
        if (m_CashShopType == eType)
            m_CashShopType = ECASHSHOP_TYPE.ECASHSHOP_TYPE_MAX;
    }

    /// <summary>
    /// A null item list only stops the waiting window immediately. Cash shop types pass the items
    /// to CCashShopWindow. When that window exists, even if inactive, a category that has event
    /// data is also marked as opened, which keeps CashEventOpen from popping it up later.
    /// Event-page types pass the items, with the type, to an active CEventWindow.
    /// </summary>
    public void LoadCategory(ushort Category, PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        if (CashItem == null)
        {
            Global.WindowMgr.WaitingWindow.Stop(0f);
            return;
        }

        switch (m_CashShopType)
        {
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_CHARGE:
            case ECASHSHOP_TYPE.NONE:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_SHOP:
            case ECASHSHOP_TYPE.CASHSHOP_INNER:
                {
                    CCashShopWindow win = Global.WindowMgr.GetActiveWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow);
                    if (null != win)
                    {
                        if (win.IsActive())
                            win.LoadCategory(Category, CashItem);

                        if (IsEventInfo(Category))
                        {
                            if (!CheckOpenedEventPage(Category))
                            {
                                AddOpenCashShopEvent(m_CashShopEventInfo[Category]);
                            }
                        }                        
                    }
                }
                break;
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_PLAIN_FRAME:
            case ECASHSHOP_TYPE.CASHSHOP_EVENT:
            case ECASHSHOP_TYPE.GACHA_EXTRACT:
            case ECASHSHOP_TYPE.GACHA_SUMMON:
                {
                    CEventWindow win = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
                    if (null != win && win.IsActive())
                        win.LoadCategory(m_CashShopType, Category, CashItem);
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// Uses the same type routing as the overload above, but asks the window to reload with no new
    /// data.
    /// </summary>
    public void LoadCategory()
    { 
        switch (m_CashShopType)
        {
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_CHARGE:
            case ECASHSHOP_TYPE.NONE:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_SHOP:
            case ECASHSHOP_TYPE.CASHSHOP_INNER:
                {
                    CCashShopWindow win = Global.WindowMgr.GetActiveWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow);
                    if (null != win && win.IsActive())
                        win.LoadCategory();
                }
                break;
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_PLAIN_FRAME:
            case ECASHSHOP_TYPE.CASHSHOP_EVENT:
            case ECASHSHOP_TYPE.GACHA_EXTRACT:
            case ECASHSHOP_TYPE.GACHA_SUMMON:
                {
                    CEventWindow win = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
                    if (null != win && win.IsActive())
                        win.LoadCategory(m_CashShopType);
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// Only the cash shop types trigger a refresh. The event and gacha types do nothing, and so do
    /// the monthly, package and frame types.
    /// </summary>
    public void UpdateUI()
    {
        switch (m_CashShopType)
        {
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_CHARGE:
            case ECASHSHOP_TYPE.NONE:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_SHOP:
            case ECASHSHOP_TYPE.CASHSHOP_INNER:
                {
                    CCashShopWindow win = Global.WindowMgr.GetActiveWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow);
                    if (null != win && win.IsActive())
                        win.UpdateCashItemEvent();
                }
                break;
            case ECASHSHOP_TYPE.CASHSHOP_EVENT:
            case ECASHSHOP_TYPE.GACHA_EXTRACT:
            case ECASHSHOP_TYPE.GACHA_SUMMON:
                {

                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// On success the window completes the purchase. On failure the cash shop window's buy info is
    /// reset to zeros, with -1 as the last argument. The event window receives the success flag
    /// itself.
    /// </summary>
    public void CompleteBuy(bool bSeccessComplete = true)
    {
        switch (m_CashShopType)
        {
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_CHARGE:
            case ECASHSHOP_TYPE.NONE:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_SHOP:
            case ECASHSHOP_TYPE.CASHSHOP_INNER:
                {
                    CCashShopWindow win = Global.WindowMgr.GetActiveWindow<CCashShopWindow>(EWINDOW_ID.CashShopWindow);
                    if (null != win && win.IsActive())
                    {
                        if (bSeccessComplete)
                            win.CompleteBuy();
                        else
                            win.SetBuyCashShopInfo(0, 0, 0, string.Empty, string.Empty, -1);
                    }
                }
                break;
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_MOUNTH:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_CASH_PACKAGE:
            case ECASHSHOP_TYPE.ECASHSHOP_TYPE_PLAIN_FRAME:
            case ECASHSHOP_TYPE.CASHSHOP_EVENT:
            case ECASHSHOP_TYPE.GACHA_EXTRACT:
            case ECASHSHOP_TYPE.GACHA_SUMMON:
                {
                    CEventWindow win = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
                    if (null != win && win.IsActive())
                        win.CompleteBuy(m_CashShopType, bSeccessComplete);
                }
                break;
        }
    }

    /// <summary>
    /// Cash prices always pass. Booty, item and point prices pass when the owned amount is at least
    /// iPrice. For example, an item price of 5 with 3 owned fails and shows the named message. When
    /// the price type is unknown or has no definition, no name is found, so the result is false
    /// with the generic message.
    /// </summary>
    public bool CheckProperty(ushort iPriceType, ushort iPriceId, int iPrice, CWindow Win)
    {
        if (iPriceType == (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH)
            return true;

        bool bProperty = false;
        string szName = string.Empty;

        switch ((EPROPERTY_TYPE)iPriceType)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                {
                    SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(iPriceId);
                    if (BootyDef.HasValue)
                    {
                        CBooty pBooty = Global.BootyMgr.GetBooty(iPriceId);
                        if (pBooty != null)
                        {
                            if (pBooty.GetAmount() >= iPrice)
                                bProperty = true;
                        }
                        szName = Global.DataMgr.GetNameText(BootyDef.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    SItemDEF? ItemDef = Global.DataMgr.GetItemDef(iPriceId);
                    if (ItemDef.HasValue)
                    {
                        uint iItemAmount = Global.ItemMgr.GetItemCount(iPriceId);
                        if (iItemAmount >= iPrice)
                            bProperty = true;
                        szName = Global.DataMgr.GetNameText(ItemDef.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                // The point balance is read before the definition check, but it is used only when
                // a definition exists.
                long ilPoint = Global.HERO.Money.GetCurrency((EPOINT_TYPE)iPriceId);
                SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)iPriceId);
                if (PointDef.HasValue)
                {
                    if (ilPoint >= iPrice)
                        bProperty = true;

                    szName = Global.DataMgr.GetGameText(PointDef.Value.NameId);
                }
                break;
        }

        if (!bProperty)
        {
            if (string.IsNullOrEmpty(szName))
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(15018), EMSG_BOX_STYLE.OK, Win, null);
            else
                Global.WindowMgr.CreateMsgBox(string.Format(Global.DataMgr.GetInterFaceText(15019), szName), EMSG_BOX_STYLE.OK, Win, null);
        }

        return bProperty;
    }

    /// <summary>
    /// Builds the purchase confirmation and returns the display name through szBuyItemName. The
    /// bonus part is added only while the event's Count is below MaxCount, and its amount is
    /// iAmount * Bonus, so 100 with bonus 2 gives 200. Cash prices use the plain item name; other
    /// price types use the prefix plus the bonus.
    /// </summary>
    public string GetBuyMsg(ushort iPriceType, int iPrice, string szPriceName, string szCashItemname, uint iAmount, out string szBuyItemName, PacketDataDef.CASHSHOPITEMEVENT? CashItemEvent = null)
    {
        string szMsg = string.Empty;
        
        string szPrefix = string.Empty;

        string szBonus = string.Empty;
        string szCashBonusName = string.Empty;

        string szPrice = string.Empty;

        szPrefix = string.Format(Global.DataMgr.GetInterFaceText(12123), szCashItemname, iAmount);
        if (CashItemEvent != null)
        {
            if (CashItemEvent.Value.Count < CashItemEvent.Value.MaxCount)
                szBonus = string.Format(Global.DataMgr.GetInterFaceText(12108), (iAmount * CashItemEvent.Value.Bonus), szCashItemname);
        }

        szCashBonusName = string.Format("{0}{1}", szPrefix, szBonus);

        // "{0:n0}" adds group separators under the current culture; 12000 becomes "12,000" in an
        // English culture.
        szPrice = string.Format("{0:n0}", iPrice);

        if (iPriceType == (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH)
        {
            szMsg = string.Format(Global.DataMgr.GetInterFaceText(15020), szPrice, szPriceName, szCashItemname);
            szBuyItemName = szCashItemname;
        }
        else
        {
            szMsg = string.Format(Global.DataMgr.GetInterFaceText(15026), szPriceName, szPrice, szCashBonusName);
            szBuyItemName = szCashBonusName;
        }
        return szMsg;
    }


    /// <summary>
    /// Chooses one of four texts: cash or another price type, and whether iAmount is above zero so
    /// that the amount can be shown.
    /// </summary>
    public string GetBuyMsg(ushort iPriceType, int iPrice, string szPriceName, string szCashItemname, uint iAmount)
    {
        string szMsg = string.Empty;
        string szPrice = string.Format("{0:n0}", iPrice);
        if (iPriceType == (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH)
        {
            if (iAmount > 0)
                szMsg = string.Format(Global.DataMgr.GetInterFaceText(15022), szPrice, szPriceName, szCashItemname, iAmount);
            else
                szMsg = string.Format(Global.DataMgr.GetInterFaceText(15020), szPrice, szPriceName, szCashItemname);
        }
        else
        {
            if (iAmount > 0)
                szMsg = string.Format(Global.DataMgr.GetInterFaceText(15024), szPriceName, szPrice, szCashItemname, iAmount);
            else
                szMsg = string.Format(Global.DataMgr.GetInterFaceText(15026), szPriceName, szPrice, szCashItemname);
        }
        return szMsg;
    }

    /// <summary>
    /// A PriceType of -1 or lower means there is nothing to report: no box is shown and the result
    /// is false. Otherwise a result box is shown and the result is true.
    /// </summary>
    public bool GetCompleteBuy(long iPrice, uint iAmount, string szCashItemName, string szPriceName, short PriceType, CWindow Win)
    {
        if (-1 < PriceType)
        {
            string szMsg = string.Empty;
            string szPrice = string.Format("{0:n0}", iPrice);
            if (PriceType == (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_CASH)
            {
                szMsg = string.Format(Global.DataMgr.GetInterFaceText(15021), szPrice, szPriceName, szCashItemName);
            }
            else
            {
                if (iAmount > 0)
                    szMsg = string.Format(Global.DataMgr.GetInterFaceText(15025), szPriceName, szPrice, szCashItemName, iAmount);
                else
                    szMsg = string.Format(Global.DataMgr.GetInterFaceText(15027), szPriceName, szPrice, szCashItemName);
            }
            Global.WindowMgr.CreateMsgBox(szMsg, EMSG_BOX_STYLE.OK, Win, null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows no event page while a guide is running, or while rest experience is pending or its
    /// window is open. Otherwise it takes the first event met in enumeration that has not been
    /// opened yet, has Count below MaxCount, and is not stamped for today in m_CashShopEventData.
    /// It shows the event window for that event, reusing the active window or else creating one,
    /// marks the category as opened and stops.
    /// </summary>
    public void CashEventOpen()
    {
        CGuideWindow GuideWin = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (null != GuideWin && GuideWin.IsGuide)
            return;

        if (Global.RestExpMgr.IsWillRecv() || Global.RestExpMgr.IsWindowActive())
            return;

        Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>.Enumerator iter = m_CashShopEventInfo.GetEnumerator();
        while (iter.MoveNext())
        {
            if (!CheckOpenedEventPage(iter.Current.Value.Category))
            {
                if (iter.Current.Value.Count < iter.Current.Value.MaxCount)
                {
                    if (!Global.GameMgr.m_CashShopEventData.IsTodayNotOpen(iter.Current.Value.Category))
                    {
                        CCashShopEventWindow win = Global.WindowMgr.GetActiveWindow<CCashShopEventWindow>(EWINDOW_ID.CashShopEventWindow);
                        if (null != win)
                        {
                            if (!win.IsActive())
                                win.SetActiveWindow(true);
                        }
                        else
                        {
                            win = Global.WindowMgr.GetDynamicWindow<CCashShopEventWindow>(EWINDOW_ID.CashShopEventWindow);
                            if (null != win && !win.IsActive())
                                win.SetActiveWindow(true);
                        }
                        win.SetEventInfo(iter.Current.Value);
                        AddOpenCashShopEvent(iter.Current.Value);
                        return;
                    }
                }
            }
        }
		
		// Reached only when no event qualified. Nothing in this class sets the flag back to true.
		m_bOpenCashEvent = false;
    }

}
