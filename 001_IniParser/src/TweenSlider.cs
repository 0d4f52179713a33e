using UnityEngine;

/// <summary>
/// Moves the slider or progress bar of its object from 'from' to 'to'.
/// </summary>
public class TweenSlider : UITweener
{
	public float from = 0f;
	public float to = 1f;

	UIProgressBar m_Bar;

	public float value
	{
		get { return Bar.value; }
		set { Bar.value = value; }
	}

	UIProgressBar Bar
	{
		get
		{
			if (m_Bar == null)
				m_Bar = GetComponent<UIProgressBar>();
			return m_Bar;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>
	/// Tweens the bar on go from where it stands to Value over Duration seconds; at once when
	/// Duration is 0.
	/// </summary>
	public static TweenSlider Begin(GameObject go, float Duration, float Value)
	{
		TweenSlider comp = go.GetComponent<TweenSlider>();
		if (comp == null)
			comp = go.AddComponent<TweenSlider>();

		comp.from = comp.value;
		comp.to = Value;
		comp.duration = Duration;

		if (Duration <= 0f)
		{
			comp.value = Value;
			comp.enabled = false;
			return comp;
		}

		comp.ResetToBeginning();
		comp.PlayForward();
		return comp;
	}
}
