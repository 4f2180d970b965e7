/*
 * Plays the stamp-gacha reveal. Init takes the page, the 3D and UI roots, a balloon texture and
 * the stamp parameters, picks the left or right UI parts from the current step, and hides both
 * roots. StartSequence must follow to run MainLoop. MainLoop is a coroutine state machine: it
 * loads the reward icon, shows the board with earlier stamps cleared, plays the Limina walk to the
 * current box, then opens that box with the get animation. When the loop ends, Exit is hooked to
 * the touch event; on a touch it unhooks itself and tells the page the effect is over.
 */
using System.Linq;
using UnityEngine;
using System.Collections;

public class StampGachaMain : MonoBehaviour
{
	// ステート
	public enum StateType
	{
		Effect_Init = 0,
		BG_Create,
		Limina_Move,
		Set_Get_Item_Texture,
		Box_Open,
		Gacha_End,
	}

	private GachaEffectPage m_Page;
	private StampUIRoot m_StampUIRoot;
	private Stamp3DRoot m_Stamp3DRoot;

	private Texture m_StampBaloon_Limina;		//スタンプ台の画像
	private float m_WaitForAnime_Limina_Move = 2.5f;			//リミナの移動からアイテムボックスを開け始めるまでの時間
	/// <summary>
	/// Filled in Init from Stamp3DRoot.LiminaMoveDuration for the current step, so each step waits
	/// its own walk length.
	/// </summary>
	private float m_WaitForAnime_BoxOpen;						//リミナの移動が終わるまで待つ時間
	private float m_WaitForGachaEnd = 3f;						//フラッシュが終わるまで待つ時間
	private readonly string ANIME_STAMP3DROOT_ENTER			= "Stamp3DRootEnter";	//3DRootの初期動作アニメーション名前
	private readonly string ANIME_STAMP3DROOT_BOX_OPEN		= "StampBoxOpen";		//Boxを開けるアニメーションを再生する名前
	/// <summary>
	/// Animation name set in Init: StampUIGetL for left-side steps and StampUIGetR for right-side
	/// steps.
	/// </summary>
	private string ANIME_STAMP_UIGET;
	/// <summary>
	/// Indexed by m_StampCount, so entry 0 is step 1 and entry 9 is step 10.
	/// </summary>
	private readonly string[] ANIME_STAMP3DROOT_LIMINAMOVES = new string[]{
		"Stamp3DRoot1st","Stamp3DRoot2nd","Stamp3DRoot3rd","Stamp3DRoot4th","Stamp3DRoot5th",
		"Stamp3DRoot6th","Stamp3DRoot7th","Stamp3DRoot8th","Stamp3DRoot9th","Stamp3DRoot10th"
	};
	
	/// <summary>
	/// These three arrays are indexed together by the stage chosen in BG_Create: index 0 for counts
	/// 0–1, 1 for 2–4, 2 for 5–7 and 3 for 8–9.
	/// </summary>
	private readonly string[] STAMP_LIMINA			= new string[]{ "limina_result1","limina_result2","limina_result3","limina_result4"};	//リミナの画像
	private readonly string[] STAMP_APPEAR_TEXT		= new string[]{ "stamp_text_enter1","stamp_text_enter2","stamp_text_enter3","stamp_text_enter4"};	//リミナが来た時の画像
	private readonly string[] STAMP_LIMINA_TEXT 	= new string[]{ "stamp_text1","stamp_text2","stamp_text3","stamp_text4"};		//リミナのここまで進んだよ的なテキスト画像

	/// <summary>
	/// Steps in this array use the left-side UI; step 4, for example, takes Limina_L, StampText_L
	/// and StampUIGetL.
	/// </summary>
	private readonly int[] StampCount_L = new int[]{ 1, 3, 4, 7, 8};
	private readonly int[] StampCount_R = new int[]{ 2, 5, 6, 9, 10};

	private GameObject m_Limina;	//存在する可能性のあるリミナ1つを変数としてもつ
	private GameObject m_StampText;	//リミナを取った時のテキスト

	private GachaEffectPage.Param.ParamStampGacha.StampReward m_GetItemData;
	private int m_StampCount;		//何回引いたかをここに格納
	private Item m_GetItem;

	/// <summary>
	/// Current state of MainLoop; it starts at Effect_Init and moves forward one state per pass.
	/// </summary>
	StateType	m_State = StateType.Effect_Init;
	/// <summary>
	/// Kept true while MainLoop runs; Gacha_End clears it to leave the loop.
	/// </summary>
	bool		m_IsLoop = false;

