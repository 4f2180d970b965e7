/*
 * Fills a card thumbnail from either a master card or a user card. It sets the evolution/rarity
 * sprite, an optional deck label, either a card-kind icon or a skill-presence icon, and the
 * downloaded combined image. Both Init overloads reduce their input to a skill list and share
 * InitCardInfo; the user-card path leaves out secret skills. SetSelected toggles the selection
 * mark or count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ThumbCardCtrl : MonoBehaviour {
	public enum DISPLAY_TYPE {
		Skill = 0,
		CardKind,
		None,
	}
	public enum DECK_ICON {
		Main = 0,
		Sub,
		None,
	}

	[SerializeField] private UITexture thumbTexture;
	[SerializeField] private UISprite raritySprite;
	[SerializeField] private UISprite kindSprite;
	[SerializeField] private UISprite skillSprite;
	[SerializeField] private GameObject selectedRoot;
	[SerializeField] private GameObject selectedImage;
	[SerializeField] private UILabel selectedNumLabel;
	[SerializeField] private UISprite deckSprite;
	private Card card;

	public void Init(Card card, DISPLAY_TYPE type = DISPLAY_TYPE.Skill, DECK_ICON deckIcon = DECK_ICON.None) {
		InitCardInfo(card, type, card.SkillsInCurrentEvol().Select(a => a.Skill).ToList(), deckIcon);
	}

	public void Init(UserCard userCard, DISPLAY_TYPE type = DISPLAY_TYPE.Skill, DECK_ICON deckIcon = DECK_ICON.None) {
		InitCardInfo(userCard.Card, type, userCard.UserCardSkills.Where(a => !a.IsSecret()).Select(a => a.Skill).ToList(), deckIcon);
	}

	private void InitCardInfo(Card card, DISPLAY_TYPE type, List<Skill> skills, DECK_ICON deckIcon = DECK_ICON.None) {
		this.card = card;

		// Example: EvolStep 2 and Rarity 4 give evol_2_r4.
		this.raritySprite.spriteName = "evol_" + card.EvolStep + RarityStr;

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

		// Kind 表示
		if (type == DISPLAY_TYPE.CardKind) {
			// The kind's enum name is lower-cased; a kind named Fire at rarity 3 would give
			// kind_fire_r3.
			kindSprite.spriteName = "kind_" + card.KindEnum.ToString().ToLower() + RarityStr;	
		} else {
			// Each icon is disabled rather than deactivated, so only its sprite stops drawing.
			kindSprite.enabled = false;
		}

		// Skill 表示
		if (type == DISPLAY_TYPE.Skill) {

			List<Skill.DISPLAY_KIND> kinds = new List<Skill.DISPLAY_KIND>(); {
				foreach (Skill.DISPLAY_KIND kind in System.Enum.GetValues(typeof(Skill.DISPLAY_KIND))) {
					if(skills.Where(a => a.DisplayKind == kind).Count() > 0) {
						kinds.Add(kind);
					}
				}
			}

			// Three digits mark whether any Front, Back and Reactive skill exists, in that order.
			// Example: a card with only Front and Reactive skills gives skill_101.
			var skillSpriteName = "skill_" +
				(skills.Where(a => a.DisplayKind == Skill.DISPLAY_KIND.Front).Count() <= 0 ? "0" : "1") +
				(skills.Where(a => a.DisplayKind == Skill.DISPLAY_KIND.Back).Count() <= 0 ? "0" : "1") +
				(skills.Where(a => a.DisplayKind == Skill.DISPLAY_KIND.Reactive).Count() <= 0 ? "0" : "1");

			// N, R and SR share the _r1_r3 sprite set, and every other rarity uses _r4_r5.
			// Example: an SR card with only Front and Reactive skills gets skill_101_r1_r3.
			if (card.RarityEnum == Card.RARITY.N ||
				card.RarityEnum == Card.RARITY.R ||
				card.RarityEnum == Card.RARITY.SR) {
				skillSpriteName +=  "_r1_r3";
			} else {
				skillSpriteName += "_r4_r5";
			}

			this.skillSprite.spriteName = skillSpriteName;

		} else {
			skillSprite.enabled = false;
		}

		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Combined, thumbTexture));

	}

	public UITexture GetThumbTexture() {
		return thumbTexture;
	}

	public void SetSelected(bool isSelected, int count = 0) {
		this.selectedRoot.SetActive(isSelected);
		if (isSelected) {
			// A count of 0 shows the plain mark, and a positive count shows only the number.
			this.selectedImage.SetActive(count == 0);
			this.selectedNumLabel.text = count <= 0 ? string.Empty : count.ToString();
		}
	}

	private string RarityStr { get { return "_r" + this.card.Rarity; } }
}
