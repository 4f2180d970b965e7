/*
 * Drives the present box, the home mission list and the bingo quiz with the game's own taps. Each
 * step is checked against the requests the in-process server logged and against the scene dump
 * from GamePlayer.Show. Where a request may already have been sent earlier, the test first takes
 * the log's length and passes it to Requested, so only later requests count. OpenMissionList is
 * shared with MissionWithoutRewardTests. ServerRefuses swaps the running server for one on the
 * same port, so replies after that point are refusals.
 */
using System;
using System.IO;
using GameServer;
using UnityEngine;
using Object = UnityEngine.Object;

public class PresentMissionTests : PlayerTest
{
	// Home's mission list, its story tapped on until the rewards are claimed (home/accept_all_mission_rewards).
	internal static void OpenMissionList()
	{
		LogIn();
		Run("tap HomeQuestPage OnClickHomeMission", "wait 200", "tap HomeBingoMissionPopup OpenNorlamMission");
		// Taps the story at most 12 times and stops as soon as the claim request is logged. The
		// cap keeps a story that never sends it from looping, and the callers' own Requested
		// assertion then fails.
		for (int i = 0; i < 12 && !Requested("home/accept_all_mission_rewards"); i++) Run("tap StoryViewer Tap");
	}

	// Answers every later request from an empty data folder (`_errors`), as a server refusing it.
	static void ServerRefuses()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", "refusing");
		Directory.CreateDirectory(dir);
		// The port is read before Stop so the new server listens where the game already sends its
		// requests, since the run keeps one port.
		int port = GamePlayer.Server.Port;
		GamePlayer.Server.Stop();
		GamePlayer.Server = new StandInServer(dir, port);
		GamePlayer.Server.Start();
	}

	[Fact]
	public void PresentBoxListsAndAcceptsOneAndAll()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickPresent");
		Assert.True(Requested("my/presents"));
		Assert.Contains("\"ログインボーナス\"", GamePlayer.Show());
		Assert.Matches("Etc \\[BadgeCtrl\\]\n +NumLabel \"1\"", GamePlayer.Show()); // the reply's etc_num on its tab
		// n marks the log's length before the tap, so the next Requested ignores any accept
		// request logged earlier.
		int n = Requests().Count;
		Run("tap PresentItemCtrl OnClickRecieve");
		Assert.True(Requested("my/accept_present present_id=1&current_page=1", n));
		Assert.Contains("nameLabel \"ペニー\"", GamePlayer.Show());
		n = Requests().Count;
		Run("tap PresentPage ChangeTabNormalEtc", "tap PresentPage OnClickAcceptAllPresentButton");
		Assert.True(Requested("my/accept_presents kind=Item&current_page=1", n));
	}

	[Fact]
	public void AcceptRefusedByServerShowsAlertAndKeepsList()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickPresent");
		// The swap comes after the present list has loaded, so only the accept-all request meets
		// the refusing server, and the list drawn before must stay on screen beside the alert.
		ServerRefuses();
		Run("tap PresentPage OnClickAcceptAllPresentButton");
		Assert.True(Requested("my/accept_presents"));
		string shown = GamePlayer.Show();
		Assert.Contains("60_AlertPanel", shown);
		Assert.Contains("present_item_001", shown);
		Assert.DoesNotContain("id_001", shown);
	}

	[Fact]
	public void MissionListAcceptsRewardsAndShowsCompleted()
	{
		PresentMissionTests.OpenMissionList();
		Assert.True(Requested("home/accept_all_mission_rewards"));
		Assert.Contains("報酬はプレゼントから受け取れるよ", GamePlayer.Show());
		Run("tap HomeMissionListPopup OnClickGoDone");
		Assert.True(Requested("home/completed_missions"));
		Assert.Contains("timeTitleLabel \"達成：\"", GamePlayer.Show());
	}

	[Fact]
	public void BingoBoardAndQuizSendsDoneOnlyWhenAllRight()
	{
		LogIn();
		Run("tap HomeQuestPage OnClickHomeMission", "wait 200");
		Assert.True(Requested("bingo_missions/update"));
		var popup = Object.FindObjectOfType<HomeBingoMissionPopup>();
		Assert.Equal(9, popup.GetComponentsInChildren<UIEventTrigger>().Length - 1);
		Run("click PanelRoots4/BingoPanelPrefab(Clone)");
		Assert.Contains("MissionQuizStatus \"0/2問正解！\"", GamePlayer.Show());
		Run("tap HomeBingoMissionPopup GotoQuizScene");
		Assert.Contains("QuestionLabel \"バトルは1日に決まった時間に始まる？\"", GamePlayer.Show());
		// After these three answers the result must read as wrong and the stored progression for
		// quiz 105 must be 1, with no done request sent yet.
		Run("tap QuizPage OnClickBatsu", "tap QuizPage OnClickMaru", "tap QuizPage OnClickMaru");
		Assert.Contains("ResultLabel \"不正解…\"", GamePlayer.Show());
		Assert.Equal(1, Setting.HomeMission.QuizProgression(105));
		Assert.False(Requested("bingo_missions/done"));
		// Only this further answer completes the quiz, sending done for mission 105 and returning
		// to HomeQuestPage.
		Run("tap QuizPage OnClickBatsu");
		Assert.True(Requested("bingo_missions/done mission_id=105"));
		Assert.NotNull(Object.FindObjectOfType<HomeQuestPage>());
	}
}

public class PresentUnitTests : PlayerTest
{
	/// <summary>
	/// The accept reply lists one card and one beast with an empty present list, so the rows
	/// checked below are drawn from the accepted array.
	/// </summary>
	public PresentUnitTests() : base(("my/accept_present.json", "{\"accepted\":[{\"card_id\":1,\"amount\":1},{\"beast_id\":1,\"amount\":1}],\"presents\":{\"list\":[],\"total_pages\":1,\"total_count\":0,\"current_page\":1},\"sphere_num\":0,\"etc_num\":0}")) { }

	// An accepted card and beast show the item master's card and beast rows, with a button to the unit page.
	[Fact]
	public void AcceptedCardAndBeastShowTheirRows()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickPresent", "tap PresentItemCtrl OnClickRecieve");
		string shown = GamePlayer.Show();
		// The newline and indentation follow how GamePlayer.Show nests the amount label beside its
		// name label in the same row.
		Assert.Contains("nameLabel \"オーブ\"\n          amountLabel \"1体\"", shown);
		Assert.Contains("nameLabel \"ドラゴン\"\n          amountLabel \"1体\"", shown);
	}
}

// A mission that gives no reward: its row is still drawn, and the list goes on to claim the other rewards.
public class MissionWithoutRewardTests : PlayerTest
{
	/// <summary>
	/// Index 3 is the third data row of mission_rewards, because index 0 holds the column names as
	/// Set reads them; removing it leaves one mission without a reward.
	/// </summary>
	public MissionWithoutRewardTests() : base(("init/reload.json", With("init/reload.json", d => { d["_reloads"]["mission_rewards"].AsArray().RemoveAt(3); }))) { }

	[Fact]
	public void MissionWithoutRewardIsListed()
	{
		PresentMissionTests.OpenMissionList();
		Assert.True(Requested("home/accept_all_mission_rewards"));
		Assert.Contains("missionLabel \"ガチャを1回引こう\"", GamePlayer.Show());
	}
}
