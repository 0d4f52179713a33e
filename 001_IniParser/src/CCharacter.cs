/*
 * Drives how a character looks on screen: its equipment models, wing, transformation parts, and
 * the effects shown for teleport, stun and other restrictions. Init records identity and creates
 * the transform manager and the equipment table. CreateModelComplete runs once the model has
 * loaded; it sets up name, icons and skill action, then equips items and wing. Equipping goes
 * through ItemEquipProcess and EquipPartsProcess into Unit.AddEquipment, whose callback registers
 * an asset-bundle reference keyed by model id and gender. RemovePartsProcess builds the same key
 * to release it. Restriction effects load asynchronously, and each one's handle is stored only
 * when its load callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CCharacter : CBaseObject
{
    /// <summary>
    /// Nullable definition. ObjectScale, SetObjectRadius, MoveSpeed and AttackSpeed divide by
    /// fields read through .Value, so it must hold a value before any of them is called.
    /// </summary>
    public SCharacterDEF? m_CharacterDef;
    /// <summary>
    /// Created in Init and set to null in ModelDestroy. The TransformMgr property returns this
    /// field directly.
    /// </summary>
    protected CTransformManager m_TransformMgr = null;
    /// <summary>
    /// Created only by CreateWing. Most wing methods below read Wing without a null check.
    /// </summary>
    protected CWing m_Wing = null;

    /// <summary>
    /// Set only inside the CreateEffect callback in TeleportEff. It is ended and cleared by
    /// DelTeleportEff.
    /// </summary>
    private CEffect m_TeleportEff;
    /// <summary>
    /// These four restriction handles follow one pattern. Each is assigned in its own CreateEffect
    /// callback. It is ended and set to null by ClearRestrictEffect, or by its own method once the
    /// matching ObjectState flag is off.
    /// </summary>
    private CEffect m_StunEff;
    private CEffect m_AttackStopEff;
    private CEffect m_ItemStopEff;
    private CEffect m_MoveStopEff;
    
    public override CTransformManager TransformMgr{get{return m_TransformMgr;}}
    public override CWing Wing{get{return m_Wing;}}
    public override void CreateWing()
    {
        // Calling this again keeps the existing wing.
        if(m_Wing == null)
            m_Wing = new CWing(this);
    }
    /// 캐릭터 있는 초기 셋팅 정보
    public override void Init(ref CreateModelData ModelData)
    {
        // ModelData comes in by ref, so the caller's struct gets this object as its owner.
        ModelData.m_BaseObject = this;
        m_ObjectIdentity.m_Id = ModelData.m_Id;
        m_ObjectIdentity.m_Name = ModelData.m_Name;
        m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_CHARACTER;
        m_TransformMgr = new CTransformManager(this);
        
        m_EquipItemInfo = new CEquipItemInfo();
    }

    public override void ModelDestroy()
    {
        // Influences and skill data are cleared first. The transform is undone while the manager
        // still exists, and only after that is the manager dropped and the effects ended.
        Global.InfluenceMgr.ClearInfluence(this);
        if (m_SkillAction != null)
        {
            m_SkillAction.ClearData();
        }

        // This must run before m_TransformMgr is nulled, because TransformMgr reads that field.
        if(true == ObjectState.IsTransform)
            TransformMgr.UnTransform();
        
        m_TransformMgr=null;
        DelTeleportEff();

        ClearRestrictEffect();
    }

    /// 캐릭터 모델 생성이 끝나면서 체크해야 되는 것들
    public override void CreateModelComplete()
    {
        SetName(m_ObjectIdentity.m_Name, true);

        // At most one icon is set. The PvP team icon wins over the party icon.
        if( Global.PvpMgr.IsPvp == true )
        {
            Global.PvpMgr.SetPvpTeamIcon(this, true);
        }
        else if (Global.PartyMgr.IsParty == true)
        {
            Global.PartyMgr.SetPartyIcon(this, true);
        }
        
        // Reuses a CSkillAction already on the GameObject and adds one only when none exists, so
        // the object never gets a second component.
        Unit.SetNameHeight(0.5f);
        
        Unit.SetShadow(true);
        /// 장착
        UpdateObjectInfo();
        SkillAct = Unit.gameObject.GetComponent<CSkillAction>();
        if(SkillAct==null)
            SkillAct = Unit.gameObject.AddComponent<CSkillAction>();

        if (SkillAct != null)
        {
            SkillAct.Init(this);
        }
        ObjectInfluence.Init();
        // Items are equipped before the wing. Both go through EquipPartsProcess, which needs
        // Unit.LoadModelComplete to be true.
        EquipItems();
        EquipWing();

        // A dead character plays the die animation and skips the transform. A living one gets its
        // transform applied.
        if(ObjectState.IsDie)
        {
            Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
        }
        else
        {
            UpdateTransform();
        }
    }

    public override void UpdateTransform()
    {
        // Runs only when a transform id is set (not 0) and the model has finished loading. The
        // transform level is cast down to a byte for the lookup.
        if (ObjectInfo.m_TransformId != 0 && true == this.Unit.LoadModelComplete)
        {
            STransformDEF? tempdef = Global.DataMgr.GetTransformDef(ObjectInfo.m_TransformId, (byte)ObjectInfo.m_TransformLev);
            if(tempdef.HasValue)
            {
                TransformMgr.SetTransform(tempdef);
                // SetTransform always stores the definition. The transformed model is only built
                // when the state says the character is transformed.
                if (ObjectState.IsTransform == true)
                    TransformMgr.Transform(false, 0);
            }
        }
    }

    public override void Update()
    {
        base.Update();
        // The minimap position is pushed every frame, but only during PvP.
        if(Global.MiniMap != null)
        {
            if(Global.PvpMgr.IsPvp == true)
                Global.MiniMap.UpdateUnitPos(GetObjectType(), GetId(), Unit.GetPathFinderPos());
        }
    }
    public override void CalcLoadModelCnt()
    {
        // Walks the costume slots from last to first. Each slot adds at most one to
        // Unit.LoadModelCnt. A costume with a model counts and skips the fallback. Otherwise the
        // slot at index i minus ITEM_EQUIP_COSTUME_BEGIN is checked; for example, the first
        // costume slot maps to index 0.
        for(int i=(int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_END-1; i >= (int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BEGIN; --i)
        {
            // With the helmet hidden, the head costume slot is skipped entirely, including its
            // fallback.
            if(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD == (EITEM_EQUIP)i && true == ObjectState.IsHideHelmet)
                continue;
            
            if( null != m_EquipItemInfo[(EITEM_EQUIP)i])
            {
                // A ModelId of 0 means the item has no model to load, so nothing is counted.
                if( 0 != m_EquipItemInfo[(EITEM_EQUIP)i].Def.Value.ModelId)
                {
                    ++Unit.LoadModelCnt;
                    continue;
                }
            }

            ushort ItemListIndex = (ushort)(i - (int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BEGIN);
            if( null != m_EquipItemInfo[(EITEM_EQUIP)ItemListIndex])
            {
                if( 0 != m_EquipItemInfo[(EITEM_EQUIP)ItemListIndex].Def.Value.ModelId)
                {
                    ++Unit.LoadModelCnt;
                }
            }
        }
    }
    
    public override void EquipItems()
    {
        // Goes over every slot from last to first. Head and head-costume are skipped while the
        // helmet is hidden. Each filled slot is passed to ItemMgr.EquipItem with its stored
        // enhance level and definition.
        for(int i=(int)EITEM_EQUIP.ITEM_EQUIP_END-1; i >= (int)EITEM_EQUIP.ITEM_EQUIP_BEGIN; --i)
        {
            switch((EITEM_EQUIP)i)
            {
            case EITEM_EQUIP.ITEM_EQUIP_HEAD:
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
                if(ObjectState.IsHideHelmet)
                    continue;
                break;
            }
            
            if( null != m_EquipItemInfo[(EITEM_EQUIP)i])
                Global.ItemMgr.EquipItem(this, m_EquipItemInfo[(EITEM_EQUIP)i].Enhance, m_EquipItemInfo[(EITEM_EQUIP)i].Def.Value, true, false);
        }
    }

    public override void EquipWing()
    {
        if(Wing!=null)
            Wing.SetEquip(true,false);
    }

    public override float ObjectScale()
    {
        // The ratio of current size to definition size. For example, m_Size 1.5 with a definition
        // Size of 1.0 gives a scale of 1.5.
        return m_ObjectInfo.m_Size / m_CharacterDef.Value.Size;
    }

    public override float ObjectRadius()
    {
        // Returns the raw size, not the ratio that ObjectScale returns.
        return m_ObjectInfo.m_Size;
    }

    public override void SetObjectRadius(float Size)
    {
        m_ObjectInfo.m_Size = Size;
        
        if( null != Unit)
        {
            // The parameter is reused to hold the ratio. For example, size 2 with a definition
            // size of 1 doubles the unit's default scale.
            Size = m_ObjectInfo.m_Size/m_CharacterDef.Value.Size;
            Vector3 ObjectScale = Unit.GetDefultScale() * Size;
            Unit.SetScale(ObjectScale, true);
        }
    }
    public override float MoveSpeed()
    {
        // The current speed relative to the base speed. For example, 6 / 5 gives 1.2. AttackSpeed
        // below works the same way.
        return m_ObjectInfo.m_MoveSpeed / (m_CharacterDef.Value.MoveSpeed);
    }

    public override float AttackSpeed()
    {
        return m_ObjectInfo.m_AttackSpeed / (m_CharacterDef.Value.AttackSpeed);
    }
    
    // 무기나 방어구 따위를 껐다 켰다 하면서 액티브를 조절할 때 쓰는 함수.
    public void EquipmentGameObjectActive(EITEM_EQUIP Type, bool bActive)
    {
        // Only re-activation restores the base-part visibility from the item's flag. Deactivating
        // just hides the item's GameObject.
        CPartsInfo Info = GetPartsInfo( Type );
        if(Info != null && Info.m_Go != null)
        {
            Info.m_Go.SetActive(bActive);

            if(bActive == true)
            {
                ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
                m_UnitControl.SetBasePartsActive(Parts, Info.m_bBasePartsActive);
            }
        }
    }
    
    public override GameObject GetEquipmentGameObject(EITEM_EQUIP Type)
    {
        CPartsInfo Info = GetPartsInfo(Type);
        if(Info != null)
            return Info.m_Go;

        return null;
    }
    
    // get parts
    public override CPartsInfo GetPartsInfo(EITEM_EQUIP Type)
    {
        // Returns null when there is no unit or the slot is empty. It can also return a null
        // PartsInfo while the slot's model has not loaded.
        if( null == Unit)
            return null;
        
        if( null == m_EquipItemInfo[Type] )
            return null;
        
        return m_EquipItemInfo[Type].PartsInfo;
    }

    // CPartInfo 모델링 처리
    private bool EquipPartsProcess(uint ModelId, ECHARACTER_GENDER Gender, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, Action<CPartsInfo> ModelCallBack)
    {
        // Returns false and loads nothing until the unit's model is complete. A true result only
        // means AddEquipment was requested; with bAsync the callback may run later.
        if (null != Unit && true == Unit.LoadModelComplete)
        {
            Unit.AddEquipment(ModelId, Gender, Parts, bBasePartsActive, bAsync, bVisible,
                (CPartsInfo Info) =>
                {
                    // The caller's callback runs first, even when Info is null.
                    ModelCallBack(Info);
                    
                    if( null != Info)
                    {
                        // Weapon_Dummy or Back_Dummy의 gender는 언제나 0입니다
                        if(Info.m_Parts == ECHAR_PARTS.L_Weapon_Dummy || Info.m_Parts == ECHAR_PARTS.R_Weapon_Dummy)
                            Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_MALE;
                        else if(Info.m_Parts == ECHAR_PARTS.Back_Dummy)
                            Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_MALE;
                    }

                    // Weapon and back dummy parts are registered under the male gender. This keeps
                    // the key identical to the one RemovePartsProcess builds for the same part.
                    // Unit.DestroyModel is passed along with the reference.
                    Global.AssetBundleMgr.AddEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>(ModelId, Gender), Unit.DestroyModel);
                }
            );

            return true;
        }

        return false;
    }
    
    // CPartInfo 모델링 처리 제거
    protected bool RemovePartsProcess(uint ModelId, ref CPartsInfo PartsInfo)
    {
        if (null != Unit && true == Unit.LoadModelComplete)
        {
            if(PartsInfo != null)
            {
                // Uses the same gender rule as the add path. The object's gender is used except
                // for the weapon and back dummies, which use male.
                ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
                switch(PartsInfo.m_Parts)
                {
                case ECHAR_PARTS.L_Weapon_Dummy:
                case ECHAR_PARTS.R_Weapon_Dummy:
                case ECHAR_PARTS.Back_Dummy:
                    Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_MALE;
                    break;
                }
                
                // The asset-bundle reference is released before the part's model is removed.
                Global.AssetBundleMgr.RemoveEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>(ModelId, Gender));
                Unit.RemoveEquipment(ref PartsInfo);
            }
            // Returns true once the unit is loaded, even if there was no part to remove.
            return true;
        }

        return false;
    }
    /// <summary>
    /// Returns false when the matching costume slot holds an equipped item, so the normal item's
    /// model is not built under the costume. Slots with no costume counterpart, such as
    /// accessories, always pass.
    /// </summary>
    protected bool CheckItemNormal(EITEM_EQUIP Pos)
    {
        EITEM_EQUIP CheckPos;
        
        switch ((EITEM_EQUIP)Pos)
        {
            case EITEM_EQUIP.ITEM_EQUIP_HEAD: CheckPos = EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD; break;
            case EITEM_EQUIP.ITEM_EQUIP_BODY: CheckPos = EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY; break;
            case EITEM_EQUIP.ITEM_EQUIP_LWEAPON: CheckPos = EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON; break;
            case EITEM_EQUIP.ITEM_EQUIP_RWEAPON: CheckPos = EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON; break;
            case EITEM_EQUIP.ITEM_EQUIP_HAND: CheckPos = EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND; break;
            case EITEM_EQUIP.ITEM_EQUIP_FOOT: CheckPos = EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT; break;
            default:
                return true; // 장신구는 무조건 통과
        }
        
        if(m_EquipItemInfo[CheckPos] != null)
        {
            if(m_EquipItemInfo.IsEquipment(CheckPos) == true)
                return false;
        }

        return true;
    }
    // Costume 체크
    protected void CheckItemCostume(EITEM_EQUIP Pos, bool bEquipment, bool bAsync, bool bVisible)
    {

        // Returns early only when a unit exists but is still loading. With a null Unit the method
        // carries on.
        if( null != Unit && false == Unit.LoadModelComplete )
            return;

        EITEM_EQUIP CheckPos;
        
        switch ((EITEM_EQUIP)Pos)
        {
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD: CheckPos = EITEM_EQUIP.ITEM_EQUIP_HEAD; break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY: CheckPos = EITEM_EQUIP.ITEM_EQUIP_BODY; break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON: CheckPos = EITEM_EQUIP.ITEM_EQUIP_LWEAPON; break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON: CheckPos = EITEM_EQUIP.ITEM_EQUIP_RWEAPON; break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND: CheckPos = EITEM_EQUIP.ITEM_EQUIP_HAND; break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT: CheckPos = EITEM_EQUIP.ITEM_EQUIP_FOOT; break;
            default:
                return; // 장신구는 체크 안함
        }
        
        // Putting on a costume removes the model of the normal item beneath it; that item's slot
        // data is kept. Taking a costume off rebuilds the normal item's model if that slot is
        // equipped.
        if(bEquipment == true)
        {
            ItemRemoveProcess(CheckPos);
        }
        else if (null != Unit && true == m_EquipItemInfo.IsEquipment(CheckPos)) // 코스츔 타고 장비로 넘어가
        {
            ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(CheckPos);
            bool bBasePartsActive = m_EquipItemInfo[CheckPos].bBasePartsActive;
            SItemDEF? Def = m_EquipItemInfo[CheckPos].Def;
            if(Def.HasValue == false || Unit == null)
                return;
            
            ItemEquipProcess(CheckPos, Def, Parts, bBasePartsActive, bAsync, bVisible, m_EquipItemInfo[CheckPos].Enhance);
        }
    }
    public override void ItemEquip(EITEM_EQUIP Type, bool bBasePartsActive, bool bAsync, bool bVisbile, byte Enhance, SItemDEF? ItemDef)
    {
        // The old model is removed and the new item data is recorded before any of the early
        // returns. The slot keeps its data even when no model gets built.
        ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);

        ItemRemoveProcess(Type);
        
        m_EquipItemInfo.SetItem(Type, Enhance, ItemDef, bBasePartsActive);

        switch(Parts)
        {
        // The hair part gets no model while the helmet is hidden.
        case ECHAR_PARTS.hair:
            if(ObjectState.IsHideHelmet == true)
                return;
            break;
        }

        if(ECHAR_PARTS.NONE == Parts)
            return;
        
        if(null != m_UnitControl && false == m_UnitControl.LoadModelComplete)
        {
            return;
        }

        // A normal item covered by a costume keeps its data but gets no model.
        if(CheckItemNormal(Type) == false)
            return;
        
        // For a costume slot this strips the normal item's model. For a normal slot it returns at
        // the default case.
        CheckItemCostume(Type, true, bAsync, bVisbile);

        ItemEquipProcess(Type, ItemDef, Parts, bBasePartsActive, bAsync, bVisbile, Enhance);
    }
    protected bool ItemEquipProcess(EITEM_EQUIP Type, SItemDEF? ItemDef, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, byte Enhance)
    {
        // Without a definition nothing loads and the result is false.
        if(ItemDef.HasValue == false)
            return false;

        ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
        
        return EquipPartsProcess(ItemDef.Value.ModelId, Gender, Parts, bBasePartsActive, bAsync, bVisible,
            (CPartsInfo Info) =>
            {
                // The load callback stores the loaded part in the slot. It then either hides the
                // part under an active transform or applies the enhance effect.
                if(Info != null) // 장착중 끝나기 전에 내렸으면 null일 수 있음
                {
                    // 로딩 완료 됨. 멈춘 에니메이션 다시 실행
                    if( m_EquipItemInfo[Type] == null || m_EquipItemInfo[Type].PartsInfo == null)
                    {
                        // When the slot had no loaded part yet and the animator is idle, the idle
                        // animation is cross-faded again.
                        if(m_UnitControl.m_AniContorl.IsIdle(true) == true)
                        {
                            m_UnitControl.m_AniContorl.CrossFade(m_UnitControl.m_AniContorl[EAnimationType.Idle]);
                        }
                    }
                    m_EquipItemInfo[Type].PartsInfo = Info;
                    // While transformed, the new part is hidden, and base-part visibility follows
                    // the transform part's flag. The enhance effect is applied only when not
                    // transformed.
                    if ( TransformMgr != null && true == ObjectState.IsTransform)
                    {
                        m_EquipItemInfo[Type].PartsInfo.m_Go.SetActive(false);
                        if (TransformMgr[Parts] != null && TransformMgr[Parts].PartsInfo != null && m_UnitControl != null)
                        {
                            m_UnitControl.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
                        }
                    }
                    else
                    {
                        Global.ItemMgr.SetEnhanceItemEffect(this, Type, Enhance, ItemDef);
                    }
                }
            }
        );
    }
    /// <summary>
    /// Returns false when the slot has no data, no loaded part, or no definition. Otherwise it
    /// returns RemovePartsProcess's result. The slot's data is never cleared here.
    /// </summary>
    protected bool ItemRemoveProcess(EITEM_EQUIP Type)
    {
        if(m_EquipItemInfo[Type] == null)
            return false;

        if(m_EquipItemInfo[Type].PartsInfo == null)
            return false;
        
        SItemDEF? ItemDef = m_EquipItemInfo[Type].Def;
        if (!ItemDef.HasValue)
            return false;
        
        return RemovePartsProcess(m_EquipItemInfo[Type].Def.Value.ModelId, ref m_EquipItemInfo[Type].PartsInfo);
    }
    public override void ItemRemoveEquip(EITEM_EQUIP Type)
    {
        // Order matters here. The model goes first, then a costume's underlying normal item is
        // rebuilt (async and visible), then the slot is emptied with enhance 0 and no definition.
        ItemRemoveProcess(Type);
        CheckItemCostume(Type, false, true, true);
        m_EquipItemInfo.SetItem(Type, 0, null, false);

        // While transformed, base-part visibility is re-synced to the transform part that covers
        // this slot.
        if(TransformMgr != null && ObjectState.IsTransform == true)
        {
            ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
            if(TransformMgr[Parts] != null && TransformMgr[Parts].PartsInfo != null)
            {
                m_UnitControl.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
            }
        }
    }
    public override void ItemRemoveEquipModel(EITEM_EQUIP Type)
    {
        // Removes only the model and keeps the slot data, so ItemEquipLoadModel can rebuild it
        // later.
        RemovePartsProcess(m_EquipItemInfo[Type].Def.Value.ModelId, ref m_EquipItemInfo[Type].PartsInfo);

        if(TransformMgr != null && ObjectState.IsTransform == true)
        {
            ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
            if(TransformMgr[Parts] != null && TransformMgr[Parts].PartsInfo != null)
            {
                m_UnitControl.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
            }
        }        
    }
    // Costume 체크
    protected void CheckWingCostume(bool bEquipment, bool deleteObject, bool bAsync, bool bVisible)
    {
        // With bEquipment, the current wing part is removed. Otherwise, when the wing is
        // visible-on and not being deleted, the base wing definition's model is reloaded under the
        // male gender, and the load count is raised first.
        if(bEquipment == true)
        {
            if(Wing.m_PartsInfo[0] != null && m_UnitControl != null)
                RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
        }
        else if(Wing.State == EWING_STATE.EWING_STATE_VISIBLE_ON && deleteObject == false)
        {
            ECHARACTER_GENDER Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_MALE;
            bool bBasePartsActive = Global.DataMgr.GetModelBasePartsActive(Wing.m_WingDef.Value.ModelId, Gender);
            Unit.LoadModelCnt++;
            EquipPartsProcess(Wing.m_WingDef.Value.ModelId, Gender, ECHAR_PARTS.Back_Dummy, bBasePartsActive, bAsync, bVisible,
                (CPartsInfo Info) =>
                {
                    Wing.m_EquipModelID = Wing.m_WingDef.Value.ModelId;
                    Wing.m_PartsInfo[0] = Info;  
                }
            );
        }
    }

    public override void ItemEquipLoadModel(EITEM_EQUIP Type)
    {
        ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
        // Rebuilds the slot's model from its stored data, synchronously and visible.
        ItemEquipProcess(Type, m_EquipItemInfo[Type].Def, Parts, m_EquipItemInfo[Type].bBasePartsActive, false, true, m_EquipItemInfo[Type].Enhance);
    }

    public override void WingEquip(bool bBasePartsActive, bool bAsync, bool bVisible)
    {
        ECHAR_PARTS Parts = ECHAR_PARTS.Back_Dummy;

        // A non-costume wing part that is already loaded is removed before the new one is built.
        if(null != m_UnitControl && Wing.m_PartsInfo[0]!= null && true == m_UnitControl.LoadModelComplete && Wing.IsCostume==false)
        {
            RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
            Wing.m_EquipModelID = 0;
        }
        
        if(null != m_UnitControl && false == m_UnitControl.LoadModelComplete)
            return;

        uint ModelID =0;
        if(Wing.IsCostume==true)
        {
            // Returns early when the costume's model is already the loaded one. Otherwise the
            // current part is dropped, and the model comes from the costume's booty definition.
            if(Wing.CostumeID == Wing.m_EquipModelID)
                return;
            
            CheckWingCostume(true, false, bAsync, bVisible);
            SBootyDEF? def= Global.DataMgr.GetBootyDef(Wing.CostumeID);
            if(def.HasValue)
                ModelID = def.Value.ModelId;
        }
        else
        {
            if(Wing.m_WingDef != null)
                ModelID = Wing.m_WingDef.Value.ModelId;
        }

        if(null != m_UnitControl)
        {
            // The load count is raised only for async loads.
            if(bAsync)
                Unit.LoadModelCnt++;

            EquipPartsProcess(ModelID, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, Parts, bBasePartsActive, bAsync, bVisible,
                (CPartsInfo Info) =>
                {
                    // The callback records which model is loaded, hides it while transformed, and
                    // releases IsEquipLoadingLock.
                    Wing.m_EquipModelID = ModelID;
                    Wing.m_PartsInfo[0] = Info;  
                    if(TransformMgr != null && ObjectState.IsTransform == true)
                    Wing.m_PartsInfo[0].m_Go.SetActive(false);

                    Wing.IsEquipLoadingLock = false;
                }
            );
        }
    }

    public override void WingRemoveEquip(bool deleteObject)
    {
        if(null == m_UnitControl)
            return;

        if(Wing==null)
            return;
        
        // Acts only when a wing part is loaded. With deleteObject the wing is cleared. Otherwise
        // CheckWingCostume rebuilds the base wing model if the wing is visible-on.
        if(Wing.m_PartsInfo[0] != null)
        {
            RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
            Wing.m_EquipModelID =0;
        
            if(deleteObject == true)
                Wing.Clear();
            else
              CheckWingCostume(false, deleteObject, true, true);
        }
    }

    public void WingRemoveEquipREF()
    {
        // Removes the wing part, zeroes the loaded model id and drops the costume id. It does not
        // check Wing for null.
        RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
        Wing.m_EquipModelID =0;
        Wing.RemoveCostumeID();
    }

    public override void UnloadEquip(bool Release = true)
    {
        // Does nothing until the unit's model has loaded.
        if(false == Unit.LoadModelComplete)
        {
            return;
        }
        
        ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
        
        // Covers every slot from index 0 up to ITEM_EQUIP_COSTUME_END minus one, both normal and
        // costume.
        for(int i=0; i < (int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_END; ++i)
        {
            EITEM_EQUIP Type = (EITEM_EQUIP)i;
            
            if(null != m_EquipItemInfo[Type])
            {
                ECHARACTER_GENDER EquipGender = Gender;
                // Only weapon slots switch to male here. The key must match the one
                // EquipPartsProcess registered for the same model.
                switch(Type)
                {
                case EITEM_EQUIP.ITEM_EQUIP_LWEAPON:
                case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:
                case EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON:
                case EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON:
                    EquipGender = ECHARACTER_GENDER.ECHARACTER_GENDER_MALE;
                    break;
                }

                // For each slot with a loaded part, the enhance effect is ended and the asset
                // reference is released.
                if(null != m_EquipItemInfo[Type].PartsInfo) 
                {
                    if(m_EquipItemInfo[Type].EnhanceEff != null)
                        m_EquipItemInfo[Type].EnhanceEff.EffectEnd();
                    
                    Global.AssetBundleMgr.RemoveEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>((uint)m_EquipItemInfo[Type].Def.Value.ModelId, EquipGender));
                }
                
                // With Release false, the item data is kept and only the part link is cleared, so
                // the models can be built again. With Release true, all slot data is wiped below.
                if(Release == false)
                    m_EquipItemInfo[Type].PartsInfo = null;
            }
        }

        if(Release)
            m_EquipItemInfo.ClearAll();
    }

    // 변신
    public override void TransformEquip(ECHAR_PARTS Type, uint ModelId)
    {
        // A transform that starts while another is active first removes the previous part for this
        // body slot.
        if(TransformMgr[Type]!=null )
        {
            if(TransformMgr[Type].PartsInfo != null) //변신중에 변신 들어가면 전에꺼 삭제해야함
            {
               RemovePartsProcess(TransformMgr[Type].ModelId, ref TransformMgr[Type].PartsInfo);
               TransformMgr[Type].ModelId=0;
               TransformMgr[Type].PartsInfo = null;
            }
        }
        
        TransformMgr[Type].ModelId = ModelId;

        // A model id of 0 cancels this part. TransformEquipProcess still runs with false, exactly
        // as after a load.
        if(ModelId == 0) // change cancel
        {
            TransformEquipProcess(Type, false);
            return;
        }
        
        ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
        // Always loads async and visible. The callback stores the part, then hides the equipment
        // item on the same body part.
        bool bBasePartsActive = Global.DataMgr.GetModelBasePartsActive(ModelId, Gender);
        EquipPartsProcess(ModelId, Gender, Type, bBasePartsActive, true, true,
            (CPartsInfo Info) =>
            {
                TransformMgr[Type].PartsInfo = Info;
                TransformEquipProcess(Type, false);
            }
        );
    }

    public void TransformEquipProcess(ECHAR_PARTS Type, bool bActive)
    {
        // 기존 코스츔 대체 부분 정리
        CPartsInfo Info = null;
        // Maps the body part to its equipment slot, preferring the costume slot over the normal
        // one. Parts not listed leave things unchanged.
        switch(Type)
        {
        case ECHAR_PARTS.hair:
            Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
            if(null == Info)
                Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_HEAD);
            
            // The hair case also toggles the face base part to the same state.
            m_UnitControl.SetBasePartsActive(ECHAR_PARTS.face, bActive);
            break;

        case ECHAR_PARTS.hand:
            Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND);
            if(null == Info)
                Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_HAND);
            break;

        case ECHAR_PARTS.body:
            Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY);
            if(null == Info)
                Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_BODY);

            // Wing 컨트롤
            if(null != Wing && null != Wing.m_PartsInfo[0] && null != Wing.m_PartsInfo[0].m_Go)
                Wing.m_PartsInfo[0].m_Go.SetActive(bActive);
            break;
            
        case ECHAR_PARTS.foot:
            Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT);
            if(null == Info)
                Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_FOOT);
            break;
            
        case ECHAR_PARTS.R_Weapon_Dummy:
            Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON);
            if(null == Info)
                Info = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_RWEAPON);
            break;
            
        case ECHAR_PARTS.foot_Dummy:
            // foot_Dummy has no matching item, so it falls through to the base-part branch below.
            Info = null;
            break;
        default:
            return;
        }

        // With an item, its object is toggled, and on activation the base part follows the item's
        // flag. With no item, activation just turns the base part on. Deactivating never changes
        // base parts.
        if(null != Info)
        {
            Info.m_Go.SetActive(bActive);

            if(null!=m_UnitControl&&true==bActive)
                m_UnitControl.SetBasePartsActive(Type, Info.m_bBasePartsActive);
        }
        else
        {
            if(null!=m_UnitControl&&true==bActive)
                m_UnitControl.SetBasePartsActive(Type, bActive);
        }
    }

    public override void TransformRemoveEquip(ECHAR_PARTS Type)
    {
        if(null == m_UnitControl)
            return;
        
        // Removes the transform part, then shows the covered equipment again through
        // TransformEquipProcess with true.
        if(TransformMgr[Type] != null)
        {
            RemovePartsProcess(TransformMgr[Type].ModelId, ref TransformMgr[Type].PartsInfo);
            TransformMgr[Type].ModelId=0;
            TransformMgr[Type].PartsInfo = null;
        
            TransformEquipProcess(Type, true);
        }
    }
	public override void Die()
	{
		base.Die();
        // The teleport and restriction effects are ended before the die animation plays.
        DelTeleportEff();
        ClearRestrictEffect();

        if (this.Unit != null)
            Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
    }
    
    // 순간이동 이펙트
    public void TeleportEff()
    {
        // Returns while a teleport effect is already stored. The handle is kept only if the unit
        // control still exists when the load finishes; otherwise the loaded effect is ended.
        if(null!=m_TeleportEff)
            return;
        
        Global.EffectMgr.CreateEffect(61, m_UnitControl.AttachTransform,
        (CEffect eff)=>{
            
            if(null==eff)
                return;
            
            if(m_UnitControl != null)
            {
                m_TeleportEff = eff;
                // The effect is rotated to match the model.
                m_TeleportEff.transform.localRotation = m_UnitControl.GetModelLocalRotation();
                m_TeleportEff.Play();
                
                // The sound plays for the hero always, and for other characters only when the
                // SEOtherUser option is false.
                if (this == Global.HERO)
                {
                    Global.SoundAction.PlaySFX(5001, false);
                }
                else if (Global.GameMgr.m_Option.SEOtherUser == false)
                {
                    Global.SoundAction.PlaySFX(5001, false);
                }
            }
            else //로딩이 끝나기전에 캐릭터를 없엘경우 이펙트도 끝낸다.
            {
                eff.EffectEnd();
            }
                
        }
        );
    }

    public void DelTeleportEff()
    {
        if(null != m_TeleportEff)
        {
            m_TeleportEff.EffectEnd();
            m_TeleportEff = null;
        }
    }

    private void ClearRestrictEffect()
    {
        // Ends all four restriction effects and clears their handles.
        if (null != m_StunEff)
        {
            m_StunEff.EffectEnd();
            m_StunEff = null;
        }
        if (null != m_AttackStopEff)
        {
            m_AttackStopEff.EffectEnd();
            m_AttackStopEff = null;
        }
        if (null != m_ItemStopEff)
        {
            m_ItemStopEff.EffectEnd();
            m_ItemStopEff = null;
        }
        if (null != m_MoveStopEff)
        {
            m_MoveStopEff.EffectEnd();
            m_MoveStopEff = null;
        }
    }
    /// <summary>
    /// Syncs the effects with the restriction state. While stunned, the attack-stop and item-stop
    /// effects whose state has ended are cleared, and the others are left alone. Otherwise all three
    /// are refreshed.
    /// </summary>
    public override void SynRestricEff()
    {
        if (StunEff())
        {
            if (false == ObjectState.IsAttackStop)
            {
                if (null != m_AttackStopEff)
                {
                    m_AttackStopEff.EffectEnd();
                    m_AttackStopEff = null;
                }
            }
            if (false == ObjectState.IsItemStop)
            {
                if (null != m_ItemStopEff)
                {
                    m_ItemStopEff.EffectEnd();
                    m_ItemStopEff = null;
                }
            }
        }
        else
        {
            AttackStopEff();
            ItemStopEff();
            MoveStopEff();
        }
    }
    /// <summary>
    /// Returns true while the character is stunned, whether it starts the stun effect or it is
    /// already shown. Otherwise it returns false and the effect is removed.
    /// </summary>
    private bool StunEff()
    {
        // Returns true right after requesting the load, before the callback has stored the handle.
        // When the stun ends, any stored effect is ended.
        if (ObjectState.IsStun)
        {
            if (null != m_StunEff)
                return true;
            Global.EffectMgr.CreateEffect(83, m_UnitControl.AttachTransform,
                        (CEffect eff) =>
                        {
                            if (eff == null)
                                return;
                        
                            if (m_UnitControl == null)
                            {
                                eff.EffectEnd();
                                return;
                            }
                        
                            m_StunEff = eff;
                            Vector3 pos = m_StunEff.transform.localPosition;
                            // The stun effect is placed at local height 1.74 with unit scale.
                            pos.y = 1.74f;
                            m_StunEff.transform.localPosition = pos;
                            m_StunEff.transform.localScale = Vector3.one;
                            m_StunEff.Play();
                        });
            return true;
        }
        else
        {
            if (null != m_StunEff)
            {
                m_StunEff.EffectEnd();
                m_StunEff = null;
            }
        }
        return false;
    }
    private void AttackStopEff()
    {
        // Follows the same pattern as the stun effect. Nothing is loaded without a unit control,
        // and the effect sits at height 2.0.
        if (ObjectState.IsAttackStop)
        {
            if (null != m_AttackStopEff)
                return;
            if (m_UnitControl == null)
                return;
            Global.EffectMgr.CreateEffect(82, m_UnitControl.AttachTransform,
                        (CEffect eff) =>
                        {
                            if (eff == null)
                                return;
                        
                            if (m_UnitControl == null)
                            {
                                eff.EffectEnd();
                                return;
                            }
                            m_AttackStopEff = eff;
                            Vector3 pos = m_AttackStopEff.transform.localPosition;
                            pos.y = 2.0f;
                            m_AttackStopEff.transform.localPosition = pos;
                            m_AttackStopEff.transform.localScale = Vector3.one;
                            m_AttackStopEff.Play();
                        });
        }
        else
        {
            if (null != m_AttackStopEff)
            {
                m_AttackStopEff.EffectEnd();
                m_AttackStopEff = null;
            }
        }
    }
    private void ItemStopEff()
    {
        // Same pattern. The item-stop effect sits at height 1.7 and is scaled by 1.5 on each axis.
        if (ObjectState.IsItemStop)
        {
            if (null != m_ItemStopEff)
                return;
            if (m_UnitControl == null)
                return;
            Global.EffectMgr.CreateEffect(84, m_UnitControl.AttachTransform,
                        (CEffect eff) =>
                        {
                            if (eff == null)
                                return;
                        
                            if (m_UnitControl == null)
                            {
                                eff.EffectEnd();
                                return;
                            }
                            m_ItemStopEff = eff;
                            Vector3 pos = m_ItemStopEff.transform.localPosition;
                            pos.y = 1.7f;
                            m_ItemStopEff.transform.localPosition = pos;
                            m_ItemStopEff.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                            m_ItemStopEff.Play();
                        });
        }
        else
        {
            if (null != m_ItemStopEff)
            {
                m_ItemStopEff.EffectEnd();
                m_ItemStopEff = null;
            }
        }
    }
    private void MoveStopEff()
    {
        // Same pattern. The move-stop effect sits at height 1.7 with unit scale.
        if (ObjectState.IsMoveStop)
        {
            if (null != m_MoveStopEff)
                return;
            if (m_UnitControl == null)
                return;
            Global.EffectMgr.CreateEffect(81, m_UnitControl.AttachTransform,
                        (CEffect eff) =>
                        {
                            if (eff == null)
                                return;
                        
                            if (m_UnitControl == null)
                            {
                                eff.EffectEnd();
                                return;
                            }
                            m_MoveStopEff = eff;
                            Vector3 pos = m_MoveStopEff.transform.localPosition;
                            pos.y = 1.7f;
                            m_MoveStopEff.transform.localPosition = pos;
                            m_MoveStopEff.transform.localScale = Vector3.one;
                            m_MoveStopEff.Play();
                        });
        }
        else
        {
            if (null != m_MoveStopEff)
            {
                m_MoveStopEff.EffectEnd();
                m_MoveStopEff = null;
            }
        }
    }

    public override void UpdateAniAccordingToRestrictStun(bool stun)
    {
        // A stun cross-fades to the stun animation and stops skill effects. When the stun ends,
        // idle resumes only if the character is not attacking.
        if (stun == true)
        {
            if (m_UnitControl != null)
            {
                m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Stun11);
            }
            m_SkillAction.StopEffect();
        }
        else
        {
            if (ObjectState.IsAttack == false)
            {
                if (m_UnitControl != null)
                {
                    m_UnitControl.m_AniContorl.CrossFade(m_UnitControl.m_AniContorl[EAnimationType.Idle]);
                }
            }
        }
    }
}
