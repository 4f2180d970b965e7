/*
 * Loads banners of the DragonBattleLesson kind into the popup's texture slots and registers each
 * shown banner for tracking. Each banner button closes the popup and then opens its banner's link
 * if that index exists. The powerup button closes the popup and moves to the powerup page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DevilRecommendGachaPopup : BasePopup {
	// 初期化済みか
	private bool initialized = false;
	// バナー
	[SerializeField]
	private UITexture[] bannerTextures;
	private List<Banner> banners;

	// 初期化
	public override void Init(Hashtable param = null) {
		banners = Banner.FindByKind(Banner.KIND.DragonBattleLesson);
		// Stops at the shorter of the two lists: 5 banners and 3 textures fill only 3 slots.
		for (int i = 0; i < banners.Count && i < bannerTextures.Length; i++) {
			Banner banner = banners[i];
			UITexture bannerTexture = bannerTextures[i];
			WhSingletonMonoBehaviour<AnalyticsManager>.Instance.RegisterTrackingBanner(banner, bannerTexture);
			StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture((IBanner)banner, bannerTexture, -1, -1));
		}
    }

	// OnClickイベント
	public void OnClickBanner0() {
		OnClickClose();
		if (banners.Count > 0) {
			PageLinkUtil.Open(banners[0]);
		}
	}

	public void OnClickBanner1() {
		OnClickClose();
		if (banners.Count > 1) {
			PageLinkUtil.Open(banners[1]);
		}
	}

	public void OnClickBanner2() {
		OnClickClose();
		if (banners.Count > 2) {
			PageLinkUtil.Open(banners[2]);
		}
	}

	public void OnClickPowerup() {
		OnClickClose();
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/PowerupTopPage", null, PageManager.REFRESH_TYPE.Force, true, true);
	}
}
