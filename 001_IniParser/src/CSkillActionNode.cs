/*
 * Abstract base for one step of a skill action chain. Subclasses implement Init and ActionStart,
 * and this class supplies the helpers they call to spawn visual effects, fire projectiles, play
 * sounds and hide the caster's weapon. Each helper takes its behaviour from the bit flags of the
 * SSkillAction given to Init, read through IsAttrib and IsSoundAttrib, and from the skill
 * definition the caster's skill action returns for m_NextNodeCnt. The node with chain index 0
 * stores the target start position, and later nodes read it back through the caster. An effect
 * begun in the Start state is kept so that StopEffect can end it and fire the completion callback
 * once.
 */
using System;
using UnityEngine;

/// <summary>
/// Subclasses override ActionEnd, Hit and NextAction, because the base versions only log warnings.
/// Hit is also handed to every bullet as its end callback.
/// </summary>
public abstract class CSkillActionNode
{
    /// <summary>
    /// Link to the following node. Nothing in this class reads or writes it.
    /// </summary>
    public CSkillActionNode m_NextNode;
    /// <summary>
    /// Action type tag; none of the logic in this class branches on it.
    /// </summary>
    public ESKILL_ACTION_TYPE m_ActionType;
    /// <summary>
    /// Action data whose EffectAttrib, SoundAttrib and TargetHitEffectId drive the helpers. It must
    /// hold a value before any helper runs, because IsAttrib reads .Value.
    /// </summary>
    public SSkillAction? m_SkillAct;
    /// <summary>
    /// Completion callback. StopEffect invokes it at most once and then clears it.
    /// </summary>
    protected SkillActionCallback m_SkillActCallback;
    /// <summary>
    /// Caster's model. Most helpers log and stop when it or its BaseObject is null.
    /// </summary>
    protected CBaseModelControl m_BaseModel;
    /// <summary>
    /// This node's index in the chain, passed to GetCurSkillDef to pick its skill definition. Index
    /// 0 marks the first node, the only one allowed to store TargetStartActionPos.
    /// </summary>
    protected int m_NextNodeCnt;
    /// <summary>
    /// Backing value, meaningful only on the node with chain index 0; read it through the property.
    /// </summary>
    private Vector3 m_TargetStartActionPos;
    /// <summary>
    /// When false, SetSkillBullet and SetSkillRush return at once without firing.
    /// </summary>
    protected bool m_ViewBullet;
    /// <summary>
    /// When false, SetSkillEffect returns true without creating anything.
    /// </summary>
    protected bool m_ViewEffect;
    /// <summary>
    /// The Start-state effect, kept so StopEffect can end it. ClearEffect drops it without ending
    /// it.
    /// </summary>
    protected CEffect m_PlayEffect;

    /// <summary>
    /// Aim point shared by the whole chain. The first node reads and writes its own field. A later
    /// node asks the caster's running skill action for the definition at index 0, fetches the node
    /// for that definition's ActionId and returns that node's value. That lookup lands on the
    /// stored field when the fetched node's index is 0. A missing caster, BaseObject or definition
    /// logs a warning and yields Vector3.zero.
    /// </summary>
    public Vector3 TargetStartActionPos
    {
        get
        {
            // Only index 0 answers from its own field; every other index resolves through the
            // caster.
            if (this.m_NextNodeCnt == 0)
                return this.m_TargetStartActionPos;
            if ((UnityEngine.Object) this.m_BaseModel == (UnityEngine.Object) null)
            {
                Debug.LogWarning((object) "Check");
                return Vector3.zero;
            }
            if (this.m_BaseModel.BaseObject != null)
            {
                // Index 0 is passed regardless of this node's own index, so every chained node
                // resolves to the same definition.
                SSkillDEF? curSkillDef = this.m_BaseModel.BaseObject.SkillAct.SkillActionRun.GetCurSkillDef(0);
                if (curSkillDef.HasValue)
                    return this.m_BaseModel.BaseObject.SkillAct.SkillActionRun.GetSkillActionNode(curSkillDef.Value.ActionId).TargetStartActionPos;
                Debug.LogWarning((object) "Check");
                return Vector3.zero;
            }
            Debug.LogWarning((object) "Check");
            return Vector3.zero;
        }
        set
        {
            // Writes on a chained node are dropped with a warning, so the position has to be set
            // on the node with index 0.
            if (this.m_NextNodeCnt == 0)
                this.m_TargetStartActionPos = value;
            else
                Debug.LogWarning((object) "check");
        }
    }

    /// <summary>
    /// An override must store SkillAct in m_SkillAct, since IsAttrib and IsSoundAttrib read
    /// m_SkillAct.Value and Nullable throws InvalidOperationException when it has no value.
    /// </summary>
    public abstract void Init(SSkillAction? SkillAct);

    /// <summary>
    /// The helpers read the callback and chain index only from m_SkillActCallback and
    /// m_NextNodeCnt, so an override must store them there for StopEffect and the definition
    /// lookups to work.
    /// </summary>
    public abstract void ActionStart(SkillActionCallback callback, int NextNodeCnt);

