/*
 * Runs one dash step of a skill chain for a model. ActionStart stores the target on the caster's
 * shared SkillAct record, starts effects and the clip, and calls ReadDash last. The animation
 * callbacks and Hit read the target back from that record, and Hit clears it, so run effects after
 * the hit are skipped. Hit also sets m_bCallHit, which the clip-end handler waits for. Chaining to
 * m_NextNode and invoking the completion callback happen in ActionEnd and NextAction, not in the
 * animation-end handler.
 */
using UnityEngine;

using Navigation;

public class CSkillActionNodeDash : CSkillActionNode
{
	/// <summary>
	/// False from each ActionStart until Hit runs; AniEndEvent ignores non-Complete end events
	/// while it is false.
	/// </summary>
	private bool	m_bCallHit;

	public CSkillActionNodeDash( CBaseModelControl BaseModel )
	{
		m_BaseModel		= BaseModel;
		m_ActionType	= ESKILL_ACTION_TYPE.Dash;
	}

	/// <summary>
	/// Stores the action data and, for monsters, registers the sound when its path is non-empty;
	/// SkillAct must hold a value in that case.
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
		if( m_BaseModel == null || m_BaseModel.BaseObject == null )
		{
			Debug.LogWarning( "check" );
			return;
		}

		m_bCallHit			= false;
		m_SkillActCallback	= callback;
		m_NextNodeCnt		= NextNodeCnt;

		CBaseObject			Target;

		Target	= m_BaseModel.BaseObject.GetTarget();
		// Kept on the caster rather than in this node, so the later callbacks and Hit all see the
		// same target until Hit nulls it.
		m_BaseModel.BaseObject.SkillAct.Target		= Target;

