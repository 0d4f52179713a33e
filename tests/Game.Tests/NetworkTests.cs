/*
 * Exercises the client's TCP link end to end against a loopback listener that plays the server's
 * part. The constructor connects the client, accepts the socket and runs the connect handler, so
 * every test starts with an open link. Frame and Receive mirror the client's framing: a header,
 * then compressed payload, checked by a CRC16 over the compressed bytes and by a sequence number.
 * The two counters start at zero per connection. Tests push packets through the parser with
 * RecvParser.Update and read the client's replies back off the peer socket.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Compression;
using Encryption;
using NetWork.Tcp;
using PacketDef;
using Xunit;

// A listener on 127.0.0.1 frames its side with the game's own packet classes, as the server does.
public class NetworkTests : IDisposable
{
	static readonly int HEADER = Marshal.SizeOf<TCP_HEADER>();
	TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
	Socket m_Peer;
	uint m_SendSeq, m_RecvSeq;
	/// <summary>
	/// True only when the handler map is empty at construction; it decides whether this fixture
	/// both fills the map and clears it again in Dispose.
	/// </summary>
	bool m_Init = Global.RecvParser.m_FuncPointerMap.Count == 0;	// else the game manager's Start did it

	public NetworkTests()
	{
		Global.NetworkMgr.Delete();
		if (m_Init) Global.RecvParser.Init();
		m_Listener.Start();
		// The listener was bound to port 0, so the port is the one the OS assigned.
		Global.NetworkMgr.Connect((ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port, "127.0.0.1");
		m_Peer = m_Listener.AcceptSocket();
		m_Peer.ReceiveTimeout = 5000;
		// The connect event is the only queued packet, and it must be handled before any request
		// is sent.
		Until(() => Queued() == 1);
		Global.RecvParser.Update();		// ON_CONNECT: the handler opens the link for requests
	}

	public void Dispose()
	{
		Global.NetworkMgr.Delete();
		if (m_Init) Global.RecvParser.m_FuncPointerMap.Clear();	// CGameManager.Start fills it once a run
		m_Peer.Close();
		m_Listener.Stop();
	}

	static void Until(Func<bool> done)
	{
		// Polls every 5 ms and fails the test once 5 s pass.
		for (Stopwatch w = Stopwatch.StartNew(); !done(); Thread.Sleep(5)) Assert.True(w.ElapsedMilliseconds < 5000, "timed out");
	}

	static int Queued() { lock (Global.RecvParser.m_PacketQueue) return Global.RecvParser.m_PacketQueue.Count; }

	byte[] Frame(byte[] packet, int crcError = 0)
	{
		// Four bytes over the raw length leave room for a compressed result that comes out larger
		// than its input.
		byte[] frame = new byte[HEADER + packet.Length + 4];
		int size = packet.Length + 4;
		Assert.True(CLHA.Compress(packet, packet.Length, frame, HEADER, ref size));
		// The CRC covers only the compressed bytes. A nonzero crcError shifts it; for example, 1
		// makes the frame's check fail. Seq is pre-incremented, so the first frame carries 1.
		TCP_HEADER h = new TCP_HEADER { Crc = (ushort)(CCRC.CRC16(frame, HEADER, size) + crcError), Seq = ++m_SendSeq };
		h.Ver = CPacket.TCP_PACKET_HEADER_VER;
		h.Size = (uint)(HEADER + size);
		Buffer.BlockCopy(CPacket.PacketToBytes(h), 0, frame, 0, HEADER);
		return frame.Take(HEADER + size).ToArray();
	}

	byte[] ReadExactly(int n)
	{
		byte[] b = new byte[n];
		// A zero-byte read means the client closed, so it fails rather than looping forever.
		for (int got = 0; got < n; ) { int r = m_Peer.Receive(b, got, n - got, SocketFlags.None); Assert.True(r > 0); got += r; }
		return b;
	}

	// One frame from the client: header, sequence and CRC checked, payload unpacked.
	byte[] Receive()
	{
		TCP_HEADER h = CPacket.BytesToStruct<TCP_HEADER>(ReadExactly(HEADER));
		Assert.Equal(CPacket.TCP_PACKET_HEADER_VER, h.Ver);
		Assert.Equal(++m_RecvSeq, h.Seq);
		byte[] payload = ReadExactly((int)h.Size - HEADER);
		Assert.Equal(h.Crc, CCRC.CRC16(payload, 0, payload.Length));
		int size = 0;
		// This first call runs with an empty output, and the size it leaves is used to allocate
		// the real buffer.
		CLHA.Uncompress(payload, payload.Length, new byte[0], ref size);
		byte[] packet = new byte[size];
		Assert.True(CLHA.Uncompress(payload, payload.Length, packet, ref size));
		return packet;
	}

	static byte[] Beat(short n)
	{
		SYN_HEARTBEAT beat = new SYN_HEARTBEAT();
		beat.Header.Cmd = (ushort)EPAKCETCMD.SYN_HEARTBEAT;
		// Rtn carries n so each echoed beat can be matched to the one sent.
		beat.Header.Rtn = n;
		return CPacket.PacketToBytes(beat);
	}

	[Fact]
	public void RequestReachesTheServerAndItsAnswerReachesTheHandlerIntact()
	{
		Assert.True(Global.NetworkMgr.ReqServerInfo(EACCOUNT_TYPE.Guest, "tester"));
		REQ_SERVERINFO req = CPacket.BytesToStruct<REQ_SERVERINFO>(Receive());
		Assert.Equal((ushort)ESEND_CMD.SEND_CMD_SERVER_INFO, req.Header.Cmd);
		Assert.Equal(("tester", Global.NetworkMgr.GetPwd("tester")), (req.szUId, req.szPwd));

		for (short n = 1; n <= 2; n++)		// the heartbeat handler sends each beat back; both ways count the frames
		{
			m_Peer.Send(Frame(Beat(n)));
			Until(() => Queued() == 1);
			Global.RecvParser.Update();
			Assert.Equal(n, CPacket.BytesToStruct<SYN_HEARTBEAT>(Receive()).Header.Rtn);
		}
	}

	[Fact]
	public void SplitFramesAreJoinedAndABadCrcClosesTheLink()
	{
		byte[] two = Frame(Beat(1)).Concat(Frame(Beat(2))).ToArray();
		// The cut holds back the second frame's last three bytes. The client must keep the partial
		// frame and queue both only after the rest arrives.
		int cut = two.Length - 3;
		m_Peer.Send(two, 0, cut, SocketFlags.None);		// one frame and most of the next
		Thread.Sleep(50);
		m_Peer.Send(two, cut, 3, SocketFlags.None);
		Until(() => Queued() == 2);
		Global.RecvParser.Update();
		Assert.Equal(1, CPacket.BytesToStruct<SYN_HEARTBEAT>(Receive()).Header.Rtn);
		Assert.Equal(2, CPacket.BytesToStruct<SYN_HEARTBEAT>(Receive()).Header.Rtn);

		m_Peer.Send(Frame(Beat(3), 1));
		Until(() => Queued() == 1);		// the client closed and queued ON_CLOSE for its handler
		lock (Global.RecvParser.m_PacketQueue)
			Assert.Equal((ushort)EPAKCETCMD.ON_CLOSE, CPacket.BytesToStruct<PACKET_HEADER>(Global.RecvParser.m_PacketQueue.Peek().Buff).Cmd);
		Global.RecvParser.ClearPacket();
		int read;
		// Either an orderly zero-byte read or a socket error counts as a closed link.
		try { read = m_Peer.Receive(new byte[1]); } catch (SocketException) { read = 0; }
		Assert.Equal(0, read);
	}

	[Fact]
	public void ClosingWhileFramesArriveLeavesTheClientRunning()
	{
		ushort port = (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port;
		for (int i = 0; i < 500; i++)		// a close that lands inside a receive crashed the process
		{
			Socket peer = m_Peer;
			// Each reconnect starts a fresh link, so the outgoing sequence restarts at 1.
			m_SendSeq = 0;
			byte[] frames = Enumerable.Range(1, 20).SelectMany(n => Frame(Beat((short)n))).ToArray();
			Thread send = new Thread(() => { try { peer.Send(frames); } catch (SocketException) { } });
			send.Start();
			// Varies the delay before Delete between iterations. For example, i = 101 spins 697.
			Thread.SpinWait(i * 997 % 100000);
			Global.NetworkMgr.Delete();
			send.Join();
			peer.Close();
			Global.NetworkMgr.Connect(port, "127.0.0.1");
			m_Peer = m_Listener.AcceptSocket();
			// Waits for this connection's connect event; other packets may be queued alongside it.
			Until(() => { lock (Global.RecvParser.m_PacketQueue) return Global.RecvParser.m_PacketQueue.Any(p => CPacket.BytesToStruct<PACKET_HEADER>(p.Buff).Cmd == (ushort)EPAKCETCMD.ON_CONNECT); });
			Global.RecvParser.ClearPacket();
		}
	}
}
