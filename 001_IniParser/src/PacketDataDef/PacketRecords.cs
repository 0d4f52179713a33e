/*
 * Fixed-size records shared by many server packets, each mapped field by field onto its bytes.
 * Sequential layout with Pack = 4 places the fields in declaration order and aligns each to its
 * own size, never beyond four bytes. It also pads the total to that alignment, so field order and
 * width make up the format. Text fields are fixed Unicode buffers of two bytes per character,
 * sized by a Def constant, in most cases plus one character for the terminating null.
 */
using System;
using System.Runtime.InteropServices;
using PacketDef;

// Records that packets carry, in their fields or after them (a count in the packet tells how many).
namespace PacketDataDef
{
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ARENAEVENTCHARACTER_INFO
	{
		/// <summary>
		/// Gender is followed by one padding byte, so Race sits at offset 2 and szName at offset 4.
		/// </summary>
		public byte Gender;
		public ushort Race;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort Lev;
		public ushort Class;
		public uint GearScore;
		public uint Rank;
		public ulong Idx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ARENAEVENTRANK_INFO
	{
		public byte Gender;
		public ushort Race;
		public ushort Class;
		/// <summary>
		/// Two padding bytes after Class put Score at offset 8, Rank at 12 and szName at 16.
		/// </summary>
		public int Score;
		public uint Rank;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public uint GearScore;
		public ulong Idx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ARENAEVENT_INFO
	{
		public ushort IndunId;
		/// <summary>
		/// One padding byte after State puts LeftTime at offset 4, for 8 bytes in all;
		/// PVPEVENT_INFO has the same layout.
		/// </summary>
		public byte State;
		public uint LeftTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ATTEND_INFO
	{
		public ushort Id;
		public uint Attend;
		/// <summary>
		/// The trailing byte at offset 8 is padded out, so the record takes 12 bytes, not 9.
		/// </summary>
		public byte bReward;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct BOOTY_INFO
	{
		public ushort BootyId;
		public short Amount;
		public ushort Exp;
		/// <summary>
		/// Lev at offset 6 leaves one byte of tail padding, which makes 8 bytes.
		/// </summary>
		public byte Lev;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct CASHSHOPITEMEVENT
	{
		public ushort MaxCount;
		public ushort Count;
		public int Bonus;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CASHSHOPITEM_COMMENT_SIZE + 1)]
		public string szComment;
		public ushort Category;
		public uint Idx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct CHARACTEREVENT_INFO
	{
		public ushort EventId;
		/// <summary>
		/// A ushort followed by a uint: two padding bytes put InitTime at offset 4, and the record
		/// is 8 bytes. POINT_CHARGE_INFO, POINT_INFO and SKILL_INFO have the same shape.
		/// </summary>
		public uint InitTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct CHARACTERITEMLIST_INFO
	{
		/// <summary>
		/// Pack = 4 aligns this ulong to four bytes, not eight. The record is 16 bytes, with
		/// Enhanced at offset 12 and three bytes of tail padding.
		/// </summary>
		public ulong Idx;
		public ushort Pos;
		public ushort ItemId;
		public byte Enhanced;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct CHARACTERPETLIST_INFO
	{
		public ulong Idx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct CHARACTERWING_INFO
	{
		public ushort Grade;
		public ushort CostumeId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct CHARACTER_GUILDINFO
	{
		public ulong GuildIdx;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
		public string szGuildName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct CHARACTER_TERRITORY
	{
		public ushort Grade;
		/// <summary>
		/// State starts at offset 4 and Count at 16, after the padding behind Grade and behind
		/// Type, for 20 bytes in all.
		/// </summary>
		public int State;
		public float LeftTime;
		public ushort Type;
		public uint Count;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct CHATCHARACTER_INFO
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		/// <summary>
		/// After the name buffer, the ulong needs only four-byte alignment.
		/// </summary>
		public ulong Idx;
		public ushort Race;
		public ushort Class;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct DATE_INFO
	{
		public ushort Year;
		/// <summary>
		/// Year takes offsets 0 and 1 and the five one-byte fields take 2 to 6, and a padding byte
		/// rounds the record to 8.
		/// </summary>
		public byte Month;
		public byte Day;
		public byte Hour;
		public byte Min;
		public byte Sec;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct DROPITEM_INFO
	{
		public uint Id;
		public ushort Type;
		public ushort ItemId;
		/// <summary>
		/// Amount at offset 8 is followed by two padding bytes, so the record is 12 bytes.
		/// </summary>
		public short Amount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct EQUIPITEM_INFO
	{
		public ushort ItemId;
		public byte Enhanced;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct GUILDBOSSMEMBER
	{
		public int Reward;
		public ushort MonsterId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct GUILD_RECRUITINFO
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_RECRUIT_SIZE + 1)]
		public string RecruitMsg;
		public ushort NeedCharLev;
		public byte JoinState;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct GUILD_WAIT
	{
		public ulong CharacterIdx;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string CharName;
		public ushort Lev;
		public ushort Class;
		public uint GearScore;
		public ushort Race;
		public byte Gender;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct INDUNEVENTRANK_INFO
	{
		public uint Rank;
		public uint Score;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct INDUNEVENT_INFO
	{
		public ushort IndunId;
		public byte State;
		public uint LeftTime;
		public uint ClearCount;
		/// <summary>
		/// LeftTime is at offset 4, ClearCount at 8 and MaxClearCount at 12, padded to 16 bytes.
		/// </summary>
		public ushort MaxClearCount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct INDUNREWARD_INFO
	{
		public ushort Type;
		public uint Amount;
		public ushort ItemId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct INDUN_INFO
	{
		public uint ClearCount;
		public ushort IndunId;
		/// <summary>
		/// Padding after IndunId puts EnterCount at offset 8, for 12 bytes in all.
		/// </summary>
		public uint EnterCount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct INFLUENCE_INFO
	{
		public ushort InfluenceId;
		public uint LeftTime;
		public uint Value;
		public ushort Pos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ITEM_COOLTIME_INFO
	{
		public uint CoolTime;
		public ushort GroupId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct JOINWAITGUILDINFO
	{
		public ulong Idx;
		public ushort MemberCnt;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
		public string GuildName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct NPCFRIENDSHIP_INFO
	{
		public int Friendship;
		public ushort Count;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct NPC_INFO
	{
		public byte State;
		public ushort Race;
		public uint Id;
		public float PosX;
		public float PosY;
		public float DestPosX;
		public float DestPosY;
		public float DirX;
		public float DirY;
		public ushort Class;
		public ushort FieldId;
		/// <summary>
		/// The six floats fill offsets 8 to 31, Class and FieldId share 32 to 35, and MoveSpeed
		/// ends the 40-byte record.
		/// </summary>
		public float MoveSpeed;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct PAYMENTLOG
	{
		public ulong Idx;
		public byte State;
		public ushort ProductId;
		public int EventBonus;
		public int Price;
		/// <summary>
		/// DATE_INFO is embedded as its 8 bytes at offset 20, so CharacterIdx starts at 28 and the
		/// record is 36 bytes.
		/// </summary>
		public PacketDataDef.DATE_INFO RegDt;
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct POINT_CHARGE_INFO
	{
		public ushort Type;
		public uint InitTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct POINT_INFO
	{
		public ushort Type;
		public int Balance;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct POST_ITEM
	{
		public ushort Type;
		public ushort ItemId;
		public short Amount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct PVPEVENT_INFO
	{
		public ushort IndunId;
		public byte State;
		public uint LeftTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct PVPINDUNSCORE_INFO
	{
		public ushort TeamId;
		public ushort Score;
		public int MaxScore;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct PVPTEAMRANKING_INFO
	{
		public ushort Ranking;
		public ushort TeamId;
		public int Score;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct QUICKSLOT_INFO
	{
		public ushort SlotId;
		/// <summary>
		/// ObjectId is 32 bits at offset 4, behind two padding bytes; CSlotManager treats 0 here as
		/// an empty slot.
		/// </summary>
		public uint ObjectId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SELLITEM_INFO
	{
		public ushort ItemId;
		public ushort Pos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SERVER_INFO
	{
		public ushort Port;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.ADDR_IP_LEN)]
		public string szIp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SERVER_STATEINFO
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.SERVER_NAME_SIZE + 1)]
		public string szName;
		public int Attrib;
		public int Entropy;
		public ushort GrpId;
		public ulong Idx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SHOPITEM_INFO
	{
		public ushort Pos;
		public ushort ItemId;
		public ushort Type;
		public ushort ObjectId;
		/// <summary>
		/// Five two-byte fields pack into 10 bytes with no padding.
		/// </summary>
		public short Amount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SKILL_INFO
	{
		public ushort SkillId;
		public uint CoolTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_ACHIEVE_INFO
	{
		public ushort ProcessId;
		public uint Progress;
		public ushort AchieveId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_QUEST_INFO
	{
		public byte State;
		/// <summary>
		/// Three padding bytes follow State, so Progress is at offset 4 and QuestId at 8, in 12
		/// bytes.
		/// </summary>
		public int Progress;
		public ushort QuestId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TARGET_INFO
	{
		public uint Id;
		/// <summary>
		/// Type at offset 4 is padded out to an 8-byte record.
		/// </summary>
		public byte Type;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct USER_CHARACTERINFO
	{
		public ushort Lev;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort GrpId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct USER_INFO
	{
		public ulong Idx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct USER_PUSHINFO
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_REGID_SIZE + 1)]
		public string szRegId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct WING_INFO
	{
		/// <summary>
		/// A padding byte follows State, and the three ushorts fill offsets 2 to 7.
		/// </summary>
		public byte State;
		public ushort Grade;
		public ushort CostumeId;
		public ushort Exp;
	}

	// CHARACTER_INFO.Options: what the character shows.
	public enum EOPTIONS
	{
		/// <summary>
		/// The value 1 is the lowest bit, so (Options &amp; (ushort)EOPTIONS.EOPTIONS_HIDE_HELMET)
		/// != 0 tests it.
		/// </summary>
		EOPTIONS_HIDE_HELMET = 1,
	}
}
