/*
 * Plays one "Play" step of a skill action chain: it records the caster's target, applies shadow
 * and weapon changes, shows start effects, sound and an animation, then reacts to that animation's
 * events. Init registers the sound reference for monsters. ActionStart drives the visible start.
 * AniRunEvent fires the run effects, deferred sound and shake on the animation's Return event.
 * AniEndEvent and ActionEnd restore shadow and weapon, then hand the callback to the next node
 * with an incremented count, or finish the chain. The node count passed between nodes selects the
 * current skill definition, and start positions are captured only when it is zero.
 */
using UnityEngine;
using System;

/** @brief CSkillActionNodePlay
 */
public class CSkillActionNodePlay : CSkillActionNode
{
    /// <summary>
    /// The action type is fixed to Play here, so the base class's type field identifies this node
    /// kind.
    /// </summary>
    public CSkillActionNodePlay(CBaseModelControl BaseModel)
    {
        m_BaseModel = BaseModel;
        m_ActionType = ESKILL_ACTION_TYPE.Play;
    }    
    /** @brief 노드 초기화 */
    public override void Init(SSkillAction? SkillAct)
    {
        // The action is stored before the null checks. Every later read goes through .Value, which
        // throws InvalidOperationException if the stored SSkillAction? is null.
        m_SkillAct = SkillAct;

        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
            return;
        
        // Only monster casters register the sound reference, and only when the data manager
        // returns a non-empty file-list path for the sound id.
        if(m_BaseModel.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_MONSTER)
        {
            string fileListpath = Global.DataMgr.GetFileListPath(m_SkillAct.Value.SoundId);

            if (string.IsNullOrEmpty(fileListpath) == false)
            {
                Global.AssetBundleMgr.AddSoundREF(m_SkillAct.Value.SoundId);
            }
        }
    }

    /** @brief 노드 시작 함수 */
    public override void ActionStart(SkillActionCallback callback, int NextNodeCnt)
    {
        // Callback and count are stored before the null check, so ActionEnd and the animation
        // handlers can read them.
        m_SkillActCallback = callback;
        m_NextNodeCnt = NextNodeCnt;

        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }

        // The target is written into the caster's shared skill action state, so AniRunEvent and
        // ActionEnd, which run later from animation events, read the same target. ActionEnd clears
        // it on the last node.
        CBaseObject target = m_BaseModel.BaseObject.GetTarget();

        m_BaseModel.BaseObject.SkillAct.Target = target;

