/*
 * Shows the hero's equipped items as a grid of 2D icons, with a normal tab and a costume tab.
 * InitWindow creates one icon per anchor in m_IconPos and fills two maps from item slot id to icon
 * index. SetItem looks up each mapped slot through Global.ItemMgr, binds the item found to its
 * icon, links the icon back to the item, and unbinds the icons past the tab's range. Icon clicks
 * keep a single selected icon and open a tooltip, and the helmet toggle sends an option request
 * that UpdateVisibleHelmet later reflects from the hero's state.
 */
using System.Collections.Generic;
using UnityEngine;

public class CEquipmentWindow : CWindow, IMark
{
	/// <summary>
	/// Chooses which slot map SetItem uses; m_Tab starts at NORMAL, its default value.
	/// </summary>
	enum ETab
	{
		NORMAL,
		COSTUME
	}

    public UILabel m_TabLabel;

    public GameObject[] m_IconPos;
    public UIToggle m_VisibleHeadToggle;

    private int m_EquipIconCount;
    private CItemIcon2D[] m_EquipIcon;
    private ETab m_Tab;
    /// <summary>
    /// The one highlighted icon; Clear and OnIconClick deselect it before it is dropped or
    /// replaced.
    /// </summary>
    private CItemIcon2D m_SelectItemIcon = null;
    /// <summary>
    /// Maps an item slot id passed to ItemMgr.FindItem to an index into m_EquipIcon, e.g. slot 4
    /// shows in icon 2 and slot 31 in icon 12.
    /// </summary>
    private Dictionary<ushort, ushort> m_NormalPos = new Dictionary<ushort, ushort>();
    /// <summary>
    /// Costume slots 16 to 21 fill icons 0 to 5.
    /// </summary>
    private Dictionary<ushort, ushort> m_CostumePos = new Dictionary<ushort, ushort>();

	protected override void InitWindow()
	{
        m_EquipIconCount = m_IconPos.Length;
        m_EquipIcon = new CItemIcon2D[m_EquipIconCount];
        for (int i = 0; i < m_EquipIconCount; ++i)
        {
            m_EquipIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_IconPos[i], this, null).GetComponent<CItemIcon2D>();
            m_EquipIcon[i].SetSelectSprite();
            m_EquipIcon[i].gameObject.SetActive(false);
        }

        // The normal map uses icon indices 0 to 12, and SetIcon indexes m_EquipIcon directly, so
        // m_IconPos needs at least 13 anchors for SetItem to succeed.
        m_NormalPos.Add((ushort)0, (ushort)0);
        m_NormalPos.Add((ushort)1, (ushort)1);
        m_NormalPos.Add((ushort)4, (ushort)2);
        m_NormalPos.Add((ushort)5, (ushort)3);
        m_NormalPos.Add((ushort)2, (ushort)4);
        m_NormalPos.Add((ushort)7, (ushort)5);
        m_NormalPos.Add((ushort)11, (ushort)6);
        m_NormalPos.Add((ushort)10, (ushort)7);
        m_NormalPos.Add((ushort)9, (ushort)8);
        m_NormalPos.Add((ushort)8, (ushort)9);
        m_NormalPos.Add((ushort)12, (ushort)10);
        m_NormalPos.Add((ushort)6, (ushort)11);
        m_NormalPos.Add((ushort)31, (ushort)12);

        m_CostumePos.Add((ushort)16, (ushort)0);
        m_CostumePos.Add((ushort)17, (ushort)1);
        m_CostumePos.Add((ushort)20, (ushort)2);
        m_CostumePos.Add((ushort)21, (ushort)3);
        m_CostumePos.Add((ushort)18, (ushort)4);
        m_CostumePos.Add((ushort)19, (ushort)5);

        // The toggle is on when the helmet is shown, the inverse of IsHideHelmet;
        // UpdateVisibleHelmet repeats this mapping.
        if (!Global.HERO.ObjectState.IsHideHelmet)
        {
            m_VisibleHeadToggle.value = true;
        }
        else
        {
            m_VisibleHeadToggle.value = false;
        }
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

