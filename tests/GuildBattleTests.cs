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

	[Fact]
	public void J22_BattleSkillHeartAndCheerAreSentAndRepliesShown()
	{
		EnterBattle();
		Assert.NotNull(Object.FindObjectOfType<GuildBattlePage>());
		// PubSub: the log and the statuses it carries
		Assert.Contains("TextLabel \"SampleUserのファイアボール！Rivalに300のダメージ\"", GamePlayer.Show());
		Assert.Equal(900, GuildDataManager.Instance.HitPoint);
		Assert.Equal(700, GuildDataManager.Instance.GuildBattle.EnemyStatus.HP(EnemyGuildUser.Models.Find(101)));

		Run("tap PopupCtrl ShowAssaultPopup", "click SkillItemPrefab(Clone)", "wait 100");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action kind=Assault&skill_id=1&"));
		Assert.Equal(40, GuildDataManager.Instance.ActionPoint);
		Assert.Contains("apLabel \"40\"", GamePlayer.Show());

		Run("tap PopupCtrl ShowHeartPopup", "click InvokeDragonSkill", "wait 200");
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/action kind=heart&heart_id=1&"));
		Assert.True(GuildDataManager.Instance.EnableUIUpdate);

		Run("tap PopupCtrl ShowAllyMemberListPopup", "click Yell/YellButton");
		Assert.True(Requested("guild_battles/users"));
		Assert.Contains(Requests(), l => l.Contains("/guild_battles/cheer user_id=2&"));
		Assert.Equal(2, GuildDataManager.Instance.RemainCheers);
	}
}

// The battle's end time has passed: the page goes back to the prepare page.
public class GuildBattleEndTests : PlayerTest
{
	public GuildBattleEndTests() : base(("guild_battles/init.json",
		File.ReadAllText(Path.Combine(StandInServer.DefaultDataDir, "guild_battles/init.json")).Replace("\"end_at\":\"{now+3600}\"", "\"end_at\":\"{now-1}\""))) { }

	[Fact]
	public void J22_BattleEndGoesBackToThePreparePage()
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
	public GuildBattleNoApTests() : base(("home/init.json", NoAp())) { }

	static string NoAp()
	{
		var doc = JsonNode.Parse(File.ReadAllText(Path.Combine(StandInServer.DefaultDataDir, "home/init.json")));
		var users = doc["_reloads"]["users"].AsArray();
		int ap = users[0].AsArray().Select(c => (string)c).ToList().IndexOf("ap");
		users[1][ap] = 0;
		return doc.ToJsonString();
	}

	[Fact]
	public void J22_SkillWithoutApIsRefusedAndRecoverPopupRecovers()
	{
		GuildBattleTests.EnterBattle();
		Run("tap PopupCtrl ShowAssaultPopup", "click SkillItemPrefab(Clone)");
		Assert.DoesNotContain(Requests(), l => l.Contains("/guild_battles/action "));
		Assert.Contains("AP不足のため使用できません。", GamePlayer.Show());

		Run("tap PopupCtrl ShowApHealPopup", "tap PopupCtrl Ap50heal");
		Assert.True(Requested("guild_battles/recover_ap_daily"));
	}
}
