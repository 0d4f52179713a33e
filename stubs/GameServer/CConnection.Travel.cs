// Part of the game-server stand-in: death and revival, transformation. A monster that a skill leaves alive hits
// back once for a tenth of the character's full HP (one hit for each skill use); at 0 HP the character dies.
// A revival by item or crystals brings it back where it fell, the plain one in the town's middle, with full HP
// and MP.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CConnection
{
	const byte REVIVE_NORMAL = 2;	// EREVIVE_TYPE_NORMAL: back to the town

	// The first monster of the skill's targets still standing hits the character back.
	void HitBack(List<TARGET_INFO> Targets)
	{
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
		ANS_REVIVE Ans = new ANS_REVIVE();
		Ans.Header = Answer(EPAKCETCMD.ANS_REVIVE, 0);
		Ans.CurHp = Info.CurHp;
		Ans.CurMp = Info.CurMp;
		Ans.FieldId = Info.FieldId;
		Ans.PosX = Info.PosX;
		Ans.PosY = Info.PosY;
		Send(Ans);
	}
}
