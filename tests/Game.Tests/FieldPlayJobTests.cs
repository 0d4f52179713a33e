using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Field play from the start (issue 17): in the hunting field beside the town the hero moves, targets, uses its skill,
/// kills, levels and loots, and hunts by itself.
/// </summary>
public class FieldPlayJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	// The Host's "field" command: the world map's move to the hunting field.
	static void ToHuntingField()
	{
		LoginJobs.ToTown();
		Global.NetworkMgr.ReqMoveWorldMap(1001);
		LoginJobs.WaitForField(1001);
		LoginJobs.WaitFor("SystemMenuWindow/Select");
	}

	[Fact]
	public void Dev()
	{
		ToHuntingField();
		Boot.Frames(100);
		Console.WriteLine(Boot.ScreenText());
		Console.WriteLine("monsters: " + Global.ObjectMgr.Monsters.Count);
		Console.WriteLine("hero at " + Global.HERO.Unit.ModelTransform.position);
		foreach (var kv in Global.ObjectMgr.Monsters) Console.WriteLine("monster " + kv.Key + " " + kv.Value);
		foreach (CMonsterModelControl c in UnityEngine.Object.FindObjectsOfType<CMonsterModelControl>()) Console.WriteLine("model " + c.name + " " + c.transform.position + " parent " + c.transform.parent + " active " + c.gameObject.activeInHierarchy);
		GameObject mon = Boot.Find("Monster01.unity3d");
		Console.WriteLine("found " + mon);
		Input.Tap(mon.GetComponentInChildren<Collider>());
		Boot.Frames(5);
		Console.WriteLine("target " + Global.HERO.GetTarget());
		Console.WriteLine(Boot.ScreenText().Split('\n').Where(l => l.Contains("Target")).Aggregate("", (a, b) => a + b + "\n"));
		LoginJobs.Click("BottomWindow/Skill1");
		Boot.Frames(200);
		Console.WriteLine("target " + Global.HERO.GetTarget() + " monsters " + Global.ObjectMgr.Monsters.Count + " exp " + Global.HERO.ObjectInfo.m_Exp);
		LoginJobs.Click("BottomWindow/Skill1");
		Boot.Frames(200);
		Console.WriteLine("target " + Global.HERO.GetTarget() + " monsters " + Global.ObjectMgr.Monsters.Count + " exp " + Global.HERO.ObjectInfo.m_Exp+ " money " + Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY));
		Console.WriteLine(Boot.ScreenText());
	}
}
