using System.Runtime.InteropServices;

// Record of the "petdef" table; CDataManager.LoadPetDef files it by Race.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SPetDEF
{
	public ushort  Race;
	public float   Size;
	public float   TraceRange;
	public uint    ModelId;
	public uint    NameId;
}
