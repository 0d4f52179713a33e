/*
 * Quest definition record in sequential Pack=4 layout, mixing byte, ushort and uint fields.
 */
using System;
using System.Runtime.InteropServices;

[Serializable, StructLayout( LayoutKind.Sequential, Pack=4 )]
public struct SQuestDEF
{
	public ushort	Id;
	public ushort	GroupId;
	public ushort	OrderNpcId;
	public ushort	OrderNpcFieldId;
	public ushort	PreRewardId;
	public ushort	Type;
	/// <summary>
	/// AutoGet sits at offset 12 with one padding byte after it, so RepeatType starts at 14.
	/// </summary>
	public byte		AutoGet;
	public ushort	RepeatType;
	public ushort	PrevQuestId;
	public ushort	NextQuestId;
	public ushort	MinLev;
	public ushort	MaxLev;
	public ushort	Race;
	public ushort	Class;
	public byte		Guild;
	public ushort	ProcessId;
	public ushort	RewardNpcId;
	public ushort	RewardNpcFieldId;
	public ushort	PostRewardId;
	/// <summary>
	/// Guild at 28 pushes ProcessId to 30, so PostRewardId ends at 38 and NameId gets 2 padding
	/// bytes to start at 40.
	/// </summary>
	public uint		NameId;
	public uint		AcceptTextId;
	public uint		ComplateTextId;
	public uint		QuestExplainId;
	public uint		QuestTargetId;
}
