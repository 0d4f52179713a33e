using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The travel jobs from the start, as the Host's typed commands run them (LoginJobs has the steps before): the full map
/// and the world map's move to another field, the portal NPC, death and revival, transformation.
/// </summary>
public class TravelJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	const string GATEKEEPER = "Objects/Npc03.unity3d";

	static void Until(Func<bool> Done) { LoginJobs.Until(Done); }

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

	// In the hunting field the skill on monsters until the hero falls: a monster that stays up hits back a tenth of the
	// full HP; at 0 the revival window. Gives the full HP.
	static int DieInTheHuntingField()
	{
		LoginJobs.ToTown();
		ToHuntingField();
		Until(() => Global.ObjectMgr.Monsters.Values.Count(m => m != null && m.Unit != null) == 3);
		int MaxHp = Global.HERO.ObjectStatus.m_MaxHP, Hp = Global.HERO.ObjectStatus.m_HP;
		Input.Tap(Boot.Find("Monster01.unity3d").GetComponent<Collider>());
		Until(() => Global.HERO.GetTarget() != null);
		while (Global.HERO.ObjectState.IsDie == false)
		{
			Until(() => Global.SkillMgr.GetHeroSkillLearnList(101).m_CoolTime < CSyncTimer.g_Instance.SystemTime && !Global.HERO.ObjectState.IsAttack);
			if (Global.HERO.GetTarget() == null) LoginJobs.Click("BottomWindow/m_Targeting");
			LoginJobs.Click("BottomWindow/Skill1");
			Until(() => Global.HERO.ObjectStatus.m_HP < Hp || Global.HERO.GetTarget() == null);
			if (Global.HERO.ObjectStatus.m_HP < Hp) Assert.Equal(Math.Max(0, Hp - MaxHp / 10), Global.HERO.ObjectStatus.m_HP);
			Hp = Global.HERO.ObjectStatus.m_HP;
		}
		LoginJobs.WaitFor("RevivalWindow/Item");
		return MaxHp;
	}

	// A revival by item spends the item the window names and stands up where the hero fell, with full HP.
	[Fact]
	public void MonstersHitBackTheHeroDiesAndRevivesWhereItFell()
	{
		int MaxHp = DieInTheHuntingField();
		Assert.Equal("You have fallen.", LoginJobs.Label("RevivalWindow/Sub"));
		Assert.StartsWith("Back to town (", LoginJobs.Label("RevivalWindow/Move/m_Label"));
		Assert.Equal("Revive with a Healing Potion", LoginJobs.Label("RevivalWindow/Item/Label"));

		Vector3 Fell = Global.HERO.Unit.ModelTransform.position;
		uint Potions = Global.ItemMgr.GetItemCount(2001);
		LoginJobs.Click("RevivalWindow/Item");
		Until(() => !Global.HERO.ObjectState.IsDie);
		Assert.Equal(Potions - 1, Global.ItemMgr.GetItemCount(2001));
		Assert.Equal(MaxHp, Global.HERO.ObjectStatus.m_HP);
		Assert.Equal(1001, Global.SceneMgr.CurrentFieldID);
		Assert.InRange(Vector3.Distance(Fell, Global.HERO.Unit.ModelTransform.position), 0f, 1f);
		Assert.Null(Boot.Find("RevivalWindow/Item"));
	}

	// With none of the item its revival is refused; the crystal revival costs the window's price (pointuse) and stands up there.
	[Fact]
	public void WithoutTheItemTheItemRevivalIsRefusedAndTheCrystalsRevive()
	{
		DieInTheHuntingField();
		Global.NetworkMgr.ReqRemoveItem(Global.ItemMgr.FindItemByItemDefId(2001).m_SlotPos);
		Until(() => Global.ItemMgr.GetItemCount(2001) == 0);
		LoginJobs.Click("RevivalWindow/Item");
		Until(() => Boot.ScreenText().Contains("Not enough items."));
		Assert.True(Global.HERO.ObjectState.IsDie);

		long Cristal = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL);
		Assert.Equal("10", LoginJobs.Label("RevivalWindow/Cash/Price"));
		LoginJobs.Click("RevivalWindow/Cash");
		Assert.Equal("Revive here for 10?", LoginJobs.Label("MsgBox/Text"));
		LoginJobs.Click("MsgBox/Yes");
		Until(() => !Global.HERO.ObjectState.IsDie);
		Assert.Equal(Cristal - 10, Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_CRISTAL));
		Assert.Equal(1001, Global.SceneMgr.CurrentFieldID);
	}

	// The revival window's town button: the town loads and the hero stands up in its middle.
	[Fact]
	public void TheTownButtonRevivesTheHeroInTheTown()
	{
		DieInTheHuntingField();
		LoginJobs.Click("RevivalWindow/Move");
		LoginJobs.WaitForField(1000);
		LoginJobs.WaitFor("MapWindow/m_MiniMapName");
		Assert.Equal("Town", LoginJobs.Label("MapWindow/m_MiniMapName"));
		Assert.False(Global.HERO.ObjectState.IsDie);
		Assert.InRange(Vector3.Distance(new Vector3(100f, 0f, 100f), Global.HERO.Unit.ModelTransform.position), 0f, 1f);
		Assert.Null(Boot.Find("RevivalWindow/Move"));
	}

	// The transform registered (TransformWindow) and the TP filled by four skill uses on a monster: the transform button
	// transforms the hero for its time with its skill on the bottom window's transform slot (the sword put on before is
	// taken off meanwhile), then it changes back.
	[Fact]
	public void FullTpTransformsTheHeroWithItsSkillUntilTheTimeIsUp()
	{
		LoginJobs.ToTown();
		LoginJobs.Click("RightTopWindow/WindowBack/Home Button");
		LoginJobs.Click("HeroMenuWindow/WindowBack/MainMenuBtns/Btns/TransformButton");
		LoginJobs.Click("TransformWindow/List/Grid/TransformCell/SelectBtn");
		LoginJobs.Click("MsgBox/Yes");
		Until(() => Global.HERO.ObjectInfo.m_TransformId == 540);
		LoginJobs.Click("HeroMenuWindow/WindowBack/Top/CloseButton");
		LoginJobs.Click("HeroStateWindow/m_HeroFaceBtn");
		InventoryJobTests.ClickFirst("Tab2");
		LoginJobs.Click("ItemToolTip/Buttons/Button3");
		Until(() => Global.HERO.EquipItemInfo.IsEquipment(EITEM_EQUIP.ITEM_EQUIP_RWEAPON));
		LoginJobs.Click("HeroMenuWindow/WindowBack/Top/CloseButton");
		ToHuntingField();
		LoginJobs.Click("BottomWindow/m_TransformBtn");
		Assert.False(Global.HERO.ObjectState.IsTransform);

		Until(() => Global.ObjectMgr.Monsters.Values.Count(m => m != null && m.Unit != null) == 3);
		for (int Use = 1; Use <= 4; Use++)
		{
			Until(() => Global.SkillMgr.GetHeroSkillLearnList(101).m_CoolTime < CSyncTimer.g_Instance.SystemTime && !Global.HERO.ObjectState.IsAttack);
			if (Global.HERO.GetTarget() == null) LoginJobs.Click("BottomWindow/m_Targeting");
			LoginJobs.Click("BottomWindow/Skill1");
			Until(() => Global.HERO.ObjectStatus.m_TP == 25 * Use);
		}
		Assert.Equal(100, Global.HERO.ObjectStatus.m_MaxTP);
		LoginJobs.Click("BottomWindow/m_TransformBtn");
		Until(() => Global.HERO.ObjectState.IsTransform);
		Assert.Equal(0, Global.HERO.ObjectStatus.m_TP);
		Assert.Equal(541, Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow).m_TransformSkill[0].m_Skill.m_SkillId);
		Assert.NotNull(Boot.Find("BottomWindow/TransformSkill1"));
		// The sword taken off while transformed goes back to the bag, and nothing throws.
		LoginJobs.Click("HeroStateWindow/m_HeroFaceBtn");
		Assert.DoesNotContain("Exception", LoginJobs.ErrorsWhile(() =>
		{
			LoginJobs.Click("EquipmentWindow/IconPos/4/ItemIcon2D");
			LoginJobs.Click("ItemToolTip/Buttons/Button3");
			Until(() => Global.ItemMgr.FindItem(32) != null);
			Boot.Frames(2);
		}));
		LoginJobs.Click("HeroMenuWindow/WindowBack/Top/CloseButton");
		LoginJobs.Wait(() => !Global.HERO.ObjectState.IsTransform);
		Assert.False(Global.HERO.ObjectState.IsTransform);
		Assert.Null(Boot.Find("BottomWindow/TransformSkill1"));
	}

	// The town's gatekeeper, whose only function is the portal: a tap walks the hero to him and the talk moves it to the
	// hunting field, with no NPC window.
	[Fact]
	public void ThePortalNpcMovesTheHeroToTheHuntingField()
	{
		LoginJobs.ToTown();
		LoginJobs.WaitFor(GATEKEEPER);
		Input.Tap(Boot.Find(GATEKEEPER).GetComponentInChildren<Collider>());
		LoginJobs.WaitForField(1001);
		LoginJobs.WaitFor("MapWindow/m_MiniMapName");
		Assert.Equal("Hunting Ground", LoginJobs.Label("MapWindow/m_MiniMapName"));
		Assert.Null(Boot.Find("NpcWindow/Name"));
		Assert.False(Global.HERO.ObjectState.IsMapchange);
	}

	// The world map's other answer walks the hero to the portal NPC that leads to the field (fieldportaldef), which moves it.
	[Fact]
	public void TheWorldMapsWalkGoesThroughThePortalNpc()
	{
		LoginJobs.ToTown();
		LoginJobs.WaitFor(GATEKEEPER);
		LoginJobs.Click("MapWindow/m_Minimap/OpenMap");
		LoginJobs.Click("MapWindow/m_TabBtn/WorldMap");
		LoginJobs.Click("MapWindow/m_WorldMap/Hunt");
		LoginJobs.Click("MsgBox3Btn/Right");
		Assert.Null(Boot.Find("MapWindow/m_CloseButton"));
		LoginJobs.WaitForField(1001);
		LoginJobs.WaitFor("MapWindow/m_MiniMapName");
		Assert.Equal("Hunting Ground", LoginJobs.Label("MapWindow/m_MiniMapName"));
	}
}
