// The start: does what Unity and the first scene would do, and no more. Boot.Start creates the objects
// that the first scene holds and sets their inspector fields; the loop runs frames. Standard input stands
// in for touch and the screen, one command a line:
//   click <path>          clicks the active object whose path ends with <path> (e.g. LoginWindow/Login; click, tap and
//                         submit take the rest of the line as the path)
//   type <path> <text>    types <text> into the UIInput at <path>; submit <path> submits it
//   tap <path>            touches the world object at <path>: the touch ray hits its collider (monster, NPC, ...)
//   drag <path> <dx> <dy> presses the widget at <path> (OnPress) and drags it by dx, dy pixels (OnDrag); release lets go
//   key <KeyCode>         presses a key for one frame (e.g. key Escape)
//   frames <n>            runs n frames (every command runs one frame after it)
//   screen                prints the active windows with their widgets' text and values
//   quit
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Boot
{
	// A scene object made inactive, set up (its inspector fields), then activated, as a scene holds it.
	public static T Add<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		go.SetActive(true);
		return c;
	}

	public static GameObject Child(Component c, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = c.transform;
		return go;
	}

	// The orthographic camera that draws a UI root.
	static Camera UICameraOf(Component c)
	{
		Camera cam = Child(c, "Camera").AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		return cam;
	}

	public static void Start()
	{
		Add<Camera>("Main Camera", c => c.gameObject.tag = "MainCamera");
		Add<CGameManager>("GameManager", g => { g.m_Locale = (ELOCALE)Enum.Parse(typeof(ELOCALE), Environment.GetEnvironmentVariable("GAME_LOCALE") ?? "Korea"); g.m_StoreType = EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE; });
		Add<CAssetBundleManager>("AssetBundleManager", a => a.m_ResourceLoadType = ERESOURCE_LOAD_TYPE.AssetBundleStreaming);
		Add<CSoundAction>("SoundManager");
		Add<CSceneManager>("SceneManager");
		Add<CObjectManager>("ObjectManager");
		Add<PoolManager>("PoolManager", p => p.PrefabPoolCollection = new[] { "NameCard", "MinimapIcon", "RegenGroupCol" }.Select(n => new PrefabPool { Prefab = Resources.Load<PoolObject>("Prefabs/" + n) }).ToList());
		Add<DynamicPoolManager>("DynamicPoolManager", d => { d.PrefabPoolCollection = new List<DynamicPrefabPool>(); d.DynamicPrefabNames = new List<string>(); });
		Add<AutoQuality>("AutoQuality");
		CWindowRoot root = Add<CWindowRoot>("Game UI Root", r =>
		{
			r.m_MainUIRoot = Child(r, "Main");
			r.m_BaseUIRoot = Child(r, "Base");
			r.m_SystemUIRoot = Child(r, "System");
			r.m_UiRoot = r.gameObject.AddComponent<UIRoot>();
			r.m_UICamera2D = UICameraOf(r);
			r.m_UICamera = r.m_UICamera2D.gameObject.AddComponent<UICamera>();
			r.m_CutSceneCamera = Resources.Load("Prefabs/CutSceneCamera") as GameObject;
			r.m_ModelViewCamera = Resources.Load("Prefabs/ModelViewCamera") as GameObject;
			r.m_Icon2D_Prefab = Resources.Load("Prefabs/Icon2D") as GameObject;
			r.m_ItemIcon2D_Prefab = Resources.Load("Prefabs/ItemIcon2D") as GameObject;
			r.m_Icon_Prefab = Resources.Load("Prefabs/Icon") as GameObject;
			r.m_IconEx_Prefab = Resources.Load("Prefabs/IconEx") as GameObject;
			r.m_IconEx2D_Prefab = Resources.Load("Prefabs/IconEx2D") as GameObject;
			r.m_ItemIcon_Prefab = Resources.Load("Prefabs/ItemIcon") as GameObject;
			r.m_BuffIcon_Prefab = Resources.Load("Prefabs/BuffIcon") as GameObject;
			r.m_BuffIcon2D_Prefab = Resources.Load("Prefabs/BuffIcon2D") as GameObject;
		});
		Add<CPopUpRoot>("PopUp Root", p =>
		{
			p.m_PopUpUI = Child(p, "PopUp");
			p.m_InputStop = Child(p, "InputStop");
			p.m_PopupCamera = UICameraOf(p);
			p.m_MsgBox_Prefab = Resources.Load("Windows/MsgBox") as GameObject;
			p.m_MsgBoxCustom_Prefab = Resources.Load("Windows/MsgBoxCustom") as GameObject;
			p.m_MsgBoxEdit_Prefab = Resources.Load("Windows/MsgBoxEdit") as GameObject;
			p.m_MsgBoxTime_Prefab = Resources.Load("Windows/MsgBoxTime") as GameObject;
			p.m_MsgBox3Btn_Prefab = Resources.Load("Windows/MsgBox3Btn") as GameObject;
			p.m_MsgBoxPoint_Prefab = Resources.Load("Windows/MsgBoxPoint") as GameObject;
		});
		// The floating texts: one style for each ENAME_CARD_COLOR_TYPE, rising and fading out over a second.
		Add<CNameCardRoot>("NameCard Root", n =>
		{
			int k = (int)ENAME_CARD_COLOR_TYPE.Max;
			n.m_GradientTop = n.m_GradientBottom = Enumerable.Repeat(Color.white, k).ToArray();
			n.m_Effect = Enumerable.Repeat(UILabel.Effect.Outline, k).ToArray();
			n.m_EffectColor = Enumerable.Repeat(new Color(0f, 0f, 0f), k).ToArray();
			n.m_EffectDistance = Enumerable.Repeat(new Vector2(1f, 1f), k).ToArray();
			n.m_Spacing = new Vector2[k];
			n.m_DamageY = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 50f));
			n.m_DamageA = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
			n.m_UnusedEntry = Child(n, "Unused");
		}, root.transform);
		GameObject waiting = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Windows/WaitingWindow"));
		waiting.transform.parent = root.m_SystemUIRoot.transform;
		Add<CPatch>("PatchSystem", p => { p.m_ConnectPatchServerType = ECONNECT_PATCH_SERVER_TYPE.Dev; p.m_AppVersion = 1.0f; });
		GameObject login = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Windows/LoginWindow"));
		login.transform.parent = root.m_MainUIRoot.transform;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	// A path may end with #n: the n-th (from 1) of the objects it names, as the entries of a pop-up menu.
	public static GameObject Find(string path)
	{
		int k = path.LastIndexOf('#'), n = k > 0 ? int.Parse(path.Substring(k + 1)) : 1;
		string p = (k > 0 ? path.Substring(0, k) : path).Replace("(Clone)", "");
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.gameObject.activeInHierarchy && ("/" + PathOf(t).Replace("(Clone)", "")).EndsWith("/" + p) && --n == 0) return t.gameObject;
		return null;
	}

	public static string ScreenText()
	{
		StringBuilder sb = new StringBuilder();
		foreach (CWindow w in UnityEngine.Object.FindObjectsOfType<CWindow>().Where(w => w.gameObject.activeInHierarchy).OrderBy(w => PathOf(w.transform)))
		{
			sb.AppendLine("[" + w.name.Replace("(Clone)", "") + "]");
			foreach (Component c in w.GetComponentsInChildren<Component>())
			{
				string v = null;
				if (c is UILabel) v = "label \"" + ((UILabel)c).text + "\"";
				else if (c is UIInput) v = "input \"" + ((UIInput)c).value + "\"";
				else if (c is UIToggle) v = "toggle " + (((UIToggle)c).value ? "on" : "off");
				else if (c is UISlider) v = "slider " + ((UISlider)c).value.ToString("0.00");
				else if (c is UIButton) v = "button" + (((UIButton)c).isEnabled ? "" : " (disabled)");
				if (v != null) sb.AppendLine("  " + PathOf(c.transform).Replace("(Clone)", "") + ": " + v);
			}
		}
		return sb.ToString();
	}

	// Frames are paced a little in real time, so that the network's answers arrive between them as on a device.
	public static void Frames(int n) { for (int i = 0; i < n && !Engine.QuitRequested; i++) { Engine.RunFrame(); System.Threading.Thread.Sleep(5); } }
}

