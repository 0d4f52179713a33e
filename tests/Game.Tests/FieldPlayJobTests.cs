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
	}
}
