/*
 * Loading screen: activation picks a random tooltip and background image from Global.DataMgr, and
 * UpdateLoading animates the progress slider toward each reported value.
 */
using UnityEngine;

public class CLoadingWindow : CWindow
{
    public UI2DSprite m_LoadingBack;
    public UILabel m_Label;
    public UILabel m_ToolTipLabel;
    public TweenSlider m_LoadingSlider;

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        gameObject.SetActive( bActive );

        if ( true == bActive )
        {
            SetLoading();
        }
    }

    void SetLoading()
    {
        SLoadingInfo? info = Global.DataMgr.GetRandomLoadingInfo();
        if (true == info.HasValue)
        {
            m_ToolTipLabel.text = info.Value.ToolTipText;
            Global.DataMgr.SetAtlasSprite2D( info.Value.ImageId, m_LoadingBack, true );
        }
    }

    public void UpdateLoading(string str, float fProgress)
    {
        m_Label.text = str;

        // Tween length is 0.5 s when progress advances, 0.1 s when it reaches 1.0, and 0
        // otherwise; e.g. a slider at 0.6 given 0.4 snaps back at once.
        float fLoadingTime = 0.0f;
        if ( m_LoadingSlider.value < fProgress )
        {
            fLoadingTime = fProgress >= 1.0f ? 0.1f : 0.5f;
        }

        TweenSlider.Begin( m_LoadingSlider.gameObject, fLoadingTime, fProgress );
    }

    /// <summary>
    /// Sets the label and slider value directly, without a tween.
    /// </summary>
    public void SetLoading(string str, float fProgress)
    {
        m_Label.text = str;
        m_LoadingSlider.value = fProgress;
    }

}
