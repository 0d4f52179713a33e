/*
 * Holds the shared state and default behaviour of a world object: identity, state, info, status,
 * influence, current target, and the model control that draws it. The per-object data holders for
 * info, status, extended status and influence are created lazily by their properties, while the
 * model control is assigned from outside through Unit, and most methods that use it first check it
 * for null. Name cards, hit effects, hit animations and movement requests are all forwarded to the
 * model control. Many virtual members only log a warning and are expected to be overridden.
 * SetRandPos rolls a per-object offset from ObjectRadius, and GetRandPos adds that offset to a
 * point.
 */
using UnityEngine;

public abstract class CBaseObject
{
    /// <summary>
    /// Assigned from outside through Unit; it may be null, in which case name, movement, effect and
    /// animation calls skip their model work.
    /// </summary>
    protected CBaseModelControl m_UnitControl;
    public CSkillAction m_SkillAction;
    protected CBaseObjectIdentity m_ObjectIdentity = new CBaseObjectIdentity();
    /// <summary>
    /// Null until ObjectInfo is first read. SetObjectRadius and SetMoveSpeed write to this field
    /// directly, while UpdateObjectInfo does nothing while it is null.
    /// </summary>
    protected CBaseObjectInfo m_ObjectInfo;
    protected CObjectState m_ObjectState = new CObjectState();
    protected CBaseObjectStatus m_ObjectStatus;
    protected CBaseObjectStatusEx   m_ObjectStatusEx;
    protected CBaseObject m_Target;
    protected CInfluence m_Influence;
    protected CEquipItemInfo m_EquipItemInfo;
    /// <summary>
    /// Offsets rolled by SetRandPos, each within plus or minus ObjectRadius, and added to points by
    /// GetRandPos.
    /// </summary>
    private float m_RandPosX;
    private float m_RandPosY;
    public int m_TargetIndex;
    public int m_TargetCount;

	/// <summary>
	/// Model height above which GetModelAutoScaleValue enlarges effects.
	/// </summary>
	public static readonly float s_StandardModelHeight = 2f;

    public CBaseModelControl Unit
    {
        get { return m_UnitControl; }
        set { m_UnitControl = value; }
    }

	public CSkillAction SkillAct { get { return m_SkillAction; } set { m_SkillAction = value; } }
    public CObjectState ObjectState 
    { 
        get { return m_ObjectState; }
    }
    public CBaseObjectIdentity ObjectIdentity
    {
        get { return m_ObjectIdentity; }
    }
    /// <summary>
    /// Lazily creates the info object on first read, so this property never returns null.
    /// </summary>
    public CBaseObjectInfo ObjectInfo 
    { 
        get 
        { 
            if (m_ObjectInfo == null)
            {
                m_ObjectInfo = new CBaseObjectInfo();
            }

            return m_ObjectInfo; 
        } 
    }
    public CBaseObjectStatus ObjectStatus
    { 
        get 
        {
            if (m_ObjectStatus == null)
            {
                m_ObjectStatus = new CBaseObjectStatus();
            }
            
            return m_ObjectStatus;  
        }
    }
    
    public CBaseObjectStatusEx ObjectStatusEx 
    { 
        get 
        {
            if (m_ObjectStatusEx == null)
            {
                m_ObjectStatusEx = new CBaseObjectStatusEx();
            }

            return m_ObjectStatusEx; 
        }
    }

    /// <summary>
    /// The influence object is built with this object as its owner on first access.
    /// </summary>
    public CInfluence ObjectInfluence 
    { 
        get 
        {
            if (m_Influence == null)
            {
                m_Influence = new CInfluence(this);
            }
            
            return m_Influence; 
        }
    }

    public CEquipItemInfo EquipItemInfo
    {
        get { return m_EquipItemInfo; }
    }

	/// <summary>
	/// Base versions of these members return null or only log a warning, so derived types must
	/// override them to get real behaviour.
	/// </summary>
	public virtual CTransformManager TransformMgr { get { Debug.LogWarning("override me"); return null; } }
	public virtual CWing Wing { get { return null; } }
	public virtual void CreateWing() { Debug.LogWarning("override me"); }

