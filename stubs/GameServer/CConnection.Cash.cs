// Part of the game-server stand-in: the cash shop and the account. The shop's goods (g_CashGoods) and what each
// product gives (g_CashGive) are plain starting rows beside the client's cashproduct rows: crystals for money
// (category 1, bought through the store), potions for crystals and a crystal pack for materials (category 2),
// a package for money (category 5), monthly pay for money (category 4: a plain and a VIP one) and a growth plan
// for money (category 6). A buy with points or items takes the price from the held balance or items
// and gives the goods; a store purchase gets a payload and, once the store has been paid, gives the goods and
// is kept in the payment log, from which a withdraw takes them back. One charge event (category 1), whose uses count
// the character's buys in its category. Delete
// account drops the account's characters; log out and the push setting are answered as asked.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	public List<PAYMENTLOG> m_PaymentLogs = new List<PAYMENTLOG>();
	public ushort m_CashEventUses;
}

public partial class CConnection
{
	// The client's EPROPERTY_TYPE item, point and cash (store money); its EPOINT_TYPE crystals.
	const ushort CASH_PRICE_ITEM = 0, CASH_PRICE_POINT = 1, CASH_PRICE_STORE = 10, CASH_POINT_CRISTAL = 0;
	const ushort CASH_PAGE_SIZE = 10;
	static readonly CASHSHOPITEM[] g_CashGoods =
	{
		new CASHSHOPITEM { ProductId = 1, Category = 1, PriceType = CASH_PRICE_STORE, Price = 1200, szCode = "cristal_100" },
		new CASHSHOPITEM { ProductId = 2, Category = 2, PriceType = CASH_PRICE_POINT, PriceId = CASH_POINT_CRISTAL, Price = 50 },
		new CASHSHOPITEM { ProductId = 3, Category = 2, PriceType = CASH_PRICE_ITEM, PriceId = ITEM_MATERIAL, Price = 5 },
		new CASHSHOPITEM { ProductId = 4, Category = 5, PriceType = CASH_PRICE_STORE, Price = 5500, szCode = "package_1" },
		new CASHSHOPITEM { ProductId = 5, Category = 4, PriceType = CASH_PRICE_STORE, Price = 3300, szCode = "monthly_1" },
		new CASHSHOPITEM { ProductId = 6, Category = 4, PriceType = CASH_PRICE_STORE, Price = 11000, szCode = "monthly_vip" },
		new CASHSHOPITEM { ProductId = 7, Category = 6, PriceType = CASH_PRICE_STORE, Price = 9900, szCode = "growth_plan" },
	};
	// What each product gives: product id, property type, id, amount.
	static readonly (ushort ProductId, ushort Type, ushort Id, int Amount)[] g_CashGive =
	{
		(1, CASH_PRICE_POINT, CASH_POINT_CRISTAL, 100),
		(2, CASH_PRICE_ITEM, ITEM_POTION, 5),
		(3, CASH_PRICE_POINT, CASH_POINT_CRISTAL, 10),
		(4, CASH_PRICE_ITEM, ITEM_POTION, 20),
		(5, CASH_PRICE_POINT, CASH_POINT_CRISTAL, 300),
		(6, CASH_PRICE_POINT, CASH_POINT_CRISTAL, 1000),
		(7, CASH_PRICE_POINT, CASH_POINT_CRISTAL, 500),
	};
	static readonly CASHSHOPITEMEVENT g_CashEvent = new CASHSHOPITEMEVENT { MaxCount = 10, Bonus = 1, szComment = "Double crystals", Category = 1, Idx = 1 };
	static ulong g_LastPaymentIdx;
	// The payload handed out for a store purchase, until it is paid or cancelled.
	Dictionary<string, ushort> m_Payloads = new Dictionary<string, ushort>();

