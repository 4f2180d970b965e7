/*
 * Drives the card and beast powerup screens from the home footer. OpenPowerup logs in and opens a
 * tab of the powerup top page. Pick clicks a unit in the active grid, and Confirm presses
 * whichever button the last alert offers; both settle the game afterwards. Each test then checks
 * the exact query the server logged and the model or label values that the reply set.
 * PowerupNoFeedTests replaces the feed_select reply with an empty selection to reach the no-feed
 * path.
 */
using System.Linq;
using UnityEngine;

// Powerup/evolution/burst/inheritance/sell, dictionary: from home through the footer.
public class PowerupTests : PlayerTest
{
	static void Pick(int id, bool beast = false)
	{
		// Card and beast ids overlap (card 1 and beast 1 both exist here), so the beast flag picks
		// the kind. Settle lets the click finish before the next step.
		Object.FindObjectsOfType<GridUnitItemCtrl>().Last(c => c.gameObject.activeInHierarchy && c.UserUnit.Id == id && c.UserUnit.IsBeast == beast).OnClickItem();
		GamePlayer.Settle();
	}

	// The dialog's button: decide when it asks, else its single close button that runs the action
	static void Confirm() { Alert a = Shown(); (a.decideCancelRoot.activeSelf ? a.decideCancel_decideBtn : a.close_closeBtn).SendMessage("OnClick"); GamePlayer.Settle(); }

	static void OpenPowerup(string tab) { LogIn(); Run("tap CommonFooterCtrl OnClickPowerup", "tap PowerupTopPage " + tab); }

