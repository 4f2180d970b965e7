using System.Linq;
using UnityEngine;

// J13 powerup/evolution/burst/inheritance/sell, J16 dictionary: from home through the footer.
public class PowerupTests : PlayerTest
{
	static void Pick(int id, bool beast = false)
	{
		Object.FindObjectsOfType<GridUnitItemCtrl>().Last(c => c.gameObject.activeInHierarchy && c.UserUnit.Id == id && c.UserUnit.IsBeast == beast).OnClickItem();
		GamePlayer.Settle();
	}

	static Alert Shown() { return Object.FindObjectsOfType<Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy); }

	// The dialog's button: decide when it asks, else its single close button that runs the action
	static void Confirm() { Alert a = Shown(); (a.decideCancelRoot.activeSelf ? a.decideCancel_decideBtn : a.close_closeBtn).SendMessage("OnClick"); GamePlayer.Settle(); }

	static void OpenPowerup(string tab) { LogIn(); Run("tap CommonFooterCtrl OnClickPowerup", "tap PowerupTopPage " + tab); }

	[Fact]
	public void J13_CardPowerupWithAutoFeedsShowsCostThenServerLevel()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupTabCtrl OnClickSelectBase");
		Pick(1);
		Run("tap GridSelectCtrl OnClickDecide", "tap PowerupTabCtrl AutoSelectPowerupFeed");
		Assert.True(Requested("cards/feed_select user_card_id=1&"));
		// 100 penny per feed (user_cards.powerup_penny) x the 2 feeds the server picked
		Assert.Contains("powerupUsePennyLabel \"200\"", GamePlayer.Show());
		Run("tap PowerupTabCtrl OnClickPowerup");
		Assert.StartsWith("強化素材にR以上のオーブが", Shown().contentLabel.text);
		Confirm();
		Assert.True(Requested("cards/powerup powerup_user_card_id=1&feed_user_card_ids[]=3&feed_user_card_ids[]=4&"));
		Assert.Equal("04_PowerupEffect", Application.loadedLevelName);
		Assert.Equal(15, UserCard.Models.Find(1).Level);
		Assert.Contains("Level \"15\"", GamePlayer.Show());
	}

	[Fact]
	public void J13_PowerupWithoutFeedIsRefused()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupTabCtrl OnClickPowerup");
		Assert.Equal("強化するオーブを選んでください。", Shown().contentLabel.text);
		Run("tap PowerupTabCtrl OnClickSelectBase");
		Pick(1);
		Run("tap GridSelectCtrl OnClickDecide", "tap PowerupTabCtrl OnClickPowerup");
		Assert.Equal("素材オーブを選んでください。", Shown().contentLabel.text);
		Assert.False(Requested("cards/powerup "));
	}

	[Fact]
	public void J13_EvolutionByFeedsSendsChosenIds()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupPage ChangeTabEvolution", "tap EvolTabCtrl OnClickSelectBase");
		Pick(3);
		Run("tap GridSelectCtrl OnClickDecide", "tap EvolTabCtrl OnClickEvolutionBulk", "tap EvolConfirmPopup OnClickDecide");
		Assert.True(Requested("cards/evol_by_feeds evol_user_card_id=3&feed_user_card_ids[]=5&"));
		Assert.Equal(2, UserCard.Models.Find(3).CardId);
	}

	[Fact]
	public void J13_BurstSendsCardItemAndAmount()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupPage ChangeTabBurst", "tap BurstTabCtrl OnClickSelectBase");
		Pick(2);
		Run("tap GridSelectCtrl OnClickDecide", "tap BurstTabCtrl OnClickBurst 1", "tap BurstConfirmPopup OnClickDecide");
		Assert.True(Requested("cards/burst user_card_id=2&item_id=221&amount=1&"));
		Assert.Equal(2, UserCard.Models.Find(2).BurstPotential);
	}

	[Fact]
	public void J13_InheritanceSendsBaseAndSkill()
	{
		OpenPowerup("OnClickPowerupCard");
		Run("tap PowerupPage ChangeTabInherit", "tap InheritTabCtrl OnClickSelectBase");
		Pick(3);
		Run("tap GridSelectCtrl OnClickDecide", "tap InheritTabCtrl OpenInheritFeedCardSelect");
		Pick(4);
		Run("tap GridSelectCtrl OnClickDecide", "tap ListItemSkillCtrl OnClickDecide", "tap InheritConfirmPopup OnClickDecide");
		Assert.True(Requested("cards/inherit user_card_id=3&user_card_skill_id=4&"));
		Assert.Contains(UserCard.Models.Find(3).UserCardSkills, s => s.SkillId == 3 && s.Inherited);
	}

	[Fact]
	public void J13_BeastPowerupShowsServerLevel()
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
	public void J13_SellNeedsASelectionThenSellsIt()
	{
		OpenPowerup("OnClickSellCard");
		Run("tap GridSellPage OnClickDecide");
		Assert.Equal("売却するオーブを選んでください。", Shown().contentLabel.text);
		Confirm();
		Pick(5);
		Run("tap GridSellPage OnClickDecide");
		Confirm();
		Assert.True(Requested("cards/sell user_card_ids[]=5&"));
		Assert.Null(UserCard.Models.Find(5));
	}

	[Fact]
	public void J16_CardDictionaryListsOwnedAndUnowned()
	{
		OpenPowerup("OnClickDictionaryCard");
		string shown = GamePlayer.Show();
		Assert.Contains("currentCountLabel \"4\"", shown);
		Assert.True(Object.FindObjectsOfType<DictionaryUnitItemCtrl>().Length > 4);
	}
}
