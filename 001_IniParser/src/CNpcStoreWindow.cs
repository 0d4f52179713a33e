/*
 * Runs an NPC shop with a buy tab, a reusable scroll grid filled by AddBuyItem, and a sell tab of
 * sixteen fixed slots filled from the inventory by AddSellItem. Switching tabs also switches the
 * inventory window's mode. Items placed in sell slots are locked and their prices added to a
 * running total. After confirmation, SellItem sends one request covering every slotted item and
 * then empties the slots; deactivation clears both tabs.
 */
using UnityEngine;
using System;
//=================================================================================

//상점 NPC

//=================================================================================

public class CNpcStoreWindow : CWindow, IMark
{
    public GameObject m_Scroll;
    public GameObject m_Icons;

    public UIReuseGrid m_ScrollGrid;
    
    public GameObject[] m_StoreIconPos;
    CItemIcon2D[] m_ItemIcon;
    /// <summary>
    /// Fixed slot count; m_StoreIconPos must hold at least this many positions, because InitWindow
    /// indexes it directly.
    /// </summary>
    int m_IconCount = 16;

    public GameObject m_SellButton;
    public GameObject m_SellCanselButton;
    /// <summary>
    /// Number of filled sell slots; SellItem sizes the request array from it.
    /// </summary>
    UInt16 m_SellItemCount;

    public UIToggle[] m_Toggle;
    public UILabel m_SellLabel;
    public UILabel m_BackLabel;		//상태 라벨
    Int64 m_SellGold = 0;
    
