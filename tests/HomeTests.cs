// J04, J05, J19, J29: home field, boss battle, login bonus, event panels.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Object = UnityEngine.Object;

public class HomeTests : PlayerTest
{
	// The sample data with a capture event in term and today's login reward in home/init.
	static void StartWithEventAndLoginBonus()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", "home-" + Guid.NewGuid().ToString("N"));
		foreach (string f in Directory.GetFiles(StandInServer.DefaultDataDir, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, Path.GetRelativePath(StandInServer.DefaultDataDir, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		string init = Path.Combine(dir, "home", "init.json");
		var doc = JsonNode.Parse(File.ReadAllText(init));
		doc["_reloads"]["capture_events"] = JsonNode.Parse("[[\"id\",\"term_from\",\"term_to\",\"label\"],[1,\"2020-01-01 00:00:00\",\"2099-12-31 23:59:59\",\"Capture\"]]");
		doc["_reloads"]["capture_rewards"] = JsonNode.Parse("[[\"id\",\"kind\",\"point\",\"item_id\",\"amount\",\"capture_event_id\"],[1,1,100,41,1000,1],[2,3,500,11,100,1]]");
		doc["_reloads"]["user_captures"] = JsonNode.Parse("[[\"id\",\"user_id\",\"point\"],[1,1,40]]");
		doc["user_login_rewards"] = JsonNode.Parse("[{\"id\":1,\"user_id\":1,\"login_reward_id\":1,\"counter\":2,\"total_counter\":2}]");
		File.WriteAllText(init, doc.ToJsonString());
		GamePlayer.Stop();
		GamePlayer.Start(dir, Path.Combine(dir, "persistent"), 0);
	}

	[Fact]
	public void J19_J29_LoginBonusAndCapturePanelShowOnHome()
	{
		StartWithEventAndLoginBonus();
		LogIn();
		Assert.NotNull(Object.FindObjectOfType<LoginBonusPopup>());
		string shown = GamePlayer.Show();
		Assert.Contains("NormalLoginBonusItemLabel \"ペニー\\n2000P\"", shown);
		Assert.Contains("_TotalCapturePLabel \"40\"", shown);
	}

	[Fact]
	public void J04_PowderSlimesAreHuntedAndGetItemsSendsTheSavedAmounts()
	{
		LogIn();
		Run("tap HomeQuestPage OnClickPowder", "tap UseSlimePowderPopup OnClickUseButton", "wait 600");
		Assert.True(Requested("home/use_free_powder"));
		var ctrl = Object.FindObjectOfType<HomeQuestCtrl>();
		var slime = Object.FindObjectsOfType<HomeMonsterCtrl>().First(m => m.IsSpawned);
		// What a touch on the slime does (HomeQuestCtrl.OnTouchEnd's raycast hit)
		slime.Lockon();
		ctrl.LockonMonsterCtrls.Add(slime);
		Run("wait 10", "tap AnimMeEvent OnHit", "wait 30");
		Assert.Equal(1, Setting.Home.SavedSlimeHuntCount);
		int penny = Setting.Home.SavedPenny, exp = Setting.Home.SavedExp;
		Assert.Contains("pennyAsyncChanger [AsyncChanger] \"" + (User.Me.Amount(Item.Types.Penny) + penny) + "\"", GamePlayer.Show());
		int from = Requests().Count;
		ApplicationManager.TrySendItemsToServer(null);
		Run("wait 30");
		Assert.Contains(Requests(from), l => l.Contains("/home/get_items exp=" + exp + "&gachap=") && l.Contains("&penny=" + penny + "&slime_p=1"));
		Assert.Equal(0, Setting.Home.SavedPenny);
		Assert.Equal(0, Setting.Home.SavedSlimeHuntCount);
	}

	[Fact]
	public void J05_BossSeekPlaysTheResultAndReturnsHome()
	{
		LogIn();
		Run("tap HomeQuestPage OnClickBoss", "tap HomeBossSelectPage OnClickSearchBoss");
		Assert.True(Requested("home/seek_boss"));
		Assert.Contains("dragonNameLabel \"はぐれドラゴン\"", GamePlayer.Show());
		// One turn of two cards: their hits and the dragon's defeat are animation events
		Run("wait 300", "tap HomeBossPage OnTap", "wait 200", "tap HomeBossPage OnAttackEffectHit 0", "tap HomeBossPage OnAttackEffectHit 4", "wait 200", "tap HomeBeastCtrl OnDefeatEnd", "wait 300");
		Run("tap HomeBossPage OnTap");
		Assert.NotNull(Object.FindObjectOfType<HomeQuestPage>());
		Assert.Contains("Label \"レッドドラゴン\"", GamePlayer.Show());
	}
}
