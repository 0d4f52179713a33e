/*
 * Skill action record in sequential Pack=4 layout, 56 bytes when marshalled.
 */
using System;
using System.Runtime.InteropServices;

[Serializable, StructLayout( LayoutKind.Sequential, Pack=4 )]
public struct SSkillAction
{
	public ushort	Id;
	public ushort	LinkId;
	public ushort	AniId;
	/// <summary>
	/// After three ushorts end at 6, two padding bytes put AniSpeed at 8.
	/// </summary>
	public float	AniSpeed;
	public ushort	ActionType;
	public uint		StartEffectId;
	public uint		RunEffectId;
	public uint		TargetStartEffectId;
	public uint		TargetRunEffectId;
	public uint		TargetHitEffectId;
	public uint		SoundId;
	public uint		EffectAttrib;
	public ushort	EffectAttribType;
	/// <summary>
	/// EffectAttribType at 44 leaves 2 padding bytes, so this float starts at 48.
	/// </summary>
	public float	EffectAttribTypeValue;
	public uint		SoundAttrib;
}