    public abstract void Init(ref CreateModelData Data);
    public abstract void ModelDestroy();
    public abstract void CreateModelComplete();

    //COMMAND
    public virtual void Update() { }
    public virtual void OnTriggerEnter(Collider other) { Debug.Log("override me"); }
    public virtual void CalcLoadModelCnt() { Debug.Log("override me"); }
    public virtual void EquipItems() { Debug.Log("override me"); }
    public virtual void EquipWing() { Debug.Log("override me"); }
	public virtual void ItemEquip(EITEM_EQUIP Type, bool bBasePartsActive, bool bAsync, bool bVisbile, byte Enhance, SItemDEF? ItemDef) { Debug.Log("override me"); }
    public virtual void WingEquip(bool bBasePartsActive, bool bAsync, bool bVisible) { Debug.Log("override me"); }
	public virtual void WingRemoveEquip(bool deleteObject) { Debug.Log("override me"); }
	public virtual void ItemRemoveEquip(EITEM_EQUIP Type) { Debug.Log("override me"); }
	public virtual void ItemEquipLoadModel(EITEM_EQUIP Type) { Debug.Log("override me"); }
	public virtual void ItemRemoveEquipModel(EITEM_EQUIP Type) { Debug.Log("override me"); }
    public virtual void UnloadEquip(bool Release = true) { Debug.Log("override me"); }
    public virtual void UpdateTransform() { Debug.Log("override me"); }
    public virtual void TransformEquip(ECHAR_PARTS Type, uint ModelId) { Debug.Log("override me"); }
	public virtual void TransformRemoveEquip(ECHAR_PARTS Type) { Debug.Log("override me"); }
	public virtual void SynRestricEff() { Debug.Log("override me"); }
    public virtual uint GetHurtSoundID() { return 0; }
    /// <summary>
    /// The identity name is always stored, even when there is no model yet; the visible card is
    /// only rebuilt while a model control exists. When SetNameCard is false, or the name is empty,
    /// the card is cleared instead.
    /// </summary>
    public virtual void SetName(string Name, bool SetNameCard)
    {
        m_ObjectIdentity.m_Name = Name;

        if (m_UnitControl != null)
        {
            if (SetNameCard)
            {
                // A monster in a scene whose definition has a non-zero PvpType takes its color
                // from SetPvpColor instead of the type default.
                string Color = NameCardColor.GetNameColor(GetObjectType());

                if (GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER)
                {
                    if (Global.SceneMgr.CurrentDef != null)
                    {
                        if (Global.SceneMgr.CurrentDef.Value.PvpType != 0)
                        {
                            Color = SetPvpColor();
                        }
                    }
                }

                if (string.IsNullOrEmpty(Name) == false)
                {
                    string nameCard;

                    // With a guild name the card has two lines: the guild name in a [FFFF00] tag,
                    // then the color tag followed by the name. For example, guild "A" and name "B"
                    // give "[FFFF00]A\n" + Color + "B".
                    if (string.IsNullOrEmpty(m_ObjectIdentity.m_GuildName) == false)
                    {
						nameCard = string.Format("[FFFF00]{0}\n{1}{2}", m_ObjectIdentity.m_GuildName, Color, m_ObjectIdentity.m_Name);
                    }
                    else
                    {
						nameCard = string.Format("{0}{1}", Color, m_ObjectIdentity.m_Name);
                    }

                    m_UnitControl.SetName(nameCard);
                }
                else
                {
                    m_UnitControl.SetName(string.Empty);
                }

			}
            else
            {
                m_UnitControl.SetName(string.Empty);
            }
        }
    }

