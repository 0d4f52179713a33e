/*
 * Declares the fixed binary layouts of messages the server pushes on its own, one struct per
 * message, each starting with the same 4-byte PACKET_HEADER so Cmd always sits at offset 0.
 * Sequential layout with Pack = 4 keeps the declared field order and caps alignment at four bytes,
 * and the marshaller uses this layout when mapping these structs to and from raw bytes. Strings
 * are fixed-size UTF-16 buffers. Several structs carry only a count, such as RewardNum or MsgLen,
 * with no array member, so those records add nothing to the struct's size. The types hold no
 * methods or shared state; field order and types are the layout, so reordering or retyping a field
 * moves every later offset.
 */
using System;
using System.Runtime.InteropServices;

// Headers, and the news that the server sends unasked (EPAKCETCMD.SYN_*).
namespace PacketDef
{
	/// <summary>
	/// Two 2-byte fields, so the header is exactly 4 bytes with no padding and every payload field
	/// below starts at offset 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct PACKET_HEADER
	{
		public ushort Cmd;
		public short Rtn;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_ACHIEVEINFO
	{
		public PACKET_HEADER Header;
		public PacketDataDef.SYN_ACHIEVE_INFO AchieveInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_ACHIEVEINIT
	{
		public PACKET_HEADER Header;
	}

	/// <summary>
	/// Layout: Header at 0, ItemNum at 4, Log at 6. The largest field alignment is 2, so the 7
	/// bytes of data round up to a size of 8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_ADDITEM
	{
		public PACKET_HEADER Header;
		public ushort ItemNum;
		public byte Log;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_ARENAEVENTUPDATE
	{
		public PACKET_HEADER Header;
		public PacketDataDef.ARENAEVENT_INFO ArenaEventInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHANGEGUILDMASTER
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// With Pack = 4 a ulong aligns to 4, not 8, so NewMasterIdx sits at offset 4 and
		/// OldMasterIdx at 12, for a size of 20. Without the Pack setting the first ulong would
		/// move to offset 8 and the size would grow to 24.
		/// </summary>
		public ulong NewMasterIdx;
		public ulong OldMasterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHANGEGUILDPOSITION
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public ushort Position;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHANGEPVPSTATE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public byte PvpState;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERDAMAGE
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// This byte is a separate field from Header.Rtn. Because the uint after it aligns to 4,
		/// bytes 5 to 7 are padding: TargetId lands at 8, Damage at 12, SkillId at 16, Id at 20,
		/// Type at 24 and TargetState at 28, for 32 bytes in all.
		/// </summary>
		public byte Rtn;
		public uint TargetId;
		public int Damage;
		public ushort SkillId;
		public uint Id;
		public ushort Type;
		public int TargetState;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTEREXP
	{
		public PACKET_HEADER Header;
		public uint Id;
		public int Exp;
		public int BonusExp;
		public int CurExp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERGEARSCORE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public uint LevScore;
		public uint SkillScore;
		public uint AstraScore;
		public uint TaroScore;
		public uint ItemScore;
		public uint WingScore;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERHP
	{
		public PACKET_HEADER Header;
		public uint Id;
		public int CurHp;
		public int MaxHp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERIN
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Flags in these structs are declared as byte, not bool. A byte marshals as exactly one
		/// byte, while a bool field by default marshals as a 4-byte value, which would shift every
		/// offset after it.
		/// </summary>
		public byte bGuildInfo;
		/// <summary>
		/// EquipItemNum and InfluenceNum are counts only. The struct holds no array for them, so
		/// any such records lie outside its marshalled size.
		/// </summary>
		public ushort EquipItemNum;
		public ushort InfluenceNum;
		public byte bWingInfo;
		public PacketDataDef.CHARACTER_INFO CharacterInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERLEVELUP
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort Lev;
		public int Exp;
		public int MaxExp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERMP
	{
		public PACKET_HEADER Header;
		public uint Id;
		public int CurMp;
		public int MaxMp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTEROUT
	{
		public PACKET_HEADER Header;
		public uint Id;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERPUSHPULL
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float PosX;
		public float PosY;
		public ushort InfluenceType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERRESTRIC
	{
		public PACKET_HEADER Header;
		public uint Id;
		public uint Restrict;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERSIZE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float Size;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERSPEED
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float Speed;
	}

	/// <summary>
	/// Every field after the header is 4 bytes wide: Id, thirteen ints, two floats and a uint. That
	/// gives seventeen fields times 4 bytes plus the 4-byte header, a size of 72 with no padding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERSTAT
	{
		public PACKET_HEADER Header;
		public uint Id;
		public int PhyAttack;
		public int PhyDefense;
		public int MagAttack;
		public int MagDefense;
		public int Critical;
		public int CriticalAttack;
		public int CriticalBlock;
		public int PhyAttackBlock;
		public int MagAttackBlock;
		public int Hit;
		public int Dodge;
		public int AbsorbHp;
		public int AbsorbMp;
		public float PenetrateRate;
		public float NeglectRate;
		public uint SkillCoolTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CHARACTERTP
	{
		public PACKET_HEADER Header;
		public uint Id;
		public int CurTp;
		public int MaxTp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_CONNECT
	{
		public PACKET_HEADER Header;
		public ushort ServerType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_DELETECHARACTERINFLUENCE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort InfluencePos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_DELETEMONSTERINFLUENCE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort InfluencePos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_DROPITEMLIST
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort ItemNum;
		public float PosX;
		public float PosY;
		public uint LifeTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_ENHANCEITEM
	{
		public PACKET_HEADER Header;
		public uint Id;
		public PacketDataDef.ITEM_INFO ItemInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_ENTERSERVER
	{
		public PACKET_HEADER Header;
		public ushort WaitCount;
	}

	/// <summary>
	/// Layout: Id at 4, EquipItemId at 8, EquipItemEnhanced at 10, then a pad byte so that EquipPos
	/// is 2-aligned at 12. The uint makes the struct 4-aligned, so the size rounds from 14 up to
	/// 16.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_EQUIPITEM
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort EquipItemId;
		public byte EquipItemEnhanced;
		public ushort EquipPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_EQUIP_WING
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort WingGrade;
		public byte State;
		public ushort WingCostumeId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_EVENTCLEAR
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_EVENTLIST
	{
		public PACKET_HEADER Header;
		public ushort IndunEventInfoNum;
		public ushort ArenaEventInfoNum;
		public ushort PvpEventInfoNum;
	}

	/// <summary>
	/// Layout: CharacterIdx at 4 to 12 (4-aligned under Pack = 4), Lev at 12, GearScore padded to
	/// 16, bConnect at 20. The size rounds from 21 up to 24.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_FRIENDINFO
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public ushort Lev;
		public uint GearScore;
		public byte bConnect;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_GUILDBOSSRECALLEFFECT
	{
		public PACKET_HEADER Header;
		public ushort MonsterId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_GUILDBOSSREWARD
	{
		public PACKET_HEADER Header;
		public ushort RewardNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_GUILDCONTRIBPOINT
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public uint AddContribPoint;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_GUILDERROR
	{
		public PACKET_HEADER Header;
		public uint Rtn;
	}

	/// <summary>
	/// CharSet.Unicode makes the ByValTStr fields in this struct two bytes per character.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_GUILDIN
	{
		public PACKET_HEADER Header;
		public uint Id;
		/// <summary>
		/// SizeConst counts characters, not bytes, so the buffer is 2 × (GUILD_NAME_SIZE_MAX + 1)
		/// bytes starting at offset 8. ByValTStr keeps room for a terminating null, so at most
		/// SizeConst − 1 characters survive marshalling and longer names are cut. If SizeConst is
		/// odd, GuildIdx gets 2 bytes of padding to reach a 4-byte boundary.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NAME_SIZE_MAX + 1)]
		public string GuildName;
		public ulong GuildIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_GUILDMEMBERINFO
	{
		public PACKET_HEADER Header;
		public ulong GuildIdx;
		public ulong CharacterIdx;
		public ushort Lev;
		public uint GearScore;
		public byte bLogIn;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_GUILDOUT
	{
		public PACKET_HEADER Header;
		public uint Id;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_GUILD_RANKING
	{
		public PACKET_HEADER Header;
		public uint Ranking;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_HEARTBEAT
	{
		public PACKET_HEADER Header;
	}

	/// <summary>
	/// Mixed widths make padding easy to miss here. RewardNum is at 4, FieldId at 6, bClear at 8,
	/// TeamInfoNum padded to 10, Round at 12, Timeout at 16, ClearTime at 20, ClearGrade at 24,
	/// Score padded to 28 and bReward at 32. The size rounds up to 36.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_INDUNCLEAR
	{
		public PACKET_HEADER Header;
		public ushort RewardNum;
		public ushort FieldId;
		public byte bClear;
		public ushort TeamInfoNum;
		public ushort Round;
		public int Timeout;
		public uint ClearTime;
		public byte ClearGrade;
		public uint Score;
		public byte bReward;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_INDUNEVENTUPDATE
	{
		public PACKET_HEADER Header;
		public PacketDataDef.INDUNEVENT_INFO IndunEventInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_INDUNSCENE
	{
		public PACKET_HEADER Header;
		public ushort CutSceneId;
		public ushort FieldId;
		public ushort Round;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_INDUNSCORE
	{
		public PACKET_HEADER Header;
		public ushort TeamNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_INDUNSTATE
	{
		public PACKET_HEADER Header;
		public byte State;
		public int Timeout;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_INITTERRITORYLIST
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_INSERTCHARACTERINFLUENCE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public PacketDataDef.INFLUENCE_INFO InfluenceInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_INSERTMONSTERINFLUENCE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public PacketDataDef.INFLUENCE_INFO InfluenceInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_JOINGUILD
	{
		public PACKET_HEADER Header;
		public PacketDataDef.GUILDMEMBER_INFO MemberInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_JOINWAITGUILD
	{
		public PACKET_HEADER Header;
		public byte bIsAdd;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_LOGOUT
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// This second Rtn follows the header's own Rtn at offset 4. Both are shorts, so the struct
		/// is 6 bytes.
		/// </summary>
		public short Rtn;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort FieldId;
	}

	/// <summary>
	/// The field list is identical to SYN_CHARACTERDAMAGE, so both share one 32-byte layout. A
	/// change to one without the other makes them diverge.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTERDAMAGE
	{
		public PACKET_HEADER Header;
		public byte Rtn;
		public uint TargetId;
		public int Damage;
		public ushort SkillId;
		public uint Id;
		public ushort Type;
		public int TargetState;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTERHP
	{
		public PACKET_HEADER Header;
		public uint Id;
		public int CurHp;
		public int MaxHp;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTERIN
	{
		public PACKET_HEADER Header;
		public ushort InfluenceNum;
		public PacketDataDef.MONSTER_INFO MonsterInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTEROUT
	{
		public PACKET_HEADER Header;
		public uint Id;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTERPUSHPULL
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float PosX;
		public float PosY;
		public ushort InfluenceType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTERRESTRIC
	{
		public PACKET_HEADER Header;
		public uint Id;
		public uint Restrict;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTERSIZE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float Size;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTERSPEED
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float Speed;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MONSTERUSESKILL
	{
		public PACKET_HEADER Header;
		public ushort TargetNum;
		public uint Id;
		public float PosX;
		public float PosY;
		public int CellIdx;
		public ushort SkillId;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MOVECHARACTER
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float PosX;
		public float PosY;
		public float DestPosX;
		public float DestPosY;
		public int CellIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MOVEMAP
	{
		public PACKET_HEADER Header;
		public uint Id;
		public byte bMoving;
		public float PosX;
		public float PosY;
	}

	/// <summary>
	/// SYN_MOVECHARACTER, SYN_MOVEMONSTER and SYN_MOVEPET have the same fields in the same order:
	/// Id at 4, four floats from 8 to 24, CellIdx at 24, 28 bytes in all.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MOVEMONSTER
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float PosX;
		public float PosY;
		public float DestPosX;
		public float DestPosY;
		public int CellIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_MOVEPET
	{
		public PACKET_HEADER Header;
		public uint Id;
		public float PosX;
		public float PosY;
		public float DestPosX;
		public float DestPosY;
		public int CellIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_NEWGIFT
	{
		public PACKET_HEADER Header;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_NOTICETERRITORY
	{
		public PACKET_HEADER Header;
		public ushort Type;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_NPCIN
	{
		public PACKET_HEADER Header;
		public PacketDataDef.NPC_INFO NpcInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_NPCOUT
	{
		public PACKET_HEADER Header;
		public uint Id;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_PARTYMEMBER
	{
		public PACKET_HEADER Header;
		public ushort MemberInfoNum;
		/// <summary>
		/// Under Pack = 4 this ulong starts at offset 8, right after MemberInfoNum at 4 and 2 bytes
		/// of padding, giving a size of 16. MemberInfoNum is a count with no array member in the
		/// struct.
		/// </summary>
		public ulong PartyCharacterIdx;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_PARTYMEMBERINFO
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public ushort Lev;
		public byte bConnect;
		public uint GearScore;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_PETIN
	{
		public PACKET_HEADER Header;
		public PacketDataDef.PET_INFO PetInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_PETOUT
	{
		public PACKET_HEADER Header;
		public uint Id;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_PVPEVENTUPDATE
	{
		public PACKET_HEADER Header;
		public PacketDataDef.PVPEVENT_INFO PvpEventInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_PVPTEAMMEMBER
	{
		public PACKET_HEADER Header;
		public ushort TeamId;
		public ushort MemberInfoNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_QUESTINFO
	{
		public PACKET_HEADER Header;
		public PacketDataDef.SYN_QUEST_INFO QuestInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_QUITGUILD
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public byte bReject;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_RECALLGUILDBOSS
	{
		public PACKET_HEADER Header;
		public byte bIsRecall;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_REMOVEITEM
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort InvenPos;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_REVIVE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public int CurHp;
		public int CurMp;
		public float PosX;
		public float PosY;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_SERVERSTATE
	{
		public PACKET_HEADER Header;
		public short Rtn;
		public PacketDataDef.SERVER_STATEINFO ServerInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SETGUILDNOTICE
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// The notice buffer starts directly after the header at offset 4 and holds
		/// GUILD_NOTICE_SIZE characters plus the null that ByValTStr reserves. Longer text is
		/// truncated when marshalled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_NOTICE_SIZE + 1)]
		public string szNotice;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_SETGUILDRECRUIT
	{
		public PACKET_HEADER Header;
		public byte JoinState;
		public ushort NeedCharLev;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SET_GUILDRECRUITMSG
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GUILD_RECRUIT_SIZE + 1)]
		public string szRecruit;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_SKILLCOOLTIME
	{
		public PACKET_HEADER Header;
		public uint CoolTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SYSTEMNOTICE
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Type is at 4 and ObjectId at 6, so szName starts at 8 with no padding, since UTF-16
		/// characters need only 2-byte alignment. Value follows the 2 × (CHARACTER_NAME_SIZE + 1)
		/// byte name buffer.
		/// </summary>
		public ushort Type;
		public ushort ObjectId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		public ushort Value;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SYSTEMNOTICEEX
	{
		public PACKET_HEADER Header;
		public ushort Type;
		/// <summary>
		/// Both name buffers share the same CHARACTER_NAME_SIZE + 1 length. szTargetName begins
		/// immediately after szName, because both are 2-aligned.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.CHARACTER_NAME_SIZE + 1)]
		public string szTargetName;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_SYSTEMNOTICEMSG
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// MsgLen is only a length value. The struct has no text member, so its marshalled size is
		/// 6 bytes whatever MsgLen says.
		/// </summary>
		public ushort MsgLen;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_TRANSFORM
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort TransformId;
		public ushort TransformLev;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_UPDATEBOOTY
	{
		public PACKET_HEADER Header;
		public PacketDataDef.BOOTY_INFO BootyInfo;
		public byte Log;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_UPDATECHARACTERINFLUENCE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public PacketDataDef.INFLUENCE_INFO InfluenceInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_UPDATECHARACTEROPTION
	{
		public PACKET_HEADER Header;
		public uint Id;
		public ushort Options;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_UPDATEMONSTERINFLUENCE
	{
		public PACKET_HEADER Header;
		public uint Id;
		public PacketDataDef.INFLUENCE_INFO InfluenceInfo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_UPDATEPOINT
	{
		public PACKET_HEADER Header;
		public int Balance;
		public ushort Type;
		public byte Log;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SYN_UPDATEPOINTCHARGE
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Balance is at 4 and Type at 8, then 2 bytes of padding so the uint InitTime is 4-aligned
		/// at 12, giving a size of 16.
		/// </summary>
		public int Balance;
		public ushort Type;
		public uint InitTime;
	}

	/// <summary>
	/// Same two fields in the same order as PACKET_HEADER, so the two types have the same 4-byte
	/// layout and either one reads the same Cmd and Rtn from the same bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct USERPACKET_HEADER
	{
		public ushort Cmd;
		public short Rtn;
	}
}
