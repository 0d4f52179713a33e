using System;
using System.Collections.Generic;

namespace NetWork.Tcp
{
	/// <summary>
	/// A growing byte buffer: Offset is the number of bytes held, and the sequence counter numbers
	/// the packets sent or received through it (both start again at Clear).
	/// </summary>
	public class CBuffer
	{
		public byte[] Buff;
		public int Offset;
		protected uint m_Seq;

		public CBuffer(int Size)
		{
			Buff = new byte[Size];
		}

		public int BuffSize
		{
			get { return Buff.Length; }
		}

		// Makes room for Size more bytes after Offset, keeping the bytes held.
		public void Expand(int Size)
		{
			if (Offset + Size > Buff.Length)
				Array.Resize(ref Buff, Math.Max(Offset + Size, Buff.Length << 1));
		}

		public void Clear()
		{
			Offset = 0;
			m_Seq = 0;
		}

		public uint AddSeq()
		{
			return ++m_Seq;
		}
	}

	/// <summary>
	/// Reuses packet buffers between the socket threads, which allocate, and the parser, which frees.
	/// </summary>
	public class CBufferPool
	{
		public static readonly CBufferPool g_Instance = new CBufferPool();
		protected Stack<CBuffer> m_Pool = new Stack<CBuffer>();

		public CBuffer Alloc(int Size)
		{
			CBuffer Buf = null;
			lock (m_Pool)
			{
				if (m_Pool.Count > 0) Buf = m_Pool.Pop();
			}
			if (Buf == null) Buf = new CBuffer(CTcp.SOCKET_BUFF_SIZE);
			Buf.Clear();
			Buf.Expand(Size);
			return Buf;
		}

		public void Free(CBuffer Buf)
		{
			lock (m_Pool)
			{
				m_Pool.Push(Buf);
			}
		}
	}
}
