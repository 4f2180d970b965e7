/*
 * Drives the lottery drum scene. Prefabs are loaded in Awake and Animators are cached in Start.
 * SetParent must supply the manager before sounds or completion reports are needed. SetBall then
 * spawns the drum balls, the stacked discharge balls and the hidden saucer balls over several
 * frames before running its callback. StartRoll spins the drum, StopedRoll stops it and reports to
 * the manager, the DischargeBall methods start a particle emitter that is watched each frame, and
 * StartResultAnim reveals the saucer balls.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// ワンダーガチャ抽選機
/// ガラガラを動かすだけ。
///
/// </summary>
public class WonderGachaLotteryMachine : MonoBehaviour
{
	private Action						m_DispathRollEndCallback;

	//抽選機に入れるデータ
	private WonderGacha_LotteryData		m_LotoInMachineData;

	//当たったデータ
	private WonderGacha_LotteryData		m_LotoHitData;

	//ガラガラ
	[SerializeField] [Header( "ガラガラ内のボール生成ポイント　同じ階層の同じ位置にボールを生成")]
	Transform				m_EmitPointInGaragara;
	/// <summary>
	/// Disabled in Start and enabled only by StartRoll, so the drum stays still until the roll
	/// begins.
	/// </summary>
	private	Animator		m_MachineAnim;

	//顔
	[SerializeField] [Header( "" )]	GameObject	m_Face;
	Animator	m_FaceAnime;

	//結果
	[SerializeField] [Header( "" )]	Transform[]	m_EmitPointsAtSaucer;
	/// <summary>
	/// Taken from m_BallEmitterGo, not from the saucer points; StartResultAnim enables and plays
	/// it.
	/// </summary>
	Animator	m_ResultAnime;

	//まおうの口からボールが排出されるときにボールが通ったのを検出するCollider
	[SerializeField] [Header( "" )]	Transform	m_EmitPointInMouth;
	[SerializeField] [Header( "まおうの口からボールが排出されるときにボールが通ったのを検出するCollider" )]
	BoxCollider	m_DischargeCollider;

	//ボール放出装置
	[SerializeField] [Header( "" )]	GameObject	m_DischargeBallEmitterGo10;
	[SerializeField] [Header( "" )]	GameObject	m_DischargeBallEmitterGo5;
	[SerializeField] [Header( "" )]	GameObject	m_DischargeBallEmitterGo1;
	[SerializeField] [Header( "" )]	GameObject	m_BallEmitterGo;
	/// <summary>
	/// Set by whichever DischargeBall method ran last and read by checkEmitCorutine each frame.
	/// </summary>
	ParticleSystem	m_ExertParticleSys;


	//皿
	[SerializeField] [Header( "" )] 	GameObject	m_SaucerGo;

	// Prefab ボール
	private GameObject			m_BallSpecial;	//スペ
	private GameObject			m_BallFirst;	//1等
	private GameObject			m_BallSecond;	//2等
	private GameObject			m_BallOthers;	//ハズレ

	/// <summary>
	/// Spawned once per lotoList entry inside the mouth point, with gravity off on its child
	/// Rigidbody.
	/// </summary>
	private GameObject			m_BallSecret;	//排出ボール
	
	// 生成したボールを入れる
	private List<WonderGachaBall>		m_Balls				= new List<WonderGachaBall>();
	
	//点滅ボール
	private List<WonderGachaBall>		m_BlinkBalls		= new List<WonderGachaBall>();

	//排出ボールの間隔
	private float					m_ExcretionBallMargin = 0.5f;
	private List<Rigidbody>			m_ExeretionRigidBodies = new List<Rigidbody>();

	//排出ボール数
	int	m_ExertBallCount;

	//マネージャー
	WonderGachaManager				m_Manager;

	//結果ボール
	private List<GameObject>		m_ResultBallList = new List<GameObject>();

	//*--アニメーションの名前--*
	private readonly string			ANIME_STARTROLE		= "GaragaraRotation";	//ガチャ挙動開始を知らせる文字
	private readonly string			ANIME_MOUTHOPEN		= "MouthOpen";			//まおうが口を開ける挙動
	private readonly string			ANIME_RESULT		= "GaragaraBallResult";	//当たったボールを見せる


	//*-------------------------------------------------*

	void Awake()
	{
		Debug.Log ("======= START LOTTERY =========");
		m_Balls				= new List<WonderGachaBall>();
		// Awake runs before Start, so these prefabs are in place before a SetBall call made after
		// creation.
		m_BallSpecial		= ResourceUtil.LoadPrefab("WonderGacha/GaragaraBall0");
		m_BallFirst			= ResourceUtil.LoadPrefab("WonderGacha/GaragaraBall1");
		m_BallSecond		= ResourceUtil.LoadPrefab("WonderGacha/GaragaraBall2");
		m_BallOthers		= ResourceUtil.LoadPrefab("WonderGacha/GaragaraBall3");
		m_BallSecret		= ResourceUtil.LoadPrefab("WonderGacha/GaragaraBallSecret");
	}

	void Start()
	{
		//ガラガラ
		m_MachineAnim	= gameObject.GetComponent<Animator>();
		m_MachineAnim.enabled = false;

		//顔
		m_FaceAnime		= m_Face.GetComponent<Animator>();

		//結果
		m_ResultAnime	= m_BallEmitterGo.GetComponent<Animator>();

	}

	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// ボールをセットするメソッド
	/// 抽選機に入れるボールと排出ボールを生成し、終わったらコールバックを呼ぶ
	/// </summary>
	public void SetBall( WonderGacha_LotteryData ballData, List<GachaEffectPage.Param.ParamWonderGacha> lotoList, Action callBack )
	{
		// Spawning runs as a coroutine, so callBack fires some frames later: one frame per ball
		// plus a 0.6 second pause.
		StartCoroutine( setLotteryBall ( ballData, lotoList, callBack ) );
	}

	public void SetParent ( WonderGachaManager instance )
	{
		// m_Manager is used by the sound, discharge and roll-stop paths, so this must be called
		// before them.
		m_Manager = instance;
	}

	/// <summary>
	/// 抽選機内のボールと排出ボールを1個ずつ生成する
	/// </summary>
	IEnumerator setLotteryBall( WonderGacha_LotteryData ballData,  List<GachaEffectPage.Param.ParamWonderGacha> lotoList, Action callback )
	{
		//ハズレ個数分ループ
		for ( var i = 0; i < ballData.other; i++ )
		{
			// Each ball goes under the emit point's parent at the emit point's local position, so
			// it appears at that point on the same hierarchy level.
			GameObject go = (GameObject)Instantiate(m_BallOthers);
			go.transform.parent = m_EmitPointInGaragara.transform.parent;
			go.transform.localPosition = m_EmitPointInGaragara.transform.localPosition;
			m_Balls.Add( go.GetComponent<WonderGachaBall>() );

			// One ball per frame; with 20 misses, this loop alone takes 20 frames.
			yield return null;
		}
		// Pause between the miss balls and the prize balls.
		yield return new WaitForSeconds(0.6f);

		//2等。1個ずつ生成。
		for ( var s = 0; s < ballData.second; s++ )
		{
			GameObject go = (GameObject)Instantiate(m_BallSecond);
			go.transform.parent = m_EmitPointInGaragara.transform.parent;
			go.transform.localPosition = m_EmitPointInGaragara.transform.localPosition;
			m_Balls.Add (go.GetComponent<WonderGachaBall>());

			yield return null;
		}

		//1等。1個ずつ生成。
		for ( var f = 0; f < ballData.first; f++ )
		{
			GameObject go = (GameObject)Instantiate(m_BallFirst);
			go.transform.parent = m_EmitPointInGaragara.transform.parent;
			go.transform.localPosition = m_EmitPointInGaragara.transform.localPosition;

			WonderGachaBall ball =  go.GetComponent<WonderGachaBall>();
			m_Balls.Add (ball);
			// First and special balls are also added to m_BlinkBalls, so StartBallBlink lights
			// only these.
			m_BlinkBalls.Add(ball);

			yield return null;
		}

		//特等。1個ずつ生成
		for ( var sp = 0; sp < ballData.special; sp++ )
		{
			GameObject go = (GameObject)Instantiate(m_BallSpecial);
			go.transform.parent = m_EmitPointInGaragara.transform.parent;
			go.transform.localPosition = m_EmitPointInGaragara.transform.localPosition;
			WonderGachaBall ball = go.GetComponent<WonderGachaBall>();
			m_Balls.Add ( ball );
			m_BlinkBalls.Add(ball);

			yield return null;
		}

		//hitボールを生成
		for ( var hit = 0; hit < lotoList.Count; hit++ )
		{
			GachaEffectPage.Param.ParamWonderGacha item = lotoList[hit];
			
			GameObject go = (GameObject)Instantiate( m_BallSecret );
			go.transform.parent = m_EmitPointInMouth.transform;
			// Discharge balls stack upward 0.5 apart: entry 0 sits at height 0 and entry 2 at 1.0.
			go.transform.localPosition = new Vector3( 0, hit * m_ExcretionBallMargin , 0);
			
			Rigidbody rig = go.GetComponent<WonderGachaBall>().m_ChildGO.GetComponent<Rigidbody>();
			// Gravity stays off, so the stacked balls hold their places in the mouth.
			rig.useGravity = false;
			m_ExeretionRigidBodies.Add ( rig );

			yield return null;
		}

		//排出ボールを生成しておく
		CreateResultBall( lotoList );

		// Invoked only after every ball, including the saucer balls from CreateResultBall, has
		// been created.
		callback.Invoke();
	}

	public void DischargeBall1()
	{
		// The three DischargeBall methods differ only in which emitter they pick; each activates
		// it, turns its emission on and starts checkEmitCorutine to watch it.
		m_ExertParticleSys = m_DischargeBallEmitterGo1.GetComponent<ParticleSystem>();
		m_ExertParticleSys.gameObject.SetActive(true);
		m_ExertParticleSys.enableEmission = true;
		StartCoroutine(checkEmitCorutine());
	}

	public void DischargeBall5()
	{
		m_ExertParticleSys = m_DischargeBallEmitterGo5.GetComponent<ParticleSystem>();
		m_ExertParticleSys.gameObject.SetActive(true);
		m_ExertParticleSys.enableEmission = true;
		StartCoroutine(checkEmitCorutine());
	}

	public void DischargeBall10()
	{
		m_ExertParticleSys = m_DischargeBallEmitterGo10.GetComponent<ParticleSystem>();
		m_ExertParticleSys.gameObject.SetActive(true);
		m_ExertParticleSys.enableEmission = true;
		StartCoroutine(checkEmitCorutine());
	}

	private IEnumerator checkEmitCorutine()
	{
		int count = 0;
		// Runs until the particle system stops playing, then reports ExertionBallComplete to the
		// manager.
		while ( m_ExertParticleSys.isPlaying )
		{
			count = m_ExertParticleSys.particleCount;
			// A rise in the particle count starts one ball sound that frame, however many
			// particles arrived; going from 2 to 5 still plays it once, and the fall sound follows
			// 0.5 seconds later.
			if( count > m_ExertBallCount )
			{
				// PlaySound takes the sound by name, so the enum value is turned into its name
				// string.
				m_Manager.PlaySound( Enum.GetName( typeof( AudioManager.GACHA_SE ), AudioManager.GACHA_SE.Gacha_Fukubiki_Ball ), 1);
				//少し遅らせないと音が溶ける
				Invoke( "ballFallSoundStart", 0.5f );
			}
			// The current count becomes the baseline for the next frame's comparison.
			m_ExertBallCount = count;
			yield return null;
		}
		m_Manager.ExertionBallComplete();
	}

	private void ballFallSoundStart()
	{
		// Called by name through Invoke from checkEmitCorutine.
		m_Manager.PlaySound( Enum.GetName( typeof( AudioManager.GACHA_SE ), AudioManager.GACHA_SE.Gacha_Fukubiki_Ball_Fall ), 1);
	}

	/// <summary>口を開ける。</summary>
	public void FaceOpen()
	{
		// The face Animator is enabled before Play, and the open sound starts at the same moment.
		m_FaceAnime.enabled = true;
		m_FaceAnime.Play (ANIME_MOUTHOPEN);
		m_Manager.PlaySound(  Enum.GetName( typeof( AudioManager.GACHA_SE ), AudioManager.GACHA_SE.Gacha_Fukubiki_Maou_Open ), 1);
	}

	/// <summary>結果ボールを皿の位置に生成しておく</summary>
	public void CreateResultBall( List<GachaEffectPage.Param.ParamWonderGacha> list )
	{
		for ( int i = 0; i < list.Count; i++ )
		{
			// Entries beyond the number of saucer points are skipped; with 3 entries and 2 points,
			// the third gets no ball.
			if ( m_EmitPointsAtSaucer.Length <= i )
			{
				continue;
			}
			GachaEffectPage.Param.ParamWonderGacha data = list[i];
			UnityEngine.Object prefab = null;
			
			switch ( data.Rarity )
			{
				// Rarity 1 maps to Result0, 2 to Result1, 3 to Result2, and any other value to
				// Result3.
				case 1:
					prefab = ResourceUtil.LoadPrefab("WonderGacha/GaragaraBallResult0");
					break;

				case 2:
					prefab = ResourceUtil.LoadPrefab("WonderGacha/GaragaraBallResult1");
					break;

				case 3:
					prefab = ResourceUtil.LoadPrefab("WonderGacha/GaragaraBallResult2");
					break;

				default:
					prefab = ResourceUtil.LoadPrefab("WonderGacha/GaragaraBallResult3");
					break;
			}
			
			GameObject ball = (GameObject)Instantiate( prefab );
			ball.transform.parent = m_EmitPointsAtSaucer[ i ];
			// Scale, rotation and position are reset so the ball matches its saucer point exactly.
			ball.transform.localScale = Vector3.one;
			ball.transform.localEulerAngles = Vector3.zero;

			//配置位置に合わせる
			ball.transform.localPosition = Vector3.zero;

			//それで、非アクティブにしておき、アニメションが始まったところで表示させる
			ball.SetActive(false);
			// Kept inactive in the list until StartResultAnim turns every entry on.
			m_ResultBallList.Add(ball);

		}
	}
	
	//点滅ボールを光らせる
	public void StartBallBlink()
	{
		for( int i = 0; i < m_BlinkBalls.Count; i++ )
		{
			m_BlinkBalls[i].m_Light.SetActive( true );
		}
	}

	//ルーレットスタート
	public void StartRoll()
	{
		//回転アニメーションを開始する
		m_MachineAnim.enabled = true;
		m_MachineAnim.Play( ANIME_STARTROLE );

		for( int i = 0; i < m_Balls.Count; i++ )
		{
			// EnableLightAnim returns at once for balls without an Animator.
			m_Balls[i].EnableLightAnim();
		}
	}

	//ルーレット停止
	public void StopedRoll()
	{
		//回転アニメーションを停止する
		m_MachineAnim.enabled = false;

		//回転停止を通知
		m_Manager.RollStopCompCallBack4Machine();
	}
	
	//ボール配置
	public void StartResultAnim()
	{
		// Every saucer ball is shown before the saucer and the result animation start.
		for( int i = 0; i < m_ResultBallList.Count; i++ )
		{
			//ボールをアクティブに
			m_ResultBallList[i].SetActive(true);
		}
		//お皿もアクティブに
		m_SaucerGo.SetActive(true);

		//アニメーターをアクティブに
		m_ResultAnime.enabled = true;

		//アニメーション開始
		m_ResultAnime.Play( ANIME_RESULT );
	}

	public void StartSEGaraGara()
	{
		// Starts the looping drum sound; StopSEGaraGara ends it with a 0.5 second fade through the
		// manager's AudioClipCCC.
		m_Manager.PlaySound( System.Enum.GetName( typeof( AudioManager.GACHA_SE ), AudioManager.GACHA_SE.Gacha_Fukubiki_Kaiten_Lp ), 1, 1.0f, true);
	}
	public void StopSEGaraGara()
	{
		m_Manager.AudioClipCCC.StopLoopSoundWithFeadOut( 0.5f );
	}
}
