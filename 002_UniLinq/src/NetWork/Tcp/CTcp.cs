using System;
using System.Runtime.InteropServices;

namespace NetWork.Tcp
{
	public class CTcp
	{
		// Bytes asked of one receive; the send buffer starts at this size, the receive buffer at twice.
		public const int SOCKET_BUFF_SIZE = 8192;
	}

	/// <summary>
	/// The 12 bytes before each packet on the wire: VerAndSize holds the version in its top 8 bits
	/// and the whole frame's size (header included) in the low 24; Crc is the CRC16 of the
	/// compressed payload; Seq counts the frames of one connection from 1 in each direction.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TCP_HEADER
	{
		public UInt32 VerAndSize;
		public UInt16 Crc;
		public UInt16 Protocol;
		public UInt32 Seq;

		public byte Ver
		{
			get { return (byte)(VerAndSize >> 24); }
			set { VerAndSize = (VerAndSize & 0x00FFFFFF) | ((UInt32)value << 24); }
		}

		public UInt32 Size
		{
			get { return VerAndSize & 0x00FFFFFF; }
			set { VerAndSize = (VerAndSize & 0xFF000000) | (value & 0x00FFFFFF); }
		}
	}

	// Error results (PACKET_HEADER.Rtn) that the client treats apart from the others.
	public enum ENET_RETURN
	{
		EM_RETURN_INDUN_MATCHINGONLY = -301,
		EM_RETURN_INDUN_NEXTROUND = -302,
	}
}

// Commands of the packets that the client makes for itself: they share the numbers of
// PacketDef.EPAKCETCMD.ON_CONNECT and ON_CLOSE.
public enum ERECV_CMD : ushort
{
	RECV_CMD_CONNECT = (ushort)PacketDef.EPAKCETCMD.ON_CONNECT,
	RECV_CMD_DISCONNECT = (ushort)PacketDef.EPAKCETCMD.ON_CLOSE,
}

// Rtn of the connect packet: above zero connected, zero or less failed.
public enum PACKET_RESULT : short
{
	RESULT_SOCKET_CONNECT_FAILED = 0,
	RESULT_SOCKET_CONNECTED = 1,
}
