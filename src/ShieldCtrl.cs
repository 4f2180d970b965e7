/*
 * Animates a boss shield: crack overlays for hit steps, color flashes on hits, a fade-out and an
 * instant break. Color changes run as iTween tweens whose completion callbacks are given as name
 * strings aimed at this object, so EndHit, EndLastHit, EndAnimation and fadeOutEnd must keep their
 * names. isAnimating is set when a hit or fade starts and cleared by the last callback in that
 * chain.
 */
using UnityEngine;

public class ShieldCtrl : MonoBehaviour {

	[SerializeField]
	private GameObject Shield;

	[SerializeField]
	private GameObject FrontSide;

	[SerializeField]
	private GameObject InnerSide;

	[SerializeField]
	private GameObject[] cracks;


	private bool isAnimating;
	public bool IsAnimating {
		get {
			return isAnimating;
		}
	}

	void Start() {
		this.FrontSide.renderer.material.color = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Normal;
		this.InnerSide.renderer.material.color = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Normal;
	}

	void Update() {
	}



	public void ShowShield() {
		this.Shield.SetActive(true);
	}


	public void Hit(int crackStep) {
		isAnimating = true;
		crackLevel(crackStep);

		// Steps below 3 flash to the hit color and back to normal. Step 3 or above flashes and
		// then moves to the last-hit color over 0.6 s, where it stays.
		if (crackStep < 3) {
			iTween.ColorTo(this.Shield, iTween.Hash(
				"color", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Hit,
				"time", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Duration_NormalToHit,
				"oncomplete", "EndHit",
				"oncompletetarget", gameObject)
			);
		} else {
			iTween.ColorTo(this.Shield, iTween.Hash(
				"color", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Hit,
				"time", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Duration_NormalToHit,
				"oncomplete", "EndLastHit",
				"oncompletetarget", gameObject)
			);
		}
	}
	private void EndHit() {
		iTween.ColorTo(this.Shield, iTween.Hash(
			"color", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Normal,
			"time", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Duration_HitToNormal,
			"oncomplete", "EndAnimation",
			"oncompletetarget", gameObject)
		);
	}
	private void EndLastHit() {
		iTween.ColorTo(this.Shield, iTween.Hash(
			"color", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_LastHit,
			"time", 0.6f,
			"oncomplete", "EndAnimation",
			"oncompletetarget", gameObject)
		);
	}
	private void EndAnimation() {
		isAnimating = false;
	}




	/// <summary>
	/// Breaking hides the shield and all cracks at once and restores the side colors, without
	/// touching isAnimating.
	/// </summary>
	public void CrashHit() {
		this.crackLevel(0);
		this.Shield.SetActive(false);
		this.FrontSide.renderer.material.color = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Normal;
		this.InnerSide.renderer.material.color = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Normal;
	}

	public void FadeOut() {
		isAnimating = true;
		// Only the tween on cracks[2] carries the completion callback, so fadeOutEnd runs when
		// that tween ends.
		iTween.ColorTo(cracks[2], iTween.Hash(
			"color", new Color(1f, 1f, 1f, 0f),
			"time", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShieldFadeOut_Duration,
			"oncomplete", "fadeOutEnd",
			"oncompletetarget", gameObject)
		);
		iTween.ColorTo(Shield, iTween.Hash(
			"color", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_FadeOut,
			"time", WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShieldFadeOut_Duration)
		);
	}

	private void fadeOutEnd() {
		isAnimating = false;
		crackLevel(0);
		// The faded crack gets its alpha back, so it shows opaque the next time step 3 enables it.
		cracks[2].renderer.material.color = new Color(1f, 1f, 1f, 1f);
		FrontSide.renderer.material.color = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Normal;
		InnerSide.renderer.material.color = WhSingletonMonoBehaviour<HomeBossSetting>.Instance.ShiledColor_Normal;
	}


	private void crackLevel(int crackStep) {
		// Step n shows only cracks[n-1]; 0 or any value above 3 hides all three.
		this.cracks[0].SetActive(crackStep == 1);
		this.cracks[1].SetActive(crackStep == 2);
		this.cracks[2].SetActive(crackStep == 3);
	}

}
