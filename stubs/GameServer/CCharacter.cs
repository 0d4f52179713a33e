// Part of the game-server stand-in: a character it holds, with the records that the client made or
// asked for and that ANS_CHARACTERINFO carries. A job's part may add its own records in a partial
// of its own.
using System;
using System.Collections.Generic;
using PacketDataDef;

public partial class CCharacter
{
	public CHARACTER_INFO m_Info;
	public ushort m_InvenMaxSize;
	public int m_RestExp;
	public List<SKILL_INFO> m_Skills = new List<SKILL_INFO>();
	public List<ITEM_INFO> m_Items = new List<ITEM_INFO>();
	public List<POINT_INFO> m_Points = new List<POINT_INFO>();
	public List<POINT_CHARGE_INFO> m_PointCharges = new List<POINT_CHARGE_INFO>();
	public List<BOOTY_INFO> m_Booties = new List<BOOTY_INFO>();
	public List<QUICKSLOT_INFO> m_QuickSlots = new List<QUICKSLOT_INFO>();
	public List<WING_INFO> m_Wings = new List<WING_INFO>();
	public List<CHARACTER_GUILDINFO> m_GuildInfo = new List<CHARACTER_GUILDINFO>();
	public List<PET_INFO> m_Pets = new List<PET_INFO>();
}

// [Answers(cmd, ...)] on a CConnection method (CPacketReader Reader) makes it the answer to those requests.
[AttributeUsage(AttributeTargets.Method)]
public class AnswersAttribute : Attribute
{
	public ESEND_CMD[] m_Cmds;
	public AnswersAttribute(params ESEND_CMD[] Cmds) { m_Cmds = Cmds; }
}

// [AfterEnterMap] on a CConnection method () runs after each ANS_ENTERMAP: the lists the client waits for.
[AttributeUsage(AttributeTargets.Method)]
public class AfterEnterMapAttribute : Attribute { }

// [NewCharacter] on a CConnection method (CCharacter Character) gives a new character its starting records.
[AttributeUsage(AttributeTargets.Method)]
public class NewCharacterAttribute : Attribute { }
