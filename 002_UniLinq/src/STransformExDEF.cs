using System.Runtime.InteropServices;

// Record of the "transformExdef" table; CDataManager.LoadTransformExDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct STransformExDEF
{
	public ushort  Id;
	public ushort  Race;
	public ushort  Class;
	public ushort  SkillListId;
	public uint    BodyId;
	public uint    EffectId;
	public uint    FootDummyId;
	public uint    FootId;
	public uint    HairId;
	public uint    HandId;
	public uint    WeaponId;
}
