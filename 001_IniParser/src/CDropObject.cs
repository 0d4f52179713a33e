/*
 * Throws the object from a start point to a destination snapped by SnapPointToCell along a gravity
 * arc, then, if a hero exists, pulls it toward the hero and runs the callback on arrival. Init
 * must run first to cache the transform and destination. Move computes the arc and restarts
 * Co_MoveUpdate. The coroutine's first phase plays the arc with a ground shadow; its second phase
 * waits briefly and then homes in on the hero.
 */
using System.Reflection;
using UnityEngine;
using System.Collections;

public class CDropObject : MonoBehaviour
{
	public float		m_Force;
	private float		m_Rate = 1.5f;
	public float		m_Delay = 0.0f;

	private Vector3		m_StartPos;
	private Vector3		m_DestPos;
	private Vector3		m_Movement;
	private float		m_MovementTime;
	private bool		m_bMove;
	private System.Action m_CallBack;

	private GameObject	m_ShadowPrefab;
	private Transform	m_Transform;

	[Obfuscation(Exclude = true)]
	private void OnTriggerEnter(Collider other)
	{
	}

	public void Init(Vector3 StartPos, Vector3 DestPos, System.Action CallBack)
	{
		// The collider stays off until EnableCollider turns it on.
		collider.enabled = false;
        m_Transform = gameObject.transform;
		m_StartPos = StartPos;
		m_DestPos = DestPos;
		Navigation.CPathFinder.SnapPointToCell(ref Global.NaviMap.m_NaviMesh, ref m_DestPos);
		m_CallBack = CallBack;
		SetShadow(false);
	}

	public void SetShadow(bool Active)
	{
		if (m_ShadowPrefab == null)
		{
			Object Res;

			Res = Global.ResMgr.Resources_Load(Global.ResMgr[(ushort)ERESOURCE_PATH.ERESOURCE_PATH_PREFABS] + "Shadow");
			if (Res == null)
			{
				Debug.LogError("Load...Shadow");
				return;
			}
			m_ShadowPrefab = Instantiate(Res) as GameObject;
			if (m_ShadowPrefab != null)
			{
				m_ShadowPrefab.transform.parent = m_Transform;
				m_ShadowPrefab.transform.localPosition = Vector3.zero;
				m_ShadowPrefab.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
				m_ShadowPrefab.transform.localScale = Vector3.one;
                m_ShadowPrefab.layer = gameObject.layer;
				if (m_ShadowPrefab.activeSelf != Active)
					m_ShadowPrefab.SetActive(Active);
            }
		}
		else
		{
			if (m_ShadowPrefab.activeSelf != Active)
				m_ShadowPrefab.SetActive(Active);
		}
	}

    public void EnableCollider(bool bEnable)
    {
        collider.enabled = bEnable;
    }

	public void Move(float Height)
	{
		StopCoroutine("Co_MoveUpdate");

		m_Transform.position = m_StartPos;

		m_bMove = false;
        // Reset on every call because the homing phase multiplies m_Rate by the hero's speed.
        m_Rate = 1.8f;

		float Height1;
		float AccelTime;
		float InitVel;
		float VecHeight;

		// The arc peaks Height1 above the start after 0.7 time units: gravity g = 2h/t² and launch
		// speed v = sqrt(2gh). Example: with Height 0, h is 4, g ≈ 16.3 and v ≈ 11.4.
		Height1 = 4.0f + Height;
		AccelTime = 0.7f;
		
		m_Force = 2.0f * Height1 / (AccelTime * AccelTime);

		VecHeight = m_DestPos.y - m_StartPos.y;
		InitVel = Mathf.Sqrt(2.0f * m_Force * Height1);

		// Later root of v·t − g·t²/2 = VecHeight, that is (v + sqrt(v² − 2g·VecHeight)) / g; at
		// equal heights this is 2v/g ≈ 1.4. A destination above the peak makes the root NaN.
		m_MovementTime = (2.0f * InitVel + Mathf.Sqrt(4.0f * (InitVel * InitVel - 2.0f * m_Force * VecHeight))) / (2.0f * m_Force);
		m_Movement.x = (m_DestPos.x - m_StartPos.x) / m_MovementTime;
		m_Movement.y = InitVel;
		m_Movement.z = (m_DestPos.z - m_StartPos.z) / m_MovementTime;

		SetShadow(true);
		StartCoroutine("Co_MoveUpdate");
    }

	private IEnumerator Co_MoveUpdate()
	{
		Vector3 Movement;
		float DeltaTime = 0.0f;

		while (true)
		{
			if (!m_bMove)
			{
				// Arc time runs m_Rate times faster than real time.
				DeltaTime += Time.smoothDeltaTime * m_Rate;
				if (DeltaTime < m_MovementTime)
				{
					Movement.x = m_StartPos.x + m_Movement.x * DeltaTime;
					Movement.y = m_StartPos.y + m_Movement.y * DeltaTime - 0.5f * m_Force * DeltaTime * DeltaTime;
					Movement.z = m_StartPos.z + m_Movement.z * DeltaTime;
					m_Transform.position = Movement;

					if (m_ShadowPrefab)
					{
						// The shadow stays at the start height and grows from 0.2 to 1.0 scale as
						// the arc progresses.
						Movement.y = m_StartPos.y;
						m_ShadowPrefab.transform.position = Movement;
						Movement.x = Movement.y = DeltaTime / m_MovementTime * 0.8f + 0.2f;
						Movement.z = 1;
						m_ShadowPrefab.transform.localScale = Movement;
					}
				}
				else
				{
					// A random head start of up to a fifth of m_Delay staggers when objects begin
					// homing.
					DeltaTime = Random.Range(0.0f, m_Delay * 0.2f);
	
					m_Transform.position = m_DestPos;
	
					if (Global.HERO != null)
					{
						m_bMove = true;
						
						// From here on, m_DestPos holds the object's current position during
						// homing.
						m_DestPos = transform.position;
						m_Rate = Global.HERO.Unit.GetMoveSpeed() * m_Rate;
					}
					else
					{
						// With no hero, the object stays where it landed and the callback runs at
						// once.
						if (m_CallBack != null)
                            m_CallBack();
		
						yield break;
					}
				}
			}
			else
			{
				DeltaTime += Time.deltaTime;
				
				if (DeltaTime > m_Delay)
				{
					if (Global.HERO != null)
					{
						SetShadow(false);
						// Steps at most m_Rate·smoothDeltaTime toward the hero; the arrival test
						// uses the distance measured before this step.
						float MoveDistance = m_Rate * Time.smoothDeltaTime;
						Movement = Global.HERO.Unit.transform.position - m_DestPos;
						float Distance = Movement.magnitude;
						if (Distance > MoveDistance)
						{
							Movement.Normalize();
							Movement *= MoveDistance;
						}
						m_Transform.position = m_DestPos += Movement;
		
						if (Distance < Global.HERO.ObjectRadius())
						{
							if (m_CallBack != null)
                                m_CallBack();
		
							yield break;
						}
					}
					else
					{
						if (m_CallBack != null)
                            m_CallBack();
		
						yield break;
					}
				}
			}
		
			yield return null;
  		}
	}
}
