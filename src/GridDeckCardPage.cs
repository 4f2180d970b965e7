/*
 * Lets the player pick one card to add to a deck, replace a deck card or replace the leader card,
 * previews the resulting deck cost and size, and sends the change to the server. Init reads the
 * deck, the remaining cost budget and an optional slot being replaced from param, then records the
 * starting selection after base initialisation. OnClickDecide validates the pick and calls the
 * virtual UpdateDeck, whose callbacks use Back to reload the deck page. Cost, Count and UpdateDeck
 * are virtual so the beast page can reuse this flow with its own totals.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class GridDeckCardPage : BaseGridPage
{
		protected bool isLeader;
		protected UserDeck userDeck;
		/// <summary>
		/// Selection present once base Init finishes; deciding with this same unit just goes back
		/// without an API call.
		/// </summary>
		IUserUnit lastSelectedUserUnit;

		UserDeckCard fromUserDeckCard;
		/// <summary>
		/// Cost budget passed in by the caller; OnClickDecide refuses any pick that costs more than
		/// this.
		/// </summary>
		int remainCost;

		/// <summary>
		/// Init the specified param.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override IEnumerator Init (Hashtable param = null)
		{
				userDeck = (UserDeck)param ["userDeck"];
				// remainCost is required: if the key is missing, the indexer yields null and the
				// unboxing cast throws.
				remainCost = (int)param ["remainCost"];
				if (param.Contains ("fromUserDeckCard")) {
						fromUserDeckCard = (UserDeckCard)param ["fromUserDeckCard"];
				}
				yield return StartCoroutine (base.Init (param));
				// Captured only after base.Init finishes, so OnClickDecide can compare against the
				// starting selection.
				lastSelectedUserUnit = gridSelectCtrl.SelectedUserUnitList.FirstOrDefault ();
		}

		/// <summary>
		/// Raises the click decide event.
		/// </summary>
		protected override void OnClickDecide ()
		{
				var userUnit = gridSelectCtrl.SelectedUserUnitList.FirstOrDefault ();
				if (userUnit == null) {
						WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog ("何も選択していません。");
						return;
				}
				if (lastSelectedUserUnit == userUnit) {
						// 選択が変わっていない場合は戻るだけ
						Back ();
						return;
				}
				// The check uses only the budget from param, not the Cost preview. Example: with a
				// budget of 5, a cost-6 unit shows the shortage alert.
				if (remainCost < userUnit.Unit.Cost) {
						WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog ("コストが足りません。");
						return;
				}
				UpdateDeck (userUnit);
		}

		protected virtual void UpdateDeck (IUserUnit selectedUserUnit)
		{
				if (fromUserDeckCard != null) {
						if (fromUserDeckCard.Leader) {
								DecksApi.UpdateLeaderCard (userDeck.No, ((UserCard)selectedUserUnit).Id, data => {
										Back ();
										return null;
								});
						} else {
								DecksApi.ReplaceCard (fromUserDeckCard.Id, ((UserCard)selectedUserUnit).Id, data => {
										Back ();
										return null;
								});
						}
				} else {
						DecksApi.AddCard (userDeck.No, ((UserCard)selectedUserUnit).Id, data => {
								Back ();
								return null;
						});
				}
		}

		protected override void Back ()
		{
				// Hands the current selection back to the deck page in the shared param and forces
				// a refresh, so the deck reflects the server change.
				param ["selectUserCards"] = gridSelectCtrl.SelectedUserUnitList;
				PageManager.Instance.Go ("Prefab/Page/DeckPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force);
		}

		protected override void UpdateLabels ()
		{
				var selectedUserUnit = gridSelectCtrl.SelectedUserUnitList.FirstOrDefault ();
				var currentCost = Cost (selectedUserUnit);
				var currentCount = Count (selectedUserUnit);
				var maxDeckCost = User.Me.MaxDeckCost;
				var maxDeckCardCount = User.Me.MaxDeckCardCount;
				gridSelectCtrl.deckCardCurrentCostLabel.text = currentCost.ToString ();
				gridSelectCtrl.deckCardMaxCostLabel.text = maxDeckCost.ToString ();
				gridSelectCtrl.deckCardCurrentCountLabel.text = currentCount.ToString ();
				gridSelectCtrl.deckCardMaxCountLabel.text = maxDeckCardCount.ToString ();

				if (maxDeckCost < currentCost) {
						gridSelectCtrl.deckCardCurrentCostLabel.color = CustomLabelSetting.TextColor (CustomLabelSetting.COLOR_TYPE.PINK);
				} else {
						gridSelectCtrl.deckCardCurrentCostLabel.color = Color.white;
				}

				if (maxDeckCardCount < currentCount) {
						gridSelectCtrl.deckCardCurrentCountLabel.color = CustomLabelSetting.TextColor (CustomLabelSetting.COLOR_TYPE.PINK);
				} else {
						gridSelectCtrl.deckCardCurrentCountLabel.color = Color.white;
				}
		}

		protected virtual int Cost (IUserUnit selectedUserUnit)
		{
				var cost = userDeck.CardCostSum ();
				if (selectedUserUnit != null) {
						cost += selectedUserUnit.Unit.Cost;
						if (fromUserDeckCard != null) {
								cost -= fromUserDeckCard.UserCard.Card.Cost;
						}
				}
				return cost;
		}

		protected virtual int Count (IUserUnit selectedUserUnit)
		{
				var cards = userDeck.UserDeckCards;
				var currentCount = cards.Count;
				if (selectedUserUnit != null) {
						currentCount += 1;
						if (fromUserDeckCard != null) {
								currentCount -= 1;
						}
				}
				return currentCount;
		}

		protected override int SelectableCount {
				get { 
						return 1; 
				}
		}

		/// <summary>
		/// The type of the sort.
		/// </summary>
		protected override SortPopup.SORT_TYPE SortType {
				get {
						return SortPopup.SORT_TYPE.DeckCard;
				}
		}
}
