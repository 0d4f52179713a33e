using UnityEngine;

/// <summary>
/// Counts the number on the label of its object from 'from' up or down to 'to'.
/// </summary>
public class TweenCount : UITweener
{
	public float from = 0f;
	public float to = 0f;

	UILabel m_Label;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (m_Label == null)
			m_Label = GetComponent<UILabel>();
		m_Label.text = ((int)Mathf.Lerp(from, to, factor)).ToString();
	}
}
