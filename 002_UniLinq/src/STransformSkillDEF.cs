using System.Runtime.InteropServices;

// Record of the "transformskilldef" table; CDataManager.LoadTransformSkillDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct STransformSkillDEF
{
	public ushort  Id;
	public ushort  Type;
	public ushort  GroupId;
	public ushort  SkillId;
}
