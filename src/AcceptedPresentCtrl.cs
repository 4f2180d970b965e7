/*
 * Shows one row for an accepted present: Init fills the name and amount labels and decides whether
 * a go button appears, and a click on that button opens a page link built from the stored present.
 * Card and beast presents link to the unit page; other presents link to their PageLinkName only
 * when GoSpriteName knows a sprite for it. Init must run before OnClickGoPageButton, because
 * mkLink reads the present that Init stores.
 */
using UnityEngine;

/// <summary>
/// Minimal IPageLink that carries only a page name; LinkUrl is always null.
/// </summary>
internal class AcceptedPageLink : IPageLink {
	public AcceptedPageLink(string name) {
		this.PageName = name;
		this.LinkUrl = null;
	}

	public string PageName { get; protected set; }
	public string LinkUrl { get; protected set; }
}

public class AcceptedPresentCtrl : MonoBehaviour
{
	public const string BUTTON_ALLOCATE = "btn_go_allocate";
	public const string BUTTON_DECK = "btn_go_deck";
	public const string BUTTON_DEVIL = "btn_go_devil";
	public const string BUTTON_GACHA = "btn_go_gacha";
	public const string BUTTON_HOME = "btn_go_home";
	public const string BUTTON_BOSS = "btn_go_boss";
	public const string BUTTON_RAREMEDAL = "btn_go_raremedal";
	public const string BUTTON_POWERUP_BEAST = "btn_powerup_dragon";
	public const string BUTTON_POWERUP_CARD = "btn_powerup_orb";
	public const string BUTTON_UNIT = "btn_go_unit";

	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel amountLabel;
	[SerializeField]
	private GameObject separator;
	[SerializeField]
	private UIButton goButton;
	[SerializeField]
	private UISprite goSprite;

	private AcceptedPresent present;

	public void Init(AcceptedPresent present, bool isLineDisp)
	{
		this.present = present;
		Item item = present.GetItem();

		nameLabel.text   = item.Label;
		// The amount is followed directly by the item's unit text, with no space between them.
		amountLabel.text = string.Format("{0}{1}", present.Amount, item.Unit);
		separator.SetActive(isLineDisp);
		
		// Cards and beasts take precedence over any PageLinkName, and a page name unknown to
		// GoSpriteName falls through to the last branch.
		if (present.IsCard || present.IsBeast) {
			this.goButton.gameObject.SetActive(true);
			//set gosprite
			this.goSprite.spriteName = BUTTON_UNIT;
			this.goButton.normalSprite = this.goSprite.spriteName;

		} else if (present.PageLinkName != null && !string.IsNullOrEmpty(this.GoSpriteName(present.PageLinkName))) {
			this.goButton.gameObject.SetActive(true);
			//set gosprite
			this.goSprite.spriteName = this.GoSpriteName(present.PageLinkName);
			this.goButton.normalSprite = this.goSprite.spriteName;
			
		} else {
			// No button was switched on in this branch, so the amount label is moved to local x
			// 305; the button object itself is left as it is.
			this.amountLabel.transform.SetLocalX(305);
		}
	}

	/// <summary>
	/// Uses the same branching as Init, so the page that opens matches the sprite that was shown.
	/// </summary>
	private AcceptedPageLink mkLink() {
		if (present.IsCard || present.IsBeast) {
			return new AcceptedPageLink("unit");
		} else {
			return new AcceptedPageLink(present.PageLinkName);
		}
	}

	public void OnClickGoPageButton() {
		PageLinkUtil.Open(this.mkLink());
	}
	
	/// <summary>
	/// Returns null for any page name not listed, and Init treats that as having no go button.
	/// </summary>
	private string GoSpriteName(string pageName) {
		switch (pageName) {
			case "status_allocate":
				return BUTTON_ALLOCATE;
			case "deck":
				return BUTTON_DECK;
			case "popup_home_devil_boss":
				return BUTTON_DEVIL;
			case "web_gacha_rare":
				return BUTTON_GACHA;
			case "home":
				return BUTTON_HOME;
			case "home_boss_select":
				return BUTTON_BOSS;
			case "web_medal":
				return BUTTON_RAREMEDAL;
			case "powerup_beast":
				return BUTTON_POWERUP_BEAST;
			case "powerup_card":
				return BUTTON_POWERUP_CARD;
			case "unit":
				return BUTTON_UNIT;
			default:
				return null;
		}
	}

}
