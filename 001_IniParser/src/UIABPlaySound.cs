using UnityEngine;

/// <summary>
/// Plays a sound effect of the sound table (loaded from the asset bundles) when the widget it sits
/// on gets the chosen input.
/// </summary>
public class UIABPlaySound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
	}

	public int		m_ID = 0;
	public Trigger	trigger = Trigger.OnClick;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			Global.SoundAction.PlaySFX((uint)m_ID, false);
	}
}
