/*
 * Runs one asynchronous TCP client connection that frames, checks and queues packets, leaving what
 * happens to them to subclasses through the virtual On hooks. Connect starts BeginConnect, and
 * ConnectComplete reports the result through OnConnect; once connected, RecvPost and RecvComplete
 * keep a receive posted, split m_Recv into header-prefixed packets, check them and hand each
 * payload to OnRecv. Send compresses data behind a TCP_HEADER into m_Send, and SendPost and
 * SendComplete drain that buffer one send at a time. A failed check, a zero-byte read or a false
 * hook result ends in Close, which hard-closes the socket, clears both buffers and calls OnClose.
 */
using UnityEngine;
using System;
using System.Net; 
using System.Runtime.InteropServices;
using System.Net.Sockets;
using NetWork;

namespace NetWork.Tcp
{
	public class  CSocket
	{
	    protected UInt16 m_Port;
	    protected String m_Ip = "127.0.0.1";
	    /// <summary>
	    /// Created up front so Connect can be called without any setup; Delete swaps in a new
	    /// instance.
	    /// </summary>
	    protected Socket m_Sock = new Socket(AddressFamily.InterNetwork, 
	                                        SocketType.Stream,
	                                        ProtocolType.Tcp); 
	    
	    /// <summary>
	    /// Outgoing bytes queue here from Offset 0; a nonzero Offset means a send may still be in
	    /// flight.
	    /// </summary>
	    protected CBuffer m_Send = new CBuffer(CTcp.SOCKET_BUFF_SIZE);
	    /// <summary>
	    /// Holds received bytes not yet framed into packets and is sized at twice the send buffer.
	    /// </summary>
	    protected CBuffer m_Recv = new CBuffer(CTcp.SOCKET_BUFF_SIZE << 1); 

	    public CSocket() 
	    { 
	    } 
	    
	    public UInt16 Port
	    {
	    	get
	    	{
	    		return this.m_Port;
	    	}
	    }
	    public String Ip
	    {
	    	get
	    	{
	    		return this.m_Ip;
	    	}
	    }

	    /// <summary>
	    /// Gets one payload of DataSize bytes starting at index 0 of Data; returning false makes
	    /// RecvComplete close the connection.
	    /// </summary>
	    virtual protected bool OnRecv(byte[] Data, int DataSize) 
	    { 
	        return true; 
	    } 
	    
	    /// <summary>
	    /// Gets the byte count of each finished send; returning false makes SendComplete close
	    /// instead of sending the rest.
	    /// </summary>
	    virtual protected bool OnSend(int DataSize)
	    {
	        return true;
	    } 
	    
	    /// <summary>
	    /// Called with the connect result before the first receive is posted or the failed socket
	    /// is closed.
	    /// </summary>
	    virtual protected void OnConnect(bool bConnected) 
	    { 
	    } 

	    virtual protected void OnClose() 
	    { 
	    } 

	    /// <summary>
	    /// Connects a fresh socket object rather than the one used so far; the return value only
	    /// says the attempt started.
	    /// </summary>
	    virtual public bool Reconnect(UInt16 Port, String Ip)
	    {
	    	this.Delete();
	        return Connect(Port, Ip); 
	    } 

	    virtual public void Delete()
	    {
	        lock (m_Sock)
	        {
	            m_Sock = null;  
	            m_Sock = new Socket(AddressFamily.InterNetwork, 
	                                            SocketType.Stream,
	                                            ProtocolType.Tcp); 
	        } 
	    }

	    public void Close() 
	    { 
	        try 
	        {
	            lock (m_Sock)
	            {
	                // With no valid handle, Close returns here, so the buffers are not cleared and
	                // OnClose is not called.
	                if ((int)m_Sock.Handle > 0) 
	                {
	                    // A linger time of zero drops unsent data and closes at once instead of
	                    // waiting.
	                    m_Sock.LingerState = new LingerOption(true, 0);
	                    m_Sock.Close(); 
	                } 
	                else return; 
	            } 
	        } 
	        catch (SocketException err) 
	        { 
	        	UnityEngine.Debug.Log(err.Message);
	        }             
	        catch (ObjectDisposedException) { return; }
	        
	        lock(m_Send)
	        {
	            m_Send.Clear();
	        } 
	        
	        lock (m_Recv)
	        {
	            m_Recv.Clear();
	        } 

	        OnClose(); 
	    } 

