/*
 * Runs the event scout page. BeforeInit leaves for the home quest page when no scout event is
 * current; otherwise it downloads the event asset bundle and passes it on through the param table.
 * Init loads view prefabs, UI prefabs and textures from that bundle into dictionaries, hands them
 * to the drop, touchdown and talk view controllers, then starts a coroutine loop. Control moves
 * through ScoutPageState: GoNext performs the step for the current state, while mainLoop runs the
 * timed fades before the encounter and before the talk. Leaving the talk state builds result
 * parameters, such as failure popup data and rewards, and returns to the home quest scene.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

using System.Collections.Generic; //Dictionary

public class ScoutPage : BasePage
{
    //prefab

    public readonly string m_PfbNameDropView = "ScoutDropView";
    public readonly string m_PfbNameTouchdownView = "ScoutTouchdownView";
    public readonly string m_PfbNameTalkView = "ScoutTalkView";
    public readonly string m_PfbNameScoutFallItem = "ScoutFallItem";

    public readonly string m_PfbNameGetItem = "ScoutGetItem"; 
    public readonly string m_PfbNameGetSP = "ScoutGetSP";

    //攻撃演出
    public readonly string m_PfbNameAttack = "ScoutAttack";
    public readonly string m_PfbNameDamage = "ScoutDamage";
    public readonly string m_PfbNameDamageCritical = "ScoutDamageCritical";
    public readonly string m_PfbNameFail = "ScoutFail";
    public readonly string m_PfbNameGreatSuccess = "ScoutGreatSuccess";
    public readonly string m_PfbNameOnemore = "ScoutOnemore";
    public readonly string m_PfbNameSuccess = "ScoutSuccess";

    public readonly string m_PfbNameUIRoot = "ScoutUIRoot";

    public readonly string m_PfbNamePopupCancel = "ScoutPopupCancel";
    public readonly string m_PfbNamePopupStamina = "ScoutPopupStamina";
    public readonly string m_PfbNamePopupTutorial = "ScoutPopupTutorial";

    /// <summary>
    /// These two strings are the same as the ANIME_DAMAGE values of ScoutGionNormal and
    /// ScoutGionCritical.
    /// </summary>
    public readonly string m_PfbNameGionNormal = "ScoutGionNormal";
    public readonly string m_PfbNameGionCritical = "ScoutGionCritical";

    public readonly string m_PfbNameCriticalRush = "ScoutCriticalRush";

    public readonly string m_TexNameTutorial = "scout_tutorial_popup";

    public readonly string m_PfbNameSlimeWipe = "SlimeWipe";
    /// <summary>
    /// Animator state names played on m_SlimeWipeAnimator by FadeIn, FadeOut and
    /// GoHomeWithFadeInImpl.
    /// </summary>
    private readonly string ANIME_SLIME_FADEIN = "ScoutUIWipeIn";
    private readonly string ANIME_SLIME_FADEOUT = "ScoutUIWipeOut";

    public readonly string m_PfbNamePopupInfoBuy = "ScoutPopupInfoBuy";
    public readonly string m_PfbNamePopupBuyDone = "ScoutPopupBuyDone";




    //ローカルのパスはロードするアセットバンドルで異なるので全く同じパスまるかぶりは禁止
    public readonly string VIEW_ASSETS_PASS           = "Assets/Tornevel/ResourcesStatic/EventScout/Page/"; //occupied
    public readonly string PREFAB_ASSETS_PASS         = "Assets/Tornevel/ResourcesStatic/EventScout/Prefab/"; //occupied
    public readonly string TEMP_PREFAB_ASSETS_PASS    = "Assets/Tornevel/ResourcesStatic/EventScout/TempAssets/Prefab/"; //それ以外
    public readonly string PREFAB_EXTENTION = ".prefab";


    //texture
    public readonly string TEMP_TEXTURE_ASSETS_PASS   = "Assets/Tornevel/ResourcesStatic/EventScout/TempAssets/Texture/"; //それ以外
    public readonly string TEXTURE_EXTENTION = ".png";


    /// <summary>
    /// Init loads each of these into m_GameObjects under its own name and reads the loaded object's
    /// name right away, so every name must exist in the bundle.
    /// </summary>
    private string[] m_ViewPfbNames = { "ScoutDropView", "ScoutTouchdownView", "ScoutTalkView" };
    /// <summary>
    /// These repeat several m_PfbName strings above, so renaming a prefab means changing both
    /// places. Init loads each one into m_TalkGameObjects, which is handed whole to the talk view
    /// controller.
    /// </summary>
    public readonly string[] m_TalkPfbNames = { 
                                                //attack演出
                                                "ScoutAttack", "ScoutFail", "ScoutGreatSuccess", "ScoutOnemore", "ScoutSuccess",

                                                //ui
                                                "ScoutUIRoot", "ScoutPopupTutorial", "ScoutPopupCancel", "ScoutPopupStamina", 
                                                "ScoutCriticalRush",
                                                "ScoutGionNormal", "ScoutGionCritical",
                                              };

    /// <summary>
    /// Loaded into m_DropGameObjects and passed to the drop view controller.
    /// </summary>
    public readonly string[] m_DropPfbNames = { "ScoutGetItem", "ScoutGetSP" };

    /// <summary>
    /// m_TalkTextures holds these plus the small and large word textures that Init loads.
    /// </summary>
    public readonly string[] m_TalkTexNames = { "scout_tutorial_popup" }; //talk tutorial

    /// <summary>
    /// BeforeInit stores the loaded bundle under this key and Init casts it back out, so both must
    /// use this same key.
    /// </summary>
    public readonly string PARAM_ASSETBUNDLE_KEY    = "ParamScoutPageAssetBundleKey";

    ScoutDataBridge m_DataBridge;
    public ScoutDataBridge ScDataBridge
    {
        get
        {
            return m_DataBridge;
        }
    }

	private bool hide_debug_button = true;


    //==================================================================================
    public GameObject       UIRoot      = null;
    public GameObject       UIAfter2DCamera  = null;

    //==================================================================================
    //管理
   
    ScoutTalkViewCtrl       m_TalkViewCtrl = null;
    ScoutTouchDownViewCtrl  m_TouchDownViewCtrl = null;
    ScoutDropViewCtrl       m_DropViewCtrl = null;

    /// <summary>
    /// Starts at Start; Init may move it straight to BeforeTalk before the first GoNext.
    /// </summary>
    ScoutPageState          m_pageState = ScoutPageState.Start;

    /// <summary>
    /// Keeps mainLoop iterating; only the End state clears it.
    /// </summary>
    bool                    m_Loop = false;


    /// <summary>
    /// Uses the enemy-enter track instead of the hero-enter one when the data bridge reports that
    /// the player is between the encounter and the scout.
    /// </summary>
    protected override AudioManager.BGM bgm
    {
        get
        {
            var bgm = AudioManager.BGM.ScoutRushEventHeroEnter;

            if (m_DataBridge.IsBetweenEncountAndScout())
            {
                bgm = AudioManager.BGM.ScoutRushEventEnemyEnter ;
            }

            return bgm;
        }
    }

    //==================================================================================

    public Dictionary<string, GameObject> m_GameObjects = null;        //GameObject arrays
    /// <summary>
    /// All four dictionaries are created fresh on each Init and keyed by the prefab or texture name
    /// used to load them.
    /// </summary>
    public Dictionary<string, GameObject> m_TalkGameObjects = null;    //UI arrays
    public Dictionary<string, GameObject> m_DropGameObjects = null;
    public Dictionary<string, Texture> m_TalkTextures = null;   //Texture arrays
    /// <summary>
    /// Kept as unspawned prefabs and passed into the failure popup data when the talk ends.
    /// </summary>
    public GameObject m_PopupInfoBuy = null;
    public GameObject m_PopupBuyDone = null;

    /// <summary>
    /// Init unloads it with false once loading is finished, which frees the bundle but keeps the
    /// objects already loaded from it.
    /// </summary>
    AssetBundle m_AssetBundle = null;

    //==================================================================================
    
    //主命令　
    private void Start()
    {
        
    }

    private void Update()
    {
       
    }

	private void OnGUI()
	{
	}
	
	/// <summary>
	/// Runs BeforeInit before Init, as Init reads the asset bundle that BeforeInit puts into the
	/// param table.
	/// </summary>
	private IEnumerator DebugStart( Hashtable param )
	{
        Singleton<SettingManager>.Instance.UseUserId = true ;
		Singleton<SettingManager>.Instance.UserId = 1;              // テストデータのユーザーID.

		// テスト用にユーザーデータを読む.
		var requestDataCoroutine = Singleton<DataManager>.Instance.RequestReloadData();
        yield return requestDataCoroutine.Wait;
        
        yield return StartCoroutine(BeforeInit(param));
        yield return StartCoroutine(Init(param));
    }


    /// <summary>
    /// Yields false when there is no current event or the download fails, and yields true after the
    /// bundle is stored.
    /// </summary>
    public override IEnumerator BeforeInit(Hashtable param)
    {
        Debug.Log("ScoutPage.BeforeInit() start ");

        //イベントが終了してたらそもそもアセットバンドルロードすっとばして終了
        ScoutEvent currentScoutEvent = ScoutEvent.CurrentEvent();
        if (currentScoutEvent == null)
        {
            // Sets the redirect flag on the shared param table and waits for the dialog to close
            // before changing scene.
            param["ParamKeyIsRedirect"] = true;
            yield return Singleton<WhDialogManager>.Instance.ShowDialog("イベントは終了しました");
            Singleton<PageManager>.Instance.GoScene("HomeQuest", "Prefab/Page/HomeQuestPage", param, PageManager.REFRESH_TYPE.Force);
            yield return false;
            yield break;
        }


        Debug.Log(" ================= Event Scout AssetBundle Load Start ================= ");
        //イベントはアセットバンドルロードを待つ
        UnityAsset asset = currentScoutEvent.GetUnityAsset();

        var coroutineAb = Singleton<WhNetworkApiManager>.Instance.RequestAssetBundle(asset.FileName, asset.Version);

        // The download result can be read only after the wait finishes.
        yield return coroutineAb.Wait;
        AssetBundleOrError ab = coroutineAb.Value;

        // On error the bundle key is left unset and only false is yielded.
        if ( ab.Error != null)
        {
            Debug.LogWarning(" ================= Event Scout AssetBundle Load Error ================= ");
            yield return false;
            yield break;
        }

        // Handed to Init through the same table.
        param[PARAM_ASSETBUNDLE_KEY] = ab.AssetBundle;
        yield return true;
    }

    public override IEnumerator Init(Hashtable param)
    {
		hide_debug_button = true ;
        
        
        Debug.Log("ScoutPage.Init() start ");
        // The base page setup finishes before any scout objects are created.
        yield return base.Init(param);

        //とりあえずここで、１Pageにつき１回ロードされる部分
        m_GameObjects = new Dictionary<string, GameObject>();
        // The remaining dictionaries start empty on each Init as well.
        m_TalkGameObjects = new Dictionary<string, GameObject>();
        m_DropGameObjects = new Dictionary<string, GameObject>();
        m_TalkTextures = new Dictionary<string, Texture>();

        // Each controller lives on its own new GameObject, renamed so it can be found in the
        // hierarchy.
        m_DataBridge = new GameObject().AddComponent<ScoutDataBridge>();
        m_TalkViewCtrl = new GameObject().AddComponent<ScoutTalkViewCtrl>();
        m_TouchDownViewCtrl = new GameObject().AddComponent<ScoutTouchDownViewCtrl>();
        m_DropViewCtrl = new GameObject().AddComponent<ScoutDropViewCtrl>();

        m_DataBridge.name = "ScoutDataBridge";
        m_TalkViewCtrl.name = "ScoutTalkViewCtrl";
        m_TouchDownViewCtrl.name = "ScoutTouchdownViewCtrl";
        m_DropViewCtrl.name = "ScoutDropViewCtrl";

        // The bridge is initialized and loaded before anything reads it, because the word texture
        // names and the starting state below both come from it.
        m_DataBridge.Init();
        m_DataBridge.Load();

        // Lets the bridge start the wipe-and-return-home sequence through this page.
        m_DataBridge.m_goHome_delegate += GoHomeWithFadeIn;


        //View
        List<string> wordTextureNames = m_DataBridge.GetAllScoutWordTextureNames();

        //exRequest やり終わるまでの間 param から リスト作成等に必要な値だけコピーしておく
        Setting.ScoutEvent.PrevScoutRewardPoint = User.Me.UserScout.Point;

        // Reads the bundle that BeforeInit stored; the loads below all come from it.
        m_AssetBundle = (AssetBundle)param[PARAM_ASSETBUNDLE_KEY];

        // Each view prefab is stored under its own name, for example "ScoutDropView", which is the
        // key the view controller setup below looks up.
        for ( int i = 0; i < m_ViewPfbNames.Length; i++)
        {
            Debug.Log("ScoutPage: init for " + m_ViewPfbNames[i]);

            //ここは変数にロードしたアセットを保持する
            GameObject go;
            go = (GameObject)m_AssetBundle.Load(m_ViewPfbNames[i], typeof(GameObject));

            //CustomPageManagerには保持しないでここで保持する
            m_GameObjects[m_ViewPfbNames[i]] = go;
            Debug.Log("=========== Prefab m_ViewPfbNames:" + go.name);
        }

        //ここだけ3D ( ScoutItemFallItemだけ明らかに他と毛色が違う。これでいいのか( ;∀;) )
        GameObject goItemEffectBall = (GameObject)m_AssetBundle.Load(m_PfbNameScoutFallItem, typeof(GameObject));
        // The fall item goes into the same dictionary as the views because the drop view
        // controller is given both.
        m_GameObjects[m_PfbNameScoutFallItem] = goItemEffectBall;
        Debug.Log("=========== Prefab requestItemEffectBall:" + goItemEffectBall.name);


        //drop UIPrefab
        for (int i = 0, count = m_DropPfbNames.Length; i < count; i++)
        {
            GameObject go;

            // Drop prefabs go into their own dictionary, which the drop view controller receives
            // whole.
            go = (GameObject)m_AssetBundle.Load(m_DropPfbNames[i], typeof(GameObject));
            m_DropGameObjects[m_DropPfbNames[i]] = go;


            Debug.Log("=========== Prefab Drop:" + go.name);
        }

        //talk UI Prefab
        for ( int i = 0; i < m_TalkPfbNames.Length; i++)
        {
            GameObject go;
            // Talk UI prefabs are keyed the same way and passed on as one dictionary.
            go = (GameObject)m_AssetBundle.Load(m_TalkPfbNames[i], typeof(GameObject));
            m_TalkGameObjects[m_TalkPfbNames[i]] = go;

            Debug.Log("=========== Prefab TalkView:" + go.name);

        }


        // Loads the tutorial popup texture by the names listed in m_TalkTexNames.
        for (int i = 0; i < m_TalkTexNames.Length; i++)
        {
            Texture tex;
            tex = (Texture)m_AssetBundle.Load(m_TalkTexNames[i], typeof(Texture));
            m_TalkTextures[m_TalkTexNames[i]] = tex;
            Debug.Log("=========== Texture TalkView:" + tex);

        }

        // Each base word name gives two textures: a name N is loaded as N_s and N_l, and both are
        // stored in m_TalkTextures under those suffixed keys.
        for (int i = 0; i < wordTextureNames.Count; i++)
        {
            Texture texS;
            Texture texL;
            string texNameS = string.Format("{0}_s", wordTextureNames[i]);
            string texNameL = string.Format("{0}_l", wordTextureNames[i]);
            texS = (Texture)m_AssetBundle.Load(texNameS, typeof(Texture));
            texL = (Texture)m_AssetBundle.Load(texNameL, typeof(Texture));
            m_TalkTextures[texNameS] = texS;
            m_TalkTextures[texNameL] = texL;

            Debug.Log("=========== Texture S:" + texS);
            Debug.Log("=========== Texture L:" + texL);
        }


        //========================================

        //WIPE
        GameObject goSlimeWipe = (GameObject)m_AssetBundle.Load(m_PfbNameSlimeWipe, typeof(GameObject));
        // The wipe is spawned once per Init and parented under the page with unit scale and zero
        // local offset, so it follows the page's transform.
        GameObject SlimeWipe = (GameObject)Instantiate(goSlimeWipe);
        SlimeWipe.transform.parent = gameObject.transform;
        SlimeWipe.transform.localScale = Vector3.one;
        SlimeWipe.transform.localPosition = Vector3.zero;
        // アニメーターの取得
        m_SlimeWipeAnimator = SlimeWipe.GetComponent<Animator>();
        //========================================

        //Popup

        m_PopupInfoBuy = (GameObject)m_AssetBundle.Load(m_PfbNamePopupInfoBuy, typeof(GameObject));
        // The popup prefabs are only loaded here, not spawned.
        m_PopupBuyDone = (GameObject)m_AssetBundle.Load(m_PfbNamePopupBuyDone, typeof(GameObject));



        //Complete
        Debug.Log("========== Event Scout Assets Load Complete ==========");

        //読み込み終わり
        m_AssetBundle.Unload(false);


        //他の要素に必要なものを渡す===================================================

        Dictionary<string, GameObject> dropView3DGameObjs = new Dictionary<string, GameObject>();
        // The drop view gets its view plus the fall item, the touchdown view gets only its view,
        // and the talk view gets its view prefab with all talk prefabs and textures.
        dropView3DGameObjs[m_PfbNameDropView] = m_GameObjects[m_PfbNameDropView];
        dropView3DGameObjs[m_PfbNameScoutFallItem] = m_GameObjects[m_PfbNameScoutFallItem];

        Dictionary<string, GameObject> TouchdownView3DGameObjs = new Dictionary<string, GameObject>();
        TouchdownView3DGameObjs[m_PfbNameTouchdownView] = m_GameObjects[m_PfbNameTouchdownView];

        // Every controller is initialized before the loop starts and before GoNext enters the
        // first view.
        m_DropViewCtrl.Init(dropView3DGameObjs, m_DropGameObjects, gameObject);
        m_TouchDownViewCtrl.Init(TouchdownView3DGameObjs, null, gameObject);
        m_TalkViewCtrl.Init(m_GameObjects[m_PfbNameTalkView], m_TalkGameObjects, m_TalkTextures, gameObject);


        

        //初期シーン設定 Talkから
        if (m_DataBridge.IsBetweenEncountAndScout())
        {
            // In this state GoNext does nothing, so mainLoop goes straight to the talk setup
            // instead of the drop view.
            m_pageState = ScoutPageState.BeforeTalk;
            Singleton<AudioManager>.Instance.PlayBGM(AudioManager.BGM.ScoutRushEventEnemyEnter);
        }

        // The loop starts before GoNext so it can act on state changes from the first frame on.
        StartCoroutine(mainLoop());

        // From Start this enters the drop view and moves to Drop; from BeforeTalk it has no
        // effect.
        GoNext();
    }


    //loopを回す必要があるかは薄いので、Coroutine不要説..
    IEnumerator mainLoop()
    {
        // The loop waits one frame per pass, so a state set by GoNext or an API callback is acted
        // on in the next frame.
        m_Loop = true;
        while (m_Loop)
        {
            switch (m_pageState)
            {
                case ScoutPageState.Start:
                    break;
                case ScoutPageState.Drop:
                    break;
                case ScoutPageState.Touchdown:
                    break;

                //FadeIn: Touchdown -> Encounter
                case ScoutPageState.BeforeEncounter:
                    // Fades in, waits 0.8 s for the wipe to cover the screen, closes the touchdown
                    // view, then moves to Encounter and calls GoNext to send the encounter
                    // request.
                    FadeIn();
                    yield return new WaitForSeconds(0.8f);
                    m_TouchDownViewCtrl.Exit();
                    m_pageState = ScoutPageState.Encounter;
                    GoNext();
                    break;
                case ScoutPageState.Encounter:
                    break;


                //FadeOut: Encounter => Talk
                case ScoutPageState.BeforeTalk:
                    // Waits for the enemy texture to be set before fading out, so the talk view
                    // enters with the enemy already in place, then waits 1 s and moves to Talk.
                    ScoutEnemy enemy = m_DataBridge.GetScoutEnemy();

					Singleton<AudioManager>.Instance.PlayBGM(AudioManager.BGM.ScoutRushEventEnemyEnter);

                    yield return StartCoroutine(m_TalkViewCtrl.SetEnemyTexture(enemy.textureCard, enemy.localPosition) );

                    FadeOut();
                    m_TalkViewCtrl.Enter();

                    yield return new WaitForSeconds(1.0f);
                    m_pageState = ScoutPageState.Talk;
                    break;
                case ScoutPageState.Talk:
                    break;
                // Ends the loop after this pass; nothing else in this page sets End.
                case ScoutPageState.End:
                    m_Loop = false;
                    break;
            }
            yield return null;
        }
        yield break;
    }

    //上っぽいのを、状態遷移をステートで行おうと思ったが..謎
    //eventハンドラが全部Scoutクラスを参照し、クラス間での参照を少なくするようにしてみる

    public void Save()
    {
        //リスト使ってる情報
        m_DataBridge.Save();
    }

    public void Load()
    {
        m_DataBridge.Load();
    }


    /// <summary>
    /// Each call performs one transition for the current state: Start to Drop, Drop to Touchdown,
    /// Touchdown to BeforeEncounter, Encounter to the API request, and Talk back to Start with a
    /// scene change. BeforeEncounter and BeforeTalk are left to mainLoop.
    /// </summary>
    public void GoNext()
    {
        Debug.Log("ScoutPage.GoNext () " + m_pageState );


        // Used only by the Encounter error path and the Talk scene change.
        Hashtable param = new Hashtable();

        switch (m_pageState)
        {
            case ScoutPageState.Start:
                Singleton<AudioManager>.Instance.StopBGM();
                Singleton<AudioManager>.Instance.PlayBGM( AudioManager.BGM.ScoutRushEventHeroEnter );
                m_DropViewCtrl.Enter();
                m_pageState = ScoutPageState.Drop;
                break;
            // Saves after the drop view is closed and the touchdown view is open.
            case ScoutPageState.Drop:
                m_DropViewCtrl.Exit();
                m_TouchDownViewCtrl.Enter();
                m_pageState = ScoutPageState.Touchdown;

                Save();
                break;

            //FadeInしてから	
            case ScoutPageState.Touchdown:
                // Only sets the state; mainLoop sees BeforeEncounter on its next pass and runs the
                // fade.
                m_pageState = ScoutPageState.BeforeEncounter;
                Save();

                break;
            case ScoutPageState.BeforeEncounter:
                break;
            case ScoutPageState.Encounter:
                // On success the state becomes BeforeTalk and mainLoop takes over.
                m_DataBridge.EncountApi((Data data) =>
                {
                    // FadeIn / Talk へ
                    //エンカウントの帰りはPage直だから
                    m_pageState = ScoutPageState.BeforeTalk;

                    return null;
                },
                (Data data, System.Exception e) =>
                {
                    // If the server sets "gohome", the page wipes back to home; otherwise the
                    // player can retry, which calls GoNext again while the state is still
                    // Encounter and so resends the request, or cancel and return to the title
                    // scene.
                    if (data["gohome"] != null && data["gohome"].ToBool())
                    {
                        GoHomeWithFadeIn();
                    }
                    else
                    {
                        Singleton<WhDialogManager>.Instance.ShowAlertDialog("通信中にエラーが発生しました。\nリトライしますか？"
                            , () =>
                            {
                                GoNext();
                            }
                            , () =>
                            {
                                param[ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY] = true;
                                Singleton<PageManager>.Instance.GoScene("Title", "Prefab/Page/TitlePage", param, PageManager.REFRESH_TYPE.Force, true);
                            }
                            );
                    }
                    return null;
                });
                    
                break;


            //FadeIn m_TalkViewCtrl.Enter(); Talk	
            case ScoutPageState.BeforeTalk:
                

                break;
            // Goes back to Start and saves before the result parameters are built and the scene
            // changes.
            case ScoutPageState.Talk:
                m_pageState = ScoutPageState.Start;
                Save();


				ScoutResultType result = m_DataBridge.GetResultType() ;
				if ( result == ScoutResultType.Failed )
				{
					ScoutEnemy scout_enemy = m_DataBridge.GetScoutEnemy() ;
                    var events = m_DataBridge.ScoutEvent;

                    var url = string.Empty;
                    // The second failure image is chosen only when both its open time and its path
                    // are set and the open time is already past; in every other case the first
                    // path is used.
                    if (events.FailPopupImage2OpenAt != null && events.FailPopupImage2Path != null && events.FailPopupImage2OpenAt < Times.Now)
                        url = events.FailPopupImage2Path;
                    else
                        url = events.FailPopupImage1Path;

					param[ScoutEventComponent.PARAM_HOME_SCOUT_FAILED_KEY] = new ScoutPopupFaild.ScoutPopupData
					(
						scout_enemy.textureCard,
						scout_enemy.Label,
						scout_enemy.stalkPenny,
						scout_enemy.level,
						scout_enemy.hp,
						scout_enemy.maxHp,
                        m_DataBridge.GetScoutCount(),
                        m_PopupBuyDone,
                        m_PopupInfoBuy,
                        url
					) ;
				}

				// The home reward is passed on only when the bridge reports one.
				if ( m_DataBridge.HasHomeReward() == true )
				{
					param[ ScoutEventComponent.PARAM_HOME_REWARD_KEY ] = m_DataBridge.GetHomeReward() ;
				}

                //イベントスカウト用、獲得報酬
                if (CalcScoutReward() == true)
                {
                    param[ScoutEventComponent.PARAM_HOME_SCOUTREWARD_KEY] = User.Me.UserScout.PrevReward(m_DataBridge.ScoutEvent);
                }


                param[ ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY ] = true ;
                // The from-event-scout flag is set on every exit to home from this state.
                Singleton<PageManager>.Instance.GoScene( "HomeQuest" , "Prefab/Page/HomeQuestPage" , param , PageManager.REFRESH_TYPE.Force , true ) ;
                break;
        }
    }



    //判定＋報酬はそれぞれ独立
    bool CalcScoutReward()
    {
        // Compares the points held when Init ran with the current points against the previous
        // reward's threshold. For a one-off reward with threshold 100, a change from 90 to 120
        // crosses it and returns true. For a loop reward, both values are first reduced by the
        // last reward's points. With a last reward of 1000 and a threshold of 50, 1080 to 1100
        // becomes 80 to 100; 100 % 50 is 0 and 80 % 50 is 30, so it returns true.
        UserScout scout = User.Me.UserScout;
        ScoutReward reward = scout.PrevReward(m_DataBridge.ScoutEvent);

        //報酬が無ければ終了
        if (reward == null)
            return false;

        int newPoint = scout.Point;
        // Recorded by Init from the user's points before the page runs.
        int prevPoint = Setting.ScoutEvent.PrevScoutRewardPoint;
        int limitPoint = reward.Point;



        if (reward.IsUser)
        {
            //初回の報酬
            if (prevPoint < limitPoint && limitPoint <= newPoint)
                return true;
        }
        else if (reward.IsUserLoop)
        {
            //無限報酬（Userの最終報酬 * n)

            //どちらもuser_Loopの報酬ポイントは始まりの時間の積上げポイントに更新される
            ScoutReward lastReward = m_DataBridge.ScoutEvent.LastReward();
            newPoint -= lastReward.Point;
            prevPoint -= lastReward.Point;

            // Only a new value that lands exactly on a multiple counts; passing one without
            // landing on it returns false.
            if (newPoint % limitPoint == 0 && prevPoint % limitPoint != 0)
                return true;
        }
        return false;
    }




    /// <summary>
    /// Saves before leaving, then opens the shop page with the from-event-scout flag set.
    /// </summary>
    public void GoShop()
    {
        Save();
        Hashtable param = new Hashtable();
        param["UrlString"] = WhConst.WEB_PAGE_URL_SHOP;
        param[ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY] = true;
        Singleton<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ShopPage", param, PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    /// <summary>
    /// Set in Init; FadeIn, FadeOut and GoHomeWithFadeIn all need Init to have run.
    /// </summary>
    Animator m_SlimeWipeAnimator;

    /// <summary>
    /// Shows the block overlay before the wipe starts; GoHomeWithFadeInImpl hides it after
    /// requesting the scene change.
    /// </summary>
    public void GoHomeWithFadeIn()
    {
        // ブロック追加
        Singleton<BlockManager>.Instance.Show();
        StartCoroutine(GoHomeWithFadeInImpl());
    }

    IEnumerator GoHomeWithFadeInImpl()
    {
        // アニメーション開始
        m_SlimeWipeAnimator.enabled = true;
        m_SlimeWipeAnimator.Play(ANIME_SLIME_FADEIN);
        // Waits 0.5 s so the wipe-in plays before the scene changes.
        yield return new WaitForSeconds(0.5f);
        Hashtable param = new Hashtable();
        param[ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY] = true;
        Singleton<PageManager>.Instance.GoScene("HomeQuest", "Prefab/Page/HomeQuestPage", param, PageManager.REFRESH_TYPE.ForcePage, true);
        Singleton<BlockManager>.Instance.Hide();
    }


    /// <summary>
    /// Leaves for home right away, with no wipe or block overlay.
    /// </summary>
    public void GoHome()
    {
        Hashtable param = new Hashtable();
        param[ScoutEventComponent.PARAM_FROM_EVENTSCOUT_SCENE_KEY] = true;
        Singleton<PageManager>.Instance.GoScene("HomeQuest", "Prefab/Page/HomeQuestPage", param, PageManager.REFRESH_TYPE.ForcePage, true);
    }

    public void FadeIn()
    {
        m_SlimeWipeAnimator.enabled = true;
        m_SlimeWipeAnimator.Play(ANIME_SLIME_FADEIN);
    }

    public void FadeOut()
    {
        m_SlimeWipeAnimator.enabled = true;
        m_SlimeWipeAnimator.Play(ANIME_SLIME_FADEOUT);
    }

    public void PlayEnterEnemyBGM()
    {
        Singleton<AudioManager>.Instance.PlayBGM(AudioManager.BGM.ScoutRushEventEnemyEnter);
    }

    private Tweener m_BGMVolumeTweener = null;
}
