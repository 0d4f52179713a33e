/*
 * Serves as the base for per-object-type skill runners: it builds chains of action nodes from
 * skill-action data, caches them by id, starts them, and tracks attack state. CreateAction turns
 * an action id into a node and follows LinkId to set each m_NextNode. ExecuteAction starts a
 * cached node and, for attacks, pauses pathfinding until ActionEndEvent returns as the chain's
 * completion callback. Nodes call GetCurSkillDef to find the skill for their position in the
 * chain, and ExecuteSkillTarget decides between moving closer and executing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class CSkillActionRun
{
	public abstract void OnUpdate();
	public abstract bool ExecuteSkill( SSkillDEF? SkillDef, ushort LinkId );

	protected CBaseObject	m_Caster;
	protected CBaseObject	m_Target;
	protected SSkillDEF?	m_CurrentSkillDef;
	protected ushort		m_CurrentLinkId;
	protected float			m_FollowTime	= 0f;

	/// <summary>
	/// Holds the nodes by action id; it also acts as the visited set while CreateAction follows
	/// links.
	/// </summary>
	protected Dictionary<int, CSkillActionNode> m_SkillAction = new Dictionary<int, CSkillActionNode>();

	// SkillAction
	public CSkillActionNode GetSkillActionNode( int SkillActionID )
	{
		if( m_SkillAction.ContainsKey( SkillActionID ) == true )
		{
			return m_SkillAction[SkillActionID];
		}

		return null;
	}

	/// <summary>
	/// Walks ChildSkillId links NextNodeCnt steps. With A→B→C, count 2 returns C; if the chain ends
	/// early or a lookup fails, A is returned.
	/// </summary>
	public SSkillDEF? GetCurSkillDef( int NextNodeCnt )
	{
		if( 0 == NextNodeCnt )
		{
			return m_CurrentSkillDef;
		}

		int	cnt		= 1;
		SSkillDEF? SkillDef = m_CurrentSkillDef;

		if( m_CurrentSkillDef.Value.ChildSkillId == 0 )
		{
			return m_CurrentSkillDef;
		}

		SkillDef	= m_CurrentSkillDef.Value;

		while(true)
		{
			SkillDef = Global.DataMgr.GetSkillDef( (ushort) SkillDef.Value.ChildSkillId );

			if( SkillDef.HasValue == false )
			{
				return m_CurrentSkillDef;
			}

			if( cnt >= NextNodeCnt )
			{
				return SkillDef;
			}

			if( SkillDef.Value.ChildSkillId == 0 )
			{
				return m_CurrentSkillDef;
			}

			++cnt;
		}
	}

	public CSkillActionNode CreatSkillActionNode( ESKILL_ACTION_TYPE ActType )
	{
		if( m_Caster == null || m_Caster.Unit == null )
		{
			return null;
		}

		switch( ActType )
		{
		case ESKILL_ACTION_TYPE.Play:	return new CSkillActionNodePlay(m_Caster.Unit );
		case ESKILL_ACTION_TYPE.Bullet:	return new CSkillActionNodeBullet(m_Caster.Unit );
		case ESKILL_ACTION_TYPE.Dash:	return new CSkillActionNodeDash(m_Caster.Unit );
		}

		return null;
	}

	/// <summary>
	/// The node is cached before its link is followed, so a link back to a built id reuses that
	/// node instead of recursing forever. Unknown ids or node types return null.
	/// </summary>
	public CSkillActionNode CreateAction( ushort SkillActId )
	{
		CSkillActionNode SkillNode = null;

		SSkillAction?	SkillAct	= Global.DataMgr.GetSkillAction( SkillActId );

		if( true == SkillAct.HasValue )
		{
			ESKILL_ACTION_TYPE	ActType = ( ESKILL_ACTION_TYPE )SkillAct.Value.ActionType;

			SkillNode = CreatSkillActionNode( ActType );

			if( SkillNode != null )
			{
				SkillNode.Init( (SSkillAction?)SkillAct.Value );
				m_SkillAction.Add( SkillActId, SkillNode );

				if( SkillAct.Value.LinkId != 0 )
				{
					if( m_SkillAction.ContainsKey( SkillAct.Value.LinkId ) == false )
					{
						SkillNode.m_NextNode = CreateAction( SkillAct.Value.LinkId );
					}
					else
					{
						SkillNode.m_NextNode = m_SkillAction[SkillAct.Value.LinkId];
					}
				}
			}
			else
			{
				Debug.LogError("Eroror... ActionType: " + ActType );
			}
		}

		return SkillNode;
	}

	/// <summary>
	/// Returns false for ids not built by CreateAction. An attack turns the caster toward the
	/// target, marks it attacking, and passes ActionEndEvent as the callback; otherwise the chain
	/// runs without one.
	/// </summary>
	public bool ExecuteAction( int ActId, bool bIsAttack )
	{
		if( m_SkillAction.ContainsKey( ActId ) == false )
		{
			return false;
		}

		if( bIsAttack == true )
		{
			if( m_Target != null && m_Target.Unit != null && m_Caster != null && m_Caster.Unit != null )
			{
				Vector3	DirPos;
				DirPos	= m_Target.Unit.ModelTransform.position - m_Caster.Unit.ModelTransform.position;

				// Turning is skipped when x and z are both zero, e.g. when the target stands on
				// the caster's spot.
				if( DirPos.x != 0.0f || DirPos.z != 0.0f )
				{
					m_Caster.Unit.LookAt( Vector3.Normalize( DirPos ) );
				}
			}

			SetStartActionState();
			m_SkillAction[ActId].ActionStart( new SkillActionCallback( ActionEndEvent ), (int) 0 );
		}
		else
		{
			m_SkillAction[ActId].ActionStart( null, 0 );
		}

		return true;
	}

	public void SetStartActionState()
	{
		if( m_Caster == null )
		{
			Debug.LogWarning( "Check" );
			return;
		}

		m_Caster.ObjectState.IsAttack	= true;

		if( m_Caster.Unit != null )
		{
			m_Caster.Unit.PathFinderUpdatePause( true );
		}
	}

	/// <summary>
	/// Reverses SetStartActionState when a node completes the chain or stops it on stun or death.
	/// </summary>
	public void ActionEndEvent()
	{
		if( m_Caster == null )
		{
			Debug.LogWarning( "Check" );
			return;
		}

		m_Caster.ObjectState.IsAttack	= false;

		if( m_Caster.Unit != null )
		{
			m_Caster.Unit.PathFinderUpdatePause( false );
		}
	}

	public bool IsAction( int ActId )
	{
		return m_SkillAction.ContainsKey( ActId );
	}

	// SkillTarget
	public ESKILL_TARGET_ACT_TYPE ExecuteSkillTarget( SSkillDEF? SkillDef )
	{
		if( m_Caster == null || m_Caster.Unit == null )
		{
			return ESKILL_TARGET_ACT_TYPE.None;
		}

		m_Target	= m_Caster.GetTarget();

		if( m_Target != null && m_Target.Unit != null )
		{
			// A self-targeted skill executes without a range check.
			if( m_Caster == m_Target )
			{
				return ESKILL_TARGET_ACT_TYPE.Execute;
			}

			float	Dis;

			Dis	= Mathf.Abs( Vector3.Distance( m_Caster.Unit.ModelTransform.position,
											   m_Target.Unit.ModelTransform.position ) );
			// This is the gap left after range and both radii: centres 10 apart, range 5 and radii
			// 1 and 1 leave 3. Follow results if 3 exceeds the movement threshold.
			Dis -= SkillDef.Value.Distance + m_Caster.ObjectRadius() + m_Target.ObjectRadius();

			if( Dis > Navigation.CPathFinder._MOVEMENT_THRESHOLD )
			{
				return ESKILL_TARGET_ACT_TYPE.Follow;
			}

			return ESKILL_TARGET_ACT_TYPE.Execute;
		}

		return ESKILL_TARGET_ACT_TYPE.None;
	}

	public static CSkillActionRun Create( EOBJECT_TYPE ObjType, CBaseObject BaseObject )
	{
		if( BaseObject != null )
		{
			switch( ObjType )
			{
			case EOBJECT_TYPE.OBJECT_HERO:			return new CSkillActionRunHero( BaseObject );
			case EOBJECT_TYPE.OBJECT_CHARACTER:	return new CSkillActionRunCharacter( BaseObject );
			case EOBJECT_TYPE.OBJECT_MONSTER:		return new CSkillActionRunMonster( BaseObject );
			// Pets share the monster runner; a null object or any other type yields null.
			case EOBJECT_TYPE.OBJECT_PET:	return new CSkillActionRunMonster( BaseObject );
			default:
				{
					Global.DebugLog( "Out of Range... EOBJECT_TYPE:" + ObjType.ToString() );
				}
				break;
			}
		}

		return null;
	}
}
