using UnityEngine;

/// <summary>
/// UI counterpart of the landing view, kept only so Init can find it with GetComponent.
/// </summary>
public class ScoutTouchDownViewUI : MonoBehaviour 
{


    // Use this for initialization
    void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
