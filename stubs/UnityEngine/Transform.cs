// Stand-in for the Unity engine: UnityEngine.Transform (hierarchy, local and world placement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> m_Children = new List<Transform>();
		Transform m_Parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		internal void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			Vector3 pos = position; Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy, wasAsset = gameObject.m_IsAsset;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			if (p != null && p.gameObject.m_IsAsset != wasAsset) Engine.SetAsset(gameObject, p.gameObject.m_IsAsset);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (!gameObject.m_IsAsset && (wasAsset || was != gameObject.activeInHierarchy)) Engine.OnActiveChanged(gameObject, gameObject.activeInHierarchy);
		}
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		/// <summary>
		/// This stub enumerates a copy of the children, so reparenting inside the loop misses none;
		/// Unity walks the live child list, where reparenting skips children.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		// Finds a child by name, or by path "a/b" below this one.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_Children) if (c.name == n) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		/// <summary>
		/// This stub rotates a point scaled per axis, while Unity uses the full matrix. The results
		/// differ for a rotated child of a non-uniformly scaled parent, because Unity applies the
		/// parent's scale after the child's own rotation.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
		}
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
	}
}
