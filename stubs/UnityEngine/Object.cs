// Stand-in for the Unity engine: UnityEngine.Object (lifetime, Instantiate, Destroy, DontDestroyOnLoad, Find*).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		internal Object CloneShallow() { Object o = (Object)MemberwiseClone(); o.m_Destroyed = false; return o; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { bool na = IsNull(a), nb = IsNull(b); return na || nb ? na && nb : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Engine.Clone(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj, 0f); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, and the object is always destroyed at once; Unity
		/// refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is GameObject ? (GameObject)target : (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		// An array of the type asked for, as the engine gives.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> l = Engine.FindObjects(type);
			Object[] a = (Object[])Array.CreateInstance(type, l.Count);
			l.CopyTo(a);
			return a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
		public static Object FindObjectOfType(Type type) { List<Object> l = Engine.FindObjects(type); return l.Count > 0 ? l[0] : null; }
	}

}
