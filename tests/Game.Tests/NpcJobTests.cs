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
		WaitForNpc();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) if (t.name.Contains("Npc0")) { string p = t.name; for (Transform q = t.parent; q != null; q = q.parent) p = q.name + "/" + p; Console.WriteLine("PATH " + p + " " + (t.GetComponent<Collider>() != null)); }
	}
}
