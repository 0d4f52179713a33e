/*
 * Drives a player character's model. After base initialization it either builds the body parts now
 * or hides the model and queues it with the object manager's AddUnload. It assembles hair, face,
 * body, hand and foot parts from the character definition and model-list data. Parts are built
 * only when the screen-user limit is ignored or not yet reached, and then only for the hero or for
 * characters whose spawn point lies inside the PC rectangle. ReleaseUnload undoes a load by
 * clearing equipment and hiding meshes. Clear cancels pending loads and marks the model destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCharacterModelControl : CBaseModelControl
{
    private delegate string FileName(uint Id);

    /// <summary>
    /// LoadParts resets this to 0, and SetDefaultParts shows the meshes right away only if it is
    /// still 0 after creating the parts.
    /// </summary>
    private short m_LoadModelCnt;
    private bool m_LoadComplete;
    /// <summary>
    /// Init sets this to false and Clear sets it to true; it is exposed through DestroyModel.
    /// </summary>
    private bool m_DestroyModel;

    public CCharacterModelControl() {}
    
    [System.Reflection.Obfuscation(Exclude = true)]
    private void OnTriggerEnter(Collider other)
    {
        if(m_BaseObject != null)
            if(m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER)
            {
                m_BaseObject.OnTriggerEnter(other);
            }
    }

    public override short LoadModelCnt
    {
        get { return m_LoadModelCnt; }
        set { m_LoadModelCnt = value; }
    }

    public override bool LoadModelComplete
    {
        get { return m_LoadComplete; }
        set { m_LoadComplete = value; }
    }

    public override bool DestroyModel
    {
        get { return m_DestroyModel; }
        set { m_DestroyModel = value; }
    }

    /// <summary>
    /// Runs base.Init first, because every later step reads m_BaseObject, m_bMovement or
    /// m_AniContorl.
    /// </summary>
    public override void Init(ref CreateModelData ModelData, bool IgnoreScreenUserCNT)
    {
        base.Init(ref ModelData, IgnoreScreenUserCNT);

        m_DestroyModel = false;

        SetObjectEquipment();

        if (m_BaseObject != null)
        {
            if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_CHARACTER)
            {
                // Character models survive scene loads.
                DontDestroyOnLoad(this);
            }
        }

        // Starts the looping Idle animation only when m_bMovement is false.
        if(!m_bMovement)
            m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

        // Example: with ScreenUserCNT 20 and 20 characters already counted, 20 < 20 fails, so the
        // model goes to the unload branch unless IgnoreScreenUserCNT is set.
        if (m_BaseObject != null)
        {
            //먼저 파츠 로드 여부를 정한다
            if ((IgnoreScreenUserCNT == true) || (Global.ObjectMgr.GetObjectCnt(m_BaseObject.GetObjectType()) < Global.GameMgr.m_Option.ScreenUserCNT))
            {
                // The hero always loads its parts. Other characters load only if their spawn x/z
                // lies inside the PC rectangle.
                if (Global.HERO == this.BaseObject)
                {
                    LoadParts();
                }
                else
                {
                    if (Global.ObjectMgr.GetPCRect().ContainsFromUnit(ModelData.m_Pos.x, ModelData.m_Pos.z))
                    {
                        LoadParts();
                    }
                    else
                    {
                        //PC(거리)가 넘으면 언로드 한다
                        LoadModelComplete = false;

                        // Queued under its object id. Passing false for UnloadVisible hides the
                        // skinned meshes but still reactivates an existing shadow.
                        Global.ObjectMgr.AddUnload(ModelData.m_Id, m_BaseObject);
                        SetVisibleMeshRenderer(LoadModelComplete, false);
                    }
                }
            }
            else
            {
                //화면 최대 유저 수가 넘으면 언로드 한다
                LoadModelComplete = false;

                Global.ObjectMgr.AddUnload(ModelData.m_Id, m_BaseObject);
                SetVisibleMeshRenderer(LoadModelComplete, false);
            }

            // Called on every path with a base object, loaded or queued, so the object is always
            // told its model exists.
            m_BaseObject.CreateModelComplete();
        }
    }

    /// <summary>
    /// Cancels pending part loads, strips equipment and wings, then queues the object as unloaded
    /// with its meshes hidden. Does nothing without a base object.
    /// </summary>
    public override void ReleaseUnload()
    {
        if (this.BaseObject != null)   
        {
            //Unload 될 때 이벤트 처리중인게 있으면 취소 해준다
            ClearAsync();

            //Unload 될 때 장비는 클리어해준다
            this.m_ObjectEquipment.Clear();
            this.BaseObject.UnloadEquip(false);
            this.BaseObject.WingRemoveEquip(true);

            LoadModelComplete = false;

            Global.ObjectMgr.AddUnload(this.BaseObject.ObjectIdentity.m_Id, this.BaseObject);
            SetVisibleMeshRenderer(false, false);
        }
    }

    /// <summary>
    /// LoadModelComplete ends up true even when BaseObject is null or SetDefaultParts returns
    /// early.
    /// </summary>
    public override void LoadParts()
    {
        m_LoadModelCnt = 0;

        if (this.BaseObject != null)
        {
            // Runs between the reset to 0 and SetDefaultParts' check of m_LoadModelCnt.
            this.BaseObject.CalcLoadModelCnt();
            SetDefaultParts(
                (ECHARACTER_RACE)m_BaseObject.ObjectInfo.m_Race,
                (ECHARACTER_CLASS)m_BaseObject.ObjectInfo.m_Class,
                (ECHARACTER_GENDER)m_BaseObject.ObjectInfo.m_Gender,
                m_BaseObject.ObjectInfo.m_Face,
                m_BaseObject.ObjectInfo.m_Hair);
        }

        LoadModelComplete = true;
    }

    public override void MoveStartCallBack()
    {
        base.MoveStartCallBack();
        m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Run], WrapMode.Loop);
    }

    public override void MoveEndCallBack()
    {
        base.MoveEndCallBack();
        // Idle is skipped while IsAttackFollow is set.
        if (m_BaseObject != null)
            if (m_BaseObject.ObjectState.IsAttackFollow == false)
                m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }

    /// <summary>
    /// Returns with nothing changed if the race/class definition or either model list is missing.
    /// HairId and FaceId index the lists directly. Meshes are hidden before the parts are created.
    /// </summary>
    public void SetDefaultParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId, ushort HairId)
    {
        SCharacterDEF? Def = Global.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
	    if(!Def.HasValue)
		    return;

	    List<SModelList> HeadListList = Global.DataMgr.GetModelList(Def.Value.HairModelListId);
	    if(HeadListList == null)
		    return;

	    List<SModelList> FaceListList = Global.DataMgr.GetModelList(Def.Value.FaceModelListId);
	    if(FaceListList == null)
		    return;

        SetVisibleMeshRenderer(false, false);
	   	
	    string strBundleName = Global.DataMgr.GetModelBundleName(HeadListList[HairId].ModelFileId, Gender);
	    // All five parts are created only when the hair model resolves to a non-empty bundle name
	    // for this gender. Otherwise the meshes stay hidden.
	    if(string.IsNullOrEmpty(strBundleName) == false)
	    {
            Createparts(ECHAR_PARTS.hair, Global.ObjectParts.GetParts(HeadListList[HairId].ModelFileId, (int)Gender));
            Createparts(ECHAR_PARTS.face, Global.ObjectParts.GetParts(FaceListList[FaceId].ModelFileId, (int)Gender));
            Createparts(ECHAR_PARTS.body, Global.ObjectParts.GetParts(Def.Value.BodyModelId, (int)Gender));
            Createparts(ECHAR_PARTS.hand, Global.ObjectParts.GetParts(Def.Value.HandModelId, (int)Gender));
            Createparts(ECHAR_PARTS.foot, Global.ObjectParts.GetParts(Def.Value.FootModelId, (int)Gender));

            if (m_LoadModelCnt == 0)
                SetVisibleMeshRenderer(true, false);
	    }
    }

    /// <summary>
    /// Toggles each SkinnedMeshRenderer directly under m_ModelTransform. Showing also shows all
    /// equipment and rechecks transform parts. Whenever UnloadVisible is false, an inactive shadow
    /// is reactivated, even when hiding.
    /// </summary>
    public override void SetVisibleMeshRenderer(bool visible, bool UnloadVisible)
    {
        for (int i = 0; i < m_ModelTransform.childCount; i++ )
        {
            SkinnedMeshRenderer SkinMesh = m_ModelTransform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
            if (SkinMesh != null)
            {
                SkinMesh.enabled = visible;
            }
        }

        if(visible == true)
        {
            m_ObjectEquipment.SetVisibleAllParts(true);

            #region Transform
            if (this.BaseObject != null)
            {
                if (this.BaseObject.ObjectState.IsTransform == true)
                    this.BaseObject.TransformMgr.CheckPartsActive();
            }
            #endregion
        }

        if(UnloadVisible == false)
        {
            if(m_Shadow != null)
                if (m_Shadow.activeSelf == false)
                    m_Shadow.SetActive(true);
        }
    }

    public override void SetVisibleEquipMeshRenderer(bool visible)
    {
        m_ObjectEquipment.SetVisibleAllParts(visible);
    }

    public override void SetShadow(bool Active)
    {
        base.SetShadow(Active);
    }

    /// <summary>
    /// Replaces only the face part, using the same lookups as SetDefaultParts and without touching
    /// visibility.
    /// </summary>
    public void SetFaceParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId)
    {
        SCharacterDEF? Def = Global.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
        if (!Def.HasValue)
        {
            Debug.LogWarning("Def == null");
            return;
        }

        List<SModelList> FaceListList = Global.DataMgr.GetModelList(Def.Value.FaceModelListId);
        if (FaceListList == null)
            return;

        Createparts(ECHAR_PARTS.face, Global.ObjectParts.GetParts(FaceListList[FaceId].ModelFileId, (int)Gender));
    }

    /// <summary>
    /// Replaces only the hair part, with the same lookups and no visibility change.
    /// </summary>
    public void SetHairParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort HairId)
    {
        SCharacterDEF? Def = Global.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
        if (!Def.HasValue)
            return;

        List<SModelList> HairListList = Global.DataMgr.GetModelList(Def.Value.HairModelListId);
        if (HairListList == null)
            return;

        Createparts(ECHAR_PARTS.hair, Global.ObjectParts.GetParts(HairListList[HairId].ModelFileId, (int)Gender));
    }

    /// <summary>
    /// A null part is logged and skipped, so the remaining parts in SetDefaultParts are still
    /// created.
    /// </summary>
    private void Createparts(ECHAR_PARTS parts, GameObject GO)
    {
        if(GO == null)
        {
            Debug.LogWarning("GO == null");
            return;
        }

        SetBaseParts(parts, GO);
    }

    /// <summary>
    /// Cancels pending loads before base.Clear, then flags the model as destroyed.
    /// </summary>
    public override void Clear()
    {
        ClearAsync();

        base.Clear();

        m_DestroyModel = true;
    }

    public override void ClearAsync()
    {
        ClearLoadEquipment();
    }

    /// <summary>
    /// Cancels async loads keyed by the character's gender. Without ObjectInfo it only logs a
    /// warning.
    /// </summary>
    private void ClearLoadEquipment()
    {
        if (this.BaseObject == null)
            return;

        if (this.BaseObject.ObjectInfo == null)
            Debug.LogWarning("BaseObject.ObjectInfo == null");
        else
            ClearAsync((ECHARACTER_GENDER)m_BaseObject.ObjectInfo.m_Gender);
    }
}
