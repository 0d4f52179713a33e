using System.Runtime.InteropServices;

// Record of the "characterexpprice" table; CDataManager.LoadCharacterExpPrice files it by Id.
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SCharacterExpPrice
{
	public ushort  Id;
	public ushort  PriceType;
	public long    Price;
	public float   ExpBonus;
}
