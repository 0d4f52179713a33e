using UnityEngine;

/// <summary>
/// Limits the viewport of the camera on its object to the screen rectangle between two widgets
/// (topLeft, bottomRight) as seen by sourceCamera, so a 3D view shows inside a window.
/// </summary>
public class UIViewportSet : MonoBehaviour
{
	public Camera		sourceCamera;
	public Transform	topLeft;
	public Transform	bottomRight;

	public void SetViewPort()
	{
		if (sourceCamera == null || topLeft == null || bottomRight == null) return;	// not placed yet (the caller sets them later)
		Vector3 TL = sourceCamera.WorldToViewportPoint(topLeft.position);
		Vector3 BR = sourceCamera.WorldToViewportPoint(bottomRight.position);
		GetComponent<Camera>().rect = new Rect(TL.x, BR.y, BR.x - TL.x, TL.y - BR.y);
	}
}
