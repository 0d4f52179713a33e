/*
 * Fades a renderer's _TintColor alpha through timed phases: wait for delay, rise to maxAlpha over
 * fadeInTime, hold for stayTime, then fall to zero over fadeOutTime, after which the coroutine
 * ends. Play resets the timers, takes maxAlpha from myColor.a and the time scale from the parent's
 * attack speed, and restarts Co_Update. SetAttackSpeed changes that scale while the fade plays,
 * and OnEnable zeroes the alpha and clears the phase flags.
 */
using UnityEngine;
using System;
using System.Collections;

public class Eff_MaterialDealyFade : CEffectControl
{
    //----------------------------------------------------
    [Flags]
    enum ESTATE
    {
        None            = 0,
        CompleteFadeIn  = 1,
        CompleteStay    = 2,
        CompleteFadeOut = 4,
    }

    public float    delay;
    public float    maxAlpha;
    public float    fadeInTime  = 0.1f;
    public float    stayTime    = 1.0f;
    public float    fadeOutTime = 0.7f;
    public Color    myColor     = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    private float   delayTime;
    private float   timeElapsed;
    private float   timeElapsedLast;
    private float   percent;
    private float   timescale;


    private Renderer _renderer = null;

    private ESTATE  stateFlag;

    //--------------------------------------------------
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    protected override void Awake()
    {
        base.Awake();
        if (_renderer == null)
        {
            _renderer = renderer;
        }

        if (_renderer == null)
        {
            Debug.LogError("renderer == null");
        }
    }
    //--------------------------------------------------
    public override void Play()
    {
        delayTime = 0;
        timeElapsed = 0;
        timeElapsedLast = 0f;
        maxAlpha = myColor.a;
        _renderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0));
        // Clamping to 0.01 keeps the divisions by fadeInTime in Co_Update finite.
        if (fadeInTime < 0.01f)
        {
            fadeInTime = 0.01f;
        }
        percent = timeElapsed / fadeInTime * maxAlpha;

        if (m_ParentBase != null)
        {
            timescale = m_ParentBase.AttackSpeed;
        }
        else
        {
            timescale = 1f;
        }
        

        // Stopping by name first means a repeat Play restarts the fade rather than running a
        // second loop beside the first.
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
        _renderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0));
        stateFlag = ESTATE.None;
    }
    //-------------------------------------------
    IEnumerator Co_Update()
    {
        while (true)
        {
            // Both the delay and the phase clocks are scaled by timescale, so an attack speed of 2
            // halves every duration.
            delayTime += Time.deltaTime * timescale;
            if (delayTime > delay)
            {
                timeElapsed += Time.deltaTime * timescale;
                if (timeElapsed <= fadeInTime)
                {
                    if ((stateFlag & ESTATE.CompleteFadeIn) == 0)
                    {
                        // Alpha grows linearly: with fadeInTime 0.1 and maxAlpha 0.5, a scaled
                        // time of 0.05 seconds gives 0.25.
                        percent = timeElapsed / fadeInTime * maxAlpha;
                        if (percent >= maxAlpha)
                        {
                            stateFlag |= ESTATE.CompleteFadeIn;
                        }
                        _renderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, percent));
                    }
                }
                else if (timeElapsed < fadeInTime + stayTime)
                {
                    // The hold color is written once, on entering the phase, guarded by the
                    // CompleteStay flag.
                    if ((stateFlag & ESTATE.CompleteStay) == 0)
                    {
                        stateFlag |= ESTATE.CompleteStay;
                       _renderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, maxAlpha));
                    }
                }
                else if (timeElapsed <= fadeInTime + stayTime + fadeOutTime)
                {
                    if ((stateFlag & ESTATE.CompleteFadeOut) == 0)
                    {
                        // timeElapsedLast counts only the time spent in this phase, so the
                        // fade-out starts from maxAlpha: with fadeOutTime 0.7 and maxAlpha 0.5,
                        // 0.35 seconds into the phase gives 0.25.
                        timeElapsedLast += Time.deltaTime * timescale;
                        percent = maxAlpha - timeElapsedLast / fadeOutTime * maxAlpha;
                        if (percent < 0)
                        {
                            percent = 0;
                            stateFlag |= ESTATE.CompleteFadeOut;
                        }
                        _renderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, percent));
                    }
                }
                else
                {
                    // Past the last phase the alpha is forced to zero unless the fade-out already
                    // reached it, which covers frames long enough to skip the end of the fade.
                    if ((stateFlag & ESTATE.CompleteFadeOut) == 0)
                    {
                        _renderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0));
                    }

                    break;
                }
            }

            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }
    }
}
