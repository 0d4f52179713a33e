/*
 * Manages crafting on one target item that has a nonzero CraftId: it shows its reforge level,
 * which option slots are unlocked, and the option items already attached in up to four slots.
 * Attaching and detaching start from tooltip callbacks. Each checks the rules and the player's
 * currency, asks for confirmation, then sends ReqCraftItem. When the result arrives, UpdateResult
 * plays an effect and ShowResult either animates the filled slot or redraws through SetItem.
 * m_bAttach and m_OptionSlotIdx carry the request kind and the slot from the confirmation to the
 * result display.
 */
using System;
using UnityEngine;

public class CCraftWindow : CWindow
{
	private CItemIcon2D m_CarftTargetIcon;

	public UILabel m_ItemName;
	public UISprite[] m_ReforgeLevel;
	public UISprite[] m_OptionLock;

	public TweenScale[] m_TweenScale;
	public TweenAlpha[] m_TweenAlpha;

	public CItem m_Item;
	public CItem m_SelectItem;
	private bool m_bAttach = false;
	private ushort m_OptionSlotIdx = 0;

	public GameObject m_TargetSlotPos;
	public GameObject[] m_CraftSlotPos;
	/// <summary>
	/// Clear always walks these four icons, and SetItem fills icon i for option index i.
	/// </summary>
	private CItemIcon2D[] m_CraftSlotIcon = new CItemIcon2D[4];

