/*
 * Adds a cooldown overlay to CIcon. SetCoolTime records start and end times and, when a reset is
 * asked for, starts a coroutine that animates m_CoolTimeSprite.fillAmount each frame until the
 * cooldown ends. Normally the fill runs from m_CoolFillAmount down to 0. In reverse mode it runs
 * from 0 up to m_CoolFillAmount. Coroutines stop when the object is deactivated, so OnEnable
 * restarts the loop if a cooldown was still running. Because progress comes from Time.time, time
 * spent inactive still counts.
 */
using UnityEngine;
using System.Collections;

public class CIconEx : CIcon
{
    protected bool	m_bReverse	    = false;
    /// <summary>
    /// Stays true while the loop should keep running. The coroutine clears it when the fill reaches
    /// its end, and ResetCoolTime clears it to stop early.
    /// </summary>
    protected bool  m_bCoolTime	    = false;
    protected float m_CoolTime      = 0f;
    protected float m_CoolStartTime = 0f;
    protected float m_CoolEndTime   = 0f;
    protected float m_CoolDeltaTime = 0f;
    /// <summary>
    /// The fill fraction at the start of the cooldown: 1 for a full cooldown, less when resuming a
    /// partial one.
    /// </summary>
    protected float m_CoolFillAmount= 1.0f;

    public UISprite		m_CoolTimeSprite;

    public override void SetSize(int Width, int Height)
    {
        base.SetSize(Width, Height);

        if (m_CoolTimeSprite)
        {
            m_CoolTimeSprite.width  = Width;
            m_CoolTimeSprite.height = Height;
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    void OnEnable()
    {
        if (m_bCoolTime == true)
        {
            StartCoroutine("Coroutine_CoolTime");
        }
    }

    public float GetCoolTime()
    {
        return m_CoolTime;
    }

    public void SetCoolTimeReverse(bool bReverse)
    {
        m_bReverse = bReverse;
    }

    /// <summary>
    /// Always resets the timing and sets the starting fill to 1. The flag, the sprite and the
    /// coroutine are reset only when bReset is true.
    /// </summary>
    public void SetCoolTime(float CoolTime, bool bReset)
    {
        m_CoolTime		= CoolTime;
        m_CoolStartTime = Time.time;	
        m_CoolEndTime	= m_CoolStartTime + CoolTime;
        m_CoolFillAmount = 1;

        if (bReset == true)
        {
            m_bCoolTime     = true;
            m_CoolDeltaTime = 0f;

            if (m_CoolTimeSprite != null)
            {
                m_CoolTimeSprite.fillAmount = 0f;
            }

            // StopCoroutine first ensures only one loop runs. While the object is inactive,
            // OnEnable starts the loop later, because m_bCoolTime is already set.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StopCoroutine("Coroutine_CoolTime");
                StartCoroutine("Coroutine_CoolTime");
            }

        }
    }

    /// <summary>
    /// Resumes a cooldown partway through. With total 10 and left 4, the fill runs from 0.4 to 0
    /// over 4 seconds. The ratio is capped at 1.
    /// </summary>
    public void SetCoolTime(float TotalCoolTime, float LeftCoolTime, bool bReset)
    {
        SetCoolTime(LeftCoolTime, bReset);
        m_CoolFillAmount = Mathf.Min(LeftCoolTime / TotalCoolTime, 1.0f);
    }

    public virtual void ResetCoolTime()
    {
        m_CoolTime     = 0f;
        m_CoolDeltaTime = 0f;
        if (m_CoolTimeSprite != null)
        {
            m_CoolTimeSprite.fillAmount = 0f;
        }
        m_bCoolTime = false;
    }

    /// <summary>
    /// Works out elapsed time from m_CoolStartTime and lerps the fill. Mathf.Lerp clamps t to 0..1,
    /// so the fill reaches its end exactly. For example, 5 seconds total with 2 elapsed gives
    /// Lerp(1, 0, 0.4) = 0.6.
    /// </summary>
    IEnumerator Coroutine_CoolTime()
    {
        while (m_bCoolTime)
        {
            m_CoolDeltaTime = Time.time - m_CoolStartTime;
            float FillAmount = 0f;
            if (m_bReverse == true)
                FillAmount = Mathf.Lerp(0f, m_CoolFillAmount, m_CoolDeltaTime / m_CoolTime);
            else
                FillAmount = Mathf.Lerp(m_CoolFillAmount, 0f, m_CoolDeltaTime / m_CoolTime);    // UIFilled Type이 Radial 360 일때  연산

            if (m_CoolTimeSprite != null)
            {
                m_CoolTimeSprite.fillAmount = FillAmount;
            }

            if (m_bReverse == true)
            {
                // In reverse mode the loop ends when the fill reaches m_CoolFillAmount.
                if (FillAmount >= m_CoolFillAmount)
                {
                    m_bCoolTime = false;
                }
            }
            else
            {
                if (FillAmount <= 0f)
                {
                    m_bCoolTime = false;
                }
            }

            yield return 0;
        }
    }

    public bool IsCoolTime()
    {
        return m_bCoolTime;
    }
}
