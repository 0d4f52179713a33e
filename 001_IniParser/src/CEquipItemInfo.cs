using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CEquipItemInfo
{
	/// <summary>
	/// Clone makes a shallow copy: Def is a nullable struct and is copied by value, while the
	/// PartsInfo reference (a class) is shared with the original, so changing fields through one
	/// object's PartsInfo shows through the other.
	/// </summary>
	public class CItemInfo : ICloneable
	{
		public byte Enhance;
		public SItemDEF? Def;
		public CEffect EnhanceEff;
		public CPartsInfo PartsInfo;
		public bool bBasePartsActive;
		#region ICloneable Members
		
		public object Clone( )
		{
			return new CItemInfo( ) { 
				Enhance = this.Enhance, 
				Def = this.Def, 
				EnhanceEff = this.EnhanceEff,
				PartsInfo = this.PartsInfo,
				bBasePartsActive = this.bBasePartsActive,
				};
		}
		
		#endregion
	}
	/// <summary>
	/// There are 32 slots, indexed by casting EITEM_EQUIP to int, and they start as null. A
	/// position whose int value falls outside 0..31 throws IndexOutOfRangeException here and in
	/// every method below.
	/// </summary>
	CItemInfo[] m_EquipmentItem = new CItemInfo[32];
	public CEquipItemInfo()
    {
	}
    /// <summary>
    /// Returns null for a slot that was never set or was cleared.
    /// </summary>
    public CItemInfo this[EITEM_EQUIP Pos]
    {
        get
        {
			return m_EquipmentItem[(int)Pos];
        }
    }
	/// <summary>
	/// Hands out the backing array itself rather than a copy, so a caller writing into it changes
	/// this object's slots directly.
	/// </summary>
	public CItemInfo[] ItemInfo
	{
		get
		{
			return m_EquipmentItem;
		}
	}
	public void SetItem(EITEM_EQUIP Pos,byte Enhance, SItemDEF? Def,bool bBasePartsActive)
	{
		// A null Def empties the slot. This drops the whole CItemInfo, including any EnhanceEff
		// and PartsInfo it held.
		if (Def == null)
		{
			m_EquipmentItem[(int)Pos] = null;
			return;
		}

		// An existing slot object is reused, so its EnhanceEff and PartsInfo survive. Only
		// Enhance, Def and bBasePartsActive are overwritten.
		if (m_EquipmentItem[(int)Pos] == null)
		{
			m_EquipmentItem[(int)Pos] = new CItemInfo();
		}
		m_EquipmentItem[(int)Pos].Enhance = Enhance;
		m_EquipmentItem[(int)Pos].Def = Def;
		m_EquipmentItem[(int)Pos].bBasePartsActive = bBasePartsActive;
	}
	public bool IsEquipment(EITEM_EQUIP Pos)
	{
		// A slot counts as equipped only when the object exists and its Def is set. Def is a
		// public field, so it can be nulled without going through SetItem.
		if(m_EquipmentItem[(int)Pos] == null)
		{
			return false;
		}
		if(m_EquipmentItem[(int)Pos].Def == null)
		{
		   return false;
		}
		return true;
	}
	public void ClearAll()
	{
		// Afterwards every slot is null; the null check only skips slots that are already empty.
		for(int i = 0; i < m_EquipmentItem.Length; i++)
		{
			if (m_EquipmentItem[i] != null)
			{
				m_EquipmentItem[i] = null;
			}
		}
	}
}
public class CPartsInfo
{
	/// <summary>
	/// m_Key is the dictionary key under which CObjectEquipment stored this entry, so it can be
	/// passed back to RemoveEquipment or GetPartsInfo.
	/// </summary>
	public ushort m_Key;
	public GameObject m_Go;
	public ECHAR_PARTS m_Parts;
	public bool m_bBasePartsActive;
	
