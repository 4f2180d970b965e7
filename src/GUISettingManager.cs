/*
 * A singleton component whose Start and Update do nothing.
 */
using UnityEngine;

public class GUISettingManager : WhSingletonMonoBehaviour<GUISettingManager> {
	
	void Start () {
	}

	void Update () {
	}
}
