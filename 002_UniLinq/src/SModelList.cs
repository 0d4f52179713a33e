/// <summary>
/// Maps a uint Id to a uint ModelFileId; nothing else is stored.
/// </summary>
public struct SModelList
{
	public uint Id;
	public uint ModelFileId;
}
