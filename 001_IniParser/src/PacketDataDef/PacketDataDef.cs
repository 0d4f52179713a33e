/*
 * Packet structures laid out for marshaling: Sequential with Pack = 4 keeps field order and caps
 * alignment at four bytes, and every name is an inline ByValTStr buffer of 33 characters, so it
 * holds at most 32 characters plus the terminator. The Unicode structs spend two bytes per
 * character, 66 bytes per name; CASHSHOPITEM declares no CharSet, so it takes the default Ansi at
 * one byte each. The enums list server kinds, server attributes and load levels.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CASHSHOPITEM
    {
        /// <summary>
        /// Layout: the four ushorts fill bytes 0 to 7, Price 8 to 11, szCode 12 to 44, then Count
        /// is padded to 48 and LeftTime sits at 52, 56 bytes in all.
        /// </summary>
        public ushort ProductId;
        public ushort Category;
        public ushort PriceType;
        public ushort PriceId;
        public int Price;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szCode;
        public uint Count;
        public uint LeftTime;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    public struct CHARACTERINDUNRANKING
    {
        public uint Rank;
        /// <summary>
        /// Pack = 4 places this ulong at offset 4 right after Rank, not at 8 as natural eight-byte
        /// alignment would.
        /// </summary>
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Race;
        public ushort Class;
        public ushort Lev;
        public byte Gender;
        public uint RunningTime;
        public ushort ClearRound;
        public uint ClearCount;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    public struct CHARACTERLIST_INFO
    {
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Race;
        public ushort Class;
        public byte Gender;
        /// <summary>
        /// Gender ends at byte 78, so Hair is padded to offset 80; with Idx at 0 and the 66-byte
        /// name from 8, the struct totals 88 bytes.
        /// </summary>
        public ushort Hair;
        public ushort Face;
        public ushort Lev;
        public ushort Options;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    public struct CHARACTERRANKING
    {
        public uint Rank;
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Race;
        public ushort Class;
        public ushort Lev;
        public byte Gender;
        public uint GearScore;
        public long TotalExp;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    public struct CHARACTER_INFO
    {
        public ulong Idx;
        public uint Id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Race;
        public ushort Class;
        public byte Gender;
        public ushort Hair;
        public ushort Face;
        public ushort Lev;
        public byte State;
        public byte PvpState;
        public int CurHp;
        public int MaxHp;
        public int CurMp;
        public int MaxMp;
        public int CurTp;
        public int MaxTp;
        public int Exp;
        public int MaxExp;
        public long TotalExp;
        public ushort TransformId;
        public ushort TransformLev;
        public ushort Options;
        public ushort FieldId;
        public uint Restrict;
        public float MoveSpeed;
        public float AttackSpeed;
        public float Size;
        public float PosX;
        public float PosY;
        public float DirX;
        public float DirY;
        public float DestPosX;
        public float DestPosY;
        public int CellIdx;
    }

    public enum ESERVER_ATTRIB
    {
        SERVER_ATTRIB_FIELD = 1,
        SERVER_ATTRIB_INDUN = 2,
        SERVER_ATTRIB_NEW = 256,
        /// <summary>
        /// ALL sets every bit of the low 16, so it includes FIELD, INDUN and NEW.
        /// </summary>
        SERVER_ATTRIB_ALL = 65535,
    }

    public enum ESERVER_ENTROPY
    {
        SERVER_ENTROPY_NORMAL = 0,
        SERVER_ENTROPY_BUSY = 1,
        SERVER_ENTROPY_FULL = 2,
        /// <summary>
        /// NUM is the count of entropy levels, not a level itself.
        /// </summary>
        SERVER_ENTROPY_NUM = 3,
    }

    public enum ESERVER_TYPE
    {
        SERVER_TYPE_ENTRY = 0,
        SERVER_TYPE_SESSION = 1,
        SERVER_TYPE_REALY = 2,
        SERVER_TYPE_UNKNOWN = 3,
    }
}
