using UnityEngine;

public class AnimEventNewsButton : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}

	// Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Called as an animation event at the end of the clip; disabling the Animator freezes the
    /// button on its last pose.
    /// </summary>
    private void OnEndStop()
    {
        GetComponent<Animator>().enabled = false;

    }
}
