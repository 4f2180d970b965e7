/*
 * Spins its object 0.4 degrees about the Y axis each frame, so the spin speed depends on the frame
 * rate.
 */
using UnityEngine;

public class PlayersCtrl : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		base.gameObject.transform.Rotate(new Vector3(0f, 0.4f, 0f));
	}
}
