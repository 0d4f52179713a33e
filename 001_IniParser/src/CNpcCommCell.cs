/*
 * Shows one NPC communication choice, either a talk type or a gift, as a reusable row in the NPC
 * window and sends the matching friendship request. UpdateData creates the gift icon once per
 * cell. SetLabel then picks which explain labels are visible, and SetIcon fills the icon with an
 * owned/required count, the gift name and the friendship range. A click on the row or the icon
 * reaches OnBtnClick, which sets the NPC's answer text. It then sends the talk or gift request,
 * or, when the player lacks the gift, offers a paid substitute through
 * CreateMsgBoxNpcFriendShipCash.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class CNpcCommCell : UIReuseScrollViewCell
{
    /// <summary>
    /// Parent object of the gift icon; SetIcon shows and hides it together with the icon.
    /// </summary>
    public GameObject m_GiftPos;
    public UILabel    m_Explain00;
    public UILabel    m_Explain01;
    public UILabel    m_Explain02;

    /// <summary>
    /// Created on the first UpdateData and kept across rebinding, because UpdateData only creates
    /// it while it is null.
    /// </summary>
    private CIcon2D   m_Icon = null;
    private CNpcCommonData m_Data;

    private StringBuilder SB = new StringBuilder();

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CNpcCommonData;
        if (m_Icon == null)
        {
            // The icon reports clicks to OnIconClick on this component and gets this cell's object
            // as its parent event target.
            m_Icon = Global.WindowMgr.CreateIcon2D(m_GiftPos, this, "OnIconClick").GetComponent<CIcon2D>();
            m_Icon.SetSize(60, 60);
            (m_Icon as CIcon2D).m_OnParentEvent = gameObject;
        }
        SetLabel();
        SetIcon();
    }

    /// <summary>
    /// Icon clicks take the same path as the row button.
    /// </summary>
    public void OnIconClick(CBaseIcon Icon)
    {
        OnBtnClick();
    }

    public void OnBtnClick()
    {
        CNpcWindow kWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        if (null == kWindow || null == m_Data)
            return;

        uint unTalkId = 0;
        // The talk table is looked up by the NPC script id, while the network requests below use
        // m_NpcId.
        SNpcFriendshipInfo? kTalk = Global.DataMgr.GetNpcFriendshipInfo(m_Data.m_NpcScriptId);
        long lCount = 0;
        switch (m_Data.m_CommType)
        {                
            case ENPCCOMM_TYPE.ENPCCOMM_TYPE_GIFT:
                {
                    // Gift clicks are ignored while the window reports that a friendship change is
                    // playing.
                    if (kWindow.IsActive() && !kWindow.IsFriendshipChangePlay() && m_Data != null)
                    {
                        SNpcFriendshipGift? kGiftData = m_Data.m_GiftData;
                        if (kGiftData != null)
                        {
                            // The gift answer is set before the ownership check, so it is shown
                            // even when the click ends in the substitute message box.
                            if (kTalk != null)
                                kWindow.SetCommAnser(kTalk.Value.GiftTalkId);

                            switch ((EPROPERTY_TYPE)m_Data.m_GiftData.Value.Type)
                            {
                                case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                                    {
                                        SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_Data.m_GiftData.Value.ItemId);
                                        if(ItemDef != null)
                                        {
                                            lCount = Global.ItemMgr.GetItemCount(ItemDef.Value.Id);

                                            // Example: a gift that needs 3 of an item sends the
                                            // request when the player holds 5. Holding 2 falls
                                            // through to the substitute message box, and so does a
                                            // missing item definition.
                                            if (lCount >= m_Data.m_GiftData.Value.Amount)
                                            {
                                                Global.NetworkMgr.ReqNpcFriendshipGift(m_Data.m_NpcId, (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM, ItemDef.Value.Id);
                                                return;
                                            }
                                        }

                                        CreateMsgBoxNpcFriendShipCash();
                                    }
                                    return;
                                case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                                    {
                                        // For point gifts the ItemId field holds the point type,
                                        // which selects both the definition and the currency
                                        // balance.
                                        SPointDEF? Point = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_GiftData.Value.ItemId);
                                        if (Point != null)
                                        {
                                            lCount = Global.HERO.Money.GetCurrency((EPOINT_TYPE)Point.Value.Type);

                                            if (lCount >= m_Data.m_GiftData.Value.Amount)
                                            {
                                                Global.NetworkMgr.ReqNpcFriendshipGift(m_Data.m_NpcId, (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_POINT, Point.Value.Type);
                                                return;
                                            }
                                        }

                                        CreateMsgBoxNpcFriendShipCash();
                                    }
                                    return;
                                case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                                    {
                                        SBootyDEF? kBooty = Global.DataMgr.GetBootyDef(m_Data.m_GiftData.Value.ItemId);
                                        if (kBooty != null)
                                        {
                                            // The booty count comes from the booty manager, and
                                            // the same amount rule applies as for items.
                                            lCount = Global.BootyMgr.GetBootyCount(kBooty.Value.Id);

                                            if (lCount >= m_Data.m_GiftData.Value.Amount)
                                            {
                                                Global.NetworkMgr.ReqNpcFriendshipGift(m_Data.m_NpcId, (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY, kBooty.Value.Id);
                                                return;
                                            }
                                        }

                                        CreateMsgBoxNpcFriendShipCash();
                                    }
                                    return;
                            }
                        }
                    }
                    // A missing gift or an unlisted property type ends here with no request and no
                    // message box.
                    break;
                }
            case ENPCCOMM_TYPE.ENPCCOMM_TYPE_TALK:
                {
                    if (kWindow.IsActive() && kTalk != null)
                    {
                        // An unlisted talk type leaves unTalkId at 0, and that 0 is still passed
                        // to SetCommAnser.
                        switch (m_Data.m_TalkType)
                        {
                            case ENPC_COMM_TALKTYPE.ENPC_COMM_TALKTYPE_JOKE:
                                unTalkId = kTalk.Value.JokeId;
                                break;
                            case ENPC_COMM_TALKTYPE.ENPC_COMM_TALKTYPE_LISTEN:
                                unTalkId = kTalk.Value.ListenId;
                                break;
                            case ENPC_COMM_TALKTYPE.ENPC_COMM_TALKTYPE_SALUTATION:
                                unTalkId = kTalk.Value.SalutationId;
                                break;
                        }

                        kWindow.SetCommAnser(unTalkId);
                    }

                    // Sent whenever the window exists and data is bound, even if the window is
                    // inactive or no talk table entry was found.
                    Global.NetworkMgr.ReqNpcFriendship(m_Data.m_NpcId);
                }
                break;
        }
    }

    /// <summary>
    /// Talk rows show only m_Explain02. Gift rows show m_Explain00 and m_Explain01, whose text
    /// SetIcon fills. Other types leave label visibility as it was.
    /// </summary>
    private void SetLabel()
    {
        switch (m_Data.m_CommType)
        {
            case ENPCCOMM_TYPE.ENPCCOMM_TYPE_TALK:
                {
                    m_Explain00.gameObject.SetActive(false);
                    m_Explain01.gameObject.SetActive(false);
                    m_Explain02.gameObject.SetActive(true);
                    // The text id is the talk type's numeric value plus 612; for example, a talk
                    // type worth 2 reads interface text 614.
                    m_Explain02.text = Global.DataMgr.GetInterFaceText((uint)m_Data.m_TalkType+612);
                }
                break;
            case ENPCCOMM_TYPE.ENPCCOMM_TYPE_GIFT:
                {
                    m_Explain00.gameObject.SetActive(true);
                    m_Explain01.gameObject.SetActive(true);
                    m_Explain02.gameObject.SetActive(false);
                }
                break;
        }        
    }

    private void SetIcon()
    {
        // Stays false unless a gift definition is found; a false value hides the icon and its
        // parent at the end.
        bool bActive = false;

        if (m_Data.m_CommType == ENPCCOMM_TYPE.ENPCCOMM_TYPE_GIFT && m_Data != null)
        {
            SNpcFriendshipGift? kGiftData = m_Data.m_GiftData;
            if (kGiftData != null)
            {
                switch ((EPROPERTY_TYPE)m_Data.m_GiftData.Value.Type)
                {
                    case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                        {
                            SItemDEF? ItemDef = Global.DataMgr.GetItemDef(m_Data.m_GiftData.Value.ItemId);
                            if(ItemDef != null)
                            {
                                var ItemCount = Global.ItemMgr.GetItemCount(ItemDef.Value.Id);
                                m_Icon.SetSprite(ItemDef.Value.IconId);

                                SB.Clear();
                                // The count reads owned over required, e.g. "5/3" when 5 are held
                                // and 3 are needed.
                                SB.AppendFormat("{0}/{1}", ItemCount, m_Data.m_GiftData.Value.Amount);
                                m_Icon.SetCount(SB.ToString());

                                SB.Clear();
                                SB.AppendFormat("{0}", Global.DataMgr.GetNameText(ItemDef.Value.NameId));
                                m_Explain00.text = SB.ToString();

                                SB.Clear();
                                // Interface text 8000 is a format string that takes the gift's
                                // minimum and maximum friendship.
                                SB.AppendFormat(Global.DataMgr.GetInterFaceText(8000), m_Data.m_GiftData.Value.MinFriendship, m_Data.m_GiftData.Value.MaxFriendship);
                                m_Explain01.text = SB.ToString();

                                bActive = true;
                            }
                        }
                        break;
                    case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                        {
                            SPointDEF? Point = Global.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_GiftData.Value.ItemId);
                            if (Point != null)
                            {
                                var Money = Global.HERO.Money.GetCurrency((EPOINT_TYPE)Point.Value.Type);
                                m_Icon.SetSprite(Point.Value.IconId);

                                SB.Clear();
                                SB.AppendFormat("{0}/{1}", Money, m_Data.m_GiftData.Value.Amount);
                                m_Icon.SetCount(SB.ToString());

                                SB.Clear();
                                SB.AppendFormat("{0}", Global.DataMgr.GetGameText(Point.Value.NameId));
                                m_Explain00.text = SB.ToString();

                                SB.Clear();
                                SB.AppendFormat(Global.DataMgr.GetInterFaceText(8000), m_Data.m_GiftData.Value.MinFriendship, m_Data.m_GiftData.Value.MaxFriendship);
                                m_Explain01.text = SB.ToString();

                                bActive = true;
                            }
                        }
                        break;
                    case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                        {
                            SBootyDEF? kBooty = Global.DataMgr.GetBootyDef(m_Data.m_GiftData.Value.ItemId);
                            if (kBooty != null)
                            {
                                // A booty the player has no record of counts as 0, which shows as
                                // e.g. "0/2".
                                CBooty kBootyData = Global.BootyMgr.GetBooty(kBooty.Value.Id);
                                short nAmount = 0;
                                if (kBootyData != null)
                                {
                                    nAmount = kBootyData.GetAmount();
                                }

                                m_Icon.SetSprite(kBooty.Value.IconId);

                                SB.Clear();
                                SB.AppendFormat("{0}/{1}", nAmount, m_Data.m_GiftData.Value.Amount);
                                m_Icon.SetCount(SB.ToString());

                                SB.Clear();
                                SB.AppendFormat("{0}", Global.DataMgr.GetNameText(kBooty.Value.NameId));
                                m_Explain00.text = SB.ToString();

                                SB.Clear();
                                SB.AppendFormat(Global.DataMgr.GetInterFaceText(8000), m_Data.m_GiftData.Value.MinFriendship, m_Data.m_GiftData.Value.MaxFriendship);
                                m_Explain01.text = SB.ToString();

                                bActive = true;
                            }
                        }
                        break;
                }
            }
        }

        if(bActive)
        {
            m_GiftPos.SetActive(true);
            m_Icon.gameObject.SetActive(true);
        }
        else
        {
            m_Icon.gameObject.SetActive(false);
            m_GiftPos.SetActive(false);
        }
    }

    /// <summary>
    /// Offers a substitute gift paid in mileage points when the player lacks the required gift. It
    /// loads the gift list and the amount list for the current GiftId and picks the first
    /// point-type entry whose ItemId is 0. It returns without showing anything when there is no
    /// gift list, no such entry or no amount list.
    /// </summary>
    private void CreateMsgBoxNpcFriendShipCash()
    {
        CNpcWindow kWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        if (null != kWindow && kWindow.IsActive())
        {
            SNpcFriendshipGift? kCashGift = null;
            List<SNpcFriendshipGiftAmount> kAmountList = Global.DataMgr.GetNpcFriendshipGiftAmountList(m_Data.m_GiftData.Value.GiftId);
            List<SNpcFriendshipGift> kGiftList = Global.DataMgr.GetNpcFriendshipGiftList(m_Data.m_GiftData.Value.GiftId);
            if (kGiftList != null)
            {
                for (int i = 0; i < kGiftList.Count; ++i)
                {
                    if (kGiftList[i].Type == (ushort)EPROPERTY_TYPE.EPROPERTY_TYPE_POINT && kGiftList[i].ItemId == 0)
                    {
                        kCashGift = kGiftList[i];
                        break;
                    }
                }

                if (kCashGift == null)
                    return;

                // The window's CashCount indexes the amount list and is clamped to its last entry;
                // e.g. CashCount 5 with three amounts uses index 2.
                int nCashIndex = kWindow.CashCount;

                if (kAmountList == null)
                    return;

                if (nCashIndex >= kAmountList.Count)
                    nCashIndex = kAmountList.Count - 1;

                SNpcFriendshipGiftAmount? kCashAmount = kAmountList[nCashIndex];
                if (kCashAmount == null)
                    return;

                string szCashTotal = string.Empty;
                string szCash = string.Empty;

                // The point name comes from the cash entry's ItemId cast to a point type, and it
                // stays empty when no definition is found.
                SPointDEF? kMileage = Global.DataMgr.GetPointDef((EPOINT_TYPE)kCashGift.Value.ItemId);
                if (kMileage != null)
                    szCash = Global.DataMgr.GetGameText(kMileage.Value.NameId);

                int nCount = 0;
                if (kAmountList != null )
                {
                    // When the cash entry's Amount is 0, the price comes from the amount list
                    // entry chosen above; otherwise the fixed Amount is used. Example: amounts 10,
                    // 20, 30 with CashCount 1 charge 20.
                    if (kCashGift.Value.Amount == 0)
                    {
                        SB.Clear();
                        // Interface text 8001 takes the price, the point name, and the friendship
                        // minimum and maximum.
                        SB.AppendFormat(Global.DataMgr.GetInterFaceText(8001), kCashAmount.Value.Amount, szCash, kCashGift.Value.MinFriendship, kCashGift.Value.MaxFriendship);
                        szCashTotal = SB.ToString();
                        nCount = kAmountList[nCashIndex].Amount;
                    }
                    else
                    {
                        SB.Clear();
                        SB.AppendFormat(Global.DataMgr.GetInterFaceText(8001), kCashGift.Value.Amount, szCash, kCashGift.Value.MinFriendship, kCashGift.Value.MaxFriendship);
                        szCashTotal = SB.ToString();
                        nCount = kCashGift.Value.Amount;
                    }
                }

                // On confirmation the gift request is sent with the cash entry's type and ItemId,
                // not the original gift's item.
                Global.WindowMgr.CreateMsgBoxPoint(string.Empty, szCashTotal, EPOINT_TYPE.POINT_TYPE_MILEAGE, nCount, null,
                    delegate(bool bResult)
                    {
                        if (bResult)
                        {
                            Global.NetworkMgr.ReqNpcFriendshipGift(m_Data.m_NpcId, kCashGift.Value.Type, kCashGift.Value.ItemId);
                        }
                    }
                );
            }
        }
    }
}
