/*
 * Tests the title page's debug switches and what each one unlocks. Each test writes "true" for
 * chosen keys into LocalSetting's settings through reflection, reshows the title, then drives taps
 * and checks the requests sent, the saved user settings and the objects in the scene. The last
 * test instead checks the movie files left on disk after logging in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Object = UnityEngine.Object;

public class DebugTests : PlayerTest, IDisposable
{
	// The settings file's debug switches as a developer build sets them; the title is shown again to read them.
	static void SwitchOn(params string[] keys)
	{
		// Values is a non-public static property, so it is reached through reflection; the
		// dictionary it returns is changed in place rather than replaced.
		var values = (Dictionary<string, string>)typeof(LocalSetting).GetProperty("Values", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		foreach (string key in keys) values[key] = "true";
		PageManager.Instance.GoScene("Title", "Prefab/Page/TitlePage");
		GamePlayer.Settle();
	}

	/// <summary>
	/// Declaring IDisposable again on this class makes this the Dispose a runner reaches; it nulls
	/// the static _values field, then runs the inherited Dispose.
	/// </summary>
	void IDisposable.Dispose()
	{
		typeof(LocalSetting).GetField("_values", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Dispose();
	}

	[Fact]
	public void DebugButtonsShowOnlyWithTheirSwitches()
	{
		string[] buttons = { "ForceTutorialStartButton", "SelectUserIdButton", "SelectUrlButton" };
		Assert.All(buttons, b => Assert.DoesNotContain(b, GamePlayer.Show()));
		SwitchOn("CanForceStartTutorial", "CanSelectUserId", "ShowDebugInfo");
		Assert.All(buttons, b => Assert.Contains(b, GamePlayer.Show()));
	}

	[Fact]
	public void SelectUserIdLogsInAsTheChosenTestUser()
	{
		SwitchOn("CanSelectUserId");
		Run("tap TitlePage SelectUserIdAndStart");
		Assert.True(Requested("init/test_users"));
		Assert.Contains("TestUser2", GamePlayer.Show());
		Run("tap PickerPopup ButtonPush 1");
		Assert.Equal("2", WhCommon.AuthParam()["uid"]);
		Assert.False(Requested("init/tutorial_start"));
		Assert.True(Requested("init/reload"));
		Assert.NotNull(Object.FindObjectOfType<HomeQuestPage>());
	}

	[Fact]
	public void InputUrlSendsTheNextRequestToThatServer()
	{
		var other = new StandInServer(StandInServer.DefaultDataDir, 0);
		other.Start();
		try
		{
			SwitchOn("ShowDebugInfo");
			Run("tap TitlePage SelectUrl");
			// The button index is InputURL's position among the UrlType names once Release is
			// removed; for names Release, A, InputURL it would be 1.
			int input = Enum.GetNames(typeof(WhConst.UrlType)).Where(n => n != "Release").ToList().IndexOf("InputURL");
			Run("tap PickerPopup ButtonPush " + input, "tap UIInput set_value 127.0.0.1:" + other.Port, "tap TitlePage SubmitInputUrl");
			// Taken before NormalStart and passed to Requested as the point to look from, so only
			// requests made after it count.
			int from = Requests().Count;
			Run("tap TitlePage NormalStart");
			Assert.Contains(other.Log, l => l.Contains(" /init/tutorial_start"));
			Assert.False(Requested("init/tutorial_start", from));
		}
		finally { other.Stop(); }
	}

	[Fact]
	public void ForceTutorialStartForgetsTheUser()
	{
		Setting.User.UserKey = SampleUserKey;
		Setting.User.TutorialProgress = TutorialData.TutorialProgress.HomeQuest;
		SwitchOn("CanForceStartTutorial");
		Run("tap TitlePage ForceTutorialStart");
		Assert.False(Setting.User.ExistsTutorialProgress);
		Assert.False(Setting.User.ExistsUserKey);
		Run("tap TitlePage NormalStart");
		Assert.True(Requested("init/tutorial_start"));
		Assert.False(Requested("init/reload"));
	}

	[Fact]
	public void MovieIsDownloadedEncryptedAndDecryptedOnHomeEntry()
	{
		LogIn();
		Assert.True(Requested("asset_bundle/movie/movie_0001_01/movie_0001.mp4"));
		// After entering home, the encrypted folder e is empty and the decrypted copy under d
		// starts with the sample text.
		string dir = Path.Combine(Application.persistentDataPath, "asset_bundle", "movie");
		Assert.Empty(Directory.GetFiles(Path.Combine(dir, "e")));
		Assert.StartsWith("sample movie 0001", File.ReadAllText(Path.Combine(dir, "d", "movie_0001.mp4")));
		Assert.Single(MovieUtil.NeedPlayMovies());
	}
}
