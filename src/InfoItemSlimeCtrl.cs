/*
 * Fills one slime's detail panel inside a popup and handles its power-up. Init copies the 3D model
 * under slimeRoot, fits it for UI display and calls UpdateLabels. UpdateLabels shows the level,
 * the per-type stat and the costs, and chooses between the enabled button, the disabled button and
 * one of three shortage alerts. OnClickPowerup builds a confirmation popup of before/after rows;
 * on confirm it calls the server and plays the power-up animation. OnClickPowerup reads userSlime,
 * which only UpdateLabels sets, and only for an owned slime.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class InfoItemSlimeCtrl : MonoBehaviour {
	/**
	 * Private & Protected プロパティ
	 */
	Slime slime;

	/// <summary>
	/// Assigned only in UpdateLabels when the slime is owned. Until then it stays null.
	/// </summary>
	UserSlime userSlime;

	[SerializeField] UILabel nameLabel;
	[SerializeField] UILabel levelLabel;		
	[SerializeField] UILabel levelMaxLabel;
	[SerializeField] UILabel expLabel;		
	[SerializeField] UILabel itemLabel;	
	[SerializeField] UISprite itemFrame;		
		
	[SerializeField] GameObject notMaxRoot;
	[SerializeField] GameObject maxRoot;
	[SerializeField] GameObject powerupButton;
	[SerializeField] GameObject disableButton;
	[SerializeField] GameObject alertNotFang;
	[SerializeField] GameObject alertNotPenny;
	[SerializeField] GameObject alertNotPennyAndFang;
		
	[SerializeField] GameObject openContents;	
		
	[SerializeField] UILabel fangCost;
	[SerializeField] UILabel pennyCost;
			
	[SerializeField] UILabel flaverTextLabel;	
		
	[SerializeField] UISprite flaverTextFrame;
			
	[SerializeField] GameObject slimeRoot;

	private GameObject slimeObject;
	private GameObject confirmPopup;

	string BTN_NAME_ON = "btn_slime_powerup";
	string BTN_NAME_OFF = "btn_slime_powerup_disable";

	/**
	 * Public Method
	 */

	public Slime Slime
	{
		get { return slime; }
	}

	/// <summary>
	/// Must run before UpdateLabels or OnClickPowerup, since both read slime and slimeObject.
	/// </summary>
	public void Init(Slime slime, GameObject slimeGameObject) {
		this.slime = slime;

		// シェーダー付き
		slimeObject = WhCommon.AddChild(slimeRoot, slimeGameObject);
		// 3dの停止
		slimeObject.GetComponent<AnimMonsterEvent>().enabled = false;
		// 大きさを変更
		slimeObject.transform.localScale = new Vector3(300f, 300f, 300f);
		// Moves the copied model and all its children onto the popup's 3D UI layer so the popup
		// camera renders it.
		WhCommon.SetLayerRecursively (slimeObject, LayerMask.NameToLayer("UI_3D_OR_Effect_For_Popup_21"));
		
		UpdateLabels ();
	}


	public void UpdateLabels () {
		// 説明文
		flaverTextLabel.text = slime.FlavorText;
		// スライムユーザーとしているか
		if(UserSlime.IsBought(slime)) {
			// For a slime the user does not own, only the flavor text is updated. The name, level
			// and openContents keep whatever they showed before.
			nameLabel.text = slime.Label;
			
			userSlime = UserSlime.FindBySlime (slime);

			levelLabel.text = userSlime.Level.ToString ();

			levelMaxLabel.text = userSlime.Slime.MaxLevel.ToString ();

			openContents.SetActive(true);
				
			//スライムタイプによって変更
			if (userSlime.Slime.SlimeGroupId == 1) {
				expLabel.text = userSlime.Exp.ToString ();
				itemFrame.spriteName = "elm_gachap";
				itemLabel.text = userSlime.Gachap.ToString ();
			} else if (userSlime.Slime.SlimeGroupId == 2) {
				expLabel.text = userSlime.Exp.ToString ();
				itemFrame.spriteName = "elm_gill";
				itemLabel.text = userSlime.Penny.ToString ();
			} else if (userSlime.Slime.SlimeGroupId == 3) {
				expLabel.text = userSlime.Exp.ToString ();
				itemFrame.spriteName = "elm_ap";
				itemLabel.text = userSlime.Ap.ToString ();
			}

			// Uses an exact comparison with MaxLevel. At max level, the cost area and buttons are
			// hidden as a whole.
			if (userSlime.Level == userSlime.Slime.MaxLevel) {
				maxRoot.SetActive (true);
				notMaxRoot.SetActive (false);
			} else {
				maxRoot.SetActive (false);
				notMaxRoot.SetActive (true);
							
				fangCost.text = userSlime.PointCost.ToString ();
				pennyCost.text = userSlime.PennyCost.ToString ();
							
				bool isNotFang = User.Me.Amount (Item.Types.HomePoint) < userSlime.PointCost;
				bool isNotPenny = User.Me.Amount (Item.Types.Penny) < userSlime.PennyCost;
							
				// At most one alert shows. For example, too few fangs but enough penny shows only
				// alertNotFang; lacking both shows only the combined alert.
				alertNotPennyAndFang.SetActive (isNotFang && isNotPenny == true);
				alertNotFang.SetActive (isNotFang && isNotPenny == false);
				alertNotPenny.SetActive (isNotFang == false && isNotPenny == true);

				// A shortage of either currency swaps in the disabled button.
				if (isNotFang || isNotPenny) {
					powerupButton.SetActive (false);
					disableButton.SetActive (true);
				} else {
					powerupButton.SetActive (true);
					disableButton.SetActive (false);
				}
			}
		}
	}
                
	public void OnClickPowerup() {
		int fangPoint = User.Me.Amount (Item.Types.HomePoint);
		int penny = User.Me.Amount (Item.Types.Penny);

		// Checks both balances again at click time. If either is short, nothing happens at all.
		if ((fangPoint >= userSlime.PointCost) && (penny >= userSlime.PennyCost)) {
			var confirmParam = new ConfirmUseHomePointPopup.Param ();
			confirmParam.title = "スライム強化";

			// ここに表示するスライム名を入れます
			confirmParam.name = userSlime.Slime.Label;
			confirmParam.buttonName = "btn_confirm_slime_powerup";

			List<ConfirmUseHomePointListItemCtrl.Param> listParams = new List<ConfirmUseHomePointListItemCtrl.Param>();
			
			// 各項目は決まった順番で入れてください
			// レベル上昇値
			var levelParam = new ConfirmUseHomePointListItemCtrl.Param();
			levelParam.title = "Lv";
			// Each row is a before/after pair of strings. The level row always shows the current
			// level going to level + 1.
			levelParam.fromNumStr = "" + userSlime.Level;
			levelParam.toNumStr = "" + (userSlime.Level + 1);
			levelParam.toNumColor = ConfirmUseHomePointListItemCtrl.TO_NUM_COLOR.Up;
			listParams.Add(levelParam);

			// 種類によってEXP以外の欄が多少変わります
			// EXP、ガチャポ、PennyUp等の値
			var expParam = new ConfirmUseHomePointListItemCtrl.Param();
			var itemParam = new ConfirmUseHomePointListItemCtrl.Param();
			// Rows for groups other than 1–3 are still added, but with empty title and values.
			if (userSlime.Slime.SlimeGroupId == 1) {
				expParam.title = "獲得EXP";
				expParam.fromNumStr = "" + userSlime.Exp;
				expParam.toNumStr = "" + userSlime.NextExp;

				itemParam.title = "獲得ガチャP";
				itemParam.fromNumStr = "" + userSlime.Gachap;
				itemParam.toNumStr = "" + userSlime.NextGachap;
			} else if (userSlime.Slime.SlimeGroupId == 2) {
				expParam.title = "獲得EXP";
				expParam.fromNumStr = "" + userSlime.Exp;
				expParam.toNumStr = "" + userSlime.NextExp;

				itemParam.title = "獲得ギル";
				itemParam.fromNumStr = "" + userSlime.Penny;
				itemParam.toNumStr = "" + userSlime.NextPenny;
			} else if (userSlime.Slime.SlimeGroupId == 3) {
				expParam.title = "獲得EXP";
				expParam.fromNumStr = "" + userSlime.Exp;
				expParam.toNumStr = "" + userSlime.NextExp;

				itemParam.title = "獲得AP";
				itemParam.fromNumStr = "" + userSlime.Ap;
				itemParam.toNumStr = "" + userSlime.NextAp;
			}
			expParam.toNumColor = ConfirmUseHomePointListItemCtrl.TO_NUM_COLOR.Up;
			listParams.Add(expParam);
			listParams.Add(itemParam);
			
			// ドラゴンの使用数、ペニーの使用数
			var dragonParam = new ConfirmUseHomePointListItemCtrl.Param();
			dragonParam.title = "ドラゴンの牙";
			dragonParam.fromNumStr = "" + fangPoint;
			// The "after" value is the current balance minus the cost. For example, 50 fangs with
			// a cost of 20 shows 50 → 30.
			dragonParam.toNumStr = "" + (fangPoint - userSlime.PointCost);
			dragonParam.toNumColor = ConfirmUseHomePointListItemCtrl.TO_NUM_COLOR.Down;
			listParams.Add(dragonParam);
			var pennyParam = new ConfirmUseHomePointListItemCtrl.Param();
			pennyParam.title = "ギル";
			pennyParam.fromNumStr = "" + penny;
			pennyParam.toNumStr = "" + (penny - userSlime.PennyCost);
			pennyParam.toNumColor = ConfirmUseHomePointListItemCtrl.TO_NUM_COLOR.Down;
			listParams.Add(pennyParam);


			confirmParam.listParams = listParams;
			// Runs when the user confirms. A success closes the confirmation popup, plays the
			// point effect at the level label on the scene's HomeDevilPopup, brings the model back
			// and triggers its power-up animation. No error handler is passed.
			confirmParam.onUseHomePoint = delegate {
				HomeApi.PowerupSlime(slime.Id, data => {
					PopupManager.Instance.DestroyPopup(confirmPopup);
					var popup = FindObjectOfType<HomeDevilPopup>();
					popup.UseHomePointEffect(levelLabel.transform.position);

					ShowSlime();
					slimeObject.GetComponent<Animator>().SetTrigger("devil_powerup");
					return null;
				}, null);
			};
			
			// The 3D model is hidden while the confirmation popup is open. ShowSlime is passed to
			// CreatePopup as its callback, so the model returns from there.
			HideSlime();
			var popupParams = new Hashtable();
			popupParams.Add("Param", confirmParam);
			confirmPopup = PopupManager.Instance.CreatePopup("Prefab/HomeQuest/Popup/ConfirmUseHomePointPopup", popupParams, ShowSlime);
		}
	}

	public void ShowSlime() {
		slimeObject.SetActive(true);
	}

	public void HideSlime() {
		slimeObject.SetActive(false);
	}
	/**
	 *  マイページ内でスライムアナリシスを実装しない場合に使用
	 */
	public void OnClickBuy() {
	}
}
