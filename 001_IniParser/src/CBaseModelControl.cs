/*
 * Drives a character model's per-frame movement and presentation in a Unity scene. Update reads
 * m_eMoveState and runs one of four modes: normal navigation, where a CPathFinder's callbacks
 * write the transform, or the scripted PushPull, DashWait and Dash slides, which bypass the path
 * finder's update and fall back to Def when they finish. Init has to run before any movement call,
 * because it captures the transform, creates the Attach child, measures the collider and builds
 * the path finder. Equipment loads are tracked in a pending list, and the mesh is revealed once
 * the load counter drains to zero. Clear resets the move state, scale and name card and stops the
 * scaling coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Navigation;
using UnityEngine;

/// <summary>
/// Chooses where ChangeAttachShadow parents the shadow: Base is the model root and Footsteps is the
/// footsteps bone. None reaches that method's error branch.
/// </summary>
public enum ESHADOW_ATTACH_TYPE
{
    None = 0,
    Base,
    Footsteps
}

/// <summary>
/// Abstract base for model components. The virtual members with empty or logging bodies
/// (LoadModelComplete, DestroyModel, LoadModelCnt, SetVisibleMeshRenderer and others) only matter
/// once a subclass overrides them.
/// </summary>
public abstract class CBaseModelControl : MonoBehaviour
{
    [HideInInspector]public string m_ModelPath;
    public EMODEL_TYPE m_Model_TYPE;
    /// <summary>
    /// Rotation (LookAt, MoveUpdateCallBack, Forward) is applied to this child, while position is
    /// written to m_Transform. Facing and movement therefore live on separate transforms.
    /// </summary>
    public Transform m_ModelTransform;//Model을 올린 빈객채
    public CAniControl m_AniContorl;

    /// <summary>
    /// Created once by SetPathFinder and set to null in Clear. Most wrappers below check it for
    /// null and return a neutral value instead of throwing.
    /// </summary>
    protected CPathFinder m_PathFinder;
    protected CObjectEquipment m_ObjectEquipment;
    /// <summary>
    /// Toggled by the path finder's start and end callbacks that SetPathFinder registers.
    /// </summary>
    protected bool m_bMovement = false;
    /// <summary>
    /// Used as the x and y local scale of the shadow object. z is kept at 1.
    /// </summary>
    public float m_ShadowSize = 1.5f;
    protected CBaseObject m_BaseObject;

    /// <summary>
    /// Def means the path finder moves the model. Any other value is a scripted slide, during which
    /// MoveUpdateCallBack ignores path finder updates.
    /// </summary>
    protected EMOVE_STATE m_eMoveState;
    /// <summary>
    /// Target point and current speed for PushPull and Dash. Both are set from the path finder's
    /// MovePosition after SetPosition, and the speed is distance divided by _PUSHPULL_DELAY.
    /// </summary>
    protected Vector3 m_MoveStateEndPos;
    protected float m_MoveStateSpeed;

    protected Transform m_Transform;
    /// <summary>
    /// Filled by InitModelSize from the capsule or box collider and scaled by localScale.x. The
    /// values stay unchanged when neither collider exists.
    /// </summary>
    protected float m_fModelCenter;
    protected float m_fModelRadius;
    protected float m_fModelHeight;

    /// <summary>
    /// m_DefultlocalScale is captured in Init from whatever scale the transform has then.
    /// m_ChangelocalScale is the target that Coroutine_Scaling lerps toward.
    /// </summary>
    protected Vector3 m_DefultlocalScale;
    protected Vector3 m_ChangelocalScale;
    protected GameObject m_Shadow;
    protected Transform m_TransFootSteps;
    /// <summary>
    /// Sets the starting slide speed to distance divided by this value. For example, 2 units gives
    /// 8 units/s. A Dash at that constant speed takes about 0.25 s, while PushPull speeds up and
    /// arrives sooner.
    /// </summary>
    static public float _PUSHPULL_DELAY = 0.25f;
    /// <summary>
    /// One entry per equipment load still in flight. The load callback removes its entry by
    /// ModelId, and ClearAsync(Gender) cancels and removes entries.
    /// </summary>
    protected List<SAssetModelLoadInfo> m_AssetModelLoadList = new List<SAssetModelLoadInfo>();


    /// <summary>
    /// Created once in Init and never destroyed here. Clear ends every CEffect parented under it.
    /// </summary>
    private Transform m_AttachTransform;

    private CNameCard m_NameCard;

    protected CEffect m_PushPullEffect;

    /// <summary>
    /// Deadline written by ReadDash as Time.time + 1. Update's DashWait branch compares it against
    /// Time.time.
    /// </summary>
    private float m_DefenseDashTime;

    public Transform AttachTransform { get { return m_AttachTransform; } }
    public EMOVE_STATE MoveState { get { return m_eMoveState; } }
    /// <summary>
    /// Creates the card on first access. It can still return null when the prefab load fails, so
    /// callers that may run without a card should check IsNameCard first.
    /// </summary>
    public CNameCard NameCard
    {
        get
        {
            if (m_NameCard == null)
            {
                CreateNameCard();
            }

            return m_NameCard;
        }
    }

    /// <summary>
    /// Reports whether a card exists without creating one, unlike the NameCard getter.
    /// </summary>
    public bool IsNameCard
    {
        get
        {
            if (m_NameCard == null)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Returns the root transform captured in Init, not m_ModelTransform. It is null until Init has
    /// run.
    /// </summary>
    public Transform ModelTransform { get { return m_Transform; } }

    public CBaseObject BaseObject
    {
        get { return m_BaseObject; }
        set { m_BaseObject = value; }
    }

    public float ModelCenter { get { return m_fModelCenter; } }
    public float ModelRadius { get { return m_fModelRadius; } }
    public float ModelHeight { get { return m_fModelHeight; } }
    public Vector3 DefultlocalScale { get { return m_DefultlocalScale; } }
    public virtual bool LoadModelComplete { get { return false; } set { } }
    /// <summary>
    /// The base getter logs a warning and returns false. AddEquipment's load callback uses it to
    /// decide whether a missing pending entry is an error, and passes it to AddEquipmentREF.
    /// </summary>
    public virtual bool DestroyModel
    {
        get
        {
            Debug.LogWarning("override me...");
            return false;
        }
        set { }
    }
    public virtual float ShadowPosZ { get { return 0; } }
    /// <summary>
    /// The base getter returns 0 and the setter discards the value. The counter handling in
    /// AddEquipment therefore only takes effect in subclasses that store it.
    /// </summary>
    public virtual short LoadModelCnt { get { return 0; } set { } }

    /// <summary>
    /// Runs each frame. It returns at once until Init or the BaseObject setter supplies a game
    /// object. Otherwise it first advances the active move state, then ticks the game object for
    /// heroes and pets, and for characters only during PvP.
    /// </summary>
    [ObfuscationAttribute(Exclude = true)]
    protected virtual void Update()
    {
        if (m_BaseObject == null)
        {
            return;
        }

        switch (m_eMoveState)
        {
            case EMOVE_STATE.Def:

                // The path finder advances only while the object is alive and not move-stopped.
                // Its update callback is what actually moves the transform.
                if (m_BaseObject.ObjectState.IsDie == false && m_BaseObject.ObjectState.IsMoveStop == false)
                {
                    m_PathFinder.Update(Time.smoothDeltaTime);
                }
                break;

            case EMOVE_STATE.PushPull:
                {
                    // PushPull steps toward m_MoveStateEndPos by speed × frame time. The step is
                    // clamped to the remaining distance so the model never passes the end point.
                    float Fells = Vector3.Distance(m_MoveStateEndPos, m_Transform.position);

                    if (Fells > CPathFinder._MOVEMENT_THRESHOLD)
                    {
                        Vector3 Dir = m_MoveStateEndPos - m_Transform.position;
                        Dir.Normalize();
                        float Speed = m_MoveStateSpeed * Time.smoothDeltaTime;
                        // Example: speed 8 and a 0.02 s frame give a 0.16 step. If only 0.1
                        // remains, the model moves 0.1 and lands exactly on the target.
                        if (Fells > Speed)
                        {
                            m_Transform.position += Dir * Speed;
                        }
                        else
                        {
                            m_Transform.position += Dir * Fells;
                        }
                        // Speed compounds by 10% each frame. After 10 frames it is about 2.59
                        // times the starting value, so pushes accelerate toward their end.
                        m_MoveStateSpeed += m_MoveStateSpeed * 0.1f;
                    }
                    else
                    {
                        // On arrival, a playing move animation is cross-faded to looping idle
                        // unless the object is dead. Heroes and characters query IsMove(true), and
                        // every other type queries IsMove(false).
                        switch (m_BaseObject.GetObjectType())
                        {
                            case EOBJECT_TYPE.OBJECT_HERO:
                            case EOBJECT_TYPE.OBJECT_CHARACTER:
                                if (m_AniContorl.IsMove(true) && !m_BaseObject.ObjectState.IsDie)
                                {
                                    m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
                                }
                                break;
                            default:
                                if (m_AniContorl.IsMove(false) && !m_BaseObject.ObjectState.IsDie)
                                {
                                    m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
                                }
                                break;
                        }
                        // Control returns to the path finder, and the coroutine hides the push
                        // effect after its first particle system's duration.
                        m_eMoveState = EMOVE_STATE.Def;

                        StartCoroutine("Co_WaitEndPushPullEffect");
                    }
                }
                break;

            // DashWait holds the object while a dash skill is pending. It ends the current skill
            // action and returns to Def as soon as the skill target is null or dead.
            case EMOVE_STATE.DashWait:
                {
                    CSkillActionNode SkillActionNode = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
                    if (SkillActionNode != null)
                    {
                        CBaseObject Obj = m_BaseObject.m_SkillAction.Target;
                        if (Obj != null)
                        {
                            if (Obj.ObjectState.IsDie)
                            {
                                SkillActionNode.ActionEnd();
                                m_eMoveState = EMOVE_STATE.Def;
                            }
                        }
                        else
                        {
                            SkillActionNode.ActionEnd();
                            m_eMoveState = EMOVE_STATE.Def;
                        }
                    }

                    // Timeout from ReadDash. If SetDash has not switched to Dash within one
                    // second, the state returns to Def and the action is ended.
                    if (m_DefenseDashTime < Time.time)
                    {
                        m_eMoveState = EMOVE_STATE.Def;
                        if (SkillActionNode != null)
                        {
                            SkillActionNode.ActionEnd();
                        }
                    }
                }
                break;

            // Dash moves like PushPull but at constant speed, so the slide lasts about
            // _PUSHPULL_DELAY. For example, 2 units at 8 units/s takes 0.25 s.
            case EMOVE_STATE.Dash:
                {
                    float Fells = Vector3.Distance(m_MoveStateEndPos, m_Transform.position);

                    if (Fells > CPathFinder._MOVEMENT_THRESHOLD)
                    {
                        Vector3 Dir = m_MoveStateEndPos - m_Transform.position;
                        Dir.Normalize();
                        float Speed = m_MoveStateSpeed * Time.smoothDeltaTime;
                        if (Fells > Speed)
                        {
                            m_Transform.position += Dir * Speed;
                        }
                        else
                        {
                            m_Transform.position += Dir * Fells;
                        }
                    }
                    else
                    {
                        m_eMoveState = EMOVE_STATE.Def;

                        // On arrival, only an action node whose ActionType is 3 gets Hit. This
                        // mirrors SetDash, which calls NextAction for that same type when the dash
                        // starts.
                        CSkillActionNode SkillActionNode = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
                        if (SkillActionNode != null)
                        {
                            if (SkillActionNode.m_SkillAct.Value.ActionType == 3)
                            {
                                SkillActionNode.Hit();
                            }
                        }
                    }
                }
                break;
        }

        // The game object's own update runs after movement, so it sees this frame's position.
        // Types not listed here are not updated by this component.
        switch (m_BaseObject.ObjectIdentity.m_Type)
        {
            case EOBJECT_TYPE.OBJECT_HERO:
            case EOBJECT_TYPE.OBJECT_PET:
                {
                    m_BaseObject.Update();
                }
                break;
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                {
                    if (Global.PvpMgr.IsPvp) //PVP모드에서만
                    {
                        m_BaseObject.Update();
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Resets the component so a later Init starts fresh. Nulling m_BaseObject makes Update return
    /// early. The Attach child is kept, which prevents Init from creating a second one.
    /// </summary>
    public virtual void Clear()
    {
        if (m_AniContorl != null)
        {
            m_AniContorl.Clear();
        }

        if (m_ObjectEquipment != null)
        {
            m_ObjectEquipment.Clear();
        }

        m_PathFinder = null;
        m_BaseObject = null;

        DestroyNameCard();

        // Both the live scale and the scaling target go back to the default. Together with the
        // StopCoroutine at the end, this keeps a running scale coroutine from overwriting the
        // restored scale.
        transform.localScale = m_DefultlocalScale;
        m_ChangelocalScale = m_DefultlocalScale;

        if(m_PushPullEffect != null)
        {
            m_PushPullEffect.EffectEnd(false);
            m_PushPullEffect = null;
        }

        m_eMoveState = EMOVE_STATE.Def;

        // Ends effects that were parented to the Attach child, for example by skills, so they do
        // not outlive the model's previous owner.
        if(m_AttachTransform != null)
        {
            CEffect[] Effects = m_AttachTransform.GetComponentsInChildren<CEffect>();
            if(Effects != null)
            {
                for (int i = 0; i < Effects.Length; ++i )
                {
                    Effects[i].EffectEnd(false);
                }
            }
        }

        StopCoroutine("Coroutine_Scaling");
    }

    public virtual void ClearAsync()
    {
        Debug.LogWarning("override me");
    }    

    /// <summary>
    /// Order matters here. m_Transform must be set before InitModelSize and SetPathFinder, and the
    /// position must be placed before SetPathFinder binds the path finder to the nav mesh.
    /// MoveToPosition at the end needs that path finder.
    /// </summary>
    public virtual void Init(ref CreateModelData ModelData, bool IgnoreModelLoadCnt)
    {
        // A null m_BaseObject in ModelData leaves the current reference unchanged, which is null
        // after Clear.
        if (ModelData.m_BaseObject != null)
        {
            m_BaseObject = ModelData.m_BaseObject;
            m_BaseObject.Unit = this;
        }
        else
        {
        }

        m_Transform = transform;

        // Creates the Attach child only once, under the root, at zero offset and unit scale.
        // Repeated Init calls reuse it.
        if (m_AttachTransform == null)
        {
            GameObject attachTranfrom = new GameObject("Attach");
            m_AttachTransform = attachTranfrom.transform;
            attachTranfrom.transform.parent = m_Transform;
            attachTranfrom.transform.localPosition = Vector3.zero;
            attachTranfrom.transform.localScale = Vector3.one;
        }

        // The default scale is taken from the transform at this moment. Calling Init while the
        // model is scaled records that scale as the default.
        m_DefultlocalScale = transform.localScale;
        m_ChangelocalScale = m_DefultlocalScale;
        LoadModelCnt = 0;
        StopCoroutine("Coroutine_Scaling");

        InitModelSize();
        m_AniContorl.Init(this);

        m_Transform.position = ModelData.m_Pos;
        SetPathFinder();

        // Facing rules: the Select scene always faces forward, and a supplied direction is used
        // only if its x or z is nonzero. Otherwise the model faces back. A direction with only a y
        // component is treated as absent.
        if(Application.loadedLevelName == "Select")
        {
            LookAt(Vector3.forward);
        }
        else if(ModelData.m_Dir.x != 0 || ModelData.m_Dir.z != 0)
        {
            LookAt(ModelData.m_Dir);
        }
        else
        {
            LookAt(Vector3.back);
        }

        // A zero destination means no initial move. Any other value starts a path-finder move with
        // no target cell or callback.
        if(Vector3.zero != ModelData.m_DestPos)
        {
            MoveToPosition(ModelData.m_DestPos, null, null);
        }

        m_ModelPath = ModelData.m_ModelPath;
    }

    public virtual void ReleaseUnload()
    {
        Debug.Log("override me");
    }

    /// <summary>
    /// Uses localScale.x as a uniform scale factor for every derived size.
    /// </summary>
    public void InitModelSize()
    {
        float fModelScale = m_Transform.localScale.x;

        CapsuleCollider coll = (GetComponent<Collider>() as CapsuleCollider);
        if (coll != null)
        {
            // Direction 1 is Unity's Y-axis capsule. If center.y equals half the height, the
            // capsule's bottom sits at the origin and the full height is used. Otherwise the
            // height becomes 2 × center.y. For example, height 2 with center.y 0.8 gives 1.6 ×
            // scale.
            if (coll.direction == 1)
            {
                m_fModelRadius = coll.radius * fModelScale;

                float CollBottom = (coll.height * 0.5f);
                if (coll.center.y == CollBottom)
                {
                    m_fModelHeight = coll.height * fModelScale;
                }
                else
                {
                    // CollBottom - (CollBottom - center.y) simplifies to center.y, so the model
                    // height is measured from the origin to twice the capsule center.
                    CollBottom = CollBottom - (CollBottom - coll.center.y);
                    m_fModelHeight = CollBottom * 2;
                    m_fModelHeight *= fModelScale;
                }

                m_fModelCenter = m_fModelHeight * 0.5f;
            }
            else
            {
                // For an X- or Z-axis capsule, the radius is half the capsule length without
                // fModelScale applied. center.y is compared against the scaled radius instead of
                // half the height.
                m_fModelRadius = coll.height * 0.5f;

                float CollBottom = coll.radius * fModelScale;
                if (coll.center.y == CollBottom)
                {
                    m_fModelHeight = coll.height * fModelScale;
                }
                else
                {
                    CollBottom = CollBottom - (CollBottom - coll.center.y);
                    m_fModelHeight = CollBottom * 2;
                    m_fModelHeight *= fModelScale;
                }

                m_fModelCenter = m_fModelHeight * 0.5f;
            }
        }
        else
        {
            BoxCollider box = (GetComponent<Collider>() as BoxCollider);
            if (box != null)
            {
                // A box uses its larger horizontal extent as the radius. Example: size (2,3,1) at
                // scale 1.5 gives radius 3, height 4.5 and center (center.y + 3) × 0.75.
                if (box.size.x > box.size.z)
                {
                    m_fModelRadius = box.size.x;
                }
                else
                {
                    m_fModelRadius = box.size.z;
                }

                m_fModelRadius *= fModelScale;

                m_fModelCenter = (box.center.y + box.size.y) * fModelScale * 0.5f;

                m_fModelHeight = box.size.y * fModelScale;
            }
            else
            {
                // With neither a capsule nor a box collider, the three size fields keep their
                // previous values.
                Debug.LogWarning("collider is null");
            }
        }
    }

    public virtual void LoadParts()
    {
        Debug.LogWarning("override me");
    }

    public virtual void MoveStartCallBack()
    {
        m_bMovement = true;
    }

    public virtual void MoveEndCallBack()
    {
        m_bMovement = false;
    }

    /// <summary>
    /// Invoked by the path finder as it steps. It is skipped during scripted move states, so slides
    /// are not overwritten by a stale path position.
    /// </summary>
    public virtual void MoveUpdateCallBack()
    {
        if (m_PathFinder == null)
        {
            return;
        }

        if (m_eMoveState != EMOVE_STATE.Def)
        {
            return;
        }

        Vector3 NextPosition = m_PathFinder.Position();
        Vector3 Dir = NextPosition - m_Transform.position;
        // y is dropped so the model only turns around the vertical axis. Slerp with frame time ×
        // move speed makes faster movers turn faster.
        Dir.y = 0;
        if (Dir.x != 0 || Dir.z != 0)
        {
            if (Dir != Vector3.zero)
            {
                m_ModelTransform.rotation = Quaternion.Slerp(m_ModelTransform.rotation, Quaternion.LookRotation(Dir), Time.smoothDeltaTime * GetMoveSpeed());
            }
        }

        // The position is copied from the path finder, which is why the transform follows it, and
        // the game object is then notified of the step.
        m_Transform.position = NextPosition;

        if (BaseObject != null)
        {
            BaseObject.MoveUpdateCallBack();
        }
    }

    #region PathFinder
    /// <summary>
    /// The path finder is built once with the three callbacks above. Each call then rebinds it to
    /// the nav mesh at the current transform position.
    /// </summary>
    public void SetPathFinder()
    {
        if (m_PathFinder == null)
        {
            m_PathFinder = new CPathFinder(new System.Action(MoveStartCallBack), new System.Action(MoveEndCallBack), new System.Action(MoveUpdateCallBack));
        }

        if (m_PathFinder != null)
        {
            m_PathFinder.Set(Global.NaviMap.MaviMash(), m_Transform.position, null);
        }
    }

    /// <summary>
    /// Keeps the transform and the path finder in step. Call it only after Init has created the
    /// path finder.
    /// </summary>
    public void SetPosition(Vector3 Position)
    {
        m_Transform.position = Position;
        m_PathFinder.SetPosition(Position);
    }

    public CNaviCell GetCell(int CellIdx)
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.GetCell(CellIdx);
        }

        return null;
    }

    public CNaviCell GetCell()
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.GetCell();
        }

        return null;
    }

    /// <summary>
    /// Returns true when the path finder accepts the move, meaning its call returned a non-null
    /// result. Returns false when there is no path finder or no result.
    /// </summary>
    public bool MoveToPosition(Vector3 Position, CNaviCell pCell, System.Action<bool> MoveToPositionCallBack)
    {
        if (m_PathFinder != null)
        {
            if (m_PathFinder.MoveToPosition(Position, pCell, MoveToPositionCallBack) != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The via overload starts its first leg from the path finder's current cell.
    /// </summary>
    public bool MoveToPosition(Vector3 ViaPosition, Vector3 Position, CNaviCell pCell, System.Action<bool> MoveToPositionCallBack)
    {
        if (m_PathFinder != null)
        {
            if (m_PathFinder.MoveToPosition(ViaPosition, m_PathFinder.Cell(), Position, pCell, MoveToPositionCallBack) != null)
            {
                return true;
            }
        }

        return false;
    }

    public bool MoveToLineofSightPosition(Vector3 Position, CNaviCell pCell, System.Action<bool> MoveToPositionCallBack)
    {
        if (m_PathFinder != null)
        {
            if (m_PathFinder.MoveToLineofSightPosition(Position, pCell, MoveToPositionCallBack) != null)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsLineOfSight(Vector3 Position, CNaviCell pCell)
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.IsLineOfSight(Position, pCell);
        }

        return false;
    }

    public bool IsMoveToPosition(ref Vector3 Pos)
    {
        if (m_PathFinder != null)
        {
            if (m_PathFinder.IsMoveToPosition(ref Pos))
            {
                return true;
            }
        }

        return false;
    }

    public void MoveStop()
    {
        if (m_PathFinder != null)
        {
            m_PathFinder.MoveStop();
        }
    }

    public bool IsMove()
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.IsMovement();
        }

        return false;
    }

    public float GetMoveSpeed()
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.GetSpeed();
        }

        return 0;
    }

    /// <summary>
    /// Sets the path speed, then the Run animation's playback speed. The animation speed comes from
    /// BaseObject.MoveSpeed(), not from the Speed argument.
    /// </summary>
    public void SetMoveSpeed(float Speed)
    {
        if (m_PathFinder != null)
        {
            m_PathFinder.SetSpeed(Speed);

            if (BaseObject != null)
            {
                ECommonAnimationID eAniID = m_AniContorl[EAnimationType.Run];
                if (eAniID != ECommonAnimationID.None)
                {
                    string strName = CAniControl.ConvertToAnimationName(eAniID);
                    m_AniContorl.SetAnimationSpeed(strName, BaseObject.MoveSpeed());
                }
            }
        }
        else
        {
            Debug.LogWarning("m_PathFinder == null");
        }
    }

    public Vector3 GetPathFinderPos()
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.Position();
        }

        return Vector3.zero;
    }

    public CNaviCell GetPathFinderCell()
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.Cell();
        }

        return null;
    }

    public Vector3 GetPathFinderMovePos()
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.MovePosition();
        }

        return Vector3.zero;
    }

    public CNaviCell GetPathFinderMoveCell()
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.MovePositionCell();
        }

        return null;
    }

    public void AttachPathFinderMoveCallBack(System.Action<bool> MoveToPositionCallBack)
    {
        if (m_PathFinder != null)
        {
            m_PathFinder.AttachMovePositionCallBack(MoveToPositionCallBack);
        }
    }

    public System.Action<bool> DetachPathFinderMoveCallBack()
    {
        if (m_PathFinder != null)
        {
            return m_PathFinder.DetachMovePositionCallBack();
        }

        return null;
    }
#endregion //PathFinder

    /// <summary>
    /// True in any scripted state (PushPull, DashWait, Dash).
    /// </summary>
    public bool IsMoveState()
    {
        if (m_eMoveState == EMOVE_STATE.Def)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Interrupts a pending dash before pushing: DashWait ends the skill action, while Dash
    /// delivers its Hit early. The path finder is placed at the target at once, and Update slides
    /// the visible transform there.
    /// </summary>
    public bool PushPull(Vector3 Position)
    {
        if (m_PathFinder != null)
        {
            switch (m_eMoveState)
            {
                case EMOVE_STATE.DashWait:
                    {
                        CSkillActionNode SkillActionNode = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
                        if (SkillActionNode != null)
                        {
                            SkillActionNode.ActionEnd();
                        }
                    }
                    break;
                case EMOVE_STATE.Dash:
                    {
                        CSkillActionNode SkillActionNode = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
                        if (SkillActionNode != null)
                        {
                            SkillActionNode.Hit();
                        }
                    }
                    break;
            }

            m_eMoveState = EMOVE_STATE.PushPull;
            m_PathFinder.SetPosition(Position);
            m_MoveStateEndPos = m_PathFinder.MovePosition();
            // Example: with the end point 1.5 units away, the starting speed is 6 units/s, and
            // Update then adds 10% each frame.
            m_MoveStateSpeed = Vector3.Distance(m_MoveStateEndPos, m_Transform.position) / _PUSHPULL_DELAY;

            // The push effect is shown always for the local hero. For other objects it is shown
            // only when the other-user effect option is on and their position lies inside the PC
            // rect.
            bool Add = false;
            if (Global.HERO == BaseObject)
            {
                Add = true;
            }
            else if (false == Global.GameMgr.m_Option.EffectOtherUser)
            {
                Add = false;
            }
            else
            {
                PCRect Rect = Global.ObjectMgr.GetPCRect();
                Vector3 Pos = GetMoveWorldPos();
                if (Rect.ContainsFromSkill(Pos.x, Pos.z))
                {
                    Add = true;
                }
            }

            if (Add)
            {
                // The effect is created once and cached in the callback. Later pushes reactivate
                // it and replay its particles. If the object was cleared before the effect
                // arrives, the new effect is ended.
                if (m_PushPullEffect == null)
                {
                    Global.EffectMgr.CreateEffect(57u, m_ModelTransform, true, (CEffect eff) =>
                    {
                        if (eff == null)
                        {
                            return;
                        }

                        if (BaseObject == null)
                        {
                            eff.EffectEnd(true);
                            return;
                        }

                        eff.transform.localScale *= BaseObject.ObjectScale();
                        eff.transform.localEulerAngles = Vector3.zero;
                        eff.transform.localPosition = Vector3.zero;

                        m_PushPullEffect = eff;
                        // Clear, a tiny Simulate and Play restart the first particle system from
                        // time zero.
                        m_PushPullEffect.m_Particles[0].Clear();
                        m_PushPullEffect.m_Particles[0].Simulate(0.0001f, false, false);
                        m_PushPullEffect.m_Particles[0].Play();

                        eff.Play();
                    });
                }
                else
                {
                    m_PushPullEffect.gameObject.SetActive(true);
                    m_PushPullEffect.PlayParticles();
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Waits for the first particle system's duration, then deactivates the effect rather than
    /// destroying it, so PushPull can reuse it.
    /// </summary>
    IEnumerator Co_WaitEndPushPullEffect()
    {
        if (m_PushPullEffect != null)
        {
            if (m_PushPullEffect.m_Particles != null && m_PushPullEffect.m_Particles.Count > 0)
            {
                yield return new WaitForSeconds(m_PushPullEffect.m_Particles[0].duration);
                m_PushPullEffect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Enters DashWait with a one-second deadline. SetDash must follow within that time, or Update
    /// cancels the skill action.
    /// </summary>
    public void ReadDash()
    {
        m_eMoveState = EMOVE_STATE.DashWait;
        m_DefenseDashTime = Time.time + 1f;
    }

    /// <summary>
    /// Starts a constant-speed slide to the path finder's resolved target. ActionType 3 nodes are
    /// advanced with NextAction now and receive Hit when Update sees the dash arrive.
    /// </summary>
    public bool SetDash(Vector3 Position)
    {
        if (m_PathFinder != null)
        {
            m_eMoveState = EMOVE_STATE.Dash;
            m_PathFinder.SetPosition(Position);
            m_MoveStateEndPos = m_PathFinder.MovePosition();
            m_MoveStateSpeed = Vector3.Distance(m_MoveStateEndPos, m_Transform.position) / _PUSHPULL_DELAY;

            CSkillActionNode SkillActionNode = m_BaseObject.m_SkillAction.SkillActionRun.GetSkillActionNode(m_BaseObject.m_SkillAction.UseSkillActionID);
            if (SkillActionNode != null)
            {
                if (SkillActionNode.m_SkillAct.Value.ActionType == 3)
                {
                    SkillActionNode.NextAction();
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Takes the CNameCard from the object ResMgr returns and points it at this model. If no object
    /// comes back, m_NameCard stays null.
    /// </summary>
    public void CreateNameCard()
    {
        if (m_NameCard == null)
        {
            GameObject NewPrefab = Global.ResMgr.LoadNameCard();

            if (NewPrefab)
            {
                m_NameCard = NewPrefab.GetComponent<CNameCard>();
                m_NameCard.SetTarget(this);
            }
            else
            {
                Debug.LogWarning("Check.... NameCard Prefab");
            }
        }
    }

    /// <summary>
    /// Resets the card, returns it to the pool and reparents it under the pool manager, then drops
    /// the reference so NameCard would create a fresh one.
    /// </summary>
    public void DestroyNameCard()
    {
        if (m_NameCard)
        {
            m_NameCard.Reset();
            Global.PoolMgr.Despawn(m_NameCard.gameObject);
            m_NameCard.transform.parent = Global.PoolMgr.transform;
            m_NameCard = null;
        }
    }

    /// <summary>
    /// An empty or null name never creates a card and is only passed to an existing one. A
    /// non-empty name goes through the NameCard getter, which creates the card if needed.
    /// </summary>
    public void SetName(string Name)
    {
        if (string.IsNullOrEmpty(Name))
        {
            if (m_NameCard != null)
            {
                m_NameCard.SetName(Name);
            }
        }
        else
        {
            NameCard.SetName(Name);
        }
    }

    public void SetNameHeight(float Height)
    {
        if (m_NameCard != null)
        {
            m_NameCard.SetNameHeight(Height);
        }
    }

    virtual public Vector3 Forward()
    {
        return m_ModelTransform.forward;
    }

    /// <summary>
    /// Zero is ignored because Quaternion.LookRotation needs a nonzero direction.
    /// </summary>
    public virtual void LookAt(Vector3 Look)
    {
        if (Look != Vector3.zero)
        {
            m_ModelTransform.rotation = Quaternion.LookRotation(Look);
        }
    }

    /// <summary>
    /// Sets only the local yaw and resets x and z rotation to zero.
    /// </summary>
    public virtual void LookAt(float Angle)
    {
        Vector3 Look = Vector3.zero;
        Look.y = Angle;
        m_ModelTransform.localEulerAngles = Look;
    }

    public Quaternion GetModelLocalRotation()
    {
        return m_ModelTransform.localRotation;
    }

    public void PathFinderUpdatePause(bool bPause)
    {
        if (m_PathFinder != null)
        {
            m_PathFinder.UpdatePause(bPause);
        }
    }

    #region Equipment
    /// <summary>
    /// Creates the equipment holder once, bound to m_ModelTransform, and re-initialises it on every
    /// call.
    /// </summary>
    public void SetObjectEquipment()
    {
        if (m_ObjectEquipment == null)
        {
            m_ObjectEquipment = new CObjectEquipment(this, m_ModelTransform);
        }

        m_ObjectEquipment.Init();
    }

    public CPartsInfo AddEquipment(ECHAR_PARTS Parts, GameObject ItemGO, bool bBasePartsActive, bool bVisible)
    {
        if (m_ObjectEquipment != null)
        {
            return m_ObjectEquipment.AddEquipment(Parts, ItemGO, bBasePartsActive, bVisible);
        }

        return null;
    }

    /// <summary>
    /// Cancels every pending equipment load, using the same callback that was registered, so the
    /// callback will not run later. An empty bundle name for the model means a plain cache load,
    /// otherwise a set load.
    /// </summary>
    public void ClearAsync(ECHARACTER_GENDER Gender)
    {
        while (0 < m_AssetModelLoadList.Count)
        {
            if (m_AssetModelLoadList[0].callbackAsyncLoadEnd != null)
            {
                uint ModelId = m_AssetModelLoadList[0].ModelId;
                string InSetId = Global.DataMgr.GetModelBundleName(ModelId, Gender);//InBundle Set
                if (string.IsNullOrEmpty(InSetId))
                {
                    string InSetAssetName = Global.DataMgr.GetModelFileName(ModelId, Gender, true);
                    Global.AssetBundleMgr.StopCacheAsync(InSetAssetName, m_AssetModelLoadList[0].callbackAsyncLoadEnd);
                }
                else
                {
                    string InBundleSetAssetName = Global.DataMgr.GetModelInAssetName(ModelId, Gender);
                    Global.AssetBundleMgr.StopCacheSetAsync(InBundleSetAssetName, m_AssetModelLoadList[0].callbackAsyncLoadEnd);
                }

                m_AssetModelLoadList.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Queues an equipment load. The list entry is added before the load starts, so the callback
    /// finds it even if the asset manager invokes it before returning.
    /// </summary>
    public void AddEquipment(uint ModelFileId, ECHARACTER_GENDER Gender, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, System.Action<CPartsInfo> Callback)
    {
        string AssetName;
        string InSetId;
        Global.DataMgr.GetModelFileAssetSetName(ModelFileId, Gender, out InSetId, out AssetName);

        SAssetModelLoadInfo newinfo;
        newinfo.ModelId = ModelFileId;
        newinfo.callbackAsyncLoadEnd = null;
        System.Action<UnityEngine.Object> callbackAsyncLoadEnd = new System.Action<UnityEngine.Object>((res) =>
        {
            // Looks up the first pending entry for this ModelId. Two loads of the same model are
            // matched in list order.
            int ModelIndex = m_AssetModelLoadList.FindIndex(r => r.ModelId == ModelFileId);
            if(ModelIndex != -1)
            {
                m_AssetModelLoadList.RemoveAt(ModelIndex);
                if (res == null)
                {
                    Debug.LogWarning("AddEquipment... res == null...Pass " + AssetName);
                }
                else
                {
                    GameObject go = Instantiate(res) as GameObject;
                    CPartsInfo parts = m_ObjectEquipment.AddEquipment(Parts, go, bBasePartsActive, bVisible);
                    if (Callback != null)
                    {
                        Callback(parts);
                    }
                }
            }
            else
            {
                // No entry means the load was cancelled or cleared. This is logged as an error
                // unless DestroyModel is set, any loaded asset is reported to AddEquipmentREF, and
                // the caller's callback receives null.
                if(DestroyModel == true)
                {
                }
                else
                {
                    Debug.LogError("AddEquipment... m_AssetModelLoadList FindIdex==-1 " + AssetName);
                }

                if (res != null)
                {
                    Global.AssetBundleMgr.AddEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>(ModelFileId, Gender), DestroyModel);
                }

                if (Callback != null)
                {
                    Callback(null);
                }
            }

            // Async loads always decrement the counter and clamp it at zero. Sync loads decrement
            // only when it is positive. Reaching zero shows the wing and the mesh; for example,
            // with a counter of 2, only the second completed load reveals the model.
            if (bAsync == true)
            {
                LoadModelCnt--;
                if (LoadModelCnt == 0)
                {
                    if (BaseObject != null && BaseObject.Wing != null)
                    {
                        BaseObject.Wing.SetActive(true);
                    }
                    SetVisibleMeshRenderer(true, false);
                }

                if (LoadModelCnt < 0)
                {
                    LoadModelCnt = 0;
                }
            }
            else
            {
                if (LoadModelCnt > 0)
                {
                    LoadModelCnt--;
                    if (LoadModelCnt == 0)
                    {
                        if (BaseObject != null && BaseObject.Wing != null)
                        {
                            BaseObject.Wing.SetActive(true);
                        }
                        SetVisibleMeshRenderer(true, false);
                    }
                }
            }
        });

        newinfo.callbackAsyncLoadEnd = callbackAsyncLoadEnd;
        m_AssetModelLoadList.Add(newinfo);

        // Set loads go through LoadSetCache whatever the value of bAsync.
        if (string.IsNullOrEmpty(InSetId))
        {
            if (bAsync == true)
            {
                Global.AssetBundleMgr.LoadCacheAsync(AssetName, callbackAsyncLoadEnd);
            }
            else
            {
                Global.AssetBundleMgr.LoadCache(AssetName, callbackAsyncLoadEnd);
            }
        }
        else
        {
            Global.AssetBundleMgr.LoadSetCache(InSetId, AssetName, callbackAsyncLoadEnd);
        }
    }

    public void RemoveEquipment(ushort PartsIdx)
    {
        if (m_ObjectEquipment != null)
        {
            m_ObjectEquipment.RemoveEquipment(PartsIdx);
        }
    }

    /// <summary>
    /// Also nulls the caller's variable through ref, so a removed part cannot be removed twice.
    /// </summary>
    public void RemoveEquipment(ref CPartsInfo Info)
    {
        if (m_ObjectEquipment != null)
        {
            if (Info != null)
            {
                m_ObjectEquipment.RemoveEquipment(Info.m_Key);
                Info = null;
            }
        }
    }

    public void RemoveEquipmentAll()
    {
        if (m_ObjectEquipment != null)
        {
            m_ObjectEquipment.RemoveEquipmentAll();
        }
    }

    public CPartsInfo GetPartsInfo(ushort PartsIdx)
    {
        if (m_ObjectEquipment != null)
        {
            return m_ObjectEquipment.GetPartsInfo(PartsIdx);
        }

        return null;
    }

    public void SetBaseParts(ECHAR_PARTS Parts, GameObject ItemGO)
    {
        if (m_ObjectEquipment != null)
        {
            m_ObjectEquipment.SetBaseParts(Parts, ItemGO);
        }
    }

    public void SetBasePartsActive(ECHAR_PARTS Parts, bool bActive)
    {
        if (m_ObjectEquipment != null)
        {
            m_ObjectEquipment.SetBasePartsActive(Parts, bActive);
        }
    }
    #endregion

    /// <summary>
    /// Does nothing when the scale already matches. Smooth mode starts the coroutine by name toward
    /// m_ChangelocalScale, while immediate mode sets the scale and stops any running coroutine.
    /// </summary>
    public void SetScale(Vector3 Scale, bool bSmooth)
    {
        if (m_Transform.localScale == Scale)
        {
            return;
        }

        m_ChangelocalScale = Scale;

        if (bSmooth)
        {
            StartCoroutine("Coroutine_Scaling");
        }
        else
        {
            m_Transform.localScale = Scale;
            StopCoroutine("Coroutine_Scaling");
        }
    }

    public void SetDefultScale()
    {
        m_Transform.localScale = m_DefultlocalScale;
    }

    public Vector3 GetDefultScale()
    {
        return m_DefultlocalScale;
    }

    public Vector3 GetMoveWorldPos()
    {
        return m_Transform.position;
    }

    /// <summary>
    /// Requires a game object. The first call looks up the footsteps bone (skipped for NPCs) and
    /// instantiates the shadow. Later calls only toggle it.
    /// </summary>
    public virtual void SetShadow(bool Active)
    {
        if (BaseObject == null)
        {
            return;
        }

        if (m_Shadow != null)
        {
            if (m_Shadow.activeSelf != Active)
            {
                m_Shadow.SetActive(Active);
            }
        }
        else
        {
            if (m_TransFootSteps == null)
            {
                switch (BaseObject.GetObjectType())
                {
                    case EOBJECT_TYPE.OBJECT_NPC:
                        break;
                    default:
                        {
                            m_TransFootSteps = transform.FindChild("Base/Bip01/Bip01 Footsteps");

                            if (m_TransFootSteps == null)
                            {
                                Debug.LogWarning("Base/Bip01/Bip01 Footsteps == null");
                            }
                        }
                        break;
                }
            }

            UnityEngine.Object ObjShadow = Global.ResMgr.Resources_Load(Global.ResMgr[41] + "Shadow");

            if (ObjShadow == null)
            {
                Debug.LogError("Load...Shadow");
                return;
            }

            m_Shadow = Instantiate(ObjShadow) as GameObject;

            if (m_Shadow != null)
            {
                // Without a footsteps bone, the shadow sits on the root, rotated 90° on x. Under
                // the bone it uses zero rotation.
                if (m_TransFootSteps == null)
                {
                    m_Shadow.transform.parent = transform;
                    m_Shadow.transform.localPosition = Vector3.zero;
                    m_Shadow.transform.localEulerAngles = new Vector3(90f, 0f, 0f);//바닥과 붙어있는 Attach는 좀더 회전시켜준다.
                    m_Shadow.transform.localScale = new Vector3(m_ShadowSize, m_ShadowSize, 1);
                }
                else
                {
                    m_Shadow.transform.parent = m_TransFootSteps;
                    m_Shadow.transform.localPosition = Vector3.zero;
                    m_Shadow.transform.localEulerAngles = Vector3.zero;
                    m_Shadow.transform.localScale = new Vector3(m_ShadowSize, m_ShadowSize, 1);
                }

                // Matches the model's layer, so cameras that render the model also render its
                // shadow.
                m_Shadow.layer = gameObject.layer;

                if (m_Shadow.activeSelf != Active)
                {
                    m_Shadow.SetActive(Active);
                }
            }
        }
    }

    /// <summary>
    /// Needs the footsteps bone found by SetShadow, otherwise it does nothing. Position and
    /// rotation are reset after reparenting because assigning parent keeps the world pose.
    /// </summary>
    public virtual void ChangeAttachShadow(ESHADOW_ATTACH_TYPE eAttachType)
    {
        if (m_TransFootSteps == null)
        {
            return;
        }

        switch (eAttachType)
        {
            case ESHADOW_ATTACH_TYPE.Base:
                {
                    if (m_Shadow.transform.parent != transform)
                    {
                        m_Shadow.transform.parent = transform;
                        m_Shadow.transform.localEulerAngles = new Vector3(90f, 0f, 0f);//바닥과 붙어있는 Attach는 좀더 회전시켜준다.
                        m_Shadow.transform.localPosition = Vector3.zero;
                    }
                }
                break;
            case ESHADOW_ATTACH_TYPE.Footsteps:
                {
                    if (m_Shadow.transform.parent != m_TransFootSteps)
                    {
                        m_Shadow.transform.parent = m_TransFootSteps;
                        m_Shadow.transform.localEulerAngles = Vector3.zero;
                        m_Shadow.transform.localPosition = Vector3.zero;
                    }
                }
                break;

            default:
                {
                    Debug.LogError("Out ot Range");
                }
                break;
        }
    }

    /// <summary>
    /// The lerp fraction is elapsed / initial distance × 20. For example, from (1,1,1) to (2,2,2)
    /// the distance is about 1.732, so the fraction reaches 1 after about 0.087 s of summed frame
    /// time. Lerp clamps at 1, which lands exactly on the target and ends the loop.
    /// </summary>
    IEnumerator Coroutine_Scaling()
    {
        Vector3 LocalScale = m_Transform.localScale;
        float Length = Vector3.Distance(m_Transform.localScale, m_ChangelocalScale);
        float DeltaTime = 0f;

        while (Vector3.Distance(m_Transform.localScale, m_ChangelocalScale) > 0)
        {
            DeltaTime += Time.deltaTime;
            float Frac = DeltaTime / Length * 20f;
            m_Transform.localScale = Vector3.Lerp(LocalScale, m_ChangelocalScale, Frac);
            // Each resume adds only that frame's deltaTime while waiting a random 0–0.1 s, so the
            // pace follows those random waits rather than wall time.
            yield return new WaitForSeconds(Random.Range(0, 0.1f));
        }
    }
    /// <summary>
    /// The base only logs. AddEquipment calls this with (true, false) when the pending load count
    /// reaches zero.
    /// </summary>
    public virtual void SetVisibleMeshRenderer(bool visible, bool UnloadVisible)
    {
        Debug.Log("override me");
    }

    public virtual void SetVisibleEquipMeshRenderer(bool visible)
    {
        Debug.Log("override me");
    }

    /// <summary>
    /// Polls once per frame until the right weapon dummy part exists, then hides it. It stops early
    /// if the game object has been cleared.
    /// </summary>
    IEnumerator Co_WaitHideWeapon()
    {
        while (true) // 시간이 걸릴 수 있으니 계속 체크
        {
            if (BaseObject == null)
            {
                break;
            }

            CTransformManager.CTransPartsInfo TransInfo = BaseObject.TransformMgr[ECHAR_PARTS.R_Weapon_Dummy];
            if (TransInfo != null && TransInfo.PartsInfo != null)
            {
                TransInfo.PartsInfo.m_Go.SetActive(false);
                break;
            }
            else
            {
                yield return 0;
            }
        }
    }
}
