// Stand-in for the Android Native plug-in's Twitter API (EventDispatcher, EventHandlerFunction, AndroidTwitterManager): Twitter is not available on this device.
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandlerFunction();

public class EventDispatcher : MonoBehaviour
{
	readonly Dictionary<string, List<EventHandlerFunction>> listeners = new Dictionary<string, List<EventHandlerFunction>>();

	public void addEventListener(string eventName, EventHandlerFunction handler)
	{
		List<EventHandlerFunction> l;
		if (!listeners.TryGetValue(eventName, out l)) listeners[eventName] = l = new List<EventHandlerFunction>();
		l.Add(handler);
	}

	public void removeEventListener(string eventName, EventHandlerFunction handler)
	{
		List<EventHandlerFunction> l;
		if (listeners.TryGetValue(eventName, out l)) l.Remove(handler);
	}

	public void dispatch(string eventName)
	{
		List<EventHandlerFunction> l;
		if (listeners.TryGetValue(eventName, out l)) foreach (var h in l.ToArray()) h();
	}
}

public class AndroidTwitterManager : EventDispatcher
{
	public readonly List<string> Calls = new List<string>();

	public bool IsAuthed { get { return false; } }

	public void Init(string consumer_key, string consumer_secret) { Calls.Add("Init " + consumer_key); }

	/// <summary>
	/// Unlike the plug-in, which starts a Twitter login, this only records the call and dispatches
	/// authentication_failed at once.
	/// </summary>
	public void AuthenticateUser()
	{
		Calls.Add("AuthenticateUser");
		Debug.Log("Twitter: not available on this device");
		dispatch("authentication_failed");
	}
}
