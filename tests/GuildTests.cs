using System.Linq;
using UnityEngine;

public class GuildTests : PlayerTest
{
	static Alert Dialog() { return GameObject.Find("UIDialog2DCamera").transform.Find("30_DialogPanel").GetComponent<Alert>(); }
	static void Press(UIButton b) { EventDelegate.Execute(b.onClick); GamePlayer.Settle(); }
	static string MemberRows()
	{
		return string.Join(",", System.Text.RegularExpressions.Regex.Matches(GamePlayer.Show(), "member_id_\\d+ [^\\n]*\\n(?:(?!member_id_)[\\s\\S])*?NameLabel \"([^\"]*)\"").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void J21_GuildPageListsMembersInEachSortOrderAndExpels()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage ChangeTabMember");
		Assert.True(Requested("guilds/show"));
		Assert.Equal("Friend,SampleUser,Rookie", MemberRows());
		var expected = new[] { "Friend,SampleUser,Rookie", "Rookie,SampleUser,Friend", "Friend,Rookie,SampleUser", "Rookie,SampleUser,Friend", "SampleUser,Friend,Rookie" };
		for (int i = 0; i < expected.Length; i++)
		{
			Run("tap GuildPage OnClickUserSearchOrder", "tap PickerPopup ButtonPush " + i);
			Assert.Equal(expected[i], MemberRows());
		}

		int from = GamePlayer.Server.Log.Count;
		Object.FindObjectOfType<GuildPage>().removeButtonPushed(GuildUser.Find(2));
		GamePlayer.Settle();
		Assert.False(Requested("my_guilds/expel", from));
		Press(Dialog().decideCancel_decideBtn);
		Assert.Contains(Requests(from), l => l.Contains("/my_guilds/expel target_user_id=2"));
		Assert.Equal("除名しました。", Dialog().contentLabel.text);
	}

	[Fact]
	public void J21_MakeGuildRefusesAnEmptyNameAndSendsAGivenOne()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild");
		PopupManager.Instance.CreatePopup("Prefab/GuildTop/MakeGuildDialogPopup");
		GamePlayer.Settle();
		Object.FindObjectOfType<MakeGuildDialogPopup>().NewGuildNameLabel.text = "  ";
		Run("tap MakeGuildDialogPopup OnClickMakeGuild");
		Assert.False(Requested("my_guilds/standup"));
		Assert.Equal("文字が入力されていません。", Dialog().contentLabel.text);
		Press(Dialog().close_closeBtn);

		Object.FindObjectOfType<MakeGuildDialogPopup>().NewGuildNameLabel.text = "新ギルド";
		Run("tap MakeGuildDialogPopup OnClickMakeGuild");
		Assert.Contains("POST /my_guilds/standup label=新ギルド", string.Join("\n", Requests()));
	}

	[Fact]
	public void J22_PreparePageShowsMatchScheduleAndHistory()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle");
		Assert.True(Requested("guild_battles/init"));
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/histories page=1&guild_id=1"));
		Assert.NotNull(Object.FindObjectOfType<GuildBattlePreparePage>());
		string show = GamePlayer.Show();
		Assert.Contains("enemyNameLabel \"ライバルギルド\"", show);
		Assert.Contains("昼の部", show);
		Assert.Contains("myBpLabel \"120\"", show);
	}
}
