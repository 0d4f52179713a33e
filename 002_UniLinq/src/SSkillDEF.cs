/*
 * Skill definition record in sequential Pack=4 layout; most fields are 4 bytes, so padding appears
 * only after odd-placed ushorts.
 */
using System;
using System.Runtime.InteropServices;

[Serializable, StructLayout( LayoutKind.Sequential, Pack = 4 )]
public struct SSkillDEF
{
	public ushort	Id;
	public uint		NameId;
	public uint		IconId;
	public ushort	GroupId;
	public ushort	GroupStep;
	public ushort	LinkId;
	public ushort	Type;
	public ushort	Target;
	public ushort	Scope;
	public float	PhyFactor;
	public float	MagFactor;
	public float	Range;
	public float	Angle;
	public float	Distance;
	public float	Speed;
	public float	Size;
	/// <summary>
	/// Mp is a signed int, so it can hold negative values.
	/// </summary>
	public int		Mp;
	/// <summary>
	/// ItemId at 56 is followed by 2 padding bytes, so Attack starts at 60.
	/// </summary>
	public ushort	ItemId;
	public int		Attack;
	public float	AttackRate;
	public float	Hit;
	public float	Critical;
	public float	CriticalAttack;
	public float	PenetrateRate;
	public float	NeglectRate;
	public uint		GearScore;
	public uint		CoolTime;
	public uint		CastingTime;
	public uint		Count;
	public uint		CountDelayTime;
	public uint		DelayTime;
	public ushort	Weapon;
	public ushort	ActionId;
	public ushort	InfluenceId;
	public ushort	ChildSkillId;
	public float	AggroFactor;
	public uint		SkillExplainId;
	public uint		SkillAbilityExplainId;
	public uint		Attrib;
}
