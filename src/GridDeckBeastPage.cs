/*
 * Reuses the deck card selection flow for beasts by swapping in the beast totals, labels, limits
 * and deck API calls. The decide, cost-check and back-navigation flow comes from GridDeckCardPage.
 * Init stores an optional deck slot being replaced. Cost and Count use that slot to preview the
 * deck after the pick, UpdateLabels shows the previews against the user's beast limits, and
 * UpdateDeck sends the change to the server and then returns to the deck page.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class GridDeckBeastPage : GridDeckCardPage
{
		/// <summary>
		/// Beast slot being replaced, or null when the selection adds a new beast; it is set only
		/// from Init's param.
		/// </summary>
		private UserDeckBeast fromUserDeckBeast;

		/// <summary>
		/// Previews the deck cost as the current beast total plus the selected unit, minus the
		/// replaced beast. Example: a total of 30 with a cost-8 pick replacing a cost-5 beast gives
		/// 33.
		/// </summary>
		protected override int Cost (IUserUnit selectedUserUnit)
		{
				var cost = userDeck.BeastCostSum ();
				if (selectedUserUnit != null) {
						cost += selectedUserUnit.Unit.Cost;
						if (fromUserDeckBeast != null) {
								cost -= fromUserDeckBeast.UserBeast.Beast.Cost;
						}
				}
				return cost;
		}

		/// <summary>
		/// The leader slot, another filled slot and no slot each map to a different API call; every
		/// callback returns to the deck page through Back.
		/// </summary>
		protected override void UpdateDeck (IUserUnit selectedUserUnit)
		{
				if (fromUserDeckBeast != null) {
						if (fromUserDeckBeast.Leader) {
								DecksApi.UpdateLeaderBeast (userDeck.No, ((UserBeast)selectedUserUnit).Id, data => {
										Back ();
										return null;
								});
						} else {
								DecksApi.ReplaceBeast (fromUserDeckBeast.Id, ((UserBeast)selectedUserUnit).Id, data => {
										Back ();
										return null;
								});
						}
				} else {
						DecksApi.AddBeast (userDeck.No, ((UserBeast)selectedUserUnit).Id, data => {
								Back ();
								return null;
						});
				}
		}

		protected override void UpdateLabels ()
		{
				var selectedUserUnit = gridSelectCtrl.SelectedUserUnitList.FirstOrDefault ();
				var currentCost = Cost (selectedUserUnit);
				var currentCount = Count (selectedUserUnit);
				var maxDeckCost = User.Me.MaxDeckCostBeast;
				var maxDeckCardCount = User.Me.MaxDeckBeastCount;
				gridSelectCtrl.deckBeastCurrentCostLabel.text = currentCost.ToString ();
				gridSelectCtrl.deckBeastMaxCostLabel.text = maxDeckCost.ToString ();
				gridSelectCtrl.deckBeastCurrentCountLabel.text = currentCount.ToString ();
				gridSelectCtrl.deckBeastMaxCountLabel.text = maxDeckCardCount.ToString ();

				if (maxDeckCost < currentCost) {
						gridSelectCtrl.deckBeastCurrentCostLabel.color = CustomLabelSetting.TextColor (CustomLabelSetting.COLOR_TYPE.PINK);
				} else {
						gridSelectCtrl.deckBeastCurrentCostLabel.color = Color.white;
				}

				if (maxDeckCardCount < currentCount) {
						gridSelectCtrl.deckBeastCurrentCountLabel.color = CustomLabelSetting.TextColor (CustomLabelSetting.COLOR_TYPE.PINK);
				} else {
						gridSelectCtrl.deckBeastCurrentCountLabel.color = Color.white;
				}
		}

		/// <summary>
		/// Same preview for the count: replacing keeps the size, adding grows it by one, and no
		/// selection leaves it unchanged.
		/// </summary>
		protected override int Count (IUserUnit selectedUserUnit)
		{
				var beasts = userDeck.UserDeckBeasts;
				var currentCount = beasts.Count;
				if (selectedUserUnit != null) {
						currentCount += 1;
						if (fromUserDeckBeast != null) {
								currentCount -= 1;
						}
				}
				return currentCount;
		}

		public override IEnumerator Init (Hashtable param)
		{
				if (param.Contains ("fromUserDeckBeast")) {
						fromUserDeckBeast = (UserDeckBeast)param ["fromUserDeckBeast"];
				}
				yield return StartCoroutine (base.Init (param));
		}

		protected override int SelectableCount {
			get { return 1; }
		}

		/// <summary>
		/// The type of the sort.
		/// </summary>
		protected override SortPopup.SORT_TYPE SortType {
				get{ 
						return SortPopup.SORT_TYPE.DeckBeast;
				}
		}
}
