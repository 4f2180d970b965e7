/*
 * Holds the shared constants: scene names, tags, asset bundle names, the NGUI layout size, game
 * tuning numbers, stored-preference keys, parameter keys and web page addresses. The const members
 * are compile-time values. Each static readonly address is computed once, during type
 * initialization, by appending a path to a base taken from the WhNetworkApiManager singleton, so
 * later changes to the base are not picked up. Reading a const does not trigger that
 * initialization, but reading any address does, and the singleton must be reachable at that
 * moment.
 */
using UnityEngine;

/// <summary>
/// Because WhConst is a MonoBehaviour, its instance field STORE_POS can only be read from a
/// component instance.
/// </summary>
public class WhConst : MonoBehaviour
{
	//以下は仮置き
	public enum UrlType
	{
		/// <summary>
		/// The values are set explicitly, so each member keeps its number if members are reordered;
		/// any stored int form of a UrlType depends on these numbers.
		/// </summary>
		Release   = 0,
		Develop   = 1,
		Develop2  = 2,
		Local     = 3,
		Staging   = 4,
		Share     = 5,
		Gacha     = 6,
		Home      = 7,
		InputURL  = 8,
	};
	
	// ゲームのシーン名
	public const string SCENE_NAME_TITLE				= "Title";
	public const string SCENE_NAME_HOME					= "01_Home";
	public const string SCENE_NAME_QUEST				= "Quest";
	public const string SCENE_NAME_QUEST_RESULT			= "03_QuestResult";
	public const string SCENE_NAME_SCENELOAD			= "XX_SceneLoad";
	public const string SCENE_NAME_GAMERESET			= "ZZ_GameReset";
	
	public const string SCENE_NAME_POWERUP_EFFECT		= "04_PowerupEffect";
	public const string SCENE_NAME_EVOL_EFFECT			= "05_EvolEffect";
	public const string SCENE_NAME_BURST_EFFECT			= "06_BurstEffect";
	public const string SCENE_NAME_INHERIT_EFFECT		= "07_InheritEffect";

	public const string SCENE_NAME_GUILD_PREPARE		= "GuildPrepare";
	public const string SCENE_NAME_GUILD_BATTLE			= "GuildBattle";

	public const string SCENE_NAME_GACHA_EFFECT			= "GachaEffect";

	public const string SCENE_NAME_HOME_QUEST			= "HomeQuest";

	public const string SCENE_NAME_HOME_BOSS			= "HomeBoss";
	public const string SCENE_NAME_HOME_BOSS_SELECT		= "HomeBossSelect";

	public const string SCENE_NAME_USER_REGISTER		= "UserRegister";

	public const string SCENE_NAME_SCENE_FOR_TUTORIAL	= "SceneForTutorial";
	public const string SCENE_NAME_SCENE_FOR_TUTORIAL_GUILD	= "SceneForTutorialGuild";
	public const string SCENE_NAME_SCENE_FOR_TUTORIAL_RECOMMEND = "SceneForTutorialRecommend";
	public const string SCENE_NAME_SCENE_FOR_TUTORIAL_MAKE_GUILD_END = "SceneForTutorialMakeGuildEnd";
	public const string SCENE_NAME_SCENE_FOR_TUTORIAL_COLOSSEUM = "SceneForTutorialColosseum";
    public const string SCENE_NAME_SCENE_FOR_TUTORIAL_RESULT = "SceneForTutorialResult";

	public const string SCENE_NAME_MAINTENANCE		    = "Maintenance";
	public const string SCENE_NAME_AGREEMENTS		    = "Agreements";
	public const string SCENE_NAME_TRANSFER		        = "Transfer";
	public const string SCENE_NAME_WEB				    = "Web";
	public const string SCENE_NAME_QUIZ			        = "Quiz";
	
	
	// ギルドバトル プレイヤーキング
	public const string SCENE_NAME_GUILD_BATTLE_EVENT_KING	= "GuildBattleEventKing";
	
	// スカウト
	public const string SCENE_NAME_EVENT_SCOUT				= "EventScout";
	
	// タグ
	public const string TAG_PLAYER		                = "Player";
	public const string TAG_WEAPON		                = "Weapon";
	public const string TAG_METAPS						= "BattleJoinedAtForMetaps";
	
	// アセットバンドル
	public const string P_ASSET_NAME_EN					= "P_English";
	/// <summary>
	/// Each of the P_ and L_ groups has one English and one Japanese name.
	/// </summary>
	public const string P_ASSET_NAME_JA					= "P_Japanese";
	public const string L_ASSET_NAME_EN					= "L_English";
	public const string L_ASSET_NAME_JA					= "L_Japanese";
	
	/// <summary>
	/// This field is instance readonly, not static or const, so each WhConst component holds its
	/// own copy, fixed once the instance is constructed.
	/// </summary>
	public readonly Vector3			STORE_POS	= new Vector3( 1000, 1000, 1000 ) ;
	
