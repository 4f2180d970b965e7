/*
 * Shows a banner image, with one layout for banners that link somewhere and another for banners
 * that don't. A small loading indicator stays up until the texture arrives. Decide tracks the
 * click and opens the banner's link. Close tracks a cancel, then runs the caller's showNext
 * callback before closing.
 */
using UnityEngine;
using System.Collections;

public class HomeInfoPopup : BasePopup {
    [SerializeField] private UITexture bannerTexture;
    [SerializeField] private GameObject linkLayout;
    [SerializeField] private GameObject noLinkLayout;

    private Banner banner;
    private System.Action showNext;

	public override void Init(Hashtable param) {
        banner = (Banner) param["banner"];
        // Both "banner" and "showNext" must be supplied, because close invokes showNext without a
        // check.
        showNext = (System.Action) param["showNext"];

        linkLayout.SetActive(!(banner.IsNoLink));
        noLinkLayout.SetActive(banner.IsNoLink);

        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.LoadingSmall, false);
        ImageDownloadManager.Instance.StartCoroutine(ImageDownloadManager.Instance.LoadTexture((IBanner)banner, -1, -1, OnLoadBanner));
	}

    private void OnLoadBanner(Texture texture) {
        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();

        // The widget is resized to the texture's own pixel size.
        bannerTexture.width = texture.width;
        bannerTexture.height = texture.height;
        bannerTexture.mainTexture = texture;
    }

    public void OnClickDecide() {
        AnalyticsManager.Instance.TrackBannerClick(banner);
        PageLinkUtil.Open(banner);
    }
    public override void OnClickClose(){
        AnalyticsManager.Instance.TrackBannerCancelClick(banner);
        // showNext runs before the base close, which lets the caller chain the next popup.
        showNext();
        base.OnClickClose();
    }
}
