using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;

public class GuildBattleTests : PlayerTest
{
	internal static void EnterBattle()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle", "tap GuildBattlePreparePage OnClickBattle", "wait 30");
	}

	// A command does not wait for PubSub's long poll: step until its first answer is in (the next poll has started).
	// guild_battles/init's document with the battle ending at another time than the sample's hour from now
	internal static string EndAt(string init, string at) => init.Replace("\"end_at\":\"{now+3600}\"", "\"end_at\":\"" + at + "\"");

	internal static void PubSubAnswered()
	{
		for (int i = 0; i < 5000 && Requests().Count(l => l.Contains(" /sub/s3cr3t-guild-1")) < 2; i++) EngineLoop.Step();
	}

	[Fact]
	public void BattleSkillHeartAndCheerAreSentAndRepliesShown()
	{
		EnterBattle();
		PubSubAnswered();
		Assert.NotNull(Object.FindObjectOfType<GuildBattlePage>());
		// PubSub: the log and the statuses it carries
		Assert.Contains("TextLabel \"SampleUserのファイアボール！Rivalに300のダメージ\"", GamePlayer.Show());
		Assert.Equal(900, GuildDataManager.Instance.HitPoint);
		Assert.Equal(700, GuildDataManager.Instance.GuildBattle.EnemyStatus.HP(EnemyGuildUser.Models.Find(101)));

		Run("tap PopupCtrl ShowAssaultPopup", "click SkillItemPrefab(Clone)", "wait 100");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action kind=Assault&skill_id=1&"));
		Assert.Equal(40, GuildDataManager.Instance.ActionPoint);
		Assert.True(EngineLoop.RunUntil(() => GamePlayer.Show().Contains("apLabel \"40\""), 5000)); // the header's AP counts down for 0.5 s

		Run("tap PopupCtrl ShowHeartPopup", "click InvokeDragonSkill");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action kind=heart&heart_id=1&"));
		// The dragon's prepare scene holds 4.5 s, and game time runs on the wall clock while PubSub's poll is out
		Assert.True(EngineLoop.RunUntil(() => GuildDataManager.Instance.EnableUIUpdate, 20000));

		Run("tap PopupCtrl ShowAllyMemberListPopup", "click Yell/YellButton");
		Assert.True(Requested("guild_battles/users"));
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/cheer user_id=2&"));
		Assert.Equal(2, GuildDataManager.Instance.RemainCheers);
	}
}

// Two assault skills on the user's line: the assault page lists both and the chosen one is sent.
public class GuildBattleTwoSkillsTests : PlayerTest
{
	public GuildBattleTwoSkillsTests() : base(("init/reload.json", With("init/reload.json", d => { Set(d, "user_deck_skills", "skill_id", 4); Set(d, "user_deck_skills", "line", 1); }))) { }

	[Fact]
	public void AssaultPageListsTwoSkillsAndSendsTheChosenOne()
	{
		GuildBattleTests.EnterBattle();
		Run("tap PopupCtrl ShowAssaultPopup");
		var show = GamePlayer.Show();
		Assert.Contains("LabelSkillName \"継承の心得\"", show);
		Assert.Contains("LabelSkillName \"ファイアボール\"", show);
		Run("click SkillItemPrefab(Clone)", "wait 100");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action kind=Assault&skill_id=1&"));
	}
}

// The battle's end time has passed: the page goes back to the prepare page.
public class GuildBattleEndTests : PlayerTest
{
	public GuildBattleEndTests() : base(("guild_battles/init.json",
		GuildBattleTests.EndAt(File.ReadAllText(Path.Combine(StandInServer.DefaultDataDir, "guild_battles/init.json")), "{now-1}"))) { }

	[Fact]
	public void BattleEndGoesBackToThePreparePage()
	{
		GuildBattleTests.EnterBattle();
		Assert.Null(Object.FindObjectOfType<GuildBattlePage>());
		Assert.NotNull(Object.FindObjectOfType<GuildBattlePreparePage>());
		Assert.Equal(3, Requests().Count(l => l.Contains(" /guild_battles/init ")));
	}
}

// The user has no AP: a skill is refused, the recover popup offers the daily recovery.
public class GuildBattleNoApTests : PlayerTest
{
	public GuildBattleNoApTests() : base(("home/init.json", With("home/init.json", d => Set(d, "users", "ap", 0)))) { }

	[Fact]
	public void SkillWithoutApIsRefusedAndRecoverPopupRecovers()
	{
		GuildBattleTests.EnterBattle();
		Run("tap PopupCtrl ShowAssaultPopup", "click SkillItemPrefab(Clone)");
		Assert.DoesNotContain(Requests(), l => l.Contains("/guild_battles/action "));
		Assert.Contains("AP不足のため使用できません。", GamePlayer.Show());

		Run("tap PopupCtrl ShowApHealPopup", "tap PopupCtrl Ap50heal");
		Assert.True(Requested("guild_battles/recover_ap_daily"));
	}
}

