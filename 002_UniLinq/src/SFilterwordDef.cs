/*
 * One filter-word table row pairing a word with its replacement, laid out sequentially for
 * marshalling.
 */
using System.Runtime.InteropServices;

[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SFilterwordDef
{
    public ushort Id;		                        // 테이블번호
    public byte Type;                               // Filter유형
    /// <summary>
    /// Both strings take 128 UTF-16 chars inline, 256 bytes each.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string Filterword;                       // 원본 단어
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string Changeword;                       // 치환 단어
}
