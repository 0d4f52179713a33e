/*
 * Tracks whether one pooled instance is live. OnSpawn activates it, records the time and raises
 * Spawned. OnDespawn deactivates it, clears any despawn timer and raises Despawned. Each handler
 * returns early when the state already matches, so each event fires once per cycle.
 * DespawnAfterSeconds runs a coroutine that watches a deadline kept in fields, and when it expires
 * it goes through Global.DynamicPoolMgr rather than calling OnDespawn directly.
 */
using UnityEngine;
using System.Reflection;
using System.Collections;


public class DynamicPoolObject : MonoBehaviour
{
	public string PrefabName;
	public DPO_Event Spawned;
	public DPO_Event Despawned;
	public bool IsDynamic;


	private bool m_isSpawned;
	public bool IsSpawned
	{
		get { return m_isSpawned; }
		private set { m_isSpawned = value; }
	}

	private float m_timeLastSpawned = -1;
	public float TimeLastSpawned
	{
		get { return m_timeLastSpawned; }
		private set { m_timeLastSpawned = value; }
	}
	
	private float m_timeLastDespawned = -1;
	public float TimeLastDespawned
	{
		get { return m_timeLastDespawned; }
		private set { m_timeLastDespawned = value; }
	}
	
	private float Age
	{
		get
		{
			if (!IsSpawned)
			{
				return -1f;
			}
			
			return Time.time - TimeLastSpawned;
		}
	}

	private bool HasDespawnTimer;
	private float DespawnTimerInitialized = -1f;
	private float DespawnDelay = -1f;
	
	/// <summary>
	/// Share of the despawn delay that has passed. For example, a 2 s delay set at t=10 with a 0.02
	/// s frame stores 1.98 s and gives about 0.5 at t=10.99. It is 1 when no timer is set and -1
	/// when the object is not spawned.
	/// </summary>
	private float AgeAsScalar
	{
		get
		{
			if (!IsSpawned)
			{
				return -1f;
			}

			if (DespawnDelay <= 0f)
			{
				return 1f;
			}

			return (Time.time - DespawnTimerInitialized) / DespawnDelay;
		}
	}
	
	
	
	[Obfuscation(Exclude = true)]
	void Awake()
	{
		// Instances start hidden and are shown only by OnSpawn.
		if (this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
	}


	[Obfuscation(Exclude = true)]
	public void OnSpawn()
	{
		if(IsSpawned)
		{
			return;
		}
		
		IsSpawned = true;

		TimeLastSpawned = Time.time;
		
		gameObject.SetActive(true);

		
		if (Spawned != null)
		{
			Spawned();
		}
	}


	[Obfuscation(Exclude = true)]
	public void OnSpawnAsync()
	{
		if(IsSpawned)
		{
			return;
		}
		
		IsSpawned = true;

		TimeLastSpawned = Time.time;
		
		gameObject.SetActive(true);
		
		if (Spawned != null)
		{
			Spawned();
		}
	}


	[Obfuscation(Exclude = true)]
	public void OnDespawn()
	{
		if (!IsSpawned)
		{
			return;
		}
		IsSpawned = false;

		HasDespawnTimer = false;
		TimeLastDespawned = Time.time;
		DespawnTimerInitialized = -1f;
		DespawnDelay = -1f;
		
		// Ends a pending CRDespawnAfterSeconds so that it cannot despawn the object after a later
		// respawn.
		StopAllCoroutines();
		
		gameObject.SetActive(false);

		
		if (Despawned != null)
		{
			Despawned();
		}
		
	}

	public void Despawn()
	{
		Global.DynamicPoolMgr.Despawn(gameObject);
	}
	
	
	
	public void DespawnAfterSeconds(float delay)
	{
		if (!IsSpawned)
		{
			return;
		}
		
		DespawnTimerInitialized = Time.time;
		// Calling this again while a timer runs only moves the deadline, because the running
		// coroutine rereads these fields every frame.
		DespawnDelay = delay - Time.deltaTime;
		
		if (!HasDespawnTimer)
		{
			StartCoroutine(CRDespawnAfterSeconds(delay));
		}
	}
	
	
	
	private IEnumerator CRDespawnAfterSeconds(float delay)
	{
		HasDespawnTimer = true;
		
		while (Time.time < (DespawnTimerInitialized + DespawnDelay))
		{
			yield return null;
		}
		
		Despawn();
	}
	

}
