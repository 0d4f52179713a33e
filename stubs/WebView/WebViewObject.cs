// Stand-in for the in-app web view plug-in: it keeps the page address, margins and visibility and
// draws nothing; the window's own close button closes it.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string m_URL;
	public bool m_Visible;
	public int m_Left, m_Top, m_Right, m_Bottom;
	private Action<string> m_Callback;

	public void Init(Action<string> cb = null) { m_Callback = cb; }
	public void LoadURL(string url) { m_URL = url; }
	public void SetMargins(int left, int top, int right, int bottom) { m_Left = left; m_Top = top; m_Right = right; m_Bottom = bottom; }
	public void SetVisibility(bool v) { m_Visible = v; }
}