	public CPartsInfo(ushort Key,GameObject OBJ,ECHAR_PARTS Parts,bool bBasePartsActive)
	{
		m_Key = Key;
		m_Go = OBJ;
		m_Parts = Parts;
		m_bBasePartsActive = bBasePartsActive;
	}
}
public class CObjectEquipment
{
	/// <summary>
	/// Next key to hand out. It starts at 1, and RemoveEquipment treats 0 as "nothing". It is a
	/// ushort, so after 65535 it wraps to 0, and Dictionary.Add throws if the wrapped key is still
	/// in use.
	/// </summary>
	public ushort m_Key = 1;
	private CBaseModelControl m_BaseModelControl;
	private Transform m_ModelTransform;
	
	/// <summary>
	/// Base parts are child objects of the model whose names equal the enum name. Equipment entries
	/// are keyed by m_Key.
	/// </summary>
	Dictionary<ECHAR_PARTS,GameObject> m_BaseParts = new Dictionary<ECHAR_PARTS, GameObject>();
	Dictionary<ushort,CPartsInfo> m_Equipment = new Dictionary<ushort, CPartsInfo>();
	public CObjectEquipment(CBaseModelControl BaseModelControl, Transform ModelTransform)
	{
		m_ModelTransform = ModelTransform;
		m_BaseModelControl = BaseModelControl;
	}
	/// <summary>
	/// Must run before any equip call, because AddEquipmentParts, AddEquipmentDummy and
	/// ProcessBonedObject index m_BaseParts directly and throw KeyNotFoundException for a part that
	/// was not collected. Parts missing from the model are skipped silently.
	/// </summary>
	public void Init()
	{
		m_BaseParts.Clear();

		AddParts(ECHAR_PARTS.body);
		AddParts(ECHAR_PARTS.face);
		AddParts(ECHAR_PARTS.foot);
		AddParts(ECHAR_PARTS.hair);
		AddParts(ECHAR_PARTS.hand);

		AddParts(ECHAR_PARTS.L_Weapon_Dummy);
		AddParts(ECHAR_PARTS.R_Weapon_Dummy);
		AddParts(ECHAR_PARTS.hair_Dummy);
		AddParts(ECHAR_PARTS.L_Shoulder_Dummy);
		AddParts(ECHAR_PARTS.R_Shoulder_Dummy);
		AddParts(ECHAR_PARTS.Back_Dummy);
		AddParts(ECHAR_PARTS.Tail_Dummy);
		AddParts(ECHAR_PARTS.foot_Dummy);
	}
	public void Clear()
	{
		// Destroys every attached object and then reactivates all base parts, whether or not a
		// part was hidden. m_Key is not reset.
		var enumerator = m_Equipment.GetEnumerator();
		while(enumerator.MoveNext())
		{
			var Go = enumerator.Current.Value.m_Go;
			if(Go != null)
			{
				GameObject.Destroy(Go);
			}
		}
		m_Equipment.Clear();
		var enumeratorParts = m_BaseParts.GetEnumerator();
		while(enumeratorParts.MoveNext())
		{
			enumeratorParts.Current.Value.SetActive(true);
		}
    }
	public void AddParts(ECHAR_PARTS Parts)
    {
		if (m_BaseParts.ContainsKey(Parts))
		{
			UnityEngine.Debug.Log("AddParts... m_BaseParts.ContainsKey(Parts) == true");
			return;
		}

		// The search includes the model transform itself and walks depth-first, so the first
		// transform with a matching name wins.
		Transform PartsTS = FindGameObjectByName(Parts.ToString(), m_ModelTransform);
		if (PartsTS != null && PartsTS.gameObject != null)
		{
			m_BaseParts.Add(Parts, PartsTS.gameObject);
		}
	}
	/// <summary>
	/// 부위에 보여줄오브젝트를 장착
	/// </summary>
	/// <param name="ItemGO">assetbundle에서 생성한 파츠들</param>
	public CPartsInfo AddEquipment(ECHAR_PARTS Parts, GameObject ItemGO, 
		bool bBasePartsActive,
		bool bVisible)
	{
		if (Parts == ECHAR_PARTS.NONE)
		{
			UnityEngine.Debug.Log("AddEquipment... Parts==ECHAR_PARTS.NONE");
			return null;
		}
		if (ItemGO == null)
		{
			UnityEngine.Debug.Log("AddEquipment... ItemGO = null");
			return null;
		}
		
		CPartsInfo Part = null;
		// The branch relies on enum order. Values declared before L_Weapon_Dummy are skinned parts
		// merged onto the skeleton; the rest are dummies parented next to an anchor transform.
		if (Parts < ECHAR_PARTS.L_Weapon_Dummy)
        {
			Part = AddEquipmentParts(Parts, ItemGO, bBasePartsActive, bVisible);
        }
		else
        {
			Part = AddEquipmentDummy(Parts, ItemGO, bVisible);
		}
		return Part;
	}
	private CPartsInfo AddEquipmentParts(ECHAR_PARTS Parts, GameObject ItemGO,
	bool bBasePartsActive, bool bVisible)
	{
		if (ItemGO == null)
		{
			UnityEngine.Debug.Log("AddEquipment... ItemGO = null");
			return null;
		}
		// ItemGO is only a source. It is hidden at once and destroyed once its mesh has been
		// copied, or when the named child is missing.
		ItemGO.SetActive(false);
		var ItemPartsTS = ItemGO.transform.FindChild(Parts.ToString());
		if (ItemPartsTS == null)
		{
			GameObject.Destroy(ItemGO);
			string message = "ItemPartsTS == null Parts:" + Parts.ToString();
			UnityEngine.Debug.LogWarning(message);
			return null;
		}
		var ItemSMR = ItemPartsTS.gameObject.GetComponent<SkinnedMeshRenderer>();
		if (ItemSMR == null)
		{
			return null;
		}
		// The base mesh of the slot is hidden unless the item asks to show both. An item such as a
		// glove set with bBasePartsActive false hides the base "hand" object.
		if (bBasePartsActive == false)
		{
			m_BaseParts[Parts].SetActive(false);
		}
		else
        {
			m_BaseParts[Parts].SetActive(true);
        }
		// Builds a new renderer under the model that uses the item's mesh but the character's own
		// bones, so the item follows the character's animation.
		var NewSMR = ProcessBonedObject(Parts, ItemSMR, true);
		// Copies the model's layer so the same cameras and culling masks render the part.
		NewSMR.gameObject.layer = m_ModelTransform.gameObject.layer;
		m_Equipment.Add(m_Key, new CPartsInfo(m_Key,
			NewSMR.gameObject,
			Parts,
			bBasePartsActive)
			);
		GameObject.Destroy(ItemGO);

		if (bVisible == false)
		{
			NewSMR.gameObject.SetActive(false);
		}
		// Post-increment looks up the entry just added and then advances the key, so the returned
		// CPartsInfo.m_Key is the key to remove it with later.
		return m_Equipment[m_Key++];
	}

