/*
 * Runs the home quest screen through the page lifecycle. BeforeInit loads any event asset bundles,
 * calls the home init API unless the player is returning from a boss fight, and stores results in
 * the shared param Hashtable. It then hands off to HomePage.BeforeInit. Init reads those param
 * entries to set the animated counters and the slime models in HomeQuestCtrl.slimeDic, and to pick
 * one reward effect; it then adds event components and runs HomePage.Init. AfterInit waits for
 * HomePage.AfterInit, then starts a loop that updates every registered component every 0.3
 * seconds. Collaborators are fetched lazily by properties that search the scene or this GameObject
 * and cache the result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Home Quest 201307
/// HomeQuest画面の制御
/// </summary>
public class HomeQuestPage : BasePage
{
	// 称号画面から開いたことを通知するパラメータ(ギルド脱退フラグ)
	public class ParamFromTitle
	{
		/// <summary>
		/// ギルド脱退したかのBool
		/// </summary>
		public bool IsGuildResign { get; protected set; }

		/// <summary>
		/// IsGuildResign can only be set here or by a subclass, because its setter is protected.
		/// </summary>
		public ParamFromTitle(bool isGuildResign)
		{
			this.IsGuildResign = isGuildResign;
		}
	}

	// ボス画面から開いたことを通知するパラメータ
	public class ParamFromBoss
	{
		/// <summary>
		/// The boss page's result. Init reads isDefeated from it and builds the HomeReward for the
		/// treasure box from the wrapper.
		/// </summary>
		public HomeBossPage.Param bossParam;

		public ParamFromBoss(HomeBossPage.Param bossParam)
		{
			this.bossParam = bossParam;
		}
	}

	/// <summary>
	/// Keys of the param Hashtable. The presence of PARAM_KEY_FROM_BOSS makes BeforeInit skip
	/// HomeApi.Init, and makes Init take the boss-return treasure path.
	/// </summary>
	public const string PARAM_KEY_FROM_TITLE = "ParamFromTitle";
	public const string PARAM_KEY_FROM_BOSS = "ParamFromBoss";
	/// <summary>
	/// Field of the init API response that holds a list of ItemAmount. Init reads it only when the
	/// response carries no login bonus.
	/// </summary>
	public const string PARAM_KEY_GUILD_BATTLE_REWARDS = "guild_battle_rewards";

	/// <summary>
	/// Each changer is set up in Init with a start value, a 0.5 duration and a callback that writes
	/// the current value into its own label or progress bar.
	/// </summary>
	[SerializeField]
	private AsyncChanger expAsyncChanger;
	[SerializeField]
	private AsyncChanger expBarAsyncChanger;
	[SerializeField]
	private AsyncChanger pennyAsyncChanger;
	[SerializeField]
	private AsyncChanger gachaPAsyncChanger;

	[SerializeField]
	private GameObject[] homeBgs;

	[SerializeField]
	private HomeFooterMenuCtrl homeFooterMenuCtrl;
	[SerializeField]
	private Animator homeFieldAnimator;
	[HeaderAttribute("ムービー再生時に黒くする")]
	[SerializeField]
	private GameObject blackObj;

	public UIProgressBar expProgressBar;
	public UILabel pennyLabel;
	public UILabel gachaPLabel;
	public UILabel powderCountLabel;
	public GameObject newsButton;
	public UILabel slimePLabel;
	public ExpFrameCtrl expFrameCtrl;
	public GameObject CampaignBanner;
	public GameObject BossButton;
	public GameObject DevilButton;
	public GameObject BattleButton; // イベントによって切り替わる戦闘ボタン
	public GameObject MissionButton;
	public GameObject PowderButton;
	public GameObject PowderFreeBadge;
	public GameObject MaxSlimeCountBalloon;
	public GameObject FieldChangeSwipeTrigger;
	public GameObject ButtonLeft;
	public GameObject ButtonRight;
	
	[SerializeField]
	private HomeBannerCtrl homeBannerCtrl; // バナーコントロール
	
	/// <summary>
	/// HomeQuestCtrl
	/// </summary>
	private HomeQuestCtrl homeQuestCtrl;
	/// <summary>
	/// Uses the HomeQuestCtrl already in the scene if there is one. Otherwise it instantiates the
	/// HomeQuest/HomeCtrl prefab and names it HomeCtrl, so it is created at most once while the
	/// field stays set.
	/// </summary>
	public HomeQuestCtrl HomeQuestCtrl
	{
		get
		{
			if (this.homeQuestCtrl == null)
			{
				this.homeQuestCtrl = FindObjectOfType<HomeQuestCtrl>();
				
				if (this.homeQuestCtrl == null)
				{
					GameObject prefab = ResourceUtil.LoadPrefab("HomeQuest/HomeCtrl");
					GameObject instance = Instantiate(prefab) as GameObject;
					instance.name = "HomeCtrl";
					this.homeQuestCtrl = instance.GetComponent<HomeQuestCtrl>();
				}
			}
			
			return this.homeQuestCtrl;
		}
	}

	/// <summary>
	/// 画面のフェード用Tweener
	/// </summary>
	private UITweener[] turnFadeTweeners;
	public UITweener[] TurnFadeTweeners
	{
		get
		{
			if (this.turnFadeTweeners == null)
			{
				// Collects every UITweener on the Root/TurnFade child once, and returns the same
				// array afterwards.
				this.turnFadeTweeners = base.transform.Find("Root/TurnFade").GetComponents<UITweener>();
			}
			
			return this.turnFadeTweeners;
		}
	}

	/// <summary>
	/// ムービー時の背景に使う
	/// </summary>
	private GameObject uiAfter2DCamera14;
	public GameObject UiAfter2DCamera14
	{
		get
		{
			if (this.uiAfter2DCamera14 == null)
			{
				// Looks up the 14_UIAfter2DCamera child of UIRoot on first use. Both objects must
				// exist by then.
				this.uiAfter2DCamera14 = GameObject.Find("UIRoot").transform.Find("14_UIAfter2DCamera").gameObject;
			}

			return this.uiAfter2DCamera14;
		}
	}

	/// <summary>
	/// EnemyCamera
	/// </summary>
	private Camera enemyCamera = null;
	public Camera EnemyCamera
	{
		get 
		{
			if ( this.enemyCamera == null )
			{
				// Searches for the HomeQuestCtrl directly instead of using the HomeQuestCtrl
				// property, so it never creates the controller; the controller must already exist
				// when this is first read.
				this.enemyCamera = FindObjectOfType<HomeQuestCtrl>().transform.Find("Cameras/3_EnemyCamera").GetComponent<Camera>();
			}

			return this.enemyCamera;
		}
	}

	// スカウトイベントコンポーネント
	private ScoutEventComponent scoutEventComponent;
	public ScoutEventComponent ScoutEventComponent
	{
		get
		{
			if( this.scoutEventComponent == null )
			{
				// Init creates the GameObject holding this component during scout events, so the
				// search only finds it after that step.
				this.scoutEventComponent = FindObjectOfType<ScoutEventComponent>();
			}

			return this.scoutEventComponent;
		}
	}

	// ログインボーナスポップアップコントローラ
	private LoginBonusPopupCtrl loginBonusPopupCtrl;
	public LoginBonusPopupCtrl LoginBonusPopupCtrl
	{
		get
		{
			if( this.loginBonusPopupCtrl == null )
			{
				// This controller and the two below are fetched from this page's own GameObject,
				// not from the scene.
				this.loginBonusPopupCtrl = GetComponent<LoginBonusPopupCtrl>();
			}

			return this.loginBonusPopupCtrl;
		}
	}

	// 宝箱演出コントローラ
	private HomeTreasureCtrl homeTreasureCtrl;
	public HomeTreasureCtrl HomeTreasureCtrl
	{
		get
		{
			if( this.homeTreasureCtrl == null )
			{
				this.homeTreasureCtrl = GetComponent<HomeTreasureCtrl>();
			}

			return this.homeTreasureCtrl;
		}
	}

	// リミナ演出コントローラ
	private HomeLiminaCtrl homeLiminaCtrl;
	public HomeLiminaCtrl HomeLiminaCtrl
	{
		get
		{
			if( this.homeLiminaCtrl == null )
			{
				this.homeLiminaCtrl = GetComponent<HomeLiminaCtrl>();
				// The back reference is set only on the first fetch, together with the cached
				// field.
				this.homeLiminaCtrl.HomeQuestPage = this;
			}

			return this.homeLiminaCtrl;
		}
	}

	/// <summary>
	/// 流すべきBGMを返す
	/// </summary>
	protected override AudioManager.BGM bgm
	{
		get
		{
			// Fever music plays only when a capture record exists and reports fever; a null
			// capture falls back to the normal BGM.
			if (User.Me.UserCapture != null && User.Me.UserCapture.IsFever())
			{
				return AudioManager.BGM.HomeFever;
			}
			else
			{
				return AudioManager.BGM.HomeNormal;
			}
		}
	}

	/// <summary>
	/// 背景画像を作らないように設定
	/// </summary>
	protected override BG_KIND GetBgKind()
	{
		// None means the base page builds no background image for this screen.
		return BG_KIND.None;
	}

	/// <summary>
	/// ホームクエスト画面が初期化済みかどうか
	/// </summary>
	private bool initialized = false;
	/// <summary>
	/// Set near the end of Init, just before HomePage.Init. AfterInit checks it before showing the
	/// login bonus.
	/// </summary>
	public bool Initialized
	{
		get { return this.initialized; }
	}

	/**
	 *  ゲッター
	 */
	public GameObject[] HomeBgs { get { return this.homeBgs; } }
	public AsyncChanger ExpAsyncChanger { get { return this.expAsyncChanger; } }
	public AsyncChanger ExpBarAsyncChanger { get { return this.expBarAsyncChanger; } }
	public AsyncChanger PennyAsyncChanger { get { return this.pennyAsyncChanger; } }
	public AsyncChanger GachaPAsyncChanger { get { return this.gachaPAsyncChanger; } }

	/// <summary>
	/// Loader for the Halloween bundle, obtained in Init only when BeforeInit loaded that bundle.
	/// </summary>
	private AssetsLoader m_AssetsLoader;
	/// <summary>
	/// Filled during Init with the scout component and the event prefab's component. AlwaysUpdates
	/// and SyncComponents walk this list.
	/// </summary>
	private List<HomeQuestComponentBase> components = new List<HomeQuestComponentBase>();

	public List<HomeQuestComponentBase> Components
	{
		get { return components; }
	}

	/// <summary>
	/// Unlike ScoutEventComponent, this returns the cached field without searching, so it stays
	/// null until that property has been read once.
	/// </summary>
	public ScoutEventComponent Scout_EventComponent
	{
		get { return this.scoutEventComponent; }
	}

	public HomeBannerCtrl HomeBannerControl
	{
		get { return this.homeBannerCtrl; }
	}
	
	/// <summary>
	/// ギルド脱退して、ギルドページに飛ぶフラグ
	/// </summary>
	private bool isResignAndGotoGuildPage = false;
	public bool IsResignAndGotoGuildPage
	{
		get { return isResignAndGotoGuildPage; }
		set { isResignAndGotoGuildPage = value; }
	}

	/// <summary>
	/// HomePage
	/// </summary>
	private HomePage homePage;
	public HomePage HomePage
	{
		get 
		{
			if (this.homePage == null)
			{
				// BeforeInit calls GetComponent<HomePage>() itself, while Init and AfterInit go
				// through this cached property.
				this.homePage = GetComponent<HomePage>();
			}
			return this.homePage;
		}
	}

	/// <summary>
	/// The last value it yields is the result. It yields true when skipped for the tutorial and
	/// false on any bundle or API failure. Otherwise it yields the bool returned by
	/// HomePage.BeforeInit.
	/// </summary>
	public override IEnumerator BeforeInit(Hashtable param)
	{
		// チュートリアル中はマネージャーをとめる
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{
			yield return true;
			yield break;
		}

		// Picks the first makeover in the current term whose slime is marked over. If one exists,
		// the Halloween bundle is loaded so Init can take slime models from it.
		Makeover is_over_slime = Extentions.FirstOrDefaultSafe(Makeover.FindsInTerm().Where(x => x.IsSlimeOver()));
		if (is_over_slime != null)
		{
			IAssetBundlePath es = new AssetBundlePath_Halloween();
			Coroutine<bool> lab = WhSingletonMonoBehaviour<AssetsBundleLoaderFactory>.Instance.LoadAssetBundle(es);
			yield return lab.Wait;
			bool is_es_load = lab.Value;

			if (!is_es_load)
			{
				Debug.LogError("AssetBundleLoaderFactory LoadAssetBundle error");
				yield return false;
				yield break;
			}
			else
			{
				// Init reads this flag, loads three slime prefabs from the bundle, then unloads it
				// and clears the flag. The failure paths below also clear it.
				is_over_slime.IsAssetBundleLoaded = true;
			}
		}

		if (DetectEventTerm.GetEventTermType() == EventTermType.Event_Scout)
		{
			Debug.Log("HomeQuestPage BeforeInit ScoutCardWord.Count() => " + ScoutCardWord.Models.Count().ToString());
			Debug.Log("HomeQuestPage BeforeInit ScoutWord.Count() => " + ScoutWord.Models.Count().ToString());

			// The scout bundle is loaded on the network manager's coroutine runner, and its Value
			// is null on failure.
			Coroutine<AssetBundle> larb = 
								MonoBehaviorExt.StartCoroutine<AssetBundle>(WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance,
																			ScoutEventComponent.LoadAssetBundle());
			yield return larb.Wait;
			AssetBundle eventscout_assetbundle = larb.Value;

			if ( eventscout_assetbundle == null )
			{
				// スカウトバトルでタイトルに戻る場合
				if( param.ContainsKey( ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY ) &&
					( bool )param[ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY] == true )
				{
					// Marks the visit as a redirect before switching to the title scene. This
					// happens only when the player came from the scout scene.
					param["ParamKeyIsRedirect"] = true;
					yield return WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("Title",
														 "Prefab/Page/TitlePage",
														 null,
														 PageManager.REFRESH_TYPE.Force,
														 false,
														 true);
				}
			
				// AssetBundleから読み込めなかった場合はアンロード
				if (is_over_slime != null && is_over_slime.IsAssetBundleLoaded)
				{
					WhSingletonMonoBehaviour<AssetsBundleLoaderFactory>.Instance.UnloadAssetBundle(new AssetBundlePath_Halloween());
					is_over_slime.IsAssetBundleLoaded = false;
				}

				yield return false;
				yield break;
			}

			// 次画面の為に登録しておく
			param[ScoutEventComponent.PARAM_ASSETBUNDLE_KEY] = eventscout_assetbundle;

			// 成果報酬の画像があれば設定する
			if (param.ContainsKey(ScoutEventComponent.PARAM_HOME_SCOUTREWARD_KEY)) {
				ScoutReward scout_reward = (ScoutReward)param[ScoutEventComponent.PARAM_HOME_SCOUTREWARD_KEY];

				// The reward texture is loaded here so that it is ready when Init plays the scout
				// treasure effect.
				yield return ScoutEventComponent.loadRewardTexture(scout_reward);
			}
		}
		
		// post
		// パラメータに戦闘画面の情報を持っていたら初期化APIを叩かない
		if (!param.ContainsKey(PARAM_KEY_FROM_BOSS))
		{
			Coroutine<Data> c = HomeApi.Init();
			yield return c.Wait;
			if (!ApiCommon.HasError(c.Value))
			{
				// Init casts this entry to Data and reads login bonus and guild battle rewards
				// from it.
				param["ParamKeyBeforeInitValue"] = c.Value;

				// スカウトバトルで取得できるカードの情報のホーム画面訪問からの経過判定
				if( DetectEventTerm.GetEventTermType() == EventTermType.Event_Scout )
				{
					// When VerifyAppearedAt fails, the three scout settings are reset and the
					// appearance time is renewed, so the check starts again from this visit.
					if( !ScoutEventComponent.VerifyAppearedAt() )
					{
						Setting.ScoutEvent.Reset();
						Setting.UserScoutCard.Reset();
						Setting.ScoutDataBridge.Reset();

						ScoutEventComponent.UpdateLastAppearedAt();
					}
				}
			}
			else
			{
				// On an API error, both bundles loaded above are released before the method
				// reports false.
				if (is_over_slime != null && is_over_slime.IsAssetBundleLoaded)
				{
					WhSingletonMonoBehaviour<AssetsBundleLoaderFactory>.Instance.UnloadAssetBundle(new AssetBundlePath_Halloween());
					is_over_slime.IsAssetBundleLoaded = false;
				}
				
				if( param.ContainsKey( ScoutEventComponent.PARAM_ASSETBUNDLE_KEY ) )
				{
					AssetBundle eventscout_assetbundle = ( AssetBundle )param[ ScoutEventComponent.PARAM_ASSETBUNDLE_KEY ];
					eventscout_assetbundle.Unload( false );
				}
				
				// スカウトバトルでタイトルに戻る場合
				if( param.ContainsKey( ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY ) &&
					( bool )param[ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY] == true )
				{
					param["ParamKeyIsRedirect"] = true;
					yield return WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("Title",
														 "Prefab/Page/TitlePage",
														 null,
														 PageManager.REFRESH_TYPE.Force,
														 false,
														 true);
				}

				yield return false;
				yield break;
			}
		}

		// エラー報告用
		WhSingletonMonoBehaviour<ExceptionHandleManager>.Instance.SetUserId(User.Me.Id);
		if (DetectEventTerm.GetEventTermType() == EventTermType.Event_Capture)
		{
			// The rare slime token is reset only during a capture event.
			EventSlime.ResetAppearedRareSlimeToken();
		}

		// The loop stops after the first entry, so at most one movie is decrypted per BeforeInit.
		foreach (var movie in MovieUtil.NeedDecreptMovies())
		{
			DecreptMovie(movie);
			break;
		}

		// Runs HomePage.BeforeInit on the PageManager and yields its bool as this method's own
		// final value.
		Coroutine<bool> isHomePageBeforeInitSuccess = MonoBehaviorExt.StartCoroutine<bool>(WhSingletonMonoBehaviour<PageManager>.Instance, GetComponent<HomePage>().BeforeInit(param));

		yield return isHomePageBeforeInitSuccess.Wait;
		yield return isHomePageBeforeInitSuccess.Value;
	}

	/// <summary>
	/// If decryption throws, the movie's id is added to the played list so it is treated as already
	/// played. The list is read, appended to and assigned back through the setter.
	/// </summary>
	private void DecreptMovie(Movie movie)
	{
		try
		{
			MovieUtil.DecryptMovie(movie);
		}
		catch (System.Exception)
		{
			// NOTE: 壊れていたら再生しない(エラー回復っぽい画面処理)
			List<int> cur = Setting.PlayedMovie.PlayedMovieIds;
			cur.Add(movie.Id);
			Setting.PlayedMovie.PlayedMovieIds = cur;
		}
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	public override IEnumerator Init(Hashtable param)
	{
		// The event type is read once here and reused for every branch below.
		var eventType = DetectEventTerm.GetEventTermType();

		// イベントハンドラーを登録
		HomeQuestCtrl.ShowBossBattleRewardCutin += HomeTreasureCtrl.ShowBossBattleRewardCutin;
		HomeQuestCtrl.ShowGuildBattleRewardCutin += HomeTreasureCtrl.ShowGuildBattleRewardCutin;
		HomeQuestCtrl.PlayGetTreasure += HomeTreasureCtrl.PlayGetTreasure;
		HomeQuestCtrl.PlayGetTreasureForTutorial += HomeTreasureCtrl.PlayGetTreasureForTutorial;
		HomeQuestCtrl.PlayGetTreasureForGuildBattle += HomeTreasureCtrl.PlayGetTreasureForGuildBattle;

		// -------------------------------------------------
		// イベント期間中の場合
		if (eventType != EventTermType.None)
		{
			// Footerの「ホーム」ボタン演出
			CommonFooterCtrl commonFooterCtrl = FindObjectOfType<CommonFooterCtrl>();
			// During an event, the footer's home-menu click is run when the user setting says the
			// home menu is open.
			if (commonFooterCtrl != null && Setting.User.IsOpenHomeMenu())
			{
				commonFooterCtrl.OnClickHomeMenu();
			}

			// The free powder badge can only show during an event; otherwise it is forced off.
			PowderFreeBadge.SetActive(User.Me.UsableFreeSlimePowder);
		}
		else
		{
			PowderFreeBadge.SetActive(false);
		}
		
		// EXPの表示を更新
		this.expAsyncChanger.InitInt(Mathf.FloorToInt(User.Me.ExpProgressValue() * 100),
			0.5f,
			(_self, percent) =>
			{
				percent = percent <= 100 ? percent : 100;
				_self.GetComponent<UILabel>().text = string.Format("EXP {0}%", percent);
			},
			null
		);
		// Animates the bar in the 0 to 1 range. When the animation ends it calls
		// HomeQuestCtrl.OnEndExpGaugeChange.
		this.expBarAsyncChanger.InitFloat(User.Me.ExpProgressValue(), 0.5f,
			(_self, progress) =>
			{
				_self.GetComponent<UIProgressBar>().value = progress;
			},
			this.HomeQuestCtrl.OnEndExpGaugeChange
		);

		// ペニーの表示を更新
		// Setting.Home[Setting.Home.SAVED_PENNY]は今回ホームで得られるペニーを持っている値
		this.pennyAsyncChanger.InitInt(User.Me.Amount(Item.Types.Penny) + Setting.Home.SavedPenny,
			0.5f,
			(_self, penny) =>
			{
				_self.GetComponent<UILabel>().text = penny.ToString();
			},
			null
		);

		// ガチャPの表示を更新
		// Setting.Home[Setting.Home.SAVED_GACHAP]は今回ホームで得られるガチャPを持っている値
		this.gachaPAsyncChanger.InitInt(User.Me.Amount(Item.Types.Gachap) + Setting.Home.SavedGachaP,
			0.5f,
			(_self, gachap) =>
			{
				_self.GetComponent<UILabel>().text = gachap.ToString();
			},
			null
		);

		// -------------------------------------------
		// スカウトイベントの場合
		// スカウトメインを更新するときに使用するイベントIDが異なるときに
		// セーブデータを初期化する対策
		if (eventType == EventTermType.Event_Scout &&
			ScoutEvent.CurrentEvent().Id != Setting.ScoutEvent.SavedDataEventId)
		{
			Setting.ScoutEvent.Reset();
			Setting.ScoutEvent.SavedDataEventId = ScoutEvent.CurrentEvent().Id;
		}
				
		if( eventType == EventTermType.Event_Scout )
		{
			// The component goes on a new child of Root, where the ScoutEventComponent property
			// then finds it. The bundle has to be set before Init is called.
			GameObject scoutEventComponentGameObject = 
				WhCommon.AddChild( this.Root, new GameObject(), Vector3.zero, WhCommon.DoInstantiate.Dont );
			scoutEventComponentGameObject.name = "ScoutEventComponent";
			scoutEventComponentGameObject.AddComponent< ScoutEventComponent >();
			
			if( param.ContainsKey( ScoutEventComponent.PARAM_ASSETBUNDLE_KEY ) )
			{
				AssetBundle eventscout_assetbundle = ( AssetBundle )param[ ScoutEventComponent.PARAM_ASSETBUNDLE_KEY ];
				this.ScoutEventComponent.SetAssetBundle( eventscout_assetbundle );
			}
			
			this.ScoutEventComponent.Init();
			
			// The component's info UI and bonus timer are placed under Root, and the component is
			// given references to the placed copies.
			GameObject scoutInfo = WhCommon.AddChild( this.Root, this.ScoutEventComponent.GetUiGameObject() );
			GameObject bonusTimer = WhCommon.AddChild( this.Root, this.ScoutEventComponent.GetBonusTimerGameObject() );
			this.ScoutEventComponent.SetInfoRootUi( scoutInfo );
			this.ScoutEventComponent.SetBonusTimer( bonusTimer );
			this.ScoutEventComponent.AlwaysUpdate();
			this.Components.Add( ( HomeQuestComponentBase )this.ScoutEventComponent );
		}

		Makeover is_over_slime = Makeover.FindsInTerm().Where(x => x.IsSlimeOver()).FirstOrDefault();

		// The flag is true only if BeforeInit loaded the Halloween bundle and no failure path
		// cleared it. In that case slime keys 1 to 3 come from the bundle instead of Resources.
		if ( eventType != EventTermType.None && is_over_slime != null && is_over_slime.IsAssetBundleLoaded )
		{
			IAssetBundlePath path = new AssetBundlePath_Halloween();
			this.m_AssetsLoader = WhSingletonMonoBehaviour< AssetsBundleLoaderFactory >.Instance.GetAssetLoader( path );

			this.HomeQuestCtrl.slimeDic[1] = this.m_AssetsLoader.LoadGameObjectImmidiatlyFromAssetBundle<AssetBundlePath_Halloween.ResourceType>(AssetBundlePath_Halloween.ResourceType.asset_EnSlime01_GameObject);
			this.HomeQuestCtrl.slimeDic[2] = this.m_AssetsLoader.LoadGameObjectImmidiatlyFromAssetBundle<AssetBundlePath_Halloween.ResourceType>(AssetBundlePath_Halloween.ResourceType.asset_EnSlime02_GameObject);
			this.HomeQuestCtrl.slimeDic[3] = this.m_AssetsLoader.LoadGameObjectImmidiatlyFromAssetBundle<AssetBundlePath_Halloween.ResourceType>(AssetBundlePath_Halloween.ResourceType.asset_EnSlime03_GameObject);

			// The bundle is unloaded right after the three models are taken, and the flag is
			// cleared so the next visit loads it again.
			WhSingletonMonoBehaviour< AssetsBundleLoaderFactory >.Instance.UnloadAssetBundle( path );
			is_over_slime.IsAssetBundleLoaded = false;
		}
		else
		{
			// スライムのモデルをセット
			this.HomeQuestCtrl.slimeDic[1] = ResourceUtil.LoadPrefab(string.Format("HomeQuest/Enemy/EnSlime{0:00}", 1));
			this.HomeQuestCtrl.slimeDic[2] = ResourceUtil.LoadPrefab(string.Format("HomeQuest/Enemy/EnSlime{0:00}", 2));
			this.HomeQuestCtrl.slimeDic[3] = ResourceUtil.LoadPrefab(string.Format("HomeQuest/Enemy/EnSlime{0:00}", 3));
			
			if(eventType == EventTermType.Event_Scout)
			{
				// スカウトのスライムをセット
				this.HomeQuestCtrl.slimeDic[95] = this.ScoutEventComponent.GetSlimeGameObject();
			}
		}
		
		// 呪いの卵
		this.HomeQuestCtrl.slimeDic[90] = ResourceUtil.LoadPrefab( string.Format( "HomeQuest/Enemy/EnSlime{0:00}", 90 ) );

		// クエストボスのモデルをセット
		this.HomeQuestCtrl.slimeDic[91] = ResourceUtil.LoadPrefab(string.Format("HomeQuest/Enemy/EnSlime{0:00}", 91));
		
		// During the tutorial: either the return from the tutorial boss or the first tutorial set-up.
		if (eventType == EventTermType.Event_TutorialInProgress)
		{
			// チュートリアル終了後のホーム
			if (param.ContainsKey(PARAM_KEY_FROM_BOSS))
			{
				// ボス戦からの遷移
				ParamFromBoss bossParam = param[PARAM_KEY_FROM_BOSS] as ParamFromBoss;
				
				this.HomeQuestCtrl.InitHeroAndBg();
				this.HomeQuestCtrl.StartQuest();
				
				// 宝箱演出
				HomeReward reward = new HomeReward(bossParam);
				// In the tutorial, the treasure box plays on any boss return, with no check of
				// isDefeated or NeedShowTreasureEffect.
				StartCoroutine(this.openTreasureBox(reward));
			}
			else
			{
				// チュートリアル直後の初期化
				this.initForTutorial();
			}
		}
		else
		{
			// This is the response that BeforeInit stored from HomeApi.Init.
			var lastestResponse = (Data)param["ParamKeyBeforeInitValue"];

			// A login bonus takes precedence. Guild battle rewards are read only when CheckData
			// rejects the response.
			if (LoginBonusPopupCtrl.CheckData(lastestResponse))
			{
				// ログインボーナス
				LoginBonusPopupCtrl.SetLoginRewards(lastestResponse);
			}
			else if (lastestResponse != null && lastestResponse[PARAM_KEY_GUILD_BATTLE_REWARDS] != null)
			{
				guildBattleRewards = lastestResponse[PARAM_KEY_GUILD_BATTLE_REWARDS].As<List<ItemAmount>>();
			}

			this.HomeQuestCtrl.InitHeroAndBg();

			// ニュースボタンの初期化
			GetComponent<NewsButtonCtrl>().Init();

			// Only one of these effects runs, in this order: guild rewards, boss return, scout
			// return, otherwise the hero just walks around.
			if (guildBattleRewards != null && guildBattleRewards.Count > 0)
			{
				StartCoroutine(this.showGuildBattleRewards());
			}
			// ボス戦からの遷移
			else if (param.ContainsKey(PARAM_KEY_FROM_BOSS))
			{
				ParamFromBoss bossParam = param[PARAM_KEY_FROM_BOSS] as ParamFromBoss;
				
				// 勝利した場合のみ宝箱を設置する
				if (bossParam.bossParam.isDefeated && Setting.Home.NeedShowTreasureEffect)
				{
					// The flag is cleared before the effect starts, so a later return with the
					// same setting does not show the box again.
					Setting.Home.NeedShowTreasureEffect = false;
					
					// 宝箱演出
					HomeReward reward = new HomeReward(bossParam);
					StartCoroutine(this.openTreasureBox(reward));
				}
			}
			// スカウトから遷移
			else if (param.ContainsKey(ScoutEventComponent.PARAM_HOME_REWARD_KEY))
			{
				HomeReward reward = (HomeReward)param[ScoutEventComponent.PARAM_HOME_REWARD_KEY];
				// The reward entries are removed from param so that a later use of the same table
				// does not replay them.
				param[ScoutEventComponent.PARAM_HOME_REWARD_KEY] = null;
				param.Remove(ScoutEventComponent.PARAM_HOME_REWARD_KEY);

				ScoutReward scout_reward;
				if (param.ContainsKey(ScoutEventComponent.PARAM_HOME_SCOUTREWARD_KEY))
				{
					scout_reward = (ScoutReward)param[ScoutEventComponent.PARAM_HOME_SCOUTREWARD_KEY];
					param[ScoutEventComponent.PARAM_HOME_SCOUTREWARD_KEY] = null;
					param.Remove(ScoutEventComponent.PARAM_HOME_SCOUTREWARD_KEY);
				}
				else
				{
					scout_reward = null;
				}

				// 宝箱演出
				StartCoroutine(this.HomeQuestCtrl.OpenTreasureBoxForScout(reward, scout_reward));
			}
			else
			{
				this.HomeQuestCtrl.PlayHeroWalkAround();
			}
			// スカウト失敗から遷移
			if (param.ContainsKey(ScoutEventComponent.PARAM_HOME_SCOUT_FAILED_KEY))
			{
				WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(this.ScoutEventComponent.GetPopupFailedGameObject(), param);
				param.Remove(ScoutEventComponent.PARAM_HOME_SCOUT_FAILED_KEY);
			}

			// StartQuest runs right away; the effect coroutines started above continue on later
			// frames.
			this.HomeQuestCtrl.StartQuest();
		}
		
		// バナー広告用
		Banner banner = HomeBanner.SamplePublished();
		// With no published banner the banner is disabled; otherwise Init waits for the banner to
		// load.
		if (banner == null) {
			GetComponent<HomeBannerCtrl>().DisableBanner();
		} else {
			yield return GetComponent<HomeBannerCtrl>().Init(banner);
		}

		// サーバーに持っていないアイテム（図鑑など）があれば送信する
		ApplicationManager.TrySendItemsToServer(null);

        // ComponentBase呼び出し
        GameObject prefab = null;
        // Event types not listed here load no component prefab.
        switch (eventType)
        {
            case EventTermType.Event_Capture:
                prefab = ResourceUtil.LoadPrefab("CaptureEvent/CaptureEventInfoFrame");
                break;
			case EventTermType.Event_SpecialRuleBattle:
				prefab = ResourceUtil.LoadPrefab("SpecialRuleBattle/SpecialRuleBattleComponent");
				break;
			case EventTermType.Event_NormalGrandprix:
				prefab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/GuildRankingBattle/GuildRankingBattleComponent");
				break;
            case EventTermType.Event_RyugekiGrandprix:
				prefab = ResourceUtil.LoadPrefab("GuildRankingBattleWithEventKing/GuildRankingBattleWithEventKingComponent");
				break;
			case EventTermType.Event_King:
				prefab = ResourceUtil.LoadPrefab("GuildBattleEventKing/GuildBattleEventKingComponent");
				break;
        }
        if (prefab != null)
        {
            var go = WhCommon.AddChild(this.Root, prefab);
            // Each component is initialised before it is added, so AlwaysUpdates and
            // SyncComponents only see components that have been through Init.
            go.GetComponent<HomeQuestComponentBase>().Init();
            this.Components.Add(go.GetComponent<HomeQuestComponentBase>());
        }

		// Set before HomePage.Init, so it is already true while HomePage.Init runs and when
		// AfterInit checks it.
		this.initialized = true;

		yield return StartCoroutine(this.HomePage.Init(param));
	}

	public override IEnumerator AfterInit(Hashtable param)
	{
		// HomePageのAfterInitの実行を待ってからゲームを始める
		yield return StartCoroutine(this.HomePage.AfterInit(param));
		// The update loop starts only after HomePage.AfterInit has finished. It then runs until
		// Unity stops this object's coroutines.
		StartCoroutine(this.AlwaysUpdates());
		// The login bonus popup is shown only if Init finished and a reward was set from the API
		// response.
		if (this.initialized && LoginBonusPopupCtrl.HasReward())
		{
			LoginBonusPopupCtrl.ShowLoginBonusPopup();
		}
	}

	/// <summary>
	/// 画面を出る前の処理
	/// </summary>
	public override void StartExit()
	{
		// Deletes the movies that have been played when the player leaves the screen.
		MovieUtil.DeletePlayedMovies();
	}

	/// <summary>
	/// 各コンポーネントの常時更新処理を一定間隔で呼び出す
	/// </summary>
	private IEnumerator AlwaysUpdates()
	{
		while (true)
		{
			// Each pass calls AlwaysUpdate on every registered component, then waits 0.3 seconds.
			foreach (HomeQuestComponentBase component in this.components)
			{
				component.AlwaysUpdate();
			}

			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// エリア情報を表示し、閉じられるまで待つ。
	/// </summary>
	private IEnumerator ShowHomeInfoPopup(Banner banner)
	{
		bool showing = true;
		Hashtable param = new Hashtable();
		param["banner"] = banner;
		// The popup gets a callback that clears showing. The loop then checks it once per frame
		// until the popup calls it.
		param["showNext"] = new System.Action(() => { showing = false; });
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(
			"Prefab/HomeQuest/Popup/HomeInfoPopup",
			param);
		while (showing)
		{
			yield return null;
		}
	}

	/**
	 * 各コンポーネントを同期する
	 */
	public void SyncComponents()
	{
		// Calls Sync on every registered component.
		foreach (var component in this.components)
		{
			component.Sync();
		}
	}

	/// <summary>
	/// Set in Init from the API response. showGuildBattleRewards reads it.
	/// </summary>
	private List<ItemAmount> guildBattleRewards = null;

	private IEnumerator showGuildBattleRewards()
	{
		// Input is blocked while the reward cut-in plays, and the hero walks around again
		// afterwards.
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		yield return StartCoroutine(HomeQuestCtrl.GuildBattleRewards(this.guildBattleRewards));
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		HomeQuestCtrl.PlayHeroWalkAround();
	}

	private IEnumerator openTreasureBox(HomeReward homeReward)
	{
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
		yield return StartCoroutine(this.HomeQuestCtrl.AppearTreasureBox(homeReward));
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
		// In the tutorial, the tutorial is resumed instead of starting the hero's walk.
		if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
		{
			WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume(0);
		}
		else
		{
			this.HomeQuestCtrl.PlayHeroWalkAround();
		}
	}

	/// <summary>
	/// チュートリアル用の初期化処理
	/// </summary>
	private void initForTutorial()
	{
		// セーブ情報を初期化
		Setting.Home.CurrentPartitionId = 0;
		// The saved home counters are zeroed so the tutorial starts from empty EXP, penny, gacha
		// points and hunt count.
		Setting.Home.SavedExp = 0;
		Setting.Home.SavedGachaP = 0;
		Setting.Home.SavedPenny = 0;
		Setting.Home.SavedSlimeHuntCount = 0;

		// Header, footer, touch control and the side and event buttons are hidden so the player
		// cannot leave the tutorial flow.
		GameObject.Find("UIRoot").transform.Find("Header").gameObject.SetActive(false);
		GameObject.Find("UIRoot").transform.Find("Footer").gameObject.SetActive(false);
		this.CampaignBanner.SetActive(false);
		this.HomeQuestCtrl.DisableTouchCtrl();
		this.newsButton.SetActive(false);
		this.BattleButton.SetActive(false);
		this.PowderButton.SetActive(false);
		this.ButtonLeft.SetActive(false);
		this.ButtonRight.SetActive(false);
		this.FieldChangeSwipeTrigger.SetActive(false);

		this.HomeQuestCtrl.InitHeroAndBg();
		this.HomeQuestCtrl.StartQuest();
		this.HomeQuestCtrl.PlayHeroWalkAround();
		// Tutorial slimes are added only after the quest has started and the hero is walking.
		this.HomeQuestCtrl.AddTutorialSlimes();
	}

	public void ActiveRightButton()
	{
		this.ButtonRight.SetActive(true);
	}

	public void HideRightButton()
	{
		this.ButtonRight.SetActive(false);
	}

	public void ActiveLeftButton()
	{
		this.ButtonLeft.SetActive(true);
	}

	public void HideLeftButton()
	{
		this.ButtonLeft.SetActive(false);
	}

	public void ActiveBossButton()
	{
		this.BossButton.SetActive(true);
	}

	/// <summary>
	/// ボスボタンをタッチした
	/// </summary>
	public void OnClickBoss()
	{
		// Every click handler in this class returns early while HomeQuestCtrl blocks UI actions.
		if (this.HomeQuestCtrl.IsUIActionBlock) return;

		if (DetectEventTerm.GetEventTermType() == EventTermType.Event_TutorialInProgress)
		{
			// In the tutorial this opens the tutorial boss popup and resumes the tutorial instead of
			// going to the boss select scene.
			Hashtable param = new Hashtable();

			// In the tutorial, this opens the tutorial boss popup and resumes the tutorial instead
			// of going to boss select.
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(
				"Prefab/HomeQuest/Popup/TutorialBossSelectPopup", param, null);
			WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume(0);
		}
		else
		{
			Hashtable param = new Hashtable();

			WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
				"HomeBossSelect",
				"Prefab/Page/HomeBossSelectPage",
				param,
				PageManager.REFRESH_TYPE.ForcePage,
				false,
				true);
		}
	}

	/// <summary>
	/// ヘビィボタンをタッチした
	/// </summary>
	public void OnClickDevil()
	{
		if (this.HomeQuestCtrl.IsUIActionBlock) return;
		
		HomeDevilPopup.Param param = new HomeDevilPopup.Param();
		// The devil popup opens on its Slime tab.
		param.tabStatus = HomeDevilPopup.TAB_STATUS.Slime;
		
		Hashtable ht = new Hashtable();
		ht.Add("Param", param);
		
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(
			"Prefab/HomeQuest/Popup/HomeDevilPopup", ht);
	}

	/// <summary>
	/// ミッションボタンをタッチした
	/// </summary>
	public void OnClickHomeMission()
	{
		if (this.HomeQuestCtrl.IsUIActionBlock) return;
		// When the user has any bingo mission boards, the bingo popup opens instead of the mission
		// list.
		if (User.Me.UserBingoMissionBoards.Count > 0)
		{
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(
				"Prefab/HomeBingoMission/HomeBingoRoot");
		}
		else
		{
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(
				"Prefab/HomeQuest/Popup/HomeMissionListPopup");
		}
	}

	/// <summary>
	/// 戦闘ボタンをタッチした
	/// </summary>
	public void OnClickGuildBattle()
	{
		// タッチをブロックするかどうか
		if (this.HomeQuestCtrl.IsUIActionBlock) return;

		// In the King event, a player already in battle goes straight to the event page, and
		// anyone else gets the event's web page.
		if (DetectEventTerm.GetEventTermType() == EventTermType.Event_King)
		{
			if (User.Me.InBattle)
			{
				// バトル中ならイベント画面へ直接遷移する
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
					"GuildBattleEventKing",
					"Prefab/Page/GuildBattleEventKingPage",
					null,
					PageManager.REFRESH_TYPE.Force,
					false,
					true);
			}
			else
			{
				Hashtable param = new Hashtable();
				param.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_BATTLE_EVENT_KING_INDEX);
				WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
					"01_Home",
					"Prefab/Page/WebViewPage",
					param,
					PageManager.REFRESH_TYPE.ForcePage,
					false,
					true
				);
			}
		} 
		else
		{
			// バトル準備画面に遷移する
			WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
				"01_Home",
				"Prefab/Page/GuildBattlePreparePage",
				null,
				PageManager.REFRESH_TYPE.ForcePage,
				false,
				true);	
		}
	}

	/// <summary>
	/// 粉ボタンをタッチした
	/// </summary>
	public void OnClickPowder()
	{
		// タッチをブロックするかどうか
		if (this.HomeQuestCtrl.IsUIActionBlock) return;

		// Unused assets are unloaded while input is blocked, before the popup is opened.
		WhSingletonMonoBehaviour<BlockManager>.Instance.UnloadUnusedAssetsWithBlock();
		StartCoroutine(this.powderImpl());
	}

	private IEnumerator powderImpl()
	{
		// Waits one frame before building the popup.
		yield return null;

		Hashtable param = new Hashtable();
		// After the powder is used, the home field is updated and the free badge shown again only
		// if a free powder is still usable.
		param["onUse"] = new System.Action(() => {
			this.HomeQuestCtrl.PostUseSlimePowder();

			PowderFreeBadge.SetActive(User.Me.UsableFreeSlimePowder);
		});
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/HomeQuest/Popup/UseSlimePowderPopup", param);
	}

	/// <summary>
	/// ニュースボタンをタッチした
	/// </summary>
	public void OnClickNews()
	{
		// タッチをブロックするかどうか
		if (this.HomeQuestCtrl.IsUIActionBlock) return;

		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup(
			"Prefab/HomeQuest/Popup/NewsPopup");
	}

	public void FieldFocus(bool isFocus)
	{
		// Drives the field animator's is_focus bool.
		this.homeFieldAnimator.SetBool("is_focus", isFocus);
	}
	
	public IEnumerator OnClickFooterHomeMenu()
    {
        // Waits for the footer menu controller's own handler to finish.
        yield return homeFooterMenuCtrl.OnClickFooterHomeMenu();
    }
}
