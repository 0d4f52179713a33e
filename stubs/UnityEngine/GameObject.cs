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
		/// <summary>
		/// Any string is accepted here, while Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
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
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (!m_IsAsset && was != activeInHierarchy) Engine.OnActiveChanged(this, !was);
		}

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

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return Collect<T>(false, true); }
		public T GetComponentInChildren<T>() { T[] a = Collect<T>(true, false); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false); }
		internal T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.parent) { Component c = t.gameObject.GetComponent(typeof(T)); if (c != null) return (T)(object)c; }
			return default(T);
		}

		T[] Collect<T>(bool deep, bool includeInactive) { List<T> l = new List<T>(); Collect(deep, includeInactive, l); return l.ToArray(); }
		void Collect<T>(bool deep, bool includeInactive, List<T> l)
		{
			if (!includeInactive && deep && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (c is T && !c.m_Destroyed) l.Add((T)(object)c);
			if (deep) foreach (Transform t in m_Transform.m_Children.ToArray()) t.gameObject.Collect(true, includeInactive, l);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in m_Components.ToArray()) if (c is MonoBehaviour && Engine.Call(c, methodName, value)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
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
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
