// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenAlpha, TweenScale): an enabled tween jumps to its end on its next Update, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;
	public Style style;
	/// <summary>
	/// Never read in this stub; NGUI times the tween by it.
	/// </summary>
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool mForward = true, mDone;

	// 0 = from, 1 = to
	protected abstract void OnUpdate(float factor);

	protected void OnEnable() { mDone = false; }

	protected void Update()
	{
		if (mDone) return;
		mDone = true;
		OnUpdate(mForward ? 1f : 0f);
		// Loop and PingPong tweens stop after this one jump here, while NGUI keeps animating them.
		if (style != Style.Once) return;
		enabled = false;
		UITweener before = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = before;
	}

	public void AddOnFinished(EventDelegate del) { onFinished.Add(del); }
	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void Play(bool forward) { mForward = forward; mDone = false; enabled = true; }
	public void ResetToBeginning() { mDone = false; OnUpdate(mForward ? 0f : 1f); }

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.style = Style.Once;
		comp.duration = duration;
		comp.mForward = true;
		comp.mDone = false;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void OnUpdate(float f)
	{
		UIRect r = GetComponent<UIRect>();
		if (r != null) r.alpha = from + (to - from) * f;
	}
}
