/*
 * Runs a step-by-step tutorial overlay on top of the game's other windows, driven by guide
 * definitions and the hero's main quests. On the first UpdateState it picks the next guide
 * definition from saved guide progress or from the active and will-receive main quests. It then
 * either starts that guide's type or polls quests every 0.1 s to point an arrow at the quest list
 * or the NPC window. A running guide moves one EGUIDE_STEP at a time through NextStep, which picks
 * a per-type Step_ method by enum range. Each step enables a guide hook on another window with the
 * "OnNextStep" callback, frames or copies the returned widget in a block area and moves the arrow
 * there. The last step of each type saves completion, restarts quest polling and loads the
 * definition with the next id. m_NextGuideDef, m_CurStep and m_CurQuestStep are shared by every
 * path, and coroutines are started and stopped by string name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CGuideWindow : CWindow
{
	/// <summary>
	/// False until the first UpdateState, which sets it and runs StartGuide; every later
	/// UpdateState only refreshes the tracked quest. Reset clears it so the next UpdateState starts
	/// over, and the public SetActiveArrow shows the arrow only while it is true.
	/// </summary>
	private bool m_IsStart = false;
	/// <summary>
	/// True while a typed guide entered through StartGuideProssess is running; SetActiveWindow then
	/// leaves m_Guid's active state alone so quest-driven hiding cannot close a guide in progress.
	/// CompleteGuide clears it.
	/// </summary>
	private bool m_IsActiveGuide = false;
	
	public GameObject m_Guid;
	public UILabel m_GuidText;
	public UISprite m_GuidArrow;
	public GameObject m_Top;
	public UIButton m_GuidOpenBtn;
	
	public UIButton m_NextBtn;
	public UILabel m_NextBtnLabel;
	
	public GameObject m_NpcTalk;
	public UILabel m_NpcTalkLabel;
	public int m_NPCAtlasID;
	public UI2DSprite m_NpcSprite;
	
	public GameObject m_Circle;
	
	/// <summary>
	/// Created at runtime in InitWindow from m_BlockAreaPrefab, so it is hidden from the inspector;
	/// it frames widgets on the main layer and also supplies the coordinate space for most arrow
	/// positions.
	/// </summary>
	[HideInInspector]
	public CBlockArea		m_BlockArea;
	/// <summary>
	/// Second block area for popup-level windows; every helper whose name ends in FromPopup or
	/// FromPopupOverlay frames, copies and destroys copies here rather than on m_BlockArea.
	/// </summary>
	public CBlockArea		m_PopupBlockArea;
	
	/// <summary>
	/// Consumed once by InitWindow and set to null afterwards, so InitWindow cannot build a second
	/// block area from it.
	/// </summary>
	public GameObject		m_BlockAreaPrefab;
	
	/// <summary>
	/// Set when StartGuideType reaches the type switch and cleared by NextGuide, so it is true
	/// exactly while a guide type has been launched and not yet finished.
	/// </summary>
	private bool m_IsGuide = false;
	public bool IsGuide
	{
		get {
			return m_IsGuide;
		} 
	}
	
	/// <summary>
	/// Selects where SetPosArrow places the arrow: the tracked quest's entry in the left quest
	/// list, its open/close toggle, the will-receive entry, the use-item button, the NPC window, or
	/// the guide's own buttons.
	/// </summary>
	enum EARROW_TYPE
	{
		LeftQuest,
		LeftQuestOff,
		LeftQuestWillRecv,
		LeftQuestUseItem,
		Npc,
		UI_OpenGuideNPCTalk,
		UI_NPCTalkNextButton,
	}
	
	/// <summary>
	/// Looked up lazily the first time polling or SetGuideUIQuest needs them and then reused.
	/// </summary>
	private CNpcWindow 			m_NpcWindow							= null;
	private CLeftQuestWindow	m_LeftQuestWindow					= null;
	
	/// <summary>
	/// Filled by CheckQuest: when a main quest is active m_CurMainQuest holds the first one and
	/// m_CurWillRecvMainQuest is null; otherwise m_CurMainQuest is null and the will-receive slot
	/// holds the first main-type entry, if any.
	/// </summary>
	private CQuest				m_CurMainQuest						= null;
	private SQuestDEF?			m_CurWillRecvMainQuest				= null;
	
	//현재 스텝 정보
	private EGUIDE_STEP			m_CurStep;
	//다음 가이드 정보
	private SGuideDef?			m_NextGuideDef							= null;
	
	//현재 퀘스트 튜토리얼 순서
	private EGUIDE_STEP			m_CurQuestStep;
	
	//다음 대화창 ID
	private uint				m_NextGameTextId;
	
	/// <summary>
	/// Panel depth saved when the learn-skill step lifts this panel above a message box; the next
	/// step writes it back.
	/// </summary>
	private int					m_OldDepth							= 0;
	
	/// <summary>
	/// Filled through the out parameter of CInventoryWindow.EnableGuide and handed back by ref to
	/// DisableGuide, so the inventory can restore the slot button it changed for the guide.
	/// </summary>
	private UIButton			m_BackupInventorySlotButton			= null;
	
	/// <summary>
	/// Builds the black-screen block area from the prefab, keeps it hidden until a step needs it,
	/// and drops the prefab reference so later code can only use this instance.
	/// </summary>
	protected override void InitWindow ()
	{
		GameObject go = Global.WindowMgr.CreateBlackScreen( m_BlockAreaPrefab );
		m_BlockArea = go.GetComponent<CBlockArea>();
		m_BlockArea.gameObject.SetActive( false );
		m_BlockAreaPrefab = null;
	}

	/// <summary>
	/// Only clears the running flag; panels, arrow and block areas are hidden by the callers.
	/// </summary>
	void CompleteGuide()
	{
		m_IsActiveGuide = false;
	}
	
	/// <summary>
	/// Reports the guide root's own active flag, not whether it is visible in the hierarchy.
	/// </summary>
	public override bool IsActive()
	{
		return m_Guid.activeSelf;
	}
	
	/// <summary>
	/// The guide circle always follows bActive, except when CheckGuideCircle's two windows are
	/// open; m_Guid follows it only while no typed guide is running.
	/// </summary>
	public override void SetActiveWindow (bool bActive)
	{
		if( false == m_IsActiveGuide )
		{
			m_Guid.SetActive(bActive);
		}
		
		CheckGuideCircle(bActive);
		
		// Uses the enum's underlying order: a step of 0, or any step below Quest_Navigation_Start,
		// counts as no typed guide in progress, so the quest-arrow state machine is re-armed
		// (Quest_None) when shown and parked (Quest_Disable) when hidden.
		if( 0 == m_CurStep || 
			(
				0 < m_CurStep &&
				EGUIDE_STEP.Quest_Navigation_Start > m_CurStep 
			)
		)
		{
			if( bActive )
			{
				m_CurQuestStep = EGUIDE_STEP.Quest_None;
			}
			else
			{
				m_CurQuestStep = EGUIDE_STEP.Quest_Disable;
			}
		}
	}
	
	/// <summary>
	/// While the Splendor or PhilosoPhy window is open the circle stays hidden whatever bActive is;
	/// polling calls this every tick, so the circle reappears within 0.1 s of those windows
	/// closing.
	/// </summary>
	private void CheckGuideCircle(bool bActive)
	{
		if( Global.WindowMgr.IsActiveWindow( EWINDOW_ID.Splendor ) || Global.WindowMgr.IsActiveWindow( EWINDOW_ID.PhilosoPhy ) )
		{
			m_Circle.SetActive(false);
		}
		else
		{
			m_Circle.SetActive(bActive);
		}
	}
	
	/// <summary>
	/// Clearing m_IsStart before Close makes the next UpdateState rerun StartGuide from saved data
	/// instead of only refreshing quests.
	/// </summary>
	public void Reset()
	{
		m_IsStart = false;
		Close();
	}
	
	/// <summary>
	/// Forgets the tracked quests, sets the quest step to None and stops polling and both waiting
	/// coroutines; the UI itself is left as it is.
	/// </summary>
	public void Close()
	{
		m_CurMainQuest = null;
		m_CurWillRecvMainQuest = null;
		m_CurQuestStep = EGUIDE_STEP.None;
		StopDectectQuestProcess();
		StopCoroutine("Co_StepWaiting");
		StopCoroutine("Co_WaitingAttend");
	}
	
	/// <summary>
	/// Called with a quest id; when it equals the pending guide's start quest the guide type starts
	/// with saving on, so its first step is stored in guide data.
	/// </summary>
	public void CheckStartGuide( ushort QuestID )
	{
		if( m_NextGuideDef != null && m_NextGuideDef.Value.StartQuestId == QuestID )
		{
			StartGuideType(true);
		}
	}
	
	/// <summary>
	/// Saves the pending definition as complete, or the definition at id GetGuideMax when none is
	/// pending, then destroys this dynamic window and sets Global.GameMgr.m_GuideData to null.
	/// Nothing that reads guide data may run on this instance afterwards.
	/// </summary>
	private void EndGuide()
	{
		// The quest polling stops with the guide: the window goes only at the frame's end, and its next
		// tick would reach the block area dropped here.
		StopDectectQuestProcess();
		if( null != m_BlockArea )
		{
			Destroy(m_BlockArea);
			m_BlockArea = null;
		}
		
		SetGuideUIQuest(false);
		CompleteGuide();
		
		//고정 가이드가 다음 가이드 저장
		if( m_NextGuideDef != null )
		{
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
		} else {	
			// Without a pending definition the completion is recorded against the highest guide
			// id, so saved progress still reaches the end of the table.
			SGuideDef? DataGuideDef = Global.DataMgr.GetGuideDef( (ushort) Global.DataMgr.GetGuideMax() );
			Global.GameMgr.m_GuideData.SaveCompleteGuide(DataGuideDef.Value.Id);
		}
		
		Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.GuideWindow );
		// After this line RecoveryGuideDef, StartGuide and every SaveGuideStep/SaveCompleteGuide
		// call would see no guide data.
		Global.GameMgr.m_GuideData = null;
	}
	
	/// <summary>
	/// Ends the whole tutorial once the hero's level reaches GuideLimitLevelMAX; for example with a
	/// limit of 30, level 29 continues and level 30 ends it.
	/// </summary>
	public void CheckEndGuideLevel()
	{
		if( Global.DataMgr.GuideLimitLevelMAX <= Global.HERO.ObjectInfo.m_Lev )
		{
			EndGuide();
		}
	}

	/// <summary>
	/// When the pending guide's end quest id equals QuestID it calls StartGuideType with saving on;
	/// the level check then runs in every case.
	/// </summary>
	public void CheckEndGuide( ushort QuestID )
	{
		if( m_NextGuideDef != null && m_NextGuideDef.Value.EndQuestId == QuestID )
		{
			StartGuideType(true);
		}
		
		CheckEndGuideLevel();
	}
	
	/// <summary>
	/// Must be called repeatedly by the owner: the first call starts the guide, later calls only
	/// resync m_CurMainQuest and m_CurWillRecvMainQuest with the quest manager.
	/// </summary>
	public void UpdateState()
	{
		if(m_IsStart)
		{
			CheckQuest();
		}
		else
		{
			m_IsStart = true;
			StartGuide();
		}
	}
	
	/// <summary>
	/// Resumes a guide that was saved mid-way: reloads the definition stored in guide data and sets
	/// m_CurStep to that type's Start step. A type not listed here leaves m_CurStep unchanged.
	/// </summary>
	private void RecoveryGuideDef()
	{
		ushort id = (ushort) Global.GameMgr.m_GuideData.GuideID;
		m_NextGuideDef = Global.DataMgr.GetGuideDef( id );
		
		switch( (EGUIDE_TYPE) m_NextGuideDef.Value.Type )
		{
			case EGUIDE_TYPE.EGUIDE_TYPE_NPCTALK: m_CurStep = EGUIDE_STEP.Guide_NPCTalk_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_EQUIP: m_CurStep = EGUIDE_STEP.Equipment_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_QUICKSLOT: m_CurStep = EGUIDE_STEP.QuickSlot_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_LEARN_SKILL: m_CurStep = EGUIDE_STEP.LearnSkill_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_ENHANCED: m_CurStep = EGUIDE_STEP.Item_Enhanced_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_DECOMPOSE: m_CurStep = EGUIDE_STEP.Item_Decompose_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_WING: m_CurStep = EGUIDE_STEP.Wing_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_TERRITORY: m_CurStep = EGUIDE_STEP.Territory_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_DUNGEON: m_CurStep = EGUIDE_STEP.Dungeon_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_ASTRA: m_CurStep = EGUIDE_STEP.Astra_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_EVENT_DUNGEON: m_CurStep = EGUIDE_STEP.Event_Dungeon_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_CRAFT: m_CurStep = EGUIDE_STEP.Item_Craft_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_QUEST_NAVIGATION: m_CurStep = EGUIDE_STEP.Quest_Navigation_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_TRANS_BUTTON: m_CurStep = EGUIDE_STEP.Trans_Button_Start; break;
			case EGUIDE_TYPE.EGUIDE_TYPE_LINK_BUTTON: m_CurStep = EGUIDE_STEP.Link_Button_Start; break;
		}
	}
	
	//가이드 시작
	private void StartGuide()
	{
		// Stays true for a fresh start, so StartGuideType saves the first step; a resumed guide
		// sets it false so the already saved step is not written again.
		bool IsFirst = true;
		
		//현재 튜토리얼이 시작한 적이 없을 경우
		if( 0 == Global.GameMgr.m_GuideData.GuideDefComplteID )
		{
			//시작했던 가이드 단계가 있으면 시작 부터
			if( 0 != Global.GameMgr.m_GuideData.GuideStep && 0 != Global.GameMgr.m_GuideData.GuideID )
			{
				IsFirst = false;
				RecoveryGuideDef();
			}
			//아니면 현 퀘스트 단계에서 시작
			else
			{
				// No guide completed and none in progress: the start point is derived from the
				// hero's quests, using the start quest of guide definition 1 as the marker for a
				// brand new player.
				List<CQuest> QuestMains = Global.QuestMgr.GetQuestList(EQUEST_TYPE.EQUEST_TYPE_MAIN);
				
				if( 0 != QuestMains.Count )
				{
					//최초 튜토리얼 퀘스트
					ushort TutorialQuestID = Global.DataMgr.GetGuideDef(1).Value.StartQuestId;
					// Set when any active main quest is guide 1's start quest; then guide 1 is
					// chosen directly.
					bool IsFound = false;
					//진행 중인 퀘스트 체크
					for( int i = 0; i < QuestMains.Count; ++i )
					{
						if( TutorialQuestID == QuestMains[i].m_QuestID )
						{
							IsFound = true;
							break;
						}
					}
					
					//최초 튜토리얼
					if( IsFound )	{ m_NextGuideDef = Global.DataMgr.GetGuideDef(1); }
					else
					{
						// Highest quest id among the active main quests; for example active main
						// quests 120 and 135 give 135.
						ushort QuestID = 0;
						
						//진행 중인 퀘스트의 제일 큰 번호를 검색
						for( int i = 0; i < QuestMains.Count; ++i )
						{
							if( QuestID < QuestMains[i].m_QuestID )
							{
								QuestID = QuestMains[i].m_QuestID;
							}
						}
						
						//다음 튜토리얼 대상 검색
						Dictionary< ushort, SGuideDef >.Enumerator iter_guide = Global.DataMgr.GetGuideDef().GetEnumerator();
						// Takes the first definition, in the dictionary's enumeration order, that
						// starts after the current quest, does not end before it, or has no quest
						// bounds and type equal to EQUEST_TYPE_MAIN. With QuestID 135, a
						// definition with StartQuestId 140 matches the first test, and one with
						// StartQuestId 100 and EndQuestId 150 matches the second.
						while(iter_guide.MoveNext())
						{
							//시작하는 퀘스트의 번호가 현 진행중인 퀘스트 번호보다 높을 경우
							if( iter_guide.Current.Value.StartQuestId > QuestID )
							{
								m_NextGuideDef = iter_guide.Current.Value;
								break;
							}
							
							//끝나는 퀘스트의 번호가 현 진행중인 퀘스트 번호보다 높거나 같을 경우
							if( iter_guide.Current.Value.EndQuestId >= QuestID )
							{
								m_NextGuideDef = iter_guide.Current.Value;
								break;
							}
							
							//만약 퀘스트 진행이 퀘스트로만 가는 경우
							if( 0 == iter_guide.Current.Value.StartQuestId && 0 == iter_guide.Current.Value.EndQuestId )
							{
								//진행중인 퀘스트가 메인 퀘스트일 경우
								if( (ushort)EQUEST_TYPE.EQUEST_TYPE_MAIN == iter_guide.Current.Value.Type )
								{
									m_NextGuideDef = iter_guide.Current.Value;
									break;
								}
							}
						}
					}
				}
				else
				{
					// No active main quest: the first main-type will-receive quest is used,
					// matching the first definition whose end quest is at or after it, or one with
					// no end quest and main type.
					List<SCompleteQuest> WillRecvQuestList =  Global.QuestMgr.GetWillRecvList();
					
					
					for( int i = 0; i < WillRecvQuestList.Count; i++ )
					{
						SCompleteQuest SCQ = WillRecvQuestList[i];
						
						if(SCQ.QuestDef.Value.Type == (byte)EQUEST_TYPE.EQUEST_TYPE_MAIN )
						{
							//다음 튜토리얼 대상 검색
							Dictionary< ushort, SGuideDef >.Enumerator iter_guide = Global.DataMgr.GetGuideDef().GetEnumerator();
							while(iter_guide.MoveNext())
							{
								//끝나는 퀘스트의 번호가 현 진행중인 퀘스트 번호보다 높거나 같을 경우
								if( iter_guide.Current.Value.EndQuestId >= WillRecvQuestList[i].QuestId )
								{
									m_NextGuideDef = iter_guide.Current.Value;
									break;
								}
								
								//만약 퀘스트 진행이 퀘스트로만 가는 경우
								if( 0 == iter_guide.Current.Value.EndQuestId )
								{
									//진행중인 퀘스트가 메인 퀘스트일 경우
									if( (ushort)EQUEST_TYPE.EQUEST_TYPE_MAIN == iter_guide.Current.Value.Type )
									{
										m_NextGuideDef = iter_guide.Current.Value;
										break;
									}
								}
							}
							// Leaves the outer loop after the first main-type will-receive quest,
							// whether or not a definition matched it.
							break;
						}
					}
				}
			}
		}
		//이전 튜토리얼을 완료 했을 경우
		else
		{
			if( 0 != Global.GameMgr.m_GuideData.GuideStep && 0 != Global.GameMgr.m_GuideData.GuideID )
			{
				IsFirst = false;
				RecoveryGuideDef();
			}
			else
			{
				// A guide was completed and nothing is mid-way, so the next definition is the
				// completed id plus one; for example completed id 4 loads definition 5.
				ushort NextID = (ushort)(Global.GameMgr.m_GuideData.GuideDefComplteID + 1);
				m_NextGuideDef = Global.DataMgr.GetGuideDef( NextID );
			}
		}
		
		// The quest step is reset and the left quest window's callbacks are registered before
		// CheckQuest, which fills m_CurMainQuest for the start-quest test below.
		m_CurQuestStep = EGUIDE_STEP.Quest_None;

		SetGuideUIQuest(true);
		
		CheckQuest();
		
		// A saved Start step launches its guide right away only when the pending definition has a
		// start quest and it is the current main quest; any other saved step, including none,
		// falls back to polling, and the guide then starts when CheckStartGuide is called with its
		// start quest id.
		switch( Global.GameMgr.m_GuideData.GuideStep )
		{
			case EGUIDE_STEP.Guide_NPCTalk_Start:
			case EGUIDE_STEP.Quest_Navigation_Start:
			case EGUIDE_STEP.Equipment_Start:
			case EGUIDE_STEP.QuickSlot_Start:
			case EGUIDE_STEP.LearnSkill_Start:
			case EGUIDE_STEP.Item_Enhanced_Start:
			case EGUIDE_STEP.Item_Decompose_Start:
			case EGUIDE_STEP.Wing_Start:
			case EGUIDE_STEP.Territory_Start:
			case EGUIDE_STEP.Dungeon_Start:
			case EGUIDE_STEP.Event_Dungeon_Start:
			case EGUIDE_STEP.Astra_Start:
			case EGUIDE_STEP.Item_Craft_Start:
			case EGUIDE_STEP.Trans_Button_Start:
			case EGUIDE_STEP.Link_Button_Start:			
				// m_CurMainQuest is null when only a will-receive quest exists; then quests are polled.
				if( 0 != m_NextGuideDef.Value.StartQuestId && m_CurMainQuest != null && m_NextGuideDef.Value.StartQuestId == m_CurMainQuest.m_QuestID ) { StartGuideType(IsFirst); }
				else {
					StartDectectQuestProcess();
				}
				break;
			default: StartDectectQuestProcess(); break;
		}
	}
	
	//현 시점에서 퀘스트를 체크
	private void CheckQuest()
	{
		// Always takes the first main quest of the list as the tracked one; a main quest appearing
		// ends Quest_WaitLimitLevel so the next poll re-evaluates the arrow.
		List<CQuest> Mains = Global.QuestMgr.GetQuestList(EQUEST_TYPE.EQUEST_TYPE_MAIN);
		
		if( 0 < Mains.Count )
		{
			m_CurMainQuest = Mains[0];
			m_CurWillRecvMainQuest = null;
			
			if( m_CurQuestStep == EGUIDE_STEP.Quest_WaitLimitLevel )
			{
				m_CurQuestStep = EGUIDE_STEP.Quest_None;
			}
		}
		else
		{
			m_CurMainQuest = null;
			m_CurWillRecvMainQuest = null;
			
			// Reached only with no active main quest; the first main-type will-receive entry wins,
			// and if none exists both tracked fields stay null.
			List<SCompleteQuest> WillQuestMains =  Global.QuestMgr.GetWillRecvList();

			for( int i = 0; i < WillQuestMains.Count; i++ )
			{
				SCompleteQuest SCQ = WillQuestMains[i];
				
				if( SCQ.QuestDef.Value.Type == (byte)(EQUEST_TYPE.EQUEST_TYPE_MAIN) )
				{
					m_CurWillRecvMainQuest = WillQuestMains[i].QuestDef;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// isOk true enters CurStep, saves it when asked, shows the guide button and points the arrow
	/// at it, waiting for the player's click. isOk false skips this guide: panels and block area
	/// are hidden, polling resumes and the definition is saved as complete before NextGuide loads
	/// the following one.
	/// </summary>
	private void StartGuideProssess( bool Save, bool isOk, EGUIDE_STEP CurStep )
	{
		if( isOk )
		{
			m_CurStep = CurStep;
			
			if( Save )
			{
				Global.GameMgr.m_GuideData.SaveGuideStep( m_CurStep, m_NextGuideDef.Value.Id );
			}
			
			SetActiveWindow(true);
			SetActiveGuideBtn(true);
			SetPosArrow( EARROW_TYPE.UI_OpenGuideNPCTalk );
			
			m_IsActiveGuide = true;
		}
		else
		{
			SetActiveNPCTalkBase(false);
			SetActiveBlockArea(false);
			
			StartDectectQuestProcess();
			CompleteGuide();
			
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
			NextGuide();
		}
	}
	
	/// <summary>
	/// True when the hero owns any item of the definition's ItemId; item-based guide types are
	/// skipped when it is missing.
	/// </summary>
	private bool CheackStartGuide_Item()
	{
		CItem item = Global.ItemMgr.FindItemByItemDefId(m_NextGuideDef.Value.ItemId);
				
		if( null != item ) { return true; }
		return false;
	}
	
	/// <summary>
	/// Requires fewer than three quick slots set and enough money for the skill
	/// CheckLearnSkillMoney picks; for example 2 slots set, cost 500 and 800 money gives true,
	/// while 3 slots give false regardless of money.
	/// </summary>
	private bool CheackStartGuide_Skill()
	{
		CBottomWindow win = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
		
		if( 3 > win.GetSetQuickSlotCnt() )
		{
			long CheckMoney = CheckLearnSkillMoney();
			if(CheckMoney <= Global.HERO.Money.GetCurrency( EPOINT_TYPE.POINT_TYPE_MONEY ))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The definition's item must be owned; then the equipped right-hand weapon, or when none is
	/// equipped an accessory, must have a next enhance level whose money cost the hero can pay. A
	/// weapon at enhance level 4 is checked against the level 5 entry; with no such entry the
	/// result is false.
	/// </summary>
	private bool CheackStartGuid_Enhance()
	{
		CItem item = Global.ItemMgr.FindItemByItemDefId(m_NextGuideDef.Value.ItemId);
		
		if( null != item )
		{
			CEquipItemInfo.CItemInfo heroItem = Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
			if( null != heroItem )
			{
				CItem Targetitem = Global.ItemMgr.FindItemByItemDefIdWithEquip( heroItem.Def.Value.Id );
			
				// GetEnhanced()+1 is cast to byte, so the lookup is for the next level of the
				// item's enhance table.
				SItemEnhance? NextItemEnhanceDef = Global.DataMgr.GetItemEnhance(Targetitem.ItemDef.Value.EnhanceId, (byte)(Targetitem.GetEnhanced()+1));
				
				if( null != NextItemEnhanceDef)
				{
					long CheckMoney = CheckEnhanceMoney(NextItemEnhanceDef);
					if(CheckMoney <= Global.HERO.Money.GetCurrency( EPOINT_TYPE.POINT_TYPE_MONEY ))
					{
						return true;
					}
				}
			}
			else
			{
				// With no right-hand weapon equipped, an accessory is looked up once as the
				// alternative target.
				CItem TargetItem = Global.ItemMgr.FindItemByItemEquipType(EITEM_TYPE.ITEM_TYPE_ACCESSORY); //한번만 다시 조회해본다 편의상 
				
				if( null != TargetItem )
				{
					SItemEnhance? NextItemEnhanceDef = Global.DataMgr.GetItemEnhance(TargetItem.ItemDef.Value.EnhanceId, (byte)(TargetItem.GetEnhanced()+1));
				
					if( null != NextItemEnhanceDef)
					{
						long CheckMoney = CheckEnhanceMoney(NextItemEnhanceDef);
						if(CheckMoney <= Global.HERO.Money.GetCurrency( EPOINT_TYPE.POINT_TYPE_MONEY ))
						{
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Entry point for running the pending definition: quest polling and both waiting coroutines
	/// are stopped and ESC is locked first, so nothing else drives the guide while a step is
	/// active. NextGuide is what unlocks ESC again.
	/// </summary>
	public void StartGuideType( bool Save )
	{
		StopDectectQuestProcess();
		Global.GameMgr.LockESC = true;
		
		StopCoroutine("Co_StepWaiting");
		StopCoroutine("Co_WaitingAttend");
		
		// A pending rest-experience reward defers the start to Co_WaitingAttend, which calls this
		// method again with the same Save value once the screen is clear.
		if( true == Global.RestExpMgr.IsWillRecv() )
		{
			StartCoroutine("Co_WaitingAttend", Save);
			return;
		}
		
		m_IsGuide = true;
		
		// The NPC-talk type sets its step, saves and shows the open button inline without going
		// through StartGuideProssess, so m_IsActiveGuide stays false for it.
		switch( (EGUIDE_TYPE)m_NextGuideDef.Value.Type )
		{
			case EGUIDE_TYPE.EGUIDE_TYPE_NPCTALK:
				m_CurStep = EGUIDE_STEP.Guide_NPCTalk_Start;
				if( Save )
				{
					Global.GameMgr.m_GuideData.SaveGuideStep( m_CurStep, m_NextGuideDef.Value.Id );
				}
				
				SetActiveWindow(true);
				SetActiveGuideBtn(true);
				SetPosArrow( EARROW_TYPE.UI_OpenGuideNPCTalk );
				break;
				
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_EQUIP:
				
				// Equip, quick-slot and decompose guides run only when the hero holds the
				// definition's item; otherwise StartGuideProssess skips straight to the next
				// guide.
				bool IsEquipItem = CheackStartGuide_Item();
				StartGuideProssess( Save, IsEquipItem,EGUIDE_STEP.Equipment_Start );
				break;
				
			
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_QUICKSLOT:
				
				bool IsQuickItem = CheackStartGuide_Item();
				StartGuideProssess(Save, IsQuickItem, EGUIDE_STEP.QuickSlot_Start);
				break;
				
			case EGUIDE_TYPE.EGUIDE_TYPE_LEARN_SKILL:
				
				bool IsLearnSkill = CheackStartGuide_Skill();
				StartGuideProssess(Save, IsLearnSkill, EGUIDE_STEP.LearnSkill_Start);
				break;
			
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_ENHANCED:
				
				bool IsEnhancedItem = CheackStartGuid_Enhance();
				StartGuideProssess(Save, IsEnhancedItem, EGUIDE_STEP.Item_Enhanced_Start);
				break;
			
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_DECOMPOSE:
				
				bool IsDecomposeItem = CheackStartGuide_Item();
				StartGuideProssess(Save, IsDecomposeItem, EGUIDE_STEP.Item_Decompose_Start);
				break;
				
			// The remaining types have no prerequisite check and always start.
			case EGUIDE_TYPE.EGUIDE_TYPE_WING:
				StartGuideProssess(Save, true, EGUIDE_STEP.Wing_Start);
				break;
				
			case EGUIDE_TYPE.EGUIDE_TYPE_TERRITORY:
				StartGuideProssess(Save, true, EGUIDE_STEP.Territory_Start);
				break;
				
			case EGUIDE_TYPE.EGUIDE_TYPE_DUNGEON:				
				StartGuideProssess(Save, true, EGUIDE_STEP.Dungeon_Start);
				break;
				
			case EGUIDE_TYPE.EGUIDE_TYPE_ASTRA:
				StartGuideProssess(Save, true, EGUIDE_STEP.Astra_Start);
				break;
				
			case EGUIDE_TYPE.EGUIDE_TYPE_EVENT_DUNGEON:
				StartGuideProssess(Save, true, EGUIDE_STEP.Event_Dungeon_Start);
				break;
			
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_CRAFT:
				StartGuideProssess(Save, true, EGUIDE_STEP.Item_Craft_Start);
				break;
			
			case EGUIDE_TYPE.EGUIDE_TYPE_QUEST_NAVIGATION:
				StartGuideProssess(Save, true, EGUIDE_STEP.Quest_Navigation_Start);
				break;
			
			case EGUIDE_TYPE.EGUIDE_TYPE_TRANS_BUTTON:				
				StartGuideProssess(Save, true, EGUIDE_STEP.Trans_Button_Start);
				break;
				
			case EGUIDE_TYPE.EGUIDE_TYPE_LINK_BUTTON:
				StartGuideProssess(Save, true, EGUIDE_STEP.Link_Button_Start);
				break;
		}
	}
	
	/// <summary>
	/// Registered by name with the left quest window; while OnOff is true the click hides the arrow
	/// until the window's tween finishes, otherwise the quest step records the toggle click and the
	/// arrow moves to the toggle.
	/// </summary>
	private void OnClickLeftWindowOnOff()
	{
		//전체 가이드 클릭 숨김
		if( m_LeftQuestWindow.OnOff )
		{
			StopCoroutine("Co_LeftTweenEnd");
			StartCoroutine("Co_LeftTweenEnd");
			SetActiveArrow(false);
		}
		//전체 가이드 클릭 보임
		else
		{
			m_CurQuestStep = EGUIDE_STEP.Quest_OnOffLeftQuestWindow;
			SetPosArrow( EARROW_TYPE.LeftQuestOff );
		}
	}
	
	/// <summary>
	/// Waits the left window's tween duration before resetting the quest step, then a further 0.1 s
	/// before showing the arrow again.
	/// </summary>
	IEnumerator Co_LeftTweenEnd() 
	{
		yield return new WaitForSeconds(m_LeftQuestWindow.m_WindowBack.duration);
		m_CurQuestStep = EGUIDE_STEP.Quest_None;
		yield return new WaitForSeconds(0.1f);
		SetActiveArrow(true);
	}
	
	/// <summary>
	/// Clicking the tracked main quest's own cell resets the quest step, so the next poll
	/// re-evaluates where the arrow goes.
	/// </summary>
	private void OnClickLeftWindowItem( CLeftQuestCell cell )
	{
		if( m_CurMainQuest == null ) { return; }
		
		if( m_CurMainQuest.m_QuestID == cell.m_QuestIdx )
		{
			m_CurQuestStep = EGUIDE_STEP.Quest_None;
		}
	}

	/// <summary>
	/// Registered by name with the left quest window. It uses the tracked main quest id, else the
	/// will-receive id, and logs an error when neither is set. Only a click on that quest's cell
	/// changes the quest step; the arrow is then hidden until polling places it again.
	/// </summary>
	public void OnClickLeftWinodw( CLeftQuestCell cell )
	{
		ushort id = 0;	
		
		if( null != m_CurMainQuest )
		{
			id = m_CurMainQuest.m_QuestID;      
		}
		else if( null != m_CurWillRecvMainQuest )
		{
			id = m_CurWillRecvMainQuest.Value.Id;
		}
		else
		{
			Debug.LogError("Error");
			return;
		}

		//버튼이 보일 시에
		if( null != cell && cell.m_QuestIdx == id )
		{
			// A will-receive quest outside the hero's level range is ignored here; polling handles
			// it through Quest_WaitLimitLevel.
			if( false == IsQuestStart( id ) ) { return; }		
			
			//이미 이동한 경우
			if( Global.HERO.AutoManager.QuestMapMove )
			{
				// When the hero is already travelling for the quest the step waits for the map
				// load; otherwise subject type 7 with info state 3 chooses Quest_Move_Map, subject
				// type 7 with any other state chooses the use-item path, and every other case
				// chooses Quest_Move_Map.
				m_CurQuestStep = EGUIDE_STEP.Quest_Load_Map;
			}
			//아직 미이동 중
			else
			{
				//맵 이동이 필요한 퀘스트
				if( null != m_CurMainQuest )
				{
					//맵 이동이 필요한 퀘스트
					//누군가 동행 중인 경우
					if( 7 == m_CurMainQuest.m_QuestProcess.Value.SubjectType )
					{
						//퀘스트 수락된 상태라면
						if( 3 == m_CurMainQuest.m_QuestInfo.Value.State )
						{
							m_CurQuestStep = EGUIDE_STEP.Quest_Move_Map;
						}
						else
						{	
							m_CurQuestStep = EGUIDE_STEP.Quest_Move_Map_UseItem;
						}
					}
					else
					{
						m_CurQuestStep = EGUIDE_STEP.Quest_Move_Map;
					}
				}
				//퀘스트 수락 가능상태이므로 맵 이동 (보여도 상관없음)
				else
				{
					//퀘스트 수락 가능상태이므로 맵 이동 (보여도 상관없음)
					m_CurQuestStep = EGUIDE_STEP.Quest_Move_Map;
				}
			}
			SetActiveArrow(false);
		}
	}
	
	//시작 퀘스트인지 체크하고 튜토리얼을 끝낸다.
	private bool IsQuestStart( ushort QuestID )
	{
		// Returns false only when the id is the tracked will-receive quest and the hero's level is
		// outside its MinLev..MaxLev; any other id returns true. With MinLev 10 and MaxLev 20,
		// level 9 or 21 gives false and level 15 gives true.
		if( null != m_CurWillRecvMainQuest )
		{
			if( m_CurWillRecvMainQuest.Value.Id == QuestID )
			{
				//퀘스트 레벨 제한 검색
				SQuestDEF? QuestDef = Global.DataMgr.GetQuestDef(QuestID);
				if( QuestDef.Value.MinLev > Global.HERO.ObjectInfo.m_Lev ||
					QuestDef.Value.MaxLev < Global.HERO.ObjectInfo.m_Lev )
				{
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Started by string name so that StopDectectQuestProcess can stop it with
	/// StopCoroutine(string), which only stops coroutines started through the string overload.
	/// </summary>
	private void StartDectectQuestProcess()
	{
		StartCoroutine("Co_DetectQuestProcess");		
	}
	
	/// <summary>
	/// Safe to call when polling is not running; every guide start and end calls it.
	/// </summary>
	private void StopDectectQuestProcess()
	{
		StopCoroutine("Co_DetectQuestProcess");
	}
	
	/// <summary>
	/// One WaitForSeconds instance is reused for every 0.1 s tick; the loop runs until stopped by
	/// name or until this window is destroyed.
	/// </summary>
	private IEnumerator Co_DetectQuestProcess()
	{
		//유니티 나가기 전까지 무한반복
		WaitForSeconds WFS = new WaitForSeconds( 0.1f );
		
		while(true)
		{
			DetectQuestProcess();
			yield return WFS;
		}
	}
	
	/// <summary>
	/// One polling tick of the quest-arrow state machine in m_CurQuestStep. An open NPC window
	/// takes priority; otherwise the left quest window and the tracked quest's state decide the
	/// next step and arrow position. Each transition runs once because it checks the current step
	/// before changing it.
	/// </summary>
	private void DetectQuestProcess()
	{
		CheckGuideCircle(true);
		
		if( null == m_NpcWindow ) { m_NpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow); }
		
		//NPC 윈도우 체크
		if( null != m_NpcWindow && m_NpcWindow.IsActive() )
		{		
			// Only quest-accept and quest-complete NPC windows move the arrow onto the NPC window;
			// any other NPC window type ends the tick without changes.
			switch( m_NpcWindow.NpcWinType )
			{
			case CNpcWindow.ENPC_WIN_TYPE.QUEST_ACCEPT:			
			case CNpcWindow.ENPC_WIN_TYPE.QUEST_COMPLETE:
				if( EGUIDE_STEP.Quest_NpcTalk != m_CurQuestStep )
				{
					m_CurQuestStep = EGUIDE_STEP.Quest_NpcTalk;
					SetActiveBlockArea(false);
					SetPosArrow(EARROW_TYPE.Npc);
				}
				break;
			default:
				return;
			}
		}
		else
		{
			// The left quest window is assumed to exist once polling runs; its IsActive result
			// gates everything below.
			if( null == m_LeftQuestWindow ) { m_LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow); }
			
			//LeftWindow 체크
			if( m_LeftQuestWindow.IsActive() )
			{
				if( null != m_CurMainQuest )
				{
					// Only accepted, complete and receive-standby main quests drive the arrow; any
					// other state leaves the step unchanged.
					EQUEST_STATE State = ( EQUEST_STATE) m_CurMainQuest.m_QuestInfo.Value.State;
					
					switch(State)
					{
					case EQUEST_STATE.ACCEPT:
					case EQUEST_STATE.EQUEST_STATE_COMPLETE:
					case EQUEST_STATE.EQUEST_STATE_RECVSTANDBY:
						// Quest_LeftWindow: a complete quest points at its entry when OnOff is
						// true or at the toggle otherwise, hiding the arrow while the hero
						// auto-moves, travels for the quest or is in a dungeon. An incomplete
						// quest hides the arrow during auto-hunting or in a dungeon, and otherwise
						// re-shows it only if it is currently hidden.
						switch( m_CurQuestStep )
						{
							case EGUIDE_STEP.Quest_LeftWindow:
								//조건이 모두 충족한 경우
								if( EQUEST_STATE.EQUEST_STATE_COMPLETE == State )
								{
									if( m_CurQuestStep == EGUIDE_STEP.Quest_LeftWindow )
									{
										m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindow;
										SetActiveBlockArea(false);
										if( m_LeftQuestWindow.OnOff )
										{
											//라이딩 중이거나, 자동동행우 ( 자동 동행 중일 시 화살표 끔  )
											if ( 	( 	null != Global.HERO && 
														( 	Global.HERO.ObjectState.IsAutoMove || 
															Global.HERO.AutoManager.QuestMapMove
														) 
													) || Global.InDungeonMgr.IsInDun
												)
											{
												if( m_GuidArrow.gameObject.activeSelf ) { SetActiveArrow(false); }
											}
											else
											{	
												SetPosArrow( EARROW_TYPE.LeftQuest );
											}
										}
										else
										{
											SetPosArrow( EARROW_TYPE.LeftQuestOff );
										}
									}
								}
								//아직 조건이 충족하지 못한 경우 퀘스트 창 클릭
								else
								{
									//동행중이라면 켬.
									if( 	(
												null != Global.HERO && 
												Global.HERO.ObjectState.IsAutoHunting
											) || Global.InDungeonMgr.IsInDun
										)
									{
										if( m_GuidArrow.gameObject.activeSelf ) { SetActiveArrow(false); }
								    }
									else
									{
										if( m_GuidArrow.gameObject.activeSelf == false )
										{
											SetActiveArrow(true);
											
											if( m_LeftQuestWindow.OnOff )
											{
												SetPosArrow( EARROW_TYPE.LeftQuest );
											}
											else
											{
												SetPosArrow( EARROW_TYPE.LeftQuestOff );
											}
										}
									}
								}
								break;
							// Quest_Move_Map waits until auto movement stops. Monster subject
							// types then return to the quest list only when auto-hunting has
							// stopped or the quest is already complete; other subject types and
							// receive-standby quests return at once.
							case EGUIDE_STEP.Quest_Move_Map:
								//동행이 끝났을 경우
								if( ( 	null	!= Global.HERO		&& 
										false	== Global.HERO.ObjectState.IsAutoMove
									)
								)
								{
									//몹이 있을 경우 체크
									if( EQUEST_STATE.EQUEST_STATE_RECVSTANDBY != State )
									{
										//몹 헌팅 퀘스트이거나 대화급 퀘스트의 경우에는 자동동행을 끊었다 재시작할 경우로 판단한다.
										switch( (EQUEST_SUBJECTTYPE)m_CurMainQuest.m_QuestProcess.Value.SubjectType )
										{
											//관련 몹 존재 할시
											case EQUEST_SUBJECTTYPE.MOB_GROUP:
											case EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_KILLMONSTER:
												//자동동행이 끝났으니..
												if( false == Global.HERO.ObjectState.IsAutoHunting )
												{
													m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindow;
													SetActiveBlockArea(false);
													SetPosArrow( EARROW_TYPE.LeftQuest );
												}
												//자동 동행중이라 해도 해당 퀘스트가 완료가 미리 걸려있는 퀘스트라면..
												//퀘스트 조건을 충족하지 못하였거나 이미 초과했을 수도 있으니..
												else
												{
													if( EQUEST_STATE.EQUEST_STATE_COMPLETE == State )
													{
														m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindow;
														SetActiveBlockArea(false);
														SetPosArrow( EARROW_TYPE.LeftQuest );
													}
												}
												break;
												
											default:
												//대화인 경우는 NPC SUBJECT이므로 := EGUIDE_STEP.Quest_Move_Map
												m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindow;
												SetActiveBlockArea(false);
												SetPosArrow( EARROW_TYPE.LeftQuest );
												break;
										}
									}
									//수락상태일 경우
									else
									{
										m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindow;
										SetActiveBlockArea(false);
										SetPosArrow( EARROW_TYPE.LeftQuest );
									}
								}
								break;
							// Returns to the quest list only when both quest map travel and auto
							// movement have ended, meaning the map load is finished.
							case EGUIDE_STEP.Quest_Load_Map:
								//맵 이동이 로드되면
								if( Global.HERO.AutoManager.QuestMapMove == false && Global.HERO.ObjectState.IsAutoMove == false )
								{
									m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindow;
									SetActiveBlockArea(false);
									SetPosArrow( EARROW_TYPE.LeftQuest );
								}
								break;
							// After travel for a use-item quest stops, the arrow moves to the
							// entry's use-item button.
							case EGUIDE_STEP.Quest_Move_Map_UseItem:
								//동행이 시작 되었을 경우
								if( false == Global.HERO.ObjectState.IsAutoMove )
								{
									m_CurQuestStep = EGUIDE_STEP.Quest_UseItem;
									SetActiveBlockArea(false);
									SetPosArrow( EARROW_TYPE.LeftQuestUseItem );
								}
								break;								
							// The use-item stage ends when the quest reports complete; the arrow
							// then goes back to the entry or the toggle.
							case EGUIDE_STEP.Quest_UseItem:
								//완료가 되면 제자리로 가기
								if( EQUEST_STATE.EQUEST_STATE_COMPLETE == State )
								{
									m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindow;
									SetActiveBlockArea(false);
									if( m_LeftQuestWindow.OnOff )
									{
										SetPosArrow( EARROW_TYPE.LeftQuest );
									}
									else
									{
										SetPosArrow( EARROW_TYPE.LeftQuestOff );
									}
								}
								break;
							// Idle or just back from an NPC talk: point at the tracked quest's
							// entry.
							case EGUIDE_STEP.Quest_None:
							case EGUIDE_STEP.Quest_NpcTalk:
								if( m_CurQuestStep != EGUIDE_STEP.Quest_LeftWindow )
								{
									m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindow;
									SetActiveBlockArea(false);
									SetPosArrow( EARROW_TYPE.LeftQuest );
								}
								break;
						}
						break;
					default:
						break;
					}
				}
				else
				{
					// No active main quest: a reachable will-receive quest gets the arrow; one
					// outside the level range parks the step in Quest_WaitLimitLevel with the
					// arrow hidden, until CheckQuest finds a main quest and resets it.
					switch( m_CurQuestStep )
					{
						case EGUIDE_STEP.Quest_None:
						case EGUIDE_STEP.Quest_NpcTalk:
							if( null != m_CurWillRecvMainQuest )
							{
								if( false == IsQuestStart( m_CurWillRecvMainQuest.Value.Id ) )
								{
									//레벨 체크 할 때까지 기다림?
									m_CurQuestStep = EGUIDE_STEP.Quest_WaitLimitLevel;
									SetActiveBlockArea(false);
									SetActiveArrow(false);
								}
								else
								{
									m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindowWillRecvQuest;
									SetActiveBlockArea(false);
									SetPosArrow( EARROW_TYPE.LeftQuestWillRecv );
								}
							}
							else
							{
								m_CurQuestStep = EGUIDE_STEP.Quest_LeftWindowWillRecvQuest;
								SetActiveBlockArea(false);
								SetPosArrow( EARROW_TYPE.LeftQuestWillRecv );
							}
							break;
							
						// These two steps deliberately do nothing; they stay until CheckQuest or a
						// click handler changes the step.
						case EGUIDE_STEP.Quest_LeftWindowWillRecvQuest:
							break;
						case EGUIDE_STEP.Quest_WaitLimitLevel:
							break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Hooks the left quest window to this instance by method name, so renaming OnClickLeftWinodw,
	/// OnClickLeftWindowItem or OnClickLeftWindowOnOff breaks the callbacks silently.
	/// </summary>
	private void SetGuideUIQuest(bool enable)
	{
		if( enable )
		{
			if( null == m_NpcWindow ) { m_NpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow); }
			if( null == m_LeftQuestWindow ) { m_LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow); }
			
			// The window is called without a null check, so the left quest window must exist when
			// the guide starts.
			m_LeftQuestWindow.EnableGuide(this,"OnClickLeftWinodw","OnClickLeftWindowItem","OnClickLeftWindowOnOff");
		}
		else
		{
			m_LeftQuestWindow.DisableGuide();
		}
	}
	
	/// <summary>
	/// Shows or hides the top guide button only on a real change.
	/// </summary>
	private void SetActiveGuideBtn(bool active)
	{
		if( m_Top.gameObject.activeSelf == active ) { return; }
		m_Top.gameObject.SetActive(active);
	}
	
	/// <summary>
	/// First dialogue of the definition; the *_UI_Open steps show a second dialogue through
	/// GameTextId1.
	/// </summary>
	private void SetActiveNPCTalkBase(bool active)
	{
		SetActiveNPCTalk(active, m_NextGuideDef.Value.GameTextId0);
	}
	
	/// <summary>
	/// Returns early when already in the requested state, so a panel that is already open keeps its
	/// current page. Opening also blocks the whole screen, loads the NPC sprite once and shows the
	/// first page of a dialogue chain.
	/// </summary>
	private void SetActiveNPCTalk(bool active, uint GameTextId)
	{
		if( m_NpcTalk.gameObject.activeSelf == active ) { return; }
		m_NpcTalk.gameObject.SetActive(active);
		SetActiveBlockAreaAll(active);
		if( true == active )
		{
			// The atlas sprite is assigned only when none is set yet, so it is loaded at most once
			// per window.
			if( null != m_NpcSprite && null == m_NpcSprite.sprite2D )
			{
				Global.DataMgr.SetAtlasSprite2D( (uint)m_NPCAtlasID, m_NpcSprite, true );
			}
			
			STextList? textList = Global.DataMgr.GetGameTextList(GameTextId);
			
			if( null == textList )
			{
				Debug.LogError("TL == null");
				return;
			}
			
			m_NpcTalkLabel.text = textList.Value.Text;
			// A LinkId of 0 marks the last page, stored as uint.MaxValue so OnNPCNextBtn knows to
			// advance the guide instead of paging.
			if( 0 == textList.Value.LinkId )
			{
				m_NextGameTextId = uint.MaxValue;
			}
			else
			{
				m_NextGameTextId = textList.Value.LinkId;
			}
			
			uint TextID = 0;
			
			// The next button's label uses interface text 602 while more pages follow and 7116 on
			// the last page.
			if( uint.MaxValue != m_NextGameTextId ) { TextID = 602; }
			else { TextID = 7116; }

			m_NextBtnLabel.text = Global.DataMgr.GetInterFaceText(TextID);
		}
	}
	
	public void OnNPCNextBtn()
	{
		
		// Walks the dialogue chain: for text A linking to B and B with LinkId 0, the first click
		// shows B and the second calls NextStep. A missing text entry logs an error and leaves the
		// page unchanged.
		if( uint.MaxValue == m_NextGameTextId )
		{
			NextStep();
		}
		else
		{
			STextList? textList = Global.DataMgr.GetGameTextList(m_NextGameTextId);
			
			if( null == textList )
			{
				Debug.LogError("TL == null");
				return;
			}
			
			m_NpcTalkLabel.text = textList.Value.Text;
			if( 0 == textList.Value.LinkId )
			{
				m_NextGameTextId = uint.MaxValue;
			}
			else
			{
				m_NextGameTextId = textList.Value.LinkId;
			}
			
			uint TextID = 0;
			
			if( uint.MaxValue != m_NextGameTextId ) { TextID = 602; }
			else { TextID = 7116; }
			
			m_NextBtnLabel.text = Global.DataMgr.GetInterFaceText(TextID);
		}
	}
	
	/// <summary>
	/// Finishes bookkeeping for a guide: m_CurStep goes back to None, the definition with the next
	/// id becomes pending, and ESC is unlocked. The completion must be saved before this call,
	/// because it replaces m_NextGuideDef.
	/// </summary>
	private void NextGuide()
	{
		m_CurStep = EGUIDE_STEP.None;
		
		ushort NextID = (ushort) (m_NextGuideDef.Value.Id + 1);
		m_NextGuideDef = Global.DataMgr.GetGuideDef( NextID );
		
		m_IsGuide = false;
		// Pairs with the lock set in StartGuideType.
		Global.GameMgr.LockESC = false;	
	}
	
	/// <summary>
	/// Swaps the guide button for the NPC dialogue and moves the arrow to the dialogue's next
	/// button.
	/// </summary>
	private void OpenGuideNPCTalkOpenButton()
	{
		SetActiveGuideBtn(false);
		SetActiveNPCTalkBase(true);
		SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
	}
	
	/// <summary>
	/// Closes the dialogue and asks the right-top window to expose its home button with the
	/// OnNextStep callback. The returned widget is copied onto the popup block area and the arrow
	/// goes to its centre.
	/// </summary>
	private void OpenGuideHome()
	{
		SetActiveNPCTalkBase(false);
		SetActiveGuideBtn(false);
		
		CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		
		GameObject go;
		UIWidget widget;
		// go and widget come back through out parameters; a null widget leaves the arrow where it
		// was.
		window.EnableGuide(this, "OnNextStep", out go, out widget );

		if( null != widget)
		{
			m_PopupBlockArea.CalcBoxCorners(widget, true);
			m_PopupBlockArea.SetCopyGameObject( go, widget );
			// The centre is taken in m_BlockArea's space, the same space SetPosArrow(EARROW_TYPE)
			// uses for the guide's own buttons.
			Vector3 pos = widget.CalculateBounds(m_BlockArea.transform).center;
			m_GuidArrow.transform.localPosition = pos;
		}
	}
	
	private void CloseGuideHome()
	{
		m_PopupBlockArea.DestroyCopyGameObject();
		
		CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		window.DisableGuide();
	}
	
	/// <summary>
	/// Frames the widget on the main block area, dark screen optional, and centres the arrow on it;
	/// a null widget is ignored.
	/// </summary>
	private void SetPosArrow( UIWidget widget, bool activeBlackScreen )
	{
		if( null != widget )
		{
			m_BlockArea.CalcBoxCorners(widget, activeBlackScreen);
			Vector3 pos = widget.CalculateBounds(m_BlockArea.transform).center;
			m_GuidArrow.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Like SetPosArrow(widget, …), but framed on the popup block area and measured in its space.
	/// </summary>
	private void SetPosArrowFromPopupBlockArea( UIWidget widget, bool activeBlackScreen )
	{
		if( null != widget )
		{
			m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
			Vector3 pos = widget.CalculateBounds(m_PopupBlockArea.transform).center;
			m_GuidArrow.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Frames the widget and places a copy of go on the main block area, so the highlighted control
	/// stays visible above the dark screen.
	/// </summary>
	private void SetPosArrowAndCopyGameObject( GameObject go, UIWidget widget, bool activeBlackScreen )
	{
		if( null != widget )
		{
			m_BlockArea.CalcBoxCorners(widget, activeBlackScreen);
			m_BlockArea.SetCopyGameObject( go, widget );
			
			Vector3 pos = widget.CalculateBounds(m_BlockArea.transform).center;
			m_GuidArrow.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Popup-layer variant of the copy helper; most hero-menu and feature-window steps use this
	/// one.
	/// </summary>
	private void SetPosArrowAndCopyGameObjectFromPopup( GameObject go, UIWidget widget, bool activeBlackScreen )
	{
		if( null != widget )
		{
			m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
			m_PopupBlockArea.SetCopyGameObject( go, widget );
			
			Vector3 pos = widget.CalculateBounds(m_PopupBlockArea.transform).center;
			m_GuidArrow.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Overlay copy on the popup block area; it returns the copy so the caller can wire it up, or
	/// null when the widget is null.
	/// </summary>
	private GameObject SetPosArrowAndCopyGameObjectFromPopupOverlay( GameObject go, UIWidget widget, bool activeBlackScreen )
	{
		GameObject ret = null;
		
		if( null != widget )
		{
			m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
			ret = m_PopupBlockArea.SetCopyGameObjectOverLay(go);
			
			Vector3 pos = widget.CalculateBounds(m_PopupBlockArea.transform).center;
			m_GuidArrow.transform.localPosition = pos;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Highlights the definition's item in the inventory with the OnNextStep callback and overlays
	/// a copy of its slot. The backup slot button is captured for the matching DisableGuide. When
	/// the inventory cannot supply the slot, RestartStep retries the current step.
	/// </summary>
	private void SetGuideItem()
	{
		CInventoryWindow InevtoryWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
		UIWidget widget = null;
		GameObject go;
		
		// m_BackupInventorySlotButton is overwritten here, and the next inventory DisableGuide
		// passes it back by ref.
		if( InevtoryWin.EnableGuide( m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out go, out widget, out m_BackupInventorySlotButton ) )
		{
			GameObject copyGo = SetPosArrowAndCopyGameObjectFromPopupOverlay(go, widget, true);
			
			if( null != copyGo )
			{
				CItemIcon2D icon = copyGo.GetComponentInChildren<CItemIcon2D>();
				
				// The overlay copy may come without an item bound to its icon, so the item is
				// bound here to make the copy show the right item.
				if( null != icon && null == icon.m_Item )
				{
					CItem Item = null;
					
					switch( m_CurStep )
					{
						// The enhance step binds the equipped right-hand weapon; without one it
						// checks for an accessory and then binds the definition's item.
						case EGUIDE_STEP.Item_Enhanced_UI_Inventory_Click_Item:
						{
							CEquipItemInfo.CItemInfo Info = Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
							
							if( null != Info )
							{
								Item = Global.ItemMgr.FindItemByItemDefIdWithEquip( Info.Def.Value.Id );
							}
							else
							{
								Item = Global.ItemMgr.FindItemByItemEquipType(EITEM_TYPE.ITEM_TYPE_ACCESSORY); //한번만 다시 조회
								
								if( null == Item )
								{
									Debug.LogWarning("Item == null");
									// Returns before the final arrow placement when no accessory
									// exists.
									return;
								}
								
								Item = Global.ItemMgr.FindItemByItemDefId(m_NextGuideDef.Value.ItemId);
							}
							
							break;
						}
						
						default:
							Item = Global.ItemMgr.FindItemByItemDefId(m_NextGuideDef.Value.ItemId);
							break;
					}
					
					icon.BindItem(Item);
				}
			}
		}
		else
		{
			// Retries the same step 0.1 s later instead of advancing.
			RestartStep();
		}
		
		// Frames the same widget on the main block area with the dark screen; with a null widget
		// this does nothing.
		SetPosArrow( widget, true );
	}
	
	/// <summary>
	/// Item the guide works on: the definition's item for equip, quick-slot, decompose and craft
	/// guides; for enhance guides the equipped right-hand weapon's id, else an accessory's id, else
	/// 0. Any other type gives 0.
	/// </summary>
	private ushort GetNeedItemId()
	{
		switch( (EGUIDE_TYPE)m_NextGuideDef.Value.Type )
		{
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_EQUIP:
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_QUICKSLOT:
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_DECOMPOSE:
			case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_CRAFT:
				if( null == m_NextGuideDef ) { return 0; }
				return m_NextGuideDef.Value.ItemId;
				
            case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_ENHANCED:
				CEquipItemInfo.CItemInfo Info = Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
				if( null != Info ) { return Info.Def.Value.Id; }			
				CItem Item = Global.ItemMgr.FindItemByItemEquipType(EITEM_TYPE.ITEM_TYPE_ACCESSORY); //한번만 다시 조회해본다 편의상
				if( null == Item ) { return 0; }
				return Item.m_ItemDefID;
		}
		return 0;
	}
	
	private void NextStep( bool Next = true )
	{
		// Steps advance by adding one to the enum value, so each guide type's steps must stay
		// contiguous in EGUIDE_STEP between its Start and Close members. Next=false re-runs the
		// current step, which is how RestartStep retries.
		int step = (int) m_CurStep;
		if( Next ) { ++step; }
		m_CurStep = (EGUIDE_STEP) step;
		
		
		//장비 착용 스텝
		if( (int) EGUIDE_STEP.Equipment_Start <= (int) step && (int) EGUIDE_STEP.Equipment_UI_Inventory_Close >= (int) step )
		{
			// Each range test sends the step to its type's handler; steps outside every range are
			// the plain NPC-talk guide's own steps.
			Step_Equipment();
		}
		//빠른슬롯 설정 스텝
		else if( (int) EGUIDE_STEP.QuickSlot_Start <= (int) step && (int) EGUIDE_STEP.QuickSlot_UI_Inventory_Close >= (int) step )
		{
			Step_QuickSlot();
		}
		//스킬 배우기 설정 스텝
		else if( (int) EGUIDE_STEP.LearnSkill_Start <= (int) step && (int) EGUIDE_STEP.LearnSkill_UI_Skill_Close >= (int) step )
		{
			Step_LearnSkill();
		}
		//아이템 강화 스텝
		else if( (int) EGUIDE_STEP.Item_Enhanced_Start <= (int) step && (int) EGUIDE_STEP.Item_Enhanced_UI_Close >= (int) step )
		{
			Step_Enhanced();
		}
		//아이템 분해 스텝
		else if( (int) EGUIDE_STEP.Item_Decompose_Start <= (int) step && (int) EGUIDE_STEP.Item_Decompose_UI_Close >= (int) step )
		{
			Step_Decompose();
		}
		//윙 획득 스텝
		else if( (int) EGUIDE_STEP.Wing_Start <= (int) step && (int) EGUIDE_STEP.Wing_UI_Close >= (int) step )
		{
			Step_Wing();
		}
		//영지 진입 스텝
		else if( (int) EGUIDE_STEP.Territory_Start <= (int) step && (int) EGUIDE_STEP.Territory_UI_Close >= (int) step )
		{
			Step_Territory();
		}
		//리치 컴퍼니 스텝
		else if( (int) EGUIDE_STEP.Dungeon_Start <= (int) step && (int) EGUIDE_STEP.Dungeon_UI_Close >= (int) step )
		{
			Step_Dungeon();
		}
		//굴라스 동굴 스텝
		else if( (int) EGUIDE_STEP.Event_Dungeon_Start <= (int) step && (int) EGUIDE_STEP.Event_Dungeon_UI_Close >= (int) step )
		{
			Step_EventDungeon();
		}
		//아스트라 스텝
		else if( (int) EGUIDE_STEP.Astra_Start <= (int) step && (int) EGUIDE_STEP.Astra_UI_Close >= (int) step )
		{
			Step_Astra();
		}
		//아이템 제작 스텝
		else if( (int) EGUIDE_STEP.Item_Craft_Start <= (int) step && (int) EGUIDE_STEP.Item_Craft_UI_Close >= (int) step )
		{
			Step_Craft();
		}
		//퀘스트 네비게이션 스텝
		else if( (int) EGUIDE_STEP.Quest_Navigation_Start <= (int) step && (int) EGUIDE_STEP.Quest_Navigation_close >= (int) step )
		{
			Step_QuestNavigation();
		}
		//전직 버튼 스텝
		else if( (int) EGUIDE_STEP.Trans_Button_Start <= (int) step && (int) EGUIDE_STEP.Trans_Button_UI_Close >= (int) step )
		{
			Step_TransButton();
		}
		//연성 버튼 스텝
		else if( (int) EGUIDE_STEP.Link_Button_Start <= (int) step && (int) EGUIDE_STEP.Link_Button_UI_Close >= (int) step )
		{
			Step_LinkButton();
		}
		//이외
		else
		{
			// Steps of the plain NPC-talk type.
			switch( m_CurStep )
			{
				//튜토리얼 시작을 알림
				case EGUIDE_STEP.Guide_NPCTalk_OpenBtn:
					// First click on the guide button opens the dialogue.
					OpenGuideNPCTalkOpenButton();
					break;

				//튜토리얼 알림을 끝냄
				case EGUIDE_STEP.Guide_NPCTalk_Next:
					// Last page read: everything is hidden, quest polling resumes, and the
					// completion is saved before NextGuide replaces the definition.
					SetActiveNPCTalkBase(false);
					SetActiveBlockArea(false);
					SetActivePopupBlockArea(false);
					
					StartDectectQuestProcess();
					CompleteGuide();
				
					Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
					NextGuide();
					break;
				
				default:
					// Any other step value is logged and ignored, leaving the guide where it is.
					Debug.LogError("Out of Rane... " + m_CurStep.ToString() );
					return;
			}
		}
	}
	
	//자동 퀘스트 네비게이션 진행
	private void Step_QuestNavigation()
	{
		// Quest-navigation guide: dialogue, then highlight the start quest's entry in the left
		// quest window, then start moving to it. The Start step does nothing and waits for the
		// guide button click.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Quest_Navigation_Start:
				break;
				
			case EGUIDE_STEP.Quest_Navigation_NpcTalk:
				//npc 대화 시작
				OpenGuideNPCTalkOpenButton();
				
				// Restores the quest list's scroll position so the guided entry is in view.
				if( null != m_LeftQuestWindow )	{ m_LeftQuestWindow.RecoveryQuestGridPos(); }
				
				break;
			
			case EGUIDE_STEP.Quest_Navigation_NpcTalk_End:
				//npc 대화 끝
				SetActiveNPCTalkBase(false);
				SetActiveGuideBtn(false);
				
				//LeftQuest 체크
				if( null != m_LeftQuestWindow && m_LeftQuestWindow.IsActive() )
				{
					// Nothing is highlighted when the left quest window is not active; the step
					// then waits without a retry.
					SetActiveArrow(true);
					SetActivePopupBlockArea(true);
					
					//펼침상태가 아니라면 위치를 커서로 설정
					if( ! m_LeftQuestWindow.OnOff ) 
					{
						// While OnOff is false the arrow points at the toggle instead of an entry.
						m_GuidArrow.transform.localPosition = m_LeftQuestWindow.GetGuideUIPosOnOff();
					}
					//펼침 시
					else
					{
						UIWidget widget;
						GameObject go;
						// This EnableGuide overload takes no callback name, so OnNextStep is
						// attached to the copy's UIButton directly.
						if( m_LeftQuestWindow.EnableGuide( m_CurStep, m_NextGuideDef.Value.StartQuestId, this, out go, out widget ) )
						{
							GameObject copyGo = SetPosArrowAndCopyGameObjectFromPopupOverlay(go, widget, true);
							
							//키 없는 UI에 대하여 예외처리
							UIButton uiButton = copyGo.GetComponent<UIButton>();
							if( null != uiButton )
							{
								// A copy without a UIButton gets no click handler, and the step
								// then waits for another trigger.
								EventDelegate ed = new EventDelegate(this, "OnNextStep");
								uiButton.onClick.Add(ed);
							}
						}
						else
						{
							RestartStep();
						}
					}
				}
				break;
			
			case EGUIDE_STEP.Quest_Navigation_close:
				// Clicks the guided quest for the player so movement toward it starts as the guide
				// closes.
				if( null != m_LeftQuestWindow && m_LeftQuestWindow.IsActive() )
				{
					//퀘스트 이동을 시작합니다.
					m_LeftQuestWindow.GuideClickQuest(m_NextGuideDef.Value.StartQuestId);
				}
			
				// The overlay copy is destroyed before hiding, so no copied control stays on
				// screen.
				m_PopupBlockArea.DestroyCopyGameObject();
			
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				break;
		}
	}
	
	private void Step_Equipment()
	{
		// Equipment guide: dialogue, home button, hero menu, inventory slot, item tooltip, equip
		// button, then close. Each case disables the previous window's guide hook before enabling
		// the next one.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Equipment_UI_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Equipment_UI_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Equipment_UI_HomeButton:
				CloseGuideHome();

				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActivePopupBlockArea( true );
					
					UIWidget widget; GameObject go;
					// A hero menu that cannot supply its widget retries the step rather than
					// stalling.
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}   
				break;
				
			case EGUIDE_STEP.Equipment_UI_Inventory_Open:
				CHeroMenuWindow HeroMenuWin2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				if( null != HeroMenuWin2 )
				{
					HeroMenuWin2.DisableGuide( m_CurStep );
				}
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				SetGuideItem();
				break;
				
			case EGUIDE_STEP.Equipment_UI_Inventory_Click_EquipItem:
				CInventoryWindow Inventory = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				// Gives the backed-up slot button back, then selects the item so its info window
				// opens for the next highlight.
				Inventory.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				Inventory.GuideClickItem( m_NextGuideDef.Value.ItemId );
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CItemInfoWindow ItemInfoWin = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				UIWidget widget1;
				// The tooltip's equip button is framed without the dark screen.
				ItemInfoWin.EnableGuide( m_CurStep, this, "OnNextStep", out widget1 );
				SetPosArrowFromPopupBlockArea(widget1, false);
				break;
			
			case EGUIDE_STEP.Equipment_UI_Inventory_Tooltip_Click_EquipButton:
				CItemInfoWindow ItemInfoWin2 = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				ItemInfoWin2.DisableGuide();
			
				//아이템 착용
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CHeroMenuWindow HeroMenuWin3 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				UIWidget widget2; GameObject go2;
				// Frames the hero menu's widget on the popup layer and also on the main block
				// area, so both layers leave it uncovered.
				if( HeroMenuWin3.EnableGuide(m_CurStep, this, "OnNextStep", out go2, out widget2 ) )
				{
					SetPosArrowAndCopyGameObjectFromPopup( go2, widget2, false );
					SetPosArrow( widget2, false );
				}
				else
				{
					RestartStep();
				}
				break;
			
			case EGUIDE_STEP.Equipment_UI_Inventory_Close:
				CHeroMenuWindow HeroMenuWin4 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin4 )
				{
					HeroMenuWin4.DisableGuide( m_CurStep );
				}
				
				// Teardown: both block areas are hidden, the full-screen block is lifted and the
				// copy is destroyed before polling resumes.
				SetActiveBlockArea(false);
				SetActiveBlockAreaAll(false);
				SetActivePopupBlockArea(false);
				m_PopupBlockArea.DestroyCopyGameObject();
			
				StartDectectQuestProcess();
				CompleteGuide();
			
				// Saved before NextGuide, which replaces m_NextGuideDef; reversing the two would
				// record the wrong guide.
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				break;
		}
	}
	
	private void Step_QuickSlot()
	{
		// Quick-slot guide: same path as equipment, but the item is a potion and the tooltip
		// button is the quick-slot button.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.QuickSlot_UI_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.QuickSlot_UI_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.QuickSlot_UI_HomeButton:
				CloseGuideHome();
				
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.QuickSlot_UI_Inventory_Open:
				CHeroMenuWindow HeroMenuWin2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				if( null != HeroMenuWin2 )
				{
					HeroMenuWin2.DisableGuide( m_CurStep );
				}
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				SetGuideItem();
				break;
				
			case EGUIDE_STEP.QuickSlot_UI_Inventory_Click_PotionItem:
				CInventoryWindow Inventory = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				Inventory.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				Inventory.GuideClickItem( m_NextGuideDef.Value.ItemId );
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CItemInfoWindow ItemInfoWin = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				UIWidget widget1;
				ItemInfoWin.EnableGuide( m_CurStep, this, "OnNextStep", out widget1 );
				SetPosArrowFromPopupBlockArea(widget1, false);
				break;
			
			case EGUIDE_STEP.QuickSlot_UI_Inventory_Tooltip_Click_QuickSlotButton:
				CItemInfoWindow ItemInfoWin2 = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				ItemInfoWin2.DisableGuide();
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CHeroMenuWindow HeroMenuWin3 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				UIWidget widget2; GameObject go2;
				if( HeroMenuWin3.EnableGuide(m_CurStep, this, "OnNextStep", out go2, out widget2 ) )
				{
					SetPosArrowAndCopyGameObjectFromPopup( go2, widget2, false );
					SetPosArrow( widget2, false );
				}
				else
				{
					RestartStep();
				}
				break;
			
			case EGUIDE_STEP.QuickSlot_UI_Inventory_Close:
				
				CHeroMenuWindow HeroMenuWin4 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin4 )
				{
					HeroMenuWin4.DisableGuide( m_CurStep );
				}
				
				m_PopupBlockArea.DestroyCopyGameObject();
			
				SetActiveBlockAreaAll(false);
				SetActivePopupBlockArea(false);
				SetActiveBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				break;
		}
	}

	private void Step_LearnSkill()
	{
		// Learn-skill guide: dialogue, home, hero menu, skill tab, active skill, learn button,
		// confirmation box, quick-slot editing, then close.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.LearnSkill_UI_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;
				
			case EGUIDE_STEP.LearnSkill_UI_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.LearnSkill_UI_HomeButton:
				CloseGuideHome();
				
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.LearnSkill_UI_Skill_Open:
				CHeroMenuWindow HeroMenuWin2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				if( null != HeroMenuWin2 )
				{
					HeroMenuWin2.DisableGuide( m_CurStep );
				}
				
				//스킬 탭을 누른다.
				m_PopupBlockArea.DestroyCopyGameObject();
				// The popup block area is reset before the learnability check, so the skip path
				// leaves it hidden.
				SetActivePopupBlockArea(false);
			
				//스킬 배우기가 가능한 지
				if( CheckLearnSkill() )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					CSkilllearnWindow win = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				
					UIWidget widget1; GameObject go1;
					win.EnableGuide(m_CurStep, this, "OnNextStep", out widget1, out go1 );
					SetPosArrowAndCopyGameObjectFromPopupOverlay(go1, widget1, true);

					SetPosArrow( widget1, true );
				}
				else
				{
					// With three or more main active skills learned, the step jumps to the
					// learn-button step and NextStep moves one past it, skipping the learning
					// clicks.
					m_CurStep = EGUIDE_STEP.LearnSkill_UI_Skill_Click_LearnSkillButton;
					NextStep();
				}
				break;
			
			case EGUIDE_STEP.LearnSkill_UI_Skill_Click_ActiveSkill:
				UIWidget widget2; GameObject go2;
				CSkilllearnWindow win2 = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				m_PopupBlockArea.DestroyCopyGameObject();
				win2.EnableGuide(m_CurStep, this, "OnNextStep", out widget2, out go2 );
				SetPosArrowAndCopyGameObjectFromPopup(go2, widget2, true);
				break;
				
			case EGUIDE_STEP.LearnSkill_UI_Skill_Click_LearnSkillButton:
				
				//스킬 배우기 버튼 클릭
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActivePopupBlockArea(false);
			
				// The confirmation box is found under the popup root; without one the step logs
				// and stops there.
				CMsgBox Msg = Global.WindowMgr.PopUp_Root.GetComponentInChildren<CMsgBox>();
				
				if( null == Msg )
				{
					Debug.LogError("msgbox == null");
					return;
				}
				
				UIWidget widget3;
				Msg.EnableGuide(m_CurStep, this, "OnNextStep", out widget3);
				SetPosArrow(widget3, true);
				
				// This panel is raised one above the message box so the arrow and frame draw over
				// it; a box at depth 50 puts the guide at 51.
				UIPanel myPanel = GetComponent<UIPanel>();
				m_OldDepth = myPanel.depth;
				myPanel.depth = Msg.GetComponent<UIPanel>().depth + 1;
				break;
			
			case EGUIDE_STEP.LearnSkill_UI_Skill_Click_MsgBox_OK_Button:
				
				SetActivePopupBlockArea(true);
				
				// Puts back the depth saved in the previous step once the message box is
				// confirmed.
				UIPanel myPanel2 = GetComponent<UIPanel>();
				myPanel2.depth = m_OldDepth;
				
				UIWidget widget4; GameObject go3;
				CSkilllearnWindow win3 = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				win3.EnableGuide(m_CurStep, this, "OnNextStep", out widget4, out go3 );
				SetPosArrowAndCopyGameObjectFromPopup(go3, widget4, true);
				break;
			
			case EGUIDE_STEP.LearnSkill_UI_Skill_Click_EditQuickSlotButton:
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				UIWidget widget5; GameObject go5;
				CSkilllearnWindow win5= Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				win5.EnableGuide(m_CurStep, this, "OnNextStep", out widget5, out go5 );
				SetPosArrowAndCopyGameObjectFromPopupOverlay(go5, widget5, true);
				
				break;
			
			case EGUIDE_STEP.LearnSkill_UI_Skill_Click_ActiveSkill2:
			case EGUIDE_STEP.LearnSkill_UI_Skill_Click_Empty_QuickSlotButton:
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				UIWidget widget6; GameObject go6;
				CSkilllearnWindow win6 = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				win6.EnableGuide(m_CurStep, this, "OnNextStep", out widget6, out go6 );
				SetPosArrowAndCopyGameObjectFromPopup(go6, widget6, true);
				
				break;
			
			case EGUIDE_STEP.LearnSkill_UI_Skill_OKButton:
				//다시 스킬창으로 복귀하여 닫음
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CHeroMenuWindow HeroMenuWin3 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				UIWidget widget7; GameObject go7;
				if( HeroMenuWin3.EnableGuide(m_CurStep, this, "OnNextStep", out go7, out widget7 ) )
				{
					SetPosArrowAndCopyGameObjectFromPopup( go7, widget7, true );
				}
				else
				{
					RestartStep();
				}
				
				break;
				
			case EGUIDE_STEP.LearnSkill_UI_Skill_Close:
				CHeroMenuWindow HeroMenuWin4 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin4 )
				{
					HeroMenuWin4.DisableGuide( m_CurStep );
				}
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				break;
		}
	}
	
	private void Step_Enhanced()
	{
		// Item-enhance guide: dialogue, home, hero menu, inventory equipment tab, item slot,
		// enhance button in the workshop, then close.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Item_Enhanced_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Item_Enhanced_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Item_Enhanced_HomeButton:
				
				CloseGuideHome();
				
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}   
				break;
				
			case EGUIDE_STEP.Item_Enhanced_UI_Inventory_EquipButton:
				
				CHeroMenuWindow HeroMenuWin2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				if( null != HeroMenuWin2 )
				{
					HeroMenuWin2.DisableGuide( m_CurStep );
				}
				
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActivePopupBlockArea(false);
				
				UIWidget widget4; GameObject go4;
				CInventoryWindow Inventory = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				
				//이미 인벤 장착 UI 창이 떠있을 경우
				if( Inventory.m_Toggle[2].value )
				{
					// Toggle 2 already on skips the equipment-tab click and goes straight on.
					NextStep();
				}
				else if( Inventory.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out go4, out widget4, out m_BackupInventorySlotButton ) )
				{
					SetPosArrow( widget4, false );
				}
				else
				{
					// If the inventory cannot highlight the tab, the whole enhance guide is ended
					// and saved as complete rather than retried.
					SetActiveArrow(false);
					SetActiveBlockArea(false);
					SetActivePopupBlockArea(false);
					StartDectectQuestProcess();
					CompleteGuide();
			
					Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
					NextGuide();
				}
				break;
			
			case EGUIDE_STEP.Item_Enhanced_UI_Inventory_EquipButton_Wait:
				
				CInventoryWindow Inventory2 = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				// Re-enables the inventory guide for the wait step and advances only when it
				// succeeds; otherwise the step is retried.
				Inventory2.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				UIWidget widget5; GameObject go5;
				if( Inventory2.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out go5, out widget5, out m_BackupInventorySlotButton ) )
				{
					NextStep();
				}
				else
				{
					RestartStep();
				}
				break;
			
			case EGUIDE_STEP.Item_Enhanced_UI_Inventory_Click_Item:
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveArrow(true);
				SetActiveBlockArea(true);
				SetActivePopupBlockArea(true);
				SetGuideItem();
				break;			
				
			case EGUIDE_STEP.Item_Enhanced_UI_EnhancedButton:
				CInventoryWindow Inventory3 = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				Inventory3.DisableGuide( m_CurStep, ref m_BackupInventorySlotButton );
				// Selects the weapon or accessory from GetNeedItemId so the info and workshop
				// windows show that item.
				Inventory3.GuideClickItem( GetNeedItemId() );
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CItemInfoWindow ItemInfoWin1 = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				UIWidget tmp;
				// The info window gets the guide state without a callback; only the workshop's
				// button advances the guide.
				ItemInfoWin1.EnableGuide( m_CurStep, null, null, out tmp );
				
				CItemWorkshopWindow ItemWorkshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				
				tmp = null;
				GameObject goWorkshop;
				ItemWorkshop.EnableGuide( m_CurStep, this, "OnNextStep", out tmp, out goWorkshop );
				
				SetPosArrowAndCopyGameObjectFromPopup(goWorkshop, tmp, true);
				SetPosArrow(tmp, true);
				break;
			
			case EGUIDE_STEP.Item_Enhanced_UI_EnhancedEnd:
				
				CItemInfoWindow ItemInfoWin = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				ItemInfoWin.DisableGuide();
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CHeroMenuWindow HeroMenuWin3 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				UIWidget widget6; GameObject go6;
				if( HeroMenuWin3.EnableGuide(m_CurStep, this, "OnNextStep", out go6, out widget6 ) )
				{
					SetPosArrowAndCopyGameObjectFromPopup(go6, widget6, true );
					SetPosArrow( widget6, true );
				}
				else
				{
					RestartStep();
				}
				
				break;
			
			case EGUIDE_STEP.Item_Enhanced_UI_Close:
				
				CHeroMenuWindow HeroMenuWin4 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin4 )
				{
					HeroMenuWin4.DisableGuide( m_CurStep );
				}
				
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				break;
		}
	}

	private void Step_Decompose()
	{
		// Item-decompose guide: the same sequence as enhance, ending on the workshop's decompose
		// button.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Item_Decompose_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Item_Decompose_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Item_Decompose_HomeButton:
				
				CloseGuideHome();
				
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}   
				break;
				
			case EGUIDE_STEP.Item_Decompose_UI_Inventory_EquipButton:
				CHeroMenuWindow HeroMenuWin2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				if( null != HeroMenuWin2 )
				{
					HeroMenuWin2.DisableGuide( m_CurStep );
				}

				m_PopupBlockArea.DestroyCopyGameObject();
				SetActivePopupBlockArea(false);
				
				UIWidget widget4; GameObject go4;
				CInventoryWindow Inventory = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				
				//이미 인벤 장착 UI 창이 떠있을 경우
				if( Inventory.m_Toggle[2].value )
				{
					// Toggle 2 already on skips the tab click; a failed highlight ends this guide
					// as complete, as in the enhance guide.
					NextStep();
				}
				else if( Inventory.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out go4, out widget4, out m_BackupInventorySlotButton ) )
				{
					SetPosArrow( widget4, false );
				}
				else
				{
					SetActiveArrow(false);
					SetActiveBlockArea(false);
					SetActivePopupBlockArea(false);
					StartDectectQuestProcess();
					CompleteGuide();
			
					Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
					NextGuide();
				}
				break;
			
			case EGUIDE_STEP.Item_Decompose_UI_Inventory_EquipButton_Wait:
				CInventoryWindow Inventory2 = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				Inventory2.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				UIWidget widget5; GameObject go5;
				if( Inventory2.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out go5, out widget5, out m_BackupInventorySlotButton ) )
				{
					NextStep();
				}
				else
				{
					RestartStep();
				}
				break;
			
			case EGUIDE_STEP.Item_Decompose_UI_Inventory_Click_Item:
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveArrow(true);
				SetActiveBlockArea(true);
				SetActivePopupBlockArea(true);
				SetGuideItem();
				break;
				
			case EGUIDE_STEP.Item_Decompose_UI_DecomposeButton:
				
				CInventoryWindow Inventory3 = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				Inventory3.DisableGuide( m_CurStep, ref m_BackupInventorySlotButton );
				Inventory3.GuideClickItem( GetNeedItemId() );
				
				CItemInfoWindow ItemInfoWin1 = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				UIWidget tmp;
				ItemInfoWin1.EnableGuide( m_CurStep, null, null, out tmp );
				
				CItemWorkshopWindow ItemWorkshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				
				tmp = null;
				GameObject goWorkshop;
				ItemWorkshop.EnableGuide( m_CurStep, this, "OnNextStep", out tmp, out goWorkshop );
				
				SetPosArrowAndCopyGameObjectFromPopup(goWorkshop, tmp, true);
				SetPosArrow(tmp, true);
				break;
			
			case EGUIDE_STEP.Item_Decompose_UI_DecomposeEnd:
				CItemInfoWindow ItemInfoWin = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				ItemInfoWin.DisableGuide();
				
				CHeroMenuWindow HeroMenuWin3 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				UIWidget widget6; GameObject go6;
				if( HeroMenuWin3.EnableGuide(m_CurStep, this, "OnNextStep", out go6, out widget6 ) )
				{
					SetPosArrowAndCopyGameObjectFromPopup(go6, widget6, true );
					SetPosArrow( widget6, true );
				}
				else
				{
					RestartStep();
				}
				
				break;
			
			case EGUIDE_STEP.Item_Decompose_UI_Close:
				CHeroMenuWindow HeroMenuWin4 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin4 )
				{
					HeroMenuWin4.DisableGuide( m_CurStep );
				}
				
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				
				m_PopupBlockArea.DestroyCopyGameObject();
			
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				break;
			}
	}
	
	private void Step_Wing()
	{
		// Wing guide: dialogue, home, hero menu, then a second dialogue from GameTextId1 once the
		// wing window opens, then the wing window's control, then close.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Wing_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Wing_GuideNPCTalk_End:

				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Wing_HomeButton:
				CloseGuideHome();
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.Wing_UI_Open:
				CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				HeroMenu.DisableGuide( m_CurStep );
				
				m_PopupBlockArea.DestroyCopyGameObject();
				// SetActiveNPCTalk is reused with the definition's second text, so its next button
				// drives the step after this one.
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
				break;
				
			case EGUIDE_STEP.Wing_UI_End:
				SetActiveNPCTalkBase(false);
				CWingWindow win = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
				
				if( null != win )
				{
					UIWidget widget; GameObject go;
					win.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget );
					SetPosArrowAndCopyGameObjectFromPopup(go, widget, true);
				}
				
				break;
				
			case EGUIDE_STEP.Wing_UI_Close:
				CWingWindow win2 = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
				if( null != win2 ) { win2.DisableGuide(m_CurStep); }
				
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				
				// Hides the whole guide after NextGuide; m_IsActiveGuide is already false, so
				// m_Guid really goes inactive.
				SetActiveWindow(false);
				
				break;
		}
	}
	
	private void Step_Territory()
	{
		// Territory guide: dialogue, home, hero menu button, second dialogue, then close, with no
		// extra window to highlight.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Territory_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Territory_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Territory_HomeButton:
				CloseGuideHome();
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.Territory_UI_Open:
				CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				if( null != HeroMenu )
				{
					HeroMenu.DisableGuide( m_CurStep );
				}
				
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
				break;
				
			case EGUIDE_STEP.Territory_UI_Close:
				SetActiveNPCTalkBase(false);
				
				//싱크 가이드 에러로 1페이지 모든 속성을 복구
				m_PopupBlockArea.ClearCalcInBoxSetting();
				
				// The popup block area's framing is cleared before the hero menu's guide hook is
				// removed.
				CHeroMenuWindow HeroMenu2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
				if( null != HeroMenu2 )
				{
					HeroMenu2.DisableGuide( m_CurStep );
				}
				
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				
				SetActiveWindow(false);
				
				break;
		}
	}
	
	private void Step_Dungeon()
	{
		// Dungeon guide: dialogue, home, hero menu, second dialogue, dungeon-entry control, then
		// close.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Dungeon_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Dungeon_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Dungeon_HomeButton:
				CloseGuideHome();
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.Dungeon_UI_Open:
				CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				HeroMenu.DisableGuide( m_CurStep );
				
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
				break;
				
			case EGUIDE_STEP.Dungeon_UI_End:
				SetActiveNPCTalkBase(false);
				
				CDungeonEnterWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
				
				if( null != Win )
				{
					UIWidget widget; GameObject go;
					Win.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget );
					SetPosArrowAndCopyGameObjectFromPopup(go, widget, true);
				}
				
				break;
				
			case EGUIDE_STEP.Dungeon_UI_Close:
				m_PopupBlockArea.DestroyCopyGameObject();
				CDungeonEnterWindow Win2 = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
				if( null != Win2 )
				{
					Win2.DisableGuide(m_CurStep);
				}
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				
				SetActiveWindow(false);
				break;
		}
	}
	
	private void Step_EventDungeon()
	{
		// Event-dungeon guide: like the dungeon guide, but the end step advances straight to close
		// without highlighting a control.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Event_Dungeon_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Event_Dungeon_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Event_Dungeon_HomeButton:
				CloseGuideHome();
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.Event_Dungeon_UI_Open:
				CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				HeroMenu.DisableGuide( m_CurStep );
				
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
				break;
				
			case EGUIDE_STEP.Event_Dungeon_UI_End:
				SetActiveNPCTalkBase(false);
				// No control to highlight, so the step chains straight into the close step.
				NextStep();
				break;
				
			case EGUIDE_STEP.Event_Dungeon_UI_Close:
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				
				SetActiveWindow(false);
				break;
		}
	}
	
	private void Step_Astra()
	{
		// Astra guide: dialogue, home, hero menu, second dialogue, then the astra window's
		// control, then close.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Astra_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Astra_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Astra_HomeButton:
				CloseGuideHome();
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.Astra_UI_Open:
				CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				HeroMenu.DisableGuide( m_CurStep );
				
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
				break;
				
			case EGUIDE_STEP.Astra_UI_End:
				
				SetActiveNPCTalkBase(false);
				
				CAstraWindow Win = Global.WindowMgr.GetActiveWindow<CAstraWindow>(EWINDOW_ID.AstraWindow);
				if( null != Win )
				{
					UIWidget widget; GameObject go;
					Win.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget );
					SetPosArrowAndCopyGameObjectFromPopup(go, widget, true);
				}
				break;
				
			case EGUIDE_STEP.Astra_UI_Close:
				
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CAstraWindow Win2 = Global.WindowMgr.GetActiveWindow<CAstraWindow>(EWINDOW_ID.AstraWindow);
				if( null != Win2 )
				{
					Win2.DisableGuide(m_CurStep);
				}
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				
				SetActiveWindow(false);
				break;
		}
	}
	
	private void Step_Craft()
	{
		// Item-craft guide: dialogue, home, hero menu, second dialogue, then the workshop's craft
		// control, then close.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Item_Craft_GuideNPCTalk:
				OpenGuideNPCTalkOpenButton();
				break;

			case EGUIDE_STEP.Item_Craft_GuideNPCTalk_End:
				OpenGuideHome();
				break;
				
			case EGUIDE_STEP.Item_Craft_HomeButton:
				CloseGuideHome();
				CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if( null != HeroMenuWin )
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget; GameObject go;
					if( HeroMenuWin.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.Item_Craft_UI_Open:
				CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				HeroMenu.DisableGuide( m_CurStep );
				
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
				break;
				
			case EGUIDE_STEP.Item_Craft_UI_End:
				SetActiveNPCTalkBase(false);
				
				CItemWorkshopWindow Win = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				if( null != Win )
				{
					UIWidget widget; GameObject go;
					Win.EnableGuide(m_CurStep, this, "OnNextStep", out go, out widget );
					SetPosArrowAndCopyGameObjectFromPopup(go, widget, true);
				}
				break;
				
			case EGUIDE_STEP.Item_Craft_UI_Close:
				m_PopupBlockArea.DestroyCopyGameObject();
				
				CItemWorkshopWindow Win2 = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				if( null != Win2 )
				{
					Win2.DisableGuide(m_CurStep);
				}
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
			
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				
				SetActiveWindow(false);
				break;
		}
	}

	//전직 버튼 가이드 진행
	private void Step_TransButton()
	{
		// Transfer-button guide on the bottom window: dialogue, bottom-window button, second
		// dialogue, then close. The Start step waits for the guide button click.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Trans_Button_Start:
				break;
				
			case EGUIDE_STEP.Trans_Button_UI_GuideNPCTalk:
				//npc 대화 시작
				OpenGuideNPCTalkOpenButton();
				break;
			
			case EGUIDE_STEP.Trans_Button_UI_GuideNPCTalk_End:
				//npc 대화 끝
				SetActiveNPCTalkBase(false);
				SetActiveGuideBtn(false);
				
				//BottomMenu 체크
				CBottomWindow Win = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
				// The button is highlighted only when the bottom window is active; otherwise the
				// step waits without a retry.
				if( null != Win && Win.IsActive() )
				{
					SetActiveArrow(true);
					SetActivePopupBlockArea(true);
					
					UIWidget widget;
					GameObject go;
					if( Win.EnableGuide( m_CurStep, this, "OnNextStep", out go, out widget ) )
					{
						SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
					}
					else
					{
						RestartStep();
					}
				}
				break;
				
			case EGUIDE_STEP.Trans_Button_UI_Button:
				CBottomWindow Win2 = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
				Win2.DisableGuide( m_CurStep );

				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
				break;
			
			case EGUIDE_STEP.Trans_Button_UI_End:
				
				SetActiveNPCTalkBase(false);
				NextStep();
				break;
			
			case EGUIDE_STEP.Trans_Button_UI_Close:
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				
				SetActiveWindow(false);
				break;
		}
	}
	
	//연성 버튼 가이드 진행
	private void Step_LinkButton()
	{
		// Link-button guide on the hero state window: dialogue, button highlight, second dialogue,
		// then close.
		switch( m_CurStep )
		{
			case EGUIDE_STEP.Link_Button_Start:
				break;
				
			case EGUIDE_STEP.Link_Button_UI_GuideNPCTalk:
				//npc 대화 시작
				OpenGuideNPCTalkOpenButton();
				
				break;
			
			case EGUIDE_STEP.Link_Button_UI_GuideNPCTalk_End:
				//npc 대화 끝
				SetActiveNPCTalkBase(false);
				SetActiveGuideBtn(false);
				
				CHeroStateWindow Win = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow );
				//HeroState 체크
				if(null != Win )
				{
					if(  Win.IsActive() ) 
					{
						SetActiveArrow(true);
						SetActivePopupBlockArea(true);
						
						UIWidget widget;
						GameObject go;
						if( Win.EnableGuide( m_CurStep, this, "OnNextStep", out go, out widget ) )
						{
							SetPosArrowAndCopyGameObjectFromPopup( go, widget, true );
						}
						else
						{
							RestartStep();
						}
					} else
					{
						// An inactive hero state window makes the step retry every 0.1 s until it
						// is shown; an absent window leaves the step waiting.
						RestartStep();
						
					}
				}
				break;
				
			case EGUIDE_STEP.Link_Button_UI_Button:
				CHeroStateWindow Win2 = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
				Win2.DisableGuide( m_CurStep );

				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow( EARROW_TYPE.UI_NPCTalkNextButton );
				break;
			
			case EGUIDE_STEP.Link_Button_UI_End:
				
				SetActiveNPCTalkBase(false);
				NextStep();
				break;
			
			case EGUIDE_STEP.Link_Button_UI_Close:
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				
				SetActiveWindow(false);
				break;
		}
	}

	#region 화살표	

	/// <summary>
	/// Toggles the arrow only on a real change.
	/// </summary>
	private void SetActiveArrow(bool active)
	{
		if( m_GuidArrow.gameObject.activeSelf != active )
		{
			m_GuidArrow.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Public form used from outside: the arrow is visible exactly when the guide has started.
	/// </summary>
	public void SetActiveArrow()
	{
		m_GuidArrow.gameObject.SetActive(m_IsStart);
	}

	private void SetPosArrow( EARROW_TYPE type )
	{
		// The arrow is switched on first; the quest cases switch it off again when their quest is
		// missing.
		SetActiveArrow(true);
		
		switch( type )
		{
			case EARROW_TYPE.LeftQuest:
				if( null != m_CurMainQuest )
				{
					Vector3 pos = m_LeftQuestWindow.GetGuideUIPos( m_CurMainQuest.m_QuestID, false );
					// The arrow sits 100 units right of and 10 units above the entry's guide
					// position; for an entry at (20, -40) it lands at (120, -30).
					pos.x += 100.0f;
					pos.y += 10.0f;
					m_GuidArrow.transform.localPosition = pos;
				}
				else
				{
					SetActiveArrow(false);
				}
				break;
				
			//펼침버튼 가이드
			case EARROW_TYPE.LeftQuestOff:
				m_GuidArrow.transform.localPosition = m_LeftQuestWindow.GetGuideUIPosOnOff();
				break;
				
			case EARROW_TYPE.LeftQuestWillRecv:
				if( null != m_CurWillRecvMainQuest )
				{
					Vector3 pos = m_LeftQuestWindow.GetGuideUIPos( m_CurWillRecvMainQuest.Value.Id, false );
					pos.x += 100.0f;
					pos.y += 10.0f;
					m_GuidArrow.transform.localPosition = pos;
				}
				else
				{
					SetActiveArrow(false);
				}
				break;
				
			case EARROW_TYPE.LeftQuestUseItem:
				{
					if( null != m_CurMainQuest )
					{
						Vector3 pos = m_LeftQuestWindow.GetGuideUIPos( m_CurMainQuest.m_QuestID, true );
						m_GuidArrow.transform.localPosition = pos;
					}
					else
					{
						SetActiveArrow(false);
					}
				}
				break;
				
			case EARROW_TYPE.Npc:
				// Pointing into the NPC window also shows the guide root, so the arrow is visible
				// above it.
				SetActiveWindow(true);
				Vector3 pos2 = m_NpcWindow.GetGuideUIPos();
				
				m_GuidArrow.transform.localPosition = pos2;
				break;
				
			case EARROW_TYPE.UI_OpenGuideNPCTalk:
				UIWidget widgetOpen = m_GuidOpenBtn.GetComponent<UIWidget>();
				// The open button is framed with the dark screen on the main block area, and both
				// block areas are shown so only that button stays reachable.
				Vector3 pos3 = widgetOpen.CalculateBounds(m_BlockArea.transform).center;
				
				m_GuidArrow.transform.localPosition = pos3;
				SetActiveBlockArea(true);
				SetActivePopupBlockArea(true);
				m_BlockArea.CalcBoxCorners(widgetOpen, true);
				break;
				
			case EARROW_TYPE.UI_NPCTalkNextButton:
				UIWidget widgetNext = m_NextBtn.GetComponent<UIWidget>();
				Vector3 pos4 = widgetNext.CalculateBounds(m_BlockArea.transform).center;
				// Shifted 50 units right of the next button's centre.
				pos4.x += 50f;
				
				m_GuidArrow.transform.localPosition = pos4;
				break;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Closes the right-top window's guide hook before advancing, so the home button stops calling
	/// back.
	/// </summary>
	public void OnHomeBtn()
	{
		CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		window.DisableGuide();
			
		NextStep();
	}
	
	/// <summary>
	/// Target of every "OnNextStep" callback string passed to other windows; it advances exactly
	/// one step.
	/// </summary>
	public void OnNextStep()
	{
		NextStep();
	}

	#region 자동 다음 단계 대기(코루틴)
	
	/// <summary>
	/// Advances after WaitTime seconds; Close and StartGuideType stop it by name.
	/// </summary>
	private void StepWaiting(float WaitTime)
	{
		StartCoroutine("Co_StepWaiting", WaitTime);
	}
	
	/// <summary>
	/// Runs NextStep once after the delay, on whatever step is current then.
	/// </summary>
	private IEnumerator Co_StepWaiting(float WaitTime)
	{
		yield return new WaitForSeconds(WaitTime);
		NextStep();
	}
		
	private IEnumerator Co_WaitingAttend( bool bSave )
	{
		// Polls with 0.1 s while only the hero menu is in the way and 0.2 s while the
		// rest-experience window, a pending reward or a cash event blocks. It starts the guide
		// once all are clear and the hero menu is missing or inactive.
		WaitForSeconds rtn1 = new WaitForSeconds(0.1f);
		WaitForSeconds rtn2 = new WaitForSeconds(0.2f);
		while (true)
		{
			CHeroMenuWindow MenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		
			// All three blockers must be clear; if any one is set, the loop keeps waiting.
			if( false == Global.RestExpMgr.IsWindowActive() && 
		        false == Global.RestExpMgr.IsWillRecv() &&
			    false == Global.CashShopMgr.bOPenCashEvent
				)
			{
				
				//처음 인 경우
				if( null == MenuWin )
				{
					CheckGuideCircle(true);
					StartGuideType( bSave );
					yield break;
				}
				else
				{
					if( MenuWin.IsActive() == false )
					{
						CheckGuideCircle(true);
						StartGuideType( bSave );
						yield break;
					}
					else
					{
						CheckGuideCircle(true);
						yield return rtn1;
					}
				}
			}
			else
			{
				// The circle keeps being refreshed while waiting, so it follows other windows
				// during the delay.
				CheckGuideCircle(true);
				yield return rtn2;
			}
		}
	}
	
	private void RestartStep()
	{
		// Shows the waiting indicator while the step is re-run 0.1 s later, giving the target
		// window a frame to become ready.
		Global.WindowMgr.WaitingWindow.Play( true, true );
		StartCoroutine("Co_StepRestartStep");
	}
	
	private IEnumerator Co_StepRestartStep()
	{
		// After the short wait the indicator is stopped and NextStep(false) re-runs the same step
		// without advancing.
		yield return new WaitForSeconds(0.1f);
		Global.WindowMgr.WaitingWindow.Stop(0.0f);
		NextStep(false);
	}

	/// <summary>
	/// Changes the block area only on a real change.
	/// </summary>
	public void SetActiveBlockArea(bool active)
	{
		if( m_BlockArea.gameObject.activeSelf == active ) { return; }
		m_BlockArea.gameObject.SetActive(active);
	}
	
	/// <summary>
	/// Blocks or unblocks the whole screen regardless of any framed box.
	/// </summary>
	public void SetActiveBlockAreaAll(bool active)
	{
		m_BlockArea.SetBlockAll( active );
	}
	
	/// <summary>
	/// Changes the popup block area only on a real change.
	/// </summary>
	public void SetActivePopupBlockArea(bool active)
	{
		if( m_PopupBlockArea.gameObject.activeSelf == active )	{ return; }
		m_PopupBlockArea.gameObject.SetActive(active);
	}
	#endregion
	
	//스킬 배우기 돈 체크해서 돈 없을 시 다음 가이드로 넘어가는 것을 방지한다.
	public long CheckLearnSkillMoney()
	{
		//모든SkillLearn을 검색해 메인 액티브 스킬 Order의 마지막 Order 번째가 아니라 3번째를 검색한다.
		List<SSkillLearnList> LearnSkills;
		// Counts entries of skill type 0 in list order; with types [0, 1, 0, 0] the third type-0
		// skill is at index 3 and its learn cost is returned. Fewer than three gives 0, so the
		// money test in CheackStartGuide_Skill passes.
		Global.SkillMgr.GetSkillLearnList(out LearnSkills);
		int InCnt = 0;		
		if( LearnSkills.Count > 0 )		
		{
			for( int i = 0; i < LearnSkills.Count; i++ )
			{
				SSkillLearnList LearnSkillList = LearnSkills[i];
				if( LearnSkillList.m_SkillDef.Value.Type == 0 ) //MainActive
				{
					InCnt++;
					// Only the third matching skill is priced; later ones are never read.
					if( 3 == InCnt )
					{
						//그 때만 검증을 한다.(검증 해ㅐ야할 액티브 스킬)
						return Global.DataMgr.GetSkillLearnBySkillId( LearnSkills[i].m_SkillDef.Value.Id ).Value.Money;
					}
				}
			}
		}
		return 0;
	}

	//스킬 배우기 가능한가?
	public bool CheckLearnSkill()
	{
		// Counts type-0 skills already in the LEARN state; three or more mean there is nothing
		// left for the guide to teach.
		List<SSkillLearnList> LearnSkills;
		Global.SkillMgr.GetSkillLearnList(out LearnSkills);
		int InCnt = 0;
		if( LearnSkills.Count > 0 )
		{
			for( int i = 0; i < LearnSkills.Count; i++ )
			{
				SSkillLearnList LearnSkillList = LearnSkills[i];
				if( LearnSkillList.m_SkillDef.Value.Type == 0 ) //MainActive
				{
					if( LearnSkills[i].m_LearnState == ESKILLLEARN_STATE.LEARN )
					{
						InCnt++;
					}
				}
			}
		}
		
		// With learned counts 0, 1 or 2 the learn steps run; with 3 the learn-skill step skips
		// them.
		if( InCnt >= 3 )
		{
			return false;
		}
		
		return true;
	}
	
	private long CheckEnhanceMoney( SItemEnhance? NextItemEnhanceDef )
	{
		// Cost of the next enhance level is the amount of its first POINT material; with materials
		// [item, POINT 3000] it returns 3000. No POINT material, or no material list, gives 0, so
		// the money check passes.
		List< SItemEnhanceMaterial > ListItemEnhanceMaterial = Global.DataMgr.GetItemEnhanceMaterial(NextItemEnhanceDef.Value.MaterialListId);
		
		if( null != ListItemEnhanceMaterial )
		{
			for( int i = 0; i < ListItemEnhanceMaterial.Count; i++ )
			{
				//재료가 돈재료인 
				if( EITEM_ENHANCE_MATERIALTYPE.POINT == (EITEM_ENHANCE_MATERIALTYPE)ListItemEnhanceMaterial[i].Type )
				{
					// Returns on the first POINT material; any later POINT entries are not added.
					return ListItemEnhanceMaterial[i].Amount;
				}
			}
		}
		return 0;
	}
}