    /// <summary>
    /// Stores the guild name and rebuilds the card whenever a model exists, without checking
    /// SetNameCard. With an empty object name only the tagged guild line is shown.
    /// </summary>
    public virtual void SetGulidName(string Name)
    {
        m_ObjectIdentity.m_GuildName = Name;

        if (m_UnitControl != null)
        {
            string Color = NameCardColor.GetNameColor(GetObjectType());

            if (GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER)
            {
                if (Global.SceneMgr.CurrentDef != null && Global.SceneMgr.CurrentDef.Value.PvpType != 0)
                {
                    Color = SetPvpColor();
                }
            }

            string nameCard;

            if (string.IsNullOrEmpty(m_ObjectIdentity.m_Name) == false)
            {
                nameCard = string.Format("[FFFF00]{0}\n{1}{2}", m_ObjectIdentity.m_GuildName, Color, m_ObjectIdentity.m_Name);
            }
            else
            {
				nameCard = string.Format("[FFFF00]{0}", m_ObjectIdentity.m_GuildName);
            }

            m_UnitControl.SetName(nameCard);
        }
    }

    /// <summary>
    /// Starts from the type's default color and switches to the PK color according to the PVP
    /// state. ALL always switches. GUILD switches unless a party exists and this object's Idx is a
    /// party member. TEAM switches unless the local player has a guild with this object's guild id.
    /// PARTY switches unless the PVP manager counts this Idx as a team member.
    /// </summary>
    private string SetPvpColor()
    {
        string Color = NameCardColor.GetNameColor(GetObjectType());

        if (ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL)
        {
            Color = NameCardColor.PkColor;
        }

        if (ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD)
        {
            if (Global.PartyMgr.IsParty == false || Global.PartyMgr.IsPartyMember(m_ObjectIdentity.m_Idx) == false)
            {
                Color = NameCardColor.PkColor;
            }
        }

        if (ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_TEAM)
        {
            if (Global.GuildMgr.IsGuild == false || ObjectIdentity.m_GuildId != Global.GuildMgr.GuildId)
            {
                Color = NameCardColor.PkColor;
            }
        }

		if (ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PARTY)
        {
            if (Global.PvpMgr.IsTeamMember(m_ObjectIdentity.m_Idx) == false)
            {
                Color = NameCardColor.PkColor;
            }
        }

        return Color;
    }
    
    public uint GetId() { return m_ObjectIdentity.m_Id; }
    public ulong GetIdx() { return m_ObjectIdentity.m_Idx; }
    public EOBJECT_TYPE GetObjectType() { return m_ObjectIdentity.m_Type; }

    public virtual void SetTarget(CBaseObject BaseObject) { m_Target = BaseObject; }
    public virtual CBaseObject GetTarget() { return m_Target; }
	public virtual CBaseObject FixedTarget { get { Debug.LogWarning("override me"); return null; } set { Debug.LogWarning("override me"); } }
	public virtual bool RecoveryFixedTarget() { Debug.LogWarning("override me"); return false; }

	public virtual bool MoveToPosition(Vector3 MovePos, System.Action<bool> MoveToPositionCallBack)
	{
		// Unlike IsMove, these forwards do not check the model control for null.
		return m_UnitControl.MoveToPosition(MovePos, null, MoveToPositionCallBack);
	}
	public virtual bool MoveToPosition(Vector3 Pos, Vector3 MovePos, System.Action<bool> MoveToPositionCallBack)
    {
		return m_UnitControl.MoveToPosition(Pos, MovePos, null, MoveToPositionCallBack);
	}
	public virtual bool MoveToLineofSightPosition(Vector3 MovePos, System.Action<bool> MoveToPositionCallBack)
	{
		return m_UnitControl.MoveToLineofSightPosition(MovePos, null, MoveToPositionCallBack);
    }
    /// <summary>
    /// Auto-move is cleared even when the object is not moving. The result only reports whether a
    /// stop was actually sent to the model.
    /// </summary>
    public virtual bool MoveStop()
    {
        ObjectState.IsAutoMove = false;

        if (IsMove())
        {
            m_UnitControl.MoveStop();
            return true;
        }

        return false;
    }
    public virtual bool IsMove()
    {
        if (m_UnitControl == null)
        {
            return false;
        }

        return m_UnitControl.IsMove();
    }
    /// <summary>
    /// Returns true while the path finder's current move target is farther than Epsilon from
    /// DestPos on the ground plane, ignoring height. For example, a target at (3,0,4) and a
    /// destination at (0,0,0) are 5 apart, so with Epsilon 1 the result is true.
    /// </summary>
    public virtual bool TryMoveToPosition(Vector3 DestPos, float Epsilon)
    {
        if (m_UnitControl == null)
        {
            return false;
        }

        Vector3 MovePos = m_UnitControl.GetPathFinderMovePos();

        Vector2 Diff;
        Diff.x = MovePos[0] - DestPos[0];
        Diff.y = MovePos[2] - DestPos[2];

        if (Diff.magnitude > Epsilon)
        {
            return true;
        }

        return false;
    }
    public virtual void MoveUpdateCallBack()
    {
        
    }