        // A count of zero marks the first node of a chain, so caster and target start positions
        // are captured once per chain and kept by later nodes.
        if (NextNodeCnt == 0)
        {
            if (target != null && target.Unit != null)
            {
                TargetStartActionPos = target.Unit.ModelTransform.position;
            }

            m_BaseModel.BaseObject.SkillAct.m_StartActionPos = m_BaseModel.ModelTransform.position ; 
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.StopShadow))
        {
            m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.Base);
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.HideWeapon))
        {
            SetHideWeapon(false) ;
        }

        // Effect visibility follows the option for the caster's kind: hero, other character or
        // monster. Any other object type logs an error and returns before any effect, sound or
        // animation starts.
        m_ViewEffect = true;
        switch (m_BaseModel.BaseObject.ObjectIdentity.m_Type)
        {
            case EOBJECT_TYPE.OBJECT_HERO:
                {
                    m_ViewEffect = Global.GameMgr.m_Option.Effect;
                }
                break;
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                {
                    m_ViewEffect = Global.GameMgr.m_Option.EffectOtherUser;
                }
                break;
            case EOBJECT_TYPE.OBJECT_MONSTER:
                {
                    m_ViewEffect = Global.GameMgr.m_Option.EffectMonster;
                }
                break;
            default:
                {
                    Debug.LogError("Out of Range");
                    return;
                }
        }

        // If the start effect cannot be set, the node ends at once through ActionEnd, which still
        // advances the chain.
        if (m_SkillAct.Value.StartEffectId != 0)
        {
            if (SetSkillEffect(ESKILL_STATE.Start, m_SkillAct.Value.StartEffectId, m_BaseModel) == false)
            {
                Debug.Log("Wait End");
                ActionEnd();
                return;
            }
        }

        // Target effects need a target with a unit. A failure ends the node the same way as the
        // caster's start effect.
        if (target != null && target.Unit != null)
        {
            if (m_SkillAct.Value.TargetStartEffectId != 0)
            {
                if (SetSkillEffect(ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, target.Unit) == false)
                {
                    Debug.Log("Wait End");
                    ActionEnd();
                    return;
                }
            }
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.StartEffectShake))
        {
            // The camera shakes only when the caster model is the local hero's unit, so other
            // objects' skills leave this camera still.
            if(Global.HERO.Unit == m_BaseModel) 
            {
                Global.CameraAction.ShakeCurve((ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue);
            }
        }

        // 사운드 재생
        if (m_SkillAct.Value.SoundId != 0)
        {
            // Sounds flagged RunPlay are deferred to the Return event in AniRunEvent. All other
            // sounds play here at start.
            if (IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.RunPlay) == false)
            {
                SetSkillSound(m_SkillAct.Value.SoundId);
            }
        }
    
        // 애니메이션
        if (m_SkillAct.Value.AniId != 0)  
        {
            // Playback speed is the table speed scaled by the caster's attack speed. For example,
            // 1.0 at attack speed 1.2 plays at 1.2.
            m_BaseModel.m_AniContorl.SetAnimationSpeed((uint)m_SkillAct.Value.AniId, (m_SkillAct.Value.AniSpeed * m_BaseModel.BaseObject.AttackSpeed()));
            if(m_NextNodeCnt > 0)
            {
                SSkillDEF? SkillDef = m_BaseModel.BaseObject.SkillAct.GetCurSkillDef(m_NextNodeCnt - 1);
                if((SkillDef.Value.Attrib & (uint)ESKILL_ATTRIB.ATTRIB1_SKILL_CONTEXT) > 0)
                {
                    m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
                }
                else
                {
                    m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
                }
            }
            else
            {
                m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
            }

            // With UnconditionalEndAniCallBack, AniEndEvent is registered as the unconditional end
            // callback instead of the per-animation end handler. AniRunEvent is registered in both
            // cases.
            if(IsAttrib(ESKILLACTION_ATTRIB.UnconditionalEndAniCallBack) == true)
            {
                m_BaseModel.m_AniContorl.SetAniEndEvent(m_SkillAct.Value.AniId, null, AniRunEvent);
                m_BaseModel.m_AniContorl.SetUnconditionalEndAniamtionCallBack(AniEndEvent);
            }
            else
            {
                m_BaseModel.m_AniContorl.SetAniEndEvent(m_SkillAct.Value.AniId, AniEndEvent, AniRunEvent);
            }
        }
        else
        {
            // With no animation there is no event to wait for, so the node ends immediately.
            ActionEnd();
        }
    }

	/// <summary>
	/// Only a Complete event for this node's animation id ends the node. Any other id or event type
	/// only restores the shadow and shows the weapon again.
	/// </summary>
	public void AniEndEvent( uint AniID, string AniName, EAniEventType AniEventType )
	{
	    if( AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Complete )
	    {
	        ActionEnd() ;
	    }
	    else
        {
            if (IsAttrib(ESKILLACTION_ATTRIB.StopShadow) && m_BaseModel != null)
            {
                m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.Footsteps);
            }

            if (IsAttrib(ESKILLACTION_ATTRIB.HideWeapon))
            {
                SetHideWeapon(true) ;
            }
        }

        // When a next node exists, ActionEnd has already passed the callback on and nulled it.
        // Only the last node invokes it here, once, and then clears it.
        if (m_SkillActCallback != null && m_NextNode == null)
        {
            m_SkillActCallback.Invoke();
            m_SkillActCallback = null;
        }
	}

	/// <summary>
	/// Reacts only to the Return event of this node's animation. It plays the shake, the RunPlay
	/// sound and the run effect on the caster, plus run and hit effects on the target stored by
	/// ActionStart.
	/// </summary>
	public void AniRunEvent( uint AniID, string AniName, EAniEventType AniEventType )
	{
        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }

        if (AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Return) 
	    {		
	        if(IsAttrib(ESKILLACTION_ATTRIB.RunEffectShake))
	        {
                if (Global.HERO.Unit == m_BaseModel) 
                {
                    Global.CameraAction.ShakeCurve((ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue);
                }
	        }

            // 사운드 재생
            if (m_SkillAct.Value.SoundId != 0)
            {
                if (IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.RunPlay))
                {
                    SetSkillSound(m_SkillAct.Value.SoundId);
                }
            }
        
	        // 이펙트 재생
	        if(m_SkillAct.Value.RunEffectId != 0)
	        {
                SetSkillEffect(ESKILL_STATE.Run, m_SkillAct.Value.RunEffectId, m_BaseModel);	        
	        }
	        
	        CBaseObject target = m_BaseModel.BaseObject.SkillAct.Target;

            if(target != null && target.Unit != null)
            {
                if(m_SkillAct.Value.TargetRunEffectId != 0)
                {
                    SetSkillEffect(ESKILL_STATE.TargetRun, m_SkillAct.Value.TargetRunEffectId, target.Unit);                
                }

                if (m_SkillAct.Value.TargetHitEffectId != 0)
                {
                    SetSkillEffect(ESKILL_STATE.TargetHit, m_SkillAct.Value.TargetHitEffectId, target.Unit);                
                }
            }

            // Here the current count is passed, not count minus one. When that definition has
            // ATTRIB1_SKILL_CONTEXT, the node ends at Return instead of waiting for Complete.
            SSkillDEF? SkillDef = m_BaseModel.BaseObject.SkillAct.GetCurSkillDef(m_NextNodeCnt);
            if((SkillDef.Value.Attrib & (uint)ESKILL_ATTRIB.ATTRIB1_SKILL_CONTEXT) > 0)
            {
                ActionEnd();
            }
	    }
	}

    /** @brief 노드 종료 함수 */
    public override void ActionEnd()
    {
        // Reverses ActionStart's changes: the shadow goes back to Footsteps and the weapon is
        // shown again.
        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.StopShadow))
        {
            m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.Footsteps);
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.HideWeapon))
        {
            SetHideWeapon(true);
        }

        // The count is incremented before the hand-off, so the next node learns its position. For
        // example, the first node passes 1.
        m_NextNodeCnt++;

        if (m_NextNode != null)
        {
            // A living caster that is not stunned starts the next node and hands over the
            // callback. A stunned or dead caster stops the chain and invokes the callback
            // directly.
            if (m_BaseModel.BaseObject.ObjectState.IsDie == false)
            {
                if (m_BaseModel.BaseObject.ObjectState.IsStun == true)
                {
                    if (m_SkillActCallback != null)
                    {
                        m_SkillActCallback.Invoke();
                        m_SkillActCallback = null;
                    }
                }
                else
                {
                    m_NextNode.ActionStart(m_SkillActCallback, m_NextNodeCnt);
                    m_SkillActCallback = null;
                    // The idle cross-fade runs after the next node has started, so its animation
                    // is overridden when this attribute is set.
                    if (IsAttrib(ESKILLACTION_ATTRIB.ActionEndUnconditionalPlayIdle))
                    {
                        m_BaseModel.m_AniContorl.CrossFade(m_BaseModel.m_AniContorl[EAnimationType.Idle]);
                    }
                }
            }
            else
            {
                if (m_SkillActCallback != null)
                {
                    m_SkillActCallback.Invoke();
                    m_SkillActCallback = null;
                }
            }
        }
        else
        {
            // On the last node, a living caster returns to idle if this node played an animation
            // or the attribute forces it. The shared target is then cleared whether the caster is
            // alive or dead.
            if (m_BaseModel.BaseObject.ObjectState.IsDie == false)
            {
                if (m_SkillAct.Value.AniId != 0 || IsAttrib(ESKILLACTION_ATTRIB.ActionEndUnconditionalPlayIdle))
                {
                    m_BaseModel.m_AniContorl.CrossFade(m_BaseModel.m_AniContorl[EAnimationType.Idle]);
                }
            }

            m_BaseModel.BaseObject.SkillAct.Target = null;
        }
    }
};
