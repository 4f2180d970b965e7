/*
 * The Start coroutine waits delay seconds, then slides the object linearly in world space from
 * where it stood to destination over duration seconds.
 */
using UnityEngine;
using System.Collections;

public class Move : MonoBehaviour {

	public float duration;
	public float delay;
	public Vector3 destination;

	IEnumerator Start () {

		yield return new WaitForSeconds(delay);

		// start from initPosition and end to destination
		float elapsedDuration = 0.0f;
		Vector3 initPosition = transform.position;
		Vector3 diffDistance = destination - transform.position;

		while(elapsedDuration <= duration)
		{
				// The fraction is capped at 1, so with a duration of 2 and 0.5 s elapsed, the
				// object sits a quarter of the way along.
				transform.position = initPosition + diffDistance*Mathf.Min(elapsedDuration/duration, 1.0f);
				elapsedDuration += Time.deltaTime;
				yield return null;
		}
		// The loop stops on elapsed time, so this final step sets the exact end point.
		transform.position = initPosition + diffDistance;

	}

	// Update is called once per frame
	void Update () {
	
	}
}
