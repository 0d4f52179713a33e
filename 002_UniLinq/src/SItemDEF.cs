/*
 * Item definition record with sequential layout and at most 4-byte field alignment when
 * marshalled. Fields sit in declaration order, so reordering or retyping any field shifts every
 * later offset.
 */
using System;
using System.Runtime.InteropServices;

[Serializable, StructLayout( LayoutKind.Sequential, Pack=4 )]
public struct SItemDEF
{
	public ushort	Id;
	public ushort	Type;
	public ushort	SubType;
	public ushort	SpanType;
	public ushort	Grade;
	public ushort	Amount;
	public uint		LifeTime;
	/// <summary>
	/// The 8-byte Price is aligned to 4 under Pack=4; here it falls at offset 16, after six ushorts
	/// and LifeTime.
	/// </summary>
	public long		Price;
	public ushort	LimitId;
	public ushort	AbilityId;
	public ushort	EnhanceId;
	public ushort	ReforgeId;
	public ushort	CraftId;
	public ushort	PolishingId;
	public ushort	DecomposeId;
	public uint		Exp;
	public ushort	InfluenceId;
	public ushort	GroupId;
	public uint		CoolTime;
	public int		Value;
	public float	Rate;
	public ushort	ModelId;
	public uint		IconId;
	public uint		NameId;
	public uint		ToolTipId;
	public uint		SubToolTipId;
	public uint		DropObjId;
	public uint		DropSound;
	public uint		Attrib;
}
