/*
 * Drives the guild screens through the test player: each test logs in, taps or clicks UI objects
 * by script commands, then checks the request lines recorded in the server's log and the text in
 * the `GamePlayer.Show()` dump. `GuildTests` runs on the default data, where the sample user leads
 * a guild that has other members. `GuildMemberTests`, `GuildSoloTests` and `GuildEmptyTalkTests`
 * each replace one or more server documents in their constructors, making the user a plain member,
 * a lone leader, or a battle member with an empty talk. `LogIn` has to come before any `Run`. The
 * talk-poll helper here and the battle chat test reuse `GuildBattleTests`' entry and PubSub
 * stepping.
 */
using System.Linq;
using UnityEngine;

public class GuildTests : PlayerTest
{
	/// <summary>
	/// Runs the button's `onClick` delegates directly, then settles, so that any request the press
	/// sends has been answered before the next assertion reads the log or a label.
	/// </summary>
	static void Press(UIButton b) { EventDelegate.Execute(b.onClick); GamePlayer.Settle(); }
	/// <summary>
	/// Gets the member names in the order the page shows them. For each `member_id_N` line in the
	/// dump, the lazy match takes the first `NameLabel` quoted value before the next `member_id_`,
	/// and the values are joined with commas. So rows for Friend, SampleUser and Rookie give
	/// "Friend,SampleUser,Rookie".
	/// </summary>
	static string MemberRows()
	{
		return string.Join(",", System.Text.RegularExpressions.Regex.Matches(GamePlayer.Show(), "member_id_\\d+ [^\\n]*\\n(?:(?!member_id_)[\\s\\S])*?NameLabel \"([^\"]*)\"").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void GuildPageListsMembersInEachSortOrderAndExpels()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage ChangeTabMember");
		Assert.True(Requested("guilds/show"));
		Assert.Equal("Friend,SampleUser,Rookie", MemberRows());
		// Picker button i gives entry i. Entry 0 matches the order the tab opens with, and entries
		// 1 and 3 give the same order.
		var expected = new[] { "Friend,SampleUser,Rookie", "Rookie,SampleUser,Friend", "Friend,Rookie,SampleUser", "Rookie,SampleUser,Friend", "SampleUser,Friend,Rookie" };
		for (int i = 0; i < expected.Length; i++)
		{
			Run("tap GuildPage OnClickUserSearchOrder", "tap PickerPopup ButtonPush " + i);
			Assert.Equal(expected[i], MemberRows());
		}

		// Log entries recorded before this point are ignored by the `from` checks below, so only
		// what the expel step sends is counted.
		int from = GamePlayer.Server.Log.Count;
		Object.FindObjectOfType<GuildPage>().removeButtonPushed(GuildUser.Find(2));
		GamePlayer.Settle();
		// Asking to remove only opens the confirm dialog; the expel request goes out after its
		// decide button is pressed.
		Assert.False(Requested("my_guilds/expel", from));
		Press(Panel("30_DialogPanel").decideCancel_decideBtn);
		Assert.Contains(Requests(from), l => l.Contains("/my_guilds/expel target_user_id=2"));
		Assert.Equal("除名しました。", Panel("30_DialogPanel").contentLabel.text);
	}

	/// <summary>
	/// Returns the last object of type T that passes the filter, which picks one list among several
	/// instances; `Last` throws if none match.
	/// </summary>
	static T Find<T>(System.Func<T, bool> f) where T : Object { return Object.FindObjectsOfType<T>().Last(f); }

	[Fact]
	public void MasterIsPassedToTheChosenMember()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage OnClickGuildMasterChangeButton");
		// The row in the page's `ItemTable` opens the confirmation popup; the popup's own row,
		// chosen next, is the one that sends `pass_leader`.
		Find<ListItemMemberCtrl>(c => c.transform.parent.name == "ItemTable").OnClickChangeGuildMasterButton();
		GamePlayer.Settle();
		Assert.Equal("Friendにマスターを引き継ぎますか？", Object.FindObjectOfType<ChangeGuildMasterPopup>().transform.Find("ConfirmLabel").GetComponent<UILabel>().text);
		Find<ListItemMemberCtrl>(c => c.GetComponentInParent<ChangeGuildMasterPopup>() != null).OnClickChangeGuildMasterButton();
		GamePlayer.Settle();
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/pass_leader user_id=2&"));
		Assert.Equal("Friendにマスターを引き継ぎました。", Panel("30_DialogPanel").contentLabel.text);
	}

