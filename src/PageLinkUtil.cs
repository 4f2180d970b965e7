/*
 * Opens the screen, web view, popup or external browser named by a page link. Open switches on the
 * link's PageName against the PageLinks constants and passes scene and prefab names and a
 * Hashtable of parameters to PageManager or PopupManager. A static flag blocks any further Open
 * calls until a timer clears it. GetIntParam reads a numeric id from the link's LinkUrl for the
 * profile and unit-detail cases.
 */
using System.Collections;

public class PageLinkUtil 
{
	// フラグによる防御
	static bool _guardPageLinqDuplication = false;

	/// <summary>
	/// PageLink
	/// </summary>
	/// <param name="link">Link.</param>
	public static void Open(IPageLink link)
	{
		// A null link returns before the flag is set, so it schedules no reset.
		if (link == null) return;
		// 防御中は弾く
		if (_guardPageLinqDuplication) return;
		// The flag is cleared only by the timer at the end, not when the target page finishes
		// opening.
		_guardPageLinqDuplication = true;
		var param = new Hashtable();
		switch (link.PageName)
		{
		case PageLinks.PRESENT:
			// プレゼント画面
			OpenUnityPage("01_Home", "Prefab/Page/PresentPage");
			break;
		case PageLinks.SCOUT:
			// 招集
			param["executeMode"] = GuildSearchTopPage.EXECUTE_MODE.scouted;
			OpenUnityPage("01_Home", "Prefab/Page/GuildSearchPage", param);
			break;
		case PageLinks.PROFILE:
			// プロフィール
			param["user_id"] = User.Me.Id;
			// The user_id defaults to the player's own id and is replaced only when LinkUrl
			// carries a user_id parameter.
			if (link.LinkUrl != null && link.LinkUrl.Contains("user_id"))
			{
				param["user_id"] = GetIntParam(link.LinkUrl);
			}
			OpenUnityPage("01_Home", "Prefab/Page/ProfilePage", param);
			break;
		case PageLinks.GUILD_GUILDINFO:
			// ギルドトップ
			param["tabState"] = GuildPage.TAB_STATE.GuildInfo;
			OpenUnityPage("01_Home", "Prefab/Page/GuildPage", param);
			break;
		case PageLinks.GUILD_TALK:
			// チャット
			param["tabState"] = GuildPage.TAB_STATE.Talk;
			OpenUnityPage("01_Home", "Prefab/Page/GuildPage", param);
			break;
		case PageLinks.GUILD_MEMBER:
			// メンバーリスト
			param["tabState"] = GuildPage.TAB_STATE.Member;
			OpenUnityPage("01_Home", "Prefab/Page/GuildPage", param);
			break;
		case PageLinks.STATUS_ALLOCATE:
			// ステータス振り分け
			OpenUnityPage("01_Home", "Prefab/Page/StatusAllocatePage");
			break;
		case PageLinks.GUILD_SEARCH_RECOMEND:
			// ギルド検索＞会員一覧
			param["executeMode"] = GuildSearchTopPage.EXECUTE_MODE.recommend;
			OpenUnityPage("01_Home", "Prefab/Page/GuildSearchPage", param);
			break;
		case PageLinks.HOME:
			// クエスト選択
			OpenUnityPage("HomeQuest", "Prefab/Page/HomeQuestPage");
			break;
		case PageLinks.UNIT:
			// 強化
			OpenUnityPage("01_Home", "Prefab/Page/PowerupTopPage");
			break;
		case PageLinks.GUILD_BATTLE_PREPARE:
			// ギルドバトル募集
			OpenUnityPage("01_Home", "Prefab/Page/GuildBattlePreparePage");
			break;
		case PageLinks.TITLE:
			// ステータス・称号
			OpenUnityPage("Title", "Prefab/Page/TitlePage");
			break;
		case PageLinks.POSITION:
			// パラメータ設定
			OpenUnityPage("01_Home", "Prefab/Page/PositionPage");
			break;
		case PageLinks.DECK:
			// デッキ編成
			OpenUnityPage("01_Home", "Prefab/Page/DeckPage");
			break;
		case PageLinks.HOME_BOSS_SELECT:
			// ボス選択
			OpenUnityPage("HomeBossSelect", "Prefab/Page/HomeBossSelectPage");
			break;
		case PageLinks.REQUESTS_PAGE:
			// The page opens later, inside the response callback. The flag is still released by
			// the timer, whether or not the response has arrived.
			MyGuildsApi.Requests(0, (data) => {
				Pager<GuildUserRequest> pager = data["requests"].As<Pager<GuildUserRequest>>();
				
				// With zero pending requests, a dialog is shown in place of an empty page.
				if (0 < pager.TotalCount)
				{
					param.Add("pager", pager);
					OpenUnityPage("01_Home", "Prefab/Page/RequestsPage", param);
				}
				else
				{
					WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("承認待ちプレイヤーがいません。", null);
				}
				return null;
			});
			break;
		case PageLinks.POWERUP_CARD:
			param.Add("tabState", PowerupPage.POWERUP_CARD_TAB_STATE.Powerup);
			OpenUnityPage("01_Home", "Prefab/Page/PowerupPage", param);
			break;
		case PageLinks.POWERUP_BEAST:
			param.Add("tabState", PowerupPage.POWERUP_CARD_TAB_STATE.BeastPowerup);
			OpenUnityPage("01_Home", "Prefab/Page/PowerupPage", param);
			break;
		case PageLinks.ROOKIE_MISSION:
			// 未達成アチーブメント
			OpenUnityPage("01_Home", "Prefab/Page/RookieMissionPage");
			break;
		case PageLinks.WEB_GACHA_RARE:
			// レアガチャ
			OpenWebView("Prefab/Page/GachaPage", WhConst.WEB_PAGE_URL_GACHA_RARE);
			break;
		case PageLinks.WEB_GACHA_STEPUP:
			// ステップアップガチャ
			OpenWebView("Prefab/Page/GachaPage", WhConst.WEB_PAGE_URL_GACHA_STEPUP);
			break;
		case PageLinks.WEB_GACHA_DREAM:
			// ドリームガチャ
			OpenWebView("Prefab/Page/GachaPage", WhConst.WEB_PAGE_URL_GACHA_DREAM);
			break;
		case PageLinks.WEB_GACHA_GACHAKEN:
			// ガチャ券
			OpenWebView("Prefab/Page/GachaPage", WhConst.WEB_PAGE_URL_GACHA_GACHAKEN);
			break;
		case PageLinks.WEB_GACHA_NORMAL:
			// 通常ガチャ
			OpenWebView("Prefab/Page/GachaPage", WhConst.WEB_PAGE_URL_GACHA_NORMAL);
			break;
		case PageLinks.WEB_INVITE:
			// 招待
			OpenWebView("Prefab/Page/WebViewPage", WhConst.WEB_PAGE_URL_INVITE);
			break;
		case PageLinks.WEB_MEDAL:
			// メダル交換
			OpenWebView("Prefab/Page/WebViewPage", WhConst.WEB_PAGE_URL_MEDAL);
			break;
		case PageLinks.WEB_SERIAL:
			// シリアルコード
			OpenWebView("Prefab/Page/WebViewPage", WhConst.WEB_PAGE_URL_SERIAL);
			break;
		case PageLinks.WEB_SHOP:
			// ショップ
			OpenWebView("Prefab/Page/WebViewPage", WhConst.WEB_PAGE_URL_SHOP);
			break;
		case PageLinks.WEB_OPERATION:
			// 運営からのお知らせ
			OpenWebView("Prefab/Page/WebViewPage", WhConst.WEB_PAGE_URL_OPERATION);
			break;
		case PageLinks.WEB_NEWS:
			// 最近のニュース
			OpenWebView("Prefab/Page/WebViewPage", WhConst.WEB_PAGE_URL_NEWS);
			break;
		case PageLinks.WEB_TRANSFER:
			// 機種変更
			OpenWebView("Prefab/Page/WebViewPage", WhConst.WEB_PAGE_URL_TRANSFER, "Transfer");
			break;
		case PageLinks.WEB_OTHERS:
			// その他のWebページ
			OpenWebView("Prefab/Page/WebViewPage", WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + link.LinkUrl);
			break;
		case PageLinks.WEB_GACHA_OTHERS:
			// その他のガチャ
			OpenWebView("Prefab/Page/GachaPage", WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + link.LinkUrl);
			break;
		// This case and the next have no action, but the flag is still set and then released by
		// the timer.
		case PageLinks.POPUP_EVENT_LOGIN:
			// イベントログインボーナス
			break;
		case PageLinks.POPUP_NORMAL_LOGIN:
			// 通常ログインボーナス
			break;
		case PageLinks.POPUP_PURCHASE:
			// 購入

			WhSingletonMonoBehaviour<PurchaseManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<PurchaseManager>.Instance.ShowPurchasePopup());
			break;
		case PageLinks.POPUP_UNIT_DETAIL:
			if (link.LinkUrl != null) {
				// The order of checks matters: "user_card_id" contains "card_id" and
				// "user_beast_id" contains "beast_id", so the longer keys must be tested first.
				if(link.LinkUrl.Contains("user_card_id")){
					param["userUnit"] = UserCard.Find(GetIntParam(link.LinkUrl));
				}
				else if(link.LinkUrl.Contains("card_id")){
					param["unit"] = Card.Find(GetIntParam(link.LinkUrl));
				}
				else if (link.LinkUrl.Contains("user_beast_id"))
				{
					param["userUnit"] = UserBeast.Find(GetIntParam(link.LinkUrl));
				}
				else if (link.LinkUrl.Contains("beast_id"))
				{
					param["unit"] = Beast.Find(GetIntParam(link.LinkUrl));
				}
			}
			// The popup opens even when LinkUrl is null or matches none of the four keys, and then
			// param is empty.
			OpenUnityPopup("Prefab/CardDetail/CardDetailPopup", param);
			break;
		case PageLinks.POPUP_HOME_DEVIL_BOSS:
			// 魔王メガ盛りっ
			var popupParam = new HomeDevilPopup.Param();
			popupParam.tabStatus = HomeDevilPopup.TAB_STATUS.Boss;
			param.Add("Param", popupParam);
			OpenUnityPopup("Prefab/HomeQuest/Popup/HomeDevilPopup", param);
			break;
		case PageLinks.POPUP_TWITTER_PINCODE:
			// Twitter ピンコード入力・招待
			if(User.Me.UserTwitterParameter != null && User.Me.UserTwitterParameter.IsAuthorized)
			{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("認証が完了しました。", null);
			}
			else
			{
				OpenUnityPopup("Prefab/Twitter/TwitterPinCodePopup", param);
			}
			break;
		case PageLinks.POPUP_GOOGLE_PLUS_ONE:
			// Google＋ ポップアップ
			GooglePlusUtil.ShowGooglePlusOnePopup();
			break;
		case PageLinks.EXTERNAL:
			// 他サイトへ遷移
			OpenExternalBrowser(link.LinkUrl);
			// A PageName that matches no case, such as NO_LINK, opens nothing, but the flag still
			// goes through the same set and reset.
			break;
		}
		// 防御解除
		WhSingletonMonoBehaviour<PageManager>.Instance.StartWaitingCoroutine(() => { _guardPageLinqDuplication = false; }, 0.65f);
	}

	static void OpenUnityPage(string sceneName, string pageName, Hashtable param = null)
	{
		// Scene 01_Home is opened with ForcePage and false for the fifth argument. Every other
		// scene uses Force and true.
		if (sceneName.Equals("01_Home"))
		{
			// 01_Homeは強制スタックにならないように
			WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(sceneName, pageName, param, PageManager.REFRESH_TYPE.ForcePage, false, true);
		}
		else
		{
			WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(sceneName, pageName, param, PageManager.REFRESH_TYPE.Force, true, true);
		}
	}


	/// <summary>
	/// Every web view goes to 01_Home unless a scene is passed. The transfer link passes
	/// "Transfer".
	/// </summary>
	static void OpenWebView(string pageName, string url, string sceneName = "01_Home")
	{
		var param = new Hashtable ();
		param ["UrlString"] = url;

		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene (sceneName, pageName, param, PageManager.REFRESH_TYPE.ForcePage, false, true);
	}

	static void OpenUnityPopup(string popupName, Hashtable param = null)
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(popupName, param);
	}

	static void OpenExternalBrowser(string url)
	{
		UnityEngine.Application.OpenURL(url);
	}
	
	static int GetIntParam (string paramStr)
	{
		// Example: "user_id=123" splits into "user_id" and "123" and returns 123. Only the text
		// between the first and second '=' is parsed.
		string[] paramPair = paramStr.Split ('=');
		if (1 < paramPair.Length)
		{
			int intValue = User.Me.Id;
			int.TryParse(paramPair[1], out intValue);
			return intValue;
		}
		// A string with no '=' returns 1.
		return 1;
	}

}