    public virtual float ObjectScale()
    {
        return 1.0f;
    }

    public virtual float ObjectRadius()
    {
        return 1.0f;
    }

    /// <summary>
    /// Changing the radius re-rolls the random offset so that it stays within the new radius.
    /// </summary>
    public virtual void SetObjectRadius(float Size)
    {
        m_ObjectInfo.m_Size = Size;
        SetRandPos();
    }

	/// <summary>
	/// Heights at or below the standard 2 give 1. Above it the scale grows by 0.1 for each multiple
	/// of the standard height. For example, a height of 4 gives (4/2)*0.1+1 = 1.2.
	/// </summary>
	public float GetModelAutoScaleValue()
    {
        if (m_UnitControl == null)
        {
            return 1.0f;
        }

		if (m_UnitControl.ModelHeight > s_StandardModelHeight)
        {
            if (Unit != null)
            {
				float value = (m_UnitControl.ModelHeight / s_StandardModelHeight) * 0.1f;
                value += 1.0f;

                return value;
            }
            else
            {
                return 1.0f;
            }
        }
        else
        {
            return 1.0f;
        }
    }


    public virtual float MoveSpeed()
    {
        return 1.0f;
    }

    /// <summary>
    /// Stores the speed and, when a model exists, passes it on so that movement uses it right away.
    /// </summary>
    public virtual void SetMoveSpeed(float Speed)
    {
        m_ObjectInfo.m_MoveSpeed = Speed;

        if(Unit!=null)
            Unit.SetMoveSpeed(Speed);
    }

    public virtual float AttackSpeed()
    {
        return 1.0f;
    }

    public virtual void SetAttackSpeed(float Speed)
    {
        m_ObjectInfo.m_AttackSpeed = Speed;
    }

    /// <summary>
    /// Each call replaces all three flags: a bit that is clear resets its flag to false, so the
    /// caller must pass the full restriction mask each time.
    /// </summary>
    public virtual void SetRestric(uint Restric)
    {
        //이동 불가.
        if ((Restric & (uint)EINFLUENCE_DISORDER.INFLUENCE_DISORDER_RESTRICTMOVE) != 0)
        {
            ObjectState.IsMoveStop = true;
        }
        else
        {
            ObjectState.IsMoveStop = false;
        }

        //공격불가
        if ((Restric & (uint)EINFLUENCE_DISORDER.INFLUENCE_DISORDER_RESTRICTSKILL) != 0)
        {
            ObjectState.IsAttackStop = true;
        }
        else
        {
            ObjectState.IsAttackStop = false;
        }

        //물약 사용 불가
        if ((Restric & (uint)EINFLUENCE_DISORDER.INFLUENCE_DISORDER_RESTRICTITEM) != 0)
        {
            ObjectState.IsItemStop = true;
        }
        else
        {
            ObjectState.IsItemStop = false;
        }
    }

    public virtual GameObject GetEquipmentGameObject(EITEM_EQUIP Type)
    {
        return null;
    }

