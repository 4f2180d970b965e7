/*
 * Builds the burst tab of the powerup page: a hint, a slot for picking the base card, the owned
 * counts of the rarity 2, 3 and 4 burst items, and, when the picked card can still burst and its
 * item is owned, a use-item control capped at what can be spent. Init fills baseUserUnit and
 * burstUserItem, and OnClickBurst and Burst read both later. Tapping the slot runs
 * OnClickSelectBase, which opens GridBurstCardPage with a filtered card list. The use-item control
 * calls OnClickBurst, which opens a confirm popup. Its decide button calls Burst, which sends
 * CardsApi.Burst and, on success, moves to the effect scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BurstTabCtrl : CardBaseTabCtrl
{

	[SerializeField] private UITable			 burstTable;
	[SerializeField] private GameObject			_PrefabBurstItem;
	[SerializeField] private GameObject			_ObjBurstItem;

	[SerializeField] private GameObject burstItemBelt;

	[SerializeField] private UILabel noMoreBurstLabel;

	[SerializeField] private UILabel burstItemNameLabelR2;
	[SerializeField] private UILabel burstItemNameLabelR3;
	[SerializeField] private UILabel burstItemNameLabelR4;

	[SerializeField] private UILabel burstItemAmountLabelR2;
	[SerializeField] private UILabel burstItemAmountLabelR3;
	[SerializeField] private UILabel burstItemAmountLabelR4;

	[SerializeField] private UITexture burstItemTextureR2;
	[SerializeField] private UITexture burstItemTextureR3;
	[SerializeField] private UITexture burstItemTextureR4;

	[SerializeField] private GameObject _HintRoot;
	[SerializeField] private UITexture _CharaTexture;
	[SerializeField] private UITexture _HintFrame;
	[SerializeField] private UILabel _HintText;

	UserItem burstUserItem;
	int burstItemUseAmount;

	public void Init(SELECT_TYPE selectType, PowerupPage powerupPage, UserCard baseUserCard)
	{
		// Assigned before base.Init and before every check below, since they all read it; null
		// means no card has been picked yet.
		baseUserUnit = baseUserCard;

		base.Init(selectType, powerupPage);
		// Hint設定.
		Hint hint = Hint.Sample(Hint.PAGE.CardBurst);
		if (hint != null) {
			_HintRoot.SetActive(true);
			_CharaTexture.mainTexture = ResourceUtil.LoadTexture(hint.MainTexture());
			_HintText.text = hint.Text;
			_HintFrame.mainTexture = ResourceUtil.LoadTexture(hint.FukidashiTexture());
		}


		// The base-card slot is added on every Init, even with no card, so the player always has a
		// way into card selection.
		GameObject card = NGUITools.AddChild(burstTable.gameObject, selectCardCtrlPrefab);
		card.name = "03_BurstCard";
		SelectCardCtrl selectCardCtrl = card.GetComponent<SelectCardCtrl>();
		selectCardCtrl.Init(OnClickSelectBase, true, SELECT_TYPE.Burst, baseUserUnit);

		// burstUserItem is only set when the card's evolution-origin rarity is a key of BurstItems
		// (2, 3 or 4); otherwise it stays null and the checks below stop before the use-item
		// control is built.
		if(baseUserUnit != null && BurstItems.ContainsKey(Card.Find(((UserCard)baseUserUnit).Card.EvolOrigin).Rarity)){
			burstUserItem = BurstItems[(int)((UserCard)baseUserUnit).Card.EvolOriginRarity];
		}

		// Each lookup takes the first burst item model of that rarity; the three rows show all
		// three item kinds whatever card is picked.
		Item r2 = Item.Models.Where(a => a.IsBurstCard() && a.BurstRarity() == 2).FirstOrDefault();
		Item r3 = Item.Models.Where(a => a.IsBurstCard() && a.BurstRarity() == 3).FirstOrDefault();
		Item r4 = Item.Models.Where(a => a.IsBurstCard() && a.BurstRarity() == 4).FirstOrDefault();

		burstItemNameLabelR2.text = r2.Label;
		burstItemNameLabelR3.text = r3.Label;
		burstItemNameLabelR4.text = r4.Label;

		// Text is the owned count followed by the item's unit string; BurstItems always holds keys
		// 2 to 4, so these indexers find an entry.
		burstItemAmountLabelR2.text = BurstItems[2].Amount + r2.Unit;
		burstItemAmountLabelR3.text = BurstItems[3].Amount + r3.Unit;
		burstItemAmountLabelR4.text = BurstItems[4].Amount + r4.Unit;

		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(r2, ICON_PING_TYPE.LargeNoFrame, burstItemTextureR2, -1, -1));
		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(r3, ICON_PING_TYPE.LargeNoFrame, burstItemTextureR3, -1, -1));
		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(r4, ICON_PING_TYPE.LargeNoFrame, burstItemTextureR4, -1, -1));

		noMoreBurstLabel.gameObject.SetActive(false);

		// Each early return below still calls Reposition so the table lays out whatever children
		// were added above.
		if (baseUserUnit == null) {
			burstItemBelt.SetActive(false);
			burstTable.Reposition();
			return;
		}

		if(baseUserUnit.BurstPotential == 0){
			noMoreBurstLabel.text = "最終覚醒に達しています。これ以上覚醒できません。";
			noMoreBurstLabel.gameObject.SetActive(true);

			burstTable.Reposition();
			return;
		} else if(burstUserItem == null || burstUserItem.Amount == 0){
			noMoreBurstLabel.text = "覚醒に使用するアイテムを所持していません。";
			noMoreBurstLabel.gameObject.SetActive(true);
			burstTable.Reposition();
			return;
		}

		// The cap is the smaller of owned items and remaining potential, e.g. 5 items and
		// BurstPotential 3 give 3, while 2 items and potential 3 give 2.
		int max = burstUserItem.Amount >= baseUserUnit.BurstPotential ?
			baseUserUnit.BurstPotential : burstUserItem.Amount;

		GameObject usecard = NGUITools.AddChild(_ObjBurstItem, _PrefabBurstItem);
		usecard.name = "brst_item";
		// The chosen amount only goes to OnClickBurst, which asks for confirmation before anything
		// is sent.
		usecard.GetComponent<UseItemCtrl>().InitParams(burstUserItem, (int amount) =>
		{
			OnClickBurst(amount);
		}, max);

		burstTable.Reposition();
	}

	/// <summary>
	/// Built once on first read; keys are rarities 2, 3 and 4.
	/// </summary>
	public Dictionary<int, UserItem> BurstItems{
		get{
			if(_BurstItems == null){
				_BurstItems = new Dictionary<int, UserItem>();
				for (int i = 2; i < 5; i++)
				{
					UserItem item = UserItem.FindBurstItemByRarity(i);
					if (item != null)
					{
						_BurstItems.Add(i, item);
					}
					else{
						// A rarity with no owned item gets an empty UserItem, so lookups by key 2
						// to 4 never miss.
						_BurstItems.Add(i, new UserItem());
					}
				}
			}
			return _BurstItems;
		}
	}

	Dictionary<int, UserItem> _BurstItems;

	public override void OnClickSelectBase()
	{
		List<IUserUnit> baseUserUnits = new List<IUserUnit>();
		if (baseUserUnit != null)
		{
			baseUserUnits.Add(baseUserUnit);
		}

		// Candidates are burstable cards narrowed by StrongestInEvolUserCards; if none remain, an
		// alert is shown and no page opens.
		List<UserCard> selectableCards = UserCard.StrongestInEvolUserCards(UserCard.BurstableUserCards());

		if (selectableCards.Count == 0)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるユニットがありません。", null);

			return;
		}
		// 覚醒アイテムがないカードを選択できないようにする.
		List<UserCard> removeBurstCards = new List<UserCard>();
		// removeBurstCards collects each candidate whose evolution-origin rarity has an owned
		// burst item, and only these are passed as selectable.
		foreach (UserCard card in selectableCards)
		{
			UserItem item = UserItem.FindBurstItemByRarity(Card.Find(card.Card.EvolOrigin).Rarity);
			if (item != null)
			{
				removeBurstCards.Add(card);
			}
		}

		if (removeBurstCards.Count == 0)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("所持中のオーブを覚醒できる\nアイテムがありません。", null);

			return;
		}

		Hashtable param = CreateCardSelectParam(SELECT_TYPE.Burst);
		// The current base card, or an empty list when none is picked, is sent as the preselected
		// unit.
		param.Add("selectUserCards", baseUserUnits);
		param.Add("selectableUserCards", removeBurstCards);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go(
			"Prefab/Page/GridBurstCardPage", PageManager.ANIME.SlideLeft, param, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnClickBurst(int amount) {
		// Without a base card or a matching item there is nothing to burst, so no popup is opened.
		if (baseUserUnit == null || burstUserItem == null)
		{
			return;
		}

		Hashtable param = new Hashtable();
		param.Add("userCard", baseUserUnit);
		param.Add("amount", amount);
		param.Add("userItem", burstUserItem);
		// The confirm popup calls this on decide, and it runs Burst with the amount captured from
		// this OnClickBurst call.
		System.Action<UserItem, int> onDecideAction = delegate (UserItem _userItem, int _amount) {
			Burst(amount);
		};
		param.Add("onClickDecide", onDecideAction);

		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Powerup/BurstConfirmPopup", param, null);
	}

	public void Burst(int amount)
	{
		burstItemUseAmount = amount;

		// Read before the request so the effect page can show the level cap before and after
		// bursting.
		int maxLevelBefore = baseUserUnit.MaxLevel;

		CardsApi.Burst(
			((UserCard)baseUserUnit).Id,
			burstUserItem.ItemId,
			amount,
			// 覚醒こっち
			delegate (Data data)
			{
				// On success, popups are closed, PowerupPage is recorded with tabState Burst as
				// the page to come back to, and only then does the effect scene open.
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();

				Hashtable param = CreateBaseParam();

				WhSingletonMonoBehaviour<DataManager>.Instance.SetBeforeSceneParam(
					"Prefab/Page/PowerupPage", param
				);

				Hashtable effectParam = CreateBurstCardEffectParam(maxLevelBefore);

				// エフェクト画面へ.
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
					"04_PowerupEffect", "Prefab/Page/PowerupEffectPage",
					effectParam, PageManager.REFRESH_TYPE.Force, false, false
				);
				return null;
			},
			delegate (Data data, System.Exception e)
			{
				return null;
			}
		);
	}
}