	[Fact]
	public void RequestsAreRefusedRecruitingAndUserSearchRun()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage OnClickGuildSearchButton", "tap GuildSearchTopPage OnClickRequesteds", "tap ListItemMemberCtrl OnClickRequestDenyButton");
		// Pressing deny only opens a dialog; the refusal is sent when that dialog's close button
		// is pressed.
		Assert.False(Requested("guilds/refuse_request"));
		Press(Panel("30_DialogPanel").close_closeBtn);
		Assert.Contains(Requests(), l => l.Contains("/guilds/refuse_request guild_id=1&target_user_id=7&"));
		Assert.Equal("拒否しました。", Panel("30_DialogPanel").contentLabel.text);
		Assert.True(Panel("30_DialogPanel").gameObject.activeSelf); // the reply comes a frame later: the button that sent it does not close its alert

		Run("tap GuildSearchTopPage OnClickRecruit", "tap RecruitPopup OnClickRecruitExecute");
		// Executing the recruit popup unchanged sends its preset conditions: rookie=1, that appeal
		// text and grade 1.
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/register_guild rookie=1&appeal=メンバー募集中&grade_id=1&"));
		Assert.Equal("メンバー募集条件を登録しました。", Panel("60_AlertPanel").contentLabel.text);

		Run("tap GuildSearchTopPage OnClickUserSearch");
		Assert.True(Requested("guilds/search_users"));
		Assert.Contains("userNameLabel \"Seeker\"", GamePlayer.Show());
	}

	[Fact]
	public void GuildTrophyIsSetAsDecoration()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage OnClickTrophy", "tap ListItemDecorationCtrl OnClickSelectButton");
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/update_guild_trophy guild_trophy_id=1&"));
		Assert.Equal("ギルド勲章を変更しました。", Panel("30_DialogPanel").contentLabel.text);
	}

	[Fact]
	public void GuildChatSendsTheTypedMessage()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage ChangeTabTalk");
		Object.FindObjectOfType<GuildChatCtrl>().GetComponentInChildren<UIInput>(true).value = "やあ";
		Run("tap GuildChatCtrl OnClickSend");
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/message text=やあ&"));
	}

	[Fact]
	public void BattleChatShowsPubSubMessagesAndSendsAStamp()
	{
		GuildBattleTests.EnterBattle();
		GuildBattleTests.PubSubAnswered();
		Assert.Contains("Comment \"こんにちは\"", GamePlayer.Show());
		Run("tap ChatLogCtrl OnClickShowStamps");
		// Picks the stamp item named 00001; the request is then expected to carry empty text with
		// stamp_id=2.
		Object.FindObjectsOfType<StampItemCtrl>().First(c => c.name == "00001").OnClickStamp();
		Run("tap StampPopup OnClickDecideStamp");
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/message text=&stamp_id=2&"));
		Assert.Null(Object.FindObjectOfType<StampPopup>());
	}

	[Fact]
	public void MasterOfAGuildWithMembersCannotJoinAnother()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage OnClickGuildSearchButton", "tap GuildSearchTopPage OnClickGuildSearch");
		Assert.Contains("GuildName \"よそのギルド\"", GamePlayer.Show());
		// A leader whose guild still has members is stopped on the client: an alert is shown and
		// no join request goes out.
		Run("tap GuildSearchItem PushApplyButton");
		Assert.Equal("マスターを引き継がないと他のギルドに加入できません。", Panel("60_AlertPanel").contentLabel.text);
		Assert.False(Requested("guilds/join"));
	}

	[Fact]
	public void TalkPollAddsOnlyMessagesNewerThanTheNewestHeld()
	{
		LogIn();
		// A fresh `TalkDataManager` loads the battle talk when it starts, which holds message 1
		// from `guild_battles/init`.
		var talk = new GameObject("TalkDataManager").AddComponent<TalkDataManager>();
		GamePlayer.Settle();
		Assert.Equal(new[] { 1 }, talk.Messages.Select(m => m.Id));
		PollTalk(talk);
		// The polled message 2 is put in front of message 1, so the list keeps the newest first.
		Assert.Equal(new[] { 2, 1 }, talk.Messages.Select(m => m.Id));
	}

	// One PubSub poll of the battle talk, answered by the sample's message 2
	internal static void PollTalk(TalkDataManager talk)
	{
		// Subscribing is on only while `PubSubAnswered` steps the loop until the sub path has been
		// requested twice. It is switched off before settling, so that exactly one poll's answer
		// gets applied.
		talk.enableSubscribe = true;
		GuildBattleTests.PubSubAnswered();
		talk.enableSubscribe = false;
		GamePlayer.Settle();
	}

	[Fact]
	public void PreparePageShowsMatchScheduleAndHistory()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenuGuildBattle");
		Assert.True(Requested("guild_battles/init"));
		// The prepare page asks for page 1 of the user's guild's battle histories along with
		// `guild_battles/init`.
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/histories page=1&guild_id=1"));
		Assert.NotNull(Object.FindObjectOfType<GuildBattlePreparePage>());
		string show = GamePlayer.Show();
		Assert.Contains("enemyNameLabel \"ライバルギルド\"", show);
		Assert.Contains("昼の部", show);
		Assert.Contains("myBpLabel \"120\"", show);
	}
}

