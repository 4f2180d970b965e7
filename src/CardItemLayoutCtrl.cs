/*
 * Fills one card-detail panel for either a card or a beast, from a user-owned unit or a bare unit.
 * Init stores the display flags, then ShowUserUnitLayout fills the labels and thumbnail, ShowHeart
 * or ShowSkills fills the middle section, SetFooter picks the button row, and SetBGHeight runs
 * last. Each step adds to bgSprite.height and moves the footer down, so the background grows with
 * its content unless fixHeight pins it to FIXED_BG_HEIGHT at the end. InitEmpty draws a blank
 * placeholder instead. The two click handlers forward to the callbacks given to Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardItemLayoutCtrl : MonoBehaviour
{
	public enum FOOTER_TYPE
	{
		None,
		Change,
		ChangRemove,
		Evol
	}
	
	public enum DECK_ICON
	{
		Main,
		Sub,
		None
	}
	
	
	/// <summary>
	/// Height the background is pinned to by SetBGHeight when fixHeight is set, and always by
	/// InitEmpty.
	/// </summary>
	protected const int	FIXED_BG_HEIGHT 	= 404;
	/// <summary>
	/// Heart box height used when the beast has no heart, when fixHeight is set, and in the empty
	/// beast placeholder.
	/// </summary>
	protected const int	FIXED_HEART_HEIGHT 	= 164;

	[SerializeField, HeaderAttribute("【共通基本情報】")]	private	UILabel			nameLabel;
	[SerializeField]										private UILabel			levelLabel;
	[SerializeField]										private UILabel			costLabel;
	[SerializeField]										public 	UILabel			assaultAtkLabel;
	[SerializeField]										public 	UILabel			assaultDfnLabel;
	[SerializeField]										public 	UILabel			magicAtkLabel;
	[SerializeField]										public 	UILabel			magicDfnLabel;
	[SerializeField]										private UISlider		expSlider;
	[SerializeField]										private UILabel			expLabel;
	[SerializeField]										public 	UISprite		statusBgSprite;
	[SerializeField]										public 	UISprite		bgSprite;
	
	[SerializeField, HeaderAttribute("【オーブ情報】")]		private UnityEngine.GameObject		cardEmpty;
	[SerializeField]										private UnityEngine.GameObject		cardThumbRoot;
	[SerializeField]										private UnityEngine.GameObject		skillLayout;
	[SerializeField]										private UIGrid			skillsGrid;
	
	[SerializeField, HeaderAttribute("【ドラゴン情報】")]	private UnityEngine.GameObject		beastEmpty;
	[SerializeField]										private UnityEngine.GameObject		beastThumbRoot;
	[SerializeField]										private UnityEngine.GameObject		heartLayout;
	[SerializeField]										private UILabel			heartNameLabel;
	[SerializeField]										private UILabel			heartLevelLabel;
	[SerializeField]										private UILabel			heartLevelTitle;
	[SerializeField]										private UILabel			heartDescriptionLabel;
	[SerializeField]										private UISprite		heartBGSprite;
	[SerializeField]										private UnityEngine.GameObject		evolBeastLayout;
	[SerializeField]										private UISprite        evolStep2Sprite;
	[SerializeField]										private UISprite        evolStep3Sprite;
	[SerializeField]										private UISlider        evolSlider;
	[SerializeField]										private List<UnityEngine.GameObject> evolDownObjects;
	
	[SerializeField, HeaderAttribute("【フッター】")]		private UnityEngine.GameObject		footerRoot;
	[SerializeField]										private UnityEngine.GameObject		footerChangeLayout;
	[SerializeField]										private UnityEngine.GameObject		footerChangeRemoveLayout;
	[SerializeField]										private UnityEngine.GameObject		footerEvolLayout;
	[SerializeField]										public	UILabel			evolMyPennyLabel;
	[SerializeField]										public	UILabel			evolUsePennyLabel;

	private IUnit			unit;
	/// <summary>
	/// Null for bare units; every branch that chooses user values (level, stats, exp, deck icon)
	/// over base values tests this field.
	/// </summary>
	private IUserUnit		userUnit;
	private	bool			showDetail;
	private	bool			fixHeight;
	private	bool			showParamName;
	private bool			showDeckSprite;	

	/// <summary>
	/// Starts as a no-op, so the click handlers can invoke it without a null check; Init replaces
	/// it only when given a non-null callback.
	/// </summary>
	private System.Action onClickDecide = delegate { };
	private System.Action onClickCancel = delegate { };

	public void Init( IUserUnit userUnit , FOOTER_TYPE footerType ,
	                  System.Action onClickDecide = null , System.Action onClickCancel = null ,
	                  bool fixHeight = false , bool showDetail = true,
					  bool showParamName = false,bool _showDeckSprite = false)
	{
		this.userUnit = userUnit;
		// userUnit is stored before delegating because the helpers called by the other overload
		// test it.
		Init(userUnit.Unit,footerType,onClickDecide,onClickCancel,fixHeight,showDetail,showParamName,_showDeckSprite);
	}

	/// <summary>
	/// Called alone, this overload does not touch userUnit, so a value set by an earlier call stays
	/// in place.
	/// </summary>
	public void Init( IUnit unit , FOOTER_TYPE footerType , 
	                  System.Action onClickDecide = null , System.Action onClickCancel = null , 
	                  bool fixHeight = false , bool showDetail = true,
					  bool showParamName = false,bool _showDeckSprite = false)
	{
		this.unit = unit;
		this.showDetail = showDetail;
		this.fixHeight = fixHeight;
		this.showParamName = showParamName;
		this.showDeckSprite = _showDeckSprite;

		if (onClickDecide != null)	this.onClickDecide = onClickDecide;
		if (onClickCancel != null)	this.onClickCancel = onClickCancel;

		// Moves the panel up by half the background height, as it stands before this call adds
		// anything; with a height of 404 it sits at y = -202 (integer division).
		transform.SetLocalY(bgSprite.height / -2); // ピボット位置の調整

		skillLayout.SetActive(!unit.IsBeast);
		heartLayout.SetActive(unit.IsBeast);

		// Order matters: every step below adds to bgSprite.height, and SetBGHeight must come last
		// so fixHeight can overwrite the whole sum.
		ShowUserUnitLayout();
		if 		(unit.IsBeast)	ShowHeart();
		else 					ShowSkills();
		SetFooter(footerType);
		SetBGHeight();
	}

	/// <summary>
	/// Shows a blank panel: empty skill rows or an empty evolution bar, every child label cleared,
	/// and the fixed background height.
	/// </summary>
	public void InitEmpty( bool isBeast )
	{
		transform.SetLocalY(bgSprite.height / -2); // ピボット位置の調整

		skillLayout.SetActive(!isBeast);
		heartLayout.SetActive(isBeast);
		evolBeastLayout.SetActive(isBeast);
		
		// Same 23-pixel evolution row offset that ShowUserUnitLayout applies to a real beast, also
		// shifting evolDownObjects down.
		var height = 0;
		if (isBeast)
		{
			heartBGSprite.height = FIXED_HEART_HEIGHT;
			height = 23;
			bgSprite.height += height;

			foreach (var o in evolDownObjects)
			{
				o.transform.SetLocalY(o.transform.localPosition.y - height);
			}

			evolSlider.value = 0f;
			evolStep2Sprite.spriteName = "badge_evol_off";
			evolStep3Sprite.spriteName = "badge_evol_off";
		}
		else
		{
			// Five empty rows, the same count that ShowSkills pads up to when fixHeight is set.
			for (var i = 0; i < 5; ++i)
			{
				var prefab = ResourceUtil.LoadPrefab("Prefab/Card/ElmSKillCtrl");
				var obj = NGUITools.AddChild(skillsGrid.gameObject, prefab);
				// The name starts like real skill rows, and 'z' sorts after the digits in their
				// names, so in name order these rows come last.
				obj.name = "02_skill_zzzzz_empty";
				obj.GetComponent<ElmSKillCtrl>().Init((UserCardSkill)null, gameObject.layer);
			}
		}
		
		bgSprite.height = FIXED_BG_HEIGHT;
		statusBgSprite.spriteName = "status_text";

		cardEmpty.SetActive(!isBeast);
		beastEmpty.SetActive(isBeast);
		// Runs after the empty skill rows are added, so their labels are cleared too.
		SetEmptyText(transform);
		
		expSlider.value = 0;
	}

	/// <summary>
	/// Depth-first walk that blanks every UILabel below the given transform; the transform's own
	/// label is not visited.
	/// </summary>
	private void SetEmptyText( Transform transform )
	{
		foreach (Transform tr in transform)
		{
			var label = tr.gameObject.GetComponent<UILabel>();
			if( label != null ) label.text = string.Empty;
			SetEmptyText(tr);
		}
	}

	public void OnClickDecide()
	{
		onClickDecide.Invoke();
	}

	public void OnClickCancel()
	{
		onClickCancel.Invoke();
	}

	/// <summary>
	/// Opens the popup with userUnit, or with the bare IUnit the panel was built from.
	/// </summary>
	public void OnClickShowDetail()
	{
		if( showDetail ) {
			if( userUnit != null ) PopupManager.Instance.CreateCardDetailPopup(userUnit, 0);
			else PopupManager.Instance.CreateCardDetailPopup(unit, 0);
		}
	}

	/// <summary>
	/// Fills name, cost, level, stats, exp and the evolution row, then picks the deck icon and
	/// spawns a fresh thumbnail under the card or beast root.
	/// </summary>
	private void ShowUserUnitLayout()
	{
		nameLabel.text = unit.Label;
		costLabel.text = unit.Cost.ToString();

		if (userUnit != null)
		{
			// Pads each number to width 3; level 5 of 60 shows as "  5/ 60".
			levelLabel.text = string.Format( "{0,3}" , userUnit.Level ) + "/" + string.Format( "{0,3}" , userUnit.MaxLevel );
			assaultAtkLabel.text = userUnit.AssaultAtk.ToString();
			assaultDfnLabel.text = userUnit.AssaultDfn.ToString();
			magicAtkLabel.text = userUnit.MagicAtk.ToString();
			magicDfnLabel.text = userUnit.MagicDfn.ToString();
			expSlider.value = userUnit.ExpSliderValue;
			// Truncates rather than rounds: a slider value of 0.456 shows "45%".
			expLabel.text = (int)(userUnit.ExpSliderValue*100) + "%";
		}
		else
		{
			// Bare units show level 1 against PreMaxLevel, with base-evolution stats and empty
			// exp.
			levelLabel.text = string.Format( "{0,3}" , 1 ) + "/" + string.Format( "{0,3}" , unit.PreMaxLevel );
			assaultAtkLabel.text = unit.BaseEvolAssaultAtk.ToString();
			assaultDfnLabel.text = unit.BaseEvolAssaultDfn.ToString();
			magicAtkLabel.text = unit.BaseEvolMagicAtk.ToString();
			magicDfnLabel.text = unit.BaseEvolMagicDfn.ToString();
			expSlider.value = 0;
			expLabel.text = "0%";
		}

		evolBeastLayout.SetActive(unit.IsBeast);
		if (unit.IsBeast)
		{
			// A unit flagged as beast must be a Beast, or this cast throws.
			var beast = (Beast)unit;
			Debug.Log("evol step" + beast.EvolStep);
			evolStep2Sprite.spriteName = beast.EvolStep < 2 ? "badge_evol_off" : "badge_evol";
			evolStep3Sprite.spriteName = beast.EvolStep < 3 ? "badge_evol_off" : "badge_evol";
			// A beast at its last evolution step always shows a full bar, even without a user
			// beast.
			if (unit.MaxEvolStep == unit.EvolStep)
			{
				evolSlider.value = 1f;
			}
			else if (userUnit != null)
			{
				var userBeast = (UserBeast)userUnit;
				// Progress between step thresholds, with the cast to float so the division isn't
				// integer; previous 100, next 300 and current 250 give 150 / 200 = 0.75.
				evolSlider.value = (float)(userBeast.EvolStepExp - userBeast.PrevEvolStepExp) / (userBeast.NextEvolStepExp-userBeast.PrevEvolStepExp);
			}
			else
			{
				evolSlider.value = 0;
			}
			
			// Makes room for the evolution row: the background grows by 23 and the objects below
			// it move down by the same amount.
			var height = 23;
			bgSprite.height += height;
			
			foreach (var o in evolDownObjects)
			{
				o.transform.SetLocalY(o.transform.localPosition.y - height);
			}
		}


		if ( showParamName )
		{
			statusBgSprite.spriteName = "status_text";
		}

		List<IUserUnit> notInDeckUnits 					= User.Me.UserUnitsNotInDeck();
		List<UserCard> 	mainDeckCards 					= User.Me.UserCardsInMainDeck();
		List<UserBeast> mainDeckBeasts 					= User.Me.UserBeastsInMainDeck();
		// Bare units always get None. For user units, && binds tighter than ||, so Main means a
		// beast found in the main-deck beasts or a card found in the main-deck cards; any other
		// deck membership gives Sub.
		DECK_ICON deckIcon = DECK_ICON.None;
		if (userUnit != null)
		{
			if (notInDeckUnits.Contains(userUnit))
			{
				deckIcon = DECK_ICON.None;
			}
			else if (userUnit.IsBeast && mainDeckBeasts.Contains((UserBeast)userUnit) || !userUnit.IsBeast && mainDeckCards.Contains((UserCard)userUnit))
			{
				deckIcon = DECK_ICON.Main;
			}
			else
			{
				deckIcon = DECK_ICON.Sub;
			}
		}
		
		
		// Hides the empty placeholders that InitEmpty may have shown.
		cardEmpty.SetActive(false);
		beastEmpty.SetActive(false);
		if (unit.IsBeast)
		{
			var beastThumb = NGUITools.AddChild(beastThumbRoot, ResourceUtil.LoadPrefab("Prefab/Card/ThumbBeastCtrl"));
			if (showDeckSprite)
			{
				// The enum is converted by numeric value, so Main, Sub and None must keep the same
				// order in the thumbnail's own DECK_ICON.
				beastThumb.GetComponent<ThumbBeastCtrl>().Init((Beast)unit, (ThumbBeastCtrl.DECK_ICON)deckIcon);
			}
			else
			{
				beastThumb.GetComponent<ThumbBeastCtrl>().Init((Beast)unit, ThumbBeastCtrl.DECK_ICON.None);
			}
		}
		else
		{
			var cardThumb = NGUITools.AddChild(cardThumbRoot, ResourceUtil.LoadPrefab("Prefab/Card/ThumbCardCtrl"));
			if (showDeckSprite)
			{
				cardThumb.GetComponent<ThumbCardCtrl>().Init((Card)unit, ThumbCardCtrl.DISPLAY_TYPE.CardKind, (ThumbCardCtrl.DECK_ICON)deckIcon);
			}
			else
			{
				cardThumb.GetComponent<ThumbCardCtrl>().Init((Card)unit , ThumbCardCtrl.DISPLAY_TYPE.CardKind , ThumbCardCtrl.DECK_ICON.None);
			}

		}
		
	}

	/// <summary>
	/// Shows only the first heart of the beast and grows the background and footer offset by the
	/// heart box.
	/// </summary>
	private void ShowHeart()
	{
		// Null stays null here for bare units, and the bare Beast is then used.
		var userBeast = (UserBeast)userUnit;
		var beast = userBeast == null ? (Beast)unit : userBeast.Beast;
		var beastHearts = beast == null ? null : beast.BeastHearts;
		// With no heart, the box is pinned and the method returns before changing the background
		// or footer position.
		if (beastHearts == null || beastHearts.Count == 0)
		{
			heartNameLabel.text = "なし";
			heartDescriptionLabel.text = string.Empty;
			heartLevelLabel.gameObject.SetActive(false);
			heartLevelTitle.gameObject.SetActive(false);
			heartBGSprite.height = FIXED_HEART_HEIGHT;
			return;
		}

		var beastHeart = beastHearts.First();
		heartNameLabel.text = beastHeart.Heart.Label;
		heartDescriptionLabel.text = beastHeart.Heart.Text;

		// Extra height the description text needs beyond the box's default, added to the heart
		// box.
		var heartAddHeight = WhCommon.CalcAddTextHeight(heartDescriptionLabel, beastHeart.Heart.Text, 2);
		heartBGSprite.height += heartAddHeight;
		// The background grows by the whole heart box plus 4, and the footer moves down by the
		// same amount; a 194-pixel box adds 198 to each.
		bgSprite.height += heartBGSprite.height + 4;
		footerRoot.transform.SetLocalY(footerRoot.transform.localPosition.y - heartBGSprite.height - 4);
		heartLevelLabel.gameObject.SetActive(true);
		heartLevelTitle.gameObject.SetActive(true);
		// Bare units show heart level 1.
		heartLevelLabel.text = string.Format("{0}", userUnit == null ? 1 : userBeast.UserBeastHeart.Level);

		// Pinning happens after the growth above, so the background still reflects the full text
		// height until SetBGHeight runs.
		if (fixHeight) heartBGSprite.height = FIXED_HEART_HEIGHT;
	}

	/// <summary>
	/// Spawns one row per skill, passing the numeric skill kind as the sort key, optionally pads to
	/// five rows, then grows the background and moves the footer by the real rows' height.
	/// </summary>
	private void ShowSkills()
	{
		var deckSkillCnt = 0;
		var prefab = ResourceUtil.LoadPrefab("Prefab/Card/ElmSKillCtrl");
		if (userUnit != null)
		{
			// User units are cast to UserCard here, since ShowSkills runs only for non-beasts.
			foreach (UserCardSkill userCardSkill in ((UserCard)userUnit).UserCardSkills.SortBy(a => (int)a.Skill.KindEnum))
			{
				var skillKind = (int) userCardSkill.Skill.KindEnum;
				var obj = NGUITools.AddChild(skillsGrid.gameObject, prefab);
				// Kind 3 and id 1234 give "02_skill_03_001234".
				obj.name = "02_skill" + string.Format("_{0:00}", skillKind) + string.Format("_{0:000000}", userCardSkill.Skill.Id);
				obj.GetComponent<ElmSKillCtrl>().Init(userCardSkill, gameObject.layer);
				deckSkillCnt++;
			}
		}
		else
		{
			foreach (CardSkill cardSkill in ((Card)unit).SkillsInCurrentEvol().SortBy(a => (int)a.Skill.KindEnum))
			{
				var skillKind = (int) cardSkill.Skill.KindEnum;
				var obj = NGUITools.AddChild(skillsGrid.gameObject, prefab);
				obj.name = "02_skill" + string.Format("_{0:00}", skillKind) + string.Format("_{0:000000}", cardSkill.Skill.Id);
				obj.GetComponent<ElmSKillCtrl>().Init(cardSkill, gameObject.layer);
				deckSkillCnt++;
			}
		}

		// Padding rows are not counted in deckSkillCnt, so they add no background height;
		// SetBGHeight pins the height anyway when fixHeight is set.
		if (fixHeight)
		{
			for (var i = deckSkillCnt; i < 5; ++i)
			{
				var obj = NGUITools.AddChild(skillsGrid.gameObject, prefab);
				obj.name = "02_skill_zzzzz_empty";
				obj.GetComponent<ElmSKillCtrl>().Init((UserCardSkill)null, gameObject.layer);
			}
		}

		// 一度リポジションして、Gridの高さ等が確定するようにする
		skillsGrid.Reposition();

		// 行数に応じて、背景の広さ調整
		var layoutHeight = (int)Math.Max(0, skillsGrid.cellHeight * deckSkillCnt);
		// Three skills with a cell height of 40 add 120 to the background and move the footer down
		// by 120.
		bgSprite.height += layoutHeight;
		footerRoot.transform.SetLocalY(footerRoot.transform.localPosition.y - layoutHeight);

	}

	/// <summary>
	/// Activates at most one footer layout and grows the background by 52 for either change layout
	/// or 72 for the evolution layout; None adds nothing.
	/// </summary>
	private void SetFooter( FOOTER_TYPE footerType )
	{
		footerChangeLayout.SetActive(footerType == FOOTER_TYPE.Change);
		footerChangeRemoveLayout.SetActive(footerType == FOOTER_TYPE.ChangRemove);
		footerEvolLayout.SetActive(footerType == FOOTER_TYPE.Evol);

		if (footerType == FOOTER_TYPE.Change || footerType == FOOTER_TYPE.ChangRemove)
		{
			bgSprite.height += 52;
		}
		else if (footerType == FOOTER_TYPE.Evol)
		{
			bgSprite.height += 72;
		}
	}

	/// <summary>
	/// Runs after every height addition, so fixHeight overrides all of them.
	/// </summary>
	private void SetBGHeight()
	{
		if( fixHeight ) bgSprite.height = FIXED_BG_HEIGHT;
	}
}