    protected override void InitWindow()
    {
        m_ItemIcon = new CItemIcon2D[m_IconCount];

        m_ScrollGrid.InitData(null);

        for (int i = 0; i < m_IconCount; i++)
        {
            // Each slot icon reports clicks to this window, which makes OnIconClick the way to
            // remove an item.
            m_ItemIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_StoreIconPos[i], this, null).GetComponent<CItemIcon2D>();
            m_ItemIcon[i].gameObject.SetActive(false);
            m_ItemIcon[i].m_IconLockUse = false;
        }
        Clear();
        for (int i = 0; i < m_Toggle.Length; i++)
        {
            m_Toggle[i].value = false;
        }
    }

    protected override void Start()
    {
        base.Start();
        m_ScrollGrid.UpdateAllCellData();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive == true)
        {
            SetBuyTap();
            // Toggle 0 is the buy tab and toggle 1 the sell tab; activation always opens on buy.
            m_Toggle[1].value = false;
            m_Toggle[0].value = true;
        }
        else
        {
            RemoveBuyItemAll();
            RemoveSellItemAll();
            Clear();
        }
    }
    
    void Clear()
    {
        m_Scroll.SetActive(false);
        m_Icons.SetActive(false);
        

        for (int i = 0; i < m_IconCount; i++)
        {
            m_ItemIcon[i].UnBindItem(true);
            m_ItemIcon[i].gameObject.SetActive(false);
        }

        m_SellButton.SetActive(false);
        m_SellCanselButton.SetActive(false);
    }

	void SetBuyTap()
	{
		Clear();
		CInventoryWindow win = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
		if (win != null)
		{
			win.SetMode(EINVENTORY_MODE.Buy);
		}
		m_Scroll.SetActive(true);
		m_BackLabel.text = Global.DataMgr.GetInterFaceText(233);
	}

	void SetSellTap()
	{
		Clear();
		CInventoryWindow win = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
		if (win != null)
		{
			win.SetMode(EINVENTORY_MODE.Sell);
		}
		
		m_Icons.SetActive(true);
        m_SellButton.SetActive(true);
        m_SellCanselButton.SetActive(true);
        m_SellGold = 0;
        m_SellLabel.text = "0";
		m_BackLabel.text = Global.DataMgr.GetInterFaceText(234);
    }

    public void AddBuyItem(uint NpcId, PacketDataDef.SHOPITEM_INFO Info, UInt16 FuncId)
    {
        CStoreCellData storeCellData = new CStoreCellData();
        storeCellData.m_NpcId = NpcId;
        storeCellData.Index = Info.Pos;
        storeCellData.m_ShopInfo = Info;
        storeCellData.m_FuncId = FuncId;
        m_ScrollGrid.AddItem(storeCellData, false);
    }

    public void UpdateGridCellData()
    {
        m_ScrollGrid.UpdateAllCellData();
    }

    public void RemoveBuyItemAll()
    {
        m_SellItemCount = 0;
        m_ScrollGrid.ClearItem(false);        
    }
    /// <summary>
    /// Fills the first empty slot. When all sixteen are full, the item is ignored and stays
    /// unlocked. The price is multiplied by the stack count; for example, 5 items at 10 add 50. The
    /// label shows the total with group separators.
    /// </summary>
    public void AddSellItem(CItem Item)
    {
        for (int i = 0; i < m_IconCount; i++)
		{			
			if (m_ItemIcon[i].m_Item == null)
			{
				Item.SetLock(true, true);
				m_ItemIcon[i].BindItem(Item, true);				
				m_SellItemCount++;
				m_SellGold += Item.ItemDef.Value.Price * Item.GetItemCount();
                m_SellLabel.text = string.Format("{0:n0}", m_SellGold);
                return;
			}
		}
    }

    /// <summary>
    /// Unlocks every slotted item before unbinding it, so the inventory can use those items again.
    /// </summary>
    public void RemoveSellItemAll()
    {
        for (int i = 0; i < m_IconCount; i++)
        {
            if (m_ItemIcon[i].m_Item != null)
            {
                m_ItemIcon[i].m_Item.SetLock(false, true);
            }
            m_ItemIcon[i].UnBindItem(true);
            m_ItemIcon[i].gameObject.SetActive(false);
        }

        m_SellItemCount = 0;
        m_SellGold = 0;
        m_SellLabel.text = "0";
    }


    public void OnTabBuy()
    {
        RemoveSellItemAll();       
        SetBuyTap();
     }

    public void OnTabSell()
    {
        SetSellTap();
    }

    public void OnBtnSell()
    {
        if (m_SellItemCount > 0)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(131), EMSG_BOX_STYLE.YES_NO, this, SellItem);
        }
    }

    public void OnBtnSellCansel()
    {
        RemoveSellItemAll();
    }

    /// <summary>
    /// Clicking a filled slot takes the item back, subtracts its value with the total clamped at 0,
    /// and unlocks it.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        CItemIcon2D item = Icon as CItemIcon2D;
        if (item.m_Item != null)
        {
            m_SellGold -= item.m_Item.ItemDef.Value.Price * item.m_Item.GetItemCount();
            if (m_SellGold < 0)
            {
                m_SellGold = 0;
            }
            if (m_SellItemCount > 0)
            {
                m_SellItemCount--;
            }
        }
        m_SellLabel.text = string.Format("{0:n0}", m_SellGold);
        if (item.m_Item != null) item.m_Item.SetLock(false, true);
        item.UnBindItem(true);
    }

    public void SellItem(bool bResult)
    {
        if (bResult == false)
        {
            return;
        }
        if (Global.NetworkMgr.IsNetLock())
        {
            return;
        }
        // Slots holding an item with def ID 0 are skipped, so fewer entries than the array's
        // length may be filled.
        PacketDataDef.SELLITEM_INFO[] ItemInfo = new PacketDataDef.SELLITEM_INFO[m_SellItemCount];
        UInt16 BufferIndex = 0;
        for (int i = 0; i < m_IconCount; i++)
        {            
            if (m_ItemIcon[i].m_Item != null && m_ItemIcon[i].m_Item.m_ItemDefID != 0)
            {
                ItemInfo[BufferIndex].ItemId = m_ItemIcon[i].m_Item.m_ItemDefID;
				ItemInfo[BufferIndex++].Pos = m_ItemIcon[i].m_Item.m_SlotPos;
            }
        }
        Global.NetworkMgr.ReqSellItem(ItemInfo);
        RemoveSellItemAll();
    }

	/// <summary>
	/// Marks the icon texture of each item currently in a sell slot.
	/// </summary>
	public void MarkCollect()
	{
		for (int i = 0; i < m_IconCount; i++)
		{
			if (m_ItemIcon[i].m_Item != null)
			{
				Global.AssetBundleMgr.MarkTexture(m_ItemIcon[i].m_Item.ItemDef.Value.IconId);
			}
			
		}
	}
}
