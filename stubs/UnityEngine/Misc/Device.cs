// Stand-in for UnityEngine's device types (Screen, Input, Touch, SystemInfo, Caching, Handheld, Profiler, TouchScreenKeyboard, AndroidJavaObject/Class, AndroidJNI) of a phone with no taps but those a test gives.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 1136;
		/// <summary>
		/// dpi is always 320 here, while Unity reports the device's own value.
		/// </summary>
		public static float dpi { get { return 320; } }
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None = 0, Escape = 27, Home = 278, Menu = 319 }

	// タッチ・マウス・キーはテストが与えたものだけ
	public static class Input
	{
		static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool[] mouseButtons = new bool[3], mouseButtonsDown = new bool[3], mouseButtonsUp = new bool[3];
		public static bool GetMouseButton(int button) { return mouseButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseButtonsUp[button]; }
		// 押されたキーは、押されてから初めて問われたフレームのあいだ GetKeyDown が true
		public static void SetKey(KeyCode key, bool down) { if (down) keys[key] = -1; else keys.Remove(key); }
		public static bool GetKey(KeyCode key) { return keys.ContainsKey(key); }
		public static bool GetKeyDown(KeyCode key)
		{
			if (!keys.TryGetValue(key, out int frame)) return false;
			if (frame < 0) keys[key] = frame = Time.frameCount;
			return frame == Time.frameCount;
		}
	}

	public class TouchScreenKeyboard
	{
		public static bool visible { get; set; }
	}

	public static class SystemInfo
	{
		static string id;
		// persistentDataPath に置いた ID を使い続ける (無ければ作る)
		public static string deviceUniqueIdentifier
		{
			get {
				string dir = Application.persistentDataPath;
				if (string.IsNullOrEmpty(dir)) return id ?? (id = Guid.NewGuid().ToString("N"));
				string file = Path.Combine(dir, "device_id");
				if (File.Exists(file)) return File.ReadAllText(file).Trim();
				Directory.CreateDirectory(dir);
				File.WriteAllText(file, id = Guid.NewGuid().ToString("N"));
				return id;
			}
		}
		/// <summary>
		/// deviceModel and operatingSystem are fixed strings here, not read from the device as in
		/// Unity.
		/// </summary>
		public static string deviceModel { get { return "Generic Android"; } }
		public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
		/// <summary>
		/// The figure comes from the .NET GC's available memory shifted right by 20 (bytes to MiB),
		/// so 8 GiB gives 8192, rather than from the device's RAM as in Unity.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}

	// ダウンロード済みのアセットバンドルをファイル名と版で覚える (WWW.LoadFromCacheOrDownload が Add する)
	public static class Caching
	{
		static readonly HashSet<(string, int)> cached = new HashSet<(string, int)>();
		internal static void Add(string url, int version) { cached.Add((Path.GetFileName(url), version)); }
		public static bool IsVersionCached(string url, int version) { return cached.Contains((Path.GetFileName(url), version)); }
		public static bool CleanCache() { cached.Clear(); return true; }
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public static class Handheld
	{
		public static readonly List<string> moviesPlayed = new List<string>();
		/// <summary>
		/// No movie is shown; the path is only recorded in moviesPlayed, and the call returns true
		/// at once.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { moviesPlayed.Add(path); return true; }
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }
	}

	// Java VM は無い: 呼び出しを記録し、値は default を返す
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> calls = new List<string>();
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; calls.Add("new " + className); }
		public void Call(string methodName, params object[] args) { calls.Add(className + "." + methodName); }
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return Answer<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
		public T Get<T>(string fieldName) { return Answer<T>(fieldName); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
		// Java hands back objects (an array: one) for chained calls; the package's versionName is the app's version; a network is connected as Application.internetReachability says
		static T Answer<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			if (typeof(T) == typeof(AndroidJavaObject[])) return (T)(object)new[] { new AndroidJavaObject(name) };
			if (typeof(T) == typeof(bool) && name == "isConnected") return (T)(object)(Application.internetReachability != NetworkReachability.NotReachable);
			if (typeof(T) == typeof(string) && name == "versionName") return (T)(object)Application.version;
			return default(T);
		}
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
