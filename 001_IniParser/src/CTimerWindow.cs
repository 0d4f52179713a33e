/*
 * Shows a countdown popup in one of two layouts. Normal shows minutes and seconds with a text and
 * a slide-in tween, and Top shows whole seconds only. SetTime records an end time from Time.time
 * and fills the first label. It then restarts the countdown coroutine if the window is already
 * active, or activates the window, and OnActive starts the coroutine because m_bTimer is set. The
 * coroutine recomputes the remaining time every frame and, after expiry, runs the callback and can
 * destroy the window. StopTime cancels the countdown without the callback.
 */
using UnityEngine;
using System.Collections;

public class CTimerWindow : CWindow
{
    public enum EType
    {
        Normal,
        Top,
    };

    public GameObject m_Back1 = null;
    public UILabel m_Time1 = null;
    public UILabel m_TextLabel = null;
    public UITweener m_Tween = null;
    public TweenPosition m_TweenPosition = null;

    public GameObject m_Back2	= null;
    public UILabel    m_Time2	= null;
    
    private float	m_StratTime	= 0.0f;
    private float	m_EndTime	= 0.0f;
    /// <summary>
    /// Starts at 0 so the coroutine's loop condition holds on its first pass.
    /// </summary>
    private float	m_RemainTime= 0.0f;

    private bool        m_bTimer    = false;
    private bool        m_bClose    = false;
    System.Action       m_CallBack  = null;

    /// <summary>
    /// The value 0 is EType.Normal.
    /// </summary>
    private EType       m_Type      = 0;

	protected override void InitWindow()
	{
        m_TweenPosition.PlayReverse();
	}

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == false)
        {
            // Rewinds the slide tween so the next activation plays it from the start again.
            m_TweenPosition.ResetToBeginning();
        }
        else
        {
            if (m_bTimer == true)
            {
                StartCoroutine("Coroutine_Time");
            }

            if (m_Type == EType.Normal)
            {
                m_TweenPosition.PlayForward();
            }
        }
    }

    /// <summary>
    /// The callback is cleared before the window is destroyed, so a cancelled timer never calls it.
    /// </summary>
    public void StopTime()
    {
        m_RemainTime    = 0.0f;
        m_bTimer        = true;
        m_CallBack      = null;

        StopCoroutine("Coroutine_Time");

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TimerWindow);
    }

    // bClose	: 팝업 자동 제거 여부
	public void SetTime(EType Type, float Timer, string Text = "", bool bClose = false, System.Action CallBack = null)
	{
        m_StratTime	= Time.time;
        m_EndTime	= m_StratTime + Timer;
        m_RemainTime= 0.0f;
        m_bTimer	= true;
        m_CallBack	= CallBack;
        m_bClose	= bClose;
        m_Type      = Type;

        if (m_Type == EType.Normal)
        {
            m_Back1.gameObject.SetActive(true);
            m_Back2.gameObject.SetActive(false);

            m_TextLabel.text	= Text;

            // Only the minute and second components are shown, so 125 s reads 02 : 05, and 3725 s
            // also reads 02 : 05 because the hour is dropped.
            m_Time1.text		= string.Format("{0:00} : {1:00}", System.TimeSpan.FromSeconds(Timer).Minutes, System.TimeSpan.FromSeconds(Timer).Seconds);
        }
        else if (m_Type == EType.Top)
        {
            m_Back1.gameObject.SetActive(false);
            m_Back2.gameObject.SetActive(true);

            // The "00" format rounds the float, so 9.6 shows as 10.
            m_Time2.text		= string.Format("{0:00}", Timer);
        }

        // An active window will not get OnActive again, so the coroutine is restarted here.
        // Otherwise activation starts it.
        if (IsActive() == true)
		{
			StopCoroutine("Coroutine_Time");
			StartCoroutine("Coroutine_Time");
		}
		else
		{
			SetActiveWindow(true);
		}
	}

	private IEnumerator Coroutine_Time()
	{
		while (m_RemainTime >= 0.0f)
		{
            // Elapsed time comes from Time.time rather than frame counting, so frame rate does not
            // change the countdown.
            m_RemainTime = m_EndTime - Time.time;

			if (m_RemainTime >= 0.0f)
			{
				// The extra tween switches on in the last 10 seconds and is never switched off
				// here.
				if (m_RemainTime <= 10.0f)
				{
                    m_Tween.enabled = true;
				}

                if (m_Type == EType.Normal)
                {
                    m_Time1.text = string.Format("{0:00} : {1:00}", 
                        System.TimeSpan.FromSeconds(m_RemainTime).Minutes, System.TimeSpan.FromSeconds(m_RemainTime).Seconds);
                }
                else if (m_Type == EType.Top)
                {
                    m_Time2.text = string.Format("{0:00}",m_RemainTime);
                }
			}

            // The yield also runs on the pass that finds the time negative, so the callback fires
            // one frame after expiry.
            yield return null;
		}

        // Cleared so that a later reactivation does not start the coroutine again.
        m_bTimer = false;

        if (m_CallBack != null)
        {
            m_CallBack();
        }

        if (m_bClose == true)
        {
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TimerWindow);
        }
    }
}
