// Part of the game-server stand-in: the portal NPC, death and revival, transformation. The town's gatekeeper
// (npcdef 3, its only function the portal: npcfunclist, npcportal) takes the character to the hunting field.
// A monster of the hunting field that a skill leaves alive hits back once for a tenth of the character's full
// HP (one hit for each skill use); at 0 HP the character dies. A revival by item or crystals (what the revival window
// names: a Healing Potion, the pointuse row's crystals) brings it back where it fell, the plain one in the town's middle,
// with full HP and MP. Each skill use on monsters fills a
// quarter of the TP; with full TP the transform registered in the TransformWindow runs for TRANSFORM_TIME
// (its transformdef LifeTime), its skill held from the start, then ends.
using System;
using System.Collections.Generic;
using System.Threading;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	public bool m_bTransformed;
}

public partial class CConnection
{
	const byte REVIVE_NORMAL = 2;	// EREVIVE_TYPE_NORMAL: back to the town
	// What the revival window names: the item its item button spends, the crystals of its pointuse row (EPOINTUSE_TYPE_REVIVE).
	const ushort REVIVE_ITEM = ITEM_POTION;
	const int REVIVE_PRICE = 10;
	const int MAX_TP = 100;
	const uint TRANSFORM_TIME = 3000;
	// The skill of the owned transform (skilldef, transformskilldef).
	const ushort TRANSFORM_SKILL_ID = 541;

	Timer m_TransformTimer;

	// The portal NPCs (Race is the npcdef row) and the field each leads to (their npcportal row).
	static readonly NPC_INFO[] g_PortalNpcs =
	{
		new NPC_INFO { Id = 50003, Race = 3, FieldId = TOWN_FIELD_ID, PosX = FIELD_CENTER, PosY = FIELD_CENTER + 10f, DestPosX = FIELD_CENTER, DestPosY = FIELD_CENTER + 10f, DirY = -1f, MoveSpeed = 1f },
	};
	static readonly ushort[] g_PortalFields = { HUNT_FIELD_ID };

	[AfterEnterMap]
	void PortalNpcsIn()
	{
		foreach (NPC_INFO Npc in g_PortalNpcs)
		{
			if (Npc.FieldId != m_Character.m_Info.FieldId) continue;
			SYN_NPCIN Syn = new SYN_NPCIN();
			Syn.Header = Answer(EPAKCETCMD.SYN_NPCIN, 0);
			Syn.NpcInfo = Npc;
			Send(Syn);
		}
	}

	// A portal NPC's move: the character leaves its field for the portal's, at its middle.
	[Answers(ESEND_CMD.SEND_CMD_MOVEMAP)]
	void AnsMoveMap(CPacketReader Reader)
	{
		REQ_MOVEMAP Req = Reader.Read<REQ_MOVEMAP>();
		int Index = Array.FindIndex(g_PortalNpcs, n => n.Id == Req.NpcId && n.FieldId == m_Character.m_Info.FieldId);
		ANS_MOVEMAP Ans = new ANS_MOVEMAP();
		Ans.Header = Answer(EPAKCETCMD.ANS_MOVEMAP, (short)(Index >= 0 ? 0 : EERROR_CODE.INVALID_PORTALINFO));
		if (Index >= 0)
		{
			LeaveField();
			m_Character.m_Info.FieldId = Ans.FieldId = g_PortalFields[Index];
			m_Character.m_Info.PosX = m_Character.m_Info.PosY = FIELD_CENTER;
		}
		Send(Ans);
	}

	[NewCharacter]
	void TravelNewCharacter(CCharacter Character)
	{
		Character.m_Info.MaxTp = MAX_TP;
		SKILL_INFO Skill = new SKILL_INFO();
		Skill.SkillId = TRANSFORM_SKILL_ID;
		Character.m_Skills.Add(Skill);
	}

	void AfterSkillOnMonsters(List<TARGET_INFO> Targets)
	{
		if (Targets.Exists(t => t.Type == OBJECT_MONSTER) == false) return;
		if (m_Character.m_bTransformed == false)
		{
			m_Character.m_Info.CurTp = Math.Min(MAX_TP, m_Character.m_Info.CurTp + MAX_TP / 4);
			SYN_CHARACTERTP Tp = new SYN_CHARACTERTP();
			Tp.Header = Answer(EPAKCETCMD.SYN_CHARACTERTP, 0);
			Tp.Id = m_Character.m_Info.Id;
			Tp.CurTp = m_Character.m_Info.CurTp;
			Tp.MaxTp = m_Character.m_Info.MaxTp;
			Send(Tp);
		}
		HitBack(Targets);
	}

	// The first monster of the skill's targets still standing hits the character back (in the hunting field; a dungeon's
	// monsters are the dungeon part's).
	void HitBack(List<TARGET_INFO> Targets)
	{
		if (m_Character.m_Info.FieldId != HUNT_FIELD_ID) return;
		List<MONSTER_INFO> Monsters = FieldMonsters(m_Character.m_Info.FieldId);
		foreach (TARGET_INFO Target in Targets)
		{
			int Index = Monsters.FindIndex(m => m.Id == Target.Id && m.CurHp > 0);
			if (Target.Type != OBJECT_MONSTER || Index < 0 || m_Character.m_Info.CurHp <= 0) continue;
			CHARACTER_INFO Info = m_Character.m_Info;
			SYN_CHARACTERDAMAGE Damage = new SYN_CHARACTERDAMAGE();
			Damage.Header = Answer(EPAKCETCMD.SYN_CHARACTERDAMAGE, 0);
			Damage.Rtn = ATTACK_SUCCESS;
			Damage.TargetId = Info.Id;
			Damage.Damage = Math.Min(Info.CurHp, Info.MaxHp / 10);
			Damage.Id = Monsters[Index].Id;
			Damage.Type = OBJECT_MONSTER;
			Info.CurHp -= Damage.Damage;
			Damage.TargetState = (Info.CurHp == 0) ? STATE_DIE : 0;
			m_Character.m_Info = Info;
			SendField(Damage);
			return;
		}
	}

