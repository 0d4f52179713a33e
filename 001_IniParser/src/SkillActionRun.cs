/*
 * Starts skills for three kinds of caster. The character and monster runners resolve the caster's
 * target, create the action on first use and execute it at once, with no per-frame work. The hero
 * runner instead checks each request and either executes now or enters follow mode. In follow mode
 * OnUpdate re-plans movement every 0.25 s until ExecuteSkillTarget reports Execute. A successful
 * hero execution sends the use message to the server, starts cooldown and delay/casting times, and
 * updates the linked skill. These steps share the current skill definition, link id, target and
 * the caster's IsAttackFollow flag.
 */
using UnityEngine;
using System;

// 캐릭터 관리 클래스
public class CSkillActionRunCharacter : CSkillActionRun
{
    public CSkillActionRunCharacter(CBaseObject BaseObject)
    {
        m_Caster = BaseObject;
    }

    /** @brief 메인 루트 */
    public override void OnUpdate()
    {
    }

    /** @brief 스킬 실행 */
    public override bool ExecuteSkill(SSkillDEF? SkillDef, ushort LinkId)
    {
        // Returns false without a caster or target. The action object is created once per action
        // id and reused on later casts.
        if (m_Caster == null)
            return false;

        m_CurrentSkillDef = SkillDef;
    
        m_Target = m_Caster.GetTarget();
        if (m_Target == null)
            return false;

        if (IsAction(m_CurrentSkillDef.Value.ActionId) == false)
        {
            CreateAction(m_CurrentSkillDef.Value.ActionId);
        }

        return ExecuteAction(m_CurrentSkillDef.Value.ActionId, true);
    }
}



// 자신의 관리 클래스
public class CSkillActionRunHero : CSkillActionRun
{
    public CSkillActionRunHero(CBaseObject BaseObject)
    {
        m_Caster = BaseObject;
    }

    /** @brief 메인 루트 */
    public override void OnUpdate()
    {
        if (m_Caster == null)
            return;

        // Works only while follow mode is on. If the caster's current target differs from
        // m_Target, movement stops and follow mode ends, which drops the pending skill.
        if (m_Caster.ObjectState.IsAttackFollow == true)
        {
            float ft = Time.time;            
            if (m_Target != m_Caster.GetTarget())
            {
                // 멈추지 않고 이동시 좌표 문제 방지
                m_Caster.MoveStop();
                m_Caster.ObjectState.IsAttackFollow = false;
                return;
            }

            // Movement is re-planned at most once per 0.25 s of game time. m_FollowTime holds the
            // time of the last plan.
            if (ft - m_FollowTime > 0.25f)
            {
                m_FollowTime = ft;
                FollowTarget();
            }

            // During auto hunting, the auto manager's selection process runs when the
            // user-selected skill no longer matches the pending one.
            if ( m_Caster.ObjectState.IsAutoHunting == true )
            {
                if (Global.HERO.AutoManager.GetUserSelectSkill() != m_CurrentSkillDef.Value.Id )
                {
                    Global.HERO.AutoManager.SelectSkillProcess() ;
                }
            }

            // The target check repeats every frame. When it returns Execute, the skill fires and
            // follow mode ends.
            if (ExecuteSkillTarget(m_CurrentSkillDef) == ESKILL_TARGET_ACT_TYPE.Execute)
            {
                Execute();
                m_Caster.ObjectState.IsAttackFollow = false;
            }
        }
    }

    /** @brief 스킬 실행 */
    public override bool ExecuteSkill(SSkillDEF? SkillDef, ushort LinkId)
    {
        if (m_Caster == null)
        {
            Debug.LogWarning("Check");
            return false;
        }

        // Follow mode is cleared first, so a new request replaces any pending follow. It is set
        // again only when the target check returns Follow, which counts as success. Any other
        // result returns false.
        m_Caster.ObjectState.IsAttackFollow = false;

        m_CurrentSkillDef = SkillDef;
        m_CurrentLinkId = LinkId;

        ESKILL_TARGET_ACT_TYPE TargetFollow = ExecuteSkillTarget(m_CurrentSkillDef);
        if (TargetFollow == ESKILL_TARGET_ACT_TYPE.Execute)
        {
            return Execute();
        }    
        else if (TargetFollow == ESKILL_TARGET_ACT_TYPE.Follow)
        {
            m_Caster.ObjectState.IsAttackFollow = true;
            return true;
        }

        return false;
    }