// The sample user as a plain member; Friend holds the member rank, a second member rank is free and Rookie has none.
public class GuildMemberTests : PlayerTest
{
	/// <summary>
	/// Rows in `_reloads` are positional arrays. Column 7 of the second `guild_users` row is set to
	/// 0, and a Rookie row is appended. Two `guild_positions` rows are added: position 2 ends in 2
	/// and is later taken from user 2, while position 3 ends in null and is later given to user 3.
	/// </summary>
	public GuildMemberTests() : base(("init/reload.json", With("init/reload.json", d =>
	{
		var r = d["_reloads"];
		r["guild_users"][1][7] = 0;
		r["guild_users"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse("[\"Rookie\",20,\"2020-01-03 00:00:00\",2,1000,\"2020-01-04 00:00:00\",3,0,30,3,1,null,null,0,false,false,false,true,true]"));
		r["guild_positions"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse("[\"2020-01-01 00:00:00\",2,1,2,2]"));
		r["guild_positions"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse("[\"2020-01-01 00:00:00\",3,1,2,null]"));
	}))) { }

	[Fact]
	public void APositionIsGivenAndTaken()
	{
		LogIn();
		// From the unappointed tab, a position is picked, then a user, and the confirm popup's
		// decide sends `attach_position`.
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage OnClickPositionButton", "tap PositionPage ChangeTabNoAppointment",
			"tap ListItemPositionCtrl OnClickListAppointment", "tap ListItemUserCtrl OnClickListAppointment", "tap AppointmentConfirmPopup OnClickDecide");
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/attach_position user_id=3&guild_position_id=3&"));
		Assert.Equal("任命しました。", Panel("30_DialogPanel").contentLabel.text);

		// The appointed tab's remove button and its confirm popup send `detach_position` for the
		// position that user 2 holds.
		Run("tap GuildPage OnClickPositionButton", "tap PositionPage ChangeTabAppointment", "tap ListItemPositionUserCtrl OnClickRemoveButton", "tap RemoveConfirmPopup OnClickDecide");
		Assert.Contains(Requests(), l => l.Contains("/my_guilds/detach_position user_id=2&guild_position_id=2&"));
		Assert.Equal("解任しました。", Panel("30_DialogPanel").contentLabel.text);
	}

	[Fact]
	public void AMemberSearchesAndAppliesToAGuild()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage OnClickGuildSearchButton", "tap GuildSearchTopPage OnClickGuildSearch", "tap GuildSearchItem PushApplyButton");
		// A plain member gets a confirm dialog instead of the leader's refusal; pressing decide
		// sends the join.
		Assert.Equal("よそのギルドに加入しますか？", Panel("30_DialogPanel").contentLabel.text);
		EventDelegate.Execute(Panel("30_DialogPanel").decideCancel_decideBtn.onClick);
		GamePlayer.Settle();
		Assert.Contains(Requests(), l => l.Contains("/guilds/join guild_id=5&"));
		Assert.StartsWith("加入申請しました。", Panel("30_DialogPanel").contentLabel.text);
	}

	[Fact]
	public void MakeGuildRefusesAnEmptyNameAndSendsATypedOne()
	{
		LogIn();
		// With the name field untouched the popup refuses locally, so no `standup` request is
		// sent.
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage OnClickStandUpButton", "click GuildMakeButton(Clone)", "tap MakeGuildDialogPopup OnClickMakeGuild");
		Assert.False(Requested("my_guilds/standup"));
		Assert.Equal("文字が入力されていません。", Panel("30_DialogPanel").contentLabel.text);

		// Closes the alert, types a name into the field, and tries again.
		Run("click close_closeBtn", "type NewGuildNameLabel 新ギルド", "tap MakeGuildDialogPopup OnClickMakeGuild");
		Assert.Contains("POST /my_guilds/standup label=新ギルド", string.Join("\n", Requests()));
		// The expected text ends in a space, exactly as the label holds it.
		Assert.Equal("新しいギルドを設立しました。 ", Panel("30_DialogPanel").contentLabel.text);
	}

	[Fact]
	public void BackKeyClosesTheStandUpDialogWithoutTheEarlierDialogsCallback()
	{
		LogIn();
		// Founds a guild first and closes its success dialog, so the stand-up dialog is opened
		// here a second time.
		Run("tap CommonHeaderCtrl OnClickToGuild", "tap GuildPage OnClickStandUpButton", "click GuildMakeButton(Clone)", "type NewGuildNameLabel 新ギルド", "tap MakeGuildDialogPopup OnClickMakeGuild", "click close_closeBtn");
		int from = GamePlayer.Server.Log.Count;
		// The back key has to close the reopened dialog without running the callback of the
		// earlier one.
		Run("tap GuildPage OnClickStandUpButton", "tap AndroidHardwareKeyManager OnBackPressed");
		Assert.False(Panel("30_DialogPanel").gameObject.activeSelf);
		Assert.False(Requested("guilds/show", from)); // the founding dialog's close reloaded the guild page
	}
}

