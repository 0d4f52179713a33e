extern alias GameServer;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;


/// <summary>
/// The first jobs from the start, through the client's own windows and the game-server stand-in, as the Host's
/// typed commands run them. Each step starts from the end of the one before.
/// </summary>
public static class LoginJobs
{
	static bool s_Server;

	// The stand-in in this process on the patch list's port (GAME_SERVER_PORT, else 27100), unless one listens there.
	public static void StartServer()
	{
		if (s_Server) return;
		s_Server = true;
		int Port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "27100");
		try
		{
			foreach (int p in new[] { Port, Port + 1 }) { TcpListener l = new TcpListener(IPAddress.Loopback, p); l.Start(); l.Stop(); }
		}
		catch (SocketException) { return; }
		Thread Server = new Thread(() => GameServer::Program.Main(new[] { Port.ToString() }));
		Server.IsBackground = true;
		Server.Start();
		for (int i = 0; i < 100 && !IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == Port); i++) Thread.Sleep(20);
	}

	// Closes the connection and forgets the client: engine, Global's managers and the saved settings; after a test
	// the stand-in forgets its accounts, guilds and parties too, so that each test starts on a new server.
	public static void StopClient(bool bServer = true)
	{
		if (bServer)
			lock (GameServer::CAccount.g_Lock)
			foreach (System.Type t in typeof(GameServer::Program).Assembly.GetTypes())
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						MethodInfo Clear = f.FieldType.IsArray ? null : f.FieldType.GetMethod("Clear", System.Type.EmptyTypes);
						if (Clear != null && !f.FieldType.GetGenericArguments().Any(a => a == typeof(System.Type) || typeof(MemberInfo).IsAssignableFrom(a)))
							Clear.Invoke(f.GetValue(null), null);
					}
		if (typeof(Global).GetField("g_NetworkManager", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) != null) Global.NetworkMgr.Delete();
		foreach (FieldInfo f in typeof(Global).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
	}

	// Clicks the object at Path once the client's net lock has gone (an answer still on its way holds the screen, as the
	// client's handlers mean it to) and the object is shown, as a player waits for the screen.
	public static void Click(string Path)
	{
		Wait(() => !Global.NetworkMgr.IsNetLock() && Boot.Find(Path) != null);
		GameObject go = Boot.Find(Path);
		Assert.True(go != null, "no " + Path);
		UICamera.Click(go);
		Boot.Frames(1);
	}
	public static void Type(string Path, string Text) { Boot.Find(Path).GetComponent<UIInput>().value = Text; Boot.Frames(1); }
	public static string Label(string Path) { return Boot.Find(Path).GetComponent<UILabel>().text; }

	// What the client writes to the error log while Run runs (into Log, which Run may read as it goes).
	public static string ErrorsWhile(Action Run, StringWriter Log = null)
	{
		Log = Log ?? new StringWriter();
		TextWriter Errors = Console.Error;
		Console.SetError(Log);
		try { Run(); }
		finally { Console.SetError(Errors); }
		return Log.ToString();
	}

	// Clicks the big chat's line of that player, then the Button-th of the buttons it opens (0 info, 1 whisper, 2 friend,
	// 3 party, 4 guild, 5 block).
	public static void ChatLineButton(string Name, int Button)
	{
		CChatWindow Chat = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
		UICamera.Click(Chat.m_BigChatGrid.GetComponentsInChildren<CChatMsgCell>().First(c => c.m_CellText.text.Contains("[" + Name + "]")).gameObject);
		UICamera.Click(Chat.m_BigChatGrid.GetComponentsInChildren<CChatMsgCell>().First(c => c.m_BtnCell.activeSelf).m_Buttons[Button].gameObject);
	}

	// The stand-in's answers and timers and the client's cooldowns run on the wall clock, and a frame takes 5 ms or more
	// of it, by machine: a step waits for its result for at most this long, room for a slow machine and a fast one.
	public const double WAIT_SECONDS = 60;
	// A dungeon hunted down by auto-hunt walks and fights for thousands of frames: room for a slow machine.
	public const double HUNT_SECONDS = 180;

	// Runs frames until Done holds, for at most Seconds of wall-clock time; answers whether it holds.
	public static bool Wait(Func<bool> Done, double Seconds = WAIT_SECONDS)
	{
		Stopwatch Clock = Stopwatch.StartNew();
		while (!Done() && Clock.Elapsed.TotalSeconds < Seconds && !Engine.QuitRequested) Boot.Frames(1);
		return Done();
	}

	// Runs frames until Done holds.
	public static void Until(Func<bool> Done, double Seconds = WAIT_SECONDS) { Assert.True(Wait(Done, Seconds)); }

	// Runs frames until the object at Path is shown.
	public static void WaitFor(string Path) { Assert.True(Wait(() => Boot.Find(Path) != null), "no " + Path); }

	// A new player accepts the terms and signs in with the Login button (Google, through the activity
	// stand-in), or with another locale's button; the server list shows.
	public static void ToServerList(string LoginButton = "LoginWindow/Login")
	{
		StartServer();
		StopClient(false);
		Boot.Start();
		Boot.Frames(60);
		Click("WebNoticeWindow/Back");
		Click("TOSWindow/LeftToggle");
		Click("TOSWindow/RightToggle");
		Boot.Frames(60);
		Click(LoginButton);
		WaitFor("ServerSelectWindow/List/Grid/ServerSelectCell");
	}

	// The server picked, the client moves to the session server and the select scene.
	public static void ToSelectScene()
	{
		ToServerList();
		Click("ServerSelectWindow/List/Grid/ServerSelectCell");
		Click("ServerSelectWindow/Select");
		WaitForField((ushort)EMAP.Select);
	}

	// A character created, then Start: the character's info, the town and the map entry, and the requests the entry makes
	// (the quests given by themselves) answered.
	public static void ToTown()
	{
		ToSelectScene();
		WaitFor("CreateWindow/Create");
		Click("CreateWindow/Create");
		Type("MsgBoxEdit/Input", "Hero");
		Click("MsgBoxEdit/OK");
		WaitFor("SelectWindow/Start");
		Click("SelectWindow/Start");
		WaitFor("SystemMenuWindow/Select");
		Wait(() => Global.QuestMgr.GetQuestList().Sum(l => l.Count) > 0);
	}

	// A player past the new character's guide (NpcJobTests plays it to its end): its data dropped, as
	// CGameManager.CheckGuideComplete does once the guide is complete, its window gone and the back key free again.
	public static void PastTheGuide()
	{
		Global.GameMgr.m_GuideData = null;
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GuideWindow);
		Global.GameMgr.LockESC = false;
	}

	public static void WaitForField(ushort FieldId)
	{
		Wait(() => Global.SceneMgr.CurrentFieldID == FieldId && !Global.IsLoading);
	}
}

