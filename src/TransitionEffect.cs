/*
 * Plays a loading-style transition; Show and Hide return their coroutines so callers can yield
 * until the 0.5 second in or out animation ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// TransitionEffect
/// </summary>
public class TransitionEffect : MonoBehaviour
{
	[SerializeField]
	private GameObject Root;

	[SerializeField]
	private Animator UILoading1Animator;
	
	public Coroutine Show ()
	{
		return StartCoroutine (this.showImpl ());
	}
	
	public Coroutine Hide ()
	{
		return StartCoroutine (this.hideImpl ());
	}
	
	IEnumerator showImpl ()
	{
		Root.SetActive (true);
		this.UILoading1Animator.enabled = true;
		this.UILoading1Animator.Play ("UILoadingIn");
		yield return new WaitForSeconds (0.5f);
	}
	
	IEnumerator hideImpl ()
	{
		UILoading1Animator.Play ("UILoadingOut");
		yield return new WaitForSeconds (0.5f);
		// The animator and root are turned off only after the out animation's wait.
		this.UILoading1Animator.enabled = false;
		Root.SetActive (false);
	}

}
