/*
 * Registers itself once as Global.PoolMgr, and a later duplicate destroys its own object. It
 * indexes the inspector's PrefabPoolCollection by prefab name. Spawn and Despawn route objects by
 * their PoolObject.PrefabName, and objects without a matching pool are simply instantiated or
 * destroyed. A coroutine polls every pool in the list once per second.
 */
using UnityEngine;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;


public class PoolManager : MonoBehaviour
{
	private Dictionary<string, PrefabPool> Pools = new Dictionary<string, PrefabPool>();
	public List<PrefabPool> PrefabPoolCollection = null;

	
	[Obfuscation(Exclude = true)]
	void Awake()
	{
		if (Global.PoolMgr != null)
		{
			Destroy(gameObject);
		}
		else
		{
			Global.PoolMgr = this;
			InitializePrefabPools();
		}
		
		DontDestroyOnLoad(this);
		
		StartUpdate();
	}
	
	void InitializePrefabPools()
	{
		if (PrefabPoolCollection == null)
		{
			return;
		}
		
		for (int i = 0; i < PrefabPoolCollection.Count; ++i)
		{
			PrefabPool pool = PrefabPoolCollection[i];

			if (pool == null || pool.Prefab == null)
			{
				continue;
			}
			
			pool.Awake();
			
			// Dictionary.Add throws if two pools share a prefab name.
			Pools.Add(pool.Prefab.PrefabName, pool);
		}
	}
	
	
	
	public bool PoolExists(string name)
	{
		return Pools.ContainsKey(name);
	}
	
	
	public bool PoolExists(GameObject go)
	{
		PoolObject po = go.GetComponent<PoolObject>();

		if (po == null)
		{
			return false;
		}
		
		return Pools.ContainsKey(po.PrefabName);
	}
	

	public GameObject Spawn(string name)
	{
		PrefabPool pool;
		if (Pools.TryGetValue(name, out pool))
		{
			return pool.Spawn();
		}
		
		return null;
	}
	
	
	public GameObject Spawn(GameObject go)
	{
		PoolObject po = go.GetComponent<PoolObject>();
		
		if (po != null && PoolExists(po.PrefabName))
		{
			return Pools[po.PrefabName].Spawn();
		}
		
		return Instantiate(go) as GameObject;
	}
	
	
	public void Despawn(GameObject go)
	{
		if (go == null)
		{
			return;
		}

		PoolObject po = go.GetComponent<PoolObject>();

		if (po == null || !PoolExists(po.PrefabName))
		{
			Destroy(go);
		}
		else
		{
			Pools[po.PrefabName].Despawn(go);
		}
	}
	

	void StartUpdate()
	{
		// Restarts by name so that repeated calls do not stack polling loops.
		StopCoroutine("Co_Update");
		StartCoroutine("Co_Update");
	}
	

	IEnumerator Co_Update()
	{
		WaitForSeconds m_WaitForSeconds = new WaitForSeconds(1f);

		while (true)
		{
			yield return m_WaitForSeconds;

			// Iterates the serialized list, not the dictionary.
			for (int i = 0; i < PrefabPoolCollection.Count; ++i)
			{
				PrefabPoolCollection[i].Poll();
			}
		}
	}

}
