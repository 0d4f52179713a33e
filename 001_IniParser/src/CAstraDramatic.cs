/*
 * Shows an icon sprite, plays an entry position tween together with a fade tween, and can push a
 * second position tween further right each time TweenDunch is called. TweenAlphaFinished destroys
 * the whole GameObject.
 */
using UnityEngine;

public class CAstraDramatic : MonoBehaviour 
{

    public UI2DSprite m_Image;
    public TweenPosition m_DramaticTweenPos;
    public TweenPosition m_DramaticTweenDunch;
    public TweenAlpha m_DramaticAlpha;


    public void Init(uint IconId)
    {
        Global.DataMgr.SetAtlasSprite2D(IconId, m_Image, true);

        TweenPlay();

    }


    public void TweenDunch()
    {
        // A finished tween restarts from its old target; a running one restarts from where it is
        // now, so it does not jump. Either way the target moves 100 along x. Finished at x 0 gives
        // 0 to 100; caught at x 50 while heading to 100 gives 50 to 200.
        if (m_DramaticTweenDunch.value == m_DramaticTweenDunch.to)
        {
            m_DramaticTweenDunch.from = m_DramaticTweenDunch.to;
            m_DramaticTweenDunch.to = new Vector3(m_DramaticTweenDunch.to.x + 100, m_DramaticTweenDunch.to.y, m_DramaticTweenDunch.to.z);
        }
        else
        {
            m_DramaticTweenDunch.from = m_DramaticTweenDunch.value;
            m_DramaticTweenDunch.to = new Vector3(m_DramaticTweenDunch.to.x + 100, m_DramaticTweenDunch.to.y, m_DramaticTweenDunch.to.z);
        }

        
        m_DramaticTweenDunch.gameObject.SetActive(true);
        m_DramaticTweenDunch.ResetToBeginning();
        m_DramaticTweenDunch.PlayForward();
    }


    public void TweenAlphaFinished()
    {
        GameObject.Destroy(this.gameObject);
    }

    void TweenPlay()
    {
        m_DramaticTweenPos.gameObject.SetActive(true);
        m_DramaticAlpha.gameObject.SetActive(true);
        m_DramaticTweenPos.PlayForward();
        m_DramaticAlpha.PlayForward();
    }
}
