/*
 * NPC scene object. Once its model loads, it gets a name card, an optional job icon, a facing, a
 * looping idle animation and a quest marker above its head. Markers live in m_QuestStateObject,
 * one slot per quest state. SetQuestObject hides both, asks QuestMgr for this NPC's state and
 * shows the matching slot, requesting the effect through CreateQuestEff first if the slot has not
 * been created. The load finishes in a callback that calls ShowQuestObject, and ModelDestroy ends
 * both effects and resets the slots.
 */
using UnityEngine;
using System;


public class CNpc : CBaseObject
{
    /// <summary>
    /// bCreate means a load was requested, bShow is whether the current quest state wants the
    /// marker visible, and Effect stays null until the load returns. Being a struct in an array,
    /// its fields must be written through the index; a copy in a local would not update the slot.
    /// </summary>
    private struct QuestStateObject
    {
        public bool bCreate;
        public bool bShow;
        public CEffect Effect;
    }
    /// <summary>
    /// ObjectRadius reads .Value without a null check, so a definition must be set before it is
    /// called.
    /// </summary>
    public SNpcDEF? m_NpcDef;
    private QuestStateObject[] m_QuestStateObject = new QuestStateObject[2]; //0:！ 1:？

    public CNpc()
    {
    }

  
    public override void Init(ref CreateModelData ModelData)
    {
        ModelData.m_BaseObject = this;
        m_ObjectIdentity.m_Id = ModelData.m_Id;
        m_ObjectIdentity.m_Name = ModelData.m_Name;
        m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_NPC;
    }

    /// <summary>
    /// Clears influences, then ends each marker effect and forgets it along with its created flag.
    /// </summary>
    override public void ModelDestroy()
    {
        Global.InfluenceMgr.ClearInfluence(this);
        for (int i = 0; i < m_QuestStateObject.Length; i++ )
        {
            if(m_QuestStateObject[i].Effect != null)
            {
                m_QuestStateObject[i].Effect.EffectEnd(false);
                m_QuestStateObject[i].Effect = null;
            }
            // bCreate is cleared on destroy, so after this SetQuestObject will recreate a
            // marker whose effect is now null.
            m_QuestStateObject[i].bCreate = false;
        }
    }

