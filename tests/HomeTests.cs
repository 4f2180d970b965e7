// Home field, boss battle, login bonus, event panels.
using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;

public class HomeLoginBonusTests : PlayerTest
{
	// The sample data with a capture event in term and today's login reward in home/init.
	public HomeLoginBonusTests() : base(("home/init.json", With("home/init.json", doc => {
		// The capture event's term starts long before and ends long after the present, so it
		// counts as in term on any run. Like every _reloads table, the first row holds the column
		// names and each following row is one record.
		doc["_reloads"]["capture_events"] = JsonNode.Parse("[[\"id\",\"term_from\",\"term_to\",\"label\"],[1,\"2020-01-01 00:00:00\",\"2099-12-31 23:59:59\",\"Capture\"]]");
		// Two reward rows, at 100 and 500 points, both tied to capture event 1 through their last
		// column.
		doc["_reloads"]["capture_rewards"] = JsonNode.Parse("[[\"id\",\"kind\",\"point\",\"item_id\",\"amount\",\"capture_event_id\"],[1,1,100,41,1000,1],[2,3,500,11,100,1]]");
		// The user's 40 capture points are the value the test expects in _TotalCapturePLabel.
		doc["_reloads"]["user_captures"] = JsonNode.Parse("[[\"id\",\"user_id\",\"point\"],[1,1,40]]");
		// Unlike the tables above, login rewards sit at the top level of home/init, not under
		// _reloads. With this row, the login bonus popup is already open when home is reached.
		doc["user_login_rewards"] = JsonNode.Parse("[{\"id\":1,\"user_id\":1,\"login_reward_id\":1,\"counter\":2,\"total_counter\":2}]");
	}))) { }

	[Fact]
	public void LoginBonusAndCapturePanelShowOnHome()
	{
		LogIn();
		// The popup must be present straight after login, before any tap.
		Assert.NotNull(Object.FindObjectOfType<LoginBonusPopup>());
		string shown = GamePlayer.Show();
		// The C# "\\n" is a backslash followed by n, so the dump shows the label's line break in
		// escaped form.
		Assert.Contains("NormalLoginBonusItemLabel \"ペニー\\n2000P\"", shown);
		Assert.Contains("_TotalCapturePLabel \"40\"", shown);
		// The intro and end animations' events, and the player's tap in between, close it
		Run("tap LoginBonusAnimatorTrigger SetShowWaiting", "tap LoginBonusPopup OnClickClose", "tap LoginBonusAnimatorTrigger SetEndWaiting");
		// FindObjectOfType skips inactive objects, so this holds whether the popup was destroyed
		// or only deactivated.
		Assert.Null(Object.FindObjectOfType<LoginBonusPopup>());
	}
}

public class HomeTests : PlayerTest
{
	[Fact]
	public void SlimePowerupAndDropRateShowTheServersRows()
	{
		LogIn();
		// Each "tap X Y" calls method Y on a component of type X. The waits let the powerup
		// request and its reply settle before the next step.
		Run("tap HomeQuestPage OnClickDevil", "wait 100", "tap HomeDevilPopup OnClickTabSlime", "tap InfoItemSlimeCtrl OnClickPowerup", "tap ConfirmUseHomePointPopup OnClickUseHomePoint", "wait 100");
		Assert.True(Requested("home/powerup_slime"));
		// Level 2 for slime 3 comes from the powerup reply being loaded into UserSlime.
		Assert.Equal(2, UserSlime.Models.ToList().First(u => u.SlimeId == 3).Level);
		Run("tap HomeDevilPopup OnClickTabBoss", "tap DragonDropRateCtrl OnClickUseFang", "tap ConfirmUseHomePointPopup OnClickUseHomePoint", "wait 100");
		Assert.True(Requested("home/raise_drop_rate"));
		// The drop rate label is read after the raise_drop_rate reply, so 11% is the server's
		// value.
		Assert.Contains("rateLabel \"11%\"", GamePlayer.Show());
	}

