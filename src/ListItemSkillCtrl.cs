/*
 * Builds one skill entry box that several screens share. The BUTTON_TYPE passed to Init decides
 * which button groups, holder card list and level labels appear. Init fills in labels and icons,
 * then grows bgSprite step by step: +74 when the button bar is visible, +16 for the inherit
 * section, plus the extra text height and the card list height. UserCardDetail then overrides
 * these with fixed heights, and table.Reposition lays out the children. The additions build on the
 * prefab's starting sizes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スキル画面ボックス
/// </summary>
public class ListItemSkillCtrl : MonoBehaviour
{
	/// <summary>
	/// Used only for UserCardDetail, replacing whatever height the additive steps produced.
	/// </summary>
	private const int FIXED_BG_HEIGHT = 404;
	private const int FIXED_TEXT_BG_HEIGHT = 198;

	public enum BUTTON_TYPE
	{
		None,						// なし
		Deck,						// デッキから
		Select,						// 全スキルから(素材選択時)
		SelectFromSkill,			// 全スキルから(隠しスキル機能で想定)
		SelectInheritSkill,			// 全スキルから(継承スキル選択時)
		SkillDictionary,			// スキルメニューから
		UserCardDetail,				// カード詳細画面から
	}

	[SerializeField]
	GameObject root;

	[SerializeField]
	UITable table;

	[SerializeField]
	UISprite iconSprite;
	[SerializeField]
	UITexture iconTexture;

	[SerializeField]
	GameObject assaultIcon;
	[SerializeField]
	GameObject magicIcon;
	[SerializeField]
	GameObject healIcon;
	[SerializeField]
	GameObject backupIcon;
	[SerializeField]
	GameObject shootIcon;
	[SerializeField]
	GameObject yellIcon;
	[SerializeField]
	GameObject reactiveIcon;

	[SerializeField]
	GameObject tagRoot;

	[Header("SingleSkill")]
	[SerializeField]
	UILabel singleLvLabel;
	[SerializeField]
	UILabel singleLvTitleLabel;

	[Space(10)]
	[SerializeField]
	UILabel nameLabel;
	[SerializeField]
	UILabel skillCostLabel;
	[SerializeField]
	UILabel apLabel;
	[SerializeField]
	UILabel availableNumLabel;
	[SerializeField]
	UILabel sumAvailableNumLabel;
	[SerializeField]
	UILabel skillTextLabel;
	[SerializeField]
	UIWidget skillTextWidget;
	[SerializeField]
	GameObject cardListLayout;
	[SerializeField]
	UILabel skillHoldersLabel;
	[SerializeField]
	UILabel skillLvLabel;
	[SerializeField]
	UILabel skillLvTitleLabel;

	[SerializeField]
	UISprite skillTextBgSprite;
	[SerializeField]
	UISprite cardBgSprite;
	[SerializeField]
	UISprite bgSprite;		// 初期値 404

	[SerializeField]
	GameObject buttonLayout;

	[SerializeField]
	GameObject deckButtons;
	[SerializeField]
	GameObject selectButtons;
	[SerializeField]
	GameObject selectFromSkillButtons;
	[SerializeField]
	GameObject selectInheritSkillLayout;

	[SerializeField]
	UILabel inheritItemNameLabel;
	[SerializeField]
	UILabel inheritPennyLabel;
	[SerializeField]
	UILabel inheritItemAmountLabel;
	[SerializeField]
	UITexture inheritItemTexture;

	public Skill Skill { get; protected set; }

	List<UserCardSkill> userCardSkills;

	BUTTON_TYPE buttonType = BUTTON_TYPE.Deck;

	Action<Skill> onClickDecide;

	public void Init(
		Skill skill,
		List<UserCardSkill> userCardSkills,
		BUTTON_TYPE buttonType,
		Action<Skill> onClickDecide = null,
		UIAtlas atlas = null,
		UserCard inheritUserCard = null,
		Hashtable param = null
		)
	{
		// An explicit hide_bottom entry wins. Otherwise only None hides the bottom, and any other
		// type keeps _hideBottom's current value, which is false initially.
		if (param != null && param["hide_bottom"] != null)
			_hideBottom = (bool)param["hide_bottom"];
		else
		{
			//反応スキルはボタン類なし
			if (buttonType == BUTTON_TYPE.None)
				_hideBottom = true;
		}

		root.SetActive (true);

		this.Skill = skill;
		this.userCardSkills = userCardSkills;
		this.buttonType = buttonType;
		this.onClickDecide = onClickDecide;

		// NOTE: 画像処理
		// ゲージ画面では Atlas を使用する
		// ゲージ画面以外では Texture を使用する
		if (atlas == null) {
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(
				WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(Skill, ICON_PING_TYPE.Small, iconTexture));
			iconSprite.enabled = false;
		} else {
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(skill, ICON_PING_TYPE.Small, iconSprite, atlas);
			iconTexture.enabled = false;
		}

		// スキルカテゴリアイコン表示
		assaultIcon.SetActive(skill.IsAssault);
		magicIcon.SetActive(skill.IsMagic);
		healIcon.SetActive(skill.IsHeal);
		backupIcon.SetActive(skill.IsBackup);
		shootIcon.SetActive(skill.IsShoot);
		yellIcon.SetActive(skill.IsYell);
		reactiveIcon.SetActive(skill.IsDisplayReactive());

		deckButtons.SetActive(!_hideBottom && buttonType == BUTTON_TYPE.Deck);
		selectButtons.SetActive(!_hideBottom && buttonType == BUTTON_TYPE.Select);
		selectFromSkillButtons.SetActive(!_hideBottom && buttonType == BUTTON_TYPE.SelectFromSkill);
		// When the bottom is not hidden, this bar shows for every type except SkillDictionary. Its
		// visibility decides the 74-unit height increase below.
		buttonLayout.SetActive(!_hideBottom && buttonType != BUTTON_TYPE.SkillDictionary);
		selectInheritSkillLayout.SetActive(!_hideBottom && buttonType == BUTTON_TYPE.SelectInheritSkill);

		// 縦幅調整
		bgSprite.height += buttonLayout.activeSelf ? 74 : 0;

		if (buttonType == BUTTON_TYPE.SelectInheritSkill) {
			InitInherit(inheritUserCard);
		}

		nameLabel.text = skill.Label;
		skillCostLabel.text = skill.Cost.ToString();
		apLabel.text = skill.Ap != 0 ? skill.Ap.ToString() : "-";
		availableNumLabel.text = skill.AvailableNum != 0 ? skill.AvailableNum.ToString() : "-";

		// Tags are split on ':', and each is placed right of the previous one with a 4-unit gap.
		// For example, widths 60 and 80 put the tags at x=0 and x=64.
		if (skill.Tag != null) {
			var pos = 0;
			var tags = skill.Tag.Split (':');
			foreach (var t in tags) {
				var go = NGUITools.AddChild (tagRoot, ResourceUtil.LoadPrefab ("Prefab/SelectSkill/ListItemSkillTagCtrl"));
				go.transform.SetLocalX (pos);
				var c = go.GetComponent<ListItemSkillTagCtrl> ();
				c.Init (t);
				pos += c.GetWidth () + 4;
			}
		}

		// Shows per-card uses times holder count, capped at MaxAvailableNum. For example, 3 uses
		// with 4 holders and a max of 10 shows 10. A max of 0 shows "-".
		if (buttonType == BUTTON_TYPE.Deck || buttonType == BUTTON_TYPE.Select || buttonType == BUTTON_TYPE.SelectFromSkill)
			sumAvailableNumLabel.text = skill.MaxAvailableNum != 0 ? Math.Min(skill.MaxAvailableNum, skill.AvailableNum * userCardSkills.Count).ToString() : "-";
		else
			sumAvailableNumLabel.text = "-";

		// スキルテキスト
		InitSkillText();

		// スキルを持つキャラ名前 
		if (buttonType == BUTTON_TYPE.Deck || buttonType == BUTTON_TYPE.Select || buttonType == BUTTON_TYPE.SelectFromSkill)
			InitCardList();

		// The {0,2} format right-aligns the level in two characters, matching the literal " 1"
		// used when there are no holders.
		if (userCardSkills == null || userCardSkills.Count == 0) {
			singleLvLabel.text = " 1";
		} else {
			singleLvLabel.text = string.Format("{0,2}", userCardSkills[0].Level);
		}

		bool isSkillDic = buttonType == BUTTON_TYPE.SkillDictionary;
		singleLvLabel.gameObject.SetActive( !isSkillDic );
		singleLvTitleLabel.gameObject.SetActive( !isSkillDic );

		cardBgSprite.gameObject.SetActive( buttonType == BUTTON_TYPE.UserCardDetail );
		cardListLayout.SetActive( buttonType == BUTTON_TYPE.Deck || buttonType == BUTTON_TYPE.Select || buttonType == BUTTON_TYPE.SelectFromSkill );

		// This runs after every additive height change, so this screen always gets the same box
		// size.
		if(buttonType == BUTTON_TYPE.UserCardDetail) {
			bgSprite.height = FIXED_BG_HEIGHT;
			skillTextBgSprite.height = FIXED_TEXT_BG_HEIGHT;
		}

		table.Reposition ();
	}

	// スキルテキスト
	void InitSkillText()
	{
		// The box grows by the extra height the text needs. The card area and button bar move down
		// by the same amount so they stay below the text.
		var addHeight = WhCommon.CalcAddTextHeight(skillTextLabel, Skill.Text, 2);
		skillTextLabel.text = Skill.Text;

		skillTextBgSprite.height += addHeight;
		bgSprite.height += addHeight;

		cardBgSprite.transform.SetLocalY (cardBgSprite.transform.localPosition.y - addHeight);
		buttonLayout.transform.SetLocalY (buttonLayout.transform.localPosition.y - addHeight);
	}

	// スキルを使えるカードリスト
	void InitCardList()
	{
		var addHeight = 0;
		// Init only calls this for Deck, Select and SelectFromSkill, so from Init this branch is
		// not reached.
		if (buttonType == BUTTON_TYPE.SkillDictionary) {
			// スキルメニューのみツールチップ的な表示なので猫カードリストはない
			cardBgSprite.gameObject.SetActive(false);
		} else {
			var cardNames = string.Empty;
			var cardSkillLevels = string.Empty;
			var cardSkillLevelTitles = string.Empty;
			foreach (var userCardSkill in userCardSkills) {
				// Holders without card data are logged and skipped, so names, levels and titles
				// stay aligned line for line.
				if (userCardSkill.UserCard == null || userCardSkill.UserCard.Card == null) {
					Debug.LogError (string.Format ("存在しないカード情報. user_card_id=[{0}]", userCardSkill.UserCardId));
					continue;
				}
				cardNames = cardNames + userCardSkill.UserCard.Card.Label + "\n";
				cardSkillLevels = cardSkillLevels + userCardSkill.Level.ToString () + "\n";
				cardSkillLevelTitles = cardSkillLevelTitles + "スキルLv.\n";
			}
			skillHoldersLabel.text = cardNames;
			skillLvLabel.text = cardSkillLevels;
			skillLvTitleLabel.text = cardSkillLevelTitles;

			addHeight = WhCommon.CalcAddTextHeight(skillHoldersLabel, cardNames, 2);
			cardBgSprite.height += addHeight;
		}

		// Adds the whole card area height, not just its growth, because the card list sits inside
		// the box.
		bgSprite.height += cardBgSprite.height;

		buttonLayout.transform.SetLocalY (buttonLayout.transform.localPosition.y - addHeight);
	}

	// 継承時の捧げが捧げるユニットのデータを行う
	void InitInherit(UserCard inheritUserCard)
	{
		inheritPennyLabel.text = inheritUserCard.InheritPenny.ToString ();

		UserItem useItem = UserItem.FindInheritItem ();

		// Shows the inherit item count before and after use (for example 5 → 4), with the new
		// value wrapped in NGUI color markup.
		inheritItemAmountLabel.text = useItem.Amount + " → [ffabab]" + (useItem.Amount - 1) + "[-]";
		inheritItemNameLabel.text = useItem.Item.Label;
		bgSprite.height += 16;//増えた分
	}

	public void OnClickDecide()
	{
		if (onClickDecide != null)
			onClickDecide (this.Skill);
	}

	bool _hideBottom = false;
}
