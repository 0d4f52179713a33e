using System.Runtime.InteropServices;

// Record of the "skilllearn" table; CDataManager.LoadSkillLearn files it by SkillId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SSkillLearn
{
	public ushort  SkillId;
	public ushort  Class;
	public ushort  CharLev;
	public ushort  SkillPoint;
	public uint    Money;
}
