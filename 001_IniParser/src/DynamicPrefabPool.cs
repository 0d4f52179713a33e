/*
 * Keeps one prefab's idle instances on a stack. Awake clones PreAlloc of them. Pop and PopAsync
 * take from the stack and grow it when it is empty, and SpawnCount tracks how many are out. Spawn
 * and AsyncSpawn activate the instance through DynamicPoolObject.OnSpawn. Despawn deactivates an
 * instance and pushes it back. Poll is meant to run periodically: it balances loaded characters
 * for character model pools, asks the manager to remove the pool once it has been idle for
 * PoolReleaseTime, and culls surplus idle instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DynamicPrefabPool
{
	private Stack<GameObject> Pool;
	public bool isDestroyOnLoad = false;
	
	public string PrefabName;
	public int PoolType;
	public int FileID;
	public DynamicPoolObject Prefab;
	
	private int SpawnCount = 0;
	public int GetSpawnCount
	{
		get { return SpawnCount; }
	}

	public int PreAlloc = 8;
	public int AllocBlock = 1;
	public bool HardLimit;
	public int Limit = 8;
	public bool Cull;
	public int CullAbove = 8;
	public float CullDelay = 10;
	public float PoolReleaseTime = 0.0f;
	float TimeOfLastPoolReleaseTime = float.MinValue;
	float TimeOfLastCull = float.MinValue;
	
	public int PoolCnt
	{
		get { return Pool != null ? Pool.Count : 0; }
	}
	

	public void Awake(Transform parent)
	{
		Prefab.PrefabName = Prefab.gameObject.name;
		Pool = new Stack<GameObject>(PreAlloc);
		Allocate(PreAlloc, parent);
	}
	
	
	private void Allocate(int count, Transform parent = null)
	{
		// With a hard limit the stack never grows past Limit. For example, Limit 8 with 6 stacked
		// and 4 requested allocates only 2.
		if (HardLimit && (Pool.Count + count) > Limit)
		{
			count = Limit - Pool.Count;
		}
		
		for (int i = 0; i < count; ++i)
		{
			GameObject go = MonoBehaviour.Instantiate(Prefab.gameObject) as GameObject;
			
			if (parent != null)
			{
				go.transform.parent = parent;
			}
			if(!isDestroyOnLoad)
				Object.DontDestroyOnLoad(go);
			
			Pool.Push(go);
		}
	}

	public GameObject Pop()
	{
		if (HardLimit && SpawnCount >= Limit)
		{
			return null;
		}
		
		// A value of zero turns release off. Otherwise every pop refreshes the timestamp that Poll
		// compares against.
		if (PoolReleaseTime != 0.0f)
		{
			TimeOfLastPoolReleaseTime = Time.time;
		}
		
		if (Pool.Count > 0)
		{
			++SpawnCount;
			return Pool.Pop();
		}
		
		// Grows the stack by AllocBlock under the manager's transform, then retries.
		Allocate(AllocBlock, Global.DynamicPoolMgr.transform);
		return Pop();
	}
	
	
	public void Push(GameObject go)
	{
		if (HardLimit && Pool.Count >= Limit)
		{
			return;
		}
		
		SpawnCount = Mathf.Max(SpawnCount - 1, 0);
		
		Pool.Push(go);
	}
	
	
	public void Poll()
	{
		if (Pool == null)
		{
			return;
		}
		
		CheckDynamicModel();
		
		// If nothing has popped or called PreloadPoolTime for PoolReleaseTime seconds, the manager
		// is asked to drop this pool.
		if (PoolReleaseTime != 0.0f)
		{
			if (Time.time > TimeOfLastPoolReleaseTime + PoolReleaseTime)
			{
				Global.DynamicPoolMgr.RemovePool(PoolType, FileID);
			}
		}
		
		if (!Cull || Pool.Count <= CullAbove)
		{
			return;
		}

		// At most once per CullDelay seconds, idle instances are destroyed from the top of the
		// stack. Spawned instances are never touched.
		if (Time.time > TimeOfLastCull + CullDelay)
		{
			TimeOfLastCull = Time.time;
			
			for (int i = CullAbove; i <= Pool.Count; ++i)
			{
				Object.Destroy(Pool.Pop());
			}
		}
	}

	void CheckDynamicModel()
	{
		// Only character model pools take part. The timing state lives on Global.ObjectMgr, so
		// every such pool shares one throttle.
		if (FileID != (int)EOBJECT_TYPE.OBJECT_CHARACTER) return;
		if (PoolType != (int)EDYNAMIC_POOL_TYPE.ModelFile) return;
		
		int loadPCCnt = Global.ObjectMgr.GetLoadPCCnt();
		if (loadPCCnt > Global.GameMgr.m_Option.ScreenUserCNT)
		{
			if(Time.time > Global.ObjectMgr.TimeOfLastUnloadLoad + Global.ObjectMgr.TimeOfUnloadLoadChaDelay)
			{
				Global.ObjectMgr.TimeOfLastUnloadLoad = Time.time;
				
				bool isImmediate = false;
				
				// For example, 27 loaded against a limit of 20 gives 7 to unload, a 0.4 s delay
				// and a non-immediate unload. An excess under 5 uses 0.5 s and unloads
				// immediately.
				int unloadCount = loadPCCnt - Global.GameMgr.m_Option.ScreenUserCNT;
				
				if (unloadCount <= 0) return;

				if(unloadCount < 5)
				{
					Global.ObjectMgr.TimeOfUnloadLoadChaDelay = 0.5f;
					isImmediate = true;
				}
				else if(unloadCount >= 5 && unloadCount < 10)
				{
					Global.ObjectMgr.TimeOfUnloadLoadChaDelay = 0.4f;
				}
				else if(unloadCount >= 10)
				{
					Global.ObjectMgr.TimeOfUnloadLoadChaDelay = 0.3f;	
				}
				else
				{
					Global.ObjectMgr.TimeOfUnloadLoadChaDelay = 0.2f;
				}

				
				Global.ObjectMgr.CheckUnloadFromLoadCharacter(unloadCount, isImmediate);
			}
		}
		else
		{
			if(Global.ObjectMgr.GetUnloadPCCnt() == 0) return;
			if(Time.time > Global.ObjectMgr.TimeOfLastLoad + Global.ObjectMgr.TimeOfLoadChaDelay)
			{
				Global.ObjectMgr.TimeOfLastLoad = Time.time;
				
				// For example, a limit of 30 with 22 loaded gives 8, a 0.1 s delay, and not
				// immediate, since 8 is not above 30 × 0.3 = 9.
				int loadCount = Global.GameMgr.m_Option.ScreenUserCNT - Global.ObjectMgr.GetLoadPCCnt();
				
				if (loadCount == 0) return;

				if(loadCount < 10)
				{
					Global.ObjectMgr.TimeOfLoadChaDelay = 0.1f;
				}
				else if(loadCount >= 10 && loadCount < 20)
				{
					Global.ObjectMgr.TimeOfLoadChaDelay = 0.3f;
				}
				else if (loadCount >= 20)
				{
					Global.ObjectMgr.TimeOfLoadChaDelay = 0.5f;	
				}
				
				bool isImmediate = false;
				if(Global.GameMgr.m_Option.ScreenUserCNT * 0.3f < loadCount)
				{
					isImmediate = true;
				}
				
				Global.ObjectMgr.CheckLoadingFromUnloadCharacter(loadCount, isImmediate);
			}
		}
	}
	
	
	
	
	public GameObject Spawn()
	{
		GameObject go = Pop();

		if (go != null)
		{
			go.GetComponent<DynamicPoolObject>().OnSpawn();
		}
		
		return go;
	}

	public void PreloadPoolTime()
	{
		if (PoolReleaseTime != 0.0f)
		{
			TimeOfLastPoolReleaseTime = Time.time;
		}
	}

	
	public void AsyncSpawn(DynamicPoolManager.AsyncCallback callback)
	{
		GameObject go = PopAsync();

		if (go != null)
		{
			go.GetComponent<DynamicPoolObject>().OnSpawn();
		}

		// The callback runs before this returns and gets null when the hard limit is reached.
		callback(go);
	}

	
	public GameObject PopAsync()
	{
		if (HardLimit && SpawnCount >= Limit)
		{
			return null;
		}
		
		if (PoolReleaseTime != 0.0f)
		{
			TimeOfLastPoolReleaseTime = Time.time;
		}
		
		if (Pool.Count > 0)
		{
			++SpawnCount;
			return Pool.Pop();
		}
		
		Allocate(1, Global.DynamicPoolMgr.transform);
		return PopAsync();
	}
	
	
	public void Despawn(GameObject go)
	{
		DynamicPoolObject dpo = go.GetComponent<DynamicPoolObject>();

		// Ignores objects of another prefab, and objects already in the stack, so a double despawn
		// is not pushed twice.
		if (dpo == null || dpo.PrefabName != Prefab.PrefabName)
		{
			return;
		}
		
		if (Pool.Contains(go))
		{
			return;
		}
		
		dpo.OnDespawn();
		
		Push(go);
	}

	public void DestroyAll()
	{
		if (Pool == null)
		{
			return;
		}

		// Destroys only idle instances. Spawned ones stay in the scene.
		for (int i = Pool.Count; i > 0; --i)
		{
			Object.Destroy(Pool.Pop());
		}
	}
}
