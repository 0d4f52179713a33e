/*
 * Pet scene object that tracks its owner and, when that owner is the hero, attaches a
 * CPetAutoManager to its model. SetOwner and CreateModelComplete both try the attach, so whichever
 * runs when both the model and a hero owner exist does it; only CreateModelComplete also keeps the
 * model across scene loads. Movement overrides start the local path first, then send a pet move
 * request with positions and the current navigation cell.
 */
using UnityEngine;
using System;
using Navigation;

public class CPet : CBaseObject 
{
    public SPetDEF?      m_Def;
    private  UInt32      m_OwnerId;
    private CBaseObject  m_Owner;
    private CPetAutoManager m_PetAutoManager;
    private  bool        m_bOwnerHero;  //是否属于主角
    public CPet()
    {
    }

    public CBaseObject Owner
    {
        get { return m_Owner; }
    }
    public UInt32 OwnerId
    {
        get { return m_OwnerId; }
    }
    public bool IsOwnerHero
    {
        get { return m_bOwnerHero; }
    }
    public CPetAutoManager PetAutoManager
    {
        get { return m_PetAutoManager; }
    }
    public override void Init(ref CreateModelData ModelData)
    {
        ModelData.m_BaseObject = this;
        m_ObjectIdentity.m_Id = ModelData.m_Id;
        m_ObjectIdentity.m_Name = ModelData.m_Name;
        m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_PET;
    }

    override public void ModelDestroy()
    {
          // Destroys the auto manager component before clearing influences, so it stops together
          // with the model.
          if (m_PetAutoManager != null)
          {
              GameObject.Destroy(m_PetAutoManager);
              m_PetAutoManager = null;
          }
          Global.InfluenceMgr.ClearInfluence(this);
    }

    override public void CreateModelComplete()
    {
        SetName(m_ObjectIdentity.m_Name, true);
        Unit.SetShadow(true);


        // Without a definition, setup stops after name and shadow: no object info, skill action or
        // auto manager.
        if (m_Def == null)
        {
            Debug.Log("m_Def == null");
            return;
        }

        UpdateObjectInfo(); //必须放在unit存在之后

        SkillAct = Unit.gameObject.GetComponent<CSkillAction>();
        if (SkillAct == null)
        {
            SkillAct = Unit.gameObject.AddComponent<CSkillAction>();
        }

        // m_Owner is assigned only in SetOwner, so hero ownership here depends on SetOwner having
        // run first.
        if (Unit != null && m_Owner!= null && m_Owner.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
        {
            GameObject.DontDestroyOnLoad(Unit);
            m_PetAutoManager = Unit.gameObject.GetComponent<CPetAutoManager>();
            if (m_PetAutoManager == null)
            {
                m_PetAutoManager = Unit.gameObject.AddComponent<CPetAutoManager>();
            }
            m_PetAutoManager.Init(this);
            m_bOwnerHero = true;
        }

    }

    public void SetOwner(UInt32 OwnerId)
    {
        m_OwnerId = OwnerId;
        // Reset before the lookup, so an owner that is not the hero clears the flag.
        m_bOwnerHero = false;
        // The owner is looked up as a character, then must be the hero before the auto manager is
        // attached.
        m_Owner = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, OwnerId);
        if (Unit != null && m_Owner != null && m_Owner.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
        {
            m_PetAutoManager = Unit.gameObject.GetComponent<CPetAutoManager>();
            if (m_PetAutoManager == null)
            {
                m_PetAutoManager = Unit.gameObject.AddComponent<CPetAutoManager>();
            }
            m_PetAutoManager.Init(this);
            m_bOwnerHero = true;
        }
    }

    public override float ObjectRadius()
    {
        return m_Def.Value.Size;
    }

    //发送移动请求
    protected bool ReqMove()
    {
        CNaviCell CurNaviCell = m_UnitControl.GetPathFinderMoveCell();
        if (CurNaviCell != null)
        {
            Vector3 UnitPos = m_UnitControl.GetPathFinderPos();
            Vector3 MovePos = m_UnitControl.GetPathFinderMovePos();
            Global.NetworkMgr.ReqMovePet(GetId(),
                                              UnitPos[0], UnitPos[2],
                                              MovePos[0], MovePos[2],
                                              CurNaviCell.Index());
            return true;
        }
        return false;
    }
    public override bool MoveToPosition(Vector3 MovePos, System.Action<bool> MoveToPositionCallBack)
    {
        // TryMoveToPosition with the pathfinder's movement threshold and then the base move must
        // both succeed before the request is sent; any failure returns false with nothing sent.
        if (TryMoveToPosition(MovePos, CPathFinder._MOVEMENT_THRESHOLD))
        {
            if (base.MoveToPosition(MovePos, MoveToPositionCallBack))
            {
                return ReqMove();
            }
        }
        return false;
    }
    public override bool MoveToLineofSightPosition(Vector3 MovePos, System.Action<bool> MoveToPositionCallBack)
    {
        if (TryMoveToPosition(MovePos, CPathFinder._MOVEMENT_THRESHOLD))
        {
            if (base.MoveToLineofSightPosition(MovePos, MoveToPositionCallBack))
            {
                return ReqMove();
            }
        }
        return false;
    }
    public override bool MoveStop()
    {
        // After a successful base stop, reports the pathfinder's current and move positions to the
        // server in the same form as ReqMove.
        if (base.MoveStop())
        {
            CNaviCell CurNaviCell = m_UnitControl.GetPathFinderMoveCell();
            if (CurNaviCell != null)
            {
                Vector3 UnitPos = m_UnitControl.GetPathFinderPos();
                Vector3 MovePos = m_UnitControl.GetPathFinderMovePos();
                Global.NetworkMgr.ReqMovePet(GetId(),
                                                  UnitPos[0], UnitPos[2],
                                                  MovePos[0], MovePos[2],
                                                  CurNaviCell.Index());
                return true;
            }
        }
        return false;
    }
}
