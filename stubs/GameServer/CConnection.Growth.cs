// Part of the game-server stand-in: the hero's growth contents (wings, transformations, astra,
// territory, pets, rest EXP, point charges). A new character gets a wing, owned transforms and
// astra, a pet, crystals and some rest EXP; the answers change the records it holds,
// plainly: a growth step adds one wing EXP, a produce finishes at once, an upgrade adds one level.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CConnection
{
	// The wing grows with the starting material (wingdef); the costume booties are bootydef 500-599, type 30.
	// The owned transform (bootydef 540-549, type 40).
	const ushort TRANSFORM_ID = 540;
	// The owned astra (bootydef 520-529, type 20), the skill its level links (linkskilllist) and the client's EQUICK_SLOT astra slots.
	const ushort ASTRA_ID = 520, ASTRA_SKILL_ID = 2520, QUICKSLOT_ASTRA1 = 12, QUICKSLOT_ASTRA3 = 14;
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
		SetPoint(Character, POINT_CRISTAL, START_CRISTAL);
		Character.m_Booties.Add(OwnedBooty(TRANSFORM_ID));
		Character.m_Booties.Add(OwnedBooty(ASTRA_ID));
	}

	static BOOTY_INFO OwnedBooty(ushort Id)
	{
		BOOTY_INFO Booty = new BOOTY_INFO();
		Booty.BootyId = Id;
		Booty.Amount = 1;
		Booty.Lev = 1;
		return Booty;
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
		bool bBuy = m_Character.m_Booties.Exists(b => b.BootyId == Req.CostumeId) == false && GetPoint(m_Character, POINT_CRISTAL) >= WING_COSTUME_PRICE;
		if (bBuy)
		{
			m_Character.m_Booties.Add(Booty);
			SetPoint(m_Character, POINT_CRISTAL, GetPoint(m_Character, POINT_CRISTAL) - WING_COSTUME_PRICE);
		}

		ANS_BUY_WING_COSTUME Ans = new ANS_BUY_WING_COSTUME();
		Ans.Header = Answer(EPAKCETCMD.ANS_BUYWINGCOSTUME, (short)(bBuy ? 0 : -1));
		Ans.PointType = POINT_CRISTAL;
		Ans.PointBalance = GetPoint(m_Character, POINT_CRISTAL);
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
		int Index = m_Character.m_Items.FindIndex(i => i.ItemId == ITEM_MATERIAL);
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

	// The transform the bottom bar's button takes: one the character owns, at the level it owns.
	[Answers(ESEND_CMD.SEND_CMD_REGISTERTRANSFORM)]
	void AnsRegisterTransform(CPacketReader Reader)
	{
		REQ_REGISTERTRANSFORM Req = Reader.Read<REQ_REGISTERTRANSFORM>();
		int Index = m_Character.m_Booties.FindIndex(b => b.BootyId == Req.TransformId && b.Lev > 0);
		if (Index >= 0)
		{
			m_Character.m_Info.TransformId = Req.TransformId;
			m_Character.m_Info.TransformLev = m_Character.m_Booties[Index].Lev;
		}
		ANS_REGISTERTRANSFORM Ans = new ANS_REGISTERTRANSFORM();
		Ans.Header = Answer(EPAKCETCMD.ANS_REGISTERTRANSFORM, (short)(Index >= 0 ? 0 : -1));
		Ans.TransformId = Req.TransformId;
		Send(Ans);
	}

	// An astra on a slot shows its skill once as the character enters a field.
	[AfterEnterMap]
	void UseAstraSkill()
	{
		if (m_Character.m_QuickSlots.Exists(q => q.SlotId >= QUICKSLOT_ASTRA1 && q.SlotId <= QUICKSLOT_ASTRA3 && q.ObjectId != 0) == false) return;
		ANS_CHARACTERUSESKILL Syn = Copy(m_Character.m_Info, new ANS_CHARACTERUSESKILL());
		Syn.Header = Answer(EPAKCETCMD.SYN_CHARACTERUSESKILLASTRA, 0);
		Syn.SkillId = ASTRA_SKILL_ID;
		Syn.Id = m_Character.m_Info.Id;
		Send(Syn);
	}
}
