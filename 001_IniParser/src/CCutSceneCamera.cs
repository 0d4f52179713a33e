/*
 * Eases the cut-scene distance, height and rotation fields toward zoom targets over a given time
 * and sets the main camera's clip planes. SetZoom records the start and target values and starts
 * Co_ZoomUpdate, which lerps each value once per frame and clears m_bZoom when all three have
 * arrived. Calls made while m_bZoom is set are ignored.
 */
using UnityEngine;
using System.Collections;

public class CCutSceneCamera : MonoBehaviour 
{
	public float		m_Dist = 10.0f;	// 타켓과의 거리
	public float		m_Height = 10.0f;	// 카메라의 높이 (효과적인 배경의 높이를 표시하기 위해서)
	public Vector3		m_CamRot = new Vector3(45.0f, 0f, 0f);

	float			m_DistRate;
	float			m_HeightRate;
	float			m_RotRate;

	float			m_ZoomDist;
	float			m_ZoomHeight;
	Vector3			m_ZoomRot;

	float			m_ZoomStartDist;
	float			m_ZoomStartHeight;
	Vector3			m_ZoomStartRot;
	float			m_ZoomDelayTime;
	bool			m_bZoom;

    public void SetZoom(float ZoomDelayTime, float Near, float Far, float ZoomDist, float ZoomHeight, Vector3 ZoomRot)
	{
		if (m_bZoom)
			return;

		m_ZoomDist = ZoomDist;
		m_ZoomHeight = ZoomHeight;
		m_ZoomRot = ZoomRot;
		m_ZoomDelayTime = ZoomDelayTime;

		m_ZoomStartDist = m_Dist;
		m_ZoomStartHeight = m_Height;
		m_ZoomStartRot = m_CamRot;

		// Each rate reduces to 1 / ZoomDelayTime, so every part takes the same time; for example,
		// 2 seconds gives 0.5 per second. If a part's start equals its target, the expression is
		// infinity times zero, which is NaN, and because NaN < 1 is false that part snaps at once.
		m_DistRate = 1.0f / Mathf.Abs(m_ZoomStartDist - ZoomDist) * (Mathf.Abs(m_ZoomStartDist - ZoomDist) / ZoomDelayTime);
		m_HeightRate = 1.0f / Mathf.Abs(m_ZoomStartHeight - ZoomHeight) * (Mathf.Abs(m_ZoomStartHeight - ZoomHeight) / ZoomDelayTime);
		m_RotRate = 1.0f / Vector3.Distance(m_ZoomStartRot, ZoomRot) * (Vector3.Distance(m_ZoomStartRot, ZoomRot) / ZoomDelayTime);

		Camera.main.farClipPlane = Far;
		Camera.main.nearClipPlane = Near;
		m_bZoom = true;
		StartCoroutine("Co_ZoomUpdate");
	}

	public void ResetZoom()
	{
		if (m_bZoom)
			return;

		// Returns to camera option 0's follow values and reuses the last zoom time; before any
		// SetZoom that time is 0, the rates become infinite and the reset snaps within one frame.
		SCameraOption option = Global.GameMgr.m_Option.CameraOptions[0];
        SetZoom(m_ZoomDelayTime, option.Near, option.Far, option.FollowDist, option.FollowHeight, new Vector3(option.FollowRot, 0.0f, 0.0f));
	}

    private IEnumerator Co_ZoomUpdate()
    {
        float DistDelta = 0.0f;
        float HeightDelta = 0.0f;
        float RotDelta = 0.0f;
        bool bDist = false;
        bool bHeight = false;
        bool bRot = false;

        while (m_bZoom)
        {
            DistDelta += Time.deltaTime * m_DistRate;
            HeightDelta += Time.deltaTime * m_HeightRate;
            RotDelta += Time.deltaTime * m_RotRate;

            // Each part snaps to its target on reaching 1.
            if (DistDelta < 1.0f)
                m_Dist = Mathf.Lerp(m_ZoomStartDist, m_ZoomDist, DistDelta);
            else
            {
                m_Dist = m_ZoomDist;
                bDist = true;
            }

            if (HeightDelta < 1.0f)
                m_Height = Mathf.Lerp(m_ZoomStartHeight, m_ZoomHeight, HeightDelta);
            else
            {
                m_Height = m_ZoomHeight;
                bHeight = true;
            }

            if (RotDelta < 1.0f)
                m_CamRot = Vector3.Lerp(m_ZoomStartRot, m_ZoomRot, RotDelta);
            else
            {
                m_CamRot = m_ZoomRot;
                bRot = true;
            }

            if (bDist && bHeight && bRot)
                m_bZoom = false;

            yield return null;
        }
    }
}
