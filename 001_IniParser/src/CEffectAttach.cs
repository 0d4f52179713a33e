/*
 * Effect variant that forwards an externally set scale to each of its attach controls, warning
 * when none are assigned.
 */
using UnityEngine;

public class CEffectAttach : CEffect
{
    public CEffectAttachControl[] m_Controls;

    public override void SetSacleFormAttachControl(float scale)
    {
        if (m_Controls == null)
        {
            Debug.LogWarning("controls is null");
            return;
        }
        for (int i = 0; i < m_Controls.Length; ++i)
        {
            m_Controls[i].SetScale(scale);
        }
    }
}