// The prepare page's history lists the server's battles; its detail popup opens the battle's log page.
public class GuildBattleHistoryTests : PlayerTest
{
	[Fact]
	public void HistoryAndLogPagesListWhatTheServerSent()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle", "tap GuildBattlePreparePage OnClickBattleHistory");
		Assert.Contains("BattleEnemyName \"対戦相手：ライバルギルド\"", GamePlayer.Show());
		Run("tap BattleResultItemCtrl OnClickDetail", "tap BattleResultDetailPopup OnClickShowBattleLog");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/logs guild_battle_id=1&page=1&rows=10&"));
		Assert.Null(Object.FindObjectOfType<BattleResultDetailPopup>());
		var show = GamePlayer.Show();
		Assert.Contains("log_001 [BattleLogItemCtrl]", show);
		Assert.Contains("ShortTextLabel \"ファイアボール\"", show);
	}
}

// A battle with no logs: the detail popup stays and says so.
public class GuildBattleNoLogsTests : PlayerTest
{
	public GuildBattleNoLogsTests() : base(("guild_battles/logs.json", "{\"logs\":{\"list\":[],\"total_pages\":1,\"total_count\":0,\"current_page\":1}}")) { }

	[Fact]
	public void NoLogsKeepsTheDetailPopupWithAnAlert()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle", "tap GuildBattlePreparePage OnClickBattleHistory",
			"tap BattleResultItemCtrl OnClickDetail", "tap BattleResultDetailPopup OnClickShowBattleLog");
		Assert.NotNull(Object.FindObjectOfType<BattleResultDetailPopup>());
		Assert.Null(Object.FindObjectOfType<GuildBattleLogPage>());
		Assert.Contains("戦況履歴がありません。", GamePlayer.Show());
	}
}

// The server refuses the guild battle's first request: the page is not left, and Back works again.
public class GuildBattleRefusedTests : PlayerTest
{
	public GuildBattleRefusedTests() : base(("my_guilds/histories.json", "{\"_errors\":[\"ただいま混み合っています\"]}")) { }

	[Fact]
	public void RefusedEntryStaysHomeWithBackEnabled()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle");
		Assert.Null(Object.FindObjectOfType<GuildBattlePreparePage>());
		string show = GamePlayer.Show();
		Assert.Contains("ただいま混み合っています", show);
		Assert.DoesNotContain("backButtonDisable", show);
	}
}

// A log with a reactive skill's damages (user ids to amounts): the log page still lists it.
public class GuildBattleReactiveLogTests : PlayerTest
{
	public GuildBattleReactiveLogTests() : base(("guild_battles/logs.json", With("guild_battles/logs.json", d =>
		d["logs"]["list"][0]["reactive_skills"] = JsonNode.Parse("[{\"guild_user_id\":1,\"level\":1,\"skill_id\":1,\"damages\":{\"1\":120}}]")))) { }

	[Fact]
	public void LogWithReactiveSkillDamagesIsListed()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle", "tap GuildBattlePreparePage OnClickBattleHistory",
			"tap BattleResultItemCtrl OnClickDetail", "tap BattleResultDetailPopup OnClickShowBattleLog");
		Assert.Contains("log_001 [BattleLogItemCtrl]", GamePlayer.Show());
	}
}

// The king event is in term and the user's match is on: the header's guild battle button opens the king page.
public class GuildBattleEventKingTests : PlayerTest
{
	public GuildBattleEventKingTests() : base(("init/reload.json", With("init/reload.json", d => Doc(d, true))), ("home/init.json", With("home/init.json", d => Doc(d, false))), ("guild_battles/init.json", With("guild_battles/init.json", Init))) { }

	static JsonNode Rows(params object[][] rows) => JsonNode.Parse(System.Text.Json.JsonSerializer.Serialize(rows));

	internal static void Doc(JsonNode doc, bool master)
	{
		var r = doc["_reloads"];
		Set(doc, "users", "battle_start_at", "{now-600}");
		Set(doc, "users", "battle_end_at", "{now+3600}");
		if (master)
		{
			r["guild_battle_event_kings"] = Rows(new object[] { "id", "open_at", "start_at", "end_at", "close_at", "guild_ranking_battle_id", "label", "description", "kind" }, new object[] { 1, "{now-7200}", "{now-3600}", "{now+3600}", "{now+7200}", 0, "竜撃戦", "", 1 });
			r["kings"] = Rows(new object[] { "id", "name", "label", "flavor_text", "region_count", "publish_at", "beast_id" }, new object[] { 1, "king", "キングドラゴン", "", 1, "2020-01-01 00:00:00", 1 });
			// HP 80% is inside the attack-B band 90..70: the dragon announces attack B on entry
			r["king_hp_actions"] = Rows(new object[] { "id", "king_id", "pattern_kind", "hp_rate_from", "hp_rate_to", "command_kind" }, new object[] { 1, 1, 1, 90, 70, 31 });
			r["specials"] = Rows(new object[] { "id", "name", "label", "text", "flavor_text", "minimum_damage", "atk_dfn_sum_factor", "card_id", "skill_id" }, new object[] { 1, "hero", "英雄召喚", "英雄が現れる", "", 100, 1.0, 2, 1 });
		}
	}

