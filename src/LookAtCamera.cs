/*
 * Each frame turns the object toward the 3D camera at the object's own height, so only its yaw
 * changes. With IsFlip it faces directly away from the camera along the full 3D line.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
	public Camera camera;
	public bool IsFlip;
	
	
	void Start () {
		// When no camera is assigned, CameraUtil.Get3DCamera is used.
		if(camera == null)
		{
			camera = CameraUtil.Get3DCamera();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		var newCameraVector3 = this.camera.transform.position;
		newCameraVector3.y = transform.position.y;

		if (IsFlip)
		{
			var flip = this.transform.position - this.camera.transform.position;
			this.transform.LookAt(this.transform.position + flip);
		}
		else
		{
			this.transform.LookAt(newCameraVector3);
		}
	}

}