    public virtual CPartsInfo GetPartsInfo(EITEM_EQUIP Type)
    {
        return null;
    }

    /// <summary>
    /// Critical hits use effect id 53 and normal hits use 51. The effect is positioned inside the
    /// creation callback.
    /// </summary>
    public void SetHitEffect(bool critical)
    {
        if (Unit == null)
        {
            return;
        }
        
        uint fxID;

        if (true == critical)
        {
            fxID = 53;
        }
        else
        {
            fxID = 51;
        }

        Global.EffectMgr.CreateEffect(fxID,
            eff =>
            {
                if (eff == null)
                {
                    return;
                }

                // The model is checked again when the callback runs; if it is gone, the effect is
                // ended instead of played.
                if (m_UnitControl == null)
                {
                    eff.EffectEnd(false);
                    return;
                }

                    // Hit 이펙트
                float xDiff = UnityEngine.Random.Range(-0.2f, 0.4f);
                float zDiff = UnityEngine.Random.Range(-0.2f, 0.4f);
                

                Vector3 effPos = m_UnitControl.ModelTransform.position;
                effPos.y += m_UnitControl.ModelCenter;
                effPos.x += xDiff;
                effPos.z += zDiff;

                // The integer Range excludes its upper bound, so the multiplier is 1 to 6.
                int eulerAngleY = UnityEngine.Random.Range(1, 7) * 45; // 45~270 각도사이값을 추첨(360도=0도)
                eff.transform.localEulerAngles = new Vector3(0f, (float)eulerAngleY, 0f);

                eff.transform.position = effPos;

                float fScale = GetModelAutoScaleValue();
                
                if (fScale != 0)
                {
                    eff.transform.localScale = new Vector3(fScale, fScale, fScale);
                }

                 eff.Play();
            }
            );
    }
    /// <summary>
    /// Hit reactions are skipped while attacking or moving. Once an attack is past the
    /// AttackAnimation80_Over point, during another hit, or in any other state, the common hit
    /// animation is cross-faded in and the waiting animation is started afterwards.
    /// </summary>
    public void PlayHitAnimation() 
    { 
        if(m_UnitControl == null)
        {
          return;
        }

        ECommonAnimationID cmmAniID = m_UnitControl.m_AniContorl.GetCommonAnimationID(EAnimationType.Hit);

        switch (m_UnitControl.m_AniContorl.GetAnimationState(true))
        {
            case EAnimationState.Attack:
            break;

            case EAnimationState.AttackAnimation80_Over:
            {
                m_UnitControl.m_AniContorl.CrossFade(cmmAniID);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
            }
            break;

            case EAnimationState.Hit:
            {
                m_UnitControl.m_AniContorl.CrossFade(cmmAniID);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
            }
            break;

            case EAnimationState.Move:
            break;

            case EAnimationState.Other:
            {
                m_UnitControl.m_AniContorl.CrossFade(cmmAniID);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
            }
            break;
        }
    }

    /// <summary>
    /// Follows the same state rules as PlayHitAnimation, but always uses ECommonAnimationID.Hit and
    /// passes false to GetAnimationState. When enableHit is true it also spawns the hit effect.
    /// </summary>
    public void PlayMonsterHitAnimation(bool critical, bool enableHit)
    {
        if(m_UnitControl == null)
        {
            return;
        }
        
        switch (m_UnitControl.m_AniContorl.GetAnimationState(false))
        {
            case EAnimationState.Attack:
            break;

            case EAnimationState.AttackAnimation80_Over:
            {
                m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Hit);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
            }
            break;

            case EAnimationState.Hit:
            {
                m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Hit);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
            }
            break;

            case EAnimationState.Move:
            break;

