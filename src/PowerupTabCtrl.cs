/*
 * Runs an enhancement screen where the player picks a base card and up to eight feed cards, or
 * uses held items on the base, then calls the cards API and moves to the effect scene. Init stores
 * the base and feeds, shows a hint and calls InitLayout. InitLayout builds the base slot, the
 * eight feed slots and the two item lists, then opens the Feed tab. The base unit and the feed
 * list are shared state: the penny labels, the item warnings and every click handler read them,
 * and most handlers stop with an alert while the base is null. On success each API callback closes
 * all popups, saves CreateBaseParam as the before-scene parameter under the PowerupPage path, and
 * goes to the effect scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

/// <summary>
/// The base selection page path and card mode come from virtual properties, and most handlers are
/// virtual, so a subclass can change them without touching the layout code.
/// </summary>
public class PowerupTabCtrl : CardBaseTabCtrl
{	
	/// <summary>
	/// Chooses which content panel and tab sprite ChangeTab shows.
	/// </summary>
	private enum TAB {
		Feed,			// 素材
		PowerupItem,	// 育成オーブ
		SkillupItem,	// 潜在オーブ
	};
	private TAB tab;
	[SerializeField]
	protected UITable powerupTable;
	[SerializeField]
	private UIGrid _GridPowerupFeed;
	[SerializeField]
	private UILabel	  powerupMyPennyLabel;		// 所持ベリー
	[SerializeField]
	private UILabel	  powerupUsePennyLabel;		// 使用ペリー
	[SerializeField]
	private AttentionCtrl	attentionCtrl;
	[SerializeField]
	private UIScrollView	powerupScrollView;
	[SerializeField]
	protected UITable powerupItemTable;
	[SerializeField]
	protected UITable skillupItemTable;
	[SerializeField]
	protected GameObject itemCtrlPrefab;
	[SerializeField]
	private GameObject noPowerupItemLabel;
	[SerializeField]
	private GameObject noSkillupItemLabel;
	//----------------------- タブ関連 ここから -------------------------
	[SerializeField]
	private UISprite feedTabSprite;
	[SerializeField]
	private UISprite powerupItemTabSprite;
	[SerializeField]
	private UISprite skillupItemTabSprite;

	[SerializeField]
	private Collider feedTabCollider;
	[SerializeField]
	private Collider powerupItemTabCollider;
	[SerializeField]
	private Collider skillupItemTabCollider;

	//------------ Content
	[SerializeField]
	private GameObject feedContents;
	[SerializeField]
	private GameObject powerupItemContents;
	[SerializeField]
	private GameObject skillupItemContents;
	//----------------------- タブ関連 ここまで -------------------------
	[SerializeField]
	private GameObject _HintRoot;
	[SerializeField]
	private UITexture _CharaTexture;
	[SerializeField]
	private UITexture _HintFrame;
	[SerializeField]
	private UILabel _HintText;

	/// <summary>
	/// Passed to each feed slot's Init; nothing in this class sets it to true.
	/// </summary>
	protected bool isBeast = false;

	/// <summary>
	/// Looked up from noPowerupItemLabel in Init; the ?? keeps an earlier lookup if Init runs
	/// again.
	/// </summary>
	private UILabel _noPowerupItemUILabel;
	
	/// <summary>
	/// MaxLv.の場合
	/// </summary>
	private bool _isMaxLv = false;
	/// <summary>
	/// These flags describe the base card's skills and burst state. InitSkillupItem fills them and
	/// InitPowerupItem sets _isMaxLv. The Is* predicates read them, and they stay false when there
	/// is no base card.
	/// </summary>
	private bool _isMaxSkillLv = false;
	private bool _isMaxBurst = false;
	private bool _isNotFrontSkill = false;
	private bool _isNotBackSkill = false;
	private bool _isNotReactiveSkill = false;
	private bool _isMaxFrontSkillLv = false;
	private bool _isMaxBackSkillLv = false;
	private bool _isMaxReactiveSkillLv = false;

	/// <summary>
	/// Currently chosen feed units. Their count multiplies the cost, AutoSelectPowerupFeed replaces
	/// the list and OnClickReset clears it.
	/// </summary>
	protected List<IUserUnit> powerupFeedUserUnits = new List<IUserUnit>();
	protected CardBaseTabCtrl.SELECT_TYPE cardSelectType = SELECT_TYPE.Powerup;
	protected CardBaseTabCtrl.SELECT_TYPE feedCardsSelectType = SELECT_TYPE.PowerupFeed;
	/// <summary>
	/// The eight slot controls that UpdateFeeds rebuilds; OnClickReset empties them in place.
	/// </summary>
	protected List<PowerupFeedCardCtrl> powerupFeedCardCtrls = new List<PowerupFeedCardCtrl>();

	protected virtual string BaseSelectPagePath
	{
		get { return "Prefab/Page/GridPowerupCardBasePage"; }
	}
	
	protected virtual string FeedSelectPagePath
	{
		get { return "Prefab/Page/GridPowerupCardFeedPage"; }
	}
	
	protected virtual SELECT_TYPE BaseSelectType
	{
		get { return SELECT_TYPE.Powerup; }
	}

	/// <summary>
	/// The base and the feeds must be stored before base.Init and InitLayout, because the layout
	/// reads them. Feeds are added one by one into this class's own list, not the caller's list.
	/// </summary>
	public void Init(SELECT_TYPE selectType, PowerupPage powerupPage, UserCard baseUserCard, List<UserCard> feedUserCards)
	{
		base.baseUserUnit = baseUserCard;
		foreach (var feed in feedUserCards) {
			powerupFeedUserUnits.Add(feed);
		}
		base.Init(selectType, powerupPage);

		// Hint.Sample can return null; the hint root is then left as it was.
		Hint hint = Hint.Sample (Hint.PAGE.CardPowerupFeed);
		if(hint != null) {
			_HintRoot.SetActive(true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture(hint.MainTexture());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture(hint.FukidashiTexture());
		}

		_noPowerupItemUILabel = _noPowerupItemUILabel ?? noPowerupItemLabel.GetComponent<UILabel>();

		this.InitLayout();
	}

	/// <summary>
	/// Order matters: the penny labels and the base slot come first, the item lists must exist
	/// before ChangeTab toggles their panels, and the scroll reset comes last.
	/// </summary>
	protected void InitLayout()
	{
		this.UpdatePennyLabels();	// ペリー
		
		// ベースカード
		{
			GameObject go = NGUITools.AddChild(powerupTable.gameObject, selectCardCtrlPrefab);
			go.name = "03_PowerupCard";
			SelectCardCtrl ctrl = go.GetComponent<SelectCardCtrl>();
			//書き込み
			ctrl.Init(OnClickSelectBase, true, BaseSelectType, baseUserUnit);
		}

		this.UpdateFeeds();

		Debug.Log (selectType.ToString ());
		// Only when the page was opened in PowerupFeed mode is the drag amount set to 1 on both
		// axes. It is set once without and once with scrollbar updates.
		if (selectType == SELECT_TYPE.PowerupFeed) {
			float val = 1.0f;
			powerupScrollView.SetDragAmount (val, val, false);
			powerupScrollView.SetDragAmount (val, val, true);
		}
		
		this.InitPowerupItem();
		this.InitSkillupItem();
		ChangeTab(TAB.Feed);
		
		// スクロール戻す
		powerupScrollView.ResetPosition();
	}
	
	// 素材ユニット表示(8枚固定)
	protected void UpdateFeeds()
	{
		// Each old slot is detached from the grid before it is destroyed, so the Reposition below
		// lays out only the new slots.
		foreach (Transform t in _GridPowerupFeed.GetChildList()) {
			_GridPowerupFeed.RemoveChild(t);
			NGUITools.Destroy(t.gameObject);
		}
		powerupFeedCardCtrls.Clear();
		
		// Always builds eight slots. With three feeds, slots 00 to 02 get cards and 03 to 07 get
		// null, which makes them empty slots.
		for (int i = 0; i < 8; ++i) {
			IUserUnit powerupFeedCard = null;
			if (i < powerupFeedUserUnits.Count) {
				powerupFeedCard = powerupFeedUserUnits [i];
			}
			GameObject go = NGUITools.AddChild (_GridPowerupFeed.gameObject, ResourceUtil.LoadPrefab ("Prefab/Powerup/PowerupFeedCtrl"));
			go.name = string.Format ("{0:00}", i);
			PowerupFeedCardCtrl ctrl = go.GetComponent<PowerupFeedCardCtrl> ();
			ctrl.Init (powerupFeedCard, () => OnClickPowerupFeedCard (i), isBeast);
			powerupFeedCardCtrls.Add (ctrl);
		}
		_GridPowerupFeed.Reposition ();
	}
	
	protected void UpdatePennyLabels()
	{
		// The cost is PowerupPenny times the feed count. For example, 150 per feed with 4 feeds
		// gives 600. With no base the cost is 0.
		int myPenny = User.Me.Amount(Item.Types.Penny);
		int powerupPenny = this.baseUserUnit != null ? baseUserUnit.PowerupPenny * powerupFeedUserUnits.Count : 0;

		powerupMyPennyLabel.text = myPenny.ToString();
		powerupUsePennyLabel.text = powerupPenny.ToString();
		
		if (myPenny < powerupPenny) {
			powerupUsePennyLabel.color = CustomLabelSetting.TextColor(CustomLabelSetting.COLOR_TYPE.PINK);
		}
		
		if (this.attentionCtrl != null) {
			this.attentionCtrl.SetBaseUserCard(this.baseUserUnit);
			this.attentionCtrl.SetFeedUserCardList(this.powerupFeedUserUnits);
		}
	}

	/// <summary>
	/// With a base card, the list is that card's powerupItems and _isMaxLv is cached. Without one,
	/// it is every held item whose Item.IsPowerup is true. In both cases the list is sorted by
	/// Priority, then ItemId.
	/// </summary>
	protected virtual void InitPowerupItem()
	{
		List<UserItem> powerupItems = new List<UserItem>();
		if (this.baseUserUnit != null) {
			powerupItems = ((UserCard) this.baseUserUnit).powerupItems();
			_isMaxLv = ((UserCard) this.baseUserUnit).IsMaxLevel;
		} else {
			powerupItems = User.Me.UserItems
				.Where(a => a.Item.IsPowerup())
				.ToList();
		}
		//優先度順にソート
		powerupItems = powerupItems
			.OrderBy(x => x.Item.Priority)
			.ThenBy(x => x.ItemId)
			.ToList();

		for (int i = 0; i < powerupItems.Count; i++) {
			UserItem ui = powerupItems[i];
			// Items with zero amount get no row, but the index still advances, so row names can
			// skip numbers, for example 000 then 002.
			if (ui.Amount <= 0) {
				continue;
			}

			GameObject go = NGUITools.AddChild(powerupItemTable.gameObject, itemCtrlPrefab);
			go.name = "powerup_item_" + string.Format("{0:000}", i);

			// With a base at max level, each row is disabled with a caution. With no base, every
			// row is disabled and asks for a selection.
			if (baseUserUnit != null) {
				if (IsOrbMaxLv (ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "レベルが最大に到達しています。";
					SetCoutionBg (go);
				}
			} else {
				go.GetComponent<UseItemCtrl>().CoutionLabel.text = "オーブを選択して下さい。";
				SetCoutionBg(go);
			}

			// ui is declared inside the loop body, so each callback keeps its own item. isBeast is
			// always passed as false here.
			go.GetComponent<UseItemCtrl>().InitParams(ui, (int amount) => this.OnClickUseItem(ui, amount, false), 100);
		}
		powerupItemTable.Reposition();
		// The outer table is repositioned after the inner item table so the page layout follows
		// the new rows.
		powerupTable.Reposition();

		_noPowerupItemUILabel.text = "強化に使用するアイテムを所持していません。";
		// The label follows the sorted list's count, which includes items with zero amount.
		_noPowerupItemUILabel.gameObject.SetActive(powerupItems.Count == 0);
	}
	
	/// <summary>
	/// The list holds all held front, back, reactive and all-skill items whether or not a base is
	/// chosen. Only the caution checks depend on the base card.
	/// </summary>
	protected virtual void InitSkillupItem()
	{
		List<UserItem> skillupItems = User.Me.UserItems
			.Where(a => a.Item.IsSkillupFront() ||a.Item.IsSkillupBack() || a.Item.IsSkillupReactive() || a.Item.IsSkillupAll())
				.OrderBy(x => x.Item.Priority)
				.ThenBy(x => x.ItemId)
				.ToList();

		if (baseUserUnit != null) {
			_isMaxSkillLv = ((UserCard) this.baseUserUnit).IsMaxAllSkillLevel;
			_isMaxFrontSkillLv = ((UserCard) this.baseUserUnit).IsSetFrontSkillMax();
			_isMaxBackSkillLv = ((UserCard) this.baseUserUnit).IsSetBackSkillMax();
			_isMaxReactiveSkillLv = ((UserCard) this.baseUserUnit).IsSetReactiveSkillMax();
			// A BurstPotential of 0 counts as the final awakening being reached.
			_isMaxBurst = ((UserCard) this.baseUserUnit).BurstPotential == 0;
			_isNotFrontSkill = ((UserCard) this.baseUserUnit).IsNotSetFrontSkill();
			_isNotBackSkill = ((UserCard) this.baseUserUnit).IsNotSetBackSkill();
			_isNotReactiveSkill = ((UserCard) this.baseUserUnit).IsNotSetReactiveSkill();
		}
		
		for (int i = 0; i < skillupItems.Count; i++) {
			UserItem ui = skillupItems [i];
			if (ui.Amount <= 0) {
				continue;
			}
			
			GameObject go = NGUITools.AddChild (skillupItemTable.gameObject, itemCtrlPrefab);
			go.name = "skillup_item_" + string.Format ("{0:000}", i);
			if (baseUserUnit != null) {
				bool isLabelChange = true;
				// The first matching check sets the caution, so order decides the message. A
				// missing skill is checked before a max level, then burst state, then rarity, then
				// all-skill max. For example, a back orb on a card with no back skill gets the
				// no-skill text even if the card is also maxed.
				if (IsOrbFrontNull (ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "強化できるスキルを持っていません。";
				} else if (IsBackNull(ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "強化できるスキルを持っていません。";
				} else if (IsReactiveNull(ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "強化できるスキルを持っていません。";
				} else if (IsOrbMaxFrontSkillLv (ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "スキルレベルが最大に到達しています。";
				} else if (IsOrbMaxBackSkillLv(ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "スキルレベルが最大に到達しています。";
				} else if (IsOrbMaxReactiveSkillLv(ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "スキルレベルが最大に到達しています。";
				} else if (IsOrbMaxBurst (ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "最終覚醒に到達しています。";
				} else if (IsOrbBurstRarity (ui)) {
					go.GetComponent<UseItemCtrl>().CoutionLabel.text = "選択中のドラゴンのレアリティと異なります。";
				} else if (IsOrbMaxSkillLv (ui)) {
					// For the all-skill case, HasSkill decides between the no-skill text and the
					// max-level text.
					if (!baseUserUnit.HasSkill) {
						go.GetComponent<UseItemCtrl>().CoutionLabel.text = "強化できるスキルを持っていません。";
					} else {
						go.GetComponent<UseItemCtrl>().CoutionLabel.text = "スキルレベルが最大に到達しています。";
					}
				} else {
					isLabelChange = false;
				}
				// The row's buttons are hidden only when one of the checks applied.
				if (isLabelChange) {
					SetCoutionBg(go);
				}
			} else {
				SetCoutionBg(go);
				go.GetComponent<UseItemCtrl>().CoutionLabel.text = "オーブを選択して下さい。";
			}
			go.GetComponent<UseItemCtrl>().InitParams(ui, (int amount) => this.OnClickUseItem(ui, amount, false), 100);
		}
		skillupItemTable.Reposition();
		powerupTable.Reposition();
		noSkillupItemLabel.SetActive(skillupItems.Count == 0);
	}
	
	
	/// <summary>
	/// Each predicate pairs an item kind with a flag cached by InitPowerupItem or InitSkillupItem,
	/// so it is only meaningful after those have run.
	/// </summary>
	private bool IsOrbMaxLv (UserItem _ui)
	{
		return (_ui.Item.IsPowerup () && _isMaxLv);
	}
	private bool IsOrbMaxSkillLv (UserItem _ui)
	{
		return (_ui.Item.IsSkillup() && _isMaxSkillLv);
	}
	private bool IsOrbMaxFrontSkillLv (UserItem _ui)
	{
		return (_ui.Item.IsSkillupFront () && _isMaxFrontSkillLv);
	}
	private bool IsOrbMaxBackSkillLv (UserItem _ui)
	{
		return (_ui.Item.IsSkillupBack() && _isMaxBackSkillLv);
	}
	private bool IsOrbMaxReactiveSkillLv(UserItem _ui)
	{
		return (_ui.Item.IsSkillupReactive() && _isMaxReactiveSkillLv);
	}
	private bool IsOrbMaxBurst (UserItem _ui)
	{
		return (_ui.Item.IsBurstCard () && _isMaxBurst);
	}
	/// <summary>
	/// Compares the item's BurstRarity with the rarity of the base card's evolution origin unit. It
	/// reads baseUserUnit directly and is only called inside the non-null base branch.
	/// </summary>
	private bool IsOrbBurstRarity (UserItem _ui)
	{
		return _ui.Item.IsBurstCard () && !(_ui.Item.BurstRarity () == baseUserUnit.Unit.EvolOriginUnit.Rarity);
	}
	private bool IsOrbFrontNull(UserItem _ui) {
		return _ui.Item.IsSkillupFront() && _isNotFrontSkill;
	}
	private bool IsBackNull(UserItem _ui) {
		return _ui.Item.IsSkillupBack() && _isNotBackSkill;
	}
	private bool IsReactiveNull(UserItem _ui) {
		return _ui.Item.IsSkillupReactive() && _isNotReactiveSkill;
	}
	/// <summary>
	/// Hides the use and amount buttons and shows the caution background, so the row offers no
	/// action.
	/// </summary>
	private void SetCoutionBg (GameObject _child)
	{
		_child.GetComponent<UseItemCtrl> ().Button.gameObject.SetActive (false);
		_child.GetComponent<UseItemCtrl> ().SelectAmountButton.gameObject.SetActive (false);
		_child.GetComponent<UseItemCtrl> ().CoutionBG.gameObject.SetActive (true);

	}

	/// <summary>
	/// The isBeast parameter only picks the alert text. The popup gets the item, amount, base card
	/// and a decide callback that leads to OnClickDecideUserItem. Burst card and burst beast items
	/// use the burst confirm popup, and every other item uses the generic use popup.
	/// </summary>
	protected void OnClickUseItem(UserItem userItem, int amount, bool isBeast)
	{
		if (this.baseUserUnit == null) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(isBeast ? "育成するドラゴンを選択してください。" : "強化するオーブを選択してください。", null);
			return;
		}
		
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param.Add("userItem", userItem);
		param.Add("amount", amount);
		param.Add("userCard", this.baseUserUnit);
		Action<UserItem, int> onClickDecide = (UserItem _userItem, int _amount) => this.OnClickDecideUserItem(_userItem, _amount);
		param.Add ("onClickDecide", onClickDecide);
		if (userItem.Item.IsBurstCard () || userItem.Item.IsBurstBeast ()) {
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/BurstConfirmPopup", param, null);
			
		} else {
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/UseItem/UseItemPopup", param, null);
		}
	}
	
	// ベースオーブのアイテムによる強化/潜在強化
	protected virtual void OnClickDecideUserItem(UserItem userItem, int amount)
	{
		Item item = userItem.Item;
		if (userItem.Item.IsPowerup())	{
			CardsApi.PowerupByItem(
				((UserCard) this.baseUserUnit).Id, 
				userItem.ItemId, 
				amount, 
				(data) => {
					WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup(); 
					var param = this.CreateBaseParam();
					WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param);
					var param2 = this.CreatePowerupByItemEffectParam(item, this.IsBigSuccess(data));
					WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param2);
					return null;
				},
				null
			);
		} else if (userItem.Item.IsSkillup()) {
			// The skill list is read before the request is sent and is handed to
			// CreateSkillupEffectParam after success.
			List<UserCardSkill> cardSkills = ((UserCard) this.baseUserUnit).UserCardSkills;
			CardsApi.SkillupByItem(
				((UserCard) this.baseUserUnit).Id, 
				userItem.ItemId, 
				amount, 
				(data) => { 
					WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup(); 
					var param = CreateBaseParam();
					WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param);
					var param2 = CreateSkillupEffectParam(cardSkills, item);
					WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param2);
					return null; 
				},
				null
			);
		}
	}

	/// <summary>
	/// The current base, if any, is preselected. If PowerupableUserCards returns nothing for the
	/// current feeds, an alert is shown and no page opens.
	/// </summary>
	public override void OnClickSelectBase()
	{
		List<IUserUnit> baseUserCards = new List<IUserUnit>();
		if (this.baseUserUnit != null) {
			baseUserCards.Add(this.baseUserUnit);
		}
		List<UserCard> selectableUserCards = UserCard.PowerupableUserCards(powerupFeedUserUnits.ConvertAll(a => (UserCard)a));
		if (selectableUserCards.Count == 0) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるユニットがありません。", null);
			return;
		}
		var param = CreateCardSelectParam(this.cardSelectType);
		param.Add("selectUserCards", baseUserCards);
		param.Add("selectableUserCards", selectableUserCards);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go(this.BaseSelectPagePath, PageManager.ANIME.SlideLeft, param);
	}
	
	/// <summary>
	/// With no base, an alert is shown. If the base has no PowerupFeeds, a NoFeedPopup with a gacha
	/// button is shown instead. Otherwise the feed select page opens with the current feeds, passed
	/// through Extentions.SimpleCopy, as the preselection.
	/// </summary>
	protected virtual void OnClickPowerupFeedCard(int order)
	{
		if (this.baseUserUnit == null) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("強化するオーブを選んでください。", null);
			return;
		}
		
		List<UserCard> selectableUserCards = ((UserCard) baseUserUnit).PowerupFeeds();
		var param = new System.Collections.Hashtable();
		if (selectableUserCards.Count == 0) {
			param.Add("noFeedLabel", "選択できるオーブがありません。");
			param.Add("goGachaLabel", "ガチャでオーブを手に入れよう！");
			param.Add("goGachaBtnOn", true);
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/NoFeedPopup", param);
			return;
		} else {
			param = CreateCardSelectParam(this.feedCardsSelectType);
			param.Add("userCard", this.baseUserUnit);
			param.Add("selectUserCards", Extentions.SimpleCopy(powerupFeedUserUnits));
			param.Add("selectableUserCards", selectableUserCards);
			
			WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GridPowerupCardFeedPage", PageManager.ANIME.SlideLeft, param);
		}
	}
	
	/// <summary>
	/// The blocking checks run in order: a base is chosen, at least one feed is chosen, and the
	/// cost fits the held amount. Warnings after that do not block. They are joined into one dialog
	/// whose confirm action calls Powerup, and with no warnings Powerup runs directly.
	/// </summary>
	public virtual void OnClickPowerup()
	{
		if (this.baseUserUnit == null) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("強化するオーブを選んでください。", null);
			return;
		}
		if (powerupFeedUserUnits.Count == 0) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("素材オーブを選んでください。", null);
			return;
		}
		if (this.baseUserUnit.PowerupPenny * powerupFeedUserUnits.Count > User.Me.Amount(Item.Types.Penny)) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("所持ギルが足りません。", null);
			return;
		}
		
		var messages = new List<string>();
		// レベル最大確認
		if (this.baseUserUnit.Level == this.baseUserUnit.MaxLevel) {
			messages.Add("強化するオーブのLv.が最大です。");
		}
		// 進化素材
		if (this.baseUserUnit.Unit.CanEvolution && powerupFeedUserUnits.Any(a => this.baseUserUnit.Unit.EvolOrigin == a.Unit.EvolOrigin && a.Unit.EvolStep < a.Unit.MaxEvolStep)) {
			messages.Add("強化素材にベースオーブの進化素材が\n含まれています。");
		}
		// レア(R以上)確認
		if (powerupFeedUserUnits.Any(a => a.Unit.IsGERare)) {
			messages.Add("強化素材にR以上のオーブが\n含まれています。\n※素材オーブはなくなります。");
		}
		
		if (messages.Count > 0) {
			string message = string.Empty;
			// The messages are joined with one newline between them. Two messages A and B give
			// "A\nB", followed by a blank line and the question.
			int i = 0;
			foreach (string msg in messages) {
				if (i++ > 0) {
					message += "\n";
				}
				message += msg;
			}
			message += "\n\n本当に強化してよろしいですか？";
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(message, () => this.Powerup(), null);
		} else {
			this.Powerup();
		}
	}
	
	/// <summary>
	/// The skills and the medal count are read before the request and passed with the feeds to
	/// CreatePowerupByCardEffectParam. The error callback does nothing more.
	/// </summary>
	protected virtual void Powerup()
	{
		List<UserCardSkill> cardSkills = ((UserCard) this.baseUserUnit).UserCardSkills;
		int medal = User.Me.Amount(Item.Types.Medal);
		CardsApi.Powerup(
			((UserCard) this.baseUserUnit).Id, 
			powerupFeedUserUnits.Select(a => ((UserCard) a).Id).ToList(), 
			(data) => {
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup(); 
				var param = this.CreateBaseParam();
				WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam("Prefab/Page/PowerupPage", param);
				var param2 = CreatePowerupByCardEffectParam(powerupFeedUserUnits, cardSkills, medal, IsBigSuccess(data));
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("04_PowerupEffect", "Prefab/Page/PowerupEffectPage", param2);
				return null; 
			}, (data, e) => {
				return null; 
			}
		);
	}

	public void AutoSelectPowerupFeedSetting()
	{
		var param = new System.Collections.Hashtable();
		// Opens the auto-select settings popup in orb mode. AutoSelectPowerupFeed reads its
		// choices from Setting.PowerupFeedAuto.
		param.Add("isOrb", true);
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/AutoSelectSettingPopup", param);
	}
	
	public void OnClickFeedTab()
	{
		ChangeTab(TAB.Feed);

		Hint hint = Hint.Sample (Hint.PAGE.CardPowerupFeed);
		if (hint != null) {
			_HintRoot.SetActive (true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture (hint.MainTexture ());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture (hint.FukidashiTexture ());
		}
	}
	
	public void OnClickPowerupItemTab()
	{
		ChangeTab(TAB.PowerupItem);

		Hint hint = Hint.Sample (Hint.PAGE.CardPowerupItem);
		if (hint != null) {
			_HintRoot.SetActive (true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture (hint.MainTexture ());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture (hint.FukidashiTexture ());
		}
	}
	
	public void OnClickSkillupItemTab()
	{
		ChangeTab(TAB.SkillupItem);

		Hint hint = Hint.Sample (Hint.PAGE.CardPowerupSkill);
		if (hint != null) {
			_HintRoot.SetActive (true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture (hint.MainTexture ());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture (hint.FukidashiTexture ());
		}
	}
	
	public void OnClickBeastFeedTab()
	{
		ChangeTab(TAB.Feed);

		Hint hint = Hint.Sample (Hint.PAGE.DragonPowerupFeed);
		if (hint != null) {
			_HintRoot.SetActive (true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture (hint.MainTexture ());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture (hint.FukidashiTexture ());
		}		
	}
	
	public void OnClickBeastPowerupItemTab()
	{
		ChangeTab(TAB.PowerupItem);

		Hint hint = Hint.Sample (Hint.PAGE.DragonPowerupItem);
		if (hint != null) {
			_HintRoot.SetActive (true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture (hint.MainTexture ());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture (hint.FukidashiTexture ());
		}		
	}
	
	/// <summary>
	/// The active tab shows its sprite and has its collider disabled, so it cannot be clicked
	/// again. Inactive tabs stay clickable. The skillup tab is handled only when
	/// skillupItemContents exists.
	/// </summary>
	private void ChangeTab(TAB tab)
	{
		bool isActive = tab == TAB.Feed;
		this.feedTabSprite.gameObject.SetActive(isActive);
		this.feedTabCollider.enabled = isActive ? false : true;
		this.feedContents.SetActive(isActive);
		
		isActive = tab == TAB.PowerupItem;
		this.powerupItemTabSprite.gameObject.SetActive(isActive);
		this.powerupItemTabCollider.enabled = isActive ? false : true;
		this.powerupItemContents.SetActive(isActive);
		
		if (this.skillupItemContents != null) {
			isActive = tab == TAB.SkillupItem;
			this.skillupItemTabSprite.gameObject.SetActive(isActive);
			this.skillupItemTabCollider.enabled = isActive ? false : true;
			this.skillupItemContents.SetActive(isActive);
		}
		powerupTable.Reposition();
	}

	/// <summary>
	/// The server chooses up to 8 feeds from the four auto settings, and the returned ids are
	/// resolved with UserCard.FindByIds. If nothing is found, a NoFeedPopup is shown and the
	/// current feeds stay unchanged. Otherwise the list is replaced, the page is told, and then the
	/// labels and the slots are refreshed.
	/// </summary>
	public virtual void AutoSelectPowerupFeed()
	{
		if (this.baseUserUnit == null) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("強化するオーブを選んでください。", null);
			return;
		}
		
		CardsApi.FeedSelect(
			((UserCard) this.baseUserUnit).Id, 
			Setting.PowerupFeedAuto.Level1, 
			Setting.PowerupFeedAuto.Evoled, 
			Setting.PowerupFeedAuto.R2, 
			Setting.PowerupFeedAuto.R3, 
			8, 
			(data) => { 
				List<int> ids = data["selected_user_card_ids"].As<List<int>>();
				List<IUserUnit> selectableUserCards = new List<IUserUnit>();
				foreach (UserCard userCard in UserCard.FindByIds(ids)) {
					selectableUserCards.Add(userCard);
				}

				if (selectableUserCards.Count == 0) {
					var param = new System.Collections.Hashtable();
					param.Add("noFeedLabel", "選択できるオーブがありません。");
					param.Add("goGachaLabel", "ガチャでオーブを手に入れよう！");
					param.Add("goGachaBtnOn", true);
					WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/NoFeedPopup", param);
				} else {
					this.powerupFeedUserUnits = selectableUserCards;
					this.powerupPage.UpdatePowerupFeedCards(this.powerupFeedUserUnits.ConvertAll(a => (UserCard)a));
					this.UpdatePennyLabels();
					this.UpdateFeeds();
				}
				
				return null; 
			},
			null
		);
	}
	
	/// <summary>
	/// The existing slots are emptied in place rather than rebuilt. The list is then cleared, the
	/// attention control, labels and page are told, and the page's own feed list is reset last.
	/// </summary>
	public virtual void OnClickReset()
	{
		// 素材カードUI
		foreach(PowerupFeedCardCtrl ctrl in powerupFeedCardCtrls)
		{
			ctrl.ResetCard(null);
		}

		this.powerupFeedUserUnits.Clear();
		if (this.attentionCtrl != null) {
			this.attentionCtrl.SetFeedUserCardList(this.powerupFeedUserUnits);
		}
		this.UpdatePennyLabels();
		
		this.ResetPrefFeeds();
	}
	
	protected virtual void ResetPrefFeeds()
	{
		this.powerupPage.ResetPowerupFeedCards();
	}
	
	/// <summary>
	/// Returns true only when the response has a message and a change_rate above 1. For example,
	/// 1.5 gives true and 1.0 gives false.
	/// </summary>
	protected bool IsBigSuccess(Data data)
	{
		var isBigSuccess = false;
		if (ApiCommon.HasMessage(data) && data["change_rate"] != null) {
			isBigSuccess = data["change_rate"].ToDouble() > 1;
		}
		return isBigSuccess;
	}
}
