/// <summary>
/// Record pairing a ushort Id with an image id and tooltip text.
/// </summary>
public struct SLoadingInfo
{
	public ushort Id;
	public uint ImageId;
	public string ToolTipText;
}
