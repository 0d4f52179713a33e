/*
 * Client-side network session for the game: it turns gameplay actions into fixed-layout request
 * structs, serializes them with CPacket.PacketToBytes or CPacketWriter, and sends them through the
 * CSocket base. Incoming data goes the other way: it is decompressed with Compression.CLHA and
 * handed to Global.RecvParser. Two gates control outgoing traffic. m_NetSendLock blocks every Send
 * until ClearNetLock(false) lowers it, and the m_NetLock bit mask records which kinds of request
 * are still awaiting a server reply. Item pickups are not sent directly; they are queued and
 * released one per Update call, and only while no lock bit is set. Reconnect, Delete and a
 * successful logout raise the send gate again, and connect and disconnect events are pushed into
 * the receive parser as synthetic headers so game code handles them like server packets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using NetWork.Tcp;

using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Derives from CSocket and overrides its Send, Reconnect and Delete plus the OnConnect, OnClose,
/// OnRecv and OnSend callbacks. Every public Req or Ans method builds exactly one request and
/// returns whatever Send returns. A false result therefore means Send refused the data, which
/// happens at least whenever m_NetSendLock is set.
/// </summary>
public class CNetworkManager : CSocket
{
	/// <summary>
	/// Bit mask of ENET_LOCK flags. Each request that expects a reply ORs its flag in, and flags
	/// are removed one at a time with NetUnLock or all at once with ClearNetLock. For example,
	/// after ReqEquipItem and ReqPostCount both the ITEM and MAIL bits are set, and IsNetLock()
	/// stays true until both have been cleared.
	/// </summary>
	protected uint						m_NetLock;
	/// <summary>
	/// Plain flag exposed through OverlapLogin; nothing in this class reads or changes it except
	/// that property.
	/// </summary>
	private bool						m_IsOverlapLogin		= false;
	/// <summary>
	/// Which server the session is talking to. ReqServerInfo sets it to ENTRY and ReqLogin sets it
	/// to SESSION; otherwise it changes only through the ServerType property.
	/// </summary>
	protected	PacketDataDef.ESERVER_TYPE	m_ServerType	= PacketDataDef.ESERVER_TYPE.SERVER_TYPE_UNKNOWN;
	/// <summary>
	/// Attempt counter behind RetryConnect. It grows on every read of the property and goes back to
	/// zero only when false is assigned.
	/// </summary>
	private		int							m_RetryConnectCnt;
	/// <summary>
	/// Queue of boxed request structs waiting for SendPacketList. Only ReqPickItem adds to it,
	/// while ClearNetLock and the map-move requests empty it, dropping any pickups not yet sent.
	/// </summary>
	protected	List<object>				m_SendPacketList = new List<object>();
	/// <summary>
	/// Master send gate, true from construction, so every Send fails until ClearNetLock(false)
	/// runs. Reconnect, Delete and a successful ReqLogout set it back to true, and OnClose checks
	/// it to decide whether to report a disconnect.
	/// </summary>
	protected	bool						m_NetSendLock = true;

	// =======================================================
	// Get Set		
	// =======================================================
	public	PacketDataDef.ESERVER_TYPE	ServerType
	{
		get{ return m_ServerType;	}
		set{ m_ServerType = value;	}
	}

	public bool OverlapLogin
	{
		get{ return m_IsOverlapLogin; }
		set{ m_IsOverlapLogin = value; }
	}

	public	bool			RetryConnect
	{
		get
		{
			// Reading this property has a side effect: each read counts one more attempt before
			// the comparison. With GetIPAndPortCnt() returning 3 and the counter at zero, three
			// reads see counts 1, 2 and 3 and return true, true, false.
			m_RetryConnectCnt++;
			if (m_RetryConnectCnt >= Global.GameMgr.GetIPAndPortCnt())
			{
				return false;
			}

			return true;
		}
		// Assigning false resets the counter to zero. Assigning true is ignored, so it can neither
		// skip nor add attempts.
		set{ if (value == false) m_RetryConnectCnt = 0; }
	}
	// =======================================================
	// Public	
	// =======================================================
	// Update
	public void Update()
	{
		// Meant to run once per frame. Each call releases at most one queued pickup, so three
		// queued pickups need at least three calls, and more if lock bits are set in between.
		SendPacketList();
	}
	
	// Callback
	protected override bool OnSend(int DataSize)
	{		
		// Accepts every send completion without looking at DataSize.
		return true;
	}
	
	// Send
	public override bool Send(byte[] Data, int DataSize)
	{
		// The request methods call Send with two arguments, which resolves here, so while
		// m_NetSendLock is true the packet is dropped and false is returned without reaching the
		// socket.
		if (m_NetSendLock == true) return false;
		// With the gate open, the data goes straight to CSocket.Send and its result is passed back
		// unchanged.
		return base.Send(Data, DataSize);
	}

	public bool Send(byte[] Data, int DataSize, bool bNoLock )
	{
		// Lets a caller push a packet through while the send gate is up by passing bNoLock true.
		// With bNoLock false it behaves exactly like the two-argument Send.
		if ((m_NetSendLock == true) && (bNoLock != true)) return false;
		return base.Send(Data, DataSize);
	}

	public	bool	Reconnect()
	{
		// Reconnects to the Port and Ip currently held by the base socket. ClearNetLock(true) runs
		// first, so the lock mask and pickup queue are reset and further sends are blocked. Next,
		// packets already queued in the receive parser are discarded, and only then is the old
		// socket closed. Because the gate is already up, OnClose posts no disconnect notice if the
		// close triggers it.
		ClearNetLock(true);
		Global.RecvParser.ClearPacket();
		base.Close();
		return base.Reconnect( Port, Ip );
	}
	
	public	override	bool Reconnect( ushort Port, string Ip )
	{
		// Same teardown as the parameterless Reconnect, but with an explicit endpoint. After
		// either overload, sending stays blocked until ClearNetLock(false) is called.
		ClearNetLock(true);
		Global.RecvParser.ClearPacket();
		base.Close();
		return base.Reconnect(Port, Ip);
	}
	// Delete
	public override void Delete()
	{
		// Final teardown in the same order as Reconnect: reset send state, drop queued incoming
		// packets, close, then release the base socket with base.Delete.
		ClearNetLock(true); 
		Global.RecvParser.ClearPacket();
		base.Close();
		base.Delete();
	}
		
	protected override void OnConnect(bool bConnected)
	{	
		// Turns the connect result into a fake received packet, so game code learns about it
		// through Global.RecvParser like any server reply. Cmd is RECV_CMD_CONNECT, and Rtn
		// carries either the connected or the connect-failed result code, chosen from bConnected.
		PacketDef.USERPACKET_HEADER UserHeader = new PacketDef.USERPACKET_HEADER();
		UserHeader.Cmd	= (ushort)ERECV_CMD.RECV_CMD_CONNECT;
		UserHeader.Rtn  = (bConnected == true ) ? (short)PACKET_RESULT.RESULT_SOCKET_CONNECTED : (short)PACKET_RESULT.RESULT_SOCKET_CONNECT_FAILED;
		
		// The serialized header is copied into a pooled CBuffer of exactly its length because
		// AddPacket takes a CBuffer rather than a byte array.
		byte[] HeadBuf					  = CPacket.PacketToBytes<PacketDef.USERPACKET_HEADER>(UserHeader);		
		NetWork.Tcp.CBuffer Alloc  	  = CBufferPool.g_Instance.Alloc(HeadBuf.Length);
		System.Array.Copy(HeadBuf, Alloc.Buff, HeadBuf.Length);
		// Handed to the same Global.RecvParser that receives the decompressed server data in
		// OnRecv.
		Global.RecvParser.AddPacket(Alloc);
	}
	
	protected override void OnClose()
	{
		// No disconnect notice is queued while the send gate is up. That covers closes following
		// Reconnect, Delete or a successful logout, and connections still in the initial locked
		// state.
		if (m_NetSendLock == true) return;
	
		// Unlike OnConnect, this uses the plain PACKET_HEADER with only Cmd set, so the disconnect
		// notice carries no explicit result code.
		PacketDef.PACKET_HEADER Header = new PacketDef.PACKET_HEADER();
		Header.Cmd					   = (ushort)ERECV_CMD.RECV_CMD_DISCONNECT;
		
		byte[] HeadBuf					  = CPacket.PacketToBytes<PacketDef.PACKET_HEADER>(Header);		
		NetWork.Tcp.CBuffer Alloc  	  = CBufferPool.g_Instance.Alloc(HeadBuf.Length);
		System.Array.Copy(HeadBuf, Alloc.Buff, HeadBuf.Length);
		Global.RecvParser.AddPacket(Alloc);		
	}

	protected override bool OnRecv(byte[] Data , int DataSize )
	{
        // Starts from a zero-sized pooled buffer. The first Uncompress call's return value is
        // ignored; it is used to fill uncompress_leng. Expand then grows the buffer to that size,
        // and the second call writes the decompressed bytes.
        NetWork.Tcp.CBuffer Buf = CBufferPool.g_Instance.Alloc(0);
        int uncompress_leng = 0;
        Compression.CLHA.Uncompress(Data, DataSize, Buf.Buff, ref uncompress_leng);
		Buf.Expand(uncompress_leng);
		// Only when the second decompression succeeds is the buffer queued for the parser and true
		// returned. On failure nothing is queued and false goes back to the socket layer.
		if( Compression.CLHA.Uncompress(Data, DataSize, Buf.Buff, ref uncompress_leng) == true)
		{					
			Global.RecvParser.AddPacket(Buf);
          
			return true;
		}
		
		return false;
	}

    /// <summary>
    /// The Conditional attribute removes every call to this empty method unless the UNITY_EDITOR
    /// symbol is defined, so calls to it cost nothing outside the editor.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
	void DisplayPacket(string MethodName, string Value)
	{
	}

	// =======================================================
	// 전송 Lock/UnLock 처리	
	// =======================================================	
	public void NetLock(ENET_LOCK Type)
	{
		// ORs in the flag's bits without touching the others; setting a flag that is already set
		// changes nothing.
		m_NetLock |= (uint)Type;
	}
	public void NetUnLock(ENET_LOCK Type)
	{
		// Clears only the given flag's bits; clearing a flag that is not set has no effect.
		m_NetLock &= ~(uint)Type;
	}
	//--------------------------------------------------------
	public bool IsNetLock()
	{
		// True when any bit at all is set. SendPacketList uses this form, so a pending reply of
		// any kind holds back queued pickups.
		return ((m_NetLock == 0) ? false : true);
	}
	public bool IsNetLock(ENET_LOCK Type)
	{
		// True when the two masks share at least one bit. If Type combined several flags, a single
		// matching bit would be enough.
		return (((m_NetLock & (uint)Type) != 0 ) ? true : false);
	}
	//--------------------------------------------------------
	public void ClearNetLock(bool bSendLock)
	{
		// Resets all three pieces of send state together: every lock bit, the send gate (true
		// blocks sending, false opens it) and the pending pickup queue.
		m_NetLock = 0;
		m_NetSendLock = bSendLock;
		m_SendPacketList.Clear();
	}
	
	// =======================================================
	// 계정 비밀번호 인코딩
	// =======================================================	
	public string GetPwd(string Id)
	{
		// Returns the lowercase hexadecimal MD5 digest of Id, always 32 characters long. The input
		// bytes come from Encoding.Default, which depends on the runtime, so an id containing
		// non-ASCII characters can produce different digests on different platforms.
		using (var md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash( Encoding.Default.GetBytes(Id) );
			
			StringBuilder Builder = new StringBuilder();
			
			for(int i = 0; i < hash.Length; i++)
			{
				// The x2 format writes each byte as two lowercase hex digits with a leading zero,
				// so 0x0A becomes 0a and the length stays fixed at two characters per byte.
				Builder.Append(hash[i].ToString("x2"));
			}
			return Builder.ToString();
		}
	}
		
	// =======================================================
	// 접속 정보	
	// =======================================================	
	public bool ReqServerInfo( EACCOUNT_TYPE type, string Id ) 
	{
		// Marks the session as talking to the entry server before the request goes out, so the
		// change holds even when Send then returns false.
		m_ServerType = PacketDataDef.ESERVER_TYPE.SERVER_TYPE_ENTRY;
		
		PacketDef.REQ_SERVERINFO Packet = new PacketDef.REQ_SERVERINFO();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_SERVER_INFO;
		// The account type enum is sent as its ushort value.
		Packet.SId		  = (ushort)type;
		Packet.szUId	  = Id;
		// The password field is derived from the id itself through GetPwd; the caller supplies no
		// separate secret.
		Packet.szPwd	  = GetPwd(Id);
			
		byte[] Buf	  = CPacket.PacketToBytes<PacketDef.REQ_SERVERINFO>(Packet);
		return Send( Buf, Buf.Length );		
	}
	
	// =======================================================
	// 접속 세션 Entry 해서 세션 서버로 로그인	
	// =======================================================	
	public bool ReqEnterServer( ulong ServerIdx )
	{
		// Carries only the chosen server index and, unlike ReqServerInfo and ReqLogin, leaves
		// m_ServerType unchanged.
		PacketDef.REQ_ENTERSERVER Packet = new PacketDef.REQ_ENTERSERVER();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_ENTERSERVER;
		Packet.ServerIdx	= ServerIdx;
		
		byte[] Buf	  = CPacket.PacketToBytes<PacketDef.REQ_ENTERSERVER>(Packet);
		return Send( Buf, Buf.Length );		
	}
	
	// =======================================================
	// 계정 로그인
	// =======================================================	
	public bool ReqLogin(EACCOUNT_TYPE type, string Id, PacketDataDef.USER_PROFILE? user, PacketDataDef.USER_PUSHINFO? push) 
	{
		// Sets the LOGIN bit and switches m_ServerType to SESSION before the packet is built, so
		// both hold even when Send fails.
		NetLock( ENET_LOCK.LOGIN );		
		m_ServerType = PacketDataDef.ESERVER_TYPE.SERVER_TYPE_SESSION;
			
		PacketDef.REQ_LOGIN Packet = new PacketDef.REQ_LOGIN();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_LOGIN;
		Packet.SId		  = (ushort)type;
		Packet.szUId	  = Id;
		Packet.szToken		= Global.GameMgr.m_Token;		
		// The login is variable length: the fixed REQ_LOGIN struct comes first, then the optional
		// profile and push-info structs. The two byte flags in the fixed part tell the receiver
		// which of those follow.
		CPacketWriter Writer = new CPacketWriter();
		
		if (user.HasValue == true)
		{
			Packet.bUserProfile = (byte)1;			
		}
		else
		{
			Packet.bUserProfile = (byte)0;
		}

		if (push.HasValue == true)
		{
			// Push info counts only when its szRegId is non-empty. A present value with an empty
			// id is treated as absent, both in this flag and in the write below, so flag and
			// payload always agree.
			if (push.Value.szRegId.Length > 0)
				Packet.bUserPushInfo = (byte)1;
			else
				Packet.bUserPushInfo = (byte)0;
		}
		else
		{
			Packet.bUserPushInfo = (byte)0;
		}

		// The fixed part is written first because its flags describe the optional structs that
		// follow; profile always precedes push info.
		Writer.Write( Packet );
		
		if(user.HasValue == true)
		{
			Writer.Write( user.Value);
		}

		if (push.HasValue == true)
		{
			if (push.Value.szRegId.Length > 0)
				Writer.Write(push.Value);			
		}

		return Send (Writer.Buff, Writer.Size);
	}
	
	// =======================================================
	// 계정 로그아웃
	// =======================================================	
	public bool ReqLogout() 
	{
		// Carries only the header; the interesting part is what happens after a successful send.
		PacketDef.REQ_LOGOUT Packet = new PacketDef.REQ_LOGOUT();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_LOGOUT;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_LOGOUT>(Packet);
		bool bResult = Send( Buf, Buf.Length );
		
		// The gate is raised only after a successful send, so nothing more can be sent after the
		// logout, and a close that follows produces no disconnect notice in OnClose.
		if (bResult == true)
			m_NetSendLock = true;
		
		return bResult;
	}
	
	// =======================================================
	// 계정 서비스 사이트 변경(퀵-> 페북,구글,트위터 계정)
	// =======================================================		
	public bool ReqChangeUserSite(EACCOUNT_TYPE OldType, string GuestID, EACCOUNT_TYPE type, string AccountID) 
	{
		// Sends both the old and the new account identity, each with a password field derived from
		// its own id by GetPwd.
		PacketDef.REQ_CHANGEUSERSITE Packet = new PacketDef.REQ_CHANGEUSERSITE();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_CHANGEUSERSITE;
		Packet.OldSId	  = (ushort)OldType;
		Packet.szOldUId	  = GuestID;
		Packet.szOldPwd	  = GetPwd(GuestID);
		Packet.SId		  = (ushort)type;
		Packet.szUId	  = AccountID;
		Packet.szPwd	  = GetPwd(AccountID);
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHANGEUSERSITE>(Packet);
		return Send( Buf, Buf.Length );		
	}
	
	// =======================================================
	// 사이트 계정 삭제		
	// =======================================================		
	public bool ReqDeleteUser(string AccountID) 
	{
		// Only the GetPwd digest of AccountID goes into the packet; the id itself is not sent.
		PacketDef.REQ_DELETEUSER Packet = new PacketDef.REQ_DELETEUSER();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_DELECTEUSER;
		Packet.szPwd	  = GetPwd(AccountID);
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_DELETEUSER>(Packet);
		return Send( Buf, Buf.Length );		
	}

	// =======================================================
	// 계정 푸시 등록&해제
	// =======================================================
	public bool ReqUpdateUserPush(PacketDataDef.USER_PUSHINFO? PushInfo, byte bActive)
	{
		// PushInfo.Value throws InvalidOperationException when PushInfo holds no value, so callers
		// must always pass one despite the nullable type.
		PacketDef.REQ_UPDATEUSERPUSH Packet = new PacketDef.REQ_UPDATEUSERPUSH();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_UPDATEUSERPUSH;
		Packet.PushInfo = PushInfo.Value;
		Packet.bActive = bActive;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_UPDATEUSERPUSH>(Packet);
		return Send(Buf, Buf.Length);
	}
	
	// =======================================================
	// 캐릭 생성
	// =======================================================	
	public bool ReqCreateCharacter( string Name, ushort Race, ushort Class, byte Gender, ushort Hair, ushort Face)
	{
		// Values are copied as given; no length or range check on Name or the appearance ids
		// happens here, and no lock bit is set.
		PacketDef.REQ_INSERTCHARACTER Packet = new PacketDef.REQ_INSERTCHARACTER();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_INSERTCHARACTER;
		Packet.szName		= Name;
		Packet.Race			= Race;
		Packet.Class		= Class;
		Packet.Gender		= Gender;
		Packet.Hair			= Hair;
		Packet.Face			= Face;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INSERTCHARACTER>(Packet);
		return Send( Buf, Buf.Length );				
	}

	// =======================================================
	// 캐릭 삭제
	// =======================================================	
	public bool ReqDeleteCharacter( ulong Idx)
	{
		PacketDef.REQ_DELETECHARACTER Packet = new PacketDef.REQ_DELETECHARACTER();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_DELECTECHARACTER;
		Packet.Idx			= Idx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_DELETECHARACTER>(Packet);
		return Send( Buf, Buf.Length );						
	}
	
	// =======================================================		
	// 캐릭 리스트	
	// =======================================================		
	public bool ReqCharacterList(byte bList)
	{
		PacketDef.REQ_SELECTCHARACTERLIST Packet = new PacketDef.REQ_SELECTCHARACTERLIST();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_SELECTCHARACTERLIST;
			
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_SELECTCHARACTERLIST>(Packet);
		return Send( Buf, Buf.Length );				
	}

	// =======================================================	
	// 캐릭 정보 요청
	// =======================================================	
	public bool ReqCharacterInfo( ulong CharacterIdx)
	{
		// Sets no lock bit, so the reply does not hold back queued pickups.
		PacketDef.REQ_CHARACTERINFO Packet = new PacketDef.REQ_CHARACTERINFO();
		Packet.Header.Cmd	  = (ushort)ESEND_CMD.SEND_CMD_CHARACTERINFO;
		Packet.CharacterIdx   = CharacterIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHARACTERINFO>(Packet);
		return Send( Buf, Buf.Length );						
	}
	
	// =======================================================	
	// 캐릭터 옵션 요청
	// =======================================================	
	public bool ReqUpdateCharacterOption(ushort Options)
	{
		PacketDef.REQ_UPDATECHARACTEROPTION Packet = new PacketDef.REQ_UPDATECHARACTEROPTION();
		Packet.Header.Cmd	  = (ushort)ESEND_CMD.SEND_CMD_UPDATECHARACTEROPTION;
		Packet.Options		  = Options;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_UPDATECHARACTEROPTION>(Packet);
		return Send( Buf, Buf.Length );								
	}
	
	// =======================================================	
	// 캐릭터 경험치 휴식 구입
	// =======================================================	
	public bool ReqCharacterRestExp(ushort PriceId)
	{
		// PriceId selects what is bought; like the other character requests here, no lock bit is
		// set.
		PacketDef.REQ_CHARACTERRESTEXP Packet = new PacketDef.REQ_CHARACTERRESTEXP();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_CHARACTERRESTEXP;
		Packet.PriceId		= PriceId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHARACTERRESTEXP>(Packet);
		return Send( Buf, Buf.Length );												
	}	
	
	// =======================================================	
	// 맵 진입 요청
	// 	현재 캐릭터가 인던에 있을 경우 이 패킷만 서버로 보냄
	// 	그럼 서버에서 이동
	// =======================================================	
	public bool ReqEnterMap(uint Token, ushort FieldId)
	{
		// Drop items known to the item manager are cleared before the request is built, so they
		// are gone even if Send then fails.
		Global.ItemMgr.ClearDropItem();
		
		PacketDef.REQ_ENTERMAP Packet = new PacketDef.REQ_ENTERMAP();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_ENTERMAP;
		Packet.Token 	= Token;
		Packet.FieldId	= FieldId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ENTERMAP>(Packet);
		return Send( Buf, Buf.Length );												
	}	

	// =======================================================	
	// 맵 종료 요청
	// =======================================================	
	public bool ReqExitMap()
	{	
		// Header-only request with no lock bit.
		PacketDef.REQ_EXITMAP Packet = new PacketDef.REQ_EXITMAP();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_EXITMAP;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_EXITMAP>(Packet);
		return Send( Buf, Buf.Length );													
	}	
	
	// =======================================================	
	// 케릭터 이동 요청	
	// =======================================================	
	public bool ReqMoveCharacter( float PosX, float PosY, float DestPosX, float DestPosY, int CellIdx)
	{
		// Sends both the current position and the destination plus a cell index. No lock bit is
		// set, so movement never blocks other requests or queued pickups.
		PacketDef.REQ_MOVECHARACTER Packet = new PacketDef.REQ_MOVECHARACTER();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_MOVECHARACTER;
		Packet.PosX			= PosX;
		Packet.PosY			= PosY;
		Packet.DestPosX		= DestPosX;
		Packet.DestPosY		= DestPosY;
		Packet.CellIdx		= CellIdx;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_MOVECHARACTER>(Packet);
		return Send( Buf, Buf.Length );															
	}
	
	// =======================================================	
	// 펫 이동 요청	
	// =======================================================	
	public bool ReqMovePet( uint Id, float PosX, float PosY, float DestPosX, float DestPosY, int CellIdx)
	{
		// Same layout as character movement, with the pet's Id placed in front.
		PacketDef.REQ_MOVEPET Packet = new PacketDef.REQ_MOVEPET();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_MOVEPET;
		Packet.Id			= Id;
		Packet.PosX			= PosX;
		Packet.PosY			= PosY;
		Packet.DestPosX		= DestPosX;
		Packet.DestPosY		= DestPosY;
		Packet.CellIdx		= CellIdx;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_MOVEPET>(Packet);
		return Send( Buf, Buf.Length );																
	}
	
	// =======================================================	
	// 스킬 사용
	// =======================================================	
	public bool ReqUseSkill( ushort SkillId, uint TargetId, byte TargetType)
	{		
		// Position and cell come from the hero's path finder rather than from the caller. Elements
		// 0 and 2 of the returned move position fill PosX and PosY, and CellIdx is -1 when there
		// is no current move cell.
		PacketDef.REQ_CHARACTERUSESKILL Packet = new PacketDef.REQ_CHARACTERUSESKILL();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_CHARACTERUSESKILL;			
		Packet.SkillId		= SkillId;
		Packet.PosX			= Global.HERO.Unit.GetPathFinderMovePos()[ 0 ];
		Packet.PosY			= Global.HERO.Unit.GetPathFinderMovePos()[ 2 ];
		Packet.CellIdx		= (Global.HERO.Unit.GetPathFinderMoveCell() != null) ? Global.HERO.Unit.GetPathFinderMoveCell().Index() : -1;
		// TargetNum is fixed at 1 to match the single TARGET_INFO written after the header.
		// Sending more targets would need this count raised and each extra target written.
		Packet.TargetNum	= 1;
		
		PacketDataDef.TARGET_INFO Target = new PacketDataDef.TARGET_INFO();
		Target.Id	= TargetId;
		Target.Type	= TargetType;
		
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Packet);
		Writer.Write(Target);
		
		return Send( Writer.Buff, Writer.Size );																		
	}
	
	// =======================================================	
	// 맵 이동 요청
	// =======================================================	
	public bool ReqMoveMap( uint NpcId , ushort PortalId )
	{
		// Queued pickups are discarded before the map change is requested, so none of them can be
		// released afterwards.
		m_SendPacketList.Clear();
		
		PacketDef.REQ_MOVEMAP Packet = new PacketDef.REQ_MOVEMAP();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_MOVEMAP;
		Packet.NpcId		= NpcId;
		Packet.PortalId		= PortalId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_MOVEMAP>(Packet);
		return Send( Buf, Buf.Length );																						
	}		
	
	// =======================================================	
	// 월드맵 이동 요청
	// =======================================================	
	public bool ReqMoveWorldMap( ushort FieldId)
	{
		// Discards queued pickups like the other map moves. This overload leaves Npc at its
		// default and sends position 0, 0.
		m_SendPacketList.Clear();
		
		PacketDef.REQ_MOVEWORLDMAP Packet = new PacketDef.REQ_MOVEWORLDMAP();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_MOVEWORLDMAP;
		Packet.FieldId		= FieldId;
		Packet.PosX			= 0;
		Packet.PosY			= 0;
			
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_MOVEWORLDMAP>(Packet);
		return Send( Buf, Buf.Length );																						
	}	

	public bool ReqMoveWorldMap(ushort FieldId, ushort Npc, float PosX, float PosY)
	{
		// Same as the single-argument overload, but with an explicit Npc and start position.
		m_SendPacketList.Clear();

		PacketDef.REQ_MOVEWORLDMAP Packet = new PacketDef.REQ_MOVEWORLDMAP();
		Packet.Header.Cmd = (ushort)ESEND_CMD.SEND_CMD_MOVEWORLDMAP;
		Packet.FieldId = FieldId;
		Packet.Npc = Npc;
		Packet.PosX = PosX;
		Packet.PosY = PosY;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_MOVEWORLDMAP>(Packet);
		return Send(Buf, Buf.Length);
	}

	// =======================================================	
	// 아이템 착용
	// =======================================================	
	public bool ReqEquipItem( ushort EquipPos ,  ushort InvenPos)
	{
		// Every item operation sets the ITEM bit before sending. The bit stays set even if Send
		// returns false and is removed only by NetUnLock or ClearNetLock, so queued pickups wait
		// until then.
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_EQUIPITEM Packet = new PacketDef.REQ_EQUIPITEM();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_EQUIPITEM;
		Packet.EquipPos		= EquipPos;
		Packet.InvenPos		= InvenPos;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_EQUIPITEM>(Packet);
		return Send( Buf, Buf.Length );																								
	}
	
	// =======================================================	
	// 아이템 사용
	// =======================================================	
	public bool ReqUseItem( ushort InvenPos)
	{
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_USEITEM Packet = new PacketDef.REQ_USEITEM();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_USEITEM;
		Packet.InvenPos		= InvenPos;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_USEITEM>(Packet);
		return Send( Buf, Buf.Length );																												
	}
	
	// =======================================================	
	// 아이템 제거
	// =======================================================	
	public bool ReqRemoveItem( ushort InvenPos)
	{
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_REMOVEITEM Packet = new PacketDef.REQ_REMOVEITEM();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_REMOVEITEM;
		Packet.InvenPos		= InvenPos;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_REMOVEITEM>(Packet);
		return Send( Buf, Buf.Length );																														
	}
	
	// =======================================================	
	// 강화
	// =======================================================	
	public bool ReqEnhanceItem(ushort InvenPos, ushort EnhanceAidPos)
	{
		// EnhanceAidPos is the inventory slot of the supporting item, sent next to the target
		// slot.
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_ENHANCEITEM Packet = new PacketDef.REQ_ENHANCEITEM();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_ENHANCEITEM;
		Packet.InvenPos		= InvenPos;
		Packet.EnhanceAidPos= EnhanceAidPos;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ENHANCEITEM>(Packet);
		return Send( Buf, Buf.Length );																																
	}
	
	// =======================================================
	// 재련
	// =======================================================
	public bool ReqReforgeItem(ushort InvenPos, List<short> ItemPosList)
	{
		// The header carries ItemPosNum, and one short per material position follows. The count is
		// the list length cast to ushort, and ItemPosList must not be null, since Count is read
		// directly.
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_REFORGEITEM Packet = new PacketDef.REQ_REFORGEITEM();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_REFORGEITEM;
		Packet.InvenPos		= InvenPos;
		Packet.ItemPosNum	= (ushort)ItemPosList.Count;
				
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Packet);
		
		for(int i=0; i<ItemPosList.Count; ++i)		
		Writer.Write(ItemPosList[i]);

		return Send( Writer.Buff, Writer.Size );																																		
	}
	
	
	// =======================================================
	// 제작
	// =======================================================
	public bool ReqCraftItem(ushort InvenPos, ushort MatInvenPos, ushort OptionPos)
	{
		// Three inventory-related positions go out in one fixed struct; the ITEM bit is set as for
		// every item operation.
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_CRAFTITEM Packet = new PacketDef.REQ_CRAFTITEM();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_CRAFTITEM;
		Packet.InvenPos		= InvenPos;
		Packet.MatInvenPos	= MatInvenPos;
		Packet.OptionPos	= OptionPos;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CRAFTITEM>(Packet);
		return Send( Buf, Buf.Length );																																				
	}
	
	// =======================================================	
	// 연마
	// =======================================================	
	public bool ReqPolishingItem(ushort InvenPos)
	{
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_POLISHINGITEM Packet = new PacketDef.REQ_POLISHINGITEM();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_POLISHINGITEM;
		Packet.InvenPos		= InvenPos;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_POLISHINGITEM>(Packet);
		return Send( Buf, Buf.Length );																																						
	}
	
	// =======================================================	
	// 재료아이템 변환
	// =======================================================
	public bool ReqMakingItem(ushort MakingId)
	{
		// Identified by MakingId alone, without an inventory slot; still sets the ITEM bit.
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_MAKINGITEM Packet = new PacketDef.REQ_MAKINGITEM();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_MAKINGITEM;
		Packet.MakingId		= MakingId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_MAKINGITEM>(Packet);
		return Send( Buf, Buf.Length );																																								
	}
	
	// =======================================================
	// 분해
	// =======================================================
	public bool ReqDecomposeItem( List<ushort> ItemPosList)
	{
		// Null or empty lists are rejected before any lock bit is set, so nothing is left locked
		// when there is nothing to send.
		if (ItemPosList == null ) return false;
		if (ItemPosList.Count == 0 ) return false;
		
		NetLock( ENET_LOCK.ITEM );				
		PacketDef.REQ_DECOMPOSEITEM Packet = new PacketDef.REQ_DECOMPOSEITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_DECOMPOSEITEM;
		// InvenPosNum tells the receiver how many ushort positions follow the header. A list of
		// three positions produces the header plus three ushort writes.
		Packet.InvenPosNum		= (ushort)ItemPosList.Count;
				
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Packet);
		
		for(int i=0; i<ItemPosList.Count; ++i)		
		Writer.Write(ItemPosList[i]);

		return Send( Writer.Buff, Writer.Size );																																										
	}
	
	// =======================================================
	// 아이템 제조 교환
	// =======================================================
	public bool ReqAlchemyItem(ushort ItemId, ushort Count)
	{
		// ItemId and Count describe the exchange; the ITEM bit is set as for other inventory
		// changes.
		NetLock( ENET_LOCK.ITEM );				
		PacketDef.REQ_ALCHEMYITEM Packet = new PacketDef.REQ_ALCHEMYITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_ALCHEMYITEM;
		Packet.ItemId			= ItemId;
		Packet.Count			= Count;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ALCHEMYITEM>(Packet);
		return Send( Buf, Buf.Length );																																										
	}
	
	// =======================================================
	//	하강
	// =======================================================
	public bool ReqDescentItem( ushort InvenPos , ushort MatInvenPos)
	{
		NetLock( ENET_LOCK.ITEM );				
		PacketDef.REQ_DESCENTITEM Packet = new PacketDef.REQ_DESCENTITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_DESCENTITEM;
		Packet.InvenPos			= InvenPos;
		Packet.MatInvenPos		= MatInvenPos;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_DESCENTITEM>(Packet);
		return Send( Buf, Buf.Length );																																													
	}
	
	// =======================================================	
	// 친밀도 관련
	// =======================================================	
	public bool ReqNpcTalk(uint NpcId)
	{
		// NPC interaction requests share the NPC bit, so a talk, friendship or shop request in
		// flight holds back queued pickups until that bit is cleared.
		NetLock ( ENET_LOCK.NPC);
		PacketDef.REQ_NPCTALK Packet = new PacketDef.REQ_NPCTALK();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_NPCTALK;			
		Packet.NpcId			= NpcId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_NPCTALK>(Packet);
		return Send( Buf, Buf.Length );																																																
	}	

	// =======================================================	
	public bool ReqNpcFriendship(uint NpcId)
	{
		NetLock ( ENET_LOCK.NPC);
		PacketDef.REQ_NPCFRIENDSHIP Packet = new PacketDef.REQ_NPCFRIENDSHIP();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_NPCFRIENDSHIP;			
		Packet.NpcId			= NpcId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_NPCFRIENDSHIP>(Packet);
		return Send( Buf, Buf.Length );																																																

	}
	
	// =======================================================
	public bool ReqNpcFriendshipGift( uint NpcId, ushort Type, ushort ItemId)
	{
		NetLock ( ENET_LOCK.NPC);
		PacketDef.REQ_NPCFRIENDSHIPGIFT Packet = new PacketDef.REQ_NPCFRIENDSHIPGIFT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_NPCFRIENDSHIPGIFT;			
		Packet.NpcId			= NpcId;
		Packet.Type				= Type;
		Packet.ItemId			= ItemId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_NPCFRIENDSHIPGIFT>(Packet);
		return Send( Buf, Buf.Length );																																																
	}
	
	// =======================================================
	public bool ReqNpcFriendshipReward( uint NpcId )
	{
		NetLock ( ENET_LOCK.NPC);
		PacketDef.REQ_NPCFRIENDSHIPREWARD Packet = new PacketDef.REQ_NPCFRIENDSHIPREWARD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_NPCFRIENDSHIPREWARD;			
		Packet.NpcId			= NpcId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_NPCFRIENDSHIPREWARD>(Packet);
		return Send( Buf, Buf.Length );																																																
	}
	
	// =======================================================	
	public bool ReqNpcShopItemList( uint NpcId,  ushort FuncId)
	{
		// FuncId is passed on with the NPC id and reused by ReqBuyItem for the purchase itself.
		NetLock ( ENET_LOCK.NPC);
		PacketDef.REQ_NPCSHOPITEMLIST Packet = new PacketDef.REQ_NPCSHOPITEMLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_NPCSHOPITEMLIST;			
		Packet.NpcId			= NpcId;
		Packet.FuncId			= FuncId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_NPCSHOPITEMLIST>(Packet);
		return Send( Buf, Buf.Length );																																																
	}
	
	// =======================================================
	public bool ReqBuyItem( uint NpcId, ushort ItemId, ushort Pos, ushort Amount, ushort FuncId)
	{
		// Buying sets the ITEM bit, not the NPC bit used by the neighbouring NPC requests.
		NetLock ( ENET_LOCK.ITEM);
		PacketDef.REQ_BUYITEM Packet = new PacketDef.REQ_BUYITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_BUYITEM;			
		Packet.NpcId			= NpcId;
		Packet.ItemId			= ItemId;
		Packet.Pos				= Pos;
		Packet.Amount			= Amount;
		Packet.FuncId			= FuncId;			
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_BUYITEM>(Packet);
		return Send( Buf, Buf.Length );																																																
	}
	
	// =======================================================	
	// 아이템 줍기
	// =======================================================	
	public bool ReqPickItem( uint DropItemId)
	{
		// Pickups are not sent here. The request is queued, and SendPacketList sends it from
		// Update once no lock bit is set. The method always returns true, so true only means the
		// request was queued.
		PacketDef.REQ_PICKITEM Packet = new PacketDef.REQ_PICKITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_PICKITEM;			
		Packet.Id				= DropItemId;

		m_SendPacketList.Add(Packet);		
		return true;
	}
	
	// =======================================================
	public bool ReqSellItem(PacketDataDef.SELLITEM_INFO[] Info)
	{
		NetLock ( ENET_LOCK.ITEM);
		PacketDef.REQ_SELLITEM Packet = new PacketDef.REQ_SELLITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_SELLITEM;				
		
		// ItemNum must equal the number of SELLITEM_INFO entries that follow, so entries with
		// ItemId 0 are left out of both the count and the payload. For five entries, two of them
		// with ItemId 0, ItemNum is 3 and three entries are written.
		ushort ItemCount = (ushort)Info.Length;
		for(int i=0; i<Info.Length; ++i)
		{
			if(Info[i].ItemId == 0)
			--ItemCount;
		}
		
		Packet.ItemNum			= ItemCount;		
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Packet);
		
		for(int i=0; i<Info.Length; ++i)
		{
			if(Info[i].ItemId != 0)
			Writer.Write(Info[i]);
		}
		return Send( Writer.Buff, Writer.Size );																																																			
	}
	
	// =======================================================	
	// 충전소
	// =======================================================	
	public bool ReqChargePoint( ushort GroupId, ushort Pos )
	{
		// Sets no lock bit, unlike the exchange request below, which sets EXCHANGE.
		PacketDef.REQ_CHARGEPOINT Packet = new PacketDef.REQ_CHARGEPOINT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHARGEPOINT;				
		Packet.GroupId			= GroupId;
		Packet.Pos				= Pos;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHARGEPOINT>(Packet);
		return Send( Buf, Buf.Length );
	}
	
	// =======================================================	
	// 교환소
	// =======================================================	
	public bool ReqExchangePoint(ushort Type, long Point)
	{
		// Point is a 64-bit amount; the EXCHANGE bit is set before sending.
		NetLock ( ENET_LOCK.EXCHANGE);
		PacketDef.REQ_EXCHANGEPOINT Packet = new PacketDef.REQ_EXCHANGEPOINT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_EXCHANGEPOINT;				
		Packet.Type				= Type;
		Packet.Point			= Point;			

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_EXCHANGEPOINT>(Packet);
		return Send( Buf, Buf.Length );
	}
	
	// =======================================================
	//	치트 요청
	// =======================================================	
	public bool ReqCheatMoveMap( string szName, ushort FieldId, bool bMovePosRandom)
	{
		// Like the normal map moves, the cheat move empties the pickup queue before sending.
		m_SendPacketList.Clear();
		
		PacketDef.REQ_CHEAT_MOVEMAP Packet = new PacketDef.REQ_CHEAT_MOVEMAP();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_MOVEMAP;
		Packet.szName			= szName;
		Packet.FieldId			= FieldId;
		
		// The bool is sent as a byte, 1 for true and 0 for false.
		if(bMovePosRandom == true)
			Packet.bRandomPos		= (byte)1;
		else
			Packet.bRandomPos		= (byte)0;			
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_MOVEMAP>(Packet);
		return Send( Buf, Buf.Length );	
	}
	
	// =======================================================
	public bool ReqCheatAddPoint( string szName, ushort PointType, long Balance)
	{
		// The cheat requests below carry a target character name plus their values and set no lock
		// bit.
		PacketDef.REQ_CHEAT_ADDPOINT Packet = new PacketDef.REQ_CHEAT_ADDPOINT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_ADDPOINT;
		Packet.szName			= szName;
		Packet.PointType		= PointType;
		Packet.Balance			= Balance;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_ADDPOINT>(Packet);
		return Send( Buf, Buf.Length );	
	}
	
	// =======================================================
	public bool ReqCheatAddItem( 	string szName, ushort ItemId, ushort Amount)	
	{
		PacketDef.REQ_CHEAT_ADDITEM Packet = new PacketDef.REQ_CHEAT_ADDITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_ADDITEM;		
		Packet.szName			= szName;
		Packet.ItemId			= ItemId;
		Packet.Amount			= Amount;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_ADDITEM>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	// =======================================================
	public bool ReqCheatAddBooty( 	string szName, ushort BootyId, ushort Amount)	
	{
		PacketDef.REQ_CHEAT_ADDBOOTY Packet = new PacketDef.REQ_CHEAT_ADDBOOTY();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_ADDBOOTY;		
		Packet.szName			= szName;
		Packet.BootyId			= BootyId;
		Packet.Amount			= Amount;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_ADDBOOTY>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	// =======================================================
	public bool ReqCheatRecallMonster( 	string szName, ushort MonsterId, ushort Amount)	
	{
		PacketDef.REQ_CHEAT_RECALLMONSTER Packet = new PacketDef.REQ_CHEAT_RECALLMONSTER();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_RECALLMONSTER;		
		Packet.szName			= szName;
		Packet.MonsterId		= MonsterId;
		Packet.Amount			= Amount;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_RECALLMONSTER>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	// =======================================================
	public bool ReqCheatLevelUp( 	string szName, ushort LevelUpCount)	
	{
		PacketDef.REQ_CHEAT_LEVELUP Packet = new PacketDef.REQ_CHEAT_LEVELUP();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_LEVELUP;		
		Packet.szName			= szName;
		Packet.LevelUpCount		= LevelUpCount;			
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_LEVELUP>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	// =======================================================
	public bool ReqCheatAddExp( 	string szName, uint AddExp)	
	{
		PacketDef.REQ_CHEAT_ADDEXP Packet = new PacketDef.REQ_CHEAT_ADDEXP();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_ADDEXP;		
		Packet.szName			= szName;
		Packet.AddExp			= AddExp;			
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_ADDEXP>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	// =======================================================
	public bool ReqCheatDamageMonsterHp( 	string szName, uint TargetMonId, int Damage)	
	{
		PacketDef.REQ_CHEAT_DAMAGE_MONSTERHP Packet = new PacketDef.REQ_CHEAT_DAMAGE_MONSTERHP();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_DAMAGE_MONSTERHP;		
		Packet.szName			= szName;
		Packet.TargetMonId		= TargetMonId;	
		Packet.Damage			= Damage;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_DAMAGE_MONSTERHP>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	// =======================================================
	public bool ReqCheatKillMonster( 	string szName, uint TargetMonId)	
	{
		PacketDef.REQ_CHEAT_KILL_MONSTER Packet = new PacketDef.REQ_CHEAT_KILL_MONSTER();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_KILL_MONSTER;		
		Packet.szName			= szName;
		Packet.TargetMonId		= TargetMonId;			

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_KILL_MONSTER>(Packet);
		return Send( Buf, Buf.Length );			
	}

	// =======================================================
	public bool ReqCheatEnhanceItem(string szName, int Enhanced)
	{
		PacketDef.REQ_CHEAT_ENHANCEITEM Packet = new PacketDef.REQ_CHEAT_ENHANCEITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_ENHANCEITEM;		
		Packet.szName			= szName;
		// Enhanced is narrowed to a byte, so only its low eight bits are sent; 300 arrives as 44.
		Packet.Enhanced			= (byte)Enhanced;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_ENHANCEITEM>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	// =======================================================
	public bool ReqCheatReforgeItem(string szName, int Lev, int Exp)
	{
		PacketDef.REQ_CHEAT_REFORGEITEM Packet = new PacketDef.REQ_CHEAT_REFORGEITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_REFORGEITEM;		
		Packet.szName			= szName;
		// Lev keeps only its low byte, and Exp is reinterpreted as unsigned, so -1 would be sent
		// as 4294967295.
		Packet.Lev				= (byte)Lev;
		Packet.Exp				= (uint)Exp;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_REFORGEITEM>(Packet);
		return Send( Buf, Buf.Length );			
	}

	// =======================================================
	public bool ReqCheatClearInven(string szName, ushort Pos )
	{
		PacketDef.REQ_CHEAT_CLEARINVEN Packet = new PacketDef.REQ_CHEAT_CLEARINVEN();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_CLEARINVEN;		
		Packet.szName			= szName;
		Packet.Pos				= Pos;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_CLEARINVEN>(Packet);
		return Send( Buf, Buf.Length );		
	}
	
	// =======================================================
	public bool ReqCheatExpandInven( string szName)
	{
		PacketDef.REQ_CHEAT_EXPANDINVEN Packet = new PacketDef.REQ_CHEAT_EXPANDINVEN();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_EXPANDINVEN;		
		Packet.szName			= szName;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_EXPANDINVEN>(Packet);
		return Send( Buf, Buf.Length );			
	}

	// =======================================================	
	public bool ReqCheatInitAchieve()
	{
		// Header-only cheat request without a name.
		PacketDef.REQ_CHEAT_INITACHIEVE Packet = new PacketDef.REQ_CHEAT_INITACHIEVE();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_INITACHIEVE;	

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_INITACHIEVE>(Packet);
		return Send( Buf, Buf.Length );				
	}
	
	// =======================================================
	public bool ReqCheatClearQuest()
	{	
		PacketDef.REQ_CHEAT_CLEARQUEST Packet = new PacketDef.REQ_CHEAT_CLEARQUEST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_CLEARQUEST;	
	
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_CLEARQUEST>(Packet);
		return Send( Buf, Buf.Length );				
	}

	// =======================================================
	public bool ReqCheatResetQuest()
	{	
		PacketDef.REQ_CHEAT_RESETQUEST Packet = new PacketDef.REQ_CHEAT_RESETQUEST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_RESETQUEST;	
	
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_RESETQUEST>(Packet);
		return Send( Buf, Buf.Length );				
	}
	
	// =======================================================
	public bool ReqCheatClearAllQuest(string szName,int QuestLevel)
	{	
		PacketDef.REQ_CHEAT_CLEARALLQUEST Packet = new PacketDef.REQ_CHEAT_CLEARALLQUEST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHEAT_CLEARALLQUEST;	
		// QuestLevel is narrowed to ushort before it is stored in CharLev.
		Packet.CharLev			= (ushort) QuestLevel;
		Packet.szName			= szName;
	
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_CLEARALLQUEST>(Packet);
		return Send( Buf, Buf.Length );				
	}
	
	// =======================================================
	public bool ReqCheatWingGrowUp(ushort RecursiveCnt)
	{
		PacketDef.REQ_CHEAT_WINGGROWUP Packet = new PacketDef.REQ_CHEAT_WINGGROWUP();
		Packet.Header.Cmd			= (ushort)ESEND_CMD.SEND_CMD_CHEAT_WINGGROWUP;
		Packet.RecursiveCnt			= RecursiveCnt;
		
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_WINGGROWUP>(Packet);
		return Send( Buf, Buf.Length );				
	}
	
	// =======================================================
	public bool ReqCheatTerritoryReduceTime(uint LeftSec)
	{
		PacketDef.REQ_CHEAT_TERRITORYREDUCETIME Packet = new PacketDef.REQ_CHEAT_TERRITORYREDUCETIME();
		Packet.Header.Cmd			= (ushort)ESEND_CMD.SEND_CMD_CHEAT_TERRITORYREDUCETIME;
		Packet.LeftSec				= LeftSec;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_TERRITORYREDUCETIME>(Packet);
		return Send( Buf, Buf.Length );				
	}
	
	public bool ReqCheatAddInfluence(string szName, ushort InfluenceId)
	{
		PacketDef.REQ_CHEAT_ADDINFLUENCE Packet = new PacketDef.REQ_CHEAT_ADDINFLUENCE();
		Packet.Header.Cmd			= (ushort)ESEND_CMD.SEND_CMD_CHEAT_ADDINFLUENCE;
		Packet.szName				= szName;
		Packet.InfluenceId			= InfluenceId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_ADDINFLUENCE>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	public bool ReqCheatClearInfluence(string szName)
	{
		PacketDef.REQ_CHEAT_CLEARINFLUENCE Packet = new PacketDef.REQ_CHEAT_CLEARINFLUENCE();
		Packet.Header.Cmd			= (ushort)ESEND_CMD.SEND_CMD_CHEAT_CLEARINFLUENCE;
		Packet.szName				= szName;
	
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_CLEARINFLUENCE>(Packet);
		return Send( Buf, Buf.Length );							
	}
	public bool ReqCheatChargeTp(string szName)
	{
		PacketDef.REQ_CHEAT_CHARGETP Packet = new PacketDef.REQ_CHEAT_CHARGETP();
		Packet.Header.Cmd			= (ushort)ESEND_CMD.SEND_CMD_CHEAT_CHARGETP;
		Packet.szName				= szName;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_CHARGETP>(Packet);
		return Send( Buf, Buf.Length );				
	}
	
	public bool ReqCheatTransformOnOff(string szName, bool bOnOff)
	{
		PacketDef.REQ_CHEAT_TRANSFORM Packet = new PacketDef.REQ_CHEAT_TRANSFORM();
		Packet.Header.Cmd			= (ushort)ESEND_CMD.SEND_CMD_CHEAT_TRANSFORM;
		Packet.szName				= szName;
		
		// As with the other cheat switches, the bool goes out as byte 1 or 0.
		if(bOnOff == true)
		Packet.bOnOff				= (byte)1;
		else
		Packet.bOnOff				= (byte)0;			
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_TRANSFORM>(Packet);
		return Send( Buf, Buf.Length );						
	}

	//---------------------------------------------------------------------------------------
	public bool ReqCheatInitIndun(string szName, ushort IndunId)
	{
		PacketDef.REQ_CHEAT_INITINDUN Packet = new PacketDef.REQ_CHEAT_INITINDUN();
		Packet.Header.Cmd			= (ushort)ESEND_CMD.SEND_CMD_CHEAT_INITINDUN;
		Packet.szName				= szName;
		Packet.IndunId				= IndunId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHEAT_INITINDUN>(Packet);
		return Send(Buf, Buf.Length);
	}

	//-----------------------------------------------------
	public bool ReqCheatBuyCashItem(ushort ProductId,string szName)
	{
		PacketDef.REQ_CHEAT_BUYCASHSHOP Packet = new PacketDef.REQ_CHEAT_BUYCASHSHOP();
		Packet.ProductId = ProductId;
		Packet.szName = szName;



		return true;
	}

	// =======================================================
	// 부활 처리
	// =======================================================	
	public bool ReqRevive(byte ReviveType)
	{
		// ReviveType is passed through unchecked, and no lock bit is set.
		PacketDef.REQ_REVIVE Packet = new PacketDef.REQ_REVIVE();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_REVIVE;
		Packet.ReviveType		= ReviveType;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_REVIVE>(Packet);
		return Send( Buf, Buf.Length );
	}
	
	// =======================================================
	// 퀘스트
	// =======================================================	
	public bool ReqAddQuest(ushort Id)
	{
		// Quest requests set the QUEST bit before sending.
		NetLock( ENET_LOCK.QUEST );

		PacketDef.REQ_ADDQUEST Packet = new PacketDef.REQ_ADDQUEST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_ADDQUEST;
		Packet.QuestId			= Id;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ADDQUEST>(Packet);
		return Send( Buf, Buf.Length );
	}
	
	// =======================================================
	public bool ReqQuestReward(ushort QuestId)
	{
		NetLock( ENET_LOCK.QUEST );
		PacketDef.REQ_QUESTREWARD Packet = new PacketDef.REQ_QUESTREWARD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_QUESTREWARD;
		Packet.QuestId			= QuestId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_QUESTREWARD>(Packet);
		return Send( Buf, Buf.Length );	
	}
	
	// =======================================================
	public bool ReqQuestProcess(ushort QuestId)
	{
		NetLock( ENET_LOCK.QUEST );
		PacketDef.REQ_QUESTPROCESS Packet = new PacketDef.REQ_QUESTPROCESS();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_QUESTPROCESS;
		Packet.QuestId			= QuestId;
			
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_QUESTPROCESS>(Packet);
		return Send( Buf, Buf.Length );							
	}

	// =======================================================	
	// 업적	
	// =======================================================	
	public bool ReqRewardAchieve(ushort ProcessId, ushort AchieveId)
	{
		// Achievement rewards set the ACHIEVE bit and send both the process id and the achievement
		// id.
		NetLock( ENET_LOCK.ACHIEVE );		
		PacketDef.REQ_REWARDACHIEVE Packet = new PacketDef.REQ_REWARDACHIEVE();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_REWARDACHIEVE;
		Packet.ProcessId		= ProcessId;
		Packet.AchieveId		= AchieveId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_REWARDACHIEVE>(Packet);
		return Send( Buf, Buf.Length );							
	}

	// =======================================================	
	// 메일	
	// =======================================================
	// 메일 갯수	
	public bool ReqPostCount()
	{
		// Mail requests set the MAIL bit. Taking an attached item also sets ITEM, so both must be
		// cleared before IsNetLock() becomes false.
		NetLock( ENET_LOCK.MAIL );		
		PacketDef.REQ_POSTCOUNT Packet = new PacketDef.REQ_POSTCOUNT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_POSTCOUNT;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_POSTCOUNT>(Packet);
		return Send( Buf, Buf.Length );									
	}

	// =======================================================
	// 메일 리스트	
	public bool ReqPostList(long PostIdx)
	{
		NetLock( ENET_LOCK.MAIL );		
		PacketDef.REQ_POSTLIST Packet = new PacketDef.REQ_POSTLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_POSTLIST;
		// PostIdx is sent as given; the list the server returns is tied to this index.
		Packet.PostIdx			= PostIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_POSTLIST>(Packet);
		return Send( Buf, Buf.Length );										
	}	
	
	// =======================================================
	// 메일	읽기	
	public bool ReqPostInfo(long Idx)
	{
		NetLock( ENET_LOCK.MAIL );		
		PacketDef.REQ_POSTINFO Packet = new PacketDef.REQ_POSTINFO();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_POSTINFO;
		Packet.PostIdx			= Idx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_POSTINFO>(Packet);
		return Send( Buf, Buf.Length );													
	}
	
	// =======================================================
	// 메일 아이템 받기	
	public bool ReqGetPostItem(long Idx)
	{
		// Sets both MAIL and ITEM; queued pickups wait until both bits are gone.
		NetLock( ENET_LOCK.MAIL );
		NetLock( ENET_LOCK.ITEM );		
		PacketDef.REQ_GET_POSTITEM Packet = new PacketDef.REQ_GET_POSTITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GET_POSTITEM;
		Packet.PostIdx			= Idx;
			
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GET_POSTITEM>(Packet);
		return Send( Buf, Buf.Length );															
	}

	// =======================================================
	// 메일 삭제		
	public bool ReqDeletePost(long Idx)
	{
		NetLock( ENET_LOCK.MAIL );		
		PacketDef.REQ_DELETEPOST Packet = new PacketDef.REQ_DELETEPOST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_DELETEPOST;
		Packet.PostIdx			= Idx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_DELETEPOST>(Packet);
		return Send( Buf, Buf.Length );															
	}
	
	// =======================================================
	// 전부 메일 비우기		
	public bool ReqClearPostList()
	{
		// Header-only request that sets the MAIL bit like the other mail operations.
		NetLock( ENET_LOCK.MAIL );		
		PacketDef.REQ_CLEARPOSTLIST Packet = new PacketDef.REQ_CLEARPOSTLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CLEARPOSTLIST;
	
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CLEARPOSTLIST>(Packet);
		return Send( Buf, Buf.Length );																	
	}
	
	// =======================================================	
	// 대기 패킷 전송
	// =======================================================	
	protected bool SendPacketList()
	{
		// Scans the queue in order and sends the first REQ_PICKITEM it finds, but only while no
		// lock bit at all is set. Returns false when nothing was sent, including when the queue is
		// empty or any bit is set.
		for(int i=0; i<m_SendPacketList.Count; ++i)
		{
			object Value = m_SendPacketList[i];		
			
			if( ( Value is	PacketDef.REQ_PICKITEM ) && (IsNetLock() == false ) )
			{
				// ITEM_PICK is set before sending, which keeps IsNetLock() true, so no further
				// pickup leaves until that bit is cleared.
				NetLock( ENET_LOCK.ITEM_PICK );
				
				PacketDef.REQ_PICKITEM Packet = (PacketDef.REQ_PICKITEM)Value;
				byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_PICKITEM>(Packet);
				
				Send( Buf, Buf.Length );
				// The entry is removed whether Send succeeded or not. Removing inside the loop
				// skips nothing because the method returns immediately afterwards.
				m_SendPacketList.RemoveAt(i);
				return true;	
			}		
		}
		
		return false;
	}

	// =======================================================	
	// 변신중 여부확인	
	// =======================================================		
	public bool ReqTransform()
	{
		// Transform requests share the TRANSFORM bit.
		NetLock( ENET_LOCK.TRANSFORM );
		
		PacketDef.REQ_TRANSFORM Packet = new PacketDef.REQ_TRANSFORM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_TRANSFORM;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_TRANSFORM>(Packet);
		return Send( Buf, Buf.Length );														
	}

	// =======================================================	
	// 변신 성장	
	// =======================================================		
	public bool ReqGrowingupTransform(ushort TransformId ,  ushort PriceType)
	{
		NetLock( ENET_LOCK.TRANSFORM );
		
		PacketDef.REQ_GROWINGUP_TRANSFORM Packet = new PacketDef.REQ_GROWINGUP_TRANSFORM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GROWINGUP_TRANSFORM;
		Packet.TransformId		= TransformId;
		Packet.PriceType		= PriceType;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GROWINGUP_TRANSFORM>(Packet);
		return Send( Buf, Buf.Length );																
	}
	
	// =======================================================	
	// 스킬 초기화
	// =======================================================	
	public bool ReqInitSkill(ushort SkillId)
	{
		// Skill reset sets no lock bit.
		PacketDef.REQ_INITSKILL Packet = new PacketDef.REQ_INITSKILL();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_INITSKILL;
		Packet.SkillId			= SkillId;	
			
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INITSKILL>(Packet);
		return Send( Buf, Buf.Length );																		
	}
	
	// =======================================================
	// 스킬 배우기
	// =======================================================	
	public bool ReqLearnSkill(ushort CurSkillId, ushort NextSkillId)
	{
		// When both ids are equal the current id is sent as 0, so CurSkillId 12 with NextSkillId
		// 12 goes out as (0, 12).
		if (CurSkillId == NextSkillId) { CurSkillId = 0; }
		
		PacketDef.REQ_LEARNSKILL Packet = new PacketDef.REQ_LEARNSKILL();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_LEARNSKILL;
		Packet.CurSkillId		= CurSkillId;
		Packet.NextSkillId		= NextSkillId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_LEARNSKILL>(Packet);
		return Send( Buf, Buf.Length );		
	}
	
	// =======================================================	
	// 변신상태 등록
	// =======================================================		
	public bool ReqRegisterTransform( ushort TransformId )
	{
		PacketDef.REQ_REGISTERTRANSFORM Packet = new PacketDef.REQ_REGISTERTRANSFORM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_REGISTERTRANSFORM;
		
		// The TRANSFORM bit is set between creating and filling the packet; that order does not
		// change the bytes sent.
		NetLock( ENET_LOCK.TRANSFORM );
		
		Packet.TransformId		= TransformId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_REGISTERTRANSFORM>(Packet);
		return Send( Buf, Buf.Length );																
	}

	// =======================================================	
	// 퀵슬롯 등록
	// =======================================================	
	public bool ReqRegisterQuickSlot(ushort SlotId, ushort ObjectId)
	{
		// The slot and object ids are written into the nested QuickSlotInfo struct; no lock bit is
		// set.
		PacketDef.REQ_REGISTERQUICKSLOT Packet = new PacketDef.REQ_REGISTERQUICKSLOT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_REGISTERQUICKSLOT;
		Packet.QuickSlotInfo.SlotId		= SlotId;
		Packet.QuickSlotInfo.ObjectId	= ObjectId;
			
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_REGISTERQUICKSLOT>(Packet);
		return Send( Buf, Buf.Length );																		
	}
		
	// =======================================================	
	public bool ReqRegisterQuickSlotList(PacketDataDef.QUICKSLOT_INFO[] Info)
	{
		PacketDef.REQ_REGISTERQUICKSLOTLIST Packet = new PacketDef.REQ_REGISTERQUICKSLOTLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_REGISTERQUICKSLOTLIST;
		// SlotNum is the array length, and every entry is written in array order. An empty array
		// sends just the header with SlotNum 0.
		Packet.SlotNum			= (ushort)Info.Length;
				
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Packet);
		
		for(int i=0; i<Info.Length; ++i)		
		Writer.Write(Info[i]);

		return Send( Writer.Buff, Writer.Size );																																										
	}
	
	// =======================================================	
	// 채팅	
	// ========================================================	
	public bool ReqChattingMsg(ECHAT_TYPE Type, string ChatMsg )
	{
		PacketDef.REQ_CHATTINGMSG Packet = new PacketDef.REQ_CHATTINGMSG();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHATTINGMSG;
		Packet.Type				= (ushort)Type;
		
		// MsgLen counts UTF-16 chars, not bytes, and each char is written by its own Write call
		// after the header. An empty message sends the header with MsgLen 0.
		char[] Message			=	ChatMsg.ToCharArray();		
		Packet.MsgLen			= (ushort)Message.Length;
				
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Packet);
		
		for(int i=0; i<Message.Length; ++i)		
		Writer.Write(Message[i]);

		return Send( Writer.Buff, Writer.Size );																									
	}

	// =======================================================
	public bool ReqChangePvpState(byte PvpState)
	{
		// A PvP state change sets the PKMODE bit.
		NetLock( ENET_LOCK.PKMODE );
		
		PacketDef.REQ_CHANGEPVPSTATE Packet = new PacketDef.REQ_CHANGEPVPSTATE();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHANGEPVPSTATE;
		Packet.PvpState			= PvpState;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHANGEPVPSTATE>(Packet);
		return Send( Buf, Buf.Length );														
	}
	
	// =======================================================
	// 인던매칭 요청
	// =======================================================	
	public bool ReqMatchingIndun(ushort FieldId, byte bParty, byte bCreate)
	{
		// Dungeon matching, entry, list, mission and ranking requests set the INDUNGEON bit;
		// cancel, ready, invite, join and reward requests do not.
		NetLock ( ENET_LOCK.INDUNGEON);		
		
		PacketDef.REQ_MATCHINGINDUN Packet = 	new PacketDef.REQ_MATCHINGINDUN();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_MATCHINGINDUN;
		Packet.FieldId 		= FieldId;
		Packet.bParty		= bParty;
		Packet.bCreate		= bCreate;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_MATCHINGINDUN>(Packet);
		return Send( Buf, Buf.Length );															
	}
	
	// =======================================================
	// 인던매칭 종료 요청
	// =======================================================	
	public bool ReqCancelMatchingIndun()
	{
		PacketDef.REQ_CANCELMATCHINGINDUN Packet = new PacketDef.REQ_CANCELMATCHINGINDUN();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_CANCELMATCHINGINDUN;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CANCELMATCHINGINDUN>(Packet);
		return Send( Buf, Buf.Length );																	
	}
	
	// =======================================================
	// 인던매칭 준비 요청
	// =======================================================
	public bool ReqReadyMatchingIndun()
	{
		PacketDef.REQ_READYMATCHINGINDUN Packet = new PacketDef.REQ_READYMATCHINGINDUN();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_READYMATCHINGINDUN;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_READYMATCHINGINDUN>(Packet);
		return Send( Buf, Buf.Length );																			
	}

	// =======================================================
	// 인던매칭 초대 요청
	// =======================================================
	public bool ReqInviteMatchingIndun(List<PacketDataDef.USER_INFO> UserList)
	{
		PacketDef.REQ_INVITEMATCHINGINDUN Packet 	= 	new PacketDef.REQ_INVITEMATCHINGINDUN();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_INVITEMATCHINGINDUN;
		// UserNum is the list count, and each USER_INFO follows in list order; UserList must not
		// be null.
		Packet.UserNum		= (ushort)UserList.Count;
		
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Packet);
		
		for(int i=0; i<UserList.Count; ++i)
		Writer.Write(UserList[i]);
		
		return Send( Writer.Buff, Writer.Size );																					
	}
	
	// =======================================================
	// 인던매칭 참가 요청
	// =======================================================
	public bool ReqJoinMatchingIndun(ulong UserIdx, ushort FieldId )
	{
		PacketDef.REQ_JOINMATCHINGINDUN Packet 	= 	new PacketDef.REQ_JOINMATCHINGINDUN();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_JOINMATCHINGINDUN;
		// Names the user whose match is joined and the field, without setting a lock bit.
		Packet.UserIdx		= UserIdx;
		Packet.FieldId		= FieldId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_JOINMATCHINGINDUN>(Packet);
		return Send( Buf, Buf.Length );																						
	}
	
	// =======================================================
	// 인던매칭 보상 요청
	// =======================================================
	public bool ReqIndunReward(ushort FieldId)
	{
		PacketDef.REQ_INDUNREWARD Packet	= 	new PacketDef.REQ_INDUNREWARD();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_INDUNREWARD;		
		Packet.FieldId		= FieldId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INDUNREWARD>(Packet);
		return Send( Buf, Buf.Length );																							
	}
	
	// =======================================================
	// 인던 진입 요청
	// =======================================================	
	public bool ReqIndunEnter(ushort FieldId)
	{
		NetLock ( ENET_LOCK.INDUNGEON);
		
		PacketDef.REQ_INDUNENTER Packet = new PacketDef.REQ_INDUNENTER();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_INDUNENTER;
		Packet.FieldId 		= FieldId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INDUNENTER>(Packet);
		return Send( Buf, Buf.Length );																							
	}

	// =======================================================
	// 인던리스트 요청
	// =======================================================	
	public bool ReqIndunList()
	{
		NetLock ( ENET_LOCK.INDUNGEON);
	
		PacketDef.REQ_INDUNLIST Packet = 	new PacketDef.REQ_INDUNLIST();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_INDUNLIST;		
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INDUNLIST>(Packet);
		return Send( Buf, Buf.Length );																									
	}

	// =======================================================
	// 일일 임무 리스트 요청
	// =======================================================	
	public bool ReqIndunMission(ushort IndunId)
	{
		NetLock ( ENET_LOCK.INDUNGEON);
		
		PacketDef.REQ_INDUNMISSION Packet = new PacketDef.REQ_INDUNMISSION();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_INDUNMISSION;		
		Packet.IndunId		= IndunId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INDUNMISSION>(Packet);
		return Send( Buf, Buf.Length );																									
	}
	
	// =======================================================
	// 일일임무 획득 요청
	// =======================================================	
	public bool ReqConfirmIndunMission(ushort IndunId)
	{
		NetLock ( ENET_LOCK.INDUNGEON);
		
		PacketDef.REQ_CONFIRMINDUNMISSION Packet = new PacketDef.REQ_CONFIRMINDUNMISSION();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_CONFIRMINDUNMISSION;		
		Packet.IndunId		= IndunId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CONFIRMINDUNMISSION>(Packet);
		return Send( Buf, Buf.Length );																									
	}
	
	// =======================================================
	// 일일임무 완료 요청
	// =======================================================	
	public bool ReqClearIndunMission(ushort IndunId)
	{
		NetLock ( ENET_LOCK.INDUNGEON);
	
		PacketDef.REQ_CLEARINDUNMISSION Packet = new PacketDef.REQ_CLEARINDUNMISSION();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_CLEARINDUNMISSION;		
		Packet.IndunId		= IndunId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CLEARINDUNMISSION>(Packet);
		return Send( Buf, Buf.Length );																									
	}
	
	// =======================================================
	// 길드 생성	
	// ========================================================	
	public bool ReqCreateGuild(string GuildName, string GuildRecruit, ushort CreateType )
	{
		// Most guild requests set the GUILD bit. Info, reject, invite, the invite answer, master
		// and position changes, and the boss requests do not.
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_CREATEGUILD Packet = new PacketDef.REQ_CREATEGUILD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CREATEGUILD;
		Packet.CreateType		= CreateType;
		Packet.GuildName		= GuildName;
		Packet.RecruitMsg		= GuildRecruit;		
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CREATEGUILD>(Packet);
		return Send( Buf, Buf.Length );																															
	}

	// =======================================================
	// 길드 정보	
	// ========================================================	
	public bool ReqGuildInfo( byte bMemberList )
	{
		PacketDef.REQ_GUILDINFO Packet = new PacketDef.REQ_GUILDINFO();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GUILDINFO;
		// The byte flag is passed through to the server without a lock bit.
		Packet.bMemberList		= bMemberList;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GUILDINFO>(Packet);
		return Send( Buf, Buf.Length );																																	
	}
	
	// =======================================================
	// 길드 탈퇴	
	// ========================================================	
	public bool ReqQuitGuild()
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_QUITGUILD Packet = new PacketDef.REQ_QUITGUILD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_QUITGUILD;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_QUITGUILD>(Packet);
		return Send( Buf, Buf.Length );																															
	}
	
	// =======================================================
	// 길드 리스트	
	// ========================================================	
	public bool ReqGuildList(ushort Page, byte SearchType, string SearchKeyword )
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_GUILDLIST Packet = new PacketDef.REQ_GUILDLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GUILDLIST;		
		Packet.Page				= Page;
		// SearchKeyword and SearchType travel together with the page number.
		Packet.SearchKeyword	= SearchKeyword;
		Packet.SearchType		= SearchType;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GUILDLIST>(Packet);
		return Send( Buf, Buf.Length );																																	
	}
	
	// =======================================================
	// 길드 신청중 정보
	// ========================================================	
	public bool ReqJoinWaitGuildInfo()
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_JOINWAITGUILDINFO Packet = new PacketDef.REQ_JOINWAITGUILDINFO();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_JOINWAITGUILDINFO;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_JOINWAITGUILDINFO>(Packet);
		return Send( Buf, Buf.Length );																																			
	}
	
	// =======================================================
	public bool ReqSetGuildRecruit(string szRecruit, byte JointState, ushort NeedCharLev, uint NeedGrearScore)
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_SETGUILDRECRUIT Packet = new PacketDef.REQ_SETGUILDRECRUIT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_SETGUILDRECRUIT;
		Packet.JoinState		= JointState;
		Packet.NeedCharLev		= NeedCharLev;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_SETGUILDRECRUIT>(Packet);
		return Send( Buf, Buf.Length );																																							
	}
	
	// =======================================================
	// 길드 이력
	// ========================================================	
	public bool ReqGuildHistoryList(ushort Page)
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_GUILDHISTORYLIST Packet = new PacketDef.REQ_GUILDHISTORYLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GUILDHISTORYLIST;		
		Packet.Page				= Page;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GUILDHISTORYLIST>(Packet);
		return Send( Buf, Buf.Length );																											
	}
	
	
	// =======================================================
	// 길드 가입신청	
	// ========================================================		
	public bool ReqJoinGuild(ulong GuildId)
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_JOINGUILD Packet = new PacketDef.REQ_JOINGUILD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_JOINGUILD;		
		Packet.GuildIdx			= GuildId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_JOINGUILD>(Packet);
		return Send( Buf, Buf.Length );																															
	}
	
	// =======================================================
	// 길드 가입거부	
	// ========================================================		
	public bool ReqRejectGuildMember(ulong CharIdx)
	{
		// Rejecting an applicant sets no lock bit, unlike accepting one through
		// ReqAcceptJoinGuild.
		PacketDef.REQ_REJECTGUILDMEMBER Packet = new PacketDef.REQ_REJECTGUILDMEMBER();
		Packet.Header.Cmd				= (ushort)ESEND_CMD.SEND_CMD_REJECTGUILDMEMBER;		
		Packet.CharacterIdx				= CharIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_REJECTGUILDMEMBER>(Packet);
		return Send( Buf, Buf.Length );															
	}
	
	// =======================================================
	// 길드 가입 대기 목록
	// ========================================================	
	public bool ReqGuildWaitList(ushort Page)
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_GUILDWAITLIST Packet = new PacketDef.REQ_GUILDWAITLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GUILDWAITLIST;		
		Packet.Page				= Page;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GUILDWAITLIST>(Packet);
		return Send( Buf, Buf.Length );																														
	}
	
	// =======================================================
	// 길드 기여 상태
	// ========================================================	
	public bool ReqGuildContribState()
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_GUILDCONTRIBSTATE Packet = new PacketDef.REQ_GUILDCONTRIBSTATE();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GUILDCONTRIBSTATE;		
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GUILDCONTRIBSTATE>(Packet);
		return Send( Buf, Buf.Length );																															
	}

	// =======================================================
	// 길드 기여
	// ========================================================	
	public bool ReqGuildContrib(ushort ContribType)
	{
		NetLock ( ENET_LOCK.GUILD);
		PacketDef.REQ_GUILDCONTRIB Packet = new PacketDef.REQ_GUILDCONTRIB();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GUILDCONTRIB;		
		Packet.ContribType		= ContribType;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GUILDCONTRIB>(Packet);
		return Send( Buf, Buf.Length );																															
	}
	
	
	// =======================================================
	// 가입조건	
	// ========================================================	
	public bool ReqGuildRecruitInfo()
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_GUILDRECRUITINFO Packet = new PacketDef.REQ_GUILDRECRUITINFO();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GUILDRECRUITINFO;		
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GUILDRECRUITINFO>(Packet);
		return Send( Buf, Buf.Length );																																	
	}

	// =======================================================
	public bool ReqSetGuildRecruit(	byte JoinState, ushort NeedCharLev)
	{
		// Fills JoinState and NeedCharLev of the recruit-settings packet and sets the GUILD bit.
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_SETGUILDRECRUIT Packet = new PacketDef.REQ_SETGUILDRECRUIT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_SETGUILDRECRUIT;
		Packet.JoinState		= JoinState;
		Packet.NeedCharLev		= NeedCharLev;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_SETGUILDRECRUIT>(Packet);
		return Send( Buf, Buf.Length );																																							
	}

	// =======================================================
	// 가입인사 변경
	// ========================================================	
	public bool ReqSetGuildRecruitMsg(string szRecruit)
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_SETGUILDRECRUITMSG Packet = new PacketDef.REQ_SETGUILDRECRUITMSG();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_SETGUILDRECRUITMSG;		
		// The recruit message has its own command, separate from the recruit settings.
		Packet.szRecruit		= szRecruit;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_SETGUILDRECRUITMSG>(Packet);
		return Send( Buf, Buf.Length );																																										
	}

	// =======================================================	
	// 길드 초대	
	// =======================================================	
	public bool ReqInviteGuild( ulong CharacterIdx )
	{
		PacketDef.REQ_INVITEGUILD Packet = new PacketDef.REQ_INVITEGUILD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_INVITEGUILD;
		Packet.CharacterIdx		= CharacterIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INVITEGUILD>(Packet);
		return Send( Buf, Buf.Length );																																													
	}
	
	// =======================================================	
	public bool AnsInviteGuild(ulong CharacterIdx, byte bAccept,ulong GuildIdx)
	{
		// Answer to a guild invitation: bAccept carries the choice, and GuildIdx names the guild
		// that sent it.
		PacketDef.ANS_INVITEGUILD Packet = new PacketDef.ANS_INVITEGUILD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_ANSINVITEGUILD;
		Packet.CharacterIdx		= CharacterIdx;
		Packet.bAccept	 		= bAccept;
		Packet.GuildIdx			= GuildIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.ANS_INVITEGUILD>(Packet);
		return Send( Buf, Buf.Length );																																															
	}

	// =======================================================
	// 길드 마스터 변경	
	// =======================================================
	public bool ReqChangeGuildMater(ulong CharacterIdx)
	{
		PacketDef.REQ_CHANGEGUILDMASTER Packet = new PacketDef.REQ_CHANGEGUILDMASTER();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHANGEGUILDMASTER;
		Packet.CharacterIdx		= CharacterIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHANGEGUILDMASTER>(Packet);
		return Send( Buf, Buf.Length );																																															
	}
	
	// =======================================================
	// 길드 직위 변경	
	// =======================================================
	public bool ReqChangeGuildPosition(ulong CharacterIdx, ushort Position)
	{
		PacketDef.REQ_CHANGEGUILDPOSITION Packet = new PacketDef.REQ_CHANGEGUILDPOSITION();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHANGEGUILDPOSITION;
		Packet.CharacterIdx		= CharacterIdx;
		Packet.Position			= Position;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHANGEGUILDPOSITION>(Packet);
		return Send( Buf, Buf.Length );																																																
	}	

	// =======================================================
	// 길드 가입신청 수락	
	// =======================================================	
	public bool ReqAcceptJoinGuild(ulong CharacterIdx, byte bAccept)
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_ACCEPTJOINGUILD Packet = new PacketDef.REQ_ACCEPTJOINGUILD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_ACCEPTJOINGUILD;
		Packet.CharacterIdx		= CharacterIdx;
		Packet.bAccept			= bAccept;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ACCEPTJOINGUILD>(Packet);
		return Send( Buf, Buf.Length );																																																	
	}
	
	// =======================================================
	// 길드 삭제
	// =======================================================
	public bool ReqDeleteGuild()
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_DELETEGUILD Packet = new PacketDef.REQ_DELETEGUILD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_DELETEGUILD;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_DELETEGUILD>(Packet);
		return Send( Buf, Buf.Length );																																														
	}

	// =======================================================
	// 길드 공지사항
	// =======================================================
	public bool ReqSetGuildNotice(string szNotice)
	{
		NetLock ( ENET_LOCK.GUILD);
		
		PacketDef.REQ_SETGUILDNOTICE Packet = new PacketDef.REQ_SETGUILDNOTICE();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_SETGUILDNOTICE;	
		// The notice text is passed as given; the GUILD bit is set before sending.
		Packet.szNotice			= szNotice;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_SETGUILDNOTICE>(Packet);
		return Send( Buf, Buf.Length );																																																
	}
	
	// =======================================================
	// 길드 가입신청 취소
	// =======================================================	
	public bool ReqCancelJoinGuild(ulong GuildIdx)
	{
		NetLock ( ENET_LOCK.GUILD);

		PacketDef.REQ_CANCELJOINGUILD Packet = new PacketDef.REQ_CANCELJOINGUILD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CANCELJOINGUILD;	
		Packet.GuildIdx			= GuildIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CANCELJOINGUILD>(Packet);
		return Send( Buf, Buf.Length );																																																		
	}
	
	// =======================================================
	public bool ReqGuildBossList()
	{
		PacketDef.REQ_GUILDBOSSLIST Packet = new PacketDef.REQ_GUILDBOSSLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_GUILDBOSSLIST;	
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GUILDBOSSLIST>(Packet);
		return Send( Buf, Buf.Length );																																													
	}
	
	// =======================================================
	public bool ReqRecallGuildBoss(ushort MonsterId)
	{
		PacketDef.REQ_RECALLGUILDBOSS Packet = new PacketDef.REQ_RECALLGUILDBOSS();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_RECALLGUILDBOSS;	
		Packet.MonsterId		= MonsterId;


		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_RECALLGUILDBOSS>(Packet);
		return Send( Buf, Buf.Length );																																																
	}
	
	// =======================================================
	// 출석 리스트 요청
	// =======================================================
	public bool ReqAttendList()
	{
		// Attendance requests set no lock bit.
		PacketDef.REQ_ATTENDLIST Packet = new PacketDef.REQ_ATTENDLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_ATTENDLIST;	
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ATTENDLIST>(Packet);
		return Send( Buf, Buf.Length );																																																		
	}
	
	// =======================================================
	public bool ReqAttendReward(ushort Id)
	{
		PacketDef.REQ_ATTENDREWARD Packet = new PacketDef.REQ_ATTENDREWARD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_ATTENDREWARD;	
		Packet.Id				= Id;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ATTENDREWARD>(Packet);
		return Send( Buf, Buf.Length );																																													
	}
	
	// =======================================================
	public bool ReqExpandInven()
	{
		// Inventory expansion sets the ITEM bit like other inventory changes.
		NetLock ( ENET_LOCK.ITEM);
		
		PacketDef.REQ_EXPANDINVEN Packet = new PacketDef.REQ_EXPANDINVEN();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_EXPANDINVEN;	
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_EXPANDINVEN>(Packet);
		return Send( Buf, Buf.Length );																																																
	}

	// =======================================================
	// 인던 이벤트 스코어 순위 요청
	// =======================================================	
	public bool ReqIndunEventRanking(ushort IndunId)
	{
		NetLock( ENET_LOCK.INDUNGEON );		
		
		PacketDef.REQ_INDUNEVENTRANKING Packet 	= 	new PacketDef.REQ_INDUNEVENTRANKING();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_INDUNEVENTRANKING;
		Packet.IndunId		= IndunId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INDUNEVENTRANKING>(Packet);
		return Send( Buf, Buf.Length );																					
	}
	
	// =======================================================
	// 아레나 이벤트 스코어 요청
	// =======================================================	
	public bool ReqArenaEventScore(ushort IndunId)
	{
		
		// Unlike the neighbouring arena requests, the score request sets no lock bit.
		PacketDef.REQ_ARENAEVENTSCORE Packet 	= 	new PacketDef.REQ_ARENAEVENTSCORE();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_ARENAEVENTSCORE;
		Packet.IndunId		= IndunId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ARENAEVENTSCORE>(Packet);
		return Send( Buf, Buf.Length );																					
	}
	
	// =======================================================
	// 아레나 이벤트 순위 요청
	// =======================================================	
	public bool ReqArenaEventRanking(ushort IndunId, ushort Page)
	{
		NetLock( ENET_LOCK.INDUNGEON );
		
		PacketDef.REQ_ARENAEVENTRANKING Packet 	= 	new PacketDef.REQ_ARENAEVENTRANKING();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_ARENAEVENTRANKING;
		Packet.IndunId		= IndunId;
		Packet.Page			= Page;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ARENAEVENTRANKING>(Packet);
		return Send( Buf, Buf.Length );																								
	}
	
	
	// =======================================================
	// 아레나 매칭중 요청
	// =======================================================	
	public bool ReqArenaEventMatching(ushort IndunId)
	{
		NetLock( ENET_LOCK.INDUNGEON );
		
		PacketDef.REQ_ARENAEVENTMATCHING Packet 	= 	new PacketDef.REQ_ARENAEVENTMATCHING();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_ARENAEVENTMATCHING;
		Packet.IndunId		= IndunId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_ARENAEVENTMATCHING>(Packet);
		return Send( Buf, Buf.Length );																								
	}
		
	// =======================================================
	// 인던 이벤트 아레나 캐릭선택 요청
	// =======================================================	
	public bool ReqSelectArenaCharacter(ushort IndunId, ulong SelectCharacterIdx)
	{
		NetLock( ENET_LOCK.INDUNGEON );
		
		PacketDef.REQ_SELECTARENACHARACTER Packet 	= 	new PacketDef.REQ_SELECTARENACHARACTER();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_SELECTARENACHARACTER;
		Packet.IndunId		= IndunId;
		// Sends the dungeon id together with the index of the character chosen for the arena.
		Packet.SelectCharacterIdx = SelectCharacterIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_SELECTARENACHARACTER>(Packet);
		return Send( Buf, Buf.Length );																									
	}
	
	// =======================================================
	// 인던 이벤트 PVP 매칭 요청
	// =======================================================	
	public bool ReqPvpEventMatching(ushort IndunId)
	{
		NetLock( ENET_LOCK.INDUNGEON );
		
		PacketDef.REQ_PVPEVENTMATCHING Packet 	= 	new PacketDef.REQ_PVPEVENTMATCHING();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_PVPEVENTMATCHING;
		Packet.IndunId		= IndunId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_PVPEVENTMATCHING>(Packet);
		return Send( Buf, Buf.Length );																		
	}
	
	// =======================================================
	// 인던 이벤트 PVP 매칭 취소 요청
	// =======================================================	
	public bool ReqCancelPvpEventMatching(ushort IndunId)
	{
		NetLock( ENET_LOCK.INDUNGEON );
		
		PacketDef.REQ_CANCELPVPEVENTMATCHING Packet 	= 	new PacketDef.REQ_CANCELPVPEVENTMATCHING();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_CANCELPVPEVENTMATCHING;
		Packet.IndunId		= IndunId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CANCELPVPEVENTMATCHING>(Packet);
		return Send( Buf, Buf.Length );																									
	}

	// =======================================================
	// 인던 이벤트 PVP 매칭 상태 요청
	// =======================================================	
	public bool ReqPvpEventMatchingState(ushort IndunId)
	{
		NetLock( ENET_LOCK.INDUNGEON );
		
		PacketDef.REQ_PVPEVENTMATCHINGSTATE Packet 	= 	new PacketDef.REQ_PVPEVENTMATCHINGSTATE();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_PVPEVENTMATCHINGSTATE;
		Packet.IndunId		= IndunId;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_PVPEVENTMATCHINGSTATE>(Packet);
		return Send( Buf, Buf.Length );																										
	}
	
	// =======================================================
	// 날개 착용 요청
	// =======================================================
	public bool ReqEquipWing(byte State)
	{
		// Wing requests share the WING bit.
		NetLock( ENET_LOCK.WING );
	
		PacketDef.REQ_EQUIP_WING Packet = new PacketDef.REQ_EQUIP_WING();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_EQUIPWING;
		Packet.State		= State;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_EQUIP_WING>(Packet);
		return Send( Buf, Buf.Length );																																
	}
	
	// =======================================================
	public bool ReqChangeWingCostume(ushort CostumeId)
	{
		NetLock( ENET_LOCK.WING );
		
		PacketDef.REQ_CHANGE_WING_COSTUME Packet = new PacketDef.REQ_CHANGE_WING_COSTUME();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_CHANGEWINGCOSTUME;
		Packet.CostumeId	= CostumeId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHANGE_WING_COSTUME>(Packet);
		return Send( Buf, Buf.Length );																															
	}
	
	// =======================================================
	// 날개 성장
	// =======================================================
	public bool ReqGrowingUpWing(byte bUsePointEx, ushort RecursiveCnt)
	{
		NetLock( ENET_LOCK.WING );
		
		PacketDef.REQ_GROWINGUP_WING Packet = new PacketDef.REQ_GROWINGUP_WING();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_GROWINGUPWING;
		// bUsePointEx and RecursiveCnt are passed through as given.
		Packet.bUsePointEx	= bUsePointEx;
		Packet.RecursiveCnt	= RecursiveCnt;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_GROWINGUP_WING>(Packet);
		return Send( Buf, Buf.Length );																															
	}
		
	// =======================================================
	// 날개 코스튬 구입
	// =======================================================
	public bool ReqBuyWingCostume(ushort CostumeID)
	{
		NetLock( ENET_LOCK.WING );
		
		PacketDef.REQ_BUY_WING_COSTUME Packet = new PacketDef.REQ_BUY_WING_COSTUME();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_BUYWINGCOSTUME;
		Packet.CostumeId	= CostumeID;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_BUY_WING_COSTUME>(Packet);
		return Send( Buf, Buf.Length );																																	
	}
	
	// =======================================================	
	// 영지 정보 리스트 요청
	// =======================================================
	public bool ReqTerritoryList()
	{
		// Territory requests, including booty sales, share the TERRITORY bit.
		NetLock( ENET_LOCK.TERRITORY );
		
		PacketDef.REQ_TERRITORYLIST Packet = 	new PacketDef.REQ_TERRITORYLIST();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_TERRITORYLIST;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_TERRITORYLIST>(Packet);
		return Send( Buf, Buf.Length );																																	
	}	
	
	// =======================================================
	public bool ReqTerritory(ushort TypeId)
	{
		NetLock( ENET_LOCK.TERRITORY );
		
		PacketDef.REQ_TERRITORY Packet = 	new PacketDef.REQ_TERRITORY();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_TERRITORY;
		Packet.Type			= TypeId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_TERRITORY>(Packet);
		return Send( Buf, Buf.Length );																																		
	}
	
	// =======================================================
	public bool ReqTerritoryReward(ushort TypeId, byte bComplete)
	{
		NetLock( ENET_LOCK.TERRITORY );
		
		PacketDef.REQ_TERRITORYREWARD Packet = 	new PacketDef.REQ_TERRITORYREWARD();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_TERRITORYREWARD;
		Packet.Type			= TypeId;
		// bComplete is passed through with the territory type.
		Packet.bComplete	= bComplete;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_TERRITORYREWARD>(Packet);
		return Send( Buf, Buf.Length );																																				
	}
	
	// =======================================================
	public bool ReqUpGradeTerritory(ushort TypeId)
	{
		NetLock( ENET_LOCK.TERRITORY );
		
		PacketDef.REQ_UPGRADETERRITORY Packet = new PacketDef.REQ_UPGRADETERRITORY();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_UPGRADETERRITORY;
		Packet.Type			= TypeId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_UPGRADETERRITORY>(Packet);
		return Send( Buf, Buf.Length );																												
	}
	
	// =======================================================
	public bool ReqSellBooty(ushort BootyId, ushort Amount)
	{
		NetLock( ENET_LOCK.TERRITORY );
		
		PacketDef.REQ_SELL_BOOTY Packet = new PacketDef.REQ_SELL_BOOTY();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_SELLBOOTY;
		Packet.BootyId		= BootyId;
		Packet.Amount		= Amount;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_SELL_BOOTY>(Packet);
		return Send( Buf, Buf.Length );																														
	}
	
	// =======================================================
	// 파티 가입
	// =======================================================	
	public bool ReqJoinParty(ulong CharacterIdx)
	{
		PacketDef.REQ_JOINPARTY Packet = new PacketDef.REQ_JOINPARTY();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_JOINPARTY;
		// Only MemberInfo.Idx is filled, and all other member fields go out with their default
		// values. The other overload sends a complete PARTYMEMBER_INFO.
		Packet.MemberInfo.Idx = CharacterIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_JOINPARTY>(Packet);
		return Send( Buf, Buf.Length );		
	}
		
	// =======================================================	
	public bool ReqJoinParty(PacketDataDef.PARTYMEMBER_INFO MemberInfo)
	{
		PacketDef.REQ_JOINPARTY Packet = new PacketDef.REQ_JOINPARTY();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_JOINPARTY;
		Packet.MemberInfo	= MemberInfo;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_JOINPARTY>(Packet);
		return Send( Buf, Buf.Length );			
	}
	
	// =======================================================	
	public bool AnsJoinParty(PacketDataDef.PARTYMEMBER_INFO MemberInfo, short Rtn)
	{
		PacketDef.ANS_JOINPARTY Packet = new PacketDef.ANS_JOINPARTY();
		Packet.Header.Cmd	= (ushort)ESEND_CMD.SEND_CMD_ANSJOINPARTY;
		// Answers carry the caller's result code in Header.Rtn, which request packets leave at its
		// default.
		Packet.Header.Rtn	= Rtn;
		Packet.MemberInfo	= MemberInfo;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.ANS_JOINPARTY>(Packet);
		return Send( Buf, Buf.Length );			
	}

	// =======================================================
	public bool ReqQuitParty(ulong CharacterIdx)
	{
		PacketDef.REQ_QUITPARTY Packet = new PacketDef.REQ_QUITPARTY();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_QUITPARTY;
		// Identifies the leaving member by character index; no lock bit is set.
		Packet.CharacterIdx		= CharacterIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_QUITPARTY>(Packet);
		return Send( Buf, Buf.Length );																
	}
	
	// =======================================================
	// 대상 캐릭터정보 요청
	// =======================================================	
	public bool ReqViewCharacterInfo( ulong CharacterIdx )
	{
		// Viewing another character sets the VIEW bit.
		NetLock( ENET_LOCK.VIEW );
		
		PacketDef.REQ_VIEWCHARACTERINFO Packet = new PacketDef.REQ_VIEWCHARACTERINFO();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_VIEWCHARACTER;
		Packet.CharacterIdx		= CharacterIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_VIEWCHARACTERINFO>(Packet);
		return Send( Buf, Buf.Length );																			
	}
	
	// =======================================================
	// 친구 등록
	// =======================================================	
	public bool ReqInsertFriend(string FriendName)
	{
		PacketDef.REQ_INSERTFRIEND Packet = new PacketDef.REQ_INSERTFRIEND();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_INSERTFRIEND;
		// Only the name inside FriendInfo is filled; the rest of the struct keeps its default
		// values.
		Packet.FriendInfo.szName= FriendName;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_INSERTFRIEND>(Packet);
		return Send( Buf, Buf.Length );																	
	}

	// =======================================================
	// 친구 등록 응답
	// =======================================================	
	public bool AnsInsertFriend(PacketDataDef.FRIEND_INFO FriendInfo, short Rtn)
	{
		PacketDef.ANS_INSERTFRIEND Packet = new PacketDef.ANS_INSERTFRIEND();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_ANSINSERTFRIEND;
		Packet.FriendInfo		= FriendInfo;
		// As with AnsJoinParty, the result code travels in the header next to the full FriendInfo.
		Packet.Header.Rtn		= Rtn;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.ANS_INSERTFRIEND>(Packet);
		return Send( Buf, Buf.Length );																	
	}		
	
	// =======================================================
	// 친구 삭제하기
	// =======================================================	
	public bool ReqDeleteFriend(string FriendName)
	{
		PacketDef.REQ_DELETEFRIEND Packet = new PacketDef.REQ_DELETEFRIEND();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_DELETEFRIEND;
		Packet.szFriendName		= FriendName;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_DELETEFRIEND>(Packet);
		return Send( Buf, Buf.Length );	
	}
	
	// =======================================================
	public bool ReqCharacterEvent(ushort EventId)
	{
		PacketDef.REQ_CHARACTEREVENT Packet = new PacketDef.REQ_CHARACTEREVENT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHARACTEREVENT;
		Packet.EventId			= EventId;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHARACTEREVENT>(Packet);
		return Send( Buf, Buf.Length );	
	}
	
	// =========================================================
	// 캐릭터 순위 리스트
	// =========================================================
	public bool ReqCharacterRankingList(ushort RankingType, ushort Page)
	{
		PacketDef.REQ_CHARACTERRANKINGLIST Packet = new PacketDef.REQ_CHARACTERRANKINGLIST();
		// Ranking lists are paged; RankingType and Page are passed through without a lock bit.
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHARACTERRANK;
		Packet.RankingType		= RankingType;
		Packet.Page				= Page;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHARACTERRANKINGLIST>(Packet);
		return Send( Buf, Buf.Length );	
	}
	
	// =========================================================
	public bool ReqCharacterIndunRankingList(ushort IndunId, ushort Page)
	{
		PacketDef.REQ_CHARACTERINDUNRANKINGLIST Packet = new PacketDef.REQ_CHARACTERINDUNRANKINGLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CHARACTERINDUNRANK;
		Packet.IndunId			= IndunId;
		Packet.Page				= Page;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CHARACTERINDUNRANKINGLIST>(Packet);
		return Send( Buf, Buf.Length );	
	}
	
	// =======================================================	
	// 캐시 
	// =======================================================	
	public bool ReqCashItemList(ushort Id, ushort Category)
	{
		// Cash-shop requests set the CASH bit. Those that involve a store read Store from
		// Global.GameMgr.m_StoreType at the moment of the call.
		NetLock( ENET_LOCK.CASH );		
		
		PacketDef.REQ_CASHITEMLIST Packet = new PacketDef.REQ_CASHITEMLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CASHITEMLIST;
		Packet.Id				= Id;
		Packet.Store			= (ushort)Global.GameMgr.m_StoreType;
		Packet.Category			= Category;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CASHITEMLIST>(Packet);
		return Send( Buf, Buf.Length );			
	}

	// =======================================================
	public bool ReqCashItemEventList(ushort Category)
	{
		NetLock( ENET_LOCK.CASH );				
		PacketDef.REQ_CASHITEMEVENTLIST Packet = new PacketDef.REQ_CASHITEMEVENTLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CASHITEMEVENTLIST;		
		Packet.Category			= Category;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CASHITEMEVENTLIST>(Packet);
		return Send( Buf, Buf.Length );			
	}
		
	// =======================================================
	public bool ReqBuyCashItem(ushort Id)
	{
		NetLock( ENET_LOCK.CASH );				
		PacketDef.REQ_BUYCASHITEM Packet = new PacketDef.REQ_BUYCASHITEM();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_BUYCASHITEM;
		Packet.Id				= Id;
		Packet.Store			= (ushort)Global.GameMgr.m_StoreType;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_BUYCASHITEM>(Packet);
		return Send( Buf, Buf.Length );																		
	}
	
	// =======================================================
	public bool ReqPaymentPayload(ushort ProductId)
	{
		NetLock( ENET_LOCK.CASH );		
		PacketDef.REQ_PAYMENTPAYLOAD Packet = new PacketDef.REQ_PAYMENTPAYLOAD();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_PAYMENTPAYLOAD;
		Packet.ProductId		= ProductId;
		Packet.Store			= (ushort)Global.GameMgr.m_StoreType;		

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_PAYMENTPAYLOAD>(Packet);
		return Send( Buf, Buf.Length );																				
	}
	
	// =======================================================
	public bool ReqPaymentPurchaseProduct( 	string szProductCode, string szPurchaseToken,
											string szPurchaseCode, string szPayload )
	{
		// Forwards the store's purchase data exactly as received: product code, purchase token,
		// purchase code and payload.
		NetLock( ENET_LOCK.CASH );		
		
		PacketDef.REQ_PAYMENTPURCHASEPRODUCT Packet = new PacketDef.REQ_PAYMENTPURCHASEPRODUCT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_PAYMENTPURCHASEPRODUCT;
		Packet.Store			= (ushort)Global.GameMgr.m_StoreType;		
		Packet.szProductCode	= szProductCode;
		Packet.szPurchaseToken	= szPurchaseToken;
		Packet.szPurchaseCode	= szPurchaseCode;
		Packet.szPayload		= szPayload;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_PAYMENTPURCHASEPRODUCT>(Packet);
		return Send( Buf, Buf.Length );																						
	}
	
	// =======================================================
	public bool ReqCancelPaymentPurchase(string szPayload)
	{
		NetLock( ENET_LOCK.CASH );			
		
		PacketDef.REQ_CANCELPAYMENTPURCHASE Packet = new PacketDef.REQ_CANCELPAYMENTPURCHASE();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_CANCELPAYMENTPURCHASE;
		Packet.Store			= (ushort)Global.GameMgr.m_StoreType;
		Packet.szPayload		= szPayload;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_CANCELPAYMENTPURCHASE>(Packet);
		return Send( Buf, Buf.Length );																								
	}	
	
	// =======================================================
	public bool ReqPaymentLogList(ulong PaymentIdx)
	{
		NetLock( ENET_LOCK.CASH );				
		PacketDef.REQ_PAYMENTLOGLIST Packet = new PacketDef.REQ_PAYMENTLOGLIST();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_PAYMENTLOGLIST;
		// PaymentIdx is passed through as given, with the CASH bit set.
		Packet.PaymentIdx		= PaymentIdx;

		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_PAYMENTLOGLIST>(Packet);
		return Send( Buf, Buf.Length );																								
	}
	
	// =======================================================
	public bool ReqWithdrawPayment(ulong PaymentIdx)
	{
		NetLock( ENET_LOCK.CASH );				
	
		PacketDef.REQ_WITHDRAWPAYMENT Packet = new PacketDef.REQ_WITHDRAWPAYMENT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_WITHDRAWPAYMENT;
		Packet.PaymentIdx		= PaymentIdx;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_WITHDRAWPAYMENT>(Packet);
		return Send( Buf, Buf.Length );																																
	}
	
	// =======================================================
	public bool ReqRecvCoupon(string szSerial)
	{
		// Coupon redemption also uses the CASH bit.
		NetLock( ENET_LOCK.CASH );						
		
		PacketDef.REQ_RECVCOUPON Packet = new PacketDef.REQ_RECVCOUPON();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_RECVCOUPON;
		Packet.szSerial			= szSerial;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_RECVCOUPON>(Packet);
		return Send( Buf, Buf.Length );																														
	}
	
	// =======================================================
	// 받지않은 선물 받기 요청
	// =======================================================
	public bool ReqRecvGift()
	{
		// Header-only request that sets no lock bit.
		PacketDef.REQ_RECVGIFT Packet = new PacketDef.REQ_RECVGIFT();
		Packet.Header.Cmd		= (ushort)ESEND_CMD.SEND_CMD_RECVGIFT;
		
		byte[] Buf = CPacket.PacketToBytes<PacketDef.REQ_RECVGIFT>(Packet);
		return Send( Buf, Buf.Length );																																		
	}	
}
