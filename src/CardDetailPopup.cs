/*
 * Detail popup for a single unit. It shows the background, a large card or beast image, the flavor
 * text, a card item layout and a grid of heart or skill rows. Init takes either a user-owned unit
 * under "userUnit" or a master unit under "unit". With a user unit, the power-up button is shown
 * and the user's learned skills filter the list. The zoom handlers scale and move imageRoot
 * relative to the y captured in Awake, and closing frees the image loaded for the same ping type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UniLinq;

public class CardDetailPopup : BasePopup {
	private const float TIME = 0.5f;
	private const float SCALE = 1.25f;
	/// <summary>
	/// Downward y offsets added to the default y when zoomed in; cards move further than beasts.
	/// </summary>
	private const float CARD_POSITION = -85f;
	private const float BEAST_POSITION = -55f;

	private enum DATA_TYPE {
		UserCard = 0,
		Card,
	}

	const float BEAST_EXLARGE_SCALE = 1.3f;
	const float BEAST_LARGE_SCALE = 1.15f;
	const float BEAST_NORMAL_SCALE = 1.0f;

	/// <summary>
	/// Static, so every instance shares them. ShowCard and OnClickClose must use the same value so
	/// the texture cleared is the one that was loaded.
	/// </summary>
	private static CARD_PING_TYPE cardPingType = CARD_PING_TYPE.Stand;
	private static BEAST_PING_TYPE beastPingType = BEAST_PING_TYPE.Stand;

	[SerializeField] private UIGrid grid;
	[SerializeField] private GameObject zoomOutLayout;
	[SerializeField] private GameObject zoomInLayout;
	[SerializeField] private GameObject flavorTextLayout;
	[SerializeField] private UILabel cardTextLabel;
	[SerializeField] private GameObject imageRoot;
	[SerializeField] private UITexture cardImageTexture;
	[SerializeField] private UITexture beastImageTexture;
	[SerializeField] private GameObject cardRoot;
	[SerializeField] private GalleryView galleryView;
	[SerializeField] private Collider galleryViewCollider;
	[SerializeField] private GameObject listItemHeartCtrlPrefab;
	[SerializeField] private GameObject orbPowerupButton;
	[SerializeField] private GameObject dragonPowerupButton;

	[SerializeField,Header("背景")] private UITexture bgTexture;

	private IUserUnit userUnit;
	private IUnit unit;

	/// <summary>
	/// Captured once in Awake so that zooming out can return the image to its layout position.
	/// </summary>
	private float imageDefaultY;

	private void Awake() {
		imageDefaultY = imageRoot.transform.localPosition.y;
	}

	public override void Init(Hashtable param = null) {
		if (param != null) {
			// When both keys are present, userUnit takes priority, and unit is then taken from it.
			if (param.Contains("userUnit")) {
				userUnit = (IUserUnit)param["userUnit"];
				unit = userUnit.Unit;
			}
			else if (param.Contains("unit"))
            {
                unit = (IUnit)param["unit"];
			}

			// Runs only when param is given, so a null param leaves the popup unfilled.
			ShowCard();
		}
	}

	private void ShowCard() {
		if (unit == null) {
			return;
		}
			

		// The background load runs on the download manager, but the unit image loads below run on
		// this popup. Those stop if the popup is destroyed or deactivated before they finish.
		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(BG_KIND.Unit_Detail,this.bgTexture));

		if (unit.IsBeast) {
			StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(unit, beastPingType, beastImageTexture));
			float scale = 0f; 
			// Maps the stand size to a uniform x/y scale; for example, Large gives 1.15.
			switch(unit.StandViewScale){
			case Unit.UnitStandViewScale.ExLarge:
				scale = BEAST_EXLARGE_SCALE;
				break;
			case Unit.UnitStandViewScale.Large:
				scale = BEAST_LARGE_SCALE;
				break;
			case Unit.UnitStandViewScale.Normal:
				scale = BEAST_NORMAL_SCALE;
				break;
			}
			beastImageTexture.transform.SetLocalScaleX (scale);
			beastImageTexture.transform.SetLocalScaleY (scale);

			// Power-up buttons appear only for a user-owned unit, because OnClickPowerup sends
			// userUnit to the power-up page.
			dragonPowerupButton.gameObject.SetActive(!(userUnit==null));
		} else {
			StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(unit, cardPingType, cardImageTexture));
			orbPowerupButton.gameObject.SetActive(!(userUnit==null));

		}

		// Falls back to a long dash when the unit has no flavor text.
		this.cardTextLabel.text = (unit.FlavorText ?? "ー");

		var newObj = NGUITools.AddChild(this.cardRoot, ResourceUtil.LoadPrefab("Prefab/Card/CardItemLayoutCtrl"));
		// The new layout takes cardRoot's layer so that the same cameras render it.
		WhCommon.SetLayerRecursively(newObj, this.cardRoot.layer);
		var ctrl = newObj.GetComponent< CardItemLayoutCtrl >();
		// Prefers the user unit so the owner's data is passed; otherwise the master unit is used.
		if (userUnit != null) {
			ctrl.Init (userUnit, CardItemLayoutCtrl.FOOTER_TYPE.None, null,null,true);	
		} else {
			ctrl.Init (unit, CardItemLayoutCtrl.FOOTER_TYPE.None, null,null,true);	
		}

		if (unit.IsBeast) {
			var go = NGUITools.AddChild(grid.gameObject, this.listItemHeartCtrlPrefab );
			// Rows share the 10_ prefix. Skill rows also get a zero-padded four-digit index, for
			// example 10_skill_0003, so their name order matches the order in which they were
			// added.
			go.name = "10_heart";
			var heartItem = go.GetComponent<ListItemHeartCtrl>();

			if (userUnit == null) {
				// Without a user unit, the beast's first heart entry is shown.
				heartItem.Init (((Beast)unit).BeastHearts[0], ListItemHeartCtrl.BUTTON_TYPE.UserBeastDetail);
			} else {
				heartItem.Init (((UserBeast)userUnit).UserBeastHeart, ListItemHeartCtrl.BUTTON_TYPE.UserBeastDetail);
			}
		} else {
			int skillIndex = 0;

			if (userUnit == null) {
				// Master card: inherit skills are hidden, and the rest are ordered by skill kind
				// and then by skill id.
				var cardSkills = ((Card)unit).SkillsInCurrentEvol ().Where (x => !x.Skill.IsInherit).OrderBy (x => (int)x.Skill.KindEnum).ThenBy (x => x.SkillId);

				foreach (var cardSkill in cardSkills) {
					var newSkillObj = NGUITools.AddChild (grid.gameObject, ResourceUtil.LoadPrefab ("Prefab/SelectSkill/ListItemSkillCtrl"));
					newSkillObj.name = "10_skill" + string.Format ("_{0:0000}", skillIndex++);
					var skillCtrl = newSkillObj.GetComponent<ListItemSkillCtrl> ();
					skillCtrl.Init (cardSkill.Skill, null, ListItemSkillCtrl.BUTTON_TYPE.UserCardDetail);
				}
			} else {
				// ユーザーカードのレベルスキルをリストに挿入(レベカンの種)
				var userCardSkills = 
					((UserCard)userUnit).UserCardSkills
						.Where (x => !x.Skill.IsInherit || x.IsLeanedInherits ())
						.Where (x => !x.IsSecret() || x.IsLearnedSecret() ) // 種スキル
						.OrderBy (x => (int)x.Skill.KindEnum)
						.ThenBy (x => x.SkillId);

				// User card: inherit skills are listed only once learned, and secret skills only
				// once learned. Each row is initialised with a one-item list that holds its
				// UserCardSkill.
				List<UserCardSkill> skillList = new List<UserCardSkill> ();
				foreach (var userCardSkill in userCardSkills) {
					skillList.Clear ();
					skillList.Add(userCardSkill);


					var newSkillObj = NGUITools.AddChild (grid.gameObject, ResourceUtil.LoadPrefab ("Prefab/SelectSkill/ListItemSkillCtrl"));
					newSkillObj.name = "10_skill" + string.Format ("_{0:0000}", skillIndex++);
					var skillCtrl = newSkillObj.GetComponent<ListItemSkillCtrl> ();
					skillCtrl.Init (userCardSkill.Skill, skillList, ListItemSkillCtrl.BUTTON_TYPE.UserCardDetail);
				}

			}

		}


		// Gallery setup and grid repositioning run after every row is added, so the layout covers
		// all children.
		galleryView.Init (true, false);		
		galleryView.SetUpdateActiveEnabled (true);

		grid.Reposition ();
	}

	/// <summary>
	/// Frees the full-size image loaded in ShowCard, using the same static ping type.
	/// </summary>
	public override void OnClickClose() {
		base.OnClickClose();
		if (unit.IsBeast) {
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.ClearTextureMemory(unit, beastPingType);
		} else {
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.ClearTextureMemory(unit, cardPingType);
		}
	}

	#region OnClick Callbacks
	public void OnClickPowerup() {
		// Calls the base close directly, so the texture clearing in this class's OnClickClose does
		// not run on this path.
		base.OnClickClose ();	// 詳細画面を閉じる
		var param = new Hashtable ();

		var source = new List<IUserUnit>();
		source.Add(userUnit);
		// The power-up page receives the unit as a one-item selection list.
		param["selectUserCards"] = source;

		if (unit.IsBeast) {
			param ["tabState"] = PowerupPage.POWERUP_CARD_TAB_STATE.BeastPowerup;	// タブ画面開いた時、どのタブをアクティブにするか
			param["selectType"] = CardBaseTabCtrl.SELECT_TYPE.BeastPowerup;				// 素材をどのパーツに表示するか
		} else {
			param["tabState"] = PowerupPage.POWERUP_CARD_TAB_STATE.Powerup;	// タブ画面開いた時、どのタブをアクティブにするか
			param["selectType"] = CardBaseTabCtrl.SELECT_TYPE.Powerup;				// 素材をどのパーツに表示するか
		}
		// Moves to the home scene's power-up page with a forced page refresh, passing the tab and
		// material placement chosen above.
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/PowerupPage", param,PageManager.REFRESH_TYPE.ForcePage, true, true);
	}	

	public void OnClickZoomIn() {
		zoomInLayout.SetActive(true);
		zoomOutLayout.SetActive(false);
		// While zoomed in, the gallery collider is off, so the gallery stops receiving input.
		this.galleryViewCollider.enabled = false;

		iTween.ScaleTo(imageRoot, new Vector3(SCALE, SCALE, SCALE), TIME);
		// Example: with a default y of 10, a card moves to local y -75 and a beast to -45, while
		// both scale to 1.25 over 0.5 seconds.
		iTween.MoveTo(imageRoot, iTween.Hash("y", (this.imageDefaultY + ((!unit.IsBeast) ? CARD_POSITION : BEAST_POSITION)), "islocal", true, "time", TIME));
	}

	public void OnClickZoomOut() {
		zoomInLayout.SetActive(false);
		zoomOutLayout.SetActive(true);
		galleryViewCollider.enabled = true;

		iTween.ScaleTo(imageRoot, new Vector3(1f, 1f, 1f), TIME);
		// Restores scale 1 and the y captured in Awake, over the same duration.
		iTween.MoveTo(imageRoot, iTween.Hash("y", this.imageDefaultY, "islocal", true, "time", TIME));
	}
	#endregion
}
