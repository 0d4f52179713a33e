using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout with 4-byte packing and Unicode CharSet; the field order is the record format.
/// </summary>
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SIndunDEF
{
    public ushort		Id;		                    // 인던Id
	public ushort		Type;		                // 인던타입
	public ushort		LevMin;		                // 레벨제한
	public ushort		LevMax;		                // 레벨제한
	public ushort		UserMin;		            // 유저최소수
	public ushort		UserMax;		            // 유저최대수	
	public ushort		LevRecd;		            // 권장레벨
	public ushort		UserRecd;		            // 권장인원
	public uint			GearscoreRecd;		        // 권장기어스코어
    /// <summary>
    /// The same price type codes as SBootyDEF.PriceType.
    /// </summary>
    public ushort       PriceType;                  // 가격 타입(0:피씨방보너스,1:Alz,2:GalaCoin_UsableAtParty,3:GalaCoin_UnusableAtParty,4:GC(Total),5:Gem,6:RedDia,7:BlueDia,8:BonusMileage)
    /// <summary>
    /// The long is aligned on 4 bytes here because of Pack = 4.
    /// </summary>
    public long         Price;                      // 입장가격
	public uint			TimeLimit;		            // 제한시간
    public uint         EnterLimit;                 // 일일 입장 제한
    public ushort       RewardId;                   // 보상
    public ushort       ClearType;                  // 클리어타입
	public ushort		ClearGradeId;		        // 등급사용Id
	public uint			AtlasId;		            // 아이템 전용. - StatusWindow 아이템 등록.
	public uint			TextAtlasId;	            // 폰트아틀라스 Id
	public uint			GameTextId1;		        // GameText Id1
	public uint			GameTextId2;		        // GameText Id2
	public uint			Attrib;		                // 특성	
}

/// <summary>
/// The nested ETYPE enum does not take up any space in the record layout.
/// </summary>
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SIndunRegen
{
    public enum ETYPE
    {
        /// <summary>
        /// The value starts at 1.
        /// </summary>
        ECLEAR_MONSTER = 1,                                 // 모든몬스터 10 Percent 감소.
    }

    public ushort		Id;		                    // 리젠인던 Id
	public ushort		Step;		                // 리젠인던 단계.
	public ushort		Type;		                // 리젠인던 타입.
	public ushort		ClearPointType;		        // 클리어 포인트 타입.
	public int			ClearPoint;		            // 클리어 포인트.
	public ushort		CutSceanId;		            // 컷씬 교체

	/// <summary>
	/// Holds 250 UTF-16 characters including the null, so the file name can be at most 249
	/// characters.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
	public string		RegenFileName;	            // 리젠파일명

    public uint         TempData1;	                // 임시 데이터 1
    public uint         TempData2;	                // 임사 데이터 2
}
