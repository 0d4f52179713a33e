/*
 * Scrolls this renderer's material by speeds read from two AnimationCurves: each frame adds
 * smoothDeltaTime times the curve value at the elapsed time. A cycle lasts as long as the later
 * last key of the two curves, 3 seconds by default. At the end the renderer is hidden; with m_Loop
 * it resets the offset and restarts at once.
 */
using UnityEngine;

//
// Summary					: 엔진에 내장된 EditorCurve (엔진에서는 AnimationCurve라고 표기한다)을 이용해 UV Scrolling 을 하는 code.
//

public class CUvAniCurve : MonoBehaviour
{
	// Inspector에 표시
    public bool m_Loop;
	public AnimationCurve offsetCurveX = new AnimationCurve(
 		new Keyframe(0,0), 
		new Keyframe(3,0)
	);
	public AnimationCurve offsetCurveY = new AnimationCurve(
 		new Keyframe(0,0), 
		new Keyframe(3,0)
	);

    // 내부적 사용.
    float m_UvAniStartTime;		// UvAni가 시작하는 시간을 적용합니다.
    /// <summary>
    /// Running offsets built from curve speeds, not offsets read directly from the curves.
    /// </summary>
    float offset_X;
    float offset_Y;


	void Start () 
	{

        m_UvAniStartTime = Time.time;
	}


	void Update () 
	{


		Keyframe[] keyframes = offsetCurveX.keys;
		Keyframe[] keyframes2 = offsetCurveY.keys;
		float maxTime = keyframes[keyframes.Length - 1].time;
		float maxTime2 = keyframes2[keyframes2.Length - 1].time;
		float maxAniTime = Mathf.Max(maxTime, maxTime2);
        if (m_UvAniStartTime + maxAniTime <= Time.time)
        {
            renderer.enabled = false;
            if (m_Loop)
            {
                renderer.material.mainTextureOffset = Vector2.zero;
                offset_X = 0;
                offset_Y = 0;
                m_UvAniStartTime = Time.time;
                renderer.enabled = true;
            }
        }
        // Without m_Loop the renderer stays disabled after the cycle, so nothing more is written.
        if (renderer.enabled)
        {
            float timer = Time.time - m_UvAniStartTime; // 경과시간.

			offset_X += Time.smoothDeltaTime * offsetCurveX.Evaluate(timer);
			offset_Y += Time.smoothDeltaTime * offsetCurveY.Evaluate(timer);


			Vector2 offset = new Vector2(offset_X, offset_Y);

			renderer.material.mainTextureOffset = offset;
        }
	}
}
