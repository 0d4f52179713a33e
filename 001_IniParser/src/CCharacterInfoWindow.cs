/*
 * Shows another character's profile, equipment and wing on the shared Global.ViewCharacter model.
 * The caller fills the window with AddViewInfo, AddItem and AddWing, then activates it.
 * OnActive(true) binds the stored items to icons and builds the model from m_ItemList. The normal
 * and costume tabs map equipment slots to the same icon row through two position tables.
 * Deactivation hides the model, wipes all stored data and gives the model back to an open hero
 * menu, so the data must be sent again before each showing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CCharacterInfoWindow : CWindow
{
	private enum ETab
	{
		NORMAL,
		COSTUME,
	}

	public UILabel m_InfoLabel;
	public UILabel m_TabLabel;
	public GameObject[] m_IconPos;
	public GameObject m_ViewLeft;
	public GameObject m_ViewRight;
	public UIToggle m_Toggle;
	public UIPanel m_Panel;

	private int m_EquipIconCount;
	private CItemIcon2D[] m_EquipIcon;

	/// <summary>
	/// Maps an equipment slot value to an index into m_EquipIcon and m_IconPos; m_CostumePos does
	/// the same for costume slots, reusing icons 0 to 5.
	/// </summary>
	private Dictionary<ushort, ushort> m_NormalPos = new Dictionary<ushort, ushort>();
	private Dictionary<ushort, ushort> m_CostumePos = new Dictionary<ushort, ushort>();

	/// <summary>
	/// Indexed directly by equipment slot position, so each slot holds at most one item.
	/// </summary>
	private CItem[] m_ItemList = new CItem[32];

	private ETab m_Tab = ETab.NORMAL;
	private CItemIcon2D m_SelectItemIcon;

	/// <summary>
	/// Null means the character has no wing; this also decides whether DeleteAll has a wing to turn
	/// off.
	/// </summary>
	private PacketDataDef.WING_INFO? m_WingInfo;

	private PacketDataDef.VIEWCHARACTER_INFO? m_ViewInfo;

	//===========================================================================
	protected override void InitWindow()
	{
		// The number of icons is set by how many anchor objects are assigned to m_IconPos.
		m_EquipIconCount = m_IconPos.Length;
		m_EquipIcon = new CItemIcon2D[m_EquipIconCount];

		for (int i = 0; i < m_EquipIconCount; ++i)
		{
			m_EquipIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_IconPos[i], this).GetComponent<CItemIcon2D>();
			m_EquipIcon[i].SetSelectSprite();
			m_EquipIcon[i].gameObject.SetActive(false);
		}

		// 일반. 모델에서 어느 방향에 있는지
		m_NormalPos.Add((ushort)EEQUIP_POS.HELMET, 0);
		m_NormalPos.Add((ushort)EEQUIP_POS.ARMOR, 1);
		m_NormalPos.Add((ushort)EEQUIP_POS.BELT, 2);
		m_NormalPos.Add((ushort)EEQUIP_POS.GAUNTLET, 3);

		m_NormalPos.Add((ushort)EEQUIP_POS.FIRST_RING, 4);
		m_NormalPos.Add((ushort)EEQUIP_POS.AMULET, 5);
		m_NormalPos.Add((ushort)EEQUIP_POS.LEFT_RING, 6);
		m_NormalPos.Add((ushort)EEQUIP_POS.SECOND_RING, 7);
		m_NormalPos.Add((ushort)EEQUIP_POS.THIRD_RING, 8);
		m_NormalPos.Add((ushort)EEQUIP_POS.FOURTH_RING, 9);

		m_NormalPos.Add((ushort)EEQUIP_POS.NECKLACE, 10);
		m_NormalPos.Add((ushort)EEQUIP_POS.BOOTS, 11);
		m_NormalPos.Add((ushort)EEQUIP_POS.SHOULDER, 12);

		// 코스튬. 모델에서 어느 방향에 있는지
		m_CostumePos.Add((ushort)EEQUIP_POS.COSTUME_HELMET, 0);
		m_CostumePos.Add((ushort)EEQUIP_POS.COSTUME_ARMOR, 1);
		m_CostumePos.Add((ushort)EEQUIP_POS.COSTUME_SASH, 2);
		m_CostumePos.Add((ushort)EEQUIP_POS.COSTUME_WEAPON, 3);
		m_CostumePos.Add((ushort)EEQUIP_POS.COSTUME_ARTIFACT1, 4);
		m_CostumePos.Add((ushort)EEQUIP_POS.COSTUME_ARTIFACT2, 5);
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (bActive)
		{
			// Without a prior AddViewInfo the window opens with no icons or model set up.
			if (m_ViewInfo == null)
				return;

			// Puts the toggle back on the normal tab so it matches m_Tab.
			m_Toggle.value = true;

			m_Tab = ETab.NORMAL;
			ClearIcon();
			SetItem();

			UpdateViewModel();

			Global.WindowMgr.HideWindow(EWINDOW_ID.NoticeListWindow);
			Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.CharacterInfoWindow, null);
		}
		else
		{
			Global.ViewCharacter.HideModel();

			Clear();
			DeleteAll();
			Global.ItemMgr.HideToolTip();

			// Global.ViewCharacter is the model this window just hid and emptied, so an open hero
			// menu rebuilds its own model and equipment on it.
			if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.HeroMenuWindow))
			{
				var window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (window != null)
				{
					window.SetModel();
					window.UpdateEquipment(false);
				}
			}

			Global.WindowMgr.PopDisplayStack(false);
		}
	}

	//===========================================================================
	public void DeleteAll()
	{
		Global.ViewCharacter.RemoveEquipmentAll();

		// A wing is only turned off when one was added for this character.
		if (m_WingInfo != null)
			Global.ViewCharacter.AddWing(EWING_STATE.EWING_STATE_VISIBLE_OFF);

		for (int i = 0; i < m_ItemList.Length; ++i)
			m_ItemList[i] = null;

		m_WingInfo = null;
		m_ViewInfo = null;		
	}

	public void AddViewInfo(PacketDataDef.VIEWCHARACTER_INFO? Info)
	{
		m_ViewInfo = Info;

		// info 적용
		StringBuilder message = new StringBuilder();
		// Info must have a value, because reading .Value on a null nullable throws
		// InvalidOperationException.
		if (!string.IsNullOrEmpty(Info.Value.szGuildName))
		{
			// NGUI colour markup: the guild name is tinted and closed with [-].
			message.AppendFormat("[ffbb00]{0}[-]", Info.Value.szGuildName);
			message.AppendLine();
		}

		message.Append(Info.Value.szName);
		message.AppendLine();

		message.AppendFormat("Lv.{0}", Info.Value.Lev);
		message.AppendLine();
		message.AppendLine();

		message.Append("[FFBB00]");
		// Interface text 199 is used as the format string, and the gear score fills its {0}.
		message.AppendFormat(Global.DataMgr.GetInterFaceText(199), Info.Value.GearScore);

		m_InfoLabel.text = message.ToString();
	}

	public void AddItem(PacketDataDef.ITEM_INFO Info)
	{
		// Slots at or beyond RIGHT_CESTUS are never stored, so they reach neither the icons nor
		// the model.
		if (Info.Pos >= (ushort)EEQUIP_POS.RIGHT_CESTUS)
			return;

		// An item id with no definition is dropped without any message.
		SItemDEF? itemDef = Global.DataMgr.GetItemDef(Info.ItemId);
		if (itemDef == null)
			return;

		CItem item = new CItem();
		item.m_IDX = Info.Idx;
		item.m_ItemDefID = Info.ItemId;
		item.m_SlotPos = Info.Pos;
		item.Init(itemDef);
		item.SetItemCount((UInt32)Info.Amount);
		item.SetEnhanced(Info.Enhanced);
		item.SetLifeTime(Info.LifeTime);
		item.SetReforge(Info.Lev, Info.Exp);
		item.SetOptionItem(Info);
		item.SetPolishing(Info);

		// A second item for the same Pos replaces the first.
		m_ItemList[Info.Pos] = item;
	}

	public void AddWing(PacketDataDef.WING_INFO? Info)
	{
		m_WingInfo = Info;
	}

	private void UpdateViewModel()
	{
		// Clears the previous character's gear before the default parts are set and the model is
		// shown.
		Global.ViewCharacter.RemoveEquipmentAll();

		Global.ViewCharacter.SetDefaultParts(	(ECHARACTER_GENDER)m_ViewInfo.Value.Gender,
												(ECHARACTER_RACE)m_ViewInfo.Value.Race,
												(ECHARACTER_CLASS)m_ViewInfo.Value.Class,
												m_ViewInfo.Value.Face,
												m_ViewInfo.Value.Hair );
		Global.ViewCharacter.ShowModel(NGUITools.FindCameraForLayer(gameObject.layer), m_ViewLeft.transform, m_ViewRight.transform);

		Global.ViewCharacter.ItemEquip(m_ItemList);

		if (m_WingInfo != null)
			Global.ViewCharacter.AddWing((EWING_STATE)m_WingInfo.Value.State, m_WingInfo.Value.Grade, m_WingInfo.Value.CostumeId);
		else
			Global.ViewCharacter.AddWing(EWING_STATE.EWING_STATE_VISIBLE_OFF);

		Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)m_ViewInfo.Value.Class);
	}

	//...................................................................................
	private void ClearIcon()
	{
		// Breaks the item-to-icon back link before unbinding, so the item keeps no reference to
		// this window's icons.
		for (int i = 0; i < m_EquipIcon.Length; ++i)
		{
			if (m_EquipIcon[i].m_Item != null)
				m_EquipIcon[i].m_Item.DelLinkIcon();

			m_EquipIcon[i].UnBindItem();
		}
	}

	private void Clear()
	{
		if (m_SelectItemIcon != null)
		{
			m_SelectItemIcon.SetSelect(false);
			m_SelectItemIcon = null;
		}
	}

	public void SetItem()
	{
		int endPos = 0;
		int lastPos = 0;

		if (m_Tab == ETab.NORMAL)
		{
			// Walks slot values HELMET up to HELMET+m_EquipIconCount-1, and each one must be a key
			// in m_NormalPos or the indexer throws KeyNotFoundException. For example, with 13
			// icons the loop covers exactly the 13 mapped slots.
			for (ushort i = (ushort)EEQUIP_POS.HELMET; i < (ushort)EEQUIP_POS.HELMET + m_EquipIconCount; ++i)
			{
				endPos = m_NormalPos[i];
				lastPos = Math.Max(lastPos, endPos);

				// The icon's old item drops its link first, so it never points at an icon that now
				// shows another item.
				if (m_EquipIcon[endPos].m_Item != null)
					m_EquipIcon[endPos].m_Item.DelLinkIcon();

				CItem item = m_ItemList[i];
				if (item != null)
				{
					m_EquipIcon[endPos].BindItem(item);
					(item as CItem).AddLinkIcon(m_EquipIcon[endPos]);
				}
				else
				{
					m_EquipIcon[endPos].UnBindItem();
				}
			}
		}
		else
		{
			// Exactly six costume slots are walked, filling icons 0 to 5 through m_CostumePos.
			for (ushort i = (ushort)EEQUIP_POS.COSTUME_HELMET; i < (ushort)EEQUIP_POS.COSTUME_HELMET + 6; ++i)
			{
				endPos = m_CostumePos[i];
				lastPos = Math.Max(lastPos, endPos);

				CItem item = m_ItemList[i];
				if (item != null)
				{
					m_EquipIcon[endPos].BindItem(item);
					(item as CItem).AddLinkIcon(m_EquipIcon[endPos]);
				}
				else
				{
					if (m_EquipIcon[endPos].m_Item != null)
						m_EquipIcon[endPos].m_Item.DelLinkIcon();

					m_EquipIcon[endPos].UnBindItem();
				}
			}
		}

		// lastPos is the highest icon index filled. Every icon after it is emptied, so leftovers
		// from the other tab disappear. For example, on the costume tab lastPos is 5, so icons 6
		// to Length-1 are cleared.
		if (lastPos != 0)
		{
			for (int i = lastPos + 1; i < m_EquipIcon.Length; ++i)
			{
				if (m_EquipIcon[i].m_Item != null)
					m_EquipIcon[i].m_Item.DelLinkIcon();

				m_EquipIcon[i].UnBindItem();
			}
		}
	}

	public override void OnIconClick(CBaseIcon Icon)
	{
		if (m_SelectItemIcon != null)
		{
			m_SelectItemIcon.SetSelect(false);
			m_SelectItemIcon = null;
		}

		// Only one icon is highlighted at a time; the tooltip is drawn at the panel depth plus one
		// so it sits above this window.
		m_SelectItemIcon = Icon as CItemIcon2D;		
		m_SelectItemIcon.SetSelect(true);
		
		Global.ItemMgr.ShowToolTipView(m_SelectItemIcon.m_Item, CItemInfoWindow.EType.Right, false, m_Panel.depth + 1);
	}

	//===========================================================================
	public void OnTab0()
	{
		// NGUI sets UIToggle.current only while it is raising a toggle callback. An unchecked
		// toggle selects the costume tab, and a checked one selects the normal tab.
		if (UIToggle.current == null)
			return;

		if (!UIToggle.current.value)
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

//-----------------------------------------------------------------------------
	public void OnClickCloseBtn()
	{
		SetActiveWindow(false);

		if (Global.NoticeMgr.IsShowNoticeAlarms())
			Global.WindowMgr.ShowWindow(EWINDOW_ID.NoticeListWindow);
	}

	public override void OnDragChild(GameObject Child, Vector2 Delta)
	{
		if (Global.ViewCharacter.Model != null)
		{
			CBaseModelControl ModelUnit = Global.ViewCharacter.ModelUnit;
			// Horizontal drag turns the model about its vertical axis at -0.5 per unit, so a drag
			// of Delta.x = 10 gives -5.
			CViewModel.SetModelRotation(ref ModelUnit, 0.0f, (-0.5f * Delta.x), 0.0f);
		}
	}
	//===========================================================================
}
