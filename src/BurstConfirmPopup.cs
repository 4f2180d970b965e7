/*
 * Confirmation popup for using burst items: it shows the dragon and item, the max level now and
 * after the burst, and passes the item and amount to the onClickDecide callback once the player
 * has enough currency.
 */
using UnityEngine;
using System.Collections;

public class BurstConfirmPopup : BasePopup {
	[SerializeField] private GameObject cardFrame;
	[SerializeField] private GameObject itemFrame;
	[SerializeField] private GameObject cardItemLayoutCtrlPrefab;
	[SerializeField] private GameObject popupItemCtrlPrefab;

	[SerializeField] public UILabel currentMaxLvLabel;
	[SerializeField] public UILabel burstMaxLvLabel;

	protected System.Action<UserItem, int> OnDecide;
	private IUserUnit userCard;
	private UserItem burstUserItem;
	private int amount;

	public override void Init(Hashtable param = null) {

		// The userCard, userItem, amount and onClickDecide keys must all be present, as they are
		// cast without checks.
		userCard = (IUserUnit)param["userCard"];
		burstUserItem = (UserItem)param["userItem"];
		amount = (int)param["amount"];
		OnDecide = (System.Action<UserItem, int>)param["onClickDecide"];

		currentMaxLvLabel.text = userCard.MaxLevel.ToString();
		// Each item raises the max level by GlobalSetting BurstLevel; for example 80 + 5 × 2 gives
		// 90.
		burstMaxLvLabel.text = (userCard.MaxLevel + (GlobalSetting.instance.BurstLevel * amount)).ToString();

		GameObject obj = NGUITools.AddChild(cardFrame.gameObject, cardItemLayoutCtrlPrefab);
		obj.gameObject.GetComponent<CardItemLayoutCtrl>().Init(userCard, CardItemLayoutCtrl.FOOTER_TYPE.None, null, null, true, false, true);

		GameObject objItem = NGUITools.AddChild(itemFrame.gameObject, popupItemCtrlPrefab);
		objItem.gameObject.GetComponent<PopupUserItemCtrl>().Init(userCard, burstUserItem, userCard.BurstPenny, amount);
	}

	public void OnClickCancel() {
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(gameObject);
	}

	public void OnClickDecide() {
		// 一応チェック
		if (userCard.BurstPenny * amount > User.Me.Amount(Item.Types.Penny)) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("所持ギルが足りません。", null);
			return;
		}

		OnDecide(burstUserItem, amount);
	}
}
