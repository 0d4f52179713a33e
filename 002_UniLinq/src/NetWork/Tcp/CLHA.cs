using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;

namespace Compression
{
	/// <summary>
	/// The payload format: a 4-byte little-endian word, whose low 31 bits are the original size and
	/// whose top bit is set when Deflate data follow; otherwise the original bytes follow, stored,
	/// so a payload grows by 4 bytes at most.
	/// </summary>
	public class CLHA
	{
		// DestSize holds the room at DestOffset on entry and the payload's size on return.
		public static bool Compress(byte[] Src, int SrcSize, byte[] Dest, int DestOffset, ref int DestSize)
		{
			MemoryStream Packed = new MemoryStream();
			using (DeflateStream Deflate = new DeflateStream(Packed, CompressionLevel.Fastest, true))
			{
				Deflate.Write(Src, 0, SrcSize);
			}
			bool bDeflated = Packed.Length < SrcSize;
			int Size = 4 + (bDeflated ? (int)Packed.Length : SrcSize);
			if (Size > DestSize || DestOffset + Size > Dest.Length) return false;

			BinaryPrimitives.WriteUInt32LittleEndian(new Span<byte>(Dest, DestOffset, 4), (uint)SrcSize | (bDeflated ? 0x80000000u : 0u));
			Buffer.BlockCopy(bDeflated ? Packed.GetBuffer() : Src, 0, Dest, DestOffset + 4, Size - 4);
			DestSize = Size;
			return true;
		}

		// DestSize returns the original size even when Dest is too small to take it (then false).
		public static bool Uncompress(byte[] Src, int SrcSize, byte[] Dest, ref int DestSize)
		{
			if (SrcSize < 4) return false;
			uint Word = BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(Src, 0, 4));
			DestSize = (int)(Word & 0x7FFFFFFF);
			if (Dest.Length < DestSize) return false;

			if ((Word & 0x80000000u) == 0)
			{
				if (SrcSize - 4 != DestSize) return false;
				Buffer.BlockCopy(Src, 4, Dest, 0, DestSize);
				return true;
			}
			try
			{
				using (DeflateStream Inflate = new DeflateStream(new MemoryStream(Src, 4, SrcSize - 4), CompressionMode.Decompress))
				{
					return Inflate.ReadAtLeast(new Span<byte>(Dest, 0, DestSize), DestSize, false) == DestSize;
				}
			}
			catch (InvalidDataException)
			{
				return false;
			}
		}
	}
}
