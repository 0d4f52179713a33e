/*
 * Declares fixed-layout value types that mirror binary records for chat, characters, guilds,
 * parties, mail, friends, profiles, pets, monsters, items and PvP teams. Sequential layout with
 * Pack = 4 and ByValTStr strings fixes each field's byte offset and each string's size, so the
 * interop marshaler can copy these structs to and from flat byte blocks. No struct holds
 * behaviour; the field order itself is the contract, and reordering, retyping or resizing any
 * field shifts every later offset.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
#region 정보용 구조체

    /// <summary>
    /// Pack = 4 aligns each field to the smaller of its own size and 4: Idx is at 0, Race at 8,
    /// Class at 10 and szName at 12 (66 bytes), szChatMsg at 78 (202 bytes), szDate at 280 (12
    /// bytes), for 292 bytes in all.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILD_CHAT_INFO
    {
        public UInt64 Idx;
        public UInt16 Race;
        public UInt16 Class;

        /// <summary>
        /// With CharSet.Unicode, SizeConst counts UTF-16 chars including the terminating null, so
        /// 33 takes 66 bytes and holds at most 32 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string szChatMsg;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string szDate;
    }
#endregion

#region 보낸 메시지에 따라서 응답하는 구조체

/// <summary>
/// Idx is at 0, szName at 8, szGuildName at 74 (34 bytes), Race at 108, Class at 110, Gender at
/// 112, Hair at 114, Face at 116, Lev at 118 and GearScore at 120, for 124 bytes.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct VIEWCHARACTER_INFO
{
    public UInt64 Idx;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szName;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
    public string szGuildName;

    public UInt16 Race;
    public UInt16 Class;
    public byte Gender;
    /// <summary>
    /// Gender is one byte, so one padding byte sits before this 2-byte field.
    /// </summary>
    public UInt16 Hair;
    public UInt16 Face;
    public UInt16 Lev;
    public UInt32 GearScore;
};

/// <summary>
/// Under Pack = 4 the 8-byte Idx follows Ranking at offset 4, not 8; GuildName then starts at 12,
/// Lev at 46, Exp at 48 and Notice at 52, for 260 bytes in all.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct MYGUILDINFO
{
    public UInt32 Ranking;		    // 순위
    public UInt64 Idx;		        // 길드 번호
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
    public string GuildName;	    // 길드 이름
    public UInt16 Lev;		        // 길드 레벨
    public UInt32 Exp;              // 길드 경험치
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
    public string Notice;           // 길드 공지사항
    public UInt16 IndunId;          // 길드던전의 번호
    public UInt16 MemberCnt;        // 현재 길드 인원
};

/// <summary>
/// Shares its leading fields with GUILDINFO, but the layouts split after Exp because MemberCnt sits
/// here, so one cannot be read as the other.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct GUILDLIST
{
    public UInt32 Ranking;		    // 순위
    public UInt64 Idx;		        // 길드 번호
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
    public string GuildName;	    // 길드 이름
    public UInt32 Exp;              // 길드 경험치
    public UInt16 MemberCnt;        // 길드 인원
    public byte JoinState;          // 가입상태
    public UInt16 NeedCharLev;      // 가입에 필요한 캐릭터 레벨
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
    public string RecruitMsg;       // 모집 메세지
    public byte JoinWait;           // 가입 대기자 수
};

[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct GUILDINFO
{
    public UInt32 Ranking;		    // 순위
    public UInt64 Idx;		        // 길드 번호
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
    public string GuildName;	    // 길드 이름
    public UInt32 Exp;              // 길드 경험치
    public byte JoinState;          // 가입상태
    public UInt16 NeedCharLev;      // 가입에 필요한 캐릭터 레벨
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
    public string Notice;           // 길드 공지사항
};

/// <summary>
/// strDate holds at most 10 characters, since the last of its 11 slots takes the null.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct GUILD_HISTORY
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
	public string strDate;
	public UInt16 Type;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
	public string CharName;
	public UInt32 Value;
}

/// <summary>
/// Position comes before szName here, so this layout differs from the party, friend and PvP member
/// records, even though most field types are the same.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct GUILDMEMBER_INFO
{
    public UInt64 UserIdx;
    public UInt64 Idx;
    public UInt16 Position;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szName;

    public UInt16 Class;
    public UInt16 Race;
    public byte Gender;
    public UInt16 CharLev;
    public UInt32 Contrib;
    public UInt32 GearScore;

    public UInt32 LastConnect;
};

#endregion

#region 유저 -> 서버로 변경 처리 후 변경된 정보를 받는 구조체 목록

/// <summary>
/// Gender at 86 is followed by one padding byte, Lev at 88 and two more padding bytes, so GearScore
/// is at 92 and bConnect at 96. The total of 97 rounds up to 100 bytes.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct PARTYMEMBER_INFO
{
    public UInt64 UserIdx;    
    public UInt64 Idx;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szName;

    public UInt16 Race;
    public UInt16 Class;
    public byte Gender;
    public UInt16 Lev;
    public UInt32 GearScore;
    public byte bConnect;
};

/// <summary>
/// Idx is signed here, while the guild and character records use unsigned ids. szContents alone
/// takes 502 bytes.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct POST_INFO
{
    public Int64 Idx;           // 편지 번호

    public UInt16 Type;          // 편지 형식
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szSenderName; // 보내는 사람 이름

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
    public string szTitle;      // 편지 제목

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 251)]
    public string szContents;   // 편지 내용
    
    public byte Read;    // 이미 읽었는지 1 : 읽음 , 0 : 읽지 않음
}

/// <summary>
/// Carries no szContents. bRead ends at offset 179, so one padding byte puts LiftTime at 180, for
/// 184 bytes.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct POST_LIST
{
    public Int64 Idx;           // 편지 번호

    public UInt16 Type;          // 편지 형식
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szSenderName; // 보내는 사람 이름
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
    public string szTitle;      // 편지 제목
    
    public byte bRead;    // 이미 읽었는지 1 : 읽음 , 0 : 읽지 않음
    public UInt32 LiftTime;      // 기간
};

[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct FRIEND_INFO
{
    public UInt64 UserIdx;
    public UInt64 Idx;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szName;
    
    public UInt16 Race;      // 종족
    public UInt16 Class;     // 직업    
    public byte Gender;    // 성별
    public UInt16 Lev;       // 레벨
    public UInt32 GearScore;  // 기어 점수
    public byte bConnect;  // 온라인
};

/// <summary>
/// Age is a single byte, so values above 255 cannot be sent.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct USER_PROFILE
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
	public string szName;
	public byte Gender;
	public byte Age;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
	public string szEMail;
};
#endregion

#region 월드 외부/내부로 나타냄
/// <summary>
/// The floats align to 4, so State at offset 46 is followed by FieldId at 48 and MoveSpeed at 52.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct PET_INFO
{
    public UInt32 Id;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szName;
    public UInt16 Race;
    public UInt16 Class;
    public UInt16 Lev;

    public Int32 Exp;
    public byte State;

    public UInt16 FieldId;
    public float MoveSpeed;
    public float PosX;
    public float PosY;
    public float DirX;
    public float DirY;

    public float DestPosX;
    public float DestPosY;
    public Int32 CellIdx;
    public UInt32 OwnerId;
};

/// <summary>
/// No CharSet is given, but there are no string fields, so the default charset does not change the
/// layout.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct MONSTER_INFO
{
    public UInt32 Id;
    public UInt16 Race;
    public UInt16 Class;
    public UInt16 Lev;

    /// <summary>
    /// One padding byte follows State, so CurHp starts at 12.
    /// </summary>
    public byte State;
    public Int32 CurHp;
    public Int32 MaxHp;

    public UInt16 FieldId;
    public UInt32 Restrict;
    public float MoveSpeed;
    public float AttackSpeed;
    public float Size;
    public float PosX;
    public float PosY;
    public float DirX;
    public float DirY;

    public float DestPosX;
    public float DestPosY;
    public Int32 CellIdx;
};

#endregion

#region 아이템

/// <summary>
/// Idx is at 0, Pos at 8, ItemId at 10, Amount at 12 and Option0 to Option3 at 14 to 20. Ability is
/// at 24 after two padding bytes, AbilityCount at 28 and Exp at 32. Lev is at 36, Enhanced at 37
/// and LifeTime at 40, for 44 bytes.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ITEM_INFO
{
    public Int64 Idx;		        // 고유 번호
    public UInt16 Pos;		        // 위치
    public UInt16 ItemId;	        // 아이템 ID
    public Int16 Amount;	        // 스택(중첩개수)

    public UInt16 Option0;	        // 아이템 옵션0
    public UInt16 Option1;	        // 아이템 옵션1
    public UInt16 Option2;	        // 아이템 옵션2
    public UInt16 Option3;	        // 아이템 옵션3

    public UInt32 Ability;	        // 아이템 능력치
	public UInt16 AbilityCount;     // 능력치 연마 개수
    public UInt32 Exp;		        // 경험치
    public byte Lev;			    // 레벨

    public byte Enhanced;	        // 강화 단계
    public Int32 LifeTime;           // 소멸시간
}
#endregion

#region PvpZone
/// <summary>
/// Field order and types match PARTYMEMBER_INFO and FRIEND_INFO, so all three marshal to the same
/// 100-byte layout.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
public struct PVPTEAMMEMBER_INFO
{
    public UInt64 UserIdx;
    public UInt64 Idx;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
    public string szName;

    public UInt16 Race;
    public UInt16 Class;
    public byte Gender;
    public UInt16 Lev;
    public UInt32 GearScore;
    public byte bConnect;
};
#endregion
}