	private CPartsInfo AddEquipmentDummy(ECHAR_PARTS Parts, GameObject ItemGO, bool bVisible)
	{
		if (ItemGO == null)
        {
			return null;
        }

		//더미파츠 자동 스케일링 - 캐릭터 영웅 사이즈에 맞게 
		Transform ItemTrans = ItemGO.transform;
		// Rescales the item by the anchor's world x-scale relative to the model's default x-scale.
		// Example: item localScale (1,1,1), anchor lossyScale.x 2, DefultlocalScale.x 1 gives
		// (2,2,2).
		Vector3 FBScale = ItemTrans.localScale * (m_BaseParts[Parts].transform.lossyScale.x / m_BaseModelControl.DefultlocalScale.x);
		ItemTrans.localScale = FBScale;

		//붙여질곳에 붙여진다.
		ItemGO.transform.parent = m_BaseParts[Parts].transform.parent;

		// The item becomes a sibling of the anchor. The localPosition assignment that follows sets
		// the final placement relative to that shared parent, and the anchor's local rotation is
		// copied too.
		ItemGO.transform.position = m_BaseParts[Parts].transform.position;
		ItemGO.transform.localPosition = m_BaseParts[Parts].transform.localPosition;
		ItemGO.transform.localRotation = m_BaseParts[Parts].transform.localRotation;
		
		ItemGO.layer = m_ModelTransform.gameObject.layer;
		// Layers are not inherited by children, so the model's layer is applied down the whole
		// item hierarchy.
		GlobalUtill.SetChildLayer(ItemGO.transform, m_ModelTransform.gameObject.layer);

		if (bVisible == false)
		{
			ItemGO.SetActive(false);
		}
		// Dummies are always recorded with bBasePartsActive true, and the anchor object is never
		// hidden.
		m_Equipment.Add(m_Key, new CPartsInfo(m_Key,
			ItemGO,
			Parts,
			true));
		
		return m_Equipment[m_Key++];
	}
	/// <summary>
	/// 부위를 해제 기본파츠의 렌더링을 켠다.
	/// </summary>
	public void RemoveEquipment(ushort PartsIdx)
    {
		// Key 0 is never issued, so it is ignored without a warning.
		if (PartsIdx == 0)
		{
			return;
		}
		if (m_Equipment.ContainsKey(PartsIdx) == false)
		{
			string a = "ParsIdx:" + PartsIdx.ToString();
			UnityEngine.Debug.LogWarning(a);
			return;
		}
		var Go = m_Equipment[PartsIdx].m_Go;
		// A destroyed GameObject compares equal to null in Unity. An entry whose object is already
		// gone is therefore kept, and its base part is not reactivated.
		if (Go != null)
        {
			GameObject.Destroy(Go);
			m_BaseParts[m_Equipment[PartsIdx].m_Parts].SetActive(true);
			m_Equipment.Remove(PartsIdx);
		}
        
    }
	public void RemoveEquipmentAll()
	{
		var enumerator = m_Equipment.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var Go = enumerator.Current.Value.m_Go;
			if (Go != null)
			{
				GameObject.Destroy(Go);
				m_BaseParts[enumerator.Current.Value.m_Parts].SetActive(true);
			}
		}
		// The dictionary is cleared only after the loop, because removing entries while
		// enumerating would invalidate the enumerator.
		m_Equipment.Clear();
	}
	/// <summary>
	/// 생성한 장비파츠 
	/// </summary>
	private SkinnedMeshRenderer ProcessBonedObject(ECHAR_PARTS Parts, SkinnedMeshRenderer ItemSMR, bool bClone)
	{
		// With bClone true, a fresh GameObject holding a new renderer is created under the model
		// root. With bClone false, the base part's own renderer is overwritten in place, as
		// SetBaseParts needs.
		if (bClone == true)
        {
			GameObject NewSMRGO = null;
			if (bClone == true)
			{
				NewSMRGO = new GameObject(ItemSMR.gameObject.name + "(Clone)");
			}
			else
			{
				NewSMRGO = new GameObject(ItemSMR.gameObject.name);
			}
			NewSMRGO.transform.parent = m_ModelTransform;

			SkinnedMeshRenderer NewSMR = (NewSMRGO.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer);
			if (NewSMR != null)
			{
				Transform[] Bones = new Transform[ItemSMR.bones.Length];
				for (int i = 0; i < ItemSMR.bones.Length; i++)
				{
					// Each item bone is matched by name against the model's skeleton. A bone name
					// absent from the model leaves a null entry in the bone array.
					Bones[i] = FindGameObjectByName(ItemSMR.bones[i].name, m_ModelTransform);
				}

				var BaseSMR = m_BaseParts[Parts].GetComponent<SkinnedMeshRenderer>();
				if (BaseSMR != null)
				{
					NewSMR.rootBone = BaseSMR.rootBone;
					// The item's useLightProbes is assigned after the base part's, so the item's
					// setting wins.
					NewSMR.useLightProbes = BaseSMR.useLightProbes;
				}

				NewSMR.bones = Bones;
				NewSMR.sharedMesh = ItemSMR.sharedMesh;
				NewSMR.sharedMaterials = ItemSMR.sharedMaterials;
				NewSMR.useLightProbes = ItemSMR.useLightProbes;
			}
			return NewSMR;
		}

		//기본파츠 스킨매쉬랜더러
		var DSMR = m_BaseParts[Parts].GetComponent<SkinnedMeshRenderer>();
		if (DSMR != null)
		{
			Transform[] Bones = new Transform[ItemSMR.bones.Length];
			for (int i = 0; i < ItemSMR.bones.Length; i++)
			{
				Bones[i] = FindGameObjectByName(ItemSMR.bones[i].name, m_ModelTransform);
			}

			DSMR.bones = Bones;
			DSMR.sharedMesh = ItemSMR.sharedMesh;
			DSMR.sharedMaterials = ItemSMR.sharedMaterials;
			DSMR.useLightProbes = ItemSMR.useLightProbes;
		}
		// Returns null when the base part has no SkinnedMeshRenderer, and the item mesh is then
		// not applied.
		return DSMR;
	}
	private static Transform FindGameObjectByName(string BoneName, Transform ObjectTS)
	{
		//스켈렙토 도 TF 이고 본이다.
		if (ObjectTS.name == BoneName)
		{
			// Checks the node before its children (pre-order), so a match on the root returns
			// immediately. The result is null when no transform in the subtree has the name.
			return ObjectTS;
		}
		IEnumerator SkeletonTFEnumerator = ObjectTS.GetEnumerator();
		while (SkeletonTFEnumerator.MoveNext())
		{
			Transform ChildTF = SkeletonTFEnumerator.Current as Transform;
			Transform GO = FindGameObjectByName(BoneName, ChildTF);
			if (GO != null)
			{
				return GO;
			}
		}
		return null;
	}
	public void SetBaseParts(ECHAR_PARTS Parts, GameObject ItemGO)
	{
		if (ItemGO == null)
		{
			UnityEngine.Debug.LogWarning("ItemGO == nulll");
			return;
		}
		// The source object is deactivated but not destroyed here. The base part keeps using its
		// shared mesh and materials, and the caller owns the source.
		ItemGO.SetActive(false);
		var ItemPartsTS = ItemGO.transform.FindChild(Parts.ToString());
		if (ItemPartsTS == null)
		{
			UnityEngine.Debug.LogWarning(string.Format("Parts:{0} ObjectName:{1}",
				Parts.ToString(), ItemGO.name));
			return;
		}
		var ItemSMR = ItemPartsTS.gameObject.GetComponent<SkinnedMeshRenderer>();
		if (ItemSMR == null)
		{
			UnityEngine.Debug.LogWarning("SMR == null");
			return;
		}

		ProcessBonedObject(Parts, ItemSMR, false);
	}
	public CPartsInfo GetPartsInfo(ushort PartsIdx)
	{
		// Unknown keys, including 0, return null.
		if (m_Equipment.ContainsKey(PartsIdx) == false)
		{
			return null;
		}
		return m_Equipment[PartsIdx];
	}
	public GameObject GetPartObject(ushort PartsIdx)
    {
		if (m_Equipment.ContainsKey(PartsIdx) == false)
		{
			return null;
		}
		return m_Equipment[PartsIdx].m_Go;
	}
    #region 기본파츠
    public void SetBasePartsActive(ECHAR_PARTS Parts, bool bActive)
	{
		// Parts not collected by Init are ignored.
		if (m_BaseParts.ContainsKey(Parts) == false)
		{
			return;
		}
		m_BaseParts[Parts].SetActive(bActive);
	}
	public GameObject GetBaseParts(ECHAR_PARTS Parts)
	{
		if (m_BaseParts.ContainsKey(Parts) == false)
		{
			return null;
		}
		return m_BaseParts[Parts];
	}
    #endregion
    public void SetVisibleAllParts(bool bVisible)
	{
		// Acts only on equipped objects. Base parts keep their own active state.
		var Enumerator = m_Equipment.GetEnumerator();
		while (Enumerator.MoveNext())
		{
			Enumerator.Current.Value.m_Go.SetActive(bVisible);
		}
	}
}
public struct PCRect
{
	public float L;
	public float R;
	public float T;
	public float B;
	
