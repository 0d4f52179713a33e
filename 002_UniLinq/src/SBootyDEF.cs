using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout with 4-byte packing, so the order and type of the fields fix the binary record
/// shape; reordering them breaks the table reading.
/// </summary>
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct SBootyDEF
{
	public ushort			Id;					// 테이블번호
	public ushort			Type;				// 종류
	public ushort			SubType;			// 종류별 분류
	public ushort			Grade;				// 전시템의 골드는 골드계열로, 전투와 아이템은 특정계열로 그룹핑하여 값 부여. 다른 테이블 참조 할수도 있음.
    public ushort			GroupId;			// 연관 그룹핑 Id
    /// <summary>
    /// The same price type codes are used in SIndunDEF.PriceType.
    /// </summary>
    public ushort           PriceType;          // 가격 타입(0:피씨방보너스,1:Alz,2:GalaCoin_UsableAtParty,3:GalaCoin_UnusableAtParty,4:GC(Total),5:Gem,6:RedDia,7:BlueDia,8:BonusMileage)
    /// <summary>
    /// A long with 4-byte packing is aligned to 4 bytes, not 8.
    /// </summary>
    public long				Price;              // 구입가격
	public ushort			LinkType;			// 아이템 종류별 처리 구분자.
	public ushort			LinkId;				// 링크 아이디. (Link_ItemContainer 예제 확인할것) 슬롯별 리스트 개조 가능성 있음.
    public uint             LinkAmount;         // 링크되는 Id에 대한 Amount.
	/// <summary>
	/// A signed field, unlike the other counts, so it can be negative.
	/// </summary>
	public short			Amount;				// 수량, SubType 별 아이템 분류용으로 사용.
	public ushort			Exp;				// 몬스터 경험치.
	public ushort			ExpTableId;			// 경험치 테이블 Id.
	public ushort			ModelId;			// 모델 Id. (Npc Use)
	public uint				IconId;				// 아이템 전용. - StatusWindow 아이템 등록.
    public uint             NameId;             // 보상 이름 
	public uint				ToolTipId;			// 툴팁 Id.
    public uint             DropObjId;          // 드롭 오브젝트. 유저 근처에 생성됨.
    public uint             DropSound;          // 드롭오브제트 생성 후 플레이됨.
	public uint				Attrib;				// 타입 어트리뷰트
}
