/*
 * Scrolls the texture offset of a shared material. While enabled it is registered with
 * SharedManager by material name, and the manager drives CustomUpdate. Start hides the renderer,
 * zeroes the offset and schedules the start time. CustomUpdate then waits for that time, shows the
 * renderer and scrolls. When m_AniFrame is positive it hides the renderer after that many seconds,
 * and with m_Loop it waits the delay again. The offset is written to sharedMaterial, so every
 * renderer using that material moves together.
 */
using UnityEngine;

public class CSharedUvAni : MonoBehaviour
{
    public CEffect m_ParentEffect;
    public Vector2 m_ScrollSpeed;
    public float m_StartDelay;
    public float m_AniFrame;
    public bool m_Loop;
    
    float m_StartTime;

    bool m_bStart;
    float m_EndAniFrame;
    bool m_bEndAniFrame;

    Vector2 offset;
    Renderer m_Renderer;

    void Awake()
    {
        m_Renderer = renderer;
    }

    void OnEnable()
    {
        Global.SharedManager.Add(m_Renderer.sharedMaterial.name, this);
    }

    void OnDisable()
    {
        Global.SharedManager.Remove(m_Renderer.sharedMaterial.name, this);
    }

	void Start () {
        m_bStart = false;
        offset = Vector2.zero;
        m_Renderer.sharedMaterial.mainTextureOffset = offset;
        m_Renderer.enabled = false;
        if (m_ParentEffect != null)
        {
            // Divides the field in place: a delay of 1.0 with AttackSpeed 2 becomes 0.5, and loop
            // restarts reuse the scaled value.
            m_StartDelay /= m_ParentEffect.AttackSpeed;
        }
        m_StartTime = Time.time + m_StartDelay;
        if (m_AniFrame > 0)
        {
            m_bEndAniFrame = true;
        }
        

	}

    public void CustomUpdate()
    {
        if (!m_bStart)
        {
            float curTime = Time.time;
            if (m_StartTime <= curTime)
            {
                m_bStart = true;
                m_Renderer.enabled = true;
                if (m_bEndAniFrame)
                {
                    m_EndAniFrame = curTime + m_AniFrame;
                }
            }
        }
        else
        {
            if (m_bEndAniFrame)
            {
                float curTime = Time.time;
                if (m_EndAniFrame <= curTime)
                {
                    m_Renderer.enabled = false;
                    if (m_Loop)
                    {
                        m_bStart = false;
                        // The offset is not reset here, so a looped pass continues scrolling from
                        // where the last one stopped.
                        m_StartTime = Time.time + m_StartDelay;
                    }
                    return;
                }
            }

            if (m_Renderer.enabled)
            {
                offset.x += Time.smoothDeltaTime * m_ScrollSpeed.x;
                offset.y += Time.smoothDeltaTime * m_ScrollSpeed.y;

                m_Renderer.sharedMaterial.mainTextureOffset = offset;
            }
        }
    }
}