	    public bool Connect(UInt16 Port, String Ip) 
	    { 
	        try
	        {
	            lock (m_Sock) 
	            {
	                m_Port = Port; 
	                m_Ip = Ip; 

	                // Returns before the connection exists, so true from Connect means only that
	                // the attempt began; ConnectComplete gets the socket as its state.
	                m_Sock.BeginConnect(
	                    new IPEndPoint(System.Net.IPAddress.Parse(m_Ip), m_Port), 
	                    new AsyncCallback(ConnectComplete), m_Sock); 
	            } 
	        }
	        catch (SocketException err) 
	        { 
	            lock (m_Sock)
	            {
	                Close(); 
	            } 
	            UnityEngine.Debug.Log(err.Message);
	            return false; 
	        } 

	        return true; 
	    } 

	    private void ConnectComplete(IAsyncResult ar) 
	    { 
	        try 
	        { 
	            m_Sock.EndConnect(ar); 
	        } 
	        catch (SocketException err) 
	        { 
	            UnityEngine.Debug.Log(err.Message);
	        } 

	        // The socket passed to BeginConnect is used for the result, not whatever m_Sock holds
	        // now.
	        Socket Sock = (Socket)ar.AsyncState; 

	        OnConnect(Sock.Connected);
	        
	        lock (Sock)
            {
                if (Sock.Connected) 
                {
                    RecvPost(); //继续接收数据
                } 
                else 
                {
                    Close(); 
                } 
            } 
	    } 

	    protected void RecvPost() 
	    { 
	        try 
	        {
	            // Expand gets the same count that BeginReceive then reads at Offset, so new bytes
	            // are appended after any partial packet.
	            m_Recv.Expand(CTcp.SOCKET_BUFF_SIZE); 
	            m_Sock.BeginReceive(m_Recv.Buff, 
	                                   m_Recv.Offset,
	                                   CTcp.SOCKET_BUFF_SIZE, 
	                                   SocketFlags.None,
	                                   new AsyncCallback(RecvComplete), m_Sock); 
	        }
	        catch (SocketException err) 
	        { 
	        	UnityEngine.Debug.Log(err.Message);
	        } 
	        catch (ObjectDisposedException) { } // closed while the last receive was handled: Close already ran
	    } 

