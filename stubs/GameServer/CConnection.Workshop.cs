// Part of the game-server stand-in: the item workshop (enhance, reforge, craft, polish, decompose, descent), making
// and alchemy, answered from the items and balances it holds. Results are plain: an enhancement always succeeds by
// one step for ENHANCE_PRICE money and ENHANCE_ORE ore (and the rate item, if one is given); the costs are those of
// the client's rows (itemenhancematerial, itemdecompose, ...), kept here as constants.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CConnection
{
	const int ENHANCE_PRICE = 500, ENHANCE_ORE = 2, DECOMPOSE_ORE = 3;
	// Making (itemmaking 1): a potion for MAKING_ORE ore and MAKING_PRICE money.
	const int MAKING_ORE = 2, MAKING_PRICE = 100;
	// Alchemy (itemalchemy): so many of a material and so much money make one of the result (a stack, or items of
	// their own).
	static readonly (ushort Material, int Amount, ushort Result, int Price, bool bStack)[] g_Alchemy = { (ITEM_MATERIAL, 5, ITEM_CRAFTJEWEL, 200, true), (ITEM_POTION, 5, ITEM_SWORD, 300, false) };
	// A descent (itemdescent) gives the item the material's step for DESCENT_ORE ore; the material goes.
	const int DESCENT_ORE = 1;
	const ushort MAKING_ID = 1;
	// A new character's Ian, which pays a jewel's attaching or detaching (itemcraft): CRAFT_PRICE.
	const ushort POINT_IAN = 2, NO_SLOTPOS = 65535;
	const int START_IAN = 1000, CRAFT_PRICE = 100;

	// A polish (itempolishingprice) costs POLISH_PRICE money and fills the next of the four ability places with
	// level 1 (itempolishing).
	const int POLISH_PRICE = 300;

	// A reforge takes the material items; each gives REFORGE_EXP exp for REFORGE_PRICE money, and every
	// REFORGE_LEV_EXP exp is a level (itemreforge rows: exp 100, price rate 2).
	const int REFORGE_EXP = 100, REFORGE_PRICE = 200, REFORGE_LEV_EXP = 100;

	[NewCharacter]
	void NewCharacterIan(CCharacter Character)
	{
		SetPoint(Character, POINT_IAN, START_IAN);
	}
	const ushort NO_POS = 65535;

	// The item at Pos goes up one step; the ore, the rate item and the money are taken; refused with the code of what falls short.
	[Answers(ESEND_CMD.SEND_CMD_ENHANCEITEM)]
	void AnsEnhanceItemWork(CPacketReader Reader)
	{
		REQ_ENHANCEITEM Req = Reader.Read<REQ_ENHANCEITEM>();
		int Index = FindItem(Req.InvenPos), Aid = FindItem(Req.EnhanceAidPos);
		int Money = GetPoint(m_Character, POINT_MONEY);
		bool bPaid = Index >= 0 && Money >= ENHANCE_PRICE && CountItem(ITEM_MATERIAL) >= ENHANCE_ORE && (Req.EnhanceAidPos == NO_POS || Aid >= 0);
		ANS_ENHANCEITEM Ans = new ANS_ENHANCEITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_ENHANCEITEM, (short)(bPaid ? 0 : Index < 0 ? EERROR_CODE.DONTEXIST_ITEM
			: Money < ENHANCE_PRICE ? EERROR_CODE.NEED_GOLD : EERROR_CODE.NEED_MATERIAL_ITEM));
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		List<POINT_INFO> Points = new List<POINT_INFO>();
		if (bPaid)
		{
			ITEM_INFO Item = m_Character.m_Items[Index];
			Item.Enhanced++;
			m_Character.m_Items[Index] = Item;
			Ans.ItemInfo = Item;
			Items.Add(AddBagItem(ITEM_MATERIAL, -ENHANCE_ORE));
			if (Aid >= 0) Items.Add(AddBagItem(m_Character.m_Items[Aid].ItemId, -1));
			Points.Add(SetPoint(m_Character, POINT_MONEY, Money - ENHANCE_PRICE));
			Ans.ItemNum = (ushort)Items.Count;
			Ans.PointNum = (ushort)Points.Count;
		}
		CashSend(Ans, Items, Points);
	}

	[Answers(ESEND_CMD.SEND_CMD_REFORGEITEM)]
	void AnsReforgeItemWork(CPacketReader Reader)
	{
		REQ_REFORGEITEM Req = Reader.Read<REQ_REFORGEITEM>();
		List<ushort> Places = new List<ushort>();
		for (int i = 0; i < Req.ItemPosNum; i++) Places.Add((ushort)Reader.Read<short>());
		int Index = FindItem(Req.InvenPos), Money = GetPoint(m_Character, POINT_MONEY);
		bool bPaid = Index >= 0 && Places.Count > 0 && Places.TrueForAll(p => FindItem(p) >= 0 && p != Req.InvenPos) && Money >= REFORGE_PRICE * Places.Count;
		ANS_REFORGEITEM Ans = new ANS_REFORGEITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_REFORGEITEM, (short)(bPaid ? 0
			: Money < REFORGE_PRICE * Places.Count ? EERROR_CODE.NEED_GOLD : EERROR_CODE.DONTEXIST_ITEM));
		Ans.PointType = POINT_MONEY;
		Ans.Point = Money;
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		if (bPaid)
		{
			foreach (ushort Pos in Places)
			{
				ITEM_INFO Mat = m_Character.m_Items[FindItem(Pos)];
				m_Character.m_Items.Remove(Mat);
				Mat.Amount = 0;
				Items.Add(Mat);
			}
			ITEM_INFO Item = m_Character.m_Items[FindItem(Req.InvenPos)];
			Item.Exp += (uint)(REFORGE_EXP * Places.Count);
			for (; Item.Exp >= REFORGE_LEV_EXP; Item.Exp -= REFORGE_LEV_EXP) Item.Lev++;
			m_Character.m_Items[FindItem(Req.InvenPos)] = Item;
			Ans.ItemInfo = Item;
			Ans.Point = SetPoint(m_Character, POINT_MONEY, Money - REFORGE_PRICE * Places.Count).Balance;
			Ans.ItemNum = (ushort)Items.Count;
		}
		CashSend(Ans, Items, new List<POINT_INFO>());
	}

	// The items at the places sent go; each gives DECOMPOSE_ORE ore.
	[Answers(ESEND_CMD.SEND_CMD_DECOMPOSEITEM)]
	void AnsDecomposeItemWork(CPacketReader Reader)
	{
		REQ_DECOMPOSEITEM Req = Reader.Read<REQ_DECOMPOSEITEM>();
		List<ushort> Gone = new List<ushort>();
		for (int i = 0; i < Req.InvenPosNum; i++)
		{
			ushort Pos = Reader.Read<ushort>();
			if (FindItem(Pos) < 0) continue;
			m_Character.m_Items.RemoveAt(FindItem(Pos));
			Gone.Add(Pos);
		}
		ANS_DECOMPOSEITEM Ans = new ANS_DECOMPOSEITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_DECOMPOSEITEM, (short)(Gone.Count > 0 ? 0 : EERROR_CODE.DONTEXIST_ITEM));
		Ans.InvenPosNum = (ushort)Gone.Count;
		Ans.ItemNum = (ushort)(Gone.Count > 0 ? 1 : 0);
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Gone.ForEach(p => Writer.Write(p));
		if (Gone.Count > 0) Writer.Write(AddBagItem(ITEM_MATERIAL, DECOMPOSE_ORE * Gone.Count));
		Send(Writer.Buff, Writer.Size);
	}

	// Attach: the jewel at MatInvenPos goes into the item's option place OptionPos. Detach (no MatInvenPos): the
	// jewel in that place goes back to the bag. Either costs CRAFT_PRICE Ian.
	[Answers(ESEND_CMD.SEND_CMD_CRAFTITEM)]
	void AnsCraftItemWork(CPacketReader Reader)
	{
		REQ_CRAFTITEM Req = Reader.Read<REQ_CRAFTITEM>();
		int Index = FindItem(Req.InvenPos), Mat = FindItem(Req.MatInvenPos);
		int Ian = GetPoint(m_Character, POINT_IAN);
		ushort Jewel = Index < 0 ? (ushort)0 : Mat >= 0 ? m_Character.m_Items[Mat].ItemId : GetOption(m_Character.m_Items[Index], Req.OptionPos);
		bool bPaid = Index >= 0 && Req.OptionPos < 4 && Ian >= CRAFT_PRICE && Jewel != 0 && (Req.MatInvenPos == NO_SLOTPOS || Mat >= 0);
		ANS_CRAFTITEM Ans = new ANS_CRAFTITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_CRAFTITEM, (short)(bPaid ? 0
			: Ian < CRAFT_PRICE ? EERROR_CODE.NOTENOUGH_POINT : EERROR_CODE.DONTCRAFT_ITEM));
		Ans.PointType = POINT_IAN;
		Ans.Point = Ian;
		if (bPaid)
		{
			ITEM_INFO Item = m_Character.m_Items[Index];
			SetOption(ref Item, Req.OptionPos, Mat >= 0 ? Jewel : (ushort)0);
			m_Character.m_Items[Index] = Item;
			Ans.ItemInfo = Item;
			Ans.MatItemInfo = AddBagItem(Jewel, Mat >= 0 ? -1 : 1);
			Ans.Point = SetPoint(m_Character, POINT_IAN, Ian - CRAFT_PRICE).Balance;
		}
		Send(Ans);
	}

	static ushort GetOption(ITEM_INFO Item, ushort Pos)
	{
		return Pos == 0 ? Item.Option0 : Pos == 1 ? Item.Option1 : Pos == 2 ? Item.Option2 : Item.Option3;
	}

	static void SetOption(ref ITEM_INFO Item, ushort Pos, ushort ItemId)
	{
		if (Pos == 0) Item.Option0 = ItemId;
		else if (Pos == 1) Item.Option1 = ItemId;
		else if (Pos == 2) Item.Option2 = ItemId;
		else Item.Option3 = ItemId;
	}

	[Answers(ESEND_CMD.SEND_CMD_POLISHINGITEM)]
	void AnsPolishingItemWork(CPacketReader Reader)
	{
		REQ_POLISHINGITEM Req = Reader.Read<REQ_POLISHINGITEM>();
		int Index = FindItem(Req.InvenPos);
		int Money = GetPoint(m_Character, POINT_MONEY);
		bool bPaid = Index >= 0 && Money >= POLISH_PRICE && m_Character.m_Items[Index].AbilityCount < 4;
		ANS_POLISHINGITEM Ans = new ANS_POLISHINGITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_POLISHINGITEM, (short)(bPaid ? 0 : Index < 0 ? EERROR_CODE.DONTEXIST_ITEM
			: Money < POLISH_PRICE ? EERROR_CODE.NEED_GOLD : EERROR_CODE.NOMOREPOLISHING_ITEM));
		List<POINT_INFO> Points = new List<POINT_INFO>();
		if (bPaid)
		{
			ITEM_INFO Item = m_Character.m_Items[Index];
			Item.Ability |= 1u << (8 * Item.AbilityCount);
			Item.AbilityCount++;
			m_Character.m_Items[Index] = Item;
			Ans.ItemInfo = Item;
			Ans.PriceType = PROPERTY_POINT;
			Points.Add(SetPoint(m_Character, POINT_MONEY, Money - POLISH_PRICE));
			Ans.PriceNum = 1;
		}
		CashSend(Ans, new List<ITEM_INFO>(), Points);
	}

	[Answers(ESEND_CMD.SEND_CMD_MAKINGITEM)]
	void AnsMakingItemWork(CPacketReader Reader)
	{
		REQ_MAKINGITEM Req = Reader.Read<REQ_MAKINGITEM>();
		int Money = GetPoint(m_Character, POINT_MONEY);
		bool bPaid = Req.MakingId == MAKING_ID && Money >= MAKING_PRICE && CountItem(ITEM_MATERIAL) >= MAKING_ORE;
		ANS_MAKINGITEM Ans = new ANS_MAKINGITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_MAKINGITEM, (short)(bPaid ? 0 : Req.MakingId != MAKING_ID ? EERROR_CODE.DONTMAKING_ITEM
			: Money < MAKING_PRICE ? EERROR_CODE.NEED_GOLD : EERROR_CODE.NEED_MATERIAL_ITEM));
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		if (bPaid)
		{
			Ans.PointInfo = SetPoint(m_Character, POINT_MONEY, Money - MAKING_PRICE);
			Items.Add(AddBagItem(ITEM_MATERIAL, -MAKING_ORE));
			Items.Add(AddBagItem(ITEM_POTION, 1));
			Ans.ItemNum = (ushort)Items.Count;
		}
		CashSend(Ans, Items, new List<POINT_INFO>());
	}

	// Count times the material's amount become Count of its result; the client reads the item block twice, so it
	// goes twice.
	[Answers(ESEND_CMD.SEND_CMD_ALCHEMYITEM)]
	void AnsAlchemyItemWork(CPacketReader Reader)
	{
		REQ_ALCHEMYITEM Req = Reader.Read<REQ_ALCHEMYITEM>();
		var Recipe = Array.Find(g_Alchemy, r => r.Material == Req.ItemId);
		int Money = GetPoint(m_Character, POINT_MONEY);
		bool bPaid = Recipe.Material != 0 && Req.Count > 0 && Money >= Recipe.Price * Req.Count && CountItem(Req.ItemId) >= Recipe.Amount * Req.Count;
		ANS_ALCHEMYITEM Ans = new ANS_ALCHEMYITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_ALCHEMYITEM, (short)(bPaid ? 0 : Recipe.Material == 0 || Req.Count == 0 ? EERROR_CODE.DONTALCHEMY_ITEM
			: Money < Recipe.Price * Req.Count ? EERROR_CODE.NEED_GOLD : EERROR_CODE.NEED_MATERIAL_ITEM));
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		if (bPaid)
		{
			Ans.PointInfo = SetPoint(m_Character, POINT_MONEY, Money - Recipe.Price * Req.Count);
			Items.Add(AddBagItem(Req.ItemId, -Recipe.Amount * Req.Count));
			if (Recipe.bStack) Items.Add(AddBagItem(Recipe.Result, Req.Count));
			else for (int i = 0; i < Req.Count; i++) Items.Add(NewBagItem(Recipe.Result));
			Ans.ItemNum = (ushort)Items.Count;
		}
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Items.ForEach(Writer.Write);
		Items.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_DESCENTITEM)]
	void AnsDescentItemWork(CPacketReader Reader)
	{
		REQ_DESCENTITEM Req = Reader.Read<REQ_DESCENTITEM>();
		int Index = FindItem(Req.InvenPos), Mat = FindItem(Req.MatInvenPos);
		bool bDone = Index >= 0 && Mat >= 0 && Index != Mat && CountItem(ITEM_MATERIAL) >= DESCENT_ORE;
		ANS_DESCENTITEM Ans = new ANS_DESCENTITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_DESCENTITEM, (short)(bDone ? 0
			: Index < 0 || Mat < 0 || Index == Mat ? EERROR_CODE.INVALID_DESCENTITEM : EERROR_CODE.NEED_MATERIAL_ITEM));
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		if (bDone)
		{
			ITEM_INFO Material = m_Character.m_Items[Mat], Item = m_Character.m_Items[Index];
			Item.Enhanced = Material.Enhanced;
			m_Character.m_Items[Index] = Item;
			m_Character.m_Items.Remove(Material);
			Material.Amount = 0;
			Items.Add(Material);
			Items.Add(AddBagItem(ITEM_MATERIAL, -DESCENT_ORE));
			Ans.ItemInfo = Item;
			Ans.ItemNum = (ushort)Items.Count;
		}
		CashSend(Ans, Items, new List<POINT_INFO>());
	}

	// A new item of its own in the first free bag place.
	ITEM_INFO NewBagItem(ushort ItemId)
	{
		ITEM_INFO Item = new ITEM_INFO { Idx = ++g_LastItemIdx, Pos = INVEN_POS_MIN, ItemId = ItemId, Amount = 1 };
		while (m_Character.m_Items.Exists(i => i.Pos == Item.Pos)) Item.Pos++;
		m_Character.m_Items.Add(Item);
		return Item;
	}

	int CountItem(ushort ItemId)
	{
		int Count = 0;
		m_Character.m_Items.ForEach(i => { if (i.ItemId == ItemId) Count += i.Amount; });
		return Count;
	}
}
