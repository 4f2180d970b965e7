/*
 * Shows a timed hint balloon. A coroutine clears the label, waits for the given delay, activates
 * the animated character, waits half a second, plays the balloon's show tween and sets the text.
 * Unless stay mode is on, it then waits three seconds, plays the hide tween, triggers the "out"
 * animation and destroys the whole GameObject. The story is kept in a field so that disabling the
 * object partway through still leaves the label showing the full text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleEventKingHintCtrl : MonoBehaviour
{
	/// <summary>
	/// These are indexes into the balloon's UITweener components in component order, so the balloon
	/// needs at least two tweeners: show first, hide second.
	/// </summary>
	private const int VISIBLE = 0;
	private const int INVISIBLE = 1;

	[SerializeField] private GameObject frame;
	[SerializeField] private UILabel label;
	[SerializeField] private Animator liminaAnimator;
	[SerializeField] private GameObject balloon;

	private UITweener[] tweenBalloon;
	private UITweener[] TweenBalloon { get {
			if (tweenBalloon == null) {
				tweenBalloon = this.balloon.GetComponents<UITweener>();
			}
			return tweenBalloon;
		}}

	private Coroutine beforePlay;

	private bool isStay;

	private List<string> stories = new List<string>();

	private string story;

	private bool initialized = false;

	void Start() {
		initialized = true;
	}

	void Update() {
	}

	void OnDisable() {
		if (this.label.text != this.story) {
			this.label.text = this.story;
		}
	}

	void OnEnable() {
		// Start sets this flag, so the first enable, which comes before Start, skips the replay.
		// Any later re-enable restarts the "stand_bake" state.
		if (initialized) {
			liminaAnimator.Play("stand_bake");
		}
	}

	public void Play(string story, float delay = 0) {
		StartCoroutine(playStoryImpl(story, delay));
	}

	public void PlayAndStay(string story, float delay = 0) {
		// isStay is never cleared, so after one PlayAndStay every later Play on this instance also
		// stops before the hide step.
		this.isStay = true;
		StartCoroutine(playStoryImpl(story, delay));
	}

	private IEnumerator playStoryImpl(string story, float delay = 0) {
		this.story = story;
		this.label.text = string.Empty;
		yield return new WaitForSeconds(delay);

		this.liminaAnimator.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		TweenBalloon[VISIBLE].ResetToBeginning();
		TweenBalloon[VISIBLE].Play(true);

		this.label.text = story;

		if (this.isStay) {
			yield break;
		}

		yield return new WaitForSeconds(3f);

		TweenBalloon[INVISIBLE].ResetToBeginning();
		TweenBalloon[INVISIBLE].Play(true);

		yield return new WaitForSeconds(0.2f);

		// 吐き出しモーション
		this.liminaAnimator.SetTrigger("out");

		yield return new WaitForSeconds(0.5f);
		this.onEndStory();
	}

	private void onEndStory() {
		Destroy(this.gameObject);
	}
}
