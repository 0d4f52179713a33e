/*
 * Drives the player's own character: it sets itself up as the global hero, builds its per-model
 * components once the model has loaded, equips items, and every frame turns input into targeting,
 * movement and follow behaviour. Update runs a fixed order: ClickTarget, then TargetUpdate, then
 * Move for manual control, then FollowTargetUpdate. Move shares a set of press flags, a move-delay
 * timestamp and a reserved skill id (m_SkillId) with the movement, targeting and skill-check
 * methods. Successful moves and stops are reported through Global.NetworkMgr, so server and client
 * agree on position. Collider triggers start NPC talks, item pickups and quest progress, and a
 * dictionary of pets is kept in step with the hero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CHero : CCharacter
{
    /// <summary>
    /// Minimum number of seconds between input-driven move attempts in Move() and between follow
    /// re-checks in FollowTargetUpdate.
    /// </summary>
    public const float MOVE_DELAY = 0.25f;
    /// <summary>
    /// Lower bound for the random pause, in seconds, before Move() re-checks an auto-move path; the
    /// upper bound is MAX_AUTOMOVE_DELAY.
    /// </summary>
    public const float MIN_AUTOMOVE_DELAY = 0.75f;
    public const float MAX_AUTOMOVE_DELAY = 1.45f;

    /// <summary>
    /// Scales the hero's own radius when FollowTarget computes the stop radius around the followed
    /// object.
    /// </summary>
    public const float FOLLOW_RADIUS_RANGE = 0.9f;

    /// <summary>
    /// Reused buffer: it holds a mouse-picked point, then either that point as a destination or, in
    /// the hold-drag branch of Move(), its XZ offset from the current position.
    /// </summary>
    Vector3 m_MovePos;
    /// <summary>
    /// Last normalized direction used by a directional Move; a new direction within 1 degree of it
    /// does not cause a re-path while a path is already active.
    /// </summary>
    Vector3 m_Direction;
    
    /// <summary>
    /// Set on a left press that is not over UI and cleared on button release or MoveStop, so it
    /// stays true while the button is held.
    /// </summary>
    bool m_bTryMove = false;   //마우스 대기
    /// <summary>
    /// Set after a successful directional move. When the button is released, Move() turns it into
    /// exactly one MoveStop call and clears it.
    /// </summary>
    bool m_bTryMoveStop = false;
    /// <summary>
    /// One-shot flag set on the press. The next allowed Move tick consumes it to send a single move
    /// to the clicked point.
    /// </summary>
    bool m_bMove = false;      //무우스 탭 무브.

    /// <summary>
    /// Timestamp that gates Move(): input is processed only when more than MOVE_DELAY seconds have
    /// passed since this value.
    /// </summary>
    float m_MoveDelayTime = 0f;
    /// <summary>
    /// Countdown in seconds before the next auto-move line-of-sight check.
    /// </summary>
    float m_AutoMoveDelayTime = 0f;

    CEffect m_TargetEffect;
    /// <summary>
    /// Absolute deadline in CSyncTimer SystemTime units; IsSkillDelay reports true while SystemTime
    /// is below it.
    /// </summary>
    uint m_SkillDelayTime;
    /// <summary>
    /// Zero means nothing is reserved. Any successful move, stop or target change clears it, and
    /// Move() retries a non-zero id after its movement handling.
    /// </summary>
    ushort m_SkillId;            //스킬사용 예약.
    /// <summary>
    /// Keyed by each pet's object id; AddPet ignores an id that is already present.
    /// </summary>
    public Dictionary<uint, CPet> m_PetList = new Dictionary<uint, CPet>();
    CCurrencyManager m_CurrencyManager = new CCurrencyManager();

    CBaseObject m_FollowTarget;
    /// <summary>
    /// True while a follow is running; FollowTargetUpdate re-evaluates the follow only while this
    /// is set.
    /// </summary>
    bool m_bFollowTarget = false;
    /// <summary>
    /// Marks a follow started by clicking an NPC, so joystick or mouse movement in Move() cancels
    /// it.
    /// </summary>
    bool m_bNpcFollowTarget = false;
    /// <summary>
    /// Time of the last follow evaluation, compared against MOVE_DELAY in FollowTargetUpdate.
    /// </summary>
    float m_FollowTime;

    /// <summary>
    /// Target that RecoveryFixedTarget re-selects if it is still alive. SetTarget(null) drops it
    /// only when there is already no current target.
    /// </summary>
    CBaseObject m_FixedTarget;

    CAutoManager m_AutoManager;
    /// <summary>
    /// When true, Move() returns false at once, so neither input moves nor the auto-move re-check
    /// run.
    /// </summary>
    bool m_bInputMoveStop;  

    /// <summary>
    /// Deadline used by CheckStateMove while the attack state persists; zero means no deadline is
    /// armed.
    /// </summary>
    float m_fInfinityAttackDelayTime;

    public CCurrencyManager Money
    {
        get { return m_CurrencyManager; }
    }

    public CAutoManager AutoManager
    {
        get
        {
            return m_AutoManager;
        }
    }


    public CHero()
        : base()
    {
    }

    public bool InputMoveStop
    {
        get
        {
            return m_bInputMoveStop;
        }
        set
        {
            m_bInputMoveStop = value;
        }
    }

    /// <summary>
    /// Writes this object back into ModelData, copies id and name, fixes the type to hero and
    /// publishes itself as Global.HERO. It also resets all move and skill reservation state and
    /// caches the two trigger layer indices that OnTriggerEnter compares against.
    /// </summary>
    public override void Init(ref CreateModelData ModelData)
    {
        ModelData.m_BaseObject = this;
        m_ObjectIdentity.m_Id = ModelData.m_Id;
        m_ObjectIdentity.m_Name = ModelData.m_Name;
        m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_HERO;
        // Several methods below (CalcLoadModelCnt, EquipItems, ItemEquip, Move) read Global.HERO
        // rather than this, so this assignment must come before they run.
        Global.HERO = this;

        // Starting the gate at the current time means the first input move can only happen after
        // MOVE_DELAY seconds.
        m_MoveDelayTime = Time.time;

        m_bMove = false;
        m_bTryMove = false;
        m_bTryMoveStop = false;
        m_SkillId = 0;

        m_TransformMgr = new CTransformManager(this);

        m_EquipItemInfo = new CEquipItemInfo();

        // Layer names are resolved to integers once here, so each trigger callback only compares
        // integers.
        LayerDropBox = LayerMask.NameToLayer(ELayerName.DropBox.ToString());
        LayerQuestPlace = LayerMask.NameToLayer(ELayerName.QuestPlace.ToString());
    }

    /// <summary>
    /// Tears down in dependency order: influences and skill data, the CAutoManager component, the
    /// target ring, the follow state, then the transform. TransformMgr is nulled only after
    /// UnTransform has used it. Pets are removed together with their world objects, and Global.HERO
    /// is cleared last.
    /// </summary>
    public override void ModelDestroy()
    {
        Global.InfluenceMgr.ClearInfluence(this);
        if(m_SkillAction != null)
        {
            m_SkillAction.ClearData();
        }
        
        if (m_AutoManager != null)
        {
            MonoBehaviour.Destroy(m_AutoManager);
            m_AutoManager = null;
        }

        if (m_TargetEffect != null)
        {
            m_TargetEffect.EffectEnd(false);
            m_TargetEffect = null;
        }

        FollowTargetClear();

        // UnTransform has to run here, while TransformMgr is still set, because the next line
        // drops the reference.
        if (ObjectState.IsTransform)
        {
            TransformMgr.UnTransform();
        }
        m_TransformMgr = null;

        RemoveAllPet(true);

        Global.HERO = null;
    }

    /// <summary>
    /// Runs once the unit model exists. It sets the name and a team icon (PvP takes precedence over
    /// party), sets name height and shadow, then gets or adds the CSkillAction and CAutoManager
    /// components so a reload reuses existing ones, and initializes both with this hero. After that
    /// it equips items and the wing, reapplies an active transform and creates the shared mouse
    /// marker.
    /// </summary>
    public override void CreateModelComplete()
    {
        SetName(m_ObjectIdentity.m_Name, true);

        if (Global.PvpMgr.IsPvp)
        {
            Global.PvpMgr.SetPvpTeamIcon(this, true);
        }
        else if (Global.PartyMgr.IsParty)
        {
            Global.PartyMgr.SetPartyIcon(this, true);
        }
        Unit.SetNameHeight(0.5f);

        Unit.SetShadow(true);

        UpdateObjectInfo();

        // Get-or-add: GetComponent returns an existing component left on the unit's GameObject;
        // AddComponent runs only when none is found.
        SkillAct = Unit.gameObject.GetComponent<CSkillAction>();
        if (SkillAct == null)
        {
            SkillAct = Unit.gameObject.AddComponent<CSkillAction>();
        }
        if (SkillAct != null)
        {
            SkillAct.Init(this);
        }

        m_AutoManager = Unit.gameObject.GetComponent<CAutoManager>();
        if (m_AutoManager == null)
        {
            m_AutoManager = Unit.gameObject.AddComponent<CAutoManager>();
        }
        if (m_AutoManager != null)
        {
            m_AutoManager.Init(this);
        }

        ObjectInfluence.Init();

        EquipItems();
       
        EquipWing();

        //변신처음 시작했을때 장착실행 해준다.
        if (ObjectInfo.m_TransformId != 0)
        {
            // A TransformId of 0 means no transform. The lookup passes the level truncated to a
            // byte, and the transform is applied only if a definition exists.
            STransformDEF? TranformDef = Global.DataMgr.GetTransformDef(ObjectInfo.m_TransformId, (byte)ObjectInfo.m_TransformLev);
            if (TranformDef != null)
            {
                TransformMgr.SetTransform(TranformDef);
            }
        }

        InitMouseTarget();

    }

    /// <summary>
    /// Counts the equipment models still to load. For each i from 21 down to 16 it looks at slot i
    /// and, only if that slot has no model, at slot i-16. So each pair adds at most 1 and the total
    /// is at most 6. Example: i=18 counts slot 18 if it has a model, otherwise slot 2.
    /// </summary>
    public override void CalcLoadModelCnt()
    {
        //RightHand, LeftHand, Helmet 순서로 짜름
        for (int i = 21; i >= 16; --i)
        {
            // Skipping i=16 skips both slot 16 and its paired slot 0 while the helmet is hidden.
            if (i == 16 && Global.HERO.ObjectState.IsHideHelmet)
            {
                continue;
            }

            CItem item = Global.ItemMgr.FindItem((ushort)i);
            if (item != null)
            {
                if (item.ItemDef.Value.ModelId != 0)
                {
                    Unit.LoadModelCnt += 1;
                    continue;
                }
            }

            ushort equipPart = (ushort)(i - 16);
            item = Global.ItemMgr.FindItem(equipPart);
            if (item != null)
            {
                if (item.ItemDef.Value.ModelId != 0)
                {
                    Unit.LoadModelCnt += 1;
                }
            }
        } 
    }

    /// <summary>
    /// Walks every slot index from 31 down to 0 and equips whatever item the item manager holds
    /// there, passing its enhance level and definition.
    /// </summary>
    public override void EquipItems()
    {
        //RightHand, LeftHand, Helmet 순서로 짜름
        for (int i = 31; i >= 0; --i)
        {
            switch ((EITEM_EQUIP)i)
            {
                case EITEM_EQUIP.ITEM_EQUIP_HEAD:
                case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
                    {
                        // A continue inside a C# switch applies to the enclosing for loop, so
                        // hidden head slots are skipped entirely; the break below only leaves the
                        // switch.
                        if (Global.HERO.ObjectState.IsHideHelmet)
                        {
                            continue;
                        }
                    }
                    break;
            }

            CItem item = Global.ItemMgr.FindItem((ushort)i);
            if (item != null)
            {
                Global.ItemMgr.EquipItem(this, item.GetEnhanced(), item.ItemDef);
            }
        }
    }

    public override void EquipWing()
    {
        if (Wing != null)
        {
            Wing.SetEquip(true, true);
        }
    }

    /// <summary>
    /// Removes the slot's old model first, then records the new item in m_EquipItemInfo before any
    /// early return. The model itself is built only when the part is not a hidden helmet, maps to a
    /// real part, the unit has finished loading and CheckItemNormal passes. Because the record is
    /// stored up front, ItemEquipLoadModel can rebuild the model from it.
    /// </summary>
    public override void ItemEquip(EITEM_EQUIP Type, bool bBasePartsActive, bool bAsync, bool bVisbile, byte Enhance, SItemDEF? ItemDef)
    {
        ECHAR_PARTS ItemPartsType = Global.ItemMgr.GetCharParts(Type);
        ItemRemoveProcess(Type);

        m_EquipItemInfo.SetItem(Type, Enhance, ItemDef, bBasePartsActive);

        switch (ItemPartsType)
        {
            case ECHAR_PARTS.hair:  //투구면
                {
                    if (Global.HERO.ObjectState.IsHideHelmet)
                    {
                        return;
                    }
                }
                break;
        }

        if (ItemPartsType == ECHAR_PARTS.NONE)
        {
            return;
        }

        // While the unit model is still loading, only the record written above is kept;
        // ItemEquipLoadModel can replay it later from m_EquipItemInfo.
        if (m_UnitControl != null && !m_UnitControl.LoadModelComplete)
        {
            return;
        }

        if (!CheckItemNormal(Type))
        {
            return;
        }

        CheckItemCostume(Type, true, bAsync, bVisbile);

        ItemEquipProcess(Type, ItemDef, ItemPartsType, bBasePartsActive, bAsync, bVisbile, Enhance);
    }

    /// <summary>
    /// Rebuilds a slot's model entirely from the stored record, always synchronously and visible.
    /// </summary>
    public override void ItemEquipLoadModel(EITEM_EQUIP Type)
    {
        ECHAR_PARTS ItemPartsType = Global.ItemMgr.GetCharParts(Type);
        ItemEquipProcess(Type, m_EquipItemInfo[Type].Def, ItemPartsType, m_EquipItemInfo[Type].bBasePartsActive, false, true, m_EquipItemInfo[Type].Enhance);
    }
   

    /// <summary>
    /// Removes the slot's part model. When transformed, it then restores the base part's active
    /// state from the transform's parts info, so the transformed look decides whether the base part
    /// shows.
    /// </summary>
    public override void ItemRemoveEquipModel(EITEM_EQUIP Type)
    {
        RemovePartsProcess(EquipItemInfo[Type].Def.Value.ModelId, ref EquipItemInfo[Type].PartsInfo);

        if (TransformMgr != null && ObjectState.IsTransform)
        {
            ECHAR_PARTS ItemPartsType = Global.ItemMgr.GetCharParts(Type);
            if (TransformMgr[ItemPartsType] != null)
            {
                Unit.SetBasePartsActive(ItemPartsType, TransformMgr[ItemPartsType].PartsInfo.m_bBasePartsActive);
            }
        }
    }

    /// <summary>
    /// The order matters. A click consumed by ClickTarget returns before Move, so the same mouse
    /// press cannot also start a walk. Auto hunting skips both click targeting and manual movement.
    /// FollowTargetUpdate runs last, and its result does not change anything further in this
    /// method.
    /// </summary>
    public override void Update()
    {
        // In the selection scene the character rotates under the cursor, so input handling is
        // skipped to avoid clicks selecting it.
        if (Application.loadedLevelName == EMAP.Select.ToString())
        {
            //SelectLevel 캐릭터 회전시 클릭되어 타겟이 잡힘. 문제 방지
            return;
        }

        if (Global.InputMgr.IsInputStop)
        {
            return;
        }

        // Entering an arena while not auto hunting switches auto hunting on and skips the rest of
        // this frame.
        if (Global.ArenaMgr.IsArenaStart && !ObjectState.IsAutoHunting)
        {
            AutoManager.AutoHunting();
            return;
        }

        if (!ObjectState.IsAutoHunting)
        {
            if (ClickTarget())
            {
                return;
            }
        }     

        TargetUpdate();

        if (!ObjectState.IsAutoHunting)
        {
            Move();
        }
        if (FollowTargetUpdate())
        {
            return;
        }
    }

    /// <summary>
    /// Returns false while the hero is dead, move-stopped, attacking (unless stunned), changing
    /// map, already in a unit move state or under skill delay. The attack branch carries a
    /// watchdog: the first call while attacking arms a deadline 4 seconds ahead, and a call after
    /// that deadline clears IsAttack. Example: the attack starts at t=10, so the deadline is 14; a
    /// call at t=14.1 clears IsAttack but still returns false, and the next call can pass.
    /// </summary>
    public bool CheckStateMove()
    {
        if (ObjectState.IsDie)
        {
            return false;
        }

        if (ObjectState.IsMoveStop)
        {
            return false;
        }

        if (ObjectState.IsAttack && !ObjectState.IsStun)
        {
            if(m_fInfinityAttackDelayTime == 0f)
            {
                m_fInfinityAttackDelayTime = Time.time + 4.0f;
            }
            else
            {
                if(m_fInfinityAttackDelayTime < Time.time)
                {
                    Debug.LogWarning("[=====================Check SkillSystem=====================]");
                    ObjectState.IsAttack = false;
                }
            }
            
            return false;
        }
        // Reaching this point means no blocking attack, so the watchdog is disarmed for the next
        // attack.
        m_fInfinityAttackDelayTime = 0f;

        if (ObjectState.IsMapchange)
        {
            return false;
        }

        if (Unit.IsMoveState())
        {
            return false;
        }

        // Passing the current reservation means the store inside IsSkillDelay leaves m_SkillId
        // unchanged.
        if (IsSkillDelay(m_SkillId))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false when the hero is dead, attacking, attack-stopped or under delay. In the busy
    /// cases, outside auto hunting, it stores SkillId so Move() can fire it through ExecuteSkill
    /// once movement checks pass.
    /// </summary>
    public bool CheckStateSkill(ushort SkillId)
    {
        if (ObjectState.IsDie)
        {
            return false;
        }

        if (ObjectState.IsAttack)
        {
            if (!ObjectState.IsAutoHunting)
            {
                m_SkillId = SkillId;
            }
            return false;
        }

        if (ObjectState.IsAttackStop)
        {
            if (!ObjectState.IsAutoHunting)
            {
                m_SkillId = SkillId;
            }
            return false;
        }

        if (IsSkillDelay(SkillId))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// With Distance &gt; 0, X/Y/Z is a direction and the goal is the current position plus the
    /// normalized direction times Distance. Example: (3,0,4) with 128 gives the offset
    /// (76.8,0,102.4). If the pathfinder is idle it does a path move. While a path is active it
    /// re-paths by line of sight, and only when the direction turned at least 1 degree. With
    /// Distance ≤ 0, X/Y/Z is an absolute point, used only if farther than ObjectRadius. Every
    /// failure resets m_MoveDelayTime to now.
    /// </summary>
    public bool Move(float X, float Y, float Z, float Distance)
    {
        Vector3 CurrentPos = m_UnitControl.GetPathFinderPos();

        if (Distance > 0f)
        {
            Vector3 TargetPos = m_UnitControl.GetPathFinderMovePos();
            Vector3 TargetDirection;

            TargetDirection.x = X;
            TargetDirection.y = Y;
            TargetDirection.z = Z;

            // A destination within the movement threshold of the current position means no path is
            // active.
            if (Vector3.Distance(TargetPos, CurrentPos) < Navigation.CPathFinder._MOVEMENT_THRESHOLD)
            {
                m_Direction = Vector3.Normalize(TargetDirection);
                m_MovePos = CurrentPos + m_Direction * Distance;
                if (MoveToPosition(m_MovePos, null))
                {
                    m_bTryMoveStop = true;
                    m_SkillId = 0;

                    return true;
                }
            }
            else if (Mathf.Abs(Vector3.Angle(TargetDirection, m_Direction)) >= 1.0f)
            {
                if (Vector3.Distance(TargetPos, CurrentPos) > Navigation.CPathFinder._MOVEMENT_THRESHOLD)
                {
                    m_Direction = Vector3.Normalize(TargetDirection);
                    m_MovePos = CurrentPos + m_Direction * Distance;
                    if (MoveToLineofSightPosition(m_MovePos, null))
                    {
                        m_bTryMoveStop = true;
                        m_SkillId = 0;

                        return true;
                    }
                }
            }
        }
        else
        {
            Vector3 TargetPos;

            TargetPos.x = X;
            TargetPos.y = Y;
            TargetPos.z = Z;

            if (Vector3.Distance(TargetPos, CurrentPos) > ObjectRadius())
            {
                m_MovePos = TargetPos;
                if (MoveToPosition(m_MovePos, null))
                {
                    // A point move leaves m_bTryMoveStop false, so releasing the button does not
                    // stop the walk.
                    m_bTryMoveStop = false;
                    m_SkillId = 0;
                    // Pushes the gate forward. Example: gate 10.25 plus 0.25 gives 10.5, so Move()
                    // waits until the time exceeds 10.75.
                    m_MoveDelayTime += MOVE_DELAY;

                    if(MouseTarget != null)
                    {
                        // The marker is placed at the pathfinder's resolved destination, which can
                        // differ from the picked point.
                        MouseTarget.SetPos(Unit.GetPathFinderMovePos());
                    }

                    return true;
                }
            }
        }

        // A failed attempt restarts the gate, so the next try waits the full MOVE_DELAY.
        m_MoveDelayTime = Time.time;
        return false;
    }

    /// <summary>
    /// The vector's y becomes world z, and world height is passed as 0.
    /// </summary>
    public bool Move(Vector2 MovePos, float Distance)
    {
        return Move(MovePos.x, 0f, MovePos.y, Distance);
    }

    /// <summary>
    /// The vector's y is dropped; only x and z are used.
    /// </summary>
    public bool Move(Vector3 MovePos, float Distance)
    {
        return Move(MovePos.x, 0f, MovePos.z, Distance);
    }

    /// <summary>
    /// Per-frame input handler, gated by MOVE_DELAY. The joystick has priority. Otherwise a press
    /// sends one move to the picked point through m_bMove, holding steers with a 128-unit
    /// direction, and releasing after steering stops. A reserved skill is retried after that.
    /// Presses are recorded only after the gated block, so they act on the next allowed tick. The
    /// method returns true while the joystick is active or any press flag is set, and also when an
    /// auto-move re-path was sent.
    /// </summary>
    public bool Move()
    {
        if (m_bInputMoveStop)
        {
            return false;
        }

        float Delay = Time.time;
        if (Delay - m_MoveDelayTime > MOVE_DELAY)
        {
            if (CheckStateMove())
            {
                // Joystick input cancels an NPC follow but, unlike the mouse branches, does not
                // clear IsAttackFollow.
                if (Global.InputMgr.IsJsoystick())
                {
                    if(m_bNpcFollowTarget)
                    {
                        FollowTargetClear();
                    }

                    Move(Global.InputMgr.GetUIJoystickPos(), 128f);
                }
                else
                {
                    if (m_bMove)
                    {
                        m_bMove = false;
                        if (!Global.InputMgr.IsUIHover())
                        {
                            if (Global.InputMgr.GetMousePickPos(ref m_MovePos))
                            {
                                if(ObjectState.IsAttackFollow)
                                {
                                    ObjectState.IsAttackFollow = false;
                                    FollowTargetClear();
                                }
                                
                                if(m_bNpcFollowTarget)
                                {
                                    FollowTargetClear();
                                }

                                Move(m_MovePos, 0f);
                            }
                        }
                    }
                    else
                    {
                        // Hold-drag: the picked point minus the current position gives an XZ
                        // direction. Example: at (10,0,10) picking (13,0,14) yields (3,0,4), which
                        // Move with 128 treats as a direction, not a point.
                        if (m_bTryMove)
                        {
                            if (!Global.InputMgr.IsUIHover())
                            {
                                if (Global.InputMgr.GetMousePickPos(ref m_MovePos))
                                {
                                    Vector3 CurrentPos = m_UnitControl.GetPathFinderPos();
                                    m_MovePos[0] -= CurrentPos[0];
                                    m_MovePos[2] -= CurrentPos[2];

                                    if (ObjectState.IsAttackFollow)
                                    {
                                        ObjectState.IsAttackFollow = false;
                                        FollowTargetClear();
                                    }
                                    if (m_bNpcFollowTarget)
                                    {
                                        FollowTargetClear();
                                    }

                                    Move(m_MovePos, 128f);
                                }
                            }
                        }
                        else
                        {
                            // Runs once after a release that follows a directional move, because
                            // MoveStop is reached only through the flag set by that move.
                            if (m_bTryMoveStop)
                            {
                                m_bTryMoveStop = false;
                                MoveStop();
                            }
                        }
                    }
                }

                // The reservation is cleared only when ExecuteSkill succeeds, so a failed attempt
                // is retried on the next allowed tick.
                if (m_SkillId > 0)
                {
                    if (Global.SkillMgr.ExecuteSkill(Global.HERO, m_SkillId))
                    {
                        m_SkillId = 0;
                    }
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (!Global.InputMgr.IsUIHover())
            {
                m_bTryMove = true;
                m_bMove = true;

                m_SkillId = 0;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            m_bTryMove = false;
        }

        if (Global.InputMgr.IsJsoystick())
        {
            return true;
        }

        // Auto-move re-check, run only when no press flags are set. After a random 0.75–1.45 s
        // pause it detaches the pathfinder callback. If the destination is out of line of sight it
        // re-paths with a null callback, reports the move, and then reattaches the saved callback,
        // so the callback in place before the re-path is the one in place after it.
        bool bMove = m_bMove || m_bTryMove || m_bTryMoveStop;
        if (!bMove)
        {
            if (m_ObjectState.IsAutoMove)
            {
                if (m_AutoMoveDelayTime > 0f)
                {
                    m_AutoMoveDelayTime -= Time.deltaTime;
                }
                else
                {
                    if (CheckStateMove())
                    {
                        Action<bool> MoveCallback = m_UnitControl.DetachPathFinderMoveCallBack();
                        if (MoveCallback != null)
                        {
                            //타겟위치향함. 이동처리.
                            Vector3 TargetPos = m_UnitControl.GetPathFinderMovePos();
                            Navigation.CNaviCell TargetCell = m_UnitControl.GetPathFinderMoveCell();

                            if (!m_UnitControl.IsLineOfSight(TargetPos, TargetCell))
                            {
                                // base.MoveToPosition bypasses the hero override, which is why
                                // ReqMove is called explicitly to inform the server.
                                if (base.MoveToPosition(TargetPos, null))
                                {
                                    bMove = ReqMove();
                                }
                            }
                            m_UnitControl.AttachPathFinderMoveCallBack(MoveCallback);
                        }
                    }

                    m_AutoMoveDelayTime = UnityEngine.Random.Range(MIN_AUTOMOVE_DELAY, MAX_AUTOMOVE_DELAY);
                }
            }
            else
            {
                // While auto-move is off, the pause stays primed, so the first check after
                // auto-move starts still waits a random delay.
                m_AutoMoveDelayTime = UnityEngine.Random.Range(MIN_AUTOMOVE_DELAY, MAX_AUTOMOVE_DELAY);
            }
        }

        return bMove;
    }

    /// <summary>
    /// Sends the current XZ, the destination XZ and the destination cell index to the server.
    /// Nothing is sent, and false is returned, if the pathfinder has no target cell.
    /// </summary>
    protected bool ReqMove()
    {
        Navigation.CNaviCell TargetCell = m_UnitControl.GetPathFinderMoveCell();
        if (TargetCell != null)
        {
            m_MoveDelayTime = Time.time;
            Vector3 CurrentPos = m_UnitControl.GetPathFinderPos();
            Vector3 TargetPos = m_UnitControl.GetPathFinderMovePos();
            Global.NetworkMgr.ReqMoveCharacter(CurrentPos[0], CurrentPos[2], TargetPos[0], TargetPos[2], TargetCell.Index());

            return true;
        }
        return false;
    }

    /// <summary>
    /// Succeeds only if state allows moving, TryMoveToPosition accepts the point, the base move
    /// starts and the server request is sent.
    /// </summary>
    public override bool MoveToPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
    {
        if (!CheckStateMove())
        {
            return false;
        }

        if (base.TryMoveToPosition(MovePos, Navigation.CPathFinder._MOVEMENT_THRESHOLD))
        {
            if (base.MoveToPosition(MovePos, MoveToPositionCallBack))
            {               
                return ReqMove();
            }
        }
        return false;
    }

    /// <summary>
    /// Same sequence as MoveToPosition, but the base move goes by line of sight.
    /// </summary>
    public override bool MoveToLineofSightPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
    {
        if (!CheckStateMove())
        {
            return false;
        }

        if (base.TryMoveToPosition(MovePos, Navigation.CPathFinder._MOVEMENT_THRESHOLD))
        {
            if (base.MoveToLineofSightPosition(MovePos, MoveToPositionCallBack))
            {
                return ReqMove();
            }
        }
        return false;
    }

    /// <summary>
    /// Stops locally and then reports the stopping position and destination to the server, clearing
    /// press flags and the reserved skill. It returns true whenever the base stop succeeded, even
    /// if no cell was available and nothing was sent.
    /// </summary>
    public override bool MoveStop()
    {
        if (!CheckStateMove())
        {
            return false;
        }

        if (base.MoveStop())
        {
            Navigation.CNaviCell TargetCell = m_UnitControl.GetPathFinderMoveCell();
            if (TargetCell != null)
            {
                Vector3 CurrentPos = m_UnitControl.GetPathFinderPos();
                Vector3 TargetPos = m_UnitControl.GetPathFinderMovePos();
                Global.NetworkMgr.ReqMoveCharacter(CurrentPos[0], CurrentPos[2], TargetPos[0], TargetPos[2], TargetCell.Index());
                m_bTryMove = false;
                m_bMove = false;

                m_SkillId = 0;
            }
            return true;
        }
        return false;
    }


    /// <summary>
    /// With AutoMove, installs MoveCallBack so the pathfinder's completion ends auto-move;
    /// otherwise removes any callback.
    /// </summary>
    public void ClearMovePotionCallBack(bool AutoMove)
    {
        if (AutoMove)
        {
            m_UnitControl.AttachPathFinderMoveCallBack(MoveCallBack);
        }
        else
        {
            m_UnitControl.AttachPathFinderMoveCallBack(null);
        }
    }

    /// <summary>
    /// The result flag is ignored; any callback from the pathfinder simply turns IsAutoMove off.
    /// </summary>
    void MoveCallBack(bool Move)
    {
        if (m_ObjectState.IsAutoMove)
        {
            m_ObjectState.IsAutoMove = false;
        }
    }


    /// <summary>
    /// Clears the current target only when its id matches Id.
    /// </summary>
    public void CheckTarget(uint Id)
    {
        if (m_Target != null && Id == m_Target.GetId())
        {
            SetTarget(null);
        }
    }

    /// <summary>
    /// Setting null while no target is selected returns early and also drops the fixed target.
    /// Otherwise the ring and target window are updated before base.SetTarget, so SetTargetEffect
    /// still sees the old m_Target when restoring its shadow.
    /// </summary>
    public override void SetTarget(CBaseObject BaseObject)
    {
        if (m_Target == null && BaseObject == null)
        {
            if (m_FixedTarget != null)
            {
                m_FixedTarget = null;
            }
            return;
        }

        SetTargetEffect(BaseObject);
        SetTatgetWindow(BaseObject);
       
        m_SkillId = 0;
        
        base.SetTarget(BaseObject);     
    }

    /// <summary>
    /// Restores the old target's shadow and hides the ring when the new target is null. For a real
    /// target it hides the target's shadow (except for NPCs) and parents, positions and scales the
    /// ring under the target's model. The first use creates the ring asynchronously; later calls
    /// reuse it.
    /// </summary>
    protected void SetTargetEffect(CBaseObject BaseObject)
    {
        if (BaseObject != m_Target)
        {
            if (m_Target != null)
            {
                if (m_Target.Unit != null)
                {
                    m_Target.Unit.SetShadow(true);
                }
            }
        }

        if (BaseObject == null)
        {
            if (m_TargetEffect != null)
            {
                m_TargetEffect.gameObject.SetActive(false);
            }
            return;
        }

        if (BaseObject.Unit != null)
        {
            if(BaseObject.ObjectIdentity.m_Type != EOBJECT_TYPE.OBJECT_NPC)
            {
                BaseObject.Unit.SetShadow(false);
            }

            Transform Target = BaseObject.Unit.ModelTransform;
            if (m_TargetEffect == null)
            {
                // The ring is created asynchronously. The callback checks that the target still
                // has a unit, and uses the model transform captured when the request was made.
                Global.EffectMgr.CreateEffect((uint)EFFECT_FILEID.TARGET_SELECT, delegate(CEffect eff)
                {
                    if(eff == null)
                    {
                        return;
                    }

                    if(BaseObject == null || BaseObject.Unit == null)
                    {
                        return;
                    }

                    m_TargetEffect = eff;
                    m_TargetEffect.transform.transform.parent = Target;
                    // Parenting makes the ring follow the target. It sits 0.01 above the model
                    // origin, offset in z to the unit's shadow position.
                    m_TargetEffect.transform.localPosition = new Vector3(0f, 0.01f, BaseObject.Unit.ShadowPosZ);
                    Vector3 TargetEffectScale = BaseObject.Unit.GetDefultScale();

                    if (BaseObject.ObjectState.IsTransform)
                    {
                        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO || BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER)
                        {
                            // For a transformed hero or character, size comes from this object's
                            // m_CharacterDef; every other case below uses BaseObject's radius.
                            TargetEffectScale.x = m_CharacterDef.Value.Size / TargetEffectScale.x;
                            TargetEffectScale.x = TargetEffectScale.x + TargetEffectScale.x * 0.8f;
                            TargetEffectScale.y = 1f;
                            TargetEffectScale.z = m_CharacterDef.Value.Size / TargetEffectScale.z;
                            TargetEffectScale.z = TargetEffectScale.z + TargetEffectScale.z * 0.8f;
                        }
                        else
                        {
                            TargetEffectScale.x = BaseObject.ObjectRadius() / TargetEffectScale.x;
                            TargetEffectScale.x = TargetEffectScale.x + TargetEffectScale.x * 0.8f;
                            TargetEffectScale.y = 1f;
                            TargetEffectScale.z = BaseObject.ObjectRadius() / TargetEffectScale.z;
                            TargetEffectScale.z = TargetEffectScale.z + TargetEffectScale.z * 0.8f;
                        }
                    }
                    else
                    {
                        // Scale is radius divided by the default scale, then times 1.8, with y
                        // fixed at 1. Example: radius 0.5 with default x 1 gives 0.5, then 0.9.
                        TargetEffectScale.x = BaseObject.ObjectRadius() / TargetEffectScale.x;
                        TargetEffectScale.x = TargetEffectScale.x + TargetEffectScale.x * 0.8f;
                        TargetEffectScale.y = 1f;
                        TargetEffectScale.z = BaseObject.ObjectRadius() / TargetEffectScale.z;
                        TargetEffectScale.z = TargetEffectScale.z + TargetEffectScale.z * 0.8f;
                    }

                    m_TargetEffect.transform.localScale = TargetEffectScale;
                    if (!m_TargetEffect.gameObject.activeSelf)
                    {
                        m_TargetEffect.gameObject.SetActive(true);
                    }

                    eff.Play();

                }
                );

            }
            else
            {
                // Reuse path: it repeats the placement and scaling of the creation path without
                // calling Play.
                m_TargetEffect.transform.transform.parent = Target;
                m_TargetEffect.transform.localPosition = new Vector3(0f, 0.01f, BaseObject.Unit.ShadowPosZ);
                Vector3 TargetEffectScale = BaseObject.Unit.GetDefultScale();

                if (BaseObject.ObjectState.IsTransform)
                {
                    if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO || BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER)
                    {
                        TargetEffectScale.x = m_CharacterDef.Value.Size / TargetEffectScale.x;
                        TargetEffectScale.x = TargetEffectScale.x + TargetEffectScale.x * 0.8f;
                        TargetEffectScale.y = 1f;
                        TargetEffectScale.z = m_CharacterDef.Value.Size / TargetEffectScale.z;
                        TargetEffectScale.z = TargetEffectScale.z + TargetEffectScale.z * 0.8f;
                    }
                    else
                    {
                        TargetEffectScale.x = BaseObject.ObjectRadius() / TargetEffectScale.x;
                        TargetEffectScale.x = TargetEffectScale.x + TargetEffectScale.x * 0.8f;
                        TargetEffectScale.y = 1f;
                        TargetEffectScale.z = BaseObject.ObjectRadius() / TargetEffectScale.z;
                        TargetEffectScale.z = TargetEffectScale.z + TargetEffectScale.z * 0.8f;
                    }
                }
                else
                {
                    TargetEffectScale.x = BaseObject.ObjectRadius() / TargetEffectScale.x;
                    TargetEffectScale.x = TargetEffectScale.x + TargetEffectScale.x * 0.8f;
                    TargetEffectScale.y = 1f;
                    TargetEffectScale.z = BaseObject.ObjectRadius() / TargetEffectScale.z;
                    TargetEffectScale.z = TargetEffectScale.z + TargetEffectScale.z * 0.8f;
                }

                m_TargetEffect.transform.localScale = TargetEffectScale;
                if (!m_TargetEffect.gameObject.activeSelf)
                {
                    m_TargetEffect.gameObject.SetActive(true);
                }
            }
        }
      
    }

    public override CBaseObject FixedTarget
    {
        get
        {
            return m_FixedTarget;
        }
        set
        {
            m_FixedTarget = value;
        }
    }

    /// <summary>
    /// Re-selects the fixed target and returns true only if it is set and alive.
    /// </summary>
    public override bool RecoveryFixedTarget()
    {
        if(m_FixedTarget != null && !m_FixedTarget.ObjectState.IsDie)
        {
            SetTarget(m_FixedTarget);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passes the target, null included, to the target window if that dynamic window exists.
    /// </summary>
    protected void SetTatgetWindow (CBaseObject BaseObject)
    {
        CTargetWindow TargetWindow = Global.WindowMgr.GetDynamicWindow<CTargetWindow>(EWINDOW_ID.TargetWindow);
        if(TargetWindow != null)
        {
            TargetWindow.SetTarget(BaseObject); 
        }
    }
    /// <summary>
    /// On a left press it picks a model under the cursor; dead objects are ignored. Clicking the
    /// current target again goes to DoubleClickTarget, anything else to OneClickTarget. A true
    /// result tells Update to skip movement this frame.
    /// </summary>
    public bool ClickTarget()
    {
        if (Input.GetMouseButtonDown(0))
        {       
            CBaseModelControl ModelControl = Global.InputMgr.GetMousePickObjectModel();
            if (ModelControl != null)
            {
                if (ModelControl.BaseObject != null)
                {

                    if(ModelControl.BaseObject.ObjectState.IsDie)
                    {
                        return false;
                    }

                    if (GetTarget() != null && GetTarget().GetId() == ModelControl.BaseObject.GetId())
                    {
                        if (DoubleClickTarget(ModelControl.BaseObject))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (OneClickTarget(ModelControl.BaseObject))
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
    /// Same flow as ClickTarget, but it picks through the input manager's sphere-cast query.
    /// </summary>
    public bool ClickTargetTouchSystem()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CBaseModelControl ModelControl = Global.InputMgr.GetMouseSphereCastPickObjectModel();
            if (ModelControl != null)
            {
                if (ModelControl.BaseObject != null)
                {

                    if (ModelControl.BaseObject.ObjectState.IsDie)
                    {
                        return false;
                    }

                    if (GetTarget() != null && GetTarget().GetId() == ModelControl.BaseObject.GetId())
                    {
                        if (DoubleClickTarget(ModelControl.BaseObject))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (OneClickTarget(ModelControl.BaseObject))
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
    /// Characters and monsters are targeted and any follow is dropped. An NPC also stops auto
    /// hunting, becomes the follow target and is flagged as an NPC follow, so manual movement
    /// cancels it. Clicking a hero consumes the click without targeting; other types return false.
    /// </summary>
    protected bool OneClickTarget(CBaseObject BaseObject)
    {
        if (BaseObject != null)
        {
            switch (BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.OBJECT_CHARACTER:
                case EOBJECT_TYPE.OBJECT_MONSTER:
                    {
                        FollowTargetClear();
                        SetTarget(BaseObject);                                               
                        return true;
                    }
               
                case EOBJECT_TYPE.OBJECT_NPC:
                    {
                        if (ObjectState.IsAutoHunting)
                        {
                            m_AutoManager.StopAutoHunting();
                        }

                        FollowTargetClear();

                        SetTarget(BaseObject);
                        SetFollowTarget(BaseObject);

                        m_bNpcFollowTarget = true;
                        return true;
                    }
                case EOBJECT_TYPE.OBJECT_HERO:
                    {
                        return true;
                    }
            }
        }
        return false;
    }

    /// <summary>
    /// Only an NPC reacts, and only when no follow is running; it restarts following the NPC.
    /// </summary>
    protected bool DoubleClickTarget(CBaseObject BaseObject)
    {
        if (BaseObject != null)
        {
            switch (BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.OBJECT_NPC:
                    {
                        if (!m_bFollowTarget)
                        {
                            if (ObjectState.IsAutoHunting)
                            {
                                m_AutoManager.StopAutoHunting();
                            }

                            SetFollowTarget(BaseObject);

                            m_bNpcFollowTarget = true;
                            return true;
                        }
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Drops a dead target or one whose squared distance exceeds 625, that is more than 25 units
    /// away. With no target or no unit it calls SetTarget(null) each frame, which also clears
    /// m_FixedTarget once there is no current target.
    /// </summary>
    protected void TargetUpdate()
    {
        if (m_Target != null && m_Target.Unit != null)
        {
            if (m_Target.ObjectState.IsDie)
            {
                Global.HERO.SetTarget(null);
                return;
            }

            float Distance = (Unit.ModelTransform.position - m_Target.Unit.ModelTransform.position).sqrMagnitude;
            if (Distance > 625f)
            {
                SetTarget(null);
            }
        }
        else
        {
            SetTarget(null);
        }
    }

    /// <summary>
    /// A null target logs a warning and is ignored, and the same id is ignored while already
    /// following. Otherwise it starts the follow and evaluates it at once; if the hero is already
    /// in range, it completes and clears the follow right away.
    /// </summary>
    public void SetFollowTarget(CBaseObject Targer)
    {
        if (Targer == null)
        {
            Debug.LogWarning("check");
            return;
        }

        if (m_FollowTarget != null && m_FollowTarget.GetId() == Targer.GetId())
        {
            return;
        }

        m_FollowTarget = Targer;

        m_bFollowTarget = true;
        m_FollowTime = Time.time;
        if (FollowTarget())
        {
            FollowTargetComplete();
            FollowTargetClear();
        }
    }

    /// <summary>
    /// Returns true when the hero is inside the follow circle, after stopping and picking a random
    /// nearby position. The radius is own radius × 0.9 + target radius − height gap; for example
    /// 0.5×0.9 + 1.0 − 0.2 = 1.25. If the current destination is already inside the circle it does
    /// nothing. Otherwise it moves to a point on the circle and returns false.
    /// </summary>
    bool FollowTarget()
    {
        if ((m_FollowTarget != null && m_FollowTarget.Unit == null) || Unit == null)
        {
            return false;
        }

        Vector3 CurrentPos = Unit.ModelTransform.position;
        Vector3 FollowPos = m_FollowTarget.Unit.ModelTransform.position;
        float Radius = ObjectRadius() * FOLLOW_RADIUS_RANGE + m_FollowTarget.ObjectRadius();
        //높이 차를 팔로우 범위에 적용시킴.
        Radius -= Math.Abs(FollowPos[1] - CurrentPos[1]);

        Navigation.SCircle2 FollowArea = new Navigation.SCircle2(FollowPos[0], FollowPos[2], Radius);
        //CurrentPosion이 FollowArea에 있을 경우.
        if (FollowArea.PointIn(CurrentPos, Navigation.CPathFinder._MOVEMENT_THRESHOLD))
        {
            //MoveTo하지 않고 MoveStop만 함.
            MoveStop();

            //현재위치 밗에서 목표를 랜덤으로 잡는다.

            SetRandPos();    

            return true;
        }


        //목표 위치가 FollowArea에 있을 경우.
        if (FollowArea.PointIn(Unit.GetPathFinderMovePos(), Navigation.CPathFinder._MOVEMENT_THRESHOLD))
        {
            return false;
        }

        Vector2 ClientPos = new Vector2(CurrentPos[0], CurrentPos[2]);
        ClientPos = GetRandPos(ClientPos);

        Vector3 TargetPos = CurrentPos;
        TargetPos.x = ClientPos.x;
        TargetPos.z = ClientPos.y;

        float OriginDistance = Vector3.Distance(CurrentPos, FollowPos);
        float NextDistance = Vector3.Distance(TargetPos, FollowPos);
        // If the random sample is farther from the target than the hero, the circle shrinks by
        // that excess, so the chosen point lands closer.
        if(NextDistance > OriginDistance)
        {
            Radius -= (NextDistance - OriginDistance);
            FollowArea.SetRadius(Radius);
        }

        // When Intersection yields a point, its XZ replaces the destination; otherwise the
        // target's position is used.
        if (FollowArea.Intersection(ClientPos, Navigation.CPathFinder._MOVEMENT_THRESHOLD, ref ClientPos))
        {
            FollowPos[0] = ClientPos[0];
            FollowPos[2] = ClientPos[1];
        }

        // If the computed point cannot be reached, it falls back to walking straight to the
        // target's position.
        if (!MoveToPosition(FollowPos, null))
        {
            FollowPos = m_FollowTarget.Unit.ModelTransform.position;
            MoveToPosition(FollowPos, null);
        }

        return false;
    }

    /// <summary>
    /// Returns true for as long as a follow is active, even on frames between re-evaluations.
    /// </summary>
    bool FollowTargetUpdate()
    {
        if (m_bFollowTarget)
        {       
            float Delay = Time.time;

            if (Delay - m_FollowTime > MOVE_DELAY)
            {
                m_FollowTime = Delay;

                if (FollowTarget())
                {
                    FollowTargetComplete();
                    FollowTargetClear();
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only an NPC completion does anything: it requests an NPC talk, skipped while a map change is
    /// in progress.
    /// </summary>
    void FollowTargetComplete()
    {
        if(m_FollowTarget == null)
        {
            return;
        }

        switch(m_FollowTarget.GetObjectType())
        {
            case EOBJECT_TYPE.OBJECT_NPC:
                {
                    if(!ObjectState.IsMapchange)
                    {
                        Global.NetworkMgr.ReqNpcTalk(m_FollowTarget.GetId());
                    }
                }
                break;
        }
    }

    void FollowTargetClear()
    {
        m_bFollowTarget = false;
        m_bNpcFollowTarget = false;
        m_FollowTarget = null;
    }



    int LayerDropBox;
    int LayerQuestPlace;
    /// <summary>
    /// Checks run in a fixed order (NPC, drop box, quest place), and the first one that returns
    /// true stops the rest.
    /// </summary>
    public override void OnTriggerEnter(Collider other)
    {
        if (ObjectTrigger(other))
        {
            return;
        }

        if (DropItemTrigger(other))
        {
            return;
        }

        if (QuestPosTrigger(other))
        {
            return;
        }
    }

    /// <summary>
    /// Any NPC collider returns true, so drop and quest checks are skipped. Only NPCs with a
    /// non-zero FuncTrigger request a talk and notify the auto manager.
    /// </summary>
    bool ObjectTrigger(Collider other)
    {
        CBaseModelControl ModelControl = other.gameObject.GetComponent<CBaseModelControl>();
        if (ModelControl != null)
        {
            if (ModelControl.BaseObject != null)
            {            
                switch(ModelControl.BaseObject.GetObjectType())
                {
                    case EOBJECT_TYPE.OBJECT_NPC:
                        {
                            CNpc Npc = ModelControl.BaseObject as CNpc;
                            if (Npc != null)
                            {
                                if (Npc.m_NpcDef.Value.FuncTrigger != 0)
                                {
                                    Global.NetworkMgr.ReqNpcTalk(ModelControl.BaseObject.GetId());
                                    AutoManager.UpdateMoveToNpc(Npc.m_NpcDef.Value.Id);
                                }
                            }
                            
                        }
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Looks up the drop by the effect's callback value. For Type 0 drops it checks inventory
    /// space, and if FindEmptySlotPos returns 132 it shows a notice and requests nothing. Otherwise
    /// it requests the pickup and deletes the local drop at once, without waiting for a reply.
    /// </summary>
    bool DropItemTrigger(Collider other)
    {
        if (other.gameObject.layer == LayerDropBox)
        {
            CEffect EffectDropPoint = other.gameObject.GetComponent<CEffect>();
            if (EffectDropPoint != null)
            {
                SDropItem? DropItem = Global.ItemMgr.GetDropItem((uint)EffectDropPoint.GetCallBackRtn());
                if (DropItem != null)
                {
                    if(DropItem.Value.Type == 0)
                    {
                        if (Global.ItemMgr.FindEmptySlotPos(DropItem.Value.ItemId, (uint)DropItem.Value.Amount) == 132)
                        {
                            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(1603));
                            return true;
                        }
                    }
                   
                    Global.NetworkMgr.ReqPickItem(DropItem.Value.Id);
                    Global.ItemMgr.DeleteDropItem(DropItem.Value.Id);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// bPick is set before the request, so re-entering the same trigger does not send a second
    /// quest request.
    /// </summary>
    bool QuestPosTrigger(Collider other)
    {
        if (other.gameObject.layer == LayerQuestPlace)
        {
            CEffect EffectQuestPos = other.gameObject.GetComponent<CEffect>();
            if (EffectQuestPos != null)
            {
                CQuestPos QuestPos = Global.QuestMgr.GetQuestPos((ushort)EffectQuestPos.GetCallBackRtn());
                if (QuestPos == null)
                {
                    return false;
                }
                
                if(QuestPos.bPick)
                {
                    return false;
                }
                QuestPos.bPick = true;

                Global.NetworkMgr.ReqQuestProcess(QuestPos.Id);
            }
        }
        return false;
    }

    /// <summary>
    /// Resets the hero for a new level: idle animation, no follow or target, auto item use stopped,
    /// pet updates paused and all move and skill reservation state cleared. It calls into
    /// m_AutoManager without a null check, so CreateModelComplete must have run first.
    /// </summary>
    public void LoadLevelClear()
    {
        if(Unit != null)
        {
            Unit.m_AniContorl.CrossFade(Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
        }

        FollowTargetClear();
        SetTarget(null);

        m_AutoManager.StopAutoUseItem();    //[오토] 경험치 포션 아이템 사용 종료

        SetPetUpdate(false);
        
        m_bTryMove = false;
        m_bTryMoveStop = false;

        m_MovePos = Vector3.zero;
        m_Direction = Vector3.zero;

        m_MoveDelayTime = Time.time;
        m_bMove = false;

        m_SkillId = 0;
    }

    /// <summary>
    /// Stores the deadline as SystemTime + DelayTime. Example: 5000 + 800 = 5800, and IsSkillDelay
    /// stays true until SystemTime reaches 5800.
    /// </summary>
    public void SetSkillTime(uint DelayTime, uint CastingTime)
    {
        uint CurrentTime = CSyncTimer.g_Instance.SystemTime;

        m_SkillDelayTime = CurrentTime + DelayTime;     
    }

    /// <summary>
    /// Uses a strict comparison, so the delay has ended when SystemTime equals the deadline. While
    /// delayed and not auto hunting, it reserves SkillId for a later retry.
    /// </summary>
    public bool IsSkillDelay(ushort SkillId)
    {
        uint CurrentTime = CSyncTimer.g_Instance.SystemTime;
        if (m_SkillDelayTime > CurrentTime)
        {
            if (!ObjectState.IsAutoHunting)
            {
                m_SkillId = SkillId;
            }
            return true;
        }
        return false;
    }

    public void SetSkillId(ushort SkillId)
    {
        m_SkillId = SkillId;
    }

    /// <summary>
    /// Runs the base death handling first, then removes the teleport effect, clears the target and
    /// plays the death animation. If the revival window is open, it records whether the hero was
    /// auto hunting.
    /// </summary>
    public override void Die()
    {
        base.Die();
        
        DelTeleportEff(); // 텔포 이펙트없애주기

        SetTarget(null);

        if (Unit != null)
        {
            Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
        }

        if(CRevivalWindow.IsOpen())
        {
            CRevivalWindow RevivalWindow = Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
            if(RevivalWindow != null)
            {
                RevivalWindow.IsAutoHero = ObjectState.IsAutoHunting;
            }
        }
    }
    
    /// <summary>
    /// Returns the live dictionary itself, so callers' changes affect the hero's pet list.
    /// </summary>
    public Dictionary<uint, CPet> GetPetList()
    {
        return m_PetList;
    }

    /// <summary>
    /// The first pet with a given id is kept; later ones are ignored.
    /// </summary>
    public void AddPet(CPet Pet)
    {
        if (!m_PetList.ContainsKey(Pet.ObjectIdentity.m_Id))
        {
            m_PetList.Add(Pet.ObjectIdentity.m_Id, Pet);
        }
    }

    /// <summary>
    /// Ignores null or unknown pets. With bModelDel it also deletes the pet's world object before
    /// removing the entry.
    /// </summary>
    public void DeletePet(CPet Pet, bool bModelDel)
    {
        if (Pet != null)
        {
            if (m_PetList.ContainsKey(Pet.ObjectIdentity.m_Id))
            {
                if (bModelDel)
                {
                    Global.ObjectMgr.DeleteObject(Pet.GetObjectType(), Pet.GetId());
                }

                m_PetList.Remove(Pet.ObjectIdentity.m_Id);
            }
        }
    }

    //모두 삭제.
    public void RemoveAllPet(bool bModelDel)
    {
        //맵체인지 시 몬스터 객체 모델Destroy
        if (bModelDel)
        {
            // With bModelDel each pet's world object is deleted; the dictionary is cleared either
            // way.
            var Enumerator = m_PetList.GetEnumerator();
            while (Enumerator.MoveNext() == true)
            {
                CPet Pet = Enumerator.Current.Value;
                if (Pet != null)
                {
                    Global.ObjectMgr.DeleteObject(Pet.GetObjectType(), Pet.GetId());
                }
            }
        }

        m_PetList.Clear();
    }

    /// <summary>
    /// Pauses or resumes every pet's auto manager; pets without one are skipped.
    /// </summary>
    public void SetPetUpdate(bool bSet)
    {
        var Enumerator = m_PetList.GetEnumerator();
        while (Enumerator.MoveNext() == true)
        {
            CPet Pet = Enumerator.Current.Value;
            if (Pet != null && Pet.PetAutoManager != null)
            {
                Pet.PetAutoManager.SetUpdate(bSet);
            }
        }
    }

    /// <summary>
    /// Rebinds the hero and every pet to the pathfinder and re-enables pet auto updates.
    /// </summary>
    public void SetPathFinder()
    {
        if(Unit != null)
        {
            Unit.SetPathFinder();
        }
    
        var Enumerator = m_PetList.GetEnumerator();
        while (Enumerator.MoveNext() == true)
        {
            CPet Pet = Enumerator.Current.Value;
            if (Pet != null)
            {
                Pet.Unit.SetPathFinder();
                if(Pet.PetAutoManager != null)
                {
                    Pet.PetAutoManager.SetUpdate(true);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the new speed into the extended status so it shows as the move speed stat.
    /// </summary>
    public override void SetMoveSpeed(float Speed)
    {
        base.SetMoveSpeed(Speed);
        ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_MOVE_SPEED, Speed);
    }

    public override void SetAttackSpeed(float Speed)
    {
        base.SetAttackSpeed(Speed);
        ObjectStatusEx.SetStatus(ESTATUS_TYPE.ESTATUS_TYPE_ATTACK_SPEED, Speed);
    }

    /// <summary>
    /// Backed by a static field, so every hero instance shares one mouse marker.
    /// </summary>
    public CEffectMousePos MouseTarget
    {
        get
        {
            return m_MouseTarget;
        }
    }

    static bool m_InitMouseTarget = false;
    static CEffectMousePos m_MouseTarget;
    /// <summary>
    /// Creates the mouse marker once per process, detaches it from any parent so it stays at world
    /// positions, and then releases the effect's asset bundle.
    /// </summary>
    public void InitMouseTarget()
    {
        if(m_InitMouseTarget)
        {
            return;
        }

        Global.EffectMgr.CreateEffect((uint)EFFECT_FILEID.MOUSE_POS, delegate(CEffect eff)
        {
            if (eff != null)
            {
                m_InitMouseTarget = true;
                m_MouseTarget = eff.GetComponent<CEffectMousePos>();
                if (m_MouseTarget != null)
                {
                    m_MouseTarget.transform.parent = null;
                }

                Global.AssetBundleMgr.RemoveBundle(Global.DataMgr.GetFileListPath((uint)EFFECT_FILEID.MOUSE_POS));
            }  
        }
        );
    }

    /// <summary>
    /// After the base updates the restriction, the bottom window re-checks its state if it is
    /// active.
    /// </summary>
    public override void SetRestric(uint Restric)
    {
        base.SetRestric(Restric);

        CBottomWindow BottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if(BottomWindow != null)
        {
            BottomWindow.CheckState();
        }
    }
}
