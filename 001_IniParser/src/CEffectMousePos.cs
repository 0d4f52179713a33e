/*
 * Shows a marker effect that persists across scene loads. SetPos activates it, moves it and
 * restarts its animation from the start, and OnEndAnimation hides it again.
 */
using UnityEngine;

public class CEffectMousePos : MonoBehaviour
{
    GameObject m_GO;
    Transform m_Trans;

    Animation m_Animation;

    void Awake()
    {
        m_GO = gameObject;
        m_Trans = transform;
        m_Animation = animation;

        DontDestroyOnLoad(m_GO);

    }

    public void OnEndAnimation()
    {
        if(m_GO.activeSelf)
            m_GO.SetActive(false);
    }
    public void SetPos(Vector3 pos)
    {
        if (!m_GO.activeSelf)
            m_GO.SetActive(true);

        m_Trans.position = pos;

        m_Animation.Stop();
        m_Animation.Play();
    }
}
