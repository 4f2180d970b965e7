/*
 * Checks the start flow: a known user logs in through the reload and home requests to the home
 * page, and a pause and resume sends stored home rewards instead of a resume request, then resumes
 * normally.
 */
using UnityEngine;

public class StartTests : PlayerTest
{
	[Fact]
	public void KnownUserLogsInAndReachesHome()
	{
		LogIn();
		Assert.True(Requested("init/reload"));
		Assert.True(Requested("home/init"));
		Assert.NotNull(Object.FindObjectOfType<HomeQuestPage>());
		string shown = GamePlayer.Show();
		Assert.Contains("levelLabel \"12\"", shown);
		Assert.Contains("サンプルギルド", shown);
	}

	[Fact]
	public void ResumeSendsSavedHomeRewardsElseResumes()
	{
		LogIn();
		Setting.Home.SavedExp = 30;
		Setting.Home.SavedCaptureP = 7;
		// Only requests logged after this count is taken are checked.
		int from = GamePlayer.Server.Log.Count;
		EngineLoop.Pause(true);
		EngineLoop.Pause(false);
		GamePlayer.Settle();
		Assert.Contains(Requests(from), l => l.Contains("/home/get_items exp=30&") && l.Contains("&capture_p=7&"));
		Assert.False(Requested("init/resume", from));
		Assert.Equal(0, Setting.Home.SavedExp);
		Assert.Equal(0, Setting.Home.SavedCaptureP);

		// The stored rewards are now zero, so this resume goes to init/resume.
		from = GamePlayer.Server.Log.Count;
		EngineLoop.Pause(true);
		EngineLoop.Pause(false);
		GamePlayer.Settle();
		Assert.True(Requested("init/resume", from));
		Assert.False(Requested("home/get_items", from));
	}
}
