// Stand-in for Pixelplacement iTween: a tween jumps to its end values and sends "oncomplete" on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	static readonly List<Action> running = new List<Action>();

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args, () => {
			var c = (Color)args["color"];
			foreach (var r in target.GetComponentsInChildren<Renderer>()) r.material.color = c;
		});
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, () => {
			bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
			var tr = target.transform;
			Vector3 v = local ? tr.localPosition : tr.position;
			if (args["position"] is Vector3) v = (Vector3)args["position"];
			else if (args["position"] is Transform) v = local ? ((Transform)args["position"]).localPosition : ((Transform)args["position"]).position;
			if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
			if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
			if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
			if (local) tr.localPosition = v; else tr.position = v;
		});
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Hash("time", time), () => target.transform.localScale = scale);
	}

	// A shake ends where it started.
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("time", time), () => { });
	}

	public static void Stop()
	{
		running.Clear();
	}

	static void Launch(GameObject target, Hashtable args, Action apply)
	{
		// The time, delay and easing entries of args are ignored, whereas iTween waits out the
		// delay and animates over the time.
		Action done = null;
		done = () => {
			if (!running.Remove(done) || target == null) return;
			apply();
			var name = args["oncomplete"] as string;
			if (name == null) return;
			var to = args["oncompletetarget"] as GameObject ?? target;
			if (to != null) to.SendMessage(name, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		};
		running.Add(done);
		StubFrame.Later(done);
	}
}
