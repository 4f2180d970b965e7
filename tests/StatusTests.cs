using System.Linq;
using UnityEngine;

// Status allocation, skill dictionary. The sample user has no points: this variant gives 3 (deck cost 15).
public class StatusTests : PlayerTest
{
	internal static string Users(string path)
	{
		return With(path, d => { Set(d, "users", "up_cost", 3); Set(d, "users", "max_deck_cost", 15); });
	}

	public StatusTests() : base(("init/reload.json", Users("init/reload.json")), ("home/init.json", Users("home/init.json"))) { }

	[Fact]
	public void StatusAllocateSendsThreeCostsAndShowsNewLimits()
	{
		OpenStatus();
		Assert.Contains("RemainPoint \"3\"", GamePlayer.Show());
		// Picker button 2 puts two points into card deck cost: 15 becomes 17, and 3 − 2 leaves 1
		// point, which the later asserts check.
		Run("tap StatusAllocatePage OpenOrbCostPicker", "tap PickerPopup ButtonPush 2", "tap StatusAllocatePage UpdateOrbCost");
		Assert.Contains("15→[fff481]17(+2)[-]", GamePlayer.Show());
		Run("tap StatusAllocateConfirmPopup Finish");
		Assert.True(Requested("my/cost_up card_deck_cost=2&beast_deck_cost=0&skill_deck_cost=0"));
		Assert.Equal(17, User.Me.MaxDeckCost);
		Assert.Equal(1, User.Me.UpCost);
		string shown = GamePlayer.Show();
		Assert.NotNull(Object.FindObjectOfType<StatusAllocateFinishPopup>());
		Assert.Contains("RemainPoint \"1\"", shown);
		Assert.Contains("OrbAllocateButtonDisableValue \"17\"", shown);
	}

	internal static void OpenStatus()
	{
		DeckTests.OpenDeck();
		// GoCostUp is called directly instead of tapping its button, and the wait gives the status
		// page frames to appear.
		Object.FindObjectOfType<DeckPage>().costUpButtonCtrl.GoCostUp();
		Run("wait 30");
	}

	[Fact]
	public void AutoAllocateSplitsAllPoints()
	{
		OpenStatus();
		// Auto allocation spreads the 3 points evenly, one to each of the three costs.
		Run("tap StatusAllocatePage OpenAutoAllocatePopup", "tap AutoStatusAllocateConfirmPopup Finish");
		Assert.True(Requested("my/cost_up card_deck_cost=1&beast_deck_cost=1&skill_deck_cost=1"));
		Assert.NotNull(Object.FindObjectOfType<AutoStatusAllocateFinishPopup>());
	}

	[Fact]
	public void CardPastDeckCostIsRefused()
	{
		DeckTests.OpenDeck();
		Run("tap UserDeckCardCtrl OpenCardSelect");
		DeckTests.Pick(4);
		Assert.Contains("コストが足りません。", GamePlayer.Show());
		Assert.False(Requested("decks/add_card"));
		// The deck stays -1 and 2, as it was before the pick.
		Assert.Equal(new[] { -1, 2 }, DeckTests.Deck());
	}

	[Fact]
	public void SkillDictionaryListsPublishedSkillsWithAtlas()
	{
		LogIn();
		Run("tap CommonFooterCtrl OnClickPowerup", "tap PowerupTopPage OnClickDictionarySkill", "wait 30");
		var items = Object.FindObjectsOfType<ListItemSkillCtrl>().Where(c => c.gameObject.activeInHierarchy).ToList();
		Assert.Equal(new[] { "ファイアボール", "アクアショット", "ヒール" }, items.Select(c => c.Skill.Label));
		// Each visible skill icon must name a sprite that exists in its own atlas.
		Assert.All(items.Select(c => c.transform.Find("iconSprite").GetComponent<UISprite>()), s => Assert.Contains(s.spriteName, s.atlas.GetListOfSprites()));
		Run("tap DictionarySkillPage ShowHearts");
		Assert.Equal(2, Object.FindObjectsOfType<ListItemHeartCtrl>().Count(c => c.gameObject.activeInHierarchy));
	}
}

// my/cost_up refused: the confirm popup closes, no finish popup, the limits stay.
public class StatusErrorTests : PlayerTest
{
	public StatusErrorTests() : base(("init/reload.json", StatusTests.Users("init/reload.json")), ("home/init.json", StatusTests.Users("home/init.json")), ("my/cost_up.json", "{\"_errors\":[\"ポイントが足りません\"]}")) { }

	[Fact]
	public void RefusedCostUpClosesConfirmAndKeepsLimits()
	{
		StatusTests.OpenStatus();
		Run("tap StatusAllocatePage OpenOrbCostPicker", "tap PickerPopup ButtonPush 2", "tap StatusAllocatePage UpdateOrbCost", "tap StatusAllocateConfirmPopup Finish");
		Assert.True(Requested("my/cost_up card_deck_cost=2&"));
		Assert.Null(Object.FindObjectOfType<StatusAllocateConfirmPopup>());
		Assert.Null(Object.FindObjectOfType<StatusAllocateFinishPopup>());
		// The error keeps the limit at the served 15 and leaves the picker still at 2.
		Assert.Equal(15, User.Me.MaxDeckCost);
		Assert.Contains("OrbPickerValue \"2\"", GamePlayer.Show());
	}
}