// The sample user alone in the guild they lead, as every user is after the tutorial; よそのギルド takes them in at once.
public class GuildSoloTests : PlayerTest
{
	/// <summary>
	/// Drops the third `guild_users` row and sets `users_count` to 1, leaving the user alone. The
	/// join reply is built from the tutorial join sample moved to guild 5, and `guilds/show` is
	/// moved to guild 5 too, so the page reached after joining shows that guild.
	/// </summary>
	public GuildSoloTests() : base(("init/reload.json", With("init/reload.json", d => { d["_reloads"]["guild_users"].AsArray().RemoveAt(2); Set(d, "guilds", "users_count", 1); })),
		("guilds/join.json", With("guilds/join_for_tutorial.json", d => { Set(d, "guild_users", "guild_id", 5); Set(d, "guilds", "id", 5); Set(d, "guilds", "label", "よそのギルド"); d["_messages"] = new System.Text.Json.Nodes.JsonArray("よそのギルドに加入しました。"); })),
		("guilds/show.json", With("guilds/show.json", d => { d["guild"]["id"] = 5; d["guild"]["label"] = "よそのギルド"; }))) { }

	[Fact]
	public void ALoneLeaderSearchesFromHomeAndJoinsAGuild()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickGuildSearch", "tap GuildSearchTopPage OnClickGuildSearch", "tap GuildSearchItem PushApplyButton", "click decideCancel_decideBtn");
		Assert.Contains(Requests(), l => l.Contains("/guilds/join guild_id=5&"));
		// Closing the join message leads to the guild page, now showing guild 5, and the user's
		// guild id has been switched to 5.
		Run("click close_closeBtn");
		Assert.NotNull(Object.FindObjectOfType<GuildPage>());
		Assert.Contains("guildNameLabel [UIButton] \"よそのギルド\"", GamePlayer.Show());
		Assert.Equal(5, User.Me.GuildUser.GuildId);
	}
}

// A battle whose talk is still empty
public class GuildEmptyTalkTests : PlayerTest
{
	/// <summary>
	/// Replaces the battle's messages with an empty array, so the talk starts with nothing.
	/// </summary>
	public GuildEmptyTalkTests() : base(("guild_battles/init.json", With("guild_battles/init.json", d => d["guild_battle"]["messages"] = new System.Text.Json.Nodes.JsonArray()))) { }

	[Fact]
	public void TalkPollFillsAnEmptyTalk()
	{
		LogIn();
		var talk = new GameObject("TalkDataManager").AddComponent<TalkDataManager>();
		GamePlayer.Settle();
		GuildTests.PollTalk(talk);
		// A single poll fills the empty talk with message 2 alone.
		Assert.Equal(new[] { 2 }, talk.Messages.Select(m => m.Id));
	}
}
