/*
 * Shows a waiting window with a spinner and an input-blocking collider, and hides it either at
 * once or after a delay. Only the first instance registers itself as the window manager's waiting
 * window. PlayWaitTime stores a callback and an absolute deadline in m_WaitingTime, and a
 * coroutine checks that deadline every 0.1 s. When the deadline passes, the coroutine either opens
 * a message box carrying the callback or calls the callback directly. Play and PlayWaitTime both
 * begin with StopWaitingTime, which cancels any pending timeout or delayed hide. A delayed Stop
 * reuses the same deadline field.
 */
using UnityEngine;
using System.Collections;

public class CWaitingWindow : CWindow {
    public float m_fClientEndTime;
    public UISprite m_Circle;
    public GameObject m_Collider;

    MsgBoxEvent m_CallEndWaiting;
    float m_WaitingTime = 0f;

    EMSG_BOX_STYLE m_MsgBoxStyle;
    public UIPanel m_Panel;
    int m_DefultDepth;

    protected override void InitWindow() {
        // A later instance returns here without recording its default depth, so its m_DefultDepth
        // stays 0.
        if (Global.WindowMgr.WaitingWindow != null) {
            return;
        }

        Global.WindowMgr.WaitingWindow = this;
        m_DefultDepth = m_Panel.depth;
    }

    protected override void Start() {
        // Stop with no delay deactivates the object, clears any callback and resets the panel
        // depth, so the window starts hidden.
        Stop();
        StopCoroutine("Coroutine_ClientEndTime");        
    }

    public void Play(bool bCircleActive = true, bool bCollider = true) {
        gameObject.SetActive(true);
        m_Circle.gameObject.SetActive(bCircleActive);
        m_Collider.SetActive(bCollider);

        // Cancelling here stops an earlier timeout or delayed Stop from hiding the window that was
        // just shown.
        StopWaitingTime();
    }

    public void SetDepth(int Depth) {
        m_Panel.depth = Depth;
    }

    public void SetDeflutDepth() {
        m_Panel.depth = m_DefultDepth;
    }

    public void PlayWaitTime(MsgBoxEvent CallEndWaiting, EMSG_BOX_STYLE MsgBoxStyle, float WaitingTime = 10f) {
        StopWaitingTime();

        gameObject.SetActive(true);
        m_CallEndWaiting = CallEndWaiting;
        m_MsgBoxStyle = MsgBoxStyle;
        // The deadline is absolute time: with Time.time at 100 and the default 10, the timeout
        // fires at the first check on or after 110.
        m_WaitingTime = Time.time + WaitingTime;
        StartCoroutine("Co_WaitingTime");
    }

    /// <summary>
    /// Zero hides at once. Any other value, such as 2, hides at the first 0.1 s check after
    /// Time.time + 2. The depth reset below happens immediately in both cases.
    /// </summary>
    public void Stop(float WaitingTime = 0f) {
        if(WaitingTime == 0f)
        {
            gameObject.SetActive(false);
            StopWaitingTime();
        }
        else
        {
            m_WaitingTime = Time.time + WaitingTime;
            StartCoroutine("Co_STop_WaitingTime");
        }

        m_Panel.depth = m_DefultDepth;
    }

    void StopWaitingTime() {
        if (m_CallEndWaiting != null) {
            m_CallEndWaiting = null;
        }
        // This stops every coroutine on this component, including a coroutine that calls it.
        StopAllCoroutines();
    }

    IEnumerator Co_WaitingTime() {
        WaitForSeconds Wait = new WaitForSeconds(0.1f);

        while (true) 
        {
            // Because checks run every 0.1 s, expiry can be noticed up to about 0.1 s late.
            if (m_WaitingTime <= Time.time) {
                if (m_CallEndWaiting != null) {
                    // With UNKNOWN, no box is shown and the callback gets true directly. In both
                    // callback branches the waiting window is left active.
                    if (m_MsgBoxStyle != EMSG_BOX_STYLE.UNKNOWN) {
                        Global.WindowMgr.CreateMsgBox(
                            Global.DataMgr.GetInterFaceText(1200), m_MsgBoxStyle, this, m_CallEndWaiting);
                    }
                    else {
                        m_CallEndWaiting(true);
                    }
                   
                }
                else {
                    // With no callback stored, the timeout simply hides the window.
                    gameObject.SetActive(false);
                    StopWaitingTime();
                }
                break;
            }

            yield return Wait;
        }
    }

    IEnumerator Co_STop_WaitingTime()
    {
        WaitForSeconds Wait = new WaitForSeconds(0.1f);

        while (true)
        {
            if (m_WaitingTime <= Time.time)
            {
                gameObject.SetActive(false);
                StopWaitingTime();
                break;
            }

            yield return Wait;
        }
    }
}
