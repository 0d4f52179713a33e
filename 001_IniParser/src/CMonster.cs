/*
 * Monster scene object. Init copies identity from the creation data, and CreateModelComplete sets
 * up the loaded model: name card, shadow, skill action, death pose and hurt-sound reference. The
 * scale, radius and speed getters report current values as ratios of the base values in
 * m_MonsterDef. SynRestricEff keeps up to four overhead effects in step with the stun,
 * attack-stop, item-stop and move-stop flags of ObjectState. Each effect loads through a callback
 * and is stored only when it arrives, and ModelDestroy and Die both end them through
 * ClearRestrictEffect.
 */
using UnityEngine;
using System;

public class CMonster : CBaseObject
{
    /// <summary>
    /// Base values from the monster table. The ratio getters read .Value without a null check, so
    /// it must be set before they run, while CreateModelComplete, GetHurtSoundID and GetHeight
    /// tolerate null.
    /// </summary>
    public SMonsterDEF?     m_MonsterDef;
    private CEffect         m_StunEff;    //被眩晕搞的头晕了。
    private CEffect         m_AttackStopEff; //红色的叉，表示不可以攻击
    private CEffect m_ItemStopEff;//紫色的，表示不可以用道具断魔状态
    private CEffect m_MoveStopEff;  //錾子，表示不可以移动
    public CMonster()
    {
    }
    /// <summary>
    /// Writes this object back into ModelData, which is passed by ref so the caller sees it, then
    /// copies id and name and fixes the type as monster.
    /// </summary>
    public override void Init(ref CreateModelData ModelData)
    {
        ModelData.m_BaseObject = this;
        m_ObjectIdentity.m_Id = ModelData.m_Id;
        m_ObjectIdentity.m_Name = ModelData.m_Name;
        m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_MONSTER;
    }

    /// <summary>
    /// Releases what the monster holds when its model goes away: influences registered with
    /// InfluenceMgr, skill action data, and any restriction effects still shown.
    /// </summary>
    override public void ModelDestroy()
    {
        Global.InfluenceMgr.ClearInfluence(this);
        if (m_SkillAction != null)
        {
            m_SkillAction.ClearData();
        }
        ClearRestrictEffect();
    }

    override public void CreateModelComplete()
    {
        // The second argument is true only when a definition exists and its attribute mask has the
        // SETNAME bit; with no definition it is false.
        SetName(m_ObjectIdentity.m_Name, (m_MonsterDef != null && (m_MonsterDef.Value.Attrib & (uint)EMONSTER_ATTRIB.EMONSTER_ATTRIB_SETNAME) != 0) ? true : false);

        uint temp = 0;
        if (m_MonsterDef != null)
        {
            // Zero means the table gives no name card height, so the model's default is kept.
            if (m_MonsterDef.Value.NameCardHight != 0)
                Unit.SetNameHeight(m_MonsterDef.Value.NameCardHight);
        }

        Unit.SetShadow(true);

        UpdateObjectInfo();
        // Reuses a CSkillAction already on the model's GameObject, otherwise adds one, then binds
        // it to this monster.
        SkillAct = Unit.gameObject.GetComponent<CSkillAction>();
        if (SkillAct == null)
        {
            SkillAct = Unit.gameObject.AddComponent<CSkillAction>();
        }
        if (SkillAct != null)
        {
            SkillAct.Init(this);
        }

        //初始化影响脚本
        ObjectInfluence.Init();

        // A monster that is already dead when its model finishes loading goes straight into its
        // death animation.
        if (ObjectState.IsDie)
        {
            Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
        }

        //创建声音引用计数
        temp = GetHurtSoundID();
        // A nonzero hurt sound id adds one reference with AssetBundleMgr; zero means no sound and
        // takes no reference.
        if (temp != 0)
        {
            Global.AssetBundleMgr.AddSoundREF(temp);
        }
    }

    public override void Update()
    {
        // Each frame the minimap, when present, gets the pathfinder position under this object's
        // type and id.
        if (Global.MiniMap != null)
        {
            Global.MiniMap.UpdateUnitPos(GetObjectType(), GetId(), Unit.GetPathFinderPos());
        }
    }

    //scale与攻击范围相关接口
    public override float ObjectScale()
    {
        // Current size as a multiple of the table size: m_Size 1.5 against a table Size of 1.0
        // gives 1.5.
        return m_ObjectInfo.m_Size / m_MonsterDef.Value.Size;
    }
    public override float ObjectRadius()
    {
        return m_ObjectInfo.m_Size;
    }
    /// <summary>
    /// Stores the new radius and, when the model exists, rescales it from its default scale by the
    /// same ratio ObjectScale returns. For example, Size 2 with table Size 1 doubles the default
    /// scale. Without a model only the stored value changes.
    /// </summary>
    public override void SetObjectRadius(float Size)
    {
        m_ObjectInfo.m_Size = Size;

        if (Unit != null)
        {
            Size = m_ObjectInfo.m_Size / m_MonsterDef.Value.Size;
            Vector3 scale = Unit.GetDefultScale() * Size;
            Unit.SetScale(scale, true);
        }
    }

