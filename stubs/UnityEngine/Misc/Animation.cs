// Stand-in for UnityEngine's animation types (Animation, AnimationClip, AnimationState, Animator): they keep the clip/state names and parameters and animate nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Motion : Object { }

	public class AnimationClip : Motion
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public float speed = 1, time;
		public float normalizedTime { get { return length > 0 ? time / length : 1; } set { time = value * length; } }
		public WrapMode wrapMode;
	}

	// 再生中のクリップは、その長さの時間が Time で経つと終わる (長さ 0 の空のクリップはすぐ終わる)
	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> states;
		string playing;
		float startedAt;
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name] { get { return State(name); } }
		/// <summary>
		/// Any name gets a state, made on first use with an empty clip of that name, so Play always
		/// returns true; Unity gives null and false for a clip the Animation lacks.
		/// </summary>
		AnimationState State(string name)
		{
			if (states == null) states = new Dictionary<string, AnimationState>();
			if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
			return s;
		}
		public AnimationClip GetClip(string name) { return State(name).clip; }
		public bool Play(string animation)
		{
			State(animation).time = 0;
			playing = animation; startedAt = Time.time;
			return true;
		}
		/// <summary>
		/// There is no blending: CrossFade starts the clip at once, just as Play does.
		/// </summary>
		public bool CrossFade(string animation) { return Play(animation); }
		public void Stop() { playing = null; }
		public void Rewind() { if (states != null) foreach (AnimationState s in states.Values) s.time = 0; startedAt = Time.time; }
		public bool IsPlaying(string name) { return isPlaying && playing == name; }
		public bool isPlaying
		{
			get {
				if (playing == null) return false;
				AnimationState s = State(playing);
				return s.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || (Time.time - startedAt) * s.speed < s.length;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal string fullPath;
		public int nameHash { get { return fullPath == null ? 0 : Animator.StringToHash(fullPath); } }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) { return fullPath != null && (name == fullPath || "Base Layer." + name == fullPath); }
		// タグはコントローラーにしかないので、ステートの名前をタグとする
		public bool IsTag(string tag) { return fullPath != null && fullPath.Substring(fullPath.IndexOf('.') + 1) == tag; }
	}

	// コントローラーの遷移は無い: Play したステートが (パラメーターが変わるまで) 今のステートで、今のステートはすぐに終わった (normalizedTime 1) と報告する
	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, object> parameters;
		string state;
		public float speed { get; set; } = 1;
		Dictionary<string, object> Params { get { return parameters ?? (parameters = new Dictionary<string, object>()); } }
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}
		public void Play(string stateName) { Play(stateName, -1); }
		/// <summary>
		/// layer is ignored, and a name without a dot is put on the Base Layer;
		/// GetCurrentAnimatorStateInfo likewise ignores its layer index.
		/// </summary>
		public void Play(string stateName, int layer) { state = stateName.Contains(".") ? stateName : "Base Layer." + stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { fullPath = state, normalizedTime = 1 };
		}
		T Get<T>(string name) { return Params.TryGetValue(name, out object v) ? (T)v : default(T); }
		// 遷移の代わり: パラメーターが変わると Play したステートを抜ける
		void Set(string name, object value) { if (!Equals(Get<object>(name), value)) state = null; Params[name] = value; }
		public void SetTrigger(string name) { Set(name, true); }
		public void ResetTrigger(string name) { Set(name, false); }
		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { Set(name, value); }
	}
}
