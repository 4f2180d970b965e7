// Stands in for UnityEngine.Application, Debug and PlayerPrefs: scenes through a hook, paths, log to stderr, prefs in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public class Application
	{
		static readonly string home = Path.Combine(Path.GetTempPath(), "unity-standin");
		/// <summary>
		/// Settable here and placed under the temp folder; Unity's paths are read-only and set by
		/// the platform.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine(home, "persistent");
		public static string temporaryCachePath { get; set; } = Path.Combine(home, "cache");
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		/// <summary>
		/// Fixed values: this stub always reports a playing, non-editor Android player, whatever it
		/// runs on.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string version { get; set; } = "1.10.0";
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get; private set; } = "";
		/// <summary>
		/// Counts levels in the order they were first loaded, not by build index as in Unity:
		/// loading "Title" then "Main" gives 0 then 1, and -1 before any load.
		/// </summary>
		public static int loadedLevel { get { return levels.IndexOf(loadedLevelName); } }
		public static bool isLoadingLevel { get { return EngineLoop.loads.Count > 0; } }
		// プレイヤーが設定する: シーンのオブジェクトを作る
		public static Action<string> SceneLoadHook;
		public static readonly List<string> openedURLs = new List<string>();
		public static bool quitRequested { get; private set; }
		static readonly List<string> levels = new List<string>();

		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Only sets quitRequested; unlike Unity, the program keeps running.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		public static void LoadLevel(string name) { LoadLevelAsync(name); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var op = new AsyncOperation { done = false };
			EngineLoop.loads.Add((levelName, op));
			return op;
		}
		internal static void Load(string name)
		{
			foreach (GameObject g in GameObject.scene.ToArray())
				if (g.transform.parent == null && !g.keep) Object.DestroyImmediate(g);
			loadedLevelName = name;
			if (!levels.Contains(name)) levels.Add(name);
			Time.levelStart = Time.time;
			SceneLoadHook?.Invoke(name);
			foreach (GameObject g in GameObject.scene.ToArray())
				if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && c.awake) c.Msg("OnLevelWasLoaded", loadedLevel);
		}
		internal static void Reset() { loadedLevelName = ""; levels.Clear(); openedURLs.Clear(); quitRequested = false; }
	}

	public class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
		static void Write(string kind, object message) { Console.Error.WriteLine(kind + (message ?? "Null")); }
	}

	public class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		// 1 行に 1 つ: 型 (i/f/s) TAB キー TAB 値 (キーと値はエスケープ)
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null && loadedFrom == File) return prefs;
				prefs = new Dictionary<string, object>(); loadedFrom = File;
				if (System.IO.File.Exists(File))
					foreach (string line in System.IO.File.ReadAllLines(File))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(File));
			System.IO.File.WriteAllLines(File, Prefs.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>
		/// Every change is written to the file at once here; Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		static T Get<T>(string key, T defaultValue) { return Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		internal static void Reset() { prefs = null; }
	}
}
