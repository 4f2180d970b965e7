using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

public class TutorialTests : PlayerTest
{
	public TutorialTests()
	{
		// a new process: the branch flags start cleared
		TutorialManager.FLAG_RECOMMEND_SERIF = TutorialManager.FLAG_MAKEGUILD_SERIF = false;
	}

	static string Story(int taps) { return string.Concat(Enumerable.Repeat("tap StoryViewer Tap\n", taps)); }

	static void RunLines(string lines) { foreach (string line in lines.Split('\n')) Run(line); }

	// A restart with the sample user part-way through the tutorial: reload answers the user unfinished and in no guild.
	static string RestartMidway(TutorialData.TutorialProgress progress, params (string path, string json)[] documents)
	{
		string dir = DataWith(documents.Prepend(("init/reload.json", With("init/reload.json", doc =>
		{
			Set(doc, "users", "tutorial_finished_at", null);
			var tables = doc["_reloads"].AsObject();
			foreach (var t in tables.Where(t => t.Key.StartsWith("guild") || t.Key == "daily_want_backs").ToList())
				tables[t.Key] = new JsonArray(t.Value[0].DeepClone());
		}))).ToArray());
		RestartAtTitle(dir, () => { Setting.User.UserKey = SampleUserKey; Setting.User.TutorialProgress = progress; });
		return dir;
	}

	// The app started again on the same data and the same stored state, then the title's start.
	static void RestartAtTitle(string dir, System.Action before = null)
	{
		Restart(dir, Path.Combine(dir, "persistent"));
		before?.Invoke();
		Run("tap TitlePage NormalStart", "wait 300");
	}

	// From the colosseum's first line: the staged guild battle. The attack popup and the heart popup are opened as their buttons
	// would, the highlighted skill and dragon skill are tapped, the skill effect's end is its animation's event; then the result.
	static void PlayGuildBattle()
	{
		const string attack = "tap PopupCtrl ShowAssaultPopup\ntap StoryViewer Tap\nclick SkillItemPrefab(Clone)\nwait 100\ntap SkillEffectSetting TurnSkillEffectWaiting\nwait 300";
		RunLines(Story(15) + attack);
		Assert.Contains("うわぁー", Object.FindObjectOfType<StoryViewer>().TextLabelL.text);
		Assert.Equal("359,923", GameObject.Find("AsyncPlayerBP").GetComponent<SpriteLabel>().text);
		RunLines(Story(5) + "tap PopupCtrl ShowHeartPopup\ntap StoryViewer Tap\nclick InvokeDragonSkill\nwait 300");
		Assert.Equal("1:00", GameObject.Find("PlayerDragonTimeLabel").GetComponent<UILabel>().text);
		RunLines(Story(3) + "wait 300\n" + attack);
		Assert.Equal("659,923", GameObject.Find("AsyncPlayerBP").GetComponent<SpriteLabel>().text);
		RunLines(Story(3) + "wait 300");
		Assert.Equal(TutorialData.TutorialProgress.BattleEnd, Setting.User.TutorialProgress);
		Assert.NotNull(Object.FindObjectOfType<TutorialResultPage>());
	}

	const string RookieGuild = "{\"guilds\":{\"list\":[{\"id\":7,\"label\":\"ルーキーギルド\",\"auto_approval\":true,\"capacity\":20,\"users_count\":5,\"grade_id\":1,\"leader_card_id\":2,"
		+ "\"guild_search\":{\"id\":7,\"rookie\":true,\"needed_level_id\":1,\"first_mood_id\":1,\"second_mood_id\":2,\"guild_id\":7}}],\"total_pages\":1,\"total_count\":1,\"current_page\":1}}";

