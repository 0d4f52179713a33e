/*
 * Plays a sprite-sheet flipbook of m_XCount columns by m_YCount rows on a shared material, one
 * cell each m_AniSpeed seconds, driven through SharedManager's CustomUpdate. m_LoopCount 0 repeats
 * forever; otherwise it stops after that many passes.
 */
using UnityEngine;

public class CSharedUvTilingAni : MonoBehaviour
{
    public int m_XCount;
    public int m_YCount;
    public float m_AniSpeed;
    float m_Dealtime;

    public int m_LoopCount;
    private int m_FlagCount;

    float m_XScale;
    float m_YScale;

    int m_XCount2;
    int m_YCount2;

    float m_XPos;
    float m_YPos;

    int m_TimeCnt1;
    /// <summary>
    /// Row counter starting at -2; it advances once per row and wraps after passing m_YCount - 3,
    /// giving m_YCount rows per pass.
    /// </summary>
    int m_TimeCnt2 = -2;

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

    public void CustomUpdate()
    {
        if (m_LoopCount == 0 || m_LoopCount > m_FlagCount)
        {
            // m_Dealtime starts at 0, so the first call shows a cell at once.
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
                    m_FlagCount = m_FlagCount + 1;
                }

                m_TimeCnt1++;

                // m_XCount2 starts at 0, so the first tick always sets the scale; it is set again
                // only if the counts change later.
                if (m_XCount != m_XCount2)
                {
                    float curScaleY = m_Renderer.sharedMaterial.mainTextureScale.y;
                    m_XScale = (float)1 / m_XCount;
                    m_Renderer.sharedMaterial.mainTextureScale = new Vector2(m_XScale, curScaleY);
                    m_XCount2 = m_XCount;
                }

                if (m_YCount != m_YCount2)
                {
                    // Reads the current x scale so that only the y scale changes.
                    float curScaleY = m_Renderer.sharedMaterial.mainTextureScale.x;
                    m_YScale = (float)1 / m_YCount;
                    m_Renderer.sharedMaterial.mainTextureScale = new Vector2(curScaleY, m_YScale);
                    m_YCount2 = m_YCount;
                }

                // Example with 4 by 4: the first tick gives column counter 1 and row counter -2,
                // so x is 0.25 * 0 = 0 and y is 0.25 * 6 = 1.5; later rows give 1.25, 1.0 and
                // 0.75.
                m_XPos = m_XScale * (m_TimeCnt1 - 1);
                m_YPos = m_YScale * (m_YCount - m_TimeCnt2);

                // Checked again because the wrap above may have just finished the last pass, and
                // then no cell is written.
                if (m_LoopCount == 0 || m_LoopCount > m_FlagCount )
                {
                    m_Renderer.sharedMaterial.mainTextureOffset = new Vector2(m_XPos, m_YPos);

                    m_Dealtime = m_AniSpeed;
                    
                }
                
            }
            else
            {
                m_Dealtime -= Time.deltaTime;
            }
        }
    }
}