	[Fact]
	public void FooterHomeMenuOpensAndClosesAndStaminaRecovers()
	{
		LogIn();
		// The buttons' tweens end with EndTween (their finish hook in the prefab: tapped)
		Run("tap CommonFooterCtrl OnClickHomeMenu", "tap HomeFooterMenuCtrl EndTween", "tap CommonFooterCtrl OnClickHomeMenu", "tap HomeFooterMenuCtrl EndTween");
		// Two toggles open and then close the menu, so the stored flag reads false.
		Assert.False(Setting.User.IsOpenHomeMenu());
		Run("tap HomeQuestPage OnClickBoss", "tap HomeBossSelectPage OnClickRegainStamina", "tap ConfirmRegainStaminaPopup OnClickRegainStamina", "wait 50");
		Assert.True(Requested("my/recover_stamina"));
		// The confirm popup is gone once the recovery request has been answered.
		Assert.Null(Object.FindObjectOfType<ConfirmRegainStaminaPopup>());
	}

	[Fact]
	public void AreaTurnsRightByItsButtonAndBackBySwipe()
	{
		LogIn();
		// Unlike tap, click names the button object itself rather than a component and its method.
		Run("click ButtonRight", "wait 300");
		// Partitions count from 0, so one turn right moves from 0 to 1, and the dump then lists
		// slimeRoot1.
		Assert.Equal(1, Setting.Home.CurrentPartitionId);
		Assert.Contains("  slimeRoot1\n", GamePlayer.Show());
		// A finger on the swipe area drags left (HomeTouchCtrl turns only while the area is pressed)
		Run("touch FieldChangeSwipeTrigger -300 10", "wait 300");
		Assert.Equal(0, Setting.Home.CurrentPartitionId);
		Assert.Contains("  slimeRoot0\n", GamePlayer.Show());
	}

	[Fact]
	public void PowderSlimesAreHuntedAndGetItemsSendsTheSavedAmounts()
	{
		LogIn();
		Run("tap HomeQuestPage OnClickPowder", "tap UseSlimePowderPopup OnClickUseButton", "wait 600");
		Assert.True(Requested("home/use_free_powder"));
		var ctrl = Object.FindObjectOfType<HomeQuestCtrl>();
		// Only a spawned slime is on the field and can be touched.
		var slime = Object.FindObjectsOfType<HomeMonsterCtrl>().First(m => m.IsSpawned);
		// A finger on the slime: TouchCtrl → HomeQuestCtrl.OnTouchEnd's raycast locks it on
		Run("touch " + slime.name);
		// The slime's collider being off shows that the lock-on took hold.
		Assert.False(slime.GetCollider().enabled);
		// OnHit is fired by hand as the attack animation's event. One hit ends this slime, so the
		// saved hunt count becomes 1.
		Run("wait 10", "tap AnimMeEvent OnHit", "wait 30");
		Assert.Equal(1, Setting.Home.SavedSlimeHuntCount);
		// These are the amounts the hunt saved locally and has not yet sent.
		int penny = Setting.Home.SavedPenny, exp = Setting.Home.SavedExp;
		// The penny counter already shows owned plus saved penny before any request. For example,
		// 1000 owned and 30 saved shows "1030".
		Assert.Contains("pennyAsyncChanger [AsyncChanger] \"" + (User.Me.Amount(Item.Types.Penny) + penny) + "\"", GamePlayer.Show());
		// Marks the log length so that only the requests made after this point are checked.
		int from = Requests().Count;
		ApplicationManager.TrySendItemsToServer(null);
		Run("wait 30");
		// The query carries exp first, then penny and slime_p further on; gachap's value is not
		// checked.
		Assert.Contains(Requests(from), l => l.Contains("/home/get_items exp=" + exp + "&gachap=") && l.Contains("&penny=" + penny + "&slime_p=1"));
		// Once sent, the saved counters are back at 0.
		Assert.Equal(0, Setting.Home.SavedPenny);
		Assert.Equal(0, Setting.Home.SavedSlimeHuntCount);
	}

	[Fact]
	public void BossSeekPlaysTheResultAndReturnsHome()
	{
		LogIn();
		Run("tap HomeQuestPage OnClickBoss", "tap HomeBossSelectPage OnClickSearchBoss");
		Assert.True(Requested("home/seek_boss"));
		Assert.Contains("dragonNameLabel \"はぐれドラゴン\"", GamePlayer.Show());
		// One turn of two cards: their hits and the dragon's defeat are animation events
		Run("wait 300", "tap HomeBossPage OnTap", "wait 200", "tap HomeBossPage OnAttackEffectHit 0", "tap HomeBossPage OnAttackEffectHit 4", "wait 200", "tap HomeBeastCtrl OnDefeatEnd", "wait 300");
		// A tap on the result screen returns to home.
		Run("tap HomeBossPage OnTap");
		Assert.NotNull(Object.FindObjectOfType<HomeQuestPage>());
		Assert.Contains("Label \"レッドドラゴン\"", GamePlayer.Show());
	}
}

