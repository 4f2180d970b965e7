/*
 * Tutorial colosseum page with two background textures whose scroll tweens are started by
 * PlayBGScrollTween; when the first tween finishes, the tutorial dialogue resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>　
/// チュートリアルコロシアムページ　
/// </summary>
public class TutorialColosseumPage : BasePage {

	[SerializeField]
	private TweenPosition BGTween1;

	[SerializeField]
	private TweenPosition BGTween2;

	[SerializeField]
	private UITexture BGTexture1;

	[SerializeField]
	private UITexture BGTexture2;

	protected override BG_KIND GetBgKind() {
		return BG_KIND.None;
	}

	public override IEnumerator Init(Hashtable param) {

		// Both texture loads run on the image manager's own coroutine runner and are not awaited,
		// so Init returns before they finish.
		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(BG_KIND.Tutorial_Colosseum_1, BGTexture1, -1, -1));

		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(BG_KIND.Tutorial_Colosseum_2, BGTexture2, -1, -1));

		// Unless param holds a true "fromOpening" entry, the first background is pinned at local y
		// 0 and the second is hidden.
		if (!(param.ContainsKey("fromOpening") && (bool)param["fromOpening"]))
		{
			this.BGTween1.transform.SetLocalY(0);
			this.BGTween2.gameObject.SetActive(false);
		}

		yield return null;
	}


	/// <summary>　背景のスクロールアニメ開始　</summary>
	public void PlayBGScrollTween() {

		// 再生終了したらセリフ再開
		BGTween1.AddOnFinished(new EventDelegate(() => {
			// The tutorial stays paused until this callback runs, so the dialogue only continues
			// once the first tween ends.
			WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume();
		}));

		//　ループ癖ついちゃったので一応ForwardのままTween作った
		BGTween1.PlayForward();
		BGTween2.PlayForward();
	}
}