    /** @brief 실제 스킬 작동 */
    bool Execute()
    {
        // Creates the action on first use and stops a moving unit so the skill plays in place.
        // Only on success do the three hero-only steps run, in order: network message, cooldown,
        // link skill.
        if (m_Caster == null)
        {
            Debug.LogWarning("Check");
            return false;
        }

        if (IsAction(m_CurrentSkillDef.Value.ActionId) == false)
        {
            CreateAction(m_CurrentSkillDef.Value.ActionId);
        }

        if (m_Caster.Unit != null)
        {
            if (m_Caster.IsMove())
            {
                m_Caster.Unit.MoveStop();
            }
        }

        if (ExecuteAction(m_CurrentSkillDef.Value.ActionId, true) == true)
        {
            // 스킬 사용 메시지
            SendUseSkill();

            // 스킬 시전시간 갱신
            HeroSkillCoolTime();

            // 연계 스킬 발동 처리
            UpdateHeroLinkSkill();

            return true;
        }
        return false;
    }

    /** @brief 타겟을 향해 이동 - 스킬 작동 대기 상태로 전환 시킨다 
     *  @return : 스킬 사용 가능 위치 도달시 ture 반환
     */
    bool FollowTarget()
    {
        if (m_Target == null || m_Caster == null)
            return false;

        if (m_Target.Unit == null || m_Caster.Unit == null)
            return false;

        Vector3 caster_position = m_Caster.Unit.ModelTransform.position; 
        Vector3 target_position = m_Target.Unit.ModelTransform.position; 
        // The attack range is the skill distance plus 90% of the caster radius plus the target
        // radius, minus the height gap. For example, 3 + 0.45 + 0.5 − 0.2 = 3.75.
        float distance = m_CurrentSkillDef.Value.Distance + (m_Caster.ObjectRadius() * 0.9f) + m_Target.ObjectRadius();        
        distance -= Math.Abs(target_position[1] - caster_position[1]);      // y축좌표 제외
        Navigation.SCircle2 attack_circle = new Navigation.SCircle2(target_position[0], target_position[2], distance);
        // If the caster is already inside the circle, it stops, picks a random position and
        // returns true. If its current path destination is inside the circle, the existing move
        // continues.
        if(attack_circle.PointIn(caster_position, Navigation.CPathFinder._MOVEMENT_THRESHOLD) == true)
        {
            m_Caster.MoveStop();
            m_Caster.SetRandPos();
            return true;
        }
        else if (attack_circle.PointIn(m_Caster.Unit.GetPathFinderMovePos(), Navigation.CPathFinder._MOVEMENT_THRESHOLD) == true)
        {
            return false;
        }

        // The circle shrinks by a quarter of the target's move speed, but only while that leaves a
        // positive radius. For example, speed 4 takes a 3.75 radius down to 2.75.
        float target_move_speed = m_Target.ObjectInfo.m_MoveSpeed * 0.25f;
        if (distance > target_move_speed)
        {
            distance -= target_move_speed;
            attack_circle.SetRadius(distance);
        }

        Vector2 tolerance_position;
        tolerance_position.x = caster_position[0];
        tolerance_position.y = caster_position[2];

        // 0.4m 정도 주변에 랜덤 위치가 모이지 않으면 그 주변으로 이동한다.            
        tolerance_position = m_Caster.GetRandPos(tolerance_position);

        // The predicted position keeps the caster's height and takes x and z from the randomized
        // point.
        Vector3 caster_predict_position = caster_position;
        caster_predict_position.x = tolerance_position.x;
        caster_predict_position.z = tolerance_position.y;

        // movestop 처리
        float distance_now = Vector3.Distance(caster_position, target_position);
        float distance_predict = Vector3.Distance(caster_predict_position, target_position);
        // If the random point is farther from the target than the caster is now, the radius
        // shrinks by that extra distance.
        if (distance_predict > distance_now)
        {
            // 타겟과 자신의 위치보다 멀어지면 서클 반지름을 줄인다.
            attack_circle.SetRadius(distance - (distance_predict - distance_now));
        }

        // 타겟과 가까운 원주 위치로 갯신
        Vector2 position = Vector2.zero;
        // When the circle meets the line from the tolerance point, the destination becomes that
        // point on the circle. Otherwise it stays the target's own position.
        if (attack_circle.Intersection(tolerance_position, Navigation.CPathFinder._MOVEMENT_THRESHOLD, ref position) == true)
        {
            target_position[0] = position[0];
            target_position[2] = position[1];
        }

        // If the computed point cannot be moved to, the caster heads straight for the target's
        // current position. This path always returns false; only the in-range branch returns true.
        if (m_Caster.MoveToPosition(target_position, null) == false)
        {
            target_position = m_Target.Unit.ModelTransform.position;
            m_Caster.MoveToPosition(target_position, null);
        }
        return false;
    }

