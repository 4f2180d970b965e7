/*
 * Runs a darts gacha presentation as a coroutine state machine. Init adds the UI and 3D prefabs to
 * the GachaEffectPage, finds the board slot holding the hit effect and rolls the cut-in type from
 * its rarity; SetBgCamera must also be called before StartSequence. LoadDartsGachaThumbNail fills
 * slot icons and prize textures, then sets a flag that MainLoop polls in Room_Init, so loading and
 * the sequence can start together. MainLoop advances through the states, waiting on fixed timings,
 * on a touch that hits a collider and on a tween's completion, then hooks Exit to the next touch
 * down to end the page effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DartsGachaMain : MonoBehaviour
{
	/// <summary>
	/// States MainLoop switches on; the current one lives in m_MainState and changes only inside
	/// MainLoop and the tween callback it sets up.
	/// </summary>
	public enum StateType
	{
		Wait,
		Room_Init,
		Room_MoveIn,
		Disp_RewardItem,
		Darts_RollStart,
		Darts_StartWaitForTouch,
		Darts_WaitTouch,
		Darts_DispCutIn,
		Darts_Stop,
		Panel_ReversalJudge,
		Panel_DispReversal,
		Panel_DispGetRewardItem1,
		Panel_DispGetRewardItem2,
		Darts_End,

	}

	/// <summary>
	/// Cut-in shown after the tap, chosen once in Init; Nothing skips the cut-in step without
	/// waiting.
	/// </summary>
	public enum CutInType
	{
		Nothing,
		Orenge,
		Rainbow,
	}

	/// <summary>
	/// Keeps MainLoop's while loop running; Darts_End clears it.
	/// </summary>
	private	bool 					m_MainIsLoop;
	private StateType 				m_MainState;
	private CutInType				m_CutInType;
	    
	private GachaEffectPage			m_Page;
	private DartsUIRoot 			m_DartsUIRoot;
	private DartsGacha3D 			m_Darts3D;
	private GameObject				m_DartsLockOn;
	private GameObject				m_DartsArrow;
	private GameObject				m_TapEffectO;
	private GameObject				m_TapEffectR;
	private DartsGetItemIcon		m_GetIcon;
	private Texture[]				m_LillTextures;
	private DartsGachaBgCtrl        m_DartsGachaBgCtrl;
	private DartsGetStockCtrl		m_DartsGetStockCtrl;

	/// <summary>
	/// World point where the tap ray hit; later used to place the lock-on, arrow, tap effects and
	/// prize icon.
	/// </summary>
	private Vector3					m_TouchWorldPosition;
	private Vector3					m_TouchScreenPosition;
	/// <summary>
	/// 1-based slot number of the hit effect in BoardEffects; stays 0 when no effect matches.
	/// </summary>
	private int						m_hitNum;
	private float					m_RoulettEulerAngle;
	/// <summary>
	/// Set when LoadDartsGachaThumbNail finishes; Room_Init waits on it.
	/// </summary>
	private bool					m_IsThumbNailLoadComplete;
	
	private GachaEffectPage.Param.ParamDartGacha				m_ParamData;
	/// <summary>
	/// Board entry whose EffectId equals HitEffectId; its 1-based Rarity indexes particles, bodies
	/// and step texts.
	/// </summary>
	private GachaEffectPage.Param.ParamDartGacha.BoardEffect	m_HitBoard;

	public readonly string	ANIME_GACHABG_DARTSMOVE		= "DartsMove";
	public readonly string	ANIME_GACHABG_DARTSHIT		= "DartsHit";
	public readonly string	ANIME_GACHABG_DARTSHITR		= "DartsHitR";
	
	private readonly string ANIME_DARTSITEMROOT_DARTSITEMVIEW	= "DartsItemView";
	private readonly string ANIME_DARTSPANEL_DARTSROTATEENTER	= "DartsRotateEnter";
	private readonly string ANIME_DARTSPANEL_DARTSROTATELOOP  = "DartsRotateLoop";
	private readonly string ANIME_DARTSTOUCHSCREEN_DARTSTOUCHSCREEN = "DartsTouchScreen";
	private readonly string ANIME_DARTSCUTIN_DARTSCUTINENTER	= "DartsCutinEnter";
	private readonly string ANIME_DARTSPANELSTOP_DARTSPANELSTOP	= "DartsPanelStop";
	private readonly string ANIME_DARTSREVERSALCUTIN_DARTSREVERSALCUTIN	= "DartsReversalCutin";
	private readonly string ANIME_GETITEMICON_GETITEMICON		= "GetItemIcon";
	private readonly string ANIME_DARTSPANEL_DARTSGETSTART		= "DartsGetStart";
	private readonly string ANIME_GETSTOCK_GETSTOCK				= "GetStock";
	private readonly string ANIME_DARTSMAOH_DARTSMAOHENTER		= "DartsMaohEnter";
	private readonly string ANIME_DARTSMAOH_DARTSMAOHTAP		= "DartsMaohTap";
	private readonly string ANIME_DARTSMAOH_DARTSMAOHGET		= "DartsMaohGet";

	/// <summary>
	/// Tween targets for the prize icon in Panel_DispGetRewardItem1: it moves to the parent's
	/// origin and doubles in size.
	/// </summary>
	private Vector3 m_GetItemIconMoveTargetPos = new Vector3 (  0.0f,   0.0f, 0.0f);
	private Vector3 m_GetItemIconTargetScale   = new Vector3 (  2.0f,   2.0f, 1.0f);
	/// <summary>
	/// Seconds MainLoop waits after starting each animation before moving to the next state.
	/// </summary>
	private float	m_WaitForAnime_CameraMoveIn				= 1.2f;
	private float	m_WaitForAnime_HoldUIIn					= 0.4f;
	private float	m_WaitForAnime_DartsItemView				= 2.5f;
	private float	m_WaitForAnime_DartsRotateEnter			= 1.5f;
	private float	m_WaitForAnime_TouchScreen				= 0.1f;
	private float	m_WaitForAnime_DartsCutInRainbow			= 1.65f;
	private float	m_WaitForAnime_DartsCutInOrenge			= 1.2f;
	private float	m_WaitForAnime_LillStop					= 1.9f;
	private float	m_WaitForAnime_GetItemIcon				= 1.2f * 1.0f;
	private float	m_WaitForAnime_DartsUIGet				= 0.5f * 1.0f;
	private float	m_WaitForAnime_DartsUIGetMove			= 0.08f * 1.0f;
	private float	m_WaitForAnime_GetStock					= 1.5f;
	private float	m_WaitForAnime_MahoSelifIn				= 3.0f;
	
	private int		m_RoulettNum				= 12;
	/// <summary>
	/// Thresholds for a roll of 0 to 99, so they act as percents: rarity 1 gives Nothing below 2,
	/// Orenge from 2 to 19 and Rainbow from 20 (80 percent); rarity 2 gives Nothing below 40 and
	/// Orenge otherwise.
	/// </summary>
	private int		m_RainbowToOrengeThreshold	= 20;
	private int		m_RainbowToNothingThreshold	= 2;
	private int		m_GoldToNothingThreshold	= 40;

	// Use this for initialization

	void Start ()
	{
	}
	
	// Update is called once per frame

	void Update ()
	{
	}


	/*--------------------------------------------------------
	Initialize
	--------------------------------------------------------*/
	public void Init(GachaEffectPage page, GameObject dartsUI, GameObject darts3D, GameObject lockOn, GameObject arrow
	                        ,GameObject tapEffectO, GameObject tapEffectR, GameObject getIcon,Texture[] lillTexs
	                        ,GachaEffectPage.Param.ParamDartGacha param)
	{
		m_Page	= page;

		// AddUI and Add3DObj return the GameObject placed in the page, from which the script
		// components are fetched.
		m_DartsUIRoot	= m_Page.AddUI(dartsUI).GetComponent<DartsUIRoot>();
		m_Darts3D		= m_Page.Add3DObj(darts3D).GetComponent<DartsGacha3D>();
		
		m_DartsLockOn	= m_Page.Add3DObj(lockOn);
		m_DartsArrow	= m_Page.Add3DObj(arrow);
		m_GetIcon		= m_Page.Add3DObj(getIcon).GetComponent<DartsGetItemIcon>();
		m_TapEffectO	= m_Page.Add3DObj(tapEffectO);
		m_TapEffectR	= m_Page.Add3DObj(tapEffectR);

		m_ParamData		= param;
		// Only MaxStep 4 or 5 picks a stock control; its texture arrays are indexed by step.
		switch(m_ParamData.MaxStep)
		{
		case 4:
			m_DartsGetStockCtrl = m_DartsUIRoot.GetStockCtrl4Steps;
			break;
			
		case 5:
			m_DartsGetStockCtrl = m_DartsUIRoot.GetStockCtrl5Steps;
			break;
		}
		
		m_LillTextures		= lillTexs;

		// All created objects start hidden; StartSequence and later states show them.
		m_Darts3D.gameObject.SetActive ( false );
		m_DartsUIRoot.gameObject.SetActive ( false );
		m_DartsLockOn.gameObject.SetActive ( false );
		m_DartsArrow.gameObject.SetActive( false );
		m_GetIcon.gameObject.SetActive( false );
		m_TapEffectO.SetActive ( false );
		m_TapEffectR.SetActive ( false );

		// The loop does not break, so if several entries share HitEffectId the last one wins; a
		// match at index 3 gives m_hitNum 4.
		for(int ii=0; ii<m_ParamData.BoardEffects.Count; ii++)
		{
			if(m_ParamData.BoardEffects[ii].EffectId == m_ParamData.HitEffectId)
			{
				m_hitNum = ii+1;
				m_HitBoard	= m_ParamData.BoardEffects[ii];
			}
		}

		// Without a hit board, the step text is not shown and the cut-in stays at its default,
		// Nothing.
		if(m_HitBoard == null)
		{
			return;
		}

		// CurrentStep is 1-based, so step 1 shows sprite 0.
		m_DartsUIRoot.DartsGetTextSprites[m_ParamData.CurrentStep-1].gameObject.SetActive(true);

		// The int overload excludes the upper bound, giving 0 to 99.
		int		randNum = UnityEngine.Random.Range(0, 100);
		if(m_HitBoard.Rarity == 1)
		{
			// Example: rarity 1 with a roll of 10 fails the first test, passes the second, and
			// gets Orenge.
			if(randNum < m_RainbowToNothingThreshold)
			{
				m_CutInType = CutInType.Nothing;
			}
			else if( m_RainbowToNothingThreshold <= randNum && randNum < m_RainbowToOrengeThreshold )
			{
				m_CutInType = CutInType.Orenge;
			}
			else
			{
				m_CutInType = CutInType.Rainbow;
			}
		}
		else if(m_HitBoard.Rarity == 2)
		{
			if(randNum < m_GoldToNothingThreshold)
			{
				m_CutInType = CutInType.Nothing;
			}
			else
			{
				m_CutInType = CutInType.Orenge;
			}
		}
		else
		{
			// Any rarity other than 1 or 2 never gets a cut-in.
			m_CutInType = CutInType.Nothing;
		}
	}


	/*--------------------------------------------------------
	SetCamera
	--------------------------------------------------------*/
	public void SetBgCamera(DartsGachaBgCtrl ctrl)
	{
		m_DartsGachaBgCtrl = ctrl;
	}


	/*--------------------------------------------------------
	LoadDartsGachaThumbNail
	--------------------------------------------------------*/
	public IEnumerator LoadDartsGachaThumbNail()
	{
		var startLill = m_Darts3D.StartPanelLill.GetComponent<DartsGachaLill> ();
		var stopLill = m_Darts3D.StopPanelLill.GetComponent<DartsGachaLill> ();

		// Expects at least 12 board effects, one per slot. Each yield return StartCoroutine waits
		// for that load to end, so images load one after another: a small icon on the start ring,
		// the same on the stop ring, and a large one into the UI item list.
		for(int ii=0; ii<12; ii++)
		{
			var effect = m_ParamData.BoardEffects[ii].DartEffect();
			Debug.Log(effect.Id);
			yield return StartCoroutine(
				WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
					effect,
					ICON_PING_TYPE.Small,
					startLill.m_LillIcons[ii].renderer.material,
					-1,
					-1
				)
			);
			yield return StartCoroutine(
				WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
					effect,
					ICON_PING_TYPE.Small,
					stopLill.m_LillIcons[ii].renderer.material,
					-1,
					-1
				)
			);
			yield return StartCoroutine(
				WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
					effect,
					ICON_PING_TYPE.Large,
					m_DartsUIRoot.DartsItemTexArray[ii],
					-1,
					-1
				)
			);
			
			Material mat0 = startLill.m_LillPanels[ii].renderer.material;
			// Rarity is 1-based: rarity 1 takes m_LillTextures[0]; the start and stop rings get
			// the same panel texture.
			Texture tex = m_LillTextures[m_ParamData.BoardEffects[ii].Rarity-1];
			
			
			stopLill.m_LillPanels[ii].renderer.material.mainTexture = tex;
			mat0.mainTexture = tex;
			// Start-ring icons stay hidden until Disp_RewardItem shows them after the item view
			// animation.
			startLill.m_LillIcons[ii].SetActive(false);
		}
	
		// The hit prize goes to three places: the 3D prize icon, the get panel texture, and the
		// stock slot of the current step.
		yield return StartCoroutine(
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
				m_ParamData.HitEffect(),
				ICON_PING_TYPE.Large,
				m_GetIcon.ItemIconGameObject.renderer.material,
				-1,
				-1
			)
		);
		yield return StartCoroutine(
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
				m_ParamData.HitEffect(),
				ICON_PING_TYPE.Large,
				m_DartsUIRoot.UIPanelGetCtrl.m_Texture,
				-1,
				-1
			)
		);
		yield return StartCoroutine(
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
				m_ParamData.HitEffect(),
				ICON_PING_TYPE.Large,
				m_DartsGetStockCtrl.StockGetItemTextures[m_ParamData.CurrentStep-1],
				-1,
				-1
			)
		);

		// Fills held items from earlier steps: at step 3 this loads slots 0 and 1. With no stock
		// ids every pass is skipped.
		for(int jj=0; jj<(m_ParamData.CurrentStep-1); jj++)
		{
			if(m_ParamData.StockEffectIds.Count == 0)
			{
				continue;
			}

			// Stock id jj is looked up on the board and its image goes to held slot jj, which is
			// then shown.
			var effect = m_ParamData.GetBoardEffect(m_ParamData.StockEffectIds[jj]);
			yield return StartCoroutine(
				WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(
					effect.DartEffect(),
					ICON_PING_TYPE.Large,
					m_DartsGetStockCtrl.StockHoldItemTextures[jj],
					-1,
					-1
				)
			);
			m_DartsGetStockCtrl.StockHoldItemTextures[jj].gameObject.SetActive(true);
		}
		
		// Lets Room_Init move on.
		m_IsThumbNailLoadComplete = true;

		yield return null;
	}


	/*--------------------------------------------------------
	ExecMainSequence
	--------------------------------------------------------*/
	public void StartSequence()
	{
		// Set before the coroutine starts so its first pass waits in Room_Init for the thumbnails.
		m_MainState=StateType.Room_Init;

		m_Darts3D.gameObject.SetActive ( true );
		m_DartsUIRoot.gameObject.SetActive ( true );

		// Needs SetBgCamera to have been called first.
		m_DartsGachaBgCtrl.m_CameraControl.SetActive(true);
		StartCoroutine(MainLoop());
	}

	private IEnumerator MainLoop()
	{
		m_MainIsLoop = true;

		// Fetched once; used to reveal start icons and to stop all but the hit panel.
		var startLill = m_Darts3D.StartPanelLill.GetComponent<DartsGachaLill>();
		var stopLill = m_Darts3D.StopPanelLill.GetComponent<DartsGachaLill>();
		// Each pass runs one case and then yields a frame at the end; cases that wait yield more
		// inside.
		while(m_MainIsLoop)
		{
			switch (m_MainState) {

			// Idle while the prize tween runs; its OnComplete moves on.
			case StateType.Wait:
				break;

			case StateType.Room_Init:
				if(m_IsThumbNailLoadComplete)
				{
					m_MainState = StateType.Room_MoveIn;
				}
				break;

			case StateType.Room_MoveIn:
				// Shows the stock display and starts the camera fly-in animation.
				m_DartsGetStockCtrl.gameObject.SetActive(true);
				m_DartsGachaBgCtrl.CameraAnimator.enabled=true;
				m_DartsGachaBgCtrl.CameraAnimator.Play(m_DartsGachaBgCtrl.ANIME_DARTSMOVE);
				yield return new WaitForSeconds(m_WaitForAnime_CameraMoveIn);
				m_MainState=StateType.Disp_RewardItem;
				break;

			case StateType.Disp_RewardItem:
				// Enabling the Animator here makes the stock display's animation start only now.
				m_DartsGetStockCtrl.gameObject.GetComponent<Animator>().enabled = true;
				yield return new WaitForSeconds(m_WaitForAnime_HoldUIIn);
				
				m_DartsUIRoot.DartsMaoh.SetActive(true);
				m_DartsUIRoot.DartsMaoh.GetComponent<Animator>().enabled = true;
				m_DartsUIRoot.DartsMaoh.GetComponent<Animator>().Play(ANIME_DARTSMAOH_DARTSMAOHENTER);

				m_DartsUIRoot.DartsItemRoot.SetActive ( true );
				m_DartsUIRoot.DartsItemRoot.GetComponent<Animator> ().Play ( ANIME_DARTSITEMROOT_DARTSITEMVIEW );
				yield return new WaitForSeconds(m_WaitForAnime_DartsItemView);
				// Shows the start-ring icons hidden during loading.
				for (int ii = 0; ii < 12; ii++) {
					startLill.m_LillIcons[ii].SetActive(true);
				}
				
				m_MainState=StateType.Darts_RollStart;
				break;
			
			case StateType.Darts_RollStart:
				// Invoke calls StartLoopBGM by name one second later, while the 1.5 second panel
				// enter animation plays.
				Invoke("StartLoopBGM", 1f);
				m_Darts3D.DartsPanel.GetComponent<Animator> ().enabled = true;
				m_Darts3D.DartsPanel.GetComponent<Animator> ().Play ( ANIME_DARTSPANEL_DARTSROTATEENTER );
				yield return new WaitForSeconds(m_WaitForAnime_DartsRotateEnter);

				m_MainState=StateType.Darts_StartWaitForTouch;
				break;

			case StateType.Darts_StartWaitForTouch:

				m_DartsUIRoot.DartsTouchScreen.SetActive( true );
				yield return new WaitForSeconds(m_WaitForAnime_TouchScreen);
				m_MainState=StateType.Darts_WaitTouch;
				break;

			case StateType.Darts_WaitTouch:
			
				// Reads only the first touch. A touch past its Began phase waits one frame;
				// continue goes back to the loop head without the frame yield at the end.
				if(Input.touches.Length > 0)
				{
					if(Input.touches[0].phase != TouchPhase.Began)
					{
						yield return null;
						continue;
					}

					m_TouchScreenPosition = Input.touches[0].position;

					// A ray that hits nothing leaves the state unchanged, so waiting goes on until
					// a tap hits a collider.
					Ray ray = m_DartsGachaBgCtrl.m_RayCamera.ScreenPointToRay(m_TouchScreenPosition);
					RaycastHit	hit = new RaycastHit();
					if(Physics.Raycast(ray, out hit, Mathf.Infinity))
					{
						GameObject hitObj = hit.collider.gameObject;

						if(hitObj == null)
						{
							yield return null;
							continue;
						}
						Debug.Log(hit.point);
						
						// The hit point is stored for later states and assigned to the lock-on's
						// local position.
						m_DartsLockOn.transform.localPosition = m_TouchWorldPosition = hit.point;
						m_DartsLockOn.SetActive(true);

						m_DartsUIRoot.DartsMaoh.GetComponent<Animator> ().Play ( ANIME_DARTSMAOH_DARTSMAOHTAP );

						m_DartsUIRoot.DartsTouchScreen.SetActive( false );

						
						m_MainState=StateType.Darts_DispCutIn;
					}
				}
				break;
			
			case StateType.Darts_DispCutIn:
			
				// Background 0 is the rainbow cut-in and 1 the orange one; Nothing falls through
				// with no wait.
				switch (m_CutInType)
				{
				case CutInType.Rainbow:
					m_DartsUIRoot.DartsCutinBgs[0].SetActive(true);
					m_DartsUIRoot.DartsCutin.SetActive ( true );
					yield return new WaitForSeconds(m_WaitForAnime_DartsCutInRainbow);
					break;

				case CutInType.Orenge:
					m_DartsUIRoot.DartsCutinBgs[1].SetActive(true);
					m_DartsUIRoot.DartsCutin.SetActive ( true );
					yield return new WaitForSeconds(m_WaitForAnime_DartsCutInOrenge);
					break;
				}
					
				m_MainState=StateType.Darts_Stop;
				break;
			
			case StateType.Darts_Stop:
				// Every slot panel but the hit one gets its Animator enabled; m_hitNum 4 leaves
				// index 3 still.
				for(int ii=0; ii<stopLill.m_LillPanels.Length; ii++)
				{
					if(ii == (m_hitNum-1))
					{
						continue;
					}
					stopLill.m_LillPanels[ii].GetComponent<Animator>().enabled = true;
				}
	
				// The arrow becomes a child of the stop ring, so the tap point is converted into
				// the ring's local space.
				m_DartsArrow.transform.parent 			= m_Darts3D.StopPanelLill.transform;
				m_DartsArrow.transform.localScale		= Vector3.one;
				
				Vector3 ArrowParentPos				= m_Darts3D.StopPanelLill.transform.InverseTransformPoint(m_TouchWorldPosition);
				m_DartsArrow.transform.localPosition	= ArrowParentPos ;
			
				// Converting to Vector2 drops z, so the angle is taken in the ring's x-y plane.
				Vector2 currentPos = ArrowParentPos;
				Vector2 centerPos = m_Darts3D.StopPanelCenter.transform.localPosition;
				float dx = currentPos.x - centerPos.x;
				float dy = currentPos.y - centerPos.y;
			
				// Atan2(dx, dy) measures from the +y axis toward +x: a tap straight above the
				// centre gives 0, one to the right gives 90.
				float deg = Mathf.Atan2(dx, dy) * Mathf.Rad2Deg;
				// Each of the 12 slots spans 30 degrees. Example: m_hitNum 3 and a tap to the
				// right give -60 - 90 = -150, set as z on the rotate control with the ring's x and
				// y kept.
				float hitDeg = (-1.0f * 30.0f * (float)(m_hitNum-1))  - deg;

				Vector3 lillRotate = m_Darts3D.StopPanelLill.transform.localEulerAngles;
				m_Darts3D.StopPanelRotate.transform.localEulerAngles = new Vector3(lillRotate.x, lillRotate.y, hitDeg);

				// Rainbow has its own hit animation and tap effect; Orenge and Nothing share the
				// other.
				if(m_CutInType == CutInType.Rainbow)
				{
					m_DartsGachaBgCtrl.gameObject.gameObject.GetComponent<Animator> ().Play ( ANIME_GACHABG_DARTSHITR );
					
					m_TapEffectR.transform.localScale = Vector3.one;
					m_TapEffectR.transform.localPosition = m_TouchWorldPosition;
					m_TapEffectR.SetActive ( true );
				}
				else
				{
					m_DartsGachaBgCtrl.gameObject.gameObject.GetComponent<Animator> ().Play ( ANIME_GACHABG_DARTSHIT );
					
					m_TapEffectO.transform.localScale = Vector3.one;
					m_TapEffectO.transform.localPosition = m_TouchWorldPosition;
					m_TapEffectO.SetActive ( true );
				}
				
				// ダーツを見えなくして、丸いルーレットにします
				m_Darts3D.DartsPanel.SetActive(false);
				m_DartsLockOn.SetActive ( false );
				
				m_Darts3D.DartsPanelStop.SetActive(true);
				
				m_DartsArrow.SetActive( true );
				
				// The looping BGM started in Darts_RollStart is stopped here.
				WhSingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM.None);

				
				yield return new WaitForSeconds(m_WaitForAnime_LillStop);
				m_MainState=StateType.Panel_ReversalJudge;
				break;
			
			// Passes straight on to the prize display.
			case StateType.Panel_ReversalJudge:
				m_MainState=StateType.Panel_DispGetRewardItem1;
				break;
			
			case StateType.Panel_DispReversal:
				break;
			
			case StateType.Panel_DispGetRewardItem1:
				// The prize icon appears at the tap point, in the stop panel's local space.
				m_GetIcon.gameObject.transform.parent 			= m_Darts3D.DartsPanelStop.transform;
				m_GetIcon.gameObject.transform.localScale		= Vector3 .one;
				m_GetIcon.gameObject.transform.localPosition	= m_Darts3D.DartsPanelStop.transform.InverseTransformPoint(m_TouchWorldPosition);
				
				m_GetIcon.gameObject.SetActive( true );
				yield return new WaitForSeconds(m_WaitForAnime_GetItemIcon);
				
				// アイテムを受け取るアイテムは奥に移動させる
				Vector3			target = m_GetItemIconMoveTargetPos;
				// Moves the icon to the origin and scales it to 2 over 0.08 seconds.
				Holoville.HOTween.TweenParms	param  = new Holoville.HOTween.TweenParms();
				param.Prop("localPosition", target);
				param.Prop("localScale", m_GetItemIconTargetScale);
				param.Ease(Holoville.HOTween.EaseType.EaseOutSine);
				param.OnComplete(() => {
					m_MainState=StateType.Panel_DispGetRewardItem2;
				});
				Holoville.HOTween.HOTween.To ( m_GetIcon.gameObject.transform, m_WaitForAnime_DartsUIGetMove, param );
				// Set after starting the tween; when the tween completes on a later frame its
				// callback moves from Wait to Panel_DispGetRewardItem2.
				m_MainState=StateType.Wait;
				break;
			
			case StateType.Panel_DispGetRewardItem2:
	
				m_GetIcon.gameObject.SetActive( false );
			
				// Rarity indexes particles from 0, so rarity 1 uses entry 0.
				m_DartsUIRoot.DartsGetParticles[m_HitBoard.Rarity-1].SetActive( true );
				m_DartsUIRoot.DartsUIGet.SetActive( true );
			
				yield return new WaitForSeconds(m_WaitForAnime_DartsUIGet);
				// Shows the prize in the current step's stock slot, loaded in
				// LoadDartsGachaThumbNail.
				m_DartsGetStockCtrl.StockGetItemTextures[m_ParamData.CurrentStep-1].gameObject.SetActive(true);
				
				yield return new WaitForSeconds(m_WaitForAnime_DartsUIGet);
				
				// Step texts exist only for steps 1 to 3; other steps show none.
				if(m_ParamData.CurrentStep==1)
				{
					m_DartsUIRoot.DartsMaho1StepTexts[m_HitBoard.Rarity-1].SetActive( true );
				}
				if(m_ParamData.CurrentStep==2)
				{
					m_DartsUIRoot.DartsMaho2StepTexts[m_HitBoard.Rarity-1].SetActive( true );
				}
				if(m_ParamData.CurrentStep==3)
				{
					m_DartsUIRoot.DartsMaho3StepTexts[m_HitBoard.Rarity-1].SetActive( true );
				}
				// Body 2 is hidden first and the rarity's body shown, so rarity 3 turns body 2
				// back on.
				m_DartsUIRoot.DartsMahoBodys[2].SetActive( false );
				m_DartsUIRoot.DartsMahoBodys[m_HitBoard.Rarity-1].SetActive( true );
				m_DartsUIRoot.DartsMaoh.GetComponent<Animator> ().Play ( ANIME_DARTSMAOH_DARTSMAOHGET );
			
				yield return new WaitForSeconds(m_WaitForAnime_MahoSelifIn);
				m_MainState=StateType.Darts_End;
				break;
			
			case StateType.Darts_End:
				// Ends the while loop after this pass's final yield.
				m_MainIsLoop=false;
				break;
			}

			yield return null;
		}

		// After the loop, the next touch down calls Exit.
		Gesture.onTouchDownE += Exit;
	}

	private void StartLoopBGM()
	{
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ( AudioManager.BGM.GachaDartsLoop );
	}
	
	public void Exit(Vector2 pos)
	{
		// Unsubscribes first so one touch ends the effect only once.
		Gesture.onTouchDownE -= Exit;

		m_Page.GachaEffectEnd();
	}
}
