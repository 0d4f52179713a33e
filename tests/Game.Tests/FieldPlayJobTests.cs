using System;
using System.Linq;
using PacketDef;
using UnityEngine;
using Xunit;

/// <summary>
/// The field play jobs from the start, as the Host's typed commands run them (LoginJobs has the steps before): in the
/// hunting field beside the town the hero moves, meets monsters and another player, targets, uses its skill, kills,
/// levels and loots, and hunts by itself.
/// </summary>
public class FieldPlayJobTests : IDisposable
{
	public void Dispose() { LoginJobs.StopClient(); }

	// The world map's move to the hunting field (TravelJobTests).
	internal static void ToHuntingField()
	{
		LoginJobs.ToTown();
		TravelJobTests.ToHuntingField();
		Until(() => Global.ObjectMgr.Monsters.Values.Count(m => m != null && m.Unit != null) == 3);
	}

	static void Until(Func<bool> Done) { LoginJobs.Until(Done); }

	// The healing potion (itemdef 2001) a kill drops beside the money.
	const ushort POTION = 2001;

	static CBaseObject Monster(uint Id) { CBaseObject m; Global.ObjectMgr.Monsters.TryGetValue(Id, out m); return m; }

	[Fact]
	public void TheHeroMovesWithTheJoystickAndMeetsMonstersAndAnotherPlayerInTheHuntingField()
	{
		LoginJobs.ToTown();
		Assert.Equal("100, 100", LoginJobs.Label("MapWindow/m_PosText"));
		TravelJobTests.ToHuntingField();
		Until(() => Global.ObjectMgr.Monsters.Values.Count(m => m != null && m.Unit != null) == 3);
		Assert.Equal("Hunting Ground", LoginJobs.Label("MapWindow/m_MiniMapName"));
		Assert.All(Global.ObjectMgr.Monsters.Values, m => Assert.Equal("Slime", m.ObjectIdentity.m_Name));
		Assert.Equal(3, Global.MiniMap.m_Monsters.childCount);
		Assert.All(Global.ObjectMgr.Monsters.Values, m => Assert.InRange(Vector3.Distance(m.Unit.ModelTransform.position, Global.HERO.Unit.ModelTransform.position), 1f, 10f));

		UICamera.Press(Boot.Find("BottomWindow/Joystick"));
		UICamera.Drag(new Vector2(80, 0));
		Until(() => Global.HERO.Unit.ModelTransform.position.x > 105f);
		UICamera.Release();
		Boot.Frames(5);
		Assert.StartsWith("1", LoginJobs.Label("MapWindow/m_PosText"));
		Assert.NotEqual("100, 100", LoginJobs.Label("MapWindow/m_PosText"));

		using (Peer Other = new Peer("Other"))
		{
			// In the town it is not in the hero's field: nothing comes.
			Other.Send(new REQ_ENTERMAP { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_ENTERMAP), FieldId = 1000 });
			Other.Receive<ANS_ENTERMAP>(EPAKCETCMD.ANS_ENTERMAP);
			Boot.Frames(20);
			Assert.DoesNotContain(Global.ObjectMgr.PCs.Values, c => c != null && c.ObjectIdentity.m_Name == "Other");
			Other.Send(new REQ_MOVEWORLDMAP { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_MOVEWORLDMAP), FieldId = 1001 });
			Other.Receive<ANS_MOVEMAP>(EPAKCETCMD.ANS_MOVEMAP);
			Other.Send(new REQ_ENTERMAP { Header = Peer.Cmd(ESEND_CMD.SEND_CMD_ENTERMAP), FieldId = 1001 });
			// The other player sees the hero, the hero sees the other player come.
			Assert.Equal("Hero", Other.Receive<SYN_CHARACTERIN>(EPAKCETCMD.SYN_CHARACTERIN).Item1.CharacterInfo.szName);
			Until(() => Global.ObjectMgr.PCs.Values.Any(c => c != null && c.ObjectIdentity.m_Name == "Other" && c.Unit != null));
		}
		Until(() => !Global.ObjectMgr.PCs.Values.Any(c => c.ObjectIdentity.m_Name == "Other"));
	}

	[Fact]
	public void TapTargetsASkillKillsInTwoHitsAndTheDropsArePickedUp()
	{
		ToHuntingField();
		Assert.Equal(101, Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow).m_SkillIcon[0].m_Skill.m_SkillId);
		long Money = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY);
		uint Potions = Global.ItemMgr.GetItemCount(POTION);

		Input.Tap(Boot.Find("Monster01.unity3d").GetComponent<Collider>());
		Until(() => Global.HERO.GetTarget() != null);
		uint Id = Global.HERO.GetTarget().GetId();
		Assert.Equal("[FF9436]Lv.1 Slime", LoginJobs.Label("TargetWindow/m_Normal/m_NameLabel"));

		LoginJobs.Click("BottomWindow/Skill1");
		Until(() => Monster(Id).ObjectStatus.m_HP == 50);
		Assert.True(Monster(Id).Unit.IsNameCard);
		Until(() => Boot.Find("TargetWindow/m_Normal/HP").GetComponent<UISlider>().value == 0.5f);
		// The cool time (1 s) passes; the second hit kills: EXP, the monster goes, a new one stands in its place.
		Until(() => Global.SkillMgr.GetHeroSkillLearnList(101).m_CoolTime < CSyncTimer.g_Instance.SystemTime);
		LoginJobs.Click("BottomWindow/Skill1");
		Until(() => Monster(Id) == null && Global.ObjectMgr.Monsters.Count == 3);
		Assert.Equal("60%", LoginJobs.Label("HeroStateWindow/m_ExpLabel"));
		Until(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_TYPE_MONEY) == Money + 10 && Global.ItemMgr.GetItemCount(POTION) == Potions + 1);
		Assert.Null(Boot.Find("TargetWindow/m_Normal/m_NameLabel"));

		// The next-target button takes the nearest monster; its kill passes MaxExp: level 2.
		LoginJobs.Click("BottomWindow/m_Targeting");
		CBaseObject Nearest = Global.ObjectMgr.Monsters.Values.OrderBy(m => Vector3.Distance(m.Unit.ModelTransform.position, Global.HERO.Unit.ModelTransform.position)).First();
		Assert.Same(Nearest, Global.HERO.GetTarget());
		for (int Hit = 0; Hit < 2; Hit++)
		{
			Until(() => Global.SkillMgr.GetHeroSkillLearnList(101).m_CoolTime < CSyncTimer.g_Instance.SystemTime && !Global.HERO.ObjectState.IsAttack);
			LoginJobs.Click("BottomWindow/Skill1");
			Until(() => Nearest.ObjectStatus.m_HP == 50 - 50 * Hit);
		}
		Until(() => LoginJobs.Label("HeroStateWindow/m_LevelLabel") == "2");
		Assert.Equal("20%", LoginJobs.Label("HeroStateWindow/m_ExpLabel"));
	}

	[Fact]
	public void AutoHuntFindsWalksAndKillsUntilTheButtonStopsIt()
	{
		ToHuntingField();

		LoginJobs.Click("BottomWindow/AutoHunting");
		Assert.True(Global.HERO.ObjectState.IsAutoHunting);
		Until(() => LoginJobs.Label("HeroStateWindow/m_LevelLabel") == "2");
		LoginJobs.Click("BottomWindow/AutoHunting");
		Assert.False(Global.HERO.ObjectState.IsAutoHunting);
	}
}
