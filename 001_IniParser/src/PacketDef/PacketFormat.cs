/*
 * Defines fixed-layout request packets, each starting with a PACKET_HEADER, so the marshaller can
 * copy them to and from byte buffers field by field at 4-byte packing.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    public struct REQ_CREATEGUILD
    {
        public PACKET_HEADER Header;
        public ushort CreateType;

        /// <summary>
        /// With CharSet.Unicode this is an inline 17-char UTF-16 buffer of 34 bytes, which holds 16
        /// characters plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string GuildName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string RecruitMsg;
    }

    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct REQ_LOGIN
    {
        public PACKET_HEADER Header;
        public ushort SId;

        /// <summary>
        /// No CharSet is set here, so the default ANSI applies: this buffer takes 101 bytes, one
        /// per char.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string szUId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 37)]
        public string szToken;
        public byte bUserProfile;
        public byte bUserPushInfo;
    }
}