	/// <summary>
	/// Stops the current BGM and then requests BGM.None; Init subscribes it to
	/// Stamp3DRoot.m_StopHomeBGM so that object can silence the home music.
	/// </summary>
	public void StopHomeBGM()
	{
		WhSingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM.None);
	}

	void Start ()
	{
	}

	void Update ()
	{
	
	}

	public void Init(
		GachaEffectPage						page,
		GameObject							stamp3DRoot,
		GameObject							stampUIRoot,
		Texture								stampBaloonLimina,
		GachaEffectPage.Param.ParamStampGacha	param
	)
	{
		// 引数のセット
		m_Page					= page;
		// Both roots are created through the page and their components are cached; they stay
		// inactive until BG_Create turns them on.
		m_Stamp3DRoot			= m_Page.Add3DObj(stamp3DRoot).GetComponent<Stamp3DRoot>();
		m_StampUIRoot			= m_Page.AddUI(stampUIRoot).GetComponent<StampUIRoot>();
		m_StampBaloon_Limina	= stampBaloonLimina;
		// Only the item of the current reward is kept; Effect_Init downloads its large icon.
		m_GetItem				= param.CurrentGetReward.ItemData;

		m_Stamp3DRoot.m_StopHomeBGM += StopHomeBGM;

		//右か左かをパラメータから受け取って、よく使う変数に入れる
		if(StampCount_L.Contains(param.CurrentStep))
		{
			// Left branch. CurrentStep is later turned into the zero-based m_StampCount (step 4
			// gives 3), which indexes the walk durations, walk animations and boxes.
			m_Limina		= m_StampUIRoot.Limina_L;
			m_StampText		= m_StampUIRoot.StampText_L;
			ANIME_STAMP_UIGET = "StampUIGetL";

		}else if (StampCount_R.Contains(param.CurrentStep))
		{
			m_Limina		= m_StampUIRoot.Limina_R;
			m_StampText		= m_StampUIRoot.StampText_R;
			ANIME_STAMP_UIGET = "StampUIGetR";

		}

		//何回目か(__回目というのがわかるのは、ゲット時)
		m_StampCount = param.CurrentStep - 1;

		//動きとかの待ち時間を取得するのに使う。
		m_WaitForAnime_BoxOpen = m_Stamp3DRoot.LiminaMoveDuration[m_StampCount];
	
		//スタンプガチャ3DRoot、開始時は非アクティブ状態
		m_Stamp3DRoot.gameObject.SetActive(false);
		
		//スタンプガチャUIRoot、開始時は非アクティブ状態
		m_StampUIRoot.gameObject.SetActive(false);
	}

	//シーケンスのスタート
	public void StartSequence()
	{
		// Must run after Init, since MainLoop reads the roots, the chosen side and m_StampCount
		// that Init sets.
		StartCoroutine(MainLoop());
	}

	
	IEnumerator MainLoop()
	{
		m_IsLoop = true;

		// Each pass handles one state and ends with a one-frame yield, so even Gacha_End takes a
		// frame before the loop stops.
		while( m_IsLoop )
		{
			switch( m_State )
			{
				//-------------------------------
				//--エフェクト初期化
				//-------------------------------
				case StateType.Effect_Init:
					//テクスチャダウンロード
					yield return StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(m_GetItem ,ICON_PING_TYPE.Large, m_StampUIRoot.GetItem.GetComponent<UITexture>()));
					//BG作成準備に移行
					m_State = StateType.BG_Create;
				// Waiting on the download coroutine means the icon texture is in place before the
				// roots are ever shown.
				break;
				//-------------------------------
				//--BG作成
				//-------------------------------
				case StateType.BG_Create:
					GameObject.Find("GachaRoot/GachaStart/CameraControl").SetActive(false);//視点が激しく動いていたらダメ

					//3DRootをアクティブにする。
					m_Stamp3DRoot.gameObject.SetActive(true);
					
					//UIRootもアクティブにする。
					m_StampUIRoot.gameObject.SetActive(true);
					
					//全てのポイントアイコンとボックスをm_StampCount分だけ非表示にして空っぽな状態に見えるようにする
					for(int i = 0; i < m_StampCount; i ++){
						// Boxes and icons before the current step are hidden; with step 4 (count
						// 3), indices 0, 1 and 2 go, and box 3 stays for opening.
						m_Stamp3DRoot.Boxes[i].SetActive(false);
						m_Stamp3DRoot.PointIcons[i].SetActive(false);
					}
					
					//前回までの台を表示する
					if(m_StampCount != 0)
					{
						// Only the icon of the most recent earlier step is shown again, wearing
						// the balloon texture; on step 1 (count 0) this is skipped.
						int lastOpenStampCount = m_StampCount -1;
						m_Stamp3DRoot.PointIcons[lastOpenStampCount].SetActive(true);
						m_Stamp3DRoot.PointIcons[lastOpenStampCount].renderer.material.mainTexture = m_StampBaloon_Limina;
					}
					
					//回数に応じてリミナとテキストの画像を切り替える
					if(m_StampCount < 2)
					{
						// Counts 0 and 1 use the first set of sprites; a count of 3 falls to the
						// second set, 6 to the third and 9 to the fourth.
						m_Limina.GetComponent<UISprite>().spriteName = STAMP_LIMINA[0];
						m_StampUIRoot.StampTextEnter.GetComponent<UISprite>().spriteName = STAMP_APPEAR_TEXT[0];
						m_StampText.GetComponent<UISprite>().spriteName = STAMP_LIMINA_TEXT[0];
					}
					
					else if(m_StampCount < 5)
					{
						m_Limina.GetComponent<UISprite>().spriteName = STAMP_LIMINA[1];
						m_StampUIRoot.StampTextEnter.GetComponent<UISprite>().spriteName = STAMP_APPEAR_TEXT[1];
						m_StampText.GetComponent<UISprite>().spriteName = STAMP_LIMINA_TEXT[1];
					}
					
					else if(m_StampCount < 8)
					{
						m_Limina.GetComponent<UISprite>().spriteName = STAMP_LIMINA[2];
						m_StampUIRoot.StampTextEnter.GetComponent<UISprite>().spriteName = STAMP_APPEAR_TEXT[2];
						m_StampText.GetComponent<UISprite>().spriteName = STAMP_LIMINA_TEXT[2];
					}
					
					else if(m_StampCount < 10)
					{
						m_Limina.GetComponent<UISprite>().spriteName = STAMP_LIMINA[3];
						m_StampUIRoot.StampTextEnter.GetComponent<UISprite>().spriteName = STAMP_APPEAR_TEXT[3];
						m_StampText.GetComponent<UISprite>().spriteName = STAMP_LIMINA_TEXT[3];
					}
					
					//背景のフラッシュを再生
					m_StampUIRoot.GachaUIFlash.SetActive(true);
					
					//3DのAnimatorを有効化
					m_Stamp3DRoot.GetComponent<Animator>().enabled = true;
					
					//AnimatorのPlayメソッドを呼ぶ。初期動作に移行する
					m_Stamp3DRoot.GetComponent<Animator>().Play(ANIME_STAMP3DROOT_ENTER);
	
					//背景のBGM再生
					StartHomeBGM();
	
					//移動することへの待ちを入れる
					yield return new WaitForSeconds( m_WaitForAnime_Limina_Move );
					
					//リミナ移動ステートに移行
					m_State = StateType.Limina_Move;
					// The wait above is the 2.5 seconds held in m_WaitForAnime_Limina_Move, taken
					// before the walk animation is started.
					break;

				//-------------------------------
				//--リミナ移動
				//-------------------------------
				case StateType.Limina_Move:
					//StampTextEnterを有効化する
					m_StampUIRoot.StampTextEnter.SetActive(true);

					//StampUIEnterも有効化する
					m_StampUIRoot.StampUIEnter.SetActive(true);
	
					//リミナの挙動を管理しているAnimatorに、次に開始するアニメーションを指示する
					m_Stamp3DRoot.GetComponent<Animator>().Play(ANIME_STAMP3DROOT_LIMINAMOVES[m_StampCount]);
		
					//移動することへの待ちを入れる
					yield return new WaitForSeconds( m_WaitForAnime_BoxOpen );
	
					//アイテムボックスのオープンへ移行
					m_State = StateType.Box_Open;
				// The walk length taken from LiminaMoveDuration sets how long this state holds
				// before the box opens.
				break;

				//-------------------------------
				//--アイテムボックスのオープン
				//-------------------------------
				case StateType.Box_Open:
					//アイテムが出てくるItemBox_Openアニメーション開始
					m_Stamp3DRoot.Boxes[m_StampCount].GetComponent<Animator>().Play (ANIME_STAMP3DROOT_BOX_OPEN);
					
					//ゲット時のUIアニメーションをスタート
					m_StampUIRoot.StampUIGet.GetComponent<Animator>().enabled = true;
					// The Animator is enabled first so the StampUIGetL or StampUIGetR clip chosen
					// in Init can play.
					m_StampUIRoot.StampUIGet.GetComponent<Animator>().Play (ANIME_STAMP_UIGET);
					
					//フラッシュ時間だけ待つ
					yield return new WaitForSeconds( m_WaitForGachaEnd );
	
					//ガチャ終了ステートへ
					m_State = StateType.Gacha_End;
				// Holds for the 3 seconds in m_WaitForGachaEnd before ending.
				break;
	
				//-------------------------------
				//--ガチャ終了
				//-------------------------------
				case StateType.Gacha_End:
					m_IsLoop = false;
				break;

				default: break;
			}

			yield return null;
		}
		// The touch handler is attached only after the sequence finishes, so touches during the
		// animation do not reach Exit.
		Gesture.onTouchDownE += Exit;
	}

	//背景のBGM再生
	void StartHomeBGM()
	{
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM.HomeNormal);
	}

	/// <summary>
	/// Detaches itself first so a second touch cannot call GachaEffectEnd again.
	/// </summary>
	public void Exit(Vector2 pos)
	{
		Gesture.onTouchDownE -= Exit;
		m_Page.GachaEffectEnd();
	}


}
