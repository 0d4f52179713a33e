/*
 * Static helpers that create, dress, animate and dispose of monster and character models.
 * Character creation looks up a definition by race and class in Global.DataMgr, fills a
 * CreateModelData and asks Global.ObjectMgr for the object and its model. Disposal destroys the
 * model, unloads equipment and wings for characters, and despawns the GameObject into
 * Global.DynamicPoolMgr. The part, face, hair and select-equipment setters first check for a null
 * model and a MODEL_CHARACTER type, then hand off to the model. Equipment, wing and transform
 * helpers turn ids into definitions before calling the item manager, the wing or TransformMgr.
 */
using UnityEngine;
using System;

public class CViewModel
{
    ////< Monster
    public static void CreateMonsterModel( ushort DefID , Vector3 Pos , out CMonsterModelControl Model )
    {
        // Model stays null when the monster id has no definition, and also when the created model
        // is not a CMonsterModelControl.
        Model = null; 

        SMonsterDEF? MonDef = Global.DataMgr.GetMonsterDef( DefID );
        if( !MonDef.HasValue )
        { 
            return;
        }

        CreateModelData Data = new CreateModelData();
        Data.m_ModelType = EMODEL_TYPE.MODEL_MONSTER;
        Data.m_ModelPath = Global.DataMgr.GetModelFileName(MonDef.Value.ModelId, false );
        Data.m_Pos = Pos;

        Model = Global.ObjectMgr.CreateObjectModel( ref Data , false ) as CMonsterModelControl;
    }
    
    ////< Character
    public static CCharacter CreateCCharacterModel( ECHARACTER_GENDER Gender , ECHARACTER_RACE Race , ECHARACTER_CLASS Class , string Name , Vector3 Pos , ushort HairId = 0 )
    {
        // Returns null when no definition exists for this race and class pair.
        SCharacterDEF? Def = Global.DataMgr.GetCharacterDef( ( ushort )Race , ( ushort )Class );
        if( !Def.HasValue )
        { 
            return null;
        }
        
        CreateModelData Data = new CreateModelData();
        Data.m_ModelType = EMODEL_TYPE.MODEL_CHARACTER;
        Data.m_ModelPath = Global.DataMgr.GetModelFileName( Def.Value.ModelId , false );
        Data.m_Name = Name;
        Data.m_Pos = Pos;

        // The same Data is used for the object and its model. ObjectInfo and the definition are
        // filled in before CreateObjectModel is called, and that call's return value is not kept.
        CCharacter Character = Global.ObjectMgr.CreateObject( EOBJECT_TYPE.OBJECT_CHARACTER , ref Data , false ) as CCharacter;
        if( Character != null )
        {
            Character.ObjectInfo.m_Race = (ushort)Race;
            Character.ObjectInfo.m_Class = (ushort)Class;
            Character.ObjectInfo.m_Gender = (byte)Gender;
            // The face is always reset to 0 and the move speed set to 10, whatever the caller's
            // state.
            Character.ObjectInfo.m_Face = 0;
            Character.ObjectInfo.m_Hair = HairId;
			Character.ObjectInfo.m_MoveSpeed = 10.0f;
            Character.m_CharacterDef = Def;
            Global.ObjectMgr.CreateObjectModel( ref Data , true );
        }
        return Character;
    }
    
    ////<
    public static void SetViewCamera( ref CBaseModelControl Model , Camera ViewSourceCamera , Transform LeftTopView , Transform RightBottomView, out Camera ViewCamera )
    {
        // ViewCamera stays null on both failure paths below, so callers must check it.
        ViewCamera = null;
        
        GameObject Source = Global.WindowMgr.Win_Root.m_ModelViewCamera;
        if( Source == null )
        { 
            Debug.Log( "SetCamera Err1" );
            return;
        }
        
        // The template comes from Win_Root.m_ModelViewCamera. The clone must carry both a Camera
        // and a UIViewportSet, because both are used without checks.
        GameObject Obj = UnityEngine.Object.Instantiate( Source ) as GameObject;
        if( Obj == null )
        { 
            Debug.Log( "SetCamera Err2" );
            return;
        }
        
        ViewCamera = Obj.GetComponent<Camera>();
        UIViewportSet ViewPort = Obj.GetComponent<UIViewportSet>();
        
        // The camera is parented to the model's transform and gets a local scale of one.
        ViewCamera.transform.parent = Model.transform;
        ViewCamera.transform.localPosition = new Vector3( 0.0f , 1.2f , 2.4f );
        ViewCamera.transform.localScale = Vector3.one;

        ViewPort.sourceCamera = ViewSourceCamera;
        ViewPort.topLeft = LeftTopView;
        ViewPort.bottomRight = RightBottomView;
        ViewPort.SetViewPort();
    }
    
