using UnityEngine;

public class StartTests : PlayerTest
{
	[Fact]
	public void J02_KnownUserLogsInAndReachesHome()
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
	public void J01_NewUserGetsKeyAndStartsTutorial()
	{
		Run("tap TitlePage NormalStart");
		Assert.True(Requested("init/tutorial_start"));
		Assert.True(Setting.User.ExistsUserKey);
		Assert.Equal("SceneForTutorial", Application.loadedLevelName);
	}
}
