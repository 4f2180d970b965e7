// Helper of the plug-in stand-ins (HOTween, iTween, Prime31): runs a callback on a later engine frame.
using System;
using System.Collections;
using UnityEngine;

internal class StubFrame : MonoBehaviour
{
	static StubFrame runner;

	public static void Later(Action action)
	{
		if (runner == null) {
			var go = new GameObject("StubFrame");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<StubFrame>();
		}
		runner.StartCoroutine(Run(action));
	}

	static IEnumerator Run(Action action)
	{
		yield return null;
		action();
	}

	// Sets a field or property by name (any visibility), converting numbers to the member's type.
	public static void Set(object target, string name, object value)
	{
		const System.Reflection.BindingFlags f = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
			| System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
		for (var t = target.GetType(); t != null; t = t.BaseType) {
			var p = t.GetProperty(name, f);
			if (p != null && p.CanWrite) { p.SetValue(target, Fit(value, p.PropertyType)); return; }
			var fi = t.GetField(name, f);
			if (fi != null) { fi.SetValue(target, Fit(value, fi.FieldType)); return; }
		}
		Debug.LogWarning("tween: no member " + name + " on " + target.GetType().Name);
	}

	static object Fit(object v, Type t)
	{
		return v != null && !t.IsInstanceOfType(v) && v is IConvertible && typeof(IConvertible).IsAssignableFrom(t) ? Convert.ChangeType(v, t) : v;
	}
}
