using UnityEngine;

/// <summary>
/// Marks a copy made by a PrefabPool; PrefabName names the pool it goes back to.
/// </summary>
public class PoolObject : MonoBehaviour
{
	public string PrefabName;
}
