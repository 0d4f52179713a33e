using System.Runtime.InteropServices;

// Record of the "cashproductitemlist" table; CDataManager.LoadCashProductItemList files it by ProductId.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SCashProductitemList
{
	public ushort  ProductId;
	public ushort  Id;
	public ushort  Type;
	public uint    Amount;
}
