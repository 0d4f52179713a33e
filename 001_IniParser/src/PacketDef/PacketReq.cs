/*
 * Declares one fixed-layout value type per client request, each starting with a PACKET_HEADER
 * followed by that request's body fields. Sequential layout fixes field order, and Pack = 4 caps
 * every field's alignment at four bytes, so each struct's marshaled image has a set size and set
 * padding. The other end of the connection must use the same field order and types. String fields
 * marshal as inline fixed-length UTF-16 buffers sized by Def constants plus one. The types hold no
 * behaviour and share no state, and inserting, removing, reordering or retyping a field shifts
 * every offset after it.
 */
using System;
using System.Runtime.InteropServices;

// Requests, client to server (ESEND_CMD); REQ_CREATEGUILD and REQ_LOGIN are in PacketFormat.cs.
namespace PacketDef
{
	/// <summary>
	/// Under Pack = 4 each field starts at a multiple of the smaller of its own size and four. The
	/// struct's total size is rounded up the same way. Here the eight-byte CharacterIdx needs only
	/// four-byte alignment, so no gap of up to eight bytes opens before it. The one-byte bAccept is
	/// followed by trailing padding up to the next multiple of four.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ACCEPTJOINGUILD
	{
		/// <summary>
		/// Header is the first field of every struct in this file, so it sits at offset zero and
		/// the body fields always follow it.
		/// </summary>
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		/// <summary>
		/// Declared as byte rather than bool so it marshals as a single byte. A bool field marshals
		/// by default as a four-byte value, which would change the size and every later offset.
		/// </summary>
		public byte bAccept;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ADDQUEST
	{
		public PACKET_HEADER Header;
		public ushort QuestId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ALCHEMYITEM
	{
		public PACKET_HEADER Header;
		public ushort ItemId;
		public ushort Count;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ARENAEVENTMATCHING
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ARENAEVENTRANKING
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
		public ushort Page;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ARENAEVENTSCORE
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	/// <summary>
	/// This struct carries nothing past Header, so its marshaled size is exactly that of
	/// PACKET_HEADER. The same holds for the other header-only requests below, such as
	/// REQ_CANCELMATCHINGINDUN, REQ_EXITMAP and REQ_LOGOUT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ATTENDLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ATTENDREWARD
	{
		public PACKET_HEADER Header;
		public ushort Id;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_BUYCASHITEM
	{
		public PACKET_HEADER Header;
		public ushort Id;
		public ushort Store;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_BUYITEM
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Measured from the end of Header, and assuming Header ends on a multiple of four, NpcId
		/// is at 0 and the four ushorts follow at 2-byte steps (4, 6, 8 and 10). That gives 12 body
		/// bytes with no padding.
		/// </summary>
		public uint NpcId;
		public ushort ItemId;
		public ushort Pos;
		public ushort Amount;
		public ushort FuncId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_BUY_WING_COSTUME
	{
		public PACKET_HEADER Header;
		public ushort CostumeId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CANCELJOINGUILD
	{
		public PACKET_HEADER Header;
		public ulong GuildIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CANCELMATCHINGINDUN
	{
		public PACKET_HEADER Header;
	}

	/// <summary>
	/// CharSet.Unicode matters only for string fields. With ByValTStr each string becomes an inline
	/// array of SizeConst UTF-16 code units, two bytes each, rather than a pointer. Structs with no
	/// string fields are unaffected by the default character set.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CANCELPAYMENTPURCHASE
	{
		public PACKET_HEADER Header;
		public ushort Store;
		/// <summary>
		/// ByValTStr keeps the last slot for a terminating null. When marshaling, a longer string
		/// is cut to SizeConst - 1 characters followed by the null. The + 1 lets a payload of
		/// exactly PAYMENT_PAYLOAD_LEN characters pass whole, in a buffer of (PAYMENT_PAYLOAD_LEN +
		/// 1) * 2 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PAYLOAD_LEN + 1)]
		public string szPayload;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CANCELPVPEVENTMATCHING
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CASHITEMEVENTLIST
	{
		public PACKET_HEADER Header;
		public ushort Category;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CASHITEMLIST
	{
		public PACKET_HEADER Header;
		public ushort Id;
		public ushort Store;
		public ushort Category;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHANGEGUILDMASTER
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHANGEGUILDPOSITION
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public ushort Position;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHANGEPVPSTATE
	{
		public PACKET_HEADER Header;
		public byte PvpState;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHANGEUSERSITE
	{
		public PACKET_HEADER Header;
		public ushort OldSId;
		/// <summary>
		/// The user-id buffer holds USER_UID_SIZE characters plus a null, taking (USER_UID_SIZE +
		/// 1) * 2 bytes. The same sizing applies to the password buffers with USER_PWD_SIZE.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE + 1)]
		public string szOldUId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_PWD_SIZE + 1)]
		public string szOldPwd;
		public ushort SId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE + 1)]
		public string szUId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_PWD_SIZE + 1)]
		public string szPwd;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHANGE_WING_COSTUME
	{
		public PACKET_HEADER Header;
		public ushort CostumeId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHARACTEREVENT
	{
		public PACKET_HEADER Header;
		public ushort EventId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHARACTERINDUNRANKINGLIST
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
		public ushort Page;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHARACTERINFO
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHARACTERRANKINGLIST
	{
		public PACKET_HEADER Header;
		public ushort RankingType;
		public ushort Page;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHARACTERRESTEXP
	{
		public PACKET_HEADER Header;
		public ushort PriceId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHARACTERUSESKILL
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The two-byte SkillId is followed by a four-byte float, so two padding bytes sit between
		/// them. Measured from the end of Header, if that end is a multiple of four, SkillId is at
		/// 0, PosX at 4, PosY at 8, CellIdx at 12 and TargetNum at 16. Two trailing bytes then
		/// round the body up to 20.
		/// </summary>
		public ushort SkillId;
		public float PosX;
		public float PosY;
		public int CellIdx;
		public ushort TargetNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHARGEPOINT
	{
		public PACKET_HEADER Header;
		public ushort GroupId;
		public ushort Pos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHATTINGMSG
	{
		public PACKET_HEADER Header;
		public ushort Type;
		/// <summary>
		/// Only Type and MsgLen follow the header; no text field is part of this fixed layout, so
		/// marshaling the struct writes header, Type and MsgLen alone.
		/// </summary>
		public ushort MsgLen;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_ADDBOOTY
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The name buffer comes first in the body, so BootyId and Amount begin
		/// (CHARACTER_NAME_SIZE + 1) * 2 bytes after Header. The same pattern applies to the other
		/// requests that lead with szName.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort BootyId;
		public ushort Amount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_ADDEXP
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public uint AddExp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_ADDINFLUENCE
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort InfluenceId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_ADDITEM
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort ItemId;
		public ushort Amount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_ADDPOINT
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort PointType;
		/// <summary>
		/// After the two-byte PointType, two padding bytes bring Balance to a four-byte boundary.
		/// Under Pack = 4 this eight-byte signed value is never aligned to eight.
		/// </summary>
		public long Balance;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_BUYCASHSHOP
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Unlike most requests in this file that carry szName, ProductId here comes before the
		/// name buffer. The receiving layout must mirror this order.
		/// </summary>
		public ushort ProductId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_CHARGETP
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_CLEARALLQUEST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// CharLev also precedes the name buffer here, so the name starts two bytes after Header.
		/// </summary>
		public ushort CharLev;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_CLEARINFLUENCE
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_CLEARINVEN
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort Pos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHEAT_CLEARQUEST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_DAMAGE_MONSTERHP
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public uint TargetMonId;
		public int Damage;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_ENHANCEITEM
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		/// <summary>
		/// Enhanced is a single byte after the name buffer, so its range is 0 to 255, and trailing
		/// padding follows it.
		/// </summary>
		public byte Enhanced;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_EXPANDINVEN
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHEAT_INITACHIEVE
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_INITINDUN
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_KILL_MONSTER
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public uint TargetMonId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_LEVELUP
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort LevelUpCount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_MOVEMAP
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort FieldId;
		/// <summary>
		/// bRandomPos is one byte directly after the two-byte FieldId, followed by trailing
		/// padding.
		/// </summary>
		public byte bRandomPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_RECALLMONSTER
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort MonsterId;
		public ushort Amount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_REFORGEITEM
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public byte Lev;
		/// <summary>
		/// The four-byte Exp moves to the next multiple of four after the one-byte Lev. That
		/// inserts up to three padding bytes, depending on where the name buffer ends.
		/// </summary>
		public uint Exp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHEAT_RESETQUEST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHEAT_TERRITORYREDUCETIME
	{
		public PACKET_HEADER Header;
		public uint LeftSec;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_TRANSFORM
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		/// <summary>
		/// bOnOff is a single byte, not a marshaled bool, so it keeps the struct's size fixed.
		/// </summary>
		public byte bOnOff;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHEAT_WINGGROWUP
	{
		public PACKET_HEADER Header;
		public ushort RecursiveCnt;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CLEARINDUNMISSION
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CLEARPOSTLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CONFIRMINDUNMISSION
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CRAFTITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
		public ushort MatInvenPos;
		public ushort OptionPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_DECOMPOSEITEM
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Only a count travels in this layout; no array of positions is part of the struct.
		/// </summary>
		public ushort InvenPosNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_DELETECHARACTER
	{
		public PACKET_HEADER Header;
		public ulong Idx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_DELETEFRIEND
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szFriendName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_DELETEGUILD
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_DELETEPOST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// PostIdx is a signed long, whereas the character, guild and server indexes in this file
		/// are ulong. Both are eight bytes, so only the sign interpretation differs.
		/// </summary>
		public long PostIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_DELETEUSER
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_PWD_SIZE + 1)]
		public string szPwd;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_DESCENTITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
		public ushort MatInvenPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ENHANCEITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
		public ushort EnhanceAidPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ENTERMAP
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The four-byte Token is followed by the two-byte FieldId, so the body ends with two
		/// trailing padding bytes.
		/// </summary>
		public uint Token;
		public ushort FieldId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_ENTERSERVER
	{
		public PACKET_HEADER Header;
		public ulong ServerIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_EQUIPITEM
	{
		public PACKET_HEADER Header;
		public ushort EquipPos;
		public ushort InvenPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_EQUIP_WING
	{
		public PACKET_HEADER Header;
		public byte State;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_EXCHANGEPOINT
	{
		public PACKET_HEADER Header;
		public ushort Type;
		/// <summary>
		/// Two padding bytes follow Type so that the eight-byte Point lands on a four-byte
		/// boundary. Point starts four bytes after Type.
		/// </summary>
		public long Point;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_EXITMAP
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_EXPANDINVEN
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GET_POSTITEM
	{
		public PACKET_HEADER Header;
		public long PostIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GROWINGUP_TRANSFORM
	{
		public PACKET_HEADER Header;
		public ushort TransformId;
		public ushort PriceType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GROWINGUP_WING
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The one-byte bUsePointEx is followed by one padding byte, so RecursiveCnt sits at a
		/// two-byte boundary.
		/// </summary>
		public byte bUsePointEx;
		public ushort RecursiveCnt;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GUILDBOSSLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GUILDCONTRIB
	{
		public PACKET_HEADER Header;
		public ushort ContribType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GUILDCONTRIBSTATE
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GUILDHISTORYLIST
	{
		public PACKET_HEADER Header;
		public ushort Page;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GUILDINFO
	{
		public PACKET_HEADER Header;
		public byte bMemberList;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_GUILDLIST
	{
		public PACKET_HEADER Header;
		public ushort Page;
		/// <summary>
		/// SearchKeyword sits between Page and SearchType, taking (GUILD_NAME_SIZE_MAX + 1) * 2
		/// bytes. SearchType's offset therefore depends on that constant.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
		public string SearchKeyword;
		public byte SearchType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GUILDRECRUITINFO
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_GUILDWAITLIST
	{
		public PACKET_HEADER Header;
		public ushort Page;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_INDUNENTER
	{
		public PACKET_HEADER Header;
		public ushort FieldId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_INDUNEVENTRANKING
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_INDUNLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_INDUNMISSION
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_INDUNREWARD
	{
		public PACKET_HEADER Header;
		public ushort FieldId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_INITSKILL
	{
		public PACKET_HEADER Header;
		public ushort SkillId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_INSERTCHARACTER
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort Race;
		public ushort Class;
		/// <summary>
		/// Gender is one byte between ushort fields, so one padding byte precedes Hair. Hair and
		/// Face follow at two-byte steps.
		/// </summary>
		public byte Gender;
		public ushort Hair;
		public ushort Face;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_INSERTFRIEND
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// FRIEND_INFO is embedded inline by value, so its own marshaled layout and size become
		/// part of this struct.
		/// </summary>
		public PacketDataDef.FRIEND_INFO FriendInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_INVITEGUILD
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public ulong GuildIdx;
		/// <summary>
		/// Two eight-byte indexes precede the guild name buffer. The buffer keeps room for a null,
		/// as with the other ByValTStr fields.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
		public string GuildName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_INVITEMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// UserNum is a count only; no list of users is part of this layout.
		/// </summary>
		public ushort UserNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_JOINGUILD
	{
		public PACKET_HEADER Header;
		public ulong GuildIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_JOINMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The eight-byte UserIdx is four-byte aligned under Pack = 4, and the two-byte FieldId
		/// after it leaves two trailing padding bytes.
		/// </summary>
		public ulong UserIdx;
		public ushort FieldId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_JOINPARTY
	{
		public PACKET_HEADER Header;
		public PacketDataDef.PARTYMEMBER_INFO MemberInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_JOINWAITGUILDINFO
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_LEARNSKILL
	{
		public PACKET_HEADER Header;
		public ushort CurSkillId;
		public ushort NextSkillId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_LOGOUT
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_MAKINGITEM
	{
		public PACKET_HEADER Header;
		public ushort MakingId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_MATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort FieldId;
		/// <summary>
		/// FieldId plus the two one-byte flags fill exactly four bytes, so no padding is added
		/// between them.
		/// </summary>
		public byte bParty;
		public byte bCreate;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_MOVECHARACTER
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Every body field here is four bytes wide, giving 20 bytes after Header with no padding.
		/// </summary>
		public float PosX;
		public float PosY;
		public float DestPosX;
		public float DestPosY;
		public int CellIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_MOVEMAP
	{
		public PACKET_HEADER Header;
		public uint NpcId;
		public ushort PortalId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_MOVEPET
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The layout matches REQ_MOVECHARACTER with the four-byte Id in front, for 24 body bytes.
		/// </summary>
		public uint Id;
		public float PosX;
		public float PosY;
		public float DestPosX;
		public float DestPosY;
		public int CellIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_MOVEWORLDMAP
	{
		public PACKET_HEADER Header;
		public ushort FieldId;
		/// <summary>
		/// FieldId is followed by two padding bytes before the floats. Npc at the end is followed
		/// by two trailing bytes, so a 16-byte body results when Header ends on a multiple of four.
		/// </summary>
		public float PosX;
		public float PosY;
		public ushort Npc;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_NPCFRIENDSHIP
	{
		public PACKET_HEADER Header;
		public uint NpcId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_NPCFRIENDSHIPGIFT
	{
		public PACKET_HEADER Header;
		public uint NpcId;
		/// <summary>
		/// NpcId and the two ushorts pack to eight bytes with no padding.
		/// </summary>
		public ushort Type;
		public ushort ItemId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_NPCFRIENDSHIPREWARD
	{
		public PACKET_HEADER Header;
		public uint NpcId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_NPCSHOPITEMLIST
	{
		public PACKET_HEADER Header;
		public uint NpcId;
		public ushort FuncId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_NPCTALK
	{
		public PACKET_HEADER Header;
		public uint NpcId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_PAYMENTLOGLIST
	{
		public PACKET_HEADER Header;
		public ulong PaymentIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_PAYMENTPAYLOAD
	{
		public PACKET_HEADER Header;
		public ushort ProductId;
		public ushort Store;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_PAYMENTPURCHASEPRODUCT
	{
		public PACKET_HEADER Header;
		public ushort Store;
		/// <summary>
		/// Each of the four strings is an inline buffer of its Def length plus one UTF-16 unit. A
		/// value longer than the length is cut to fit, ending with the null, so codes and tokens
		/// must not exceed their Def lengths.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PRODUCTCODE_LEN + 1)]
		public string szProductCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PURCHASETOKEN_LEN + 1)]
		public string szPurchaseToken;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PURCHASECODE_LEN + 1)]
		public string szPurchaseCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PAYLOAD_LEN + 1)]
		public string szPayload;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_PICKITEM
	{
		public PACKET_HEADER Header;
		public uint Id;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_POLISHINGITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_POSTCOUNT
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_POSTINFO
	{
		public PACKET_HEADER Header;
		public long PostIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_POSTLIST
	{
		public PACKET_HEADER Header;
		public long PostIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_PVPEVENTMATCHING
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_PVPEVENTMATCHINGSTATE
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_QUESTPROCESS
	{
		public PACKET_HEADER Header;
		public ushort QuestId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_QUESTREWARD
	{
		public PACKET_HEADER Header;
		public ushort QuestId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_QUITGUILD
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_QUITPARTY
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_READYMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort FieldId;
		public byte bParty;
		/// <summary>
		/// From a four-aligned end of Header, FieldId is at 0, bParty at 2, and one padding byte
		/// precedes UserNum at 4. Two more padding bytes precede Timeout at 8, giving a 12-byte
		/// body.
		/// </summary>
		public ushort UserNum;
		public int Timeout;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_RECALLGUILDBOSS
	{
		public PACKET_HEADER Header;
		public ushort MonsterId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_RECVCOUPON
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The coupon serial buffer holds COUPON_SERIAL_SIZE characters plus a terminating null.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.COUPON_SERIAL_SIZE + 1)]
		public string szSerial;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_RECVGIFT
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_REFORGEITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
		/// <summary>
		/// ItemPosNum is a count only; no position array is part of this layout.
		/// </summary>
		public ushort ItemPosNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_REGISTERQUICKSLOT
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// QUICKSLOT_INFO is embedded inline, so its layout determines this struct's size.
		/// </summary>
		public PacketDataDef.QUICKSLOT_INFO QuickSlotInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_REGISTERQUICKSLOTLIST
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// SlotNum is a count only; no slot entries are part of this layout.
		/// </summary>
		public ushort SlotNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_REGISTERTRANSFORM
	{
		public PACKET_HEADER Header;
		public ushort TransformId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_REJECTGUILDMEMBER
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_REMOVEITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_REVIVE
	{
		public PACKET_HEADER Header;
		public byte ReviveType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_REWARDACHIEVE
	{
		public PACKET_HEADER Header;
		public ushort ProcessId;
		public ushort AchieveId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_SELECTARENACHARACTER
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
		/// <summary>
		/// Two padding bytes follow the two-byte IndunId so that the eight-byte SelectCharacterIdx
		/// starts on a four-byte boundary.
		/// </summary>
		public ulong SelectCharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_SELECTCHARACTERLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_SELLITEM
	{
		public PACKET_HEADER Header;
		public ushort ItemNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_SELL_BOOTY
	{
		public PACKET_HEADER Header;
		public ushort BootyId;
		public ushort Amount;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_SERVERINFO
	{
		public PACKET_HEADER Header;
		public ushort SId;
		/// <summary>
		/// Same credential block as the second half of REQ_CHANGEUSERSITE: a two-byte SId followed
		/// by user-id and password buffers of their Def sizes plus one.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_UID_SIZE + 1)]
		public string szUId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.USER_PWD_SIZE + 1)]
		public string szPwd;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_SETGUILDNOTICE
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The notice buffer takes (GUILD_NOTICE_SIZE + 1) * 2 bytes. A longer notice is cut at
		/// marshal time.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NOTICE_SIZE + 1)]
		public string szNotice;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_SETGUILDRECRUIT
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The one-byte JoinState is followed by one padding byte before the two-byte NeedCharLev.
		/// </summary>
		public byte JoinState;
		public ushort NeedCharLev;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_SETGUILDRECRUITMSG
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_RECRUIT_SIZE + 1)]
		public string szRecruit;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_SYNCTIME
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// SystemTime is an unsigned 32-bit value, so it wraps after 4294967295.
		/// </summary>
		public uint SystemTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_TERRITORY
	{
		public PACKET_HEADER Header;
		public ushort Type;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_TERRITORYLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_TERRITORYREWARD
	{
		public PACKET_HEADER Header;
		public ushort Type;
		/// <summary>
		/// bComplete is one byte following the two-byte Type, followed by trailing padding.
		/// </summary>
		public byte bComplete;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_TRANSFORM
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_UPDATECHARACTEROPTION
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Options is a 16-bit value carried as it stands.
		/// </summary>
		public ushort Options;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_UPDATEUSERPUSH
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// USER_PUSHINFO is embedded by value, and the one-byte bActive after it is followed by
		/// trailing padding to the struct's alignment.
		/// </summary>
		public PacketDataDef.USER_PUSHINFO PushInfo;
		public byte bActive;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_UPGRADETERRITORY
	{
		public PACKET_HEADER Header;
		public ushort Type;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_USEITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_VIEWCHARACTERINFO
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_WITHDRAWPAYMENT
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// PaymentIdx is an eight-byte unsigned index, four-byte aligned under Pack = 4, as in
		/// REQ_PAYMENTLOGLIST.
		/// </summary>
		public ulong PaymentIdx;
	}
}
