/*
 * Runs the scout talk sequence as a coroutine state machine. Init instantiates the 3D scene and
 * the UI prefabs and points their button and animation-event callbacks back at this controller;
 * Enter then shows them and starts mainLoop. Most callbacks only write m_State, and mainLoop reads
 * it once per frame, plays the timed animations for that state and usually parks in wait_state,
 * which has no case, until the next callback. A round runs from the prepare UI through a footer
 * button and its ScDataBridge API call, a left or right word choice, the attack effects, the
 * damage display and the result UI, then on to judgeResult_state. A Continued result loops back to
 * prepareWordsEnter_state, and any other result reaches end_state, after which the loop exits and
 * m_page.GoNext runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoutTalkViewCtrl : MonoBehaviour {
    /// <summary>
    /// Current step of mainLoop. Callbacks only assign it, so the last value written before the
    /// loop's next per-frame check is the one acted on. Its default is wait_state, the enum's first
    /// member.
    /// </summary>
    private TalkStateType m_State;
    /// <summary>
    /// Keeps the while loop in mainLoop running. end_state clears it so the loop exits and
    /// m_page.GoNext is called.
    /// </summary>
    private bool m_Loop;
    private ScoutPage m_page;

    /// <summary>
    /// Init overwrites the entry for each name in m_TalkPfbNames, except the UI root, with its
    /// scene instance; other entries stay as passed in. The dictionary is the caller's own object,
    /// so the caller sees these replacements too.
    /// </summary>
    private Dictionary<string, GameObject> m_UIGameObjs;
    /// <summary>
    /// Looked up by key for word textures (the word name plus "_s" or "_l") and the tutorial
    /// texture. A missing key throws KeyNotFoundException in the middle of a state.
    /// </summary>
    private Dictionary<string,Texture> m_Textures;
    private GameObject m_MainUIGameObj;
    private GameObject m_3DGameObj;
    //damage Obj
    private GameObject m_AttackObj;
    private GameObject m_DamageObj;
    private GameObject m_DamageCriticalObj;
    private GameObject m_FailObj;
    private GameObject m_GreatSuccessObj;
    private GameObject m_OneMoreObj;
    private GameObject m_SuccessObj;

    private ScoutTalkViewUI m_UI;
    private ScoutTalkView3D m_3D;

    /// <summary>
    /// Set in showDamage_state and read by judgeResult_state and continue_state, so those two rely
    /// on showDamage_state having run earlier in the same round.
    /// </summary>
    private ScoutResultType m_ResultType;
    /// <summary>
    /// Re-fetched from ScDataBridge at several points, including right after each attack API
    /// success. This is why showDamage_state shows the hp that the bridge returned after the
    /// attack.
    /// </summary>
    private ScoutEnemy m_Enemy;
    
    /// <summary>
    /// The selected button and its transform root, and the other button, set together by LeftAttack
    /// or RightAttack. They are null until a side has been chosen, and
    /// effectNegotiationDamage_state and showDamage_state dereference them.
    /// </summary>
    private GameObject m_SelectedAttackBtn;
    private GameObject m_SelectedAttackBtnTransRoot;
    private GameObject m_UnSelectedAttackBtn;
    /// <summary>
    /// True after a successful full-force attack and false after a normal one. It decides whether
    /// FullForceRoot is shown on entry and told to exit on attack.
    /// </summary>
    private bool m_IsBestAttack;
    /// <summary>
    /// Selects which of the two word names drives the attack UI: true uses index 1 (right), false
    /// uses index 0 (left).
    /// </summary>
    private bool m_IsSelectRight = true;
    
    /// <summary>
    /// Vertical drop used when a finished talk's text is repositioned in judgeResult_state. With
    /// this controller at local y 0, the text moves to y -80.
    /// </summary>
    private float m_FinishedTalk_Position_Y = 80f;

    /// <summary>
    /// mainLoop has no case for wait_state, so that state just idles one frame per pass until a
    /// callback changes m_State.
    /// </summary>
    public enum TalkStateType{
        wait_state,
        tutorialCheck_state,
        prepareUiEnter_state,
        prepareWordsEnter_state,
        tutorial_state,
        prepareExit_state,
        showDamage_state,
        showScoutRush_state,
        effectNegotiationDamage_state,
        judgeResult_state,
        continue_state,
        end_state
    };

    public enum ResultTypeForDebug {
        GREAT_SUCCESS_TYPE,
        SUCCESS_TYPE,
        CONTINUE_TYPE,
        DRAW_TYPE
    }

	// debug カード生用
	public ScoutPage MainPage{	get{return m_page;}	}
	public Dictionary<string,Texture> TexturesDict{	get{return m_Textures;}	}

	// Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
    void Update () {
        
	}

    /// <summary>
    /// Must run before Enter. goUis must hold an entry for m_PfbNameUIRoot and one for every name
    /// in m_TalkPfbNames, and scoutPage must carry a ScoutPage component, or the lookups here
    /// throw.
    /// </summary>
    public void Init( GameObject go3d,Dictionary<string, GameObject> goUis, Dictionary<string,Texture> texs, GameObject scoutPage)
    {
        GameObject go_scoutPage = scoutPage;
        m_UIGameObjs = goUis;
        m_Textures = texs;
        m_page = go_scoutPage.GetComponent<ScoutPage>();

        // The 3D copy is created without a parent, so its local position and scale are taken at
        // the scene root. It stays inactive until Enter.
        m_3DGameObj = Instantiate(go3d) as GameObject;
        m_3DGameObj.transform.localPosition = Vector3.zero;
        m_3DGameObj.transform.localScale = Vector3.one ;
        m_3D = m_3DGameObj.GetComponent<ScoutTalkView3D>();
        m_3DGameObj.SetActive( false );
        // The enemy controller calls back here to show the result banner that matches the bridge's
        // result type.
        m_3D.m_EnemyCtrl.m_ResultUIActive = new System.Action(Event_ResultUIActive);

        // The UI root is instantiated separately under the page, and the loop below skips its name
        // so that it is not created twice.
        m_MainUIGameObj = Instantiate( goUis[m_page.m_PfbNameUIRoot] ) as GameObject;
        m_MainUIGameObj.transform.parent = m_page.transform;
        m_MainUIGameObj.transform.localPosition = Vector3.zero;
        m_MainUIGameObj.transform.localScale = Vector3.one ;
        m_UI = m_MainUIGameObj.GetComponent<ScoutTalkViewUI>();
        m_MainUIGameObj.SetActive( false );
        // Footer buttons are routed to the Select* handlers, and these are assigned before
        // PrepareFooter.Init receives the page.
        m_UI.PrepareFooter.m_ScoutBtnAction = new System.Action( SelectNormalSpBtn );
        m_UI.PrepareFooter.m_ScoutFullForceBtnAction = new System.Action( SelectFullForceSpBtn );
        m_UI.PrepareFooter.m_ScoutGiveUpBtnAction = new System.Action( SelectGiveUpBtn );
        m_UI.PrepareFooter.m_ScoutStaminaRecoverBtnAction = new System.Action( SelectStaminaRecoverBtn );
        m_UI.PrepareFooter.Init( m_page );

        m_UI.ScoutingFooter.m_LeftBtnAction =  new System.Action( LeftAttack );
        m_UI.ScoutingFooter.m_RightBtnAction = new System.Action( RightAttack );

        // Creates one inactive instance per talk prefab name under the page, and hooks the
        // callbacks that move mainLoop forward for the attack, damage and result UIs.
        for(int i = 0; i < m_page.m_TalkPfbNames.Length; i++) {
            string name = m_page.m_TalkPfbNames[i];
            if( name == m_page.m_PfbNameUIRoot )
                continue;

            Debug.Log( "ScoutTalkViewCtrl.Init Instantiate for " + name );
            GameObject go_UI = Instantiate( goUis[name] ) as GameObject;
            go_UI.transform.parent = m_page.transform;
            go_UI.transform.localPosition = Vector3.zero;
            go_UI.transform.localScale = Vector3.one;
            // Naming the instance after its key replaces Unity's "(Clone)" suffix, so the object
            // name matches its dictionary key.
            go_UI.name = name;
            go_UI.SetActive( false );
            // Replaces the prefab in the shared dictionary with the instance, so later lookups by
            // this key activate the scene object.
            m_UIGameObjs[ m_page.m_TalkPfbNames[i] ] = go_UI;

            // The attack UI reports the hit, which plays the enemy damage animation, and the
            // moment to show the sound-word effect, which goes to Event_GionActive.
            if( name == m_page.m_PfbNameAttack ) {
                go_UI.GetComponent<ScoutAttackUICtrl>().m_EventCharaDamageAction = new System.Action( Event_EnemyDamageAction );
                go_UI.GetComponent<ScoutAttackUICtrl>().m_EventDamageUIActive = new System.Action( Event_GionActive );}

            if( name == m_page.m_PfbNameDamage ) {
                go_UI.GetComponent<ScoutDamageCtrl>().m_EventBackJudgeResultState = new System.Action( Event_BackJudgeResultState );
            }
            // Each of the four result banners returns control to judgeResult_state through
            // Event_BackJudgeResultSelif.
            if( name == m_page.m_PfbNameFail || name == m_page.m_PfbNameGreatSuccess || name == m_page.m_PfbNameSuccess || name == m_page.m_PfbNameOnemore) {
                go_UI.GetComponent<ScoutResultUICtrl>().m_BackJudgeResultSelif = new System.Action(Event_BackJudgeResultSelif );
            }
        }
    }

    /// <summary>
    /// Must be run as a coroutine. It waits until ImageDownloadManager has loaded the card's stand
    /// image into material slot 0 of the enemy renderer, and only then moves the enemy to pos.
    /// </summary>
    public IEnumerator SetEnemyTexture( Card card, Vector3 pos)
    {
        Debug.Log(card.Id);
        yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture( card, CARD_PING_TYPE.Stand, m_3D.EnemyMeshRenderer.materials[0], -1, -1));
        m_3D.EnemyCharaTransform.localPosition = pos;
    }

    /// <summary>
    /// Requires Init to have run, because m_3D and m_UI come from it.
    /// </summary>
    public void Enter() 
    {
        m_3D.gameObject.SetActive( true );
        m_UI.gameObject.SetActive( true );
        startMainLoop();
    }

    public void Exit() 
    {
        m_Loop = false;
        StopCoroutine( "mainLoop" );
    }
    
    /// <summary>
    /// StartCoroutine runs mainLoop up to its first yield before this assignment, so that first
    /// pass still sees the old m_State (wait_state on a new instance), and tutorialCheck_state is
    /// handled on the following frame.
    /// </summary>
    private void startMainLoop()
    {
        StartCoroutine( mainLoop() ); 
        m_State = TalkStateType.tutorialCheck_state;
    }

    //--------------------------------------------------------------
    //メインループ
    //--------------------------------------------------------------
    private IEnumerator mainLoop() {
        m_Loop = true;
        while(m_Loop)
        {
            switch( m_State )
            {
            //初期化
            case TalkStateType.tutorialCheck_state:
                // A 0.6 s pause comes before the check, whichever branch is taken.
                yield return new WaitForSeconds( 0.6f );
                if( m_page.ScDataBridge.IsNeedTalkTutorial ) { 
                    m_State = TalkStateType.tutorial_state;
                }else {
                    m_State = TalkStateType.prepareUiEnter_state;
                }
                break;

            //チュートリアル
            case TalkStateType.tutorial_state:
                // The popup's close callback moves to prepareUiEnter_state. The loop sits in
                // wait_state while the popup is open.
                Hashtable popup_param = new Hashtable();
                popup_param[ "texture" ] = m_Textures[ m_page.m_TexNameTutorial ];
                WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup( m_UIGameObjs["ScoutPopupTutorial"], popup_param
                    , () =>{m_State = TalkStateType.prepareUiEnter_state;} ); // コールバック
                m_State = TalkStateType.wait_state;
                break;

            //UI進入
            case TalkStateType.prepareUiEnter_state:

                // イベント登録 各コールバック系
                m_page.ScDataBridge.m_escapeTime_delegate+= m_UI.OrbStatus.SetEscapeTime;
                // Bridge timers push updates into the UI. Every listener except the escape timer
                // is removed again in prepareExit_state and re-added in continue_state, so each
                // one stays subscribed once per round.
                m_page.ScDataBridge.m_feverTime_delegate+=m_UI.GaugeHeader.OnUpdateCriticalGauge;
                m_page.ScDataBridge.m_scoutPowerupTime_delegate+=m_UI.GaugeHeader.OnUpdateScoutPowGauge;
                m_page.ScDataBridge.m_staminaTime_delegate+=m_UI.PrepareFooter.SetStaminaRecoverRemainTime;
                m_page.ScDataBridge.m_stamina_delegate+=m_UI.PrepareFooter.SetStamina;

                // Fills the status panel from the enemy data. The third SetHP argument is false
                // here and true in showDamage_state.
                m_Enemy = m_page.ScDataBridge.GetScoutEnemy();
                m_UI.OrbStatus.SetScoutCount( m_Enemy.scoutCount );
                m_UI.OrbStatus.SetEnemyName( m_Enemy.Label ); 
                m_UI.OrbStatus.SetHP( m_Enemy.maxHp, m_Enemy.hp, false );
                m_UI.OrbStatus.SetRarity( m_Enemy.card.RarityEnum ); 
                m_UI.OrbStatus.SetLevel( m_Enemy.level );  
                m_UI.PrepareFooter.SetForcastScoutPower(m_page.ScDataBridge.GetLeaderScoutPower());
                m_UI.PrepareFooter.SetStaminaMax(m_page.ScDataBridge.GetUserSpMax());

                m_page.ScDataBridge.UpdateSec();// 表示内容最新化するため、タイムコールバックを一度回す
                PrepareFooterBtnStateChange();  // 押せるボタンの制御
                // Block is shown through the entry animation and hidden again at the end of
                // prepareWordsEnter_state.
                WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

                // The Animator is enabled only after the 0.5 s wait, then the prepare-in animation
                // plays. About 0.7 s pass before the enemy's line is shown.
                yield return new WaitForSeconds(0.5f);
                m_UI.gameObject.GetComponent<Animator>().enabled = true;
                m_UI.gameObject.GetComponent<Animator>().Play( ScoutTalkViewUI.ANIME_PREPARE_IN ); 
                yield return new WaitForSeconds(0.2f);
                m_State = TalkStateType.prepareWordsEnter_state;
                break;
            
            //ワード進入
            case TalkStateType.prepareWordsEnter_state:

                // Reached from prepareUiEnter_state and from a Continued round. It re-fetches the
                // enemy so that the current line is shown, then waits for a footer button.
                m_Enemy = m_page.ScDataBridge.GetScoutEnemy();
                m_UI.OrbText.gameObject.SetActive(true);                
                m_UI.OrbText.SetTalk( m_Enemy.serif );
                m_UI.OrbText.gameObject.GetComponent<Animator>().Play( ScoutOrbText.ANIME_TEXT_IN ); 
                m_State = TalkStateType.wait_state; 
                WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
                break;

            //ワード退場
            case TalkStateType.prepareExit_state:

                // Reached from a successful attack API callback. WordExit plays the same text-out
                // animation again 0.1 s later through Invoke by name.
                WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
                Invoke("WordExit", 0.1f);
                m_UI.OrbText.gameObject.GetComponent<Animator>().Play( ScoutOrbText.ANIME_TEXT_OUT );
                yield return new WaitForSeconds( 0.25f );

                // イベント削除 各コールバック
                m_page.ScDataBridge.m_feverTime_delegate-=m_UI.GaugeHeader.OnUpdateCriticalGauge;
                // Stops the gauge, stamina and stamina-timer updates while scouting, but the
                // escape timer stays subscribed so it keeps counting.
                m_page.ScDataBridge.m_scoutPowerupTime_delegate-=m_UI.GaugeHeader.OnUpdateScoutPowGauge;
                m_page.ScDataBridge.m_staminaTime_delegate-=m_UI.PrepareFooter.SetStaminaRecoverRemainTime;
                m_page.ScDataBridge.m_stamina_delegate-=m_UI.PrepareFooter.SetStamina;
            
                // 左右文字の準備
                string leftPath =string.Format( "{0}_s", m_page.ScDataBridge.GetScoutWordTextureNames()[0] );
                // Index 0 gives the left button's word and index 1 the right's; names {"a","b"}
                // give keys "a_s" and "b_s".
                string rightPath = string.Format( "{0}_s", m_page.ScDataBridge.GetScoutWordTextureNames()[1] );
                m_UI.ScoutingFooter.LeftBtnTexture.mainTexture = m_Textures[ leftPath ];
                m_UI.ScoutingFooter.RightBtnTexture.mainTexture = m_Textures[ rightPath ];
                m_3D.EnemyAnimator.Play( ScoutTalkView3D.ANIME_CHARACTER_ENTER );

                // UIの退場
                m_UI.gameObject.GetComponent<Animator>().Play( ScoutTalkViewUI.ANIME_PREPARE_OUT );
                // Leader data fills the scouting footer after the prepare UI has had 0.25 s to
                // exit.
                yield return new WaitForSeconds( 0.25f );
                m_UI.ScoutingFooter.StatusContainer.SetThumbNail( m_page.ScDataBridge.GetLeaderCard() );
                m_UI.ScoutingFooter.StatusContainer.SetName( m_page.ScDataBridge.GetLeaderLabel() );
                m_UI.ScoutingFooter.StatusContainer.SetForecastScoutNum(m_page.ScDataBridge.GetLeaderScoutPower());
                m_UI.ScoutingFooter.RightBtn.SetActive(true);   // ボタンを押せなくしておいたので復帰
                m_UI.ScoutingFooter.LeftBtn.SetActive(true);    // 〃

                // UIスクープ進入
                m_UI.gameObject.GetComponent<Animator>().Play( ScoutTalkViewUI.ANIME_SCOUT_IN );

                // BestAttackの場合
                if( m_IsBestAttack ) {
                    // IsExit is reset to false before playing the enter clip, because a previous
                    // full-force attack left it true.
                    m_UI.FullForceRoot.SetActive( true );
                    m_UI.FullForceRoot.GetComponent<Animator>().SetBool( "IsExit", false );
                    m_UI.FullForceRoot.GetComponent<Animator>().Play( "ScoutFullForceEnter" );
                }
                // The whole exit step takes about 1.0 s (0.25 + 0.25 + 0.5) before input is
                // unblocked.
                yield return new WaitForSeconds( 0.5f );
            
                WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
                m_State = TalkStateType.wait_state;
                break;

            //ダメージを受けた時の演出
            case TalkStateType.effectNegotiationDamage_state:

                // Reached from LeftAttack or RightAttack. Input stays blocked until
                // continue_state.
                WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

                yield return null;

                m_SelectedAttackBtn.SetActive( false);

                // The chosen button is hidden and the other one sinks.
                m_UnSelectedAttackBtn.GetComponent<Animator>().Play( ScoutAttackBtn.ANIME_BTN_DOWN );   // ボタンが沈む演出
                if( m_IsBestAttack ) {
                    // Setting IsExit to true lets the full-force Animator leave the state it
                    // entered in prepareExit_state.
                    m_UI.FullForceRoot.GetComponent<Animator>().SetBool( "IsExit", true );
                }
                
                // Uses the instance that Init stored under the attack prefab name. Both side words
                // use the "_s" textures, and the chosen word uses the "_l" texture.
                ScoutAttackUICtrl attackUI = m_UIGameObjs[m_page.m_PfbNameAttack].GetComponent<ScoutAttackUICtrl>();
                attackUI.LeftWordTexture.mainTexture = m_Textures[ string.Format( "{0}_s", m_page.ScDataBridge.GetScoutWordTextureNames()[0] ) ];
                attackUI.RightWordTexture.mainTexture = m_Textures[ string.Format( "{0}_s", m_page.ScDataBridge.GetScoutWordTextureNames()[1] ) ];
                // Right shows word index 1 with the right frame and word, and left shows index 0
                // with the left ones; exactly one side is active.
                if( m_IsSelectRight ) {
                    attackUI.MainWordTexture.mainTexture = m_Textures[string.Format("{0}_l", m_page.ScDataBridge.GetScoutWordTextureNames()[1])];
                    attackUI.RightFrameObject.SetActive(true);
                    attackUI.LeftFrameObject.SetActive(false);
                    attackUI.LeftWordGameObject.SetActive(false);
                    attackUI.RightWordGameObjec.SetActive(true);
                } else {
                    attackUI.MainWordTexture.mainTexture = m_Textures[string.Format("{0}_l", m_page.ScDataBridge.GetScoutWordTextureNames()[0])];
                    attackUI.RightFrameObject.SetActive(false);
                    attackUI.LeftFrameObject.SetActive(true);
                    attackUI.RightWordGameObjec.SetActive(false);
                    attackUI.LeftWordGameObject.SetActive(true);
                }
                 
                // Activating the attack UI starts its sequence. Its events lead to
                // Event_GionActive, whose animation event sets showDamage_state.
                attackUI.gameObject.SetActive( true ); 

                // ままままま待つ
                m_State = TalkStateType.wait_state;
                break;

            //体力ゲージを削る処理
            case TalkStateType.showDamage_state:
            // Turning the label off and then on re-enables it even if it is still active from the
            // previous round, so its enable-time playback starts over.
            if( m_page.ScDataBridge.IsCriticaled ) {
                m_UI.OrbStatus.DamageCriticalLabel.text = m_page.ScDataBridge.GetDamage().ToString();
                m_UI.OrbStatus.DamageCriticalGO.SetActive(false);
                m_UI.OrbStatus.DamageCriticalGO.SetActive(true);
            } else {
                m_UI.OrbStatus.DamageNormalLabel.text = m_page.ScDataBridge.GetDamage().ToString();
                m_UI.OrbStatus.DamageNormalGO.SetActive(false);
                m_UI.OrbStatus.DamageNormalGO.SetActive(true);
            }
            // Uses m_Enemy as fetched in the attack API callback, so the bar reflects the hp after
            // this attack.
            m_UI.OrbStatus.SetHP( m_Enemy.maxHp, m_Enemy.hp, true );

            yield return new WaitForSeconds( 0.5f );

            // 勝敗が決まった時は演出
            m_ResultType = m_page.ScDataBridge.GetResultType(); 
            // Successed and GreatSuccessed play the success think animation, and Failed and
            // Continued play the fail one. Any other result leaves the enemy animation unchanged.
            switch( m_ResultType ) {
            case ScoutResultType.GreatSuccessed:
            case ScoutResultType.Successed:
                m_3D.EnemyAnimator.Play( ScoutTalkView3D.ANIME_CAHRACTER_THINK_SUCCESS );
                break;
            case ScoutResultType.Failed:
            case ScoutResultType.Continued:
                m_3D.EnemyAnimator.Play( ScoutTalkView3D.ANIME_CAHRACTER_THINK_FAIL );
                break;
            }
            // どちらを選択したかが分かる演出
            m_SelectedAttackBtn.GetComponent<UIWidget>().alpha = 0.01f;
            // The chosen button becomes almost transparent and its root moves down 20 units; for
            // example, y 10 becomes -10.
            m_SelectedAttackBtnTransRoot.transform.localPosition = new Vector3( m_SelectedAttackBtnTransRoot.transform.localPosition.x, m_SelectedAttackBtnTransRoot.transform.localPosition.y - 20f, m_SelectedAttackBtnTransRoot.transform.localPosition.z );
            m_UnSelectedAttackBtn.SetActive( false );
            
            // ゴニョゴニョ待つ
            m_State = TalkStateType.wait_state; 
            // The loop idles until a result banner calls Event_BackJudgeResultSelif, which sets
            // judgeResult_state.
            break;

            //会話ウィンドウを閉じて、スクープを開始する為のステートへ移行する
            case TalkStateType.judgeResult_state:
            
            // 次のセリフをセット
            m_Enemy = m_page.ScDataBridge.GetScoutEnemy();
            // Shows the enemy's next line as the bridge now reports it.
            m_UI.OrbText.SetTalk( m_Enemy.serif );

            // 会話終了時の演出
            if( m_ResultType != ScoutResultType.Continued ) {
                
                // Only a finished talk is moved, to this controller's local x and z and 80 units
                // below its y, and then given 1 s to play in.
                m_UI.OrbText.gameObject.transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y - m_FinishedTalk_Position_Y, transform.localPosition.z );
                m_UI.OrbText.gameObject.GetComponent<Animator>().Play( ScoutOrbText.ANIME_TEXT_IN );

                yield return new WaitForSeconds( 1.0f );
            }

            m_State = TalkStateType.showScoutRush_state;
            break;

            //スカウトラッシュ演出
            case TalkStateType.showScoutRush_state:

            // The rush overlay is shown for 1.9 s only while the bridge reports a critical fever.
            if( m_page.ScDataBridge.IsCriticalFevered ) {
                m_UIGameObjs[ m_page.m_PfbNameCriticalRush ].SetActive( true );
                m_UIGameObjs[ m_page.m_PfbNameCriticalRush ].GetComponent<Animator>().enabled = true;
                yield return new WaitForSeconds( 1.9f );
                m_UIGameObjs[ m_page.m_PfbNameCriticalRush ].SetActive( false );
            }
            m_State = TalkStateType.continue_state;
            break;

            //継続時に会話を繰り返すためのステートへ移行する
            case TalkStateType.continue_state:// スカウト継続

            // Continued goes back to word entry. Every other result ends the talk.
            if( m_ResultType == ScoutResultType.Continued ) {

                // スカウト退場
                m_UI.gameObject.GetComponent<Animator>().Play( ScoutTalkViewUI.ANIME_SCOUT_OUT );
                yield return new WaitForSeconds( 0.25f );
                
                // イベントに関する要素をクリア
                m_page.ScDataBridge.m_escapeTime_delegate-= m_UI.OrbStatus.SetEscapeTime; // escapeは残る
                // 各コールバック
                m_page.ScDataBridge.m_escapeTime_delegate+= m_UI.OrbStatus.SetEscapeTime; 
                // The escape listener is removed and then added again, so it stays single. The
                // other four listeners were removed in prepareExit_state and are added back here
                // for the new prepare phase.
                m_page.ScDataBridge.m_feverTime_delegate+=m_UI.GaugeHeader.OnUpdateCriticalGauge;
                m_page.ScDataBridge.m_scoutPowerupTime_delegate+=m_UI.GaugeHeader.OnUpdateScoutPowGauge;
                m_page.ScDataBridge.m_staminaTime_delegate+=m_UI.PrepareFooter.SetStaminaRecoverRemainTime;
                m_page.ScDataBridge.m_stamina_delegate+=m_UI.PrepareFooter.SetStamina; 

                // Refreshes the status panel the same way prepareUiEnter_state does, because a new
                // round may bring changed enemy data.
                m_Enemy = m_page.ScDataBridge.GetScoutEnemy(); 
                m_UI.OrbStatus.SetScoutCount( m_Enemy.scoutCount );
                m_UI.OrbStatus.SetEnemyName( m_Enemy.Label ); 
                m_UI.OrbStatus.SetHP( m_Enemy.maxHp, m_Enemy.hp, false );
                m_UI.OrbStatus.SetRarity( m_Enemy.card.RarityEnum ); 
                m_UI.OrbStatus.SetLevel( m_Enemy.level );  
                m_UI.PrepareFooter.SetForcastScoutPower(m_page.ScDataBridge.GetLeaderScoutPower());
                m_UI.PrepareFooter.SetStaminaMax(m_page.ScDataBridge.GetUserSpMax());

                // FeverRushタイム計算とかやり直すためにタイムコールバックを一度回す
                m_page.ScDataBridge.UpdateSec(); 
                PrepareFooterBtnStateChange();

                // Plays the one-more variant of the prepare-in animation instead of the
                // first-entry one.
                m_UI.gameObject.GetComponent<Animator>().Play( ScoutTalkViewUI.ANIME_PREPARE_IN_ONEMORE );
                yield return new WaitForSeconds( 0.25f );

                // 一旦すべてのpopup-UIを閉じる
                foreach(string key in m_UIGameObjs.Keys) 
                    m_UIGameObjs[key].SetActive( false );
                //ブロックを解除する
                WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
                
                // Skips the tutorial check and prepareUiEnter_state, since this branch has already
                // done their subscriptions and UI setup.
                m_State = TalkStateType.prepareWordsEnter_state; 

            } else {
                // The talk ends at the first of a screen touch or 1.5 s, and both set end_state.
                WhSingletonMonoBehaviour<BlockManager>.Instance.HideAll();       
                Gesture.onTouchUpE += new Gesture.TouchUpHandler( onTouchUp );   
                m_State = TalkStateType.wait_state;              
                // While this latency runs, the loop sits in wait_state.
                StartCoroutine( ChangeEndStateAfterLatency( 1.5f));   // 結果演出を見せるため適当に待って終了ステートへ
            }
            break;

            
            case TalkStateType.end_state:
                StopCoroutine( "ChangeEndStateAfterLatency" );
                // Clearing m_Loop ends the while loop after this pass, and mainLoop then calls
                // m_page.GoNext.
                m_Loop = false;
                // Removal works with a new delegate instance because delegates compare equal when
                // their target and method match.
                Gesture.onTouchUpE -= new Gesture.TouchUpHandler( onTouchUp );

                break;
            }
            //処理負荷を減らすために、１フレーム待つ
            yield return null;
        }
        //coroutine終了後、次のステートへ移動する
        m_page.GoNext();

    }

    // 押せるボタンの制御
    public void PrepareFooterBtnStateChange()
    {
        // IsDoBest selects the argument passed to the footer, and stamina at or below 0 shows the
        // recover view; for example, SP 0 with IsDoBest true calls SetViewRecoverStamina(true).
        if( m_page.ScDataBridge.IsDoBest ) {
            if( m_page.ScDataBridge.GetUserSpNow() <= 0)
                m_UI.PrepareFooter.SetViewRecoverStamina( true );
            else
                m_UI.PrepareFooter.SetViewNormal(true);
        }else{
            if( m_page.ScDataBridge.GetUserSpNow() <= 0)
                m_UI.PrepareFooter.SetViewRecoverStamina( false );
            else
                m_UI.PrepareFooter.SetViewNormal(false);
        }

    }

    // 会話ウィンドウを閉じて、終了ステートへ移行する
    public void onTouchUp( Vector2 pos ) { m_State = TalkStateType.end_state; }
    /// <summary>
    /// Called by name through Invoke in prepareExit_state, so renaming it breaks that call.
    /// </summary>
    public void WordExit()  {   m_UI.OrbText.gameObject.GetComponent<Animator>().Play( ScoutOrbText.ANIME_TEXT_OUT );   }
    public void ChangeStateToPopupRecoverStamina_state() { }
    public void ChangeStateToEndState() { m_State = TalkStateType.end_state; }
    public void ChangeStateShowDamage() { m_State = TalkStateType.showDamage_state; }
    /// <summary>
    /// Started in continue_state for a finished talk. It sets end_state after the given delay
    /// unless a touch has already done so.
    /// </summary>
    private IEnumerator ChangeEndStateAfterLatency( float latencySeconds ){
        yield return new WaitForSeconds( latencySeconds );
        m_State = TalkStateType.end_state;
    }



    // System関連のコールバックに利用するメソッドたち の実態

    public void ScoutAttackApiAccess() {
        // Success callback of the normal attack API. It fetches the updated enemy before
        // prepareExit_state so that later steps use the new hp.
        m_IsBestAttack = false;
        m_Enemy = m_page.ScDataBridge.GetScoutEnemy();
        m_State = TalkStateType.prepareExit_state;
    }
    /// <summary>
    /// On API failure the loop only idles; nothing is undone.
    /// </summary>
    public void ScoutAttackApiError()  { m_State = TalkStateType.wait_state; }

    public void ScoutBestAttackApiAccess() {
        // Full-force counterpart of ScoutAttackApiAccess; setting the flag makes prepareExit_state
        // show FullForceRoot.
        m_IsBestAttack = true;
        m_Enemy = m_page.ScDataBridge.GetScoutEnemy();
        m_State = TalkStateType.prepareExit_state;
    }
    public void ScoutBestAttackApiError()  {    m_State = TalkStateType.wait_state;  }

    /// <summary>
    /// The footer's left button records left as the chosen side, and effectNegotiationDamage_state
    /// then plays the attack for it.
    /// </summary>
    public void LeftAttack() {
        m_SelectedAttackBtn = m_UI.ScoutingFooter.LeftBtn;
        m_SelectedAttackBtnTransRoot = m_UI.ScoutingFooter.LeftBtnTransRoot;
        m_UnSelectedAttackBtn = m_UI.ScoutingFooter.RightBtn;
        m_IsSelectRight = false;
        
        m_State = TalkStateType.effectNegotiationDamage_state;
    }

    /// <summary>
    /// Mirror of LeftAttack for the right button.
    /// </summary>
    public void RightAttack() {
        m_SelectedAttackBtn = m_UI.ScoutingFooter.RightBtn;
        m_SelectedAttackBtnTransRoot = m_UI.ScoutingFooter.RightBtnTransRoot;
        m_UnSelectedAttackBtn = m_UI.ScoutingFooter.LeftBtn;
        m_IsSelectRight = true;
        
        m_State = TalkStateType.effectNegotiationDamage_state;
    }

    /// <summary>
    /// Starts the attack request, and the loop idles in wait_state until one of the callbacks sets
    /// the next state.
    /// </summary>
    public void SelectNormalSpBtn() {
        m_page.ScDataBridge.AttackApi( ScoutAttackApiAccess, ScoutAttackApiError );
        m_State = TalkStateType.wait_state;
    }
    public void SelectFullForceSpBtn() {
        // A full-force attack needs more than 1 stamina; at 1 or below the stamina popup opens
        // instead. SP 1 opens the popup, and SP 2 sends the request.
        if( m_page.ScDataBridge.GetUserSpNow() <= 1) {
            SelectStaminaRecoverBtn();
        }else {
            m_page.ScDataBridge.BestAttackApi( ScoutBestAttackApiAccess, ScoutBestAttackApiError );
            m_State = TalkStateType.wait_state;
        }
    }

    /// <summary>
    /// Opens the cancel popup with the page as its parameter and no close callback, so m_State is
    /// left unchanged.
    /// </summary>
    public void SelectGiveUpBtn() {
        Hashtable popup_param = new Hashtable();
        popup_param[ "page" ] = m_page;
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup( m_UIGameObjs["ScoutPopupCancel"], popup_param, null );
    }

    /// <summary>
    /// After opening the stamina popup, the bridge timers run once so the values shown are current.
    /// </summary>
    public void SelectStaminaRecoverBtn() {
        Hashtable popup_param = new Hashtable();
        popup_param[ "page" ] = m_page;
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup( m_UIGameObjs["ScoutPopupStamina"], popup_param, null );
        m_page.ScDataBridge.UpdateSec();// タイムコールバックを一度回す
    }

    //連撃が終了した際に実行される
    public void Event_EnemyDamageAction() {
        // The damage animation variant follows the bridge's critical flag for this attack.
        if( m_page.ScDataBridge.IsCriticaled ) {
            m_3D.EnemyAnimator.Play( ScoutTalkView3D.ANIME_CHARACTER_DAMAGE_CRITICAL );
        } else {
            m_3D.EnemyAnimator.Play( ScoutTalkView3D.ANIME_CHARACTER_DAMEGE );
        }
    }

    public void Event_BackJudgeResultState() {
    }

    public void Event_GionActive() {
        // Hides every sound-word sprite, then shows one picked at random. Random.Range with ints
        // excludes the maximum, so three sprites give index 0, 1 or 2, and at least one sprite is
        // required.
        if( m_page.ScDataBridge.IsCriticaled ) {
            ScoutGionCritical gionObj = m_UIGameObjs[m_page.m_PfbNameGionCritical].GetComponent<ScoutGionCritical>();

            for(int i = 0, len = gionObj.GionSprites.Length; i < len; i++) {
                gionObj.GionSprites[i].gameObject.SetActive( false );
            }
            // Passes control back to mainLoop: the effect's animation event sets showDamage_state.
            gionObj.m_AnimationEvent = new System.Action( ChangeStateShowDamage );// ダメージ演出をしてくれるステートへ引き渡し
            gionObj.GionSprites[Random.Range(0, gionObj.GionSprites.Length)].gameObject.SetActive( true );
            gionObj.gameObject.SetActive( true );

        }else {

            // Same steps as the critical branch, using the normal sound-word object.
            ScoutGionNormal gionObj = m_UIGameObjs[ m_page.m_PfbNameGionNormal].GetComponent<ScoutGionNormal>();
            
            for(int i = 0, len = gionObj.GionSprites.Length; i < len; i++) {
                gionObj.GionSprites[i].gameObject.SetActive( false );
            }
            gionObj.m_AnimationEvent = new System.Action( ChangeStateShowDamage );// ダメージ演出してくれるステートへ引き渡し
            gionObj.GionSprites[Random.Range(0, gionObj.GionSprites.Length)].gameObject.SetActive( true );
            gionObj.gameObject.SetActive( true );
        }
    }

    public void Event_ResultUIActive() {
        // Shows the banner for the bridge's result. Each banner later calls
        // Event_BackJudgeResultSelif.
        switch( m_page.ScDataBridge.GetResultType() )  {
        case ScoutResultType.Failed:        // 負け
            m_UIGameObjs[m_page.m_PfbNameFail].SetActive( true );
            break;
        case ScoutResultType.Continued:     // おかわり
            m_UIGameObjs[ m_page.m_PfbNameOnemore ].SetActive(false); // おかわりはグレート〜やサクセスと比べるとSetActiveで再生し切らない。謎。とりあえず活路
            m_UIGameObjs[ m_page.m_PfbNameOnemore ].SetActive( true );
            break;
        case ScoutResultType.Successed:     // 勝ち
            m_UIGameObjs[ m_page.m_PfbNameSuccess ].SetActive( true );
            break;
        case ScoutResultType.GreatSuccessed:// 大勝ち
            m_UIGameObjs[ m_page.m_PfbNameGreatSuccess ].SetActive( true );
            break;
        }
        
    }

    //debug ダメージ表示演出後に、強制的に会話ターンへ戻るコールバック
    public void Event_BackJudgeResultSelif() {
        // Sends the loop to judgeResult_state after a result banner finishes.
        m_State = TalkStateType.judgeResult_state;
    }

    /// <summary>
    /// Re-enables the right attack button.
    /// </summary>
    public void Event_OnActiveAttackBtnRigth() {
        m_UI.ScoutingFooter.RightBtn.SetActive(true);
    }

    /// <summary>
    /// Re-enables the left attack button.
    /// </summary>
    public void Even_OnActiveAttackBtnLeft() {
        m_UI.ScoutingFooter.LeftBtn.SetActive(true);
    }
}
