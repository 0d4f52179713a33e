using System.Runtime.InteropServices;

// Record of the "linkskilllist" table; CDataManager.LoadLinkSkillList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SLinkSkill
{
	public ushort  Id;
	public ushort  SkillId;
}
