/*
 * Drives the boss Animator through triggers sent by HomeBattleCtrl and relays two callbacks back:
 * OnCameraNear forwards to the scene's HomeBattleCtrl, and OnDefeatEnd ends Defeat's wait.
 */
using UnityEngine;
using System.Collections;

public class HomeBeastCtrl : MonoBehaviour {

	Animator bossAnimator;

	void Start() {
		this.bossAnimator = this.gameObject.GetComponent<Animator>();
	}

	public void StartToIdle()
	{
		this.bossAnimator.SetTrigger("start_to_idle");
	}

	public void Hit()
	{
		this.bossAnimator.SetTrigger("hit");
	}

	public void CameraUp()
	{
		this.bossAnimator.SetTrigger("camera_up");
	}

	public void CameraDefault()
	{
		this.bossAnimator.SetTrigger("camera_default");
	}

	private void OnCameraNear()
	{
		HomeBattleCtrl HBC = FindObjectOfType<HomeBattleCtrl>();
		HBC.OnCameraNear();
	}
	public IEnumerator Defeat()
	{
		this.bossAnimator.SetTrigger("defeat");
		while( this.isDefeatEnd == false )
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Never reset, so a second Defeat call returns without waiting.
	/// </summary>
	private bool isDefeatEnd = false;
	private void OnDefeatEnd()
	{
		this.isDefeatEnd = true;
	}
}