    public virtual void ActionEnd()
    {
        Debug.LogWarning((object) "override me");
    }

    /// <summary>
    /// Passed as the end callback of bullets fired by SetSkillBullet and SetSkillRush, so an
    /// override runs when a projectile finishes.
    /// </summary>
    public virtual void Hit()
    {
        Debug.LogWarning((object) "override me");
    }

    public virtual void NextAction()
    {
        Debug.LogWarning((object) "override me");
    }

    /// <summary>
    /// Spawns effect EffectFileId for one phase of the skill, on or near TargetModel. It returns
    /// true when effects are hidden or a creation was requested. It returns false when the caster
    /// or target is missing, when TargetHit finds no definition, or when the fallback path meets an
    /// unknown state. Placement is tested in order: first the phase's PosFix flag (unattached world
    /// position), then StartPosWeapon (caster's weapon point), then the fallback (stored start
    /// position or attachment to the target).
    /// </summary>
    protected virtual bool SetSkillEffect(ESKILL_STATE eSkillState, uint EffectFileId, CBaseModelControl TargetModel)
    {
        if (!this.m_ViewEffect)
            return true;
        // Caster checks come first, so a hidden-effect call succeeds even with no caster.
        if ((UnityEngine.Object) this.m_BaseModel == (UnityEngine.Object) null || this.m_BaseModel.BaseObject == null)
            return false;
        if ((UnityEngine.Object) TargetModel == (UnityEngine.Object) null || TargetModel.BaseObject == null)
        {
            // A vanished target also clears the caster's current target before the method fails.
            this.m_BaseModel.BaseObject.SetTarget((CBaseObject) null);
            return false;
        }
        // Stays 0 for an unknown state. IsAttrib(0) is false, so such a state skips the PosFix
        // branch and falls to the weapon or fallback path.
        ESKILLACTION_ATTRIB eAttrib = (ESKILLACTION_ATTRIB) 0;
        // Only Start and Run take the target's attack speed, and only when their NoAttackSpeed
        // flag is clear. The three Target states always keep 1.
        float AttackSpeed = 1f;
        switch (eSkillState)
        {
            case ESKILL_STATE.Start:
                eAttrib = ESKILLACTION_ATTRIB.StartEffect_PosFix;
                if (TargetModel.BaseObject != null && !this.IsAttrib(ESKILLACTION_ATTRIB.StartNoAttackSpeed))
                {
                    AttackSpeed = TargetModel.BaseObject.AttackSpeed();
                    break;
                }
                break;
            case ESKILL_STATE.Run:
                eAttrib = ESKILLACTION_ATTRIB.RunEffect_PosFix;
                if (TargetModel.BaseObject != null && !this.IsAttrib(ESKILLACTION_ATTRIB.RunNoAttackSpeed))
                {
                    AttackSpeed = TargetModel.BaseObject.AttackSpeed();
                    break;
                }
                break;
            case ESKILL_STATE.TargetStart:
                eAttrib = ESKILLACTION_ATTRIB.TargetStartEffect_PosFix;
                break;
            case ESKILL_STATE.TargetRun:
                eAttrib = ESKILLACTION_ATTRIB.TargetRunEffect_PosFix;
                break;
            case ESKILL_STATE.TargetHit:
                eAttrib = ESKILLACTION_ATTRIB.TargetHitEffect_PosFix;
                break;
            default:
                Debug.LogError((object) "Out of Range");
                break;
        }
        // PosFix branch: the effect is created at a world position rather than attached. That
        // position is the target model's position, or the TargetStartActionPos property when the
        // phase's StartPosFix flag is set.
        if (this.IsAttrib(eAttrib))
        {
            Vector3 position;
            switch (eSkillState)
            {
                case ESKILL_STATE.Start:
                    position = !this.IsAttrib(ESKILLACTION_ATTRIB.StartEffect_StartPosFix) ? TargetModel.ModelTransform.position : this.TargetStartActionPos;
                    break;
                case ESKILL_STATE.Run:
                    position = !this.IsAttrib(ESKILLACTION_ATTRIB.RunEffect_StartPosFix) ? TargetModel.ModelTransform.position : this.TargetStartActionPos;
                    break;
                case ESKILL_STATE.TargetStart:
                    position = !this.IsAttrib(ESKILLACTION_ATTRIB.TargetStartEffect_StartPosFix) ? TargetModel.ModelTransform.position : this.TargetStartActionPos;
                    break;
                case ESKILL_STATE.TargetRun:
                    position = !this.IsAttrib(ESKILLACTION_ATTRIB.TargetRunEffect_StartPosFix) ? TargetModel.ModelTransform.position : this.TargetStartActionPos;
                    break;
                case ESKILL_STATE.TargetHit:
                    position = !this.IsAttrib(ESKILLACTION_ATTRIB.TargetHitEffect_StartPosFix) ? TargetModel.ModelTransform.position : this.TargetStartActionPos;
                    // TargetHit completes on its own path. It needs the definition for this node's
                    // chain index and returns false without one. It then creates the effect with
                    // only the target's rotation applied (no attack speed, no auto-scale, no
                    // tracking) and returns.
                    SSkillDEF? curSkillDef1 = this.m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef(this.m_NextNodeCnt);
                    if (!curSkillDef1.HasValue)
                        return false;
                    // Bits 4 and 2 of the skill definition add height offsets that stack. With
                    // ModelCenter 1.0 and ModelHeight 2.0, both bits raise the effect by 1.0 + 1.0
                    // = 2.0. TargetHitEffect_PosGround suppresses both.
                    if (!this.IsAttrib(ESKILLACTION_ATTRIB.TargetHitEffect_PosGround) && ((int) curSkillDef1.Value.Attrib & 4) != 0)
                        position.y += TargetModel.ModelCenter;
                    if (!this.IsAttrib(ESKILLACTION_ATTRIB.TargetHitEffect_PosGround) && ((int) curSkillDef1.Value.Attrib & 2) != 0)
                        position.y += TargetModel.ModelHeight * 0.5f;
                    // Only the target is checked here. If the target is gone when the callback
                    // runs, the effect still plays, just without the copied rotation.
                    Global.EffectMgr.CreateEffect(EffectFileId, position, (System.Action<CEffect>) (eff =>
                    {
                        if ((UnityEngine.Object) eff == (UnityEngine.Object) null)
                            return;
                        if ((UnityEngine.Object) TargetModel != (UnityEngine.Object) null)
                            eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                        eff.Play();
                    }));
                    return true;
                default:
                    Debug.LogError((object) "Out of Range");
                    return false;
            }
            // Shared creation for Start, Run, TargetStart and TargetRun in this branch. If the
            // target is gone when the callback runs, the effect ends at once. Otherwise it gets
            // attack speed, optional auto-scale and the target's rotation. Start and Run have no
            // auto-scale case here.
            Global.EffectMgr.CreateEffect(EffectFileId, position, (System.Action<CEffect>) (eff =>
            {
                if ((UnityEngine.Object) eff == (UnityEngine.Object) null)
                    return;
                if ((UnityEngine.Object) TargetModel == (UnityEngine.Object) null || TargetModel.BaseObject == null)
                {
                    eff.EffectEnd(true);
                }
                else
                {
                    eff.AttackSpeed = AttackSpeed;
                    switch (eSkillState)
                    {
                        case ESKILL_STATE.TargetStart:
                            // Auto-scale grows the effect only when the target's radius is above
                            // 1.5, using scale = radius * 0.05 + localScale.x + 0.5 on all three
                            // axes. For radius 2.0 and localScale.x 1.0 the offset is 0.1 and the
                            // scale 1.6. A radius of exactly 1.5 leaves the scale untouched.
                            if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetStartEffect_AutoScale))
                            {
                                float radius = TargetModel.BaseObject.ObjectRadius();
                                if (TargetModel.BaseObject.ObjectRadius() > 1.5f)
                                {
                                    float offset = radius * 0.5f * 0.1f;
                                    float scale = offset + (eff.transform.localScale.x + 0.5f);
                                    eff.transform.localScale = new Vector3(scale, scale, scale);
                                    break;
                                }
                                break;
                            }
                            break;
                        case ESKILL_STATE.TargetRun:
                            // Same rule and formula as TargetStart, keyed to the TargetRun flag.
                            if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetRunEffect_AutoScale))
                            {
                                float radius = TargetModel.BaseObject.ObjectRadius();
                                if (TargetModel.BaseObject.ObjectRadius() > 1.5f)
                                {
                                    float offset = radius * 0.5f * 0.1f;
                                    float scale = offset + (eff.transform.localScale.x + 0.5f);
                                    eff.transform.localScale = new Vector3(scale, scale, scale);
                                    break;
                                }
                                break;
                            }
                            break;
                        case ESKILL_STATE.TargetHit:
                            // Same rule again for TargetHit. It is only reachable through the
                            // weapon or fallback paths, because TargetHit returns earlier in the
                            // PosFix branch.
                            if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetHitEffect_AutoScale))
                            {
                                float radius = TargetModel.BaseObject.ObjectRadius();
                                if (TargetModel.BaseObject.ObjectRadius() > 1.5f)
                                {
                                    float offset = radius * 0.5f * 0.1f;
                                    float scale = offset + (eff.transform.localScale.x + 0.5f);
                                    eff.transform.localScale = new Vector3(scale, scale, scale);
                                    break;
                                }
                                break;
                            }
                            break;
                    }
                    eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                    eff.Play();
                    // Only the Start effect is remembered for StopEffect; effects of other phases
                    // are not tracked by this node.
                    if (eSkillState != ESKILL_STATE.Start)
                        return;
                    this.m_PlayEffect = eff;
                }
            }));
        }
        else if (this.IsAttrib(ESKILLACTION_ATTRIB.StartPosWeapon))
        {
            Vector3 position;
            switch (this.m_BaseModel.BaseObject.ObjectIdentity.m_Type)
            {
                // Heroes and characters use their right-hand weapon object, falling back to the
                // model position. A y of exactly 0 is replaced, not offset, by the caster's
                // ModelCenter: a weapon at (3, 0, 5) with ModelCenter 1.2 gives (3, 1.2, 5).
                case EOBJECT_TYPE.OBJECT_HERO:
                case EOBJECT_TYPE.OBJECT_CHARACTER:
                    GameObject gameObject = this.m_BaseModel.BaseObject.GetEquipmentGameObject(EITEM_EQUIP.ITEM_EQUIP_RWEAPON);
                    if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
                    {
                        position = gameObject.transform.position;
                        if ((double) position.y == 0.0)
                            position.y = this.m_BaseModel.ModelCenter;
                        break;
                    }
                    position = this.m_BaseModel.ModelTransform.position;
                    if ((double) position.y == 0.0)
                        position.y = this.m_BaseModel.ModelCenter;
                    break;
                case EOBJECT_TYPE.OBJECT_MONSTER:
                    // Monsters look for a child named "weapon" under the animation control's
                    // transform, else use the model transform, with the same y rule.
                    Transform child = this.m_BaseModel.m_AniContorl.transform.FindChild("weapon");
                    position = !((UnityEngine.Object) child != (UnityEngine.Object) null) ? this.m_BaseModel.m_ModelTransform.position : child.position;
                    if ((double) position.y == 0.0)
                        position.y = this.m_BaseModel.ModelCenter;
                    break;
                default:
                    // Any other object type uses the model position with the same y rule.
                    position = this.m_BaseModel.m_ModelTransform.position;
                    if ((double) position.y == 0.0)
                        position.y = this.m_BaseModel.ModelCenter;
                    break;
            }
            // No auto-scale on this path. Attack speed, target rotation and Start tracking follow
            // the other paths.
            Global.EffectMgr.CreateEffect(EffectFileId, TargetModel.AttachTransform, position, this.m_BaseModel.BaseObject.ObjectScale(), (System.Action<CEffect>) (eff =>
            {
                if ((UnityEngine.Object) eff == (UnityEngine.Object) null)
                    return;
                if ((UnityEngine.Object) TargetModel == (UnityEngine.Object) null || TargetModel.BaseObject == null)
                {
                    eff.EffectEnd(true);
                }
                else
                {
                    eff.AttackSpeed = AttackSpeed;
                    eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                    eff.Play();
                    if (eSkillState != ESKILL_STATE.Start)
                        return;
                    this.m_PlayEffect = eff;
                }
            }));
        }
        else
        {
            // Fallback branch. A phase's StartPosFix flag makes the effect spawn unattached at the
            // caster skill action's m_StartActionPos field, read directly rather than through
            // TargetStartActionPos. Without the flag the effect attaches to the target's
            // AttachTransform.
            bool useStartTrans = false;
            Vector3 startTransform = Vector3.zero;
            switch (eSkillState)
            {
                case ESKILL_STATE.Start:
                    if (this.IsAttrib(ESKILLACTION_ATTRIB.StartEffect_StartPosFix))
                    {
                        startTransform = this.m_BaseModel.BaseObject.SkillAct.m_StartActionPos;
                        useStartTrans = true;
                        break;
                    }
                    break;
                case ESKILL_STATE.Run:
                    if (this.IsAttrib(ESKILLACTION_ATTRIB.RunEffect_StartPosFix))
                    {
                        startTransform = this.m_BaseModel.BaseObject.SkillAct.m_StartActionPos;
                        useStartTrans = true;
                        break;
                    }
                    break;
                case ESKILL_STATE.TargetStart:
                    if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetStartEffect_StartPosFix))
                    {
                        startTransform = this.m_BaseModel.BaseObject.SkillAct.m_StartActionPos;
                        useStartTrans = true;
                        break;
                    }
                    break;
                case ESKILL_STATE.TargetRun:
                    if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetRunEffect_StartPosFix))
                    {
                        startTransform = this.m_BaseModel.BaseObject.SkillAct.m_StartActionPos;
                        useStartTrans = true;
                        break;
                    }
                    break;
                case ESKILL_STATE.TargetHit:
                    if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetHitEffect_StartPosFix))
                    {
                        startTransform = this.m_BaseModel.BaseObject.SkillAct.m_StartActionPos;
                        useStartTrans = true;
                        break;
                    }
                    break;
                default:
                    Debug.LogError((object) "Out of Range");
                    // An unknown state ends here with false, before anything is created.
                    return false;
            }
            // Both variants share the callback body except for UpdateParticleScale, which only the
            // attached variant calls.
            if (useStartTrans)
            {
                Global.EffectMgr.CreateEffect(EffectFileId, startTransform, (System.Action<CEffect>) (eff =>
                {
                    if ((UnityEngine.Object) eff == (UnityEngine.Object) null)
                        return;
                    // This callback rechecks both the target and the caster; losing either ends
                    // the effect immediately.
                    if ((UnityEngine.Object) TargetModel == (UnityEngine.Object) null || TargetModel.BaseObject == null || ((UnityEngine.Object) this.m_BaseModel == (UnityEngine.Object) null || this.m_BaseModel.BaseObject == null))
                    {
                        eff.EffectEnd(true);
                    }
                    else
                    {
                        eff.AttackSpeed = AttackSpeed;
                        bool useRadiusScale = false;
                        CBaseObject scaleObject = (CBaseObject) null;
                        // Auto-scale uses the caster's radius for Start and Run and the target's
                        // radius for the three Target states. The above-1.5 formula is the same.
                        switch (eSkillState)
                        {
                            case ESKILL_STATE.Start:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.StartEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = this.m_BaseModel.BaseObject;
                                    break;
                                }
                                break;
                            case ESKILL_STATE.Run:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.RunEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = this.m_BaseModel.BaseObject;
                                    break;
                                }
                                break;
                            case ESKILL_STATE.TargetStart:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetStartEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = TargetModel.BaseObject;
                                    break;
                                }
                                break;
                            case ESKILL_STATE.TargetRun:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetRunEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = TargetModel.BaseObject;
                                    break;
                                }
                                break;
                            case ESKILL_STATE.TargetHit:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetHitEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = TargetModel.BaseObject;
                                    break;
                                }
                                break;
                        }
                        if (useRadiusScale)
                        {
                            float radius = scaleObject.ObjectRadius();
                            if ((double) scaleObject.ObjectRadius() > 1.5)
                            {
                                float offset = (float) ((double) radius * 0.5 * 0.100000001490116);
                                float scale = offset + (eff.transform.localScale.x + 0.5f);
                                eff.transform.localScale = new Vector3(scale, scale, scale);
                            }
                        }
                        // Rotation is copied from the target model in every state, including Start
                        // and Run, whose scale comes from the caster.
                        eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                        eff.Play();
                        if (eSkillState != ESKILL_STATE.Start)
                            return;
                        this.m_PlayEffect = eff;
                    }
                }));
            }
            else
            {
                // Attached variant, sized by the caster's ObjectScale rather than the target's.
                Global.EffectMgr.CreateEffect(EffectFileId, TargetModel.AttachTransform, this.m_BaseModel.BaseObject.ObjectScale(), (System.Action<CEffect>) (eff =>
                {
                    if ((UnityEngine.Object) eff == (UnityEngine.Object) null)
                        return;
                    if ((UnityEngine.Object) TargetModel == (UnityEngine.Object) null || TargetModel.BaseObject == null || ((UnityEngine.Object) this.m_BaseModel == (UnityEngine.Object) null || this.m_BaseModel.BaseObject == null))
                    {
                        eff.EffectEnd(true);
                    }
                    else
                    {
                        eff.AttackSpeed = AttackSpeed;
                        bool useRadiusScale = false;
                        CBaseObject scaleObject = (CBaseObject) null;
                        switch (eSkillState)
                        {
                            case ESKILL_STATE.Start:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.StartEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = this.m_BaseModel.BaseObject;
                                    break;
                                }
                                break;
                            case ESKILL_STATE.Run:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.RunEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = this.m_BaseModel.BaseObject;
                                    break;
                                }
                                break;
                            case ESKILL_STATE.TargetStart:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetStartEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = TargetModel.BaseObject;
                                    break;
                                }
                                break;
                            case ESKILL_STATE.TargetRun:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetRunEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = TargetModel.BaseObject;
                                    break;
                                }
                                break;
                            case ESKILL_STATE.TargetHit:
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.TargetHitEffect_AutoScale))
                                {
                                    useRadiusScale = true;
                                    scaleObject = TargetModel.BaseObject;
                                    break;
                                }
                                break;
                        }
                        if (useRadiusScale)
                        {
                            float radius = scaleObject.ObjectRadius();
                            if ((double) scaleObject.ObjectRadius() > 1.5)
                            {
                                float offset = (float) ((double) radius * 0.5 * 0.100000001490116);
                                float scale = offset + (eff.transform.localScale.x + 0.5f);
                                eff.transform.localScale = new Vector3(scale, scale, scale);
                                // Only this attached path also passes the new scale to
                                // UpdateParticleScale.
                                eff.UpdateParticleScale(scale);
                            }
                        }
                        eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                        eff.Play();
                        if (eSkillState != ESKILL_STATE.Start)
                            return;
                        this.m_PlayEffect = eff;
                    }
                }));
            }
        }
        // Reaching here means a creation was requested; whether an effect actually appeared is
        // only known inside the callback.
        return true;
    }

    /// <summary>
    /// Fires a projectile for the current skill definition. It does nothing when bullets are
    /// hidden, and logs and stops when the caster, target or definition is missing or its Speed is
    /// not positive. The aim point is the chain-wide TargetStartActionPos property, as on the Rush
    /// path.
    /// </summary>
    protected virtual void SetSkillBullet(uint BulletFileID, CBaseModelControl TargetModel)
    {
        if (!this.m_ViewBullet)
            return;
        if ((UnityEngine.Object) this.m_BaseModel == (UnityEngine.Object) null || this.m_BaseModel.BaseObject == null || (UnityEngine.Object) TargetModel == (UnityEngine.Object) null)
        {
            Debug.LogWarning((object) "check null");
        }
        else
        {
            // The definition is picked by this node's chain index, so each node of a chain can
            // have its own speed, size and flags.
            SSkillDEF? curSkillDef = this.m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef(this.m_NextNodeCnt);
            if (!curSkillDef.HasValue)
                Debug.LogError((object) "SkillDef is null ");
            else if ((double) curSkillDef.Value.Speed <= 0.0)
            {
                Debug.LogError((object) "SkillDef Speed = 0.0f  ");
            }
            else
            {
                // Vector3 is a value type, so the aim point is copied now. A later change to the
                // stored position does not move an already requested bullet.
                Vector3 endTransform = this.TargetStartActionPos;
                Vector3 startTransform;
                // Definition bit 8 selects a falling shot that starts straight above the aim
                // point, Size units higher. With the aim point at (4, 0, 2) and Size 6 it starts
                // at (4, 6, 2).
                if (((int) curSkillDef.Value.Attrib & 8) != 0)
                {
                    startTransform = endTransform;
                    startTransform.y += curSkillDef.Value.Size;
                }
                else if (this.IsAttrib(ESKILLACTION_ATTRIB.BulletStartCharacterCenter))
                {
                    startTransform = this.m_BaseModel.ModelTransform.position;
                    startTransform.y += this.m_BaseModel.ModelCenter;
                }
                else if (this.IsAttrib(ESKILLACTION_ATTRIB.BulletStartCharacterBottom))
                {
                    startTransform = this.m_BaseModel.ModelTransform.position;
                }
                else
                {
                    GameObject gameObject = this.m_BaseModel.BaseObject.GetEquipmentGameObject(EITEM_EQUIP.ITEM_EQUIP_RWEAPON);
                    if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
                    {
                        startTransform = gameObject.transform.position;
                        if ((double) startTransform.y == 0.0)
                            startTransform.y = this.m_BaseModel.ModelCenter;
                    }
                    else
                    {
                        startTransform = this.m_BaseModel.ModelTransform.position;
                        if ((double) startTransform.y == 0.0)
                            startTransform.y = this.m_BaseModel.ModelCenter;
                    }
                }
                Global.EffectMgr.CreateBullet(BulletFileID, (System.Action<CBullet>) (bullet =>
                {
                    // The bullet arrives through a callback. A null bullet is ignored, and a
                    // target that is gone by then ends the bullet instead of firing it.
                    if ((UnityEngine.Object) bullet != (UnityEngine.Object) null)
                    {
                        if ((UnityEngine.Object) TargetModel == (UnityEngine.Object) null)
                        {
                            bullet.End();
                        }
                        else
                        {
                            if (((int) curSkillDef.Value.Attrib & 8) != 0)
                            {
                                bool aimTarget = true;
                                // Bit 1 turns off aiming at the target, in both shot types.
                                if (((int) curSkillDef.Value.Attrib & 1) != 0)
                                    aimTarget = false;
                                bool LineTarget = false;
                                // The falling shot becomes a line shot only when bits 4 and 2 are
                                // both set. It is fired with Vector3.zero as the first argument,
                                // while the straight shot passes the caster's position.
                                if (((int) curSkillDef.Value.Attrib & 4) != 0 && ((int) curSkillDef.Value.Attrib & 2) != 0)
                                    LineTarget = true;
                                bullet.InitMeteo(LineTarget, aimTarget, endTransform, TargetModel.gameObject, curSkillDef.Value.Speed);
                                bullet.Fire(Vector3.zero, startTransform, new EndCallbackBullet(this.Hit));
                            }
                            else
                            {
                                bool aimTarget = true;
                                if (((int) curSkillDef.Value.Attrib & 1) != 0)
                                    aimTarget = false;
                                bool Check = true;
                                // Straight-shot height starts at the target's ground y. Bit 4 adds
                                // ModelCenter, bit 2 adds half of ModelHeight, and either bit
                                // clears Check. With target y 0, ModelCenter 1.0 and ModelHeight
                                // 2.0, bit 4 alone gives 1.0, both bits give 2.0, and neither
                                // gives 0 with Check left true.
                                float targetHeight = TargetModel.ModelTransform.position.y;
                                if (((int) curSkillDef.Value.Attrib & 4) != 0)
                                {
                                    Check = false;
                                    targetHeight += TargetModel.ModelCenter;
                                }
                                if (((int) curSkillDef.Value.Attrib & 2) != 0)
                                {
                                    Check = false;
                                    targetHeight += TargetModel.ModelHeight * 0.5f;
                                }
                                // With Bullet_Unconditional_TargetHit_Play, the bullet is handed the
                                // action's hit effect id, or uint.MaxValue when that id is 0.
                                // Without the flag it gets 0.
                                uint effectFileID = 0;
                                if (this.IsAttrib(ESKILLACTION_ATTRIB.Bullet_Unconditional_TargetHit_Play))
                                    effectFileID = this.m_SkillAct.Value.TargetHitEffectId == 0U ? uint.MaxValue : this.m_SkillAct.Value.TargetHitEffectId;
                                bullet.Init(false, aimTarget, endTransform, targetHeight, TargetModel.gameObject, Check, curSkillDef.Value.Speed, effectFileID);
                                bullet.Fire(this.m_BaseModel.ModelTransform.position, startTransform, new EndCallbackBullet(this.Hit));
                            }
                        }
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Same placement rules as SetSkillBullet. The end point comes from the TargetStartActionPos
    /// property, so a chained node aims at the position stored by the first node. The one
    /// difference is that the bullet always gets effect id 0.
    /// </summary>
    protected virtual void SetSkillRush(uint BulletFileID, CBaseModelControl TargetModel)
    {
        if (!this.m_ViewBullet)
            return;
        if ((UnityEngine.Object) this.m_BaseModel == (UnityEngine.Object) null || this.m_BaseModel.BaseObject == null || (UnityEngine.Object) TargetModel == (UnityEngine.Object) null)
        {
            Debug.LogWarning((object) "null");
        }
        else
        {
            // Same chain-indexed definition lookup and Speed check as SetSkillBullet.
            SSkillDEF? curSkillDef = this.m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef(this.m_NextNodeCnt);
            if (!curSkillDef.HasValue)
                Debug.LogError((object) "SkillDef is null ");
            else if ((double) curSkillDef.Value.Speed <= 0.0)
            {
                Debug.LogError((object) "SkillDef Speed = 0.0f  ");
            }
            else
            {
                Vector3 endTransform = this.TargetStartActionPos;
                Vector3 startTransform;
                // Start point rules match SetSkillBullet: bit 8 puts it Size above the aim point,
                // otherwise center, bottom or weapon.
                if (((int) curSkillDef.Value.Attrib & 8) != 0)
                {
                    startTransform = endTransform;
                    startTransform.y += curSkillDef.Value.Size;
                }
                else if (this.IsAttrib(ESKILLACTION_ATTRIB.BulletStartCharacterCenter))
                {
                    startTransform = this.m_BaseModel.ModelTransform.position;
                    startTransform.y += this.m_BaseModel.ModelCenter;
                }
                else if (this.IsAttrib(ESKILLACTION_ATTRIB.BulletStartCharacterBottom))
                {
                    startTransform = this.m_BaseModel.ModelTransform.position;
                }
                else
                {
                    GameObject gameObject = this.m_BaseModel.BaseObject.GetEquipmentGameObject(EITEM_EQUIP.ITEM_EQUIP_RWEAPON);
                    if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
                    {
                        startTransform = gameObject.transform.position;
                        if ((double) startTransform.y == 0.0)
                            startTransform.y = this.m_BaseModel.ModelCenter;
                    }
                    else
                    {
                        startTransform = this.m_BaseModel.ModelTransform.position;
                        if ((double) startTransform.y == 0.0)
                            startTransform.y = this.m_BaseModel.ModelCenter;
                    }
                }
                Global.EffectMgr.CreateBullet(BulletFileID, (System.Action<CBullet>) (bullet =>
                {
                    if ((UnityEngine.Object) bullet != (UnityEngine.Object) null)
                    {
                        if ((UnityEngine.Object) TargetModel == (UnityEngine.Object) null)
                        {
                            bullet.End();
                        }
                        else
                        {
                            // Bit meanings match SetSkillBullet: 8 is a falling shot, 1 turns off
                            // aiming, and 4 with 2 makes a line shot.
                            if (((int) curSkillDef.Value.Attrib & 8) != 0)
                            {
                                bool aimTarget = true;
                                if (((int) curSkillDef.Value.Attrib & 1) != 0)
                                    aimTarget = false;
                                bool LineTarget = false;
                                if (((int) curSkillDef.Value.Attrib & 4) != 0 && ((int) curSkillDef.Value.Attrib & 2) != 0)
                                    LineTarget = true;
                                bullet.InitMeteo(LineTarget, aimTarget, endTransform, TargetModel.gameObject, curSkillDef.Value.Speed);
                                bullet.Fire(Vector3.zero, startTransform, new EndCallbackBullet(this.Hit));
                            }
                            else
                            {
                                bool aimTarget = true;
                                if (((int) curSkillDef.Value.Attrib & 1) != 0)
                                    aimTarget = false;
                                bool Check = true;
                                // Height and Check follow the same bit 4 and bit 2 sums as
                                // SetSkillBullet.
                                float targetHeight = TargetModel.ModelTransform.position.y;
                                if (((int) curSkillDef.Value.Attrib & 4) != 0)
                                {
                                    Check = false;
                                    targetHeight += TargetModel.ModelCenter;
                                }
                                if (((int) curSkillDef.Value.Attrib & 2) != 0)
                                {
                                    Check = false;
                                    targetHeight += TargetModel.ModelHeight * 0.5f;
                                }
                                bullet.Init(false, aimTarget, endTransform, targetHeight, TargetModel.gameObject, Check, curSkillDef.Value.Speed, 0U);
                                bullet.Fire(this.m_BaseModel.ModelTransform.position, startTransform, new EndCallbackBullet(this.Hit));
                            }
                        }
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Plays the sound file that the data manager's file list maps SoundPathIdx to. With the
    /// SEOtherUser option on, only sounds involving the hero pass the filter. With it off, every
    /// caster's sound plays.
    /// </summary>
    protected virtual void SetSkillSound(uint SoundPathIdx)
    {
        if ((UnityEngine.Object) this.m_BaseModel == (UnityEngine.Object) null || this.m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning((object) "check");
        }
        else
        {
            if (Global.GameMgr.m_Option.SEOtherUser)
            {
                // Monsters and NPCs play only while their target is the hero. Every other object
                // type plays only when it is the hero itself or an arena is active.
                switch (this.m_BaseModel.BaseObject.GetObjectType())
                {
                    case EOBJECT_TYPE.OBJECT_MONSTER:
                        if (this.m_BaseModel.BaseObject.GetTarget() != Global.HERO)
                            return;
                        break;
                    case EOBJECT_TYPE.OBJECT_NPC:
                        if (this.m_BaseModel.BaseObject.GetTarget() != Global.HERO)
                            return;
                        break;
                    default:
                        if (this.m_BaseModel.BaseObject != Global.HERO && !Global.ArenaMgr.IsArena)
                            return;
                        break;
                }
            }
            float speed = 1f;
            // With SoundSyncAttackSpeed, the caster's attack speed is passed to PlaySFX as the
            // speed, for example 1.5 instead of the default 1.
            if (this.IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.SoundSyncAttackSpeed))
                speed = this.m_BaseModel.BaseObject.AttackSpeed();
            Global.SoundAction.PlaySFX(Global.DataMgr.GetFileListPath(SoundPathIdx), speed);
        }
    }

    /// <summary>
    /// True when any bit of eAttrib is set in EffectAttrib, so a combined mask matches on any
    /// overlap and 0 always returns false. m_SkillAct.Value throws InvalidOperationException when
    /// Init left it empty.
    /// </summary>
    public bool IsAttrib(ESKILLACTION_ATTRIB eAttrib)
    {
        return ((int) this.m_SkillAct.Value.EffectAttrib & (int) eAttrib) != 0;
    }

    /// <summary>
    /// Same overlap test, against SoundAttrib.
    /// </summary>
    public bool IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB eAttrib)
    {
        return ((int) this.m_SkillAct.Value.SoundAttrib & (int) eAttrib) != 0;
    }

    /// <summary>
    /// Shows or hides the caster's right-hand weapon. A transformed caster uses the R_Weapon_Dummy
    /// part from its transform manager. If that part has no parts info, hiding starts the model's
    /// Co_WaitHideWeapon coroutine by name and showing stops it. An untransformed caster toggles
    /// its equipped right weapon and does nothing when the slot or its parts info is empty.
    /// </summary>
    protected void SetHideWeapon(bool Active)
    {
        if ((UnityEngine.Object) this.m_BaseModel == (UnityEngine.Object) null || this.m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning((object) "check");
        }
        else
        {
            if (this.m_BaseModel.BaseObject.ObjectState.IsTransform)
            {
                CTransformManager.CTransPartsInfo transParts = this.m_BaseModel.BaseObject.TransformMgr[ECHAR_PARTS.R_Weapon_Dummy];
                if (transParts != null && transParts.PartsInfo != null)
                    transParts.PartsInfo.m_Go.SetActive(Active);
                else if (!Active)
                    this.m_BaseModel.StartCoroutine("Co_WaitHideWeapon");
                else
                    this.m_BaseModel.StopCoroutine("Co_WaitHideWeapon");
            }
            else
            {
                CEquipItemInfo.CItemInfo itemInfo = this.m_BaseModel.BaseObject.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
                if (itemInfo == null)
                {
                    itemInfo = this.m_BaseModel.BaseObject.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
                    if (itemInfo == null)
                        return;
                }
                if (itemInfo.PartsInfo == null)
                    return;
                itemInfo.PartsInfo.m_Go.SetActive(Active);
            }
        }
    }

    /// <summary>
    /// Forgets the Start effect without calling EffectEnd, so StopEffect can no longer end it.
    /// </summary>
    protected void ClearEffect()
    {
        if (!((UnityEngine.Object) this.m_PlayEffect != (UnityEngine.Object) null))
            return;
        this.m_PlayEffect = (CEffect) null;
    }

    /// <summary>
    /// Ends the tracked Start effect with EffectEnd(false), where the creation callbacks use true
    /// when aborting. It then runs the completion callback once and clears it. Repeated calls
    /// neither end the effect twice nor notify twice.
    /// </summary>
    public void StopEffect()
    {
        if ((UnityEngine.Object) this.m_PlayEffect != (UnityEngine.Object) null)
        {
            this.m_PlayEffect.EffectEnd(false);
            this.m_PlayEffect = (CEffect) null;
        }
        if (this.m_SkillActCallback == null)
            return;
        this.m_SkillActCallback();
        this.m_SkillActCallback = (SkillActionCallback) null;
    }
}
