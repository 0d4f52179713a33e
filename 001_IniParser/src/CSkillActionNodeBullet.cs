/*
 * Runs one bullet step of a skill chain for a model. ActionStart resets the per-run flags,
 * captures the target, applies display options, starts effects and the clip, and registers
 * animation callbacks. The clip's Return event fires the bullet in AniRunEvent, extra repeats go
 * to AniMultiRunEvent, and the end event calls ActionEnd. ActionEnd either hands the completion
 * callback to m_NextNode or plays idle and invokes it. Hit and ActionEnd share IsEnd, IsHit and
 * IsFire to decide which of them releases the target.
 */
using UnityEngine;
using System;

public class CSkillActionNodeBullet : CSkillActionNode
{
	/// <summary>
	/// Set when ActionEnd finishes the last node, so Hit knows whether the end has already
	/// happened.
	/// </summary>
	private bool		IsEnd;
	/// <summary>
	/// Set by Hit; on the last node, ActionEnd clears m_Target only when this and IsFire are both
	/// true.
	/// </summary>
	private bool		IsHit;
	private bool		IsFire;
	/// <summary>
	/// Captured once in ActionStart and read by the later animation callbacks and by Hit, so a
	/// change of target mid-run does not redirect this node.
	/// </summary>
	private CBaseObject	m_Target;


	public CSkillActionNodeBullet( CBaseModelControl BaseModel )
	{
		m_BaseModel		= BaseModel;
		m_ActionType	= ESKILL_ACTION_TYPE.Bullet;
	}

	/// <summary>
	/// Stores the action data; for monsters it also registers a sound reference when the sound id
	/// maps to a non-empty path, so SkillAct must hold a value there.
	/// </summary>
	public override void Init( SSkillAction? SkillAct )
	{
		if( m_BaseModel == null || m_BaseModel.BaseObject == null )
		{
			Debug.LogWarning( "check" );
			return;
		}

		m_SkillAct	= SkillAct;

		if( m_BaseModel.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_MONSTER )
		{
			string Sound	= Global.DataMgr.GetFileListPath( SkillAct.Value.SoundId );

			if( string.IsNullOrEmpty( Sound ) == false )
			{
				Global.AssetBundleMgr.AddSoundREF( SkillAct.Value.SoundId );
			}
		}
	}

