using UnityEngine;

/// <summary>
/// Removes its own game object after a set lifetime.
/// </summary>
public class Destroy : MonoBehaviour {
	
	//The object will be destroyed in 2 seconds
	public float lifetime = 2f;

	private void Awake(){
		// Destruction is scheduled lifetime seconds after Awake.
		Destroy(gameObject, lifetime);
	}

}
