// Stand-in for the Unity engine's player loop (not an engine type: the stand-in's own driver).
// Engine.RunFrame() runs one frame: Time advances one fixed step (Engine.FrameStep, 1/30 s), pending async
// operations finish, Start runs for new behaviours, then Update, what Destroy marked, coroutines, LateUpdate, and what
// Destroy marked since. Engine.Reset() clears the scene, the clock and the input (for tests).
// Life-cycle messages (Awake, OnEnable, Start, Update, ...) are found by reflection on the behaviours' methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameStep = 1f / 30f;
		public static bool QuitRequested;
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static List<AsyncOperation> s_Pending = new List<AsyncOperation>();
		static List<KeyValuePair<Object, float>> s_ToDestroy = new List<KeyValuePair<Object, float>>();
		internal static bool s_LoadingAsset;
		static Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		public static void RunFrame()
		{
			Time.Advance(FrameStep);
			foreach (AsyncOperation op in s_Pending.ToArray()) { s_Pending.Remove(op); op.Finish(); }
			MonoBehaviour[] all = s_Behaviours.ToArray();
			foreach (MonoBehaviour b in all)
				if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled)
				{
					b.m_Started = true;
					IEnumerator e = Invoke(b, "Start", null, false) as IEnumerator;
					if (e != null) StartCoroutine(b, e, null);
				}
			foreach (MonoBehaviour b in all) if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed) Invoke(b, "Update", null, false);
			DestroyDue();
			foreach (Coroutine c in s_Coroutines.ToArray()) if (!c.m_Done && c.Ready()) Step(c);
			s_Coroutines.RemoveAll(c => c.m_Done);
			foreach (MonoBehaviour b in all) if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed) Invoke(b, "LateUpdate", null, false);
			DestroyDue();
		}

		// What Destroy marked goes right after the Update loop, as in Unity, so that no coroutine of it resumes; what the
		// coroutines and LateUpdate marked, at the frame's end.
		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in s_ToDestroy.ToArray())
				if (d.Value <= Time.time) { s_ToDestroy.Remove(d); DestroyNow(d.Key); }
		}

		// Clears the scene, the clock, the input and every pending call, and reads the paths and PlayerPrefs again (for tests).
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Pending.Clear(); s_ToDestroy.Clear();
			Time.Reset(); Input.Reset(); QuitRequested = false; SceneManagement.SceneManager.s_Loaded = "";
			Application.s_DataPath = Application.s_PersistentPath = null; PlayerPrefs.s_Values = null;
		}

		// ---- reflection
		static MethodInfo Find(Type t, string name, bool withArg)
		{
			MethodInfo m;
			if (s_Methods.TryGetValue((t, name, withArg), out m)) return m;
			for (Type s = t; s != null && m == null; s = s.BaseType)
				foreach (MethodInfo mi in s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters && (m == null || (mi.GetParameters().Length == 1) == withArg)) m = mi;
			s_Methods[(t, name, withArg)] = m;
			return m;
		}
		// Calls a message method by name; answers whether the component has one.
		internal static bool Call(Component c, string name, object value)
		{
			if (Find(c.GetType(), name, value != null) == null) return false;
			Invoke(c, name, value, false);
			return true;
		}
		internal static object Invoke(Component c, string name, object value, bool required)
		{
			MethodInfo m = Find(c.GetType(), name, value != null);
			if (m == null) { if (required) Debug.LogError("Method " + name + " not found on " + c.GetType().Name); return null; }
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type x in types) if (x != null && (x.FullName == name || x.Name == name) && typeof(Object).IsAssignableFrom(x)) t = x;
				if (t != null) break;
			}
			s_Types[name] = t;
			return t;
		}

		// ---- life cycle
		internal static void OnAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			s_Behaviours.Add(b);
			Refresh(b);
		}
		// Brings a behaviour's Awake/OnEnable/OnDisable up to date with its active and enabled state.
		internal static void Refresh(Behaviour b)
		{
			GameObject go = b.gameObject;
			if (go == null || go.m_IsAsset || b.m_Destroyed || !(b is MonoBehaviour)) return;
			if (!b.m_Awoken && go.activeInHierarchy) { b.m_Awoken = true; Invoke(b, "Awake", null, false); }
			bool on = b.m_Awoken && b.isActiveAndEnabled && !b.m_Destroyed && !go.m_Destroyed;
			if (on == b.m_OnEnabled) return;
			b.m_OnEnabled = on;
			Invoke(b, on ? "OnEnable" : "OnDisable", null, false);
		}
		internal static void OnActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is Behaviour)
				{
					Refresh((Behaviour)c);
					if (!nowActive) StopCoroutines(c as MonoBehaviour, x => true);
				}
			foreach (Transform t in go.transform.m_Children.ToArray()) if (t.gameObject.m_Active) OnActiveChanged(t.gameObject, nowActive);
		}
		internal static void SetAsset(GameObject go, bool asset)
		{
			go.m_IsAsset = asset;
			if (asset) { s_Objects.Remove(go); foreach (Component c in go.m_Components) s_Behaviours.Remove(c as MonoBehaviour); }
			else { s_Objects.Add(go); foreach (Component c in go.m_Components) if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c); }
			foreach (Transform t in go.transform.m_Children.ToArray()) SetAsset(t.gameObject, asset);
		}

		// ---- destroy
		internal static void Destroy(Object obj, float t)
		{
			if (obj != null) s_ToDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Component c in go.m_Components.ToArray()) if (!(c is Transform)) Kill(c);
				foreach (Transform t in go.transform.m_Children.ToArray()) DestroyNow(t.gameObject);
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
				s_Objects.Remove(go);
				go.transform.m_Destroyed = true;
			}
			else if (obj is Component && !(obj is Transform)) { Kill((Component)obj); ((Component)obj).gameObject.m_Components.Remove((Component)obj); }
			// A Transform passed in is marked destroyed here while its object stays, unlike Unity,
			// which refuses to destroy a Transform and logs an error.
			obj.m_Destroyed = true;
		}
		static void Kill(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.m_OnEnabled) { b.m_OnEnabled = false; Invoke(b, "OnDisable", null, false); }
				if (b.m_Awoken) Invoke(b, "OnDestroy", null, false);
				StopCoroutines(b, x => true);
				s_Behaviours.Remove(b);
			}
			c.m_Destroyed = true;
		}

		// ---- find
		internal static List<Object> FindObjects(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			}
			return l;
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.m_Owner.m_Destroyed) { c.m_Done = true; return; }
			object cur = c.m_Routine.Current;
			c.m_Frame = Time.frameCount;
			if (cur is WaitForSeconds) c.m_ResumeAt = Time.time + ((WaitForSeconds)cur).m_Seconds;
			else if (cur is IEnumerator && !(cur is CustomYieldInstruction))
			{
				Coroutine inner = new Coroutine { m_Owner = c.m_Owner, m_Routine = (IEnumerator)cur };
				s_Coroutines.Add(inner);
				Step(inner);
				cur = inner;
			}
			c.m_Wait = cur;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			if (owner == null) return;
			foreach (Coroutine c in s_Coroutines) if (c.m_Owner == owner && match(c)) c.m_Done = true;
		}

		// ---- Instantiate: copies the object tree, then points references into the original at the copy's parts.
		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) { Object o = original.CloneShallow(); o.name = original.name + "(Clone)"; return o; }
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool loading = s_LoadingAsset;
			s_LoadingAsset = true;
			GameObject copy = CopyTree(src, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, 0);
			s_LoadingAsset = loading;
			copy.name = src.name + "(Clone)";
			if (!loading) { SetAsset(copy, false); OnActiveChanged(copy, copy.activeInHierarchy); }
			Object r;
			map.TryGetValue(original, out r);
			return r;
		}
		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.layer = src.layer; go.tag = src.tag; go.m_Active = src.m_Active;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = go; map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = go.AddComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
				map[c] = n;
			}
			foreach (Transform ch in st.m_Children) CopyTree(ch.gameObject, map).transform.SetParent(t, false);
			return go;
		}
		// Copies the serialized fields (public or [SerializeField], not [NonSerialized]) as the engine does, and for the
		// stand-ins' sake the backing fields of auto-properties.
		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.Name.EndsWith(">k__BackingField")) && !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			Object uo = v as Object;
			if (!ReferenceEquals(uo, null)) { Object n; return map.TryGetValue(uo, out n) ? n : v; }
			if (v is Array)
			{
				Array a = (Array)v, r = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return r;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, r = (IList)Activator.CreateInstance(vt);
				foreach (object e in l) r.Add(CopyValue(e, map, depth));
				return r;
			}
			if (vt.IsValueType || !vt.IsSerializable || depth > 7) return v;
			object o = Activator.CreateInstance(vt, true);
			CopyFields(v, o, map, depth + 1);
			return o;
		}
	}

	// Stand-in for UnityEngine.Time: advances Engine.FrameStep a frame.
	public static class Time
	{
		static System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time, deltaTime;
		public static int frameCount;
		/// <summary>
		/// Returns deltaTime as it is, with no smoothing, unlike Unity, which averages it over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		/// <summary>
		/// Each frame adds exactly the given step to time and sets deltaTime to it, so game time
		/// never follows the clock, unlike Unity, where both follow the real length of each frame;
		/// for example, three RunFrame calls at the default step give time of about 0.1 and
		/// frameCount 3.
		/// </summary>
		internal static void Advance(float step) { frameCount++; deltaTime = step; time += step; }
		internal static void Reset() { time = deltaTime = 0f; frameCount = 0; }
	}
}
