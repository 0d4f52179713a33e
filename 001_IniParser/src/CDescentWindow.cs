/*
 * Lets the player put a target item and a material item into two slots, shows the extra item that
 * the material's enhancement level requires, and sends a descent request for the pair. The
 * material enters through SetItem or SetMaterialItem, and the target through SetDescentItem. Each
 * placed item is locked, and it is unlocked again when its slot is cleared or replaced. The target
 * must have the material's item type and a lower enhancement level; this is checked on placement
 * and again in CheckDescent before Send. The server reply arrives through UpdateResult, which
 * plays the director effects and then empties both slots.
 */
using System;
using UnityEngine;

public class CDescentWindow : CWindow
{
    /// <summary>
    /// Target slot item; it stays locked while it is held here.
    /// </summary>
    private CItem                   m_Item;
    /// <summary>
    /// Material slot item; its enhancement level selects the descent data.
    /// </summary>
    private CItem                   m_MaterialItem;

    /// <summary>
    /// Definition of the item the descent consumes; SetDescentNeedItem sets it, and it is reset to
    /// null together with the material slot.
    /// </summary>
    private SItemDEF?               m_NeedItemDef;
    /// <summary>
    /// Descent data looked up by the material's enhancement level; its Amount is the count of the
    /// need item required.
    /// </summary>
    private SItemDescent?           m_ItemDescent;

    public GameObject               m_MaterialItemIconPos;
    public GameObject               m_DescentItemIconPos;
    public GameObject               m_NeedItemIconPos;

    private CIcon2D                 m_MaterialItemIcon;
    private CIcon2D                 m_DescentItemIcon;
    private CIcon2D                 m_NeedItemIcon;

    public UILabel                  m_ItemInfoLabel;
    public UILabel                  m_MaterialInfoLabel;

    /// <summary>
    /// Server result, kept from UpdateResult until the delayed ShowResult callback reads it.
    /// </summary>
    private bool                    m_bResult;

    public CItem Item { get { return m_Item; } }
    public CItem MaterailItem { get { return m_MaterialItem; } }

    protected override void InitWindow()
    {
        // Each icon is created with the name of the handler method that runs when it is clicked.
        m_MaterialItemIcon = Global.WindowMgr.CreateIcon2D(m_MaterialItemIconPos, this, "OnMaterialIconCLick").GetComponent<CIcon2D>() as CIcon2D;
        m_DescentItemIcon = Global.WindowMgr.CreateIcon2D(m_DescentItemIconPos, this, "OnIconClick").GetComponent<CIcon2D>() as CIcon2D;
        m_NeedItemIcon = Global.WindowMgr.CreateIcon2D(m_NeedItemIconPos, this, "OnNeedItemIconClick").GetComponent<CIcon2D>() as CIcon2D;

        // The icons must exist before Clear runs, because InfoClear writes to all three of them.
        Clear();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // This runs both when the window is shown and when it is hidden, so each change of state
        // empties both slots and unlocks their items.
        Clear();
    }

    private void Clear()
    {
        ItemClear();
        InfoClear();
    }

    private void ItemClear()
    {
        // Unlock before dropping the reference, so an item never stays locked after it leaves the
        // window.
        if (m_Item != null)
        {
            m_Item.SetLock(false);
        }

        m_Item = null;

        if (m_MaterialItem != null)
        {
            m_MaterialItem.SetLock(false);
        }

        m_MaterialItem = null;
    }

    private void InfoClear()
    {
        m_DescentItemIcon.SetDefaultSprite();
        m_DescentItemIcon.SetTopTextLabel(string.Empty);

        m_MaterialItemIcon.SetDefaultSprite();
        m_MaterialItemIcon.SetTopTextLabel(string.Empty);

        m_NeedItemIcon.SetDefaultSprite();
        m_NeedItemIcon.SetCount(string.Empty);
        m_NeedItemIcon.gameObject.SetActive(false);

        m_ItemInfoLabel.text = string.Empty;
        m_MaterialInfoLabel.text = string.Empty;
        m_bResult = false;
    }

    /// <summary>
    /// Compares references with the target slot; returns false when either side is null.
    /// </summary>
    public bool IsDescentItem(CItem Item)
    {
        if (Item == null)
            return false;

        if (m_Item == null)
            return false;

        if (m_Item == Item)
            return true;

        return false;
    }

    public bool IsMaterialItem(CItem Item)
    {
        if (Item == null)
            return false;

        if (m_MaterialItem == null)
            return false;

        if (m_MaterialItem == Item)
            return true;

        return false;
    }

    public void SetItem(CItem Item)
    {
        if (Item == null)
            return;

        // Only types 1 to 19 pass this check; for example, a type 20 item returns here without any
        // notice.
        if (Item.ItemDef.Value.Type == 0 || Item.ItemDef.Value.Type >= 20)
            return;

        SetMaterialItem(Item);
    }

