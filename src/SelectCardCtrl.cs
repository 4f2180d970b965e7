/*
 * Shows a select slot for picking a card or a beast: Init sets the instruction text for the select
 * type, shows either the current unit or a not-selected layout, and chooses which select button
 * appears. OnClickSelect invokes the callback that Init stored, so Init must run first.
 */
using UnityEngine;

public class SelectCardCtrl : BaseCardItemCtrl
{
	[SerializeField]
	private GameObject notSelectLayout;
	[SerializeField]
	private UILabel infoLabel;
	[SerializeField]
	private GameObject cardSelectButton;
	[SerializeField]
	private GameObject beastSelectButton;
	private System.Action onSelect;
	private bool showDeckSprite;

	public void Init(
		System.Action onSelect,
		bool showParamName,
		CardBaseTabCtrl.SELECT_TYPE selectType,
		IUserUnit userUnit = null)
	{
		this.onSelect = onSelect;
		this.showDeckSprite = false;

		// With no unit, only the not-selected layout is shown and UpdateUnit is skipped.
		notSelectLayout.SetActive(userUnit == null);

		switch (selectType)
		{
		case CardBaseTabCtrl.SELECT_TYPE.Powerup :
			infoLabel.text = "強化するオーブを選択してください。";
			showDeckSprite = true;
			break;
		case CardBaseTabCtrl.SELECT_TYPE.Evol :
			infoLabel.text = "進化するオーブを選択してください。";
			showDeckSprite = true;
			break;
		case CardBaseTabCtrl.SELECT_TYPE.Burst :
			infoLabel.text = "覚醒するオーブを選択してください。";
			showDeckSprite = true;
			break;
		case CardBaseTabCtrl.SELECT_TYPE.Inherit :
			infoLabel.text = "スキル継承するオーブを選択してください。";
			showDeckSprite = true;
			break;
		case CardBaseTabCtrl.SELECT_TYPE.InheritFeed :
			showDeckSprite = true;
			infoLabel.text = "スキル継承させたいスキルを持った\n素材オーブを選択してください。";
			break;
		case CardBaseTabCtrl.SELECT_TYPE.BeastPowerup :
			showDeckSprite = true;
			infoLabel.text = "育成するドラゴンを選択してください。";
			break;
		// An unlisted select type leaves infoLabel unchanged and showDeckSprite false.
		default :
			break;
		}

		// The unit is shown with the Change footer, and tapping it calls the same onSelect
		// callback as the select button.
		if (userUnit != null) {
			UpdateUnit(userUnit,
			           CardItemLayoutCtrl.FOOTER_TYPE.Change,
			           onSelect,
			           null, false, showParamName, showDeckSprite);
		}

		// The beast button appears only for BeastPowerup; the card button appears for every other
		// type.
		cardSelectButton.SetActive(selectType != CardBaseTabCtrl.SELECT_TYPE.BeastPowerup);
		beastSelectButton.SetActive(selectType == CardBaseTabCtrl.SELECT_TYPE.BeastPowerup);

	}

	public void OnClickSelect()
	{
		onSelect();
	}
}
