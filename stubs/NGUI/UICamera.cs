// Stand-in for NGUI's UICamera: the UI's event camera. There is no touch device; a click is driven with
// UICamera.Click(gameObject): if a UI camera takes events on the object's layer (eventReceiverMask), the object is
// selected (OnSelect) and gets OnClick on all its behaviours, as NGUI sends it (UIButton, UIToggle, own handlers).
// Press(gameObject) sends OnPress(true), Drag(delta) OnDrag to the pressed object, Release() OnPress(false); the touch
// is over the UI while pressed.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> list = new List<UICamera>();
	static GameObject mSelected;
	static bool mClicking;
	static GameObject mPressed;

	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;
	public static bool isOverUI { get { return mClicking || mPressed != null; } }

	public LayerMask eventReceiverMask = -1;

	void Awake() { if (currentCamera == null) currentCamera = GetComponent<Camera>(); }
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		UICamera cam = list.Find(c => (c.eventReceiverMask & (1 << go.layer)) != 0);
		if (cam == null && list.Count > 0) return;
		if (cam != null && cam.GetComponent<Camera>() != null) currentCamera = cam.GetComponent<Camera>();
		if (currentCamera != null) lastTouchPosition = currentCamera.WorldToScreenPoint(go.transform.position);
		mClicking = true;
		try
		{
			if (mSelected != go)
			{
				if (mSelected != null) mSelected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
				mSelected = go;
				go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
			}
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		finally { mClicking = false; }
	}

	public static void Press(GameObject go)
	{
		Release();
		mPressed = go;
		if (currentCamera != null) lastTouchPosition = currentCamera.WorldToScreenPoint(go.transform.position);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}
	public static void Drag(Vector2 delta)
	{
		if (mPressed == null) return;
		lastTouchPosition += delta;
		mPressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
	public static void Release()
	{
		GameObject go = mPressed;
		mPressed = null;
		if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}
}