            case EAnimationState.Other:
            {
                m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Hit);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
            }
            break;
        }

        if(enableHit == true)
        {
            SetHitEffect(critical);
        }
    }

    /// <summary>
    /// The effect is created under the unit's attach transform. Inside the callback it copies the
    /// model's local rotation and multiplies its own scale by ObjectScale, or it ends itself if the
    /// unit was cleared in the meantime.
    /// </summary>
    public void SetAttachEffect(uint FileId)
    {
        if(Unit == null)
        {
            return;
        }

        Global.EffectMgr.CreateEffect(FileId,
            Unit.AttachTransform,
            eff =>
            {
                if (eff == null)
                {
                    return;
                }

                if (Unit != null)
                {
                    eff.transform.localRotation = Unit.GetModelLocalRotation();
                    eff.transform.localScale *= ObjectScale();
                    eff.Play();
                }
                else
                {
                    eff.EffectEnd(false);
                }
            }
            );
    }

    /// <summary>
    /// Hp is the amount to subtract. When it reaches or passes the current HP, the result is 0, or
    /// 1 if bit 128 of Rtn is set. Otherwise it is subtracted, and a negative value raises HP up to
    /// MaxHP. For example, 100 HP minus 30 leaves 70, and 20 HP minus 30 with Rtn 0x80 leaves 1.
    /// </summary>
    public virtual void UpdateHp(int Hp, byte Rtn)
    {
        if (ObjectStatus.m_HP <= Hp)
        {
            if ((Rtn & 128) == 0)
            {
                ObjectStatus.m_HP = 0;
            }
            else
            {
                ObjectStatus.m_HP = 1;
            }
        }
        else
        {
            ObjectStatus.m_HP -= Hp;

            if (ObjectStatus.m_HP > ObjectStatus.m_MaxHP)
            {
                ObjectStatus.m_HP = ObjectStatus.m_MaxHP;
            }
        }
    }

    /// <summary>
    /// The death flag is set before MoveStop, which also clears auto-move.
    /// </summary>
    public virtual void Die()
    {
        ObjectState.IsDie = true;
        MoveStop();
    }
    /// <summary>
    /// Reapplies the stored speeds and size through their setters, so the model's speed and the
    /// random offset match the stored info.
    /// </summary>
    public virtual void UpdateObjectInfo()
    {
        if (m_ObjectInfo != null)
        {
            SetMoveSpeed(m_ObjectInfo.m_MoveSpeed);
            SetAttackSpeed(m_ObjectInfo.m_AttackSpeed);
            SetObjectRadius(m_ObjectInfo.m_Size);
        }
    }
    public void CheckChangeScene()
    {

        CheckLostTarget();
    }

    /// <summary>
    /// Ends the skill action that is currently in use when its ActionType is 3, the object is
    /// attacking, and the unit is not dashing. It stops early when there is no skill action or no
    /// running skill action.
    /// </summary>
    public void CheckLostTarget()
    {
        if (m_SkillAction == null)
        {
            return;
        }

        if (m_SkillAction.SkillActionRun == null)
        {
            return;
        }

        CSkillActionNode SkillActionNode = m_SkillAction.SkillActionRun.GetSkillActionNode(m_SkillAction.UseSkillActionID);

        if (SkillActionNode != null)
        {
            if (SkillActionNode.m_SkillAct.Value.ActionType == 3)
            {
                // Unit is not checked for null here.
                if (m_ObjectState.IsAttack == true && Unit.MoveState != EMOVE_STATE.Dash)
                {
                    m_SkillAction.SkillActionRun.ActionEndEvent();
                }
            }
        }
    }

    public virtual void UpdateAniAccordingToRestrictStun(bool stun)
    {
        Debug.Log("Override Me");
    }

    public Vector2 GetRandPos(Vector2 Point)
    {
        Point.x += m_RandPosX;
        Point.y += m_RandPosY;

        return Point;
    }

    /// <summary>
    /// With the base ObjectRadius of 1, each axis gets an offset between -1 and 1.
    /// </summary>
    public void SetRandPos()
    {
        float Min = -(ObjectRadius());
        float Max = (ObjectRadius());

        m_RandPosX = UnityEngine.Random.Range(Min, Max);
        m_RandPosY = UnityEngine.Random.Range(Min, Max);
    }
}