	/// <summary>
	/// NGUI_HEIGHT is the virtual height that WhCommon.DetectNguiPositionFromWorldPosition maps the
	/// screen onto. That method derives the width from the screen's aspect ratio rather than from
	/// NGUI_WIDTH, and the two agree at 720 only on a 9:16 screen.
	/// </summary>
	public const int			NGUI_WIDTH		= 720 ;
	public const int			NGUI_HEIGHT		= 1280 ;
	
	//基礎ガチャP
	public const int			BASE_GACHA_P		= 2;
	//基礎AP
	public const int			BASE_AP				= 5;
	//MYポイント倍率
	public const float			MY_POINT_RATE		= 2.0f;
    //Messageの最大表示数
    public const int            MAX_MESSAGE_DISPLAY_COUNT   = 20;

    public const float          WORD_DURATION       = 0.02f;
	
	public const string			DEVICE_TYPE			="android";

    // パーティの前後
	public const int			LINE_FRONT			= 1;
	/// <summary>
	/// Party lines are numbered from 1, so a value of 0 matches neither front nor back.
	/// </summary>
	public const int			LINE_BACK			= 2;

	#region 各種PrefsのKeyとValue
	
	// 自分の巨大ボス&瀕死ボスに対してSPECIAL INVOKEするGuildUserIdをカンマ区切りで入れる
	public const string PREFS_KEY_HEART_INVOKED_GUILD_USER_IDS = "HeartInvokedGuildUserIds";

	// Messageを取得した時刻
	public const string PREFS_KEY_LAST_MESSAGE_UNIX_TIME = "LastMessageUnixTime";
	
	// BattleLogを取得した時刻
	public const string PREFS_KEY_LAST_BATTLE_LOG_UNIX_TIME = "LastBattleLogUnixTime";

	// 直近のAP最大時チェック(TopRefresh.json？)を行った時刻
	public const string PREFS_KEY_LAST_AP_RECOVER_UNIX_TIME = "LastApRecoverUnitTime";
	
	// 直近のSpecialInovkeを行った時刻
	public const string PREFS_KEY_LAST_SPECIAL_INVOKED_UNIX_TIME = "LastSpecialInvokedUnixTime";

	#endregion
	
	// クエストへは、画面遷移する前に入力されているIdがあればそのまま遷移、なければ初期化して画面遷移
	public const string PARAM_KEY_BEFORE_INIT_VALUE = "ParamKeyBeforeInitValue";
	/// <summary>
	/// This uses its own key, separate from PARAM_KEY_BEFORE_INIT_VALUE, so both values can be held
	/// at once.
	/// </summary>
	public const string PARAM_KEY_BEFORE_INIT_VALUE2 = "ParamKeyBeforeInitValue2"; // ホームベスト2の場合にProgressIdが格納されている
	
	// シーン遷移時にこのキーでTrueが入れられていればゲーム内にあるRedirectURLへ入力されているシーンへ遷移
	public const string PARAM_KEY_IS_REDIRECT = "ParamKeyIsRedirect";
	
	// 起動してからユーザー情報がまったく取れなかった時の挙動を定める
	public const string PARAM_KEY_GO_TO_TITLE_ON_ERROR = "ParamGoToTitleOnError";

	// 画像リロードなど画面を更新するタイミングのトリガーに使う
	public const string DIRTY = "_dirty";
    public const string ERRORS = "_errors";
    public const string MAINTENANCE = "_maintenance";
    public const string FORCE_UPDATE = "_force_update";
    public const string REVIEW = "_review";
    // ユーザメッセージその他に表示する、現在メインタブに表示されているギルドバトルのキャンセルを希望するか？
    public const string CANCEL_GUILD_BATTLE ="_cancel_guild_battle";

	public const int HOME_PARTITION_COUNT = 4;
	public const int STAMINA_MAX = 3;
	public const int HOME_BOSS_MAX_DROPRATE = 25;
	public const int LEVELUP_GET_POTENTIAL = 3;
	/// <summary>
	/// If passed to WhCommon.Randomize as its percent, this value yields a factor from 0.95 to
	/// 1.04.
	/// </summary>
	public const int SLIME_ITEM_RANDOM_PERCENT = 5;
	public const int BOSS_BATTLE_MEMBER_COUNT = 4;
	public const int PROFILE_USER_CAPTION_LENGTH_FULL = 50;
	public const int GUILD_NAME_MAX_COUNT = 20;

