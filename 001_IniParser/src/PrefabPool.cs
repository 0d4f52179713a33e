using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of copies of one prefab for PoolManager. Copies wait inactive under the manager (which outlives scene loads) and are
/// made in blocks when the pool runs dry; Poll trims a pool that has grown past CullAbove.
/// </summary>
[System.Serializable]
public class PrefabPool
{
	private Stack<GameObject> Pool;

	public PoolObject Prefab;

	public int PreAlloc = 8;
	public int AllocBlock = 1;
	public bool Cull;
	public int CullAbove = 8;
	public float CullDelay = 10;
	float TimeOfLastCull = float.MinValue;


	/// <summary>
	/// PrefabName is set before any copy is made, so every copy carries it.
	/// </summary>
	public void Awake()
	{
		Prefab.PrefabName = Prefab.gameObject.name;
		Pool = new Stack<GameObject>(PreAlloc);
		Allocate(PreAlloc);
	}


	private void Allocate(int count)
	{
		for (int i = 0; i < count; ++i)
		{
			GameObject go = Object.Instantiate(Prefab.gameObject) as GameObject;
			go.SetActive(false);
			go.transform.parent = Global.PoolMgr.transform;

			Pool.Push(go);
		}
	}


	public GameObject Spawn()
	{
		if (Pool.Count == 0)
		{
			Allocate(Mathf.Max(AllocBlock, 1));
		}

		GameObject go = Pool.Pop();
		go.SetActive(true);
		return go;
	}


	public void Despawn(GameObject go)
	{
		if (Pool.Contains(go))
		{
			return;
		}

		go.SetActive(false);
		go.transform.parent = Global.PoolMgr.transform;

		Pool.Push(go);
	}


	public void Poll()
	{
		if (Pool == null || !Cull || Pool.Count <= CullAbove)
		{
			return;
		}

		// Trims stored copies down to CullAbove at most once per CullDelay seconds.
		if (Time.time > TimeOfLastCull + CullDelay)
		{
			TimeOfLastCull = Time.time;

			while (Pool.Count > CullAbove)
			{
				Object.Destroy(Pool.Pop());
			}
		}
	}
}