    public void SetDescentItem(CItem Item)
    {
        if (Item == null)
        {
            return;
        }

        // Choosing the item that is already in the target slot clears that slot first.
        if (Item == m_Item)
        {
            ClearDescentIcon();
        }

        // Each restriction that fails (class, then minimum level, then maximum level) asks a
        // yes/no question, and on yes the item is placed anyway. Because each check returns, only
        // the first failing check asks.
        if (Item.ItemLimit.Value.Class != 0)
        {
            if (Item.ItemLimit.Value.Class != Global.HERO.ObjectInfo.m_Class)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(2505), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
                {
                    if (bResult)
                    {
                        SetDescent(Item);
                    }
                }
                );

                return;
            }
        }

        // MinLev 0 means there is no lower bound; for example, MinLev 30 with hero level 25 asks
        // first.
        if (Item.ItemLimit.Value.MinLev != 0)
        {
            if (Item.ItemLimit.Value.MinLev > Global.HERO.ObjectInfo.m_Lev)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(2506), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
                {
                    if (bResult)
                    {
                        SetDescent(Item);
                    }
                }
                );

                return;
            }
        }

        // MaxLev 0 means there is no upper bound.
        if (Item.ItemLimit.Value.MaxLev != 0)
        {
            if (Item.ItemLimit.Value.MaxLev < Global.HERO.ObjectInfo.m_Lev)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(2507), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult)
                {
                    if (bResult)
                    {
                        SetDescent(Item);
                    }
                }
                );

                return;
            }
        }

        SetDescent(Item);
    }

    private void SetDescent(CItem Item)
    {
        if (Item == null)
        {
            return;
        }

        // Picking the current target a second time toggles it off.
        if (Item == m_Item)
        {
            ClearDescentIcon();
            return;
        }

        if (m_MaterialItem != null)
        {
            // Moving the material into the target slot empties the material slot, so the type and
            // level checks are skipped.
            if (m_MaterialItem == Item)
            {
                ClearMaterialIcon();
            }
            else
            {
                if (m_MaterialItem.ItemDef.Value.Type != Item.ItemDef.Value.Type)
                {
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(396));
                    return;
                }
                else if (m_MaterialItem.GetEnhanced() <= Item.GetEnhanced())
                {
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(395));
                    return;
                }
            }
        }

        if (m_Item != null)
        {
            m_Item.SetLock(false);
        }

        m_Item = null;
        m_Item = Item;

        m_DescentItemIcon.SetSprite(m_Item.ItemDef.Value.IconId);

        // Level 0 shows no "+" label.
        if (m_Item.GetEnhanced() > 0)
        {
            m_DescentItemIcon.SetTopTextLabel(string.Format("+{0}", Item.GetEnhanced()));
        }
        else
        {
            m_DescentItemIcon.SetTopTextLabel(string.Empty);
        }

        // The item is locked after the slot is set; the previous target was unlocked above.
        m_Item.SetLock(true);
        m_ItemInfoLabel.text = Global.DataMgr.GetNameText(m_Item.ItemDef.Value.NameId);
    }

    public void SetMaterialItem(CItem Item)
    {
        if (Item == null)
        {
            return;
        }

        // A material at enhancement 0 or below is refused with a notice.
        if (0 >= Item.GetEnhanced())
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(2501));
            return;
        }

        // Items with options are not placed as material. After confirmation, the craft screen is
        // opened through the hero menu if the craft content is active, and the item is handed to
        // the workshop window.
        if (0 < Item.GetOptionCount())
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(2500), EMSG_BOX_STYLE.YES_NO, this, delegate(bool bResult) 
            { 
                if (bResult)
                {
                    CHeroMenuWindow Window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                    if (null != Window && Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CRAFT, true, this))
                    {
                        Window.OnShowCraft();
                        CItemWorkshopWindow CraftWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                        CraftWindow.SetItem(Item);
                    }
                }
            }
            );
        }
        else
        {
            SetDescentMaterialItem(Item);
        }
    }

    private void SetDescentMaterialItem(CItem Item)
    {
        // Picking the current material again toggles it off.
        if (Item == m_MaterialItem)
        {
            ClearMaterialIcon();
            return;
        }

        if (m_Item != null)
        {
            // Moving the target into the material slot empties the target slot.
            if (m_Item == Item)
            {
                ClearDescentIcon();
            }
            else
            {
                // A type mismatch is refused here silently, while SetDescent shows a notice for
                // it.
                if (m_Item.ItemDef.Value.Type != Item.ItemDef.Value.Type)
                {
                    return;
                }
                else if (m_Item.GetEnhanced() >= Item.GetEnhanced())
                {
                    Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(395));
                    return;
                }
            }
        }

        if (m_MaterialItem != null)
        {
            m_MaterialItem.SetLock(false);
        }

        m_MaterialItem = null;
        m_MaterialItem = Item;

        m_MaterialItemIcon.SetSprite(m_MaterialItem.ItemDef.Value.IconId);

        if (m_MaterialItem.GetEnhanced() > 0)
        {
            m_MaterialItemIcon.SetTopTextLabel(string.Format("+{0}", Item.GetEnhanced()));
        }
        else
        {
            m_MaterialItemIcon.SetTopTextLabel(string.Empty);
        }

        m_MaterialItem.SetLock(true);

        m_MaterialInfoLabel.text = Global.DataMgr.GetNameText(m_MaterialItem.ItemDef.Value.NameId);

        // This needs m_MaterialItem to be set, so it runs last.
        SetDescentNeedItem();
    }

    private void SetDescentNeedItem()
    {
        if (m_MaterialItem == null)
            return;

        // Keyed by the material's enhancement level, so a +7 material reads the +7 entry.
        m_ItemDescent = Global.DataMgr.GetItemDescent(m_MaterialItem.GetEnhanced());
        string strText;
        // With no entry or no definition this returns early, and the need icon is left as it was.
        if (null == m_ItemDescent)
            return;

        m_NeedItemDef = Global.DataMgr.GetItemDef(m_ItemDescent.Value.ItemId);
        if (null == m_NeedItemDef)
            return;

        m_NeedItemIcon.SetSprite(m_NeedItemDef.Value.IconId);

        // Shows the owned count over the required count, e.g. "2/5" when 2 are held and 5 are
        // needed.
        strText = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount(m_NeedItemDef.Value.Id), m_ItemDescent.Value.Amount);
        m_NeedItemIcon.SetCount(strText);
        m_NeedItemIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks in this order: both slots are filled, the target's level is below the material's, and
    /// enough of the need item is held. Each failure shows error text keyed by the absolute value
    /// of the error code as a short.
    /// </summary>
    private bool CheckDescent()
    {
        if (m_Item == null || m_MaterialItem == null)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(System.Math.Abs((short)EERROR_CODE.COMMON_INVALID_PROTOCOL)));
            return false;
        }

        if (m_Item.GetEnhanced() >= m_MaterialItem.GetEnhanced())
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(System.Math.Abs((short)EERROR_CODE.RELEASE_POPUPNOTICE_DESCENT_AMOUNT_LIMIT)));
            return false;
        }

        // Relies on SetDescentNeedItem having filled both need fields for the current material.
        if (Global.ItemMgr.GetItemCount(m_NeedItemDef.Value.Id) < m_ItemDescent.Value.Amount)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(System.Math.Abs((short)EERROR_CODE.NEED_MATERIAL_ITEM)));
            return false;
        }

        return true;
    }

    public void OnBtnDescent()
    {
        if (CheckDescent())
        {
            Send();
        }
    }

    /// <summary>
    /// Clicking the target icon empties the target slot; a null icon is ignored.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        if (null == Icon)
        {
            return;
        }

        ClearDescentIcon();
    }

    /// <summary>
    /// The placement methods also call this to move a target out of its slot or toggle it off.
    /// </summary>
    public void ClearDescentIcon()
    {
        m_DescentItemIcon.SetDefaultSprite();
        m_DescentItemIcon.SetTopTextLabel(string.Empty);
        m_ItemInfoLabel.text = string.Empty;

        if (m_Item != null)
        {
            m_Item.SetLock(false);
        }

        m_Item = null;
    }

    public void OnMaterialIconCLick(CBaseIcon Icon)
    {
        if (null == Icon)
        {
            return;
        }

        ClearMaterialIcon();
    }

    /// <summary>
    /// The need-item data is cleared here as well, because it depends on the material.
    /// </summary>
    public void ClearMaterialIcon()
    {
        m_MaterialItemIcon.SetDefaultSprite();
        m_MaterialItemIcon.SetTopTextLabel(string.Empty);

        m_NeedItemIcon.SetDefaultSprite();
        m_NeedItemIcon.SetCount(string.Empty);
        m_NeedItemIcon.gameObject.SetActive(false);

        if (m_MaterialItem != null)
        {
            m_MaterialItem.SetLock(false);
        }

        m_MaterialItem = null;
        m_NeedItemDef = null;
        m_ItemDescent = null;

        m_MaterialInfoLabel.text = string.Empty;
    }

    public void OnNeedItemIconClick(CBaseIcon Icon)
    {
        if (null == Icon)
        {
            return;
        }

        // The tooltip is shown only while a need item is known.
        if (m_NeedItemDef != null)
        {
            Global.ItemMgr.ShowToolTipDef(m_NeedItemDef, false, 0);
        }
    }

    private void Send()
    {
        // Sends the inventory slot positions of both items; the outcome comes back through
        // UpdateResult.
        Global.NetworkMgr.ReqDescentItem(m_Item.m_SlotPos, m_MaterialItem.m_SlotPos);
        Global.ItemMgr.HideToolTip();
    }

    public void UpdateResult(bool bResult)
    {
        m_bResult = bResult;
        CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        // The work effect runs for 1 second and then calls ShowResult, which reads the m_bResult
        // stored above.
        Window.ShowWorkEffect(ShowResult, 1.0f);
    }

    private void ShowResult()
    {
        if (m_bResult)
        {
            CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
            // Both branches clear both slots after the 1-second effect; only the effect differs.
            Window.ShowSuccessEffect(
                delegate()
                {
                    ClearDescentIcon();
                    ClearMaterialIcon();
                }, 1f);
        }
        else
        {
            CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
            Window.ShowFailEffect(
                delegate()
                {
                    ClearDescentIcon();
                    ClearMaterialIcon();
                }, 1f);
        }
    }
}
