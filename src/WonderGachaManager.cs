/*
 * Runs the lottery-drum gacha presentation. Init loads the frame, touch and result UI prefabs
 * through caller-supplied callbacks and takes the machine component from the drum. DataSet then
 * counts the hit rarities, derives remaining counts and a filler-ball count from the box data, and
 * fills the drum and the frame labels. BGCameraSet must supply the background controller before
 * StartSequence, which starts a coroutine that steps through the state enum; the machine's
 * roll-stop callback moves it past the rolling pause. When the sequence ends, a touch-down handler
 * removes itself and calls the end callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GachaEffectPage.Param; //WebAPI

public class WonderGachaManager : MonoBehaviour
{
	//WonderGachaの流れ(Update管理)
	public enum WonderGach_State : int
	{
		  /// <summary>
		  /// States that MainSequence leaves unchanged (wait, kanbandown, touchwait, rolling,
		  /// excretionball) make the coroutine idle one frame per pass until another method sets
		  /// m_state.
		  /// </summary>
		  wait_state, //待機状態        
		  start_state,//ガチャスタート時初期化開始
		  kanbandown_state, //看板がおりるのを待ち状態
		  cameramove_state, //カメラが動くまち　再生した直後
		  touchwait_state,  //演出開始のタッチ待ち
		  rollingstart_state, //ガラガラ開始
		  rolling_state, //回している最中
		  rollingstop_state, //回すのを止めた
		  excretionball_state, //ガラガラから玉が出てくる
		  uncoverloto_state,//玉が開く！
		  ui_state,    //画面に抽選結果UI表示(前向きにアニメーションしつつ)		
		  end_state //終了ステート
	};

	WonderGachaBGController m_BgController;
 
	WonderGach_State m_state;
 
	SwipeInfo m_SwipeInfo;
	readonly float m_UIMarginHeight = 300f;
	WonderGachaLotteryMachine m_Machine;
	AudioClipCacheComponent m_AudioCCC;

	//試遊回数がどんどん下がって0なったら終わり
	int m_RemainCount = 0;

	readonly string m_RoomLightAnimeName = "WonderRoomLighting";

	WonderGachaUIFrame m_UIFrame;
	Animator m_RoomAnimator;

	/// <summary>
	/// Base for the filler-ball count, scaled in DataSet by the share of box items still remaining;
	/// the padding is added to each scaled value.
	/// </summary>
	readonly int m_MaxLotoBallCount = 55;
	readonly int m_PaddingLotoBallCount = 20;

	public GameObject Garagara{ set{ m_Garagara = value;} }
	//ガチャ結果リスト
	List<ParamWonderGacha> m_LotoHitList;
	public List<ParamWonderGacha> LotoHitList{ get{ return m_LotoHitList; } }
	//ボックス情報
	List<ParamWonderGachaBoxItems> m_BoxDataList;
	public List<ParamWonderGachaBoxItems> BoxDataList{ get{ return m_BoxDataList; } }
	//ボックス情報
	ParamWonderGachaBoxItems m_SpecialRearityItem;
	ParamWonderGachaBoxItems m_FirstRearityItem;
	List<ParamWonderGachaBoxItems> m_BoxDataOtherRearityItems;

	/// <summary>
	/// Counts of results with rarity 1 and 2. DataSet only increments them and never resets them,
	/// so they add up across calls.
	/// </summary>
	int m_HitSpecialCount = 0;
	int m_HitFirstCount = 0;
	
	/// <summary>
	/// Holds per-rarity flags (1 if any of that rarity remain, else 0) and the filler-ball count,
	/// and is handed to the machine's SetBall.
	/// </summary>
	WonderGacha_LotteryData m_LotteryMachineData;
	/// <summary>
	/// Remaining and maximum counts from the box data; MainSequence subtracts the hit counts from
	/// these to animate the labels.
	/// </summary>
	WonderGacha_BoxData m_BoxData;
	public WonderGach_State WonderGachaStateNOW{ get{ return m_state; } }
	public AudioClipCacheComponent AudioClipCCC{ get{ return m_AudioCCC; } }
	public WonderGachaBGController BgController{ get{ return m_BgController; } }
    // Use this for initialization
	void Start(){}
    void Awake() { }
	// Update is called once per frame
	void Update()
	{
	}

	GameObject m_Bg;
	GameObject m_Garagara;
	GameObject m_UIGet;
	GameObject m_UITouch;

    /// <summary>
    /// The UI and 3D callbacks take a loaded prefab and return the object added to the scene, whose
    /// components are then read; m_EndCall runs on the final touch.
    /// </summary>
    System.Func<GameObject, GameObject> m_AddUICall;
    System.Func<GameObject, GameObject> m_Add3DObjCall;
    System.Action m_EndCall;


    static System.Action ayy;


	//GachaにForma寄りの内容、演出に必要なプレハブ群をロードする
	public void Init(GameObject garagara, GameObject room, 
				System.Func<GameObject,GameObject> add3D, System.Func<GameObject,GameObject> addUI, System.Action end)
	{
		m_Garagara = garagara;

		m_AddUICall = addUI;
		m_Add3DObjCall = add3D;

		m_EndCall = end;
		
		// DataSet and MainSequence both use m_Machine, so Init must run before either of them.
		m_Machine = m_Garagara.GetComponent<WonderGachaLotteryMachine>();
        m_Machine.SetParent(this);
        

		m_AudioCCC = new AudioClipCacheComponent(this);
		//フレーム

		m_UIFrame = m_AddUICall(ResourceUtil.LoadPrefab("WonderGacha/GachaUIWonderFrame")).GetComponent<WonderGachaUIFrame>();
    
        m_UITouch = m_AddUICall(ResourceUtil.LoadPrefab("WonderGacha/GachaUIWonderTouch"));

		m_UIGet = m_AddUICall(ResourceUtil.LoadPrefab("WonderGacha/GachaUIWonderGet"));

		//城の通路のアニメオブジェクトはアニメーターのエネイブルをfalseにしておく　
		//アニメさせたいタイミングでON		
		m_RoomAnimator = room.GetComponent<Animator>();

		// Both panels stay hidden until they are needed: the Get panel is shown when the balls
		// open, and the Touch panel in end_state.
		m_UIGet.SetActive(false);
        m_UITouch.SetActive(false);
    
        
	
	}

	public void DataSet(List<ParamWonderGacha> lotoHitList, List<ParamWonderGachaBoxItems> boxDataList) 
	{
		m_LotoHitList = lotoHitList;
		m_BoxDataList = boxDataList;

		// Rarity 1 counts as special and rarity 2 as first; any other rarity is only logged.
		for(int i = 0; i < lotoHitList.Count; i++)
		{
			Debug.Log(lotoHitList[i].Rarity);	
			switch(lotoHitList[i].Rarity){
				case 1:
				m_HitSpecialCount++;
				 break;
				case 2:
				m_HitFirstCount++;
				 break;
				default:
				  break;
			}
		}

		int speciArity = 0;
		int firstRarity = 0;
		int allRearity = 0;
		object speciArityItem = null;
		object firstRarityItem = null;

		m_LotteryMachineData= new WonderGacha_LotteryData();
		m_BoxData = new WonderGacha_BoxData();
		// Each box entry adds its remaining count to the overall total and its limit to the
		// maximum; rarities 1 to 3 also record their remaining count and a 1/0 flag for whether
		// any are left. If two entries share a rarity, the later one overwrites the earlier.
		for(int i = 0; i < boxDataList.Count; i++)
		{
			allRearity += boxDataList[i].RemainCount;
			m_BoxData.allMax += boxDataList[i].LimitCount;
			switch(boxDataList[i].Rarity){
				case 1:
				m_BoxData.specialRemain = speciArity = boxDataList[i].RemainCount;
				speciArityItem = getBoxItemData(boxDataList[i]);
				m_LotteryMachineData.special = boxDataList[i].RemainCount < 1 ? 0 : 1;
				 break;
				case 2:
				m_BoxData.firstRemain = firstRarity = boxDataList[i].RemainCount;
				firstRarityItem = getBoxItemData(boxDataList[i]);
				m_LotteryMachineData.first = boxDataList[i].RemainCount < 1 ? 0 : 1;
				 break;
				case 3:
				m_LotteryMachineData.second = boxDataList[i].RemainCount < 1 ? 0 : 1;
				m_BoxData.secondRemain =  boxDataList[i].RemainCount;
				 break;
				default:
				  break;
			}
		}

		m_BoxData.allRemain = m_RemainCount = allRearity;
		// per is the share of items remaining. For example, 30 left of 100 gives 0.3, which falls
		// in the 0.2–0.4 band: (int)(55*0.4) = 22, plus 20, gives 42. If allMax is 0, per stays 0
		// and the lowest band gives 8 + 20 = 28. A per above 1 matches no band and leaves the
		// count unchanged.
		float per = 0f;
		if(m_BoxData.allMax != 0){
			per = ((float)(m_BoxData.allRemain) / (float)m_BoxData.allMax);
		}

		if(per <= 1f  && per > 0.8f )
		{
			m_LotteryMachineData.other = m_MaxLotoBallCount  * 1 + m_PaddingLotoBallCount; 
		}
		if(per <= 0.8f  && per > 0.6f )
		{
			m_LotteryMachineData.other = (int)(m_MaxLotoBallCount * 0.8f) + m_PaddingLotoBallCount; 
		}
		if(per <= 0.6f  && per > 0.4f )
		{
			m_LotteryMachineData.other = (int)(m_MaxLotoBallCount * 0.6f) + m_PaddingLotoBallCount; 
		}
		if(per <= 0.4f  && per > 0.2f )
		{
			m_LotteryMachineData.other = (int)(m_MaxLotoBallCount * 0.4f) + m_PaddingLotoBallCount; 
		}
		if(per <= 0.2f  )
		{
			m_LotteryMachineData.other = (int)(m_MaxLotoBallCount * 0.15f) + m_PaddingLotoBallCount; 
		}

		// Passes the flags, the filler count and the results to the drum; the completion callback
		// only logs.
		m_Machine.SetBall(m_LotteryMachineData, m_LotoHitList, ()=>{
			Debug.Log("");
		
		});

		// The labels show the counts before the draw; the uncoverloto state later animates them
		// down.
		m_UIFrame.SetRemainAll(m_RemainCount);
		m_UIFrame.SetRemainSepecial(speciArity);
		m_UIFrame.SetRemainFirst(firstRarity);

		m_UIFrame.SetTextureSpecialIcon(speciArityItem);
		m_UIFrame.SetTextureFirstIcon(firstRarityItem);

		
	}
	
	/// <summary>
	/// Looks up the prize by the first non-null id, in the order beast, card, item; it returns null
	/// when all three are null, and the frame's icon setters skip null.
	/// </summary>
	object getBoxItemData(ParamWonderGachaBoxItems item)
	{
		

		if(item.BeastId != null){
			return Beast.Find(item.BeastId);
		}
		
		if(item.CardId != null){
			return Card.Find(item.CardId);
		}
		
		if(item.ItemId != null){
			return Item.Find(item.ItemId);
		}

		return null;
	}



	public void BGCameraSet(WonderGachaBGController ctl)
	{
		m_BgController = ctl;
	}
	
	/// <summary>
	/// A coroutine runs at once until its first yield, so the first pass still sees the earlier
	/// state (wait_state on a new instance) and idles one frame; the next pass picks up
	/// start_state.
	/// </summary>
	public void StartSequence()
	{
		 m_BgController.m_CameraControl.SetActive(true);	
		StartCoroutine(MainSequence());
		m_state = WonderGach_State.start_state;
	}
	
	//メインシークエンス
	IEnumerator MainSequence()
	{
		// Only end_state clears this flag.
		bool loop = true;
		while(loop){
			switch(m_state)
			{
				case WonderGach_State.wait_state:
				break;
				//ガチャスタート時初期化開始
				case WonderGach_State.start_state:

				// Goes straight to the camera move, skipping kanbandown and touchwait.
				m_state = WonderGach_State.cameramove_state;
				break;
				case WonderGach_State.kanbandown_state:
				//看板が下がってくるのを待つ状態
				break;
				//カメラが動きを監視
				case WonderGach_State.cameramove_state:

				// Camera move, lamp and ball blink take 3 seconds in total before rolling starts.
				m_BgController.StartMoveAnimation();
				//カメラが演出移動終了するまで待ち
				yield return new WaitForSeconds(1.5f);
				
				//UIランプを光らせる
				m_UIFrame.StartAnimation();
				yield return new WaitForSeconds(0.5f);


 				//ガラガラの玉を光らす
				m_Machine.StartBallBlink();

				//次の遷移まで1秒待ち
				yield return new WaitForSeconds(1f);

				m_state = WonderGach_State.rollingstart_state;
				break;
				//タッチ待ち
				case WonderGach_State.touchwait_state:
				break;
				case WonderGach_State.rollingstart_state:
				//ガラガラ開始
				m_Machine.StartRoll();

				// The animator is enabled before the room lighting clip plays.
				m_RoomAnimator.enabled = true;
				m_RoomAnimator.Play(m_RoomLightAnimeName);

				PlaySound(AudioManager.GACHA_SE.Gacha_Fukubiki_Start.ToString());


				yield return new WaitForSeconds(0.3f);
				// rolling_state idles until RollStopCompCallBack4Machine sets rollingstop_state.
				m_state = WonderGach_State.rolling_state;

				break;
				//回している最中
				case WonderGach_State.rolling_state:
				break;
				
				case WonderGach_State.rollingstop_state:
				
				StopLoopSound();
				//ガラガラから玉だす
				m_Machine.FaceOpen();
				yield return new WaitForSeconds(0.2f);


				m_BgController.StartBallEmitAnimation();
				yield return new WaitForSeconds(0.3f);
				//排出タイプ

				switch(m_LotoHitList.Count){
					case 1:
						//鉄砲で玉だしし終わるまで待ち
						m_Machine.DischargeBall1();	
						yield return new WaitForSeconds(0.5f);
					  break;
					case 5:
						//鉄砲で玉だしし終わるまで待ち
						m_Machine.DischargeBall5();
						yield return new WaitForSeconds(1f);
				  		break;
					case 10:
						//鉄砲で玉だしし終わるまで待ち
						m_Machine.DischargeBall10();
						yield return new WaitForSeconds(1f);
					  break;

					default:
					Debug.LogError("Unsupported count");
					//Ten
						//鉄砲で玉だしし終わるまで待ち
						m_Machine.DischargeBall10();
						yield return new WaitForSeconds(0.2f);
						break;


				}	

				// Moves straight to opening the balls, skipping excretionball_state.
				m_state = WonderGach_State.uncoverloto_state;
				break;
				
				//玉が出てくるアニメーション中
				case WonderGach_State.excretionball_state:
				break;
				//玉があく！
				case WonderGach_State.uncoverloto_state:
				
				m_BgController.StartResultAnimation();
				yield return new WaitForSeconds(0.1f);

				m_Machine.StartResultAnim();

				yield return new WaitForSeconds(0.7f);
				
				// Label targets are the counts before the draw minus the hits: specialRemain 3
				// with 1 special hit animates to 2. A rarity with no hits keeps its label, while
				// the overall label always drops by the number of results.
				if(m_HitSpecialCount >= 1){
					m_UIFrame.StartAnimationSpecialLabel(m_BoxData.specialRemain  - m_HitSpecialCount);
				}
				if(m_HitFirstCount >= 1){
					m_UIFrame.StartAnimationFirstLabel(m_BoxData.firstRemain - m_HitFirstCount);
				}


				m_UIFrame.StartAnimationRemainAllLabel(m_BoxData.allRemain - m_LotoHitList.Count);


				//演出当選枚数UI表示
				m_UIGet.SetActive(true);

				yield return new WaitForSeconds(1.5f);
				//終了演出
				m_state = WonderGach_State.end_state;
				break;

				case WonderGach_State.end_state:

				loop = false;
                // The loop's final one-frame yield still runs, so the end-touch handler is
                // registered one frame after the touch panel appears.
                m_UITouch.SetActive(true);
				break;
			}

			//１フレーム猶予
			yield return null;
		}

		Gesture.onTouchDownE += OnTouchDownWonderGachaEnd;
	}
	
	
	WonderGacha_LotteryData Calc_ParcentageOfLottely()
	{
		return default(WonderGacha_LotteryData);
	}

	//ガラガラ回すアニメーションが完了したことを通知するコールバック
	public void RollStopCompCallBack4Machine()
	{
		// Takes effect on MainSequence's next pass, whatever state it is in.
		m_state = WonderGach_State.rollingstop_state;
	}
	
	//玉からの排出演出が完了したことを通知するコールバック
	public void ExertionBallComplete()
	{
	}
	

	
	//ターゲット指定したタッチを検出してここに配置
	public void OnSwipe(SwipeInfo info)
	{
		
		m_SwipeInfo = info;
	}

	public void OnTouchUp(Vector2 pos)
	{
		m_SwipeInfo = null;
	}

	/// <summary>
	/// Removes itself from both the mouse and the touch events before setting rollingstart_state,
	/// so one press starts the roll only once.
	/// </summary>
	public void OnTouchDownWaitTouchUI(Vector2 pos)
	{
		Gesture.onMouse1DownE -= OnTouchDownWaitTouchUI;
		Gesture.onTouchDownE  -= OnTouchDownWaitTouchUI;
		//ガラガラ開始
		m_state = WonderGach_State.rollingstart_state;
	}
	void OnTouchDownWonderGachaEnd(Vector2 pos)
	{
		// Unsubscribes before calling m_EndCall, so later touches do not call the end callback
		// again.
		Gesture.onTouchDownE -= OnTouchDownWonderGachaEnd;


		m_EndCall();
	}


	/// <summary>
	/// Forwards to the audio cache.
	/// </summary>
	public void PlaySound(string path, int volume = 1, float pitch = 1f, bool loop = false)
	{
		m_AudioCCC.ShotSE(path,volume, pitch, loop);
	}
	
	public void StopLoopSound()
	{
		m_AudioCCC.StopLoopSound();
	}
	
	void exit()
	{
	}
}
