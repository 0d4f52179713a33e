/*
 * Shakes the parent action's camera on X and Z using the animation curves at index ShakeID, either
 * for a set time or as a loop that runs until StopShakeLoop. Each UpdateCameraPos call adds the
 * curve values at the current time to the given base position and advances that time by
 * Time.deltaTime; a start call applies the first offset at once.
 */
using UnityEngine;

public class CCameraRunDEF : CCameraRun 
{
    private bool m_bLoop;
    private int m_ShakeID;
    private float m_timeCounter;
    private float m_DurationTime;

	public CCameraRunDEF(CCameraAction Parent)
	{
		m_ParentCameraAction = Parent;
		m_RunType = ECAMERA_RUN_TYPE.DEF;
	}
	
	public override void ShakeCurve(int ShakeID,float fTime)
	{
		// A new one-shot or loop shake is ignored while a loop is running.
		if (m_bLoop)
			return;

        m_ShakeID = ShakeID;
        m_DurationTime = fTime;
		m_bShake = true;
        m_timeCounter = 0.0f;
		UpdateCameraPos(m_ParentCameraAction.m_CameraTrans.position);

	}

	public override void StartShakeLoop(int ShakeID)
	{
		if (m_bLoop)
			return;

        m_ShakeID = ShakeID;
        m_DurationTime = 0.0f;
		m_bShake = true;
        m_timeCounter = 0.0f;
		UpdateCameraPos(m_ParentCameraAction.m_CameraTrans.position);
		m_bLoop = true;
	}
	
	public override void StopShakeLoop()
	{
		m_bLoop = false;
		m_bShake = false;
	}

	public override void  UpdateCameraPos(Vector3 CameraPos)
	{
        // A duration of 0 marks loop mode, where the curves keep being sampled past their end with
        // no stop.
        if (m_DurationTime == 0.0f)
        {
            Vector3 Pos;

            Pos = CameraPos;
            Pos.x += m_ParentCameraAction.m_ShakesPosX[m_ShakeID].Evaluate(m_timeCounter);
            Pos.z += m_ParentCameraAction.m_ShakesPosZ[m_ShakeID].Evaluate(m_timeCounter);

            m_ParentCameraAction.m_CameraTrans.position = Pos;
            m_timeCounter += Time.deltaTime;
        }
        else
        {
            // Once the counter reaches the duration, the shake flag clears and the position is
            // left unchanged.
            if (m_timeCounter < m_DurationTime)
            {
                Vector3 Pos;

                Pos = CameraPos;
                Pos.x += m_ParentCameraAction.m_ShakesPosX[m_ShakeID].Evaluate(m_timeCounter);
                Pos.z += m_ParentCameraAction.m_ShakesPosZ[m_ShakeID].Evaluate(m_timeCounter);

                m_ParentCameraAction.m_CameraTrans.position = Pos;
                m_timeCounter += Time.deltaTime;
            }
            else
                m_bShake = false;
        }
	}
}
