using UnityEngine;

/// <summary>
/// On-screen stick. While it is pressed, position is the direction dragged from the press point,
/// scaled so that m_Radius pixels or more give length 1; it returns to zero on release.
/// </summary>
public class UIJoystick : MonoBehaviour
{
	public float	m_Radius = 80f;
	[HideInInspector]
	public bool		mPressed = false;
	[HideInInspector]
	public Vector2	position = Vector2.zero;

	Vector2 m_Drag = Vector2.zero;

	void OnPress(bool pressed)
	{
		mPressed = pressed;
		m_Drag = Vector2.zero;
		position = Vector2.zero;
	}

	void OnDrag(Vector2 delta)
	{
		m_Drag += delta;
		position = m_Drag / Mathf.Max(m_Radius, m_Drag.magnitude);
	}
}
