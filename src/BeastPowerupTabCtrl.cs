/*
 * Builds the dragon power-up tab: choosing a base dragon and feed dragons, listing the growth
 * items that can be used on it, and sending the chosen action to the server before moving to the
 * power-up effect scene. Init stores the base and feeds, then lets the base class and layout set
 * up, and ends by drawing the evolution badges and sliders. Each server success handler records
 * parameters for returning to the power-up page, then loads the effect scene. The four isMax flags
 * are filled by InitPowerupItem and read by the per-item checks that decide which item rows are
 * blocked and what caution text they show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniLinq;

public class BeastPowerupTabCtrl : PowerupTabCtrl {

	[SerializeField] private UISlider currentExpSlider;
	[SerializeField] private UISlider getExpSlider;
	[SerializeField] private UISprite evolStep2Sprite;
	[SerializeField] private UISprite evolStep3Sprite;
	[SerializeField] private GameObject maxEvolLabel;
	[SerializeField] private GameObject noBeastupItemLabel;
	[SerializeField] private GameObject ___HintRoot;
	[SerializeField] private UITexture ___CharaTexture;
	[SerializeField] private UITexture ___HintFrame;
	[SerializeField] private UILabel ___HintText;

	/// <summary>
	/// Cached from the base dragon in InitPowerupItem; the IsBeastMax checks read them, so they
	/// only hold current values once the item list has been built for the selected base.
	/// </summary>
	private bool isMaxLv;
	private bool isMaxSkillLv;
	private bool isMaxEvol;
	private bool isMaxBurst;
	
	public override void OnClickReset () {
		base.OnClickReset();
		// The base reset can change the base or feed selection, so the evolution badges and
		// experience sliders are redrawn to match.
		UpdateEvolExpInfo();
	}

	protected override string BaseSelectPagePath {
		get { return "Prefab/Page/GridPowerupBeastBasePage"; }
	}

	protected override string FeedSelectPagePath {
		get { return "Prefab/Page/GridPowerupBeastFeedPage"; }
	}

	protected override SELECT_TYPE BaseSelectType {
		get { return SELECT_TYPE.BeastPowerup; }
	}
	
	//初期化
	public void Init(SELECT_TYPE selectType, PowerupPage powerupPage, UserBeast baseUserBeast, List<UserBeast> feedUserBeasts) {
		// The feeds are appended to the list that powerupFeedUserUnits already holds, and these
		// fields are assigned before base.Init runs.
		baseUserUnit = baseUserBeast;
		
		foreach (var a in feedUserBeasts) {
			powerupFeedUserUnits.Add(a);
		}
		
		isBeast = true;//画面を差し替える
		cardSelectType = SELECT_TYPE.BeastPowerup;
		feedCardsSelectType = SELECT_TYPE.BeastPowerupFeed;

		//ヒント設定
		var hint = Hint.Sample(Hint.PAGE.DragonPowerupFeed);
		// The hint panel is only switched on when a sample hint exists; if there is none it keeps
		// whatever active state it had.
		if (hint != null) {
			___HintRoot.SetActive(true);
			___CharaTexture.mainTexture = ResourceUtil.LoadTexture(hint.MainTexture());
			___HintText.text = hint.Text;
			___HintFrame.mainTexture = ResourceUtil.LoadTexture(hint.FukidashiTexture());
		}

		base.Init(selectType, powerupPage);
		InitLayout();
		UpdateEvolExpInfo();
	}

	//ドラゴン選択
	public override void OnClickSelectBase() {
		var baseUserBeast = new List<IUserUnit>();
		// The current base, if any, goes into the already-selected list so the selection page can
		// show it as chosen.
		if (baseUserUnit != null) {
			baseUserBeast.Add(baseUserUnit);
		}
		var userBeasts = UserBeast.PowerupableUserBeasts();
		if (userBeasts.Count == 0) {//選択できるカードがない場合
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるドラゴンがありません。", null);
			return;
		}
		var param = CreateCardSelectParam(cardSelectType);
		param.Add("selectUserCards", baseUserBeast);//選択済み一覧
		param.Add("selectableUserCards", userBeasts);//選択可能一覧
		WhSingletonMonoBehaviour<PageManager>.Instance.Go(BaseSelectPagePath, PageManager.ANIME.SlideLeft, param);
	}

	#region ドラゴンの強化ボタンのイベント
	protected override void Powerup() {
		// The heart and the medal count are read before the request so the effect page gets the
		// values from before the power-up.
		var userBeastHeart = ((UserBeast)baseUserUnit).UserBeastHeart;
		var medal = User.Me.Amount(Item.Types.Medal);
		//WebAPI実行
		BeastsApi.Powerup(((UserBeast)baseUserUnit).Id,
		                   powerupFeedUserUnits.Select(a => ((UserBeast)a).Id).ToList(),
		                   (data) => {
			//WebAPIが成功したら、前ページ作成時のパラメータを作成し、前ページ作成パラメータとして渡す
			WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
			var param1 = this.CreateBaseParam();
			WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param1);
			// IsBigSuccess(data) reads the server reply and decides whether the effect plays as a
			// big success.
			var param2 = this.CreateBeastupByBeastEffectParam(userBeastHeart, powerupFeedUserUnits, IsBigSuccess(data), medal);
			//エフェクト画面ロード
			WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param2);
			return null;
		});
	}
	#endregion

	#region ドラゴンのアイテム選択ボタンのイベント
	protected override void InitPowerupItem() {
		
		List<UserItem> userItems;
		// With a base dragon, its own usable items are listed and the max flags are refreshed;
		// without one, every item of the dragon level, skill, evolution or burst categories is
		// listed, and every row will be blocked.
		if (baseUserUnit != null) {
			//ドラゴンアイテムを取得
			userItems = ((UserBeast)baseUserUnit).BeastupAllItems();
			isMaxLv = ((UserBeast)baseUserUnit).IsMaxLevel;
			isMaxSkillLv = ((UserBeast)baseUserUnit).IsMaxAllSkillLevel;
			isMaxEvol = ((UserBeast)baseUserUnit).IsMaxEvol();
			isMaxBurst = ((UserBeast)baseUserUnit).BurstPotential == 0;
		} else {
			userItems = User.Me.UserItems.Where(a => a.Item.IsBeastup() || a.Item.IsSkillupBeast() || a.Item.IsSkillupAll() || a.Item.IsEvolup() || a.Item.IsBurstBeast()).ToList();
		}
		//ドラゴン強化アイテムの優先度とアイテムのIdでのソートを行う
		userItems = userItems.OrderBy(x => x.Item.Priority).ThenBy(x => x.ItemId).ToList();
		
		//アイテム毎にアイテムコントローラ作成
		for (int i = 0; i < userItems.Count; i++) {
			var ui = userItems[i];
			// Items with an amount of zero get no row, but they still count toward
			// userItems.Count, which drives noBeastupItemLabel.
			if (ui.Amount > 0) {
				GameObject child = NGUITools.AddChild(powerupItemTable.gameObject, itemCtrlPrefab);
				// The row name carries the item's index in the sorted list padded to three digits;
				// for example index 7 gives "powerup_item_007".
				child.name = "powerup_item_" + string.Format("{0:000}", i);
				
				if (baseUserUnit != null) {
					// BeastItemDispChange uses the same six checks as the chain below, so any row
					// that gets caution text also has its buttons hidden.
					if (BeastItemDispChange(ui)) {
						SetCoutionBg(child);
					}
				} else {
					SetCoutionBg(child);
					child.GetComponent<UseItemCtrl>().CoutionLabel.text = "ドラゴンを選択して下さい。";
				}


				if (baseUserUnit != null) {
					// Only the first check that matches sets the text; for example, a level item
					// on a max-level dragon shows the level message even if other checks would
					// also match.
					if (IsBeastMaxLv(ui)) {
						child.GetComponent<UseItemCtrl>().CoutionLabel.text = "レベルが最大に到達しています。";
					}else if (IsBeastMaxSkillLv(ui)) {
						child.GetComponent<UseItemCtrl>().CoutionLabel.text = "スキルレベルが最大に到達しています。";
					}else if (IsBeastMaxEvol(ui)) {
						child.GetComponent<UseItemCtrl>().CoutionLabel.text = "最終進化に到達しています。";
					} else if (IsBeastMaxBurst(ui)) {
						child.GetComponent<UseItemCtrl>().CoutionLabel.text = "最終覚醒に到達しています。";
					} else if (IsBeastBurstInvalidForBeast(ui)) {
						child.GetComponent<UseItemCtrl>().CoutionLabel.text = string.Format("{0}専用の覚醒アイテムです。", ui.Item.GetBurstForBeastLabel());
					} else if (IsBeastBurstRarity(ui)) {
						child.GetComponent<UseItemCtrl>().CoutionLabel.text = "選択中のドラゴンのレアリティと異なります。";
					}
				}

				// The row's use callback goes to OnClickUseItem, and maxUse sets how many of this
				// item can be picked at once.
				child.GetComponent<UseItemCtrl>().InitParams(ui, (amount) => OnClickUseItem(ui, amount, true), maxUse(ui));
			}
		}
		
		//アイテム一覧の整列
		powerupItemTable.Reposition();
		powerupTable.Reposition();
		// Shown only when the sorted list is empty; items held at zero still count, so the label
		// stays hidden in that case.
		noBeastupItemLabel.SetActive(userItems.Count == 0);
	}


	/// <summary>
	/// アイテムの使用可能な最大数
	/// </summary>
	/// <returns>使用可能な最大数</returns>
	/// <param name="_ui">Ui.</param>
	private int maxUse(UserItem _ui) {

		// バーストならスライダー最大値設定
		if (baseUserUnit != null && _ui.Item.IsBurstBeast()) {
			// Caps a burst item at the smaller of the amount held and the dragon's remaining
			// BurstPotential; for example, 5 held with a potential of 3 gives 3.
			return _ui.Amount >= baseUserUnit.BurstPotential ? baseUserUnit.BurstPotential : _ui.Amount;
		}
		
		// Every item other than a burst item with a base selected gets a fixed cap of 100.
		return 100;
	}

	//アイテム表示変更
	private bool BeastItemDispChange(UserItem _ui) {
		if (IsBeastMaxLv(_ui) || IsBeastMaxSkillLv(_ui) || IsBeastMaxEvol(_ui) || IsBeastMaxBurst(_ui) || IsBeastBurstInvalidForBeast(_ui) || IsBeastBurstRarity(_ui)) {
			return true;
		}
		return false;
	}

	//アイテムの表示用
	private void SetCoutionBg(GameObject _child) {
		// Hides the use and amount buttons and shows the caution background, so the row can't be
		// used.
		_child.GetComponent<UseItemCtrl>().Button.gameObject.SetActive(false);
		_child.GetComponent<UseItemCtrl>().SelectAmountButton.gameObject.SetActive(false);
		_child.GetComponent<UseItemCtrl>().CoutionBG.gameObject.SetActive(true);
	}

	//選択ドラゴンが最大レベルかどうか
	private bool IsBeastMaxLv(UserItem _ui) {
		// True only for a level item while the base dragon is already at max level.
		return _ui.Item.IsBeastup() && isMaxLv;
	}

	//選択ドラゴンがスキルレベル最大かどうか
	private bool IsBeastMaxSkillLv(UserItem _ui) {
		// This checks IsSkillup, which is broader than the IsSkillupBeast filter used when no base
		// is chosen.
		return _ui.Item.IsSkillup() && isMaxSkillLv;
	}

	//選択ドラゴンが最終進化かどうか
	private bool IsBeastMaxEvol(UserItem _ui) {
		return _ui.Item.IsEvolup() && isMaxEvol;
	}

	private bool IsBeastMaxBurst(UserItem _ui) {
		// isMaxBurst is true when the base dragon's BurstPotential is zero, so no more burst items
		// can be used on it.
		return _ui.Item.IsBurstBeast() && isMaxBurst;
	}

	private bool IsBeastBurstRarity(UserItem _ui) {
		// A burst item must match the rarity of the base dragon's evolution origin unit; this
		// reads baseUserUnit without a null check, so callers must have a base selected.
		return _ui.Item.IsBurstBeast() && !(_ui.Item.BurstRarity() == baseUserUnit.Unit.EvolOriginUnit.Rarity);
	}

	private bool IsBeastBurstInvalidForBeast(UserItem _ui) {
		// A BurstForBeastEvolOrigin of zero means the item isn't tied to one dragon; otherwise it
		// must equal the base unit's EvolOrigin.
		return _ui.Item.IsBurstBeast() && _ui.Item.BurstForBeastEvolOrigin() != 0 && !(_ui.Item.BurstForBeastEvolOrigin() == baseUserUnit.Unit.EvolOrigin);
	}
	
	// ドラゴンの育成に使うアイテムでは使わない
	protected override void InitSkillupItem() {
	}

	//カードのアイテム選択画面での確定
	protected override void OnClickDecideUserItem(UserItem userItem, int amount) {
		// Snapshots of the dragon and its heart are taken before the request so the effect page
		// can compare before and after.
		var beforeUserUnit = ((UserBeast)baseUserUnit).SwapCopy<UserBeast>();
		var userBeastHeart = ((UserBeast)baseUserUnit).UserBeastHeart.SwapCopy<UserBeastHeart>();
		var item = userItem.Item;

		// The item kind picks the endpoint; the order matters, as an item is handled by the first
		// kind it matches.
		if (userItem.Item.IsBeastup()) {
			BeastsApi.PowerupByItem(((UserBeast)baseUserUnit).Id, userItem.ItemId, amount, (data) => {
				EndPowerup(beforeUserUnit, userBeastHeart, item, IsBigSuccess(data));
				return null;
			});
		} else if(userItem.Item.IsSkillup()){
			BeastsApi.SkillupByItem(((UserBeast)baseUserUnit).Id, userItem.ItemId, amount, (data) => {
				// Skill-up requests always pass false as the big-success flag.
				EndPowerup(beforeUserUnit, userBeastHeart, item, false);
				return null;
			});
		} else if(userItem.Item.IsEvolup()){
			BeastsApi.EvolupByItem(((UserBeast)baseUserUnit).Id, userItem.ItemId, amount, (data) => {
				EndPowerup(beforeUserUnit, userBeastHeart, item, IsBigSuccess(data));
				return null;
			});
		} else if (userItem.Item.IsBurstBeast()) {
			// The max level is read before the burst so the effect page can show how much it rose.
			var maxLevelBefore = baseUserUnit.MaxLevel;

			BeastsApi.Burst(((UserBeast)baseUserUnit).Id, userItem.ItemId, amount, (data) => {
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
				var param1 = this.CreateBaseParam();
				WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param1);
				var param2 = this.CreateBurstBeastEffectParam(maxLevelBefore);
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param2);
				return null;
			}, (data, e) => {
				// A burst failure handler is passed that returns null and changes no state.
				return null;
			});
		}
	}
	
	/// <summary>
	/// Shared by the level, skill and evolution item paths once the server call has succeeded.
	/// </summary>
	private void EndPowerup(IUserUnit beforeUserUnit, UserBeastHeart userBeastHeart, Item item, bool isBigSuccess) {
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
		
		//WebAPI処理、成功したら、前ページのパラメータを作成し強化エフェクトへ遷移する。
		var param1 = this.CreateBaseParam();
		WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param1);
		//エフェクトパラメータ作成
		Hashtable param2;
		// Skill items get the heart-up effect; level and evolution items get the item power-up
		// effect with the big-success flag.
		if (item.IsSkillup()) {
			param2 = this.CreateBeastHeartUpEffectParam(userBeastHeart, item);
		} else {
			param2 = this.CreateBeastupByItemEffectParam(userBeastHeart, item, isBigSuccess);
		}
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param2);
	}
	#endregion

	//強化素材自動選択設定
	public void AutoSelectBeastPowerupFeedSetting() {
		var param = new Hashtable();
		// isOrb is passed as false, so the auto-select settings popup opens in its dragon mode.
		param.Add("isOrb", false);
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/AutoSelectSettingPopup", param);
	}

	//強化素材の自動選択
	public override void AutoSelectPowerupFeed() {
		if (baseUserUnit == null) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("育成するドラゴンを選んでください。", null);
			return;
		}
		//自動選択ドラゴンリスト作成
		BeastsApi.FeedSelect(((UserBeast)baseUserUnit).Id, Setting.PowerupFeedAuto.Level1, Setting.PowerupFeedAuto.Evoled, 
		                      Setting.PowerupFeedAuto.R2, Setting.PowerupFeedAuto.R3, 8, (data) => {
			var selectedIds = data["selected_user_beast_ids"].As<List<int>>();
			var userBeasts = new List<IUserUnit>();
			foreach (var a in UserBeast.FindByIds(selectedIds)) {
				userBeasts.Add(a);
			}
			//0匹だった場合ポップアップ表示して処理を終了する
			if (userBeasts.Count == 0) {
				var m_param = new Hashtable();
				m_param.Add("noFeedLabel", "選択できるドラゴンがありません。");
				m_param.Add("goGachaLabel", "ドラゴン討伐へ行こう！");
				m_param.Add("goGachaBtnOn", false);
				
				WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/NoFeedPopup", m_param);
			} else { //ドラゴンリストへ反映
				// The server's pick replaces the whole feed list rather than adding to it, and the
				// page is sent the new list as UserBeast values.
				powerupFeedUserUnits = userBeasts;
				powerupPage.UpdatePowerupFeedBeasts(powerupFeedUserUnits.ConvertAll(a => (UserBeast)a));

				// Cost labels, evolution sliders and feed slots are then redrawn from the new
				// list.
				UpdatePennyLabels();
				UpdateEvolExpInfo();
				UpdateFeeds();
			}
			return null;
		});
	}
	
	//強化素材の選択
	protected override void OnClickPowerupFeedCard(int order) {
		if (baseUserUnit == null) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("育成するドラゴンを選んでください。", null);
			return;
		}
		var _param = new Hashtable() ;
		// 選択可能なリストが存在しないか
		var powerupUserBeasts = ((UserBeast)baseUserUnit).PowerupFeeds();
		//選択できるものが何もない時の処理
		if (powerupUserBeasts.Count == 0) {
			_param.Add("noFeedLabel", "選択できるドラゴンがありません。");
			_param.Add("goGachaLabel", "ドラゴン討伐へ行こう！");
			_param.Add("goGachaBtnOn", false);
			
			//ポップアップ生成
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/NoFeedPopup", _param);
			return;
		}

		_param = CreateCardSelectParam(feedCardsSelectType);
		_param.Add("userCard", baseUserUnit);
		// The current feed selection is passed as a SimpleCopy, and the dragon's possible feeds
		// are passed as the list to choose from.
		_param.Add("selectUserCards", powerupFeedUserUnits.SimpleCopy());//未選択カードを選択済リストへ格納
		_param.Add("selectableUserCards", powerupUserBeasts);//選択ドラゴンを選択可能一覧へ格納
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GridPowerupBeastFeedPage", 
		                                                  PageManager.ANIME.SlideLeft, _param);
	}
	
	//強化ボタンイベント ドラゴンと素材ドラゴンの選択のバリデーション
	public override void OnClickPowerup() {
		
		if (baseUserUnit == null) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("育成するドラゴンを選んでください。", null);
			return;
		}
		
		var hasNoEmperorR = powerupFeedUserUnits.Count == 0;
		if (hasNoEmperorR){
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("素材ドラゴンを選んでください。", null);
			return;
		}

		// The cost is the base dragon's PowerupPenny times the number of feeds; for example 500
		// per feed with 3 feeds costs 1500.
		var powerup_price = baseUserUnit.PowerupPenny * this.powerupFeedUserUnits.Count;
		var userHasMoney = User.Me.Amount(Item.Types.Penny);
		if (powerup_price > userHasMoney) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("所持ギルが足りません。", null);
			return;
		}

		// The checks below don't block the power-up; they only collect warnings that the player
		// has to confirm first.
		List<string> validationCommentResults = new List<string>();
		if (((UserBeast)this.baseUserUnit).UserBeastHeart.Heart.MaxLevel == ((UserBeast)this.baseUserUnit).UserBeastHeart.Level) {
			validationCommentResults.Add("育成するドラゴンのスキルLv.が最大です。");
		}
		if (((UserBeast)this.baseUserUnit).Beast.MaxEvolStep == ((UserBeast)this.baseUserUnit).EvolStep) {
			validationCommentResults.Add("最終進化に到達しました。これ以上進化できません。");
		}
		if (this.baseUserUnit.Level == this.baseUserUnit.MaxLevel) {
			validationCommentResults.Add("育成するドラゴンのLv.が最大です。");
		}
		// Any feed whose unit rarity is above 2 adds the warning for SR or higher feeds.
		var isEmperorR = this.powerupFeedUserUnits.Where(a => a.Unit.Rarity > 2).ToList().Count > 0;
		if (isEmperorR){
			validationCommentResults.Add("強化素材にSR以上のドラゴンが\n含まれています。\n※素材ドラゴンはなくなります。");
		}
		if (validationCommentResults.Count > 0) {
			string joinedValidation = string.Empty;
			int i = 0;
			foreach (var comment in validationCommentResults) {
				// A newline goes before every message except the first, so the messages are joined
				// one per line.
				if (i++ > 0) {
					joinedValidation += "\n";
				}
				joinedValidation += comment;
			}
			joinedValidation += "\n\n本当に強化してよろしいですか？";
			// Powerup only runs from the dialog's callback, after the player confirms.
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(joinedValidation, 
			                                                                   () => this.Powerup());
			return;
		}
		
		this.Powerup();
	}
	
	private void UpdateEvolExpInfo() {
		if (baseUserUnit != null) {
			UserBeast userBeast = (UserBeast)baseUserUnit;
			evolStep2Sprite.spriteName = userBeast.EvolStep < 2 ? "badge_evol_off" : "badge_evol";
			evolStep3Sprite.spriteName = userBeast.EvolStep < 3 ? "badge_evol_off" : "badge_evol";

			// At or past the final evolution step the current bar is shown full and the gain bar
			// empty.
			if (userBeast.EvolStep >= userBeast.Beast.MaxEvolStep) {
				currentExpSlider.value = 1f;
				getExpSlider.value = 0f;
			} else {
				currentExpSlider.value = userBeast.EvolStepExpSliderValue;

				// Both values are measured from the start of the current step; with
				// PrevEvolStepExp 100, EvolStepExp 150, NextEvolStepExp 300 and feeds giving 50,
				// the gain bar is (50 + 50) / 200 = 0.5.
				var nowEvolExp				= userBeast.EvolStepExp - userBeast.PrevEvolStepExp;
				var nextEvolExp				= userBeast.NextEvolStepExp - userBeast.PrevEvolStepExp;
				var upArrowIncreasingValue	= powerupFeedUserUnits.Cast<UserBeast>()
					.Where(x => x.Beast.EvolOrigin == userBeast.Beast.EvolOrigin).Sum(x => x.EvolExp);
				getExpSlider.value = (float)(nowEvolExp + upArrowIncreasingValue) / (float)nextEvolExp;
			}

			maxEvolLabel.SetActive(userBeast.EvolStep >= userBeast.Beast.MaxEvolStep);
		} else {
			evolStep2Sprite.spriteName = "badge_evol_off";
			evolStep3Sprite.spriteName = "badge_evol_off";
			currentExpSlider.value = 0f;
			getExpSlider.value = 0f;
			maxEvolLabel.SetActive(false);
		}
	}

	protected override void ResetPrefFeeds() {
		// Clears the feed dragons the page keeps, rather than the base class's own feed list.
		powerupPage.ResetPowerupFeedBeasts();
	}
}