    /// <summary>
    /// Name card, its 0.5 height and the shadow are set even without a definition. A null
    /// definition returns before object info, icon, facing, animation and quest markers.
    /// </summary>
    override public void CreateModelComplete()
    {
        SetName(m_ObjectIdentity.m_Name, true);
        Unit.SetNameHeight(0.5f);
        Unit.SetShadow(true);

        if (m_NpcDef == null)
        {
            Debug.LogWarning("m_NpcDef == null");
            return;
        }

        UpdateObjectInfo();

        //更新职业头像显示
        if (m_NpcDef.Value.JobIconId > 0)
        {
            Unit.NameCard.SetIcon(m_NpcDef.Value.JobIconId, true, new Vector2(64, 64));  //职业icon大小
        }

        Unit.LookAt(m_NpcDef.Value.LookAt);

        InitAni();
        
        SetQuestObject();
    }
    /// <summary>
    /// Registers end events for the four animation ids 0x00010002 to 0x00010005 inclusive, then
    /// starts the idle loop with IdleEndEvent as its end handler.
    /// </summary>
    private void InitAni()
    {
        for (UInt32 i = 0x00010002; i <= 0x00010005; ++i)
        {
            Unit.m_AniContorl.AddEndEvent(((ECommonAnimationID)i).ToString(), i);
        }
        ECommonAnimationID EAni = Unit.m_AniContorl[EAnimationType.Idle];
        Unit.m_AniContorl.Play(EAni,  WrapMode.Loop);
        Unit.m_AniContorl.SetAniEndEvent((UInt32)EAni, IdleEndEvent, null);
    }
    /// <summary>
    /// Replays idle and registers itself again for the same id, so idle keeps restarting through
    /// this handler.
    /// </summary>
    private void IdleEndEvent(UInt32 AniID, string AniName, EAniEventType AniEventType)
    {
        Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Idle],   WrapMode.Loop);
        Unit.m_AniContorl.SetAniEndEvent(AniID, IdleEndEvent, null);
    }

    public override float ObjectRadius()
    {
        return m_NpcDef.Value.Size;
    }

    /// <summary>
    /// Runs after model load and whenever the quest state may have changed. Every call first hides
    /// both markers, so NONE leaves both hidden.
    /// </summary>
    public void SetQuestObject()
    {
        for (int i = 0; i < m_QuestStateObject.Length; i++ )
        {
            m_QuestStateObject[i].bShow = false;
            if (m_QuestStateObject[i].Effect != null)
            {
                m_QuestStateObject[i].Effect.gameObject.SetActive(false);
            }
        }


        UInt16 QuestId = 0;
        // The query is keyed by ObjectInfo.m_Race.
        ENPCQUEST_STATE ENpcState = Global.QuestMgr.NpcQuestState(ObjectInfo.m_Race, ref QuestId);
        switch (ENpcState)
        {
            case ENPCQUEST_STATE.NONE:
                {
                   
                }
                break;
            case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV:
                {
                    m_QuestStateObject[0].bShow = true;
                    // A created slot only needs its visibility applied; an uncreated slot is
                    // loaded first and shown from the load callback.
                    if (m_QuestStateObject[0].bCreate)
                    {
                        ShowQuestObject(ENpcState);
                    }
                    else
                    {
                        CreateQuestEff(ENpcState, delegate()
                            {
                                ShowQuestObject(ENpcState);
                            }
                            );
                    }
                  
                }
                break;
            case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV:
                {
                    m_QuestStateObject[1].bShow = true;
                    if (m_QuestStateObject[1].bCreate)
                    {
                        ShowQuestObject(ENpcState);
                    }
                    else
                    {
                        CreateQuestEff(ENpcState, delegate()
                            {
                                ShowQuestObject(ENpcState);
                            }
                            );                       
                    }
                }
                break;
            default:
                {
                    Debug.LogError("Out of Range npc q state");
                }
                break;
        }

    }
    /// <summary>
    /// Applies bShow to the slot's effect; if the effect has not loaded yet nothing happens, and
    /// the load callback calls this again. Because bShow is read at that moment, a state change
    /// during loading leaves the marker hidden.
    /// </summary>
    private void ShowQuestObject(ENPCQUEST_STATE ENpcState)
    {
        switch (ENpcState)
        {
            case ENPCQUEST_STATE.NONE:
                {

                }
                break;
            case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV:
                {
                    if (m_QuestStateObject[0].Effect != null)
                    {
                        m_QuestStateObject[0].Effect.gameObject.SetActive(m_QuestStateObject[0].bShow);
                    }
                }
                break;
            case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV:
                {
                    if (m_QuestStateObject[1].Effect != null)
                    {
                        m_QuestStateObject[1].Effect.gameObject.SetActive(m_QuestStateObject[1].bShow);
                    }
                }
                break;
            default:
                {
                    Debug.LogError("Out of Range");
                }
                break;
        }
    }
    /// <summary>
    /// With no unit control, the callback runs at once and bCreate stays false, so a later call
    /// tries again. NONE and unknown states do nothing and skip the callback. For the two quest
    /// states, the load callback calls EndCallback on each of its paths.
    /// </summary>
    private void CreateQuestEff(ENPCQUEST_STATE ENpcState, System.Action EndCallback)
    {
        if (m_UnitControl == null)
        {
            if (EndCallback != null)
            {
                EndCallback();
            }
            return;
        }
        switch (ENpcState)
        {
            case ENPCQUEST_STATE.NONE:
                {

                }
                break;
            case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV:
                {
                    // Set before the load returns so repeated SetQuestObject calls do not request
                    // a second effect. It stays true if the load fails, leaving Effect null until
                    // ModelDestroy resets the slot.
                    m_QuestStateObject[0].bCreate = true;
                    Global.EffectMgr.CreateEffect(72, m_UnitControl.m_ModelTransform.position, delegate(CEffect eff) 
                        {
                            if (null == eff)
                            {
                                if (EndCallback != null)
                                {
                                    EndCallback();
                                }
                                return;
                            }
                            if (m_UnitControl == null)
                            {
                                eff.EffectEnd(false);
                                if (EndCallback != null)
                                {
                                    EndCallback();
                                }
                                return;
                            }
                            // Parents the effect to the model transform, then sets local height to
                            // ModelHeight divided by the unit's x scale plus 1: height 3 at scale
                            // 1.5 gives 3.
                            eff.gameObject.transform.parent = m_UnitControl.ModelTransform;
                            Vector3 scale = Vector3.zero;
                            float s = m_UnitControl.transform.localScale.x;
                            scale.y = m_UnitControl.ModelHeight / s + 1f; //问号头顶高度
                            eff.transform.localPosition = scale;
                            // Created hidden; ShowQuestObject alone decides when it appears.
                            eff.gameObject.SetActive(false);
                            m_QuestStateObject[0].Effect = eff;
                            eff.Play();
                            if (EndCallback != null)
                            {
                                EndCallback();
                            }
                        }
                        );
                }
                break;
            case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV:
                {
                    m_QuestStateObject[1].bCreate = true;
                    Global.EffectMgr.CreateEffect(73, m_UnitControl.m_ModelTransform.position, delegate(CEffect eff) 
                        {
                            if (null == eff)
                            {
                                if (EndCallback != null)
                                {
                                    EndCallback();
                                }
                                return;
                            }
                            if (m_UnitControl == null)
                            {
                                eff.EffectEnd(false);
                                if (EndCallback != null)
                                {
                                    EndCallback();
                                }
                                return;
                            }
                            eff.gameObject.transform.parent = m_UnitControl.ModelTransform;
                            Vector3 scale = Vector3.zero;
                            float s = m_UnitControl.transform.localScale.x;
                            scale.y = m_UnitControl.ModelHeight / s + 1f;
                            eff.transform.localPosition = scale;
                            eff.gameObject.SetActive(false);
                            m_QuestStateObject[1].Effect = eff;
                            eff.Play();
                            if (EndCallback != null)
                            {
                                EndCallback();
                            }
                        }
                        );
                }
                break;
            default:
                {
                }
                break;
        }
    }
}