	[Answers(ESEND_CMD.SEND_CMD_CASHITEMEVENTLIST)]
	void AnsCashItemEventList(CPacketReader Reader)
	{
		ANS_CASHITEMEVENTLIST Ans = new ANS_CASHITEMEVENTLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_CASHITEMEVENTLIST, 0);
		Ans.CashItemEventNum = 1;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		CASHSHOPITEMEVENT Event = g_CashEvent;
		Event.Count = m_Character.m_CashEventUses;
		Writer.Write(Event);
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_CASHITEMLIST)]
	void AnsCashItemList(CPacketReader Reader)
	{
		REQ_CASHITEMLIST Req = Reader.Read<REQ_CASHITEMLIST>();
		CASHSHOPITEM[] Goods = Array.FindAll(g_CashGoods, g => g.Category == Req.Category);
		ANS_CASHITEMLIST Ans = new ANS_CASHITEMLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_CASHITEMLIST, 0);
		Ans.CashItemNum = (ushort)Goods.Length;
		Ans.Category = Req.Category;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (CASHSHOPITEM Item in Goods) Writer.Write(Item);
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_BUYCASHITEM)]
	void AnsBuyCashItem(CPacketReader Reader)
	{
		REQ_BUYCASHITEM Req = Reader.Read<REQ_BUYCASHITEM>();
		CASHSHOPITEM Goods = Array.Find(g_CashGoods, g => g.ProductId == Req.Id);
		int Index = m_Character.m_Items.FindIndex(i => i.ItemId == Goods.PriceId);
		bool bPaid = (Goods.PriceType == CASH_PRICE_POINT) ? GetPoint(m_Character, Goods.PriceId) >= Goods.Price
			: (Goods.PriceType == CASH_PRICE_ITEM && Index >= 0 && m_Character.m_Items[Index].Amount >= Goods.Price);
		if (Goods.ProductId == 0 || bPaid == false)
		{
			ANS_BUYCASHITEM Refused = new ANS_BUYCASHITEM();
			Refused.Header = Answer(EPAKCETCMD.ANS_BUYCASHITEM, (short)(Goods.ProductId == 0 ? EERROR_CODE.NOTFOUND_CASHITEM
				: Goods.PriceType == CASH_PRICE_POINT ? EERROR_CODE.NOTENOUGH_POINT
				: Goods.PriceType == CASH_PRICE_ITEM ? EERROR_CODE.NOTENOUGH_ITEM : EERROR_CODE.NEEDPAYMENT_CASHITEM));
			Send(Refused);
			return;
		}
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		List<POINT_INFO> Points = new List<POINT_INFO>();
		if (Goods.PriceType == CASH_PRICE_POINT) Points.Add(AddPoint(m_Character, Goods.PriceId, -Goods.Price));
		else SpendBagItem(Goods.PriceId, Goods.Price);
		CashGive(Goods.ProductId, 1, Items, Points);
		ANS_BUYCASHITEM Ans = new ANS_BUYCASHITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_BUYCASHITEM, 0);
		Ans.ItemNum = (ushort)Items.Count;
		Ans.PointNum = (ushort)Points.Count;
		CashSend(Ans, Items, Points);
	}

	[Answers(ESEND_CMD.SEND_CMD_PAYMENTPAYLOAD)]
	void AnsPaymentPayload(CPacketReader Reader)
	{
		REQ_PAYMENTPAYLOAD Req = Reader.Read<REQ_PAYMENTPAYLOAD>();
		string Payload = "payload-" + (++g_LastPaymentIdx);
		m_Payloads[Payload] = Req.ProductId;
		ANS_PAYMENTPAYLOAD Ans = new ANS_PAYMENTPAYLOAD();
		Ans.Header = Answer(EPAKCETCMD.ANS_PAYMENTPAYLOAD, 0);
		Ans.ProductId = Req.ProductId;
		Ans.szPayload = Payload;
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_CANCELPAYMENTPURCHASE)]
	void AnsCancelPaymentPurchase(CPacketReader Reader)
	{
		REQ_CANCELPAYMENTPURCHASE Req = Reader.Read<REQ_CANCELPAYMENTPURCHASE>();
		bool bHeld = m_Payloads.Remove(Req.szPayload);
		ANS_CANCELPAYMENTPURCHASE Ans = new ANS_CANCELPAYMENTPURCHASE();
		Ans.Header = Answer(EPAKCETCMD.ANS_CANCELPAYMENTPURCHASE, (short)(bHeld ? 0 : EERROR_CODE.INVALIDPAYMENT_CASHITEM));
		Send(Ans);
	}

	// A paid store purchase of a payload the stand-in handed out: the goods, and a payment log row.
	[Answers(ESEND_CMD.SEND_CMD_PAYMENTPURCHASEPRODUCT)]
	void AnsPaymentPurchaseProduct(CPacketReader Reader)
	{
		REQ_PAYMENTPURCHASEPRODUCT Req = Reader.Read<REQ_PAYMENTPURCHASEPRODUCT>();
		ushort ProductId;
		ANS_PAYMENTPURCHASEPRODUCT Ans = new ANS_PAYMENTPURCHASEPRODUCT();
		if (m_Payloads.Remove(Req.szPayload, out ProductId) == false)
		{
			Ans.Header = Answer(EPAKCETCMD.ANS_PAYMENTPURCHASEPRODUCT, (short)EERROR_CODE.INVALIDPAYMENT_CASHITEM);
			Send(Ans);
			return;
		}
		DateTime Now = DateTime.Now;
		m_Character.m_PaymentLogs.Add(new PAYMENTLOG { Idx = g_LastPaymentIdx, ProductId = ProductId, Price = Array.Find(g_CashGoods, g => g.ProductId == ProductId).Price,
			RegDt = new DATE_INFO { Year = (ushort)Now.Year, Month = (byte)Now.Month, Day = (byte)Now.Day, Hour = (byte)Now.Hour, Min = (byte)Now.Minute, Sec = (byte)Now.Second },
			CharacterIdx = m_Character.m_Info.Idx });
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		List<POINT_INFO> Points = new List<POINT_INFO>();
		CashGive(ProductId, 1, Items, Points);
		Ans.Header = Answer(EPAKCETCMD.ANS_PAYMENTPURCHASEPRODUCT, 0);
		Ans.ItemNum = (ushort)Items.Count;
		Ans.PointNum = (ushort)Points.Count;
		Ans.ProductId = ProductId;
		CashSend(Ans, Items, Points);
	}

	// The character's payments after the one named (0: from the first), a page at a time.
	[Answers(ESEND_CMD.SEND_CMD_PAYMENTLOGLIST)]
	void AnsPaymentLogList(CPacketReader Reader)
	{
		REQ_PAYMENTLOGLIST Req = Reader.Read<REQ_PAYMENTLOGLIST>();
		List<PAYMENTLOG> Logs = m_Character.m_PaymentLogs.FindAll(l => l.Idx > Req.PaymentIdx);
		if (Logs.Count > CASH_PAGE_SIZE) Logs.RemoveRange(CASH_PAGE_SIZE, Logs.Count - CASH_PAGE_SIZE);
		ANS_PAYMENTLOGLIST Ans = new ANS_PAYMENTLOGLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_PAYMENTLOGLIST, 0);
		Ans.PaymentLogNum = (ushort)Logs.Count;
		Ans.PageSize = CASH_PAGE_SIZE;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Logs.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// A payment not yet withdrawn: its goods are taken back and it is marked withdrawing (state 1), as the client marks it.
	[Answers(ESEND_CMD.SEND_CMD_WITHDRAWPAYMENT)]
	void AnsWithdrawPayment(CPacketReader Reader)
	{
		REQ_WITHDRAWPAYMENT Req = Reader.Read<REQ_WITHDRAWPAYMENT>();
		int Index = m_Character.m_PaymentLogs.FindIndex(l => l.Idx == Req.PaymentIdx && l.State == 0);
		ANS_WITHDRAWPAYMENT Ans = new ANS_WITHDRAWPAYMENT();
		if (Index < 0)
		{
			Ans.Header = Answer(EPAKCETCMD.ANS_WITHDRAWPAYMENT, (short)EERROR_CODE.CANOTWIDRAW_PAYMENT);
			Send(Ans);
			return;
		}
		PAYMENTLOG Log = m_Character.m_PaymentLogs[Index];
		Log.State = 1;
		m_Character.m_PaymentLogs[Index] = Log;
		List<ITEM_INFO> Items = new List<ITEM_INFO>();
		List<POINT_INFO> Points = new List<POINT_INFO>();
		CashGive(Log.ProductId, -1, Items, Points);
		Ans.Header = Answer(EPAKCETCMD.ANS_WITHDRAWPAYMENT, 0);
		Ans.ItemNum = (ushort)Items.Count;
		Ans.PointNum = (ushort)Points.Count;
		CashSend(Ans, Items, Points);
	}

	[Answers(ESEND_CMD.SEND_CMD_DELECTEUSER)]
	void AnsDeleteUser(CPacketReader Reader)
	{
		m_Account.m_Characters.Clear();
		Send(new ANS_DELETEUSER { Header = Answer(EPAKCETCMD.ANS_DELETEUSER, 0) });
	}

	// Gives (Sign 1) or takes back (Sign -1) what the product gives; a buy in the charge event's category uses it once.
	void CashGive(ushort ProductId, int Sign, List<ITEM_INFO> Items, List<POINT_INFO> Points)
	{
		if (Sign > 0 && Array.Find(g_CashGoods, g => g.ProductId == ProductId).Category == g_CashEvent.Category && m_Character.m_CashEventUses < g_CashEvent.MaxCount)
			m_Character.m_CashEventUses++;
		(ushort ProductId, ushort Type, ushort Id, int Amount) Give = Array.Find(g_CashGive, g => g.ProductId == ProductId);
		if (Give.Type == CASH_PRICE_POINT) Points.Add(AddPoint(m_Character, Give.Id, Sign * Give.Amount));
		else Items.Add(AddBagItem(Give.Id, Sign * Give.Amount));
	}

	void CashSend<T>(T Ans, List<ITEM_INFO> Items, List<POINT_INFO> Points)
	{
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Items.ForEach(Writer.Write);
		Points.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}
}
