using UnityEngine;

public class FollowScroll : MonoBehaviour {

	public GameObject Scroll;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Only local Y follows Scroll; X and Z keep their own values.
		this.transform.SetLocalY(Scroll.transform.localPosition.y);
	}
}
