/// <summary>
/// Holds an Id, its Text and a LinkId, with no layout attribute.
/// </summary>
public struct STextList
{
	public uint Id;
	public string Text;
	public uint LinkId;
}
