/*
 * Animates m_CoolTimeSprite.fillAmount as a cooldown overlay on a 2D icon. SetCoolTime sets the
 * start time and the starting fill. On reset it restarts Coroutine_CoolTime, which lerps the fill
 * each frame by elapsed over total time and clears m_bCoolTime once the end value is reached.
 * OnEnable resumes the coroutine after the object is reactivated. SetCoolTimeReverse chooses
 * between draining the fill to 0 and growing it to the starting fraction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CIconEx2D : CIcon2D
{
    public UISprite m_CoolTimeSprite;
    protected bool m_bReverse = false;
    protected bool m_bCoolTime = false;
    protected float m_CoolTime = 0f;
    protected float m_CoolStartTime = 0f;
    protected float m_CoolEndTime = 0f;
    protected float m_CoolDeltaTime = 0f;
    protected float m_CoolFillAmount = 1f;

    public override void SetSize(int Width, int Height)
    {
        base.SetSize(Width, Height);
        // Keeps the optional cooldown overlay the same size as the icon; a missing overlay is
        // skipped.
        if (m_CoolTimeSprite)
        {
            m_CoolTimeSprite.width = Width;
            m_CoolTimeSprite.height = Height;
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    void OnEnable()
    {
        if (m_bCoolTime)
        {
            StartCoroutine("Coroutine_CoolTime");
        }
    }

    //쿨타임 재생시간을 얻는다
    public float GetCoolTime()
    {
        return m_CoolTime;
    }

    public void SetCoolTimeReverse(bool bReverse)
    {
        m_bReverse = bReverse;
    }

    //쿨타임 재생시간동안 begin에서 end로 보간하며 그린다.
    //재생시간이 끝나면 최대(end)상태로 유지한다.
    public void SetCoolTime(float CoolTime, bool bReset)
    {
        m_CoolTime = CoolTime;
        m_CoolStartTime = Time.time;
        m_CoolEndTime = m_CoolStartTime + CoolTime;
        m_CoolFillAmount = 1f;

        //초기화
        if (bReset)
        {
            m_bCoolTime = true;
            m_CoolDeltaTime = 0f;

            if (m_CoolTimeSprite != null)
            {
                // Empties the overlay at once, so an old fill is not shown before the coroutine's
                // first frame.
                m_CoolTimeSprite.fillAmount = 0f;
            }

            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StopCoroutine("Coroutine_CoolTime");
                StartCoroutine("Coroutine_CoolTime");
            }
        }
    }

    public void SetCoolTime(float TotalCoolTime, float LeftCoolTime, bool bReset)
    {
        SetCoolTime(LeftCoolTime, bReset);
        // Sets the lerp's starting fraction: total 10, left 4 gives 0.4, so the fill drains from
        // 0.4 to 0 over the 4 seconds left.
        m_CoolFillAmount = Mathf.Min((LeftCoolTime / TotalCoolTime), 1f);
    }

    public virtual void ResetCoolTime()
    {
        m_CoolTime = 0f;
        m_CoolDeltaTime = 0f;
        if (m_CoolTimeSprite != null)
        {
            m_CoolTimeSprite.fillAmount = 0;
        }
        m_bCoolTime = false;
    }

    IEnumerator Coroutine_CoolTime()
    {
        while (m_bCoolTime)
        {
            // Lerp clamps its factor to 0..1. With fraction 0.4 over 4 s, after 1 s the factor is
            // 0.25, giving 0.3 normally or 0.1 in reverse. At 4 s it reaches 0 or 0.4 and the loop
            // stops.
            m_CoolDeltaTime = Time.time - m_CoolStartTime;
            float FillAmount = 0f;
            if (m_bReverse)
            {
                // Reverse grows from 0 toward m_CoolFillAmount. The loop ends only once the fill
                // reaches m_CoolFillAmount.
                FillAmount = Mathf.Lerp(0f, m_CoolFillAmount, m_CoolDeltaTime / m_CoolTime);
            }
            else
            {
                FillAmount = Mathf.Lerp(m_CoolFillAmount, 0f, m_CoolDeltaTime / m_CoolTime); //처음은 100% => 0%
            }

            if (m_CoolTimeSprite != null)
            {
                m_CoolTimeSprite.fillAmount = FillAmount;
            }

            if (m_bReverse)
            {
                if (FillAmount >= m_CoolFillAmount)
                {
                    m_bCoolTime = false;
                }
            }
            else
            {
                if (FillAmount <= 0)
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
