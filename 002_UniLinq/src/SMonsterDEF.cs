/*
 * Monster definition record laid out sequentially with Pack=4, so each field's marshalled offset
 * depends on every field before it. Min and Max pairs sit side by side, and nothing here checks
 * their order.
 */
using System;
using System.Runtime.InteropServices;

[Serializable, StructLayout( LayoutKind.Sequential, Pack=4 )]
public struct SMonsterDEF
{
	public ushort	Id;
	/// <summary>
	/// Id takes offset 0, then 2 padding bytes follow so NameId starts at 4; MaxHp likewise starts
	/// at 16 after Lev at 12.
	/// </summary>
	public uint		NameId;
	public ushort	Race;
	public ushort	Class;
	public ushort	Lev;
	public uint		MaxHp;
	public uint		MaxMp;
	/// <summary>
	/// Exp is a signed int, unlike the uint stats around it.
	/// </summary>
	public int		Exp;
	public uint		PhyAttack;
	public uint		PhyDefense;
	public uint		MagAttack;
	public uint		MagDefense;
	public float	Hit;
	public float	Dodge;
	public float	Critical;
	public float	CriticalAttack;
	public float	CriticalBlock;
	public float	MoveSpeed;
	public float	AttackSpeed;
	public uint		AttackDelay;
	public ushort	WanderDelayMin;
	public ushort	WanderDelayMax;
	public ushort	TraceDelayMin;
	public ushort	TraceDelayMax;
	public float	Sight;
	public float	SightAngle;
	public float	Height;
	public float	Size;
	public float	RandDamage;
	public float	MinHit;
	public float	MinCritical;
	public float	MaxCritical;
	public float	PhyAttackBlock;
	public float	MagAttackBlock;
	public uint		RecoverResetTime;
	public ushort	RecoverInfluenceId;
	public uint		DisappearTime;
	public ushort	DropType;
	public ushort	DropListId;
	public ushort	LinkSkillId;
	public uint		HurtSoundId;
	public uint		ModelId;
	public float	NameCardHight;
	public uint		AtlasId;
	public uint		Attrib;
}
