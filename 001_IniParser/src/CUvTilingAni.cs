/*
 * Plays a sprite-sheet flipbook on this renderer's own material, one cell each m_AniSpeed seconds,
 * with the same counters and pass limit as the shared variant. A nonzero m_NoRender caps how many
 * cells are written in each pass.
 */
using UnityEngine;

public class CUvTilingAni : MonoBehaviour
{
    // Inspector에서 보여지는 속성값.
    public int m_XCount;
    public int m_YCount;
    public float m_AniSpeed;
    float m_Dealtime;

    public int m_LoopCount;
    private int m_FlagCount;
    public int m_NoRender;
    /// <summary>
    /// Starts at 1 and is reset to 1 on each pass wrap. With m_NoRender 3, counts 1 and 2 pass the
    /// check, so two cells are written per pass.
    /// </summary>
    private int m_NoRenderCnt=1;

    float m_XScale;
    float m_YScale;

    // 이하 내부 속성값.
    int m_XCount2;
    int m_YCount2;

    float m_XPos;
    float m_YPos;

    int m_TimeCnt1;
    int m_TimeCnt2 = -2;

    public void Update()
    {
        if (m_LoopCount == 0 || m_LoopCount > m_FlagCount)
        {
            if (m_Dealtime <= 0)
            {
                if (m_TimeCnt1 > m_XCount - 1)
                {
                    m_TimeCnt2 = m_TimeCnt2 + 1;
                    m_TimeCnt1 = 0;
                }

                if (m_TimeCnt2 > m_YCount - 3)
                {
                    m_TimeCnt2 = -2;
                    m_NoRenderCnt = 1;
                    m_FlagCount = m_FlagCount + 1;
                }
                    
                m_TimeCnt1++;    

                if (m_XCount != m_XCount2)
                {
                    float curScaleY = renderer.material.mainTextureScale.y;
                    m_XScale = (float)1 / m_XCount;       // 정수값으로 나누었을때 정수값이므로 0이 나오게 된다. 그래서 강제로 형변환 하였음.
                    renderer.material.mainTextureScale = new Vector2(m_XScale, curScaleY);
                    m_XCount2 = m_XCount;
                }

                if (m_YCount != m_YCount2)
                {
                    float curScaleY = renderer.material.mainTextureScale.x;
                    m_YScale = (float)1 / m_YCount;       // 정수값으로 나누었을때 정수값이므로 0이 나오게 된다. 그래서 강제로 형변환 하였음.
                    renderer.material.mainTextureScale = new Vector2(curScaleY, m_YScale);
                    m_YCount2 = m_YCount;
                }

                    m_XPos = m_XScale * (m_TimeCnt1 - 1);       //  XScale * numofPos 
                    m_YPos = m_YScale * (m_YCount- m_TimeCnt2);  // YScale * numofPos

                if (m_LoopCount == 0 || m_LoopCount > m_FlagCount)      // loop mode가 아닌 지속타입이어야 한다.
                {
                    // Once the cap is hit, m_Dealtime is not refreshed and stays at or below 0.
                    // The counters then race through the remaining cells one per frame, unseen,
                    // until the pass wraps.
                    if ( m_NoRender == 0 || m_NoRender > m_NoRenderCnt )
                    {
                        renderer.material.mainTextureOffset = new Vector2(m_XPos, m_YPos);    

                        m_Dealtime = m_AniSpeed;
                        m_NoRenderCnt++;
                    }
                }
            }
            else
                m_Dealtime -= Time.deltaTime;
        }
    }
}
