/*
 * Keeps a registry of world objects, with one dictionary per object type keyed by uint id, and
 * builds those objects and their pooled models from network packets. Each Net_Create* method fills
 * a CreateModelData, creates the logic object, registers it and then attaches a model taken from
 * Global.DynamicPoolMgr. The hero and other characters are created at once. Monsters, NPCs and
 * pets first reserve their id with a null value, wait for the model pool through CheckDynamicPool,
 * and only then fill the reservation. Hero entries are filed under the character dictionary, and a
 * second dictionary tracks characters whose models were released around a rectangle centred on the
 * hero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CObjectManager : MonoBehaviour
{
    /// <summary>
    /// Root transform for every non-hero model. Reach it through ObjectParents, which creates it on
    /// first use and recreates it when it is null.
    /// </summary>
    private Transform m_ObjectParent;
    /// <summary>
    /// Root transform for the hero model, created and recreated the same way by HeroParents.
    /// </summary>
    private Transform m_HeroParent;

    /// <summary>
    /// Layer indices resolved from ELayerName in Awake and applied to hero and character models.
    /// They stay 0 on an instance whose Awake returned early.
    /// </summary>
    private int LayerHero = 0;
    private int LayerCharacter = 0;

    /// <summary>
    /// Outer key is the object type, inner key the object id. A value may be null: that marks an
    /// async creation that reserved its id but has not yet received its object. Scans that cast
    /// with as skip such entries, while counts and IsObject include them.
    /// </summary>
    private Dictionary<EOBJECT_TYPE, Dictionary<uint, CBaseObject>> m_Objects = new Dictionary<EOBJECT_TYPE, Dictionary<uint, CBaseObject>>();
    /// <summary>
    /// Characters whose models have been released, keyed by id. GetLoadPCCnt subtracts this count
    /// from the character count, so it is expected to hold only registered characters; RemoveObject
    /// and CheckLoadingFromUnloadCharacter take entries out again.
    /// </summary>
    private Dictionary<uint, CBaseObject> m_UnloadPC = new Dictionary<uint, CBaseObject>();
    /// <summary>
    /// Shared builder for NPC and pet display names. It is cleared before each use, so its text
    /// must be taken with ToString before another pool callback reuses it.
    /// </summary>
    private StringBuilder m_StringBuilder = new StringBuilder();
    #region  Unity
    [System.Reflection.Obfuscation(Exclude = true)]	
    private void Awake()
    {
        // Only the first instance registers as Global.ObjectMgr; a later instance returns here
        // without building its dictionaries or layers.
        if(Global.ObjectMgr != null)
            return;

        Global.ObjectMgr = this;

        // Only these four types get a dictionary up front. AddAsyncObject, SetAsyncObjectData,
        // IsObject and RemoveObject index m_Objects directly and rely on these entries. Hero ids
        // go to OBJECT_CHARACTER.
        m_Objects.Add(EOBJECT_TYPE.OBJECT_CHARACTER, new Dictionary<uint, CBaseObject>());
        m_Objects.Add(EOBJECT_TYPE.OBJECT_MONSTER, new Dictionary<uint, CBaseObject>());
        m_Objects.Add(EOBJECT_TYPE.OBJECT_NPC, new Dictionary<uint, CBaseObject>());
        m_Objects.Add(EOBJECT_TYPE.OBJECT_PET, new Dictionary<uint, CBaseObject>());

        // LayerMask.NameToLayer returns -1 when the project defines no layer of that name.
        LayerHero = LayerMask.NameToLayer(ELayerName.Hero.ToString());
        LayerCharacter = LayerMask.NameToLayer(ELayerName.Unit.ToString());
    }
    #endregion
    /// <summary>
    /// Both properties return the live dictionaries, not copies, so changes made by callers alter
    /// the registry itself.
    /// </summary>
    public Dictionary<uint, CBaseObject> Monsters
    {
        get { return m_Objects[EOBJECT_TYPE.OBJECT_MONSTER]; }
    }
    public Dictionary<uint, CBaseObject> PCs
    {
        get { return m_Objects[EOBJECT_TYPE.OBJECT_CHARACTER]; }
    }
    /// <summary>
    /// Builds the logic object for a type and, unless AddObjMgr is false, registers it at once
    /// through AddObject. Returns null for a type outside the five cases or when the id is already
    /// registered; the object built before that failure is dropped. No model is made here; callers
    /// attach one afterwards with CreateObjectModel or CreateObjectModelAsync.
    /// </summary>
    public CBaseObject CreateObject(EOBJECT_TYPE ObjType, ref CreateModelData ModelData, bool AddObjMgr = true)
    {
        CBaseObject baseObject = null;
        switch (ObjType)
        {
            case EOBJECT_TYPE.OBJECT_HERO:
                baseObject = new CHero();
                break;
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                baseObject = new CCharacter();
                break;
            case EOBJECT_TYPE.OBJECT_MONSTER:
                baseObject = new CMonster();
                break;
            case EOBJECT_TYPE.OBJECT_NPC:
                baseObject = new CNpc();
                break;
            case EOBJECT_TYPE.OBJECT_PET:
                baseObject = new CPet();
                break;
            default:
                return null;
        }

        // Registration reads GetId(), so it comes after Init has been given ModelData.
        baseObject.Init(ref ModelData);

        // With AddObjMgr false the object is returned unregistered and this check is skipped.
        if (AddObjMgr && !AddObject(ObjType, ref baseObject))
        {
            Debug.LogWarning(string.Format("AddObject rtn false. ObjType: {0} ID:{1}",ObjType.ToString(), ModelData.m_Id));
            return null;
        }

        return baseObject;
    }
    /// <summary>
    /// Same construction as CreateObject, but registration goes through SetAsyncObjectData, which
    /// only fills an id already reserved by AddAsyncObject. If the id was removed while the model
    /// pool loaded, for example by DeleteObject, this logs and returns null. That is how the
    /// Net_Create* pool callbacks learn the object is no longer wanted.
    /// </summary>
    public CBaseObject CreateAsyncObject(EOBJECT_TYPE ObjType, ref CreateModelData ModelData, bool AddObjMgr = true)
    {
        CBaseObject baseObject = null;
        switch (ObjType)
        {
            case EOBJECT_TYPE.OBJECT_HERO:
                baseObject = new CHero();
                break;
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                baseObject = new CCharacter();
                break;
            case EOBJECT_TYPE.OBJECT_MONSTER:
                baseObject = new CMonster();
                break;
            case EOBJECT_TYPE.OBJECT_NPC:
                baseObject = new CNpc();
                break;
            case EOBJECT_TYPE.OBJECT_PET:
                baseObject = new CPet();
                break;
            default:
                return null;
        }

        baseObject.Init(ref ModelData);

        if (AddObjMgr && !SetAsyncObjectData(ObjType, ref baseObject))
        {
            Debug.LogWarning(string.Format("SetAsyncObjectData rtn false. ObjType: {0} ID:{1}", ObjType.ToString(), ModelData.m_Id));
            return null;
        }

        return baseObject;
    }

    /// <summary>
    /// Synchronous model attach. It spawns the pooled GameObject for m_ModelPath, activates it and
    /// lets CBaseModelControl.Init read ModelData. It returns null and logs when the pool gives
    /// nothing or the prefab has no CBaseModelControl.
    /// </summary>
    public CBaseModelControl CreateObjectModel(ref CreateModelData ModelData, bool IgnoreModelLoadCnt = false)
    {
        CBaseModelControl modelControl = null;
        GameObject go = Global.DynamicPoolMgr.Spawn(ModelData.m_ModelPath);
        if (go != null)
        {
            modelControl = go.GetComponent<CBaseModelControl>();
        }
        else
        {
            Debug.LogError("Dynamic PoolMgr GO == null");
        }
        if (modelControl == null)
        {
            Debug.LogError(string.Format("CBaseModelControl == null Path:{0} Id:{1}", ModelData.m_ModelPath, ModelData.m_Id));
            return null;
        }
        modelControl.gameObject.SetActive(true);
        modelControl.Init(ref ModelData, IgnoreModelLoadCnt);

        // Hero models go under the Hero root on LayerHero. Other characters go under Objects on
        // LayerCharacter. Remaining types go under Objects, and this code does not change their
        // layer. With no base object, the model is only parented and placed at m_Pos in the root's
        // local space.
        if (ModelData.m_BaseObject != null)
        {
            switch (ModelData.m_BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.OBJECT_HERO:
                    modelControl.ModelTransform.parent = HeroParents();
                    modelControl.gameObject.layer = LayerHero;
                    GlobalUtill.SetChildLayer(modelControl.transform, modelControl.gameObject.layer);
                    break;
                case EOBJECT_TYPE.OBJECT_CHARACTER:
                    modelControl.ModelTransform.parent = ObjectParents();
                    modelControl.gameObject.layer = LayerCharacter;
                    GlobalUtill.SetChildLayer(modelControl.transform, modelControl.gameObject.layer);
                    break;
                default:
                    modelControl.ModelTransform.parent = ObjectParents();
                    break;
            }
        }
        else
        {
            modelControl.ModelTransform.parent = ObjectParents();
            modelControl.ModelTransform.localPosition = ModelData.m_Pos;
        }
        
        return modelControl;
    }

    /// <summary>
    /// Async form of CreateObjectModel. The spawn callback arrives later, so it checks IsObject
    /// again. If the id left the registry meanwhile, the base object's model and unit are torn down
    /// and the GameObject goes back to the pool. A null GameObject gets the same teardown, with
    /// nothing to despawn.
    /// </summary>
    public void CreateObjectModelAsync(EOBJECT_TYPE type,CreateModelData ModelData, bool IgnoreModelLoadCnt = false)
    {
        CBaseModelControl modelControl = null;
        Global.DynamicPoolMgr.SpawnAsync(ModelData.m_ModelPath, ModelData.m_Id,
            (GO) =>
            {
                if (GO != null)
                {
                    modelControl = GO.GetComponent<CBaseModelControl>();
                    if (modelControl == null)
                    {
                        Debug.LogError(string.Format("CBaseModelControl == null Path:{0} Id:{1}", ModelData.m_ModelPath, ModelData.m_Id));
                        return;
                    }
                }
                else
                {
                    if (ModelData.m_BaseObject != null)
                    {
                        ModelData.m_BaseObject.ModelDestroy();
                        if (ModelData.m_BaseObject.Unit != null)
                        {
                            // Equipment and wing unloading and the scene check run only for
                            // characters, in the same order as in DeleteObject, before the unit is
                            // cleared.
                            if (type == EOBJECT_TYPE.OBJECT_CHARACTER)
                            {
                                ModelData.m_BaseObject.UnloadEquip(true);
                                ModelData.m_BaseObject.WingRemoveEquip(true);
                                ModelData.m_BaseObject.CheckChangeScene();
                            }
                            ModelData.m_BaseObject.Unit.Clear();
                        }
                    }

                    return;
                }

                // A null reservation still counts here, so the model attaches as long as the id
                // has not been removed.
                if (IsObject(type, ModelData.m_Id))
                {
                    modelControl.gameObject.SetActive(true);
                    // Parenting and layers follow the same rules as CreateObjectModel.
                    modelControl.Init(ref ModelData, IgnoreModelLoadCnt);
                    if (ModelData.m_BaseObject != null)
                    {
                        switch (ModelData.m_BaseObject.GetObjectType())
                        {
                            case EOBJECT_TYPE.OBJECT_HERO:
                                modelControl.ModelTransform.parent = HeroParents();
                                modelControl.gameObject.layer = LayerHero;
                                GlobalUtill.SetChildLayer(modelControl.transform, modelControl.gameObject.layer);
                                break;
                            case EOBJECT_TYPE.OBJECT_CHARACTER:
                                modelControl.ModelTransform.parent = ObjectParents();
                                modelControl.gameObject.layer = LayerCharacter;
                                GlobalUtill.SetChildLayer(modelControl.transform, modelControl.gameObject.layer);
                                break;
                            default:
                                modelControl.ModelTransform.parent = ObjectParents();
                                break;
                        }
                    }
                    else
                    {
                        modelControl.ModelTransform.parent = ObjectParents();
                        modelControl.ModelTransform.localPosition = ModelData.m_Pos;
                    }
                }
                else
                {
                    if (ModelData.m_BaseObject != null)
                    {
                        ModelData.m_BaseObject.ModelDestroy();
                        if (ModelData.m_BaseObject.Unit != null)
                        {
                            if (type == EOBJECT_TYPE.OBJECT_CHARACTER)
                            {
                                ModelData.m_BaseObject.UnloadEquip(true);
                                ModelData.m_BaseObject.WingRemoveEquip(true);
                                ModelData.m_BaseObject.CheckChangeScene();
                            }
                            ModelData.m_BaseObject.Unit.Clear();
                        }
                    }

                    // The spawned object was never attached to anything, so it is only handed back
                    // to the pool.
                    Global.DynamicPoolMgr.Despawn(GO);
                }
            });
    }

    /// <summary>
    /// Synchronous registration used by CreateObject and LoadLevelClear. Returns false for a null
    /// object or for an id already in that type's dictionary, and leaves the existing entry, even a
    /// null reservation, untouched. Example: adding a hero with id 7 while character 7 exists
    /// fails, because both share the character dictionary.
    /// </summary>
    public bool AddObject(EOBJECT_TYPE ObjType, ref CBaseObject BaseObject)
    {
        if (BaseObject == null)
            return false;

        if (ObjType == EOBJECT_TYPE.OBJECT_HERO)
            ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;

        // A type whose dictionary Awake does not make gets it here.
        if (!m_Objects.ContainsKey(ObjType))
        {
            m_Objects.Add(ObjType, new Dictionary<uint, CBaseObject>());
        }

        if (!m_Objects[ObjType].ContainsKey(BaseObject.GetId()))
        {
            m_Objects[ObjType].Add(BaseObject.GetId(), BaseObject);
        }
        else
        {
			return false;
        }

        return true;
    }

    /// <summary>
    /// Reserves the id with a null value before the async pool load finishes, so IsObject and
    /// SetAsyncObjectData can tell the object is still wanted. Returns false if the id is already
    /// present.
    /// </summary>
    private bool AddAsyncObject(EOBJECT_TYPE ObjType, uint Id, uint ModelID = 0)
    {
        // For monsters the model id is also added to Global.DataMgr.hashSetModelMon before the
        // reservation, whether or not the reservation then succeeds.
        switch (ObjType)
        {
            case EOBJECT_TYPE.OBJECT_HERO:
                ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;
                break;
            case EOBJECT_TYPE.OBJECT_MONSTER:
                if (ObjType == EOBJECT_TYPE.OBJECT_MONSTER)
                {
                    if (!Global.DataMgr.hashSetModelMon.Contains(ModelID))
                    {
                        Global.DataMgr.hashSetModelMon.Add(ModelID);
                    }
                }
                break;
        }

        // A second request for an id already present returns false. The Net_Create* callers ignore
        // that result and still run their pool callback.
        if (!m_Objects[ObjType].ContainsKey(Id))
        {
            m_Objects[ObjType].Add(Id, null);
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills an existing reservation. Unlike AddObject it overwrites whatever value the id holds
    /// and never creates a key, so it returns false once the id has been removed.
    /// </summary>
    private bool SetAsyncObjectData(EOBJECT_TYPE ObjType, ref CBaseObject BaseObject)
    {
        if (BaseObject == null)
            return false;

        if (ObjType == EOBJECT_TYPE.OBJECT_HERO)
            ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;

        if (m_Objects[ObjType].ContainsKey(BaseObject.GetId()))
        {
            m_Objects[ObjType][BaseObject.GetId()] = BaseObject;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for pending reservations as well as for filled entries.
    /// </summary>
    private bool IsObject(EOBJECT_TYPE ObjType, uint ObjectId)
    {
        if (ObjType == EOBJECT_TYPE.OBJECT_HERO)
            ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;

		return m_Objects [ObjType].ContainsKey (ObjectId);
    }

    /// <summary>
    /// Removing a character through here also drops it from m_UnloadPC. Ids that are not present
    /// are ignored.
    /// </summary>
    protected void RemoveObject(EOBJECT_TYPE ObjType, uint ObjectId)
    {
        if (ObjType == EOBJECT_TYPE.OBJECT_HERO)
            ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;

        if (m_Objects[ObjType].ContainsKey(ObjectId))
        {
            m_Objects[ObjType].Remove(ObjectId);
        }

        if (ObjType == EOBJECT_TYPE.OBJECT_CHARACTER)
        {
            if (m_UnloadPC.ContainsKey(ObjectId))
            {
                m_UnloadPC.Remove(ObjectId);
            }
        }
    }

    /// <summary>
    /// Empties each type's dictionary but keeps the type keys, so the direct m_Objects[type]
    /// indexing elsewhere keeps working. Models are not touched; LoadLevelClear calls
    /// DeleteModelAll first for that.
    /// </summary>
    public void RemoveAllObjects()
    {
        var iter = m_Objects.GetEnumerator();
        while (iter.MoveNext())
        {
            var objDic = iter.Current.Value;
            objDic.Clear();
        }
        m_UnloadPC.Clear();
    }

    /// <summary>
    /// Linear scan that returns the first NPC whose definition id matches. Null reservations fail
    /// the as cast and are skipped. With several NPCs of one definition, which one comes back
    /// depends on dictionary enumeration order.
    /// </summary>
    public CNpc GetObjectByNpcDefId(uint NpcDefId)
    {
        if (m_Objects.ContainsKey(EOBJECT_TYPE.OBJECT_NPC))
        {
            var iter = m_Objects[EOBJECT_TYPE.OBJECT_NPC].GetEnumerator();
            while (iter.MoveNext())
            {
                CNpc mobObj = iter.Current.Value as CNpc;
                if (mobObj != null)
                {
                    if (mobObj.m_NpcDef != null)
                    {
                        if (mobObj.m_NpcDef.Value.Id == NpcDefId)
                        {
                            return mobObj;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same scan over monsters; the ushort argument is compared against m_MonsterDef.Value.Id.
    /// </summary>
    public CMonster GetObjectByMonsterId(ushort MonsterId)
    {
        if (m_Objects.ContainsKey(EOBJECT_TYPE.OBJECT_MONSTER))
        {
            var iter = m_Objects[EOBJECT_TYPE.OBJECT_MONSTER].GetEnumerator();
            while (iter.MoveNext())
            {
                CMonster mobObj = iter.Current.Value as CMonster;
                if (mobObj != null)
                {
                    if (mobObj.m_MonsterDef != null)
                    {
                        if (mobObj.m_MonsterDef.Value.Id == MonsterId)
                        {
                            return mobObj;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on ObjectIdentity.m_Idx, not on the dictionary key, which is the object id.
    /// </summary>
    public CCharacter GetObjectByCharacterIdx(ulong Idx)
    {
        if (m_Objects.ContainsKey(EOBJECT_TYPE.OBJECT_CHARACTER))
        {
            var iter = m_Objects[EOBJECT_TYPE.OBJECT_CHARACTER].GetEnumerator();
			while (iter.MoveNext ())
			{
				CCharacter chaObj = iter.Current.Value as CCharacter;
				if (chaObj != null)
				{
					if (chaObj.ObjectIdentity.m_Idx == Idx)
					{
						return chaObj;
					}
				}
			}
        }
        return null;
    }

    /// <summary>
    /// Returns the live dictionary, or null for a type that never got one.
    /// </summary>
    public Dictionary<uint, CBaseObject> GetObjectDic(EOBJECT_TYPE ObjType)
    {
        if (ObjType == EOBJECT_TYPE.OBJECT_HERO)
            ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;

		if (m_Objects.ContainsKey(ObjType))
		{
			return m_Objects[ObjType];
		}
		return null;
    }

	/// <summary>
	/// Re-applies each registered character's own stored name, with true as the second argument.
	/// The hero shares this dictionary, so it is included.
	/// </summary>
	public void ResetCharacterName()
	{
        if (m_Objects.ContainsKey(EOBJECT_TYPE.OBJECT_CHARACTER))
		{
			var iter = m_Objects[EOBJECT_TYPE.OBJECT_CHARACTER].GetEnumerator();
			while (iter.MoveNext())
			{
				CBaseObject chaObj = iter.Current.Value;
				if (chaObj != null)
				{
                    chaObj.SetName(chaObj.ObjectIdentity.m_Name, true);
				}
			}
		}
    }

    /// <summary>
    /// Returns null both for a missing id and for a pending reservation, so callers cannot tell the
    /// two apart here; IsObject can.
    /// </summary>
    public CBaseObject GetObject(EOBJECT_TYPE ObjType, uint Id)
    {
        if (ObjType == EOBJECT_TYPE.OBJECT_HERO)
            ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;

        if (m_Objects.ContainsKey(ObjType))
            if (m_Objects[ObjType].ContainsKey(Id))
                return m_Objects[ObjType][Id];
        return null;
    }

    /// <summary>
    /// The count includes pending null reservations.
    /// </summary>
    public int GetObjectCnt(EOBJECT_TYPE ObjType)
    {
        if (ObjType == EOBJECT_TYPE.OBJECT_HERO)
            ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;

		if (m_Objects.ContainsKey(ObjType))
		{
			return m_Objects[ObjType].Count;	
		}
		return 0;
    }

    /// <summary>
    /// A filled entry has its model destroyed; characters also drop equipment and wing and run
    /// CheckChangeScene. The unit is then cleared and returned to the pool, and the id is removed.
    /// A null lookup for a character, monster or NPC removes the key, which cancels a pending async
    /// creation: the later callback fails SetAsyncObjectData or IsObject and discards its work. For
    /// other types a null lookup is only logged.
    /// </summary>
    public void DeleteObject(EOBJECT_TYPE ObjType, uint Id)
    {
        if (ObjType == EOBJECT_TYPE.OBJECT_HERO)
            ObjType = EOBJECT_TYPE.OBJECT_CHARACTER;

        CBaseObject baseObject = GetObject(ObjType, Id);
        if (baseObject == null)
        {
            switch (ObjType)
            {
                case EOBJECT_TYPE.OBJECT_CHARACTER:
                case EOBJECT_TYPE.OBJECT_MONSTER:
                case EOBJECT_TYPE.OBJECT_NPC:
                    RemoveObject(ObjType, Id);
                    break;
                default:
                    Debug.LogWarning(string.Format("{0}:{1} == null", ObjType.ToString(), Id));
                    break;
            }
        }
        else
        {
            baseObject.ModelDestroy();
            if (baseObject.Unit != null)
            {
                if (ObjType == EOBJECT_TYPE.OBJECT_CHARACTER)
                {
                    baseObject.UnloadEquip(true);
                    baseObject.WingRemoveEquip(true);
                    baseObject.CheckChangeScene();
                }
                baseObject.Unit.Clear();

                Global.DynamicPoolMgr.Despawn(baseObject.Unit.gameObject);
            }

            // Removal comes last, so the lookups above still find the object. For characters it
            // also removes the id from m_UnloadPC.
            RemoveObject(ObjType, Id);
        }
    }

    /// <summary>
    /// Destroys and despawns the model of every registered object that has a unit, but leaves the
    /// registry entries in place. With bHeroDelete false, the hero and pets whose IsOwnerHero is
    /// true are skipped and keep their models.
    /// </summary>
    public void DeleteModelAll(bool bHeroDelete)
    {
        var objTypeIter = m_Objects.GetEnumerator();
        while(objTypeIter.MoveNext())
        {
            var objDic = objTypeIter.Current.Value;

            var iter = objDic.GetEnumerator();
            while (iter.MoveNext())
            {
                CBaseObject baseObject = iter.Current.Value;
                if (baseObject != null && baseObject.Unit != null)
                {
                    // Type checks use GetObjectType and not the dictionary key, because the hero
                    // is stored under OBJECT_CHARACTER.
                    if (!bHeroDelete && baseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
                    {
                        continue;
                    }
                    if (!bHeroDelete && baseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_PET)
                    {
                        var pet = baseObject as CPet;
                        if (pet.IsOwnerHero == true)
                        {
                            continue;
                        }
                    }

                    baseObject.ModelDestroy();
                    baseObject.Unit.Clear();

                    Global.DynamicPoolMgr.Despawn(baseObject.Unit.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Sweeps the children of the Objects root. A child linked to a base object with a unit is kept
    /// when it is the hero, a character or a hero-owned pet; any other such child has its model and
    /// unit cleared and is destroyed. Children without that link are destroyed unless their name
    /// contains "BaseCha".
    /// </summary>
    public void ClearAndCheckErrorData()
    {
        Transform objectParent = ObjectParents();
        if (objectParent.childCount != 0)
        {
            // GameObject.Destroy takes effect at the end of the frame, so childCount and the
            // GetChild indexes stay stable during this loop.
            for (int i = 0; i < objectParent.childCount; ++i)
            {
                CBaseModelControl modelControl = objectParent.GetChild(i).gameObject.GetComponent<CBaseModelControl>();

                if (modelControl != null)
                {
                    CBaseObject baseObject = modelControl.BaseObject;
                    if (baseObject != null && baseObject.Unit != null)
                    {
                        switch (baseObject.GetObjectType())
                        {
                            case EOBJECT_TYPE.OBJECT_HERO:
                            case EOBJECT_TYPE.OBJECT_CHARACTER:
                                continue;
                            case EOBJECT_TYPE.OBJECT_PET:
                                {
                                    var pet = baseObject as CPet;
                                    if (pet.IsOwnerHero == true)
                                    {
                                        continue;
                                    }
                                }
                                break;
                        }

                        baseObject.ModelDestroy();
                        baseObject.Unit.Clear();
                        // These objects are destroyed with GameObject.Destroy, not returned
                        // through DynamicPoolMgr.Despawn.
                        GameObject.Destroy(modelControl.gameObject);
                    }
                    else
                    {
                        if (!modelControl.name.Contains("BaseCha"))
                        {
                            GameObject.Destroy(modelControl.gameObject);
                        }
                    }

                }
                else
                {
                    if (!objectParent.GetChild(i).name.Contains("BaseCha"))
                    {
                        GameObject.Destroy(objectParent.GetChild(i).gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records a character whose model was released. A repeated id keeps the object stored first.
    /// </summary>
    public void AddUnload(uint Id, CBaseObject obj)
    {
        if (!m_UnloadPC.ContainsKey(Id))
        {
            m_UnloadPC.Add(Id, obj);
        }
    }

    public int GetUnloadPCCnt()
    {
        return m_UnloadPC.Count;
    }

    /// <summary>
    /// Example: 10 registered characters, the hero included, with 3 released gives 7.
    /// </summary>
    public int GetLoadPCCnt()
    {
        return m_Objects[EOBJECT_TYPE.OBJECT_CHARACTER].Count - m_UnloadPC.Count;
    }

    /// <summary>
    /// Builds an x/z rectangle around the hero's movement position, sized by the camera view index.
    /// All four sides start at zero so the struct is fully assigned on every return. With no hero
    /// the rectangle is centred on the origin. A hero without a unit gets the zero rectangle, and
    /// so does an unknown view index, after a warning. Example: hero at x 100, z 50 with view 0
    /// gives L 79, R 121, T 74, B 41.
    /// </summary>
    public PCRect GetPCRect()
    {
        Vector3 HeroPos;
        PCRect r;
        r.L = 0;
        r.R = 0;
        r.T = 0;
        r.B = 0;
        
        if (Global.HERO == null)
        {
            HeroPos = Vector3.zero;
        }
        else
        {
            if (Global.HERO.Unit == null)
                return r;

            HeroPos = Global.HERO.Unit.GetMoveWorldPos();
        }


        switch (Global.GameMgr.m_Option.CameraViewIndex)
        {
            case 0:
                r.L = HeroPos.x - 21;
                r.R = HeroPos.x + 21;
                r.T = HeroPos.z + 24;
                r.B = HeroPos.z - 9;
                break;
            case 1:
                r.L = HeroPos.x - 17;
                r.R = HeroPos.x + 17;
                r.T = HeroPos.z + 20;
                r.B = HeroPos.z - 9;
                break;
            case 2:
                r.L = HeroPos.x - 19;
                r.R = HeroPos.x + 19;
                r.T = HeroPos.z + 40;
                r.B = HeroPos.z - 9;
                break;
            default:
                Debug.LogWarning("Out of Range ccc view index");
                break;
        }
        
        return r;
    }

    public float TimeOfLastUnloadLoad
    {
        get;
        set;
    }

    public float TimeOfUnloadLoadChaDelay
    {
        get;
        set;
    }

    public bool UnloadRangeLimit
    {
        get;
        set;
    }

    /// <summary>
    /// Releases loaded character models by position, at most UnloadCnt of them, and never the hero.
    /// LongRange selects ContainsFromUnit, otherwise ContainsFromLoadArea is used. With
    /// UnloadRangeLimit false, characters outside the rectangle are chosen; with it true, those
    /// inside are. Example: UnloadCnt 2 stops after the second chosen character, and UnloadCnt 0
    /// still releases the first because the check follows the decrement.
    /// </summary>
    public void CheckUnloadFromLoadCharacter(int UnloadCnt, bool LongRange)
    {
        PCRect r = GetPCRect();

        List<CBaseObject> UnloadList = new List<CBaseObject>();

        var iter = m_Objects[EOBJECT_TYPE.OBJECT_CHARACTER].GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value != null)
            {
                if (iter.Current.Value.Unit != null)
                {
                    // The hero lives in the character dictionary and is skipped by reference
                    // comparison with Global.HERO.
                    if (iter.Current.Value == Global.HERO)
                    {
                        continue;
                    }
                    else
                    {
                        // Only models that finished loading are candidates for release.
                        if (iter.Current.Value.Unit.LoadModelComplete)
                        {
                            Vector3 pos = iter.Current.Value.Unit.GetMoveWorldPos();
                            bool AddUnloadList = false;
                            if (LongRange)
                            {
                                if (UnloadRangeLimit)
                                {
                                    if (r.ContainsFromUnit(pos.x, pos.z))
                                    {
                                        AddUnloadList = true;
                                    }
                                }
                                else
                                {
                                    if (!r.ContainsFromUnit(pos.x, pos.z))
                                    {
                                        AddUnloadList = true;
                                    }
                                }
                            }
                            else
                            {
                                if (UnloadRangeLimit)
                                {
                                    if (r.ContainsFromLoadArea(pos.x, pos.z))
                                    {
                                        AddUnloadList = true;
                                    }
                                }
                                else
                                {
                                    if (!r.ContainsFromLoadArea(pos.x, pos.z))
                                    {
                                        AddUnloadList = true;
                                    }
                                }
                            }

                            if (AddUnloadList)
                            {
                                UnloadList.Add(iter.Current.Value);
                                iter.Current.Value.Unit.ReleaseUnload();

                                UnloadCnt--;
                                if (UnloadCnt <= 0)
                                {
                                    break;
                                }
                            }
                        }                        
                        // Characters with a unit that were not chosen, or whose model is still
                        // loading, go no further.
                        continue;
                    }                    
                }
            }
            UnloadList.Add(iter.Current.Value);
        }

        // An empty list turns UnloadRangeLimit on for the next call, and a non-empty list turns it
        // off again.
        if (UnloadList.Count == 0)
        {
            if (!UnloadRangeLimit)
            {
                UnloadRangeLimit = true;
            }
            return;
        }
        else
        {
            if (UnloadRangeLimit)
            {
                UnloadRangeLimit = false;
            }
        }

        for (int i = 0; i < UnloadList.Count; i++)
        {
            if (UnloadList[i] != null && UnloadList[i].Unit != null)
            {
                UnloadList[i].Unit.ReleaseUnload();
            }
        }
    }


    public float TimeOfLastLoad
    {
        get;
        set;
    }

    public float TimeOfLoadChaDelay
    {
        get;
        set;
    }

    /// <summary>
    /// Reloads released characters whose model is not loaded and whose position lies in the
    /// rectangle, at most LoadCnt of them. For each one, parts are loaded, items and wing
    /// re-equipped and the transform refreshed. LongRange selects ContainsFromUnit, otherwise
    /// ContainsFromLoadArea is used. Entries with a null object or no unit are collected too, so
    /// they leave the list.
    /// </summary>
    public void CheckLoadingFromUnloadCharacter(int LoadCnt, bool LongRange)
    {
        PCRect r = GetPCRect();

        List<uint> LoadList = new List<uint>();

        var iter = m_UnloadPC.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value != null)
            {
                if (iter.Current.Value.Unit != null)
                {
                    if (!iter.Current.Value.Unit.LoadModelComplete)
                    {
                        Vector3 pos = iter.Current.Value.Unit.GetMoveWorldPos();
                        bool AddLoadingList = false;
                        if (LongRange)
                        {
                            if (r.ContainsFromUnit(pos.x, pos.z))
                            {
                                AddLoadingList = true;
                            }
                        }
                        else
                        {
                            if (r.ContainsFromLoadArea(pos.x, pos.z))
                            {
                                AddLoadingList = true;
                            }
                        }

                        if (AddLoadingList)
                        {
                            // Keys are collected here and removed after the loop, because changing
                            // a Dictionary while enumerating it throws InvalidOperationException.
                            LoadList.Add(iter.Current.Key);
                            iter.Current.Value.Unit.LoadParts();
                            iter.Current.Value.EquipItems();
                            iter.Current.Value.EquipWing();
                            iter.Current.Value.UpdateTransform();

                            LoadCnt--;
                            // As in the unload pass, LoadCnt 0 still lets one character load
                            // before the break.
                            if (LoadCnt <= 0)
                            {
                                break;
                            }
                        }
                    }
                    continue;
                }
            }
            LoadList.Add(iter.Current.Key);
        }

        for (int i = 0; i < LoadList.Count; i++)
        {
            m_UnloadPC.Remove(LoadList[i]);
        }
    }


    /// <summary>
    /// DontDestroyOnLoad keeps the root across scene loads. Unity's overloaded null check also
    /// makes this recreate the root if its GameObject was destroyed.
    /// </summary>
    private Transform ObjectParents()
    {
        if (m_ObjectParent == null)
        {
            GameObject go = new GameObject("Objects");
            GameObject.DontDestroyOnLoad(go);
            m_ObjectParent = go.transform;
        }
        return m_ObjectParent;
    }

    /// <summary>
    /// The hero's model sits under this separate root, outside the Objects children that
    /// ClearAndCheckErrorData sweeps.
    /// </summary>
    private Transform HeroParents()
    {
        if (m_HeroParent == null)
        {
            GameObject go = new GameObject("Hero");
            GameObject.DontDestroyOnLoad(go);
            m_HeroParent = go.transform;
        }
        return m_HeroParent;
    }

    /// <summary>
    /// Order matters. Models are torn down while the registry still lists their owners, then the
    /// registry is emptied. The hero and its pets are registered again afterwards so they outlive
    /// the clear; the hero goes in through AddObject, which files it under OBJECT_CHARACTER.
    /// </summary>
    public void LoadLevelClear()
    {
        DeleteModelAll(false);
        RemoveAllObjects();

        if (Global.HERO != null)
        {
            CBaseObject baseObject = Global.HERO as CBaseObject;
            AddObject(EOBJECT_TYPE.OBJECT_HERO, ref baseObject);

            var petList = Global.HERO.GetPetList();
            if (petList != null)
            {
                var iter = petList.GetEnumerator();
                while (iter.MoveNext())
                {
                    var pet = iter.Current.Value as CBaseObject;
                    if (pet != null)
                    {
                        AddObject(EOBJECT_TYPE.OBJECT_PET, ref pet);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the local hero synchronously. It creates and registers a CHero, copies identity,
    /// stats and state, initialises the game managers, feeds each non-null array into them, and
    /// then creates the model and wing. Returns false when no character definition exists for the
    /// race and class, or when CreateObject fails.
    /// </summary>
    public bool Net_CreateHero(PacketDataDef.CHARACTER_INFO Info, PacketDataDef.SKILL_INFO[] SkilInfo, PacketDataDef.INFLUENCE_INFO[] InfluenceInfo,
        PacketDataDef.ITEM_INFO[] ItmeInfo, PacketDataDef.ITEM_COOLTIME_INFO[] ItemCoolTime, PacketDataDef.POINT_INFO[] PointInfo,
        PacketDataDef.POINT_CHARGE_INFO[] PointCharge, PacketDataDef.BOOTY_INFO[] BootyInfo, PacketDataDef.QUICKSLOT_INFO[] QuickSlotInfo,
        PacketDataDef.WING_INFO[] WingInfo, PacketDataDef.CHARACTER_GUILDINFO[] GuildInfo)
    {

		var DefTmp = Global.DataMgr.GetCharacterDef(Info.Race, Info.Class);
        if (DefTmp != null)
        {

			CreateModelData ModelData;
            ModelData = new CreateModelData();
            ModelData.m_Id = Info.Id;
            // The hero starts at the origin; only destination and direction come from the packet.
            ModelData.m_Pos.Set(0, 0, 0f);
            ModelData.m_DestPos.Set(Info.DestPosX, 0, Info.DestPosY);
            ModelData.m_Dir.Set(Info.DirX, 0, Info.DirY);
            ModelData.m_Name = Info.szName;
            ModelData.m_ModelPath = Global.DataMgr.GetModelFileName(DefTmp.Value.ModelId, false);
            ModelData.m_ModelType = EMODEL_TYPE.MODEL_CHARACTER;
            ModelData.m_BaseObject = null;
			CHero Obj = CreateObject(EOBJECT_TYPE.OBJECT_HERO, ref ModelData) as CHero;
			if (Obj != null)
			{
				Obj.m_CharacterDef = DefTmp;
				Obj.ObjectIdentity.m_Idx = Info.Idx;

				Obj.ObjectIdentity.m_GuildId = 0;
				Obj.ObjectIdentity.m_GuildName = string.Empty;

				Obj.ObjectInfo.m_Race = Info.Race;
				Obj.ObjectInfo.m_Class = Info.Class;
				Obj.ObjectInfo.m_Gender = Info.Gender;
				Obj.ObjectInfo.m_Face = Info.Face;
				Obj.ObjectInfo.m_Hair = Info.Hair;
				Obj.ObjectInfo.m_Lev = Info.Lev;
				Obj.ObjectInfo.m_Exp = (uint)Info.Exp;
				Obj.ObjectInfo.m_MaxExp = (uint)Info.MaxExp;
                Obj.ObjectInfo.m_TotalExp = (ulong)Info.TotalExp;
				Obj.ObjectInfo.m_TransformId = Info.TransformId;
				Obj.ObjectInfo.m_TransformLev = Info.TransformLev;
				Obj.ObjectInfo.m_FieldId = Info.FieldId;
				Obj.ObjectInfo.m_MoveSpeed = Info.MoveSpeed;
				Obj.ObjectInfo.m_AttackSpeed = Info.AttackSpeed;
				Obj.ObjectInfo.m_Size = Info.Size;

				Obj.ObjectStatus.m_HP = Info.CurHp;
				Obj.ObjectStatus.m_MaxHP = Info.MaxHp;
				Obj.ObjectStatus.m_MP = Info.CurMp;
				Obj.ObjectStatus.m_MaxMP = Info.MaxMp;
				Obj.ObjectStatus.m_TP = Info.CurTp;
				Obj.ObjectStatus.m_MaxTP = Info.MaxTp;

				Obj.ObjectState.PVPState = (EOBJECT_PVPSTATE)Info.PvpState;
				// True only when Options equals EOPTIONS_HIDE_HELMET exactly.
				Obj.ObjectState.IsHideHelmet = (Info.Options == (byte)PacketDataDef.EOPTIONS.EOPTIONS_HIDE_HELMET) ? true : false;
				Obj.SetRestric(Info.Restrict);
				
				// The managers are initialised before the arrays below feed data into them.
				Global.QuestMgr.Init();
				Global.SkillMgr.Init();
				Global.SlotMgr.Init();
				Global.ItemMgr.Init();
                Global.VipMgr.Init();
                Global.BootyMgr.Init();

                //길드 UI 초기화
                Global.GuildMgr.Init();                
                Global.AchieveMgr.Init();
                Global.PostMgr.Init();
                Global.PostMgr.ReqPostCount();
                Global.InDungeonMgr.Init();
                Global.FriendMgr.Init();
                Global.ArenaMgr.Init();
                Global.PvpMgr.Init();
                Global.EventMgr.Init();
                Global.PartyMgr.ClearParty();
                Global.WindowMgr.InitBaseWindow();

                // When several guild entries arrive, the last one wins for both the hero and
                // GuildMgr.
                if (GuildInfo != null)
                {
                    for (int i = 0; i < GuildInfo.Length; ++i)
                    {
                        Obj.ObjectIdentity.m_GuildId = GuildInfo[i].GuildIdx;
                        Obj.ObjectIdentity.m_GuildName = GuildInfo[i].szGuildName;
                        Global.GuildMgr.SetGuildId(GuildInfo[i].GuildIdx);
                        Global.GuildMgr.SetGuildName(GuildInfo[i].szGuildName);
                    }
                }

				if (SkilInfo != null)
				{
					for (int i = 0; i < SkilInfo.Length; ++i)
					{
                        Global.SkillMgr.AddHeroSkillLearnList(SkilInfo[i].SkillId, SkilInfo[i].CoolTime);
					}
				}
				if (InfluenceInfo != null)
				{
					for (int i = 0; i < InfluenceInfo.Length; ++i)
					{		
						Global.InfluenceMgr.ApplyInfluence (InfluenceInfo[i], Obj);
					}
				}
				if (ItmeInfo != null)
				{
					for (int i = 0; i < ItmeInfo.Length; ++i)
					{	
						Global.ItemMgr.CreatItem (ItmeInfo[i]);
					}
				}
				
				if (BootyInfo != null)
				{
					for (int i = 0; i < BootyInfo.Length; ++i)
					{	

						Global.BootyMgr.AddBooty (BootyInfo[i]);
					}
				}
				if (PointInfo != null)
				{
					for (int i = 0; i < PointInfo.Length; ++i)
					{
                        Obj.Money.SetCurrency((EPOINT_TYPE)PointInfo[i].Type, PointInfo[i].Balance, 0);
					}
				}
                if (PointCharge != null)
                {
                    for (int i = 0; i < PointCharge.Length; ++i)
                    {
                        Global.HERO.Money.SetCurrencyInitTime((EPOINT_TYPE)PointCharge[i].Type, PointCharge[i].InitTime);
                    }
                }
				if (QuickSlotInfo != null)
				{
					for (int i = 0; i < QuickSlotInfo.Length; ++i)
					{
						Global.SlotMgr.AddQuitSlot(QuickSlotInfo[i]);
					} 
				}
				if (ItemCoolTime != null)
				{
					for (int i = 0; i < ItemCoolTime.Length; ++i)
					{
						// Zero cool times are skipped. The value is divided by 1000, so 2500
						// becomes 2.5.
						if (ItemCoolTime[i].CoolTime != 0)
						{
                            Global.ItemMgr.SetItemCoolTimeGroup(0, ItemCoolTime[i].GroupId, (float)ItemCoolTime[i].CoolTime / 1000f);
						}
					}
				}

                Global.SlotMgr.UpdateSkillUI();

                // The model is made synchronously after all data is applied, so
                // Unit.LoadModelComplete can be passed to the wing below.
                CreateObjectModel(ref ModelData);
                if (WingInfo != null)
                {
                    // Only the first wing entry is read.
                    Obj.CreateWing();
                    Obj.Wing.Init(WingInfo[0].Grade, WingInfo[0].Exp, (EWING_STATE)WingInfo[0].State, WingInfo[0].CostumeId, true, (Obj.Unit.LoadModelComplete == true) ? true : false);
                }

                return true;
			}
		}

        return false;
    }

    /// <summary>
    /// Creates another player's character. It is registered at once through CreateObject, and its
    /// model is attached later by CreateObjectModelAsync. Equipment entries whose item id has no
    /// definition are skipped. Returns false when the definition is missing or the id is already
    /// registered.
    /// </summary>
    public bool Net_CreateCharacter(PacketDataDef.CHARACTER_INFO Info, PacketDataDef.CHARACTER_GUILDINFO[] GuildInfo, PacketDataDef.EQUIPITEM_INFO[] EquipItemInfo, PacketDataDef.INFLUENCE_INFO[] InfluenceInfo, PacketDataDef.WING_INFO[] WingInfo)
    {

		var DefTmp = Global.DataMgr.GetCharacterDef(Info.Race, Info.Class);
        if (DefTmp != null)
		{
			CreateModelData ModelData;
            ModelData = new CreateModelData();
            ModelData.m_Id = Info.Id;
            // Unlike the hero, the start position comes from the packet.
            ModelData.m_Pos.Set(Info.PosX, 0, Info.PosY);
            ModelData.m_DestPos.Set(Info.DestPosX, 0, Info.DestPosY);
            ModelData.m_Dir.Set(Info.DirX, 0f, Info.DirY);
            ModelData.m_Name = Info.szName;
            ModelData.m_ModelPath = Global.DataMgr.GetModelFileName(DefTmp.Value.ModelId, false);
            ModelData.m_ModelType = EMODEL_TYPE.MODEL_CHARACTER;
            ModelData.m_BaseObject = null;
			CCharacter Obj = CreateObject(EOBJECT_TYPE.OBJECT_CHARACTER, ref ModelData) as CCharacter;
			if (Obj != null)
			{
                Obj.m_CharacterDef = DefTmp;
				Obj.ObjectIdentity.m_Idx = Info.Idx;

				Obj.ObjectInfo.m_Race = Info.Race;
				Obj.ObjectInfo.m_Class = Info.Class;
				Obj.ObjectInfo.m_Gender = Info.Gender;
				Obj.ObjectInfo.m_Face = Info.Face;
				Obj.ObjectInfo.m_Hair = Info.Hair;
				Obj.ObjectInfo.m_Lev = Info.Lev;
				Obj.ObjectInfo.m_Exp = (uint)Info.Exp;
				Obj.ObjectInfo.m_MaxExp = (uint)Info.MaxExp;
                Obj.ObjectInfo.m_TotalExp = (ulong)Info.TotalExp;
				Obj.ObjectInfo.m_TransformId = Info.TransformId;
				Obj.ObjectInfo.m_TransformLev = Info.TransformLev;
				Obj.ObjectInfo.m_FieldId = Info.FieldId;
				Obj.ObjectInfo.m_MoveSpeed = Info.MoveSpeed;
				Obj.ObjectInfo.m_AttackSpeed = Info.AttackSpeed;
				Obj.ObjectInfo.m_Size = Info.Size;

				Obj.ObjectStatus.m_HP = Info.CurHp;
				Obj.ObjectStatus.m_MaxHP = Info.MaxHp;
				Obj.ObjectStatus.m_MP = Info.CurMp;
				Obj.ObjectStatus.m_MaxMP = Info.MaxMp;
				Obj.ObjectStatus.m_TP = Info.CurTp;
				Obj.ObjectStatus.m_MaxTP = Info.MaxTp;

				Obj.ObjectState.PVPState = (EOBJECT_PVPSTATE)Info.PvpState;
                Obj.ObjectState.SetState((EOBJECT_STATE)Info.State);
                Obj.ObjectState.IsHideHelmet = (Info.Options == (byte)PacketDataDef.EOPTIONS.EOPTIONS_HIDE_HELMET) ? true : false;
                // A nonzero TransformId marks the character as transformed.
                Obj.ObjectState.IsTransform = (Info.TransformId != 0) ? true : false;
				Obj.SetRestric(Info.Restrict);
				
				if (GuildInfo != null)
				{
					for (int i = 0; i < GuildInfo.Length; ++i)
					{
						Obj.ObjectIdentity.m_GuildId = GuildInfo[i].GuildIdx;
						Obj.ObjectIdentity.m_GuildName = GuildInfo[i].szGuildName;
					}
				}
                if (EquipItemInfo != null)
				{
					for (int i = 0; i < EquipItemInfo.Length; ++i)
					{
						SItemDEF? DefItemTmp = Global.DataMgr.GetItemDef(EquipItemInfo[i].ItemId);
						if (DefItemTmp != null)
						{
                            Global.ItemMgr.EquipItem(Obj, EquipItemInfo[i].Enhanced, DefItemTmp, true);
						}
					}	
				}
				if (InfluenceInfo != null)
				{
					for (int i = 0; i < InfluenceInfo.Length; ++i)
					{		
						Global.InfluenceMgr.ApplyInfluence (InfluenceInfo[i], Obj);
					}
				}

                // The model arrives asynchronously, so the wing is initialised with its load flag
                // false.
                CreateObjectModelAsync(EOBJECT_TYPE.OBJECT_CHARACTER, ModelData);
                if (WingInfo != null)
                {
                    Obj.CreateWing();
                    Obj.Wing.Init(WingInfo[0].Grade, WingInfo[0].Exp, (EWING_STATE)WingInfo[0].State, WingInfo[0].CostumeId, true, false);
                }
				// In an arena, the new character becomes the hero's target when the hero has none.
				if (Global.ArenaMgr.IsArena == true && Global.HERO.GetTarget() == null)
				{
					Global.HERO.SetTarget(Obj);
				}
                if (Global.PvpMgr.IsPvp == true)
                {
                    Global.MiniMap.AddUnit(EOBJECT_TYPE.OBJECT_CHARACTER, ModelData, Obj.ObjectIdentity.m_Idx);
                }

                return true;
			}
		}

        return false;
    }



    /// <summary>
    /// Makes sure a model pool for ModelId exists, then runs PoolComplete once it is ready. An
    /// empty pool is created and starts loading with the callback, a loading pool queues the
    /// callback, and a complete pool runs it immediately, before this method returns. Any other
    /// pool state leaves PoolComplete uncalled. A model id with no file name only logs.
    /// </summary>
    public void CheckDynamicPool(uint ModelId, int PreAlloc, int AllocBlock, bool HardLimit, int Limit, bool Cull, int CullAbove, float CullDelay, bool AsyncAssetLoad, System.Action PoolComplete)
    {
        string filename = Global.DataMgr.GetModelFileName(ModelId);
        if (string.IsNullOrEmpty(filename))
        {
            Debug.LogWarning("MoedelFileName == null or empty... ModelId: " + ModelId);
            return;
        }

        switch (Global.DynamicPoolMgr.GetPoolState(filename))
        {
            case EDYNAMIC_POOL_STATE.EmptyPool:
                Global.DynamicPoolMgr.AddPool(filename,
                    true,
                    EDYNAMIC_POOL_TYPE.ModelFile, (int)ModelId,
                    PreAlloc, AllocBlock, HardLimit, Limit,
                    Cull, CullAbove, CullDelay, 0);
                Global.DynamicPoolMgr.InitNullPrefabPool(0, (int)ModelId, AsyncAssetLoad, PoolComplete);
                break;
            case EDYNAMIC_POOL_STATE.LoadAsset:
                Global.DynamicPoolMgr.AddNullPrefabPoolEvent(0, (int)ModelId, PoolComplete);
                break;
            case EDYNAMIC_POOL_STATE.Complete:
                PoolComplete();
                break;
        }
    }

    /// <summary>
    /// Reserves the monster id, sizes its model pool by monster class and device memory, and builds
    /// the monster inside the pool callback. Returns true once the request is made, not when the
    /// monster exists; a missing definition returns false before anything is reserved.
    /// </summary>
    public bool Net_CreateMonster(PacketDataDef.MONSTER_INFO MonsterInfo, PacketDataDef.INFLUENCE_INFO[] InfluenceInfo)
    {

		System.Nullable<SMonsterDEF> Def = Global.DataMgr.GetMonsterDef (MonsterInfo.Race);
		if (Def == null)
		{
			Debug.LogError ("SMonsterDEF == null... Monster Id:" + MonsterInfo.Race.ToString ());
			return false;
		}

        // Reserving before the pool wait lets DeleteObject cancel the creation by removing the
        // key.
        AddAsyncObject(EOBJECT_TYPE.OBJECT_MONSTER, MonsterInfo.Id, Def.Value.ModelId);

        // These defaults stay for classes other than boss, elite and normal, and for an unlisted
        // memory level. Example: a normal monster on a Normal memory device passes PreAlloc 8,
        // AllocBlock 4 and CullAbove 12.
        int cosmicNeedObject = 8;
        int cosmicMaxObject = 15;
        int allocBlock = 4;
        switch ((EMONSTER_CLASS)Def.Value.Class)
        {
            case EMONSTER_CLASS.EMONSTER_CLASS_BOSS:
                cosmicNeedObject = 1;
                cosmicMaxObject = 1;
                allocBlock = 1;
                break;
            case EMONSTER_CLASS.EMONSTER_CLASS_ELITE:
                cosmicNeedObject = 1;
                cosmicMaxObject = 1;
                allocBlock = 1;
                break;
            case EMONSTER_CLASS.EMONSTER_CLASS_NORMAL:
                {
                    switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                    {
                        case EDEVICE_MEMORY_LEVEL.Low:
                            cosmicNeedObject = 8;
                            cosmicMaxObject = 8;
                            allocBlock = 4;
                            break;
                        case EDEVICE_MEMORY_LEVEL.Normal:
                            cosmicNeedObject = 8;
                            cosmicMaxObject = 12;
                            allocBlock = 4;
                            break;
                        case EDEVICE_MEMORY_LEVEL.High:
                            cosmicNeedObject = 8;
                            cosmicMaxObject = 15;
                            allocBlock = 4;
                            break;
                    }
                }
                break;
        }
        CheckDynamicPool(Def.Value.ModelId,
            cosmicNeedObject,
            allocBlock,         // allocation block of objects of this type
            false, 0,
            true, cosmicMaxObject,
            20.0f, false,

            () =>
        {
            CreateModelData ModelData;
            ModelData = new CreateModelData();
            ModelData.m_Id = MonsterInfo.Id;
            ModelData.m_Pos.Set(MonsterInfo.PosX, 0, MonsterInfo.PosY);
            ModelData.m_DestPos.Set(MonsterInfo.DestPosX, 0, MonsterInfo.DestPosY);
            ModelData.m_Dir.Set(MonsterInfo.DirX, 0, MonsterInfo.DirY);
            ModelData.m_Name = Global.DataMgr.GetNameText(Def.Value.NameId);
            ModelData.m_ModelPath = Global.DataMgr.GetModelFileName(Def.Value.ModelId);
            ModelData.m_ModelType = EMODEL_TYPE.MODEL_CHARACTER;
            ModelData.m_BaseObject = null;
            // Null when the id was removed while the pool loaded; then nothing more is built and
            // no minimap unit is added.
            CMonster Obj = CreateAsyncObject(EOBJECT_TYPE.OBJECT_MONSTER, ref ModelData) as CMonster;
            if (Obj != null)
            {
                Obj.m_MonsterDef = Def;
                Obj.ObjectInfo.m_Lev = MonsterInfo.Lev;
                Obj.ObjectInfo.m_Class = MonsterInfo.Class;
                Obj.ObjectInfo.m_FieldId = MonsterInfo.FieldId;
                Obj.ObjectInfo.m_MoveSpeed = MonsterInfo.MoveSpeed;
                Obj.ObjectInfo.m_AttackSpeed = MonsterInfo.AttackSpeed;
                Obj.ObjectInfo.m_Size = MonsterInfo.Size;

                Obj.ObjectStatus.m_HP = MonsterInfo.CurHp;
                Obj.ObjectStatus.m_MaxHP = MonsterInfo.MaxHp;

                Obj.ObjectState.SetState((EOBJECT_STATE)MonsterInfo.State);

                Obj.SetRestric(MonsterInfo.Restrict);

                if (InfluenceInfo != null)
                {
                    for (int i = 0; i < InfluenceInfo.Length; ++i)
                    {
                        Global.InfluenceMgr.ApplyInfluence(InfluenceInfo[i], Obj);
                    }
                }

                CreateObjectModelAsync(EOBJECT_TYPE.OBJECT_MONSTER, ModelData);
                Global.MiniMap.AddUnit(EOBJECT_TYPE.OBJECT_MONSTER, ModelData, 0);
            }
        });

        return true;
    }

    /// <summary>
    /// Same reserve-then-build flow as monsters, with a pool of one. An NPC that arrives in the die
    /// state is rejected before anything is reserved.
    /// </summary>
    public bool Net_CreateNpc(PacketDataDef.NPC_INFO Info)
    {
        if (Info.State == (byte)EOBJECT_STATE.EOBJECT_STATE_DIE)
        {
            Debug.LogWarning("CreateNpc... Info.State == EOBJECT_STATE.EOBJECT_STATE_DIE");
            return false;
        }

        var Def = Global.DataMgr.GetNpcDef(Info.Race);
        if (Def == null)
        {
            Debug.LogError("SNpcDEF == null... Npc Id:" + Info.Id.ToString());


            return false;
        }

        AddAsyncObject(EOBJECT_TYPE.OBJECT_NPC, Info.Id, 0);

        CheckDynamicPool(Def.Value.ModelId,
            1,  
            1,          
            false, 0,
            true, 1,
            120.0f, false,

        () =>
        {
            CreateModelData ModelData;
            ModelData = new CreateModelData();
            ModelData.m_Id = Info.Id;
            ModelData.m_Pos.Set(Info.PosX, 0, Info.PosY);
            ModelData.m_DestPos.Set(Info.DestPosX, 0, Info.DestPosY);
            ModelData.m_Dir.Set(Info.DirX, 0, Info.DirY);
            // The builder is shared with the pet path, so it is cleared before each name is
            // composed.
            m_StringBuilder.Clear();
            // The display name is the job name text and the NPC name text on two lines.
            m_StringBuilder.AppendFormat("{0}\n{1}", Global.DataMgr.GetNameText(Def.Value.JobNameId), Global.DataMgr.GetNameText(Def.Value.NameId));
            ModelData.m_Name = m_StringBuilder.ToString();
            ModelData.m_ModelPath = Global.DataMgr.GetModelFileName(Def.Value.ModelId);
            ModelData.m_ModelType = EMODEL_TYPE.MODEL_CHARACTER;
            ModelData.m_BaseObject = null;
            CNpc Obj = CreateAsyncObject(EOBJECT_TYPE.OBJECT_NPC, ref ModelData) as CNpc;
            if (Obj != null)
            {
                Obj.m_NpcDef = Def;
                Obj.ObjectInfo.m_Class = Info.Class;
                Obj.ObjectInfo.m_FieldId = Info.FieldId;
                Obj.ObjectInfo.m_MoveSpeed = Info.MoveSpeed;
                Obj.ObjectInfo.m_AttackSpeed = 1.0f;
                Obj.ObjectInfo.m_Race = Info.Race;
                Obj.ObjectState.SetState((EOBJECT_STATE)Info.State);

                CreateObjectModelAsync(EOBJECT_TYPE.OBJECT_NPC, ModelData);
                Global.MiniMap.AddUnit(EOBJECT_TYPE.OBJECT_NPC, ModelData, 0);
            }
        });
        return true;
    }

    /// <summary>
    /// Reserve-then-build flow for pets. callbackComplete runs at the end of the pool callback
    /// whether or not the pet was created. Returns false only when the pet definition is missing.
    /// </summary>
    public bool Net_CreatePet(PacketDataDef.PET_INFO Info, System.Action callbackComplete)
    {
        var Def = Global.DataMgr.GetPetDef(Info.Race);
        if (Def == null)
        {
            Debug.LogError("SPetDEF == null... Pet Id:" + Info.Id.ToString());
            return false;
        }

        AddAsyncObject(EOBJECT_TYPE.OBJECT_PET, Info.Id, 0);

        CheckDynamicPool(Def.Value.ModelId,
            1,  
            1,          
            false, 0,
            true, 4,
            20.0f, false,

        () =>
        {
            // The pet may have been deleted while its pool was loading. CreateAsyncObject fills
            // the null reservation that AddAsyncObject made.
            if (IsObject(EOBJECT_TYPE.OBJECT_PET, Info.Id))
            {
                CreateModelData ModelData;
                ModelData = new CreateModelData();
                ModelData.m_Id = Info.Id;
                ModelData.m_ModelType = EMODEL_TYPE.MODEL_PET;
                ModelData.m_ModelPath = Global.DataMgr.GetModelFileName(Def.Value.ModelId);
                ModelData.m_Pos.Set(Info.PosX, 0, Info.PosY);
                ModelData.m_DestPos.Set(Info.DestPosX, 0, Info.DestPosY);
                m_StringBuilder.Clear();
                // The packet's own name goes on the first line and the definition's name text on
                // the second.
                m_StringBuilder.AppendFormat("{0}\n{1}", Info.szName, Global.DataMgr.GetNameText(Def.Value.NameId));
                ModelData.m_Name = m_StringBuilder.ToString();
                ModelData.m_Dir.Set(Info.DirX, 0, Info.DirY);
                CPet Obj = CreateAsyncObject(EOBJECT_TYPE.OBJECT_PET, ref ModelData) as CPet;
                if (Obj != null)
                {
                    Obj.ObjectInfo.m_Class = Info.Class;
                    Obj.ObjectInfo.m_FieldId = Info.FieldId;
                    Obj.ObjectInfo.m_MoveSpeed = Info.MoveSpeed;
                    Obj.ObjectInfo.m_AttackSpeed = 1.0f;
                    Obj.ObjectInfo.m_Race = Info.Race;
                    Obj.ObjectState.SetState((EOBJECT_STATE)Info.State);

                    Obj.m_Def = Def;
                    // The pet gets its owner's id here. DeleteModelAll and ClearAndCheckErrorData
                    // later spare pets whose IsOwnerHero is true.
                    Obj.SetOwner(Info.OwnerId);

                    CreateObjectModelAsync(EOBJECT_TYPE.OBJECT_PET, ModelData);
                }
            }
            // Runs whether or not the pet still existed when the pool was ready.
            if (callbackComplete != null)
            {
                callbackComplete();
            }
        });

        return true;
    }
}
