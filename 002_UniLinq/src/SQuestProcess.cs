using System.Runtime.InteropServices;

// Record of the "questprocess" table; CDataManager.LoadQuestProcess files it by ProcessId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SQuestProcess
{
	public ushort  ProcessId;
	public ushort  FieldId;
	public ushort  ItemId;
	public ushort  SubjectType;
	public int     SubjectValue;
	public float   PosX;
	public float   PosY;
}
