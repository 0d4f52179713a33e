using System.Runtime.InteropServices;

// Record of the "guideobjlist" table; CDataManager.LoadGuideObjList files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SGuideObjList
{
	public ushort  Id;
}