		// Only the first node of a chain (count 0) records the start positions.
		if( 0 == NextNodeCnt )
		{
			if( Target != null && Target.Unit != null )
			{
				TargetStartActionPos	= Target.Unit.ModelTransform.position;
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

		// Heroes always show bullets and gate effects by Effect; other players and monsters use
		// their own option; any other type aborts here.
		switch( m_BaseModel.BaseObject.ObjectIdentity.m_Type )
		{
		case EOBJECT_TYPE.OBJECT_HERO:		m_ViewEffect	= Global.GameMgr.m_Option.Effect;			break;
		case EOBJECT_TYPE.OBJECT_CHARACTER:m_ViewBullet = m_ViewEffect	= Global.GameMgr.m_Option.EffectOtherUser;	break;
		case EOBJECT_TYPE.OBJECT_MONSTER:	m_ViewBullet = m_ViewEffect = Global.GameMgr.m_Option.EffectMonster;	break;
		default:	Debug.LogError( "Out of Range" );	return;
		}

		if( m_SkillAct.Value.StartEffectId != 0 )
		{
			// A failed start effect runs ActionEnd, which restores shadow and weapon and starts
			// the next node when one exists.
			if( SetSkillEffect( ESKILL_STATE.Start, m_SkillAct.Value.StartEffectId, m_BaseModel ) == false )
			{
				Debug.Log( "Error... Dash... SetSkillEffect... Start" );
				ActionEnd();
				return;
			}
		}

		if( m_SkillAct.Value.TargetStartEffectId != 0 && Target != null && Target.Unit != null )
		{
			if( SetSkillEffect( ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, Target.Unit ) == false )
			{
				Debug.Log( "Error... Dash... SetSkillEffect... TargetStart" );
				ActionEnd();
				return;
			}
		}

		if( m_SkillAct.Value.AniId != 0 )
		{
			SSkillDEF? SkillDef		= m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef( m_NextNodeCnt );

			// A clip with return events or a single-count skill plays at AniSpeed times attack
			// speed; counts above 1 first get repeated events from CastingTime and CountDelayTime.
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

			// AniEndEvent in this class never calls ActionEnd; here ActionEnd is reached through
			// NextAction or a failed start effect.
			m_BaseModel.m_AniContorl.SetAniEndEvent( m_SkillAct.Value.AniId, AniEndEvent, AniRunEvent );

			if( SkillDef.Value.Count > 1 )
			{
				// One AniMultiRunEvent handler per repeat, e.g. Count 2 queues two.
				for( uint i = 0; i < SkillDef.Value.Count; i++ )
				{
					m_BaseModel.m_AniContorl.AddMulitAniReturnEvent( AniMultiRunEvent );
				}
			}
		}
		else
		{
			// With no clip the last node invokes the callback at once, and ReadDash is not
			// reached.
			if( m_SkillActCallback != null && m_NextNode == null )
			{
				m_SkillActCallback();
				m_SkillActCallback	= null;
			}

			Debug.LogError( "Check" );
			return;
		}

		if( IsAttrib( ESKILLACTION_ATTRIB.StartEffectShake ) )
		{
			if( Global.HERO.Unit == m_BaseModel )
			{
				Global.CameraAction.ShakeCurve( (ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue );
			}
		}

		if( m_SkillAct.Value.SoundId != 0 && IsSoundAttrib( ESKILLACTION_SOUND_ATTRIB.RunPlay ) == false )
		{
			SetSkillSound( m_SkillAct.Value.SoundId );
		}

		// The movement starts only after effects, animation hooks and sound are in place.
		m_BaseModel.ReadDash();
	}

	/// <summary>
	/// On this clip's Return event it plays the deferred sound and the run effect. The effect is
	/// attached to the dashing model, but it is skipped when the shared target is already gone.
	/// </summary>
	public void AniRunEvent( uint AniID, string AniName, EAniEventType AniEventType )
	{
		if( AniID == m_SkillAct.Value.AniId && EAniEventType.Return == AniEventType  )
		{
			if( IsSoundAttrib( ESKILLACTION_SOUND_ATTRIB.RunPlay )  == true )
			{
				if( m_SkillAct.Value.SoundId != 0 )
				{
					SetSkillSound( m_SkillAct.Value.SoundId );
				}
			}

			if( m_BaseModel == null || m_BaseModel.BaseObject == null )
			{
				return;
			}

			CBaseObject	Target	= m_BaseModel.BaseObject.SkillAct.Target;

			if( m_SkillAct.Value.RunEffectId != 0 )
			{
				if( Target != null && Target.Unit != null )
				{
					SetSkillEffect( ESKILL_STATE.Run, m_SkillAct.Value.RunEffectId, m_BaseModel );
				}
				else
				{
					Debug.LogWarning( "AniRunEvent... Target == null" );
				}
			}

			if( m_SkillAct.Value.TargetStartEffectId != 0 && Target != null && Target.Unit != null )
			{
				SetSkillEffect( ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, Target.Unit );
			}
		}
	}

	/// <summary>
	/// For each extra Return event it replays only the run effect on the model, again only while
	/// the shared target remains.
	/// </summary>
	public void AniMultiRunEvent( uint AniID, string AniName, EAniEventType AniEventType )
	{
		if( AniID == m_SkillAct.Value.AniId && EAniEventType.Return == AniEventType )
		{
			if( m_SkillAct.Value.RunEffectId != 0 )
			{
				if( m_BaseModel == null || m_BaseModel.BaseObject == null )
				{
					Debug.LogWarning( "check" );
					return;
				}

				CBaseObject	Target	= m_BaseModel.BaseObject.SkillAct.Target;

				if( Target != null && Target.Unit != null )
				{
					SetSkillEffect( ESKILL_STATE.Run, m_SkillAct.Value.RunEffectId, m_BaseModel );
				}
				else
				{
					Debug.Log( "Target == null or Target.Unit == null" );
				}
			}
		}
	}

	/// <summary>
	/// A Complete event for this clip does nothing. Any other event acts only after Hit: it
	/// restores shadow and weapon and may cross-fade to idle. It never starts the next node or
	/// invokes the callback.
	/// </summary>
	public void AniEndEvent( uint AniID, string AniName, EAniEventType AniEventType )
	{
		if( AniID == m_SkillAct.Value.AniId && EAniEventType.Complete == AniEventType )
		{
		}
		else
		{
			if( m_bCallHit == false )
			{
				return;
			}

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

			if( m_NextNode != null )
			{
				// Mid-chain, idle plays only with ActionEndUnconditionalPlayIdle; on the last
				// node, having a clip id is enough.
				if( IsAttrib( ESKILLACTION_ATTRIB.ActionEndUnconditionalPlayIdle ) )
				{
					if( m_BaseModel.BaseObject.ObjectState.IsDie == false )
					{
						m_BaseModel.m_AniContorl.CrossFade( m_BaseModel.m_AniContorl[EAnimationType.Idle] );
					}
				}
			}
			else
			{
				if( m_BaseModel.BaseObject.ObjectState.IsDie == false )
				{
					if( m_SkillAct.Value.AniId != 0 || IsAttrib( ESKILLACTION_ATTRIB.ActionEndUnconditionalPlayIdle ) )
					{
						m_BaseModel.m_AniContorl.CrossFade( m_BaseModel.m_AniContorl[EAnimationType.Idle] );
					}
				}
			}
		}
	}

	/// <summary>
	/// Follows the bullet node's chaining rules, with an extra idle option. On the last node it
	/// does not invoke the callback; NextAction does that.
	/// </summary>
	public override void	ActionEnd()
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
					// The next node keeps its own reference to the callback; clearing this field
					// only stops this node from calling it a second time.
					m_NextNode.ActionStart( m_SkillActCallback, ++m_NextNodeCnt );
					m_SkillActCallback	= null;

					// This idle cross-fade is issued after the next node has already started its
					// own clip.
					if( IsAttrib( ESKILLACTION_ATTRIB.ActionEndUnconditionalPlayIdle ) )
					{
						m_BaseModel.m_AniContorl.CrossFade( m_BaseModel.m_AniContorl[EAnimationType.Idle] );
					}
				}
			}
			else
			{
				if( m_SkillActCallback != null )
				{
					m_SkillActCallback();
					m_SkillActCallback	= null;
				}
			}
		}
		else
		{
			if( m_BaseModel.BaseObject.ObjectState.IsDie == false )
			{
				if( m_SkillAct.Value.AniId != 0 || IsAttrib( ESKILLACTION_ATTRIB.ActionEndUnconditionalPlayIdle ) )
				{
					m_BaseModel.m_AniContorl.CrossFade( m_BaseModel.m_AniContorl[EAnimationType.Idle] );
				}
			}
		}
	}

	/// <summary>
	/// Ends the dash, then invokes the callback only on the last node, where ActionEnd leaves it in
	/// place.
	/// </summary>
	public override void NextAction()
	{
		ActionEnd();

		if( m_SkillActCallback != null && m_NextNode == null )
		{
			m_SkillActCallback();
			m_SkillActCallback	= null;
		}
	}

	/// <summary>
	/// Marks the hit for AniEndEvent. A stunned caster invokes the callback at once; otherwise the
	/// target hit effect plays. Either way the shared target is cleared afterwards.
	/// </summary>
	public override void	Hit()
	{
		m_bCallHit	= true;

		// The shake test runs before the model null check and applies only to the local hero's
		// unit.
		if( ( m_SkillAct.Value.EffectAttrib & (uint)ESKILLACTION_EFFECT_ATTRIB.TARGET_CAMERA_SHAKE ) != 0 )
		{
			if( Global.HERO.Unit == m_BaseModel )
			{
				Global.CameraAction.ShakeCurve( (ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue );
			}
		}

		if( m_BaseModel == null || m_BaseModel.BaseObject == null )
		{
			Debug.LogWarning( "check" );
			return;
		}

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
			CBaseObject	Target	= m_BaseModel.BaseObject.SkillAct.Target;

			if( m_SkillAct.Value.TargetHitEffectId != 0 && Target != null )
			{
				SetSkillEffect( ESKILL_STATE.TargetHit, m_SkillAct.Value.TargetHitEffectId, Target.Unit );
			}
		}

		m_BaseModel.BaseObject.SkillAct.Target	= null;
	}
}
