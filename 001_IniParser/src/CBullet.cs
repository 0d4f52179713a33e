/*
 * Moves a Rigidbody projectile toward a target in one of several flight modes, then ends it by
 * callback or hit effect and hands it back. Init or InitMeteo stores the target and mode and must
 * run before Fire, which uses the transform they cache; FireParabola sets itself up. Every firing
 * path starts Co_Update, which steers or checks distance once per frame and calls EndBullet.
 * EndBullet finishes through End, either at once or after m_DelayDestroy seconds.
 */
using System.Reflection;
using UnityEngine;
using System.Collections;

public class CBullet : MonoBehaviour
{
	private enum ETARGET_TYPE
	{
		Missile = 0,
		Straight,
		Parabola,
		Meteo,
		MeteoTrigger,
	};

	private ETARGET_TYPE				m_Type;
	private float						m_Force;

	private GameObject					m_Target;
	/// <summary>
	/// Y used in place of the target's height when aiming unless m_MovePosFixY is set, and always
	/// used as the hit effect's height.
	/// </summary>
	private float						m_TargetCenterHeight;
	
	private Vector3						m_EndPos;
	private bool						m_MovePosFixY;
	private bool						m_FollowTarget;
	/// <summary>
	/// True when the target was more than 2 units away at Fire; only then does a following Straight
	/// bullet re-aim every frame.
	/// </summary>
	private bool						m_longRange;

	private EndCallbackBullet			m_EndCallBack;

	private Transform					m_Transform;
	/// <summary>
	/// Smallest squared distance recorded so far; it starts at float.MaxValue so the first checks
	/// never count as moving away.
	/// </summary>
	private float						m_OldSqrMagnitude;
	/// <summary>
	/// Set in Awake from whether a DynamicPoolObject is present; it decides between despawning to
	/// the pool and Destroy.
	/// </summary>
	private bool						m_DynamicPoolObject;
	private Vector3						m_OriginalSize;
	private uint						m_TargetHitEffectId;
	private bool						m_SqrMagnitudePass;

	private Rigidbody					m_Rigidbody;
	private BoxCollider					m_BoxCollider;

	public float						m_DelayDestroy = 0.0f;
	public GameObject[]					m_DelayDisable;
	public ParticleSystem[]				m_DelayPS;

	[Obfuscation(Exclude = true)]
	private void Awake()
	{
		if (GetComponent<DynamicPoolObject>() != null)
			m_DynamicPoolObject = true;
		else
			m_DynamicPoolObject = false;

		m_OriginalSize = transform.localScale;
		m_Rigidbody = rigidbody;
		if (m_Rigidbody == null)
			Debug.LogError("Rigidbody == null");
		m_BoxCollider = collider as BoxCollider;
		if (m_BoxCollider == null)
			Debug.LogError("BoxCollider == null");
	}

	[Obfuscation(Exclude = true)]
	private void OnTriggerEnter(Collider other)
	{
		// Touching the target ends without cancel, so the end callback runs instead of the hit
		// effect.
		if (other.gameObject == m_Target)
			EndBullet();
	}
	
	public void Init(bool Missile, bool FollowTarget, Vector3 EndPos, float TargetHeightCenter, GameObject Target, bool MovePosFixY, float Force, uint TargetHitEffectId)
	{
		if (Missile)
			m_Type = ETARGET_TYPE.Missile;
		else
			m_Type = ETARGET_TYPE.Straight;

		m_FollowTarget = FollowTarget;
		m_EndPos = EndPos;
		m_Target = Target;
		m_Force = Force;
		m_TargetCenterHeight = TargetHeightCenter;
		m_TargetHitEffectId = TargetHitEffectId;
		if( m_BoxCollider != null)
		{
			m_BoxCollider.isTrigger = true;
			m_BoxCollider.enabled = true;
		}
		m_MovePosFixY = MovePosFixY;
		m_Transform = transform;
		// Resets the distance tracking so a reused pooled bullet does not inherit the previous
		// flight's minimum.
		m_OldSqrMagnitude = float.MaxValue;
		m_SqrMagnitudePass = true;
	}

