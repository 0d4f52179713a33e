// The game-server stand-in: one client connection. It frames packets as NetWork.Tcp.CSocket does
// (TCP_HEADER, CLHA payload, CRC16, sequence from 1 per direction) and answers each request with
// the game's own packet structs. Each in-game job's answers stand in a partial file of their own
// (CConnection.<Job>.cs): a method marked [Answers(cmd)] answers that request, one marked
// [AfterEnterMap] sends what the client waits for after ANS_ENTERMAP, one marked [NewCharacter]
// gives a new character its starting records.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Compression;
using Encryption;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CConnection
{
	// The server's list: one server, which is this stand-in's session server.
	const string SERVER_NAME = "Local";
	const ushort SERVER_GRPID = 1;
	const ulong SERVER_IDX = 1;
	// The town field where new characters stand; the field table holds it (CSceneGame plays 1000 up).
	const ushort TOWN_FIELD_ID = 1000;
	// The inventory size that the character info names: a place past the bag, which starts at place 32 (40 bag slots, characterdef InvenMaxCnt).
	const ushort INVEN_MAX_SIZE = 72;
	const int HEARTBEAT_MS = 30000;
	static readonly int HEADER_SIZE = Marshal.SizeOf(typeof(TCP_HEADER));
	static readonly Dictionary<string, Type> g_Structs = new Dictionary<string, Type>();
	static readonly Dictionary<ushort, MethodInfo> g_Answers = new Dictionary<ushort, MethodInfo>();
	static readonly List<MethodInfo> g_AfterEnterMap = new List<MethodInfo>();
	static readonly List<MethodInfo> g_NewCharacter = new List<MethodInfo>();
	// The session connections whose character has entered the game, for relays between players.
	protected static readonly List<CConnection> g_Sessions = new List<CConnection>();

	protected Socket m_Sock;
	protected ESERVER_TYPE m_Type;
	protected CBuffer m_Recv = new CBuffer(CTcp.SOCKET_BUFF_SIZE << 1);
	protected CBuffer m_Send = new CBuffer(CTcp.SOCKET_BUFF_SIZE);
	protected CAccount m_Account;
	protected ulong m_CharacterIdx;

	static CConnection()
	{
		foreach (Type T in typeof(PACKET_HEADER).Assembly.GetTypes())
			if (T.Namespace == "PacketDef" && T.IsValueType && !T.IsEnum) g_Structs[T.Name.Replace("_", "")] = T;
		foreach (MethodInfo Method in typeof(CConnection).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
		{
			AnswersAttribute Answers = Method.GetCustomAttribute<AnswersAttribute>();
			if (Answers != null) foreach (ESEND_CMD Cmd in Answers.m_Cmds) g_Answers.Add((ushort)Cmd, Method);
			if (Method.GetCustomAttribute<AfterEnterMapAttribute>() != null) g_AfterEnterMap.Add(Method);
			if (Method.GetCustomAttribute<NewCharacterAttribute>() != null) g_NewCharacter.Add(Method);
		}
	}

	// The character this connection plays, once it has asked for its info.
	protected CCharacter m_Character
	{
		get { int Index = (m_Account != null) ? m_Account.Find(m_CharacterIdx) : -1; return (Index >= 0) ? m_Account.m_Characters[Index] : null; }
	}

	public CConnection(Socket Sock, ESERVER_TYPE Type)
	{
		m_Sock = Sock;
		m_Type = Type;
	}

	// The server speaks first (SYN_CONNECT with its type); a quiet client gets a SYN_HEARTBEAT.
	public void Run()
	{
		try
		{
			SYN_CONNECT Syn = new SYN_CONNECT();
			Syn.Header.Cmd = (ushort)EPAKCETCMD.SYN_CONNECT;
			Syn.ServerType = (ushort)m_Type;
			Send(Syn);
			while (Receive()) { }
		}
		catch (Exception e)
		{
			Console.WriteLine("{0}: {1}", m_Type, e.Message);
		}
		lock (CAccount.g_Lock) { try { LeaveField(); SendFriendState(0); } catch (SocketException) { } g_Sessions.Remove(this); }	// another may have closed too
		m_Sock.Close();
	}

	bool Receive()
	{
		if (m_Sock.Poll(HEARTBEAT_MS * 1000, SelectMode.SelectRead) == false)
		{
			SYN_HEARTBEAT Beat = new SYN_HEARTBEAT();
			Beat.Header.Cmd = (ushort)EPAKCETCMD.SYN_HEARTBEAT;
			lock (CAccount.g_Lock) Send(Beat);
			return true;
		}
		m_Recv.Expand(CTcp.SOCKET_BUFF_SIZE);
		int Bytes = m_Sock.Receive(m_Recv.Buff, m_Recv.Offset, CTcp.SOCKET_BUFF_SIZE, SocketFlags.None);
		if (Bytes <= 0) return false;
		m_Recv.Offset += Bytes;

		while (m_Recv.Offset >= HEADER_SIZE)
		{
			TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(m_Recv.Buff);
			if (Header.Ver != CPacket.TCP_PACKET_HEADER_VER || Header.Size <= HEADER_SIZE) return false;
			if (m_Recv.Offset < Header.Size) break;

			int DataSize = (int)Header.Size - HEADER_SIZE;
			if (Header.Crc != CCRC.CRC16(m_Recv.Buff, HEADER_SIZE, DataSize) || Header.Seq != m_Recv.AddSeq()) return false;
			byte[] Packed = new byte[DataSize];
			Buffer.BlockCopy(m_Recv.Buff, HEADER_SIZE, Packed, 0, DataSize);
			m_Recv.Offset -= (int)Header.Size;
			Buffer.BlockCopy(m_Recv.Buff, (int)Header.Size, m_Recv.Buff, 0, m_Recv.Offset);

			int Size = 0;
			CLHA.Uncompress(Packed, DataSize, new byte[0], ref Size);
			byte[] Packet = new byte[Size];
			if (CLHA.Uncompress(Packed, DataSize, Packet, ref Size) == false) return false;
			lock (CAccount.g_Lock) OnPacket(Packet);
		}
		return true;
	}

	protected void Send<T>(T Packet)
	{
		byte[] Bytes = CPacket.PacketToBytes(Packet);
		Send(Bytes, Bytes.Length);
	}

	protected void Send(byte[] Data, int Size)
	{
		int PayloadSize = Size + 4;
		m_Send.Offset = 0;
		m_Send.Expand(HEADER_SIZE + PayloadSize);
		if (CLHA.Compress(Data, Size, m_Send.Buff, HEADER_SIZE, ref PayloadSize) == false)
			throw new InvalidOperationException("CLHA.Compress");

		TCP_HEADER Header = new TCP_HEADER();
		Header.Crc = CCRC.CRC16(m_Send.Buff, HEADER_SIZE, PayloadSize);
		Header.Seq = m_Send.AddSeq();
		Header.Ver = CPacket.TCP_PACKET_HEADER_VER;
		Header.Size = (uint)(HEADER_SIZE + PayloadSize);
		Buffer.BlockCopy(CPacket.PacketToBytes(Header), 0, m_Send.Buff, 0, HEADER_SIZE);
		// A packet for a player whose connection has gone is dropped; that connection ends on its own.
		try { m_Sock.Send(m_Send.Buff, 0, (int)Header.Size, SocketFlags.None); }
		catch (SocketException) { }
		catch (ObjectDisposedException) { }
	}

	void OnPacket(byte[] Packet)
	{
		CPacketReader Reader = new CPacketReader(Packet, Packet.Length);
		ushort Cmd = CPacket.BytesToStruct<PACKET_HEADER>(Packet).Cmd;
		// The client's replies to the server's own packets (the echoed SYN_HEARTBEAT, ANS_SYNCTIME,
		// SEND_CMD_ANS*) take no answer, but for those a job's part takes ([Answers]).
		if (Cmd >= 0x4000 && g_Answers.ContainsKey(Cmd) == false) return;
		Console.WriteLine("{0}: {1} ({2})", m_Type, (ESEND_CMD)Cmd, Cmd);
		MethodInfo Answer;
		if (g_Answers.TryGetValue(Cmd, out Answer))
		{
			Answer.Invoke(this, new object[] { Reader });
			return;
		}

		switch ((ESEND_CMD)Cmd)
		{
			case ESEND_CMD.SEND_CMD_SERVER_INFO: AnsServerInfo(Reader.Read<REQ_SERVERINFO>()); break;
			case ESEND_CMD.SEND_CMD_ENTERSERVER: AnsEnterServer(Reader.Read<REQ_ENTERSERVER>()); break;
			case ESEND_CMD.SEND_CMD_LOGIN: AnsLogin(Reader.Read<REQ_LOGIN>()); break;
			case ESEND_CMD.SEND_CMD_INSERTCHARACTER: AnsInsertCharacter(Reader.Read<REQ_INSERTCHARACTER>()); break;
			case ESEND_CMD.SEND_CMD_DELECTECHARACTER: AnsDeleteCharacter(Reader.Read<REQ_DELETECHARACTER>()); break;
			case ESEND_CMD.SEND_CMD_SELECTCHARACTERLIST: AnsCharacterList(); break;
			case ESEND_CMD.SEND_CMD_CHARACTERINFO: AnsCharacterInfo(Reader.Read<REQ_CHARACTERINFO>()); break;
			case ESEND_CMD.SEND_CMD_ENTERMAP: AnsEnterMap(); break;
			case ESEND_CMD.SEND_CMD_INDUNLIST: AnsIndunList(); break;
			default: AnsOther(Cmd, Packet); break;
		}
	}

	protected static PACKET_HEADER Answer(EPAKCETCMD Cmd, short Rtn)
	{
		PACKET_HEADER Header = new PACKET_HEADER();
		Header.Cmd = (ushort)Cmd;
		Header.Rtn = Rtn;
		return Header;
	}

	// Copies, in the marshalled bytes, the fields of Src that Dest holds under the same name and
	// type, but not the header and not the record counts (*Num): the stand-in sends no records after
	// an answer. (Reflection on the boxed structs' 8-byte fields at 4-byte offsets faults on arm64.)
	static void CopyFields(Type SrcType, byte[] Src, Type DestType, byte[] Dest)
	{
		foreach (FieldInfo Field in DestType.GetFields())
		{
			FieldInfo From = SrcType.GetField(Field.Name);
			if (From == null || From.FieldType != Field.FieldType || FieldSize(From) != FieldSize(Field) || Field.Name == "Header" || Field.Name.EndsWith("Num")) continue;
			Buffer.BlockCopy(Src, (int)Marshal.OffsetOf(SrcType, Field.Name), Dest, (int)Marshal.OffsetOf(DestType, Field.Name), FieldSize(Field));
		}
	}

	static int FieldSize(FieldInfo Field)
	{
		if (Field.FieldType != typeof(string)) return Marshal.SizeOf(Field.FieldType);
		int CharSize = (Field.DeclaringType.StructLayoutAttribute.CharSet == CharSet.Unicode) ? 2 : 1;
		return Field.GetCustomAttribute<MarshalAsAttribute>().SizeConst * CharSize;
	}

	protected static T Copy<TSrc, T>(TSrc Src, T Dest)
	{
		byte[] Bytes = CPacket.PacketToBytes(Dest);
		CopyFields(typeof(TSrc), CPacket.PacketToBytes(Src), typeof(T), Bytes);
		return CPacket.BytesToStruct<T>(Bytes);
	}

	void AnsServerInfo(REQ_SERVERINFO Req)
	{
		bool bInsert;
		m_Account = CAccount.Get(Req.SId, Req.szUId, out bInsert);

		ANS_SERVERINFO Ans = new ANS_SERVERINFO();
		Ans.Header = Answer(EPAKCETCMD.ANS_SERVERINFO, 0);
		Ans.bInsert = (byte)(bInsert ? 1 : 0);
		Ans.szToken = Guid.NewGuid().ToString();
		Ans.ServerNum = 1;
		Ans.CharacterNum = (ushort)m_Account.m_Characters.Count;
		Ans.szKey = "no-key"; // the billing set-up's key field: a placeholder that is no key
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);

		// The client decodes a server name from Base64 of its UTF-16LE bytes.
		SERVER_STATEINFO Server = new SERVER_STATEINFO();
		Server.szName = Convert.ToBase64String(Encoding.Unicode.GetBytes(SERVER_NAME));
		Server.Attrib = (int)ESERVER_ATTRIB.SERVER_ATTRIB_FIELD;
		Server.Entropy = (int)ESERVER_ENTROPY.SERVER_ENTROPY_NORMAL;
		Server.GrpId = SERVER_GRPID;
		Server.Idx = SERVER_IDX;
		Writer.Write(Server);
		foreach (CCharacter Info in m_Account.m_Characters)
		{
			USER_CHARACTERINFO Character = Copy(Info.m_Info, new USER_CHARACTERINFO());
			Character.GrpId = SERVER_GRPID;
			Writer.Write(Character);
		}
		Send(Writer.Buff, Writer.Size);
	}

	// A server index sends the client on to the session server; index 0 (the queue button) keeps it here.
	void AnsEnterServer(REQ_ENTERSERVER Req)
	{
		ANS_ENTERSERVER Ans = new ANS_ENTERSERVER();
		Ans.Header = Answer(EPAKCETCMD.ANS_ENTERSERVER, 0);
		Ans.ServerIdx = Req.ServerIdx;
		Ans.PublicPort = (ushort)(Program.m_Port + 1);
		Ans.szPublicIp = "127.0.0.1";
		Send(Ans);
	}

	void AnsLogin(REQ_LOGIN Req)
	{
		bool bInsert;
		m_Account = CAccount.Get(Req.SId, Req.szUId, out bInsert);

		ANS_LOGIN Ans = new ANS_LOGIN();
		Ans.Header = Answer(EPAKCETCMD.ANS_LOGIN, 0);
		Ans.Idx = m_Account.m_Idx;
		Send(Ans);

		// The client takes the server's clock and answers ANS_SYNCTIME.
		REQ_SYNCTIME Sync = new REQ_SYNCTIME();
		Sync.Header = Answer(EPAKCETCMD.REQ_SYNCTIME, 0);
		Sync.SystemTime = (uint)Environment.TickCount64;
		Send(Sync);
	}

	void AnsInsertCharacter(REQ_INSERTCHARACTER Req)
	{
		// Name, race, class, gender, hair and face as asked; plain starting values for the rest.
		CHARACTER_INFO Info = Copy(Req, new CHARACTER_INFO());
		Info.Idx = CAccount.NewCharacterIdx();
		Info.Id = (uint)Info.Idx;
		Info.Lev = 1;
		Info.CurHp = Info.MaxHp = Info.CurMp = Info.MaxMp = Info.MaxExp = 100;
		Info.FieldId = TOWN_FIELD_ID;
		Info.MoveSpeed = 5f;
		Info.AttackSpeed = Info.Size = 1f;
		Info.DirY = 1f;
		CCharacter Character = new CCharacter();
		Character.m_Info = Info;
		Character.m_InvenMaxSize = INVEN_MAX_SIZE;
		foreach (MethodInfo Method in g_NewCharacter) Method.Invoke(this, new object[] { Character });
		m_Account.m_Characters.Add(Character);

		ANS_INSERTCHARACTER Ans = new ANS_INSERTCHARACTER();
		Ans.Header = Answer(EPAKCETCMD.ANS_CREATECHARACTER, 0);
		Ans.bFirst = (byte)(m_Account.m_Characters.Count == 1 ? 1 : 0);
		Send(Ans);
	}

	void AnsDeleteCharacter(REQ_DELETECHARACTER Req)
	{
		int Index = m_Account.Find(Req.Idx);
		if (Index >= 0) m_Account.m_Characters.RemoveAt(Index);

		ANS_DELETECHARACTER Ans = new ANS_DELETECHARACTER();
		Ans.Header = Answer(EPAKCETCMD.ANS_DELETECHARACTER, (short)(Index >= 0 ? 0 : EERROR_CODE.NOTFOUND_CHARACTERINFO));
		Send(Ans);
	}

	void AnsCharacterList()
	{
		ANS_SELECTCHARACTERLIST Ans = new ANS_SELECTCHARACTERLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_CHARACTERLIST, 0);
		Ans.CharacterNum = (ushort)m_Account.m_Characters.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (CCharacter Info in m_Account.m_Characters)
			Writer.Write(Copy(Info.m_Info, new CHARACTERLIST_INFO()));
		Send(Writer.Buff, Writer.Size);
	}

	// The character's info with the records the stand-in holds for it, in the order the client reads them.
	void AnsCharacterInfo(REQ_CHARACTERINFO Req)
	{
		int Index = m_Account.Find(Req.CharacterIdx);
		ANS_CHARACTERINFO Ans = new ANS_CHARACTERINFO();
		Ans.Header = Answer(EPAKCETCMD.ANS_CHARACTERINFO, (short)(Index >= 0 ? 0 : EERROR_CODE.NOTFOUND_CHARACTERINFO));
		if (Index < 0)
		{
			Send(Ans);
			return;
		}
		m_CharacterIdx = Req.CharacterIdx;
		if (g_Sessions.Contains(this) == false) g_Sessions.Add(this);
		CCharacter Character = m_Account.m_Characters[Index];
		Ans.CharacterInfo = Character.m_Info;
		Ans.InvenMaxSize = Character.m_InvenMaxSize;
		Ans.RestExp = Character.m_RestExp;
		Ans.SkillNum = (ushort)Character.m_Skills.Count;
		Ans.ItemNum = (ushort)Character.m_Items.Count;
		Ans.PointNum = (ushort)Character.m_Points.Count;
		Ans.PointChargeNum = (ushort)Character.m_PointCharges.Count;
		Ans.BootyNum = (ushort)Character.m_Booties.Count;
		Ans.QuickSlotNum = (ushort)Character.m_QuickSlots.Count;
		Ans.bWingInfo = (byte)Character.m_Wings.Count;
		Ans.bGuildInfo = (byte)Character.m_GuildInfo.Count;
		Ans.PetNum = (ushort)Character.m_Pets.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Character.m_Skills.ForEach(Writer.Write);
		Character.m_Items.ForEach(Writer.Write);
		Character.m_Points.ForEach(Writer.Write);
		Character.m_PointCharges.ForEach(Writer.Write);
		Character.m_Booties.ForEach(Writer.Write);
		Character.m_QuickSlots.ForEach(Writer.Write);
		Character.m_Wings.ForEach(Writer.Write);
		Character.m_GuildInfo.ForEach(Writer.Write);
		Character.m_Pets.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// The character enters its own field at its own place.
	void AnsEnterMap()
	{
		CCharacter Character = m_Character;
		ANS_ENTERMAP Ans = (Character != null) ? Copy(Character.m_Info, new ANS_ENTERMAP()) : new ANS_ENTERMAP();
		Ans.Header = Answer(EPAKCETCMD.ANS_ENTERMAP, (short)(Character != null ? 0 : EERROR_CODE.NOTFOUND_CHARACTERINFO));
		Send(Ans);
		if (Character != null)
			foreach (MethodInfo Method in g_AfterEnterMap) Method.Invoke(this, new object[0]);
	}

	// No dungeons; the list holds until the daily reset at midnight (an answer of 0 left would ask again at once).
	void AnsIndunList()
	{
		ANS_INDUNLIST Ans = new ANS_INDUNLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_INDUNLIST, 0);
		Ans.LeftInitTime = (uint)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		Send(Ans);
	}

	// Any other request: its answer (request | 0x8000) with Rtn 0 and the request's matching fields.
	// The structs are found by the names in PacketCmd.cs: REQ_ by the ESEND_CMD name or else by the
	// answer's name, ANS_ by the EPAKCETCMD name or else by the request struct's name.
	protected void AnsOther(ushort Cmd, byte[] Packet)
	{
		string SendName = ((ESEND_CMD)Cmd).ToString().Replace("SEND_CMD_", "");
		string AnsName = ((EPAKCETCMD)(Cmd | 0x8000)).ToString().Replace("ANS_", "");
		Type ReqType = FindStruct("REQ_" + SendName, "REQ_" + AnsName);
		Type AnsType = FindStruct("ANS_" + AnsName, (ReqType != null) ? "ANS_" + ReqType.Name.Substring(4) : null);

		byte[] Ans = new byte[Marshal.SizeOf(AnsType ?? typeof(PACKET_HEADER))];
		if (AnsType != null && ReqType != null) CopyFields(ReqType, Packet, AnsType, Ans);
		byte[] Header = CPacket.PacketToBytes(Answer((EPAKCETCMD)(Cmd | 0x8000), 0));
		Buffer.BlockCopy(Header, 0, Ans, 0, Header.Length);
		Send(Ans, Ans.Length);
	}

	static Type FindStruct(params string[] Names)
	{
		Type Found = null;
		foreach (string Name in Names)
			if (Name != null && Found == null) g_Structs.TryGetValue(Name.Replace("_", ""), out Found);
		return Found;
	}
}
