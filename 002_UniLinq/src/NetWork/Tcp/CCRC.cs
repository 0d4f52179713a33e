namespace Encryption
{
	/// <summary>
	/// CRC-16/CCITT (polynomial 0x1021, start 0xFFFF) over the payload of a frame.
	/// </summary>
	public class CCRC
	{
		public static ushort CRC16(byte[] Data, int Size)
		{
			return CRC16(Data, 0, Size);
		}

		public static ushort CRC16(byte[] Data, int Offset, int Size)
		{
			int Crc = 0xFFFF;
			for (int i = Offset; i < Offset + Size; i++)
			{
				Crc ^= Data[i] << 8;
				for (int Bit = 0; Bit < 8; Bit++)
					Crc = ((Crc & 0x8000) != 0) ? ((Crc << 1) ^ 0x1021) & 0xFFFF : (Crc << 1) & 0xFFFF;
			}
			return (ushort)Crc;
		}
	}
}
