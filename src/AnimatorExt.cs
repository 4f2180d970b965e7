using System.Collections;
using UnityEngine;

public static class AnimatorExt
{
	/// <summary>
	/// Only a state with this full path ends the PlayOnce loop. If the controller has no such
	/// state, the loop never stops.
	/// </summary>
	private static int animState = Animator.StringToHash("Base Layer.End");


	/// <summary>
	/// Plays the once.
	/// </summary>
	/// <returns>The once.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="animName">Animator name.</param>
	public static IEnumerator PlayOnce (this Animator animator, string animName)
	{
		if (!animator.enabled) {
			animator.enabled = true;
		}
		Debug.Log("animName:" + animName);
		Debug.Log("animState:" + animState);
		animator.Play(animName);
		// One frame is waited so that Play has taken effect before the state is read.
		yield return null;

		var currentState = animator.GetCurrentAnimatorStateInfo(0);
		while(currentState.nameHash != animState) {
			currentState = animator.GetCurrentAnimatorStateInfo(0);
			Debug.Log("same currentState.nameHash:" + currentState.nameHash);
			yield return null;
		}
		Debug.Log("currentState.nameHash:" + currentState.nameHash);
		animator.enabled = false;
    }

	/// <summary>
	/// Plays the once by length
	/// </summary>
	/// <returns>The once.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="animName">Animator name.</param>
	public static IEnumerator PlayOnceByLength (this Animator animator, string animName)
	{
		if (!animator.enabled) {
			animator.enabled = true;
		}
		animator.Play(animName);
		// One frame is waited so that Play has taken effect before the state is read.
		yield return null;

		var currentState = animator.GetCurrentAnimatorStateInfo(0);
		// This waits for one full clip length of the new state, then turns the animator off.
		yield return new WaitForSeconds(currentState.length);
		animator.enabled = false;
	}

	/// <summary>
	/// 平成27年01月20日14時21分追加
	/// Plays the once by length.
	/// </summary>
	/// <returns>The once by length.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="animName">Animator name.</param>
	/// <param name="duration">Duration.</param>
	public static IEnumerator PlayOnceByLength (this Animator animator, string animName, float duration)
	{
		if (!animator.enabled) {
			animator.enabled = true;
		}
		animator.Play(animName);
		// The animator is disabled after duration seconds, whatever the clip length.
		yield return new WaitForSeconds(duration);
		animator.enabled = false;
	}

	public static void End(this Animator animator)
	{

	}
}
