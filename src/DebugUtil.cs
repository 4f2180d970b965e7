/*
 * Debug helper that gathers fixed scene roots and cameras at start, then shows or hides them all
 * when the device is tilted sideways or AllTurn is called. It also flips one object named by a
 * server reply and slides the background camera in and out. The objects list filled in Start is
 * the state AllTurn reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DebugUtil : MonoBehaviour {

	public GameObject Root1;
	public GameObject Root2;
	public GameObject ObjRoot;
	public GameObject BGCamera;
	public List<GameObject> objects;
	// Use this for initialization
	void Start () {

		var names = new string[]{ "SingletonRoot", "SingletonUIRoot/UIAlertCamera", "SingletonUIRoot/UIBlackoutCamera", "SingletonUIRoot/UIDialogCamera", "SingletonUIRoot/UILoadingCamera", "SingletonUIRoot/UIPopupCamera", "UIRoot" };
		foreach(var name in names)
		{
			var obj = GameObject.Find(name);
			objects.Add(obj);
		}

	}
	
	// Update is called once per frame
	void Update () {
		// Tilting past 0.9 g along x switches everything: left hides, right shows, and tilts
		// between the thresholds change nothing.
		var accel = Input.acceleration.x;
		if (accel < -0.9f)
		{
			AllTurn(false);
		}
		else if (accel > 0.9f)
		{
			AllTurn(true);
		}
	}

	public void TurnActive()
	{
		StartCoroutine(TurnActiveImpl());
	}

	IEnumerator TurnActiveImpl()
	{
		var coroutine = GuildBattlesApi.TurnActive(null, null);
		yield return coroutine.Wait;

		var data = coroutine.Value;

		// The path is searched under Root1 first and only under Root2 if not found there; the
		// matching object's active state is flipped.
		var path = data["path"].ToString();

		var target = Root1.transform.Find(path);
		if (target != null)
		{
			target.gameObject.SetActive(!target.gameObject.activeSelf);
		}
		else
		{
			target = Root2.transform.Find(path);
			if (target != null)
			{
				target.gameObject.SetActive(!target.gameObject.activeSelf);
			}
		}

		foreach(Transform child in ObjRoot.transform)
		{
			Debug.Log(child.gameObject.name + ":" + child.gameObject.activeSelf + "     jdx");
		}
	}

	private bool zoomOut = false;
	/// <summary>
	/// Each call alternates the camera between the origin and 20 units back on z, tweening over 3
	/// seconds.
	/// </summary>
	public void TurnCameraZoom()
	{
		if (zoomOut)
		{
			TweenPosition.Begin(this.BGCamera, 3.0f, new Vector3(0, 0, 0));
		}
		else
		{
			TweenPosition.Begin(this.BGCamera, 3.0f, new Vector3(0, 0, -20));
		}
		zoomOut = !zoomOut;
	}

	public void AllTurnOff()
	{
		AllTurn();
	}

	public void AllTurn(bool isActive = false)
	{
		foreach(var obj in objects)
		{
			obj.SetActive(isActive);
		}
	}
}
