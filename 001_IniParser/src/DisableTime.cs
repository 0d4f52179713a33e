/*
 * On each enable, waits m_DisableTime seconds of scaled time and then deactivates its GameObject;
 * deactivation stops the coroutine, so every enable starts a fresh timer.
 */
using UnityEngine;
using System.Collections;

public class DisableTime : MonoBehaviour
{
	public float m_DisableTime;

	void OnEnable()
	{
		if(gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			StartCoroutine("Co_Update");
		}
	}

	IEnumerator Co_Update()
	{
		yield return new WaitForSeconds(m_DisableTime);
		if(gameObject.activeSelf)
			gameObject.SetActive(false);
	}
}