	[Fact]
	public void CardPowerupWithAutoFeedsShowsCostThenServerLevel()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupTabCtrl OnClickSelectBase");
		Pick(1);
		Run("tap GridSelectCtrl OnClickDecide", "tap PowerupTabCtrl AutoSelectPowerupFeed");
		// The query starts with the base card chosen by Pick(1).
		Assert.True(Requested("cards/feed_select user_card_id=1&"));
		// 100 penny per feed (user_cards.powerup_penny) x the 2 feeds the server picked
		Assert.Contains("powerupUsePennyLabel \"200\"", GamePlayer.Show());
		Run("tap PowerupTabCtrl OnClickPowerup");
		// An alert warns before the powerup because of the chosen feeds; only its start is
		// compared.
		Assert.StartsWith("強化素材にR以上のオーブが", Shown().contentLabel.text);
		Confirm();
		// Cards 3 and 4 are the server's auto picks, each sent as a repeated feed_user_card_ids[]
		// parameter.
		Assert.True(Requested("cards/powerup powerup_user_card_id=1&feed_user_card_ids[]=3&feed_user_card_ids[]=4&"));
		// The powerup reply moves the game to the effect scene.
		Assert.Equal("04_PowerupEffect", Application.loadedLevelName);
		// Level 15 is the value from the powerup reply, not one computed on the client.
		Assert.Equal(15, UserCard.Models.Find(1).Level);
		Assert.Contains("Level \"15\"", GamePlayer.Show());
	}

	[Fact]
	public void PowerupWithoutFeedIsRefused()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupTabCtrl OnClickPowerup");
		// With no base chosen, the first check asks for a base.
		Assert.Equal("強化するオーブを選んでください。", Shown().contentLabel.text);
		Run("tap PowerupTabCtrl OnClickSelectBase");
		Pick(1);
		Run("tap GridSelectCtrl OnClickDecide", "tap PowerupTabCtrl OnClickPowerup");
		// With a base but no feed, a second message asks for feeds.
		Assert.Equal("素材オーブを選んでください。", Shown().contentLabel.text);
		// The trailing space keeps powerup_by_item and similar paths from matching.
		Assert.False(Requested("cards/powerup "));
	}

	[Fact]
	public void EvolutionByFeedsSendsChosenIds()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupPage ChangeTabEvolution", "tap EvolTabCtrl OnClickSelectBase");
		Pick(3);
		Run("tap GridSelectCtrl OnClickDecide", "tap EvolTabCtrl OnClickEvolutionBulk", "tap EvolConfirmPopup OnClickDecide");
		Assert.True(Requested("cards/evol_by_feeds evol_user_card_id=3&feed_user_card_ids[]=5&"));
		// Card 3 becomes card id 2 after evolving.
		Assert.Equal(2, UserCard.Models.Find(3).CardId);
	}

	[Fact]
	public void BurstSendsCardItemAndAmount()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupPage ChangeTabBurst", "tap BurstTabCtrl OnClickSelectBase");
		Pick(2);
		// The argument 1 goes to OnClickBurst, and the request carries item 221 with amount 1.
		Run("tap GridSelectCtrl OnClickDecide", "tap BurstTabCtrl OnClickBurst 1", "tap BurstConfirmPopup OnClickDecide");
		Assert.True(Requested("cards/burst user_card_id=2&item_id=221&amount=1&"));
		Assert.Equal(2, UserCard.Models.Find(2).BurstPotential);
	}

	[Fact]
	public void InheritanceSendsBaseAndSkill()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupPage ChangeTabInherit", "tap InheritTabCtrl OnClickSelectBase");
		Pick(3);
		Run("tap GridSelectCtrl OnClickDecide", "tap InheritTabCtrl OpenInheritFeedCardSelect");
		Pick(4);
		Run("tap GridSelectCtrl OnClickDecide", "tap ListItemSkillCtrl OnClickDecide", "tap InheritConfirmPopup OnClickDecide");
		Assert.True(Requested("cards/inherit user_card_id=3&user_card_skill_id=4&"));
		// The inherited skill 3 is now on card 3, flagged as inherited.
		Assert.Contains(UserCard.Models.Find(3).UserCardSkills, s => s.SkillId == 3 && s.Inherited);
	}

	[Fact]
	public void BeastPowerupShowsServerLevel()
	{
		OpenPowerup("OnClickPowerupBeast");
		Run("tap BeastPowerupTabCtrl OnClickSelectBase");
		Pick(1, true);
		Run("tap GridSelectCtrl OnClickDecide", "tap BeastPowerupTabCtrl AutoSelectPowerupFeed", "tap BeastPowerupTabCtrl OnClickPowerup");
		Confirm();
		Assert.True(Requested("beasts/powerup powerup_user_beast_id=1&feed_user_beast_ids[]=2&"));
		Assert.Contains("Level \"12\"", GamePlayer.Show());
	}

	[Fact]
	public void SellNeedsASelectionThenSellsIt()
	{
		OpenPowerup("OnClickSellCard");
		Run("tap GridSellPage OnClickDecide");
		// Selling with nothing chosen only shows an alert; Confirm closes it before picking card
		// 5.
		Assert.Equal("売却するオーブを選んでください。", Shown().contentLabel.text);
		Confirm();
		Pick(5);
		Run("tap GridSellPage OnClickDecide");
		Confirm();
		Assert.True(Requested("cards/sell user_card_ids[]=5&"));
		// The sold card is removed from the local models.
		Assert.Null(UserCard.Models.Find(5));
	}

	[Fact]
	public void AutoSelectSettingDecideFillsTheTabAndHintsShow()
	{
		OpenPowerup("OnClickPowerupCard");
		Assert.Contains("_HintText \"ヒント 4\"", GamePlayer.Show());
		Run("tap PowerupTabCtrl OnClickSelectBase");
		Pick(1);
		Run("tap GridSelectCtrl OnClickDecide", "tap PowerupTabCtrl AutoSelectPowerupFeedSetting", "tap AutoSelectSettingPopup OnClickDecide");
		Assert.True(Requested("cards/feed_select user_card_id=1&"));
		Assert.Contains("powerupUsePennyLabel \"200\"", GamePlayer.Show());
	}

	/// <summary>
	/// Each row gives the beast flag, the item tab, the item's label, the expected request, and the
	/// level to check (null skips that check).
	/// </summary>
	[Theory]
	[InlineData(false, "OnClickPowerupItemTab", "育成の実", "cards/powerup_by_item user_card_id=1&item_id=201&amount=1&", "13")]
	[InlineData(false, "OnClickSkillupItemTab", "潜在の実", "cards/skillup_by_item user_card_id=1&item_id=211&amount=1&", null)]
	[InlineData(true, "OnClickBeastPowerupItemTab", "竜の肉", "beasts/powerup_by_item user_beast_id=1&item_id=231&amount=1&", null)]
	[InlineData(true, "OnClickBeastPowerupItemTab", "進化の角", "beasts/evolup_by_item user_beast_id=1&item_id=241&amount=1&", null)]
	public void ItemUseSendsBaseAndItemThenTapsBack(bool beast, string tab, string item, string request, string level)
	{
		string ctrl = beast ? "BeastPowerupTabCtrl" : "PowerupTabCtrl";
		OpenPowerup(beast ? "OnClickPowerupBeast" : "OnClickPowerupCard");
		Run("tap " + ctrl + " OnClickSelectBase");
		Pick(1, beast);
		Run("tap GridSelectCtrl OnClickDecide", "tap " + ctrl + " " + tab);
		// FindObjectsOfType<PowerupTabCtrl> also returns BeastPowerupTabCtrl, so the exact type
		// name picks the tab. The item row is then found by its label text and used directly.
		Object.FindObjectsOfType<PowerupTabCtrl>().First(c => c.GetType().Name == ctrl).GetComponentsInChildren<UILabel>().First(l => l.text == item).GetComponentInParent<UseItemCtrl>().OnClickUse();
		Run("tap UseItemPopup OnClickDecide");
		Assert.True(Requested(request));
		Assert.Equal("04_PowerupEffect", Application.loadedLevelName);
		if (level != null) Assert.Contains("Level \"" + level + "\"", GamePlayer.Show());
		// The effect waits for taps, then goes back to the page
		for (int i = 0; i < 4 && Application.loadedLevelName != "01_Home"; i++) Run("tap PowerupEffectPage OnTap");
		Assert.True(Object.FindObjectOfType<PowerupPage>().gameObject.activeInHierarchy);
	}

	// the auto-select picks orbs 5, 4, 3 (numbered 1..3); dropping 5 renumbers the rest from 1
	[Fact]
	public void SellAutoSelectThenDeselectRenumbers()
	{
		OpenPowerup("OnClickSellCard");
		Run("tap GridSelectCtrl OnShowAllSellectPopup", "tap AutoSellSelectSettingPopup OnClickR2", "tap AutoSellSelectSettingPopup OnClickEvoled", "tap AutoSellSelectSettingPopup OnClickHasSkill", "tap AutoSellSelectSettingPopup OnClickDecide");
		Pick(5);
		// The split keeps only the dump after the 001_Unit object, so the check starts from that
		// unit.
		Assert.Contains("selectedNumLabel \"1\"", GamePlayer.Show().Split("001_Unit")[1]);
		Assert.Contains("selectedNumLabel \"2\"", GamePlayer.Show().Split("002_Unit")[1]);
	}

	[Fact]
	public void BeastSellSendsChosenBeast()
	{
		OpenPowerup("OnClickSellBeast");
		Pick(2, true);
		Run("tap GridSellPage OnClickDecide");
		Confirm();
		Assert.True(Requested("beasts/sell user_beast_ids[]=2&"));
		Assert.Null(UserBeast.Models.Find(2));
	}

	[Fact]
	public void CardDictionaryListsOwnedAndUnowned()
	{
		OpenPowerup("OnClickDictionaryCard");
		string shown = GamePlayer.Show();
		Assert.Contains("currentCountLabel \"4\"", shown);
		// The four owned orbs are listed together with unowned ones, giving more than four
		// controls.
		Assert.True(Object.FindObjectsOfType<DictionaryUnitItemCtrl>().Length > 4);
		// a met orb's detail, and from its card the detail once more
		Run("tap DictionaryUnitItemCtrl@000_Unit ShowDetailPopup", "tap CardItemLayoutCtrl OnClickShowDetail");
		// Both detail popups, the orb's and the card's, stay open at once.
		Assert.Equal(2, Object.FindObjectsOfType<CardDetailPopup>().Count(p => p.GetComponentInChildren<CardItemLayoutCtrl>() != null));
		Run("tap CardDetailPopup OnClickClose", "tap CardDetailPopup OnClickClose");
		// a sort decided in the popup lists the met orbs that pass it: rarity N (orb 1) off leaves orbs 2..4
		Run("tap DictionaryCardPage OnClickSort", "click cardRarityLayout/N", "tap SortPopup OnClickDecide");
		// No alert is left after the sort is decided.
		Assert.Null(Shown());
		Assert.Equal(3, Object.FindObjectsOfType<DictionaryUnitItemCtrl>().Count(c => c.gameObject.activeInHierarchy));
	}
}

