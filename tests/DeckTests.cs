/*
 * Drives the deck screens through GamePlayer's commands and direct handler calls, then checks the
 * requests sent and the deck the server's reply left in User.Me. OpenDeck, Pick, Row, Confirm and
 * Deck are shared helpers; the other two classes reuse them. Those classes pass the base
 * constructor pairs of a reply file and its edited JSON, so their deck starts from, or gets back,
 * different data. A handler called directly rather than through Run is followed by
 * GamePlayer.Settle, so its requests finish before the asserts.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

// Deck editing, status allocation, skill dictionary: from home through the powerup top page.
public class DeckTests : PlayerTest
{
	/// <summary>
	/// Login comes first; the footer's powerup button then opens the powerup top page, whose deck
	/// button this needs.
	/// </summary>
	internal static void OpenDeck() { LogIn(); Run("tap CommonFooterCtrl OnClickPowerup", "tap PowerupTopPage OnClickDeck"); }

	internal static void Pick(int id)
	{
		// Only active items count, because the grids of earlier pages stay in the scene.
		// OnClickItem is called directly, and the following Run settles for it.
		Object.FindObjectsOfType<GridUnitItemCtrl>().Last(c => c.gameObject.activeInHierarchy && c.UserUnit.Id == id).OnClickItem();
		Run("tap GridSelectCtrl OnClickDecide");
	}

	// A deck row's footer button (change = decide, remove = cancel): the leader row "03_card…", others end with the deck entry id
	internal static void Row(string name, bool beast = false, bool remove = false)
	{
		// A name starting with '_' picks a member row, which begins with "04_card" and ends with
		// that suffix. For example, "_02" finds the row for deck entry 2. Any other name is a
		// prefix, such as "03_card" for the leader row. The parent's name keeps card rows and
		// beast rows apart.
		BaseCardItemCtrl row = Object.FindObjectsOfType<BaseCardItemCtrl>().Last(c => c.gameObject.activeInHierarchy && c.transform.parent.name == (beast ? "beastTable" : "cardTable") && (name[0] == '_' ? c.name.StartsWith("04_card") && c.name.EndsWith(name) : c.name.StartsWith(name)));
		CardItemLayoutCtrl layout = row.GetComponentInChildren<CardItemLayoutCtrl>();
		if (remove) layout.OnClickCancel(); else layout.OnClickDecide();
		// The layout's handler was called directly, so nothing has settled its request yet.
		GamePlayer.Settle();
	}

	// The dialog that asks (decide), else the shown alert's close button
	internal static void Confirm()
	{
		// Only an alert whose decide/cancel layout is shown has a live decide button. Otherwise
		// the close button of the alert that Shown gives is pressed.
		Alert a = Object.FindObjectsOfType<Alert>().LastOrDefault(x => x.gameObject.activeInHierarchy && x.decideCancelRoot.activeSelf);
		(a != null ? a.decideCancel_decideBtn : Shown().close_closeBtn).SendMessage("OnClick");
		GamePlayer.Settle();
	}

	internal static int[] Deck(bool beast = false)
	{
		// Deck 0 is the one being edited. Leaders come out negated, so the leader sorts first. For
		// example, leader 3 with cards 2 and 4 gives {-3, 2, 4}.
		UserDeck d = User.Me.UserDecks.Find(x => x.No == 0);
		return (beast ? d.UserDeckBeasts.Select(c => c.UserBeastId * (c.Leader ? -1 : 1)) : d.UserDeckCards.Select(c => c.UserCardId * (c.Leader ? -1 : 1))).OrderBy(i => i).ToArray();
	}

	[Fact]
	public void CardAddReplaceAndLeaderSendChosenIdsAndShowServerDeck()
	{
		OpenDeck();
		// Entry 2 held card 2, so replacing it with card 4 leaves leader 1 and card 4: {-1, 4}.
		Row("_02");
		Pick(4);
		Assert.True(Requested("decks/replace_card from_user_deck_card_id=2&to_user_card_id=4&"));
		Assert.Equal(new[] { -1, 4 }, Deck());
		Run("tap UserDeckCardCtrl OpenCardSelect");
		Pick(2);
		Assert.True(Requested("decks/add_card no=0&user_card_id=2&"));
		Assert.Equal(new[] { -1, 2, 4 }, Deck());
		// The count label shows three cards once card 2 is added.
		Assert.Contains("elmCardLimitChildLabel \"3\"", GamePlayer.Show());
		Row("03_card");
		Pick(3);
		Assert.True(Requested("decks/update_leader_card no=0&user_card_id=3&"));
		Assert.Equal(new[] { -3, 2, 4 }, Deck());
	}

	[Fact]
	public void SortDecidedInPopupReordersGridRows()
	{
		OpenDeck();
		Row("03_card");
		// by level, lowest first: card 4 (Lv1), 5 (Lv2), 3 (Lv5), where the default (newest first) leads with 5
		Run("tap GridSelectCtrl OnClickSort", "click sortLayout/Lv", "click sortLayout/Asc", "tap SortPopup OnClickDecide", "tap GridUnitItemCtrl@000_Unit OnClickItem", "tap GridSelectCtrl OnClickDecide");
		Assert.True(Requested("decks/update_leader_card no=0&user_card_id=4&"));
	}

	[Fact]
	public void BeastAddRemoveLeaderAndHeartRemoveAuto()
	{
		OpenDeck();
		Run("tap UserDeckCardCtrl OpenBeastSelect");
		Pick(2);
		Assert.True(Requested("decks/add_beast no=0&user_beast_id=2&"));
		Assert.Equal(new[] { -1, 2 }, Deck(true));
		Assert.Contains("elmBeastLimitChildLabel \"2\"", GamePlayer.Show());
		// This calls the page's handler directly with heart 1, so the Settle after it is needed.
		Object.FindObjectOfType<UserDeckSkillCtrl>().RemoveHeart(Heart.Find(1));
		GamePlayer.Settle();
		Assert.True(Requested("deck_hearts/remove no=0&heart_id=1&"));
		Assert.Empty(User.Me.UserDecks.Find(d => d.No == 0).UserDeckHearts);
		Run("tap UserDeckSkillCtrl AutoEditHeart");
		// Auto edit first asks for confirmation, and nothing is sent until it is decided.
		Confirm();
		Assert.True(Requested("deck_hearts/auto no=0&"));
		Assert.Equal(2, User.Me.UserDecks.Find(d => d.No == 0).UserDeckHearts.Count);
		Row("_02", beast: true, remove: true);
		// A removed beast is sent as a replace that carries no target id.
		Assert.True(Requested("decks/replace_beast from_user_deck_beast_id=2&"));
		Assert.Equal(new[] { -1 }, Deck(true));
		Row("03_card", beast: true);
		Pick(2);
		Assert.True(Requested("decks/update_leader_beast no=0&user_beast_id=2&"));
		Assert.Equal(new[] { -2 }, Deck(true));
	}

	// a skill row leads to the orb grid of its holders (card 4), whose pick joins the deck
	[Fact]
	public void CardPickedBySkillJoinsDeck()
	{
		OpenDeck();
		Run("tap UserDeckCardCtrl OpenSelectFromSkill", "tap ListItemSkillCtrl OnClickDecide");
		Pick(4);
		Assert.True(Requested("decks/add_card no=0&user_card_id=4&"));
	}

	[Fact]
	public void SkillAddRemoveAutoAndDeckAutoAndUse()
	{
		OpenDeck();
		Run("tap UserDeckSkillCtrl AddSkill");
		Object.FindObjectOfType<SelectSkillPage>().SelectSkill(Skill.Find(2));
		GamePlayer.Settle();
		Assert.True(Requested("deck_skills/add no=0&skill_id=2&line=1&"));
		Assert.Equal(3, User.Me.UserDecks.Find(d => d.No == 0).UserDeckSkills.Count);
		Object.FindObjectOfType<UserDeckSkillCtrl>().RemoveSkill(Skill.Find(1));
		GamePlayer.Settle();
		Assert.True(Requested("deck_skills/remove no=0&skill_id=1&line=1&"));
		Assert.Single(User.Me.UserDecks.Find(d => d.No == 0).UserDeckSkills);
		Run("tap UserDeckSkillCtrl AutoEdit");
		Confirm();
		Assert.True(Requested("deck_skills/auto no=0&line=1&"));
		Assert.False(Shown().decideCancel_decideBtn.gameObject.activeInHierarchy); // the close-only dialog that follows offers no decide button
		Run("tap UserDeckSkillCtrl RemoveAllSkillConfirm");
		Confirm();
		Assert.True(Requested("deck_skills/remove_all no=0&line=1&"));
		Run("tap UserDeckCardCtrl AutoEdit");
		Confirm();
		Assert.True(Requested("decks/auto no=0&"));
		Assert.Equal(new[] { -1, 2, 4 }, Deck());
		Assert.Equal(new[] { -1, 2 }, Deck(true));
		// The second deck tab is deck no 1, so the request and the Used flag refer to deck 1.
		Run("tap DeckPage ChangeTabDeck2", "tap UserDeckCardCtrl Use");
		Assert.True(Requested("decks/use no=1&"));
		Assert.True(User.Me.UserDecks.Find(d => d.No == 1).Used);
	}
}

// The removal reply holds the deck without the removed card; beast 2 carries heart 2, so it can join heart 1 in the deck.
public class DeckRemoveAndHeartTests : PlayerTest
{
	/// <summary>
	/// Each pair names a reply file and its edited copy. Entry 2 is dropped from replace_card's
	/// user_deck_cards. The reload gets a third hearts row, cloned from the second and renamed.
	/// </summary>
	public DeckRemoveAndHeartTests() : base(
		("decks/replace_card.json", With("decks/replace_card.json", d => d["_reloads"]["user_deck_cards"].AsArray().RemoveAt(2))),
		("deck_hearts/add.json", With("deck_hearts/add.json", d => d["_reloads"]["user_deck_hearts"][2][2] = 2)),
		("init/reload.json", With("init/reload.json", d =>
		{
			JsonNode r = d["_reloads"];
			r["user_beast_hearts"][2][4] = 2;
			r["beast_hearts"][2][2] = 2;
			JsonArray h = r["hearts"].AsArray();
			h.Add(h[1].DeepClone());
			h[2][2] = 2;
			h[2][3] = "知恵の心";
		}))) { }

	[Fact]
	public void CardRemoveAndHeartAddSendChosenIdsAndShowServerDeck()
	{
		DeckTests.OpenDeck();
		DeckTests.Row("_02", remove: true);
		Assert.True(Requested("decks/replace_card from_user_deck_card_id=2&"));
		// A removal must send no target card at all.
		Assert.DoesNotContain(Requests(), l => l.Contains("to_user_card_id"));
		Assert.Equal(new[] { -1 }, DeckTests.Deck());
		Assert.Contains("elmCardLimitChildLabel \"1\"", GamePlayer.Show());
		Run("tap UserDeckCardCtrl OpenBeastSelect");
		DeckTests.Pick(2);
		Run("tap UserDeckSkillCtrl OnClickHeart", "tap UserDeckSkillCtrl AddHeart");
		// Heart 1 is already in the deck, so the select page offers only the heart beast 2
		// carries.
		Assert.Equal("05_heart_002", Assert.Single(Object.FindObjectOfType<SelectHeartPage>().GetComponentsInChildren<ListItemHeartCtrl>()).name);
		Assert.Contains("heartNameLabel \"知恵の心\"", GamePlayer.Show());
		Run("tap ListItemHeartCtrl OnClickSelect");
		Assert.True(Requested("deck_hearts/add no=0&user_beast_id=2&"));
		// The deck ends up holding both hearts, as the edited add reply reloads it.
		Assert.Equal(new[] { 1, 2 }, User.Me.UserDecks.Find(d => d.No == 0).UserDeckHearts.Select(h => (int)h.HeartId).OrderBy(i => i));
		Assert.Equal(new[] { "05_heart_001", "05_heart_002" }, GameObject.Find("UserDeckSkill_0").GetComponentsInChildren<ListItemHeartCtrl>().Select(c => c.name).OrderBy(n => n));
	}
}

// Card 4 also holds skill 2, of cost 5: the skill list has a row of cost 3 (skill 3) and one of cost 5.
public class DeckSkillSearchTests : PlayerTest
{
	/// <summary>
	/// The added rows link card 4 to skill 2, and the last line sets skill 2's cost to 5, as the
	/// class comment states.
	/// </summary>
	public DeckSkillSearchTests() : base(("init/reload.json", With("init/reload.json", d =>
	{
		JsonNode r = d["_reloads"];
		r["user_card_skills"].AsArray().Add(JsonNode.Parse("[7,1,false,1,4,2]"));
		r["card_skills"].AsArray().Add(JsonNode.Parse("[6,4,2]"));
		r["skills"][2][12] = 5;
	}))) { }

	[Fact]
	public void SkillSearchShowsOnlyTheChosenCost()
	{
		DeckTests.OpenDeck();
		// The picker button's argument chooses the cost, and the search then filters the skill
		// rows by it.
		Run("tap UserDeckCardCtrl OpenSelectFromSkill", "tap SelectFromSkillPage OnSearchSkillButtonClicked", "tap SearchSkillPopup OnSkillCostClicked",
			"tap PickerPopup ButtonPush 2", "tap SearchSkillPopup OnSearchClicked");
		var rows = Object.FindObjectOfType<SelectFromSkillPage>().PageData.ListItemSkills;
		// The search hides rows instead of removing them, so both rows remain and only the active
		// one matches the chosen cost.
		Assert.Equal(2, rows.Count);
		Assert.Equal(new[] { "アクアショット" }, rows.Where(c => c.gameObject.activeSelf).Select(c => c.Skill.Label));
	}
}
