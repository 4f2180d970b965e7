using UnityEngine;

public class SelfDestroy : MonoBehaviour {

	public float LifeTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// This counts down the public field itself, so the set value is used up.
		LifeTime -= Time.deltaTime;

		if(LifeTime < 0)
		{
			Destroy(this.gameObject);        
		}
	}
}