	/// <summary>
	/// Builds a box around the hero's position for the current camera view. The name minZ holds the
	/// upper z bound and maxZ the lower one, which matches the test below. Example: view 0 with the
	/// hero at the origin accepts x in -17..17 and z in -5..24.
	/// </summary>
	public bool ContainsFromLoadArea(float x, float z)
	{
		Vector3 CHeroPos;
		if (Global.HERO == null || Global.HERO.Unit == null)
        {
			CHeroPos = Vector3.zero;
		}
		else
		{
			CHeroPos = Global.HERO.Unit.GetMoveWorldPos();
		}
		float minX = 0;
		float maxX = 0;
		float minZ = 0;
		float maxZ = 0;

		// For an index outside 0..2, all bounds stay 0 and only the point (hero x, hero z) passes.
		// Without a hero, that point is the origin.
		switch (Global.GameMgr.m_Option.CameraViewIndex)
		{
			case 0:
				minX = CHeroPos.x - 17;
				maxX = CHeroPos.x + 17;
				minZ = CHeroPos.z + 24;
				maxZ = CHeroPos.z - 5;
				break;
			case 1:
				minX = CHeroPos.x - 13;
				maxX = CHeroPos.x + 13;
				minZ = CHeroPos.z + 20;
				maxZ = CHeroPos.z - 9;
				break;
			case 2:
				minX = CHeroPos.x - 13;
				maxX = CHeroPos.x + 13;
				minZ = CHeroPos.z + 20;
				maxZ = CHeroPos.z - 9;
				break;
			default:
				UnityEngine.Debug.LogWarning("Out of Range cviewidx");
				break;
		}						   
		
		

		if (minX <= x && x <= maxX && maxZ <= z && z <= minZ)
		{
			return true;
		}
			
		return false;
	}
	public bool ContainsFromSkill(float x, float z)
	{
		Vector3 CHeroPos;
		if (Global.HERO == null || Global.HERO.Unit == null)
		{
			CHeroPos = Vector3.zero;
		}
		else
		{
			CHeroPos = Global.HERO.Unit.GetMoveWorldPos();
		}
		float minX = 0;
		float maxX = 0;
		float minZ = 0;
		float maxZ = 0;

		// Same test with wider bounds. Example: view 2 with the hero at x 10, z 10 accepts x in
		// -10..30 and z in 1..45.
		switch (Global.GameMgr.m_Option.CameraViewIndex)
		{
			case 0:
				minX = CHeroPos.x - 20;
				maxX = CHeroPos.x + 20;
				minZ = CHeroPos.z + 27;
				maxZ = CHeroPos.z - 16;
				break;
			case 1:
				minX = CHeroPos.x - 16;
				maxX = CHeroPos.x + 16;
				minZ = CHeroPos.z + 27;
				maxZ = CHeroPos.z - 16;
				break;
			case 2:
				minX = CHeroPos.x - 20; 
				maxX = CHeroPos.x + 20; 
				minZ = CHeroPos.z + 35; 
				maxZ = CHeroPos.z - 9;
				break;
			default:
				UnityEngine.Debug.LogWarning("Out of Range c view index"); 
				break;
		}

		if (minX <= x && x <= maxX && maxZ <= z && z <= minZ)
		{
			return true;
		}

		return false;
	}
	public bool ContainsFromUnit(float x,float z)
	{
		Vector3 CHeroPos;
		if (Global.HERO == null)
		{
			CHeroPos = Vector3.zero;
		}
		else
		{
			// Here a hero without a Unit makes every point count as inside. When there is no hero
			// at all, the box is centred on the origin instead.
			if (Global.HERO.Unit == null)
				return true;
			CHeroPos =  Global.HERO.Unit.GetMoveWorldPos();
		}
		float minX = 0;
		float maxX = 0;
		float minZ = 0;
		float maxZ = 0;

		switch (Global.GameMgr.m_Option.CameraViewIndex)
		{
			// Views 0 and 1 share a 70 by 70 square. View 2 reaches 10 units further toward +z.
			case 0:
			case 1:
				minX = CHeroPos.x - 35;
				maxX = CHeroPos.x + 35;
				minZ = CHeroPos.z + 35;
				maxZ = CHeroPos.z - 35;
				break;
			case 2:
				minX = CHeroPos.x - 35;
				maxX = CHeroPos.x + 35;
				minZ = CHeroPos.z + 45;
				maxZ = CHeroPos.z - 35;
				break;
			default:
				UnityEngine.Debug.LogWarning("Out of Range cc view idx");
				break;
		}						   

		if (minX <= x && x <= maxX && maxZ <= z && z <= minZ)
		{
			return true;
		}
		return false;
	}
}
