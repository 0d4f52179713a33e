using System;
using System.Runtime;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout with 4-byte packing; the ushort fields next to uint fields add padding.
/// </summary>
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct SInfluenceDEF
{ 
	public ushort		Id;						// Id	
	public uint			NameId;					// 명칭	
	public uint			TextId;					// Text	
	public ushort		Type;					// 타입	
	/// <summary>
	/// 0 disables repeating.
	/// </summary>
	public uint			RepeatTime;				// 반복 시전 시간(0이면 반복되지 않는다)	
	/// <summary>
	/// 0 means the effect does not last; RepeatTime should stay below LifeTime.
	/// </summary>
	public uint			LifeTime;				// 유지 시간(0이면 지속되지 않는다 : RepeatTime과 LifeTime이 같거나 높으면 문제 발생할수 있음)	
	public uint			OverlapCount;			// 중첩 횟수	
	public int			Value;					// 표시 수치	
	public float		Rate;					// 비율 특성능력치 Rate값 적용.
	public float		PhyFactor;				// 물리 배율
	public float		MagFactor;				// 마법 배율	
	public uint			Disorder;				// 부작용 예약 필드	
	public float		Prob;					// 부작용 확률 예약 필드	
	public ushort       GroupId;				// 그룹 아이디
	public ushort		LinkId;					// 연결할 버프 ID	
	public uint			IconId;					// 아이콘 Id	
	public uint			FileListId;				// 이펙트 FileListId	
	public uint			Attrib;					// Attrib 
};
