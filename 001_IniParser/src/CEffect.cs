/*
 * Runs a spawned visual effect from play to removal. Play sets a deadline from m_LifeTime divided
 * by the attack speed and forwards Play to every connected control; for LIFE_TIME_EVENT it also
 * starts a per-frame coroutine that ends the effect once that deadline passes. Ending calls a
 * one-shot callback and then either returns the object to the dynamic pool, restoring its parent,
 * scale and particle sizes, or destroys it. Controls register through ConnectEffectControl, and
 * attack-speed changes are pushed to them and to the particles' playback speed. Particle sizes are
 * captured once at Awake so that later scaling can be reverted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CEffect : MonoBehaviour
{
	/// <summary>
	/// Selects how the effect ends: LIFE_TIME_EVENT through the timer started in Play, ANI_EVENT
	/// when the object is disabled, and FADE_IN_FADE_OUT through EffectFadeOut waiting on every
	/// control.
	/// </summary>
	public EEFFECT_LIFE_TYPE m_LifeType;
	/// <summary>
	/// Lifetime in seconds at speed 1; Play divides it by the attack speed, so 3 s at speed 1.5
	/// ends after 2 s.
	/// </summary>
	public float m_LifeTime;
	public bool m_OnlyParticle;

	public float AttackSpeed
	{
		get
		{
			return m_AttackSpeed;
		}
		set
		{
            // Controls and particles are only updated when the value changes, but the field is
            // still written below in every case.
            if (m_AttackSpeed != value)
            {
                if (m_ListEffectControl != null)
                {
                    for (int i = 0; i < m_ListEffectControl.Count; ++i)
                    {
                        m_ListEffectControl[i].SetAttackSpeed(value);
                    }
                }

                if (m_Particles != null)
                {
                    for (int i = 0; i < m_Particles.Count; ++i)
                    {
                        if (m_Particles[i] == null)
                        {
                            continue;
                        }

                        // Particles then simulate at the same rate factor as the controls'
                        // animations.
                        m_Particles[i].playbackSpeed = value;
                    }
                }
            }
			m_AttackSpeed = value;
		}
	}
	public Vector3 OriginalSize
	{
		get
		{
			return this.m_OriginalSize;
		}
	}

	/// <summary>
	/// Set once UpdateParticleScale has changed particle sizes, so the pool-return path knows to
	/// restore the captured originals.
	/// </summary>
	bool m_RevertParticle = false; 
	/// <summary>
	/// Cached at Awake; it picks between despawning to the pool and destroying the object when the
	/// effect ends.
	/// </summary>
	bool m_DynamicPoolObject;


	/// <summary>
	/// Absolute Time.time at which the life-time coroutine ends the effect.
	/// </summary>
	float m_DeadTime = 0f;
	/// <summary>
	/// One-shot: EffectEnd and EffectFadeOut clear it after calling it, so a later end does not
	/// fire it again.
	/// </summary>
	CallBackEffectEnd m_CallBack;
	/// <summary>
	/// Opaque value handed back to the callback and exposed through GetCallBackRtn.
	/// </summary>
	object m_CallBackRtn;

	float m_AttackSpeed = 1f;
	Vector3 m_OriginalSize;

	[System.Reflection.Obfuscation(Exclude = true)]
	protected virtual void Awake()
	{
		if (this.GetComponent<DynamicPoolObject>() != null)
		{
			this.m_DynamicPoolObject = true;
		}
		else
		{
			this.m_DynamicPoolObject = false;	
		}
		// The Awake scale becomes both the size restored on pool return and the baseline
		// UpdateParticleScale compares against.
		m_OldScale = m_OriginalSize = transform.localScale;
		SetDefaultScaleParticels();
	}

	[System.Reflection.Obfuscation(Exclude = true)]
	void OnDisable()
	{
		// Ends the effect without firing the callback.
		if (m_LifeType == EEFFECT_LIFE_TYPE.ANI_EVENT)
		{
			EffectEnd(false);
		}
	}

	public virtual void SetSacleFormAttachControl(float scale)
	{
        
	}

	/// <summary>
	/// Checks the deadline every frame, then ends the effect with the callback and clears the
	/// deadline.
	/// </summary>
	IEnumerator Co_Update()
	{
		while (true)
		{
			if (m_DeadTime <= Time.time)
			{
				EffectEnd(true);
				m_DeadTime = 0f;
				break;
			}
			yield return 0;
		}
	}

	public void Play()
	{
        if (m_AttackSpeed != 1f)
        {
            // Worked example: m_LifeTime 3 at speed 1.5 gives a deadline of now plus 2 seconds.
            m_DeadTime = Time.time + m_LifeTime / m_AttackSpeed;
        }
        else
        {
            m_DeadTime = Time.time + m_LifeTime;
        }

        if (m_ListEffectControl != null)
        {
            for (int i = 0; i < m_ListEffectControl.Count; ++i)
            {
                m_ListEffectControl[i].Play();
            }
        }

		// Only LIFE_TIME_EVENT gets a timer; the other types rely on a disable or an explicit end
		// call.
		switch (m_LifeType)
		{
            case EEFFECT_LIFE_TYPE.LIFE_TIME_EVENT:
			{
				if (m_DeadTime != 0f)
				{
					// Stopping first restarts the countdown when Play is called again. The
					// coroutine is only started on an active object, because Unity cannot run a
					// coroutine on an inactive one.
					StopCoroutine("Co_Update");
                    if (gameObject.activeSelf == true)
                    {
					    StartCoroutine("Co_Update");
                    }
				}
			}
			break;
		}
	}

	/// <summary>
	/// Replaces any earlier callback and value.
	/// </summary>
	public void SetEffectEndCallBack( CallBackEffectEnd CallBack,object CallBackRtn )
	{
		this.m_CallBackRtn = CallBackRtn;
		this.m_CallBack = CallBack;
	}

	public object GetCallBackRtn()
	{
		return this.m_CallBackRtn;
	}

	/// <summary>
	/// The callback fires at once. For FADE_IN_FADE_OUT effects with controls, each control is
	/// asked to End and removal waits for all of them; for other types only the callback runs and
	/// the object stays.
	/// </summary>
	public void EffectFadeOut(bool bCallBack)
	{
		if ( m_CallBack != null && bCallBack )
		{
			m_CallBack( m_CallBackRtn );
			m_CallBack = null;
		}

		if (m_LifeType == EEFFECT_LIFE_TYPE.FADE_IN_FADE_OUT && m_ListEffectControl != null)
		{
			// The counter starts at Count and the cleanup runs once it reaches zero, so
			// with N controls it runs on the Nth End callback.
			int EndCnt = m_ListEffectControl.Count;
            for (int i = 0; i < m_ListEffectControl.Count; ++i)
            {
                m_ListEffectControl[i].End(
                    delegate()
                    {
                        if ((--EndCnt) == 0)
                        {
                            // Same pool-return or destroy sequence as EffectEnd, run only after
                            // the last control has finished.
                            if (m_DynamicPoolObject)
                            {
                                if (Global.DynamicPoolMgr != null)
                                {
                                    if (Global.DynamicPoolMgr.transform != this.transform.parent)
                                    {
                                        this.transform.parent = Global.DynamicPoolMgr.transform;
                                    }
                                    if (this.transform.localScale != m_OriginalSize)
                                    {
                                        this.transform.localScale = m_OriginalSize;
                                    }
                                }
                                if (m_RevertParticle == true)
                                {
                                    m_RevertParticle = false;
                                    RevertDefaultParticleScale();
                                }
                                Global.DynamicPoolMgr.Despawn(gameObject);
                            }
                            else
                            {
                                Destroy(this.gameObject);
                            }

                            return;
                        }
                    }
                );
            }
		}
	}

	/// <summary>
	/// Ends immediately: the callback, if requested, runs before the object is despawned or
	/// destroyed.
	/// </summary>
	public void EffectEnd(bool bCallBack = true)
	{
		if ( m_CallBack != null && bCallBack )
		{
			m_CallBack( m_CallBackRtn );
			m_CallBack = null;
		}

		if (m_DynamicPoolObject)
		{
			if (Global.DynamicPoolMgr != null)
			{
				if (Global.DynamicPoolMgr.transform != this.transform.parent)
				{
					// Reparenting under the pool manager detaches a pooled effect from whatever it
					// was attached to.
					this.transform.parent = Global.DynamicPoolMgr.transform;
                }
                if (this.transform.localScale != m_OriginalSize)
                {
                    this.transform.localScale = m_OriginalSize;
                }
			}
			// Particle sizes are only restored when they were actually scaled, and the flag is
			// cleared first.
			if (m_RevertParticle == true)
			{
				m_RevertParticle = false;
				RevertDefaultParticleScale();
			}
			Global.DynamicPoolMgr.Despawn(gameObject);
		}
        else
        {
		    Destroy(this.gameObject);
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public void AutoDestroy()
    {
        EffectEnd(true); 
    }

    public void PlayParticles()
    {
        for(int i = 0; i < m_Particles.Count; ++i)
        {
            m_Particles[i].Play();
        }
    }

    public void StopParticles()
    {
        for (int i = 0; i < m_Particles.Count; ++i)
        {
            m_Particles[i].Stop();
        }
    }
  
    /// <summary>
    /// List order defines the layout of m_ListInitalSize, so entries must not change between
    /// capture and later scaling.
    /// </summary>
    public List<ParticleSystem> m_Particles;
    /// <summary>
    /// Flat list holding, for each non-null particle, its startSize followed by lengthScale and
    /// velocityScale when it has a renderer; for example [size0, len0, vel0, size1] when only the
    /// first of two particles has one.
    /// </summary>
    List<float> m_ListInitalSize = new List<float>();
    void SetDefaultScaleParticels()
    {
        // Captures only once, so the stored values stay the unscaled originals.
        if (m_ListInitalSize.Count != 0)
        {
            return;
        }

        for (int i = 0; i < m_Particles.Count; ++i)
        {
            if (m_Particles[i] == null)
            {
                Debug.LogWarning(string.Format("Particles == null index:{0} name:{1}", i, name));
            }
            else
            {
                m_ListInitalSize.Add(m_Particles[i].startSize);
                ParticleSystemRenderer smr = m_Particles[i].GetComponent<ParticleSystemRenderer>();
                if (smr)
                {
                    m_ListInitalSize.Add(smr.lengthScale);
                    m_ListInitalSize.Add(smr.velocityScale);
                }
            }
        }
    }

    /// <summary>
    /// Walks the particles in capture order with a running index, skipping nulls just as the
    /// capture did, so the indices line up.
    /// </summary>
    public void RevertDefaultParticleScale()
    {
        int index = 0;
        for (int i = 0; i < m_Particles.Count; ++i)
        {
            if (m_Particles[i] == null)
            {
                continue;
            }

            m_Particles[i].startSize = m_ListInitalSize[index++];
            ParticleSystemRenderer smr = m_Particles[i].GetComponent<ParticleSystemRenderer>();
            if (smr)
            {
                smr.lengthScale = m_ListInitalSize[index++];
                smr.velocityScale = m_ListInitalSize[index++];
            }
        }
    }
    /// <summary>
    /// Scale last applied to the particle sizes; starts as the Awake scale.
    /// </summary>
    Vector3 m_OldScale; 

    /// <summary>
    /// Scales particles by the transform's x scale; returns false when there are no particles or
    /// the scale equals m_OldScale.
    /// </summary>
    public bool UpdateParticleScale()
    {
        if (m_Particles.Count == 0)
        {
            return false;
        }
        if (m_OldScale == transform.localScale)
        {
            return false;
        }

        m_RevertParticle = true;

        int index = 0;
        // Uses the x component of the scale as the uniform scale factor.
        float scale = transform.localScale.x;

        for (int i = 0; i < m_Particles.Count; ++i)
        {
            if (m_Particles[i] == null)
            {
                continue;
            }

            // Example: a captured startSize of 0.5 at scale 2 becomes 1.
            m_Particles[i].startSize = m_ListInitalSize[index++] * scale;
            ParticleSystemRenderer smr = m_Particles[i].GetComponent<ParticleSystemRenderer>();
            if (smr)
            {
                smr.lengthScale = m_ListInitalSize[index++] * scale;
                smr.velocityScale = m_ListInitalSize[index++] * scale;
            }
        }
        return true;
    }

    /// <summary>
    /// An explicit uniform scale is recorded in m_OldScale; a scale of 1 puts the captured
    /// originals back.
    /// </summary>
    public bool UpdateParticleScale(float scale)
    {
        if (m_Particles.Count == 0)
        {
            return false;
        }

        // A scale of 1 returns early only when the particle sizes were never changed.
        if (scale == 1f && m_RevertParticle == false)
        {
            return false;
        }

        m_RevertParticle = true;


        if (scale == 1f)
        {
            m_OldScale = Vector3.one;
        }
        else
        {
            // Any other scale is stored on all three axes, so only a scale of exactly 1 takes the
            // restore branch below.
            m_OldScale.Set(scale, scale, scale);
        }

        if (m_OldScale == Vector3.one)
        {
            int index = 0;
            for (int i = 0; i < m_Particles.Count; ++i)
            {
                if (m_Particles[i] == null)
                {
                    continue;
                }

                m_Particles[i].startSize = m_ListInitalSize[index++];
                ParticleSystemRenderer smr = m_Particles[i].GetComponent<ParticleSystemRenderer>();
                if (smr)
                {
                    smr.lengthScale = m_ListInitalSize[index++];
                    smr.velocityScale = m_ListInitalSize[index++];
                }
            }
        }
        else
        {
            int index = 0;
            for (int i = 0; i < m_Particles.Count; ++i)
            {
                if (m_Particles[i] == null)
                {
                    continue;
                }

                m_Particles[i].startSize = m_ListInitalSize[index++] * scale;
                ParticleSystemRenderer smr = m_Particles[i].GetComponent<ParticleSystemRenderer>();
                if (smr)
                {
                    smr.lengthScale = m_ListInitalSize[index++] * scale;
                    smr.velocityScale = m_ListInitalSize[index++] * scale;
                }
            }
        }
       

        return true;
    }

    /// <summary>
    /// Created lazily by the first registered control, so it stays null, and callers skip it, when
    /// none connect.
    /// </summary>
    List<CEffectControl> m_ListEffectControl;

    public void ConnectEffectControl(CEffectControl control)
    {
        if (m_ListEffectControl == null)
        {
            m_ListEffectControl = new List<CEffectControl>();
        }
        m_ListEffectControl.Add(control);        
    }
}