	[Fact]
	public void NewUserPlaysTheWholeTutorialToHome()
	{
		RunLines("tap TitlePage NormalStart\nwait 600\ntap WakeUp Wake\ntap TutorialStartEffectTrigger OnTutorialStartEffectEnd\n" + Story(17));
		Assert.Equal("GachaEffect", Application.loadedLevelName);
		RunLines(Story(6) + "touch\nwait 300\ntouch\n" + Story(4));
		Assert.NotNull(Object.FindObjectOfType<UserRegisterPage>());

		// an empty name is refused before any request
		Run("tap UserRegisterPage OnRegisterButtonClick");
		Assert.False(Requested("init/register_user_label_and_invite_code"));

		RunLines("type input Hero\ntap UserRegisterPage OnRegisterButtonClick\n" + Story(2));
		Assert.Contains(Requests(), l => l.Contains("/init/register_user_label_and_invite_code label=Hero&"));
		Assert.Equal(TutorialData.TutorialProgress.NameRegister, Setting.User.TutorialProgress);
		Assert.Equal("HomeQuest", Application.loadedLevelName);
		Assert.True(TutorialManager.Instance.NowTutorial);
		Assert.Contains("召喚バトル", Object.FindObjectOfType<StoryViewer>().TextLabelL.text);

		// part 2: the tutorial's slime is touched; the hero's hit (an animation event) kills it and the tutorial goes on
		RunLines(Story(6) + "wait 30\ntouch " + System.Linq.Enumerable.First(Object.FindObjectsOfType<HomeMonsterCtrl>(), m => m.partitionId == 0).name + "\nwait 60\ntap AnimMeEvent OnHit\nwait 100");
		Assert.Contains("うまくやっつけたね", Object.FindObjectOfType<StoryViewer>().TextLabelL.text);

		// part 2 goes on: a left turn, the fifteen slimes there locked on one by one, each felled by a hit of the hero
		RunLines(Story(3) + "tap HomeQuestCtrl TurnBGLeft\nwait 100\n" + Story(5) + "wait 60");
		var slimes = Object.FindObjectsOfType<HomeMonsterCtrl>().Where(m => m.partitionId != 0).ToList();
		Assert.Equal(15, slimes.Count);
		RunLines(string.Concat(slimes.Select(m => "touch " + m.name + "\n")) + string.Concat(Enumerable.Repeat("tap AnimMeEvent OnHit\nwait 30\n", 15)) + "wait 100");
		Assert.Contains("やったね", Object.FindObjectOfType<StoryViewer>().TextLabelL.text);

		// the tutorial's dragon: two scripted turns (effect hits and the dragon's impacts are animation events), then the egg at home
		RunLines(Story(6) + "wait 30\ntouch\nwait 100\n" + Story(1) + "wait 300");
		Assert.Equal("HomeBoss", Application.loadedLevelName);
		RunLines(Story(3) + "wait 60\ntap HomeBossPage OnTap\nwait 200\ntap HomeBossPage OnAttackEffectHit 0\nwait 60\ntap HomeBossPage OnAttackEffectHit 4\nwait 300\n"
			+ "tap HomeBattleCtrl OnImpact\nwait 60\ntap HomeBattleCtrl OnImpact\nwait 60\ntap HomeBattleCtrl OnImpact\nwait 600\n" + Story(4) + "wait 30\ntap StoryViewer Tap\nwait 60\n"
			+ "tap HomeBossPage OnTap\nwait 200\ntap HomeBossPage OnAttackEffectHit 0\nwait 60\ntap HomeBossPage OnAttackEffectHit 4\nwait 600\ntap HomeBeastCtrl OnDefeatEnd\nwait 300\n" + Story(2) + "wait 300");
		Assert.Equal("HomeQuest", Application.loadedLevelName);
		Assert.Contains("本当にドラゴンが仲間に", Object.FindObjectOfType<StoryViewer>().TextLabelL.text);

		// back to the colosseum, the staged guild battle, the result, a new guild, home
		RunLines(Story(2) + "wait 300");
		PlayGuildBattle();
		RunLines(Story(8) + "tap TutorialResultPage OnUserRegister\nwait 300\ntap TutorialGuildPage OnClickMakeGuild\n" + Story(4) + "tap TutorialMakeGuildEndPage OnUserRegister\nwait 300");
		Assert.True(Requested("init/finish_tutorial2"));
		Assert.True(Requested("init/setting_for_tutorial_finish"));
		Assert.False(TutorialManager.Instance.NowTutorial);
		Assert.Equal("HomeQuest", Application.loadedLevelName);
	}