    /// <summary>
    /// Starts from the model control and reaches the object through BaseObject, while DeleteObject
    /// starts from the object and reaches the model through Unit. In both, ModelDestroy runs before
    /// equipment and wings are unloaded, and only for characters.
    /// </summary>
    public static void DeleteModel( ref CBaseModelControl Model )
    {
        if( Model != null )
        { 
			if( Model.BaseObject != null )
			{
		        ////< Toon Observer
				Model.BaseObject.ModelDestroy();
				
				if( Model.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_CHARACTER )
				{
	        		Model.BaseObject.UnloadEquip(true);
                	Model.BaseObject.WingRemoveEquip(true);
				}
			}
			
            Model.Clear();

			// The model is moved under the pool's transform only if it is not already there, and
			// this happens before Despawn.
			if(Global.DynamicPoolMgr.transform != Model.ModelTransform.parent)
			{
	            Model.ModelTransform.parent = Global.DynamicPoolMgr.transform;
			}
            Global.DynamicPoolMgr.Despawn( Model.gameObject );
        }

        // The caller's variable is nulled even when it was already null.
        Model = null;
    }

    public static void DeleteObject( ref CBaseObject BaseObject )
    {
        if ( null == BaseObject )
        {
            return;
        }

        // Without a pool manager, this returns and leaves the caller's reference unchanged.
        if( null == Global.DynamicPoolMgr )
        {
            return;
        }

        if ( null != BaseObject.Unit )
        {
            ////< Toon Observer
            BaseObject.ModelDestroy ();

            if ( EOBJECT_TYPE.OBJECT_CHARACTER == BaseObject.GetObjectType () )
            {
                BaseObject.UnloadEquip ( true );
                BaseObject.WingRemoveEquip ( true );
            }
            
            BaseObject.Unit.Clear ();
            
            if ( Global.DynamicPoolMgr.transform != BaseObject.Unit.ModelTransform.parent )
            {
                BaseObject.Unit.ModelTransform.parent = Global.DynamicPoolMgr.transform;
            }
            Global.DynamicPoolMgr.Despawn ( BaseObject.Unit.gameObject );
        }
        
        BaseObject = null;
    }
    
    ////< Animation
    public static void SetAni( ref CBaseModelControl Model , ECommonAnimationID AniID , WrapMode WrapMode )
    {
        if( Model == null )
        {
            return;
        }
        
        Model.m_AniContorl.CrossFade( AniID , WrapMode );
    }
    
    public static void SetAni( ref CBaseModelControl Model , uint AniID , WrapMode WrapMode )
    {
        if( Model == null )
        {
            return;
        }
        
        Model.m_AniContorl.CrossFade( AniID , WrapMode );
    }
    
    public static void SetSelectAni( ref CCharacterModelControl Model , ECHARACTER_CLASS Class )
    {
        // Only the fighter, magician and ranger classes map to Select11, Select12 and Select13,
        // each looped. Any other class leaves the current animation playing.
        if( Model.m_Model_TYPE != EMODEL_TYPE.MODEL_CHARACTER )
        {
            return;
        }
        
        switch( Class )
        {
            case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER:
              Model.m_AniContorl.Play( ECommonAnimationID.Select11 , WrapMode.Loop );
              break;

            case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN:
              Model.m_AniContorl.Play( ECommonAnimationID.Select12 , WrapMode.Loop );
              break;

            case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER:
              Model.m_AniContorl.Play( ECommonAnimationID.Select13 , WrapMode.Loop );
              break;
        }
    }
    
    ////< Character Parts
    public static void SetDefaultParts( ref CCharacterModelControl Model , ECHARACTER_RACE Race , ECHARACTER_CLASS Class , ECHARACTER_GENDER Gender , ushort FaceId , ushort HairId )
    {
        if( Model == null )
        {
            return;
        }
        
        if( Model.m_Model_TYPE != EMODEL_TYPE.MODEL_CHARACTER )
        {
            return;
        }

        Model.SetDefaultParts( Race , Class , Gender , FaceId, HairId );
    }
    
    ////< Face
    public static void SetBaseFaceParts( ref CCharacterModelControl Model , ECHARACTER_RACE Race , ECHARACTER_CLASS Class , ECHARACTER_GENDER Gender , ushort FaceId )
    {
        if( Model == null )
        {
            return;
        }
        
        if( Model.m_Model_TYPE != EMODEL_TYPE.MODEL_CHARACTER )
        {
            return;
        }
        
        Model.SetFaceParts( Race , Class , Gender , FaceId );
    }
    
    ////< Hair
    public static void SetBaseHairParts( ref CCharacterModelControl Model , ECHARACTER_RACE Race , ECHARACTER_CLASS Class , ECHARACTER_GENDER Gender , ushort HairId )
    {
        if( Model == null )
        {
            return;
        }
        
        if( Model.m_Model_TYPE != EMODEL_TYPE.MODEL_CHARACTER )
        {
            return;
        }

        Model.SetHairParts( Race , Class , Gender , HairId );
    }
    
