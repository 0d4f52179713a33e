/*
 * Shows one ability line in a reusable scroll list. When the row's data is flagged, an effect
 * object is shown and faded in with an alpha tween, and OnFinishNewEffect rewinds that tween and
 * hides the effect.
 */
using UnityEngine;

public class CWingAbilityCell : global::UIReuseScrollViewCell
{
    public UILabel m_AbilityLabel;

    public GameObject m_Effect;
    public TweenAlpha m_TweenAlpha;

    private CWingAbilityCellData m_Data = null;
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CWingAbilityCellData;

        if (null == m_Data)
            return;

        m_AbilityLabel.text = m_Data.m_szAbility;

        if (true == m_Data.m_bEffect)
        {
            m_Effect.SetActive(true);
            m_TweenAlpha.PlayForward();
        }
        else
        {
            m_Effect.SetActive(false);
        }
    }

    public void OnFinishNewEffect()
    {
        m_TweenAlpha.ResetToBeginning();
        m_Effect.SetActive(false);
    }
}