        // Activation unbinds every icon through ClearIcon before SetItem rebinds them, while
        // deactivation only drops the selection.
        if (bActive)
        {
            this.ClearIcon();
            this.SetItem();
        }
        else
        {
            this.Clear();
        }
	}

    public void UIReset()
    {
        // Unlike OnActive, icons are not unbound first; SetItem overwrites each mapped icon
        // through SetIcon and unbinds the ones past the tab's range.
        this.Clear();
        this.SetItem();
    }

    private void ClearIcon()
    {
        for (int i = 0; i < m_EquipIcon.Length; ++i)
        {
            if (null != m_EquipIcon[i].m_Item)
            {
                m_EquipIcon[i].m_Item.DelLinkIcon();
            }
            m_EquipIcon[i].UnBindItem(true);
        }
    }

    void Clear()
    {
        if (null != m_SelectItemIcon)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }
    }

    /// <summary>
    /// Removes the previously bound item's link to this icon before binding the new one; a null
    /// Item leaves the icon unbound.
    /// </summary>
    private void SetIcon(int Pos, CItem Item)
    {
        if (null != m_EquipIcon[Pos].m_Item)
        {
            m_EquipIcon[Pos].m_Item.DelLinkIcon();
        }
        if (null != Item)
        {
            m_EquipIcon[Pos].BindItem(Item, true);
            Item.AddLinkIcon(m_EquipIcon[Pos]);
        }
        else
        {
            m_EquipIcon[Pos].UnBindItem(true);
        }
    }

    public void SetItem()
    {
        int Pos = 0;
        if ((int)ETab.NORMAL == (int)m_Tab)
        {
            // Only slot ids below the icon count are tried, so with 13 icons slot 31 falls outside
            // the loop and is set right after it.
            for (ushort i = 0; i < 0 + m_EquipIconCount; ++i)
            {
                if (!m_NormalPos.ContainsKey(i))
                {
                    continue;
                }
                CItem Item = Global.ItemMgr.FindItem(i);
                Pos = m_NormalPos[i];
                this.SetIcon(Pos, Item);
            }

            CItem WingItem = Global.ItemMgr.FindItem((ushort)31);
            Pos = m_NormalPos[(ushort)31];
            this.SetIcon(Pos, WingItem);
        }
        else
        {
            for (ushort i = 16; i < 22; ++i)
            {
                if (!m_CostumePos.ContainsKey(i))
                {
                    continue;
                }
                CItem Item = Global.ItemMgr.FindItem(i);
                Pos = m_CostumePos[i];
                this.SetIcon(Pos, Item);
            }
            // The costume tab uses 6 icons, so Pos becomes 5 and icons 6 and up are unbound below.
            Pos = m_CostumePos.Count - 1;
        }

        // Pos is the highest icon index used by the tab: 12 in the normal tab (slot 31), the last
        // costume index in the costume tab. Every icon after it is unlinked and unbound; nothing is
        // cleared when Pos is 0.
        if (Pos != 0)
        {
            for (int i = Pos + 1; i < m_EquipIcon.Length; ++i)
            {
                if (null != m_EquipIcon[i].m_Item)
                {
                    m_EquipIcon[i].m_Item.DelLinkIcon();
                }
                m_EquipIcon[i].UnBindItem(true);
            }
        }
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        if (null != m_SelectItemIcon)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }

        // The previous selection was cleared above, so at most one icon is highlighted at a time.
        m_SelectItemIcon = Icon as CItemIcon2D;
        m_SelectItemIcon.SetSelect(true);

        if (null != m_SelectItemIcon.m_Item)
        {
            // Bit 0 of the item definition's Attrib selects the tooltip type: clear gives EQUIP,
            // set gives VIEW.
            if ((m_SelectItemIcon.m_Item.ItemDef.Value.Attrib & 1u) == 0u)
            {
                Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.EQUIP, false, 0);
            }
            else
            {
                Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW, false, 0);
            }
        }
    }

    public void OnTab0()
    {
        if (null == UIToggle.current)
        {
            return;
        }

        // The toggle being off selects the costume tab; each switch drops the selection, rebinds
        // the icons and sets the tab label from interface text.
        if( !UIToggle.current.value )
        {
            m_Tab = ETab.COSTUME;
            Clear();
            SetItem();
            m_TabLabel.text = Global.DataMgr.GetInterFaceText(195);
        }
        else
        {
            m_Tab = ETab.NORMAL;
            Clear();
            SetItem();
            m_TabLabel.text = Global.DataMgr.GetInterFaceText(194);
        }
    }

    public void OnVisibleHelmet()
    {
        // The request asks for the opposite of the current hide state (hidden sends 0, shown sends
        // 1); the toggle itself is only resynced from the hero's state by UpdateVisibleHelmet.
        Global.WindowMgr.WaitingWindow.Play(true, true);

        if (Global.HERO.ObjectState.IsHideHelmet)
        {
            Global.NetworkMgr.ReqUpdateCharacterOption(0);
        }
        else
        {
            Global.NetworkMgr.ReqUpdateCharacterOption(1);
        }
    }

    public void UpdateVisibleHelmet()
    {
        if (!Global.HERO.ObjectState.IsHideHelmet)
        {
            m_VisibleHeadToggle.value = true;
        }
        else
        {
            m_VisibleHeadToggle.value = false;
        }
    }

    public void MarkCollect()
    {
        // Both maps are walked the same way, marking the icon texture id of each equipped item
        // found by slot id.
        Dictionary<ushort, ushort>.Enumerator Iter = m_NormalPos.GetEnumerator();
        while (Iter.MoveNext())
        {
            if (Iter.Current.Value == 0)
            {
                continue;
            }
            // The lookup uses the slot id (Key). Entries with index 0
            // are skipped.
            CItem Item = Global.ItemMgr.FindItem(Iter.Current.Key);
            if (null == Item)
            {
                continue;
            }
            Global.AssetBundleMgr.MarkTexture(Item.ItemDef.Value.IconId);
        }

        Iter = m_CostumePos.GetEnumerator();
        while (Iter.MoveNext())
        {
            if (Iter.Current.Value == 0)
            {
                continue;
            }
            CItem Item = Global.ItemMgr.FindItem(Iter.Current.Key);
            if (null == Item)
            {
                continue;
            }
            Global.AssetBundleMgr.MarkTexture(Item.ItemDef.Value.IconId);
        }
    }
}
