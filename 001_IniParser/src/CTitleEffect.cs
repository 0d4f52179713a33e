/*
 * EndAnmation turns on both line scrollers; CUvAni's OnEnable then reruns its Start, so each
 * begins from its delay.
 */
using UnityEngine;

public class CTitleEffect : MonoBehaviour {
    public CUvAni m_TopLine;
    public CUvAni m_BottomLine;

    void Start()
    {
        
    }

    public void EndAnmation()
    {
        m_TopLine.enabled = true;
        m_BottomLine.enabled = true;
    }
}