	    private void RecvComplete(IAsyncResult ar) 
	    { 
	        Socket Sock = (Socket)ar.AsyncState;
	        if (Sock != m_Sock) return; // a receive of the socket that Delete replaced
	        int RecvBytes = 0; 

	        try 
	        { 
	            RecvBytes = Sock.EndReceive(ar); 
	        } 
	        catch (SocketException err) 
	        { 
	        	UnityEngine.Debug.Log(err.Message);
	        	if (err.SocketErrorCode == SocketError.OperationAborted) return; // closed here: Close already ran
	        } 
	        catch (ObjectDisposedException) { return; }

	        // Close clears m_Recv under the same lock, so it cannot run while a receive is handled.
	        lock (m_Recv)
	        {
	            if (RecvBytes > 0) 
	            { 
	                bool bRecvSucess = true; 

	                //收到新数接收缓冲区偏移地址更新 
	                m_Recv.Offset += RecvBytes; 

	                // Each packet starts with a TCP_HEADER whose Size counts the header plus the
	                // payload.
	                int PacketHeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));

	                //分包处理 
	                do 
	                { 
	                    int PacketRecved = m_Recv.Offset; 
	                    if (PacketRecved < PacketHeaderSize) break; 

	                    // The header is always read from index 0, because every handled packet is
	                    // shifted off the front of the buffer.
	                    TCP_HEADER TmpPacket = CPacket.BytesToStruct<TCP_HEADER>(m_Recv.Buff); 
	                    if (TmpPacket.Ver == CPacket.TCP_PACKET_HEADER_VER) 
	                    { 
	                        //没有收够一个包的大小 
	                        if (PacketRecved < TmpPacket.Size) break; 

	                        //收到有效网络包 
	                        if ((TmpPacket.Size > PacketHeaderSize) && (TmpPacket.Size <= m_Recv.BuffSize)) 
	                        { 
	                            m_Recv.Offset -= PacketHeaderSize;//减掉包头 
	                            // Moves everything after the header to index 0, so the payload now
	                            // begins at the start of the buffer.
	                            Buffer.BlockCopy(m_Recv.Buff, PacketHeaderSize, m_Recv.Buff, 0, m_Recv.Offset); 

	                            // Size counts the header, e.g. Size 112 with the 12-byte header leaves
	                            // 100 payload bytes.
	                            int DataSize = (int)TmpPacket.Size - PacketHeaderSize; 

	                            byte[] RecvData = m_Recv.Buff;
	                            // The CRC covers only the payload, which now sits at index 0.
	                            if (TmpPacket.Crc == Encryption.CCRC.CRC16(RecvData, (int)(DataSize))) 
	                            {
	                                // Each packet must carry the next value of the running receive
	                                // counter; a skipped or repeated packet closes the connection.
	                                if (TmpPacket.Seq == m_Recv.AddSeq()) 
	                                {
	                                    bRecvSucess = OnRecv(m_Recv.Buff, (int)(DataSize));
	                                } 
	                                else bRecvSucess = false; 
	                            } 
	                            else bRecvSucess = false; 

	                            // Example: Offset 130 with Size 112 becomes 118 after the header
	                            // is removed and 18 here; those 18 bytes move to the front and the
	                            // loop tries to read another header.
	                            m_Recv.Offset -= DataSize;
	                            if (m_Recv.Offset > 0) 
	                            { 
	                                Buffer.BlockCopy( 
	                                    m_Recv.Buff, DataSize, m_Recv.Buff, 0, m_Recv.Offset); 
	                            } 
	                            else if (m_Recv.Offset < 0) 
	                            {  
	                                bRecvSucess = false; 
	                            } 
	                        } 
	                        else bRecvSucess = false; 
	                    } 
	                    else bRecvSucess = false; 

	                    //异常包 
	                    if (bRecvSucess == false) break; 

	                } while(bRecvSucess); 

	                // Another receive is posted only after every complete packet in the buffer has
	                // passed its checks.
	                if (bRecvSucess) 
	                {
	                    RecvPost(); //继续接收 
	                } 
	                else 
	                {
	                    Close(); 
	                } 

	            } 
	            else Close(); //连接已经断开 
	        }
	    } 

	    protected void SendPost() 
	    { 
	        try
	        {
	            // Sends the whole queued range from index 0, passing this object as the state.
	            m_Sock.BeginSend(m_Send.Buff, 0, m_Send.Offset, 
	                SocketFlags.None, new AsyncCallback(SendComplete), this); 
	        }
	        catch (SocketException err) 
	        { 
	        	UnityEngine.Debug.Log(err.Message);
	        }  
	        catch (ObjectDisposedException) { } // closed while the last send completed: Close already ran
	    } 

	    virtual public bool Send(byte[] Data, int DataSize) 
	    {
	        // Refuses data before ConnectComplete has succeeded or after the socket is closed,
	        // without closing anything.
	        if (m_Sock.Connected == false) return false;  //发送数据的时候控制权口 
	        
	        bool bSendRet = false; 

	        lock (m_Send) 
	        { 
	            bool bPostSend = false; 
	            // A send is started only when the queue was empty; otherwise SendComplete posts
	            // the rest, so just one send is in flight at a time.
	            if (m_Send.Offset == 0) 
	            { 
	                bPostSend = true; 
	            } 
	 
	            int PacketHeaderSize = Marshal.SizeOf(typeof(TCP_HEADER)); 
	            
	            //需要发送数据的大小unsigned long 32位压缩编码时大小会增大一点 
	            int TmpDataSize = (int)DataSize + 4; 
	         
	            //保证空间足够 
                m_Send.Expand(TmpDataSize + PacketHeaderSize);
                // Writes the compressed data just past room left for the header; TmpDataSize goes
                // in as the space allowed and comes back as the compressed length.
                if (Compression.CLHA.Compress(
                                        Data, 
                                        DataSize, 
                                        m_Send.Buff, 
                                        m_Send.Offset + PacketHeaderSize,
                                        ref TmpDataSize
                                        ))
                {
                    int TmpPacketSize = PacketHeaderSize + TmpDataSize;
                    
                    //加入MTU发送队列 
                    TCP_HEADER Packet;
                    Packet.VerAndSize = 0;  
                    // The CRC is taken over the compressed bytes, matching the payload check in
                    // RecvComplete.
                    Packet.Crc = Encryption.CCRC.CRC16(m_Send.Buff, (m_Send.Offset + PacketHeaderSize), TmpDataSize);
                    Packet.Protocol = 0;
                    Packet.Seq = (UInt32)m_Send.AddSeq();
                    Packet.Ver = CPacket.TCP_PACKET_HEADER_VER;
                    Packet.Size = (UInt32)TmpPacketSize;
                    
                    // The header fills the gap left in front of the compressed data, at the old
                    // Offset.
                    System.Buffer.BlockCopy(
                            CPacket.PacketToBytes(Packet), 
                            0, 
                            m_Send.Buff, 
                            m_Send.Offset, 
                            PacketHeaderSize);
                    // Example: header 12 and compressed 50 move Offset from 0 to 62, and SendPost
                    // then sends all 62.
                    m_Send.Offset += TmpPacketSize; 

                    bSendRet = true; 
                     
                    //异步驱动发送缓冲区数据 
                    if (bPostSend) SendPost();	 
                }
	        } 
	        
	        //异常处理 
	        if (!bSendRet) 
	        {
	            // Reached only when compression fails; the caller gets false and the connection is
	            // closed.
	            Close(); 
	        } 

	        return bSendRet; 
	    } 

	    void SendComplete(IAsyncResult ar) 
	    { 
	        int SendBytes = 0; 

	        try
	        {
	            SendBytes = m_Sock.EndSend(ar);
	        }
	        catch (SocketException err) 
	        { 
	        	UnityEngine.Debug.Log(err.Message);
	        }
	        
	        // The hook sees the count even when EndSend failed and the count is 0.
	        bool bDataSend = OnSend(SendBytes); 
	        
	        if (SendBytes > 0) 
	        {
	            lock(m_Send) 
	            { 
	                m_Send.Offset -= SendBytes; 
	                if (m_Send.Offset > 0) 
	                { 
	                    // Shifts the unsent tail to the front so the next SendPost starts at index
	                    // 0.
	                    Buffer.BlockCopy(m_Send.Buff, SendBytes, 
	                                                m_Send.Buff, 0, m_Send.Offset); 
	                         
	                    //继续发送 
	                    if (bDataSend)
	                    {
	                        // When the queue is empty no send is posted, and the next Send starts
	                        // one because Offset is 0 again.
	                        SendPost();
	                    }
	                } 
	                else if (m_Send.Offset < 0) 
	                { 
	                    //发送错误 
	                    bDataSend = false; 
	                } 
	            } 
	        } 
	        else 
	        {
	            //发送错误 
	            bDataSend = false; 
	        } 
	        

	        //发送错误处理 
	        if (!bDataSend) 
	        {
	            // A zero-byte send, a failed send or a false OnSend closes the connection.
	            Close(); //断开连接 
	        } 

	    } 
		
	} //class CSocket
}//namespace NetWork.Tcp