    /** @brief 스킬 사용 메시지 */
    void SendUseSkill()
    {
        if (m_Caster == null)
        {
            Debug.LogWarning("Check");
            return;
        }

        // Only the hero sends the message. A target whose type is hero is reported with the
        // character type.
        if (m_Caster.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
            return;

        ushort skill_id = m_CurrentSkillDef.Value.Id;
        uint target_id = m_Target.GetId();
        byte target_TYPE = (byte)m_Target.GetObjectType();
        if (target_TYPE == (byte)EOBJECT_TYPE.OBJECT_HERO)
        {
            target_TYPE = (byte)EOBJECT_TYPE.OBJECT_CHARACTER;
        }
        Global.NetworkMgr.ReqUseSkill(skill_id, target_id, target_TYPE);
    }

    /** @brief 스킬 쿨타임 갱신 */
    void HeroSkillCoolTime()
    {
        if (m_Caster == null)
        {
            Debug.LogWarning("Check");
            return;
        }

        if (m_Caster.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
            return;

        // The cooldown is cut by the cooldown status percent. For example, 10000 ms at 20 becomes
        // 8000 ms, stored as system time plus 8000 and shown as 8 s on the icon. A parent skill
        // gets the same end time.
        CSkill skill = Global.SkillMgr.GetHeroSkillLearnList(m_CurrentSkillDef.Value.Id);
        if (skill != null)
        {
            // Delay and casting times are set even when the cooldown is zero, each divided by
            // attack speed. For example, 1000 ms at speed 1.25 becomes 800.
            if (skill.m_SkillDef.Value.CoolTime != 0.0f)
            {
                float ft_cool = Global.HERO.ObjectStatusEx.GetStatus(ESTATUS_TYPE.ESTATUS_TYPE_SKILL_COOLTIME);
                uint ift_cooltime = skill.m_SkillDef.Value.CoolTime;
                if (ft_cool > 0.0f)
                {
                    ift_cooltime -= (uint)((ift_cooltime * ft_cool) / 100.0f);
                }

                float ft_cooltime = (float)ift_cooltime / 1000.0f;
                skill.m_CoolTime = CSyncTimer.g_Instance.SystemTime + ift_cooltime;
                if (skill.m_Icon != null)
                {
                    skill.m_Icon.SetCoolTime(ft_cooltime, true);
                }

                if (skill.m_ParentSkill != null)
                {
                    skill.m_ParentSkill.m_CoolTime = CSyncTimer.g_Instance.SystemTime + ift_cooltime;
                    if (skill.m_ParentSkill.m_Icon != null)
                    {
                        skill.m_ParentSkill.m_Icon.SetCoolTime(ft_cooltime, true);
                    }
                }
            }

            // DelayTime / CastingTime 조절
            Global.HERO.SetSkillTime((uint )((float )skill.m_SkillDef.Value.DelayTime / m_Caster.AttackSpeed()), (uint )((float )skill.m_SkillDef.Value.CastingTime / m_Caster.AttackSpeed()));

            // 자동화 관련 예약을 취소한다.
            Global.HERO.AutoManager.ResetSelectSkill(skill.m_SkillDef.Value.Id);
            // The auto-hunt reservation is reset for this skill id and, when present, for the
            // parent skill's id as well.
            if (skill.m_ParentSkill != null)
            {
                Global.HERO.AutoManager.ResetSelectSkill(skill.m_ParentSkill.m_SkillDef.Value.Id);
            }
        }
    }

    void UpdateHeroLinkSkill()
    {
        if (m_Caster == null)
        {
            Debug.LogWarning("Check");
            return;
        }

        if (m_Caster.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
            return;

        // The link skill is updated only when the request carried a nonzero link id.
        if (m_CurrentLinkId > 0)
        {
            Global.SkillMgr.UpdateHeroLinkSkill(m_CurrentLinkId);
        }
    }
}

/// <summary>
/// Behaves like the character runner, except that a missing caster also logs a warning.
/// </summary>
public class CSkillActionRunMonster : CSkillActionRun
{
    public CSkillActionRunMonster(CBaseObject BaseObject)
    {
        m_Caster = BaseObject;
    }

    /** @brief 메인 루트 */
    public override void OnUpdate()
    {
    }

    /** @brief 스킬 실행 */
    public override bool ExecuteSkill(SSkillDEF? SkillDef, ushort LinkId)
    {
        if (m_Caster == null)
        {
            Debug.LogWarning("Check");
            return false;
        }

        m_CurrentSkillDef = SkillDef;

        m_Target = m_Caster.GetTarget();
        if (m_Target == null)
            return false;

        if (IsAction(m_CurrentSkillDef.Value.ActionId) == false)
        {
            CreateAction(m_CurrentSkillDef.Value.ActionId);
        }

        return ExecuteAction(m_CurrentSkillDef.Value.ActionId, true);
    }
}
