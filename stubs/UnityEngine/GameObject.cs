// Stand-in for the Unity engine: UnityEngine.GameObject (components, active state, messages, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_KeepOnLoad;
		internal bool m_IsAsset;	// a loaded prefab: no life cycle, not in the scene
		Transform m_Transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_IsAsset = Engine.s_LoadingAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!m_IsAsset) Engine.s_Objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool isStatic;
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (!m_IsAsset && was != activeInHierarchy) Engine.OnActiveChanged(this, !was);
		}
		public void SetActiveRecursively(bool value) { foreach (Transform t in GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(value); }
		public bool CompareTag(string t) { return tag == t; }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_Transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!m_IsAsset) Engine.OnAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
		public Component[] GetComponents(Type type) { List<Component> l = new List<Component>(); Collect(type, false, true, l); return l.ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>(); Collect(type, true, includeInactive, l); return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { List<Component> l = new List<Component>(); Collect(type, true, includeInactive, l); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren<T>(false, result); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.parent) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			for (Transform t = m_Transform; t != null; t = t.parent) if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.GetComponents<T>());
			return l.ToArray();
		}

		void Collect(Type type, bool deep, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && deep && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			if (deep) foreach (Transform t in m_Transform.m_Children.ToArray()) t.gameObject.Collect(type, true, includeInactive, l);
		}
		static T[] Cast<T>(Component[] a) { T[] r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in m_Components.ToArray()) if (c is MonoBehaviour && Engine.Call(c, methodName, value)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (MonoBehaviour c in GetComponentsInChildren<MonoBehaviour>()) Engine.Call(c, methodName, value);
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = m_Transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		// Finds an active object by name, or by path "a/b/c" from a root.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] p = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in Engine.s_Objects.ToArray())
					if (go.transform.parent == null && go.name == p[0] && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(p[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.s_Objects.ToArray()) if (go.name == name && go.activeInHierarchy && !go.m_Destroyed) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.s_Objects.ToArray()) if (go.tag == tag && go.activeInHierarchy && !go.m_Destroyed) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.s_Objects.FindAll(go => go.tag == tag && go.activeInHierarchy && !go.m_Destroyed).ToArray(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
