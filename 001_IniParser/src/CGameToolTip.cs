/*
 * Shows one shared popup tooltip with text and an optional atlas icon, placed near the last touch
 * or mouse point. Each static Show overload fetches the window, activates it if it is hidden, and
 * calls a public SetTip. That SetTip stops any running close coroutines and sets the close flags,
 * then calls a private SetTip that sets the text, sizes and positions the background (Resize) and
 * lays out its children (Reposition). The tip closes on input, meaning any touch or mouse release
 * checked every frame, or after a timer of CloseTime seconds, and either way ends in HideTip.
 */
using UnityEngine;
using System.Collections;

public class CGameToolTip : CWindow
{
	public UISprite		m_Back;
	public UILabel		m_TextLable;
	public UISprite		m_IconPos; //Icon Background
	public UISprite		m_Icon; //Icon
	public UI2DSprite	m_Icon2D;

	private bool		m_bInputClose = false;
	private bool		m_bTimeClose = false;
	private float		m_CloseTime = 0.0f;

	/// <summary>
	/// Padding added to the text size; half of its x is the inset of the icon and the text from the
	/// box corner.
	/// </summary>
	private Vector3		m_Offset = new Vector3(20, 20, 0);

	protected override void InitWindow()
	{

	}

	private void SetPosition(Vector3 Size)
	{
		Vector2 MousePosition = UICamera.lastTouchPosition;

		Camera PopupCamera = Global.WindowMgr.PopUp_Root.m_PopupCamera;
		if (PopupCamera != null)
		{
			// Turns the pointer into viewport fractions; temp holds the box size in the same
			// fractions, derived from the popup camera's orthographic size and the parent's scale.
			MousePosition.x = Mathf.Clamp01(MousePosition.x / Screen.width);
			MousePosition.y = Mathf.Clamp01(MousePosition.y / Screen.height);

			float Ratio = PopupCamera.orthographicSize / m_Back.transform.parent.lossyScale.y;
			float Height = Screen.height * 0.5f / Ratio;

			Vector2 temp = new Vector2(Height * Size.x / Screen.width, Height * Size.y / Screen.height);

			// Keeps the anchor at least one box width from the right edge and one box height above
			// the bottom, so the box, which extends right and down, stays on screen.
			MousePosition.x = Mathf.Min(MousePosition.x, 1.0f - temp.x);
			MousePosition.y = Mathf.Max(MousePosition.y, temp.y);

			m_Back.transform.position = PopupCamera.ViewportToWorldPoint(MousePosition);

			// Snaps the resulting local position to whole units.
			MousePosition = m_Back.transform.localPosition;
			MousePosition.x = Mathf.Round(MousePosition.x);
			MousePosition.y = Mathf.Round(MousePosition.y);
			m_Back.transform.localPosition = MousePosition;
		}
	}

	private void Resize(bool bIcon = false)
	{
		// Example: a printed size of 100x30 with no icon gives a 120x50 background; with a 40x40
		// icon it gives 165x60, that is 100+40+5+20 wide by max(40,30)+20 high.
		Vector3 size = m_TextLable.printedSize;

		if (bIcon)
		{
			size.x += m_IconPos.width + 5;
			size.y = Mathf.Max(m_IconPos.height, size.y);
		}

		if (m_Back != null)
		{
			size.x += m_Offset.x;
			size.y += m_Offset.y;

			m_Back.width = Mathf.RoundToInt(size.x);
			m_Back.height = Mathf.RoundToInt(size.y);
		}

		// Positioning needs the final size, so it runs last.
		SetPosition(size);
	}

	private void Reposition(bool bIcon = false)
	{
		if (bIcon)
		{
			Vector3 pos = m_IconPos.transform.localPosition;
			// With the default offset the icon sits at (10,-10) and the text at (10 + icon width +
			// 5, -10), which matches the width Resize reserved.
			pos.x = Mathf.RoundToInt(m_Offset.x / 2);
			pos.y = Mathf.RoundToInt(m_Offset.x / 2) * (-1);
			m_IconPos.transform.localPosition = pos;

			pos = m_TextLable.transform.localPosition;
			pos.x = Mathf.RoundToInt(m_Offset.x / 2) + m_IconPos.width + 5;
			pos.y = Mathf.RoundToInt(m_Offset.x / 2) * (-1);
			m_TextLable.transform.localPosition = pos;
		}
		else
		{
			Vector3 pos = new Vector3();
			pos = m_TextLable.transform.localPosition;
			pos.x = Mathf.RoundToInt(m_Offset.x / 2);
			pos.y = Mathf.RoundToInt(m_Offset.x / 2) * (-1);
			m_TextLable.transform.localPosition = pos;
		}
	}

	public void HideTip()
	{
		SetActiveWindow(false);
	}

	public void SetTip(string tooltipText, bool bInputClose)
	{
		// StopCoroutine by name stops runs started by the same name, so a new tip cancels the
		// previous tip's close checks before they can hide it.
		StopCoroutine("Coroutine_TimeClose");
		StopCoroutine("Coroutine_InuptClose");

		m_bInputClose = bInputClose;
		m_bTimeClose = false;
		m_CloseTime = 0;

		SetTip(tooltipText);

		if (m_bInputClose)
		{
			StartCoroutine("Coroutine_InuptClose");
		}
	}

