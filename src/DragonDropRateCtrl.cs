/*
 * Shows one boss's egg drop rate and lets the player spend the HomePoint item to raise it. Init
 * builds the beast thumbnail and calls UpdateLabels, which reloads the boss by Id and sets the
 * buttons, labels and alert from two flags: rate at its cap and enough HomePoint. OnClickUseFang
 * opens a confirmation popup. Its callback calls HomeApi.RaiseDropRate. It relies on useFang,
 * which UpdateLabels sets, so UpdateLabels must run before a click. confirmPopup keeps the popup
 * so both result handlers can destroy it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonDropRateCtrl : MonoBehaviour {

	[SerializeField]
	GameObject thumbBeastCtrlPrefab;
	[SerializeField]
	UILabel nameLabel;
	[SerializeField]
	UILabel rateLabel;
	[SerializeField]
	UILabel useFangLabel;
	[SerializeField]
	UILabel cannotUseFangLabel;
	[SerializeField]
	GameObject useFangButton;
	[SerializeField]
	GameObject useFangButtonDisable;
	[SerializeField]
	UISprite alertSprite;

	ThumbBeastCtrl thumbBeastCtrl;
	int index;
	UserBoss userBoss;
	int useFang;
	GameObject confirmPopup;

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Calling Init again destroys the earlier thumbnail first, so the control holds at most one
	/// ThumbBeastCtrl child.
	/// </summary>
	public void Init (UserBoss userBoss, int index)
	{
		this.userBoss = userBoss;
		if (thumbBeastCtrl != null)
			Destroy (thumbBeastCtrl.gameObject);
		thumbBeastCtrl = WhCommon.AddChild (gameObject, thumbBeastCtrlPrefab).GetComponent<ThumbBeastCtrl> ();
		thumbBeastCtrl.transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
		thumbBeastCtrl.transform.SetLocalY (-30f);
		thumbBeastCtrl.Init (userBoss.DropBeast (), ThumbBeastCtrl.DECK_ICON.None);
		UpdateLabels ();
	}

	public void UpdateLabels ()
	{
		// Reloads by Id so the labels show current values rather than the instance passed to Init;
		// userBoss must already be set.
		userBoss = UserBoss.Find (userBoss.Id);
		nameLabel.text = userBoss.Boss.Label;
		rateLabel.text = userBoss.DropRate + "%";
		useFang = userBoss.DropUpCost;
		useFangLabel.text = useFang.ToString ();
		// Example: a cost of 30 with 25 HomePoint held gives isEnough false, so the disabled
		// button shows "30" and the "alert_not_fang" sprite is used. At the cap, the max alert
		// wins whatever the balance.
		var isMax = userBoss.DropRate >= WhConst.HOME_BOSS_MAX_DROPRATE;
		var isEnough = useFang <= User.Me.Amount (Item.Types.HomePoint);
		useFangButton.SetActive (isEnough && !isMax);
		useFangLabel.gameObject.SetActive (isEnough && !isMax);
		useFangButtonDisable.SetActive (!(isEnough && !isMax));
		cannotUseFangLabel.gameObject.SetActive (!(isEnough && !isMax));
		rateLabel.applyGradient = isMax;
		if (isMax) {
			alertSprite.gameObject.SetActive (true);
			alertSprite.spriteName = "alert_beast_drop_rate_max";
		} else if (!isEnough && !isMax) {
			alertSprite.gameObject.SetActive (true);
			alertSprite.spriteName = "alert_not_fang";
		} else {
			alertSprite.gameObject.SetActive (false);
		}
		if (!isEnough)
			cannotUseFangLabel.text = useFang.ToString ();
		// Runs after the cost text is set, so at the cap "--" replaces any cost shown on the
		// disabled label.
		if (isMax) {
			cannotUseFangLabel.text = "--";
			cannotUseFangLabel.color = Color.white;
		}
	}

	public void OnClickUseFang ()
	{
		var diff = User.Me.Amount (Item.Types.HomePoint);
		var param = new ConfirmUseHomePointPopup.Param ();
		param.title = "卵ドロップ率UP";
		param.name = userBoss.Boss.Label;
		param.buttonName = "btn_confirm_drop_rate_up";
		var fromToParams = new List<ConfirmUseHomePointListItemCtrl.Param> ();
		var firstItem = new ConfirmUseHomePointListItemCtrl.Param ();
		firstItem.title = "卵ドロップ率";
		firstItem.fromNumStr = userBoss.DropRate + "%";
		// The preview always shows one percentage point more than the current rate.
		firstItem.toNumStr = (userBoss.DropRate + 1) + "%";
		firstItem.toNumColor = ConfirmUseHomePointListItemCtrl.TO_NUM_COLOR.Up;
		fromToParams.Add (firstItem);
		var secondItem = new ConfirmUseHomePointListItemCtrl.Param ();
		secondItem.title = "ドラゴンの牙";
		secondItem.fromNumStr = diff.ToString ();
		secondItem.toNumStr = (diff - useFang).ToString ();
		secondItem.toNumColor = ConfirmUseHomePointListItemCtrl.TO_NUM_COLOR.Down;
		fromToParams.Add (secondItem);
		param.listParams = fromToParams;
		param.onUseHomePoint = () => {
			HomeApi.RaiseDropRate (userBoss.Id, (data) => {
				FindObjectOfType<HomeDevilPopup>().UseHomePointEffect(rateLabel.transform.position);
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup (confirmPopup);
				return null;	
			}, (data,exception) => {
				var _param = new HomeDevilPopup.Param();
				_param.tabStatus = HomeDevilPopup.TAB_STATUS.Boss;
				var _hashtable = new Hashtable ();
				_hashtable.Add("Param", _param);
				WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/HomeQuest/Popup/HomeDevilPopup", _hashtable);
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup (confirmPopup);
				gameObject.GetComponentInParent<HomeDevilPopup>().OnClickClose();
				return null;	
			});
		};
		var hashtable = new Hashtable ();
		hashtable.Add ("Param", param);
		// Stored after creation so that either result handler can destroy this popup.
		confirmPopup = WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup ("Prefab/HomeQuest/Popup/ConfirmUseHomePointPopup", hashtable);
	}
}