	public void InitMeteo(bool Trigger, bool FollowTarget, Vector3 EndPos, GameObject Target, float Force)
	{
		if (Trigger)
		{
			m_Type = ETARGET_TYPE.MeteoTrigger;
			if (m_BoxCollider != null)
				m_BoxCollider.enabled = true;
		}
		else
		{
			m_Type = ETARGET_TYPE.Meteo;
			// With its collider off, a non-trigger meteor ends only by height or by the target
			// checks in Co_Update.
			if (m_BoxCollider != null)
				m_BoxCollider.enabled = false;
		}

		m_FollowTarget = FollowTarget;
		m_EndPos = EndPos;
		m_Target = Target;
		m_Force = Force;
		m_TargetHitEffectId = 0;					// not used
		m_MovePosFixY = false;
		m_Transform = transform;
		m_OldSqrMagnitude = float.MaxValue;
		m_SqrMagnitudePass = true;
	}

	public void Fire(Vector3 StartDirPos, Vector3 StartPos, EndCallbackBullet callback)
	{
		if (m_BoxCollider != null && !m_BoxCollider.isTrigger)
			m_BoxCollider.isTrigger = true;

		m_EndCallBack = callback;
		Vector3 Dir = new Vector3();

		m_Transform.position = StartPos;
		// Aim is taken from StartDirPos, not StartPos, so the direction can be measured from a
		// point other than the spawn point.
		switch (m_Type)
		{
			case ETARGET_TYPE.Missile:
			case ETARGET_TYPE.Straight:

				Dir = m_Target.transform.position - StartDirPos;

                float DirsqrMagnitude = Dir.sqrMagnitude;

                // Example: a target 1.5 units away gives sqrMagnitude 2.25, which is within 4, so
                // the bullet is short range and keeps its launch heading.
                if ( DirsqrMagnitude >= 0.0f && DirsqrMagnitude <= 4.0f)
                {
                    m_longRange = false;
                }
                else
					m_longRange = true;

				if (Dir != Vector3.zero)
					m_Transform.rotation = Quaternion.LookRotation(Vector3.Normalize(Dir));

				m_Rigidbody.velocity = m_Transform.forward * m_Force;
				StartCoroutine("Co_Update");
				break;
			case ETARGET_TYPE.Meteo:
			case ETARGET_TYPE.MeteoTrigger:
				Dir = Vector3.down;
				m_Transform.rotation = Quaternion.LookRotation(Vector3.Normalize(Dir));
				m_Rigidbody.velocity = m_Transform.forward * m_Force;
				StartCoroutine("Co_Update");
				break;
			// Only Parabola, which is set by FireParabola, falls here; the bullet is returned at
			// once and an error is logged.
			default:
				if (m_DynamicPoolObject)
				{
					if (Global.DynamicPoolMgr.transform != m_Transform.parent)
						m_Transform.parent = Global.DynamicPoolMgr.transform;
					if (m_Transform.localScale != m_OriginalSize)
						m_Transform.localScale = m_OriginalSize;

					Global.DynamicPoolMgr.Despawn(gameObject);
				}
				else
					Destroy(gameObject);
				Debug.LogError("Out of Range... ETARGET_TYPE: " + m_Type);
				break;
		}
	}

	//Parabola CallPath Only
	public void FireParabola(Vector3 StartPos, GameObject Target, float StartAngle)
	{
		if (m_BoxCollider != null && !m_BoxCollider.isTrigger)
			m_BoxCollider.isTrigger = true;

		m_Transform = transform;
		m_Type = ETARGET_TYPE.Parabola;
		m_Target = Target;

		// Target must be non-null. The start height is replaced by the bullet's current height,
		// and toward is flattened to give the horizontal distance H.
		Vector3 targetPos = m_Target.transform.position;
		StartPos.y = m_Transform.position.y;
		m_Transform.position = StartPos;
		Vector3 toward = targetPos - StartPos;
		float y = toward.y;
		toward.y = 0f;

		float H = toward.magnitude;
		float angle = StartAngle * Mathf.Deg2Rad;

		// Raising toward by H·tan(angle) tilts the launch direction up by StartAngle.
		toward.y = H * Mathf.Tan(angle);

		// Adjusts the range for the height difference y before solving for speed.
		H += y / Mathf.Tan(angle);

		// Range formula v0 = sqrt(H·g / sin 2θ); StartAngle must lie strictly between 0 and 90
		// degrees to keep the divisions finite. Example: 45°, a target 10 units away at the same
		// height and g 9.81 give v0 ≈ 9.9.
		float v0 = Mathf.Sqrt( (H * Physics.gravity.magnitude) / Mathf.Sin(2.0f * angle) );

		m_Rigidbody.useGravity = true;
		m_Rigidbody.velocity = v0 * toward.normalized;
		StartCoroutine("Co_Update");
		return;
	}

