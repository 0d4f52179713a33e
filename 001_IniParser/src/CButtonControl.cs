using UnityEngine;

/// <summary>
/// Button shared by the windows: an NGUI button with its background sprite, label, highlight and
/// lock overlay. m_TempData carries whatever the window needs back in its click handler (an index,
/// an enum or a table record); m_InspectorTempData is the same set in the inspector.
/// </summary>
public class CButtonControl : MonoBehaviour
{
	public UIButton		m_Button;
	public UISprite		m_Background;
	public UILabel		m_Label;
	public GameObject	m_Highlight;
	public UISprite		m_Lock;

	public int			m_InterfaceTextID = 0;		// id of the text that names what the button opens
	public uint			m_InspectorTempData = 0;
	[HideInInspector]
	public dynamic		m_TempData = null;

	bool	m_bSaved = false;
	Color	m_DefaultColor;
	string	m_NormalSprite;

	/// <summary>
	/// Keeps the colour and sprite the button had first, to go back to; later calls keep them.
	/// </summary>
	void SaveDefault()
	{
		if (m_bSaved)
			return;
		m_DefaultColor = m_Button.defaultColor;
		m_NormalSprite = m_Background.spriteName;
		m_bSaved = true;
	}

	public void SetText(uint InterfaceTextID)
	{
		m_Label.text = Global.DataMgr.GetInterFaceText(InterfaceTextID);
	}

	public void SetText(string Text)
	{
		m_Label.text = Text;
	}

	public void SetEnabled(bool bEnable)
	{
		m_Button.isEnabled = bEnable;
	}

	/// <summary>
	/// Tints the button with its disabled colour while it stays clickable, e.g. for the options
	/// that are not chosen. The colour is also the button's default so hover does not undo it.
	/// </summary>
	public void SetDisabledColor(bool bDisabled)
	{
		SaveDefault();
		Color color = bDisabled ? m_Button.disabledColor : m_DefaultColor;
		m_Background.color = color;
		m_Button.defaultColor = color;
	}

	/// <summary>
	/// Shows the disabled sprite while the button stays clickable.
	/// </summary>
	public void SetDisabledSprite(bool bDisabled)
	{
		SaveDefault();
		m_Background.spriteName = bDisabled ? m_Button.disabledSprite : m_NormalSprite;
		m_Button.normalSprite = m_Background.spriteName;
	}

	public void SetBackground(bool bShow)
	{
		m_Background.enabled = bShow;
	}

	public void SetHighlight(bool bHighlight)
	{
		m_Highlight.SetActive(bHighlight);
	}

	public void SetLock(bool bLock)
	{
		m_Lock.gameObject.SetActive(bLock);
	}

	public void SetLockSprite(int Width, int Height)
	{
		m_Lock.width = Width;
		m_Lock.height = Height;
	}

	/// <summary>
	/// Sets the background sprite from the atlas table by id; the button keeps it on hover.
	/// </summary>
	public void SetSprite(uint SpriteID)
	{
		SaveDefault();
		Global.DataMgr.SetAtlasSprite(SpriteID, m_Background);
		m_NormalSprite = m_Background.spriteName;
		m_Button.normalSprite = m_NormalSprite;
	}

	/// <summary>
	/// Resizes the background and the click area around the button's centre.
	/// </summary>
	public void SetSize(int Width, int Height)
	{
		m_Background.width = Width;
		m_Background.height = Height;

		BoxCollider Collider = GetComponent<BoxCollider>();
		if (Collider != null)
			Collider.size = new Vector3(Width, Height, 0);
	}
}
