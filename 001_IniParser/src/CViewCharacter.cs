/*
 * Keeps one character model for a preview view, together with a camera that renders it.
 * CreateHeroModel builds the model through CViewModel the first time it runs and only re-dresses
 * it on later calls. It parks the model under a persistent "ViewModel" object and then attaches
 * the camera. ShowModel and HideModel switch the camera and the model on and off together. The
 * ItemEquip overloads, AddWing and TransformEquip pass appearance changes on to CViewModel.
 * Several methods use m_ModelCharacter without a null check, so CreateHeroModel must run first;
 * DeleteModel releases both the camera and the model.
 */
using UnityEngine;
using System;

public class CViewCharacter 
{
    ////< Temp GameObject
    private GameObject m_ViewModelParent;
    private Camera m_ViewCamera;
    
    private CCharacter m_ModelCharacter;
    public CBaseModelControl ModelUnit{ get{ return m_ModelCharacter.Unit; } }
    public CCharacter Model{ get{ return m_ModelCharacter; } }
    
    ////<
    public CViewCharacter()
    { 
    }

    private Transform HeroParents()
    { 
        // The parent is created lazily, only once. DontDestroyOnLoad keeps it, and any model
        // parented under it, alive across scene loads.
        if( m_ViewModelParent == null )
        {
            m_ViewModelParent = new GameObject("ViewModel");
            UnityEngine.Object.DontDestroyOnLoad(m_ViewModelParent);
        }
        return m_ViewModelParent.transform;
    }

    public void CreateHeroModel( ECHARACTER_GENDER Gender , ECHARACTER_RACE Race , ECHARACTER_CLASS Class , UInt16 FaceId, UInt16 HairId )
    { 
        // When a model already exists, it is re-dressed in place: its parts, its definition and
        // its ObjectInfo are refreshed instead of building a new object. The camera is still
        // ensured afterwards.
        if( m_ModelCharacter != null )
        {
            CCharacterModelControl Model = m_ModelCharacter.Unit as CCharacterModelControl;
            
            // The `as` cast gives null when Unit is not a CCharacterModelControl, and
            // CViewModel.SetDefaultParts returns early on a null model.
            CViewModel.SetDefaultParts( ref Model , Race , Class , Gender , FaceId, HairId );

            SCharacterDEF? CharaDef = Global.DataMgr.GetCharacterDef( ( ushort )Race , ( ushort )Class );
            // If there is no definition for this race and class, the previous m_CharacterDef is
            // kept, but ObjectInfo below is still overwritten.
            if( CharaDef.HasValue )
            {
                m_ModelCharacter.m_CharacterDef = CharaDef;
            }
            
            ////< Set Data
            m_ModelCharacter.ObjectInfo.m_Race = (ushort)Race;
            m_ModelCharacter.ObjectInfo.m_Class = (ushort)Class;
            m_ModelCharacter.ObjectInfo.m_Gender = (byte)Gender;
            m_ModelCharacter.ObjectInfo.m_Face = FaceId;
            m_ModelCharacter.ObjectInfo.m_Hair = HairId;
        }
        else
        {
            // Race and Class must have a character definition, because CreateCCharacterModel
            // returns null otherwise. Only HairId is passed on this path; CreateCCharacterModel
            // sets ObjectInfo.m_Face to 0.
            m_ModelCharacter = CViewModel.CreateCCharacterModel( Gender , Race , Class , null , Vector3.zero , HairId);
            if( m_ModelCharacter.Unit.IsNameCard )
            {
                m_ModelCharacter.Unit.gameObject.SetActive( false );
            }
            
            m_ModelCharacter.Unit.ModelTransform.parent = HeroParents();
            // The model is placed at local (-100, 0, -100) under the persistent parent, scaled to
            // 2, and left inactive until ShowModel turns it on.
            m_ModelCharacter.Unit.ModelTransform.localPosition = new Vector3( - 100.0f , 0.0f , - 100.0f ); 
            m_ModelCharacter.Unit.SetScale( new Vector3( 2.0f , 2.0f , 2.0f ) , false );  
            m_ModelCharacter.Unit.gameObject.SetActive(false);
        }
        // This runs on both branches, but a camera is only instantiated when none exists, so
        // repeated calls reuse the same one.
        CreateCamera();
    }

