/// <summary>
/// Holds the PageName strings that PageLinkUtil.Open compares exactly in its switch, so each value
/// must match the incoming link text character for character. WEB_OTHERS and WEB_GACHA_OTHERS build
/// their URL from the link's LinkUrl, and EXTERNAL passes LinkUrl to the system browser. PROFILE
/// and POPUP_UNIT_DETAIL read an id from LinkUrl. POPUP_EVENT_LOGIN and POPUP_NORMAL_LOGIN have
/// empty cases, and NO_LINK has no case, so these three open nothing.
/// </summary>
public class PageLinks {
	
	public const string PRESENT = "present";
	public const string SCOUT = "scout";
	public const string PROFILE = "profile";
	public const string GUILD_GUILDINFO = "guild_guildinfo";
	public const string GUILD_TALK = "guild_talk";
	public const string GUILD_MEMBER = "guild_member";
	public const string STATUS_ALLOCATE = "status_allocate";
	public const string GUILD_SEARCH_RECOMEND = "guild_search_recommend";
	public const string HOME = "home";
	public const string UNIT = "unit";
	public const string GUILD_BATTLE_PREPARE = "guild_battle_prepare";
	public const string TITLE = "title";
	public const string POSITION = "position";
	public const string DECK = "deck";
	public const string HOME_BOSS_SELECT = "home_boss_select";
	public const string REQUESTS_PAGE = "requests_page";
	public const string POWERUP_CARD = "powerup_card";
	public const string POWERUP_BEAST = "powerup_beast";
	public const string ROOKIE_MISSION = "rookie_mission";
	public const string WEB_GACHA_RARE = "web_gacha_rare";
	public const string WEB_GACHA_STEPUP = "web_gacha_stepup";
	public const string WEB_GACHA_DREAM = "web_gacha_dream";
	public const string WEB_GACHA_GACHAKEN = "web_gacha_gachaken";
	public const string WEB_GACHA_NORMAL = "web_gacha_normal";
	public const string WEB_INVITE = "web_invite";
	public const string WEB_MEDAL = "web_medal";
	public const string WEB_SERIAL = "web_serial";
	public const string WEB_SHOP = "web_shop";
	public const string WEB_OPERATION = "web_operaton";
	public const string WEB_NEWS = "web_news";
	public const string WEB_TRANSFER = "transfer";
	public const string POPUP_EVENT_LOGIN = "popup_event_login";
	public const string POPUP_NORMAL_LOGIN = "popup_normal_login";
	public const string POPUP_PURCHASE = "popup_purchase";
	public const string POPUP_UNIT_DETAIL = "popup_unit_detail";
	public const string POPUP_HOME_DEVIL_BOSS = "popup_home_devil_boss";
	public const string POPUP_TWITTER_PINCODE = "popup_twitter_pincode";
	public const string POPUP_GOOGLE_PLUS_ONE = "popup_google_plus_one";
	public const string WEB_GACHA_OTHERS = "web_gacha_others";
	public const string WEB_OTHERS = "web_others";
	public const string EXTERNAL = "external";
	public const string NO_LINK = "no_link";
}