	//===========================================================================
	protected override void InitWindow()
	{
		// The null checks let InitWindow run again without creating duplicate icons.
		if (null == m_CarftTargetIcon)
		{
			m_CarftTargetIcon = Global.WindowMgr.CreateItemIcon2D(m_TargetSlotPos, this).GetComponent<CItemIcon2D>();
			m_CarftTargetIcon.gameObject.SetActive(false);

			m_CarftTargetIcon.m_IconLockUse = false;
		}

		for (int i = 0; i < m_CraftSlotPos.Length; ++i)
		{
			if (null == m_CraftSlotIcon[i])
			{
				m_CraftSlotIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_CraftSlotPos[i], this).GetComponent<CItemIcon2D>();
			}

			m_CraftSlotIcon[i].gameObject.SetActive(false);

			m_CraftSlotIcon[i].m_IconLockUse = false;
		}
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		// Runs on both activation and deactivation, so the target item's lock is always released
		// when the window closes.
		Clear();
	}

	//===========================================================================
	private void Clear()
	{
		// Unlocks the previous target so it can be used elsewhere again.
		if (m_Item != null)
		{
			m_Item.SetLock(false);
		}
		m_Item = null;

		m_CarftTargetIcon.gameObject.SetActive(false);

		for (int i = 0; i < 4; ++i)
		{
			m_CraftSlotIcon[i].UnBindItem();

			m_CraftSlotIcon[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < m_ReforgeLevel.Length; ++i)
		{
			m_ReforgeLevel[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < m_OptionLock.Length; ++i)
		{
			// Every option slot starts locked; SetItem unlocks only the first MaxOptionCount of
			// them.
			m_OptionLock[i].gameObject.SetActive(true);
		}

		for (int i = 0; i < m_TweenScale.Length; i++)
		{
			m_TweenScale[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < m_TweenAlpha.Length; i++)
		{
			m_TweenAlpha[i].gameObject.SetActive(false);
		}

		m_ItemName.text = String.Empty;

		m_OptionSlotIdx = 0;
	}

	public bool IsSetItem()
	{
		if (m_Item != null)
		{
			return true;
		}

		return false;
	}

	public void SetItem(CItem Item)
	{
		Clear();

		if (Item == null)
			return;

		// An item with CraftId 0 cannot be crafted, so the window stays empty.
		if (Item.ItemDef.Value.CraftId == 0)
			return;

		m_Item = Item;
		// The target stays locked while it is in the window; Clear is the only place here that
		// unlocks it.
		m_Item.SetLock(true);

		m_CarftTargetIcon.SetSprite(m_Item.ItemDef.Value.IconId);
		m_CarftTargetIcon.gameObject.SetActive(true);
		m_CarftTargetIcon.BindItem(m_Item);

		m_ItemName.text = Global.DataMgr.GetNameText(m_Item.ItemDef.Value.NameId);

		if (m_Item.ItemReforgeDef != null)
		{
			// Shows min(pip count, reforge level) pips, so 5 sprites and level 7 light all 5.
			int showReforgeLvMaxCnt = Math.Min(m_ReforgeLevel.Length, m_Item.GetReforgeLev());
			for (int i = 0; i < showReforgeLvMaxCnt; i++)
			{
				m_ReforgeLevel[i].gameObject.SetActive(true);
			}

			// Unlocks option slots up to MaxOptionCount, stopping at the end of m_OptionLock.
			for (int i = 0; i < m_Item.ItemReforgeDef.Value.MaxOptionCount; i++)
			{
				if (m_OptionLock.Length <= i)
					break;

				m_OptionLock[i].gameObject.SetActive(false);
			}
		}

		// An OptionItemId of 0 marks an empty slot, and it leaves the matching craft icon hidden.
		for (int i = 0; i < (int)CItem.OPTIONITEM_CNT.DEFAULT; i++)
		{
			ushort optionId = m_Item.GetOptionItem(i).Value.OptionItemId;
			if (0 >= optionId)
				continue;

			SItemDEF? itemDef = Global.DataMgr.GetItemDef(optionId);
			if (null == itemDef)
				continue;

			m_CraftSlotIcon[i].SetSprite(itemDef.Value.IconId);
			m_CraftSlotIcon[i].gameObject.SetActive(true);

			CItem optionItem = new CItem();
			optionItem.Init(itemDef); // ToolTip에서 Item정보를 보지만 Item정보는 넘겨주지 못하고 ItemId만 넘겨주므로 여기서 만들어준다.
			m_CraftSlotIcon[i].BindItem(optionItem);
		}
	}

	//---------------------------------------------------------------------------
	public override void OnIconClick(CBaseIcon Icon)
	{
		CItemIcon2D itemIcon = Icon as CItemIcon2D;
		// Only craft jewels get the tooltip that offers detaching; every other item gets a plain
		// view tooltip.
		if (itemIcon.m_Item.ItemDef.Value.Type == (short)EITEM_TYPE.ITEM_TYPE_JEWEL)
		{
			if (itemIcon.m_Item.ItemDef.Value.SubType == (short)EITEM_SUBTYPE.ITEM_SUBTYPE_JEWEL_CRAFT)
			{
				Global.ItemMgr.ShowToolTip(itemIcon.m_Item, EITEM_TOOL_TIP_TYPE.CRAFTDETACH);
				return;
			}
		}

		Global.ItemMgr.ShowToolTip(itemIcon.m_Item, EITEM_TOOL_TIP_TYPE.VIEW);
	}

	//---------------------------------------------------------------------------
	public void ToolTipAttach(ref CItem SelectItem)
	{
		// Saved before any check because the confirmation callback and ReqCraftDetach read
		// m_SelectItem later.
		m_SelectItem = SelectItem;

		if (m_Item == null)
			return;

		if (m_Item.ItemReforgeDef == null)
			return;

		// 제련 장비 요청
		ushort OptionIdx = 0;
		// OptionIdx receives the first empty option slot; if there is none, message 411 is shown.
		bool IsEmpty = m_Item.GetEmptyOptionItem(out OptionIdx);
		if (IsEmpty == false)
		{
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(411), EMSG_BOX_STYLE.OK, this);
			return;
		}

		// An empty slot that is not yet unlocked by reforging cannot take a jewel.
		if (m_Item.ItemReforgeDef.Value.MaxOptionCount <= OptionIdx)
		{
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(413), EMSG_BOX_STYLE.OK, this);
			return;
		}

		// A jewel is rejected if any attached option shares its GroupId, so each group appears
		// once on an item.
		for (int i = 0; i < (int)CItem.OPTIONITEM_CNT.DEFAULT; ++i)
		{
			ushort optionId = m_Item.GetOptionItem(i).Value.OptionItemId;
			SItemDEF? itemDef = Global.DataMgr.GetItemDef(optionId);
			if (itemDef == null)
				continue;

			if (itemDef.Value.GroupId == SelectItem.ItemDef.Value.GroupId)
			{
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(407), EMSG_BOX_STYLE.OK, this);
				return;
			}
		}

		// The cost depends on the target's craft id together with the jewel's grade.
		SItemCraft? itemCraft = Global.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, SelectItem.ItemDef.Value.Grade);
		if (itemCraft == null)
			return;

		ushort PriceType = itemCraft.Value.PriceType;
		long Price = itemCraft.Value.Price;
		string Message = string.Empty;

		switch (PriceType)
		{
			case (ushort)EPOINT_TYPE.POINT_TYPE_IAN:
				if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_IAN) < Price)
				{
					// The message shows the shortfall: a price of 1000 with 600 held gives 400.
					long lack = Price - Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_IAN);
					Global.WindowMgr.CreateMsgBox(string.Format(Global.DataMgr.GetInterFaceText(414), lack), EMSG_BOX_STYLE.OK, this);
					return;
				}
				Message = string.Format(Global.DataMgr.GetInterFaceText(403), Price.ToString(), Global.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
				break;
			case (ushort)EPOINT_TYPE.POINT_TYPE_CRISTAL:
				if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL) < Price)
				{
					Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(409), EMSG_BOX_STYLE.OK, this);
					return;
				}
				Message = string.Format(Global.DataMgr.GetInterFaceText(405), Price.ToString(), Global.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
				break;
			// Any price type other than these two currencies ends the request with message 410.
			default:
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(410), EMSG_BOX_STYLE.OK, this);
				return;
		}

		// The callback runs after the player answers. It keeps the local OptionIdx, sends nothing
		// when declined or while the network is locked, and records the attach state and slot that
		// ShowResult needs.
		Global.WindowMgr.CreateMsgBoxPoint(Global.DataMgr.GetInterFaceText(401), Message, 
			(EPOINT_TYPE)PriceType, Price,
			this,
			delegate(bool bResult)
			{
				if (!bResult)
					return;

				if (Global.NetworkMgr.IsNetLock())
					return;

				Global.NetworkMgr.ReqCraftItem(m_Item.m_SlotPos, m_SelectItem.m_SlotPos, OptionIdx);

				m_bAttach = true;

				m_OptionSlotIdx = OptionIdx;
			});
	}

	//---------------------------------------------------------------------------
	public void ToolTipDetach(ref CItem SelectItem)
	{
		m_SelectItem = SelectItem;

		if (m_Item == null)
			return;

		// Detaching skips the free-slot and group checks; only the cost lookup and the currency
		// check apply.
		SItemCraft? itemCraft = Global.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, SelectItem.ItemDef.Value.Grade);
		if (itemCraft == null)
			return;

		ushort PriceType = itemCraft.Value.PriceType;
		long Price = itemCraft.Value.Price;
		string Message = string.Empty;

		switch (PriceType)
		{
			case (ushort)EPOINT_TYPE.POINT_TYPE_IAN:
				if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_IAN) < Price)
				{
					Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.OK, this);
					return;
				}
				Message = string.Format(Global.DataMgr.GetInterFaceText(404), Price.ToString(), Global.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
				break;
			case (ushort)EPOINT_TYPE.POINT_TYPE_CRISTAL:
				if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL) < Price)
				{
					Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(409), EMSG_BOX_STYLE.OK, this);
					return;
				}
				Message = string.Format(Global.DataMgr.GetInterFaceText(406), Price.ToString(), Global.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
				break;
			default:
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(410), EMSG_BOX_STYLE.OK, this);
				return;
		}

		Global.WindowMgr.CreateMsgBoxPoint(Global.DataMgr.GetInterFaceText(401), Message,
			(EPOINT_TYPE)PriceType, Price,
			this,
			ReqCraftDetach);
	}

	/// <summary>
	/// Finds the first option index whose item id matches the selected jewel, then sends
	/// INVALID_SLOTPOS in place of a material slot.
	/// </summary>
	void ReqCraftDetach(bool bResult)
	{
		if (!bResult)
			return;

		if (m_Item == null)
			return;

		ushort OptionIdx = 0;
		bool IsFind = false;
		for (ushort i = 0; i < (short)CItem.OPTIONITEM_CNT.DEFAULT; ++i)
		{
			ushort optionId = m_Item.GetOptionItem(i).Value.OptionItemId;
			if (0 >= optionId)
				continue;

			if (m_SelectItem.ItemDef.Value.Id == optionId)
			{
				if (false == IsFind)
				{
					OptionIdx = i;
					IsFind = true;
					break;
				}
			}
		}

		if (IsFind == false)
		{
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(411), EMSG_BOX_STYLE.OK, this);
			return;
		}

		if (Global.NetworkMgr.IsNetLock())
			return;

		Global.NetworkMgr.ReqCraftItem(m_Item.m_SlotPos, CItem.DEFINE.INVALID_SLOTPOS, OptionIdx);
		m_bAttach = false;
	}

	//---------------------------------------------------------------------------
	public void UpdateResult()
	{
		CDirectorWindow directorWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
		directorWindow.ShowWorkEffect(ShowResult, 1f);
	}

	void ShowResult()
	{
		// After a detach, or when the slot index has no tween, the window redraws at once. After
		// an attach the slot's scale and alpha tweens play from the start, and OnTweenScaleFin
		// redraws. For example, m_OptionSlotIdx 2 with four tweens plays tween 2.
		if (m_bAttach == false || m_TweenScale.Length <= m_OptionSlotIdx)
		{
			SetItem(m_Item);
		}
		else
		{
			m_TweenScale[m_OptionSlotIdx].gameObject.SetActive(true);
			m_TweenScale[m_OptionSlotIdx].ResetToBeginning();
			m_TweenScale[m_OptionSlotIdx].PlayForward();

			m_TweenAlpha[m_OptionSlotIdx].ResetToBeginning();
			m_TweenAlpha[m_OptionSlotIdx].PlayForward();
		}

		Global.SoundAction.PlaySFX(9014);
	}

	/// <summary>
	/// SetItem gets the item through its parameter, which still holds it after Clear nulls m_Item.
	/// Clear also resets m_OptionSlotIdx to 0 and unlocks the item, which SetItem then locks again.
	/// </summary>
	public void OnTweenScaleFin()
	{
		m_TweenScale[m_OptionSlotIdx].gameObject.SetActive(false);
		SetItem(m_Item);
	}
	//---------------------------------------------------------------------------
	public override void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, CHeroMenuWindow.EWIN_TYPE BeforType)
	{
		base.OnHeroMenuBack(HeroMenuWindow, BeforType);
	}
	//===========================================================================
}
