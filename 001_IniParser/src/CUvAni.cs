/*
 * Scrolls this renderer's own material instance, driven by Unity's Update. It waits a start delay
 * scaled by the parent's AttackSpeed, then shows the renderer and advances the offset. When
 * m_AniFrame is positive it hides the renderer after that many seconds, and with m_Loop it repeats
 * after the delay.
 */
using UnityEngine;

public class CUvAni : MonoBehaviour
{
    public CEffect m_ParentEffect;
    public Vector2 m_ScrollSpeed;
    public float m_StartDelay;
    public float m_AniFrame;
    public bool m_Loop;
    
    float m_StartTime;
    /// <summary>
    /// Scaled copy of m_StartDelay, so repeated enables do not divide the inspector value again.
    /// </summary>
    float m_CurStartDelay;

    bool m_bStart;
    float m_EndAniFrame;
    bool m_bEndAniFrame;

    Vector2 offset;
    Renderer m_Renderer;

    void Awake()
    {
        m_Renderer = renderer;
    }

	void Start () {
        m_bStart = false;
        offset = Vector2.zero;
        // material (not sharedMaterial) gives this renderer its own copy, so other objects using
        // the material do not move.
        m_Renderer.material.mainTextureOffset = offset;
        m_Renderer.enabled = false;
        m_CurStartDelay = m_StartDelay;
        if (m_ParentEffect != null)
        {
            m_CurStartDelay /= m_ParentEffect.AttackSpeed;
        }
        m_StartTime = Time.time + m_CurStartDelay;
        if (m_AniFrame > 0)
        {
            m_bEndAniFrame = true;
        }
        

	}

    //MonoBehavior 가 enable될때마다 이 method가 invoke된다.
    void OnEnable()
    {
        // On first activation Unity also calls Start after OnEnable, so the reset runs twice;
        // later enables rely on this call to restart.
        Start();
    }


	void Update () {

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
                        // The offset is kept, so a looped pass resumes scrolling from where it
                        // stopped.
                        m_StartTime = Time.time + m_CurStartDelay;
                    }
                    return;
                }
            }

            if (m_Renderer.enabled)
            {
                offset.x += Time.smoothDeltaTime * m_ScrollSpeed.x;     // 프레임에 의존하지 않고 순수한 시간 값을 얻기 위해 Time.time 대신 Time.smoothDeltaTime을 사용.
                offset.y += Time.smoothDeltaTime * m_ScrollSpeed.y;

                m_Renderer.material.mainTextureOffset = offset;
            }
        }
    }
}
