/*
 * Keeps a rig of boss cameras on an anchor inside the dragon hierarchy and changes their field of
 * view either at once or gradually. The anchor is found by path on first use and then cached, and
 * a flag allows only one gradual change at a time.
 */
using UnityEngine;
using System.Collections;

public class CamerasForBossCtrl : MonoBehaviour {

	[SerializeField]
	private Camera[] cameras;

	private Transform cameraAnchor;

	private Transform CameraAnchor {
		get {
			if (cameraAnchor == null) {
				cameraAnchor = FindObjectOfType<HomeBattleCtrl>().transform.Find("Root/HomeBeastCtrl/J_Dragon_ROOT/BossCamera/CamerasForBoss");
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


	private bool isChangingFieldOfView;
	/// <summary>
	/// Sets every camera at once but does not stop a running gradual change, which keeps stepping
	/// from the new value.
	/// </summary>
	public void ChangeFieldOfView(float fieldOfView) {
		foreach (Camera camera in cameras) {
			camera.fieldOfView = fieldOfView;
		}
	}

	/// <summary>
	/// Calls made while a change is running are ignored, so their target is lost.
	/// </summary>
	public void ChangeFieldOfViewSmooth(float fieldOfView, float duration) {
		if (isChangingFieldOfView) {
			return;
		}
		isChangingFieldOfView = true;
		StartCoroutine(changeFieldOfViewImpl(fieldOfView, duration));
	}

	private IEnumerator changeFieldOfViewImpl(float fieldOfView, float duration) {
		int direction = (cameras[0].fieldOfView - fieldOfView) > 0 ? -1 : 1;
		float diff = Mathf.Abs(cameras[0].fieldOfView - fieldOfView);
		// Each frame moves diff/duration degrees per second, so 60 to 40 over 0.5 s moves 40 per
		// second; within 0.1 of the target the loop stops and all cameras snap to the exact value.
		while ((direction < 0 && cameras[0].fieldOfView - fieldOfView > 0.1f)
		       || (direction > 0 && fieldOfView - cameras[0].fieldOfView > 0.1f)) {
			foreach (Camera camera in cameras) {
				camera.fieldOfView += diff * Time.deltaTime / duration * direction;
			}
			yield return null;
		}
		foreach (Camera camera in cameras) {
			camera.fieldOfView = fieldOfView;
		}
		isChangingFieldOfView = false;
	}
}
