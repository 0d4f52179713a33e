using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 21's jobs from the start: the town's NPC, its talk, friendship and shop, quests, achievements, attendance and
/// the guide, through the client's own windows and the game-server stand-in.
/// </summary>
public class NpcJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	const uint NPC_ID = 50001;

	static CNpc WaitForNpc()
	{
		for (int i = 0; i < 400 && (Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_NPC, NPC_ID) as CNpc)?.Unit == null; i++) Boot.Frames(1);
		CNpc Npc = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_NPC, NPC_ID) as CNpc;
		Console.WriteLine("npc " + (Npc == null) + " " + (Npc?.Unit == null) + " " + string.Join(",", Global.DynamicPoolMgr.PrefabPoolCollection.Select(x => x.PrefabName + "/" + x.PoolType + "/" + (x.Prefab == null ? "null" : x.Prefab.PrefabName))));
		Assert.NotNull(Npc?.Unit);
		return Npc;
	}

	[Fact]
	public void TalkToTheNpc()
	{
		LoginJobs.ToTown();
		CNpc Npc = WaitForNpc();
		Boot.Frames(20);
		Global.NetworkMgr.ReqNpcTalk(NPC_ID);
		LoginJobs.WaitFor("NpcWindow/Name");
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("NpcWindow/MainBtns/Btn1");
		Boot.Frames(20);
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("NpcWindow/CommScroll/List/Grid/NpcCommCell");
		Boot.Frames(20);
		Console.WriteLine(Boot.ScreenText());
	}
}
