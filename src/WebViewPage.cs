/*
 * Page that hosts a web view prefab and picks its background and music from the URL it was opened
 * with. Init waits for the base page, reads "UrlString" and "FullScreen", adds the web view under
 * Root and then runs Show, which subclasses can override. The back, enable and reload methods
 * forward to that WebViewCtrl and do nothing, or return false, until it has been created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebViewPage : BasePage {
	public override bool IsWebViewPage { get { return true;} }
	
	[SerializeField]
	protected GameObject _PrefabWebView;

	protected GameObject webViewCtrl;

	protected override BG_KIND GetBgKind() {
		// The event-king flag is checked first because Init swaps that URL for the plain guild
		// ranking index. WebViewUrl alone therefore cannot tell the two apart.
		if (WebViewUrl != null) {
			// リアルタイムランキング
			if (isGuildRankingBattleWithEventKing)
				return BG_KIND.Web_Guild_Ranking_Battle_With_Event_King;

			// ショップ
			if (WebViewUrl.Equals(WhConst.WEB_PAGE_URL_SHOP) || WebViewUrl.Equals(WhConst.WEB_PAGE_URL_GUILD_SHOP))
				return BG_KIND.Web_Shop;
			
			// ギルドランキングバトル(WEBVIEW内も含め)
			if (WebViewUrl.Equals(WhConst.WEB_PAGE_URL_OPERATION))
				return BG_KIND.Guild;
			
			// 女王位争奪戦
			if (WebViewUrl.Equals(WhConst.WEB_PAGE_URL_GUILD_BATTLE_EVENT_KING_INDEX))
				return BG_KIND.Web_Guild_Battle_Event_king;
		}
		// A null URL, or any URL not matched above, falls back to the gacha background.
		return BG_KIND.Web_Gacha;
	}
	
	protected override AudioManager.BGM bgm {
		get {
			if (WebViewUrl != null) {
				// リアルタイムランキング
				if (isGuildRankingBattleWithEventKing)
					return AudioManager.BGM.GuildBattleEventKingWeb;
				
				// ギルド
				if (WebViewUrl.Equals(WhConst.WEB_PAGE_URL_OPERATION) || WebViewUrl.Equals(WhConst.WEB_PAGE_URL_GUILD_SHOP) ||
					WebViewUrl.Equals(WhConst.WEB_PAGE_URL_BATTLE_LESSON1) || WebViewUrl.Equals(WhConst.WEB_PAGE_URL_BATTLE_LESSON2))
					return AudioManager.BGM.GuildTop;
				
				// 女王争奪戦
				if (WebViewUrl.Equals(WhConst.WEB_PAGE_URL_GUILD_BATTLE_EVENT_KING_INDEX))
					return AudioManager.BGM.GuildBattleEventKingWeb;
			}
			// A null or unmatched URL plays the normal home music.
			return AudioManager.BGM.HomeNormal;
		}
	}
	
	protected string WebViewUrl { get; set; }
	
	protected bool IsFullScreen { get; set; }
	
	private bool isGuildRankingBattleWithEventKing = false;

	public override IEnumerator Init( Hashtable param = null ) {
		yield return StartCoroutine( base.Init(param) );
		
		if (param != null) {
			if (param["UrlString"] != null) {
				// For example, opening with the ranking-with-event-king URL stores the ranking
				// index URL and sets the flag, so the event-king background and music are used.
				if (param["UrlString"].ToString() == WhConst.WEB_PAGE_URL_GUILD_RANKING_BATTLE_WITH_EVENT_KING) {
					isGuildRankingBattleWithEventKing = true;
					WebViewUrl = WhConst.WEB_PAGE_URL_GUILD_RANKING_BATTLE_INDEX;
				} else {
					WebViewUrl = param["UrlString"].ToString();
				}
			}
			// The value is unboxed directly, so an entry that is not a bool throws. A missing
			// entry leaves IsFullScreen false.
			if (param["FullScreen"] != null)
				IsFullScreen = (bool)param["FullScreen"];
		}
		
		webViewCtrl = NGUITools.AddChild(Root, _PrefabWebView);

		// Show starts only after the web view object exists, because it reads webViewCtrl.
		yield return StartCoroutine(Show());

	}
	protected virtual IEnumerator Show() {
		yield return StartCoroutine( webViewCtrl.GetComponent<WebViewCtrl>().Show( WebViewUrl, IsFullScreen ) );
	}
	
	public bool GoBackWebView() {
		if (webViewCtrl != null) {
			// Returns false while webViewCtrl is null, that is, before Init has added it.
			return webViewCtrl.GetComponent<WebViewCtrl>().GoBackUniWebView();
		} else {
			return false;
		}
	}
	
	public bool CanGoBackWebView() {
		if (webViewCtrl != null) {
			return webViewCtrl.GetComponent<WebViewCtrl>().CanGoBack();
		} else {
			return false;
		}
	}
	
	public void SetWebViewActive(bool isActive) {
		if (webViewCtrl != null) {
			webViewCtrl.GetComponent<WebViewCtrl>().SetUniWebViewEnabled(isActive);
		}
	}

	public void ReloadIfNeeded() {
		if (webViewCtrl != null) {
			webViewCtrl.GetComponent<WebViewCtrl>().ReloadIfNeeded();
		}
	}
}
