/*
 * Shows one randomly picked banner of the configured kind and opens its link when tapped. Taps do
 * nothing until UpdateBanner has found a banner. With no banner of that kind, the texture is
 * hidden.
 */
using UnityEngine;

public class BannerCtrl : MonoBehaviour {

	[SerializeField] private Banner.KIND kind;
	[SerializeField] private UITexture bannerTexture;

	private Banner banner;

	public void OnClickBanner() {
		if(banner != null) {
			PageLinkUtil.Open(banner);
		}
	}

	public void UpdateBanner() {
		this.banner = Banner.FindByKindRandom (kind);
		if(banner != null) {
			bannerTexture.gameObject.SetActive(true);
			WhSingletonMonoBehaviour<AnalyticsManager>.Instance.RegisterTrackingBanner(banner, bannerTexture);
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(banner, bannerTexture));
		} else {
			bannerTexture.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only stores the kind. The shown banner changes on the next UpdateBanner call.
	/// </summary>
	public void SetBannerKind(Banner.KIND kind) {
		this.kind = kind;
	}
}
