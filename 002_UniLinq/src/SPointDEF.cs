/*
 * Point definition record in sequential Pack=4 layout.
 */
using System;
using System.Runtime.InteropServices;

[Serializable, StructLayout( LayoutKind.Sequential, Pack=4 )]
public struct SPointDEF
{
	public ushort	Type;
	public int		InitHour;
	public int		InitMin;
	public int		InitTime;
	public int		InitPoint;
	public ushort	ExchangeType;
	public float	ExchangeRate;
	/// <summary>
	/// Under Pack=4 this long starts at offset 28; with 8-byte alignment it would move to 32.
	/// </summary>
	public long		ExchangeMinPoint;
	public long		MaxPoint;
	public ushort	ModelId;
	public uint		IconId;
	public uint		NameId;
	public uint		ToolTipId;
	public uint		DropObjId;
	public uint		DropSound;
	public uint		Attrib;
}
