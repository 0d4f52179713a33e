/*
 * Handles server replies for cash shop lists, cash item purchases, platform payments, payment
 * logs, payment reward withdrawal and coupon registration. Each public Ans method gets a raw
 * buffer, releases the CASH network lock and stops the waiting window. It then reads a header
 * struct with CPacketReader, followed by the variable-length records that the header counts, in
 * the order the header lists them. A negative Header.Rtn makes every handler return early, before
 * any trailing records are read. The two purchase handlers apply item, currency and booty changes
 * to the global managers while collecting the gains. They show those gains in message boxes of up
 * to three entries, then tell the cash shop the buy completed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NetWork;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

public class CRecvParser_Cash
{
    /// <summary>
    /// Because of the Conditional attribute, calls to this method are dropped in builds without
    /// UNITY_EDITOR; the body is empty, so editor builds do nothing here either.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    //==========================================================================
    // 패키지 수신
    //==========================================================================
    #region [PACKAGE RECEIVE]

    // 캐쉬 아이템 목록 리스트 응답(0x1104)
    public bool AnsCashItemList(CBuffer PacketBuff)
    {
        // The lock is released first, so it is freed on error replies too, since the error branch
        // below returns right away.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        // The reader only moves forward, so the header struct must be read before the CashItemNum
        // item records that follow it in the buffer.
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_CASHITEMLIST Packet = Reader.Read<ANS_CASHITEMLIST>();

        Global.WindowMgr.WaitingWindow.Stop();
        // Rtn below zero is an error; the shop handlers pass the negative code unchanged to
        // GetErrorText, while the payment handlers further down pass Math.Abs of it.
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // This stays null when CashItemNum is zero, so LoadCategory gets null rather than an empty
        // array for an empty category.
        CASHSHOPITEM[] CashItemList = null;
        if (Packet.CashItemNum > 0)
        {
            CashItemList = new CASHSHOPITEM[Packet.CashItemNum];
            for (int i = 0; i < Packet.CashItemNum; ++i)
            {
                CashItemList[i] = Reader.Read<CASHSHOPITEM>();
            }
        }
        Global.CashShopMgr.LoadCategory(Packet.Category, CashItemList);

        return true;
    }
    // 캐쉬 아이템 이벤트 display 시간 리스트 신청(0x1108)
    public bool AnsCashItemEventList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_CASHITEMEVENTLIST Packet = Reader.Read<ANS_CASHITEMEVENTLIST>();

        Global.WindowMgr.WaitingWindow.Stop();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // As with the item list, a zero CashItemEventNum leaves this null, and
        // SetCashItemEventInfo receives null.
        CASHSHOPITEMEVENT[] CashItemEventList = null;
        if (Packet.CashItemEventNum > 0)
        {
            CashItemEventList = new CASHSHOPITEMEVENT[Packet.CashItemEventNum];
            for (int i = 0; i < Packet.CashItemEventNum; ++i)
            {
                CashItemEventList[i] = Reader.Read<CASHSHOPITEMEVENT>();
            }
        }
        Global.CashShopMgr.SetCashItemEventInfo(CashItemEventList);
        return true;
    }
    // 캐쉬 아이템 구매(0x000E)
    public bool AnsBuyCashItem(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_BUYCASHITEM Packet = Reader.Read<ANS_BUYCASHITEM>();

        // On failure no item, point or booty records are read; after the popup, CompleteBuy(false)
        // resets the shop window state.
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
            // 17.09.27 캐쉬상점 구조변경 - 창 초기화 처리 추가.
            Global.CashShopMgr.CompleteBuy(false);
            return true;
        }

        // 메시지박스 표시용
        List<SMsgItemBoxData> buyInfos = new List<SMsgItemBoxData>();
        // The payload holds ItemNum ITEM_INFO records, then PointNum POINT_INFO records, then
        // BootyNum BOOTY_INFO records; the three loops must keep this order because the reader
        // cannot seek back.
        for (int i = 0; i < Packet.ItemNum; i++)
        {
            ITEM_INFO newItem = Reader.Read<ITEM_INFO>();
            // Items are matched by slot position Pos; an existing item there is changed only if
            // its definition id equals ItemId, otherwise nothing is updated or listed for that
            // record.
            CItem item = Global.ItemMgr.FindItem(newItem.Pos);
            Int16 count = 0;
            bool bIsInsertBox = false;
            if (null != item)
            {
                //하던 거 끄고
                item.SetLock(false);

                if (item.m_ItemDefID == newItem.ItemId)
                {
                    if(newItem.Amount != 0)
                    {
                        bIsInsertBox = true;
                        // The listed count is the difference from what was held: holding 5 and
                        // receiving Amount 8 gives count 3, and the item count is then overwritten
                        // with 8.
                        count = (Int16)((UInt32)newItem.Amount - item.GetItemCount());
                        item.SetItemCount((UInt32)newItem.Amount);
                    }
                    else
                    {
                        // An Amount of zero removes the item and leaves bIsInsertBox false, so no
                        // message box entry is made.
                        Global.ItemMgr.DeletItem(newItem.ItemId, newItem.Pos);
                    }
                }
            }
            else
            {
                bIsInsertBox = true;
                // A slot that was empty lists the whole Amount, for example 2 for a newly created
                // stack of 2.
                count = newItem.Amount;
                Global.ItemMgr.CreatItem(newItem);
            }

            // 메시지박스에 표기
            if (true == bIsInsertBox)
            {
                bool special = false;
                // Repeated item ids are merged into one entry: two records of the same ItemId with
                // counts 1 and 3 produce a single ITEM entry with Count 4.
                for (int j = 0; j < buyInfos.Count; j++)
                {
                    if (buyInfos[j].Type == EMSGITEMBOX_TYPE.ITEM)
                    {
                        if (buyInfos[j].Id == newItem.ItemId)
                        {
                            special = true;
                            // The entry is copied out, changed and written back because indexing a
                            // List of a struct returns a copy; changing buyInfos[j].Count directly
                            // would not update the list.
                            SMsgItemBoxData tempData = buyInfos[j];
                            tempData.Id = newItem.ItemId;
                            tempData.Type = EMSGITEMBOX_TYPE.ITEM;
                            tempData.Count = buyInfos[j].Count + count;
                            buyInfos[j] = tempData;
                            break;
                        }
                    }
                }

                if (!special)
                {
                    // This is declared without new, so all three fields are assigned before Add,
                    // as C# requires before an unassigned struct local can be used.
                    SMsgItemBoxData box;
                    box.Id = newItem.ItemId;
                    box.Type = EMSGITEMBOX_TYPE.ITEM;
                    box.Count = count;
                    buyInfos.Add(box);
                }
            }
        }

        // 캐쉬 잔고 수정
        for (int i = 0; i < Packet.PointNum; i++)
        {
            POINT_INFO point = Reader.Read<POINT_INFO>();
            // 메시지 박스용, 증가된 캐쉬의 양
            Int64 addMoney = point.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)point.Type);
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)point.Type, point.Balance);

            // 메시지박스 표기
            if (0 < addMoney)
            {
                SMsgItemBoxData box;
                box.Type = EMSGITEMBOX_TYPE.POINT;
                box.Id = point.Type;
                box.Count = addMoney;
                buyInfos.Add(box);
            }
        }

        for (int i = 0; i < Packet.BootyNum; i++)
        {
            BOOTY_INFO booty = Reader.Read<BOOTY_INFO>();
            Int16 gainCount = 0;
            bool bIsExpBooty = false;
            // oldBooty is captured before AddBooty below, so the amount path can compare the held
            // amount with the new one.
            CBooty oldBooty = Global.BootyMgr.GetBooty(booty.BootyId);

            SBootyDEF? bootyDef = Global.DataMgr.GetBootyDef(booty.BootyId);
            if (bootyDef.HasValue)
            {
                // Definitions of type 20 or 40 measure the gain in experience instead of amount; a
                // booty with no definition falls through to the amount path.
                if (bootyDef.Value.Type == 20 ||
                    bootyDef.Value.Type == 40)
                {
                    // The experience gain is the new Exp, minus the old Exp, plus the table Exp of
                    // each level from the old level up to but not including the new one. For
                    // example, old level 2 with 30 exp, new level 3 with 10 exp, and table exp 100
                    // for level 2 gives 10 - 30 + 100 = 80.
                    Int16 recvAmount = (Int16)booty.Exp;

                    CBooty curBooty = Global.BootyMgr.GetBooty(booty.BootyId);
                    if (null != curBooty)
                    {
                        // 이전 경험치
                        recvAmount -= (Int16)curBooty.GetExp();
                        for (byte lev = curBooty.GetLevel(); lev < booty.Lev; lev++)
                        {
                            SBootyExp? bootyExp = Global.DataMgr.GetBootyExpTable(bootyDef.Value.ExpTableId, lev);
                            if (true == bootyExp.HasValue)
                            {
                                recvAmount += (Int16)bootyExp.Value.Exp;
                            }
                        }
                    }
                    else
                    {
                        // With no booty held yet, the table Exp of every level from 0 below
                        // booty.Lev is added and no previous exp is subtracted; levels with no
                        // table entry add nothing.
                        for (byte lev = 0; lev < booty.Lev; lev++)
                        {
                            SBootyExp? bootyExp = Global.DataMgr.GetBootyExpTable(bootyDef.Value.ExpTableId, lev);
                            if (true == bootyExp.HasValue)
                            {
                                recvAmount += (Int16)bootyExp.Value.Exp;
                            }
                        }
                    }
                    gainCount = recvAmount;
                    bIsExpBooty = true;
                }
            }
            // For other booty the gain is the new Amount minus the held amount, or the full Amount
            // when none is held: held 4 and new 9 gives 5.
            if (!bIsExpBooty)
            {
                if (null != oldBooty)
                {
                    gainCount = oldBooty.GetAmount();
                }
                gainCount = (Int16)(booty.Amount - gainCount);
            }

            Global.BootyMgr.AddBooty(booty);     // 실제 보따리 정보 갱신

            // 가진 양 보다 늘어났다면 알림 메세지 생성
            if (0 < gainCount)
            {
                // Only positive gains raise a collect notice and a box entry, so the cast to
                // UInt16 is reached only for values above zero.
                Global.NoticeMgr.AddMsgNotice_BootyCollect(booty.BootyId, (UInt16)gainCount);
                SMsgItemBoxData box;
                box.Type = EMSGITEMBOX_TYPE.BOOTY;
                box.Id = booty.BootyId;
                box.Count = gainCount;
                buyInfos.Add(box);
            }
        }

        // The entries are split into message boxes of at most three. size counts the entries in
        // the current group, and a box is created when it reaches three or at the last entry. Five
        // entries give boxes of 3 and 2, and an empty list shows no box.
        int offset = 0;
        int size = 1;
        for (int i = 0; i < buyInfos.Count; i++)
        {
            bool special = false;
            if (size == 3)
            {
                special = true;
            }
            if (i == buyInfos.Count - 1)
            {
                special = true;
            }
            if (special)
            {
                SMsgItemBoxData[] curMsgItemBox = new SMsgItemBoxData[size];
                buyInfos.CopyTo(offset, curMsgItemBox, 0, size);
                Global.WindowMgr.CreateMsgItemBox(Global.DataMgr.GetInterFaceText(468), null, curMsgItemBox);
                offset += size;
                size = 1;
            }
            else
            {
                size++;
            }

        }

        // The item UI is refreshed once, after all records are applied. The shop UI is refreshed
        // next, and CompleteBuy(true) runs last, after the message boxes are queued.
        Global.ItemMgr.UIReset(false);

        Global.CashShopMgr.UpdateUI();

        // 17.09.27 캐쉬상점 구조변경 - 창 초기화 처리 추가.
        Global.CashShopMgr.CompleteBuy(true);

        return true;
    }

     //--------------------------------------------------------------------------
     // Platform공용 응답
     //--------------------------------------------------------------------------
    // 17.09.27 캐쉬상점 구조변경 - 응답 후 필요한 처리 추가.
    /// <summary>
    /// 구글 또는 iOS 결제 준비 응답(0x1118)
    /// </summary>
    public bool AnsPaymentPayload(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_PAYMENTPAYLOAD Packet = Reader.Read<ANS_PAYMENTPAYLOAD>();

        if (Packet.Header.Rtn < 0)
        {
            // On failure the error text is shown and ReSetSku is called; on success the ProductId
            // and szPayload go to the IAP manager's AnsPaymentPayload instead.
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            Global.IAPManager.ReSetSku();
            return true;
        }

        Global.IAPManager.AnsPaymentPayload(Packet.ProductId, Packet.szPayload);

		return true;
	}
	// 구글 또는 iOS 결제 요청 응답(0x111C)
	public bool AnsPaymentPurchaseProduct(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
		Global.WindowMgr.WaitingWindow.Stop();
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize); 
		ANS_PAYMENTPURCHASEPRODUCT Packet = Reader.Read<ANS_PAYMENTPURCHASEPRODUCT>();

        // ReSetSku runs before the result check, so it is called on both success and failure.
        Global.IAPManager.ReSetSku();

        if (Packet.Header.Rtn < 0)
		{
            // Code -3405 skips the error box and calls AnsPaymentPurchaseProduct(true); every
            // other negative code shows its error text. Both cases then call CompleteBuy(false)
            // and read no records.
            if (Packet.Header.Rtn == -3405)
            {
                Global.IAPManager.AnsPaymentPurchaseProduct(true);
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            }
            // 17.09.27 캐쉬상점 구조변경 - 창 초기화 처리 추가.
            Global.CashShopMgr.CompleteBuy(false);

			return true;
		}

        //스킵 코드 추가
        Global.IAPManager.AnsPaymentPurchaseProduct(false);

        // 메시지박스 표시용
        List<SMsgItemBoxData> buyInfos = new List<SMsgItemBoxData>();

		// On success AnsPaymentPurchaseProduct(false) has already been called. The item, point and
		// booty records then follow in the same order, with the same matching and gain rules as in
		// AnsBuyCashItem.
		for (int i = 0; i < Packet.ItemNum; i++)
		{
			ITEM_INFO newItem = Reader.Read<ITEM_INFO>();

			Int16 count = 0;
			bool bIsInsertBox = false;

			CItem item = Global.ItemMgr.FindItem(newItem.Pos);
			if (null != item)
			{
				// 하던 거 끄고
				item.SetLock(false);

				if (item.m_ItemDefID == newItem.ItemId)
				{                    
                    if(newItem.Amount != 0)
                    {
                        bIsInsertBox = true;
                        // Same difference rule as for the cash item purchase: the shown count is
                        // the new Amount minus the count held before.
                        count = (Int16)((UInt32)newItem.Amount - item.GetItemCount());
                        item.SetItemCount((UInt32)newItem.Amount);
                    }
                    else
                    {
                        Global.ItemMgr.DeletItem(newItem.ItemId, newItem.Pos);
                    }
                }
            }
			else
			{
                bIsInsertBox = true;
                count = newItem.Amount;
                Global.ItemMgr.CreatItem(newItem);
			}

            // 메시지 박스에 표기
            if (true == bIsInsertBox)
            {
                bool special = false;
                for (int j = 0; j < buyInfos.Count; j++)
                {
                    if (buyInfos[j].Type == EMSGITEMBOX_TYPE.ITEM)
                    {
                        if (buyInfos[j].Id == newItem.ItemId)
                        {
                            special = true;
                            SMsgItemBoxData tempData = buyInfos[j];
                            tempData.Id = newItem.ItemId;
                            tempData.Type = EMSGITEMBOX_TYPE.ITEM;
                            tempData.Count = buyInfos[j].Count + count;
                            buyInfos[j] = tempData;
                            break;
                        }
                    }
                }

                if (!special)
                {
                    SMsgItemBoxData box;
                    box.Id = newItem.ItemId;
                    box.Type = EMSGITEMBOX_TYPE.ITEM;
                    box.Count = count;
                    buyInfos.Add(box);
                }
            }
        }

        // 캐쉬 잔고 수정
        for (int i = 0; i < Packet.PointNum; i++)
        {
            POINT_INFO point = Reader.Read<POINT_INFO>();
            // 메시지 박스용, 증가된 캐쉬의 양
            Int64 addMoney = point.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)point.Type);
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)point.Type, point.Balance);

            // 메시지박스 표기
            if (0 < addMoney)
            {
                SMsgItemBoxData box;
                box.Type = EMSGITEMBOX_TYPE.POINT;
                box.Id = point.Type;
                box.Count = addMoney;
                buyInfos.Add(box);
            }
        }
        // Booty gains use the same experience-or-amount split as AnsBuyCashItem, with oldBooty
        // read before AddBooty replaces the held data.
        for (int i = 0; i < Packet.BootyNum; i++)
        {
            BOOTY_INFO booty = Reader.Read<BOOTY_INFO>();
            Int16 gainCount = 0;
            bool bIsExpBooty = false;
            CBooty oldBooty = Global.BootyMgr.GetBooty(booty.BootyId);

            SBootyDEF? bootyDef = Global.DataMgr.GetBootyDef(booty.BootyId);
            if (bootyDef.HasValue)
            {
                if (bootyDef.Value.Type == 20 ||
                    bootyDef.Value.Type == 40)
                {
                    Int16 recvAmount = (Int16)booty.Exp;
                    
                    CBooty curBooty = Global.BootyMgr.GetBooty(booty.BootyId);
                    if (null != curBooty)
                    {
                        // 이전 경험치
                        recvAmount -= (Int16)curBooty.GetExp();
                        for (byte lev = curBooty.GetLevel(); lev < booty.Lev; lev++)
                        {
                            SBootyExp? bootyExp = Global.DataMgr.GetBootyExpTable(bootyDef.Value.ExpTableId, lev);
                            if (true == bootyExp.HasValue)
                            {
                                recvAmount += (Int16)bootyExp.Value.Exp;
                            }
                        }
                    }
                    else
                    {
                        for (byte lev = 0; lev < booty.Lev; lev++)
                        {
                            SBootyExp? bootyExp = Global.DataMgr.GetBootyExpTable(bootyDef.Value.ExpTableId, lev);
                            if (true == bootyExp.HasValue)
                            {
                                recvAmount += (Int16)bootyExp.Value.Exp;
                            }
                        }
                    }
                    gainCount = recvAmount;
                    bIsExpBooty = true;
                }
            }
            if (!bIsExpBooty)
            {
                if( null != oldBooty)
                {
                    gainCount = oldBooty.GetAmount();
                }
                gainCount = (Int16)(booty.Amount - gainCount);
            }

            Global.BootyMgr.AddBooty(booty);     // 실제 보따리 정보 갱신

            // 가진 양 보다 늘어났다면 알림 메세지 생성
            if (0 < gainCount)
            {
                Global.NoticeMgr.AddMsgNotice_BootyCollect(booty.BootyId, (UInt16)gainCount);
                SMsgItemBoxData box;
                box.Type = EMSGITEMBOX_TYPE.BOOTY;
                box.Id = booty.BootyId;
                box.Count = gainCount;
                buyInfos.Add(box);
            }
        }

        // The gains are shown in boxes of up to three entries, grouped the same way as in
        // AnsBuyCashItem.
        int offset = 0;
        int size = 1;
        for (int i = 0; i < buyInfos.Count; i++)
        {
            bool special = false;
            if(size == 3)
            {
                special = true;
            }
            if(i == buyInfos.Count - 1)
            {
                special = true;
            }
            if (special)
            {
                SMsgItemBoxData[] curMsgItemBox = new SMsgItemBoxData[size];
                buyInfos.CopyTo(offset, curMsgItemBox, 0, size);
                Global.WindowMgr.CreateMsgItemBox(Global.DataMgr.GetInterFaceText(468), null, curMsgItemBox);
                offset += size;
                size = 1;
            }
            else
            {
                size++;
            }
            
        }
        // Unlike AnsBuyCashItem, ItemMgr.UIReset is not called here; only the shop UI is updated
        // before CompleteBuy(true).
        Global.CashShopMgr.UpdateUI();

        // 17.09.27 캐쉬상점 구조변경 - 창 초기화 처리 추가.
        Global.CashShopMgr.CompleteBuy(true);
        
        // The purchased ProductId is passed to IgawMgr.Buy only after a successful reply has been
        // fully applied.
        Global.IgawMgr.Buy(Packet.ProductId);

        return true;
	}
	// 구글 또는 iOS 결제 취소 응답(0x1120)
	public bool AnsCancelPaymentPurchase(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_CANCELPAYMENTPURCHASE Packet = Reader.Read<ANS_CANCELPAYMENTPURCHASE>();

        // ReSetSku runs whatever the result; this reply carries no records, so success only clears
        // the lock and the waiting window.
        Global.IAPManager.ReSetSku();

        if (Packet.Header.Rtn < 0)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            return true;
        }

        return true;
	}

    //--------------------------------------------------------------------------
    // 결제 로그 처리
    //--------------------------------------------------------------------------
    /// <summary>
    /// 결제 로그 리스트 신청(0x112C)
    /// </summary>
    public bool AnsPaymentLogList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_PAYMENTLOGLIST Packet = Reader.Read<ANS_PAYMENTLOGLIST>();

        if (Packet.Header.Rtn < 0)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            return true;
        }

        // 로그 리스트 갱신
        PAYMENTLOG[] logs = null;
        // logs stays null when PaymentLogNum is zero and is still passed to the window together
        // with PageSize.
        if (0 < Packet.PaymentLogNum)
        {
            logs = new PAYMENTLOG[Packet.PaymentLogNum];
            for (int i = 0; i < Packet.PaymentLogNum; ++i)
            {
                logs[i] = Reader.Read<PAYMENTLOG>();
            }
        }

        // The logs reach the game option window only when it is open and active; otherwise they
        // are read and dropped.
        CGameOptionWindow wnd = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (null != wnd && wnd.IsActive())
        {
            wnd.AddPaymentLog(logs, Packet.PageSize);
        }
        return true;
    }
    /// <summary>
    /// 결제 리워드 수령 신청(0x1161)
    /// </summary>
    public bool AnsWithdrawPayment(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_WITHDRAWPAYMENT Packet = Reader.Read<ANS_WITHDRAWPAYMENT>();

        // The window is fetched before the result check so that an error can reset its withdraw
        // index to 0.
        CGameOptionWindow wnd = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);

        // 에러처리
        if (Packet.Header.Rtn < 0)
        {
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            if (null != wnd && wnd.IsActive())
            {
                wnd.SetWithdrawIdx(0);
            }
            return true;
        }

        // Unlike the purchase handlers, no gains are collected for message boxes here; the items,
        // points and booty are only applied.
        for (int i = 0; i < Packet.ItemNum; i++)
        {
            ITEM_INFO newItem = Reader.Read<ITEM_INFO>();

            CItem item = Global.ItemMgr.FindItem(newItem.Pos);
            if (null != item)
            {
                // 하던 거 끄고
                item.SetLock(false);
                //15.01.26 임시아이템 버리기 버그 수정.
                item.SetCoolTime();
                // The cool time is set on the item and on the slots by both item definition id and
                // group id, before the definition id comparison below.
                Global.SlotMgr.SetQuitSlotPostionCoolTime(item.m_ItemDefID);
                Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(item.ItemDef.Value.GroupId);

                if (item.m_ItemDefID == newItem.ItemId)
                {
                    if (newItem.Amount != 0)
                    {
                        // No difference is computed here; the held count is simply overwritten
                        // with Amount.
                        item.SetItemCount((UInt32)newItem.Amount);
                    }
                    else
                    {
                        Global.ItemMgr.DeletItem(newItem.ItemId, newItem.Pos);
                    }
                }
            }
            else
            {
                Global.ItemMgr.CreatItem(newItem);
            }
            // UIReset runs once per item record, inside the loop rather than after it.
            Global.ItemMgr.UIReset(false);
        }

        // 캐쉬 잔고 수정
        for (int i = 0; i < Packet.PointNum; i++)
        {
            POINT_INFO point = Reader.Read<POINT_INFO>();
            // Balances are overwritten with no gain computed.
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)point.Type, point.Balance);
        }

        for (int i = 0; i < Packet.BootyNum; i++)
        {
            BOOTY_INFO booty = Reader.Read<BOOTY_INFO>();
            // Booty with Amount 0 is deleted; otherwise it is added if not held yet, or updated in
            // place. The purchase handlers, by contrast, call AddBooty for every record.
            if (booty.Amount == 0)
            {
                Global.BootyMgr.DeleteBooty(booty.BootyId);
            }
            else
            {
                if (null == Global.BootyMgr.GetBooty(booty.BootyId))
                {
                    Global.BootyMgr.AddBooty(booty);
                }
                else
                {
                    Global.BootyMgr.UpdateBooty(booty);
                }
            }
        }

        // 리스트 갱신
        if (null != wnd && wnd.IsActive())
        {
            // After all records are applied, the open window refreshes its withdraw state.
            wnd.UpdateWithdrawState();
        }
        return true;
    }
    /// <summary>
    /// 쿠폰 번호 등록(0x1169)
    /// </summary>
	public bool AnsRecvCoupon(CBuffer PacketBuff)
	{
        Global.WindowMgr.WaitingWindow.Stop();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize); 
		ANS_RECVCOUPON Packet = Reader.Read<ANS_RECVCOUPON>();

        // The coupon sub-window is notified before the result check, so it gets AnsRecvCoupon on
        // both success and failure.
        CEventWindow wnd = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if(null != wnd && wnd.IsActive())
        {
            if(wnd.m_CouponWin.IsActive())
            {
                wnd.m_CouponWin.AnsRecvCoupon();
            }
        }

        if (Packet.Header.Rtn < 0)
		{
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
			return true;
		}

		// Success shows a fixed interface text instead of error text; no records follow the
		// header.
		Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(3950), EMSG_BOX_STYLE.OK, null, null);

		return true;
	}
    //==========================================================================
    #endregion
}