	private IEnumerator Co_Update()
	{
		while (true)
		{
			switch (m_Type)
			{
				// Turns the body at most 20 degrees per frame toward the target, using
				// m_TargetCenterHeight as its Y unless m_MovePosFixY is set.
				case ETARGET_TYPE.Missile:
					{
						if (m_Target != null)
						{
							Vector3 pos = m_Target.transform.position;
							if (!m_MovePosFixY)
								pos.y = m_TargetCenterHeight;
							Quaternion targetRotaion = Quaternion.LookRotation(pos - m_Transform.position);
							m_Rigidbody.MoveRotation(Quaternion.RotateTowards(m_Transform.rotation, targetRotaion, 20.0f));
						}
					}
					break;
				case ETARGET_TYPE.Straight:
					if (m_Target != null)
					{
						Vector3 TargetPos;
						if (m_FollowTarget)
						{
							TargetPos = m_Target.transform.position;
							if (!m_MovePosFixY)
								TargetPos.y = m_TargetCenterHeight;
							Vector3 Value = TargetPos - m_Transform.position;
							if (m_longRange)
								m_Transform.rotation = Quaternion.LookRotation(Value);
							m_Rigidbody.velocity = m_Transform.forward * m_Force;
							float sqr = Value.sqrMagnitude;

							Debug.Log(sqr);
							// After the distance grows past the recorded minimum, the bullet ends
							// with the callback only if it is within 2 units (sqr 4) or at least
							// 20 units away (sqr 400). Between those limits the minimum is left
							// alone, so the check repeats every frame.
							if (m_OldSqrMagnitude < sqr)
							{
								if (sqr <= 4.0f)
								{
									EndBullet(false);
								}
								if (sqr >= 400.0f)
								{
									EndBullet(false);
								}
							}
							else if (m_SqrMagnitudePass)
							{
								m_SqrMagnitudePass = false;
							}
							else
							{
								m_OldSqrMagnitude = sqr;
							}
						}
						else
						{ 
							TargetPos = m_EndPos;
							if (!m_MovePosFixY)
								TargetPos.y = m_TargetCenterHeight;
							Vector3 Distance = TargetPos - m_Transform.position;
							float sqr = Distance.sqrMagnitude;
							if (m_OldSqrMagnitude < sqr)
							{
								// Fixed-point flight: with a hit effect it cancels as soon as it
								// starts moving away from m_EndPos; without one it applies the 4
								// and 400 limits.
								if (m_TargetHitEffectId != 0)
								{
									EndBullet(true);
								}
								else
								{
									if (sqr <= 4.0f)
									{
										EndBullet(true);
									}
									if (sqr >= 400.0f)
									{
										EndBullet(true);
									}
								}
							}
							else if (m_SqrMagnitudePass)
							{
								m_SqrMagnitudePass = false;
							}
							else
							{
								m_OldSqrMagnitude = sqr;
							}
						}
					}
					break;
				case ETARGET_TYPE.Meteo:
					if (m_Target != null)
					{
						Vector3 TargetPos;
						if (m_FollowTarget)
							TargetPos = m_Target.transform.position;
						else
							TargetPos = m_EndPos;
						Vector3 Distance = TargetPos - m_Transform.position;
						float sqr = Distance.sqrMagnitude;

						// A meteor ends with the callback on reaching or passing the target's
						// height; the distance tracking here does not affect that test.
						if (m_Transform.position.y <= TargetPos.y)
						{
							EndBullet(false);
						}
						else if (m_SqrMagnitudePass)
						{
							m_SqrMagnitudePass = false;
						}
						else
						{
							m_OldSqrMagnitude = sqr;
						}
					}
					break;
				case ETARGET_TYPE.Parabola:
					// A parabola that missed ends once it falls below its target.
					if (m_Target != null && m_Rigidbody.velocity.y < 0f && m_Transform.position.y < m_Target.transform.position.y)
						EndBullet(true);
					break;
				case ETARGET_TYPE.MeteoTrigger:
					// This case only steers; a trigger meteor ends through OnTriggerEnter or
					// through the target checks below.
					if (m_Target != null)
					{
						Vector3 TargetPos;
						if (m_FollowTarget)
							TargetPos = m_Target.transform.position;
						else
							TargetPos = m_EndPos;
						Quaternion targetRotaion = Quaternion.LookRotation(TargetPos - m_Transform.position);
						m_Rigidbody.MoveRotation(Quaternion.RotateTowards(m_Transform.rotation, targetRotaion, 20.0f));
					}
					break;
			}

			// A followed target that goes inactive, or any target that is destroyed, cancels the
			// bullet.
			if (m_FollowTarget)
			{
				if (m_Target != null && !m_Target.activeSelf)
					EndBullet(true);
			}

			if (m_Target == null)
			{
				Debug.LogWarning("---------------------------m_Target == null----------------------------");
				EndBullet(true);
			}
			
			yield return 0;
		}
	}

