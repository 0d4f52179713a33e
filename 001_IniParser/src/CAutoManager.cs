/*
 * Runs a character's automatic play. A per-frame hunting coroutine cycles a small state machine:
 * search for a target, walk near it, pause, then fire quick-slot skills. A timed loop drinks a
 * potion from a quick slot. Quest navigation chains travel across fields through portal NPCs, or
 * through a VIP world-map request, before walking to an NPC or a quest position. Init must run
 * first because almost every method dereferences m_BaseObject. Coroutines are started and stopped
 * by name strings, so renaming those methods silently breaks the matching StartCoroutine and
 * StopCoroutine calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Navigation;
using UnityEngine;

public partial class CAutoManager : MonoBehaviour
{
	private const float DefSize = 5f;
	[SerializeField]
	public float m_SearchDistance = 64f;
	[SerializeField]
	public float m_MoveDistance = 10f;
	[SerializeField]
	public float m_ItmeDistance = 2f;
	[SerializeField]
	public float m_TargetSearchTime = 0.3f;
	[SerializeField]
	public float m_ItemSearchTime = 0.5f;
	[SerializeField]
	public float m_ItemUseRate = 0.6f;
	[SerializeField]
	public float m_ItemUseTime = 0.1f;
	[SerializeField]
	public float m_NpcDistance = 3.5f;
	/// <summary>
	/// Only None, HuntingMove, HuntingMove_End and ExecuteSkill appear in this class's state
	/// switches.
	/// </summary>
	public enum EAutoState : int
	{
		None = 0,
		InputMove = 1,
		InputMove_Wait = 2,
		HuntingMove = 3,
		HuntingMove_End = 4,
		ExecuteSkill = 5,
		QuestMapMove = 6,
		QuestMove = 7,
	}
	/// <summary>
	/// Last quick slot that fired. The rotation resumes at the next slot, and -1 makes the first
	/// pass start at slot 0.
	/// </summary>
	private int m_ExecuteSkillSlotIndex = -1;

// Private Member
	private Vector3 m_HuntingPos = Vector3.zero;
	private CAutoManager.EAutoState m_AutoState = CAutoManager.EAutoState.None;
	/// <summary>
	/// Timer shared by CheckHuntingMoveEnd and CheckExecuteSkill; every state change resets it to
	/// zero.
	/// </summary>
	private float m_TargetSearchDeltaTime;
	private CBaseObject m_BaseObject;
	/// <summary>
	/// Skill picked by the player, with 0 meaning none. ExecuteSkillProcess tries it before the
	/// quick-slot rotation.
	/// </summary>
	private ushort m_UserSelectSkillId;
	/// <summary>
	/// True while a non-VIP quest trip between fields is under way; the MoveToField callback clears
	/// it.
	/// </summary>
	private bool m_bQuestMapMove;
	/// <summary>
	/// Set when AutoQuest is put off until the current attack ends; Co_AutoQuestWait consumes it.
	/// </summary>
	private bool m_bAutoQuestWait;
	private bool m_bItemPick;
	/// <summary>
	/// Quest and state that AutoQuest last stored; Co_AutoQuestWait replays them and QuestProcess
	/// reads the quest.
	/// </summary>
	private SQuestDEF? m_QuestDef;
	private EQUEST_STATE m_State;
	/// <summary>
	/// Portal path for field travel. m_MoveToFieldStep indexes the next entry to use and is
	/// incremented each time a hop starts.
	/// </summary>
	private List<SFieldPortalDEF> m_MoveToFieldInfo;
	private ushort m_MoveFieldID;
	private int m_MoveToFieldStep;
	private bool m_bMoveToField;
	private Action<bool> m_MoveToFieldCallBack;
	/// <summary>
	/// NPC being approached and its pending callback; UpdateMoveToNpc completes the approach only
	/// when its id matches.
	/// </summary>
	private uint m_MovetoNpcId;
	private Action<bool> m_MoveToNpcCallBack;
	/// <summary>
	/// Wait coroutine started when the hero cannot move yet; each MoveToNpc call stops it first.
	/// </summary>
	private Coroutine m_MoveToNpcRoutine;
	/// <summary>
	/// m_bMoveToVip marks an outstanding world-map request. The lock makes MoveToVip ignore new
	/// requests until UpdateMoveToVip runs.
	/// </summary>
	private bool m_bMoveToVip;
	private bool m_bMoveToVipLock;
	private Action<bool> m_MoveToVipCallBack;

	public bool QuestMapMove { get { return m_bQuestMapMove; } }
	public CAutoManager.EAutoState AutoState { get { return m_AutoState; } }
	
	#region EventInterface
	public void Init(CBaseObject BaseObject)
	{
		// Resets hunting and quest state. The potion threshold comes from the server option when
		// it exists.
		m_BaseObject = BaseObject;
		m_HuntingPos = Vector3.zero;
		m_AutoState = CAutoManager.EAutoState.None;
		m_ExecuteSkillSlotIndex = -1;
		m_bQuestMapMove = false;
		m_QuestDef = null;
		if (Global.GameMgr.m_ServerOption != null)
		{
			m_ItemUseRate = (float)Global.GameMgr.m_ServerOption.AutoBattlePotionPercent;
		}
	}

	public void CheckStop()
	{
		// Acts only while auto hunting. A left click that is not over UI, or joystick input,
		// cancels it.
		if (this.m_BaseObject.ObjectState.IsAutoHunting)
		{
			if (Input.GetMouseButtonDown(0) && false == Global.InputMgr.IsUIHover())
			{
				this.StopAutoHunting();
			}
			if (Global.InputMgr.IsJsoystick())
			{
				this.StopAutoHunting();
			}
		}
	}
	#endregion

	#region ItemHolding
	/// <summary>
	/// Uses the item in quick slot ITEM1 when HP or MP runs low, unless items are stopped or that
	/// slot is not usable.
	/// </summary>
	private void UseAutoHuntingItem()
	{
		if (this.m_BaseObject.ObjectState.IsItemStop)
		{
			return;
		}
		if (!Global.SlotMgr.IsQuitSlotUseItem(EQUICK_SLOT.EQUICK_SLOT_ITEM1))
		{
			return;
		}
		bool flag = false;
		bool flag2 = false;
		// With MaxHP 1000 and a rate of 0.6, the potion fires whenever HP drops below 600.
		if (this.m_BaseObject.ObjectStatus.m_HP < (float)(this.m_BaseObject.ObjectStatus.m_MaxHP) * this.m_ItemUseRate)
		{
			flag = true;
		}
		// MP is checked only when HP did not already trigger. With MaxMP 200, both branches below
		// fire under 30 MP (15%).
		if (!flag && this.m_BaseObject.ObjectStatus.m_MP < this.m_BaseObject.ObjectStatus.m_MaxMP)
		{
			int quitSlotUseItemPoint = Global.SlotMgr.GetQuitSlotUseItemPoint(EQUICK_SLOT.EQUICK_SLOT_ITEM1);
			if (this.m_BaseObject.ObjectStatus.m_MaxMP < quitSlotUseItemPoint)
			{
				if (this.m_BaseObject.ObjectStatus.m_MP < (float)(this.m_BaseObject.ObjectStatus.m_MaxMP) * 0.15f)
				{
					flag2 = true;
				}
			}
			else if (this.m_BaseObject.ObjectStatus.m_MP < (float)(this.m_BaseObject.ObjectStatus.m_MaxMP) * 0.15f)
			{
				flag2 = true;
			}
		}
		if (flag || flag2)
		{
			Global.SlotMgr.QuitSlotUseItem(EQUICK_SLOT.EQUICK_SLOT_ITEM1);
		}
	}

	public void AutoUseItem()
	{
		// StopAutoUseItem stops this loop by the same name.
		StartCoroutine("Coroutine_AutoUseItem");
	}

	public void StopAutoUseItem()
	{
		StopCoroutine("Coroutine_AutoUseItem");
	}

    private IEnumerator Coroutine_AutoUseItem()
	{
		// The wait object is built once, so a new m_ItemUseTime takes effect only after the loop
		// restarts.
		WaitForSeconds Wait = new WaitForSeconds(this.m_ItemUseTime);
		while(true)
		{
			// While dead the loop keeps running but skips the item check.
			if(!this.m_BaseObject.ObjectState.IsDie)
			{
				this.UseAutoHuntingItem();
			}
			yield return Wait;
		}
	}
	#endregion

	#region AutoHunting

	/// <summary>
	/// 자동 사냥 상태 시작
	/// </summary>
	public void AutoHunting()
	{
		// Cancels any current walk so the hunting state machine starts from a standstill.
		this.m_BaseObject.MoveStop();
		this.m_BaseObject.ObjectState.IsAutoHunting = true;

		this.m_HuntingPos = Vector3.zero;
		this.m_TargetSearchDeltaTime = 0.0f;
		// Starting in ExecuteSkill attacks an existing target first. With no target,
		// CheckExecuteSkill drops to None after m_TargetSearchTime, which starts a search.
		this.m_AutoState = CAutoManager.EAutoState.ExecuteSkill;
		
		StartCoroutine("Coroutine_Hunting");
	}

	/// <summary>
	/// 자동 사냥 상태 종료
	/// </summary>
    public void StopAutoHunting()
    {
        // Leaves the state at ExecuteSkill, matching what AutoHunting sets, and clears the
        // player-picked skill highlight.
        this.m_BaseObject.ObjectState.IsAutoHunting = false;
		this.m_HuntingPos = Vector3.zero;
		this.m_TargetSearchDeltaTime = 0.0f;
		this.m_AutoState = CAutoManager.EAutoState.ExecuteSkill;
		
		StopCoroutine("Coroutine_Hunting");
		// Passing the current id always matches inside ResetSelectSkill, so the selection is
		// cleared whenever the hero's bottom window is active.
		this.ResetSelectSkill(this.m_UserSelectSkillId);
	}

    private IEnumerator Coroutine_Hunting()
    {
        // Each frame, skips all decisions while stunned or moving. Death stops hunting altogether.
        while(true)
        {
            if (m_BaseObject.ObjectState.IsDie == false)
            {
                bool bAuto = true;
                if (m_BaseObject.ObjectState.IsStun == false)
                {
                    //내가 캐릭이라면
                    if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO &&
                        Global.HERO.ClickTargetTouchSystem() == false &&
                        Global.HERO.Move() == true)
                    {
                        //내가 움직인다면
                        bAuto = false;
                    }

                    // Any walk in progress, including one started by MoveProcess, also pauses
                    // decisions. This is why MoveProcess does not request a new path every frame.
                    if (bAuto == true && m_BaseObject.IsMove())
                    {
                        bAuto = false;
                    }

                    if (bAuto == true)
                    {
                        // Transitions run before actions, so the action sees the state chosen in
                        // the same frame.
                        SetAutoHuntingState();
                        ExecuteHuntingProcess();
                    }
                }
            }
            else
            {
                StopAutoHunting();
            }
            yield return null;
        }
    }

    private void ExecuteHuntingProcess()
    {
        // Only HuntingMove and ExecuteSkill have actions; None and HuntingMove_End only change
        // state.
        switch (this.m_AutoState)
        {
            case CAutoManager.EAutoState.HuntingMove:
                {
                    this.MoveProcess();
                }
                break;
            case CAutoManager.EAutoState.ExecuteSkill:
                {
                    this.ExecuteSkillProcess();
                }
                break;
        }
    }
	private void SetAutoHuntingState()
	{
		switch(this.m_AutoState)
		{
			case CAutoManager.EAutoState.None:
			{
				this.CheckSearch();
			}
			break;
			case CAutoManager.EAutoState.HuntingMove:
			{
				this.CheckHuntingMove();
			}
			break;
			case CAutoManager.EAutoState.HuntingMove_End:
			{
				this.CheckHuntingMoveEnd();
			}
			break;
			case CAutoManager.EAutoState.ExecuteSkill:
			{
				this.CheckExecuteSkill();
			}
			break;
		}
	}

	#region State1 Search
	private void CheckSearch()
	{
        // An existing target, or a restored fixed target, skips searching.
        if (this.m_BaseObject != null &&
            this.m_BaseObject.GetTarget() != null)
        {
            m_AutoState = CAutoManager.EAutoState.ExecuteSkill;
            return;
        }

		if(this.m_BaseObject.RecoveryFixedTarget())
		{
			m_AutoState = CAutoManager.EAutoState.ExecuteSkill;
			return;
		}
		
		// A successful player search leaves the state at None here. The target check above moves
		// to ExecuteSkill on a later pass once GetTarget returns it.
		switch(Global.HERO.ObjectState.PVPState)
		{
			case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_NONE:
			{
				//평화모드 
				if(Global.SceneMgr.IsPvpMap())
				{
					//평화 모드에서 Pvp맵이라면 공격 우선시
					if(!Global.SkillMgr.NextTargetUserSearch(Global.HERO, Global.HERO.ObjectState.PVPState, Global.HERO.ObjectIdentity.m_GuildId))
					{
						this.CheckSearch_Field();
					}
				}
				else
				{
					//몹 우선시
					this.CheckSearch_Field();
				}                
			}
			break;
			case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD:
			case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY:
			case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL:
			{
				//길드 모드나 얼라이언스 = 사용자 우선
				if(!Global.SkillMgr.NextTargetUserSearch(Global.HERO, Global.HERO.ObjectState.PVPState, Global.HERO.ObjectIdentity.m_GuildId))
				{					
					// As in the peace branch above, the field search runs when no player target was found.
					this.CheckSearch_Field();
				}				
			}
			break;
			case EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_TEAM:
			{
				// Team mode searches by character object type rather than by PVP and guild rules.
				if(!Global.SkillMgr.NextTargetSearch(Global.HERO, EOBJECT_TYPE.OBJECT_CHARACTER))
				{
					this.CheckSearch_Field();
				}
			}
			break;
		}
	}
	
	private void CheckSearch_Field()
	{
		// Nearby search first. Inside a dungeon, a fallback scans every monster whatever its
		// distance. If both find nothing the state stays None and the search repeats next frame.
		this.m_HuntingPos = this.SearchTargetPos(this.m_SearchDistance, EOBJECT_TYPE.OBJECT_MONSTER);
		if(this.m_HuntingPos != Vector3.zero)
		{
			this.m_AutoState = CAutoManager.EAutoState.HuntingMove;
        }
		else
		{
			if(Global.InDungeonMgr.IsInDun)
			{
				this.m_HuntingPos = this.SearchTargetPosAll(EOBJECT_TYPE.OBJECT_MONSTER);
				if(this.m_HuntingPos != Vector3.zero)
				{
					this.m_AutoState = CAutoManager.EAutoState.HuntingMove;
				}
			}
		}
	}
	#endregion

	#region State2 Move
	private void CheckHuntingMove()
	{
        // With m_MoveDistance 10 and a distance of 12, the excess of 2 is compared with the path
        // threshold; walking continues only while the excess is larger.
        float fDistance = Vector3.Distance(m_BaseObject.Unit.ModelTransform.position, this.m_HuntingPos);
        if (fDistance - this.m_MoveDistance > CPathFinder._MOVEMENT_THRESHOLD)
		{
			this.m_AutoState = CAutoManager.EAutoState.HuntingMove;
			// Reset so the pause in HuntingMove_End always starts from zero.
			this.m_TargetSearchDeltaTime = 0.0f;
		}
		else
		{
			this.m_AutoState = CAutoManager.EAutoState.HuntingMove_End;
		}
	}
	#endregion

	#region State3 Move_End
	private void CheckHuntingMoveEnd()
	{
		// Pauses m_TargetSearchTime (0.3 s by default) after arriving before skills start.
		this.m_TargetSearchDeltaTime += Time.deltaTime;
		if(this.m_TargetSearchDeltaTime >= this.m_TargetSearchTime)
		{
			this.m_AutoState = CAutoManager.EAutoState.ExecuteSkill;
			this.m_TargetSearchDeltaTime = 0.0f;
		}
	}
	#endregion

	#region State4 ExecuteSkill
	private void CheckExecuteSkill()
	{
		// The timer grows only on frames with no target and no attack. Any frame with either
		// resets it, so the 0.3 s must be unbroken before a new search.
		if(this.m_BaseObject != null &&
		   this.m_BaseObject.GetTarget() == null &&
		   false == IsAttack()) 
		{
			this.m_TargetSearchDeltaTime += Time.deltaTime;
			if(this.m_TargetSearchDeltaTime >= this.m_TargetSearchTime)
			{
				this.m_AutoState = CAutoManager.EAutoState.None;
				this.m_TargetSearchDeltaTime = 0.0f;
			}
		}
		else
		{
			m_TargetSearchDeltaTime = 0f;
		}
	}
	#endregion

	#region StateProcess
	private void MoveProcess()
	{
        // Waits while attacking. A failed path clears the destination and returns to ExecuteSkill,
        // which later drops to None and searches again.
        if (this.m_HuntingPos == Vector3.zero || IsAttack())
            return;        

        if (this.m_BaseObject == null || this.m_BaseObject.Unit == null)
            return;

        this.m_BaseObject.MoveToPosition(m_HuntingPos, (bool bMove) =>
        {
            if (!bMove)
            {
                this.m_HuntingPos = Vector3.zero;
                this.m_AutoState = CAutoManager.EAutoState.ExecuteSkill;
            }
        });
	}

	public void ResetSelectSkill(ushort SkillId)
	{
		// Only the hero has a selection to clear, and only when the given id is the one selected.
		if(this.m_BaseObject.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
		{
			return;
		}

		if(SkillId == this.m_UserSelectSkillId)
		{
			CBottomWindow bottomWnd = 
			Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
			// The selection is kept when the bottom window is not active.
			if(null != bottomWnd)
			{
				bottomWnd.ResetTween();
				this.m_UserSelectSkillId = 0;	
			}
		}
	}

	public bool SelectSkillProcess()
	{
		// Returns true only when the selected skill actually fires.
		if(this.m_UserSelectSkillId != 0)
		{
			if(Global.SkillMgr.ExecuteSkill(this.m_BaseObject, this.m_UserSelectSkillId))
			{
				return true;
			}
			else
			{
				// On failure, the selection is dropped only when its MP cost is above the hero's
				// MP. Other failures keep it for the next try.
				SSkillDEF? def = Global.DataMgr.GetSkillDef(m_UserSelectSkillId);
				if(def != null)
				{
					if(def.Value.Mp > 0)
					{
						if(def.Value.Mp > Global.HERO.ObjectStatus.m_MP)		
						{
							CBottomWindow bottomWindow = 
								Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
							if(null != bottomWindow)
							{
								bottomWindow.ResetTween();
								this.m_UserSelectSkillId = 0;	
							}
						}
					}
				}
			}
		}
		return false;
	}

	private void ExecuteSkillProcess()
	{
		// Skips while an attack or a follow after being hit is in progress.
		if(this.IsAttack()) 
        {
            return;
        }
		
		if(this.m_BaseObject.ObjectState.IsAttackFollow)
		{
			//공격당할 시 따라가기
			return;
		}
		
		Dictionary<EQUICK_SLOT, SQuickSlotSkill> skillList = Global.SlotMgr.GetQuickSkillSLotList();

		if(skillList == null)
			return;
		
		bool bFindSkill = false;
		int iSafeMessage = 0;

		// Round robin over slots 0 to 4, starting after the last slot used. After slot 2 it tries
		// 3, 4, 0, 1 and so on; after 4 it wraps to 0.
		int iIndex = this.m_ExecuteSkillSlotIndex;
		while(!bFindSkill)
		{
			if(iIndex < 4)
				++iIndex;
			else
				iIndex = 0;
			
			// iSafeMessage bounds the loop. After it passes 4, the flag is set at the top of the
			// sixth try, which still runs its body.
			if(iSafeMessage > 4)
				bFindSkill = true;
	
			// An empty quick-slot list ends auto hunting entirely.
			if(skillList.Count == 0)
			{
				bFindSkill = true;
				this.StopAutoHunting();
			}
			
			// The player-picked skill is retried on every try of the loop and beats the rotation
			// whenever it fires.
			if(SelectSkillProcess() == true)
			{
				//유저 선택 스킬이 있으면 그 스킬로 적중됨
				bFindSkill = true;
				break;
			}
			
			EQUICK_SLOT eSlot = (EQUICK_SLOT)iIndex;
			if(skillList.ContainsKey(eSlot) == true)
			{
				SQuickSlotSkill slotData = skillList[eSlot];
				if(slotData.m_Skill != null)
				{	
					// A slot fires only when its MP cost fits the hero's current MP; otherwise the
					// rotation moves on.
					if(slotData.m_Skill.m_SkillDef.Value.Mp <= Global.HERO.ObjectStatus.m_MP)
					{
						Global.SkillMgr.ExecuteSkill(this.m_BaseObject, slotData.m_Skill.m_SkillId);
						// Remembered so the next pass starts at the following slot.
						this.m_ExecuteSkillSlotIndex = iIndex;
						bFindSkill = true;	
					}	
				}
			}
			
			++iSafeMessage;
		}

	}
	#endregion

	#region SearchTarget
	private Vector3 SearchTargetPos(float radius, EOBJECT_TYPE ObjType)
	{
		int MaskLayer = 0;
		// Picks the physics layers for the wanted type. Any other type searches all four layers.
		switch(ObjType)
		{
		case EOBJECT_TYPE.OBJECT_HERO:
			MaskLayer = GlobalValue.MaskHero;
		    break;
		case EOBJECT_TYPE.OBJECT_CHARACTER:
			MaskLayer = GlobalValue.MaskUnit;
		    break;
		case EOBJECT_TYPE.OBJECT_MONSTER:
			MaskLayer = GlobalValue.MaskMonster;
		    break;
		case EOBJECT_TYPE.OBJECT_NPC:
			MaskLayer = GlobalValue.MaskNpc;
		    break;
		default:
			MaskLayer |= GlobalValue.MaskMonster;
			MaskLayer |= GlobalValue.MaskNpc;
			MaskLayer |= GlobalValue.MaskHero;
			MaskLayer |= GlobalValue.MaskUnit;
		    break;
		}
		
		//적까지의 이동거리를 계산함 적까지의 경로를 그대로 이동할 뿐 Target으로 설정하진 않음
		//몬스터가 움직이면 이동할 위치도 변해야 함
		//몬스터가 Range 내에 들어온다면 Attack이 우선
		Collider[] colliders = Physics.OverlapSphere(this.m_BaseObject.Unit.ModelTransform.position, radius, MaskLayer);
		if(colliders.Length > 0)
		{
			System.Array.Sort(colliders, CompareCollider);
		}
		
		for (int i = 0; i < colliders.Length; i++) 
		{
			CBaseModelControl control = colliders[i].gameObject.GetComponent<CBaseModelControl>();
			if(control != null && 
			   control.BaseObject != null &&
			   control.BaseObject.ObjectState.IsDie == false &&
			   control.BaseObject.GetObjectType() == ObjType)
			{
				// The point is pulled back toward the hero by the next skill's range. A target at
				// (10,0,0), the hero at the origin and range 3 give (7,0,0).
				Vector3 targetPos = control.transform.position;
				Vector3 vec = Vector3.Normalize(this.m_BaseObject.Unit.ModelTransform.position - control.ModelTransform.position);
				vec *= this.CalcNextSkill();
				targetPos += vec;
				
				// Then adjusted by both object radii so the hero does not stand inside the target.
				this.MovePosCalculation(control.BaseObject.ObjectRadius() + m_BaseObject.ObjectRadius(), ref targetPos);
				return targetPos;
			}
		}
		
		return Vector3.zero;
	}

	/// <summary>
	/// Only characters and monsters have lists. The first living match in dictionary order is used,
	/// not the nearest.
	/// </summary>
	private Vector3 SearchTargetPosAll(EOBJECT_TYPE ObjType)
	{
		Dictionary<uint, CBaseObject> objList;
		switch(ObjType)
		{
		case EOBJECT_TYPE.OBJECT_CHARACTER:    
			objList = Global.ObjectMgr.PCs;
            break; 		
		case EOBJECT_TYPE.OBJECT_MONSTER:    
			objList = Global.ObjectMgr.Monsters;
            break; 
		default:
			UnityEngine.Debug.LogError("Out of Range... " + ObjType.ToString());
			return Vector3.zero;
		}
		
		Dictionary<uint, CBaseObject>.Enumerator iter = objList.GetEnumerator();
		while(iter.MoveNext())
		{
			CBaseObject value = iter.Current.Value;
			if(value != null && value.Unit != null) 
			{
				if(value.ObjectState.IsDie)
				{
					continue;
				}				
     			if(value.GetObjectType() == ObjType)
				{
					// Same pull-back by skill range and radius adjustment as SearchTargetPos.
					Vector3 targetPos = value.Unit.transform.position;
					Vector3 vec = Vector3.Normalize(this.m_BaseObject.Unit.ModelTransform.position - value.Unit.ModelTransform.position);
					vec *= this.CalcNextSkill();
					targetPos += vec;
					
					this.MovePosCalculation(value.Unit.BaseObject.ObjectRadius() + m_BaseObject.ObjectRadius(), ref targetPos);
					return targetPos;
				}
			}
		}
		
		return Vector3.zero;
	}
	
	/// <summary>
	///적 우선순위 찾기
	/// </summary>
	/// <returns> 1 is x </returns>
	/// <param name="x"> Collider </param>
	/// <param name="y"> Collider </param>
	private int CompareCollider(Collider x, Collider y)
	{
		// Keys are squared distance minus twice the radius, so larger objects sort slightly
		// nearer. Squared distance 16 with radius 1 gives 14, which sorts before 15 with radius 0.
		CBaseModelControl controlX = x.gameObject.GetComponent<CBaseModelControl>();
		CBaseModelControl controlY = y.gameObject.GetComponent<CBaseModelControl>();
		
		// When either collider lacks the control or its object, x is reported as the larger.
		if(controlX == null || controlY == null)		
			return 1;
		
		if(controlX.BaseObject == null || controlY.BaseObject == null)
			return 1;
		
		float fSqrX = (m_BaseObject.Unit.ModelTransform.position - controlX.ModelTransform.position).sqrMagnitude 
			- controlX.BaseObject.ObjectRadius() * 2;
		float fSqrY = (m_BaseObject.Unit.ModelTransform.position - controlY.ModelTransform.position).sqrMagnitude 
			- controlY.BaseObject.ObjectRadius() * 2;
		
		if(fSqrX > fSqrY)	return 1;
		if(fSqrX == fSqrY)	return 0;
		
		return -1;
	}

	private Vector3 SearchDropBoxPos(float radius)
	{
		int MaskLayer = 0;
		// The mask is built from the DropBox layer name.
		MaskLayer |= 1 << LayerMask.NameToLayer(ELayerName.DropBox.ToString());		
					
		//적까지의 이동거리를 계산함 적까지의 경로를 그대로 이동할 뿐 Target으로 설정하진 않음
		//몬스터가 움직이면 이동할 위치도 변해야 함
		//몬스터가 Range 내에 들어온다면 Attack이 우선
		Collider[] colliders = Physics.OverlapSphere(this.m_BaseObject.Unit.transform.position, radius, MaskLayer);
		if(colliders.Length > 0)
		{
			System.Array.Sort(colliders, CompareDropBox);
			
			for (int i = 0; i < colliders.Length; i++) 
			{
				CEffect Effect = colliders[i].gameObject.GetComponent<CEffect>();
				if(Effect != null)
				{
					SDropItem? def = Global.ItemMgr.GetDropItem((uint)Effect.GetCallBackRtn());
					if(def != null)
					{
						Vector3 ItemPos;
						ItemPos.x = colliders[i].transform.position.x;
						// Keeps the hero's own height so the destination lies on the hero's plane.
						ItemPos.y = this.m_BaseObject.Unit.transform.position.y;
						ItemPos.z = colliders[i].transform.position.z;
						return ItemPos;
					}
				}
			}		
		}		
		return Vector3.zero;
	}
	
	private int CompareDropBox(Collider x, Collider y)
	{
		// Plain distance, nearest first.
		float fDistX = Vector3.Distance(this.m_BaseObject.Unit.ModelTransform.position, x.transform.position);
		float fDistY = Vector3.Distance(this.m_BaseObject.Unit.ModelTransform.position, y.transform.position);
		
		if(fDistX > fDistY)	return 1;
		if(fDistX == fDistY)	return 0;
		
		return -1;
	}
	#endregion
	#endregion

	#region Utility

	public ushort GetUserSelectSkill()
	{
		return this.m_UserSelectSkillId;
	}

	public void SetUserSelectSkill(ushort SkillID)
	{
		// Setting 0 clears the selection.
		this.m_UserSelectSkillId = SkillID;
	}

	#endregion

	#region QUEST
	public void AutoUpdateData()
	{
		// Advances field travel by one check and finishes a pending VIP move. UpdateMoveToVip does
		// not read the 0 it is passed.
		this.UpdateMoveToField();
		this.UpdateMoveToVip(0);
	}

	private void AutoQuestUpdata()
	{
		// Consumes the map-move flag once; only an ACTIVE quest resumes.
		if(this.m_bQuestMapMove)
		{
			this.m_bQuestMapMove = false;
			
			switch(this.m_State)
			{
				case EQUEST_STATE.EQUEST_STATE_RECVSTANDBY:
				break;
				case EQUEST_STATE.EQUEST_STATE_ACTIVE:
					this.AutoQuestActive();
				break;
				case EQUEST_STATE.EQUEST_STATE_COMPLETE:
				break;
			}
		}
	}

	public bool IsAutoQuest()
	{
		return (this.m_QuestDef != null) ? true : false;
	}

	public void ClearAutoQuest()
	{
		// Only forgets the quest; movement already started carries on.
		if(m_QuestDef != null)
		{
			m_QuestDef = null;
		}
	}

	//유저가 직접 퀘스트를 클릭할때=> 시작할 때 실행해줄 함수
	public void AutoQuest(SQuestDEF? Quest, EQUEST_STATE State)
	{
		// Starts quest automation when the player picks a quest. It stores the quest, defers while
		// attacking, then travels to the order NPC, travels to the reward NPC, or runs the active
		// objective, depending on State.
		if(Quest == null)
		{
			return;
		}
		
		//자동운전 상태에서 같은 퀘스트를 받기시작 혹은 완료할 때 무시한다.
		if(this.m_BaseObject.ObjectState.IsAutoMove)
		{
			if(this.m_QuestDef != null)
				if(this.m_QuestDef.Value.Id == Quest.Value.Id && this.m_State == State)
				{
					return;
				}
		}
		// Stored before the deferral so Co_AutoQuestWait replays this quest.
		this.m_QuestDef = Quest;
		this.m_State = State;
		
		// Each deferred call starts a wait. The first to finish clears the flag, so later waits
		// see it cleared and do not replay.
		if(IsAttack())
		{
			this.m_bAutoQuestWait = true;
			StartCoroutine("Co_AutoQuestWait");
			return;
		}

		//자동 전투 페이즈라면 StopHunting 처리
		if(false == Global.InDungeonMgr.IsInDun)
		{
			this.StopAutoHunting();
		}

		ushort OrderNpcId = 0;
		ushort OrderNpcFieldId = 0;

		//1.퀘스트 필드로 이동
		switch(State)
		{
		case EQUEST_STATE.EQUEST_STATE_RECVSTANDBY:
			{
				// Both the NPC id and its field id must be nonzero, or only a notice is shown.
				if(Quest.Value.OrderNpcId == 0)
				{
					Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(609));		//이 퀘스트는 NPC에게 완료시킬 수 없다
					return;
				}
				
				if(Quest.Value.OrderNpcFieldId == 0)
				{
					Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(609));		//이 퀘스트는 NPC에게 완료시킬 수 없다
					return;
				}
				OrderNpcId = Quest.Value.OrderNpcId;			
				OrderNpcFieldId = Quest.Value.OrderNpcFieldId;	
				SetQuestMoveNpc(OrderNpcId, OrderNpcFieldId);
			}
			break;
		case EQUEST_STATE.EQUEST_STATE_ACHIEVE:
			{
				if(Quest.Value.RewardNpcId == 0)
				{
					Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(609));		//이 퀘스트는 NPC에게 완료시킬 수 없다
					return;
				}
				
				if(Quest.Value.RewardNpcFieldId == 0)
				{
					Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(609));		//이 퀘스트는 NPC에게 완료시킬 수 없다
					return;
				}

				// In a dungeon the reward NPC cannot be reached. A stunned hero gets a notice;
				// otherwise the player is asked, and a yes only leaves the dungeon, with no travel
				// started.
				if(Global.InDungeonMgr.IsInDun)
				{
					if (Global.HERO != null && 
						Global.HERO.ObjectState.IsStun)
                    {
                        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(197));

                        return;
                    }

					Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(165), EMSG_BOX_STYLE.YES_NO, null, (bool bResult) =>
					{
						if(true == bResult)
						{
							Global.InDungeonMgr.IndunLogout();	
						}						
					});
					return;
				}

				OrderNpcId = Quest.Value.RewardNpcId;			
				OrderNpcFieldId = Quest.Value.RewardNpcFieldId;
				SetQuestMoveNpc(OrderNpcId, OrderNpcFieldId);
			}
			break;
		case EQUEST_STATE.EQUEST_STATE_ACTIVE:
			// Active quests go to the objective. Other states do nothing.
			AutoQuestActive();
			return ;
		default:
			return;
		}
	}

	private void SetQuestMoveNpc(ushort NpcId, ushort MoveField)
	{
		// VIP uses a world-map request and then walks to the NPC; MoveToVip calls back at once
		// when already in that field. Others chain portal hops, flagged by m_bQuestMapMove.
		if(Global.VipMgr.IsVip())
		{
			MoveToVip(MoveField, NpcId, 0.0f, 0.0f, (bool bMove) =>
			{
				if(bMove) MoveToNpc(NpcId);
			});
		}
		else
		{
			if(MoveField != Global.SceneMgr.CurrentFieldID)
			{
				m_bQuestMapMove = true;
				MoveToField(MoveField, (bool bMove) =>
				{
					if(bMove) MoveToNpc(NpcId);
					m_bQuestMapMove = false;
				});
			}
			else
			{
				MoveToNpc(NpcId);		
			}
		}
	}

	private void AutoQuestActive()
	{
		// m_QuestDef.Value throws when no quest is stored, so AutoQuest must have stored one
		// first.
		SQuestProcess? QProcess = Global.DataMgr.GetQuestProcess(m_QuestDef.Value.ProcessId);
		if(QProcess == null)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(609));		//이 퀘스트는 완료시킬 수 없다
			return ;
		}
		// Checks run in order: process data exists, objective is not an NPC talk, field is set,
		// both coordinates are nonzero.
		if(QProcess.Value.SubjectType == (int)EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_NPCTALK)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(610));		//이 퀘스트는 NPC에게 완료시킬 수 있다
			return ;
		}
		if(QProcess.Value.FieldId == 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(609));		//이 퀘스트는 완료시킬 수 없다
			return ;
		}
		if(QProcess.Value.PosX == 0.0f || QProcess.Value.PosY == 0.0f)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(609));		//이 퀘스트는 완료시킬 수 없다	
			return ;
		}
		// A different field means travel first; otherwise the objective starts here.
		if(QProcess.Value.FieldId != Global.SceneMgr.CurrentFieldID)
		{
			MoveQuestField(QProcess);
		}
		else
		{
			QuestProcess();
		}
	}

	private void MoveQuestField(SQuestProcess? QProcess)
	{
		// Dungeon fields either request matching or open the dungeon entry UI. Normal fields
		// travel and then run QuestProcess.
		SFieldDEF? NFieldDef = Global.DataMgr.GetFieldDef(QProcess.Value.FieldId);
		if(NFieldDef == null)
			return ;
		
		if(NFieldDef.Value.Type == (int)EFIELD_TYPE.EFIELD_TYPE_INDUN)
		{
			// The dungeon definition is looked up by the field's id.
			SIndunDEF? NIndunDef = Global.DataMgr.GetIndunDef(NFieldDef.Value.Id);
			if(NIndunDef == null)
				return ;
			
			//기사단 던전이라면
			bool MatchingFlag = true;
			// A guild-attribute dungeon skips matching and opens the menu instead.
			if((NIndunDef.Value.Attrib & (int)EINDUN_ATTRIB.EINDUN_ATTRIB_GUILD) != 0)
			{
				MatchingFlag = false;
			}
			
			if(MatchingFlag)
			{
				Global.InDungeonMgr.ReqMatchingIndun(NIndunDef.Value.Id);		
				return ;
			}
			else
			{
			    {
                    CHeroMenuWindow winDynamic = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                    if (null != winDynamic)
                    {
                        winDynamic.SetActiveWindow(true);
                        winDynamic.OnShowDungeon();
                    }
                }

                CDungeonEnterWindow EnterWindow = 
					Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
				if(EnterWindow != null)
				{
					// The dungeon type picks the tab; any other type opens challenge mode.
					if(NIndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_NORMAL)
						EnterWindow.SetNormalTab();
					else if(NIndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_ELITE)
						EnterWindow.SetHardTab();
					else if(NIndunDef.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_CHAOS)
						EnterWindow.SetChaosTab();				
					else
						EnterWindow.SetChallengeMode();
				}
			}
		}
		else
		{
			if(Global.VipMgr.IsVip())
			{
				MoveToVip(QProcess.Value.FieldId, 0, QProcess.Value.PosX, QProcess.Value.PosY, (bool bMove) =>
				{
					if(bMove)QuestProcess();
				});
			}
			else
			{
				m_bQuestMapMove = true;
				MoveToField(QProcess.Value.FieldId, (bool bMove) =>
				{
					if(bMove)QuestProcess();
					m_bQuestMapMove = false;
				});				
			}
		}
	}

	public void QuestProcess()
	{
		SQuestProcess? QProcess = Global.DataMgr.GetQuestProcess(m_QuestDef.Value.ProcessId);
		if(QProcess == null)
			return ;

		// The quest's PosY is a ground z coordinate; height starts at 0.
		Vector3 Pos = new Vector3(QProcess.Value.PosX, 0, (float)QProcess.Value.PosY);
		if(QProcess.Value.SubjectType == (int)EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_KILLMONSTER)
		{
			// The point is jittered by up to one body radius on each axis. Radius 0.5 moves x and
			// z each by at most 0.5.
			float Radius = m_BaseObject.ObjectRadius();
			Pos.x += UnityEngine.Random.Range(-Radius, Radius);
			Pos.z += UnityEngine.Random.Range(-Radius, Radius);
			bool bAccpet = this.MoveToPosition(Pos, (bool bMove) =>
			{
			    if(bMove)
				{
					// On arrival, hunting starts after one frame. The auto-move flag is cleared
					// whether or not the walk succeeded.
					StartCoroutine("Co_AutoHunting", 0f);
				}
				m_BaseObject.ObjectState.IsAutoMove = false;
			});

			if(bAccpet)
			{
				m_BaseObject.ObjectState.IsAutoMove = true;
			}
			else if(m_BaseObject.TryMoveToPosition(Pos, CPathFinder._MOVEMENT_THRESHOLD) == false)
			{	
				StartCoroutine("Co_AutoHunting", 0.0f);
			}
		}
		else if(QProcess.Value.SubjectType == (int)EQUEST_SUBJECTTYPE.MOB_GROUP)
		{
			float Radius = m_BaseObject.ObjectRadius();
			Pos.x += UnityEngine.Random.Range(-Radius, Radius);
			Pos.z += UnityEngine.Random.Range(-Radius, Radius);
			bool bAccpet = this.MoveToPosition(Pos, (bool bMove) =>
			{
			    if(bMove)
				{
					StartCoroutine("Co_AutoHunting", 0f);
				}
				m_BaseObject.ObjectState.IsAutoMove = false;
			});
			
			if(bAccpet)
			{
				m_BaseObject.ObjectState.IsAutoMove = true;
			}
			else if(m_BaseObject.TryMoveToPosition(Pos, CPathFinder._MOVEMENT_THRESHOLD) == false)
			{	
				StartCoroutine("Co_AutoHunting", 0.0f);
			}
		}
		else if(QProcess.Value.SubjectType == (int)EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_NPCTALK)
		{
			this.MoveToPosition(Pos, (bool bMove) =>
			{
				m_BaseObject.ObjectState.IsAutoMove = false;
			});

			// The flag is set even when the path is refused; the callback clears it.
			m_BaseObject.ObjectState.IsAutoMove = true;
		}
		else if(QProcess.Value.SubjectType == (int)EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_FIND)
		{
			// Both coordinates must be zero to skip the move.
			if(QProcess.Value.PosX == 0)
				if(QProcess.Value.PosY == 0)
					return ;

			bool bAccpet = this.MoveToPosition(Pos, (bool bMove) =>
			{
				m_BaseObject.ObjectState.IsAutoMove = false;
			});

			if(bAccpet)
			{
				m_BaseObject.ObjectState.IsAutoMove = true;
			}			
		}
	}
	#endregion QUEST

	#region Move To Npc

	private void MoveToNpc(uint DefID, Action<bool> CallBack = null)
	{
		// A new approach cancels any pending wait for the hero to be able to move.
		if(m_MoveToNpcRoutine != null)
			StopCoroutine(m_MoveToNpcRoutine);
		SNpcDEF? Def = Global.DataMgr.GetNpcDef((ushort)DefID);
		if(Def == null)
			return ;
		
		Vector3 Pos;
		// Without a spawn entry in the current field, it returns without invoking CallBack.
		if(this.GetObjectRegenPos(EOBJECT_TYPE.OBJECT_NPC, DefID, out Pos) == false)
		{
			return ;
		}

		Vector3 Src = this.m_BaseObject.Unit.ModelTransform.position;

		m_MovetoNpcId = DefID;
		// Stored before the distance check so UpdateMoveToNpc can complete this approach later.
		m_MoveToNpcCallBack = CallBack;

		// With m_NpcDistance 3.5, an NPC 3 units away gets the talk request at once and
		// CallBack(true).
		if(UnityEngine.Vector3.Distance(Src, Pos) < this.m_NpcDistance)
		{
			CNpc Npc = Global.ObjectMgr.GetObjectByNpcDefId(DefID);
			// If the NPC object is not spawned, the stored callback stays pending for
			// UpdateMoveToNpc.
			if(Npc == null)
				return ;
			
			Global.NetworkMgr.ReqNpcTalk(Npc.GetId());
			if(null != m_MoveToNpcCallBack)
			{
				m_MoveToNpcCallBack(true);
				m_MoveToNpcCallBack = null;
			}
		}
		else
		{
			Pos.y = this.m_BaseObject.Unit.ModelTransform.position.y;
			// The destination is pulled in by the NPC's size plus the hero's radius.
			this.MovePosCalculation(Def.Value.Size + this.m_BaseObject.ObjectRadius(), ref Pos);

            // If the hero cannot move yet, Co_MoveToNpc polls and retries. The auto-move flag set
            // below lets that retry go ahead.
            if(Global.HERO.CheckStateMove() == false)
			{
				m_MoveToNpcRoutine = StartCoroutine(Co_MoveToNpc(DefID, CallBack));
			}
			else
			{			
				this.m_BaseObject.MoveToPosition(Pos, (bool bMove) =>
				{
					if(bMove)
					{
						CNpc Npc = Global.ObjectMgr.GetObjectByNpcDefId(DefID);
						if(Npc == null)
							return ;
						
						Global.NetworkMgr.ReqNpcTalk(Npc.GetId());

                        {
                            // Turns the hero to face the NPC after the talk request.
                            Vector3 vec = ((Npc.Unit.transform.position) - (m_BaseObject.Unit.transform.position));
                            vec.Normalize();
                            m_BaseObject.Unit.LookAt(vec);
                        }
					}
					
                    this.m_BaseObject.ObjectState.IsAutoMove = false;
					if(null != m_MoveToNpcCallBack)
					{
						// The callback is read from the field when the walk ends, so a later
						// MoveToNpc that replaced it gets this result.
						m_MoveToNpcCallBack(bMove);
						m_MoveToNpcCallBack = null;
					}					
				});
			}

			this.m_BaseObject.ObjectState.IsAutoMove = true;
		}
	}

	private IEnumerator Co_MoveToNpc(uint DefID, Action<bool> CallBack = null)
	{
		while(Global.HERO.CheckStateMove() == false)
		{
			yield return null;
		}

		// Clearing IsAutoMove while waiting cancels the retry.
		if(m_BaseObject.ObjectState.IsAutoMove == true)
			MoveToNpc(DefID, CallBack);
	}

	public void UpdateMoveToNpc(uint NpcId)
	{
		// Completes the approach only for the NPC that was targeted: callback(true), flag cleared,
		// path callback detached.
		if(this.m_MovetoNpcId == NpcId)
		{
			if(null != m_MoveToNpcCallBack)
			{
				m_MoveToNpcCallBack(true);
			}
			m_MoveToNpcCallBack = null;
			this.m_BaseObject.ObjectState.IsAutoMove = false;
			m_BaseObject.Unit.AttachPathFinderMoveCallBack(null);
		}
	}
	#endregion

	#region MoveToMonster
	private bool MoveToMonster(uint DefID, Action MoveEndCall)
	{
		// Returns false when the definition or spawn point is missing. MoveEndCall runs at once
		// when near, or only after a successful walk.
		SMonsterDEF? Def = Global.DataMgr.GetMonsterDef((ushort)DefID);
		if(Def == null)
			return false;
		Vector3 Pos;
		if(this.GetObjectRegenPos(EOBJECT_TYPE.OBJECT_MONSTER, DefID, out Pos) == false)
		{
			return false;
		}
		
		Vector3 Src = this.m_BaseObject.Unit.ModelTransform.position;
		if(UnityEngine.Vector3.Distance(Src, Pos) < this.m_NpcDistance)
		{
			MoveEndCall();
		}
		else
		{
			Pos.y = this.m_BaseObject.Unit.ModelTransform.position.y;
			this.MovePosCalculation(Def.Value.Size + m_BaseObject.ObjectRadius(), ref Pos);
			this.m_BaseObject.MoveToPosition(Pos, (bool bMove) =>
			{
				if(bMove)
				{
					MoveEndCall();
				}
                this.m_BaseObject.ObjectState.IsAutoMove = false;
			});
			
			this.m_BaseObject.ObjectState.IsAutoMove = true;
		}
		return true;
	}

	private bool GetObjectRegenPos(EOBJECT_TYPE Type, uint DefID, out Vector3 Pos)
	{
		// Linear scan of every spawn entry for the first one in the current field with the given
		// type and id. Height is left at 0.
		foreach(List<SRegenDataDEF> List in Global.DataMgr.GetRegenDataDef().dic.Values)
		{
			foreach(SRegenDataDEF Data in List)
			{
				if(Data.RegenFieldId == Global.SceneMgr.CurrentFieldID && Data.ObjectType == (ushort)Type && Data.ObjectId == DefID)
				{
					Pos = new Vector3(Data.PosX, 0, Data.PosZ);
					return true;
				}
			}
		}
		Pos = Vector3.zero;
		return false;
	}
	#endregion MoveToMonster

	#region AutoQuest

	public void AutoHuntingDelay(float DelayTime)
	{
		StartCoroutine("Co_AutoHunting", DelayTime);
	}

	private IEnumerator Co_AutoHunting(float DelayTime)
	{
		// A delay of 0 still waits one frame before hunting starts.
		if(DelayTime != 0)
		{
			yield return new WaitForSeconds(DelayTime);
		}
		else
		{
			yield return null;
		}

		this.AutoHunting();
	}

	private IEnumerator Co_AutoQuestWait()
	{
		// Polls every frame until the attack ends, then replays the stored quest.
		while(IsAttack())
		{
			yield return null;
		}

		if(this.m_bAutoQuestWait)
		{
			this.m_bAutoQuestWait = false;
			this.AutoQuest(m_QuestDef, m_State);
		}
	}
	#endregion

	#region Move Function

	private void MovePosCalculation(float Radius, ref Vector3 MovePos)
	{
		// Shrinks Radius by the height gap. Radius 2 with a gap of 0.5 leaves 1.5.
		Vector3 ObjectPos = this.m_BaseObject.Unit.ModelTransform.position;
		Radius -= Mathf.Abs(MovePos[1] - ObjectPos[1]);

		SCircle2 CircleR = new SCircle2(MovePos[0], MovePos[2], Radius);
		Vector2 RandPos;
		RandPos.x = ObjectPos[0];
		RandPos.y = ObjectPos[2];
		// A random point near the hero, on the ground plane, is used as the probe origin.
		RandPos = this.m_BaseObject.GetRandPos(RandPos);
		Vector3 Result = ObjectPos;
		Result.x = RandPos.x;
		Result.z = RandPos.y;
		//거리가 오브젝트와 타켓의 거리보다 멀때
		float Dist0 = UnityEngine.Vector3.Distance(ObjectPos, MovePos);
		float Dist1 = UnityEngine.Vector3.Distance(Result, MovePos);
		// If the random point is farther from the target than the hero is, the circle shrinks by
		// the excess. Distances 10 and 11 with radius 1.5 leave 0.5.
		if(Dist1 > Dist0)
		{
			CircleR.SetRadius(Radius - (Dist1 - Dist0));
		}
		// Only x and z change, and only when the probe meets the circle; otherwise MovePos stays
		// as given.
		if(CircleR.Intersection(RandPos, CPathFinder._MOVEMENT_THRESHOLD, ref RandPos))
		{
			MovePos[0] = RandPos[0];
			MovePos[2] = RandPos[1];
		}
		// Runs whether or not MovePos changed.
		this.m_BaseObject.SetRandPos();
	}

    public void MoveToNPC(uint NpcID, ushort MoveFieldID)
    {
        // Same routing as SetQuestMoveNpc but without the quest map-move flag; the NPC id is
        // narrowed to ushort for VIP.
        if (Global.VipMgr.IsVip() == true)
        {
            MoveToVip(MoveFieldID, (ushort)NpcID, 0f, 0f, (bool bMove) => 
            {
                if (bMove) 
                    MoveToNpc(NpcID);
            });
        }
        else
        {
            if (MoveFieldID != Global.SceneMgr.CurrentFieldID)
            {
                MoveToField(MoveFieldID, (bool bMove) =>
                {
                    if (bMove)
                        MoveToNpc(NpcID);
                });
            }
            else
            {
                MoveToNpc(NpcID);
            }
        }
	}
	
	#endregion
	#region MoveToField
	public void MoveToField(ushort MoveFieldID, Action<bool> CallBack)
	{
		ushort CurrentFieldID = Global.SceneMgr.CurrentFieldID;
		// Being already in the field, or having no path, returns without invoking CallBack.
		if(CurrentFieldID == MoveFieldID)
		{
			return ;
		}

		m_MoveToFieldInfo = Global.FieldMgr.ShortestPathBetween(CurrentFieldID, MoveFieldID);
		if(m_MoveToFieldInfo == null)
		{
			return ;
		}

		m_bMoveToField = true;
		m_MoveFieldID = MoveFieldID;
		m_MoveToFieldCallBack = CallBack;
		m_MoveToFieldStep = 0;
		// Uses the first hop and leaves the step at 1. Later hops come from UpdateMoveToField.
		ushort NpcId = m_MoveToFieldInfo[m_MoveToFieldStep++].NpcId;

		MoveToNpc(NpcId, (bool bMove) =>
		{
			// Only a failed approach reports here. Success is reported by UpdateMoveToField once
			// the current field equals the destination.
			if(!bMove)
			{
				if(null != m_MoveToFieldCallBack)
				{
					m_MoveToFieldCallBack(false);
					m_MoveToFieldCallBack = null;
				}
				m_bMoveToField = false;
			}
		});
	}
	private void UpdateMoveToField()
	{
		// Each call either finishes travel or starts one more hop. A 3-entry path uses hop 0 in
		// MoveToField, then 1 and 2 here, and the next call fails unless the field has changed.
		if(!m_bMoveToField)
		{
			return ;
		}

		ushort CurrentFieldID = Global.SceneMgr.CurrentFieldID;
		// Arrival reports success and clears all travel state.
		if(CurrentFieldID == m_MoveFieldID)
		{
			m_bMoveToField = false;
			m_MoveFieldID = 0;
			m_MoveToFieldInfo = null;
			m_BaseObject.ObjectState.IsAutoMove = false;

			if(null != m_MoveToFieldCallBack)
			{
				m_MoveToFieldCallBack(true);
				m_MoveToFieldCallBack = null;
			}

			return ;
		}

		if(m_MoveToFieldInfo == null)
		{
			m_bMoveToField = false;
			m_MoveFieldID = 0;
			m_MoveToFieldInfo = null;
            m_BaseObject.ObjectState.IsAutoMove = false;

			if(null != m_MoveToFieldCallBack)
			{
				m_MoveToFieldCallBack(false);
				m_MoveToFieldCallBack = null;
			}

			return ;			
		}

		// Running out of hops before arriving reports failure.
		if(m_MoveToFieldStep >= m_MoveToFieldInfo.Count)
		{
			m_bMoveToField = false;
			m_MoveFieldID = 0;
			m_MoveToFieldInfo = null;
			m_BaseObject.ObjectState.IsAutoMove = false;

			if(null != m_MoveToFieldCallBack)
			{
				m_MoveToFieldCallBack(false);
				m_MoveToFieldCallBack = null;
			}

			return ;		
		}

		ushort NpcId = m_MoveToFieldInfo[m_MoveToFieldStep++].NpcId;
		// Detaches the previous hop's path callback before starting the next approach.
		m_BaseObject.Unit.AttachPathFinderMoveCallBack(null);
		MoveToNpc(NpcId, (bool bMove) =>
		{
			if(!bMove)
			{
				if(null != m_MoveToFieldCallBack)
				{
					m_MoveToFieldCallBack(false);
					m_MoveToFieldCallBack = null;
				}
				m_bMoveToField = false;
			}
		});
	}
	#endregion MoveToField
	private bool MoveToPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
	{
		// Adjusts the point by the hero's radius and returns whether pathing accepted it.
		MovePosCalculation(m_BaseObject.ObjectRadius(), ref MovePos);
		return m_BaseObject.MoveToPosition(MovePos, MoveToPositionCallBack);
	}

	#region MoveToVip
	public void MoveToVip(ushort MoveFieldID, ushort MoveNpcId, float PosX, float PosY, Action<bool> CallBack = null)
	{
		// Non-VIP calls and calls made while a request is outstanding return without invoking
		// CallBack.
		if(!Global.VipMgr.IsVip())
		{
			return ;
		}

		if(m_bMoveToVipLock)
		{
			return ;
		}
		if(MoveFieldID == Global.SceneMgr.CurrentFieldID)
		{
			if(null != CallBack)
			{
				CallBack(true);
			}
			return ;
		}
		m_bMoveToVip = true;
		m_bMoveToVipLock = true;
		m_MoveToVipCallBack = CallBack;
		// Shows the waiting window and sends the request; UpdateMoveToVip finishes the move.
		Global.WindowMgr.WaitingWindow.Play(false, true);
		Global.NetworkMgr.ReqMoveWorldMap(MoveFieldID);
	}

	public void UpdateMoveToVip(ushort MoveNpcId)
	{
		// The lock is released on every call, even with nothing pending.
		m_bMoveToVipLock = false;		
		if(!m_bMoveToVip)
		{
			return ;
		}

		m_bMoveToVip = false;
		StopCoroutine("Co_UpdateMoveToVip");
		// Restarts the delayed callback so only the newest pending move is reported. MoveNpcId is
		// not read.
		StartCoroutine("Co_UpdateMoveToVip");
	}

	private IEnumerator Co_UpdateMoveToVip()
	{
		// Waits 0.3 s before reporting success once.
		yield return new WaitForSeconds(0.3f);
		if(null != m_MoveToVipCallBack)
		{
			m_MoveToVipCallBack(true);
			m_MoveToVipCallBack = null;
		}
	}
	#endregion
	#region temp

	private bool IsAttack()
	{
		// Attacking means the state flag, or for the hero, a skill delay queried with argument 0.
		if(this.m_BaseObject.ObjectState.IsAttack)
		{
			return true;
		}
		if(this.m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
		{
			return Global.HERO.IsSkillDelay(0);
		}

		return false;
	}
	
	/// <summary>
	/// Returns the range of the next skill the rotation could afford, without firing it or moving
	/// the slot index. It falls back to 5 while attacking, following, with no list, or when no slot
	/// fits, and is used as the stand-off distance.
	/// </summary>
	private float CalcNextSkill()
	{
		//공격 딜레이이거나 따라가기 중에는 적용되지 않음
		if(this.IsAttack())
		{ 
			return 5f; 
		}
		if(this.m_BaseObject.ObjectState.IsAttackFollow)
		{
			return 5f; 
		}
		
		Dictionary<EQUICK_SLOT, SQuickSlotSkill> skillList = Global.SlotMgr.GetQuickSkillSLotList();
		if(skillList == null)
			return 5f;
		
		bool bFindSkill = false;
		int iSafeMessage = 0;
		
		int iIndex = this.m_ExecuteSkillSlotIndex;
		while(!bFindSkill)
		{
			if(iIndex < 4)
				++iIndex;
			else
				iIndex = 0;
			
			// Same six-try bound as ExecuteSkillProcess.
			if(iSafeMessage > 4)
				bFindSkill = true;
			
			EQUICK_SLOT eSlot = (EQUICK_SLOT)iIndex;
			if(skillList.ContainsKey(eSlot) == true)
			{
				SQuickSlotSkill slotData = skillList[eSlot];
				if(slotData.m_Skill != null)
				{	
					if(slotData.m_Skill.m_SkillDef.Value.Mp <= Global.HERO.ObjectStatus.m_MP)
					{
						SSkillDEF? skillDef = Global.DataMgr.GetSkillDef(slotData.m_Skill.m_SkillId);
						if(skillDef != null)
						{
							return skillDef.Value.Range;
						}
					}
				}
			}
			
			++iSafeMessage;
		}
		
		return 5;
	}
	#endregion	
	
	#region QuestPos관리
	private IEnumerator UpdateQuestPos()
	{
		// Calls UpdateQuestPos once a frame from the next frame on, and ends when it returns
		// false.
		while(true)
		{
			yield return null;
			
			if(false == Global.QuestMgr.UpdateQuestPos())
			{
				yield break;
			}
		}
		
	}
	
	public void SetUpdateQuestPos(bool bActive)
	{
		// Stops first, so turning it on again restarts the loop from the beginning.
		this.StopCoroutine("UpdateQuestPos");
		if(bActive)
			this.StartCoroutine("UpdateQuestPos");
	}
	
	#endregion
}
