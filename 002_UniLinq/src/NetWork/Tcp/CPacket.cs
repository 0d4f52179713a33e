using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetWork.Tcp
{
	/// <summary>
	/// Packets are the marshalled structs (sequential, Pack = 4) back to back; a primitive such as a
	/// char of a message is written as its raw bytes (a char takes two, UTF-16).
	/// </summary>
	public class CPacket
	{
		public const byte TCP_PACKET_HEADER_VER = 1;

		public static byte[] PacketToBytes<T>(T Packet)
		{
			byte[] Bytes = new byte[SizeOf<T>()];
			Write(Packet, Bytes, 0);
			return Bytes;
		}

		public static T BytesToStruct<T>(byte[] Bytes)
		{
			return Read<T>(Bytes, 0);
		}

		internal static int SizeOf<T>()
		{
			return typeof(T).IsPrimitive ? Unsafe.SizeOf<T>() : Marshal.SizeOf(typeof(T));
		}

		internal static void Write<T>(T Packet, byte[] Bytes, int Offset)
		{
			if (Offset + SizeOf<T>() > Bytes.Length) throw new ArgumentOutOfRangeException("Offset");
			if (typeof(T).IsPrimitive)
			{
				Unsafe.WriteUnaligned(ref Bytes[Offset], Packet);
				return;
			}
			GCHandle Handle = GCHandle.Alloc(Bytes, GCHandleType.Pinned);
			try { Marshal.StructureToPtr(Packet, Handle.AddrOfPinnedObject() + Offset, false); }
			finally { Handle.Free(); }
		}

		internal static T Read<T>(byte[] Bytes, int Offset)
		{
			if (Offset + SizeOf<T>() > Bytes.Length) throw new ArgumentOutOfRangeException("Offset");
			if (typeof(T).IsPrimitive) return Unsafe.ReadUnaligned<T>(ref Bytes[Offset]);
			GCHandle Handle = GCHandle.Alloc(Bytes, GCHandleType.Pinned);
			try { return Marshal.PtrToStructure<T>(Handle.AddrOfPinnedObject() + Offset); }
			finally { Handle.Free(); }
		}
	}

	/// <summary>
	/// Reads the structs of a packet one after another from the start of the buffer.
	/// </summary>
	public class CPacketReader
	{
		protected byte[] m_Buff;
		protected int m_Size;
		protected int m_Pos;

		public CPacketReader(byte[] Buff, int Size)
		{
			m_Buff = Buff;
			m_Size = Size;
		}

		public T Read<T>()
		{
			int Size = CPacket.SizeOf<T>();
			if (m_Pos + Size > m_Size) throw new ArgumentOutOfRangeException(typeof(T).Name);
			T Data = CPacket.Read<T>(m_Buff, m_Pos);
			m_Pos += Size;
			return Data;
		}
	}

	/// <summary>
	/// Writes the structs of a packet one after another; Buff holds Size bytes of packet.
	/// </summary>
	public class CPacketWriter
	{
		public byte[] Buff = new byte[256];
		public int Size;

		public void Write<T>(T Data)
		{
			int DataSize = CPacket.SizeOf<T>();
			if (Size + DataSize > Buff.Length) Array.Resize(ref Buff, Math.Max(Size + DataSize, Buff.Length << 1));
			CPacket.Write(Data, Buff, Size);
			Size += DataSize;
		}
	}
}
