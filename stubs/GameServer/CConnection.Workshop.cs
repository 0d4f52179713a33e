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
	// Making (itemmaking 1): a potion for MAKING_ORE ore and MAKING_PRICE money. Alchemy (itemalchemy): ALCHEMY_ORE
	// ore and ALCHEMY_PRICE money a craft jewel.
	const int MAKING_ORE = 2, MAKING_PRICE = 100, ALCHEMY_ORE = 5, ALCHEMY_PRICE = 200;
	const ushort MAKING_ID = 1;
	const ushort NO_POS = 65535;

	// The item at Pos goes up one step; the ore, the rate item and the money are taken. Rtn -1 if any falls short.
	[Answers(ESEND_CMD.SEND_CMD_ENHANCEITEM)]
	void AnsEnhanceItemWork(CPacketReader Reader)
	{
		REQ_ENHANCEITEM Req = Reader.Read<REQ_ENHANCEITEM>();
		int Index = FindItem(Req.InvenPos), Aid = FindItem(Req.EnhanceAidPos);
		int Money = GetPoint(m_Character, POINT_MONEY);
		bool bPaid = Index >= 0 && Money >= ENHANCE_PRICE && CountItem(ITEM_MATERIAL) >= ENHANCE_ORE && (Req.EnhanceAidPos == NO_POS || Aid >= 0);
		ANS_ENHANCEITEM Ans = new ANS_ENHANCEITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_ENHANCEITEM, (short)(bPaid ? 0 : -1));
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		List<POINT_INFO> Points = new List<POINT_INFO>();
		if (bPaid)
		{
			ITEM_INFO Item = m_Character.m_Items[Index];
			Item.Enhanced++;
			m_Character.m_Items[Index] = Item;
			Ans.ItemInfo = Item;
			Items.Add(CashAddItem(ITEM_MATERIAL, -ENHANCE_ORE));
			if (Aid >= 0) Items.Add(CashAddItem(m_Character.m_Items[Aid].ItemId, -1));
			Points.Add(SetPoint(m_Character, POINT_MONEY, Money - ENHANCE_PRICE));
			Ans.ItemNum = (ushort)Items.Count;
			Ans.PointNum = (ushort)Points.Count;
		}
		CashSend(Ans, Items, Points);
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
		Ans.Header = Answer(EPAKCETCMD.ANS_DECOMPOSEITEM, (short)(Gone.Count > 0 ? 0 : -1));
		Ans.InvenPosNum = (ushort)Gone.Count;
		Ans.ItemNum = (ushort)(Gone.Count > 0 ? 1 : 0);
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Gone.ForEach(p => Writer.Write(p));
		if (Gone.Count > 0) Writer.Write(CashAddItem(ITEM_MATERIAL, DECOMPOSE_ORE * Gone.Count));
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_MAKINGITEM)]
	void AnsMakingItemWork(CPacketReader Reader)
	{
		REQ_MAKINGITEM Req = Reader.Read<REQ_MAKINGITEM>();
		int Money = GetPoint(m_Character, POINT_MONEY);
		bool bPaid = Req.MakingId == MAKING_ID && Money >= MAKING_PRICE && CountItem(ITEM_MATERIAL) >= MAKING_ORE;
		ANS_MAKINGITEM Ans = new ANS_MAKINGITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_MAKINGITEM, (short)(bPaid ? 0 : -1));
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		if (bPaid)
		{
			Ans.PointInfo = SetPoint(m_Character, POINT_MONEY, Money - MAKING_PRICE);
			Items.Add(CashAddItem(ITEM_MATERIAL, -MAKING_ORE));
			Items.Add(CashAddItem(ITEM_POTION, 1));
			Ans.ItemNum = (ushort)Items.Count;
		}
		CashSend(Ans, Items, new List<POINT_INFO>());
	}

	// Count times ALCHEMY_ORE ore become Count craft jewels; the client reads the item block twice, so it goes twice.
	[Answers(ESEND_CMD.SEND_CMD_ALCHEMYITEM)]
	void AnsAlchemyItemWork(CPacketReader Reader)
	{
		REQ_ALCHEMYITEM Req = Reader.Read<REQ_ALCHEMYITEM>();
		int Money = GetPoint(m_Character, POINT_MONEY);
		bool bPaid = Req.ItemId == ITEM_MATERIAL && Req.Count > 0 && Money >= ALCHEMY_PRICE * Req.Count && CountItem(ITEM_MATERIAL) >= ALCHEMY_ORE * Req.Count;
		ANS_ALCHEMYITEM Ans = new ANS_ALCHEMYITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_ALCHEMYITEM, (short)(bPaid ? 0 : -1));
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		if (bPaid)
		{
			Ans.PointInfo = SetPoint(m_Character, POINT_MONEY, Money - ALCHEMY_PRICE * Req.Count);
			Items.Add(CashAddItem(ITEM_MATERIAL, -ALCHEMY_ORE * Req.Count));
			Items.Add(CashAddItem(ITEM_CRAFTJEWEL, Req.Count));
			Ans.ItemNum = (ushort)Items.Count;
		}
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Items.ForEach(Writer.Write);
		Items.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	int CountItem(ushort ItemId)
	{
		int Count = 0;
		m_Character.m_Items.ForEach(i => { if (i.ItemId == ItemId) Count += i.Amount; });
		return Count;
	}
}
