// Part of the game-server stand-in: the hero's growth contents (wings, transformations, astra,
// territory, pets, rest EXP, point charges). A new character gets a wing, owned transforms and
// astra, a pet, a wing material and some rest EXP; the answers change the records it holds,
// plainly: a growth step adds one wing EXP, a produce finishes at once, an upgrade adds one level.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CConnection
{
	// The wing's growth material (itemdef) and the costume booties (bootydef 500-599, type 30).
	const ushort WING_MATERIAL_ITEM_ID = 2501;
	const ushort WING_MATERIAL_POS = INVEN_MAX_SIZE - 1;
	// The client's EPOINT_TYPE crystals and EWING_STATE shown.
	const ushort POINT_CRISTAL = 0;
	const byte WING_VISIBLE_ON = 1;
	const int WING_GRADE_EXP = 2, WING_COSTUME_PRICE = 100, START_CRISTAL = 1000;

	[NewCharacter]
	void NewGrowth(CCharacter Character)
	{
		WING_INFO Wing = new WING_INFO();
		Wing.State = WING_VISIBLE_ON;
		Wing.Grade = 1;
		Character.m_Wings.Add(Wing);

		ITEM_INFO Material = new ITEM_INFO();
		Material.Idx = (long)CAccount.NewCharacterIdx();
		Material.Pos = WING_MATERIAL_POS;
		Material.ItemId = WING_MATERIAL_ITEM_ID;
		Material.Amount = 5;
		Character.m_Items.Add(Material);
		AddBalance(Character, POINT_CRISTAL, START_CRISTAL);
	}

	[Answers(ESEND_CMD.SEND_CMD_EQUIPWING)]
	void AnsEquipWing(CPacketReader Reader)
	{
		REQ_EQUIP_WING Req = Reader.Read<REQ_EQUIP_WING>();
		WING_INFO Wing = m_Character.m_Wings[0];
		Wing.State = Req.State;
		m_Character.m_Wings[0] = Wing;

		ANS_EQUIP_WING Ans = new ANS_EQUIP_WING();
		Ans.Header = Answer(EPAKCETCMD.ANS_EQUIPWING, 0);
		Ans.State = Wing.State;
		Send(Ans);
	}

	// A costume is worn only if the character owns its booty (0 takes it off).
	[Answers(ESEND_CMD.SEND_CMD_CHANGEWINGCOSTUME)]
	void AnsChangeWingCostume(CPacketReader Reader)
	{
		REQ_CHANGE_WING_COSTUME Req = Reader.Read<REQ_CHANGE_WING_COSTUME>();
		bool bOwned = Req.CostumeId == 0 || m_Character.m_Booties.Exists(b => b.BootyId == Req.CostumeId);
		WING_INFO Wing = m_Character.m_Wings[0];
		if (bOwned) Wing.CostumeId = Req.CostumeId;
		m_Character.m_Wings[0] = Wing;

		ANS_CHANGE_WING_COSTUME Ans = new ANS_CHANGE_WING_COSTUME();
		Ans.Header = Answer(EPAKCETCMD.ANS_CHANGEWINGCOSTUME, (short)(bOwned ? 0 : -1));
		Ans.CostumeId = Wing.CostumeId;
		Send(Ans);
	}

	// The costume's booty, paid for in crystals (its bootydef price).
	[Answers(ESEND_CMD.SEND_CMD_BUYWINGCOSTUME)]
	void AnsBuyWingCostume(CPacketReader Reader)
	{
		REQ_BUY_WING_COSTUME Req = Reader.Read<REQ_BUY_WING_COSTUME>();
		BOOTY_INFO Booty = new BOOTY_INFO();
		Booty.BootyId = Req.CostumeId;
		Booty.Amount = 1;
		bool bBuy = m_Character.m_Booties.Exists(b => b.BootyId == Req.CostumeId) == false && Balance(m_Character, POINT_CRISTAL) >= WING_COSTUME_PRICE;
		if (bBuy)
		{
			m_Character.m_Booties.Add(Booty);
			AddBalance(m_Character, POINT_CRISTAL, -WING_COSTUME_PRICE);
		}

		ANS_BUY_WING_COSTUME Ans = new ANS_BUY_WING_COSTUME();
		Ans.Header = Answer(EPAKCETCMD.ANS_BUYWINGCOSTUME, (short)(bBuy ? 0 : -1));
		Ans.PointType = POINT_CRISTAL;
		Ans.PointBalance = Balance(m_Character, POINT_CRISTAL);
		Ans.BootyNum = 1;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Writer.Write(Booty);
		Send(Writer.Buff, Writer.Size);
	}

	// Each step takes one material and adds one EXP; the grade's EXP (wingdef) full, the wing goes up a grade.
	[Answers(ESEND_CMD.SEND_CMD_GROWINGUPWING)]
	void AnsGrowingUpWing(CPacketReader Reader)
	{
		REQ_GROWINGUP_WING Req = Reader.Read<REQ_GROWINGUP_WING>();
		int Index = m_Character.m_Items.FindIndex(i => i.ItemId == WING_MATERIAL_ITEM_ID);
		ANS_GROWINGUP_WING Ans = new ANS_GROWINGUP_WING();
		WING_INFO Wing = m_Character.m_Wings[0];
		int Steps = (Index >= 0) ? Math.Min(Req.RecursiveCnt, m_Character.m_Items[Index].Amount) : 0;
		Ans.Header = Answer(EPAKCETCMD.ANS_GROWINGUPWING, (short)(Steps > 0 ? 0 : -1));
		Wing.Exp += (ushort)Steps;
		Wing.Grade += (ushort)(Wing.Exp / WING_GRADE_EXP);
		Wing.Exp %= WING_GRADE_EXP;
		m_Character.m_Wings[0] = Wing;
		Ans.WingGrade = Wing.Grade;
		Ans.WingExp = Wing.Exp;
		CPacketWriter Writer = new CPacketWriter();
		if (Steps > 0)
		{
			ITEM_INFO Material = m_Character.m_Items[Index];
			Material.Amount -= (short)Steps;
			if (Material.Amount > 0) m_Character.m_Items[Index] = Material;
			else m_Character.m_Items.RemoveAt(Index);
			Ans.ItemNum = 1;
			Writer.Write(Ans);
			Writer.Write(Material);
		}
		else Writer.Write(Ans);
		Send(Writer.Buff, Writer.Size);
	}

	static int Balance(CCharacter Character, ushort Type)
	{
		return Character.m_Points.Find(p => p.Type == Type).Balance;
	}

	// Adds to a balance (a new one if the character has none of that type); returns it.
	static POINT_INFO AddBalance(CCharacter Character, ushort Type, int Amount)
	{
		int Index = Character.m_Points.FindIndex(p => p.Type == Type);
		POINT_INFO Point = (Index >= 0) ? Character.m_Points[Index] : new POINT_INFO();
		Point.Type = Type;
		Point.Balance += Amount;
		if (Index >= 0) Character.m_Points[Index] = Point;
		else Character.m_Points.Add(Point);
		return Point;
	}
}
