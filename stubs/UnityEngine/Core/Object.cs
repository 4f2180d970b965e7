// Stands in for UnityEngine.Object: the engine's base object (null once destroyed, Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal bool destroyed;
		int id = ++nextId;
		string m_name = "";
		public virtual string name { get { return m_name; } set { m_name = value; } }

		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o is Object ? ReferenceEquals(this, o) : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		static bool Null(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object x, Object y) { return Null(x) ? Null(y) : !Null(y) && ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !Null(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!Null(obj)) EngineLoop.destroyQueue.Add((obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (Null(obj)) return;
			if (obj is GameObject go) go.Kill();
			else if (obj is Transform tr) tr.gameObject.Kill();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the object's tree, so a child keeps its whole hierarchy, while
			// Unity acts only on root objects and warns for others.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindAll(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return FindAll(type).ToArray(); }
		static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in GameObject.scene.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) yield return go;
				foreach (Component c in go.components.ToArray())
					if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o as Transform ?? (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static Object Instantiate(Object original)
		{
			if (Null(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// An asset that is not part of a GameObject is copied member by member, sharing
			// reference fields such as arrays with the original, while Unity copies its serialized
			// data.
			if (src == null) { Object copy = (Object)original.MemberwiseClone(); copy.id = ++nextId; return copy; }
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform))
				{
					CopyFields(c, (Component)kv.Value, map);
					if (c is Behaviour b) ((Behaviour)kv.Value).enabled = b.enabled;
				}
			root.Wake();
			return original is GameObject ? root : map[original];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			go.blank = src.blank; go.tag = src.tag; go.layer = src.layer; go.self = src.activeSelf;
			map[src] = go; map[src.transform] = go.transform;
			Transform t = go.transform, st = src.transform;
			t.SetParent(parent, false);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform)) map[c] = go.Attach(c.GetType(), false);
			foreach (Transform ch in st.children.ToArray()) CopyTree(ch.gameObject, t, map);
			return go;
		}
		// プロジェクトのクラスはシリアライズされるフィールドのみ、代役のクラスはすべてのフィールドを写す
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || !(stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return !ReferenceEquals(o, null) && map.TryGetValue(o, out Object n) ? n : v;
			if (v is Array a)
			{
				var b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++) b.SetValue(Remap(b.GetValue(i), map), i);
				return b;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}
	}
}
