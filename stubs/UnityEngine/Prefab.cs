// Stand-in for the Unity engine: prefabs, read from a small text file (<name>.prefab), one statement a line:
//   # comment
//   child <path>             the following lines apply to the object at <path> below the root, made if missing ("." = root)
//   inactive                 the current object starts inactive
//   tag <name>               the current object's tag (e.g. MainCamera)
//   layer <name>             the current object's layer (e.g. Monster, which taps and target searches look for)
//   component <Type>         adds the component of that class name to the current object
//   <field> = <value>        sets a field (or property) of the last component once the file is read; <value> is
//                            "prefab:<Resources path>" (that prefab, or its component of the field's type),
//                            "child:<path>" (that object, or its component of the field's type), or text for a
//                            string, number, bool or enum field, "<x> <y> <z>" for a Vector3 (a tween's from and to),
//                            "<x> <y>" for a Vector2 (a grid's cell size), or "new" (a blank object of the field's type);
//                            for an array field, such values separated by commas
//   <field> = call:<path>:<method> [<value>]  adds to that EventDelegate list (onClick, onChange, onFinished ...) a delegate to the
//                            method of the behaviour at <path> that has it; a parameter of a component type gets the
//                            current object's component of that type, or <value> (as above) where one is given
// Then every serialized field (public or [SerializeField]) of the game's components still empty gets what the engine would give it: "" for a
// string, an empty array or list, a new [Serializable] object, and, for an engine or NGUI object type, a blank
// placeholder: a child object named as the field (holding a blank component of the field's type) or a blank asset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	static class Prefab
	{
		// The NGUI types, whose fields get blank placeholders like the engine's.
		static readonly HashSet<string> s_Ngui = new HashSet<string> { "UIRect", "UIWidget", "UILabel", "UIBasicSprite", "UISprite", "UI2DSprite",
			"UIPanel", "UIRoot", "UIAtlas", "UICamera", "UIButtonColor", "UIButton", "UIToggle", "UIInput", "UIProgressBar", "UISlider", "UIScrollBar",
			"UITweener", "TweenAlpha", "TweenPosition", "TweenScale", "TweenColor", "TweenRotation", "TweenHeight", "UIPlayTween", "UISpriteAnimation",
			"HUDText", "NGUIDebug" };

		internal static GameObject Load(string file)
		{
			bool loading = Engine.s_LoadingAsset;
			Engine.s_LoadingAsset = true;
			try
			{
				GameObject root = new GameObject(Path.GetFileNameWithoutExtension(file)), cur = root;
				Component comp = null;
				List<KeyValuePair<Component, string>> sets = new List<KeyValuePair<Component, string>>();
				int n = 0;
				foreach (string raw in File.ReadAllLines(file))
				{
					n++;
					string line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					int eq = line.IndexOf('=');
					string word = line.Split(' ')[0], rest = line.Substring(word.Length).Trim();
					if (eq > 0 && comp != null) sets.Add(new KeyValuePair<Component, string>(comp, line));
					else if (word == "child") { cur = Child(root, rest, true); comp = null; }
					else if (word == "inactive") cur.m_Active = false;
					else if (word == "tag") cur.tag = rest;
					else if (word == "layer") cur.layer = LayerMask.NameToLayer(rest);
					else if (word == "component")
					{
						Type t = Engine.FindType(rest);
						if (t == null) Debug.LogError(file + "(" + n + "): no component " + rest);
						else comp = cur.GetComponent(t) ?? cur.AddComponent(t);
					}
					else Debug.LogError(file + "(" + n + "): can't read " + line);
				}
				foreach (KeyValuePair<Component, string> p in sets)
				{
					int eq = p.Value.IndexOf('=');
					Set(p.Key, p.Value.Substring(0, eq).Trim(), p.Value.Substring(eq + 1).Trim(), root);
				}
				foreach (Component c in root.GetComponentsInChildren<Component>(true)) Fill(c, 0);
				return root;
			}
			finally { Engine.s_LoadingAsset = loading; }
		}

		static GameObject Child(GameObject root, string path, bool make)
		{
			Transform t = root.transform;
			if (path == "." || path.Length == 0) return root;
			foreach (string n in path.Split('/'))
			{
				Transform next = t.Find(n);
				if (next == null)
				{
					if (!make) return null;
					next = new GameObject(n).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t.gameObject;
		}

		static FieldInfo Field(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			return null;
		}

		static void Set(Component c, string name, string value, GameObject root)
		{
			FieldInfo f = Field(c.GetType(), name);
			PropertyInfo p = f == null ? c.GetType().GetProperty(name) : null;
			if (f == null && (p == null || !p.CanWrite)) { Debug.LogError("prefab " + root.name + ": no field " + name + " on " + c.GetType().Name); return; }
			Type ft = f != null ? f.FieldType : p.PropertyType;
			object v;
			if (value.StartsWith("call:"))
			{
				string arg = value.Contains(' ') ? value.Substring(value.IndexOf(' ') + 1).Trim() : null;
				if (arg != null) value = value.Substring(0, value.IndexOf(' '));
				int k = value.LastIndexOf(':');
				string m = value.Substring(k + 1);
				GameObject go = Child(root, value.Substring(5, k - 5), false);
				MonoBehaviour b = go == null ? null : Array.Find(go.GetComponents<MonoBehaviour>(), x => x.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
				if (b == null) Debug.LogError("prefab " + root.name + ": no method " + value);
				if (b == null) return;
				// A handler that takes a control (OnBtnTip(CButtonControl)) gets the caller's own, as NGUI's inspector wires it.
				EventDelegate d = new EventDelegate(b, m);
				foreach (EventDelegate.Parameter a in d.parameters) if (typeof(Component).IsAssignableFrom(a.expectedType)) a.obj = c.gameObject.GetComponent(a.expectedType);
				if (arg != null) d.parameters[0].obj = (Object)Value(arg, d.parameters[0].expectedType, root);
				((List<EventDelegate>)(f != null ? f.GetValue(c) : p.GetValue(c))).Add(d);
				return;
			}
			if (ft.IsArray)
			{
				string[] items = value.Split(',');
				Array a = Array.CreateInstance(ft.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Value(items[i].Trim(), ft.GetElementType(), root), i);
				v = a;
			}
			else v = Value(value, ft, root);
			if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
		}

		static object Value(string value, Type ft, GameObject root)
		{
			if (value.StartsWith("prefab:")) return Resources.As(Resources.Load(value.Substring(7), typeof(GameObject)), ft);
			if (value.StartsWith("child:")) return Resources.As(Child(root, value.Substring(6), false), ft);
			if (value == "new") return Activator.CreateInstance(ft);
			if (ft.IsEnum) return Enum.Parse(ft, value, true);
			if (ft == typeof(Vector3) || ft == typeof(Vector2)) { float[] v = Array.ConvertAll(value.Split(' ', StringSplitOptions.RemoveEmptyEntries), x => float.Parse(x, CultureInfo.InvariantCulture)); return ft == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]); }
			return Convert.ChangeType(value, ft, CultureInfo.InvariantCulture);
		}

		static bool IsEngineOrNgui(Type t)
		{
			return (t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) || s_Ngui.Contains(t.Name);
		}

		// Gives each empty serialized field the engine's default (see the header).
		static void Fill(object o, int depth)
		{
			Component owner = o as Component;
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				if (!s_Ngui.Contains(t.Name)) // the NGUI stand-ins treat their own empty fields as NGUI does
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Engine.IsSerialized(f) || !ReferenceEquals(f.GetValue(o), null)) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (typeof(Object).IsAssignableFrom(ft)) { if (owner != null && depth < 2 && IsEngineOrNgui(ft)) v = Blank(ft, f.Name, owner.gameObject, depth); }
					else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null && depth < 4) { v = Activator.CreateInstance(ft); Fill(v, depth + 1); }
					if (v != null) f.SetValue(o, v);
				}
		}

		static object Blank(Type ft, string name, GameObject owner, int depth)
		{
			if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract) return null;
				GameObject go = new GameObject(name);
				go.transform.SetParent(owner.transform, false);
				if (ft == typeof(GameObject)) return go;
				Component c = go.GetComponent(ft) ?? go.AddComponent(ft);
				Fill(c, depth + 1);
				return c;
			}
			if (ft == typeof(TextAsset)) return new TextAsset(new byte[0]) { name = name };
			if (ft.IsAbstract || ft == typeof(Object)) return null;
			ConstructorInfo ci = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			Object a = (Object)(ci != null ? ci.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft));
			a.name = name;
			return a;
		}
	}
}
