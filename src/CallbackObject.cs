using UnityEngine;
using System;

public class CallbackObject : MonoBehaviour {

	public float delaytime = 0f;
	public System.Action callback;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		this.delaytime -= Time.deltaTime;
		// Fires once when the delay runs out; callback must be set, and the object then removes
		// itself.
		if (this.delaytime <= 0f) {
			this.callback();
			Destroy (this.gameObject);
		}
	}
}
