/*
 * Runs the same delayed fade-in, hold and fade-out of _TintColor alpha as the single-renderer
 * fade, but for the whole _renderer array through one shared material. Awake takes the material
 * instance of the first renderer. Each color change is written to that material and then assigned
 * to every renderer, so all of them fade together. Play resets the timers, takes maxAlpha from
 * myColor.a and the time scale from the parent's attack speed, and restarts Co_Update; OnEnable
 * zeroes the alpha and clears the phase flags.
 */
using System;
using System.Collections;
using UnityEngine;

public class Eff_MaterialDealyFadeMulti : CEffectControl
{

    //--------------------------------------------------------------------------------
    [Flags]
    enum ESTATE
    {
        None = 0,
        CompleteFadeIn = 1,
        CompleteStay = 2,
        CompleteFadeOut = 4,
    }


    public float    delay;
    public float    maxAlpha;
    public float    fadeInTime = 0.1f;
    public float    stayTime = 1.0f;
    public float    fadeOutTime = 0.7f;
    public Color    myColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    private float   delayTime;
    private float   timeElapsed;
    private float   timeElapsedLast;
    private float   percent;
    private float   timescale;

    /// <summary>
    /// Filled in the inspector; Awake reads element 0, so the array needs at least one entry.
    /// </summary>
    public Renderer[] _renderer;
    private Material  _material;

    ESTATE stateFlag;
    //--------------------------------------------------
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    protected override void Awake()
    {
        base.Awake();
        if (_renderer == null)
        {
            Debug.LogError("renderer == null");
        }

        // Reading .material gives the first renderer its own material instance, which becomes the
        // one material the whole array shares.
        _material = _renderer[0].material;
    }
    //--------------------------------------------------
    public override void Play()
    {
        delayTime = 0;
        timeElapsed = 0;
        timeElapsedLast = 0f;
        maxAlpha = myColor.a;
        _material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0));
        for (int index = 0; index < _renderer.Length; ++index)
        {
            // Assigning the same instance to every renderer lets a single SetColor drive them all.
            _renderer[index].material = _material;
        }

        // Keeping fadeInTime at 0.01 or more avoids dividing by zero in the fade-in step.
        if (fadeInTime < 0.01f)
        {
            fadeInTime = 0.01f;
        }
        percent = timeElapsed / fadeInTime * maxAlpha;

        // Without a parent the effect plays at normal speed.
        if (m_ParentBase != null)
        {
            timescale = m_ParentBase.AttackSpeed;
        }
        else
        {
            timescale = 1f;
        }

        // Restarting by name keeps a single running loop per component, even when Play is called
        // again.
        StopCoroutine("Co_Update");
        StartCoroutine("Co_Update");
    }
    //--------------------------------------------------
    public override void SetAttackSpeed(float AttackSpeed)
    {
        timescale = AttackSpeed;
    }
    //--------------------------------------------------
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void OnEnable()
    {
        _material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0));
        for (int index = 0; index < _renderer.Length; ++index)
        {
            _renderer[index].material = _material;
        }
        stateFlag = ESTATE.None;
    }
    //-------------------------------------------
    IEnumerator Co_Update()
    {
        while (true)
        {
            // The delay and the phase times are both measured in scaled time, so with timescale
            // 0.5 a 1 second delay takes 2 real seconds.
            delayTime += Time.deltaTime * timescale;
            if (delayTime > delay)
            {
                timeElapsed += Time.deltaTime * timescale;
                // With the defaults fadeInTime 0.1, stayTime 1 and fadeOutTime 0.7, the alpha
                // fades in until a scaled time of 0.1, holds until 1.1 and fades out until 1.8,
                // and after that the loop ends.
                if (timeElapsed <= fadeInTime)
                {
                    if ((stateFlag & ESTATE.CompleteFadeIn) == 0)
                    {
                        percent = timeElapsed / fadeInTime * maxAlpha;
                        if (percent >= maxAlpha)
                        {
                            stateFlag |= ESTATE.CompleteFadeIn;
                        }

                        _material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, percent));
                        for (int index = 0; index < _renderer.Length; ++index)
                        {
                            _renderer[index].material = _material;
                        }
                    }
                }
                else if (timeElapsed < fadeInTime + stayTime)
                {
                    if ((stateFlag & ESTATE.CompleteStay) == 0)
                    {
                        // The flag is set before writing, so the hold color is applied only on the
                        // first frame of the phase.
                        stateFlag |= ESTATE.CompleteStay;
                        _material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, maxAlpha));
                        for (int index = 0; index < _renderer.Length; ++index)
                        {
                            _renderer[index].material = _material;
                        }
                    }
                }
                else if (timeElapsed <= fadeInTime + stayTime + fadeOutTime)
                {

                    if ((stateFlag & ESTATE.CompleteFadeOut) == 0)
                    {
                        timeElapsedLast += Time.deltaTime * timescale;
                        // Alpha falls from maxAlpha by the share of fadeOutTime spent in this
                        // phase; it is clamped at zero, and reaching zero also marks the fade-out
                        // finished.
                        percent = maxAlpha - timeElapsedLast / fadeOutTime * maxAlpha;
                        if (percent < 0)
                        {
                            percent = 0;
                            stateFlag |= ESTATE.CompleteFadeOut;
                        }
                        _material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, percent));
                        for (int index = 0; index < _renderer.Length; ++index)
                        {
                            _renderer[index].material = _material;
                        }
                    }
                }
                else
                {
                    // Sets zero alpha only if the fade-out step never clamped to zero itself, then
                    // leaves the loop.
                    if ((stateFlag & ESTATE.CompleteFadeOut) == 0)
                    {
                        _material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0));
                        for (int index = 0; index < _renderer.Length; ++index)
                        {
                            _renderer[index].material = _material;
                        }
                    }

                    break;
                }
            }

            yield return 0;
        }
    }
}
