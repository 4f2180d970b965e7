/*
 * Shows a home banner on a skinned mesh and swaps it with a slide animation. ChangeBanner waits
 * 0.3 seconds, slides out, loads the new banner's texture, then slides in; each wait for a slide
 * loops until EndSlideOut or EndSlideIn clears isAnimating. Clicks during a slide are ignored;
 * otherwise they are tracked and open the banner's link.
 */
using UnityEngine;
using System.Collections;

public class HomeBannerCtrl : MonoBehaviour
{
	/// <summary>
	/// Index the root's UITweener components in component order: slide-out first, slide-in second.
	/// </summary>
	private int OUT = 0;
	private int IN = 1;
	
	[SerializeField]
	private GameObject homeBannerRoot;
	[SerializeField]
	private GameObject bannerObject;

	private Banner currentBanner;
	
	private UITweener[] slideTweeners;
	
	private bool isAnimating;

	private UITweener[] SlideTweeners
	{
		get {
			if(slideTweeners == null) {
				slideTweeners = homeBannerRoot.GetComponents<UITweener>();
			}
			return slideTweeners;
		}
	}
	
	/// <summary>
	/// Returns the loading coroutine so a caller can yield until the first texture is in place.
	/// </summary>
	public Coroutine Init(Banner banner)
	{
		currentBanner = banner;
		return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(currentBanner, bannerObject.GetComponent<SkinnedMeshRenderer>().material));
	}
	
	public void DisableBanner()
	{
		homeBannerRoot.SetActive(false);
	}

	public void OnClickHomeBanner()
	{
		if(isAnimating) {
			return;
		}

		if(currentBanner != null){
			WhSingletonMonoBehaviour<AnalyticsManager>.Instance.TrackBannerClick(currentBanner);
			PageLinkUtil.Open(currentBanner);
		}
	}

	public void ChangeBanner(Banner banner)
	{
		StartCoroutine(changeBannerImpl(banner));
	}
	
	private IEnumerator changeBannerImpl(Banner banner)
	{
		yield return new WaitForSeconds(0.3f);
		SlideTweeners[OUT].ResetToBeginning();
		SlideTweeners[OUT].PlayForward();

		yield return StartCoroutine(waitAnimation());

		currentBanner = banner;
		//	画像は戦闘遷移時にあらかじめロードしてもらい高速化しているためキャッシュから引っ張ってくるので各バナーで2回はDL発生しない
		yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(currentBanner, bannerObject.GetComponent<SkinnedMeshRenderer>().material));

		SlideTweeners[IN].ResetToBeginning();
		SlideTweeners[IN].PlayForward();
		
		yield return StartCoroutine(waitAnimation());
	}
	
	private IEnumerator waitAnimation()
	{
		isAnimating = true;
		while(isAnimating) {
			yield return null;
		}
	}
		
	public void EndSlideOut()
	{
		isAnimating = false;
	}
	
	public void EndSlideIn()
	{
		isAnimating = false;
	}
}