	[Fact]
	public void RestartAfterHomeQuestResumesAtColosseumAndPlaysTheBattle()
	{
		RestartMidway(TutorialData.TutorialProgress.HomeQuest);
		Assert.Equal("SceneForTutorialColosseum", Application.loadedLevelName);
		Assert.Contains("お待ちしておりました", Object.FindObjectOfType<StoryViewer>().TextLabelL.text);
		PlayGuildBattle();
	}

	[Fact]
	public void RestartAfterBattleJoinsRecommendedGuildAndResumesAfterJoin()
	{
		string dir = RestartMidway(TutorialData.TutorialProgress.BattleEnd, ("guilds/recommended_guild.json", RookieGuild));
		RunLines(Story(7) + "tap TutorialResultPage OnUserRegister\nwait 300\ntap TutorialGuildPage OnClickRecommend\nwait 100");
		Assert.Single(Object.FindObjectsOfType<GuildSearchItem>());
		// the confirm dialog, then "joined"
		RunLines("tap GuildSearchItem PushApplyButton\nclick close_closeBtn\nwait 100\nclick close_closeBtn\nwait 100");
		Assert.Contains(Requests(), l => l.Contains("/guilds/join_for_tutorial guild_id=7&"));
		Assert.Equal(7, User.Me.GuildUser.GuildId);
		Assert.Equal(TutorialData.TutorialProgress.Recommend, Setting.User.TutorialProgress);
		Assert.NotNull(Object.FindObjectOfType<TutorialMakeGuildEndPage>());

		RestartAtTitle(dir);
		Assert.Equal("SceneForTutorialMakeGuildEnd", Application.loadedLevelName);
		Assert.Contains("加入が", Object.FindObjectOfType<StoryViewer>().TextLabelL.text);
		RunLines(Story(10) + "tap TutorialMakeGuildEndPage OnUserRegister\nwait 300");
		Assert.True(Requested("init/setting_for_tutorial_finish"));
		Assert.Equal("HomeQuest", Application.loadedLevelName);
	}

	[Fact]
	public void RestartAfterNameRegisterResumesOnRegisterPageThenHome()
	{
		RestartMidway(TutorialData.TutorialProgress.NameRegister);
		Assert.False(Requested("init/tutorial_start"));
		Assert.NotNull(Object.FindObjectOfType<UserRegisterPage>());
		Run("tap StoryViewer Tap", "tap StoryViewer Tap");
		Assert.Equal("HomeQuest", Application.loadedLevelName);
	}

	[Fact]
	public void RestartAfterBattleMakesGuildAndFinishesAtHome()
	{
		RestartMidway(TutorialData.TutorialProgress.BattleEnd);
		Assert.NotNull(Object.FindObjectOfType<TutorialResultPage>());
		RunLines(Story(7) + "tap TutorialResultPage OnUserRegister\nwait 300");
		Assert.True(Requested("init/finish_tutorial2"));
		Assert.True(Requested("guilds/recommended_guild"));
		RunLines("tap TutorialGuildPage OnClickMakeGuild\n" + Story(4));
		Assert.Contains(Requests(), l => l.Contains("/guilds/update_label text=SampleUser団"));
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/update_approval auto_approval=0"));
		Assert.Equal(TutorialData.TutorialProgress.MakeGuild, Setting.User.TutorialProgress);
		Assert.False(Requested("init/setting_for_tutorial_finish"));

		RunLines("tap TutorialMakeGuildEndPage OnUserRegister\nwait 300");
		Assert.True(Requested("init/setting_for_tutorial_finish"));
		Assert.False(TutorialManager.Instance.NowTutorial);
		Assert.True(User.Me.IsTutorialFinished());
		Assert.Equal("HomeQuest", Application.loadedLevelName);
	}
}
