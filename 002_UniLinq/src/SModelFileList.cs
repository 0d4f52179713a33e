/// <summary>
/// Id plus two numbered sets of parts value, file path and bundle name.
/// </summary>
public struct SModelFileList
{
	public uint		Id;
	public ushort	BasePartsActive01;
	public ushort	BasePartsActive02;
	public string	FilePath01;
	public string	FilePath02;
	public string	BundleName01;
	public string	BundleName02;
}
