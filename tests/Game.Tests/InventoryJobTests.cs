using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero's own jobs (inventory, item info, bag expansion, equipment, status, inspect, skills, quick slots) from
/// the start, through the client's own windows and the game-server stand-in (LoginJobs has the steps before).
/// </summary>
public class InventoryJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	static void ClickSlot(ushort Pos)
	{
		CInvenSlotCell Cell = UnityEngine.Object.FindObjectsOfType<CInvenSlotCell>().First(c => c.gameObject.activeInHierarchy && c.m_Data.m_ItemSlotPos == Pos);
		UICamera.Click(Cell.m_Icon.gameObject);
		Boot.Frames(1);
	}

	[Fact]
	public void ExploreSkill()
	{
		LoginJobs.ToTown();
		Boot.Frames(30);
		CSkilllearnWindow W = Global.WindowMgr.GetDynamicWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
		W.SetActiveWindow(true);
		Boot.Frames(3);
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("SkilllearnWindow/LvUp");
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("MsgBox/Yes");
		Boot.Frames(30);
		Console.WriteLine("--- learnt");
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("SkilllearnWindow/LvUp");
		LoginJobs.Click("MsgBox/Yes");
		Boot.Frames(30);
		Console.WriteLine("--- step 2");
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("SkilllearnWindow/BuiltIn");
		LoginJobs.Click("SkilllearnWindow/Active1");
		LoginJobs.Click("SkilllearnWindow/SkillBuiltIn/Slot3");
		LoginJobs.Click("SkilllearnWindow/SkillBuiltIn/OK");
		Boot.Frames(30);
		Console.WriteLine("--- builtin");
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("SkilllearnWindow/Active1");
		LoginJobs.Click("SkilllearnWindow/Reset");
		LoginJobs.Click("MsgBox/Yes");
		Boot.Frames(30);
		Console.WriteLine("--- reset");
		Console.WriteLine(Boot.ScreenText());
	}

	[Fact]
	public void Explore()
	{
		LoginJobs.ToTown();
		Boot.Frames(30);
		Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow).SetActiveWindow(true, EINVENTORY_MODE.Use);
		Boot.Frames(3);
		ClickSlot(34);
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("Buttons/Button3");
		Boot.Frames(30);
		LoginJobs.Click("Buttons/Button1");
		Boot.Frames(30);
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("BottomWindow/Item1");
		Boot.Frames(30);
		Console.WriteLine("--- after quick use");
		Console.WriteLine(Boot.ScreenText());
		ClickSlot(32);
		LoginJobs.Click("Buttons/Button3");
		Boot.Frames(30);
		Console.WriteLine("--- after equip");
		Console.WriteLine(Boot.ScreenText());
		ClickSlot(36);
		LoginJobs.Click("Buttons/Delete");
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("MsgBox/Yes");
		Boot.Frames(30);
		Console.WriteLine("--- after delete");
		Console.WriteLine(Boot.ScreenText());
		Global.NetworkMgr.ReqViewCharacterInfo(Global.HERO.ObjectIdentity.m_Idx);
		Boot.Frames(30);
		Console.WriteLine("--- view");
		Console.WriteLine(Boot.ScreenText());
		LoginJobs.Click("CharacterInfoWindow/Close");
		Console.WriteLine("--- closed");
	}
}