	/// <summary>
	/// Each address joins the base and a relative path by plain concatenation, with no separator
	/// added, so the base must end where the path can follow directly. All these fields are
	/// evaluated together during type initialization. If the singleton or WebUrlBase() throws at
	/// that point, the type fails to initialize, and every later read of a WhConst static field
	/// throws TypeInitializationException.
	/// </summary>
	public static readonly string 	WEB_PAGE_URL_SHOP			= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "shops/index" ;
	public static readonly string 	WEB_PAGE_URL_GUILD_SHOP		= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "shops/guild" ;
	public static readonly string	WEB_PAGE_URL_OPERATION		= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "guilds/index" ;
	public static readonly string	WEB_PAGE_URL_MEDAL			= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "exchanges/rare_medal" ;
	public static readonly string	WEB_PAGE_URL_NEWS			= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "news/index" ;
	public static readonly string	WEB_PAGE_URL_INQUIRY		= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "inqueries/index" ;
	public static readonly string	WEB_PAGE_URL_INVITE			= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "invite_friends/index" ;
	public static readonly string	WEB_PAGE_URL_HELP			= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "helps/index" ;
    public static readonly string   WEB_PAGE_URL_CAMPAIGN       = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "campaigns/index";
    public static readonly string   WEB_PAGE_URL_SERIAL         = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "campaigns/index";

    /// <summary>
    /// Some addresses already carry a "?tab=" query, so any further parameters must be joined with
    /// "&amp;". WhCommon.CreateUrl checks for "?" and does this.
    /// </summary>
    public static readonly string   WEB_PAGE_URL_GACHA_RARE      = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "gachas/index?tab=rare";
    public static readonly string   WEB_PAGE_URL_GACHA_STEPUP    = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "gachas/step_up";
	public static readonly string   WEB_PAGE_URL_GACHA_DREAM     = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "gachas/dream";
	public static readonly string   WEB_PAGE_URL_GACHA_GACHAKEN  = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "gachas/index?tab=gachaken";
	public static readonly string   WEB_PAGE_URL_GACHA_NORMAL    = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "gachas/index?tab=normal";
	public static readonly string   WEB_PAGE_URL_GACHA_PANEL     = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "gachas/panel";

	public static readonly string	WEB_PAGE_URL_BATTLE_LESSON1		= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "lessons/battle_rule1" ;
	/// <summary>
	/// These lesson addresses share the battle_rule1 page and differ only in their tab value.
	/// </summary>
	public static readonly string   WEB_PAGE_URL_BATTLE_LESSON1BASE = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "lessons/battle_rule1?tab=base" ;
	public static readonly string   WEB_PAGE_URL_BATTLE_LESSON1VAN  = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "lessons/battle_rule1?tab=van" ;
	public static readonly string   WEB_PAGE_URL_BATTLE_LESSON1REAR = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "lessons/battle_rule1?tab=rear" ;
	public static readonly string   WEB_PAGE_URL_BATTLE_LESSON1DRAGON = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "lessons/battle_rule1?tab=dragon";
	public static readonly string	WEB_PAGE_URL_BATTLE_LESSON2		= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "lessons/battle_rule2" ;
	public static readonly string	WEB_PAGE_URL_BATTLE_LESSON2COM	= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "lessons/battle_rule2?tab=com" ;

	public static readonly string	WEB_PAGE_URL_AGREEMENTS		= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "agreements/index" ;
    public static readonly string   WEB_PAGE_URL_AGREEMENTS_GEM = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "agreements/gem" ;

    /// <summary>
    /// This address is built from UrlBase() rather than WebUrlBase(), so it names an .html file
    /// under a root that can differ from the one the other pages use.
    /// </summary>
    public static readonly string   WEB_PAGE_URL_CANCEL_GUILD_BATTLE = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.UrlBase() + "nocontest.html";

	public static readonly string   WEB_PAGE_URL_TRANSFER       = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "transfer/index" ;

	// スカウト
	public static readonly string   WEB_PAGE_URL_SCOUT_INDEX	= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "scout/index" ;
	
	// キャプチャ
	public static readonly string   WEB_PAGE_URL_CAPTURE_INDEX	= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "captures/index" ;
	
	// ギルドイベント ギルドバトル
	public static readonly string   WEB_PAGE_URL_GUILD_BATTLE_EVENT_INDEX	= WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "guild_battle_event/index";
	
	// ギルドランキングバトル
	public static readonly string	WEB_PAGE_URL_GUILD_RANKING_BATTLE_INDEX = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "guild_ranking_battle/index";

	// ギルドランキングバトルWITHギルドバトルプレイヤーキング
	public static readonly string WEB_PAGE_URL_GUILD_RANKING_BATTLE_WITH_EVENT_KING = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "guild_ranking_battle_with_event_king/index";

	// ギルドAvsBプレイヤーキング
	public static readonly string	WEB_PAGE_URL_GUILD_BATTLE_EVENT_KING_INDEX = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "guild_battle_event_king/index" ;
	
	// ギルドAvsBプレイヤーキング説明
	public static readonly string	WEB_PAGE_URL_GUILD_BATTLE_EVENT_KING_INFO = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.WebUrlBase() + "guild_battle_event_king/info" ;
}
