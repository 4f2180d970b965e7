using UnityEngine;

/// <summary>
/// 指定した時間でゲームオブジェをDisableするスクリプト.pool用
/// </summary>
public class SelfDisable : MonoBehaviour {

	public float LifeTime;
    private float duration;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        duration += Time.deltaTime;

        if (duration > LifeTime)
		{
			gameObject.SetActive(false);           
            // Resetting gives the object a full LifeTime again when a pool reactivates it.
            duration = 0;
		}
	}
}