    /// <summary>
    /// Does the same re-dressing as CreateHeroModel's existing-model branch but never creates a
    /// model or a camera. It does nothing when no model exists.
    /// </summary>
    public void SetDefaultParts( ECHARACTER_GENDER Gender , ECHARACTER_RACE Race , ECHARACTER_CLASS Class , UInt16 FaceId, UInt16 HairId )
    { 
        if( m_ModelCharacter != null )
        {
            CCharacterModelControl Model = m_ModelCharacter.Unit as CCharacterModelControl;
            
            CViewModel.SetDefaultParts( ref Model , Race , Class , Gender , FaceId, HairId );

            SCharacterDEF? CharaDef = Global.DataMgr.GetCharacterDef( ( ushort )Race , ( ushort )Class );
            if( CharaDef.HasValue )
            {
                m_ModelCharacter.m_CharacterDef = CharaDef;
            }
            
            ////< Set Data
            m_ModelCharacter.ObjectInfo.m_Race = (ushort)Race;
            m_ModelCharacter.ObjectInfo.m_Class = (ushort)Class;
            m_ModelCharacter.ObjectInfo.m_Gender = (byte)Gender;
            m_ModelCharacter.ObjectInfo.m_Face = FaceId;
            m_ModelCharacter.ObjectInfo.m_Hair = HairId;
        }
    }

    public void DeleteModel()
    {
        // The camera is destroyed first, then the model.
        if( m_ViewCamera != null )
        { 
            UnityEngine.Object.Destroy( m_ViewCamera.gameObject );
            m_ViewCamera = null;
        }
        
        if( m_ModelCharacter != null )
        { 
            // DeleteObject takes a ref and nulls that argument, which here is only the local copy.
            // That is why the field is cleared on its own afterwards.
            CBaseObject NewObject = m_ModelCharacter;
            CViewModel.DeleteObject( ref NewObject);
            m_ModelCharacter = null;
        }
    }

    public void CreateCamera()
    { 
        if( m_ViewCamera == null )
        { 
            // m_ModelCharacter must already be set. SetViewCamera parents the camera to the model
            // and leaves m_ViewCamera null if the camera template is missing. The local position
            // it sets, (0, 1.2, 2.4), is replaced here by (0, 1.2, 2.5), and the field of view is
            // set to 60.
            CBaseModelControl NewModel = m_ModelCharacter.Unit;
            CViewModel.SetViewCamera( ref NewModel , null , null , null , out m_ViewCamera );
            ////< Initialize Local Transform
            m_ViewCamera.transform.localPosition = new Vector3( 0.0f , 1.2f , 2.5f );
            m_ViewCamera.fieldOfView = 60.0f;
        }
    }
    
    /// <summary>
    /// Does nothing until the model exists. The viewport is applied first, then the source camera's
    /// depth is copied, then the camera and the model are activated.
    /// </summary>
    public void ShowModel( Camera ViewSourceCamera, Transform LeftTop , Transform RightBottom )
    {
        if( m_ModelCharacter == null)
        {
            return;
        }

        if( m_ViewCamera != null )
        {
            SetModelView( ViewSourceCamera, LeftTop , RightBottom );

            m_ViewCamera.depth = ViewSourceCamera.depth;
            m_ViewCamera.gameObject.SetActive( true );
            m_ModelCharacter.Unit.gameObject.SetActive( true );

            m_ModelCharacter.Unit.LookAt(0.0f);
        }
    }
    
    /// <summary>
    /// The camera object must carry a UIViewportSet component. The source camera and the two corner
    /// transforms are stored on it and then applied with SetViewPort.
    /// </summary>
    private void SetModelView( Camera ViewSourceCamera, Transform LeftTop , Transform RightBottom  )
    {
        UIViewportSet ViewPort = m_ViewCamera.GetComponent<UIViewportSet>();
        ViewPort.sourceCamera = ViewSourceCamera;
        ViewPort.topLeft = LeftTop;
        ViewPort.bottomRight = RightBottom;
        ViewPort.SetViewPort();
    }
    
    /// <summary>
    /// Reactivates the camera and the model without touching the viewport, so the values stored by
    /// the other overload stay in place.
    /// </summary>
    public void ShowModel()
    {
        if( m_ViewCamera != null )
        {
            m_ViewCamera.gameObject.SetActive( true );
            m_ModelCharacter.Unit.gameObject.SetActive( true );
        }
    }
    