    ////< Equipment
    public static void SetSelectEquip( ref CCharacterModelControl Model , ECHARACTER_RACE Race , ECHARACTER_CLASS Class , ECHARACTER_GENDER Gender , bool Visible , Action<CPartsInfo> callback  )
    { 
        // All equipment is removed before the definition lookup. If race and class have no
        // definition, the model is left with none.
        if( Model == null )
        {
            return;
        }
        
        if( Model.m_Model_TYPE != EMODEL_TYPE.MODEL_CHARACTER )
        {
            return;
        }

        ////< 메모리에서 삭제
        Model.RemoveEquipmentAll();
        
        SCharacterDEF? Def = Global.DataMgr.GetCharacterDef( ( ushort )Race , ( ushort )Class );
        if( !Def.HasValue )
        {
            return;
        }
        
        // Body, hand, foot and right-weapon parts come from the definition's Select ids. Each
        // part's base active state is looked up by id and gender, and the same callback is passed
        // to all four calls.
        Model.AddEquipment(Def.Value.SelectBodyId, Gender, ECHAR_PARTS.body, Global.DataMgr.GetModelBasePartsActive(Def.Value.SelectBodyId, Gender), false, Visible, callback);
        Model.AddEquipment(Def.Value.SelectHandId, Gender, ECHAR_PARTS.hand, Global.DataMgr.GetModelBasePartsActive(Def.Value.SelectHandId, Gender), false, Visible, callback);
        Model.AddEquipment(Def.Value.SelectFootId, Gender, ECHAR_PARTS.foot, Global.DataMgr.GetModelBasePartsActive(Def.Value.SelectFootId, Gender), false, Visible, callback);
        Model.AddEquipment(Def.Value.SelectWeaponId, Gender, ECHAR_PARTS.R_Weapon_Dummy, Global.DataMgr.GetModelBasePartsActive(Def.Value.SelectWeaponId, Gender), false, Visible, callback);
    }

    /// <summary>
    /// Clears slots 0 to 31, the same 32 slots the CViewCharacter equip loops walk. Character must
    /// not be null.
    /// </summary>
    public static void RemoveEquipmentAll(CCharacter Character)
    {
        ////< 메모리에서 삭제
        for(UInt16 i = 0; i < 32; i++)
        {
            Character.ItemRemoveEquip((EITEM_EQUIP)i);
        }
    }
    
    /// <summary>
    /// Unknown item ids are ignored without notice.
    /// </summary>
    public static void ItemEquip( CCharacter Character , UInt16 Id , byte Enhanced , bool Async = false, bool Visible = true)
    { 
        SItemDEF? ItemDef = Global.DataMgr.GetItemDef( Id );
        if( !ItemDef.HasValue )
        {
            return;
        }
        
        ////< Equip
        Global.ItemMgr.EquipItem( Character , (byte)Enhanced , ItemDef , Async , Visible );   
    }

    
    ////< Wing
    public static void AddWing( CCharacter Character , EWING_STATE State , UInt16 Grade , UInt16 CostumeID, bool Async )
    {
        // With an existing wing, the grade is always updated. A non-zero CostumeID equips that
        // costume and State is not consulted. With CostumeID 0, VISIBLE_ON equips the wing; any
        // other state equips it as VISIBLE_OFF and then clears it. Without a wing, one is created
        // and initialized with all arguments.
        if( Character.Wing != null )
        {
            Character.Wing.ChangeGrade( Grade );
            if( CostumeID != 0 )
            {
                Character.Wing.EquipCostume( CostumeID , Async, true );
            }
            else
            {
                if( State == EWING_STATE.EWING_STATE_VISIBLE_ON)
                {
                    Character.Wing.Equip(State, Async, true);
                }
                else
                {
                    ////< Equipment
                    Character.Wing.Equip(EWING_STATE.EWING_STATE_VISIBLE_OFF, Async, true);
                    
                    ////< Delete
                    Character.Wing.Clear();
                }
            }
        }
        else
        {
            ////< Create
            Character.CreateWing();
            
            ////< Init
            Character.Wing.Init( Grade , 0 , State , CostumeID, Async, true );
        }
    }
    
    public static void SetModelRotation( ref CBaseModelControl Model, float X , float Y , float Z )
    {
        if( Model != null )
        {
            // The new rotation is multiplied on the left, so it is applied on top of the current
            // one and calls add up. For example, two calls with Y = 10 turn the model 20 degrees
            // in total.
            Model.m_ModelTransform.localRotation = Quaternion.Euler( X , Y , Z ) * Model.m_ModelTransform.localRotation;
        }
    }


	public static void TransformEquip ( CCharacter Character, UInt16 TransformId, UInt16 TransformLev )
	{
		if ( Character == null )
		{
			return;
		}

		// TransformId 0 reverts the transformation. A non-zero id without a definition for that
		// level does nothing and keeps the current state. The level is cast to byte, so 256
		// becomes 0.
		if ( TransformId != 0 )
		{
			STransformDEF? transform = Global.DataMgr.GetTransformDef ( TransformId, (byte) TransformLev );

				if ( transform.HasValue )
				{
					Character.TransformMgr.SetTransform ( transform );
					Character.TransformMgr.Transform ( false, 0 );
				}
		}
		else
		{
			Character.TransformMgr.UnTransform ();
		}
	}
}
