// The game-server stand-in: stands in for the game's entry and session servers, which are not rebuilt.
// Plain: it keeps accounts and their characters in memory and holds no game rules.
// Port: the first argument, else the environment variable GAME_SERVER_PORT, else 27100 (the patch
// list's [Connect Server] names it). Roles: the entry server listens on 127.0.0.1:PORT, the session
// server on 127.0.0.1:PORT+1, where ANS_ENTERSERVER sends the client. Run:
//   dotnet run --project stubs/GameServer [PORT]
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PacketDataDef;

public class Program
{
	public const int DEFAULT_PORT = 27100;
	public static int m_Port;

	public static void Main(string[] Args)
	{
		string Setting = (Args.Length > 0) ? Args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		m_Port = string.IsNullOrEmpty(Setting) ? DEFAULT_PORT : int.Parse(Setting);

		Thread Session = new Thread(() => Listen(m_Port + 1, ESERVER_TYPE.SERVER_TYPE_SESSION));
		Session.IsBackground = true;
		Session.Start();
		Listen(m_Port, ESERVER_TYPE.SERVER_TYPE_ENTRY);
	}

	static void Listen(int Port, ESERVER_TYPE Type)
	{
		TcpListener Listener = new TcpListener(IPAddress.Loopback, Port);
		Listener.Start();
		Console.WriteLine("{0} on 127.0.0.1:{1}", Type, Port);
		while (true)
		{
			Thread Client = new Thread(new CConnection(Listener.AcceptSocket(), Type).Run);
			Client.IsBackground = true;
			Client.Start();
		}
	}
}

/// <summary>
/// The game-server stand-in's account: found by site and user id (REQ_SERVERINFO, REQ_LOGIN), with
/// its characters, in memory while the stand-in runs. Connections work on it under g_Lock.
/// </summary>
public class CAccount
{
	public static readonly object g_Lock = new object();
	public static Dictionary<string, CAccount> g_Accounts = new Dictionary<string, CAccount>();
	static ulong g_LastCharacterIdx;

	public ulong m_Idx;
	public List<CCharacter> m_Characters = new List<CCharacter>();

	public static CAccount Get(ushort SId, string UId, out bool bInsert)
	{
		CAccount Account;
		bInsert = !g_Accounts.TryGetValue(SId + "/" + UId, out Account);
		if (bInsert)
		{
			Account = new CAccount();
			Account.m_Idx = (ulong)g_Accounts.Count + 1;
			g_Accounts.Add(SId + "/" + UId, Account);
		}
		return Account;
	}

	public static IEnumerable<CAccount> All() { return g_Accounts.Values; }

	public static ulong NewCharacterIdx()
	{
		return ++g_LastCharacterIdx;
	}

	public int Find(ulong CharacterIdx)
	{
		return m_Characters.FindIndex(Character => Character.m_Info.Idx == CharacterIdx);
	}
}