public class LoginJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	[Fact]
	public void GoogleSignInShowsTheServerList()
	{
		LoginJobs.ToServerList();

		Assert.Equal("Local", LoginJobs.Label("ServerSelectWindow/List/Grid/ServerSelectCell/Name"));
		Assert.Equal(PacketDataDef.ESERVER_TYPE.SERVER_TYPE_ENTRY, Global.NetworkMgr.ServerType);
		Assert.Equal(EACCOUNT_TYPE.Google, Global.GameMgr.m_Option.AccountType);
		Assert.Equal(File.ReadAllText(Application.persistentDataPath + "/GoogleAccount.txt"), GlobalValue.AccountID);
		Assert.Equal("player" + GlobalValue.AccountID + "@example.com", GlobalValue.EMail);
	}

	// The Thai locale (the Host's GAME_LOCALE) offers the guest button instead: it signs in as a guest.
	[Fact]
	public void ThaiGuestButtonSignsInAsAGuest()
	{
		Environment.SetEnvironmentVariable("GAME_LOCALE", "TH");
		try
		{
			LoginJobs.ToServerList("LoginWindow/OtherLogin/Guest");
		}
		finally { Environment.SetEnvironmentVariable("GAME_LOCALE", null); }

		Assert.Null(Boot.Find("LoginWindow/Login"));
		Assert.Equal(EACCOUNT_TYPE.Guest, Global.GameMgr.m_Option.AccountType);
		Assert.Equal("Local", LoginJobs.Label("ServerSelectWindow/List/Grid/ServerSelectCell/Name"));
		Assert.False(File.Exists(Application.persistentDataPath + "/GoogleAccount.txt"));
	}

	[Fact]
	public void ServerSelectMovesToTheSessionServerAndTheSelectScene()
	{
		LoginJobs.ToSelectScene();

		Assert.Equal(PacketDataDef.ESERVER_TYPE.SERVER_TYPE_SESSION, Global.NetworkMgr.ServerType);
		Assert.Equal((ushort)EMAP.Select, Global.SceneMgr.CurrentFieldID);
		Assert.Equal("Select", Application.loadedLevelName);
		Assert.Null(Boot.Find("ServerSelectWindow/Select"));
	}

	[Fact]
	public void CharacterCreateRefusesOneLetterAndListsTheNewCharacter()
	{
		LoginJobs.ToSelectScene();
		LoginJobs.WaitFor("CreateWindow/Create");
		LoginJobs.Click("CreateWindow/Race1");
		LoginJobs.Click("CreateWindow/Class1");

		LoginJobs.Click("CreateWindow/Create");
		LoginJobs.Type("MsgBoxEdit/Input", "A");
		LoginJobs.Click("MsgBoxEdit/OK");
		Assert.Equal(Global.DataMgr.GetInterFaceText(263), LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/OK");

		LoginJobs.Click("CreateWindow/Create");
		LoginJobs.Type("MsgBoxEdit/Input", "Hero");
		LoginJobs.Click("MsgBoxEdit/OK");
		LoginJobs.WaitFor("SelectWindow/Name");

		Assert.Null(Boot.Find("CreateWindow/Create"));
		Assert.Equal("Hero", LoginJobs.Label("SelectWindow/Name"));
		Assert.Equal("Elf", LoginJobs.Label("SelectWindow/Race"));
		Assert.Equal("Ranger", LoginJobs.Label("SelectWindow/Class"));
	}
}