	public void SetTip(string tooltipText, float CloseTime)
	{
		StopCoroutine("Coroutine_TimeClose");
		StopCoroutine("Coroutine_InuptClose");

		StartCoroutine("Coroutine_InuptClose");

		// A non-positive time falls back to closing on input only.
		if (CloseTime <= 0)
		{
			SetTip(tooltipText, true);
			return;
		}

		m_bTimeClose = true;
		m_CloseTime = CloseTime;
		// A timed tip also closes on input, whichever happens first.
		m_bInputClose = true;

		SetTip(tooltipText);

		if (m_bTimeClose)
		{
			StartCoroutine("Coroutine_TimeClose");
		}
	}
	
	private void SetTip(string tooltipText)
	{
		m_TextLable.text = tooltipText;
		Resize(false);
		Reposition(false);

		m_IconPos.gameObject.SetActive(false);
	}

	public void SetTip(string tooltipText, uint AtlasID, bool bInputClose)
	{
		StopCoroutine("Coroutine_TimeClose");
		StopCoroutine("Coroutine_InuptClose");

		m_bInputClose = bInputClose;
		m_bTimeClose = false;
		m_CloseTime = 0;

		SetTip(tooltipText, AtlasID);

		if (m_bInputClose)
		{
			StartCoroutine("Coroutine_InuptClose");
		}
	}

	public void SetTip(string tooltipText, uint AtlasID, float CloseTime)
	{
		StopCoroutine("Coroutine_TimeClose");
		StopCoroutine("Coroutine_InuptClose");

		StartCoroutine("Coroutine_InuptClose");

		if (CloseTime <= 0)
		{
			SetTip(tooltipText, AtlasID, true);
			return;
		}

		m_bTimeClose = true;
		m_CloseTime = CloseTime;
		m_bInputClose = true;

		SetTip(tooltipText, AtlasID);

		if (m_bTimeClose)
		{
			StartCoroutine("Coroutine_TimeClose");
		}
	}

	private void SetTip(string tooltipText, uint AtlasID)
	{
		m_TextLable.text = tooltipText;
		Resize(true);
		Reposition(true);


		// Set sprite.
		SetSprite(AtlasID);

		m_IconPos.gameObject.SetActive(true);
	}

	private void SetSprite(uint AtlasID)
	{
		// Tries the atlas sprite first and then the 2D sprite; only one of them is shown, or
		// neither if both lookups fail.
		if (!Global.DataMgr.SetAtlasSprite(AtlasID, m_Icon))
		{
			m_Icon.gameObject.SetActive(false);
			if (!Global.DataMgr.SetAtlasSprite2D(AtlasID, m_Icon2D, true))
			{
				m_Icon2D.gameObject.SetActive(false);
			}
			else
			{
				m_Icon2D.gameObject.SetActive(true);
			}
		}
		else
		{
			m_Icon.gameObject.SetActive(true);
			m_Icon2D.gameObject.SetActive(false);
		}
	}

	IEnumerator Coroutine_InuptClose()
	{
		// Skipping the first frame keeps the release that opened the tip from closing it straight
		// away.
		yield return 0;

		while (m_bInputClose)
		{
			bool bClose = false;
			// Any touch, or a left or right mouse-button release, closes the tip.
			if (Input.touchCount >= 1)
			{
				bClose = true;
			}

			if (Input.GetMouseButtonUp(0))
			{
				bClose = true;
			}

			if (Input.GetMouseButtonUp(1))
			{
				bClose = true;
			}

			if (bClose)
			{
				m_bInputClose = false;
				HideTip();
			}
			yield return 0;
		}
	}

	IEnumerator Coroutine_TimeClose()
	{
		// A negative time skips the wait, though the public overloads start this coroutine only
		// for positive times.
		if (0 <= m_CloseTime)
			yield return new WaitForSeconds(m_CloseTime);

		m_bTimeClose = false;
		HideTip();
	}

	public static void Show(string text, bool bInputClose = true)
	{
		CGameToolTip GameToolTip =
			Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (GameToolTip != null)
		{
			// Reuses the same window each time and activates it only if it is hidden, before
			// setting the new tip.
			if (GameToolTip.IsActive() == false)
			{
				GameToolTip.SetActiveWindow(true);
			}

			GameToolTip.SetTip(text, bInputClose);
		}
	}

	public static void Show(string text, float CloseTime)
	{
		CGameToolTip GameToolTip =
			Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (GameToolTip != null)
		{
			if (GameToolTip.IsActive() == false)
			{
				GameToolTip.SetActiveWindow(true);
			}

			GameToolTip.SetTip(text, CloseTime);
		}
	}

	public static void Show(string text, uint AtlasID, bool bInputClose = true)
	{
		CGameToolTip GameToolTip =
			Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (GameToolTip != null)
		{
			if (GameToolTip.IsActive() == false)
			{
				GameToolTip.SetActiveWindow(true);
			}

			GameToolTip.SetTip(text, AtlasID, bInputClose);
		}
	}

	public static void Show(string text,  uint AtlasID, float CloseTime)
	{
		CGameToolTip GameToolTip =
			Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (GameToolTip != null)
		{
			if (GameToolTip.IsActive() == false)
			{
				GameToolTip.SetActiveWindow(true);
			}

			GameToolTip.SetTip(text, AtlasID, CloseTime);
		}
	}
}