    //重载速度

    //移动速度
    override public float MoveSpeed()
    {
        // Ratio of current to table move speed: 6 against 4 gives 1.5. A table speed of zero or
        // less yields 1.0 instead of dividing.
        return m_MonsterDef.Value.MoveSpeed > 0 ? m_ObjectInfo.m_MoveSpeed / m_MonsterDef.Value.MoveSpeed : 1.0f;
    }

    //攻击速度
    override public float AttackSpeed()
    {
        // Current attack speed divided by the table attack speed, e.g. 1.2 over 1.0 gives 1.2.
        return m_ObjectInfo.m_AttackSpeed / m_MonsterDef.Value.AttackSpeed;
    }

    /// <summary>
    /// Runs the base death handling first, then the death animation if a model exists, then removes
    /// all restriction effects.
    /// </summary>
    override public void Die()
    {
        base.Die();
        if (Unit != null)
        {
            Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
        }

        ClearRestrictEffect();
    }

    #region 声音
    /// <summary>
    /// Returns 0 with a warning when no definition is set; 0 is also the table value for no sound.
    /// </summary>
    public override UInt32 GetHurtSoundID()
    {
        if (m_MonsterDef == null)
        {
            Debug.LogWarning("null Check...");
            return 0;
        }
        return m_MonsterDef.Value.HurtSoundId;  //0是默认值，无声音文件
    }
    #endregion

    #region 装备拉扯

    /// <summary>
    /// Returns null for every slot; only slots other than the right weapon also log a warning.
    /// </summary>
    public override GameObject GetEquipmentGameObject(EITEM_EQUIP Type)
    {
        switch (Type)
        {
            case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:
                {
                    return null;
                }
        }

        Debug.LogWarning("Out of Range... m itemtype");
        return null;
    }

    #endregion

    public float GetHeight()
    {
        if(m_MonsterDef == null)
            return 1.0f;

        return m_MonsterDef.Value.Height;
    }
    #region 约束状态界面的东西
    /// <summary>
    /// Ends each of the four restriction effects that exists and nulls its field, so the next sync
    /// requests fresh ones.
    /// </summary>
    private void ClearRestrictEffect()
    {
        if (m_StunEff != null)
        {
            m_StunEff.EffectEnd(false);
            m_StunEff = null;
        }
        if (m_AttackStopEff != null)
        {
            m_AttackStopEff.EffectEnd(false);
            m_AttackStopEff = null;
        }
        if (m_ItemStopEff != null)
        {

            m_ItemStopEff.EffectEnd(false);
            m_ItemStopEff = null;
        }
        if (m_MoveStopEff != null)
        {
            m_MoveStopEff.EffectEnd(false);
            m_MoveStopEff = null;
        }
    }
    /// <summary>
    /// While StunEff returns true, no attack or item effects are created and the move-stop effect
    /// is left as it is. Attack and item effects are removed only if their flag has cleared. When
    /// not stunned, all three non-stun effects are synced.
    /// </summary>
    public override void SynRestricEff()
    {
        //眩晕的时候不用同步 攻击约束和道具约束特效
        if (StunEff() == true)
        {
            if (ObjectState.IsAttackStop == false && null != m_AttackStopEff)
            {
                m_AttackStopEff.EffectEnd(false);
                m_AttackStopEff = null;
            }
            if (ObjectState.IsItemStop == false && null != m_ItemStopEff)
            {
                m_ItemStopEff.EffectEnd(false);
                m_ItemStopEff = null;
            }
        }
        else
        {
            AttackStopEff();
            ItemStopEff();
            MoveStopEff();
        }
    }