	public override void ActionStart( SkillActionCallback callback, int NextNodeCnt )
	{
		// Cleared before the null check, so a reused node never carries flags over from its
		// previous run.
		IsEnd		= false;
		IsHit		= false;
		IsFire		= false;

		if( m_BaseModel == null || m_BaseModel.BaseObject == null )
		{
			Debug.LogWarning( "check" );
			return;
		}

		m_SkillActCallback	= callback;
		m_NextNodeCnt		= NextNodeCnt;
		m_Target			= m_BaseModel.BaseObject.GetTarget();

		// Only the first node of a chain (count 0) records the start positions; linked nodes keep
		// them.
		if( 0 == NextNodeCnt )
		{
			if( m_Target != null && m_Target.Unit != null )
			{
				TargetStartActionPos	= m_Target.Unit.ModelTransform.position;
			}

			m_BaseModel.BaseObject.SkillAct.m_StartActionPos	= m_BaseModel.ModelTransform.position;
		}

		if( IsAttrib( ESKILLACTION_ATTRIB.StopShadow ) )
		{
			m_BaseModel.ChangeAttachShadow( ESHADOW_ATTACH_TYPE.Base );
		}

		if( IsAttrib( ESKILLACTION_ATTRIB.HideWeapon ) )
		{
			SetHideWeapon( false );
		}

		m_ViewBullet	= true;
		m_ViewEffect	= true;

		// Heroes always show bullets and gate effects by the Effect option; other players and
		// monsters tie both to their own option. Any other type logs and aborts before animation
		// starts.
		switch( m_BaseModel.BaseObject.ObjectIdentity.m_Type )
		{
		case EOBJECT_TYPE.OBJECT_HERO:		m_ViewEffect	= Global.GameMgr.m_Option.Effect;			break;
		case EOBJECT_TYPE.OBJECT_CHARACTER:m_ViewBullet = m_ViewEffect	= Global.GameMgr.m_Option.EffectOtherUser;	break;
		case EOBJECT_TYPE.OBJECT_MONSTER:	m_ViewBullet = m_ViewEffect = Global.GameMgr.m_Option.EffectMonster;	break;
		default:	Debug.LogError( "Out of Range" );	return;
		}

		if( m_SkillAct.Value.StartEffectId != 0 )
		{
			// A failed start effect returns with no end event registered, so this node does not
			// invoke the callback.
			if( SetSkillEffect( ESKILL_STATE.Start, m_SkillAct.Value.StartEffectId, m_BaseModel ) == false )
			{
				return;
			}
		}

		if( m_SkillAct.Value.TargetStartEffectId != 0 && m_Target != null && m_Target.Unit != null )
		{
			if( SetSkillEffect( ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, m_Target.Unit ) == false )
			{
				return;
			}
		}

		if( m_SkillAct.Value.AniId != 0 )
		{
			SSkillDEF? SkillDef		= m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef( m_NextNodeCnt );

			// A clip with built-in return events, or a single-count skill, just plays at AniSpeed
			// times attack speed, e.g. 1.2 × 1.5 = 1.8.
			if( true == m_BaseModel.m_AniContorl.IsReturnEventClips( m_SkillAct.Value.AniId ) ||
				SkillDef.Value.Count == 1 )
			{
				m_BaseModel.m_AniContorl.SetAnimationSpeed( m_SkillAct.Value.AniId, m_SkillAct.Value.AniSpeed * m_BaseModel.BaseObject.AttackSpeed());
				m_BaseModel.m_AniContorl.CrossFade( m_SkillAct.Value.AniId );
			}
			else	if( SkillDef.Value.Count > 1 )
			{
				m_BaseModel.m_AniContorl.SetMulitAnimationEvent( m_SkillAct.Value.AniId,(float)SkillDef.Value.CastingTime, SkillDef.Value.Count, (float)SkillDef.Value.CountDelayTime );
				m_BaseModel.m_AniContorl.SetAnimationSpeed( m_SkillAct.Value.AniId, m_SkillAct.Value.AniSpeed * m_BaseModel.BaseObject.AttackSpeed());
				m_BaseModel.m_AniContorl.CrossFade( m_SkillAct.Value.AniId );
			}

			m_BaseModel.m_AniContorl.SetAniEndEvent( m_SkillAct.Value.AniId, AniEndEvent, AniRunEvent );

			// One AniMultiRunEvent handler is queued per repeat, e.g. Count 3 queues three, each
			// firing one extra bullet.
			if( SkillDef.Value.Count > 1 )
			{
				for( uint i = 0; i < SkillDef.Value.Count; i++ )
				{
					m_BaseModel.m_AniContorl.AddMulitAniReturnEvent( AniMultiRunEvent );
				}
			}
		}
		else
		{
			// With no clip no end event will come, so the callback runs here, but only on the last
			// node.
			if( m_SkillActCallback != null && m_NextNode == null )
			{
				m_SkillActCallback();
				m_SkillActCallback	= null;
			}

			Debug.LogWarning( "[          Check        S.B]" );
			return;
		}

		if( IsAttrib( ESKILLACTION_ATTRIB.StartEffectShake ) )
		{
			if( Global.HERO.Unit == m_BaseModel )
			{
				Global.CameraAction.ShakeCurve( (ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue );
			}
		}

		// Sounds flagged RunPlay wait for the Return event in AniRunEvent instead.
		if( m_SkillAct.Value.SoundId != 0 && IsSoundAttrib( ESKILLACTION_SOUND_ATTRIB.RunPlay ) == false )
		{
			SetSkillSound( m_SkillAct.Value.SoundId );
		}
	}

	/// <summary>
	/// Acts only on this clip's Return event: plays the deferred sound, marks the fire, shoots at
	/// the captured target and replays the target start effect.
	/// </summary>
	public void AniRunEvent( uint AniID, string AniName, EAniEventType AniEventType )
	{
		if( AniID == m_SkillAct.Value.AniId && EAniEventType.Return == AniEventType )
		{
			if( IsSoundAttrib( ESKILLACTION_SOUND_ATTRIB.RunPlay )  == true )
			{
				if( m_SkillAct.Value.SoundId != 0 )
				{
					SetSkillSound( m_SkillAct.Value.SoundId );
				}
			}

			IsFire	= true;

			if( m_SkillAct.Value.RunEffectId != 0 )
			{
				if( m_Target != null && m_Target.Unit != null )
				{
					SetSkillBullet( m_SkillAct.Value.RunEffectId, m_Target.Unit );
				}
				else
				{
					Debug.Log( "Target == null or Target.Unit == null" );
				}
			}

			if( m_SkillAct.Value.TargetStartEffectId != 0 && m_Target != null && m_Target.Unit != null )
			{
				SetSkillEffect( ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, m_Target.Unit);
			}
		}
	}

	public void AniMultiRunEvent( uint AniID, string AniName, EAniEventType AniEventType )
	{
		if( AniID == m_SkillAct.Value.AniId && EAniEventType.Return == AniEventType )
		{
			if( m_SkillAct.Value.RunEffectId != 0 )
			{
				if( m_Target != null && m_Target.Unit != null )
				{
					SetSkillBullet( m_SkillAct.Value.RunEffectId, m_Target.Unit );
				}
				else
				{
					Debug.Log( "Target == null or Target.Unit == null" );
				}
			}
		}
	}

	/// <summary>
	/// Any end event except Cancel ends the node; a cancelled clip does not call ActionEnd.
	/// </summary>
	public void AniEndEvent( uint AniID, string AniName, EAniEventType AniEventType )
	{
		if( AniEventType != EAniEventType.Cancel )
		{
			ActionEnd();
		}
	}

	public override void ActionEnd()
	{
		if( m_BaseModel == null || m_BaseModel.BaseObject == null )
		{
			Debug.LogWarning( "check" );
			return;
		}

		if( IsAttrib( ESKILLACTION_ATTRIB.StopShadow ) )
		{
			m_BaseModel.ChangeAttachShadow( ESHADOW_ATTACH_TYPE.Footsteps );
		}

		if( IsAttrib( ESKILLACTION_ATTRIB.HideWeapon ) )
		{
			SetHideWeapon( true );
		}

		// Mid-chain, a living unstunned caster starts the next node with count plus one, so
		// GetCurSkillDef reads one child deeper; stun or death invokes the callback and stops the
		// chain.
		if( m_NextNode != null )
		{
			if( m_BaseModel.BaseObject.ObjectState.IsDie == false )
			{
				if( m_BaseModel.BaseObject.ObjectState.IsStun == true )
				{
					if( m_SkillActCallback != null )
					{
						m_SkillActCallback();
						m_SkillActCallback	= null;
					}
				}
				else
				{
					// The next node takes over the completion callback, so in a chain it runs when
					// the last node ends, or here on stun or death.
					SkillActionCallback NextCallback	= m_SkillActCallback;
					m_SkillActCallback	= null;
					m_NextNode.ActionStart( NextCallback, ++m_NextNodeCnt );
				}
			}
			else
			{
				if( m_SkillActCallback != null )
				{
					m_SkillActCallback();
					m_SkillActCallback	= null;
				}

				if( m_Target != null )
				{
					m_Target	= null;
				}
			}
			
		}
		else
		{
			if( m_BaseModel.BaseObject.ObjectState.IsDie == false )
			{
				if( m_SkillAct.Value.AniId != 0 )
				{
					m_BaseModel.m_AniContorl.CrossFade( m_BaseModel.m_AniContorl[EAnimationType.Idle] );
				}
			}

			IsEnd	= true;

			// If the hit has not arrived yet, Hit releases the target later because IsEnd is now
			// true.
			if( IsHit == true && IsFire == true  )
			{
				m_Target	= null;
			}

			if( m_SkillActCallback != null )
			{
				m_SkillActCallback();
				m_SkillActCallback	= null;
			}
		}
	}

	/// <summary>
	/// Plays the hit feedback; on the last node it releases the target only once ActionEnd and the
	/// fire have both happened, covering the order ActionEnd cannot.
	/// </summary>
	public override void	Hit()
	{
		// EffectAttrib is a bit field; only the TARGET_CAMERA_SHAKE bit is tested.
		if( ( m_SkillAct.Value.EffectAttrib & (uint)ESKILLACTION_EFFECT_ATTRIB.TARGET_CAMERA_SHAKE ) != 0 )
		{
			if( Global.HERO.Unit == m_BaseModel )
			{
				Global.CameraAction.ShakeCurve( (ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue );
			}
		}

		if( m_SkillAct.Value.TargetHitEffectId != 0 &&  m_Target != null && m_Target.Unit != null )
		{
			SetSkillEffect( ESKILL_STATE.TargetHit, m_SkillAct.Value.TargetHitEffectId, m_Target.Unit);
		}

		IsHit	= true;

		if( m_NextNode == null && IsEnd == true && IsFire == true  )
		{
			m_Target	= null;
		}
	}
}