// A marked boss with its chase time left (combat_min of many years).
public class HomeChaseTests : PlayerTest
{
	/// <summary>
	/// Set changes the first row of each table: the user's boss is marked, and combat_min is made
	/// large enough that the chase is still on.
	/// </summary>
	public HomeChaseTests() : base(("home/init.json", With("home/init.json", d => Set(d, "user_bosses", "marked", true))), ("init/reload.json", With("init/reload.json", d => Set(d, "bosses", "combat_min", 60000000)))) { }

	[Fact]
	public void ChaseGiveUpAndNoOrbPopup()
	{
		LogIn();
		// For a marked boss, adding a member shows the chase HP and, with no orbs, NoOrbPopup.
		Run("tap HomeQuestPage OnClickBoss", "tap HomeBossSelectPage OnClickedAddMemberButton");
		Assert.Contains("hpLabelForChase \"1000 / 1000\"", GamePlayer.Show());
		Assert.NotNull(Object.FindObjectOfType<NoOrbPopup>());
		Run("tap NoOrbPopup OnClickBoss", "tap HomeBossSelectPage OnClickGiveUpChase", "tap ConfirmGiveUpPopup OnClickCancelChase");
		Assert.True(Requested("home/cancel_chase"));
		Run("tap HomeBossSelectPage OnClickChaseBoss");
		Assert.True(Requested("home/chase_boss"));
		Assert.NotNull(Object.FindObjectOfType<HomeBossPage>());
	}
}

// The event panels DetectEventTerm picks, each from its own master rows in init/reload.
public abstract class HomeEventPanelTest : PlayerTest
{
	public static string Reload(params (string table, string rows)[] tables)
	{
		// Each listed table in _reloads is replaced whole by the parsed rows; if a table is named
		// twice, the later rows win.
		return With("init/reload.json", d => { foreach (var t in tables) d["_reloads"][t.table] = JsonNode.Parse(t.rows); });
	}
	/// <summary>
	/// One term row with times set relative to now, in seconds: opened 7200 before and started 3600
	/// before, ending 86400 and closing 90000 after. The event is therefore running.
	/// </summary>
	public const string Term = "[[\"id\",\"open_at\",\"start_at\",\"end_at\",\"close_at\",\"label\"],[1,\"{now-7200}\",\"{now-3600}\",\"{now+86400}\",\"{now+90000}\",\"Event\"]]";

	protected HomeEventPanelTest(params (string table, string rows)[] tables) : base(("init/reload.json", Reload(tables))) { }

	// The panel is on home with its info button shown; the button opens the web page of the given path.
	protected static void PanelOpens<T>(string button, string method, string path) where T : HomeQuestComponentBase
	{
		LogIn();
		Assert.NotNull(Object.FindObjectOfType<T>());
		Assert.Contains(button, GamePlayer.Show());
		// The component is addressed by T's type name, so T must match the panel's class exactly.
		Run("tap " + typeof(T).Name + " " + method, "wait 30");
		Assert.NotNull(Object.FindObjectOfType<WebViewPage>());
		// Last is used because earlier web views can remain in the scene.
		Assert.EndsWith(path, Object.FindObjectsOfType<UniWebView>().Last().url);
	}
}

public class HomeRankingPanelTests : HomeEventPanelTest
{
	public HomeRankingPanelTests() : base(("guild_ranking_battles", Term)) { }

	[Fact]
	public void RankingBattlePanelOpensItsPage()
	{
		PanelOpens<GuildRankingBattleComponent>("_GuildRankingBattleInfoButton", "OnGuildRankingBattleInfoButton", "/guild_ranking_battle/index");
		// With only the ranking table in term, the ranking panel is shown and not the combined
		// panel.
		Assert.Null(Object.FindObjectOfType<GuildRankingBattleWithEventKingComponent>());
	}
}

public class HomeSpecialRulePanelTests : HomeEventPanelTest
{
	public HomeSpecialRulePanelTests() : base(("guild_battle_events", Term), ("guild_ranking_battles", Term)) { }

	[Fact]
	public void SpecialRulePanelBeatsRankingAndOpensItsPage()
	{
		PanelOpens<SpecialRuleBattleComponent>("_SpecialRuleBattleInfoButton", "OnSpecialRuleBattleInfoButton", "/guild_battle_event/index");
		// With both tables in term, only the special rule panel appears.
		Assert.Null(Object.FindObjectOfType<GuildRankingBattleComponent>());
	}
}

