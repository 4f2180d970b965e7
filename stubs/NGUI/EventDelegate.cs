// Stand-in for NGUI's EventDelegate and Localization: delegates run their callback or their target's method.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			// Only a parameterless method matches, unlike NGUI, which also calls methods with
			// parameters filled from the delegate; any other name falls through to the error
			// below.
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m != null) { m.Invoke(target, null); return true; }
		}
		Debug.LogError("EventDelegate: no method " + target.GetType() + "." + methodName);
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i) if (list[i] != null) list[i].Execute();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list) if (d.mCallback != null && d.mCallback.Equals(callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
}

public class Localization : MonoBehaviour
{
	public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

	public static string Localize(string key)
	{
		string val;
		return key != null && dictionary.TryGetValue(key, out val) ? val : key;
	}
}
