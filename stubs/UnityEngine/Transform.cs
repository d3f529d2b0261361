// Stand-in for the Unity engine: Transform (hierarchy, Find by path, positions held as values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_children).GetEnumerator(); }

		public Vector3 position
		{
			// World position adds the parent's position to the local position scaled by the
			// parent's scale and ignores rotation entirely, unlike Unity, which also applies the
			// parent's rotation.
			get { return m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition); }
			set
			{
				if (m_parent == null) { localPosition = value; return; }
				Vector3 s = m_parent.lossyScale, d = value - m_parent.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }
		public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, d = p - position;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}

		internal void SetParentRaw(Transform p)
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			else EngineLoop.RemoveRoot(m_gameObject);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			else EngineLoop.AddRoot(m_gameObject);
		}
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			Vector3 world = position;
			bool was = m_gameObject.activeInHierarchy;
			SetParentRaw(p);
			if (worldPositionStays) position = world;
			bool now = m_gameObject.activeInHierarchy;
			if (!was && now) EngineLoop.Activate(m_gameObject);
			else if (was && !now) EngineLoop.Deactivate(m_gameObject);
		}

		// Relative path through children, inactive ones included.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0 || part == ".") continue;
				if (part == "..") { t = t.m_parent; if (t == null) return null; continue; }
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		internal IEnumerable<Transform> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !m_gameObject.activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in m_children.ToArray())
				foreach (Transform d in c.SelfAndDescendants(includeInactive)) yield return d;
		}
		public new T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (Transform t in SelfAndDescendants(includeInactive))
			{
				Component c = t.m_gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}
		public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			foreach (Transform t in SelfAndDescendants(includeInactive)) list.AddRange(t.m_gameObject.GetComponents<T>());
			return list.ToArray();
		}
		public new T GetComponentInParent<T>()
		{
			for (Transform t = this; t != null; t = t.m_parent)
			{
				Component c = t.m_gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		// The path of this object from its root, as the player prints it.
		internal string GetPath()
		{
			return m_parent == null ? name : m_parent.GetPath() + "/" + name;
		}
	}
}
