/*
 * Shows a boss screen in one of two modes: chasing a marked boss whose chase window is still open,
 * or searching for a new one. BeforeInit reloads home data through HomeApi.Init when there is no
 * current user boss. Init then points the shared widget fields and the updateButton delegate at
 * the chosen frame. A coroutine runs once per second to refresh the stamina buttons and the chase
 * timer, and reloads the page once the boss event ends. The search and chase clicks call the API
 * and pass a HomeBossPage.Param, built by parseBossParam from the response, to the HomeBoss scene;
 * the refreshed flag keeps the reload from starting twice.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

/// <summary>
/// Holds one element of the response's "result" array, as parseBossParam fills it.
/// </summary>
public class BossBattleLog {
	public int totalDamage;
	public int chainCount;
	public float chainRate;
	/// <summary>
	/// Created here so that parseBossParam can add damages without creating the list first.
	/// </summary>
	public List<int> singleDamages = new List<int> ();
}

public class HomeBossSelectPage : BasePage {
	[SerializeField] private GameObject bossSearchFrameCtrl = null;
	[SerializeField] private GameObject bossChaseFrameCtrl = null;

	/// <summary>
	/// Set in Init. markedUserBoss holds the first marked boss with chase time left, and stays null
	/// in search mode.
	/// </summary>
	bool canChase;
	UserBoss markedUserBoss;

	/// <summary>
	/// These fields have no prefix because Init points them at either the ForSearch or the ForChase
	/// widgets. The shared init and update code writes through them, so they must be assigned
	/// before initForSearch or initForChase runs.
	/// </summary>
	UITexture bannerTexture;
	UILabel totalPowerLabel;
	ThumbCardCtrl[] thumbCardCtrls;
	UILabel staminaLeftLabel;
	UILabel staminaRightLabel;
	GameObject regainTimeBalloon;
	UILabel regainTimeLabel;
	GameObject regainStaminaButton;

	[Header("For Search")]
	[SerializeField] UITexture bannerTextureForSearch = null;
	[SerializeField] UILabel totalPowerLabelForSearch = null;
	[SerializeField] ThumbCardCtrl[] thumbCardCtrlsForSearch = null;
	[SerializeField] GameObject[] aDDMemberButton = null;
	[SerializeField] UILabel staminaLeftLabelForSeach = null;
	[SerializeField] UILabel staminaRightLabelForSeach = null;
	[SerializeField] GameObject regainTimeBalloonForSearch = null;
	[SerializeField] UILabel regainTimeLabelForSearch = null;
	[SerializeField] GameObject regainStaminaButtonForSearch = null;
	[SerializeField] GameObject searchBossButton = null;
	[SerializeField] SpriteLabel dropRateLabelForSearch = null;

	[Header("For Chase")]
	[SerializeField] UITexture bannerTextureForChase = null;
	[SerializeField] SpriteLabel levelLabelForChase = null;
	[SerializeField] UILabel levelRootForChase = null;
	[SerializeField] UILabel timeLimitLabelForChase = null;
	[SerializeField] UILabel hpLabelForChase = null;
	[SerializeField] UIProgressBar hpProgressBarForChase = null;
	[SerializeField] SpriteLabel dropRateLabelForChase = null;
	[SerializeField] SpriteLabel ContinueCountLabel;
	[SerializeField] SpriteLabel DamageBonusLabel;
	[SerializeField] UILabel totalPowerLabelForChase = null;
	[SerializeField] ThumbCardCtrl[] thumbCardCtrlsForChase = null;
	[SerializeField] GameObject[] aDDMemberButtonForChase = null;
	[SerializeField] UILabel staminaLeftLabelForChase = null;
	[SerializeField] UILabel staminaRightLabelForChase = null;
	[SerializeField] GameObject regainTimeBalloonForChase = null;
	[SerializeField] UILabel regainTimeLabelForChase = null;
	[SerializeField] GameObject chaseBossButtonForChase = null;
	[SerializeField] GameObject regainStaminaButtonForChase = null;

	/// <summary>
	/// Holds updateButtonsForSearch or updateButtonsForChase to match the mode; onRegainStamina
	/// calls it.
	/// </summary>
	private Action updateButton;
	private Banner banner;

	/// <summary>
	/// The last bool yielded is the result: false when HomeApi.Init reports an error or still
	/// leaves no current user boss, true otherwise.
	/// </summary>
	public override IEnumerator BeforeInit(Hashtable param) {
		// UserBossがない場合はちゃんと取得後に読み直す
		if (UserBoss.CurrentUserBosses().Count == 0) {
			Coroutine<Data> homeInitCoroutine = HomeApi.Init();
			yield return homeInitCoroutine.Wait;
			if (ApiCommon.HasError(homeInitCoroutine.Value)) {
				Debug.LogError("HomeBossSelectPage.BeforeInit homeApi.Init.HasError");
				yield return false;
				yield break;
			}
			// Checked again after the reload because the refreshed data may still contain no
			// current boss.
			if (UserBoss.CurrentUserBosses().Count == 0) {
				Debug.LogError("HomeBossSelectPage.BeforeInit CurrentUserBosses.Count is 0");
				yield return false;
				yield break;
			}
		}
		yield return true;
	}

	public override IEnumerator Init(Hashtable param) {
		// The && checks Marked first, so isChaseTimeRemain only runs for marked bosses. The break
		// makes the first match win.
		foreach (UserBoss ub in UserBoss.Models) {
			if (ub.Marked && isChaseTimeRemain(ub)) {
				canChase = true;
				markedUserBoss = ub;
				break;
			}
		}

		// The aliases are assigned before initForChase because it and the coroutine it starts
		// write through them.
		if (canChase) {
			bossChaseFrameCtrl.SetActive(true);
			bannerTexture = bannerTextureForChase;
			totalPowerLabel = totalPowerLabelForChase;
			thumbCardCtrls = thumbCardCtrlsForChase;
			staminaLeftLabel = staminaLeftLabelForChase;
			staminaRightLabel = staminaRightLabelForChase;
			regainTimeBalloon = regainTimeBalloonForChase;
			regainTimeLabel = regainTimeLabelForChase;
			regainStaminaButton = regainStaminaButtonForChase;
			updateButton = updateButtonsForChase;

			initForChase ();
		} else {
			bossSearchFrameCtrl.SetActive(true);
			bannerTexture = bannerTextureForSearch;
			totalPowerLabel = totalPowerLabelForSearch;
			thumbCardCtrls = thumbCardCtrlsForSearch;
			staminaLeftLabel = staminaLeftLabelForSeach;
			staminaRightLabel = staminaRightLabelForSeach;
			regainTimeBalloon = regainTimeBalloonForSearch;
			regainTimeLabel = regainTimeLabelForSearch;
			regainStaminaButton = regainStaminaButtonForSearch;
			updateButton = updateButtonsForSearch;

			initForSearch ();
		}
		yield return true;
	}

	public override IEnumerator AfterInit(Hashtable param) {
		yield return StartCoroutine(base.AfterInit(param));
		StoryManager.Instance.StartMiniTutorial(Setting.User.MiniTutorialType.Boss);
	}

	/// <summary>
	/// Each card takes the next slot in member order, so the slot arrays need at least as many
	/// entries as BossBattleMembers returns. Slots past the card count keep their prefab state.
	/// </summary>
	private void initForSearch() {
		List<UserCard> cards = User.Me.BossBattleMembers();

		int index = 0;
		foreach (UserCard card in cards) {
			thumbCardCtrls[index].gameObject.SetActive(true);
			// The thumb was just activated, so this always hides the add-member button of any slot
			// that holds a card.
			aDDMemberButton [index].gameObject.SetActive(!thumbCardCtrls[index].gameObject.activeSelf);
			thumbCardCtrls[index].Init(card, ThumbCardCtrl.DISPLAY_TYPE.CardKind, ThumbCardCtrl.DECK_ICON.None);
			thumbCardCtrls[index].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			AddLevelLabel(thumbCardCtrls[index], card);
			index ++;
		}

		// Estimates the damage for chain 1, a fresh encounter; chase mode passes Chain + 1
		// instead.
		totalPowerLabel.text = User.Me.BossBattleEstimateDamage (1).ToString ();
		dropRateLabelForSearch.text = UserBoss.HighestRarityUserBoss ().DropRate.ToString () + "%";
		// Kept in a field so that OpenBossInfoWebView can open it later.
		banner = Banner.DragonBattle ();
		if (banner != null) {
			StartCoroutine (ImageDownloadManager.Instance.LoadTexture (banner, bannerTexture));
		}

		StartCoroutine(checkTimeLabel());
	}

	public void initForChase() {
		// Bosses of rarity 3 or higher move the level root to x = -200; all others use -250.
		if (markedUserBoss.Boss.Beast.Rarity >= 3) {
			levelRootForChase.transform.SetLocalX (-200);
		}
		else {
			levelRootForChase.transform.SetLocalX (-250);
		}
		levelLabelForChase.text = markedUserBoss.Level.ToString ();
		hpLabelForChase.text = markedUserBoss.Hp + " / " + markedUserBoss.MaxHp;
		// The casts avoid integer division, which would give 0 for any Hp below MaxHp. For
		// example, Hp 300 of 1200 gives 0.25.
		hpProgressBarForChase.value = (float)markedUserBoss.Hp / (float)markedUserBoss.MaxHp;
		dropRateLabelForChase.text = markedUserBoss.DropRate + "%";
		// The continue count shows the chain so far, while the bonus uses the rate for the next
		// attack. For example, Chain 2 shows the rate for chain 3.
		ContinueCountLabel.text = string.Format(":{0}+", markedUserBoss.Chain);
		DamageBonusLabel.text = string.Format("#{0}%", BossChainAttackFactor.AttackRateByChain( markedUserBoss.Chain + 1));

		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(markedUserBoss, BOSS_PING_TYPE.ChaseBanner, bannerTexture));

		List<UserCard> cards = User.Me.BossBattleMembers();
		int index = 0;
		foreach (UserCard card in cards) {
			thumbCardCtrls[index].gameObject.SetActive(true);
			aDDMemberButtonForChase [index].gameObject.SetActive(!thumbCardCtrls[index].gameObject.activeSelf);
			thumbCardCtrls[index].Init(card, ThumbCardCtrl.DISPLAY_TYPE.CardKind, ThumbCardCtrl.DECK_ICON.None);
			thumbCardCtrls[index].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			AddLevelLabel(thumbCardCtrls[index], card);
			index ++;
		}

		totalPowerLabel.text = User.Me.BossBattleEstimateDamage (markedUserBoss.Chain + 1).ToString ();

		StartCoroutine(checkTimeLabel());
	}

	/// <summary>
	/// Stops only after calling onRefresh, which happens once the current boss's EndAt has passed
	/// or no current boss is left. Otherwise it updates the timer and buttons every second.
	/// </summary>
	private IEnumerator checkTimeLabel () {
		while (true) {
			if (!isCurrentBossTimeRemain ()) {
				onRefresh();
				yield break;
			}

			if (canChase) {
				updateChaseTimeLimit ();
				updateButtonsForChase ();
			}
			else {
				updateButtonsForSearch ();
			}
			checkAvailableTime ();
			yield return new WaitForSeconds(1);
		}
	}

	// Lv表示を追加
	private void AddLevelLabel (ThumbCardCtrl cardCtrl, UserCard userCard)
	{
		GameObject clone = NGUITools.AddChild (cardCtrl.gameObject, (GameObject)ResourceUtil.LoadPrefab ("Prefab/HomeBossSelect/LeaderLvItem"));
		clone.transform.localScale = new Vector3 (1.25f, 1.25f, 1.25f);
		clone.transform.SetLocalY (64);
		clone.transform.Find ("02_Lv_Num").GetComponent<UILabel> ().text = userCard.Level.ToString ();
	}

	/// <summary>
	/// The right label is fixed at 3. At 3 or more stamina, only the search button shows. At 1 or
	/// 2, the regain balloon and the search button both show. At 0, the search button is hidden and
	/// the regain button replaces it.
	/// </summary>
	private void updateButtonsForSearch () {
		staminaLeftLabel.text = User.Me.GetStaminaWithRegain().ToString();
		staminaRightLabel.text = 3.ToString();
		if (User.Me.GetStaminaWithRegain() >= 3) {
			regainTimeBalloon.SetActive(false);
			searchBossButton.SetActive(true);
			regainStaminaButton.SetActive(false);
		}
		else {
			regainTimeBalloon.SetActive(true);
			regainTimeLabel.text = WhCommon.RemainTimeFormatMS(User.Me.GetRegainStaminaSpan());
			searchBossButton.SetActive(User.Me.GetStaminaWithRegain() > 0 ? true : false );
			regainStaminaButton.SetActive(User.Me.GetStaminaWithRegain() <= 0);
		}
	}

	/// <summary>
	/// Shows whichever ends first: the chase window (EncounteredAt plus CombatMin minutes) or the
	/// event EndAt. For example, with an encounter at 10:00, CombatMin 60, the time now 10:30 and
	/// EndAt 10:20, the label shows 20 minutes left rather than 30.
	/// </summary>
	private void updateChaseTimeLimit () {
		if (markedUserBoss.EncounteredAt != null) {
			if (!isChaseTimeRemain (markedUserBoss)) {
				// This runs every second, so the flag lets the escape dialog show only once.
				if (refreshed) {
					return;
				}
				refreshed = true;
				WhDialogManager.Instance.ShowDialog(String.Format("{0}は逃走しました。\nもう一度ドラゴンを探しに行きましょう。", markedUserBoss.Boss.Label),
					() => {
						Hashtable param = new Hashtable ();
						PageManager.Instance.GoScene("HomeBossSelect" , "Prefab/Page/HomeBossSelectPage", param ,PageManager.REFRESH_TYPE.Force, false, true);
					}
				);
				return;
			}
			// The cast relies on the EncounteredAt null check above.
			TimeSpan endTime = ((DateTime)markedUserBoss.EncounteredAt).AddMinutes(markedUserBoss.Boss.CombatMin).Subtract(Times.Now);
			TimeSpan timeLimit = markedUserBoss.Boss.EndAt.Value.Subtract(Times.Now);
			if (timeLimit < endTime) {
				timeLimitLabelForChase.text = WhCommon.RemainTimeFormatHMS (timeLimit);
			} else {
				timeLimitLabelForChase.text = WhCommon.RemainTimeFormatHMS (endTime);
			}
		}
	}

	/// <summary>
	/// Having no current boss counts as time over, so checkTimeLabel reloads the page.
	/// </summary>
	private bool isCurrentBossTimeRemain () {
		UserBoss currentUserBoss = UserBoss.CurrentUserBosses ().FirstOrDefaultSafe ();
		if (currentUserBoss != null) {
			TimeSpan timeSpan = currentUserBoss.Boss.EndAt.Value.Subtract(Times.Now);
			return timeSpan.TotalSeconds > 0;
		}
		return false;
	}

	/// <summary>
	/// Returns true while the chase window, EncounteredAt plus CombatMin minutes, still has
	/// positive seconds left.
	/// </summary>
	private bool isChaseTimeRemain(UserBoss userBoss) {
		TimeSpan remainTime = ((DateTime)userBoss.EncounteredAt).AddMinutes(userBoss.Boss.CombatMin).Subtract(Times.Now);

		return remainTime.TotalSeconds > 0;
	}

	/// <summary>
	/// Reloads this page with ForcePage once the first current boss's EndAt is in the past; it does
	/// nothing when there is no current boss.
	/// </summary>
	private void checkAvailableTime() {
		List<UserBoss> currentUserBosses = UserBoss.CurrentUserBosses ();
		if (currentUserBosses.Count == 0) {
			return;
		}

		TimeSpan leftSearchTime = currentUserBosses.First().Boss.EndAt.Value.Subtract(Times.Now);
		if (leftSearchTime.TotalSeconds < 0) {
			PageManager.Instance.Go(
				"Prefab/Page/HomeBossSelectPage",
				PageManager.ANIME.Black,
				new Hashtable (),
				PageManager.REFRESH_TYPE.ForcePage,
				false,
				true
			);
		}
	}

	/// <summary>
	/// Follows the same stamina thresholds as updateButtonsForSearch, but toggles the chase button.
	/// </summary>
	private void updateButtonsForChase() {
		staminaLeftLabel.text = User.Me.GetStaminaWithRegain ().ToString();
		staminaRightLabel.text = 3.ToString();
		if (User.Me.GetStaminaWithRegain() >= 3) {

			regainTimeBalloon.SetActive(false);
			chaseBossButtonForChase.SetActive(true);
			regainStaminaButton.SetActive(false);
		}
		else {
			regainTimeBalloon.SetActive(true);
			TimeSpan timeSpan = User.Me.GetRegainStaminaSpan ();
			regainTimeLabel.text = WhCommon.RemainTimeFormatMS (timeSpan);
			chaseBossButtonForChase.SetActive(User.Me.GetStaminaWithRegain() > 0 ? true : false);
			regainStaminaButton.SetActive(User.Me.GetStaminaWithRegain() <= 0);
		}
	}

	/// <summary>
	/// The header is stopped for the request and restarted only on failure, which reloads this
	/// page. On success, any level-up reward is stored under "home_levelup_reward", the battle
	/// result becomes bossParam, and the scene moves to HomeBoss.
	/// </summary>
	public void OnClickChaseBoss() {
		CommonHeaderCtrl.StopHeader ();
		HomeApi.ChaseBoss (delegate(Data data) {
			Hashtable param = new Hashtable ();
			
			SlimePrefs.Save ();
			
			Present presentLevelup = data ["levelup_reward"].As<Present>();
			
			if (presentLevelup != null) {
				DataManager.Instance.PushStoredData ("home_levelup_reward", presentLevelup);
			}
			
			HomeBossPage.Param bossParam = parseBossParam(data);
			param.Add("bossParam", bossParam);

			// A level-up cancels the MaxMP notification; otherwise the MP notifications are
			// rescheduled.
			if (data ["is_levelup"].ToBool ()) {
				NotificationManager.Instance.CancelLocalNotification (NotificationManager.LOCAL_NOTIFICATION_TYPE.MaxMP);
			}
			else {
				NotificationManager.Instance.UpdateMPLocalNotifications ();
			}
			
			PageManager.Instance.GoScene("HomeBoss" , "Prefab/Page/HomeBossPage", param ,PageManager.REFRESH_TYPE.Force, false, false);
			
			return null;
		}, delegate(Data data, Exception e) {
			CommonHeaderCtrl.StartHeader ();
			PageManager.Instance.Go(
				"Prefab/Page/HomeBossSelectPage",
				PageManager.ANIME.Black,
				new Hashtable (),
				PageManager.REFRESH_TYPE.ForcePage,
				false,
				true
			);
			return null;
		}
		);
	}

	/// <summary>
	/// Asks for confirmation first. Both a successful and a failed cancel reload this page.
	/// </summary>
	public void OnClickCancelChase() {
		WhDialogManager.Instance.ShowDialog("追撃をキャンセルしてもよろしいですか？",
			delegate {
				HomeApi.CancelChase (delegate (Data data) {
					Hashtable param = new Hashtable();

					PageManager.Instance.Go(
						"Prefab/Page/HomeBossSelectPage",
						PageManager.ANIME.Black,
						param,
						PageManager.REFRESH_TYPE.ForcePage,
						false,
						true
					);
					return null;
				}, delegate(Data data, Exception e) {
					PageManager.Instance.Go(
						"Prefab/Page/HomeBossSelectPage",
						PageManager.ANIME.Black,
						new Hashtable (),
						PageManager.REFRESH_TYPE.ForcePage,
						false,
						true
					);
					return null;
				});
			}, null);
	}

	/// <summary>
	/// Follows the same flow as OnClickChaseBoss but calls HomeApi.SearchBoss.
	/// </summary>
	public void OnClickSearchBoss() {
		CommonHeaderCtrl.StopHeader ();
		HomeApi.SearchBoss (delegate(Data data) {
			Hashtable param = new Hashtable ();
			
			SlimePrefs.Save ();
			
			Present presentLevelup = data ["levelup_reward"].As<Present>();
			
			if (presentLevelup != null) {
				DataManager.Instance.PushStoredData ("home_levelup_reward", presentLevelup);
			}
			
			HomeBossPage.Param bossParam = parseBossParam(data);
			param.Add("bossParam", bossParam);

			if (data ["is_levelup"].ToBool ()) {
				NotificationManager.Instance.CancelLocalNotification (NotificationManager.LOCAL_NOTIFICATION_TYPE.MaxMP);
			}
			else {
				NotificationManager.Instance.UpdateMPLocalNotifications ();
			}
			
			PageManager.Instance.GoScene("HomeBoss" , "Prefab/Page/HomeBossPage", param ,PageManager.REFRESH_TYPE.Force, false, false);

			return null;
		}, delegate(Data data, Exception e) {
			CommonHeaderCtrl.StartHeader ();
			PageManager.Instance.Go(
				"Prefab/Page/HomeBossSelectPage",
				PageManager.ANIME.Black,
				new Hashtable (),
				PageManager.REFRESH_TYPE.ForcePage,
				false,
				true
			);
			return null;
		}
		);
	}

	/// <summary>
	/// Passes onRegainStamina to the popup as its callback, so the visible buttons can be refreshed
	/// afterwards.
	/// </summary>
	public void OnClickRegainStamina() {
		Hashtable param = new Hashtable ();
		
		ConfirmRegainStaminaPopup.Param popupParam = new ConfirmRegainStaminaPopup.Param ();
		popupParam.onRegainStamina = this.onRegainStamina;
		
		param.Add ("Param", popupParam);
		
		PopupManager.Instance.CreatePopup ("Prefab/HomeQuest/Popup/ConfirmRegainStaminaPopup", param, null);
	}

	/// <summary>
	/// updateButton is null until Init has chosen a mode.
	/// </summary>
	public void onRegainStamina() {
		if (updateButton != null) {
			updateButton();
		}
	}

	public void OnClickGoDropRateUp() {
		HomeDevilPopup.Param param = new HomeDevilPopup.Param();
		param.tabStatus = HomeDevilPopup.TAB_STATUS.Boss;
		param.isFromHomeBossSelectPage = true;
		
		Hashtable popupParam = new Hashtable();
		popupParam.Add("Param", param);
		
		PopupManager.Instance.CreatePopup("Prefab/HomeQuest/Popup/HomeDevilPopup", popupParam, null);
	}

	public void OnCliskGoDevilRecommendGachaPopup() {
		Hashtable param = new Hashtable ();
		PopupManager.Instance.CreatePopup("Prefab/HomeQuest/Popup/DevilRecommendGachaPopup", param, null);
	}

	/// <summary>
	/// Shared with updateChaseTimeLimit. Once set, neither the reload nor the escape dialog runs
	/// again on this page instance.
	/// </summary>
	private bool refreshed;
	private void onRefresh() {
		if (refreshed) {
			return;
		}
		refreshed = true;

		Hashtable param = new Hashtable();
		PageManager.Instance.GoScene("HomeBossSelect" , "Prefab/Page/HomeBossSelectPage", param ,PageManager.REFRESH_TYPE.Force, false, true);
	}

	/// <summary>
	/// Cards come from the first result's card_ids in their given order, with each looked up
	/// through Card.Find. friendId is set only when both "friend" and its "label" are present.
	/// </summary>
	private HomeBossPage.Param parseBossParam(Data data) {
		int userBossId = data ["user_boss_id"].ToInt ();
		UserBoss userBoss = UserBoss.Find (userBossId);
		List<Card> cards = new List<Card> ();
		List<int> cardIds = data ["result"] [0] ["card_ids"].As<List<int>>();
		foreach (int id in cardIds) {
			Card card = Card.Find (id);
			cards.Add (card);
		}

		String friendId = null;
		if (data["friend"] !=  null && data["friend"]["label"] != null) {
			friendId = data["friend"]["label"].ToString();
		}
		bool isDefeated = data ["is_defeated"].ToBool ();

		List<BossBattleLog> logs = new List<BossBattleLog> ();
		Data results = data ["result"];
		// Adds one log per result element, with each single damage appended in response order.
		foreach (Data result in results) {
			BossBattleLog log = new BossBattleLog ();
			log.totalDamage = result ["total_damage"].ToInt ();
			log.chainCount = result ["chain_count"].ToInt ();
			log.chainRate = (float)result ["chain_rate"].ToDouble ();

			Data damages = result ["single_damages"];
			foreach (Data damage in damages) {
				log.singleDamages.Add (damage ["damage"].ToInt ());
			}

			logs.Add (log);
		}
		int getXp = data ["exp"].ToInt ();
		bool isLevelup = data ["is_levelup"].ToBool ();
		int gainedHomePoint = data ["home_point"].ToInt ();
		int gainedPenny = data ["penny"].ToInt ();
		List<BossReward> rewards = data ["rewards"].As<List<BossReward>>();

		return new HomeBossPage.Param (userBoss, cards, friendId, isDefeated, logs, getXp, isLevelup, gainedHomePoint, gainedPenny, rewards);
	}

	public void OnClickedAddMemberButton() {
		Hashtable param = new Hashtable();
		PopupManager.Instance.CreatePopup("Prefab/HomeBossSelect/NoOrbPopup", param, null);
	}

	public void OnClickGiveUpChase() {
		PopupManager.Instance.CreatePopup("Prefab/HomeQuest/Popup/ConfirmGiveUpPopup", null, null);
	}

	/// <summary>
	/// Only initForSearch sets banner, so this does nothing in chase mode.
	/// </summary>
	public void OpenBossInfoWebView() {
		if (banner != null) {
			PageLinkUtil.Open(banner);
		}
	}
}
