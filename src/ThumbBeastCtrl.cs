/*
 * Fills a beast thumbnail with its rarity sprite, an optional deck label, evolution step pips, an
 * evolution frame offset and the downloaded combined image. Sprite names are built from the rarity
 * string, so a rarity of 3 needs atlas names such as beast_rarity_r3, evol_r3 and evol_r3_off.
 * SetSelected separately toggles a selection mark or a count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThumbBeastCtrl : MonoBehaviour {
	public enum DECK_ICON {
		Main = 0,
		Sub,
		None,
	}
	[SerializeField] private UITexture thumbTexture;
	[SerializeField] private UISprite raritySprite;
	[SerializeField] private GameObject evolFrame;
	[SerializeField] private List<UISprite> evolStepSprites;
	[SerializeField] private GameObject selectedRoot;
	[SerializeField] private GameObject selectedImage;
	[SerializeField] private UILabel selectedNumLabel;
	[SerializeField] private UISprite deckSprite;

	private Beast beast;

	public void Init(Beast beast, DECK_ICON deckIcon = DECK_ICON.None) {
		this.beast = beast;

		this.raritySprite.spriteName = "beast_rarity" + RarityStr;

		// The deck label is optional in the prefab. When present, it is shown for Main or Sub and
		// hidden for None.
		if (deckSprite != null) {
			deckSprite.gameObject.SetActive (true);
			switch (deckIcon) {
			case DECK_ICON.Main:
				deckSprite.spriteName = "label_deck_main";
				break;
			case DECK_ICON.Sub:
				deckSprite.spriteName = "label_deck_sub";
				break;
			case DECK_ICON.None:
				deckSprite.gameObject.SetActive (false);
				break;
			}
		}

		string evolFrameName = "evol" + RarityStr;
		// A pip at index i is lit when EvolStep is at least i + 2. Example: EvolStep 3 with three
		// pips lights the first two and turns the third off.
		int evolStepCount = 2;
		foreach (var evolStepSprite in evolStepSprites) {

			if (this.beast.EvolStep < evolStepCount++) {
				evolStepSprite.spriteName = evolFrameName + "_off";
			} else {
				evolStepSprite.spriteName = evolFrameName;
			}
		}// foreach

		// Frame x offset by rarity. Any rarity not listed keeps its previous position.
		switch (this.beast.RarityEnum) {
		case Beast.RARITY.R:
			evolFrame.transform.SetLocalX (-40);
			break;
		case Beast.RARITY.SR:
			evolFrame.transform.SetLocalX (-16);
			break;
		case Beast.RARITY.UR:
			evolFrame.transform.SetLocalX (-16);
			break;
		case Beast.RARITY.LG:
			evolFrame.transform.SetLocalX (-16);
			break;
		}

		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(beast, BEAST_PING_TYPE.Combined, thumbTexture));

	}

	public UITexture GetThumbTexture() {
		return thumbTexture;
	}

	public void SetSelected(bool isSelected, int count = 0) {
		this.selectedRoot.SetActive(isSelected);
		if (isSelected) {
			// A count of 0 shows the plain selected mark, a positive count shows only the number,
			// and a negative count shows neither.
			this.selectedImage.SetActive(count == 0);	
			this.selectedNumLabel.text = count <= 0 ? string.Empty : count.ToString();
		}
	}

	private string RarityStr { get { return "_r" + this.beast.Rarity; } }
}