    //炫目
    private bool StunEff()
    {
        // Creation is asynchronous, so true is returned as soon as the request is made, before the
        // effect exists. With no unit control it returns false, and the caller then syncs the
        // other effects.
        if(ObjectState.IsStun)
        {
            // An existing stun effect also reports true, so the caller leaves the other restriction
            // effects off.
            if (null != m_StunEff)
            {
                return true;
            }
            if (null == m_UnitControl)
            {
                return false;
            }
            // The callback drops a failed load and ends the effect if the unit control has gone in
            // the meantime; only otherwise is it stored, placed and played.
            Global.EffectMgr.CreateEffect(83, m_UnitControl.AttachTransform, delegate(CEffect eff)
            {
                if (null == eff)
                {
                    return;
                }
                if (null == m_UnitControl)
                {
                    eff.EffectEnd(false);
                    return;
                }
                m_StunEff = eff;
                Vector3 pos = eff.transform.localPosition;
                // Sits 0.25 above the model height, e.g. 1.8 + 0.25 = 2.05 in the attach
                // transform's local units.
                pos.y = m_UnitControl.ModelHeight + 0.25f;
                m_StunEff.transform.localPosition = pos;
                m_StunEff.transform.localScale = new Vector3(2, 2, 2); //眩晕缩放值
                m_StunEff.Play();
            }

            );
            return true;
        }
        else
        {
            if (null != m_StunEff)
            {
                m_StunEff.EffectEnd(false);
                m_StunEff = null;
            }
        }
        return false;
    }
    /// <summary>
    /// Same pattern as the stun effect without a return value: flag set and no effect requests one,
    /// and flag cleared ends and nulls the stored one.
    /// </summary>
    private void MoveStopEff()
    {
        if (ObjectState.IsMoveStop)
        {
            if (null != m_MoveStopEff)
            {
                return;
            }
            if (null == m_UnitControl)
            {
                return;
            }
            Global.EffectMgr.CreateEffect(81, m_UnitControl.AttachTransform, delegate(CEffect eff) 
            {
                if (null == eff)
                {
                    return;
                }
                if (null == m_UnitControl)
                {
                    eff.EffectEnd(false);
                    return;
                }
                m_MoveStopEff = eff;
                Vector3 pos = eff.transform.localPosition;
                // A fixed height, unlike the other three effects, which derive theirs from
                // ModelHeight.
                pos.y = 1.7f; //约束移动特效的高度 1.7米
                m_MoveStopEff.transform.localPosition = pos;

                m_MoveStopEff.transform.localScale = Vector3.one; //移动约束表示的缩放值
                m_MoveStopEff.Play();
            }

            );
        }
        else
        {
            if (null != m_MoveStopEff)
            {
                m_MoveStopEff.EffectEnd(false);
                m_MoveStopEff = null;
            }
        }
    }
    /// <summary>
    /// Attack-stop counterpart, placed 0.4 above the model height at scale 2.
    /// </summary>
    private void AttackStopEff()
    {
        if (ObjectState.IsAttackStop)
        {
            if (null != m_AttackStopEff)
            {
                return;
            }
            if (null == m_UnitControl)
            {
                return;
            }
            Global.EffectMgr.CreateEffect(82, m_UnitControl.AttachTransform, delegate(CEffect eff)
            {
                if (null == eff)
                {
                    return;
                }
                if (null == m_UnitControl)
                {
                    eff.EffectEnd(false);
                    return;
                }
                m_AttackStopEff = eff;
                Vector3 pos = eff.transform.localPosition;
                pos.y = m_UnitControl.ModelHeight + 0.4f;
                m_AttackStopEff.transform.localPosition = pos;

                m_AttackStopEff.transform.localScale = new Vector3(2, 2, 2); //攻击约束表示的缩放值
                m_AttackStopEff.Play();
            }

            );
        }
        else
        {
            if (null != m_AttackStopEff)
            {
                m_AttackStopEff.EffectEnd(false);
                m_AttackStopEff = null;
            }
        }
    }
    /// <summary>
    /// Item-stop counterpart, placed 0.25 above the model height at scale 2.5.
    /// </summary>
    private void ItemStopEff()
    {
        if (ObjectState.IsItemStop)
        {
            if (null != m_ItemStopEff)
            {
                return;
            }
            if (null == m_UnitControl)
            {
                return;
            }
            Global.EffectMgr.CreateEffect(84, m_UnitControl.AttachTransform, delegate(CEffect eff)
            {
                if (null == eff)
                {
                    return;
                }
                if (null == m_UnitControl)
                {
                    eff.EffectEnd(false);
                    return;
                }
                m_ItemStopEff = eff;
                Vector3 pos = eff.transform.localPosition;
                pos.y = m_UnitControl.ModelHeight +0.25f;
                m_ItemStopEff.transform.localPosition = pos;

                m_ItemStopEff.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f); //道具约束表示的缩放值
                m_ItemStopEff.Play();
            }

            );
        }
        else
        {
            if (null != m_ItemStopEff)
            {
                m_ItemStopEff.EffectEnd(false);
                m_ItemStopEff = null;
            }
        }
    }
    #endregion 约束状态界面的东西

    //通过眩晕状态设置动画状态
    public override void UpdateAniAccordingToRestrictStun(bool stun)
    {
        // Stun plays the looping idle animation but sets its speed to 0, freezing the pose, and
        // stops the skill action's effects. Un-stunning plays idle again at speed 1.
        if (stun)
        {
            if (m_UnitControl != null)
            {
                m_UnitControl.m_AniContorl.Play(ECommonAnimationID.Idle, WrapMode.Loop);
                m_UnitControl.m_AniContorl.SetAnimationSpeed(ECommonAnimationID.Idle.ToString(), 0f);
            }
            m_SkillAction.StopEffect();
        }
        else 
        {
            if (m_UnitControl != null)
            {
                m_UnitControl.m_AniContorl.Play(ECommonAnimationID.Idle, WrapMode.Loop);
                m_UnitControl.m_AniContorl.SetAnimationSpeed(ECommonAnimationID.Idle.ToString(), 1f);
            }
        }
        
    }
}
