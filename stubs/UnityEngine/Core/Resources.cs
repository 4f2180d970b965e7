// Stands in for UnityEngine.Resources, AssetBundle and TextAsset: blank placeholder prefabs and assets (the game's art is absent).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		public byte[] bytes { get; internal set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override string ToString() { return text; }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get { return Load(name); } }
		/// <summary>
		/// Any name gives a placeholder, never the null Unity returns for an asset the bundle
		/// lacks.
		/// </summary>
		public Object Load(string name) { return Resources.Placeholder(name, typeof(Object)); }
		public Object Load(string name, Type type) { return Resources.Placeholder(name, type); }
		public T LoadAsset<T>(string name) where T : Object { return (T)Load(name, typeof(T)); }
		public Object LoadAsset(string name, Type type) { return Load(name, type); }
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { asset = Load(name, type) }; }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return LoadAsync(name, type); }
		/// <summary>
		/// Ignores the argument: loaded assets stay usable, while Unity with true also destroys
		/// what the bundle loaded.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
		/// <summary>
		/// The bytes are never read and the bundle comes back empty, unlike Unity, which loads the
		/// data.
		/// </summary>
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle(); }
		public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle { name = Path.GetFileNameWithoutExtension(path) } : null; }
	}

	public class Resources
	{
		internal static int building;
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// A missing path still gives a cached placeholder, and is seldom null, while Unity returns
		/// null for a path with no resource.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) { return Placeholder(path, systemTypeInstance); }
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type) }; }
		/// <summary>
		/// Always empty here, while Unity returns every asset under the path.
		/// </summary>
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		// エディタ専用: プレイヤーでは null
		public static T LoadAssetAtPath<T>(string assetPath) where T : Object { return null; }
		/// <summary>
		/// Nothing is unloaded; the operation is already complete.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { }
		internal static void Reset() { cache.Clear(); }
		// プレイヤーが設定する: プレハブに保存されていた値 (タグなど) を空のプレハブに与える
		public static Action<string, GameObject> PrefabHook;
		public static Component AddBlankComponent(GameObject prefab, Type type) { return Blank(prefab, type); }

		internal static Object Placeholder(string path, Type type)
		{
			if (type == typeof(Object)) type = typeof(GameObject);
			if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Placeholder(path, typeof(GameObject))).GetComponent(type);
			if (cache.TryGetValue((path, type), out Object o) && o != null) return o;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject))
			{
				building++;
				try
				{
					var go = new GameObject(last, true) { blank = true };
					Type t = FindType(last);
					if (t != null) Blank(go, t);
					PrefabHook?.Invoke(path, go);
					o = go;
				}
				finally { building--; }
			}
			else
			{
				if (type.IsAbstract) return null;
				o = (Object)Activator.CreateInstance(type, true);
				o.name = last;
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, last + ".*").FirstOrDefault() : null;
				if (file != null && o is TextAsset ta) ta.bytes = File.ReadAllBytes(file);
				else if (file != null && o is Texture2D tex) tex.LoadImage(File.ReadAllBytes(file));
			}
			return cache[(path, type)] = o;
		}
		static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Object).Assembly).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.FirstOrDefault(x => x.Name == name && typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
			return types[name] = t;
		}

		internal static GameObject BlankChild(GameObject parent, string name)
		{
			var go = new GameObject(name, parent.prefab) { blank = true };
			go.transform.SetParent(parent.transform, false);
			return go;
		}
		// インスペクタで並べられた部品・値 (float など) の配列: 長さは分からないので 12 (3×3 の盤にも 12 枠のダーツの盤にも足りる)
		static Array BlankArray(GameObject go, string name, Type et)
		{
			Type ct = Concrete(et);
			bool parts = et == typeof(GameObject) || et == typeof(Transform) || (typeof(Component).IsAssignableFrom(et) && !ct.IsAbstract);
			Array a = Array.CreateInstance(et, parts || et.IsValueType ? 12 : 0);
			for (int i = 0; parts && i < a.Length; i++)
			{
				GameObject child = BlankChild(go, name + i);
				a.SetValue(et == typeof(GameObject) ? child : et == typeof(Transform) ? (object)child.transform : Blank(child, ct), i);
			}
			return a;
		}
		// 基底クラスを求められた空のオブジェクト: 親のページ等と同じ機能名の派生クラスを付ける (GachaPage の下の WebViewCtrl → GachaWebViewCtrl). Unity のプレハブはそれを持つ
		internal static Type Featured(GameObject go, Type type)
		{
			if (type.Assembly == typeof(Object).Assembly) return type;
			var owners = go.GetComponentsInParent<MonoBehaviour>(true).Select(c => c.GetType().Name).ToList();
			return type.Assembly.GetTypes().FirstOrDefault(x => x.IsSubclassOf(type) && !x.IsAbstract && x.Name.EndsWith(type.Name) && x.Name != type.Name
				&& owners.Any(n => n.StartsWith(x.Name.Substring(0, x.Name.Length - type.Name.Length)))) ?? type;
		}
		// 抽象の部品 (UITweener など) は空のオブジェクトでは最初の具体的な派生型になる
		internal static Type Concrete(Type type)
		{
			return type.IsAbstract && type.Assembly == typeof(Object).Assembly ? type.Assembly.GetTypes().Where(x => x.IsSubclassOf(type) && !x.IsAbstract).OrderBy(x => x.Name).FirstOrDefault() ?? type : type;
		}
		static int depth;
		// 空のコンポーネント: プロジェクトのクラスのシリアライズされる参照フィールドを空のオブジェクトで埋める
		internal static Component Blank(GameObject go, Type type)
		{
			Component c = go.Attach(type, false);
			if (depth < 6)
			{
				depth++;
				try
				{
					for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
							Type ft = f.FieldType;
							if (ft.IsArray) f.SetValue(c, BlankArray(go, f.Name, ft.GetElementType()));
							else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
							else if (ft == typeof(string)) f.SetValue(c, "");
							else if (ft == typeof(GameObject)) f.SetValue(c, BlankChild(go, f.Name));
							else if (ft == typeof(Transform)) f.SetValue(c, BlankChild(go, f.Name).transform);
							// 当たり判定はふつう部品自身の物に付いている (まだ無ければそこに付ける)
							else if (typeof(Collider).IsAssignableFrom(ft) && !(ft = Concrete(ft)).IsAbstract && !go.components.OfType<Collider>().Any())
								f.SetValue(c, Blank(go, ft));
							else if (typeof(Component).IsAssignableFrom(ft) && !(ft = Concrete(ft)).IsAbstract)
								f.SetValue(c, (ft.Assembly == typeof(Object).Assembly ? null : go.GetComponentsInParent<Component>(true).FirstOrDefault(ft.IsInstanceOfType)) ?? Blank(BlankChild(go, f.Name), ft));
						}
				}
				finally { depth--; }
			}
			if (!go.prefab && go.activeInHierarchy) { c.awake = true; c.Msg("Awake"); if (c.on && !c.destroyed) c.Enable(); }
			return c;
		}
	}
}
