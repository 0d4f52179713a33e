using System.Runtime.InteropServices;

// Record of the "itemenhanceeffect" table; CDataManager.LoadItemEnhanceEffect files it by Enhance.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SItemEnhanceEffect
{
	public ushort  Enhance;
	public uint    Weapon1;
	public uint    Weapon2;
	public uint    Weapon3;
}