public class HomeRankingWithKingPanelTests : HomeEventPanelTest
{
	public HomeRankingWithKingPanelTests() : base(("guild_ranking_battles", Term), ("guild_battle_event_kings", Term)) { }

	[Fact]
	public void RankingWithOpenKingShowsTheCombinedPanel()
	{
		// WebViewPage swaps the combined URL for the ranking index
		PanelOpens<GuildRankingBattleWithEventKingComponent>("_GuildRankingBattleWithEventKingInfoButton", "OnGuildRankingBattleWithEventKingInfoButton", "/guild_ranking_battle/index");
	}
}

public class HomeKingPanelTests : HomeEventPanelTest
{
	public HomeKingPanelTests() : base(("guild_battle_event_kings", Term)) { }

	[Fact]
	public void KingPanelAndBattleButtonOpenTheKingPage()
	{
		PanelOpens<GuildBattleEventKingComponent>("_GuildBattleKingInfoButton", "OnGuildBattleKingInfoButton", "/guild_battle_event_king/index");
		// Out of battle, home's battle button leads to the same page instead of the prepare page
		Run("tap CommonFooterCtrl OnClickHomeQuest", "wait 100", "tap HomeQuestPage OnClickGuildBattle", "wait 30");
		Assert.Null(Object.FindObjectOfType<GuildBattlePreparePage>());
		// The battle button reuses the king page, so its URL is checked the same way as the info
		// button's.
		Assert.EndsWith("/guild_battle_event_king/index", Object.FindObjectsOfType<UniWebView>().Last().url);
	}
}

// A home banner sent by home/init: shown on home, its tap opens the page it names.
public class HomeBannerTests : PlayerTest
{
	/// <summary>
	/// One banner, kind 10, naming the present page and published from one hour before now to one
	/// hour after.
	/// </summary>
	public HomeBannerTests() : base(("home/init.json", With("home/init.json", d => d["banners"] = JsonNode.Parse("[{\"id\":7,\"kind\":10,\"page_name\":\"present\",\"image_url\":\"banner_present\",\"weight\":1,\"publish_from\":\"{now-3600}\",\"publish_to\":\"{now+3600}\"}]")))) { }

	[Fact]
	public void HomeBannerFromHomeInitOpensItsPage()
	{
		LogIn();
		// Banner 7 is the only row, and it is inside its publish window.
		Assert.Equal(7, HomeBanner.SamplePublished().Id);
		// The image name appears in the server log, so the banner image was fetched.
		Assert.Contains(Requests(), l => l.Contains("banner_present"));
		Run("tap HomeBannerCtrl OnClickHomeBanner", "wait 100");
		Assert.NotNull(Object.FindObjectOfType<PresentPage>());
	}
}

// The king event in term while the user's guild battle runs: the info button hides, the battle button goes to the event page.
public class HomeKingInBattleTests : PlayerTest
{
	static void InBattle(JsonNode d)
	{
		// The battle began 60 seconds before now and ends 3600 after, with no time lost.
		Set(d, "users", "battle_start_at", "{now-60}");
		Set(d, "users", "battle_end_at", "{now+3600}");
		Set(d, "users", "battle_loss_time", 0);
	}

	/// <summary>
	/// The same battle times go into both replies, so whichever loads users last keeps the user in
	/// battle.
	/// </summary>
	public HomeKingInBattleTests() : base(("init/reload.json", With("init/reload.json", d => { d["_reloads"]["guild_battle_event_kings"] = JsonNode.Parse(HomeEventPanelTest.Term); InBattle(d); })),
		("home/init.json", With("home/init.json", InBattle))) { }

	[Fact]
	public void KingInBattleHidesTheInfoButtonAndOpensTheEventPage()
	{
		LogIn();
		Assert.True(User.Me.InBattle);
		Assert.NotNull(Object.FindObjectOfType<GuildBattleEventKingComponent>());
		// The king panel is present, but its info button is absent from the dump.
		Assert.DoesNotContain("_GuildBattleKingInfoButton", GamePlayer.Show());
		Run("tap HomeQuestPage OnClickGuildBattle", "wait 100");
		Assert.NotNull(Object.FindObjectOfType<GuildBattleEventKingPage>());
	}
}