    /// <summary>
    /// Both toggles depend on the camera existing. Hiding also stops the model's animation.
    /// </summary>
    public void HideModel()
    {
        if( m_ViewCamera != null )
        {
            m_ViewCamera.gameObject.SetActive( false );
            m_ModelCharacter.Unit.gameObject.SetActive( false );
            m_ModelCharacter.Unit.m_AniContorl.Stop();
        }
    }
    
    public void RemoveEquipmentAll()
    {
        CViewModel.RemoveEquipmentAll(m_ModelCharacter);
    }
    
    public void RemoveEquipmentModel( EITEM_EQUIP euip )
    {
        m_ModelCharacter.ItemRemoveEquipModel(euip);
    }
    
    /// <summary>
    /// Walks slots 31 down to 0 and casts each index to EITEM_EQUIP, so Info needs at least 32
    /// entries. The head and costume-head slots are skipped when the global hero's IsHideHelmet is
    /// set. Empty slots and items without a definition are ignored.
    /// </summary>
    public void ItemEquip( CEquipItemInfo.CItemInfo[] Info)
    {
        for (int i = 31; i >= 0; i--)
        {
            ////< Ignore Head Equip
            switch( (EITEM_EQUIP)i )
            {
                case EITEM_EQUIP.ITEM_EQUIP_HEAD:
                case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
                    if( Global.HERO.ObjectState.IsHideHelmet )
                    {
                        continue;
                    }
                    break;
            }
            if(Info[i] != null)
            {
                ////< Defense
                SItemDEF? ItemDef = Info[i].Def;
                if( ItemDef.HasValue )
                {
    		        CViewModel.ItemEquip ( m_ModelCharacter, Info[i].Def.Value.Id, Info[i].Enhance, false, true);
                }
            }
        }
    }
    
    /// <summary>
    /// Same loop, but head visibility comes from the VisibleHead argument instead of the hero's
    /// state.
    /// </summary>
    public void ItemEquip( CEquipItemInfo.CItemInfo[] Info , bool VisibleHead )
    {
        for (int i = 31; i >= 0; i--)
        {
            ////< Ignore Head Equip
            switch( (EITEM_EQUIP)i )
            {
                case EITEM_EQUIP.ITEM_EQUIP_HEAD:{ if( VisibleHead == false ) continue; }break;
                case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:{ if( VisibleHead == false ) continue; }break;
            }
            if(Info[i] != null)
            {
                ////< Defense
                SItemDEF? ItemDef = Info[i].Def;
                if( ItemDef.HasValue )
                {
    		        CViewModel.ItemEquip ( m_ModelCharacter, Info[i].Def.Value.Id, Info[i].Enhance, false, true);
                }
            }
        }
    }
    
    /// <summary>
    /// Unlike the array overloads, this does not check Def.HasValue, so Info.Def must have a value.
    /// </summary>
    public void ItemEquip( CEquipItemInfo.CItemInfo Info)
    { 
		CViewModel.ItemEquip ( m_ModelCharacter, Info.Def.Value.Id, Info.Enhance, false, true);
    }

    /// <summary>
    /// No head filtering here. The enhancement level comes from GetEnhanced.
    /// </summary>
    public void ItemEquip(CItem[] Item)
    {
        for (int i = 31; i >= 0; i--)
        {
            if (Item[i] != null)
            {
                ////< Defense
                if (Item[i].ItemDef.HasValue)
                {
                    CViewModel.ItemEquip(m_ModelCharacter, Item[i].ItemDef.Value.Id, Item[i].GetEnhanced(), false, true);
                }
            }
        }
    }

    /// <summary>
    /// With the default Grade 0 and CostumeID 0, CViewModel.AddWing takes its no-costume path,
    /// which is chosen by State.
    /// </summary>
    public void AddWing( EWING_STATE State , UInt16 Grade = 0, UInt16 CostumeID = 0, bool Async = false )
    {
        CViewModel.AddWing( m_ModelCharacter , State , Grade , CostumeID , Async );
    }
    
    public void SetSelectAni( ECHARACTER_CLASS Class )
    {
        CCharacterModelControl Model = m_ModelCharacter.Unit as CCharacterModelControl;
        CViewModel.SetSelectAni( ref Model , Class );
    }

	public void TransformEquip ( UInt16 TransformId, UInt16 TransformLev )
	{
		CViewModel.TransformEquip ( m_ModelCharacter, TransformId, TransformLev );
	}
}