	[Answers(ESEND_CMD.SEND_CMD_REVIVE)]
	void AnsRevive(CPacketReader Reader)
	{
		REQ_REVIVE Req = Reader.Read<REQ_REVIVE>();
		bool bItem = Req.ReviveType == (byte)EREVIVE_TYPE.EREVIVE_TYPE_USEITEM, bCash = Req.ReviveType == (byte)EREVIVE_TYPE.EREVIVE_TYPE_USECASH;
		ANS_REVIVE Ans = new ANS_REVIVE();
		Ans.Header = Answer(EPAKCETCMD.ANS_REVIVE, (short)(bItem && m_Character.m_Items.Exists(i => i.ItemId == REVIVE_ITEM && i.Pos >= INVEN_POS_MIN) == false ? EERROR_CODE.NOTENOUGH_ITEM
			: bCash && GetPoint(m_Character, POINT_CRISTAL) < REVIVE_PRICE ? EERROR_CODE.NOTENOUGH_POINT : 0));
		if (Ans.Header.Rtn < 0)
		{
			Send(Ans);
			return;
		}
		if (bItem) SpendBagItem(REVIVE_ITEM, 1);
		if (bCash) SynAdd(PROPERTY_POINT, POINT_CRISTAL, -REVIVE_PRICE, 0);
		CHARACTER_INFO Info = m_Character.m_Info;
		Info.CurHp = Info.MaxHp;
		Info.CurMp = Info.MaxMp;
		if (Req.ReviveType == REVIVE_NORMAL && Info.FieldId != TOWN_FIELD_ID)
		{
			LeaveField();
			Info.FieldId = TOWN_FIELD_ID;
			Info.PosX = Info.PosY = FIELD_CENTER;
		}
		else if (Info.DestPosX != 0 || Info.DestPosY != 0)
		{
			// Where it fell: the end of its last move.
			Info.PosX = Info.DestPosX;
			Info.PosY = Info.DestPosY;
		}
		m_Character.m_Info = Info;
		Ans.CurHp = Info.CurHp;
		Ans.CurMp = Info.CurMp;
		Ans.FieldId = Info.FieldId;
		Ans.PosX = Info.PosX;
		Ans.PosY = Info.PosY;
		Send(Ans);
	}

	// With full TP and a registered transform: the transform for TRANSFORM_TIME, the TP spent; the others in the field see it.
	[Answers(ESEND_CMD.SEND_CMD_TRANSFORM)]
	void AnsTransform(CPacketReader Reader)
	{
		CHARACTER_INFO Info = m_Character.m_Info;
		bool bOk = Info.TransformId != 0 && m_Character.m_bTransformed == false && Info.MaxTp > 0 && Info.CurTp >= Info.MaxTp;
		if (bOk)
		{
			m_Character.m_Info.CurTp = 0;
			m_Character.m_bTransformed = true;
			m_TransformTimer = new Timer(EndTransform, m_Character, TRANSFORM_TIME, Timeout.Infinite);
		}
		SendTransform((short)(bOk ? 0 : Info.TransformId == 0 ? EERROR_CODE.INVALID_TRANSFORM
			: m_Character.m_bTransformed ? EERROR_CODE.ALREADY_TRANSFORMED : EERROR_CODE.NOTENOUGH_TRANSFORMPOINT));
	}

	void EndTransform(object State)
	{
		lock (CAccount.g_Lock)
		{
			if (g_Sessions.Contains(this) == false || m_Character != State) return;
			m_Character.m_bTransformed = false;
			SendTransform(0);
		}
	}

	void SendTransform(short Rtn)
	{
		CHARACTER_INFO Info = m_Character.m_Info;
		ANS_TRANSFORM Ans = new ANS_TRANSFORM();
		Ans.Header = Answer(EPAKCETCMD.ANS_TRANSFORM, Rtn);
		Ans.TransformId = m_Character.m_bTransformed ? Info.TransformId : (ushort)0;
		Ans.TransformLev = Info.TransformLev;
		Ans.TransformTime = m_Character.m_bTransformed ? TRANSFORM_TIME : 0;
		Ans.CurTp = Info.CurTp;
		Ans.MaxTp = Info.MaxTp;
		Send(Ans);
		if (Rtn < 0) return;
		SYN_TRANSFORM Syn = new SYN_TRANSFORM();
		Syn.Header = Answer(EPAKCETCMD.SYN_TRANSFORM, 0);
		Syn.Id = Info.Id;
		Syn.TransformId = Ans.TransformId;
		Syn.TransformLev = Info.TransformLev;
		foreach (CConnection Other in FieldOthers()) Other.Send(Syn);
	}
}
