/*
 * Confirmation popup for using an item on a unit. Init reads the unit, item, amount and callback
 * from the param table, shows labels for the item's kind, adds a unit layout and an item panel as
 * children, and picks the per-use gold cost. OnClickDecide compares the total cost with the user's
 * gold before calling the callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class UseItemPopup : BasePopup
{
	[SerializeField] private GameObject LabelPowerup;
	[SerializeField] private GameObject LabelSkillup;
	[SerializeField] private GameObject LabelEvolup;
	[SerializeField] private GameObject attentionPowerup;
	[SerializeField] private GameObject attentionEvolup;
	[SerializeField] private GameObject cardFrame;
	[SerializeField] private GameObject itemFrame;
	[SerializeField] private GameObject cardItemLayoutCtrlPrefab;
	[SerializeField] private GameObject popupItemCtrlPrefab;

	private IUserUnit userUnit;
	private UserItem userItem;
	private int amount;
	private Action<UserItem, int> onClickDecide;

	private int usePenny;
	
	public override void Init (Hashtable param = null) {
		// All four keys must be present; "amount" is unboxed to int, so a missing key or a
		// different type throws.
		amount = (int)param["amount"];
		userItem = (UserItem)param["userItem"];
		userUnit = (IUserUnit)param["userCard"];
		onClickDecide = (Action<UserItem, int>)param["onClickDecide"];
		
		//****ラベル
		bool isPowerup = userItem.Item.IsPowerup() || userItem.Item.IsBeastup();
		bool isSkillup = userItem.Item.IsSkillup();
		bool isEvol = userItem.Item.IsEvolup();
		
		this.LabelPowerup.SetActive(isPowerup);
		this.LabelSkillup.SetActive(isSkillup);
		this.LabelEvolup.SetActive(isEvol);
		
		attentionPowerup.SetActive(isPowerup);
		attentionEvolup.SetActive(isEvol);
		
		//****枠
		var cardItemLayoutCtrlGO = NGUITools.AddChild(cardFrame.gameObject, cardItemLayoutCtrlPrefab) as GameObject;
		var cardItemLayoutCtrl = cardItemLayoutCtrlGO.gameObject.GetComponent<CardItemLayoutCtrl>();
		cardItemLayoutCtrl.Init(userUnit, CardItemLayoutCtrl.FOOTER_TYPE.None, null, null, true, false, true, false);


		//****枠の中
		if (isPowerup) {
			usePenny = userUnit.PowerupPenny;
		}
		else if (isSkillup) {
			usePenny = userUnit.PowerupPenny;
		}
		else if (isEvol) {
			usePenny = userUnit.EvolPenny;
		}
		
		var popupPowerupItemCtrlGO = NGUITools.AddChild(itemFrame.gameObject, popupItemCtrlPrefab) as GameObject;
		var popupPowerupItemCtrl = popupPowerupItemCtrlGO.gameObject.GetComponent<PopupUserItemCtrl>();
		popupPowerupItemCtrl.Init(userUnit, userItem, usePenny, amount);
	}

	public void OnClickCancel()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}

	public void OnClickDecide()
	{

		// The total cost is the per-use cost times the amount, e.g. 500 × 3 = 1500; if the user
		// has less gold than that, an alert is shown and the callback is not called.
		if ((usePenny * amount) > User.Me.Amount(Item.Types.Penny)) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(
				"所持ギルが足りません。",
				null
			);
			return;
		}

		// The popup stays open here; only OnClickCancel destroys it.
		this.onClickDecide(userItem, amount);
	}
}
