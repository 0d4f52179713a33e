/*
 * Counts down a cooldown on an icon's text label, showing the two largest nonzero time units of
 * the time left. SetCoolTime records the start and end times from Time.time. When reset, it
 * restarts Coroutine_CoolTime, which recomputes the time left each frame and rewrites m_CountLabel
 * only when the shown units change. OnEnable resumes the coroutine, because Unity stops coroutines
 * when a GameObject is deactivated. m_bCoolTime is the flag the coroutine loops on and
 * ResetCoolTime clears.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CEventIndunIcon : CIcon
{
    public GameObject m_Close;

    protected bool m_bReverse = false;
    protected bool m_bCoolTime = false;
    protected float m_CoolTime = 0f;
    protected float m_CoolStartTime = 0f;
    protected float m_CoolEndTime = 0f;
    protected float m_CoolDeltaTime = 0f;

    /// <summary>
    /// Last shown value of each unit; the coroutine compares against these so the label is rebuilt
    /// only when a visible value changes.
    /// </summary>
    private int m_Days;
    private int m_Hours;
    private int m_Minutes;
    private int m_Seconds;

    protected float m_CoolFillAmount = 1f;
    /// <summary>
    /// Reused builder, cleared at the start of each formatting pass.
    /// </summary>
    System.Text.StringBuilder SB = new System.Text.StringBuilder();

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
        // Without bReset only the times change: a running coroutine picks up the new start time on
        // its next frame, but a stopped one is not restarted.
        m_CoolTime = CoolTime;
        m_CoolStartTime = Time.time;
        m_CoolEndTime = m_CoolStartTime + CoolTime;
        m_CoolFillAmount = 1f;

        //초기화
        if (bReset)
        {
            m_bCoolTime = true;
            m_CoolDeltaTime = 0f;

            // A coroutine cannot start on an inactive object; in that case OnEnable starts it
            // later, since m_bCoolTime is already true.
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
        // Replaces the fill of 1 with the remaining fraction, capped at 1: total 10, left 4 gives
        // 0.4. The countdown label in this class does not read it.
        m_CoolFillAmount = Mathf.Min((LeftCoolTime / TotalCoolTime), 1f);
    }

    public virtual void ResetCoolTime()
    {
        m_CoolTime = 0f;
        m_CoolDeltaTime = 0f;
        m_bCoolTime = false;
    }

    IEnumerator Coroutine_CoolTime()
    {
        while (m_bCoolTime)
        {
            m_CoolDeltaTime = Time.time - m_CoolStartTime;
            if (m_bCoolTime && m_CoolDeltaTime >= 0f && m_CoolTime != 0f)
            {
                float GetCoolTime = m_CoolTime - m_CoolDeltaTime;
                if (GetCoolTime <= 0) GetCoolTime = 0f;

                // With 90061 seconds left this gives 1 day, 1 hour, 1 minute and 1 second. The day
                // branch applies, and the label changes only when days or hours change.
                System.TimeSpan TS = System.TimeSpan.FromSeconds(GetCoolTime);
	            int Days = TS.Days;
	            int Hours = TS.Hours;
	            int Minutes = TS.Minutes;
	            int Seconds = TS.Seconds;
	
                SB.Clear();

	            if( Days != 0 ){
		            if(  m_Days != Days || m_Hours != Hours ){
			            m_Days = Days;
			            m_Hours = Hours;
			            SB.AppendFormat(Global.DataMgr.GetInterFaceText(325) /*"{0}일 {1}시간 후"*/ , Days, Hours);
			            m_CountLabel.text = SB.ToString();
		            }
	            }
	            else if( Hours != 0 ){
		            if(  m_Hours != Hours || m_Minutes != Minutes ){
			            m_Hours = Hours;
			            m_Minutes = Minutes;
			            SB.AppendFormat(Global.DataMgr.GetInterFaceText(326) /*"{0}시 {1}분 후"*/ , Hours, Minutes);
			            m_CountLabel.text = SB.ToString();
		            }
	            }
	            else if( Minutes != 0 ){
		            if(  m_Minutes != Minutes || m_Seconds != Seconds ){
			            m_Minutes = Minutes;
			            m_Seconds = Seconds;
			            SB.AppendFormat(Global.DataMgr.GetInterFaceText(327) /*"{0}분 {1}초 후"*/,Minutes, Seconds);
			            m_CountLabel.text = SB.ToString();
		            }
	            }
	            else if( Seconds != 0 ){	
		            if(  m_Seconds != Seconds ){
			            m_Seconds = Seconds;
			            SB.AppendFormat(Global.DataMgr.GetInterFaceText(323) /*"Open Soon"*/, Seconds);
			            m_CountLabel.text = SB.ToString();
		            }
	            }
                else
                {
                    // Under one second every unit is zero, and a nonempty label is set to a dash.
                    if (!string.IsNullOrEmpty(m_CountLabel.text))
                        m_CountLabel.text = "-";
                }
            }

            if (m_CoolDeltaTime < 0)
            {
                m_bCoolTime = false;
            }

            yield return 0;
        }
    }

    public bool IsCoolTime()
    {
        return m_bCoolTime;
    }
}
