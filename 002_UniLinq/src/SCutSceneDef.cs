using System.Runtime.InteropServices;

// Record of the "cutscenedef" table; CDataManager.LoadCutSceneDef files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SCutSceneDef
{
	public ushort  Id;
	public ushort  ObjectId;
	public uint    AniId;
	public float   CamAngle;
	public float   LookAt;
	public float   PosX;
	public float   PosY;
	public uint    AtlasId;
	public uint    GameTextId1;
	public uint    GameTextId2;
}