public static class Program
{
	public static void Main()
	{
		Boot.Start();
		Boot.Frames(1);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, 3);
			string arg = line.Trim().Substring(w[0].Length).Trim();
			GameObject go = w.Length < 2 ? null : Boot.Find(w[0] == "type" || w[0] == "drag" ? w[1] : arg);
			switch (w[0])
			{
				case "": continue;
				case "quit": return;
				case "frames": Boot.Frames(w.Length > 1 ? int.Parse(w[1]) : 1); break;
				case "screen": Console.Write(Boot.ScreenText()); break;
				case "click": if (go == null) Console.WriteLine("no " + arg); else UICamera.Click(go); break;
				case "type": if (go == null) Console.WriteLine("no " + w[1]); else go.GetComponent<UIInput>().value = w.Length > 2 ? w[2] : ""; break;
				case "submit": if (go == null) Console.WriteLine("no " + w[1]); else go.GetComponent<UIInput>().Submit(); break;
				case "tap": if (go == null || go.GetComponentInChildren<Collider>() == null) Console.WriteLine("no collider at " + arg); else Input.Tap(go.GetComponentInChildren<Collider>()); break;
				case "drag":
					if (go == null) { Console.WriteLine("no " + w[1]); break; }
					string[] d = (w.Length > 2 ? w[2] : "0 0").Split(' ');
					UICamera.Press(go);
					UICamera.Drag(new Vector2(float.Parse(d[0]), float.Parse(d[1])));
					break;
				case "release": UICamera.Release(); break;
				case "key": KeyCode k; if (w.Length > 1 && Enum.TryParse(w[1], out k)) Input.Press(k); else Console.WriteLine("keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode)))); break;
				default: Console.WriteLine("commands: click <path>, type <path> <text>, submit <path>, tap <path>, drag <path> <dx> <dy>, release, key <KeyCode>, frames <n>, screen, quit"); continue;
			}
			Boot.Frames(1);
		}
	}
}
