/*
 * Exercises the profile page, messaging, settings kept across a restart, the news web view's
 * links, the deck mini tutorial and the transfer code. Each test drives the game with scripted
 * taps and checks the server's request log and live components. Live takes the last active
 * instance of a component, since more than one may exist. The classes after ProfileTests replace
 * users/show, init/reload or home/init through the base constructor, so each variant runs on its
 * own copied data folder.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;

public class ProfileTests : PlayerTest
{
	/// <summary>
	/// Last throws when no active instance exists, so a test fails here instead of reading null.
	/// </summary>
	static T Live<T>() where T : MonoBehaviour { return Object.FindObjectsOfType<T>().Last(c => c.gameObject.activeInHierarchy); }

	// From home, the header's menu → profile (users/show answers another user, "Friend", id 2)
	static ProfilePage OpenProfile()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickProfile");
		return Live<ProfilePage>();
	}

	[Fact]
	public void OtherUsersProfileFavBlockHelloAndMessage()
	{
		ProfilePage page = OpenProfile();
		Assert.True(Requested("users/show"));
		Assert.Equal("Friend", page.UserNameLabel.text);
		Assert.Equal("ライバルギルド", page.GuildNameLabel.text);
		Run("tap ProfilePage OnBattleDataButton");
		// user_id=2 is the other user that the sample users/show reply carries; every later
		// request in this test is matched on that id.
		Assert.Contains(Requests(), l => l.Contains(" /users/user_summary user_id=2"));
		Assert.Equal("3回", Live<UserBattleRecordPopup>().transform.Find("BattleCountLabel").GetComponent<UILabel>().text);
		// Tapping fav twice, closing the popup after each tap, toggles the state: the first tap
		// sends fav and the second sends destroy_fav.
		Run("tap ProfilePage OnFavButton", "click close_closeBtn", "tap ProfilePage OnFavButton", "click close_closeBtn");
		Assert.Contains(Requests(), l => l.Contains(" /users/fav user_id=2"));
		Assert.Contains(Requests(), l => l.Contains(" /users/destroy_fav user_id=2"));
		// Block then unblock go through separate popups, each confirmed by its own button, and
		// must log block_user and unblock_user.
		Run("tap ProfilePage OnBlockUser", "tap AddBlockPopup OnClickAddBlock", "tap ProfilePage OnBlockUser", "tap RemoveBlockPopup OnClickRemoveBlock");
		Assert.Contains(Requests(), l => l.Contains(" /users/block_user target_user_id=2"));
		Assert.Contains(Requests(), l => l.Contains(" /users/unblock_user target_user_id=2"));
		Run("tap ProfilePage OnHelloButton");
		Assert.Contains(Requests(), l => l.Contains(" /users/hello user_id=2"));
		Run("type newCommentLabel はじめまして", "tap HelloPopup OnSendComment");
		Assert.Contains(Requests(), l => l.Contains(" /users/post_message_all to_user_ids[]=2&text=はじめまして"));
		// the list comes again with a message from a user this device has not loaded (its sender is in the reply)
		Assert.True(Requested("users/user_messages"));
		Assert.Contains("NameLabel \"Traveler\"", GamePlayer.Show());
	}

	[Fact]
	public void EmptyMessageIsRefusedWithoutRequest()
	{
		OpenProfile();
		// type with no text leaves the input empty, and the refusal must be shown before any
		// message request is made.
		Run("tap ProfilePage OnHelloButton", "type newCommentLabel", "tap HelloPopup OnSendComment");
		Assert.Equal("コメントが入力されていません。", Shown().contentLabel.text);
		Assert.False(Requested("users/post_message_all"));
	}

	[Fact]
	public void HelloToSelfIsRefused()
	{
		OpenProfile();
		// Calls FavActions.Hello directly with the logged-in user, since the opened profile shows
		// another user; an alert must appear and no hello request must be sent.
		FavActions.Hello(User.Me);
		Assert.Equal("自分自身に、あいさつすることはできません。", Live<Alert>().contentLabel.text);
		Assert.False(Requested("users/hello"));
	}

	[Fact]
	public void VolumeAndNotificationSwitchAreKeptAcrossRestart()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickSettings");
		bool wasOn = NotificationManager.Instance.GetNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.GuildBattleStart);
		// The slider's value is set and then its change handler is called explicitly.
		// OnClickBattleStart flips the battle start notification, so after the restart the switch
		// must be the opposite of wasOn, whatever it started as.
		Run("tap UISlider@seSlider set_value 0.25", "tap SettingsPage OnSeSliderChanged", "tap SettingsPage OnClickBattleStart");
		// Restart keeps the persistent data path by default, so stored settings survive while the
		// game and its server start over.
		Restart(GameServer.StandInServer.DefaultDataDir);
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickSettings");
		Assert.Equal(0.25f, Live<SettingsPage>().transform.Find("seSlider").GetComponent<UISlider>().value);
		Assert.Equal(!wasOn, NotificationManager.Instance.GetNotificationEnabled(NotificationManager.LOCAL_NOTIFICATION_TYPE.GuildBattleStart));
	}

	[Fact]
	public void NewsWebPageLinkOpensTwitterPinCodePopupThatRegistersPin()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickNotification");
		// WhConst's page URLs are fixed at their first use (an earlier test's server): the page asked, not the server's log
		Assert.EndsWith("/news/index", Live<UniWebView>().url);
		Run("web uniwebview://popup_twitter_pincode", "tap TwitterPinCodePopup OnClickGetPinCode");
		Assert.True(Requested("users/get_pin_code_url"));
		Run("type PinCodeInput 123456", "tap TwitterPinCodePopup OnClickSendPinCode");
		// The pin is matched anywhere in the logged line rather than at a fixed parameter
		// position.
		Assert.Contains(Requests(), l => l.Contains(" /users/register_pin_code_for_twitter") && l.Contains("123456"));
		Assert.Equal("認証が完了しました。", Shown().contentLabel.text);
	}

	[Fact]
	public void DeckMiniTutorialPlaysItsPagesToTheEndThenIsKeptAsShown()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickNotification", "web uniwebview://deck");
		Assert.NotNull(Live<DeckPage>());
		Assert.Contains("『デッキ編成』[-]へようこそ。", GamePlayer.Show());
		// Starts at 1 because the first page shows on entry, so this loop taps one fewer time than
		// the story has pages. The tutorial must not be recorded as shown until the final tap
		// below.
		for (int i = 1; i < StoryData.DeckTutorialStory.Length; i++) Run("tap StoryManager Tap");
		Assert.False(Setting.User.IsShowedMiniTutorial(Setting.User.MiniTutorialType.Deck));
		Run("tap StoryManager Tap");
		Assert.True(Setting.User.IsShowedMiniTutorial(Setting.User.MiniTutorialType.Deck));
		Assert.False(StoryManager.Instance.IsStartableMiniTutorial(Setting.User.MiniTutorialType.Deck));
	}

	[Fact]
	public void TransferCodeFromWebPageStoresServerKey()
	{
		// There is no LogIn here: the transfer starts from the title, and afterwards the stored
		// key must equal the sample user's key.
		Run("tap TitlePage OnClickTransfer");
		Assert.EndsWith("/transfer/index", Live<UniWebView>().url);
		Run("web uniwebview://transfer?code=ABC123");
		Assert.Contains(Requests(), l => l.Contains(" /init/transfer code=ABC123"));
		Assert.True(Requested("init/transferred"));
		Assert.Equal(SampleUserKey, Setting.User.UserKey);
		// The alert's close button is sent OnClick directly, and Settle lets the scene change
		// finish before the level name is read.
		Shown().close_closeBtn.SendMessage("OnClick");
		GamePlayer.Settle();
		Assert.Equal("Title", Application.loadedLevelName);
	}
}

// users/show answers the user's own profile
public class OwnProfileTests : PlayerTest
{
	/// <summary>
	/// id 1 and label SampleUser make the shown profile the logged-in user's own, which this test
	/// relies on to reach the caption editor.
	/// </summary>
	public OwnProfileTests() : base(("users/show.json", With("users/show.json", d => { d["user"]["id"] = 1; d["user"]["label"] = "SampleUser"; }))) { }

	[Fact]
	public void TypedCaptionIsSentAndShownAndAnEmptyOneRefused()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickProfile");
		ProfilePage page = Object.FindObjectOfType<ProfilePage>();
		Assert.Equal("よろしくお願いします", page.UserCommentEditLabel.text);
		Run("type UserCommentEditInput", "tap ProfilePage OnUserTextEdit");
		Assert.Equal("コメントが入力されていません。", Shown().contentLabel.text);
		Assert.False(Requested("my/update_caption"));
		Run("click close_closeBtn", "type UserCommentEditInput 新しい紹介文", "tap ProfilePage OnUserTextEdit");
		Assert.Contains(Requests(), l => l.Contains(" /my/update_caption caption=新しい紹介文"));
		Assert.Equal("新しい紹介文", page.UserCommentEditLabel.text);
	}
}

// The sample data with a present letter (page "present") and a home banner to a web page ("web_others": campaigns/index)
public class NewsLinkTests : PlayerTest
{
	/// <summary>
	/// The letter row's fifth value, 901, is the id the test later expects to be gone from
	/// MyLetters once the letter is opened.
	/// </summary>
	public NewsLinkTests() : base(("init/reload.json", With("init/reload.json", d => d["_reloads"]["user_letters"].AsArray().Add(JsonNode.Parse("[\"present\",null,\"プレゼントが届いています\",\"2019-12-31 00:00:00\",901,1,1]")))),
		("home/init.json", With("home/init.json", d => d["banners"] = JsonNode.Parse("[{\"id\":901,\"kind\":10,\"page_name\":\"web_others\",\"link_url\":\"campaigns/index\",\"image_url\":\"/images/banner/901.png\",\"weight\":1}]")))) { }

	[Fact]
	public void NewsLetterOpensItsPageAndHomeBannerItsWebPage()
	{
		LogIn();
		Run("tap NewsButtonCtrl OnClickNewsButton");
		Assert.Contains("プレゼントが届いています", GamePlayer.Show());
		Run("tap NewsListItemCtrl OnClickLetter");
		Assert.NotNull(Object.FindObjectOfType<PresentPage>());
		Assert.True(Requested("my/presents"));
		Assert.DoesNotContain(User.Me.MyLetters(), l => l.Id == 901);
		Run("tap CommonFooterCtrl OnClickHomeQuest");
		// the page's own banner (its blank homeBannerCtrl field stands beside it)
		Object.FindObjectOfType<HomeQuestPage>().GetComponent<HomeBannerCtrl>().OnClickHomeBanner();
		GamePlayer.Settle();
		Assert.True(Requested("campaigns/index"));
		Assert.NotNull(Object.FindObjectOfType<WebViewPage>());
	}

	[Fact]
	public void PushTokenFromTheDeviceIsSentWithUpdatePushInfo()
	{
		LogIn();
		// Logging in must already have made the push registration call that
		// AndroidJavaObject.calls records.
		Assert.Contains("android/local/notification/AndroidPushNotificationManager.RegisterInBackground", AndroidJavaObject.calls);
		// The onCallBack tap hands the token to NotificationManager as a device callback would;
		// update_push_info must then carry it with device_type=2.
		Run("tap NotificationManager onCallBack token-123");
		Assert.Contains(Requests(), l => l.Contains(" /my/update_push_info") && l.Contains("registration_id=token-123") && l.Contains("device_type=2"));
	}
}

// users/show answers a user with no guild
public class GuildlessProfileTests : PlayerTest
{
	/// <summary>
	/// Removing guild_user leaves the reply without a guild, and id 7 keeps it another user's
	/// profile, so the guild header must be hidden.
	/// </summary>
	public GuildlessProfileTests() : base(("users/show.json", With("users/show.json", d => { d["user"]["id"] = 7; d["user"].AsObject().Remove("guild_user"); }))) { }

	[Fact]
	public void ProfileOfAUserWithoutAGuildIsShown()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickProfile");
		ProfilePage page = Object.FindObjectOfType<ProfilePage>();
		Assert.Equal("Friend", page.UserNameLabel.text);
		Assert.False(page.GuildHeader.activeSelf);
	}
}
