// Stands in for UnityEngine.Transform: parent/children, lookup by path, local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public bool IsChildOf(Transform p) { return this == p || (m_parent != null && m_parent.IsChildOf(p)); }
		/// <summary>
		/// A root transform always reports sibling index 0 here and SetSiblingIndex leaves it
		/// alone, whereas Unity orders root objects among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.children.IndexOf(this); }
		public void SetSiblingIndex(int i) { if (m_parent != null) { var l = m_parent.children; l.Remove(this); l.Insert(Math.Max(0, Math.Min(i, l.Count)), this); } }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_parent) || (p != null && p.IsChildOf(this))) return;
			bool was = go.activeInHierarchy;
			Vector3 pos = position; Quaternion rot = rotation;
			m_parent?.children.Remove(this);
			m_parent = p;
			p?.children.Add(this);
			// Only world position and rotation are restored; localScale is left as it was, whereas
			// Unity's SetParent with worldPositionStays also adjusts the scale to keep the world
			// scale.
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (destroyed || go.prefab) return;
			if (!was && go.activeInHierarchy) go.Wake();
			else if (was && !go.activeInHierarchy) go.Sleep();
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform n = t.children.FirstOrDefault(c => c.go.name == part);
				// Where Unity's Find would give null, this stub takes a missing part under a game
				// object whose blank flag is set from Resources.BlankChild and walks on into it.
				if (n == null && t.go.blank) n = Resources.BlankChild(t.go, part).transform;
				if ((t = n) == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Inverse(m_parent.rotation) * value; }
		}
		public Vector3 localEulerAngles { get { return Euler(localRotation); } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return Euler(rotation); } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return Rotate(rotation, new Vector3(0f, 0f, 1f)); } set { rotation = Quaternion.LookRotation(value); } }
		/// <summary>
		/// up and right are read-only in this stub; Unity also has setters for them that turn the
		/// transform to point that axis.
		/// </summary>
		public Vector3 up { get { return Rotate(rotation, new Vector3(0f, 1f, 0f)); } }
		public Vector3 right { get { return Rotate(rotation, new Vector3(1f, 0f, 0f)); } }
		public Vector3 lossyScale { get { Vector3 s = localScale, p = m_parent == null ? new Vector3(1f, 1f, 1f) : m_parent.lossyScale; return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = localScale;
			Vector3 q = localPosition + Rotate(localRotation, new Vector3(p.x * s.x, p.y * s.y, p.z * s.z));
			return m_parent == null ? q : m_parent.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			Vector3 q = Rotate(Inverse(localRotation), p - localPosition), s = localScale;
			return new Vector3(Div(q.x, s.x), Div(q.y, s.y), Div(q.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return Rotate(rotation, d); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Rotate(Inverse(rotation), d); }

		public void LookAt(Vector3 worldPosition) { Vector3 d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position = position + (relativeTo == Space.Self ? Rotate(rotation, t) : t); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			// v + 2w(u×v) + 2u×(u×v)
			float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + (q.y * tz - q.z * ty), v.y + q.w * ty + (q.z * tx - q.x * tz), v.z + q.w * tz + (q.x * ty - q.y * tx));
		}
		// Z, X, Y の順の回転 (度, 0〜360)
		static Vector3 Euler(Quaternion q)
		{
			double sx = Math.Max(-1.0, Math.Min(1.0, 2.0 * (q.w * q.x - q.y * q.z)));
			double x = Math.Asin(sx), y = Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
			double z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
			Func<double, float> deg = r => (float)((r * 180.0 / Math.PI % 360.0 + 360.0) % 360.0);
			return new Vector3(deg(x), deg(y), deg(z));
		}
	}
}
