using System.IO;

/// <summary>
/// A row of the file list text table. FileName is the asset's path inside a bundle set; a bundle
/// of its own is named after the file part with ".unity3d", as model and atlas bundles are.
/// </summary>
public struct SFileList
{
	public uint		Id;
	public ushort	PathType;
	public string	FileName;

	public string FilePath { get { return FileName; } }
	public string AssetName { get { return string.Format("{0}.unity3d", Path.GetFileName(FileName)); } }
}
