/*
 * Runs the dungeon entry window. It fills the normal, elite, chaos and challenge dungeon buttons
 * from the indun definition table. When a dungeon is picked, it shows either the standard entry
 * panel or the mission panel. SelectDungeon stores the chosen definition in m_Def, and the entry,
 * matching, mission and reward handlers all read that field, so a dungeon must be selected before
 * those buttons are used. Entry and matching requests go out only when the INDUNGEON net lock is
 * clear. Matching progress comes back through UpdateMatching and a one-second countdown coroutine,
 * and mission state comes back through SetMission or the delayed UpdateMission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CDungeonEnterWindow : CWindow
{
	public GameObject m_Dungeon;                            // 일반던전 오브젝트
	public GameObject m_Challenge;                          // 도전던전 오브젝트
	public GameObject m_Enter;                              // 입장화면
	public GameObject m_Matching;                           // 매칭화면
	public GameObject m_OtherEnter;                         // 파티원 매칭
	public GameObject m_NormalBack;                         // 일반던전 배경
	public GameObject m_EliteBack;                          // 어려움 배경
	public GameObject m_ChaosBack;                          // 지옥 배경
	public CDungeonBtn[] m_NormalBtn;                       // 일반던전 버튼
	public CDungeonBtn[] m_EliteBtn;                        // 어려움 일반던전 버튼
	public CDungeonBtn[] m_ChaosBtn;                        // 지옥던전 버튼
	public CDungeonBtn[] m_ChallengeBtn;                    // 도전던전 버튼
	public UIReuseGrid m_RewardGrid;                        // 보상 그리드
	public UILabel m_IndunLevel;                            // 던전 레밸제한
	public UILabel m_IndunInfo;                             // 던전 평균팀 스펙
	public UILabel m_IndunCost;                             // 던전 입장권
	public UILabel m_IndunGearscore;                        // 기어점수
	public UILabel m_IndunName;                             // 던전 이름
	public UI2DSprite m_PointSprite;                        // 입장권 이미지
	public UI2DSprite m_DungeonSprite;                      // 던전 이미지
	public UI2DSprite m_TextSprite;                         // 던전 설명 이미지
	public UILabel m_TextLabel1;                            // 던전 설명 텍스트
	public UILabel m_TextLabel2;                            // 던전 설명 텍스트2
	public UILabel m_MatchingLabel;                         // 매칭 중 텍스트
	public GameObject m_BlockBack;                          // 파티 구인 시 UI 막기
	public GameObject m_ClearReward;                        // 클리어 보상
	public GameObject[] m_IconPos;                          // 아이콘 생성자리
	/// <summary>
	/// Created in InitWindow, one icon for each entry of m_IconPos, so both arrays have the same
	/// length and ClearData can index them together.
	/// </summary>
	private CIcon2D[] m_ClearRewardIcon;                    // 아이콘
	public UILabel[] m_CountLabel;                          // 아이콘 보상갯수
	public UILabel[] m_RepeatLabel;                         // 반복완료 수
	public UISprite[] m_CompleteSprite;                     // 완료
	public UILabel m_ClearCountLabel;                       // 클리어 수

	// 미션 UI
	public GameObject m_BaseEnterBack;                      // 기본 백 UI 투명도
	public GameObject m_MissionEnterBack;                   // 미션 던전 갈 때 투명도
	public UI2DSprite m_MissionMonsterSprite;               // 사냥 몬스터 이미지
	public UILabel m_MissionMonsterLabel;                   // 사냥 몬스터명
	public UILabel m_MissionCountLabel;                     // 사냥 수
	public UILabel m_MissionPointLabel;                     // 확보 가능 포인트
	public UILabel[] m_MissionRewardLabel;                  // 보상 설명
	public UILabel m_MissionProgressLabel;                  // 진행도
	public GameObject[] m_MissionRewardIconPos;             // 미션 보상 생성 위치
	/// <summary>
	/// Stays null until the first MissionEnter call, which creates one icon per
	/// m_MissionRewardIconPos slot and wires clicks to OnMissionIconClick.
	/// </summary>
	private CIcon2D[] m_MissionRewardIcon;                  // 보상 아이콘

	// 미션 버튼
	public CButtonControl m_MissionRandomButton;            // 무작위 설정 버튼
	public CButtonControl m_MissionEnterButton;             // 입장하기 버튼
	public CButtonControl m_MissionClearButton;             // 완료하기 버튼

	public UISprite[] m_MissionEff;                         // 무작위 버튼 이펙트

	// 입장 파티원 찾기
	public GameObject m_OneEnterButton;
	public GameObject m_OtherEnterButton;

	public UIToggle[] m_Tab;                                // 탭

	// 파티원 매칭 중
	public UILabel m_MatchingCancelLabel;                   // 취소 버튼 라벨
	public UILabel m_OneEnterLabel;

	// 도움말
	public TweenColor m_HelpBtn;
	public GameObject m_HelpDungeonPanel;
	public GameObject m_HelpChallangePanel;
	/// <summary>
	/// When true, OnClickDungeonBtn shows the button's tooltip text instead of selecting a dungeon;
	/// OnHelpButtonClick sets and clears it.
	/// </summary>
	private bool m_IsHelp;
	private enum EDUNGEON_UI_TYPE
	{
		EDUNGEON_UI_TYPE_DUNGEON,
		EDUNGEON_UI_TYPE_CHALLANGE,
	}
	/// <summary>
	/// Set by SetDungeonMode or SetChallengeMode and read by OnHelpButtonClick to decide which help
	/// panel to toggle.
	/// </summary>
	private EDUNGEON_UI_TYPE m_eType;

	// 입장시 요구 정보
	private SIndunDEF? m_Def;
	public SIndunDEF? SelectDef { get { return m_Def; } }
	/// <summary>
	/// One-based index into the regen list returned for the selected dungeon, kept from the last
	/// SetMission call so OnMissionClearButton can look up the clear point row; 0 means no target
	/// has been rolled yet.
	/// </summary>
	private ushort m_RegenId;

	/// <summary>
	/// Puts every sub-panel in the hidden state and builds the clear-count reward icons once. Every
	/// dungeon button of the four groups gets the same OnClickDungeonBtn handler; the clicked
	/// button itself tells the handler which dungeon was chosen.
	/// </summary>
	protected override void InitWindow()
	{
		m_Dungeon.SetActive(false);
		m_Challenge.SetActive(false);
		m_Enter.SetActive(false);
		m_Matching.SetActive(false);
		m_OtherEnter.SetActive(false);

		m_RewardGrid.InitData(null);
		m_BlockBack.SetActive(false);

		m_ClearRewardIcon = new CIcon2D[m_IconPos.Length];

		for (int i = 0; i < m_IconPos.Length; ++i)
			m_ClearRewardIcon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], this, null).GetComponent<CIcon2D>();

		for (int i = 0; i < m_CompleteSprite.Length; ++i)
			m_CompleteSprite[i].gameObject.SetActive(false);

		for (int i = 0; i < m_NormalBtn.Length; ++i)
			m_NormalBtn[i].CreateEventDelegate(this, "OnClickDungeonBtn");

		for (int i = 0; i < m_EliteBtn.Length; ++i)
			m_EliteBtn[i].CreateEventDelegate(this, "OnClickDungeonBtn");

		for (int i = 0; i < m_ChaosBtn.Length; ++i)
			m_ChaosBtn[i].CreateEventDelegate(this, "OnClickDungeonBtn");

		for (int i = 0; i < m_ChallengeBtn.Length; ++i)
			m_ChallengeBtn[i].CreateEventDelegate(this, "OnClickDungeonBtn");

	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		// On reopening while a match is still pending, the matching overlay and input blocker come
		// back and the countdown restarts. The tab and dungeon are restored from the matching
		// dungeon's Type: 1, 2 and 3 select tabs 0, 1 and 2, and any other type selects no tab.
		if (bActive)
		{
			if (Global.InDungeonMgr.IsMatching)
			{
				m_Matching.SetActive(true);
				m_BlockBack.SetActive(true);
				StartCoroutine("C0_MatchingInviteText");

				SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
				if (IndunDef != null)
				{
					if (IndunDef.Value.Type == 1)
						SetNormalTab();
					else if (IndunDef.Value.Type == 2)
						SetHardTab();
					else if (IndunDef.Value.Type == 3)
						SetChaosTab();

					SelectDungeon(IndunDef);
				}

			}
			else
			{
				m_Matching.SetActive(false);
				m_BlockBack.SetActive(false);
			}

			// 첫 창 연지 체크해서 도움말 실행
			if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_DUNGEON) == false)
			{
				m_HelpBtn.to = m_HelpBtn.from;
				m_HelpBtn.value = m_HelpBtn.from;
			}
			else
			{
				m_HelpBtn.ResetToBeginning();
				m_HelpBtn.PlayForward();
			}
		}
	}

	// 던전 UI
	public void SetDungeonMode()
	{
		m_Dungeon.SetActive(true);
		m_Challenge.SetActive(false);

		// Each group only takes definitions whose Type equals that enum value, so the three calls
		// split the same table into three sorted button rows.
		InitDataDungeon(EINDUN_TYPE.EINDUN_TYPE_NORMAL, m_NormalBtn);
		InitDataDungeon(EINDUN_TYPE.EINDUN_TYPE_ELITE, m_EliteBtn);
		InitDataDungeon(EINDUN_TYPE.EINDUN_TYPE_CHAOS, m_ChaosBtn);

		m_eType = EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_DUNGEON;
	}

	// 도전 UI
	public void SetChallengeMode()
	{
		m_Dungeon.SetActive(false);
		m_Challenge.SetActive(true);

		// Indexes 0 to 7 directly, so m_ChallengeBtn must have at least eight entries. Each button
		// finds its own definition through its m_Data id instead of by position.
		InitDataChallenge(m_ChallengeBtn[0]);
		InitDataChallenge(m_ChallengeBtn[1]);
		InitDataChallenge(m_ChallengeBtn[2]);
		InitDataChallenge(m_ChallengeBtn[3]);
		InitDataChallenge(m_ChallengeBtn[4]);
		InitDataChallenge(m_ChallengeBtn[5]);
		InitDataChallenge(m_ChallengeBtn[6]);
		InitDataChallenge(m_ChallengeBtn[7]);

		m_eType = EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_CHALLANGE;
	}

	// UI 초기화
	public void ClearData()
	{
		// Resets the standard entry panel before BaseEnter refills it. Both enter buttons are
		// hidden here, and BaseEnter turns them back on from the definition's Attrib bits.
		m_RewardGrid.ClearItem(true);

		m_IndunLevel.text = string.Empty;
		m_IndunInfo.text = string.Empty;
		m_IndunCost.text = string.Empty;
		m_IndunGearscore.text = string.Empty;
		m_IndunName.text = string.Empty;
		m_DungeonSprite.sprite2D = null;

		for (int i = 0; i < m_CountLabel.Length; ++i)
			m_CountLabel[i].text = string.Empty;

		for (int i = 0; i < m_RepeatLabel.Length; ++i)
			m_RepeatLabel[i].text = string.Empty;

		for (int i = 0; i < m_CompleteSprite.Length; ++i)
			m_CompleteSprite[i].gameObject.SetActive(false);

		for (int i = 0; i < m_IconPos.Length; ++i)
			m_ClearRewardIcon[i].SetDefaultSprite();

		m_OneEnterButton.SetActive(false);
		m_OtherEnterButton.SetActive(false);
	}

	// 일반던전 데이터
	public void InitDataDungeon(EINDUN_TYPE Type, CDungeonBtn[] Btns)
	{
		// Collects every definition of the requested type, sorts it by minimum level and assigns
		// it to buttons in order. Example: five elite definitions and eight buttons fill buttons 0
		// to 4 and disable 5 to 7. Definitions beyond the button count are not shown.
		List<SIndunDEF?> DefList = new List<SIndunDEF?>();

		Dictionary<ushort, SIndunDEF> Defs = Global.DataMgr.GetIndunDef();
		Dictionary<ushort, SIndunDEF>.Enumerator iter = Defs.GetEnumerator();

		while (iter.MoveNext())
		{
			SIndunDEF? Def = iter.Current.Value;

			if (Def != null)
			{
				if ((ushort)Type == Def.Value.Type)
					DefList.Add(Def);
			}
		}

		// List.Sort is not a stable sort, so definitions with equal LevMin may land in either
		// order.
		if (DefList.Count > 0)
			DefList.Sort(IndunSort);

		for (int i = 0; i < Btns.Length; ++i)
		{
			if (i >= DefList.Count)
			{
				// 버튼의 값이 리스트 보다 크다면 UI를 끈다.
				Btns[i].SetEnabled(false);
			}
			else
			{
				// 버튼에 데이터 삽입
				Btns[i].SetInfo(DefList[i]);
			}
		}
	}

	// 도전던전 데이터
	public void InitDataChallenge(CDungeonBtn Btns)
	{
		// Scans the whole definition table for the id held in the button's m_Data and stops at the
		// first match. The button is shown only when a matching row exists.
		bool Find = false;
		Dictionary<ushort, SIndunDEF> Defs = Global.DataMgr.GetIndunDef();
		Dictionary<ushort, SIndunDEF>.Enumerator iter = Defs.GetEnumerator();

		while (iter.MoveNext())
		{
			SIndunDEF? Def = iter.Current.Value;

			if (Def != null)
			{
				if ((ushort)Btns.m_Data == Def.Value.Id)
				{
					Btns.SetInfo(Def);
					Find = true; break;
				}
			}
		}

		// 테이블 데이터 없다면 끔.
		if (!Find) Btns.gameObject.SetActive(false);
		else Btns.gameObject.SetActive(true);
	}

	// 레밸 순 정렬
	public int IndunSort(SIndunDEF? x, SIndunDEF? y)
	{
		// Orders by LevMin ascending. A null on either side, or equal levels, counts as equal.
		if (x != null && y != null)
		{
			if (x.Value.LevMin < y.Value.LevMin)
				return -1;
			else if (x.Value.LevMin > y.Value.LevMin)
				return 1;
		}

		return 0;
	}

	// 닫기
	public void OnClickCloseEnter()
	{
		m_Enter.SetActive(false);
	}

	// 던전 버튼 클릭
	public void OnClickDungeonBtn(CDungeonBtn Btn)
	{
		// An id that is not in the table is ignored silently. In help mode, the button's m_TipId
		// is shown as a tooltip and the selection stays unchanged.
		SIndunDEF? indunDef = Global.DataMgr.GetIndunDef(Btn.DungeonID);

		if (indunDef == null)
			return;

		if (m_IsHelp)
		{
			CGameToolTip.Show(Global.DataMgr.GetInterFaceText((uint)Btn.m_TipId), true);
			return;
		}

		SelectDungeon(indunDef);
	}

	public void SelectDungeon(SIndunDEF? Def)
	{
		// m_Def is stored before the branch because both BaseEnter and MissionEnter read it rather
		// than taking a parameter. A dungeon with a mission definition gets the mission panel; all
		// others get the standard panel.
		m_Def = Def;

		SIndunMissionDef? MissonDef = Global.DataMgr.GetIndunMission(Def.Value.Id);
		if (MissonDef != null)
			MissionEnter();
		else
			BaseEnter();
	}

	// 기본 입장
	private void BaseEnter()
	{
		// Only one of the two backgrounds is active, which switches the shared entry panel between
		// standard and mission layouts.
		m_Enter.SetActive(true);
		m_BaseEnterBack.SetActive(true);
		m_MissionEnterBack.SetActive(false);

		ClearData();

		if (m_Def != null)
		{
			SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(m_Def.Value.Id);

			if (FieldDef != null)
				m_IndunName.text = Global.DataMgr.GetNameText(FieldDef.Value.NameId);

			if (m_Def.Value.AtlasId != 0)
				Global.DataMgr.SetAtlasSprite2D(m_Def.Value.AtlasId, m_DungeonSprite, true);

			m_IndunLevel.text = string.Format(Global.DataMgr.GetInterFaceText(152), m_Def.Value.LevRecd);
			m_IndunInfo.text = string.Format(Global.DataMgr.GetInterFaceText(153), m_Def.Value.UserRecd);

			// The cost line shows one of three things, in this order: an entry-count limit, a
			// point price with its currency sprite, or nothing. With a price of 12500 and the
			// "{0:n0}" format, the label shows the number with group separators, such as "12,500"
			// under an English culture.
			if (m_Def.Value.EnterLimit != 0)
			{
				m_PointSprite.gameObject.SetActive(false);
				m_IndunCost.text = string.Format(Global.DataMgr.GetInterFaceText(750), Global.InDungeonMgr.GetEnterCount(m_Def.Value.Id), m_Def.Value.EnterLimit);
			}
			else if (m_Def.Value.Price != 0)
			{
				m_PointSprite.gameObject.SetActive(true);
				Global.DataMgr.SetPointSprite2D((EPOINT_TYPE)m_Def.Value.PriceType, m_PointSprite);
				m_IndunCost.text = string.Format("{0:n0}", m_Def.Value.Price);
			}
			else
			{
				m_PointSprite.gameObject.SetActive(false);
				m_IndunCost.text = string.Empty;
			}

			if (m_Def.Value.GearscoreRecd != 0)
			{
				StringBuilder builder = new StringBuilder();

				// The hero's gear score is the sum of six score parts, compared below against the
				// dungeon's recommended score.
				uint uiGearscore = Global.HERO.ObjectStatus.LevScore
								 + Global.HERO.ObjectStatus.SkillScore
								 + Global.HERO.ObjectStatus.ItemScore
								 + Global.HERO.ObjectStatus.AstraScore
								 + Global.HERO.ObjectStatus.TaroScore
								 + Global.HERO.ObjectStatus.WingScore;

				// 캐릭터의 기어 점수 피룡 기어점수
				uint uiEquipGearScore = (uint)(m_Def.Value.GearscoreRecd * 0.20f); // 20프로 넉넉하게...

				// The branch subtracts the smaller value from the larger, so the unsigned
				// difference cannot wrap. Example with GearscoreRecd 1000, which gives a tolerance
				// of 200: a score of 1150 or 850 is within 200 and is shown yellow, 1300 is shown
				// green, and 700 is shown red.
				if (m_Def.Value.GearscoreRecd <= uiGearscore)
				{
					if (uiEquipGearScore >= (uiGearscore - m_Def.Value.GearscoreRecd))
						builder.Append("[ffff00]");
					else
						builder.Append("[00ff00]");
				}
				else
				{
					if (uiEquipGearScore >= (m_Def.Value.GearscoreRecd - uiGearscore))
						builder.Append("[ffff00]");
					else
						builder.Append("[ff0000]");
				}

				// The colour tag is prefixed to the text as NGUI markup, so it tints the whole
				// gear score line.
				builder.AppendFormat(Global.DataMgr.GetInterFaceText(182), m_Def.Value.GearscoreRecd);

				m_IndunGearscore.text = builder.ToString();
			}
			else
				m_IndunGearscore.text = string.Empty;

			// 파티 매칭 설정값
			// 0x1 : 단독입장 불가
			// 0x2 : 완료시 보상레벨 비교
			// 0x10 : 1인 입장불가
			// 0x20 : 입장시 버프

			bool Active;

			// Bit 0x1 shows the party recruitment button, and bit 0x10 hides the single entry
			// button. Both can be visible at once.
			Active = (m_Def.Value.Attrib & 0x1) != 0 ? true : false;
			m_OtherEnterButton.SetActive(Active);
			Active = (m_Def.Value.Attrib & 0x10) != 0 ? false : true;
			m_OneEnterButton.SetActive(Active);

			// 침입자 체험던전
			if (m_Def.Value.Type == 41)
				m_OneEnterLabel.text = Global.DataMgr.GetInterFaceText(440);
			else
				m_OneEnterLabel.text = Global.DataMgr.GetInterFaceText(156);

			InitRewardData(m_Def.Value.RewardId);
			// Receives the definition's RewardId, which it uses to look up the clear-count reward
			// list.
			InitClearCountReward(m_Def.Value.Id, m_Def.Value.RewardId);

			if (m_Def.Value.TextAtlasId != 0)
			{
				Global.DataMgr.SetAtlasSprite2D(m_Def.Value.TextAtlasId, m_TextSprite, true);
				m_TextSprite.gameObject.SetActive(true);
			}
			else
				m_TextSprite.gameObject.SetActive(false);

			if (m_Def.Value.GameTextId1 != 0)
				m_TextLabel1.text = Global.DataMgr.GetGameText(m_Def.Value.GameTextId1);
			else
				m_TextLabel1.text = string.Empty;

			if (m_Def.Value.GameTextId2 != 0)
				m_TextLabel2.text = Global.DataMgr.GetGameText(m_Def.Value.GameTextId2);
			else
				m_TextLabel2.text = string.Empty;
		}
	}

	// 미션 입장
	private void MissionEnter()
	{
		// Returns early when no mission row exists. The check matters because SetMission and the
		// clear button also depend on this row.
		SIndunMissionDef? IndunMissionDef = Global.DataMgr.GetIndunMission((ushort)m_Def.Value.Id);

		if (IndunMissionDef == null)
			return;

		// Icons are created lazily on the first mission visit and then reused for every later
		// mission dungeon.
		if (m_MissionRewardIcon == null)
		{
			m_MissionRewardIcon = new CIcon2D[m_MissionRewardIconPos.Length];

			for (int i = 0; i < m_MissionRewardIconPos.Length; ++i)
				m_MissionRewardIcon[i] = Global.WindowMgr.CreateIcon2D(m_MissionRewardIconPos[i], this, "OnMissionIconClick").GetComponent<CIcon2D>();
		}

		m_Enter.SetActive(true);
		m_BaseEnterBack.SetActive(false);
		m_MissionEnterBack.SetActive(true);

		// All three mission buttons stay disabled and the mission labels stay blank until
		// SetMission fills them from the server reply.
		m_MissionRandomButton.SetEnabled(false);
		m_MissionEnterButton.SetEnabled(false);
		m_MissionClearButton.SetEnabled(false);

		m_MissionMonsterLabel.text = string.Empty;
		m_MissionCountLabel.text = string.Empty;
		m_MissionPointLabel.text = string.Empty;
		m_MissionMonsterSprite.sprite2D = null;

		for (int i = 0; i < m_MissionRewardLabel.Length; ++i)
			m_MissionRewardLabel[i].text = string.Empty;

		m_MissionProgressLabel.text = string.Empty;

		if (m_Def != null)
		{
			SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(m_Def.Value.Id);

			if (FieldDef != null)
			{
				m_IndunName.text = Global.DataMgr.GetNameText(FieldDef.Value.NameId);

				// 던전보상 설정
				ushort rewardtableid = 0;

				// Without bit 0x2, the mission's RewardId is used directly as the reward table id.
				// With the bit set, that id names a level-banded list, and the walk below keeps
				// the last entry whose Lev is at or below the hero level. For example, with bands
				// 1, 20 and 40 and hero level 30, the band-20 reward is chosen. The list must be
				// in ascending level order for the early break to be right. A hero below the first
				// band leaves the id at 0.
				if ((m_Def.Value.Attrib & 0x2) == 0)
					rewardtableid = IndunMissionDef.Value.RewardId;
				else
				{
					List<SIndunLevReward> RewardList = Global.DataMgr.GetIndunLevRewardList(IndunMissionDef.Value.RewardId);

					if (RewardList != null)
					{
						ushort UserLev = Global.HERO.ObjectInfo.m_Lev;

						for (int i = 0; i < RewardList.Count; ++i)
						{
							if (RewardList[i].Lev <= UserLev)
								rewardtableid = RewardList[i].RewardId;
							else
								break;
						}
					}

				}

				List<SIndunReward> indunrewardlist = Global.DataMgr.GetIndunRewardList(rewardtableid);

				if (indunrewardlist == null)
				{
					// This loop runs over the label array but also indexes m_MissionRewardIcon, so
					// the icon array must be at least as long as the label array.
					for (int i = 0; i < m_MissionRewardLabel.Length; ++i)
					{
						m_MissionRewardLabel[i].text = string.Empty;
						m_MissionRewardIcon[i].SetDefaultSprite();
					}
				}
				else
				{
					for (int i = 0; i < m_MissionRewardIcon.Length; ++i)
					{
						// Shows at most as many rewards as there are icons. Slots past the end of
						// the reward list keep the blank text set above.
						if (indunrewardlist.Count <= i) break;

						// The reward is stored on the icon so OnMissionIconClick can recover it by
						// casting Icon.Data.
						m_MissionRewardIcon[i].Data = indunrewardlist[i];

						switch (indunrewardlist[i].Type)
						{
							case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
							case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEMEX:
								{
									SItemDEF? Def = Global.DataMgr.GetItemDef(indunrewardlist[i].ItemId);

									if (Def != null)
									{
										m_MissionRewardIcon[i].SetSprite(Def.Value.IconId);
										m_MissionRewardLabel[i].text = Global.DataMgr.GetNameText(Def.Value.NameId);
									}
									break;
								}
							case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
							case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY_INVEN:
								{
									SBootyDEF? Def = Global.DataMgr.GetBootyDef(indunrewardlist[i].ItemId);

									if (Def != null)
									{
										m_MissionRewardIcon[i].SetSprite(Def.Value.IconId);
										m_MissionRewardLabel[i].text = Global.DataMgr.GetNameText(Def.Value.NameId);
									}
									break;
								}
							case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
							case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINTEX:
								{
									Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)indunrewardlist[i].ItemId, m_MissionRewardIcon[i]);
									SPointDEF? Def = Global.DataMgr.GetPointDef((EPOINT_TYPE)indunrewardlist[i].ItemId);
									if (Def != null)
									{
										m_MissionRewardLabel[i].text = Global.DataMgr.GetGameText(Def.Value.NameId);
									}
									break;
								}
							case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
								Global.DataMgr.SetExpSpriteIcon2D(m_MissionRewardIcon[i]);
								m_MissionRewardLabel[i].text = Global.DataMgr.GetInterFaceText(13);
								break;
						} // switch (indunrewardlist[i].Type)
					} // for (int i = 0; i < m_MissionRewardIcon.Length; ++i)
				} // else
			} //  if (FieldDef != null)

			// The panel has already been drawn locally by this point. Only the server request for
			// the current mission state is skipped while the net lock is held.
			if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == true) return;

			Global.NetworkMgr.ReqIndunMission(m_Def.Value.Id);
			Global.WindowMgr.WaitingWindow.Play(true, true);
		}
	}

	public void OnMissionIconClick(CBaseIcon Icon)
	{
		// These icons always carry SIndunReward data, assigned in MissionEnter. EXP rewards have
		// no tooltip here.
		SIndunReward Reward = (SIndunReward)Icon.Data;

		switch (Reward.Type)
		{
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEMEX:
				{
					SItemDEF? def = Global.DataMgr.GetItemDef(Reward.ItemId);
					if (def != null)
						Global.ItemMgr.ShowSimpleToolTip(def, false);
					break;
				}
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY_INVEN:
				{
					SBootyDEF? def = Global.DataMgr.GetBootyDef(Reward.ItemId);
					if (def != null)
						Global.BootyMgr.ShowToolTip(def);
					break;
				}
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINTEX:
				CCurrencyManager.ShowToolTip((EPOINT_TYPE)Reward.ItemId);
				break;
		}
	}

	// 미션 설정
	public void SetMission(ushort IndunId, ushort RegenId, uint Value, uint Progress)
	{
		// Ignores updates for any dungeon other than the one currently selected.
		if (m_Def.Value.Id != IndunId)
			return;

		SIndunMissionDef? Def = Global.DataMgr.GetIndunMission(m_Def.Value.Id);
		if (Def == null)
			return;

		m_RegenId = RegenId;
		m_MissionProgressLabel.text = string.Format("{0} / {1}", Progress, Def.Value.Progress);

		// 모든 진행도를 완료했을 시.
		if (Progress >= Def.Value.Progress)
		{
			m_MissionRandomButton.SetEnabled(false);
			m_MissionEnterButton.SetEnabled(false);
			m_MissionClearButton.SetEnabled(false);

			for (int i = 0; i < m_MissionEff.Length; ++i)
				m_MissionEff[i].gameObject.SetActive(false);

			m_MissionProgressLabel.text = string.Format("{0} / {1}", Def.Value.Progress, Def.Value.Progress);
		}
		else
		{
			// RegenId 0 means no target has been rolled yet, so only the random button is usable.
			if (RegenId == 0)
			{
				m_MissionRandomButton.SetEnabled(true);
				m_MissionEnterButton.SetEnabled(false);
				m_MissionClearButton.SetEnabled(false);
			}
			else
			{
				List<SIndunRegen> Regen = Global.DataMgr.GetIndunRegenList(m_Def.Value.Id);
				if (Regen == null)
					return;

				// RegenId is one-based: an id of 3 reads Regen[2]. An id larger than the list
				// leaves the panel unchanged. In the regen row, TempData1 is read as the monster
				// id and TempData2 as the kill count.
				if (RegenId > Regen.Count)
					return;

				uint MonsterID = Regen[(int)(RegenId - 1)].TempData1;
				uint Count = Regen[(int)(RegenId - 1)].TempData2;

				SMonsterDEF? MonsterDef = Global.DataMgr.GetMonsterDef((ushort)MonsterID);

				if (MonsterDef != null)
				{
					Global.DataMgr.SetAtlasSprite2D(MonsterDef.Value.AtlasId, m_MissionMonsterSprite, true);
					m_MissionMonsterLabel.text = Global.DataMgr.GetNameText(MonsterDef.Value.NameId);
				}

				m_MissionCountLabel.text = Count.ToString();
				m_MissionPointLabel.text = Value.ToString();

				// The random-button effect sprites are switched off once a target is shown;
				// OnMissionClearButton switches them on again after a clear request.
				for (int i = 0; i < m_MissionEff.Length; ++i)
					m_MissionEff[i].gameObject.SetActive(false);

				m_MissionRandomButton.SetEnabled(false);
				m_MissionEnterButton.SetEnabled(true);
				m_MissionClearButton.SetEnabled(true);
			}
		}
	}

	/// <summary>
	/// Delays the panel refresh by half a second through Coroutine_UpdateMission, then applies the
	/// same rules as SetMission.
	/// </summary>
	public void UpdateMission(ushort IndunId, ushort RegenId, uint Value, uint Progress)
	{
		StopCoroutine("Coroutine_UpdateMission");
		StartCoroutine(Coroutine_UpdateMission(IndunId, RegenId, Value, Progress));
	}

	private IEnumerator Coroutine_UpdateMission(ushort IndunId, ushort RegenId, uint Value, uint Progress)
    {
		yield return new WaitForSeconds(0.5f);
		SetMission(IndunId, RegenId, Value, Progress);
	}

	// 보상 UI 초기화
	public void InitRewardData(ushort RewardId)
	{
		// A missing reward table clears the grid and stops there.
		List<SIndunReward> IndunRewardList = Global.DataMgr.GetIndunRewardList(RewardId);

		if (IndunRewardList == null)
		{
			m_RewardGrid.ClearItem(true);
			return;
		}

		List<SIndunReward> rewardlist = new List<SIndunReward>();
		m_RewardGrid.ClearItem(false);

		// 그리드에 데이터를 넣어준다.
		for (int i = 0; i < IndunRewardList.Count; ++i)
		{
			bool Find = false;

			// Skips any reward whose Type and ItemId pair is already in the list, so only the
			// first occurrence of a duplicate reaches the grid. Cells are added with false, and a
			// single UpdateAllCellData call refreshes the grid after the loop.
			for (int j = 0; j < rewardlist.Count; ++j)
			{
				if (rewardlist[j].Type == IndunRewardList[i].Type)
				{
					if (rewardlist[j].ItemId == IndunRewardList[i].ItemId)
					{
						Find = true;
						break;
					}
				}
			}

			if (Find)
				continue;

			rewardlist.Add(IndunRewardList[i]);

			CDungeonRewardCellData Data = new CDungeonRewardCellData();

			Data.m_IndunReward = IndunRewardList[i];
			m_RewardGrid.AddItem(Data, false);
		}

		m_RewardGrid.UpdateAllCellData();
	}

	// 클리어 횟수에 따른 보상
	public void InitClearCountReward(ushort Id, ushort RewardId)
	{
		// The clear-count block stays hidden unless a reward list exists for this RewardId.
		m_ClearReward.SetActive(false);

		List<SIndunClearCountReward> ClearCountRewardList = Global.DataMgr.GetIndunClearCountRewardList(RewardId);

		if (ClearCountRewardList == null)
			return;

		// 보상 아이콘 초기화
		for (int i = 0; i < m_CompleteSprite.Length; ++i)
			m_CompleteSprite[i].gameObject.SetActive(false);

		// Fills up to the number of icons. The complete, repeat and count labels are each
		// bounds-checked separately, so any of those arrays may be shorter than the icon array.
		for (int i = 0; i < ClearCountRewardList.Count; ++i)
		{
			if (m_ClearRewardIcon.Length <= i)
				break;

			m_ClearRewardIcon[i].Data = ClearCountRewardList[i];

			if (m_CompleteSprite.Length > i)
			{
				// A slot is marked complete when IsClearIndun reports that the dungeon has reached
				// that entry's clear count.
				if (Global.InDungeonMgr.IsClearIndun((ushort)Id, ClearCountRewardList[i].Count))
					m_CompleteSprite[i].gameObject.SetActive(true);
			}

			if (m_RepeatLabel.Length > i)
				m_RepeatLabel[i].text = string.Format(Global.DataMgr.GetInterFaceText(380), ClearCountRewardList[i].Count);

			if (m_CountLabel.Length > i)
				m_CountLabel[i].text = string.Format("x{0:n0}", ClearCountRewardList[i].Amount);

			switch (ClearCountRewardList[i].Type)
			{
				case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
				case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEMEX:
					SItemDEF? itemDef = Global.DataMgr.GetItemDef(ClearCountRewardList[i].ItemId);
					if (itemDef != null)
						m_ClearRewardIcon[i].SetSprite(itemDef.Value.IconId);
					break;
				case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
				case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY_INVEN:
					SBootyDEF? bootyDef = Global.DataMgr.GetBootyDef(ClearCountRewardList[i].ItemId);
					if (bootyDef != null)
						m_ClearRewardIcon[i].SetSprite(bootyDef.Value.IconId);
					break;
				case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
				case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINTEX:
					Global.DataMgr.SetPointSpriteIcon2D((EPOINT_TYPE)ClearCountRewardList[i].ItemId, m_ClearRewardIcon[i]);
					break;
				case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
					Global.DataMgr.SetExpSpriteIcon2D(m_ClearRewardIcon[i]);
					break;
			}
		}

		// Reads the clear count from m_Def rather than from the Id parameter, so it reflects the
		// current selection.
		m_ClearCountLabel.text = string.Format("{0}[FFFF00]({1}/15)", Global.DataMgr.GetInterFaceText(184), Global.InDungeonMgr.GetClearCount(m_Def.Value.Id));
		m_ClearReward.SetActive(true);
	}

	public override void OnIconClick(CBaseIcon Icon)
	{
		// Only the clear-count icons route here, and they carry SIndunClearCountReward data set in
		// InitClearCountReward. Unlike the mission icons, point and EXP tooltips here also show
		// the reward amount.
		SIndunClearCountReward Reward = (SIndunClearCountReward)Icon.Data;

		switch (Reward.Type)
		{
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEMEX:
				SItemDEF? ItemDef = Global.DataMgr.GetItemDef(Reward.ItemId);
				if (ItemDef != null)
					Global.ItemMgr.ShowSimpleToolTip(ItemDef, false);
				break;
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY_INVEN:
				SBootyDEF? BootyDef = Global.DataMgr.GetBootyDef(Reward.ItemId);
				if (BootyDef != null)
					Global.BootyMgr.ShowToolTip(BootyDef);
				break;
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINTEX:
				CCurrencyManager.ShowToolTip((EPOINT_TYPE)Reward.ItemId, Reward.Amount);
				break;
			case (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
				CCurrencyManager.ShowToolTipExp(Reward.Amount);
				break;
		}
	}

	public void OnTabNormal()
	{
		// The toggle callback runs on whichever toggle changed. The value check makes only the
		// newly selected tab act, not the one being turned off.
		if (UIToggle.current == null)
			return;

		if (UIToggle.current.value == false)
			return;

		m_NormalBack.SetActive(true);
		m_EliteBack.SetActive(false);
		m_ChaosBack.SetActive(false);

		// The hero menu shows the action point display on the normal and hard tabs, and the chaos
		// point display on the chaos tab.
		CHeroMenuWindow win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

		if (win != null && win.IsActive() == true)
		{
			win.m_ActionPoint.gameObject.SetActive(true);
			win.m_ChaosPoint.gameObject.SetActive(false);
		}
	}

	public void OnTabHard()
	{
		if (UIToggle.current == null)
			return;

		if (UIToggle.current.value == false)
			return;
		m_NormalBack.SetActive(false);
		m_EliteBack.SetActive(true);
		m_ChaosBack.SetActive(false);

		CHeroMenuWindow win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

		if (win != null && win.IsActive() == true)
		{
			win.m_ActionPoint.gameObject.SetActive(true);
			win.m_ChaosPoint.gameObject.SetActive(false);
		}
	}

	public void OnTabChaos()
	{
		if (UIToggle.current == null)
			return;

		if (UIToggle.current.value == false)
			return;
		m_NormalBack.SetActive(false);
		m_EliteBack.SetActive(false);
		m_ChaosBack.SetActive(true);

		CHeroMenuWindow win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

		if (win != null && win.IsActive() == true)
		{
			win.m_ActionPoint.gameObject.SetActive(false);
			win.m_ChaosPoint.gameObject.SetActive(true);
		}
	}

	public void SetNormalTab()
	{
		// All toggles are cleared first and then one is set, so m_Tab needs at least three
		// entries, in normal, hard, chaos order.
		for (int i = 0; i < m_Tab.Length; i++)
			m_Tab[i].Set(false);

		m_Tab[0].Set(true);
	}

	public void SetHardTab()
	{
		for (int i = 0; i < m_Tab.Length; i++)
			m_Tab[i].Set(false);

		m_Tab[1].Set(true);
	}

	public void SetChaosTab()
	{
		for (int i = 0; i < m_Tab.Length; i++)
			m_Tab[i].Set(false);

		m_Tab[2].Set(true);
	}

	public void OnClose()
	{
		// Closing is delegated to the hero menu window, which hosts this window.
		CHeroMenuWindow win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

		if (win != null)
			win.OnClose();
	}

	// 선택한 던전
	public SIndunDEF? GetSelectDef()
	{
		return m_Def;
	}

	// 입장하기
	public void OnOneEnter()
	{
		// Does nothing while a match is already pending. Otherwise it checks LevMin and then, when
		// the dungeon has a price, asks for confirmation before sending the request. Type 41 sends
		// the event matching request; every other type sends ReqMatchingIndun with 0 and 0 as its
		// last two arguments.
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
			return;

		if (Global.InDungeonMgr.IsMatching == false)
		{
			if (m_Def.Value.LevMin != 0)
			{
				if (m_Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
				{
					Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(610), EMSG_BOX_STYLE.OK, this, null);
					return;
				}
			}

			if (m_Def.Value.Price != 0)
			{
				object[] param = new object[2];
				param[0] = CCurrencyManager.GetPointName((EPOINT_TYPE)m_Def.Value.PriceType);
				param[1] = m_Def.Value.Price;

				string Str = string.Format(Global.DataMgr.GetInterFaceText(177), param);
				Global.WindowMgr.CreateMsgBoxPoint(string.Empty
													, Str
													, (EPOINT_TYPE)m_Def.Value.PriceType
													, m_Def.Value.Price, this
													, delegate (bool On)
													{
														// The confirmation callback reads m_Def when the
														// player answers, not when the box opened.
														if (On == false)
															return;

														if (m_Def.Value.Type == 41) // 침입자 체험던전
															Global.NetworkMgr.ReqPvpEventMatching(m_Def.Value.Id);
														else
															Global.NetworkMgr.ReqMatchingIndun(m_Def.Value.Id, 0, 0);
													});
			}
			else
			{
				if (m_Def.Value.Type == 41) // 침입자 체험던전
					Global.NetworkMgr.ReqPvpEventMatching(m_Def.Value.Id);
				else
					Global.NetworkMgr.ReqMatchingIndun(m_Def.Value.Id, 0, 0);
			}
		}
	}

	// 파티원 모집
	public void OnOtherEnter()
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
			return;

		if (Global.InDungeonMgr.IsMatching == true)
			return;

		// Checks the same level requirement as single entry, then opens the recruitment choice
		// panel with the input blocker behind it.
		if (m_Def.Value.LevMin != 0)
		{
			if (m_Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
			{
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(610), EMSG_BOX_STYLE.OK, this, null);
				return;
			}
		}

		m_OtherEnter.SetActive(true);
		m_BlockBack.SetActive(true);
	}

	// 무작위
	public void OnRandomMatching()
	{
		// ReqMatchingIndun here passes 1 and 0 as its last two arguments, and OnInviteMatching
		// passes 1 and 1. The blocker is removed when the request is sent, or when the player
		// declines the price.
		m_OtherEnter.SetActive(false);

		if (m_Def.Value.Price != 0)
		{
			object[] param = new object[2];
			param[0] = CCurrencyManager.GetPointName((EPOINT_TYPE)m_Def.Value.PriceType);
			param[1] = m_Def.Value.Price;

			string Str = string.Format(Global.DataMgr.GetInterFaceText(177), param);
			Global.WindowMgr.CreateMsgBoxPoint(string.Empty
												, Str
												, (EPOINT_TYPE)m_Def.Value.PriceType
												, m_Def.Value.Price
												, this
												, delegate (bool On)
												{
													if (On == true)
														Global.NetworkMgr.ReqMatchingIndun(m_Def.Value.Id, 1, 0);

													m_BlockBack.SetActive(false);
												}
												);
		}
		else
		{
			Global.NetworkMgr.ReqMatchingIndun((ushort)m_Def.Value.Id, 1, 0);
			m_BlockBack.SetActive(false);
		}
	}

	// 구인
	public void OnInviteMatching()
	{
		m_BlockBack.SetActive(false);
		m_OtherEnter.SetActive(false);
		Global.NetworkMgr.ReqMatchingIndun((ushort)m_Def.Value.Id, 1, 1);
	}

	// 파티 입장 창 닫기
	public void OnOtherEnterClose()
	{
		m_BlockBack.SetActive(false);
		m_OtherEnter.SetActive(false);
	}

	// 매칭 취소
	public void OnMatchingCancel()
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
			return;

		if (Global.InDungeonMgr.IsMatching == true)
		{
			// The cancel request is chosen from the dungeon being matched, not from the current
			// selection, so it works after the player has browsed to another dungeon.
			SIndunDEF? IndunDef = Global.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);

			if (IndunDef != null)
			{
				if (IndunDef.Value.Type == 41) // 침입자 체험던전
					Global.NetworkMgr.ReqCancelPvpEventMatching(Global.InDungeonMgr.m_MatchingInDunId);
				else
					Global.NetworkMgr.ReqCancelMatchingIndun();
			}
		}
	}

	// 매칭 UI 업데이트
	public void UpdateMatching()
	{
		// Shows or hides the overlay and blocker from the manager's matching flag. The countdown
		// text and coroutine run only while an invite time is set; otherwise a fixed text replaces
		// the countdown.
		m_Matching.SetActive(Global.InDungeonMgr.IsMatching);
		m_BlockBack.SetActive(Global.InDungeonMgr.IsMatching);

		if (Global.InDungeonMgr.IsMatching == true && Global.InDungeonMgr.InviteTime != 0.0f)
		{
			StringBuilder SB = new StringBuilder();
			SB.AppendFormat(Global.DataMgr.GetInterFaceText(385), Global.InDungeonMgr.InviteCount, Mathf.RoundToInt(Global.InDungeonMgr.InviteTime - Time.time));
			m_MatchingLabel.text = SB.ToString();

			// Started by method name so that StopCoroutine with the same name can stop it.
			StartCoroutine("C0_MatchingInviteText");
		}
		else
		{
			m_MatchingLabel.text = Global.DataMgr.GetInterFaceText(168);
			StopCoroutine("C0_MatchingInviteText");
		}
	}

	/// <summary>
	/// Each second, recomputes the remaining seconds as InviteTime minus Time.time, rounded.
	/// Example: 10.4 seconds left shows 10. At zero or below, it calls SetMatching(true, 0, 0) and
	/// ends. The loop also ends once matching stops or the invite time returns to 0.
	/// </summary>
	private IEnumerator C0_MatchingInviteText()
	{
		WaitForSeconds Wait = new WaitForSeconds(1.0f);

		while (Global.InDungeonMgr.IsMatching == true
			&& Global.InDungeonMgr.InviteTime != 0.0f)
		{
			yield return Wait;

			int nTime = Mathf.RoundToInt(Global.InDungeonMgr.InviteTime - Time.time);

			if (nTime <= 0)
			{
				Global.InDungeonMgr.SetMatching(true, 0, 0);
				yield break;
			}

			StringBuilder SB = new StringBuilder();
			SB.AppendFormat(Global.DataMgr.GetInterFaceText(385), Global.InDungeonMgr.InviteCount, nTime);
			m_MatchingLabel.text = SB.ToString();
		}
	}


	public void OnActionBtn()
	{
    }

    // 미션 버튼
    public void OnMissionRandomButton()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == true)
			return;

		// Asks the server to roll a mission target; the result is applied through SetMission or
		// UpdateMission.
		Global.NetworkMgr.ReqConfirmIndunMission(m_Def.Value.Id);
		Global.WindowMgr.WaitingWindow.Play(true, true);
	}

	public void OnMissionClearButton() // 확보하기
	{
		SIndunMissionDef? Def = Global.DataMgr.GetIndunMission(m_Def.Value.Id);
		if (Def == null)
			return;

		List<SIndunRegen> Regen = Global.DataMgr.GetIndunRegenList(m_Def.Value.Id);
		if (Regen == null)
			return;

		// m_RegenId is one-based, as in SetMission. The row's ClearPointType and ClearPoint give
		// the currency and amount shown in the confirmation box.
		if (m_RegenId > Regen.Count)
			return;

		ushort PointType = Regen[m_RegenId - 1].ClearPointType;
		int Value = Regen[m_RegenId - 1].ClearPoint;

		SPointDEF? PointDef = Global.DataMgr.GetPointDef((EPOINT_TYPE)PointType);

		if (PointDef == null)
			return;

		object[] param = new object[2];
		param[0] = Global.DataMgr.GetGameText(PointDef.Value.NameId);
		param[1] = Value;
		string Str = string.Format(Global.DataMgr.GetInterFaceText(349), param);

		Global.WindowMgr.CreateMsgBoxPoint(string.Empty
											, Str
											, (EPOINT_TYPE)PointType, (long)Value
											, this
											, delegate (bool On)
											{
												if (On == true)
												{
													// The net lock is checked again when the player
													// answers, since a request may have started while
													// the box was open. After the request is sent, the
													// panel is blanked and the random-button effects are
													// shown until the next SetMission.
													if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == false)
													{
														Global.NetworkMgr.ReqClearIndunMission(m_Def.Value.Id);
														m_MissionEnterButton.SetEnabled(false);
														m_MissionClearButton.SetEnabled(false);
														m_MissionRandomButton.SetEnabled(false);

														m_MissionMonsterLabel.text = string.Empty;
														m_MissionCountLabel.text = string.Empty;
														m_MissionPointLabel.text = string.Empty;
														m_MissionMonsterSprite.sprite2D = null;

														for (int i = 0; i < m_MissionEff.Length; ++i)
															m_MissionEff[i].gameObject.SetActive(true);
													}
												}
											}
										);
	}

	public void OnMissionEnterButton()
	{
		// Mission entry uses the same checks and requests as normal single entry.
		OnOneEnter();
	}

	// 도움말 버튼 클릭 시
	public void OnHelpButtonClick()
	{
		// An open game tooltip is closed first, and that click does nothing else.
		CGameToolTip win = Global.WindowMgr.GetActiveWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (win != null && win.IsActive())
		{
			win.HideTip();
			return;
		}

		// 튜토리얼 이후 첫 클릭인가?
		m_HelpBtn.to = m_HelpBtn.from;
		m_HelpBtn.value = m_HelpBtn.from;

		// The first help click locks the dungeon advice entry, so OnActive stops playing the
		// attention tween afterwards.
		if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_DUNGEON) == true)
		{
			Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_DUNGEON);
		}

		switch (m_eType)
		{
			case EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_DUNGEON:
				if (m_HelpDungeonPanel.gameObject.activeSelf == true)
				{
					m_HelpDungeonPanel.gameObject.SetActive(false);
					m_HelpChallangePanel.gameObject.SetActive(false);
					m_IsHelp = false;
				}
				else
				{
					m_HelpDungeonPanel.gameObject.SetActive(true);
					m_HelpChallangePanel.gameObject.SetActive(false);
					m_IsHelp = true;
					Global.ItemMgr.HideToolTip();
				}
				break;
			case EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_CHALLANGE:
				if (m_HelpChallangePanel.gameObject.activeSelf == true)
				{
					m_HelpDungeonPanel.gameObject.SetActive(false);
					m_HelpChallangePanel.gameObject.SetActive(false);
					m_IsHelp = false;

					// Leaving challenge help restores each button's default enabled state.
					// Entering it enables every button so that any challenge can be clicked for
					// its tooltip.
					for (int i = 0; i < m_ChallengeBtn.Length; ++i)
						m_ChallengeBtn[i].SetDefaultEnabled();
				}
				else
				{
					m_HelpDungeonPanel.gameObject.SetActive(false);
					m_HelpChallangePanel.gameObject.SetActive(true);
					m_IsHelp = true;
					Global.ItemMgr.HideToolTip();

					for (int i = 0; i < m_ChallengeBtn.Length; ++i)
						m_ChallengeBtn[i].SetEnabled(true);
				}
				break;
		}

	}

	public void OnDungeonHelpBtnClick(CButtonControl Btn)
	{
		// A zero m_InspectorTempData means the button has no tooltip text.
		if (Btn.m_InspectorTempData != 0)
			CGameToolTip.Show(Global.DataMgr.GetInterFaceText(Btn.m_InspectorTempData), true);
	}

	public override void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, CHeroMenuWindow.EWIN_TYPE BeforType)
	{
		// Back navigation closes the innermost open layer. While matching, it goes straight to the
		// hero menu main view. An open recruitment or entry panel is closed, and Dungeon is pushed
		// onto the hero menu's back stack so the window itself stays open.
		if (HeroMenuWindow.IsActive() == false)
			return;

		if (m_Matching.activeSelf == true)
		{
			HeroMenuWindow.OnShowMain();
			return;
		}

		if(m_OtherEnter.activeSelf)
		{
			OnOtherEnterClose();
			HeroMenuWindow.PushBeforStack(CHeroMenuWindow.EWIN_TYPE.Dungeon);
		}
		else if (m_Enter.activeSelf)
		{
			OnClickCloseEnter();
			HeroMenuWindow.PushBeforStack(CHeroMenuWindow.EWIN_TYPE.Dungeon);
		}
		else
		{
			HeroMenuWindow.OnShowMain();
		}
	}

	#region 가이드존

	/// <summary>
	/// For the Dungeon_UI_End step, adds the guide's callback as an extra click delegate on the
	/// help button and returns that button and its background widget for highlighting. Other steps
	/// return nulls.
	/// </summary>
	public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
	{
		widget = null;
		go = null;

		switch (step)
		{
			case EGUIDE_STEP.Dungeon_UI_End:
				{
					UIButton component = FindButton("Help/HelpBtn", out widget);
					
					if (component != null)
					{
						EventDelegate eventDelegate = new EventDelegate(target, FunctionName);

						component.onClick.Add(eventDelegate);
						go = component.gameObject;
					}
				}
				break;
		}
	}
	public void DisableGuide(EGUIDE_STEP curStep)
	{
		UIWidget uiwidget;
		switch (curStep)
		{
			case EGUIDE_STEP.Dungeon_UI_Close:
				{
					UIButton component = this.FindButton("Help/HelpBtn", out uiwidget);
					
					if (component != null)
					{
						// Removes the entry at index 1, which assumes the guide delegate was added
						// after exactly one existing click delegate.
						if (component.onClick.Count > 1)
							component.onClick.RemoveAt(1);
					}
				}
				break;
		}
	}
	/// <summary>
	/// Finds the child at childName, takes its UIButton, and returns it with the widget on its
	/// "Background" child. If either child is missing, it logs an error and returns null.
	/// </summary>
	UIButton FindButton(string childName, out UIWidget widget)
	{
		widget = null;

		Transform transform = base.transform.FindChild(childName);
		if (transform == null)
		{
			Debug.LogError("FindChild() == null");
			return null;
		}
		UIButton component = transform.GetComponent<UIButton>();
		Transform transform2 = component.transform.FindChild("Background");
		if (transform2 == null)
		{
			Debug.LogError("FindChild() == null");
			return null;
		}
		widget = transform2.GetComponent<UIWidget>();
		return component;
	}

	#endregion
}
