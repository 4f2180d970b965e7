/*
 * Copies the hero camera anchor's position, rotation and scale onto this object every frame; the
 * anchor is found by path once and then cached.
 */
using UnityEngine;

public class CamerasForMeCtrl : MonoBehaviour {

	private Transform cameraAnchor;

	private Transform CameraAnchor {
		get {
			if (cameraAnchor == null) {
				cameraAnchor = FindObjectOfType<HomeBattleCtrl>().transform.Find("Root/HeroRoot/HeroBattle/PosRoot/HeroCamera1");
			}
			return cameraAnchor;
		}
	}

	void Start() {
	}

	void Update() {
		transform.position = CameraAnchor.position;
		transform.rotation = CameraAnchor.rotation;
		transform.localScale = CameraAnchor.localScale;
	}


	/// <summary>
	/// Applies the same copy on demand, so a caller need not wait for the next Update.
	/// </summary>
	public void MoveOneFrame() {
		transform.position = CameraAnchor.position;
		transform.rotation = CameraAnchor.rotation;
		transform.localScale = CameraAnchor.localScale;
	}
}
