/*
 * Runs a slime gacha reveal as one coroutine state machine. Init stores the draw results, loads
 * box, slime and result-panel prefabs for every rarity, and picks the spawn points, box points and
 * slash effect for a 1, 5 or 10 draw. StartMain then runs slimeGachaSequence, which handles the
 * current m_state and yields a frame on each pass. Gesture handlers write m_state from outside to
 * move past the two waiting states. Slimes drop and are cut by a swipe or tap, then boxes appear
 * and open in draw order, each result waiting for a touch, and finally exit detaches the handlers
 * and calls m_EndCall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlimeGachaComponent : MonoBehaviour
{
	/// <summary>
	/// States of slimeGachaSequence in play order; slimeSwipeWait_state and trasureWaitTouch_state
	/// have no case in its switch, so the coroutine idles there until OnSwipe, OnTouchUp,
	/// OnTouchDownWaitTouchUI or OnSkip changes m_state.
	/// </summary>
	public enum State_SlimeGacha{
		wait_state,
		start_state,
		cutin_state,
		cameraPan1_state,
		slimeGen_state,
		slimeShower_state,
		slimeSwipeWait_state,
		slimeSwipe_state,
		slimeSwipeEnd_state,
		cameraPan2_state,
		heroAnim_state,
		trasureOpen_state,
		trasureGet_state,
		trasureWaitTouch_state,
		trasureTouch_state,
		end_state,
	}
	
	/// <summary>
	/// The underlying int values 0 to 6 become the two-digit suffixes 00 to 06 of the prefabs
	/// loaded in Init, and they are the indexes matched against each result's Rarity.
	/// </summary>
	public enum Item_Rarlity {
		special_grade,
		first_grade,
		second_grade,
		third_grade,
		fourth_grade,
		fifth_grade,
		sixth_grade,
	}
	
	/// <summary>
	/// Set in Init from the result count of 1, 5 or 10 and used to choose per-count animations and
	/// slash handling.
	/// </summary>
	private enum Gacha_Times{
		one_time,
		five_time,
		ten_time,
	}

	/// <summary>
	/// Written both by the coroutine and by the gesture handlers; the coroutine reads it once per
	/// loop pass.
	/// </summary>
	private State_SlimeGacha m_state = State_SlimeGacha.start_state;
	private Gacha_Times m_time;

	
	/// <summary>
	/// These three lists are filled together in Init with one prefab per Item_Rarlity value in enum
	/// order, so each is indexed directly by a result's Rarity.
	/// </summary>
	private List<GameObject> m_SlimeReList = new List<GameObject>();
	private List<GameObject> m_BoxReList = new List<GameObject>();
	private List<GameObject> m_UIReList = new List<GameObject> ();
	/// <summary>
	/// Box instances in draw order, indexed by treasureLoopCount when each box is opened.
	/// </summary>
	private List<GameObject> m_BoxList = new List<GameObject>();
	/// <summary>
	/// Controllers of the spawned slimes in draw order, used to show them and to call BombingSlime
	/// on each.
	/// </summary>
	private List<FallenSlimeCtrl> m_SlimeList = new List<FallenSlimeCtrl>();
	
	private int m_slimecount;
	/// <summary>
	/// Set true after the fall delay in slimeGen_state or by a slime's m_StartSwipeCallBack;
	/// slimeShower_state consumes it once to attach the swipe and tap handlers.
	/// </summary>
	private bool m_IsEnableSwipe = false;
	/// <summary>
	/// Created in Init, so StartMain has to come after Init.
	/// </summary>
	private IEnumerator m_MainSequence;
	
	private GameObject m_CutInGo;
	private GameObject m_SlashRe;
	/// <summary>
	/// Last swipe from OnSwipe, or null after a tap, in which case the single-draw slash uses a
	/// random angle.
	/// </summary>
	private SwipeInfo m_SwipeInfo;
	private GachaUIPanelGetCtrl m_PanelGetPfbCtrl;
	private SlimeGachaUIItemGetCtrl m_SlimeGachaGetCtrl;
	
	private FallenSlimeCtrl m_fallenSlime;
	private SlimeGachaSpawnPointComponent m_SlimePointCo;
	private SlimeGachaBoxPointComponent m_BoxPointCo;
	private Animator m_PanelGetAnimator;
	private Animator m_SlimGachaCameraAnim;
	
	#region アニメ名
	private readonly string ANIMA_SLIMEGACHA_SLIMEGACHAENTER = "SlimeGachaEnter";
	private readonly string ANIMA_SLIMEGACHA_SLIMEGACHAEXIT = "SlimeGachaExit";
	private readonly string ANIMA_SLIMEGACHA_BOXOPEN = "GachaSlimeBoxOpen";
	private readonly string ANIMA_SLIMEGACHA_BOXENTER = "GachaSlimeBoxEnter";
	private readonly string ANIMA_SLIMEGACHA_GACHASLIME = "GachaSlime";
	private readonly string ANIMA_SLIMEGACHA_GETITEMENTER = "SlimeGachaGetItemEnter";
	private readonly string ANIMA_SLIMEGACHA_GETITEMEND = "SlimeGachaGetItemEnd"; 
	private readonly string ANIMA_SLIMEGACHA_EXITSINGLE = "SlimeGachaExitSingle";
	private readonly string ANIMA_SLIMEGACHA_EXIT5REN = "SlimeGachaExit5ren"; 
	private readonly string ANIMA_SLIMEGACHA_EXIT10REN = "SlimeGachaExit10ren"; 
	private readonly string ANIMA_SLIMEGACHA_SPPOINT5REN = "GachaSlimeSpPoint5ren";
	private readonly string ANIMA_SLIMEGACHA_SPPOINT10REN = "GachaSlimeSpPoint10ren";
	private readonly string ANIMA_SLIMEGACHA_BOXPOSITION1 = "GachaSlimeBoxPosition1";
	private readonly string ANIMA_SLIMEGACHA_BOXPOSITION5 = "GachaSlimeBoxPosition5";
	private readonly string ANIMA_SLIMEGACHA_BOXPOSITION10 = "GachaSlimeBoxPosition10";
	private readonly string PREFAB_NAME_SLIMECOMMON = "SlimeGacha/GachaSlime";
	private readonly string PREFAB_NAME_BOXCOMMON = "SlimeGacha/GachaBox";
	private readonly string PREFAB_NAME_UICOMMON = "SlimeGacha/SlimeGachaUIItemGet";
	#endregion
	
	/// <summary>
	/// One entry per draw; its count picks the layout in Init, and each entry's Rarity and id
	/// fields decide the slime, box, result panel and texture shown for it.
	/// </summary>
	private List<GachaEffectPage.Param.ParamWonderGacha> m_LotoDataList = new List<GachaEffectPage.Param.ParamWonderGacha>();
	
	#region アニメ時間
	/// <summary>
	/// Seconds waited after the box-open, panel-enter and panel-exit animations start, and before
	/// swiping is enabled after the slimes appear.
	/// </summary>
	[SerializeField]
	private float m_WaitTreasureBoxOpen = 0.6f;
	[SerializeField]
	private float m_WaitGetUIEnter = 0.3f;
	[SerializeField]
	private float m_WaitGetUIExit = 0.3f;
	[SerializeField]
	private float m_DelaySlimeFallAnim = 0f;
	#endregion
	
	#region Transform ,Object
	[SerializeField]
	private GameObject m_CameraController = null;
	[SerializeField]
	private GameObject[] m_TreasurePoints = null;
	[SerializeField]
	private GameObject m_SlimeSpawnPoint = null;
	[SerializeField]
	private Camera m_Camera3 = null;
	[SerializeField]
	private GameObject m_Hero = null;
	#endregion
	
	#region SlimeSpawnPointObject
	[SerializeField]
	private SlimeGachaSpawnPointComponent	m_SingleSlimeSpPoint;
	[SerializeField]
	private SlimeGachaSpawnPointComponent	m_5thSlimeSpPoint;
	[SerializeField]
	private SlimeGachaSpawnPointComponent	m_10thSlimeSpPoint;
	#endregion
	
	#region BoxPointObject
	[SerializeField]
	private SlimeGachaBoxPointComponent	m_SingleBoxPoint;
	[SerializeField]
	private SlimeGachaBoxPointComponent	m_5thBoxPoint;
	[SerializeField]
	private SlimeGachaBoxPointComponent	m_10thBoxPoint;
	#endregion
	
	#region 抽象メソッドのdelegate変数
	/// <summary>
	/// Given a prefab, returns the instance placed in the UI; every UI object in the sequence is
	/// created through it, so it has to be set before StartMain.
	/// </summary>
	public System.Func<GameObject,GameObject> m_AddUICall;
	public System.Func<GameObject,GameObject> m_Add3DObjCall;
	/// <summary>
	/// Invoked directly by exit once the sequence finishes.
	/// </summary>
	public System.Action m_EndCall;
	#endregion
	
	//========================================================================
	#region unity monobehaviourメソッド
	void Awake() {
		// The hero stays hidden until cameraPan2_state shows it.
		m_Hero.SetActive( false );	
	}
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	#endregion
	
	//========================================================================
	#region 外部からの呼び出しメソッド
	public void Init(List<GachaEffectPage.Param.ParamWonderGacha> list){
		m_LotoDataList = list;
		
		// The camera animator stays off until cameraPan1_state enables it and plays the enter
		// clip.
		m_SlimGachaCameraAnim = gameObject.GetComponent<Animator> ();
		//カメラのアニメを無効化
		m_SlimGachaCameraAnim.enabled = false;
		
		// This only builds the enumerator; nothing runs until StartMain passes it to
		// StartCoroutine.
		m_MainSequence = slimeGachaSequence ();
		m_state = State_SlimeGacha.start_state;
		
		// Casting the enum values to int gives 0 to 6, and "{0:00}" pads each to two digits, so
		// value 0 loads SlimeGacha/GachaBox00, SlimeGacha/GachaSlime00 and
		// SlimeGacha/SlimeGachaUIItemGet00.
		foreach(int items in System.Enum.GetValues( typeof( Item_Rarlity ) ) ) {
			GameObject boxPrefab = ResourceUtil.LoadPrefab (string.Format (PREFAB_NAME_BOXCOMMON + "{0:00}", items));
			GameObject slimePrefab = ResourceUtil.LoadPrefab (string.Format (PREFAB_NAME_SLIMECOMMON + "{0:00}", items));
			GameObject uiPrefab = ResourceUtil.LoadPrefab (string.Format (PREFAB_NAME_UICOMMON + "{0:00}", items));
			
			m_BoxReList.Add( boxPrefab );	
			m_SlimeReList.Add (slimePrefab );
			m_UIReList.Add (uiPrefab);
		}
		
		// Only 1, 5 and 10 results are handled; any other count just logs an error and leaves the
		// point components and slash prefab unassigned.
		switch(m_LotoDataList.Count){
		case 1:
			m_SlimePointCo = m_SingleSlimeSpPoint;
			m_BoxPointCo = m_SingleBoxPoint;
			m_SlashRe =ResourceUtil.LoadPrefab( "SlimeGacha/EfSlimeGachaSlashSingle" );
			m_time = Gacha_Times.one_time;
			break;
		case 5:
			m_SlimePointCo = m_5thSlimeSpPoint;
			m_BoxPointCo = m_5thBoxPoint;
			m_SlashRe =ResourceUtil.LoadPrefab( "SlimeGacha/EfSlimeGachaSlash5ren" );
			m_time = Gacha_Times.five_time;
			break;
		case 10:
			m_SlimePointCo = m_10thSlimeSpPoint;
			m_BoxPointCo = m_10thBoxPoint;
			m_SlashRe =ResourceUtil.LoadPrefab( "SlimeGacha/EfSlimeGachaSlash10ren" );
			m_time = Gacha_Times.ten_time;
			break;
			
		default :
			Debug.LogError(" Unexpected Error == SlimeGacha ");
			break;
			
		}
	} 
	
	public void StartMain()
	{
		StartCoroutine(m_MainSequence);
	}
	#endregion
	
	//==========================ルーチン処理========================
	#region メインルーチン
	private IEnumerator slimeGachaSequence()
	{	
		bool loop = true;
		int slimeLoopCount = 0;
		// Index of the box and result being revealed; it carries across the open, get and touch
		// states.
		int treasureLoopCount = 0;
		GameObject uiTapCutin = null;
		GameObject uiGachaClear = null;
		
		while(loop){
			
			switch(m_state){
				//------------------------------
			case State_SlimeGacha.start_state:
				
				// Creates one slime per result under the spawn point with the same index, so the
				// chosen spawn set needs at least as many points as results. Each slime gets an
				// integer tilt of -10 to 9 degrees on X and Y and 0 to 359 on Z, because the int
				// Range excludes its max, and it stays hidden until slimeGen_state; one frame is
				// yielded per slime.
				for(int i = 0; i < m_LotoDataList.Count; ++i){
					
					GameObject slimeGo = null;				
					slimeGo = WhCommon.AddChild( m_SlimePointCo.SpawnPoints[i] , m_SlimeReList[m_LotoDataList[i].Rarity] );
					slimeGo.transform.localPosition= Vector3.zero;
					slimeGo.transform.localEulerAngles = new Vector3( UnityEngine.Random.Range(-10,10),UnityEngine.Random.Range(-10,10),UnityEngine.Random.Range(0, 360));
					slimeGo.SetActive( false );
					FallenSlimeCtrl fallenSlime = slimeGo.GetComponent<FallenSlimeCtrl>();
					// Lets a slime itself signal that swiping may begin, in addition to the timed
					// enable in slimeGen_state.
					fallenSlime.m_StartSwipeCallBack = delegate() {	
						m_IsEnableSwipe = true;
					};
					m_SlimeList.Add( fallenSlime );
					
					yield return null;
				}				
				yield return null;
				
				
				// An initial result panel from the rarity-00 UI prefab is created hidden with its
				// animator off; trasureGet_state replaces both references with the panel for each
				// actual result.
				m_PanelGetPfbCtrl= m_AddUICall( ResourceUtil.LoadPrefab( "SlimeGacha/SlimeGachaUIItemGet00" ) ).GetComponent<GachaUIPanelGetCtrl>();
				m_PanelGetAnimator = m_PanelGetPfbCtrl.gameObject.GetComponent<Animator>();
				m_PanelGetAnimator.enabled = false;
				m_PanelGetPfbCtrl.gameObject.SetActive(false);
				m_state = State_SlimeGacha.cutin_state;
				
				break;
				//------------------------------
			case State_SlimeGacha.cutin_state:
				GameObject go = ResourceUtil.LoadPrefab ("SlimeGacha/SlimeGachaUICutin");
				// The cut-in is hidden, not destroyed, after the fixed two-second wait.
				m_CutInGo = m_AddUICall(go);
				//演出完了まで2秒たってみる
				yield return new WaitForSeconds(2f);
				
				//演出時間が終了
				m_CutInGo.SetActive(false);				
				m_state = State_SlimeGacha.cameraPan1_state;
				
				break;
				//------------------------------
			case State_SlimeGacha.cameraPan1_state:
				//カメラのアニメを有効化
				m_SlimGachaCameraAnim.enabled = true;
				m_SlimGachaCameraAnim.Play (ANIMA_SLIMEGACHA_SLIMEGACHAENTER);
				
				//アニメーション完了まで1秒たってみる
				yield return new WaitForSeconds(1f);
				
				//ここでアニメーションが終わったので次の処理に移る
				m_state = State_SlimeGacha.slimeGen_state;
				
				break;
				//------------------------------
			case State_SlimeGacha.slimeGen_state:
				// All slimes are shown together; a single draw animates the slime itself, while 5
				// and 10 draws animate the parent spawn point with a clip for that count.
				for(int sg = 0; sg < m_SlimeList.Count; ++sg){
					GameObject slime = m_SlimeList[sg].gameObject;
					slime.SetActive(true);
				}
				///-------- ここらを１回、５回、１０回で分けて
				switch (m_time){
				case Gacha_Times.one_time:
					Animator oneSlimeAnim = m_SlimeList[0].gameObject.GetComponent<Animator>();
					oneSlimeAnim.enabled = true;
					oneSlimeAnim.Play (ANIMA_SLIMEGACHA_GACHASLIME);
					
					break;
				case Gacha_Times.five_time:
					Animator fiveSlimeAnim = m_SlimePointCo.gameObject.GetComponent<Animator>();
					fiveSlimeAnim.enabled = true;
					fiveSlimeAnim.Play (ANIMA_SLIMEGACHA_SPPOINT5REN);
					break;
					
				case Gacha_Times.ten_time:
					Animator tenSlimeAnim = m_SlimePointCo.gameObject.GetComponent<Animator>();
					tenSlimeAnim.enabled = true;
					tenSlimeAnim.Play (ANIMA_SLIMEGACHA_SPPOINT10REN);
					break;
				}
				//タップ演出パネル出現
				uiTapCutin = m_AddUICall(ResourceUtil.LoadPrefab ("SlimeGacha/SlimeGachaUITap"));
				
				//待機時間
				yield return new WaitForSeconds(m_DelaySlimeFallAnim);
				// Enabling swipe here after m_DelaySlimeFallAnim means the handlers get attached
				// even if no slime callback fires.
				m_IsEnableSwipe = true;
				//スワイプ待機
				m_state = State_SlimeGacha.slimeShower_state;
				break;
				//------------------------------
			case State_SlimeGacha.slimeShower_state:
				// Polled every frame; the handlers are attached only once, then the state moves to
				// slimeSwipeWait_state, which has no case, so the loop idles until OnSwipe or
				// OnTouchUp sets slimeSwipe_state.
				if(m_IsEnableSwipe){
					m_IsEnableSwipe = false;
					Gesture.onSwipeEndE += OnSwipe;
					Gesture.onShortTapE += OnTouchUp;
					// タップ済み通知処理がはいったらメインルーチンを進める
					m_state = State_SlimeGacha.slimeSwipeWait_state;
				}
				break;
				//------------------------------
			case State_SlimeGacha.slimeSwipe_state:
				// スライムアニメ
				// エフェクト
				switch (m_time){
				case Gacha_Times.one_time:
					// For one draw a single slash goes under the camera, turned to the swipe
					// angle, or after a tap to 360 minus a random float from 0 to 360; for 5 and
					// 10 draws each slime gets its own slash. BombingSlime is called on every
					// slime in both cases.
					GameObject slash = WhCommon.AddChild( m_Camera3.gameObject ,m_SlashRe);
					if(m_SwipeInfo!=null){
						slash.transform.localEulerAngles = new Vector3(0.0f,0.0f,m_SwipeInfo.angle);
					}else{//ランダムの場合は、画面の外から
						slash.transform.localEulerAngles = new Vector3(0.0f,0.0f,360f-UnityEngine.Random.Range(0,360.0f));	
					}
					slash.SetActive(true);
					
					foreach( FallenSlimeCtrl  slime in m_SlimeList){
						slime.BombingSlime();
					}
					break;
				case Gacha_Times.five_time:
				case Gacha_Times.ten_time:
					foreach( FallenSlimeCtrl slime in m_SlimeList){
						GameObject slash1 = WhCommon.AddChild( slime.gameObject ,m_SlashRe);
						slash1.SetActive(true);
						slime.BombingSlime();
					}
					break;
					
				}

				
				m_state = State_SlimeGacha.slimeSwipeEnd_state;
				break;
				//------------------------------
			case State_SlimeGacha.slimeSwipeEnd_state:
				
				// Detached right after the first swipe or tap, so later gestures cannot send
				// m_state back to slimeSwipe_state.
				Gesture.onSwipeEndE -= OnSwipe;
				Gesture.onShortTapE -= OnTouchUp;
				
				m_state = State_SlimeGacha.cameraPan2_state;
				
				break;
				
				//------------------------------
			case State_SlimeGacha.cameraPan2_state:
				
				
				// One box per result under the matching box point, with the prefab chosen by
				// rarity; two frames pass per box, and m_BoxList keeps draw order so
				// treasureLoopCount finds the matching box later.
				for(int i = 0; i < m_LotoDataList.Count; ++i){
					
					GameObject boxgo = null;
					boxgo = WhCommon.AddChild(m_BoxPointCo.BoxPoints[i],m_BoxReList[m_LotoDataList[i].Rarity]);
					yield return null;
					
					m_BoxList.Add(boxgo);
					yield return null;
				}	
				
				// The box point's animator and the camera animator each play the clip for the
				// current draw count.
				Animator boxInAnim = m_BoxPointCo.gameObject.GetComponent<Animator>();
				switch(m_time){
				case Gacha_Times.one_time:
					boxInAnim.Play(ANIMA_SLIMEGACHA_BOXPOSITION1);
					break;
				case Gacha_Times.five_time:
					boxInAnim.Play(ANIMA_SLIMEGACHA_BOXPOSITION5);
					break;
				case Gacha_Times.ten_time:
					boxInAnim.Play (ANIMA_SLIMEGACHA_BOXPOSITION10);
					break;
				}
				
				switch(m_time){
				case Gacha_Times.one_time:
					m_SlimGachaCameraAnim.Play(ANIMA_SLIMEGACHA_EXITSINGLE);
					break;
				case Gacha_Times.five_time:
					m_SlimGachaCameraAnim.Play(ANIMA_SLIMEGACHA_EXIT5REN);
					break;
				case Gacha_Times.ten_time:
					m_SlimGachaCameraAnim.Play(ANIMA_SLIMEGACHA_EXIT10REN);
					break;
				}
				//シルエットを出す
				m_Hero.SetActive( true );
				// uiTapCutin was set in slimeGen_state, which always runs before this state.
				uiTapCutin.SetActive( false );				
				//アニメーション完了まで0.5秒たってみる
				yield return new WaitForSeconds(0.5f);
				
				//ここでアニメーションが終わったので次の処理に移る
				m_state = State_SlimeGacha.heroAnim_state;			
				
				break;
				
								//------------------------------
			case State_SlimeGacha.heroAnim_state:
				
				uiGachaClear = m_AddUICall(ResourceUtil.LoadPrefab ("SlimeGacha/SlimeGachaUIClear")); 
				// The clear banner appears and the hero animator is switched on, then a fixed 2
				// seconds pass before the first box opens.
				Animator heroAnim = m_Hero.GetComponent<Animator>();
				heroAnim.enabled = true;
				
				//演出完了まで2秒たってみる
				yield return new WaitForSeconds(2f);
				
				//演出時間が終了
				m_state = State_SlimeGacha.trasureOpen_state;
				
				break;
				
				
				//------------------------------
			case State_SlimeGacha.trasureOpen_state:
				
				// treasureLoopCount picks the box for the current result, 0 on the first pass.
				Animator openAnim = m_BoxList[treasureLoopCount].GetComponent<Animator>();
				openAnim.enabled = true;
				openAnim.Play (ANIMA_SLIMEGACHA_BOXOPEN);	
				yield return new WaitForSeconds(m_WaitTreasureBoxOpen);
				m_state = State_SlimeGacha.trasureGet_state;
				
				
				break;
				//------------------------------
			case State_SlimeGacha.trasureGet_state:
				
				// The result panel comes from the UI prefab for this result's rarity and stays
				// hidden while its texture loads.
				int rarity = m_LotoDataList[treasureLoopCount].Rarity;
				m_PanelGetPfbCtrl= m_AddUICall( m_UIReList[rarity] ).GetComponent<GachaUIPanelGetCtrl>();
				m_PanelGetPfbCtrl.gameObject.SetActive( false );
				
				
				//ビースト・アイテム・カードのTexture描画
				GachaEffectPage.Param.ParamWonderGacha param = m_LotoDataList[treasureLoopCount];
				// Each non-null id loads its image into the panel's texture, and the coroutine
				// waits for each load to finish before the panel appears; if several ids are set,
				// each later load writes to the same texture.
				if( param.BeastId != null) {
					Beast hitItem = Beast.Models.Find( m_LotoDataList[treasureLoopCount].BeastId.Value );
					yield return StartCoroutine( ImageDownloadManager.Instance.LoadTexture( hitItem , BEAST_PING_TYPE.Combined, m_PanelGetPfbCtrl.m_Texture, -1, -1 ) );
				}
				if( param.CardId != null) {
					Card hitItem = Card.Models.Find( m_LotoDataList[treasureLoopCount].CardId.Value );
					yield return StartCoroutine( ImageDownloadManager.Instance.LoadTexture( hitItem , CARD_PING_TYPE.FaceUp, m_PanelGetPfbCtrl.m_Texture, -1, -1 ) );
				}
				if( param.ItemId != null) {
					Item hitItem = Item.Models.Find( m_LotoDataList[treasureLoopCount].ItemId.Value );
					yield return StartCoroutine( ImageDownloadManager.Instance.LoadTexture( hitItem , ICON_PING_TYPE.Small, m_PanelGetPfbCtrl.m_Texture, -1, -1 ) );
				}

					
				
				m_PanelGetPfbCtrl.gameObject.SetActive( true );
				
				
				m_PanelGetAnimator = m_PanelGetPfbCtrl.gameObject.GetComponent<Animator>();
				
				m_PanelGetAnimator.enabled = true;
				m_PanelGetAnimator.Play (ANIMA_SLIMEGACHA_GETITEMENTER);	
				
				yield return new WaitForSeconds(m_WaitGetUIEnter);
				
				
				// Mouse and touch presses both go to OnTouchDownWaitTouchUI; the next state,
				// trasureWaitTouch_state, has no case, so the loop idles until that handler or
				// OnSkip sets trasureTouch_state.
				Gesture.onMouse1DownE += OnTouchDownWaitTouchUI;
				Gesture.onTouchDownE +=  OnTouchDownWaitTouchUI;
				
				m_state = State_SlimeGacha.trasureWaitTouch_state;
				break;
				
				//------------------------------
			case State_SlimeGacha.trasureTouch_state:
				
				
				// The count moves up before the check below. With 5 results, the fifth touch
				// brings it to 5, and 5 >= 5 ends the sequence; otherwise it goes back to
				// trasureOpen_state for the next box.
				treasureLoopCount += 1;
				
				// Detached at once so touches during the exit animation are ignored;
				// trasureGet_state attaches them again for the next result.
				Gesture.onMouse1DownE -= OnTouchDownWaitTouchUI;
				Gesture.onTouchDownE -= OnTouchDownWaitTouchUI;
				
				m_PanelGetAnimator.Play (ANIMA_SLIMEGACHA_GETITEMEND);	

				yield return new WaitForSeconds(m_WaitGetUIExit);
				
				if(treasureLoopCount>= m_LotoDataList.Count) {
					m_state = State_SlimeGacha.end_state;
				}else {
					// Cleared because trasureGet_state assigns fresh references for the next
					// result's panel.
					m_PanelGetAnimator =null;
					m_PanelGetPfbCtrl = null;
					m_state = State_SlimeGacha.trasureOpen_state;				
				}		
				break;
				//------------------------------
			case State_SlimeGacha.end_state:
				loop = false;
				break;
				//------------------------------
				
			}
			// Every pass yields one frame, so each state change takes at least a frame and the
			// waiting states poll once per frame.
			yield return null;
		}
		
		// Runs once, after end_state clears loop.
		exit();
		yield return null;
	}

	
	#endregion
	
	//==========================アニメ演出関連==========================
	#region アニメ演出関連
	
	// 宝箱

	private IEnumerator appearTreasureBoxWithDelay(Animator tresureAnim , float delay = 0)
	{
		// Waits delay seconds, then enables the animator and plays the box enter clip.
		yield return new WaitForSeconds(delay);
		tresureAnim.enabled = true;
		tresureAnim.Play (ANIMA_SLIMEGACHA_BOXENTER);	
		
	}
	
	/// <summary>
	/// Polls the async load once per frame, then appends the asset cast with as, which is null if
	/// the asset is not a GameObject.
	/// </summary>
	private IEnumerator loadPfbAsyncToObjectList(string path, List<GameObject> list)
	{
		ResourceRequest req = Resources.LoadAsync( path );
		
		while(!req.isDone){
			yield return null;
		}
		list.Add(req.asset as GameObject);
	}
	
	private IEnumerator loadPfbAsyncToObject(string path , GameObject go)
	{
		// Polls the async load once per frame until it completes.
		ResourceRequest req = Resources.LoadAsync( path );
		
		while(!req.isDone){
			yield return null;
		}
		go = (GameObject)req.asset;
	}
	#endregion
	
	//==========================タップ、スワイプ関連==========================
	#region タップ、スワイプ関連
	public void OnSwipe( SwipeInfo info ) {
		// Stores the swipe for the slash angle and jumps to slimeSwipe_state; the coroutine acts
		// on it at its next loop pass.
		m_SwipeInfo = info;
		m_state = State_SlimeGacha.slimeSwipe_state;
	}
	
	/// <summary>
	/// A tap carries no swipe info, so m_SwipeInfo is cleared and the single-draw slash takes a
	/// random angle.
	/// </summary>
	public void OnTouchUp( Vector2 pos ) {
		m_SwipeInfo = null;
		m_state = State_SlimeGacha.slimeSwipe_state;
	}
	
	/// <summary>
	/// Attached only while a result panel waits for input; any press moves on to
	/// trasureTouch_state.
	/// </summary>
	public void OnTouchDownWaitTouchUI( Vector2 pos ) {
		m_state = State_SlimeGacha.trasureTouch_state;
	}
	
	/// <summary>
	/// Sets the same state a touch would, so it advances the reveal the same way.
	/// </summary>
	public void OnSkip(){
		m_state = State_SlimeGacha.trasureTouch_state;
	}

	#endregion

	
	//==========================その他==========================
	#region 終了処理
	private void exit()
	{
		// Removes all four handlers; removing a handler that is not attached leaves a C# event
		// unchanged, so this has no effect for ones already detached.
		Gesture.onSwipeEndE -= OnSwipe;
		Gesture.onShortTapE -= OnTouchUp;
		
		Gesture.onMouse1DownE -= OnTouchDownWaitTouchUI;
		Gesture.onTouchDownE -= OnTouchDownWaitTouchUI;

		m_EndCall();
	}
	#endregion
}
