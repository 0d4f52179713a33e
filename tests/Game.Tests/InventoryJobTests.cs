using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero's own jobs (inventory, item info, bag expansion, equipment, status, inspect, skills, quick slots) from
/// the start, through the client's own windows and the game-server stand-in (LoginJobs has the steps before).
/// </summary>
public class InventoryJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	[Fact]
	public void Explore()
	{
		LoginJobs.ToTown();
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
	}
}
