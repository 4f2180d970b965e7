// Stands in for UnityEngine.GameObject: the object tree with names, tags, layers, active state and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, blank, keep, self = true;
		readonly Transform tr;

		public GameObject() : this("New Game Object") { }
		/// <summary>
		/// While Resources is building a placeholder, a new object becomes a prefab and stays out
		/// of the scene list, where Unity always places a new GameObject in the active scene.
		/// </summary>
		public GameObject(string name) : this(name, Resources.building > 0) { }
		public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool prefab)
		{
			this.name = name; this.prefab = prefab;
			tr = new Transform(); tr.go = this; tr.awake = true; components.Add(tr);
			if (!prefab) scene.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		/// <summary>
		/// A plain string comparison: an undefined tag gives false here, while Unity reports that
		/// the tag is not defined.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) { if (value) Wake(); else Sleep(); }
		}
		// 階層で有効になった: Awake, OnEnable
		internal void Wake()
		{
			if (prefab || destroyed || !activeInHierarchy) return;
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed) continue;
				if (!activeInHierarchy) return;
				if (!c.awake) { c.awake = true; c.Msg("Awake"); }
				if (c.on && !c.destroyed) c.Enable();
			}
			foreach (Transform ch in tr.children.ToArray()) if (ch.gameObject.self) ch.gameObject.Wake();
		}
		internal void Sleep()
		{
			foreach (Component c in components.ToArray()) { c.Disable(); (c as MonoBehaviour)?.StopAllCoroutines(); }
			foreach (Transform ch in tr.children.ToArray()) if (ch.gameObject.self) ch.gameObject.Sleep();
		}
		internal void Kill()
		{
			if (destroyed) return;
			foreach (Component c in components.ToArray()) if (!(c is Transform)) RemoveComponent(c);
			foreach (Transform ch in tr.children.ToArray()) ch.gameObject.Kill();
			destroyed = tr.destroyed = true;
			tr.SetParent(null, false);
			scene.Remove(this);
		}
		internal void RemoveComponent(Component c)
		{
			c.Disable();
			(c as MonoBehaviour)?.StopAllCoroutines();
			if (c.awake) c.Msg("OnDestroy");
			c.destroyed = true;
			components.Remove(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Attach(componentType, true); }
		internal Component Attach(Type t, bool wake)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			if (wake && !prefab && activeInHierarchy) { c.awake = true; c.Msg("Awake"); if (c.on && !c.destroyed) c.Enable(); }
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			// 空のオブジェクトは聞かれた部品を持つ. ただし最初のプロジェクトのクラス (ページなど) と同じ基底の別の種類にはならない
			Component first = components.FirstOrDefault(c => !c.destroyed && c.GetType().Assembly != typeof(Object).Assembly);
			for (Type b = type.BaseType; first != null && b != null && b.Assembly != typeof(Object).Assembly; b = b.BaseType)
				if (b.IsInstanceOfType(first)) return null;
			// 自分の部品のフィールドが指す部品 (空のプレハブでは子に作られたが、プレハブではこのオブジェクトに付いていた: PowerupPage のタブ)
			Component held = blank && type.Assembly != typeof(Object).Assembly ? components.SelectMany(c => c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Select(f => f.GetValue(c))).OfType<Component>().FirstOrDefault(type.IsInstanceOfType) : null;
			if (held != null) return held;
			return blank && typeof(Component).IsAssignableFrom(type) && !(type = Resources.Concrete(type)).IsAbstract ? Resources.Blank(this, Resources.Featured(this, type)) : null;
		}
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>()
		{
			// 空のオブジェクトは抽象の部品やトゥイーン (UITweener, TweenPosition) を表示と非表示の対で 2 つ持つ
			if (blank && (typeof(T).IsAbstract || typeof(UITweener).IsAssignableFrom(typeof(T))) && typeof(Component).IsAssignableFrom(typeof(T)) && typeof(T).Assembly == typeof(Object).Assembly && !components.OfType<T>().Any())
				for (int i = 0; i < 2; i++) Resources.Blank(this, Resources.Concrete(typeof(T)));
			return components.OfType<T>().ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T t = Tree(includeInactive).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
			// On a placeholder object a miss falls back to GetComponent, which may build the
			// component, while Unity returns null when the tree has none.
			return t == null && blank ? GetComponent<T>() : t;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray(); }
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var l = new List<T>();
			for (Transform t = tr; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.components.OfType<T>());
			return l.ToArray();
		}
		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform ch in tr.children.ToArray())
				foreach (GameObject g in ch.gameObject.Tree(includeInactive)) yield return g;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(new[] { this }, methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var l = new List<GameObject>();
			for (Transform t = tr; t != null; t = t.parent) l.Add(t.gameObject);
			Send(l, methodName, value, options);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Send(Tree(false).ToList(), methodName, parameter, options); }
		static void Send(IEnumerable<GameObject> gos, string name, object value, SendMessageOptions options)
		{
			bool got = false;
			foreach (GameObject g in gos)
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && c.Has(name)) { got = true; c.Msg(name, value); }
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] p = name.TrimStart('/').Split(new[] { '/' }, 2);
			// ページはプレハブのパスを名前に持つ ("Prefab/Page/PowerupPage"): その名前の物も見つかる
			GameObject named = scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
			if (named != null) return named;
			foreach (GameObject g in scene.ToArray())
			{
				if (g.name != p[0] || !g.activeInHierarchy || (name.StartsWith("/") && g.tr.parent != null)) continue;
				if (p.Length == 1) return g;
				Transform t = g.tr.Find(p[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// An undefined tag just gives an empty array here, while Unity throws for a tag that is
		/// not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}
}
