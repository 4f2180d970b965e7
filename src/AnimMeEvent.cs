/*
 * Relays hero animation events. The private handlers forward hit, search-end and stand events to
 * public callbacks, play sound effects, switch the face expression through heroFaceCtrl, and show
 * smoke objects for a fixed time. The callbacks start as empty lambdas, so invoking them needs no
 * null check even when nothing else is attached.
 */
using UnityEngine;
using System.Collections;

public class AnimMeEvent : MonoBehaviour {

	[SerializeField]
	private HeroFaceCtrl heroFaceCtrl;

	[SerializeField]
	private GameObject smokeAtkB;

	[SerializeField]
	private GameObject smokeStep;


	public System.Action OnMeHit = ()=>{};
	private void OnHit() {
		this.OnMeHit();

		// Picks one of two hit voices with equal odds: Random.value lies in 0..1, so about half
		// the calls fall below 0.5.
		if (Random.value < 0.5f) {
			WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE(AudioManager.HOME_SE.Hero_010, 1f);
		} else {
			WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE(AudioManager.HOME_SE.Hero_011, 1f);
		}
	}

	public System.Action OnMeEndSearch = ()=>{};
	private void OnEndSearch() {
		this.OnMeEndSearch();
	}

	public System.Action OnMeStand = ()=>{};
	private void OnStand() {
		this.OnMeStand();
	}


	private void SE_Step() {
		WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE(AudioManager.HOME_SE.Hero_001, 1f);
	}

	private void SE_Slash_Short() {
		WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE(AudioManager.HOME_SE.Hero_002, 1f);
	}

	private void SE_Slash_Long() {
		WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE(AudioManager.HOME_SE.Hero_002, 1f);
	}

	private void OnFace_Warm() {
		heroFaceCtrl.Warm();
	}
	private void OnFace_Serious() {
		heroFaceCtrl.Serious();
	}
	
	private void OnFace_SeriousOpenMouth() {
		heroFaceCtrl.SeriousOpenMouth();
	}
	
	private void OnFace_Problem() {
		heroFaceCtrl.Problem();
	}
	
	private void SmokeAtkB() {
		// An active object means the previous smoke is still playing, so a second trigger is
		// dropped rather than starting an overlapping coroutine that would hide the smoke early.
		if (smokeAtkB.activeSelf) {
			return;	// 演出中
		}
		StartCoroutine(smokeAtkBImpl());
	}

	private IEnumerator smokeAtkBImpl() {
		smokeAtkB.SetActive(true);
		yield return new WaitForSeconds(0.7f);
		smokeAtkB.SetActive(false);
	}

	private void SmokeRun() {
		if (smokeStep.activeSelf) {
			return;	// 演出中
		}
		StartCoroutine(smokeRunImpl());
	}

	/// <summary>
	/// Shows the step smoke for one second, longer than the 0.7 s attack smoke.
	/// </summary>
	private IEnumerator smokeRunImpl() {
		smokeStep.SetActive(true);
		yield return new WaitForSeconds(1f);
		smokeStep.SetActive(false);
	}
}
