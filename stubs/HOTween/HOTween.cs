// Stand-in for Holoville HOTween 1.x: a tween jumps to its end values and fires OnComplete on the next frame.
using System.Collections.Generic;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	using Holoville.HOTween.Core;

	public enum EaseType { Linear, EaseInSine, EaseOutSine, EaseOutCirc }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal TweenDelegate.TweenCallback onComplete;
		internal EaseType ease;
		internal float delay;

		public TweenParms Prop(string p_propName, object p_endVal) { props.Add(new KeyValuePair<string, object>(p_propName, p_endVal)); return this; }
		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }
	}

	public abstract class ABSTweenComponent
	{
		public bool destroyed { get; protected set; }
		public bool isComplete { get; protected set; }

		public void Kill() { destroyed = true; }
	}

	public class Tweener : ABSTweenComponent
	{
		public object target { get; private set; }
		public float duration { get; private set; }
		readonly TweenParms parms;

		internal Tweener(object p_target, float p_duration, TweenParms p_parms)
		{
			target = p_target; duration = p_duration; parms = p_parms;
		}

		internal void Complete()
		{
			if (destroyed || (target is UnityEngine.Object o && o == null)) return;
			foreach (var p in parms.props) StubFrame.Set(target, p.Key, p.Value);
			isComplete = true;
			destroyed = true;
			if (parms.onComplete != null) parms.onComplete();
		}
	}

	public static class HOTween
	{
		/// <summary>
		/// Duration, ease and delay go unused, unlike HOTween, which animates over the duration
		/// after the delay; Kill before the next frame cancels both the jump and OnComplete.
		/// </summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			var t = new Tweener(p_target, p_duration, p_parms);
			StubFrame.Later(t.Complete);
			return t;
		}
	}
}
