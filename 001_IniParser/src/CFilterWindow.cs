/*
 * Shows one filter sprite at a time from m_SpriteList, indexed by EFILTER_ID. Filters can be
 * turned off by themselves or together with closing the window.
 */
using System;
using UnityEngine;

public class CFilterWindow : CWindow
{
    public UISprite[] m_SpriteList;
    public float m_fLowHPRate;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        return;
    }

    protected override void InitWindow()
    {
        return;
    }

    public void FilerStart(EFILTER_ID Type)
    {
        // A filter that is already on returns at once, so the other sprites are not toggled and
        // its state is kept.
        if (m_SpriteList[(int)Type].gameObject.activeSelf == true)
        {
            return;
        }

        for (int i = 0; i < m_SpriteList.Length; ++i)
        {
            m_SpriteList[i].gameObject.SetActive(false);
        }

        m_SpriteList[(int)Type].gameObject.SetActive(true);
    }

    public void FilterAllOff()
    {
        for (int i = 0; i < m_SpriteList.Length; ++i)
        {
            m_SpriteList[i].gameObject.SetActive(false);
        }
    }

    public void FilterOff(TweenAlpha Tween)
    {
        for (int i = 0; i < m_SpriteList.Length; ++i)
        {
            m_SpriteList[i].gameObject.SetActive(false);
        }
        // The given tween is rewound and enabled so it plays from its start, and then the window
        // is deactivated.
        Tween.ResetToBeginning();
        Tween.enabled = true;
        this.SetActiveWindow(false);
    }
}
