using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 18's jobs from the start, as the Host's typed commands run them (LoginJobs has the steps before): the full map
/// and the world map's move to another field, the portal NPC, death and revival, transformation.
/// </summary>
public class TravelJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	static void Until(Func<bool> Done)
	{
		for (int i = 0; i < 600 && !Done(); i++) Boot.Frames(1);
		Assert.True(Done());
	}

	// The minimap's map button, the world map tab and the hunting field's button; the move paid (its price) and loaded.
	public static void ToHuntingField()
	{
		LoginJobs.Click("MapWindow/m_Minimap/OpenMap");
		LoginJobs.Click("MapWindow/m_TabBtn/WorldMap");
		LoginJobs.Click("MapWindow/m_WorldMap/Hunt");
		LoginJobs.Click("MsgBox3Btn/Left");
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.WaitForField(1001);
		LoginJobs.WaitFor("MapWindow/m_MiniMapName");
	}

	[Fact]
	public void TheFullMapOpensAndTheWorldMapMovesToTheHuntingField()
	{
		LoginJobs.ToTown();
		LoginJobs.Click("MapWindow/m_Minimap/OpenMap");
		Assert.True(Boot.Find("MapWindow/m_CloseButton") != null);
		Assert.Null(Boot.Find("MapWindow/m_Minimap/OpenMap"));
		LoginJobs.Click("MapWindow/m_TabBtn/WorldMap");
		Assert.True(Boot.Find("MapWindow/m_WorldMap/Hunt") != null);
		LoginJobs.Click("MapWindow/m_WorldMap/Town");
		Assert.Null(Boot.Find("MsgBox3Btn/Left"));
		LoginJobs.Click("MapWindow/m_WorldMap/Hunt");
		Assert.Equal("Move to [FFCC00]Hunting Ground[-]", LoginJobs.Label("MsgBox3Btn/Text"));
		LoginJobs.Click("MsgBox3Btn/Left");
		LoginJobs.Click("MsgBoxPoint/OK");
		LoginJobs.WaitForField(1001);
		LoginJobs.WaitFor("MapWindow/m_MiniMapName");
		Assert.Equal("HUNT", Application.loadedLevelName);
		Assert.Equal("Hunting Ground", LoginJobs.Label("MapWindow/m_MiniMapName"));
		Assert.Equal("Hunting Ground", LoginJobs.Label("MapWindow/m_TopMapName"));
		Assert.True(Boot.Find("MapWindow/m_Minimap/OpenMap") != null);
	}
}
