/*
 * Shows one NPC shop entry: the item's icon and name, plus a price with an icon for what it costs,
 * which may be an item, a point currency or a booty. Clicking the icon shows the item's tooltip,
 * and clicking the price shows the tooltip of the cost. The buy button opens a number box, and its
 * BuyItem callback sends the purchase with the NPC and function ids carried by the row.
 */
using System;
using UnityEngine;

public class CStoreCell : UIReuseScrollViewCell
{
    CIcon2D m_Icon;
    public UISprite m_IconBack;
    public UILabel m_CellName;
    public UILabel m_CellPrice;
    public UI2DSprite m_CellPriceSprite;
    CStoreCellData m_CellData;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_CellData = CellData as CStoreCellData;
        if (m_CellData == null)
            return;

        // The icon is created on the first bind and reused for later rows; its clicks are routed
        // to OnIconClick.
        if (m_Icon == null)
        {
            m_Icon = Global.WindowMgr.CreateIcon2D(m_IconBack.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
            m_Icon.m_OnParentEvent = this.gameObject;
        }

        SItemDEF? Itemdef = Global.DataMgr.GetItemDef(m_CellData.m_ShopInfo.ItemId);

        if (Itemdef != null)
        {
            m_Icon.SetSprite(Itemdef.Value.IconId);
            m_CellName.text = Global.DataMgr.GetNameText(Itemdef.Value.NameId);

            // ObjectId names what is paid, and the entry's Type says which table to look it up in.
            // A type not handled here leaves the price sprite unchanged.
            switch((EPROPERTY_TYPE)m_CellData.m_ShopInfo.Type)
            {
                case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM :
                    SItemDEF? PriceItemDef = Global.DataMgr.GetItemDef(m_CellData.m_ShopInfo.ObjectId);
                    if(PriceItemDef != null)
                    {
                        Global.DataMgr.SetAtlasSprite2D(PriceItemDef.Value.IconId, m_CellPriceSprite, true);
                    }
                    break;

                case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT :
                    Global.DataMgr.SetPointSprite2D((EPOINT_TYPE)m_CellData.m_ShopInfo.ObjectId, m_CellPriceSprite);
                    break;

                case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY :
                    SBootyDEF? PriceBootyDef = Global.DataMgr.GetBootyDef(m_CellData.m_ShopInfo.ObjectId);
                    if (PriceBootyDef != null)
                    {
                        Global.DataMgr.SetAtlasSprite2D(PriceBootyDef.Value.IconId, m_CellPriceSprite, true);
                    }
                    break;
            }

            // The price amount is grouped by the current culture, for example 1500 as "1,500".
            m_CellPrice.text = string.Format("{0:n0}", m_CellData.m_ShopInfo.Amount);
        }
    }

    //Item Detail Window Start
    public void OnIconClick(CBaseIcon Icon)
    {
        SItemDEF? Itemdef = Global.DataMgr.GetItemDef(m_CellData.m_ShopInfo.ItemId);
        Global.ItemMgr.ShowToolTipDef(Itemdef, false, 0);
    }
    //Item Detail Window End

    public void OnPriceClick()
    {
        switch ((EPROPERTY_TYPE)m_CellData.m_ShopInfo.Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                SItemDEF? ItemData = Global.DataMgr.GetItemDef(m_CellData.m_ShopInfo.ObjectId);
                if (ItemData != null)
                {
                    Global.ItemMgr.ShowSimpleToolTip(ItemData, false);
                }
                
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_CellData.m_ShopInfo.ObjectId);
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                SBootyDEF? BootyData = Global.DataMgr.GetBootyDef(m_CellData.m_ShopInfo.ObjectId);
                if (BootyData != null)
                    Global.BootyMgr.ShowToolTip(BootyData);
                break;
        }
    }
    public void OnBtnClick()
    {
        CNpcStoreWindow StoreWindow = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
        SItemDEF? Itemdef = Global.DataMgr.GetItemDef(m_CellData.m_ShopInfo.ItemId);

        //Error
        if (Itemdef == null)
        {
            Debug.LogWarning("ItemId " + m_CellData.m_ShopInfo.ItemId);
            return;
        }
        // An item definition with Amount 1 is capped at the number of empty inventory slots; any
        // other Amount is used as the cap itself. Amount 1 with 5 free slots gives 5, and Amount
        // 20 gives 20.
        ushort max = (Itemdef.Value.Amount == 1) ? Global.ItemMgr.EmptySlotCount() : Itemdef.Value.Amount;

        if(max == 0)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText((int)EINTERFACE_TEXT_DEF.ITF_ETC_INVENTORY_SLOT_NOT_SPACE_TEXT)
                                                   , EMSG_BOX_STYLE.OK, StoreWindow, null);
        }

        // Every case passes the shop entry as the return object, which BuyItem casts back to read
        // the item id and position.
        switch ((EPROPERTY_TYPE)m_CellData.m_ShopInfo.Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                SItemDEF? ObjectItemDef = Global.DataMgr.GetItemDef(m_CellData.m_ShopInfo.ObjectId);
                if (ObjectItemDef != null)
                {
                    Global.WindowMgr.CreateNumberBox(Itemdef, ObjectItemDef, m_CellData.m_ShopInfo.Amount, max, (object)m_CellData.m_ShopInfo,
                        ENUMBER_BOX_STYLE.BUY, (CWindow)StoreWindow, new NumberBoxEvent(BuyItem));
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                Global.WindowMgr.CreateNumberBox(Itemdef.Value, (EPOINT_TYPE)m_CellData.m_ShopInfo.ObjectId, m_CellData.m_ShopInfo.Amount, max, (object)m_CellData.m_ShopInfo,
                        ENUMBER_BOX_STYLE.BUY, (CWindow)StoreWindow, new NumberBoxEvent(BuyItem));
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                SBootyDEF? ObjectBootyDef = Global.DataMgr.GetBootyDef(m_CellData.m_ShopInfo.ObjectId);
                if (ObjectBootyDef != null)
                {
                    Global.WindowMgr.CreateNumberBox(Itemdef, ObjectBootyDef, m_CellData.m_ShopInfo.Amount, max, (object)m_CellData.m_ShopInfo,
                        ENUMBER_BOX_STYLE.BUY, (CWindow)StoreWindow, new NumberBoxEvent(BuyItem));
                }
                break;
        }
    }

    /// <summary>
    /// A cancelled box or any held network lock sends nothing. Otherwise Number units of the entry
    /// at Info.Pos are requested from this row's NPC and function.
    /// </summary>
    public void BuyItem(bool bResult, ushort Number, object ReturnObject)
    {
        if(!bResult)
        {
            return;
        }

        if(Global.NetworkMgr.IsNetLock())
        {
            return;
        }

        PacketDataDef.SHOPITEM_INFO Info = (PacketDataDef.SHOPITEM_INFO)ReturnObject;

        Global.NetworkMgr.ReqBuyItem(m_CellData.m_NpcId, Info.ItemId, Info.Pos, Number, m_CellData.m_FuncId);
    }
}
