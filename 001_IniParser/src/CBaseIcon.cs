using UnityEngine;

/// <summary>
/// Base of the item, skill and point icons (CIcon on an atlas sprite, CIcon2D on a Unity sprite).
/// Data is whatever the owner attached to the icon and reads back in its click handler.
/// </summary>
public abstract class CBaseIcon : MonoBehaviour
{
	protected object m_Data = null;

	public abstract object Data { get; set; }

	/// <summary>
	/// Plays sound Id when the icon gets the given input.
	/// </summary>
	public abstract void SetSound(uint Id, UIABPlaySound.Trigger Trigger);
}
