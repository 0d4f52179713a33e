/*
 * Drives a Unity legacy Animation component for one model, turning either table animation IDs
 * (looked up through Global.DataMgr) or built-in ECommonAnimationID values into clip names, then
 * playing or cross-fading them while tracking the current ID and name. IsIdle, IsMove, IsHit and
 * GetAnimationState classify that current ID by range, using different ranges for player and
 * non-player models. End and mid-clip callbacks reach callers through AnimationEvents added to a
 * clip the first time an ID uses it, or through named coroutines that wait out the clip length.
 * Most play calls pass through SetAniEndEvent before changing the current ID; it swaps in new
 * handlers and sends Cancel to the old ones, so handlers must be registered after the play call.
 * Init must run before any call that reads the model type or its object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region Enum
public enum ECommonAnimationID
{
    None = 0,
    Idle = 65537,
    Idle1,
    Idle2,
    Idle3,
    Idle4,
    Run,
    Die,
    Die11,
    Die12,
    Die13,
    Die14,
    Hit11,
    Hit12,
    Hit13,
    Hit14,
    Idle11,
    Idle12,
    Idle13,
    Idle14,
    Run11,
    Run12,
    Run13,
    Run14,
    Run21,
    Run22,
    Run23,
    Run24,
    Stun11,
    Select11,
    Select12,
    Select13,
    /// <summary>
    /// Hit is set back to 1, so it lies below the non-player attack range of 9–9999 and apart from
    /// the other common IDs, which count up from 65537 in declaration order (Idle1 = 65538 through
    /// Select13 = 65567).
    /// </summary>
    Hit = 1,
}

public enum EAnimationType
{
    Idle = 0,
    Run,
    Die,
    Hit,
    CritcalHit,
}

public enum EAnimationState
{
    None = 0,
    Attack,
    AttackAnimation80_Over,
    Move,
    Hit,
    Other,
}
#endregion

/// <summary>
/// Each call passes the animation ID and clip name it concerns and whether that animation
/// completed, was cancelled or reached its return point.
/// </summary>
public delegate void AniEndEvent(uint AninationID, string AnimationName, EAniEventType EventType);


public class CAniControl : MonoBehaviour 
{
    /// <summary>
    /// Holds either a table ID or a cast ECommonAnimationID value; 0 means nothing has played since
    /// Awake, Clear or Stop.
    /// </summary>
    uint m_CurPlayAnimationID;
    string m_CurAniName;

    /// <summary>
    /// Single-shot handlers for the current animation: the clip callbacks and the wait coroutine
    /// clear each one before invoking it, and SetAniEndEvent replaces it and cancels the old one.
    /// </summary>
    private AniEndEvent m_AniEndEvent;
    private AniReturnEvent m_AniReturnEvent;

    /// <summary>
    /// SetAniEndEvent never touches this handler, so it survives later play calls; only Clear or
    /// its own coroutine drops it.
    /// </summary>
    private AniEndEvent m_AniUnconditionalEndEvent;

    [HideInInspector] 
    public Animation m_Animation;

    /// <summary>
    /// Set by Init; GetCommonAnimationID and CrossFade(ECommonAnimationID) dereference it, so they
    /// throw until Init has run.
    /// </summary>
    CBaseModelControl m_Model;

    
    /// <summary>
    /// Indexed by ConvertToAnimationName in ECommonAnimationID declaration order, with Hit last at
    /// index 31, so a new common animation must be added to the enum, this array and that switch
    /// together.
    /// </summary>
    static readonly string[] s_rgAniName = 
    {
        "Idle", "Idle1", "Idle2", "Idle3", "Idle4", "Run", "Die", "Die11", "Die12", "Die13", "Die14", "Hit11", "Hit12", "Hit13", "Hit14",
        "Idle11", "Idle12", "Idle13", "Idle14", "Run11", "Run12", "Run13", "Run14", "Run21", "Run22", "Run23", "Run24", "Stun11",
        "Select11", "Select12", "Select13", "Hit",
    };


    /// <summary>
    /// FIFO queue for multi-hit handlers: CallBackMultiAniReturn invokes and removes the head once
    /// per clip event, and SetAniEndEvent cancels and empties whatever is left.
    /// </summary>
    List<AniReturnEvent> m_ListAniReturnEvent = new List<AniReturnEvent>();

    /// <summary>
    /// IDs whose clips already carry a CallBackAniEnd or CallBackAniReturn event; AddEndEvent and
    /// AddReturnEvent check them so replaying an ID never adds a second event.
    /// </summary>
    List<uint> m_EndEventClips = new List<uint>();
    List<uint> m_ReturnEventClips = new List<uint>();

    /// <summary>
    /// Returns the same value as GetCommonAnimationID, so it also depends on Init having set the
    /// model.
    /// </summary>
    public ECommonAnimationID this[EAnimationType Type]
    {
        get
        {
            return GetCommonAnimationID(Type);
        }
    }

    public void AddMulitAniReturnEvent(AniReturnEvent aniReturnEvent)
    {
        m_ListAniReturnEvent.Add(aniReturnEvent);
    }

    /// <summary>
    /// Advanced by GetAnimation_Npc on each idle request and reset to 0 after reaching 8.
    /// </summary>
    int m_NcpIdleCount;

	// Use this for initialization
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
	public void Awake()
	{
        // The GameObject must carry an Animation component; stopping it keeps any clip set to play
        // automatically from running before the first explicit play call.
        m_Animation = GetComponent<Animation>();

        m_CurPlayAnimationID = 0;

        m_Animation.Stop();

        m_CurAniName = string.Empty;
	}

    /// <summary>
    /// Players count Idle11 through Idle14 (65552–65555) as idle; other models count only Idle1 and
    /// Idle2, both bounds inclusive.
    /// </summary>
    public bool IsIdle(bool Player)
    {
        if (Player == true)
        {
            if (m_CurPlayAnimationID >= (int)ECommonAnimationID.Idle11 && m_CurPlayAnimationID <= (int)ECommonAnimationID.Idle14)
                return true;
        }
        else
        {
            if (m_CurPlayAnimationID >= (int)ECommonAnimationID.Idle1 && m_CurPlayAnimationID <= (int)ECommonAnimationID.Idle2)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Attack IDs are 10000–19999 for players and 9–9999 for others; every common ID except Hit
    /// lies above both ranges, and Hit = 1 lies below the lower one, so no common ID reads as an
    /// attack.
    /// </summary>
    public EAnimationState GetAnimationState(bool Player)
    {
        if (Player == true)
        {
            if (m_CurPlayAnimationID >= 10000 && m_CurPlayAnimationID <= 19999)
            {
                // Splits an attack at 80% of clip length: with a 1.5 s clip the threshold is 1.2
                // s, so a state time of 1.3 s gives AttackAnimation80_Over and 1.0 s gives Attack.
                float Animation80Time = m_Animation[m_CurAniName].length * 0.8f;

                if (m_Animation[m_CurAniName].time >= Animation80Time)
                    return EAnimationState.AttackAnimation80_Over;
                else
                    return EAnimationState.Attack;
            }

            // Run11–Run14 and Run21–Run24 are consecutive values (65556–65563), so one inclusive
            // range covers the plain and the transformed run sets.
            if (m_CurPlayAnimationID >= (int)ECommonAnimationID.Run11 && m_CurPlayAnimationID <= (int)ECommonAnimationID.Run24)
                return EAnimationState.Move;

            if (m_CurPlayAnimationID >= (int)ECommonAnimationID.Hit11 && m_CurPlayAnimationID <= (int)ECommonAnimationID.Hit14)
                return EAnimationState.Hit;
        }
        else
        {
            if (m_CurPlayAnimationID >= 9 && m_CurPlayAnimationID <= 9999)
            {
                float Animation80Time = m_Animation[m_CurAniName].length * 0.8f;

                if (m_Animation[m_CurAniName].time >= Animation80Time)
                    return EAnimationState.AttackAnimation80_Over;
                else
                    return EAnimationState.Attack;
            }

            if (m_CurPlayAnimationID == (int)ECommonAnimationID.Run)
                return EAnimationState.Move;

            if (m_CurPlayAnimationID == (int)ECommonAnimationID.Hit)
                return EAnimationState.Hit;
        }

        return EAnimationState.Other;
    }

    /// <summary>
    /// Uses the same test as IsRun below, so the two always agree.
    /// </summary>
    public bool IsMove(bool Player)
    {
        if (Player == true)
        {
            if (m_CurPlayAnimationID >= (int)ECommonAnimationID.Run11 && m_CurPlayAnimationID <= (int)ECommonAnimationID.Run24)
                return true;
        }
        else
        {
            if (m_CurPlayAnimationID == (int)ECommonAnimationID.Run)
                return true;
        }

        return false;
    }

    public bool IsHit(bool Player)
    {
        if (Player == true)
        {
            if (m_CurPlayAnimationID >= (int)ECommonAnimationID.Hit11 && m_CurPlayAnimationID <= (int)ECommonAnimationID.Hit14)
                return true;
        }
        else
        {
            if (m_CurPlayAnimationID == (int)ECommonAnimationID.Hit)
                return true;
        }

        return false;
    }

    public bool IsRun(bool Player)
    {
        if (Player == true)
        {
            if (m_CurPlayAnimationID >= (int)ECommonAnimationID.Run11 && m_CurPlayAnimationID <= (int)ECommonAnimationID.Run24)
                return true;
        }
        else
        {
            if (m_CurPlayAnimationID == (int)ECommonAnimationID.Run)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Characters depend on class, weapon and transform state; monsters and bosses share one fixed
    /// set; NPCs resolve only Idle; any other model type gives None, which makes Play and CrossFade
    /// return without doing anything.
    /// </summary>
    public ECommonAnimationID GetCommonAnimationID(EAnimationType Type)
    {
        switch (m_Model.m_Model_TYPE)
        {
            case EMODEL_TYPE.MODEL_CHARACTER:
                {
                    return GetAnimation_Character(Type);
                }
            case EMODEL_TYPE.MODEL_MONSTER:
                {
                    return GetAnimation_Monster(Type);
                }
            case EMODEL_TYPE.MODEL_NPC:
                {
                    return GetAnimation_Npc(Type);
                }
            case EMODEL_TYPE.BOSS_MONSTER:
                {
                    return GetAnimation_Monster(Type);
                }
            default:
                {
                    break;
                }
        }

        return ECommonAnimationID.None;
    }

    /// <summary>
    /// With a weapon equipped and an object present, the class picks the 11, 12 or 13 variant; any
    /// other class or an unarmed character gets the 14 variant, e.g. an armed ranger gets Hit13 and
    /// an unarmed fighter gets Hit14.
    /// </summary>
    ECommonAnimationID GetAnimation_Character(EAnimationType Type)
    {
        switch(Type)
        {
            case EAnimationType.Idle:
                {
                    if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) == true)
                    {
                        if (m_Model.BaseObject != null)
                        {
                            switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                            {
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER: return ECommonAnimationID.Idle11; 
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN: return ECommonAnimationID.Idle12;
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER: return ECommonAnimationID.Idle13; 
                                default: return ECommonAnimationID.Idle14;
                            }
                        }
                    }
                    
                    return ECommonAnimationID.Idle14;
                }
            case EAnimationType.Run:
                {
                    if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) == true)
                    {
                        if (m_Model.BaseObject != null)
                        {
                            switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                            {
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER: 
                                    {
                                        // Transform state swaps in the Run21 series only for these
                                        // three classes; other classes leave the switch and end at
                                        // Run14.
                                        if (m_Model.BaseObject.ObjectState.IsTransform == true) return ECommonAnimationID.Run21; 
                                        return ECommonAnimationID.Run11;
                                    }
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN: 
                                    {
                                        if (m_Model.BaseObject.ObjectState.IsTransform == true) return ECommonAnimationID.Run22; 
                                        return ECommonAnimationID.Run12;
                                    }
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER: 
                                    {
                                        if (m_Model.BaseObject.ObjectState.IsTransform == true) return ECommonAnimationID.Run23; 
                                        return ECommonAnimationID.Run13;
                                    }
                                default: 
                                    {
                                        break;
                                    }
                            }
                        }
                    }

                    return ECommonAnimationID.Run14;
                }
            case EAnimationType.Die:
                {
                    if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) == true)
                    {
                        if (m_Model.BaseObject != null)
                        {
                            switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                            {
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER: return ECommonAnimationID.Die11; 
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN: return ECommonAnimationID.Die12;
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER: return ECommonAnimationID.Die13; 
                                default: return ECommonAnimationID.Die14;
                            }
                        }
                    }

                    return ECommonAnimationID.Die14;
                }
            // Critical hits reuse the normal hit clip for each class.
            case EAnimationType.Hit:
            case EAnimationType.CritcalHit:
                {
                    if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) == true)
                    {
                        if (m_Model.BaseObject != null)
                        {
                            switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                            {
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER: return ECommonAnimationID.Hit11; 
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN: return ECommonAnimationID.Hit12;
                                case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER: return ECommonAnimationID.Hit13; 
                                default: return ECommonAnimationID.Hit14;
                            }
                        }
                    }

                    return ECommonAnimationID.Hit14;
                }
        }

        return ECommonAnimationID.None;
    }

    ECommonAnimationID GetAnimation_Monster(EAnimationType Type)
    {
        switch (Type)
        {
            case EAnimationType.Idle: return ECommonAnimationID.Idle;
            case EAnimationType.Run: return ECommonAnimationID.Run;
            case EAnimationType.Die: return ECommonAnimationID.Die;
            case EAnimationType.Hit: return ECommonAnimationID.Hit;
            case EAnimationType.CritcalHit: return ECommonAnimationID.Hit;
        }

        return ECommonAnimationID.None;
    }

    /// <summary>
    /// Only Idle is handled; every other type gives None. Over eight idle calls the counter runs 1
    /// to 8 and yields Idle1, Idle2, Idle1, Idle3, Idle1, Idle1, Idle1, Idle4, then repeats.
    /// </summary>
    ECommonAnimationID GetAnimation_Npc(EAnimationType Type)
    {
        switch(Type)
        {
            case EAnimationType.Idle:
            {
                m_NcpIdleCount++;
                ECommonAnimationID aniIdle = ECommonAnimationID.Idle1;
                if (m_NcpIdleCount == 2)
                {
                    aniIdle = ECommonAnimationID.Idle2;
                }
                else if (m_NcpIdleCount == 4)
                {
                    aniIdle = ECommonAnimationID.Idle3;
                }
                else if (m_NcpIdleCount == 8)
                {
                    aniIdle = ECommonAnimationID.Idle4;
                }
                
                // Checked after the selection so that the eighth call still returns Idle4 before
                // the counter resets.
                if (m_NcpIdleCount == 8)
                {
                    m_NcpIdleCount = 0;
                }
                return aniIdle;
            }
        }        

        return ECommonAnimationID.None;
    }

    public void Init(CBaseModelControl Model)
    {
        m_Model = Model;
        // Clears the waiting flag for reuse; any Co_WaitingAnimation already running is not
        // stopped here.
        m_bStartWaitingAnimation = false;
    }

    /// <summary>
    /// The new handlers are stored before the old ones are notified. The play methods call this
    /// before updating m_CurPlayAnimationID and m_CurAniName, so Cancel reports the outgoing
    /// animation. AniID is read only by the threshold test below.
    /// </summary>
    public void SetAniEndEvent(uint AniID, AniEndEvent AniEndEvent, AniReturnEvent AniReturnEvent)
    {
        AniEndEvent aniEndEvent = m_AniEndEvent;
        AniReturnEvent aniReturnEvent = m_AniReturnEvent;

        m_AniEndEvent = AniEndEvent;
        m_AniReturnEvent = AniReturnEvent;

        if (aniEndEvent != null)
        {
            // A nonzero m_WaitingAniID means a CrossFade wait coroutine still owns the old end
            // handler; that coroutine is stopped, and the old handler gets Cancel only when the
            // new AniID is below 10033, otherwise it is dropped without notice.
            if (m_WaitingAniID != 0)
            {
                StopCoroutine("Co_WaitingAniEndEvent");
                if (AniID < 10033)
                    aniEndEvent.Invoke(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            }
            else
            {
                aniEndEvent.Invoke(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            }
        }

        // Also stops the wait coroutine, so a pending CrossFade completion cannot fire after its
        // return handler was cancelled.
        if (aniReturnEvent != null)
        {
            aniReturnEvent.Invoke(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            StopCoroutine("Co_WaitingAniEndEvent");
        }

        // Because the queue is emptied here, AddMulitAniReturnEvent must follow both the play call
        // and SetMulitAnimationEvent, since each of them calls this method.
        if (m_ListAniReturnEvent.Count != 0)
        {
            for (int i = 0; i < m_ListAniReturnEvent.Count; i++)
            {
                m_ListAniReturnEvent[i].Invoke(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            }

            m_ListAniReturnEvent.Clear();
        }
    }

    /// <summary>
    /// Unlike Stop, Clear sends no Cancel to pending handlers and also stops every coroutine,
    /// including the unconditional-end and return-to-idle waits.
    /// </summary>
    public void Clear()
    {
        m_CurPlayAnimationID = 0;
        m_CurAniName = string.Empty;

        // Unity's bool conversion on the component skips the Stop call when the Animation is
        // missing or destroyed.
        if (m_Animation)
        {
            m_Animation.Stop();
        }
        
        m_AniEndEvent = null;
        m_AniReturnEvent = null;

        m_AniUnconditionalEndEvent = null;

        m_bStartWaitingAnimation = false;

        StopAllCoroutines();
    }

    /// <summary>
    /// Sends Cancel to pending handlers before resetting. Passing 0 passes the 10033 test, so a
    /// pending CrossFade end handler is always notified. Coroutines started by
    /// SetUnconditionalEndAniamtionCallBack and StartWaitingAnimation keep running.
    /// </summary>
    public void Stop()
    {
        m_Animation.Stop();

        SetAniEndEvent(0, null, null);

        m_CurPlayAnimationID = 0;
        m_CurAniName = string.Empty;
    }

    /// <summary>
    /// A nonzero EndEvent adds a clip event at the clip end, and a nonzero ReturnEventTime adds one
    /// at that time. An unknown ID is logged and gives null, which the Play overloads treat as a
    /// request to do nothing.
    /// </summary>
    public string GetAnimationDefNameAndSetEvent(uint AniID)
    {
        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo != null)
        {
            if (animationDefInfo.Value.EndEvent != 0)
            {
                AddEndEvent(animationDefInfo.Value.AniName, AniID);
            }

            if (animationDefInfo.Value.ReturnEventTime != 0)
            {
                AddReturnEvent(animationDefInfo.Value.AniName, AniID, animationDefInfo.Value.ReturnEventTime);
            }

            return animationDefInfo.Value.AniName;
        }
        else
        {
            Debug.Log("Err: " + AniID);
        }

        return null;
    }

    /// <summary>
    /// Adds only the return event; CrossFade(uint) covers the end through its wait coroutine
    /// instead, and needs the whole definition for EndEvent and the name.
    /// </summary>
    public SAnimationDEF? GetAnimationDefAndSetRetrunEvent(uint AniID)
    {
        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo != null)
        {
            if (animationDefInfo.Value.ReturnEventTime != 0)
            {
                AddReturnEvent(animationDefInfo.Value.AniName, AniID, animationDefInfo.Value.ReturnEventTime);
            }
            return animationDefInfo;
        }
        else
        {
            Debug.Log("Err... ID:" + AniID);
        }

        return null;
    }

    public bool IsReturnEventClips(uint AniID)
    {
        return m_ReturnEventClips.Contains(AniID);
    }

    /// <summary>
    /// Cancels the current handlers, makes sure the ID's end and return events exist, then puts one
    /// multi-hit event per extra hit on the clip; it does not start playback itself.
    /// </summary>
    public void SetMulitAnimationEvent(uint AniID, float CastingTime, uint Count, float CountDelayTime)
    {
        SetAniEndEvent(AniID, null, null);

        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo != null)
        {
            if (animationDefInfo.Value.EndEvent != 0)
            {
                AddEndEvent(animationDefInfo.Value.AniName, AniID);
            }

            if (animationDefInfo.Value.ReturnEventTime != 0)
            {
                AddReturnEvent(animationDefInfo.Value.AniName, AniID, animationDefInfo.Value.ReturnEventTime);
            }
            float fTime = CastingTime;

            AnimationClip multiClip = m_Animation[animationDefInfo.Value.AniName].clip;
            List<AnimationEvent> keptEvents = new List<AnimationEvent>();
            // Removes multi-hit events from earlier calls and keeps all others, so the end and
            // return events added above survive.
            foreach (AnimationEvent existingEvent in multiClip.events)
            {
                if (existingEvent.functionName != "CallBackMultiAniReturn")
                    keptEvents.Add(existingEvent);
            }
            multiClip.events = keptEvents.ToArray();

            // The loop starts at 1, so Count - 1 events are added and a Count of 0 or 1 adds none.
            // Times are given in milliseconds: CastingTime 200, CountDelayTime 150 and Count 3
            // place events at 0.35 s and 0.5 s, with none at the casting time itself.
            for (uint i = 1; i < Count; ++i)
            {
                fTime += CountDelayTime;

                AnimationEvent aniEvent = new AnimationEvent();
                aniEvent.functionName = "CallBackMultiAniReturn";
                aniEvent.time = fTime * 0.001f;

                // Earlier multi-hit events are removed above, so each call leaves only its own on
                // the clip.
                m_Animation[animationDefInfo.Value.AniName].clip.AddEvent(aniEvent);
            }
        }
    }

    /// <summary>
    /// The lookup runs first, so an unknown ID leaves the current animation and its handlers
    /// untouched. Animation.Play stops the other clips on the same layer.
    /// </summary>
    public void Play(uint AniID)
    {
        string AniName = GetAnimationDefNameAndSetEvent(AniID);
        if (AniName == null)
            return;

        SetAniEndEvent(AniID, null, null);

        m_CurPlayAnimationID = AniID;
        m_CurAniName = AniName;
        m_Animation.Play(m_CurAniName);
    }

    public void Play(uint AniID, WrapMode WrapMode)
    {
        string AniName = GetAnimationDefNameAndSetEvent(AniID);
        if (AniName == null)
            return;

        // Uses the clip's current wrap mode, not the requested one. Replaying a looping clip that
        // is already current does nothing and keeps its handlers, though the lookup above may
        // already have added clip events.
        if (m_Animation[AniName].wrapMode == WrapMode.Loop && m_CurPlayAnimationID == AniID)
            return;

        SetAniEndEvent(AniID, null, null);

        m_CurPlayAnimationID = AniID;
        m_CurAniName = AniName;
        m_Animation[m_CurAniName].wrapMode = WrapMode;
        m_Animation.Play(m_CurAniName);
    }

    /// <summary>
    /// Common IDs skip the table, so no end or return clip events are added and only handlers
    /// registered after this call can run.
    /// </summary>
    public void Play(ECommonAnimationID AniID)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        SetAniEndEvent((uint)AniID, null, null);

        m_CurPlayAnimationID = (uint)AniID;
        m_CurAniName = ConvertToAnimationName(AniID);
        m_Animation.Play(m_CurAniName);
    }

    public void Play(ECommonAnimationID AniID, WrapMode WrapMode)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        string AniName = ConvertToAnimationName(AniID);

        if (m_Animation[AniName].wrapMode == WrapMode.Loop && m_CurPlayAnimationID == (uint)AniID)
        return;

        SetAniEndEvent((uint)AniID, null, null);

        m_CurPlayAnimationID = (uint)AniID;
        m_CurAniName = AniName;
        m_Animation[m_CurAniName].wrapMode = WrapMode;
        m_Animation.Play(m_CurAniName);
    }

    /// <summary>
    /// Completion comes from a coroutine that waits the clip length divided by its speed: a 3 s
    /// clip at speed 2 waits 1.5 s, and speed 0 gives an infinite float wait that never completes.
    /// </summary>
    public void CrossFade(uint AniID)
    {
        SAnimationDEF? animationDefInfo = GetAnimationDefAndSetRetrunEvent(AniID);

        if (animationDefInfo == null)
            return;

        SetAniEndEvent(AniID, null, null);

        m_CurPlayAnimationID = AniID;
        m_CurAniName = animationDefInfo.Value.AniName;
        m_Animation.CrossFade(m_CurAniName);

        if (animationDefInfo.Value.EndEvent != 0)
        {
            float Time = m_Animation[animationDefInfo.Value.AniName].length;
            if (m_Animation[animationDefInfo.Value.AniName].speed != 1.0f)
                Time /= m_Animation[animationDefInfo.Value.AniName].speed;

            m_WaitingAniID = AniID;
            m_WaitingAniName = m_CurAniName;

            // Starting by name is what lets SetAniEndEvent stop this coroutine with
            // StopCoroutine("Co_WaitingAniEndEvent").
            StartCoroutine("Co_WaitingAniEndEvent", Time);
        }

        // Stops any return-to-idle wait so that it cannot replace this clip with idle when the
        // previous clip finishes.
        if (m_bStartWaitingAnimation == true)
        {
            StopWaitingAnimation();
        }
    }

    public void CrossFade(uint AniID, WrapMode WrapMode)
    {
        SAnimationDEF? animationDefInfo = GetAnimationDefAndSetRetrunEvent(AniID);

        if (animationDefInfo == null)
            return;

        if (m_Animation[animationDefInfo.Value.AniName].wrapMode == WrapMode.Loop && m_CurPlayAnimationID == AniID)
            return;

        SetAniEndEvent(AniID, null, null);

        m_CurPlayAnimationID = AniID;
        m_CurAniName = animationDefInfo.Value.AniName;
        m_Animation.CrossFade(m_CurAniName);

        if (animationDefInfo.Value.EndEvent != 0)
        {
            float Time = m_Animation[animationDefInfo.Value.AniName].length;
            if (m_Animation[m_CurAniName].speed != 1.0f)
                Time /= m_Animation[m_CurAniName].speed;
            
            m_WaitingAniID = AniID;
            m_WaitingAniName = m_CurAniName;

            StartCoroutine("Co_WaitingAniEndEvent", Time);
        }

        if (m_bStartWaitingAnimation == true)
        {
            StopWaitingAnimation();
        }
    }

    /// <summary>
    /// The handler is single-shot. If the same clip also carries a CallBackAniEnd event from an
    /// earlier Play, whichever runs first invokes it and the other finds null.
    /// </summary>
    IEnumerator Co_WaitingAniEndEvent(float WaitTime)
    {
        yield return new WaitForSeconds(WaitTime);

        if (m_AniEndEvent != null)
        {
            AniEndEvent Event = m_AniEndEvent;
            m_AniEndEvent = null;

            uint SaveWaitingAniID = m_WaitingAniID;
            // Resetting the ID tells SetAniEndEvent that no wait is pending any more.
            m_WaitingAniID = 0;
            
            Event.Invoke(SaveWaitingAniID, m_WaitingAniName, EAniEventType.Complete);
        }
    }

    /// <summary>
    /// The new ID is stored before IsHit, so the test reads the incoming animation. Monster objects
    /// use the non-player ranges and every other object type uses the player ranges. A hit, such as
    /// Hit11 on a player or Hit on a monster, keeps the current handlers; any other ID cancels
    /// them.
    /// </summary>
    public void CrossFade(ECommonAnimationID AniID)
    {
        if (AniID == ECommonAnimationID.None)
            return;
        
        m_CurPlayAnimationID = (uint)AniID;
        m_CurAniName = ConvertToAnimationName(AniID);
        bool bPlayer = true;

        if (m_Model.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_MONSTER)
            bPlayer = false;


        if (!IsHit(bPlayer))
        {
            SetAniEndEvent((uint)AniID, null, null);
        }
        // This overload does not stop Co_WaitingAnimation, which relies on it to cross-fade to
        // idle from inside that coroutine.
        m_Animation.CrossFade(m_CurAniName);
    }

    public void CrossFade(ECommonAnimationID AniID, WrapMode WrapMode)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        string AniName = ConvertToAnimationName(AniID);

        // Returns early when the clip has no state under that name, before any handler is
        // cancelled.
        if (m_Animation[AniName] == null)
            return;

        if (m_Animation[AniName].wrapMode == WrapMode.Loop && m_CurPlayAnimationID == (uint)AniID)
            return;

        // Passes 0, so a pending CrossFade end handler always receives Cancel.
        SetAniEndEvent(0, null, null);

        m_CurPlayAnimationID = (uint)AniID;
        m_CurAniName = AniName;
        m_Animation[m_CurAniName].wrapMode = WrapMode;
        m_Animation.CrossFade(m_CurAniName);
    }

    /// <summary>
    /// The callback fires once the current clip's length has passed, whatever plays in the
    /// meantime. A second call replaces the callback, and whichever coroutine finishes first
    /// invokes it once.
    /// </summary>
    public void SetUnconditionalEndAniamtionCallBack(AniEndEvent AniEndEvent)
    {
        m_AniUnconditionalEndEvent = AniEndEvent;

        StartCoroutine("Co_UnconditionalEndAnimation");
    }

    /// <summary>
    /// The name and ID are captured at the start, so the callback reports the clip that was current
    /// when it was registered.
    /// </summary>
    IEnumerator Co_UnconditionalEndAnimation()
    {
        string AniName = m_CurAniName;
        uint AniID = m_CurPlayAnimationID;

        // Waits the raw clip length and ignores speed, so a 2 s clip at speed 2 still waits 2 s.
        yield return new WaitForSeconds(m_Animation[AniName].length);

        if (m_AniUnconditionalEndEvent != null)
        {
            m_AniUnconditionalEndEvent(AniID, AniName, EAniEventType.Complete);
            m_AniUnconditionalEndEvent = null;
        }
    }

    /// <summary>
    /// The ushort ID widens to uint for the lookup; an unknown ID changes nothing.
    /// </summary>
    public void SetWrapMode(ushort AniID, WrapMode WrapMode)
    {
        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo == null)
            return;

        m_Animation[animationDefInfo.Value.AniName].wrapMode = WrapMode;
    }

    /// <summary>
    /// WrapMode.Default also stands for an unknown ID.
    /// </summary>
    public WrapMode GetWrapMode(uint AniID)
    {
        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo == null)
            return WrapMode.Default;

        return m_Animation[animationDefInfo.Value.AniName].wrapMode;
    }

    /// <summary>
    /// Resolves only table IDs; common IDs have no table entry and return false.
    /// </summary>
    public bool IsPlaying(uint AniID)
    {
        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo == null)
            return false;

        return m_Animation.IsPlaying(animationDefInfo.Value.AniName);
    }

    public uint PlayAnimationID
    {
        get { return m_CurPlayAnimationID; }
    }

    /// <summary>
    /// The speed stays on the state, and CrossFade(uint) later divides by it to time the end
    /// callback.
    /// </summary>
    public void SetAnimationSpeed(uint AniID, float Speed)
    {
        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo == null)
        {
            return;
        }

        if (m_Animation[animationDefInfo.Value.AniName] != null)
        {
            m_Animation[animationDefInfo.Value.AniName].speed = Speed;
        }
    }

    /// <summary>
    /// -1 is returned when there is no definition, no name or no state.
    /// </summary>
    public float GetAnimationSpeed(uint AniID)
    {
        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo == null || animationDefInfo.Value.AniName == null)
            return -1;

        if (m_Animation[animationDefInfo.Value.AniName] != null)
            return m_Animation[animationDefInfo.Value.AniName].speed;

        return -1;
    }

    /// <summary>
    /// Adds to the stored speed, so calls accumulate: 1.0 plus 0.5 twice gives 2.0.
    /// </summary>
    public void AddAnimationSpeed(uint AniID, float AddSpeed)
    {
        SAnimationDEF? animationDefInfo = Global.DataMgr.GetAnimationDef(AniID);

        if (animationDefInfo == null)
            return;

        if (m_Animation[animationDefInfo.Value.AniName] != null)
        {
            m_Animation[animationDefInfo.Value.AniName].speed += AddSpeed;
        }
    }

    /// <summary>
    /// Same as the ID overloads, but by state name with no table lookup.
    /// </summary>
    public void SetAnimationSpeed(string AniName, float Speed)
    {
        if (AniName == null)
        {
            return;
        }

        if (m_Animation[AniName] != null)
        {
            m_Animation[AniName].speed = Speed;
        }
    }

    public float GetAnimationSpeed(string AniName)
    {
        if (AniName == null)
            return -1;

        if (m_Animation[AniName] != null)
            return m_Animation[AniName].speed;

        return -1;
    }

    public void AddAnimationSpeed(string AniName, float AddSpeed)
    {
        if (m_Animation[AniName] != null)
        {
            m_Animation[AniName].speed += AddSpeed;

        }
    }

    /// <summary>
    /// The event sits at the clip's full length, so Unity calls CallBackAniEnd on this GameObject
    /// as playback reaches the end, every time the clip plays, whether or not a handler is set.
    /// </summary>
    public void AddEndEvent(string AniName, uint AniID)
    {
        if (m_EndEventClips.Contains(AniID) == true)
            return;

        AnimationEvent aniEvent = new AnimationEvent();
        aniEvent.functionName = "CallBackAniEnd";
        aniEvent.time = m_Animation[AniName].clip.length;

        m_Animation[AniName].clip.AddEvent(aniEvent);

        m_EndEventClips.Add(AniID);
    }

    /// <summary>
    /// AniTime goes straight into AnimationEvent.time, without the ×0.001 scaling that
    /// SetMulitAnimationEvent applies.
    /// </summary>
    public void AddReturnEvent(string AniName, uint AniID, float AniTime)
    {
        if (m_ReturnEventClips.Contains(AniID) == true)
            return;

        AnimationEvent aniEvent = new AnimationEvent();
        aniEvent.functionName = "CallBackAniReturn";
        aniEvent.time = AniTime;

        m_Animation[AniName].clip.AddEvent(aniEvent);

        m_ReturnEventClips.Add(AniID);
    }

    /// <summary>
    /// The handler is cleared before it is invoked, so a handler that starts a new animation and
    /// registers fresh handlers is not overwritten afterwards.
    /// </summary>
    void CallBackAniEnd()
    {
        if (m_AniEndEvent != null)
        {
            AniEndEvent Event = m_AniEndEvent;
            m_AniEndEvent = null;

            Event.Invoke(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Complete);
        }
    }

    void CallBackAniReturn()
    {
        if (m_AniReturnEvent != null)
        {
            AniReturnEvent Event = m_AniReturnEvent;
            m_AniReturnEvent = null;

            Event.Invoke(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Return);
        }
    }

    /// <summary>
    /// Each multi-hit event consumes the head of the queue; an empty queue, for example events with
    /// no handlers queued or a list already cleared by SetAniEndEvent, only logs a warning.
    /// </summary>
    void CallBackMultiAniReturn()
    {
        if (m_ListAniReturnEvent.Count == 0)
        {
            Debug.LogWarning("Check... Call");
            return;
        }

        m_ListAniReturnEvent[0].Invoke(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Return);
        m_ListAniReturnEvent.RemoveAt(0);
    }

    /// <summary>
    /// True while a Co_WaitingAnimation instance may be running; CrossFade(uint) reads it to decide
    /// whether to stop that instance.
    /// </summary>
    bool m_bStartWaitingAnimation;
    /// <summary>
    /// Nonzero while a CrossFade end wait is pending.
    /// </summary>
    uint m_WaitingAniID;
    string m_WaitingAniName;

    /// <summary>
    /// Restarts the coroutine rather than adding a second one, so at most one return-to-idle wait
    /// tracks the current clip.
    /// </summary>
    public void StartWaitingAnimation()
    {
        if (m_bStartWaitingAnimation == true)
        {
            StopCoroutine("Co_WaitingAnimation");
        }
        else
        {
            m_bStartWaitingAnimation = true;
        }

        StartCoroutine("Co_WaitingAnimation");
    }

    void StopWaitingAnimation()
    {
        m_bStartWaitingAnimation = false;
        StopCoroutine("Co_WaitingAnimation");
    }

    /// <summary>
    /// Captures the current name and polls once per frame until that clip stops playing.
    /// </summary>
    IEnumerator Co_WaitingAnimation()
    {
        string AniName = m_CurAniName;

        while (m_Animation.IsPlaying(AniName))
            yield return 0;

        // Returns to idle only if no other clip became current meanwhile; the idle ID comes from
        // the model type, so NPCs also advance their idle cycle here.
        if (m_CurAniName == AniName)
        {
            ECommonAnimationID eIdle = GetCommonAnimationID(EAnimationType.Idle);
            CrossFade(eIdle);
        }

        m_bStartWaitingAnimation = false;
    }

    /// <summary>
    /// Static, so it works without an instance; None and any undeclared value log an error and give
    /// null.
    /// </summary>
    public static string ConvertToAnimationName(ECommonAnimationID AniID)
    {
        switch (AniID)
        {
            case ECommonAnimationID.Idle: return s_rgAniName[0];
            case ECommonAnimationID.Idle1: return s_rgAniName[1];
            case ECommonAnimationID.Idle2: return s_rgAniName[2];
            case ECommonAnimationID.Idle3: return s_rgAniName[3];
            case ECommonAnimationID.Idle4: return s_rgAniName[4];
            case ECommonAnimationID.Run: return s_rgAniName[5];
            case ECommonAnimationID.Die: return s_rgAniName[6];
            case ECommonAnimationID.Die11: return s_rgAniName[7];
            case ECommonAnimationID.Die12: return s_rgAniName[8];
            case ECommonAnimationID.Die13: return s_rgAniName[9];
            case ECommonAnimationID.Die14: return s_rgAniName[10];
            case ECommonAnimationID.Hit11: return s_rgAniName[11];
            case ECommonAnimationID.Hit12: return s_rgAniName[12];
            case ECommonAnimationID.Hit13: return s_rgAniName[13];
            case ECommonAnimationID.Hit14: return s_rgAniName[14];
            case ECommonAnimationID.Idle11: return s_rgAniName[15];
            case ECommonAnimationID.Idle12: return s_rgAniName[16];
            case ECommonAnimationID.Idle13: return s_rgAniName[17];
            case ECommonAnimationID.Idle14: return s_rgAniName[18];
            case ECommonAnimationID.Run11: return s_rgAniName[19];
            case ECommonAnimationID.Run12: return s_rgAniName[20];
            case ECommonAnimationID.Run13: return s_rgAniName[21];
            case ECommonAnimationID.Run14: return s_rgAniName[22];
            case ECommonAnimationID.Run21: return s_rgAniName[23];
            case ECommonAnimationID.Run22: return s_rgAniName[24];
            case ECommonAnimationID.Run23: return s_rgAniName[25];
            case ECommonAnimationID.Run24: return s_rgAniName[26];
            case ECommonAnimationID.Stun11: return s_rgAniName[27];
            case ECommonAnimationID.Select11: return s_rgAniName[28];
            case ECommonAnimationID.Select12: return s_rgAniName[29];
            case ECommonAnimationID.Select13: return s_rgAniName[30];
            case ECommonAnimationID.Hit: return s_rgAniName[31];
            default: Debug.LogError("Out of Range"); return null;
        }
    }
}
