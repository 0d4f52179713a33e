using UnityEngine;

/// <summary>
/// Counts an amount of points (gold, crystals, HP ...) on the label of its object from 'from' to
/// 'to', with thousands separators. value is the amount shown now.
/// </summary>
public class TweenCountPoint : UITweener
{
	public double from = 0;
	public double to = 0;

	UILabel m_Label;
	double m_Value = 0;

	public double value
	{
		get { return m_Value; }
		set
		{
			m_Value = value;
			if (m_Label == null)
				m_Label = GetComponent<UILabel>();
			m_Label.text = string.Format("{0:n0}", (long)value);
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}
}
