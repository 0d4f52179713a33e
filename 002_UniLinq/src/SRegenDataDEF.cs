/*
 * Four ushorts fill 8 bytes, then four 4-byte fields need no padding: 24 bytes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack=4)]
public struct SRegenDataDEF
{
	public ushort	RegenId;
	public ushort	RegenFieldId;
	public ushort	ObjectType;
	public ushort	ObjectId;
	public float	PosX;
	public float	PosZ;
	public int		RegenTime;
	public int		Attrib;
}
