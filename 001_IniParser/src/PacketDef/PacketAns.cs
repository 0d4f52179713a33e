/*
 * Fixed parts of the server's answers, one struct per answer, each opening with a PACKET_HEADER.
 * The same Sequential, Pack = 4 layout as the record structs applies, so the order and width of
 * the fields after the header define the bytes. Nested records such as ITEM_INFO or QUICKSLOT_INFO
 * are embedded whole, not referenced. Fields ending in Num are counts for records carried after
 * the fixed part. Structs with only a header answer through Rtn alone.
 */
using System;
using System.Runtime.InteropServices;

// Answers to requests (EPAKCETCMD.ANS_*): Header.Rtn below zero is an error code.
namespace PacketDef
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ACCEPTJOINGUILD
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// CharacterIdx is a ulong aligned to four bytes under Pack = 4, so no eight-byte alignment
		/// padding goes in before it.
		/// </summary>
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ACHIEVELIST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// AchieveNum is the whole body; the records it counts are not fields of this struct.
		/// </summary>
		public ushort AchieveNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ADDPOST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The sender's name takes a fixed buffer of CHARACTER_NAME_SIZE + 1 Unicode characters,
		/// two bytes each, whatever the length of the name.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szSenderName;
		public ulong PostIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ADDQUEST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The quest record is embedded whole: 12 bytes holding State, Progress and QuestId.
		/// </summary>
		public PacketDataDef.SYN_QUEST_INFO QuestInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ADD_WING
	{
		public PACKET_HEADER Header;
		public ushort WingGrade;
		public ushort WingExp;
		/// <summary>
		/// WingGrade, WingExp, State and CostumeId hold the same fields as the WING_INFO record but
		/// in a different order, so the two cannot be copied byte for byte.
		/// </summary>
		public byte State;
		public ushort CostumeId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ALCHEMYITEM
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// PointInfo is an embedded 8-byte POINT_INFO: a point type and its balance.
		/// </summary>
		public PacketDataDef.POINT_INFO PointInfo;
		public ushort ItemNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ARENAEVENTMATCHING
	{
		public PACKET_HEADER Header;
		public ushort CharacterInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ARENAEVENTRANKING
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Page and RankInfoNum are both ushorts, so the body after the header is four bytes with
		/// no padding.
		/// </summary>
		public ushort Page;
		public ushort RankInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ARENAEVENTSCORE
	{
		public PACKET_HEADER Header;
		public uint Rank;
		public uint RankRate;
		public uint Score;
		public uint Win;
		public uint Total;
		/// <summary>
		/// The five uint fields come first, so RankInfoNum ends the fixed part.
		/// </summary>
		public ushort RankInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ATTENDLIST
	{
		public PACKET_HEADER Header;
		public ushort AttendInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ATTENDREWARD
	{
		public PACKET_HEADER Header;
		public ushort Id;
		/// <summary>
		/// Id and Attend match the first two fields of ATTEND_INFO, in the same order, without its
		/// bReward byte.
		/// </summary>
		public uint Attend;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_BUYCASHITEM
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Three counts in a row, ItemNum, PointNum and BootyNum, a trio that recurs in many
		/// answers below; ANS_TERRITORYREWARD and ANS_UPGRADETERRITORY put PointNum first instead.
		/// </summary>
		public ushort ItemNum;
		public ushort PointNum;
		public ushort BootyNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_BUYITEM
	{
		public PACKET_HEADER Header;
		public ushort ItemNum;
		/// <summary>
		/// ANS_BUYITEM has only the item and point counts, with no BootyNum.
		/// </summary>
		public ushort PointNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_BUY_WING_COSTUME
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// PointType and PointBalance form the type-and-balance pair found in many answers below,
		/// in place of an embedded POINT_INFO.
		/// </summary>
		public ushort PointType;
		public int PointBalance;
		public ushort BootyNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CANCELJOINGUILD
	{
		public PACKET_HEADER Header;
		public ulong GuildIdx;
		/// <summary>
		/// GuildIdx and CharacterIdx are both eight-byte ids, each only four-byte aligned under
		/// Pack = 4.
		/// </summary>
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CANCELMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort UserNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CANCELPAYMENTPURCHASE
	{
		/// <summary>
		/// Only the header, so Rtn alone tells whether the cancel succeeded.
		/// </summary>
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CANCELPVPEVENTMATCHING
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CASHITEMEVENTLIST
	{
		public PACKET_HEADER Header;
		public ushort CashItemEventNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CASHITEMLIST
	{
		public PACKET_HEADER Header;
		public ushort CashItemNum;
		public ushort Category;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHANGEPVPSTATE
	{
		public PACKET_HEADER Header;
		public byte PvpState;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHANGEUSERSITE
	{
		public PACKET_HEADER Header;
		public ushort SId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHANGE_WING_COSTUME
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// CostumeId alone, with the same ushort width as WING_INFO.CostumeId.
		/// </summary>
		public ushort CostumeId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHARACTEREVENT
	{
		public PACKET_HEADER Header;
		public ushort EventId;
		/// <summary>
		/// EventId and InitTime are the same fields, in the same order, as CHARACTEREVENT_INFO.
		/// </summary>
		public uint InitTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHARACTERINDUNRANKINGLIST
	{
		public PACKET_HEADER Header;
		public ushort Page;
		/// <summary>
		/// Page and PageSize are ushorts here, while ANS_GUILDHISTORYLIST, ANS_GUILDLIST,
		/// ANS_GUILDWAITLIST, ANS_POSTLIST and ANS_QUESTLIST declare PageSize as a four-byte int.
		/// </summary>
		public ushort PageSize;
		public uint Rank;
		public ushort RankingNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHARACTERINFO
	{
		public PACKET_HEADER Header;
		public ushort SkillNum;
		public ushort InfluenceNum;
		public ushort ItemNum;
		public ushort ItemCoolTimeNum;
		public ushort PointNum;
		public ushort PointChargeNum;
		public ushort BootyNum;
		public ushort QuickSlotNum;
		public ushort EventNum;
		/// <summary>
		/// bWingInfo and bGuildInfo are single bytes, not ushort counts like the nine fields before
		/// them.
		/// </summary>
		public byte bWingInfo;
		public byte bGuildInfo;
		/// <summary>
		/// CharacterInfo is embedded whole, so any change to the size of CHARACTER_INFO shifts
		/// PetNum, InvenMaxSize and RestExp.
		/// </summary>
		public PacketDataDef.CHARACTER_INFO CharacterInfo;
		public ushort PetNum;
		public ushort InvenMaxSize;
		public int RestExp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHARACTERRANKINGLIST
	{
		public PACKET_HEADER Header;
		public ushort Page;
		public ushort PageSize;
		public uint Rank;
		/// <summary>
		/// These are exactly the same fields as ANS_CHARACTERINDUNRANKINGLIST above.
		/// </summary>
		public ushort RankingNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHARACTERRESTEXP
	{
		public PACKET_HEADER Header;
		public int Exp;
		public ushort PointType;
		/// <summary>
		/// Exp and PointBalance are signed ints, and PointType between them is a ushort, so padding
		/// keeps PointBalance four-byte aligned.
		/// </summary>
		public int PointBalance;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHARACTERUSESKILL
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// SkillId is two bytes and Id is four, so Id is aligned to a four-byte boundary, with
		/// padding as needed.
		/// </summary>
		public ushort SkillId;
		public uint Id;
		/// <summary>
		/// TargetNum counts target records carried with the answer; they are not fields of this
		/// struct.
		/// </summary>
		public ushort TargetNum;
		/// <summary>
		/// PosX and PosY are floats, and CellIdx, a signed int, ends the fixed part.
		/// </summary>
		public float PosX;
		public float PosY;
		public int CellIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHARGEPOINT
	{
		public PACKET_HEADER Header;
		public ushort PriceType;
		public int PriceBalance;
		public ushort PointType;
		/// <summary>
		/// Price and Point each come as a ushort type and an int balance, the same pair that
		/// ANS_EXCHANGEPOINT carries as Type/Balance and ExchangeType/ExchangeBalance.
		/// </summary>
		public int PointBalance;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHATTINGMSG
	{
		public PACKET_HEADER Header;
		public ushort Type;
		/// <summary>
		/// MsgLen is the only length given; the message text is not a field here, so it travels
		/// outside this struct.
		/// </summary>
		public ushort MsgLen;
		/// <summary>
		/// CharacterInfo embeds a CHATCHARACTER_INFO, which starts with its name buffer.
		/// </summary>
		public PacketDataDef.CHATCHARACTER_INFO CharacterInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHEAT_MOVEMAP
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CHEAT_TERRITORYREDUCETIME
	{
		public PACKET_HEADER Header;
		public ushort Id;
		/// <summary>
		/// DurationTime is a uint aligned to four bytes after the ushort Id.
		/// </summary>
		public uint DurationTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CLEARDAILYQUEST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Type is a ushort and the only field after the header.
		/// </summary>
		public ushort Type;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CLEARINDUNMISSION
	{
		public PACKET_HEADER Header;
		public ushort RewardNum;
		public ushort PointType;
		public int PointBalance;
		public ushort IndunId;
		public ushort RegenId;
		public uint Value;
		/// <summary>
		/// IndunId, RegenId, Value and Progress repeat the body of ANS_CONFIRMINDUNMISSION and
		/// ANS_INDUNMISSION, placed after the reward count and the point pair.
		/// </summary>
		public uint Progress;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CLEARPOSTLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CONFIRMINDUNMISSION
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
		public ushort RegenId;
		public uint Value;
		/// <summary>
		/// Value and Progress are uints after the two ushort ids, so no padding is needed between
		/// RegenId and Value when the ids start on a four-byte boundary.
		/// </summary>
		public uint Progress;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_CRAFTITEM
	{
		public PACKET_HEADER Header;
		public ushort PointType;
		public int Point;
		/// <summary>
		/// Two ITEM_INFO records are embedded back to back, ItemInfo before MatItemInfo.
		/// </summary>
		public PacketDataDef.ITEM_INFO ItemInfo;
		public PacketDataDef.ITEM_INFO MatItemInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CREATEGUILD
	{
		public PACKET_HEADER Header;
		public ushort PointType;
		public int PointBalance;
		public ulong GuildIdx;
		/// <summary>
		/// GuildName is a fixed buffer of GUILD_NAME_SIZE_MAX + 1 characters, the same size that
		/// CHARACTER_GUILDINFO and ANS_JOINGUILD use.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
		public string GuildName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_DECOMPOSEITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPosNum;
		public ushort ItemNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_DELETECHARACTER
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_DELETEFRIEND
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// FriendIdx is an eight-byte id and the only field after the header.
		/// </summary>
		public ulong FriendIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_DELETEGUILD
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_DELETEPOST
	{
		public PACKET_HEADER Header;
		public long PostIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_DELETEUSER
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_DESCENTITEM
	{
		public PACKET_HEADER Header;
		public ushort ItemNum;
		public PacketDataDef.ITEM_INFO ItemInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ENHANCEITEM
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The trio of counts comes before one embedded ITEM_INFO.
		/// </summary>
		public ushort ItemNum;
		public ushort PointNum;
		public ushort BootyNum;
		public PacketDataDef.ITEM_INFO ItemInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_ENTERMAP
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Position and facing are plain floats, and four in a row need no padding.
		/// </summary>
		public float PosX;
		public float PosY;
		public float DirX;
		public float DirY;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ENTERSERVER
	{
		public PACKET_HEADER Header;
		public ushort WaitCount;
		public ulong ServerIdx;
		public ushort PublicPort;
		/// <summary>
		/// szPublicIp holds ADDR_IP_LEN Unicode characters, the same buffer size that SERVER_INFO
		/// uses for szIp.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.ADDR_IP_LEN)]
		public string szPublicIp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_EQUIPITEM
	{
		public PACKET_HEADER Header;
		public ushort EquipPos;
		public ushort InvenPos;
		public ushort InvenItemId;
		public ushort EquipItemId;
		/// <summary>
		/// EquipItemEnhanced is the last field, a byte with the same width as
		/// EQUIPITEM_INFO.Enhanced.
		/// </summary>
		public byte EquipItemEnhanced;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_EQUIP_WING
	{
		public PACKET_HEADER Header;
		public byte State;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_EXCHANGEPOINT
	{
		public PACKET_HEADER Header;
		public ushort Type;
		public int Balance;
		public ushort ExchangeType;
		public int ExchangeBalance;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_EXITMAP
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_EXPANDINVEN
	{
		public PACKET_HEADER Header;
		public ushort PointType;
		public int PointBalance;
		/// <summary>
		/// InvenMaxSize has the same ushort width as ANS_CHARACTERINFO.InvenMaxSize.
		/// </summary>
		public ushort InvenMaxSize;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_FRIENDLIST
	{
		public PACKET_HEADER Header;
		public ushort FriendInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GETPOSTITEM
	{
		public PACKET_HEADER Header;
		public long PostIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GROWINGUP_TRANSFORM
	{
		public PACKET_HEADER Header;
		public ushort PointType;
		public int PointBalance;
		/// <summary>
		/// bSuccess is a single byte, followed by an embedded 8-byte BOOTY_INFO.
		/// </summary>
		public byte bSuccess;
		public PacketDataDef.BOOTY_INFO BootyInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GROWINGUP_WING
	{
		public PACKET_HEADER Header;
		public ushort WingGrade;
		public ushort WingExp;
		public ushort ItemNum;
		/// <summary>
		/// WingGrade and WingExp come first, as in ANS_ADD_WING, followed by the item and point
		/// counts.
		/// </summary>
		public ushort PointNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GUILDBOSSLIST
	{
		public PACKET_HEADER Header;
		public ushort BossNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GUILDCHATLIST
	{
		public PACKET_HEADER Header;
		public ushort ChatNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GUILDCONTRIB
	{
		public PACKET_HEADER Header;
		public ushort PointType;
		public int PointBalance;
		public ushort ContribType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GUILDCONTRIBSTATE
	{
		public PACKET_HEADER Header;
		public uint LeftResetTime;
		/// <summary>
		/// ContribState is a signed int after the uint LeftResetTime.
		/// </summary>
		public int ContribState;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GUILDHISTORYLIST
	{
		public PACKET_HEADER Header;
		public ushort Page;
		public int PageSize;
		public ushort HistoryNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GUILDINFO
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// GuildInfo embeds a MYGUILDINFO whole, and Position and MemberNum come after it.
		/// </summary>
		public PacketDataDef.MYGUILDINFO GuildInfo;
		public ushort Position;
		public ushort MemberNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDLIST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// SearchType is a byte before the ushort Page, so padding keeps Page on a two-byte
		/// boundary.
		/// </summary>
		public byte SearchType;
		public ushort Page;
		public int PageSize;
		public ushort GuildNum;
		/// <summary>
		/// SearchKeyword reuses the guild-name buffer size, so a keyword can be as long as a guild
		/// name.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
		public string SearchKeyword;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GUILDRECRUITINFO
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The recruit record is embedded whole, with its message buffer first.
		/// </summary>
		public PacketDataDef.GUILD_RECRUITINFO GuildRecruitInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_GUILDWAITLIST
	{
		public PACKET_HEADER Header;
		public ushort Page;
		public int PageSize;
		public ushort WaitNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_INDUNENTER
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_INDUNEVENTRANKING
	{
		public PACKET_HEADER Header;
		public uint Rank;
		public uint Score;
		public ushort IndunId;
		public ushort RankInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_INDUNLIST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// LeftInitTime, a uint, comes before the count.
		/// </summary>
		public uint LeftInitTime;
		public ushort IndunInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_INDUNMISSION
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
		public ushort RegenId;
		public uint Value;
		public uint Progress;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_INDUNREWARD
	{
		public PACKET_HEADER Header;
		public ushort Type;
		public ushort ItemId;
		/// <summary>
		/// Type, ItemId and Amount are the fields of INDUNREWARD_INFO but in a different order, so
		/// the two layouts differ.
		/// </summary>
		public uint Amount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_INITSKILL
	{
		public PACKET_HEADER Header;
		public ushort CurSkillId;
		public ushort NextSkillId;
		public ushort PointNum;
		/// <summary>
		/// ANS_LEARNSKILL has the same four ushorts in the same order, so the two bodies are
		/// byte-identical.
		/// </summary>
		public ushort QuickSlotId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_INSERTCHARACTER
	{
		public PACKET_HEADER Header;
		public byte bFirst;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_INSERTFRIEND
	{
		public PACKET_HEADER Header;
		public PacketDataDef.FRIEND_INFO FriendInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INVITEGUILD
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		/// <summary>
		/// bAccept is a byte between two ulongs, and the ulong after it is four-byte aligned, so up
		/// to three padding bytes follow it.
		/// </summary>
		public byte bAccept;
		public ulong GuildIdx;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string CharName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INVITEMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szCharacterName;
		public ushort FieldId;
		public ulong UserIdx;
		public int Timeout;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_JOINGUILD
	{
		public PACKET_HEADER Header;
		public ulong GuildIdx;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
		public string GuildName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_JOINMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort UserNum;
		public ushort FieldId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_JOINPARTY
	{
		public PACKET_HEADER Header;
		public PacketDataDef.PARTYMEMBER_INFO MemberInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_JOINWAITGUILD
	{
		public PACKET_HEADER Header;
		public ulong GuildIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_JOINWAITGUILDINFO
	{
		public PACKET_HEADER Header;
		public ushort JoinWaitNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_LEARNSKILL
	{
		public PACKET_HEADER Header;
		public ushort CurSkillId;
		public ushort NextSkillId;
		public ushort PointNum;
		public ushort QuickSlotId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_LOGIN
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Idx, an eight-byte value, is the only field after the header.
		/// </summary>
		public ulong Idx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_MAKINGITEM
	{
		public PACKET_HEADER Header;
		public PacketDataDef.POINT_INFO PointInfo;
		/// <summary>
		/// An embedded POINT_INFO is followed by the item and booty counts, with no PointNum.
		/// </summary>
		public ushort ItemNum;
		public ushort BootyNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_MATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort ServerNum;
		public uint Token;
		public ushort FieldId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_MOVECHARACTER
	{
		public PACKET_HEADER Header;
		public float PosX;
		public float PosY;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_MOVEMAP
	{
		public PACKET_HEADER Header;
		public ushort FieldId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_MOVEPET
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float PosX;
		public float PosY;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_NPCFRIENDSHIP
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// FriendshipInfo is the 8-byte NPCFRIENDSHIP_INFO; it comes before NpcId here but after it
		/// in ANS_NPCTALK.
		/// </summary>
		public PacketDataDef.NPCFRIENDSHIP_INFO FriendshipInfo;
		public uint NpcId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_NPCFRIENDSHIPGIFT
	{
		public PACKET_HEADER Header;
		public ushort GiftType;
		public PacketDataDef.NPCFRIENDSHIP_INFO FriendshipInfo;
		public uint NpcId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_NPCFRIENDSHIPREWARD
	{
		public PACKET_HEADER Header;
		public ushort PointNum;
		public ushort BootyNum;
		/// <summary>
		/// Friendship is a plain int here rather than an embedded NPCFRIENDSHIP_INFO.
		/// </summary>
		public int Friendship;
		public uint NpcId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_NPCSHOPITEMLIST
	{
		public PACKET_HEADER Header;
		public ushort ShopItemNum;
		public uint NpcId;
		public ushort FuncId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_NPCTALK
	{
		public PACKET_HEADER Header;
		public uint NpcId;
		public PacketDataDef.NPCFRIENDSHIP_INFO FriendshipInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_PAYMENTLOGLIST
	{
		public PACKET_HEADER Header;
		public ushort PaymentLogNum;
		/// <summary>
		/// PageSize here is a ushort and follows the log count.
		/// </summary>
		public ushort PageSize;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_PAYMENTPAYLOAD
	{
		public PACKET_HEADER Header;
		public ushort ProductId;
		/// <summary>
		/// The payload travels as a fixed buffer of PAYMENT_PAYLOAD_LEN + 1 characters. CPayLoader
		/// keys its pending purchases by payload strings and stores product ids as text, while
		/// ProductId here is a ushort.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PAYLOAD_LEN + 1)]
		public string szPayload;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_PAYMENTPURCHASEPRODUCT
	{
		public PACKET_HEADER Header;
		public ushort ItemNum;
		public ushort PointNum;
		public ushort BootyNum;
		/// <summary>
		/// ProductId comes last, after the three counts, with the same ushort width as in
		/// ANS_PAYMENTPAYLOAD and PAYMENTLOG.
		/// </summary>
		public ushort ProductId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_PICKITEM
	{
		public PACKET_HEADER Header;
		public ushort ItemNum;
		public ushort PointNum;
		public ushort BootyNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_POLISHINGITEM
	{
		public PACKET_HEADER Header;
		public ushort PriceType;
		/// <summary>
		/// PriceNum is a ushort, not an int balance like the other price and point fields.
		/// </summary>
		public ushort PriceNum;
		public PacketDataDef.ITEM_INFO ItemInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_POSTCOUNT
	{
		public PACKET_HEADER Header;
		public byte bNewPost;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_POSTINFO
	{
		public PACKET_HEADER Header;
		public ushort PostItemNum;
		public PacketDataDef.POST_INFO PostInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_POSTLIST
	{
		public PACKET_HEADER Header;
		public ushort PostNum;
		public int PageSize;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_PVPEVENTMATCHING
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// ANS_PVPEVENTMATCHINGSTATE below has the same single IndunId field.
		/// </summary>
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_PVPEVENTMATCHINGSTATE
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_QUESTLIST
	{
		public PACKET_HEADER Header;
		public ushort QuestNum;
		public int PageSize;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_QUESTPROCESS
	{
		public PACKET_HEADER Header;
		public ushort QuestId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_QUESTREWARD
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_QUITGUILD
	{
		public PACKET_HEADER Header;
		public byte bReject;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_QUITPARTY
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Two character ids, both eight bytes with four-byte alignment.
		/// </summary>
		public ulong PartyCharacterIdx;
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_READYMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort ReadyUserNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_RECALLGUILDBOSS
	{
		public PACKET_HEADER Header;
		public ushort PointType;
		/// <summary>
		/// Only the point pair follows the header.
		/// </summary>
		public int PointBalance;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_RECVCOUPON
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_RECVGIFT
	{
		public PACKET_HEADER Header;
		public ushort GiftNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_REFORGEITEM
	{
		public PACKET_HEADER Header;
		public ushort PointType;
		public int Point;
		public ushort ItemNum;
		public PacketDataDef.ITEM_INFO ItemInfo;
		/// <summary>
		/// ItemExpRate is a four-byte float that follows the embedded ITEM_INFO.
		/// </summary>
		public float ItemExpRate;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_REGISTERQUICKSLOT
	{
		/// <summary>
		/// Carries nothing beyond the header, like ANS_REGISTERQUICKSLOTLIST below.
		/// </summary>
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_REGISTERQUICKSLOTLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_REGISTERTRANSFORM
	{
		public PACKET_HEADER Header;
		public ushort TransformId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_REJECTGUILDMEMBER
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_REMOVEITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPosNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_REVIVE
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// CurHp and CurMp are signed ints, followed by FieldId and a float position.
		/// </summary>
		public int CurHp;
		public int CurMp;
		public ushort FieldId;
		public float PosX;
		public float PosY;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_REWARDACHIEVE
	{
		public PACKET_HEADER Header;
		public ushort AchieveId;
		public ushort ProcessId;
		public ushort ItemNum;
		public ushort PointNum;
		/// <summary>
		/// AchieveId and ProcessId come first, then the item, point and booty counts.
		/// </summary>
		public ushort BootyNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_SELECTARENACHARACTER
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_SELECTCHARACTERLIST
	{
		public PACKET_HEADER Header;
		public ushort CharacterNum;
		/// <summary>
		/// Three ushort counts, then CharacterWingInfo as a single byte.
		/// </summary>
		public ushort CharacterItemNum;
		public ushort CharacterPetNum;
		public byte CharacterWingInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_SELLITEM
	{
		public PACKET_HEADER Header;
		public ushort PointType;
		public int PointBalance;
		public ushort ItemNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_SELL_BOOTY
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Amount comes before BootyId here, and both come before the point pair.
		/// </summary>
		public uint Amount;
		public ushort BootyId;
		public ushort PointType;
		public int PointBalance;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SERVERINFO
	{
		public PACKET_HEADER Header;
		public byte bInsert;
		/// <summary>
		/// szToken and szKey are fixed buffers of USER_TOKEN_SIZE + 1 and USER_KEY_SIZE + 1
		/// characters, with the two counts and KeyId between them.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_TOKEN_SIZE + 1)]
		public string szToken;
		public ushort ServerNum;
		public ushort CharacterNum;
		public ushort KeyId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_KEY_SIZE + 1)]
		public string szKey;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_SYNCTIME
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_TERRITORY
	{
		public PACKET_HEADER Header;
		public ushort Type;
		/// <summary>
		/// DurationTime is a uint after the ushort Type.
		/// </summary>
		public uint DurationTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_TERRITORYLIST
	{
		public PACKET_HEADER Header;
		public ushort TerritoryInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_TERRITORYREWARD
	{
		public PACKET_HEADER Header;
		public ushort Type;
		public ushort PointNum;
		public ushort ItemNum;
		public ushort BootyNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_TRANSFORM
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// TransformId and TransformLev are ushorts, TransformTime is a uint, and CurTp and MaxTp
		/// are signed ints.
		/// </summary>
		public ushort TransformId;
		public ushort TransformLev;
		public uint TransformTime;
		public int CurTp;
		public int MaxTp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_UPDATECHARACTEROPTION
	{
		public PACKET_HEADER Header;
		public ushort Options;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_UPDATEQUICKSLOT
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// QuickSlotInfo is the 8-byte QUICKSLOT_INFO that CSlotManager.UpdateQuickSlot accepts;
		/// passed there, an ObjectId of 0 clears the slot.
		/// </summary>
		public PacketDataDef.QUICKSLOT_INFO QuickSlotInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_UPDATEUSERPUSH
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_UPGRADETERRITORY
	{
		public PACKET_HEADER Header;
		public ushort Type;
		public ushort Grade;
		public ushort PointNum;
		public ushort ItemNum;
		/// <summary>
		/// Type and Grade come first, then the counts in point, item, booty order, as in
		/// ANS_TERRITORYREWARD.
		/// </summary>
		public ushort BootyNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_USEITEM
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The answer body is a single embedded ITEM_INFO.
		/// </summary>
		public PacketDataDef.ITEM_INFO ItemInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_VIEWCHARACTERINFO
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// bCharacter and bWingInfo are single bytes around the ushort EquipItemNum, and padding
		/// keeps the count on a two-byte boundary.
		/// </summary>
		public byte bCharacter;
		public ushort EquipItemNum;
		public byte bWingInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ANS_WITHDRAWPAYMENT
	{
		public PACKET_HEADER Header;
		public ushort ItemNum;
		public ushort PointNum;
		/// <summary>
		/// The same item, point and booty count trio as ANS_PAYMENTPURCHASEPRODUCT, without the
		/// product id.
		/// </summary>
		public ushort BootyNum;
	}
}
