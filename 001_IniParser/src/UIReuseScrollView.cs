using UnityEngine;

/// <summary>
/// Scroll view of a UIReuseGrid; its UIPanel clips the list. A drag on it scrolls the grid and the
/// list glides on after release until it slows down or StopScroll. The vertical scroll bar shows
/// how far the list is scrolled, and setting its value scrolls the list there.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIReuseScrollView : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;

	[HideInInspector]
	public UIReuseGrid m_Grid = null;		// set by the grid's InitData

	UIPanel	m_Panel;
	float	m_Momentum = 0f;
	float	m_BarValue = 0f;
	bool	m_bBarSet = false;			// the bar has shown m_BarValue since this view set it
	bool	m_bPressed = false;

	public UIPanel panel
	{
		get
		{
			if (m_Panel == null)
				m_Panel = GetComponent<UIPanel>();
			return m_Panel;
		}
	}

	public void StopScroll()
	{
		m_Momentum = 0f;
	}

	/// <summary>
	/// Called by the grid after it scrolled: Value is 0 at the top and 1 at the end.
	/// </summary>
	public void UpdateScrollBar(float Value)
	{
		// A value set on the bar since (a tab going back to the top) wins; LateUpdate scrolls there.
		if (m_bBarSet && verticalScrollBar.value != m_BarValue)
			return;
		m_BarValue = Value;
		if (verticalScrollBar != null)
		{
			verticalScrollBar.value = Value;
			m_bBarSet = true;
		}
	}

	void OnPress(bool bPressed)
	{
		m_bPressed = bPressed;
		if (bPressed)
			m_Momentum = 0f;
	}

	void OnDrag(Vector2 Delta)
	{
		if (m_Grid == null)
			return;

		m_Momentum = Delta.y;
		m_Grid.Scroll(Delta.y);
	}

	void LateUpdate()
	{
		if (m_Grid == null)
			return;

		if (verticalScrollBar != null && verticalScrollBar.value != m_BarValue)
		{
			m_BarValue = verticalScrollBar.value;
			m_Grid.SetDragAmount(m_BarValue);
		}

		if (!m_bPressed && Mathf.Abs(m_Momentum) > 0.1f)
		{
			m_Momentum *= 0.9f;
			m_Grid.Scroll(m_Momentum);
		}
	}
}
