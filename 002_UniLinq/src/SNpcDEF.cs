/*
 * NPC definition record in sequential Pack=4 layout.
 */
using System;
using System.Runtime.InteropServices;

[Serializable, StructLayout( LayoutKind.Sequential, Pack=4 )]
public struct SNpcDEF
{
	public ushort	Id;
	public uint		NameId;
	public uint		JobNameId;
	public uint		TalkId;
	public ushort	FuncListId;
	/// <summary>
	/// The single byte at offset 18 is followed by one padding byte, so MoveSpeed starts at 20.
	/// </summary>
	public byte		FuncTrigger;
	public float	MoveSpeed;
	public float	Sight;
	public float	Height;
	public float	Size;
	public float	LookAt;
	public uint		ModelId;
	public uint		NpcAtlasId;
	public uint		JobIconId;
}
