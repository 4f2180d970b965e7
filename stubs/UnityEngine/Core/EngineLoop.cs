// Stands in for the engine's player loop (not Unity API: the player and tests step it), coroutines, yield instructions and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal class Invoke { public MonoBehaviour owner; public string method; public float at, rate; }
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invoke> invokes = new List<Invoke>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<(string name, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> listed = new HashSet<MonoBehaviour>();
		internal static bool endOfFrame;

		internal static void Enlist(MonoBehaviour mb) { if (listed.Add(mb)) behaviours.Add(mb); }
		static MonoBehaviour[] Live()
		{
			behaviours.RemoveAll(m => { bool gone = !m.live || m.destroyed; if (gone) listed.Remove(m); return gone; });
			return behaviours.ToArray();
		}
		static void Each(string message, object arg = null, bool startedOnly = true)
		{
			foreach (MonoBehaviour m in Live())
				if (m.live && !m.destroyed && (m.started || !startedOnly)) m.Msg(message, arg);
		}

		public static void Step()
		{
			Time.Advance();
			foreach (MonoBehaviour m in Live())
				if (m.live && !m.destroyed && !m.started) { m.started = true; m.Msg("Start"); }
			Each("Update");
			foreach (Invoke i in invokes.ToArray())
			{
				if (i.owner == null) { invokes.Remove(i); continue; }
				if (i.at > Time.time) continue;
				if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
				Component.Call(i.owner, Component.Method(i.owner.GetType(), i.method), null);
			}
			Resume();
			Each("LateUpdate");
			endOfFrame = true;
			Resume();
			endOfFrame = false;
			foreach (var d in destroyQueue.ToArray())
				if (d.at <= Time.time) { destroyQueue.Remove(d); Object.DestroyImmediate(d.obj); }
			foreach (var l in loads.ToArray())
				if (l.op.allowSceneActivation) { loads.Remove(l); Application.Load(l.name); l.op.done = true; }
			if (WWW.pending > 0) Thread.Sleep(1);
		}
		static void Resume()
		{
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.Ready()) c.Resume();
		}
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (done()) return true; Step(); }
			return done();
		}
		public static void Pause(bool paused) { Each("OnApplicationPause", paused, false); }
		public static void Quit() { Each("OnApplicationQuit", null, false); }
		public static void Reset()
		{
			foreach (GameObject g in GameObject.scene.ToArray()) if (g.transform.parent == null) Object.DestroyImmediate(g);
			GameObject.scene.Clear();
			coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); loads.Clear(); behaviours.Clear(); listed.Clear();
			Time.Reset(); Resources.Reset(); PlayerPrefs.Reset(); Application.Reset(); GoogleIAB.Reset(); AndroidJavaObject.calls.Clear();
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// Nothing in this loop runs a fixed step, so a wait on this resumes like a plain yield, on the
	/// next frame's pass after Update, while Unity resumes it after FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string method;
		internal bool done;
		object wait;
		float until;
		int frame;
		bool atEnd;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner; this.routine = routine;
			string n = routine.GetType().Name;
			method = n.StartsWith("<") && n.IndexOf('>') > 0 ? n.Substring(1, n.IndexOf('>') - 1) : n;
		}
		internal void Resume()
		{
			if (done) return;
			bool more = false;
			try { more = !owner.destroyed && routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (!more || owner.destroyed) { Finish(); return; }
			wait = routine.Current;
			frame = Time.frameCount; atEnd = EngineLoop.endOfFrame;
			if (wait is WaitForSeconds w) until = Time.time + w.seconds;
			else if (wait is IEnumerator e && !(wait is CustomYieldInstruction))
			{
				var c = new Coroutine(owner, e);
				EngineLoop.coroutines.Add(c);
				wait = c;
				c.Resume();
			}
		}
		internal bool Ready()
		{
			switch (wait)
			{
				case WaitForEndOfFrame _: return EngineLoop.endOfFrame && (frame < Time.frameCount || !atEnd);
				case WaitForSeconds _: return !EngineLoop.endOfFrame && Time.time >= until && frame < Time.frameCount;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				case WWW w: return w.isDone;
				case CustomYieldInstruction y: return !y.keepWaiting;
				default: return !EngineLoop.endOfFrame && frame < Time.frameCount;
			}
		}
		internal void Finish() { done = true; EngineLoop.coroutines.Remove(this); }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Operations here start complete, so a yield on one resumes at its next check, while Unity
		/// finishes its loads over later frames.
		/// </summary>
		internal bool done = true;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0.9f; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		/// <summary>
		/// Holds only the one asset, while Unity gives every asset the request loaded.
		/// </summary>
		public Object[] allAssets { get { return new[] { asset }; } }
	}

	public class Time
	{
		/// <summary>
		/// Frames advance a fixed 1/30 s, shorter only while a WWW request is pending, where Unity
		/// measures the real time between frames.
		/// </summary>
		const float step = 1f / 30f;
		public static int frameCount { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return dt * timeScale; } }
		public static float unscaledDeltaTime { get { return dt; } }
		/// <summary>
		/// Unsmoothed here, equal to deltaTime, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		/// <summary>
		/// Counts stepped, unscaled game time rather than the wall clock that Unity reports.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		internal static float levelStart;
		static float dt = step;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double last;
		// While a request is out, time runs no faster than the wall clock: the game times requests out on Time.
		internal static void Advance()
		{
			double now = clock.Elapsed.TotalSeconds;
			dt = WWW.pending > 0 ? (float)Math.Min(step, now - last) : step;
			last = now; frameCount++; time += deltaTime; unscaledTime += dt;
		}
		internal static void Reset() { frameCount = 0; time = unscaledTime = levelStart = 0f; timeScale = 1f; }
	}
}