	private void EndBullet(bool cancel = false)
	{
		// The callback runs at most once per flight because it is cleared afterwards; with cancel
		// it is dropped without running.
		if (m_EndCallBack != null)
		{
			if (cancel)					// cancel called
			{
				// Both 0 and 0xffffffff mean no hit effect. The effect is placed at the followed
				// target at m_TargetCenterHeight, otherwise at the bullet's position.
				if (m_TargetHitEffectId != 0 && m_TargetHitEffectId != 0xffffffff)
				{
					Vector3 TargetPos;

					if (m_FollowTarget && m_Target != null)
					{
						TargetPos = m_Target.transform.position;
						TargetPos.y = m_TargetCenterHeight;
					}
					else
					{
						TargetPos = m_Transform.position;
					}
					Global.EffectMgr.CreateEffect(m_TargetHitEffectId, TargetPos, delegate(CEffect eff)
					{
						if (eff == null)
							return;
						else
						{
							eff.Play();
						}
					});
				}
			}
			else
			{
				m_EndCallBack();
			}
			m_EndCallBack = null;
		}
		if (m_DelayDestroy != 0.0f)
		{
			StartCoroutine("DelayDestroy");
		}
		else
		{
			End();
		}
	}

	public void End()
	{
		// Zeroes velocity, re-parents under the pool and restores the Awake-time scale before
		// despawning, so a reused bullet starts from the same state.
		if (m_DynamicPoolObject)
		{
			if (m_Rigidbody != null)
				m_Rigidbody.velocity = Vector3.zero;
			if (Global.DynamicPoolMgr.transform != m_Transform.parent)
				m_Transform.parent = Global.DynamicPoolMgr.transform;
			if (m_Transform.localScale != m_OriginalSize)
				m_Transform.localScale = m_OriginalSize;
			
			Global.DynamicPoolMgr.Despawn(gameObject);
		}
		else
			Destroy(gameObject);

	}

	private IEnumerator DelayDestroy()
	{
		// Hides the listed objects, lets the particle systems run out, and stops flight and
		// collisions while the delay runs.
		for (int i = 0; i < m_DelayDisable.Length; ++i)
		{
			m_DelayDisable[i].SetActive(false);
		}
		for (int i = 0; i < m_DelayPS.Length; ++i)
		{
			m_DelayPS[i].loop = false;
		}
		StopCoroutine("Co_Update");
		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = false;
		}
		if (m_Rigidbody != null)
			m_Rigidbody.velocity = Vector3.zero;

		yield return new WaitForSeconds(m_DelayDestroy);
		End();
		// Re-enables the objects and particle looping after End, so a pooled instance is whole
		// when it is spawned again.
		for (int i = 0; i < m_DelayDisable.Length; ++i)
		{
			m_DelayDisable[i].SetActive(true);
		}
		for (int i = 0; i < m_DelayPS.Length; ++i)
		{
			m_DelayPS[i].loop = true;
		}
		yield break;
	}
}
