using System;
using System.Runtime;
using System.Runtime.InteropServices;

// 캐쉬 상품 Adbrix 이름
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct SCashAdbrixName
{
	public ushort			ProductId;			// 상품 Id
	/// <summary>
	/// SizeConst includes the terminating null, so at most 249 characters are kept.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
	public string			AndroidName;		// Android 상품 이름
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
	public string			IosName;			// iOS 상품 이름
};

// 캐쉬 상품 리스트
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct SCashProduct
{
	public ushort			Id;					// 테이블 Id
	public ushort			GroupId;			// 그룹 Id
	public ushort			Type;				// 캐쉬 상품 타입
	public uint				LimitCount;			// 상품 개수 프로모션 용도
	public uint				InitTime;			// 리뉴얼 된 날짜
	public uint				NameId;				// 이름
	public uint				AtlasId;			// 아이콘
	public uint				BackGroundId;		// 배경
	public uint				DiscountImageId;	// 할인율 표현하는 Image(할인율을 FunctionId로 표현함)
	public uint				ToolTipId;			// 상품 가격
	public uint				ExplainId;			// 상품 설명
	public uint				ProductionCost;		// 원가 (캐쉬)
	public uint				IconWidth;			// 작을때 가로 크기
	public uint				IconHeight;			// 작을때 세로 크기
	public uint				Attrib;				// 플래그
};
