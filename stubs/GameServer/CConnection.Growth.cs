// Part of the game-server stand-in: the hero's growth contents (wings, transformations, astra,
// territory, pets, rest EXP, point charges). A new character gets a wing, an owned transform and
// astra, a farm, a pet, crystals and arena points that refill; the answers change the records it
// holds, plainly: a growth step adds one wing EXP, a produce finishes at once, an upgrade adds one
// grade, a character rests while its player is at the character select.
using System;
using System.Collections.Generic;
using System.Threading;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	// The territories the character runs (the client's ETERRITORY_TYPE by Type).
	public List<CHARACTER_TERRITORY> m_Territories = new List<CHARACTER_TERRITORY>();
}

public partial class CConnection
{
	Timer m_ChargeTimer;
	int m_RestSeconds;

	// The wing grows with the starting material (wingdef), a grade every WING_GRADE_EXP steps, or without it for
	// WING_GROWTH_PRICE crystals a step (its PriceTypeEx, PriceEx); the costume booties are bootydef 500-599, type 30,
	// bought for crystals (their bootydef price). The client's EWING_STATE shown.
	const int WING_GRADE_EXP = 2, WING_GROWTH_PRICE = 10, WING_COSTUME_PRICE = 100;
	const byte WING_VISIBLE_ON = 1;
	// The owned transform (bootydef 540-549, type 40).
	const ushort TRANSFORM_ID = 540;
	// The owned astra (bootydef 520-529, type 20), the skill its level links (linkskilllist) and the client's EQUICK_SLOT astra slots.
	const ushort ASTRA_ID = 520, ASTRA_SKILL_ID = 2520, QUICKSLOT_ASTRA1 = 12, QUICKSLOT_ASTRA3 = 14;
	// The farm (territorydef type 0) yields wheat (bootydef 510, type 10: collection): TERRITORY_YIELD a produce; an upgrade takes
	// TERRITORY_UPGRADE_WHEAT (territorymateriallist), the market pays WHEAT_PRICE money each (its bootydef price).
	const ushort TERRITORY_FARM = 0, WHEAT_ID = 510;
	const short TERRITORY_YIELD = 3, TERRITORY_UPGRADE_WHEAT = 1;
	const int WHEAT_PRICE = 10;
	// The client's ETERRITORY_STATE.
	const int TERRITORY_NONE = 0, TERRITORY_END = 2;
	// A character out of a field for REST_SECONDS (its player at the character select) has rested: REST_EXP rest EXP on its
	// next login; characterexpprice 1 gives it as it is for nothing, 2 gives twice as much for REST_EXP_PRICE crystals.
	const int REST_SECONDS = 5, REST_EXP = 50, REST_EXP_PRICE = 100;
	const ushort REST_EXP_FREE = 1, REST_EXP_DOUBLE = 2;
	// The pet a new character has (petdef race); pets' ids stand apart from the characters'.
	const ushort PET_RACE = 1;
	const uint PET_ID_BASE = 0x70000000;
	// The client's EPOINT_TYPE crystals and arena points; arena points refill one every CHARGE_SECONDS (pointdef InitTime)
	// up to CHARGE_MAX (its MaxPoint).
	const ushort POINT_CRISTAL = 0, POINT_ARENA = 7;
	const int START_CRISTAL = 1000, START_ARENA = 3, CHARGE_MAX = 5;
	const uint CHARGE_SECONDS = 1;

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
		CHARACTER_TERRITORY Farm = new CHARACTER_TERRITORY();
		Farm.Type = TERRITORY_FARM;
		Farm.Grade = 1;
		Character.m_Territories.Add(Farm);
		PET_INFO Pet = new PET_INFO();
		Pet.Id = PET_ID_BASE + Character.m_Info.Id;
		Pet.szName = "Pup";
		Pet.Race = PET_RACE;
		Pet.Lev = 1;
		Pet.FieldId = Character.m_Info.FieldId;
		Pet.MoveSpeed = Character.m_Info.MoveSpeed;
		Pet.PosX = Pet.DestPosX = Character.m_Info.PosX + 1f;
		Pet.PosY = Pet.DestPosY = Character.m_Info.PosY;
		Pet.DirY = 1f;
		Pet.CellIdx = -1;
		Pet.OwnerId = Character.m_Info.Id;
		Character.m_Pets.Add(Pet);
		SetPoint(Character, POINT_ARENA, START_ARENA);
		POINT_CHARGE_INFO Charge = new POINT_CHARGE_INFO();
		Charge.Type = POINT_ARENA;
		Charge.InitTime = CHARGE_SECONDS;
		Character.m_PointCharges.Add(Charge);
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
		Ans.Header = Answer(EPAKCETCMD.ANS_CHANGEWINGCOSTUME, (short)(bOwned ? 0 : EERROR_CODE.DONTHAVE_WING));
		Ans.CostumeId = Wing.CostumeId;
		Send(Ans);
	}

	// The costume's booty, paid for in crystals.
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
			AddPoint(m_Character, POINT_CRISTAL, -WING_COSTUME_PRICE);
		}

		ANS_BUY_WING_COSTUME Ans = new ANS_BUY_WING_COSTUME();
		Ans.Header = Answer(EPAKCETCMD.ANS_BUYWINGCOSTUME, (short)(bBuy ? 0
			: GetPoint(m_Character, POINT_CRISTAL) < WING_COSTUME_PRICE ? EERROR_CODE.NOTENOUGH_POINT : EERROR_CODE.ALREADY_EXISTS_WING));
		Ans.PointType = POINT_CRISTAL;
		Ans.PointBalance = GetPoint(m_Character, POINT_CRISTAL);
		Ans.BootyNum = 1;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Writer.Write(Booty);
		Send(Writer.Buff, Writer.Size);
	}

	// Each step takes one material, or with bUsePointEx its price in crystals, and adds one EXP; the grade's EXP
	// (wingdef) full, the wing goes up a grade.
	[Answers(ESEND_CMD.SEND_CMD_GROWINGUPWING)]
	void AnsGrowingUpWing(CPacketReader Reader)
	{
		REQ_GROWINGUP_WING Req = Reader.Read<REQ_GROWINGUP_WING>();
		int Index = m_Character.m_Items.FindIndex(i => i.ItemId == ITEM_MATERIAL);
		ANS_GROWINGUP_WING Ans = new ANS_GROWINGUP_WING();
		WING_INFO Wing = m_Character.m_Wings[0];
		int Steps = (Req.bUsePointEx != 0) ? Math.Min(Req.RecursiveCnt, GetPoint(m_Character, POINT_CRISTAL) / WING_GROWTH_PRICE)
			: (Index >= 0) ? Math.Min(Req.RecursiveCnt, m_Character.m_Items[Index].Amount) : 0;
		Ans.Header = Answer(EPAKCETCMD.ANS_GROWINGUPWING, (short)(Steps > 0 ? 0
			: Req.bUsePointEx != 0 ? EERROR_CODE.NOTENOUGH_POINT : EERROR_CODE.CANNOT_GROWINGUP));
		Wing.Exp += (ushort)Steps;
		Wing.Grade += (ushort)(Wing.Exp / WING_GRADE_EXP);
		Wing.Exp %= WING_GRADE_EXP;
		m_Character.m_Wings[0] = Wing;
		Ans.WingGrade = Wing.Grade;
		Ans.WingExp = Wing.Exp;
		CPacketWriter Writer = new CPacketWriter();
		if (Steps > 0 && Req.bUsePointEx != 0)
		{
			Ans.PointNum = 1;
			Writer.Write(Ans);
			Writer.Write(AddPoint(m_Character, POINT_CRISTAL, -Steps * WING_GROWTH_PRICE));
		}
		else if (Steps > 0)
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
		Ans.Header = Answer(EPAKCETCMD.ANS_REGISTERTRANSFORM, (short)(Index >= 0 ? 0 : EERROR_CODE.INVALID_TRANSFORM));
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

	[Answers(ESEND_CMD.SEND_CMD_TERRITORYLIST)]
	void AnsTerritoryList(CPacketReader Reader)
	{
		ANS_TERRITORYLIST Ans = new ANS_TERRITORYLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_TERRITORYLIST, 0);
		Ans.TerritoryInfoNum = (ushort)m_Character.m_Territories.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		m_Character.m_Territories.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// A produce on a territory that runs and rests finishes at once: the answer, then the notice that it is done.
	[Answers(ESEND_CMD.SEND_CMD_TERRITORY)]
	void AnsTerritory(CPacketReader Reader)
	{
		REQ_TERRITORY Req = Reader.Read<REQ_TERRITORY>();
		int Index = m_Character.m_Territories.FindIndex(t => t.Type == Req.Type && t.Grade > 0 && t.State == TERRITORY_NONE);
		if (Index >= 0)
		{
			CHARACTER_TERRITORY Territory = m_Character.m_Territories[Index];
			Territory.State = TERRITORY_END;
			m_Character.m_Territories[Index] = Territory;
		}
		ANS_TERRITORY Ans = new ANS_TERRITORY();
		Ans.Header = Answer(EPAKCETCMD.ANS_TERRITORY, (short)(Index >= 0 ? 0 : EERROR_CODE.INVALID_TERRITORY));
		Ans.Type = Req.Type;
		Send(Ans);
		if (Index < 0) return;
		SYN_NOTICETERRITORY Syn = new SYN_NOTICETERRITORY();
		Syn.Header = Answer(EPAKCETCMD.SYN_NOTICETERRITORY, 0);
		Syn.Type = Req.Type;
		Send(Syn);
	}

	// A finished produce gives its wheat; the territory rests again and counts the produce.
	[Answers(ESEND_CMD.SEND_CMD_TERRITORYREWARD)]
	void AnsTerritoryReward(CPacketReader Reader)
	{
		REQ_TERRITORYREWARD Req = Reader.Read<REQ_TERRITORYREWARD>();
		int Index = m_Character.m_Territories.FindIndex(t => t.Type == Req.Type && t.State == TERRITORY_END);
		ANS_TERRITORYREWARD Ans = new ANS_TERRITORYREWARD();
		Ans.Header = Answer(EPAKCETCMD.ANS_TERRITORYREWARD, (short)(Index >= 0 ? 0 : EERROR_CODE.CANNOT_REWARD_TERRITORY_STATE));
		Ans.Type = Req.Type;
		CPacketWriter Writer = new CPacketWriter();
		if (Index >= 0)
		{
			CHARACTER_TERRITORY Territory = m_Character.m_Territories[Index];
			Territory.State = TERRITORY_NONE;
			Territory.Count++;
			m_Character.m_Territories[Index] = Territory;
			Ans.BootyNum = 1;
			Writer.Write(Ans);
			Writer.Write(AddBooty(WHEAT_ID, TERRITORY_YIELD));
		}
		else Writer.Write(Ans);
		Send(Writer.Buff, Writer.Size);
	}

	// An upgrade takes the wheat it needs and raises the territory one grade; the wheat left reaches the territory window's
	// cell by SYN_UPDATEBOOTY (the answer's own booty record refreshes the cell only at 0).
	[Answers(ESEND_CMD.SEND_CMD_UPGRADETERRITORY)]
	void AnsUpGradeTerritory(CPacketReader Reader)
	{
		REQ_UPGRADETERRITORY Req = Reader.Read<REQ_UPGRADETERRITORY>();
		int Index = m_Character.m_Territories.FindIndex(t => t.Type == Req.Type && t.State == TERRITORY_NONE);
		BOOTY_INFO Wheat = m_Character.m_Booties.Find(b => b.BootyId == WHEAT_ID);
		bool bUp = Index >= 0 && Wheat.Amount >= TERRITORY_UPGRADE_WHEAT;
		ANS_UPGRADETERRITORY Ans = new ANS_UPGRADETERRITORY();
		Ans.Header = Answer(EPAKCETCMD.ANS_UPGRADETERRITORY, (short)(bUp ? 0
			: Index < 0 ? EERROR_CODE.INVALID_TERRITORY : EERROR_CODE.NOTENOUGH_BOOTY));
		Ans.Type = Req.Type;
		if (bUp)
		{
			CHARACTER_TERRITORY Territory = m_Character.m_Territories[Index];
			Territory.Grade++;
			m_Character.m_Territories[Index] = Territory;
			Ans.Grade = Territory.Grade;
			Send(new SYN_UPDATEBOOTY { Header = Answer(EPAKCETCMD.SYN_UPDATEBOOTY, 0), BootyInfo = AddBooty(WHEAT_ID, (short)-TERRITORY_UPGRADE_WHEAT) });
		}
		Send(Ans);
	}

	// The market buys wheat for money.
	[Answers(ESEND_CMD.SEND_CMD_SELLBOOTY)]
	void AnsSellBooty(CPacketReader Reader)
	{
		REQ_SELL_BOOTY Req = Reader.Read<REQ_SELL_BOOTY>();
		bool bSell = Req.BootyId == WHEAT_ID && m_Character.m_Booties.Find(b => b.BootyId == WHEAT_ID).Amount >= Req.Amount;
		ANS_SELL_BOOTY Ans = new ANS_SELL_BOOTY();
		Ans.Header = Answer(EPAKCETCMD.ANS_SELLBOOTY, (short)(bSell ? 0
			: Req.BootyId != WHEAT_ID ? EERROR_CODE.DONTEXISTS_BOOTY : EERROR_CODE.NOTENOUGH_BOOTY));
		if (bSell)
		{
			Ans.Amount = (uint)AddBooty(Req.BootyId, (short)-Req.Amount).Amount;
			AddPoint(m_Character, POINT_MONEY, Req.Amount * WHEAT_PRICE);
		}
		Ans.BootyId = Req.BootyId;
		Ans.PointType = POINT_MONEY;
		Ans.PointBalance = GetPoint(m_Character, POINT_MONEY);
		Send(Ans);
	}

	// Adds to a booty the character holds (none held: a new one); at 0 it is gone. Returns it as the client gets it.
	BOOTY_INFO AddBooty(ushort Id, short Amount)
	{
		int Index = m_Character.m_Booties.FindIndex(b => b.BootyId == Id);
		BOOTY_INFO Booty = (Index >= 0) ? m_Character.m_Booties[Index] : new BOOTY_INFO();
		Booty.BootyId = Id;
		Booty.Amount += Amount;
		if (Index >= 0) m_Character.m_Booties.RemoveAt(Index);
		if (Booty.Amount > 0) m_Character.m_Booties.Add(Booty);
		return Booty;
	}

	[Answers(ESEND_CMD.SEND_CMD_CHARACTERRESTEXP)]
	void AnsCharacterRestExp(CPacketReader Reader)
	{
		REQ_CHARACTERRESTEXP Req = Reader.Read<REQ_CHARACTERRESTEXP>();
		CCharacter Character = m_Character;
		bool bDouble = Req.PriceId == REST_EXP_DOUBLE;
		bool bTake = Character.m_RestExp > 0 && (Req.PriceId == REST_EXP_FREE || (bDouble && GetPoint(Character, POINT_CRISTAL) >= REST_EXP_PRICE));
		ANS_CHARACTERRESTEXP Ans = new ANS_CHARACTERRESTEXP();
		Ans.Header = Answer(EPAKCETCMD.ANS_CHARACTERRESTEXP, (short)(bTake ? 0 : Character.m_RestExp <= 0 ? EERROR_CODE.NOTFOUND_CHARACTERRESTEXP
			: bDouble ? EERROR_CODE.NOTENOUGH_POINT : EERROR_CODE.NOTFOUND_CHARACTERRESTEXPPRICE));
		if (bTake)
		{
			Ans.Exp = bDouble ? Character.m_RestExp * 2 : Character.m_RestExp;
			if (bDouble) AddPoint(Character, POINT_CRISTAL, -REST_EXP_PRICE);
			Character.m_RestExp = 0;
		}
		Ans.PointType = bDouble ? POINT_CRISTAL : POINT_MONEY;
		Ans.PointBalance = GetPoint(Character, Ans.PointType);
		Send(Ans);
		if (bTake) AddExp(Ans.Exp);
	}

	// The pets of the characters who meet in a field come out for each other (SYN_PETIN), beside their owners.
	[AfterEnterMap]
	void PetsIn()
	{
		foreach (CConnection Other in FieldOthers())
		{
			Other.SendPetsIn(m_Character);
			SendPetsIn(Other.m_Character);
		}
	}

	void SendPetsIn(CCharacter Owner)
	{
		foreach (PET_INFO Pet in Owner.m_Pets)
		{
			SYN_PETIN Syn = new SYN_PETIN();
			Syn.Header = Answer(EPAKCETCMD.SYN_PETIN, 0);
			Syn.PetInfo = Pet;
			Syn.PetInfo.FieldId = Owner.m_Info.FieldId;
			Syn.PetInfo.PosX = Syn.PetInfo.DestPosX = Owner.m_Info.PosX + 1f;
			Syn.PetInfo.PosY = Syn.PetInfo.DestPosY = Owner.m_Info.PosY;
			Send(Syn);
		}
	}

	// The pet's place is held; the client moves it itself (an answer would set it back to where it was).
	[Answers(ESEND_CMD.SEND_CMD_MOVEPET)]
	void AnsMovePet(CPacketReader Reader)
	{
		REQ_MOVEPET Req = Reader.Read<REQ_MOVEPET>();
		int Index = m_Character.m_Pets.FindIndex(p => p.Id == Req.Id);
		if (Index < 0) return;
		PET_INFO Pet = Copy(Req, m_Character.m_Pets[Index]);
		Pet.FieldId = m_Character.m_Info.FieldId;
		m_Character.m_Pets[Index] = Pet;
	}

	// While its character is in a field, the charged points refill; out of one (the select screen, a logout), it rests.
	[AfterEnterMap]
	void StartCharging()
	{
		if (m_ChargeTimer == null) m_ChargeTimer = new Timer(Charge, null, CHARGE_SECONDS * 1000, CHARGE_SECONDS * 1000);
	}

	// Each second, in a field: one point more for each charged point below its most: SYN_UPDATEPOINTCHARGE with the time to the next,
	// SYN_UPDATEPOINT for the one that fills it. A connection that has left stops its timer.
	void Charge(object State)
	{
		lock (CAccount.g_Lock)
		{
			CCharacter Character = m_Character;
			if (g_Sessions.Contains(this) == false || Character == null)
			{
				m_ChargeTimer.Dispose();
				return;
			}
			m_RestSeconds = m_InField ? 0 : m_RestSeconds + (int)CHARGE_SECONDS;
			if (m_RestSeconds >= REST_SECONDS) Character.m_RestExp = REST_EXP;
			if (m_InField == false) return;
			foreach (POINT_CHARGE_INFO Charge in Character.m_PointCharges)
			{
				int Balance = GetPoint(Character, Charge.Type);
				if (Balance >= CHARGE_MAX) continue;
				SetPoint(Character, Charge.Type, ++Balance);
				try
				{
					if (Balance < CHARGE_MAX)
					{
						SYN_UPDATEPOINTCHARGE Syn = new SYN_UPDATEPOINTCHARGE();
						Syn.Header = Answer(EPAKCETCMD.SYN_UPDATEPOINTCHARGE, 0);
						Syn.Balance = Balance;
						Syn.Type = Charge.Type;
						Syn.InitTime = CHARGE_SECONDS;
						Send(Syn);
					}
					else
					{
						SYN_UPDATEPOINT Syn = new SYN_UPDATEPOINT();
						Syn.Header = Answer(EPAKCETCMD.SYN_UPDATEPOINT, 0);
						Syn.Balance = Balance;
						Syn.Type = Charge.Type;
						Send(Syn);
					}
				}
				catch (Exception) { m_ChargeTimer.Dispose(); }
			}
		}
	}
}
