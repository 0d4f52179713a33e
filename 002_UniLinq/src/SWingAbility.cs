using System.Runtime.InteropServices;

// Record of the "wingability" table; CDataManager.LoadWingAbilityList files it by Grade.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SWingAbility
{
	public ushort  Grade;
	public ushort  AbilityId;
	public uint    Exp;
}
