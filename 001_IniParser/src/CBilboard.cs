/*
 * Each frame while m_BilbodFlag is set, copies the main camera's Euler angles onto the object,
 * adding a fixed offset and an accumulated spin.
 */
using System.Reflection;
using UnityEngine;

public class CBilboard : MonoBehaviour 
{
	public bool	m_BilbodFlag = false;					///<Bilbord사용을 위한 플래그 
	public Vector3 m_Rotationbilbod = Vector3.zero;		///<Bilbord의 Offset적용 Roation
	public Vector3	m_RotationAni = Vector3.zero;		///<Animate를 위한 Rotation
	private Vector3	m_RotationAni2 = Vector3.zero;
	
	private GameObject m_Camera = null;	///<Bilbord를 사용할 Camera
	
	[Obfuscation(Exclude = true)]
	public void Start()
	{
		if(m_Camera == null)
			m_Camera = Camera.main.gameObject;
	}
	
	[Obfuscation(Exclude = true)]
	public void Update()
	{
		if(m_BilbodFlag == true &&  m_Camera != null)
		{
			// Grows by m_RotationAni once per frame, not per second, and keeps its value while the
			// flag is off.
			m_RotationAni2 += m_RotationAni;
			transform.eulerAngles = m_Camera.transform.eulerAngles + m_Rotationbilbod + m_RotationAni2;
        }
	}
}
