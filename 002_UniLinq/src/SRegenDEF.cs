/*
 * Regen record: Id and FieldId fill 4 bytes, then NameId and three floats.
 */
using System.Runtime.InteropServices;

[StructLayout( LayoutKind.Sequential, Pack=4 )]
public struct SRegenDEF
{
	public ushort	Id;
	public ushort	FieldId;
	public int		NameId;
	public float	PosX;
	public float	PosZ;
	public float	Size;
}
