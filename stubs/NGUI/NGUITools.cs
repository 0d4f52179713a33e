// Stand-in for NGUI's helpers NGUITools, NGUIText, NGUIMath and NGUIDebug (the members the game calls).
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab (or a new empty object) placed under parent on parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab == null ? new GameObject() : (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		GameObject child = AddChild(go, null);
		child.name = typeof(T).Name;
		T w = child.AddComponent<T>();
		w.depth = depth;
		return w;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite s = AddWidget<UISprite>(go);
		s.atlas = atlas;
		s.spriteName = spriteName;
		return s;
	}

	// One more than the highest widget depth under go.
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static void Destroy(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		if (obj != null) Object.Destroy(obj);
	}

	// The camera that draws the layer.
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera c in Object.FindObjectsOfType<Camera>()) if ((c.cullingMask & (1 << layer)) != 0) return c;
		return null;
	}

	public static void SetActive(GameObject go, bool state, bool compatibilityMode = false) { if (go != null) go.SetActive(state); }

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}
}

public static class NGUIText
{
	// "rrggbb" at offset as an opaque colour.
	public static Color ParseColor(string text, int offset = 0)
	{
		int v = System.Convert.ToInt32(text.Substring(offset, 6), 16);
		return new Color(((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f, 1f);
	}
}

public static class NGUIMath
{
	// Places trans over target (both drawn by the UI camera).
	public static void OverlayPosition(Transform trans, Transform target) { trans.position = target.position; }
}

public class NGUIDebug : MonoBehaviour
{
	public static void Log(params object[] objs) { Debug.Log(string.Join(", ", objs)); }
}
