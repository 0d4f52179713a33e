/*
 * Describes one field row: id, text id, type, PvP type, level range, size, grid, sound, scene and
 * file names, light tint, camera distance and flags. The sequential layout with 4-byte packing and
 * inline Unicode strings gives every record the same byte size for marshalling.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SFieldDEF
{
    public ushort Id;		                        // 필드번호
    public uint	NameId;		                        // 명칭
    public ushort Type;				                // 필드타입
    public ushort PvpType;				            // 필드pvp타입
    public ushort LevMin;				            // 레벨제한
    public ushort LevMax;				            // 레벨제한
    public ushort SizeX;                            // 크기x
    public ushort SizeY;                            // 크기y
    public ushort GridSize;		                    // 그리드 사이즈
    public uint	SoundFileId;		                // 필드전체에 적용할 사운드

    /// <summary>
    /// Each string takes 250 UTF-16 chars inline (500 bytes), so longer values are cut when
    /// marshalled.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string SceneName;                        // 씬 이름
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string MinMapName;                       // 미니맵 이름
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string FileName;                         // 맵파일명
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string RegenFileName;                    // 리젠파일명
    
    public float LightColorR;                       // R가감치
    public float LightColorG;                       // G가감치
    public float LightColorB;                       // B가감치
    public float CameraFar;                         // 카메라 최대 거리
    /// <summary>
    /// Bytes rather than bool keep each flag one byte wide when marshalled.
    /// </summary>
    public byte Fog;                                // 포그사용여부
    public byte Preload;                            // 접속미리로딩  
}