// The server picks no feed: the tab shows NoFeedPopup pointing to the gacha
public class PowerupNoFeedTests : PlayerTest
{
	/// <summary>
	/// The whole feed_select reply is replaced by an empty selection.
	/// </summary>
	public PowerupNoFeedTests() : base(("cards/feed_select.json", "{\"selected_user_card_ids\":[]}")) { }

	[Fact]
	public void AutoSelectWithNoFeedShowsNoFeedPopup()
	{
		LogIn();
		Run("tap CommonFooterCtrl OnClickPowerup", "tap PowerupTopPage OnClickPowerupCard", "tap PowerupTabCtrl OnClickSelectBase");
		Object.FindObjectsOfType<GridUnitItemCtrl>().Last(c => c.gameObject.activeInHierarchy && c.UserUnit.Id == 1 && !c.UserUnit.IsBeast).OnClickItem();
		Run("tap GridSelectCtrl OnClickDecide", "tap PowerupTabCtrl AutoSelectPowerupFeed");
		Assert.Contains("goGachaLabel \"ガチャでオーブを手に入れよう！\"", GamePlayer.Show());
		Run("tap NoFeedPopup OnClickGacha");
		Assert.NotNull(Object.FindObjectOfType<GachaPage>());
		Assert.False(Requested("cards/powerup"));
	}
}
