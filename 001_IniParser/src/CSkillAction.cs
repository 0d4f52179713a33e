/*
 * Holds one unit's skill-action runner and forwards skill calls to it. Init builds the runner from
 * the object's type, but only when the object has a Unit. Update ticks the runner every frame, and
 * after ClearData drops it, Update does nothing. ExecuteSkill records the action ID that
 * StopEffect later uses to find the chain of nodes whose effects it stops.
 */
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;

public class CSkillAction : MonoBehaviour
{
    private CSkillActionRun m_SkillActionRun;
    private CBaseObject m_BaseObject;                           //유닛 정보.
    private CBaseObject m_Target;                               //타겟 정보.
    public Vector3 m_StartActionPos;                            //액션 끝나는 위치가 맞지 않아서 액션이 시잘될때 좌표를.

    private int m_UseSkillActionID = 0;                         //현재 실행중인 스킬 액션 아이디.

    public int   UseSkillActionID       { get { return m_UseSkillActionID; } }
    public CBaseObject  Target          { get { return m_Target; } set { m_Target = value; } }

    //===============================================================================
    // Init
    //===============================================================================
    public void Init( CBaseObject BaseObject )
    {
        // A null object returns at once and leaves the earlier object and runner in place.
        if (BaseObject == null)
        {
            return;
        }

        m_BaseObject = BaseObject;

        // The runner is cleared before the Unit check, so an object without a Unit ends up with no
        // runner.
        m_SkillActionRun = null;
        if (m_BaseObject.Unit != null)
        {
            m_SkillActionRun = CSkillActionRun.Create(m_BaseObject.GetObjectType(), m_BaseObject);
        }
    }

    public void ClearData()
    {
        m_SkillActionRun = null;
        m_BaseObject     = null;
    }
    
	[Obfuscation(Exclude = true)]
    public void Update()
    {
        if (m_SkillActionRun != null)
        {
            m_SkillActionRun.OnUpdate();
        }
    }

    public bool ExecuteSkill( SSkillDEF? SkillDef, ushort LinkId )
    {
        //스킬 애니메이션 아이디를 설정.
        m_UseSkillActionID = SkillDef.Value.ActionId;

        // The action ID is stored before the runner runs, so it is kept even when ExecuteSkill
        // returns false; SkillDef must have a value.
        return m_SkillActionRun.ExecuteSkill( SkillDef, LinkId );
    }

    public bool ExecuteInvokeSkill( SSkillDEF? SkillDef, ushort LinkId )
    { 
        // An invoked skill creates its action on demand and runs it with false as the second
        // argument, leaving UseSkillActionID unchanged.
        if( false == m_SkillActionRun.IsAction(SkillDef.Value.ActionId))
        {
            m_SkillActionRun.CreateAction(SkillDef.Value.ActionId);
        }

        return m_SkillActionRun.ExecuteAction(SkillDef.Value.ActionId, false);
    }

    public SSkillDEF? GetCurSkillDef( int NextNodeCnt )
    {
        return m_SkillActionRun.GetCurSkillDef(NextNodeCnt);
    }

    
    public CSkillActionRun SkillActionRun 
    {
        get { return this.m_SkillActionRun; }
    }

    public void StopEffect()
    {
        // Starts at the node of the last ExecuteSkill action and follows m_NextNode, stopping each
        // node's effect; when there is no node, nothing is stopped.
        CSkillActionNode ptrNode = m_SkillActionRun.GetSkillActionNode(UseSkillActionID);
        if (ptrNode != null)
        {
            ptrNode.StopEffect();

            while (ptrNode.m_NextNode != null)
            {
                ptrNode = ptrNode.m_NextNode;
                ptrNode.StopEffect();
            }
        }
    }
}
