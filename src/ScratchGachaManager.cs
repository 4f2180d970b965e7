/*
 * Runs a scratch-card gacha presentation as a coroutine state machine. The caller needs to call
 * Init to supply the UI-spawning and end callbacks, run CreateResourceFromAssetBundle to fill the
 * prefab dictionary, call SetGameObject to spawn the UI pieces from that dictionary, call SetData
 * to pick the sheet and seed the point counters, and then call StartSequence. MainSequence rotates
 * the camera, brings in the UI and the sheet, and waits for a touch that raycasts onto a mask. It
 * then reveals that mask's point and shows the result. On the first scratch during a fever it
 * grants one more tap; otherwise it waits for a Gesture touch-down, which ends the loop and fires
 * the end callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class ScratchGachaManager : MonoBehaviour
{

	private enum PointRank{
		best = 1,
		better = 2,
		normal = 3
	}
	

	/// <summary>
	/// Values match the integer ranks compared in SetData: 1 activates base 1, 2 activates base 2,
	/// 3 activates base 3.
	/// </summary>
	private enum SheetRank{
		best = 1,
		better = 2,
		normal = 3
	}
	
	/// <summary>
	/// MainSequence handles one of these per loop iteration; wait_state idles until OnTouchEnd
	/// switches to end_state.
	/// </summary>
	public enum ScratchGachaState{
		wait_state = 0,
		start_state = 1,
		uienter_state = 2,
		sheetenter_state = 3,
		scratchtap_state = 4,
		scratchtapwait_state = 5,
		scratchget_state = 6,
		end_state = 7
	}
	
// ########################################## 外部プロパティ ##########################################

	
	public readonly string[] m_PfbNames =
	{
		"GachaScratchRoot",
		"GachaScratchTap",
		"GachaScratchEnter",
		"GachaScratchNum",
		"GachaScratchGet",
		"GachaScratchFever",
		"GachaScratchLimina",
		"GachaScratchNavi"	
	};



	/// <summary>
	/// Written only by StartSequence, MainSequence transitions and OnTouchEnd.
	/// </summary>
	public ScratchGachaState State
	{
		get
		{
			return m_State;
		}	
	}

	public const string SCRATCHGACHA_ASSETBUNDLE_NAME = "gacha_scratch";
	public const int SCRATCHGACHA_ASSETBUNDLE_VERSION = 1;

// ########################################## メンバ変数　関数 ##########################################

	private Func<GameObject, GameObject>  m_AddUICall;
	private Func<GameObject, GameObject> m_Add3DObjCall;
	/// <summary>
	/// Invoked once, after MainSequence leaves its loop.
	/// </summary>
	private Action m_EndCall;

	/// <summary>
	/// Used as keys into m_GameObjects, so each must also appear in m_PfbNames, which drives the
	/// loading.
	/// </summary>
	public static readonly string m_PfbNameRoot = "GachaScratchRoot";
	public static readonly string m_PfbNameTap = "GachaScratchTap";
	public static readonly string m_PfbNameEnter = "GachaScratchEnter";
	public static readonly string m_PfbNameNum = "GachaScratchNum";
	public static readonly string m_PfbNameGet = "GachaScratchGet";
	public static readonly string m_PfbNameFever = "GachaScratchFever";
	public static readonly string m_PfbNameLimina = "GachaScratchLimina";
	public static readonly string m_PfbNameNavi = "GachaScratchNavi";

	public static readonly string ASSETS_PASS = "Assets/Tornevel/ResourcesStatic/GachaScratch/";
	public static readonly string PREFAB_EXTENTION = ".prefab";

	[SerializeField]
	private	GameObject m_Sheet;
	
	[SerializeField]
	private	GameObject m_FeverBelt;

	[SerializeField]
	private	GameObject m_FeverEffect;

	/// <summary>
	/// SetData activates at most one of these three, chosen by the sheet rank; Awake hides all of
	/// them first.
	/// </summary>
	[SerializeField]
	private	GameObject m_ScratchBase1;

	[SerializeField]
	private	GameObject m_ScratchBase2;

	[SerializeField]
	private	GameObject m_ScratchBase3;

	/// <summary>
	/// When the mask with ID 1, 2 or 3 is touched, the matching text receives the revealed point.
	/// </summary>
	[SerializeField]
	private	ScratchGacha3dPointText m_Scratch1;
	
	[SerializeField]
	private	ScratchGacha3dPointText m_Scratch2;
	
	[SerializeField]
	private	ScratchGacha3dPointText m_Scratch3;

	[SerializeField]
	private	GameObject m_Mask1;

	[SerializeField]
	private	GameObject m_Mask2;

	[SerializeField]
	private	GameObject m_Mask3;
	
	/// <summary>
	/// Starts as wait_state (0) until StartSequence sets start_state.
	/// </summary>
	private	ScratchGachaState m_State;

	private GameObject m_ScratchUIGet;
	private GameObject m_ScratchUITap;
	private GameObject m_ScratchUIEnter;
	private GameObject m_ScratchUINum;
	private GameObject m_ScratchLimina;
	private GameObject m_ScratchNavi;
	
	private Animator m_BgCameraAnimator;
	private Animator m_SheetAnimator;
	
	


	/// <summary>
	/// Maps a prefab name to its loaded asset; CreateResourceFromAssetBundle fills it,
	/// SetGameObject reads it and OnDestroy clears it.
	/// </summary>
	private Dictionary<string ,GameObject> m_GameObjects = new Dictionary<string,GameObject>();

	private ScratchGachaEnter m_Enter;
	private ScratchGachaNavi m_Navi;
	private ScratchGachaLimina m_Limina;
	private ScratchGachaGet m_Get;
	private ScratchGachaTap m_Tap;

	
	/// <summary>
	/// Created in SetGameObject, so SoundPlay only works after that call.
	/// </summary>
	private AudioClipCacheComponent m_AudioCCC;
	
	
	private readonly string ANIME_CAMERA_ROTATE = "BGRotatePanel";
	private readonly string ANIME_SHEET_ENTER = "SheetEnter";
	private readonly string ANIME_SCRATCH_CAM1 = "BGScratchCam1";
	private readonly string ANIME_SCRATCH_CAM2 = "BGScratchCam2";
	private readonly string ANIME_SCRATCH_CAM3 = "BGScratchCam3";
	private readonly string ANIME_RETURN_CAM1 = "BGScratchCam1";

	/// <summary>
	/// Wait times in seconds, tunable in the inspector, used by MainSequence's yields.
	/// </summary>
	[SerializeField]
	private float m_WaitDurationCameraRotate = 0.5f;

	[SerializeField]
	private float m_WaitDurationUIEnter = 0.5f;

	[SerializeField]
	private float m_WaitDurationSheetEnter = 0.5f;
	
	/// <summary>
	/// scratchtapwait_state picks one of these three durations, depending on the fever flags and
	/// the scratch count.
	/// </summary>
	[SerializeField]
	private float m_WaitDuScratchAnimeNormal = 3.5f;
	
	[SerializeField]
	private float m_WaitDuScratchAnimeFever = 3.5f;

	[SerializeField]
	private float m_WaitDuScratchAnimeOneMore = 3.5f;

	[SerializeField]
	private float m_WaitDuScratchAnimeGetOneMore = 2.5f;

	[SerializeField]
	private float m_WaitDuScratchPointUp = 1.5f;

	/// <summary>
	/// Delay in seconds between an accepted tap and the scratch sound.
	/// </summary>
	private float m_WaitDuScratchSE = 1.34f;


	private GachaEffectPage.Param.ParamScratchGacha m_ScratchData;
	
	/// <summary>
	/// This counter and the two below are seeded in SetData, updated on each reveal, and pushed to
	/// the Enter UI.
	/// </summary>
	private int m_CurrentPoint;
	
	private int m_TotalPoint;
	
	/// <summary>
	/// Index into Sheet.GetPoints and GetPointRanks. It is incremented only in the fever one-more
	/// branch, so the only indices used are 0 and 1.
	/// </summary>
	private int m_ScratchCount;
	
	private int m_RemainFeverPoint;

	private Camera m_camera3;

	/// <summary>
	/// ID of the last mask scratched. It starts at 0, and a hit on the same ID is ignored, so the
	/// extra fever tap must land on a different mask.
	/// </summary>
	private int m_TouchedID;
	
	/// <summary>
	/// Hides the sheet and all three bases so SetData can reveal just the chosen base, and caches
	/// the sheet's Animator.
	/// </summary>
	void Awake()
	{
		m_Sheet.SetActive(false);
		m_SheetAnimator = m_Sheet.GetComponent<Animator>() as Animator;
		
		m_ScratchBase1.SetActive(false);
		m_ScratchBase2.SetActive(false);
		m_ScratchBase3.SetActive(false);
		
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		
	}


	/// <summary>
	/// Must run before SetGameObject, which calls m_AddUICall.
	/// </summary>
	public void Init(Func<GameObject, GameObject>  addUI, Func<GameObject, GameObject> add3D, Action endCall)
	{
		m_AddUICall = addUI;
		
		m_Add3DObjCall = add3D;
		
		m_EndCall = endCall;
	}
	
	public void SetData()
	{
		
	}
	
	/// <summary>
	/// Coroutine that loads each name in m_PfbNames asynchronously in turn, yielding until each
	/// request finishes, and stores the result under that name. Unload(false) releases the bundle
	/// but keeps the loaded assets usable. SetGameObject must wait until this finishes.
	/// </summary>
	public IEnumerator CreateResourceFromAssetBundle(AssetBundle assetBundle = null)
	{
		for(int i = 0; i < m_PfbNames.Length; ++i)
		{
			AssetBundleRequest request = assetBundle.LoadAsync(m_PfbNames[i], typeof(GameObject));
			
			yield return request;
			
			GameObject asset = request.asset as GameObject;
			
			m_GameObjects[m_PfbNames[i]] = asset;
		}
		
		Debug.Log("========== Scratch Gach Assets Load Complete ==========");
		
		assetBundle.Unload(false);
	}

	
	/// <summary>
	/// Spawns the Enter, Get, Tap and Navi prefabs through the UI callback, caches their components
	/// and hides them until MainSequence shows them. Needs both Init and the loaded dictionary.
	/// </summary>
	public void SetGameObject(Animator bgCameraControl, Camera camera)
	{
		m_BgCameraAnimator = bgCameraControl;

		m_camera3 = camera;
		
		m_AudioCCC = new AudioClipCacheComponent(this);
		
		m_ScratchUIEnter = m_AddUICall(m_GameObjects[m_PfbNameEnter]);
		m_Enter = m_ScratchUIEnter.GetComponent<ScratchGachaEnter>();
		m_ScratchUIEnter.SetActive(false);
		
		m_ScratchUIGet = m_AddUICall(m_GameObjects[m_PfbNameGet]);
		m_Get = m_ScratchUIGet.GetComponent<ScratchGachaGet>();
		m_ScratchUIGet.SetActive(false);

		m_ScratchUITap = m_AddUICall(m_GameObjects[m_PfbNameTap]);
		m_Tap = m_ScratchUITap.GetComponent<ScratchGachaTap>();
		m_ScratchUITap.SetActive(false);


		m_ScratchNavi = m_AddUICall(m_GameObjects[m_PfbNameNavi]);
		m_Navi = m_ScratchNavi.GetComponent<ScratchGachaNavi>();
		m_ScratchNavi.SetActive(false);
		
		
		// Unlike the UI pieces, Limina is instantiated directly and parented under this object at
		// local origin with unit scale.
		m_ScratchLimina = Instantiate(m_GameObjects[m_PfbNameLimina]) as GameObject;
		m_ScratchLimina.transform.parent = this.transform;
		m_ScratchLimina.transform.localPosition = Vector3.zero;
		m_ScratchLimina.transform.localScale = Vector3.one;
		m_Limina = m_ScratchLimina.GetComponent<ScratchGachaLimina>();
		m_ScratchLimina.SetActive(false);
			
	}
	
	/// <summary>
	/// Any rank other than 1 to 3 activates no base. Remaining fever points is the fever threshold
	/// minus the total, for example 100 - 70 = 30.
	/// </summary>
	public void SetData(GachaEffectPage.Param.ParamScratchGacha data)
	{
		m_ScratchData = data;
		
		switch(m_ScratchData.Sheet.Rank)
		{
		case (int)SheetRank.best:
			m_ScratchBase1.SetActive(true);
			break;
		case (int)SheetRank.better:
			m_ScratchBase2.SetActive(true);
			break;
		case (int)SheetRank.normal:
			m_ScratchBase3.SetActive(true);
			break;
		}
		
		if(m_ScratchData.InCurrentFever)
		{
			m_FeverBelt.SetActive(true);
		}
		
		m_CurrentPoint = m_ScratchData.HasPoint;
		m_TotalPoint = m_ScratchData.TotalPoint;
		m_RemainFeverPoint = m_ScratchData.NextFeverNeedPoint - m_TotalPoint;
	}
	
	/// <summary>
	/// Counters are set without animation (false). StartCoroutine runs the coroutine's first
	/// iteration immediately; with the state still at wait_state it only idles one frame, so
	/// setting start_state afterwards still takes effect on the next frame.
	/// </summary>
	public void StartSequence()
	{
		m_Enter.SetCurrentPoint(m_CurrentPoint, false);
		m_Enter.SetRemainFeverPoint(m_RemainFeverPoint, false);
		m_Enter.SetTotalPoint(m_TotalPoint, false);
		StartCoroutine(MainSequence());
		m_State = ScratchGachaState.start_state;
	}
	
	
	/// <summary>
	/// Each pass handles the current state and then yields one frame at the bottom. States that
	/// wait yield inside the switch as well, so a transition costs their wait plus one frame.
	/// </summary>
	private IEnumerator MainSequence()
	{
		bool loop = true;
		while(loop){
			switch(m_State)
			{
			case ScratchGachaState.wait_state:
				break;
			case ScratchGachaState.start_state:
				m_BgCameraAnimator.enabled = true;
				m_BgCameraAnimator.Play(ANIME_CAMERA_ROTATE);
				yield return new WaitForSeconds(m_WaitDurationCameraRotate);
				m_State = ScratchGachaState.uienter_state;
				break;
			case ScratchGachaState.uienter_state:
				m_ScratchUIEnter.SetActive(true);
				m_Enter.StartEnterAnime();
				// Current and previous fever gives EnterFever2, current fever only gives
				// EnterFever, and no current fever gives Enter.
				if(m_ScratchData.InCurrentFever && m_ScratchData.InBeforeFever)
				{
					m_FeverEffect.SetActive(true);
					m_Navi.StartAnimation(ScratchGachaNavi.Anime_Type.EnterFever2);
				}
				else if(m_ScratchData.InCurrentFever && !m_ScratchData.InBeforeFever)
				{
					m_FeverEffect.SetActive(true);
					m_Navi.StartAnimation(ScratchGachaNavi.Anime_Type.EnterFever);
				}
				else
				{
					m_Navi.StartAnimation(ScratchGachaNavi.Anime_Type.Enter);
				}
				yield return new WaitForSeconds(m_WaitDurationUIEnter);
				m_State = ScratchGachaState.sheetenter_state;
				break;
			case ScratchGachaState.sheetenter_state:
				m_Sheet.SetActive(true);
				m_SheetAnimator.enabled= true;
				m_SheetAnimator.Play(ANIME_SHEET_ENTER);
				yield return new WaitForSeconds(m_WaitDurationSheetEnter);
				m_ScratchUITap.SetActive(true);	
				m_State = ScratchGachaState.scratchtap_state;
				break;
			case ScratchGachaState.scratchtap_state:
				// After the first reveal, this re-shows the remaining tap circles and replays the
				// Return animation on every frame spent in this state.
				if(m_ScratchCount >= 1){
					m_Tap.RemainShow();
					m_Navi.StartAnimation(ScratchGachaNavi.Anime_Type.Return);
				}
				if(Input.touches.Length > 0)
				{
					// Only a touch in its Began phase is raycast. Other phases yield here and use
					// continue, which skips the bottom yield so that only one frame passes.
					if(Input.touches[0].phase != TouchPhase.Began)
					{
						yield return null;
						continue;
					}
					
					Ray ray = m_camera3.ScreenPointToRay(Input.touches[0].position);
					
					RaycastHit hit = new RaycastHit();
					
					if(Physics.Raycast(ray, out hit, Mathf.Infinity) && m_State == ScratchGachaState.scratchtap_state)
					{
						GameObject hitObj = hit.collider.gameObject;
						ScratchGachaMaskCollider mask = hitObj.GetComponent<ScratchGachaMaskCollider>() as ScratchGachaMaskCollider;
						// Hits without a mask component, or on the mask just scratched, leave the
						// state unchanged.
						if(mask != null && mask.ID != m_TouchedID)
						{
							m_TouchedID = mask.ID;
							
							// Runs as its own coroutine so the sound delay does not block the
							// state machine.
							StartCoroutine(PlayScratchSE());
							
							if(mask.ID == 1)
							{
								m_Scratch1.SetNumber(m_ScratchData.Sheet.GetPoints[m_ScratchCount]);
							}
							if(mask.ID == 2)
							{
								m_Scratch2.SetNumber(m_ScratchData.Sheet.GetPoints[m_ScratchCount]);
							}
							if(mask.ID == 3)
							{
								m_Scratch3.SetNumber(m_ScratchData.Sheet.GetPoints[m_ScratchCount]);
							}
							
							
							mask.StartAnime();
							m_Limina.StartAnime(mask.ID);
							m_Tap.AllHide(mask.ID);
							// Adds the revealed point to the current and total counters and
							// subtracts it from the remaining count without clamping. For example,
							// remaining 30 with a point of 40 gives -10.
							m_CurrentPoint += m_ScratchData.Sheet.GetPoints[m_ScratchCount];
							m_TotalPoint += m_ScratchData.Sheet.GetPoints[m_ScratchCount];
							m_RemainFeverPoint -= m_ScratchData.Sheet.GetPoints[m_ScratchCount];

							m_State = ScratchGachaState.scratchtapwait_state;
						}
					}
				}


				break;
			case ScratchGachaState.scratchtapwait_state:
				
				// Because && binds tighter than ||, the second test reads (count 1 and
				// after-fever) or (not in current fever and after-fever).
				if(m_ScratchData.InCurrentFever && m_ScratchCount == 0)
				{
					yield return new WaitForSeconds(m_WaitDuScratchAnimeOneMore);
				}
				else if(m_ScratchCount == 1 && m_ScratchData.InAfterFever || (!m_ScratchData.InCurrentFever && m_ScratchData.InAfterFever))
				{
					yield return new WaitForSeconds(m_WaitDuScratchAnimeFever);
				}
				else
				{
					yield return new WaitForSeconds(m_WaitDuScratchAnimeNormal);
				}
				
				m_State = ScratchGachaState.scratchget_state;	
				break;
			case ScratchGachaState.scratchget_state:
				// The first scratch during a fever shows Onemore, advances the count, waits,
				// retracts the Get UI and returns to scratchtap for a second tap. Every other
				// branch subscribes OnTouchEnd and parks in wait_state, so the next touch-down
				// ends the sequence.
				if(m_ScratchData.InCurrentFever && m_ScratchCount == 0)
				{
					m_Get.StartAnimation(ScratchGachaGet.AnimeType.Onemore,m_ScratchData.Sheet.GetPoints[m_ScratchCount],m_ScratchData.Sheet.GetPointRanks[m_ScratchCount]);
					m_Navi.StartAnimation(ScratchGachaNavi.Anime_Type.GetOnemore);
					m_ScratchCount++;
					yield return new WaitForSeconds(m_WaitDuScratchAnimeGetOneMore);
					m_Get.ReturnAnimation();
					m_State = ScratchGachaState.scratchtap_state;
				}
				else if(m_ScratchCount == 1 && m_ScratchData.InAfterFever)
				{
					m_Get.StartAnimation(ScratchGachaGet.AnimeType.Fever,m_ScratchData.Sheet.GetPoints[m_ScratchCount],m_ScratchData.Sheet.GetPointRanks[m_ScratchCount]);
					m_Navi.StartAnimation(ScratchGachaNavi.Anime_Type.GetFever2);
					Gesture.onTouchDownE += OnTouchEnd;
					m_State = ScratchGachaState.wait_state;
				}
				else if(!m_ScratchData.InCurrentFever && m_ScratchData.InAfterFever)
				{
					m_Get.StartAnimation(ScratchGachaGet.AnimeType.Fever,m_ScratchData.Sheet.GetPoints[m_ScratchCount],m_ScratchData.Sheet.GetPointRanks[m_ScratchCount]);
					m_Navi.StartAnimation(ScratchGachaNavi.Anime_Type.GetFever);
					Gesture.onTouchDownE += OnTouchEnd;
					m_State = ScratchGachaState.wait_state;
				}
				else
				{
					m_Get.StartAnimation(ScratchGachaGet.AnimeType.Normal,m_ScratchData.Sheet.GetPoints[m_ScratchCount],m_ScratchData.Sheet.GetPointRanks[m_ScratchCount]);
					m_Navi.StartAnimation(ScratchGachaNavi.Anime_Type.Get);
					Gesture.onTouchDownE += OnTouchEnd;
					m_State = ScratchGachaState.wait_state;
				}
				
		
				// Runs after any branch, so the counters animate to their new values in the
				// one-more case as well.
				yield return new WaitForSeconds(m_WaitDuScratchPointUp);
				m_Enter.SetCurrentPoint(m_CurrentPoint, true);
				m_Enter.SetTotalPoint(m_TotalPoint, true);
				m_Enter.SetRemainFeverPoint(m_RemainFeverPoint, true);

				break;
			// Unsubscribes the touch handler and stops the loop; the bottom yield still runs once
			// before m_EndCall.
			case ScratchGachaState.end_state:
				loop = false;
				Gesture.onTouchDownE -= OnTouchEnd;
				break;
			}
			
			yield return null;
		}
		
		m_EndCall();
		
	}
	
	
	/// <summary>
	/// The touch position is ignored; any touch-down ends the sequence.
	/// </summary>
	private void OnTouchEnd(Vector2 pos)
	{
		m_State = ScratchGachaState.end_state;
	}
	
	public void SoundPlay(string sePath)
	{
		
		m_AudioCCC.ShotSE(sePath, 1, 1, false);
	}
	
	private IEnumerator PlayScratchSE()
	{
		yield return new WaitForSeconds(m_WaitDuScratchSE);
		SoundPlay(AudioManager.GACHA_SE.Gacha_Scratch_Scratchmask.ToString());
	}
	
	
	/// <summary>
	/// Copies the keys into a list first so the dictionary is not enumerated while it is being
	/// written. It then drops references and asks Unity to unload assets that are no longer
	/// referenced.
	/// </summary>
	void OnDestroy()
	{
		foreach(var key in new List<string>(m_GameObjects.Keys))
		{
			m_GameObjects[key] = null;
		}
		
		m_GameObjects = null;
		m_ScratchUIGet = null;
		m_ScratchUITap = null;
		m_ScratchUIEnter = null;
		m_ScratchUINum = null;
		m_ScratchLimina = null;
		m_ScratchNavi = null;
		
		m_Enter = null;
		m_Navi = null;
		m_Limina = null;
		m_Get = null;
		m_Tap = null;
		
		Resources.UnloadUnusedAssets();
	}
	
}