	internal static void Init(JsonNode doc)
	{
		var gb = doc["guild_battle"].AsObject();
		gb.Remove("enemy_match");
		gb["special_id"] = 1;
		gb["enemy_king"] = JsonNode.Parse("{\"created_at\":\"{now-600}\",\"id\":1,\"guild_battle_match_id\":1,\"king_id\":1,\"hp\":8000,\"max_hp\":10000,\"level\":3,\"ai_pattern\":1,\"status\":1,\"power_factor\":100,\"damage_factor\":100,\"max_barrier_hp\":0,\"barrier_hp\":0,\"last_dragon_damage\":0,\"ap_recover_interval\":60,\"ap_recover_amount\":5,\"special_enabled_at\":\"{now-60}\"}");
	}

	[Fact]
	public void KingPageSendsSkillHeartAndSpecialAsActionKing()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle", "wait 30");
		Assert.NotNull(Object.FindObjectOfType<GuildBattleEventKingPage>());
		Assert.Equal(8000, GuildDataManager.Instance.GuildBattleKing.Hp);
		Assert.True(GameObject.Find("KingDragon01").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HintAttackB_From_IdleNormal"));
		Assert.True(GuildDataManager.Instance.EnableUIUpdate);
		var show = GamePlayer.Show();
		Assert.Contains("kingNameLabel \"キングドラゴン\"", show);
		Assert.Contains("TextLabel \"SampleUserのファイアボール！Rivalに300のダメージ\"", show);

		Run("tap PopupCtrlForGuildBattleEventKing ShowAssaultPopup", "click SkillItemPrefab(Clone)", "wait 100");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action_king kind=Assault&skill_id=1&"));
		Assert.Equal(40, GuildDataManager.Instance.ActionPoint);

		Run("tap PopupCtrlForGuildBattleEventKing ShowHeartPopup", "click InvokeDragonSkill", "wait 200");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action_king kind=heart&heart_id=1&"));

		Run("tap PopupCtrlForGuildBattleEventKing ShowHeroPopup", "tap PopupCtrlForGuildBattleEventKing InvokeSpecialSelf", "wait 200");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action_king kind=special&"));
	}
}

// The king battle's end time has passed: the king page goes back to the prepare page.
public class GuildBattleEventKingEndTests : PlayerTest
{
	public GuildBattleEventKingEndTests() : base(("init/reload.json", With("init/reload.json", d => GuildBattleEventKingTests.Doc(d, true))), ("home/init.json", With("home/init.json", d => GuildBattleEventKingTests.Doc(d, false))),
		("guild_battles/init.json", GuildBattleTests.EndAt(With("guild_battles/init.json", GuildBattleEventKingTests.Init), "{now-1}"))) { }

	[Fact]
	public void KingBattleEndGoesBackToThePreparePage()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle", "wait 30");
		Assert.Null(Object.FindObjectOfType<GuildBattleEventKingPage>());
		Assert.NotNull(Object.FindObjectOfType<GuildBattlePreparePage>());
	}
}

// An ally is stunned: a skill for stunned allies (activate_switch_kind 12) is offered and sent.
public class GuildBattleStunnedAllyTests : PlayerTest
{
	public GuildBattleStunnedAllyTests() : base(("init/reload.json", With("init/reload.json", d => Set(d, "skills", "activate_switch_kind", 12))),
		("guild_battles/init.json", With("guild_battles/init.json", d => d["guild_battle"]["status"]["hp1"] = 0)), ("sub.json", With("sub.json", d => d["status"]["hp1"] = 0))) { }

	[Fact]
	public void SkillForStunnedAlliesIsSentWhileAnAllyIsStunned()
	{
		GuildBattleTests.EnterBattle();
		Run("tap PopupCtrl ShowAssaultPopup", "click SkillItemPrefab(Clone)", "wait 100");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action kind=Assault&skill_id=1&"));
	}
}

// Over an hour is left: the header counts the whole minutes down (90 minutes show as 89:59 at first).
public class GuildBattleLongTests : PlayerTest
{
	public GuildBattleLongTests() : base(("guild_battles/init.json",
		GuildBattleTests.EndAt(File.ReadAllText(Path.Combine(StandInServer.DefaultDataDir, "guild_battles/init.json")), "{now+5400}"))) { }

	[Fact]
	public void HeaderCountdownKeepsTheHours()
	{
		GuildBattleTests.EnterBattle();
		Assert.Equal("89:", GameObject.Find("TimeMinutes").GetComponent<SpriteLabel>().text);
	}
}
