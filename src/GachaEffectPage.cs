/*
 * Plays the animated reveal of drawn gacha units, then hands off to a follow-up for the gacha
 * type. Init reads a Param, picks the background, sword, circle, orb and cutin ranks, builds the
 * type's scene objects, subscribes to the static Gesture events and starts phase0. phase0 runs a
 * single-draw or a multi-draw coroutine chain: swipe to draw the sword, an optional devil cutin,
 * lights, orb, character, rarity and balloon, then a tap. The gesture handlers only set flags that
 * these coroutines poll, and cardIndex selects the unit being shown. end() then resumes the
 * tutorial, returns to the gacha page, or resets the scene and starts a follow-up such as the
 * panel roulette.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using System;
using JsonFx.Json;
using Holoville.HOTween;

public class GachaEffectPage : BasePage
{
	public const int MILLION_GACHA_ASSETBUNDLE_VERSION = 3;//                               ミリオンガチャのアセットバンドルのバージョン
	//-------------------ミリオンガチャ追加分----------------------
	public const string MILLION_GACHA_ASSETBUNDLE_NAME = "gacha_million"; //            アセットバンドル名
	/// <summary>
	/// Loaded from the asset bundle in the Lottery branch of Init. The prefab is kept in m_bgPrefab
	/// so that phaseCutinDevil can instantiate a second copy after destroying the first.
	/// </summary>
	public const string MILLION_GACHA_PFBNAME_BG = "GachaBGMillion0";					// BG番号

	//-------------------
	#region シーケンス
	// シーケンス：
	// [スワイプで剣抜く] -> [魔法陣] -> [キャラ登場] -> [UI出現]
	#endregion

	#region BasePage カスタム関数
	protected override AudioManager.BGM bgm
	{
		// The page opens on the GachaStart BGM. startWaitSwipe switches BGM to None once the sword
		// is drawn, and phaseAppearChara switches it to GachaResult.
		get
		{
			return AudioManager.BGM.GachaStart;
		}
	}

	protected override BG_KIND GetBgKind()
	{
		// No shared page background is requested, because Init always leaves m_Bg set: either a
		// branch builds one or the fallback after the switch does.
		return BG_KIND.None;
	}
	#endregion

	#region 初期化
	/// <summary>
	/// Runs once per page. It waits for the base Init, fills the rank fields and fairyCutins,
	/// builds the objects for the gacha type, then starts phase0 without waiting for it. The units
	/// list must hold at least one entry, because the random branch reads units[0] even when the
	/// loop over units never runs.
	/// </summary>
	public override IEnumerator Init( Hashtable param )
	{
		yield return StartCoroutine( base.Init( param ) );

		// The entry under "Param" must be a GachaEffectPage.Param. The direct cast throws for any
		// other type.
		var gachaParam = (Param)param["Param"];
		units = gachaParam.units;
		m_GachaType = gachaParam.EffectFunc;
		// Fixed mode copies the ranks and cutin flags set by InitTutorial or InitEffectFix. The
		// copied fairyCutins list replaces the page's own list, so it needs one entry per unit:
		// phaseAppearColorOrb, preInstatiateOrbs and the multi-draw loop index it by unit
		// position.
		if( gachaParam.isEffectFix )
		{
			bgRank = gachaParam.bgRank;
			swordRank = gachaParam.swordRank;
			circleRank = gachaParam.circleRank;
			orbAppearRank = gachaParam.orbAppearRank;
			devilCutin = gachaParam.devilCutin;
			fairyCutins = gachaParam.fairyCutins;
		}
		else
		{
			// 最高レアリティのユニットで演出を選ぶ
			int highestIndex = 0;
			// Gives every unit a false fairy flag and finds the first unit with the highest
			// rarity. The strict ">" keeps the earliest index on ties. Example: rarities [2,4,3,4]
			// give highestIndex 1.
			for( int i = 0; i < units.Count; i++ )
			{
				fairyCutins.Add( false );
				if( units[i].Rarity > units[highestIndex].Rarity ) highestIndex = i;
			}
			// Can set at most one fairyCutins entry, at highestIndex, to true. An N unit as the
			// highest leaves every rank at its enum default.
			randomEffectChoise( highestIndex );
		}

		// ガチャ種別ごとの演出を準備
		var ab = gachaParam.m_AssetBundle;
		// Only Wonder, Scratch, Dart, Stamp and Lottery prepare extra objects here. Any other
		// type, Panel included, goes straight to the shared background, sword and circle setup
		// below.
		switch( m_GachaType )
		{
			case Gacha.FUNC.Wonder:
				// Wonder loads from Resources instead of the asset bundle. Its manager is added at
				// runtime and receives Add3DObj, AddUI and GachaEffectEnd, so it can spawn objects
				// under this page's roots and leave the page when it finishes.
				m_Bg = (GameObject)Instantiate( ResourceUtil.LoadPrefab( "WonderGacha/GachaBGWonder0" ) );
				m_Garagara = Add3DObj( ResourceUtil.LoadPrefab( "WonderGacha/GachaGaragara" ) );
				m_WonderGachaRoom = Add3DObj( ResourceUtil.LoadPrefab( "WonderGacha/GachaWonderRoom" ) );
				m_WonderGachaManager = gameObject.AddComponent<WonderGachaManager>();
				m_WonderGachaManager.Init( m_Garagara, m_WonderGachaRoom, Add3DObj, AddUI, GachaEffectEnd );
				m_WonderGachaManager.BGCameraSet( m_Bg.GetComponent<WonderGachaBGController>() );
				m_WonderGachaManager.DataSet( gachaParam.WonderGachaLotoList, gachaParam.WonderGachaBoxItemList );
				break;
			case Gacha.FUNC.Scratch:
				// Scratch is the one branch that yields inside Init. The manager must finish
				// CreateResourceFromAssetBundle before SetGameObject and SetData are given the
				// start animator, Cam3 and the draw data.
				m_ScratchGachaRoot = Add3DObj( (GameObject)ab.Load( ScratchGachaManager.m_PfbNameRoot ) );
				m_ScratchGachaManager = m_ScratchGachaRoot.GetComponent<ScratchGachaManager>();
				m_ScratchGachaManager.Init( AddUI, Add3DObj, GachaEffectEnd );
				yield return StartCoroutine( m_ScratchGachaManager.CreateResourceFromAssetBundle( ab ) );
				m_ScratchGachaManager.SetGameObject( GachaStartAnimator, Cam3 );
				m_ScratchGachaManager.SetData( gachaParam.ScratchGachaData );
				break;
			case Gacha.FUNC.Dart:
				// MaxStep and CurrentStep are compared in phase0, phaseDrawSword_sequence and
				// end(). When they are equal the draw is treated as the last dart step.
				m_DartsMaxStep = gachaParam.DartGachaData.MaxStep;
				m_DartsStepCount = gachaParam.DartGachaData.CurrentStep;
				// Kept as a prefab, not an instance. phaseCutinDevil instantiates it to replace
				// the first dart background.
				m_GachaBGDarts1 = (GameObject)ab.Load( "GachaBGDarts1" );
				m_Bg = (GameObject)Instantiate( ab.Load( "GachaBGDarts0" ) );
				m_DartsMain = gameObject.AddComponent<DartsGachaMain>();
				m_DartsMain.SetBgCamera( m_Bg.GetComponent<DartsGachaBgCtrl>() );
				// The order is rainbow, gold, silver. The same array is handed to
				// DartsGachaMain.Init below.
				m_LillPanelTextures = new Texture[] { (Texture)ab.Load( "LillPanelTexRainbow", typeof( Texture ) ), (Texture)ab.Load( "LillPanelTexGold", typeof( Texture ) ), (Texture)ab.Load( "LillPanelTexSilver", typeof( Texture ) ) };
				m_DartsMain.Init( this, (GameObject)ab.Load( "DartsUIRoot" ), (GameObject)ab.Load( "Darts3DRoot" ), (GameObject)ab.Load( "DartsLockon" ), (GameObject)ab.Load( "DartsArrow" ),
					(GameObject)ab.Load( "DartsTapEffectO" ), (GameObject)ab.Load( "DartsTapEffectR" ), (GameObject)ab.Load( "DartsGetIcon" ), m_LillPanelTextures, gachaParam.DartGachaData );
				m_DartsStepUICtrl = AddUI( (GameObject)ab.Load( "Darts4thStep" ) ).GetComponent<DartsGetStockCtrl>();
				// The step UI stays hidden until phase0, which shows it only on the last dart
				// step.
				m_DartsStepUICtrl.gameObject.SetActive( false );
				break;
			case Gacha.FUNC.Stamp:
				m_StampBoard = Add3DObj( (GameObject)ab.Load( "StampBoard" ) );
				// The stamp board stays hidden until phase0 activates it together with its
				// Animator.
				m_StampBoard.SetActive( false );
				m_StampMain = gameObject.AddComponent<StampGachaMain>();
				m_StampMain.Init( this, (GameObject)ab.Load( "Stamp3DRoot" ), (GameObject)ab.Load( "StampUIRoot" ), (Texture)ab.Load( "StampBalloonLimina", typeof( Texture ) ), gachaParam.StampGachaData );
				break;
			case Gacha.FUNC.Lottery:
				// The Lottery branch keeps the prefab so that phaseCutinDevil can build a fresh
				// background from it after destroying this one.
				m_bgPrefab = (GameObject)ab.Load( MILLION_GACHA_PFBNAME_BG );
				m_Bg = (GameObject)Instantiate( m_bgPrefab );
				m_SlimeGachaRoot = Add3DObj( (GameObject)ab.Load( "SlimeGachaRoot" ) );
				m_SlimeGachaRoot.SetActive( false );
				m_SlimeGachaComponent = m_SlimeGachaRoot.GetComponent<SlimeGachaComponent>();
				// The callbacks are assigned before Init. The slime root stays inactive until
				// startSlimeGachaSequence runs after the reset in end().
				m_SlimeGachaComponent.m_AddUICall = AddUI;
				m_SlimeGachaComponent.m_Add3DObjCall = Add3DObj;
				m_SlimeGachaComponent.m_EndCall = GachaEffectEnd;
				// The lottery hits come through WonderGachaLotoList, because InitGachaLottery
				// stores them in the same field as the wonder hits.
				m_SlimeGachaComponent.Init( gachaParam.WonderGachaLotoList );
				break;
		}
		// This fallback covers types that set no background, such as Scratch, Stamp and Panel. The
		// prefab name is "Gacha/GachaBG" plus the BG_RANK value, so Night (1) loads
		// "Gacha/GachaBG1".
		if( m_Bg == null ) m_Bg = WhCommon.AddChild( LC_RotateControl, ResourceUtil.LoadPrefab( "Gacha/GachaBG" + (int)bgRank ) );
		// The sword and circle prefabs follow the same naming by enum value. For example,
		// SWORD_RANK.UR loads "Gacha/GachaSword3" and CIRCLE_RANK.UR loads "Gacha/GachaCircle2".
		sword = WhCommon.AddChild( LC_RotateControl, ResourceUtil.LoadPrefab( "Gacha/GachaSword" + (int)swordRank ) );
		swordAnimator = sword.GetComponent<Animator>();
		circle = WhCommon.AddChild( LC_RotateControl, ResourceUtil.LoadPrefab( "Gacha/GachaCircle" + (int)circleRank ) );
		// Only multi-draw pre-builds its orbs, one per unit. A single draw creates its orb later,
		// in phaseAppearColorOrb or phaseFairyCutin.
		if( units.Count > 1 )
		{
			preInstatiateOrbs();
		}

		// The handlers must be attached before phase0 begins waiting for a swipe.
		// cleartGestureEvent removes them again in end() and OnDestroy.
		initGestureEvent();
		StartCoroutine( phase0() );
	}
	#endregion

#region インスペクタ項目
	//====================================
	// インスペクタ項目
	//====================================
	#region ★★★ここにinspectorの中身乗っけます★★★


	[HeaderAttribute("==================== 表示系 ====================")]
	//-------------------------------------
	[HeaderAttribute( "単発ガチャのオーブの高さY" )]
	public float OrbPosY = 0.26f;

	/// <summary>
	/// Shown by phaseDrawSword_sequence once a multi-draw starts rotating. It is hidden again by
	/// normalGachaReset on both its skip path and its normal path.
	/// </summary>
	[SerializeField]
	GameObject AllSkipButton;
	[SerializeField]
	GameObject m_GachaLCRotateCtl;
	[HeaderAttribute( "ドラゴン画像の表示scale" )]
	public float DRAGON_SCALE = 1.4f;

	//-------------------------------------
	[HeaderAttribute("遷移から演出開始までの時間")]
	[HeaderAttribute("==================== 1.スワイプまで ====================")]
	//-------------------------------------
	public float StartWaitTime = 2.0f;
	/// <summary>
	/// phase0 waits StartWaitTime before enabling the animators, then waits this delay before the
	/// swipe wait starts. With the defaults, swiping is possible about 2.7 s after phase0 starts.
	/// </summary>
	public float DeleyCanSwaipeFromStartGachaStart = 0.7f;

	[HeaderAttribute( "========== 3.オーブ発光演出 ==========" )]
	//-------------------------------------
	[HeaderAttribute("前回のFlashからオーブエフェクトのLongFlash出現までの時間")]
	public float AppearLongFlashFromEffect = 1.44f;

	[HeaderAttribute("LongFlash出現からオブジェクト消すまでの時間")]
	public float DeleteTimeFromLongFlash = 0.3f;

	[HeaderAttribute("前回のLongFlashから魔法陣消すまでの時間")]
	public float DeleteCircleFromLongFlash = 0.1f;


	[HeaderAttribute("前回のLongFlashからキャラ出現までの時間")]
	//-------------------------------------
	[HeaderAttribute( "========== 4.キャラ出現 ==========" )]
	public float AppearCharaTime = 0.33f;

	[HeaderAttribute("前回のLongFlashからキャラエフェクト出現までの時間")]
	public float AppearCharaEffectTime = 0.33f;

	[HeaderAttribute("前回のLongFlashからレアリティ出現までの時間")]
	public float AppearRarityTime = 1.5f;

	[HeaderAttribute("セリフ出現からタップ待ちまでの時間")]
	public float WaitTapTimeFromBalloon = 0.5f;

	//-------------------------------------
	[HeaderAttribute( "======================= 連ガチャ ==========================" )]
	[HeaderAttribute("前回のFlashから最初のオーブなど削除するまでの時間")]
	[HeaderAttribute( "========== 4.キャラ出現 ==========" )]
	public float DeleteOrbLongFlashTimeFirst = 6.44f;


	[HeaderAttribute("前回のFlashからオーブ拡散までの時間")]
	public float OrbExpandTime = 0.16f;

	[HeaderAttribute("前回のFlashからオーブエフェクト出現までの時間")]
	public float AppearOrbEffectTimeRenFirst = 2.06f;

	[HeaderAttribute("タップからオーブエフェクト出現までの時間")]
	public float AppearOrbEffectTimeRen = 0.30f;


	//-------------------------------------
	[HeaderAttribute("======================= 魔王カットイン ==========================")]
	[HeaderAttribute("スワイプ認識から魔王カットイン出現までの時間")]
	public float AppearDevilCutinTimeFromSwipe = 0.5f;

	[HeaderAttribute("魔王カットイン出現からカットイン削除しエフェクトまでの時間")]
	public float AppearEffectTimeFromDevinCutin = 2.16f;

	[HeaderAttribute("魔王カットイン出現から画面フラッシュ出現までの時間")]
	public float AppearLongFlashTimeFromDevinCutin = 5.16f;

	[HeaderAttribute("魔王カットイン出現から差し替えBG出現とオブジェクト削除までの時間")]
	public float AppearNewBGAndDeleteObjFromDevinCutin = 5.66f;

	//-------------------------------------
	[HeaderAttribute( "======================= 妖精カットイン（単発） ==========================" )]
	[HeaderAttribute("前回フラッシュから妖精カットイン出現までの時間")]
	public float FairyCutin_AppearCutinFromFlash = 1.00f;

	[HeaderAttribute("前回フラッシュから妖精カットイン削除までの時間")]
	public float FairyCutin_DeleteCutinFromFlash = 3.00f;

	[HeaderAttribute("妖精カットイン出現からエフェクト出現までの時間")]
	public float FairyCutin_AppearEffectFromCutin = 1.50f;

	[HeaderAttribute("エフェクト出現から削除までの時間")]
	public float FairyCutin_DeleteEffect = 3.00f;

	[HeaderAttribute("エフェクト出現から差し替えオーブ出現までの時間")]
	public float FairyCutin_AppearNewOrbFromEffect = 0.70f;

	[HeaderAttribute("画面フラッシュから差し替えオーブ削除までの時間")]
	public float FairyCutin_DeleteNewOrbFromLongFlash = 0.30f;



	//---------------------------------
	[HeaderAttribute( "======================= 妖精カットイン（連ガチャ） ==========================" )]
	[HeaderAttribute("オーブ散開から妖精カットイン出現までの時間")]
	public float FairyCutin_Sequence_AppearCutinFromExpand = 1.50f;

	[HeaderAttribute("オーブ散開からからカットイン削除までの時間")]

	public float FairyCutin_Sequence_DeleteCutinFromExpand = 3.50f;

	[HeaderAttribute("タップから妖精カットイン出現までの時間")]
	public float FairyCutin_Sequence_AppearCutinFromTap = 0.50f;

	[HeaderAttribute("タップからからカットイン削除までの時間")]
	public float FairyCutin_Sequence_DeleteCutinFromTap = 2.50f;

	[HeaderAttribute("エフェクト削除までの時間")]
	public float FairyCutin_Sequence_DeleteEffect = 3.00f;

	[HeaderAttribute("エフェクトからオーブ差し替えまでの時間")]
	public float FairyCutin_Sequence_ReplaceNewOrbFromEffect = 0.70f;

	[HeaderAttribute("オーブ差し替えから画面フラッシュまでの時間")]
	public float FairyCutin_Sequence_AppearLongFlashFromReplaceNewOrb = 1.44f;

	#endregion
	/// <summary>
	/// One orb per unit, in the same order as units. Each is created under OrbShelter and later
	/// reparented into the orb ring by movePreInstantiateOrb_sequence.
	/// </summary>
	private List<GameObject> preInstantiatedOrbs = new List<GameObject>();
	private List<IUnit> units = new List<IUnit>();
	/// <summary>
	/// One flag per unit, indexed by unit position. A true flag makes the reveal show a lower-tier
	/// orb first and swap in the real tier after the fairy cutin.
	/// </summary>
	private List<bool> fairyCutins = new List<bool>();
	private List<GameObject> orbShilhouettes = new List<GameObject>();
	/// <summary>
	/// Multi-draw orbs in unit order, filled by movePreInstantiateOrb_sequence. CurrentOrb and
	/// phaseAppearChara address them through cardIndex.
	/// </summary>
	private List<GameObject> colorOrbs = new List<GameObject>();

	/// <summary>
	/// Cursor-step intervals for the panel roulette. m_Duration is tweened from the max value
	/// toward the min value. startRouletDeterminesTarget raises the min value, so a later run on
	/// the same page starts from the adjusted figure.
	/// </summary>
	private float m_RouletMaxDulationTime = 0.8f;
	private float m_RouletMinDulationTime = 0.005f;
	/// <summary>
	/// m_Amount is the number of seconds the roulette stays at top speed. m_AcceDecDuration is the
	/// length of the speed-up tween. m_decelateInterval is the step count used to derive the
	/// slowdown increment.
	/// </summary>
	private float m_Amount = 2.0f;
	private float m_AcceDecDuration = 3.5f;
	private int m_decelateInterval = 8;
	/// <summary>
	/// Filled by initPanelGachaSequence with the indices 0–8 that are missing from m_opendIDs. With
	/// the default m_opendIDs and hit number 4, it becomes [4].
	/// </summary>
	private List<int> m_notOpendList = new List<int>();
	private List<int> m_Rarity = new List<int>();
	/// <summary>
	/// Index of the winning panel among the nine. The roulette stops only when the cursor lands on
	/// the unopened panel with this index.
	/// </summary>
	private int m_HitNumber = 4;
	/// <summary>
	/// initPanelGachaSequence uses this to choose the item table: 0 selects m_PanelGachaItemIDs1,
	/// any other value selects m_PanelGachaItemIDs2.
	/// </summary>
	private int m_PanelGachaRounded = 1;
	/// <summary>
	/// A value of 2 or less plays the normal "get" sound when the hit animation appears. Anything
	/// higher plays the rare one.
	/// </summary>
	private int m_HitExpectedValue = 3;
	/// <summary>
	/// Panels shown face-down at the start. A count of 8 means only one panel remains, and the
	/// roulette states then take their all-open shortcuts.
	/// </summary>
	private List<int> m_opendIDs = new List<int> { 0, 1, 2, 3, 5, 6, 7, 8 };
	private List<IEnumerator> m_EnumratorList = new List<IEnumerator>();
	private Texture[] m_LillPanelTextures = new Texture[3];

	/// <summary>
	/// Records the enumerator in m_EnumratorList and returns the same instance, so the caller can
	/// pass it straight to StartCoroutine and still reach it through the list.
	/// </summary>
	IEnumerator setEnumrator( IEnumerator e0 )
	{
		IEnumerator e = e0;
		m_EnumratorList.Add( e );
		return e;
	}

	/// <summary>
	/// ガチャ排出結果表示
	/// </summary>
	public class Param
	{
		/// <summary>
		/// Carries the draw result into Init through param["Param"]. Init, InitTutorial or
		/// InitEffectFix fill the units and the effect flags, and the InitGacha* methods fill the
		/// data that the gacha-type branches of Init read.
		/// </summary>
		public Gacha gacha;
		public List<IUnit> units;

		//======================================================================
		// 以下 Tutorialで使用 もし演出固定する機能が必要ならこちらを使用する
		//======================================================================

		public bool isEffectFix = false;
		/// <summary>
		/// These ranks are read only when isEffectFix is true. Otherwise the page rolls its own
		/// ranks from the highest-rarity unit.
		/// </summary>
		public BG_RANK bgRank;
		public SWORD_RANK swordRank;
		public CIRCLE_RANK circleRank;
		public ORB_APPEAR_RANK orbAppearRank;
		public bool devilCutin;
		/// <summary>
		/// Replaces the page's flag list in fixed mode, so it must have one entry per unit.
		/// </summary>
		public List<bool> fairyCutins;
		//

		public Gacha.FUNC EffectFunc;

		/// <summary>
		/// The Scratch, Dart, Stamp and Lottery branches of Init load their prefabs from this
		/// bundle, so it must be set for those types.
		/// </summary>
		public AssetBundle m_AssetBundle = null;

		//パネルガチャ用
		protected int m_HitNum;
		protected int m_HitRare;
		protected int m_RoundedCount;
		protected List<int> m_Opends;
		/// <summary>
		/// Filled by InitGachaParal. Each string in the two source lists is decoded as a JSON
		/// object mapping names to integers.
		/// </summary>
		protected List<Dictionary<string, int>> m_sheet1 = new List<Dictionary<string, int>>();
		protected List<Dictionary<string, int>> m_sheet2 = new List<Dictionary<string, int>>();
		public int HitNum {
			get {
				return this.m_HitNum;
			}
		}
		public int HitRare {
			get {
				return this.m_HitRare;
			}
		}
		public int RoundedCount {
			get {
				return this.m_RoundedCount;
			}
		}

		public List<int> Opends {
			get {
				return this.m_Opends;
			}
		}

		public List<Dictionary<string, int>> Sheet1 {
			get {
				return this.m_sheet1;
			}
		}

		public List<Dictionary<string, int>> Sheet2 {
			get {
				return this.m_sheet2;
			}
		}

		// ワンダーガチャ用
		protected List<ParamWonderGacha> m_WonderGachaData = new List<ParamWonderGacha>();
		protected List<ParamWonderGachaBoxItems> m_WonderGachaBoxItemList = new List<ParamWonderGachaBoxItems>();

		public List<ParamWonderGacha> WonderGachaLotoList {
			get {
				return m_WonderGachaData;
			}
		}

		public List<ParamWonderGachaBoxItems> WonderGachaBoxItemList {
			get {
				return m_WonderGachaBoxItemList;
			}
		}

		// スクラッチガチャ用
		protected ParamScratchGacha m_ScratchGachaData;

		public ParamScratchGacha ScratchGachaData {
			get {
				return m_ScratchGachaData;
			}
		}

		// ダーツガチャ用
		protected ParamDartGacha m_DartGachaData;

		public ParamDartGacha DartGachaData {
			get {
				return m_DartGachaData;
			}
		}

		// スタンプガチャ用
		protected ParamStampGacha m_StampGachaData;

		public ParamStampGacha StampGachaData {
			get {
				return m_StampGachaData;
			}
		}

		public enum WonderGacha_Rarity
		{
			Special = 1,
			First = 2,
			Second = 3,
			Third = 4,
			Fourth = 5,
			Fifth = 6,
			Sixth = 7
		}

		public class ParamWonderGacha
		{
			/// <summary>
			/// Setters are protected. Values arrive through the As&lt;...&gt; conversions in
			/// InitGachaWonder and InitGachaLottery.
			/// </summary>
			public int? CardId { get; protected set; }

			public int? BeastId { get; protected set; }

			public int? ItemId { get; protected set; }

			public int Rarity { get; protected set; }
		}

		public class ParamWonderGachaBoxItems
		{
			public int? CardId { get; protected set; }

			public int? BeastId { get; protected set; }

			public int? ItemId { get; protected set; }

			public int Rarity { get; protected set; }

			public int LimitCount { get; private set; }

			public int RemainCount { get; private set; }

		}

		public class ParamScratchGacha
		{
			public class SheetData
			{
				public int Rank { get; protected set; }

				public List<int> GetPoints { get; protected set; }

				public List<int> GetPointRanks { get; protected set; }

				/// <summary>
				/// Pairs GetPoints[i] with GetPointRanks[i] and stops at the shorter list. Example:
				/// points [10,20,30] with ranks [1,2] give (1,10) and (2,20). The third point is
				/// dropped.
				/// </summary>
				public List<SheetPoint> GetRankPoints()
				{
					List<SheetPoint> points = new List<SheetPoint>();
					for( int i = 0; i < this.GetPoints.Count; i++ )
					{
						if( this.GetPointRanks.Count <= i ) break;
						points.Add( new SheetPoint() {
							Rank = this.GetPointRanks[i],
							Point = this.GetPoints[i],
						} );
					}
					return points;
				}

				public class SheetPoint
				{
					public int Rank { get; set; }
					public int Point { get; set; }
				}
			}

			public int HasPoint { get; protected set; }
			public int TotalPoint { get; protected set; }
			public bool InBeforeFever { get; protected set; }
			public bool InCurrentFever { get; protected set; }
			public bool InAfterFever { get; protected set; }
			public int NextFeverNeedPoint { get; protected set; }
			public SheetData Sheet { get; protected set; }
		}

		public class ParamDartGacha
		{
			public class BoardEffect
			{
				public int Rarity { get; protected set; }
				public int EffectId { get; protected set; }
				public int SortOrder { get; protected set; }
				public GachaGroupDartEffect DartEffect()
				{
					return GachaGroupDartEffect.Find( this.EffectId );
				}
			}

			public int MaxStep { get; protected set; }
			public int HitEffectId { get; protected set; }
			public List<int> StockEffectIds { get; protected set; }
			public List<BoardEffect> BoardEffects { get; protected set; }
			/// <summary>
			/// Derived from the number of stocked effects: three stock ids give step 4. Init
			/// compares this value with MaxStep to detect the last dart step.
			/// </summary>
			public int CurrentStep { get { return this.StockEffectIds.Count + 1; } }

			public GachaGroupDartEffect HitEffect()
			{
				return GachaGroupDartEffect.Find( this.HitEffectId );
			}

			public List<GachaGroupDartEffect> StockEffects()
			{
				var ids = this.StockEffectIds;
				// Copies the id list into a local and keeps the dart effects whose Id appears in
				// it. A repeated id in StockEffectIds does not add a second match, because only
				// Contains is tested.
				return GachaGroupDartEffect.Where( x => ids.Contains( x.Id ) ).ToList();
			}

			/// <summary>
			/// Scans every board effect without stopping early. If several share effectID, the last
			/// one wins, and null is returned when none match.
			/// </summary>
			public BoardEffect GetBoardEffect( int effectID )
			{
				BoardEffect ret = null;
				for( int i = 0; i < BoardEffects.Count; i++ )
				{
					if( effectID == BoardEffects[i].EffectId )
					{
						ret = BoardEffects[i];
					}
				}
				return ret;
			}
		}

		public class ParamStampGacha
		{
			public class StampReward
			{
				public int Rank { get; protected set; }
				public int Step { get; protected set; }
				public int? CardId { get; protected set; }
				public int? BeastId { get; protected set; }
				public int? ItemId { get; protected set; }
				public int Amount { get; protected set; }
				public bool IsCard { get { return this.CardId != null; } }
				public bool IsBeast { get { return this.BeastId != null; } }
				public bool IsItem { get { return this.ItemId != null; } }
				public Card CardData { get { return this.IsCard ? Card.Find( this.CardId.Value ) : null; } }
				public Beast BeastData { get { return this.IsBeast ? Beast.Find( this.BeastId.Value ) : null; } }
				public Item ItemData { get { return this.IsItem ? Item.Find( this.ItemId.Value ) : null; } }
			}

			public int CurrentStep { get; protected set; }
			public List<StampReward> Rewards { get; protected set; }

			private Dictionary<int, StampReward> _rewardWithIndexSet;
			/// <summary>
			/// The step-keyed dictionary is built once and then reused. When Rewards is null, a new
			/// empty dictionary is returned on each call and nothing is cached. Two rewards with
			/// the same Step make ToDictionary throw.
			/// </summary>
			public Dictionary<int, StampReward> RewardWithIndexSet()
			{
				if( this.Rewards == null ) return new Dictionary<int, StampReward>();
				return this._rewardWithIndexSet ?? (this._rewardWithIndexSet = this.Rewards.OrderBy( x => x.Step ).ToDictionary( x => x.Step, x => x ));
			}

			public StampReward CurrentGetReward
			{
				// Looks up the reward whose Step equals CurrentStep in the cached step dictionary.
				get { return this.RewardWithIndexSet().GetValueOrDefault( this.CurrentStep ); }
			}

			public StampReward[] ReceivedRewards()
			{
				if( this.Rewards == null ) return new StampReward[0];
				// Returns rewards from steps strictly before the current one, ordered by step.
				// Example: with CurrentStep 3 and rewards at steps 1–5, steps 1 and 2 are
				// returned.
				return this.Rewards.Where( x => x.Step < this.CurrentStep ).OrderBy( x => x.Step ).ToArray();
			}
		}

		public void Init( Gacha gacha, List<IUnit> units )
		{
			// This sets only the gacha and the units. isEffectFix stays false, so Init rolls the
			// effects at random.
			this.gacha = gacha;
			this.units = units;
		}

		// ======================================================================== //
		//　チュートリアルで使用
		// ======================================================================= //
		public void InitTutorial( List<IUnit> units, BG_RANK bgRank, SWORD_RANK swordRank, CIRCLE_RANK circleRank, ORB_APPEAR_RANK orbAppearRank, bool devilCutin, List<bool> fairyCutins )
		{
			// Sets the same fields as InitEffectFix and switches Init to fixed mode. The gacha
			// field is left untouched.
			this.units = units;

			this.isEffectFix = true;
			this.bgRank = bgRank;
			this.swordRank = swordRank;
			this.circleRank = circleRank;
			this.orbAppearRank = orbAppearRank;
			this.devilCutin = devilCutin;
			this.fairyCutins = fairyCutins;
		}

		/// <summary>
		///  演出固定で発動
		/// </summary>
		/// <param name="units"></param>
		/// <param name="bgRank"></param>
		/// <param name="SWORD_RANK"></param>
		/// <param name="circleRank"></param>
		/// <param name="orbAppearRank"></param>
		/// <param name="devilCutin"></param>
		/// <param name="fairyCutins"></param>
		public void InitEffectFix( List<IUnit> units, BG_RANK bgRank, SWORD_RANK swordRank, CIRCLE_RANK circleRank, ORB_APPEAR_RANK orbAppearRank, bool devilCutin, List<bool> fairyCutins )
		{
			this.units = units;

			this.isEffectFix = true;
			this.bgRank = bgRank;
			this.swordRank = swordRank;
			this.circleRank = circleRank;
			this.orbAppearRank = orbAppearRank;
			this.devilCutin = devilCutin;
			this.fairyCutins = fairyCutins;
		}
		/// <summary>
		/// パネルガチャ（Sheet抽選）用
		/// </summary>
		public void InitGachaParal( Data data )
		{
			// Reads the panel_gacha section of the server data. all_sheet must contain at least
			// two string lists, and each list entry is deserialized with JsonFx into a dictionary
			// that goes to m_sheet1 or m_sheet2.
			this.m_HitNum = data["panel_gacha"]["hit_mum"].ToInt();
			this.m_HitRare = data["panel_gacha"]["hit_rare"].ToInt();
			this.m_RoundedCount = data["panel_gacha"]["rounded_count"].ToInt();
			this.m_Opends = data["panel_gacha"]["openeds"].As<List<int>>();
			var all_sheet = data["panel_gacha"]["all_sheet"].As<List<List<string>>>();
			List<string> sheet1 = all_sheet[0];
			List<string> sheet2 = all_sheet[1];
			for( int i = 0; i < sheet1.Count; i++ )
			{
				var item = JsonReader.Deserialize<Dictionary<string, int>>( sheet1[i] );
				m_sheet1.Add( item );
			}
			for( int i = 0; i < sheet2.Count; i++ )
			{
				var item = JsonReader.Deserialize<Dictionary<string, int>>( sheet2[i] );
				m_sheet2.Add( item );
			}

		}
		/// <summary>
		/// ワンダーガチャ用
		/// </summary>
		public void InitGachaWonder( Data data )
		{
			// Stores the hit list and the box list from wonder_gacha. The prints that follow read
			// hitItems[0], so the hit list must not be empty here.
			var hitItems = data["wonder_gacha"]["hit_items"].As<List<ParamWonderGacha>>();
			var temp = data["wonder_gacha"]["hit_items"];
			m_WonderGachaData = hitItems;
			m_WonderGachaBoxItemList = data["wonder_gacha"]["box"].As<List<ParamWonderGachaBoxItems>>();

			UnityEngine.MonoBehaviour.print( hitItems == null );
			UnityEngine.MonoBehaviour.print( hitItems.Count );
			UnityEngine.MonoBehaviour.print( hitItems[0].CardId );
			UnityEngine.MonoBehaviour.print( hitItems[0].BeastId );
			UnityEngine.MonoBehaviour.print( hitItems[0].ItemId );
			UnityEngine.MonoBehaviour.print( hitItems[0].Rarity );
			Debug.Log( data["wonder_gacha"]["hit_items"] );
			Debug.Log( data["wonder_gacha"]["box"] );
			Debug.Log( temp );

		}

		/// <summary>
		/// ロッタリーガチャ用
		/// </summary>
		public void InitGachaLottery( Data data )
		{
			// Lottery hits go into the wonder hit field. The Lottery branch of Init reads them
			// from there through WonderGachaLotoList.
			m_WonderGachaData = data["lottery_gacha"]["hit_items"].As<List<ParamWonderGacha>>();
		}

		/// <summary>
		/// スクラッチガチャ用
		/// </summary>
		public void InitGachaScratch( Data data )
		{
			// Converts the whole scratch_gacha section into one ParamScratchGacha. The Scratch
			// branch of Init then passes it to ScratchGachaManager.SetData.
			var hitItems = data["scratch_gacha"].As<ParamScratchGacha>();
			m_ScratchGachaData = hitItems;

			UnityEngine.MonoBehaviour.print( hitItems );
		}

		/// <summary>
		/// ダーツガチャ用
		/// </summary>
		public void InitGachaDart( Data data )
		{
			// The converted dart data feeds MaxStep and CurrentStep in Init, and the whole object
			// is passed to DartsGachaMain.Init.
			var hitItems = data["dart_gacha"].As<ParamDartGacha>();
			m_DartGachaData = hitItems;

			UnityEngine.MonoBehaviour.print( hitItems );
		}

		/// <summary>
		/// スタンプガチャ用
		/// </summary>
		public void InitGachaStamp( Data data )
		{
			// The converted stamp data is handed to StampGachaMain.Init in the Stamp branch.
			var hitItems = data["stamp_gacha"].As<ParamStampGacha>();
			m_StampGachaData = hitItems;

			UnityEngine.MonoBehaviour.print( hitItems );
		}
	}

	#endregion


	#region 追加変数

	//====================================
	// 追加変数
	//====================================

	//-------------------------------------------------------
	#region 取得
	//-------------------------------------------------------
	GameObject LC_RotateControl
	{
		// Each lazy property below looks its object up once under the scene's "GachaRoot" and
		// caches it. The null test uses Unity's destroyed-object check, so a destroyed target is
		// looked up again. A missing path throws when .gameObject or GetComponent is reached on
		// the null result.
		get
		{
			if( lc_RotateControl == null )
			{
				lc_RotateControl = GachaStartAnimator.transform.Find( "LC_RotateControl" ).gameObject;
			}
			return lc_RotateControl;
		}
	}
	GameObject lc_RotateControl;

	GameObject GachaRoot
	{
		get
		{
			if( gachaRoot == null )
			{
				gachaRoot = GameObject.Find( "GachaRoot" ).gameObject;
			}
			return gachaRoot;
		}
	}
	GameObject gachaRoot;

	GameObject OrbShelter
	{
		get
		{
			if( orbShelter == null )
			{
				// The holding parent for orbs created by preInstatiateOrbs, before they are moved
				// into the orb ring.
				orbShelter = GachaRoot.transform.Find( "Shelter" ).gameObject;
			}
			return orbShelter;
		}
	}
	GameObject orbShelter;

	GameObject Chara
	{
		get
		{
			if( chara == null )
			{
				chara = GameObject.Find( "GachaRoot" ).transform.Find( "GachaChara" ).gameObject;
			}
			return chara;
		}
	}
	GameObject chara;

	List<GameObject> Charas
	{
		get
		{
			if( charas == null )
			{
				charas = new List<GameObject>();
				// Collects slots GachaChara01 to GachaChara11 (i runs 1..11 with two-digit
				// formatting). A multi-draw can therefore show at most 11 characters: cardIndex 0
				// maps to GachaChara01.
				for( int i = 1; i < 12; i++ )
				{
					charas.Add( GameObject.Find( "GachaRoot" ).transform.Find( string.Format( "GachaCharaRen/GachaChara{0:00}", i ) ).gameObject );
				}
			}
			return charas;
		}
	}
	List<GameObject> charas;

	GameObject CharaDra
	{
		get
		{
			if( charaDra == null )
			{
				charaDra = GameObject.Find( "GachaRoot" ).transform.Find( "GachaDragon" ).gameObject;
			}
			return charaDra;
		}
	}
	GameObject charaDra;

	List<GameObject> CharaDras
	{
		get
		{
			if( charaDras == null )
			{
				charaDras = new List<GameObject>();
				// Same layout as Charas, but for dragon units: GachaDragon01 to GachaDragon11
				// under GachaDragonRen.
				for( int i = 1; i < 12; i++ )
				{
					charaDras.Add( GameObject.Find( "GachaRoot" ).transform.Find( string.Format( "GachaDragonRen/GachaDragon{0:00}", i ) ).gameObject );
				}
			}
			return charaDras;
		}
	}
	List<GameObject> charaDras;

	Animator GachaStartAnimator
	{
		get
		{
			if( gachaStartAnimator == null )
			{
				gachaStartAnimator = GameObject.Find( "GachaRoot" ).transform.Find( "GachaStart" ).GetComponent<Animator>();
			}
			return gachaStartAnimator;
		}
	}
	Animator gachaStartAnimator;

	Camera Cam3
	{
		get
		{
			if( cam3 == null )
			{
				// Given to every orb's LookAtCamera and to the scratch manager in Init.
				cam3 = GameObject.Find( "GachaRoot" ).transform.Find( "GachaStart/CameraControl/Cam3" ).GetComponent<Camera>();
			}
			return cam3;
		}
	}
	Camera cam3;

	GameObject CameraControlGo
	{
		get
		{
			if( this.m_cameraControlGo == null )
			{
				// Deactivated when the Wonder, Darts and Slime follow-ups start, and left alone
				// for the others.
				this.m_cameraControlGo = GameObject.Find( "GachaRoot" ).transform.Find( "GachaStart/CameraControl" ).gameObject;
			}
			return this.m_cameraControlGo;
		}
	}
	GameObject m_cameraControlGo;

	GameObject CurrentOrb
	{
		set
		{
			// A single draw stores its orb in colorOrb. A multi-draw writes into
			// colorOrbs[cardIndex], which must already exist, so movePreInstantiateOrb_sequence
			// has to run before any multi-draw assignment.
			if( units.Count == 1 )
			{
				colorOrb = value;
			}
			else
			{
				colorOrbs[cardIndex] = value;
			}
		}
		get
		{
			if( units.Count == 1 )
			{
				return colorOrb;
			}
			return colorOrbs[cardIndex];
		}

	}

	GameObject CurrentChara
	{
		get
		{
			// Picks the dragon or the character object by IsBeast. A single draw uses the
			// unnumbered objects, and a multi-draw uses the numbered slot at cardIndex.
			if( units.Count == 1 )
			{
				if( units[0].IsBeast )
				{
					return CharaDra;
				}
				else
				{
					return Chara;
				}
			}
			else
			{
				if( units[cardIndex].IsBeast )
				{
					return CharaDras[cardIndex];
				}
				else
				{
					return Charas[cardIndex];
				}
			}
		}
	}

	#endregion
	//-------------------------------------------------------
	Card card;
	Beast beast;
	List<Card> cards;
	List<Beast> beasts;

	/// <summary>
	/// When not set by Init, these keep their defaults: DayTime, N, NorR, NorR and no devil cutin.
	/// </summary>
	BG_RANK bgRank;
	SWORD_RANK swordRank;
	CIRCLE_RANK circleRank;
	ORB_APPEAR_RANK orbAppearRank;
	bool devilCutin;

	GameObject m_Bg;
	GameObject sword;
	public Animator swordAnimator;
	GameObject circle;
	GameObject swipeAlert;

	GameObject cutinDevil;
	GameObject cutinDevilEffect;
	GameObject cutinFairy;
	GameObject cutinFairyEffect;

	GameObject orbShilhouette;

	GameObject light0;
	GameObject light1;
	GameObject light2;

	GameObject orbsRen;
	GameObject colorOrb;

	GameObject longFlash;
	GameObject charaEffect;
	GameObject rarity;
	GameObject balloon;

	/// <summary>
	/// Handshake flags. The gesture handlers set swiped or tapped only while the matching isWait
	/// flag is true, and startWaitSwipe and startWaitTap reset them and poll them each frame.
	/// </summary>
	bool swiped = false;
	bool isWaitSwipe = false;

	bool tapped = false;
	bool isWaitTap = false;

	/// <summary>
	/// m_IsSkip is set only by AllSkip and sends normalGachaReset down its skip path. m_IsEnd marks
	/// that the last card has been revealed or that the user skipped.
	/// </summary>
	bool m_IsSkip = false;
	bool m_IsEnd = false;
	GameObject m_UiSuggestTouch;

	Gacha.FUNC m_GachaType;
	GameObject m_SlimeGachaRoot;
	SlimeGachaComponent m_SlimeGachaComponent;
	WonderGachaManager m_WonderGachaManager;
	GameObject m_Garagara;
	GameObject m_WonderGachaRoom;
	GameObject m_ScratchGachaRoot;
	ScratchGachaManager m_ScratchGachaManager;
	#endregion

	#region パネルガチャ追加要素
	private GameObject m_bgPrefab = null;
	private float m_passedTime = 0;
	private float m_retentionTime = 0;
	private PanelGachaState m_PanelGachaState = 0;
	public float m_Duration;
	public float m_SEPitch;
	private GameObject m_MaohTxtPre;
	private GameObject m_MaohFacePre;
	private List<Dictionary<string, int>> m_panelItemIDs;
	private AudioClipCacheComponent m_AudioCCC;
	private Animator animLimina;
	private Animator animBallon;
	private bool m_IspanelGacha = false;
	private List<Dictionary<string, int>> m_PanelGachaItemIDs1;
	private List<Dictionary<string, int>> m_PanelGachaItemIDs2;
	private GachaUIPanelPfbCtrl m_PanelParentPfbCtrl;
	private Animator m_PanelGachaAnimator;
	private GachaUIPanelGetCtrl m_PanelGetPfbCtrl;
	private Animator m_PanelGetAnimator;
	private IEnumerator m_EnumratorOpenOrb = null;
	private IEnumerator m_EnumratorphaseAppearChara = null;
	private IEnumerator m_EnumratorPanelGachaSeq = null;
	/// <summary>
	/// States of the panel roulette loop in startRouletDeterminesTarget. The loop processes one
	/// state per frame and advances through them roughly in declaration order. wait_state is never
	/// entered by the shown transitions.
	/// </summary>
	private enum PanelGachaState
	{
		panelGachaEnter_state, // パネルガチャをゲートより呼び出す
		fairyFly_state, // 妖精が飛んでくる
		accelerate_state, // 加速区間
		retention_state, // 一定区間
		decelerate_state, // 減速区間
		hit_state, // 当選
		fairyFlyaway_state, // 妖精が飛んでいく
		hitAnimEnter_state, // 当選時のアニメ出現
		waitInput_state, // 玉タップによる入力待ち
		hitAnimExit_state, // 当選時のアニメ退室 パネル裏表演出へ移行
		panelRevers_state, // パネルが裏がえって当選品が出現
		nextGachaOpen_state, // PanelParentPfbの表面演出でもいう拍手演出を開始 のち枠がスライドして出るサブルーティンへ移行
		panelGachaExit_state, //　まほう陣に戻る
		end_state, //　終了
		wait_state // 何もしない
	}

	#endregion

	#region フィールド
	//====================================
	// フィールド
	//====================================
	enum GACHA_RARITY
	{
		/// <summary>
		/// The values match the integer IUnit.Rarity that every rarity check compares against.
		/// Rarities above 4 fall into the "else" branches.
		/// </summary>
		N = 1,
		R = 2,
		Sr = 3,
		Ssr = 4,
	}
	/// <summary>
	/// The integer value of each rank is appended to a prefab path in Init, so reordering the
	/// members would change which prefabs are loaded.
	/// </summary>
	public enum BG_RANK
	{
		DayTime,
		Night,
	}
	public enum SWORD_RANK
	{
		N,
		R,
		SR,
		UR,
	}
	public enum CIRCLE_RANK
	{
		NorR,
		SR,
		UR,
	}

	public enum ORB_APPEAR_RANK
	{
		NorR,
		SR,
		UR,
	}
	#endregion

	#region 演出選択

	/// <summary>
	/// Sets both flags before end(). m_IsSkip makes normalGachaReset stop all coroutines and run
	/// the skip transition. m_IsEnd stops the multi-draw loop if it is checked again.
	/// </summary>
	public void AllSkip()
	{
		m_IsSkip = true;
		m_IsEnd = true;
		end();
	}

	// 最高レアリティに応じて演出をランダムに選ぶ
	void randomEffectChoise( int highestIndex )
	{
		// Random.Range(0,100) returns 0–99. For Sr, 0–33 (34%) gives night with SR sword, circle
		// and orb; 34–68 (35%) gives day with an SR orb only; 69–99 (31%) gives plain ranks with a
		// fairy cutin. For Ssr, five bands of 20 each: the first two add the devil cutin. Example:
		// 45 gives night and SR with a UR orb and no cutin. An N unit changes nothing.
		if( units[highestIndex].Rarity == (int)GACHA_RARITY.R )
		{
			swordRank = SWORD_RANK.R;
		}
		else if( units[highestIndex].Rarity == (int)GACHA_RARITY.Sr )
		{
			int rand = UnityEngine.Random.Range( 0, 100 );
			if( rand < 34 )
			{
				swordRank = SWORD_RANK.SR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.SR;
				orbAppearRank = ORB_APPEAR_RANK.SR;
			}
			else if( rand < 69 )
			{
				swordRank = SWORD_RANK.R;
				bgRank = BG_RANK.DayTime;
				circleRank = CIRCLE_RANK.NorR;
				orbAppearRank = ORB_APPEAR_RANK.SR;
			}
			else
			{
				swordRank = SWORD_RANK.R;
				bgRank = BG_RANK.DayTime;
				circleRank = CIRCLE_RANK.NorR;
				orbAppearRank = ORB_APPEAR_RANK.NorR;
				fairyCutins[highestIndex] = true;
			}
		}
		else if( units[highestIndex].Rarity == (int)GACHA_RARITY.Ssr )
		{
			int rand = UnityEngine.Random.Range( 0, 100 );
			if( rand < 20 )
			{
				swordRank = SWORD_RANK.SR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.SR;
				orbAppearRank = ORB_APPEAR_RANK.UR;
				devilCutin = true;
			}
			else if( rand < 40 )
			{
				swordRank = SWORD_RANK.R;
				bgRank = BG_RANK.DayTime;
				circleRank = CIRCLE_RANK.NorR;
				orbAppearRank = ORB_APPEAR_RANK.UR;
				devilCutin = true;
			}
			else if( rand < 60 )
			{
				swordRank = SWORD_RANK.SR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.SR;
				orbAppearRank = ORB_APPEAR_RANK.UR;
			}
			else if( rand < 80 )
			{
				swordRank = SWORD_RANK.UR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.UR;
				orbAppearRank = ORB_APPEAR_RANK.UR;
			}
			else
			{
				swordRank = SWORD_RANK.SR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.SR;
				orbAppearRank = ORB_APPEAR_RANK.SR;
				fairyCutins[highestIndex] = true;
			}
		}
	}

	// SR以上確定時の演出選択
	void randomEffectChoisePromissSR( int highestIndex )
	{
		// A guaranteed-SR variant. Sr always gets the night SR set. Ssr splits 0–99 into four
		// bands of 25: devil cutin, night with UR orb, full UR, and SR with a fairy cutin on the
		// highest unit.
		if( units[highestIndex].Rarity == (int)GACHA_RARITY.Sr )
		{
			swordRank = SWORD_RANK.SR;
			bgRank = BG_RANK.Night;
			circleRank = CIRCLE_RANK.SR;
			orbAppearRank = ORB_APPEAR_RANK.SR;
		}
		else if( units[highestIndex].Rarity == (int)GACHA_RARITY.Ssr )
		{
			int rand = UnityEngine.Random.Range( 0, 100 );
			if( rand < 25 )
			{
				swordRank = SWORD_RANK.SR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.SR;
				orbAppearRank = ORB_APPEAR_RANK.UR;
				devilCutin = true;
			}
			else if( rand < 50 )
			{
				swordRank = SWORD_RANK.SR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.SR;
				orbAppearRank = ORB_APPEAR_RANK.UR;
			}
			else if( rand < 75 )
			{
				swordRank = SWORD_RANK.UR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.UR;
				orbAppearRank = ORB_APPEAR_RANK.UR;
			}
			else
			{
				swordRank = SWORD_RANK.SR;
				bgRank = BG_RANK.Night;
				circleRank = CIRCLE_RANK.SR;
				orbAppearRank = ORB_APPEAR_RANK.SR;
				fairyCutins[highestIndex] = true;
			}
		}
	}

	void initGestureEvent()
	{
		// Touch-down and right-mouse-down share one handler, as do both release events. These
		// events are static, so every subscription here needs a matching removal in
		// cleartGestureEvent.
		Gesture.onSwipingE += onSwiping;
		Gesture.onShortTapE += onTap;
		Gesture.onTouchDownE += onTouchDown;
		Gesture.onMouse1DownE += onTouchDown;
		Gesture.onTouchUpE += onTouchUp;
		Gesture.onMouse1UpE += onTouchUp;
	}

	void cleartGestureEvent()
	{
		// Removing a handler that is not subscribed does nothing, so calling this from both end()
		// and OnDestroy is harmless.
		Gesture.onSwipingE -= onSwiping;
		Gesture.onShortTapE -= onTap;
		Gesture.onTouchDownE -= onTouchDown;
		Gesture.onMouse1DownE -= onTouchDown;
		Gesture.onTouchUpE -= onTouchUp;
		Gesture.onMouse1UpE -= onTouchUp;
	}

	#endregion

	#region コルーチン関連

	IEnumerator phase0()
	{
		// Plays the intro. It waits, enables the start and circle animators, shows the sword, and
		// starts the board animation for the gacha type. After the swipe delay it picks the
		// single-draw or multi-draw chain by unit count.
		yield return new WaitForSeconds( StartWaitTime );
		GachaStartAnimator.enabled = true;
		circle.GetComponent<Animator>().enabled = true;
		swordAnimator.SetTrigger( "show" );
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_01, 1 );

		switch( m_GachaType )
		{
			case Gacha.FUNC.Wonder:
				m_WonderGachaManager.BgController.m_BoardAnimator.enabled = true;
				break;

			case Gacha.FUNC.Dart:
				m_Bg.GetComponent<DartsGachaBgCtrl>().m_Board.GetComponent<Animator>().enabled = true;
				// The step UI appears only when the current dart step equals the maximum step.
				if( m_DartsMaxStep == m_DartsStepCount )
				{
					m_DartsStepUICtrl.gameObject.SetActive( true );
				}
				break;
			case Gacha.FUNC.Stamp:
				m_StampBoard.SetActive( true );
				m_StampBoard.GetComponent<Animator>().enabled = true;
				break;
		}

		yield return new WaitForSeconds( DeleyCanSwaipeFromStartGachaStart );

		if( units.Count == 1 )
		{
			StartCoroutine( phaseDrawSword() );
		}
		else
		{
			StartCoroutine( phaseDrawSword_sequence() );
		}
	}


	/// <summary>
	/// The timeline runs from the start of this coroutine: cutin at 0.5 s, effect at 2.16 s, long
	/// flash at 5.16 s, and at 5.66 s the old background, sword and circle are destroyed and
	/// replaced.
	/// </summary>
	public IEnumerator phaseCutinDevil()
	{
		// 魔王カットイン登場までウエイト
		yield return new WaitForSeconds( 0.5f );

		// 魔王カットイン登場
		var cutinPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUICutinMaoh" );
		cutinDevil = WhCommon.AddChild( Root, cutinPrefab );
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_Maou, 1 );

		// 魔王カットイン登場・エフェクトまでウェイト
		yield return new WaitForSeconds( 1.66f );

		// 魔王カットイン消して
		// 魔王カットインエフェクト登場
		var effectPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaCutinMaohEffect" );
		cutinDevilEffect = WhCommon.AddChild( GachaRoot, effectPrefab );

		// 画面フラッシュがでるまでウェイト
		yield return new WaitForSeconds( 3f );

		// けして画面フラッシュ登場
		var flashPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIFlashLong" );
		WhCommon.AddChild( Root, flashPrefab );

		// 新しいBGと削除
		yield return new WaitForSeconds( 0.5f );

		Destroy( cutinDevil );
		Destroy( cutinDevilEffect );
		Destroy( m_Bg );
		Destroy( sword );
		Destroy( circle );

		// The replacement background depends on the gacha type. Types without their own case get
		// "Gacha/GachaBG1", which is the Night background under the naming used in Init.
		switch( m_GachaType )
		{
			case Gacha.FUNC.Wonder:
				m_Bg = (GameObject)Instantiate( ResourceUtil.LoadPrefab( "WonderGacha/GachaBGWonder1" ) );
				m_Bg.transform.localScale = Vector3.one;
				m_WonderGachaManager.BGCameraSet( m_Bg.GetComponent<WonderGachaBGController>() );
				break;
			case Gacha.FUNC.Lottery:
				m_Bg = (GameObject)Instantiate( m_bgPrefab );
				m_Bg.transform.localScale = Vector3.one;
				break;
			case Gacha.FUNC.Dart:
				m_Bg = (GameObject)Instantiate( m_GachaBGDarts1 );
				m_Bg.transform.localScale = Vector3.one;
				var bgctrl = m_Bg.GetComponent<DartsGachaBgCtrl>();
				var tmpPos = bgctrl.m_Board.transform.localPosition;
				// Keeps the board's local x and z and overwrites only its local y, then points
				// DartsGachaMain at the new background's controller.
				bgctrl.m_Board.transform.localPosition = new Vector3( tmpPos.x, .85f, tmpPos.z );
				m_DartsMain.SetBgCamera( bgctrl );
				break;
			default:
				m_Bg = WhCommon.AddChild( LC_RotateControl, ResourceUtil.LoadPrefab( "Gacha/GachaBG1" ) );
				break;
		}


		sword = WhCommon.AddChild( LC_RotateControl, ResourceUtil.LoadPrefab( "Gacha/GachaSword3" ) );
		// swordAnimator must be reassigned, because the old sword was destroyed. The following
		// startWaitSwipe sends its "swipe" trigger to the new sword, which uses the UR sword and
		// circle prefabs.
		swordAnimator = sword.GetComponent<Animator>();
		swordAnimator.SetTrigger( "show" );
		circle = WhCommon.AddChild( LC_RotateControl, ResourceUtil.LoadPrefab( "Gacha/GachaCircle2" ) );
		circle.GetComponent<Animator>().enabled = true;
	}


	// 妖精カットイン
	IEnumerator phaseFairyCutin()
	{
		// isUR refers to Ssr. A single draw first shows an orb one tier below the unit's real
		// tier, and a multi-draw already holds such an orb from preInstatiateOrbs. After the cutin
		// the real tier replaces it. Example: a non-beast Sr shows GachaOrbModel1 and then
		// GachaOrbModel2.
		var isUR = units[cardIndex].Rarity == (int)GACHA_RARITY.Ssr;
		if( units.Count == 1 )
		{
			//-----------------------
			// oubu
			//-----------------------
			GameObject orbPrefab = null;
			if( units[cardIndex].IsBeast )
			{
				if( isUR )
				{
					orbPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaDraEgg1" );
				}
				else
				{
					orbPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaDraEgg0" );
				}
			}
			else
			{
				if( isUR )
				{
					orbPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel2" );
				}
				else
				{
					orbPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel1" );
				}
			}

			CurrentOrb = WhCommon.AddChild( GachaRoot, orbPrefab );
			CurrentOrb.GetComponent<Animator>().enabled = true;
			CurrentOrb.GetComponent<LookAtCamera>().camera = Cam3;

			CurrentOrb.transform.localPosition = new Vector3( 0, this.OrbPosY, 0 );
			CurrentOrb.transform.Rotate( 0, 180, 0 );
		}
		//-----------------------
		// 妖精登場まで演出待ち
		//-----------------------
		yield return new WaitForSeconds( 1.0f );

		//-----------------------
		// 妖精カットイン出現
		//-----------------------
		var path = "Gacha/GachaUICutinFairy";
		if( isUR )
		{
			path = "Gacha/GachaUICutinFairyUR";
		}
		// The UR variant of the cutin is chosen for Ssr units. The cutin appears 1.0 s after the
		// coroutine starts, its effect at 2.5 s, and the orb swap happens at 3.2 s.
		cutinFairy = WhCommon.AddChild( Root, ResourceUtil.LoadPrefab( path ) );
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_Limina, 1 );

		//-----------------------
		// カットイン表示エフェクト出す
		//-----------------------
		yield return new WaitForSeconds( 1.5f );
		{
			// 表示演出が始まったらカットインのエフェクト生成
			cutinFairyEffect = WhCommon.AddChild( GachaRoot, ResourceUtil.LoadPrefab( "Gacha/GachaCutinFairyEffect" ) );
		}


		//-----------------------
		// カットイン演出終わるまで演出待ち
		//-----------------------
		yield return new WaitForSeconds( 0.7f );

		//-----------------------
		// カットイン削除、オーブの種類に応じてオーブ変更
		//-----------------------
		Destroy( CurrentOrb );

		// The replacement orb is created under GachaRoot at OrbPosY and stored through CurrentOrb,
		// so in a multi-draw it takes the place of colorOrbs[cardIndex] outside the ring. Its
		// Animator is not enabled here; openOrb enables it.
		if( units[cardIndex].IsBeast )
		{
			var eggPath = "Gacha/GachaDraEgg1";
			if( isUR )
			{
				eggPath = "Gacha/GachaDraEgg2";
			}
			CurrentOrb = WhCommon.AddChild( GachaRoot, ResourceUtil.LoadPrefab( eggPath ) );
		}
		else
		{
			var orbPath = "Gacha/GachaOrbModel2";
			if( isUR )
			{
				orbPath = "Gacha/GachaOrbModel3";
			}
			CurrentOrb = WhCommon.AddChild( GachaRoot, ResourceUtil.LoadPrefab( orbPath ) );
		}

		CurrentOrb.GetComponent<LookAtCamera>().camera = Cam3;
		CurrentOrb.transform.localPosition = new Vector3( 0, this.OrbPosY, 0 );
		CurrentOrb.transform.Rotate( 0, 180, 0 );

		Destroy( cutinFairy );
		// The effect is removed by a separate coroutine 1 s later, so this method returns without
		// waiting for that cleanup.
		StartCoroutine( deleteCutinFairyEffect() );
	}

	// 妖精カットインエフェクト削除
	IEnumerator deleteCutinFairyEffect()
	{
		//-----------------------
		// 差し替え演出が終わるまで待ち
		//-----------------------
		yield return new WaitForSeconds( 1.0f );

		//-----------------------
		// カットインエフェクト削除
		//-----------------------
		Destroy( cutinFairyEffect );
	}

	// 剣抜くシーケンス
	IEnumerator phaseDrawSword()
	{
		// With devilCutin set, the first startWaitSwipe returns early, skipping its sounds and
		// sword animation. The flag is cleared before the cutin so that the second wait runs in
		// full.
		yield return StartCoroutine( startWaitSwipe() );

		// 魔王カットイン
		if( devilCutin )
		{
			devilCutin = false;

			swordAnimator.SetTrigger( "touchUp" );

			yield return StartCoroutine( phaseCutinDevil() );
			yield return StartCoroutine( startWaitSwipe() );
		}

		// Stamp darkens its board instead of starting the background rotation. bgRotateStop later
		// sends the matching "rotate_stop".
		switch( m_GachaType )
		{
			case Gacha.FUNC.Stamp:
				// StampBoardをダークニングで暗く
				m_StampBoard.GetComponent<Animator>().Play( "BoardDarken" );
				break;
			default:
				GachaStartAnimator.SetTrigger( "rotate_start" );
				break;
		}

		// The circle and sword are removed 3.5 s later, in parallel with the light sequence below.
		StartCoroutine( deleteCircleAndSword() );
		yield return new WaitForSeconds( 0.16f );

		var light0StartPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight0Start" );
		GameObject light0Start = WhCommon.AddChild( GachaRoot, light0StartPrefab );
		var ray0Prefab = ResourceUtil.LoadPrefab( "Gacha/GachaRay0" );
		var ray0 = WhCommon.AddChild( GachaRoot, ray0Prefab );

		//-------------------------------------
		// オーブシルエットの生成
		//-------------------------------------
		{
			GameObject orbShilhouettePrefab = null;
			if( !units[cardIndex].IsBeast )
			{
				orbShilhouettePrefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModelSilhouette" );
			}
			else
			{
				orbShilhouettePrefab = ResourceUtil.LoadPrefab( "Gacha/GachaDraEggSilhouette" );
			}


			// The time from the light start to the silhouette depends on the orb rank. NorR swaps
			// to the end light first and shows the silhouette at 0.17 s. SR shows the silhouette
			// at 0.17 s and the end light at 1.17 s. UR adds a middle light and reaches the final
			// light at 2.17 s.
			if( orbAppearRank == ORB_APPEAR_RANK.NorR )
			{
				yield return new WaitForSeconds( 0.08f );
				Destroy( light0Start );
				var light0EndPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight0End" );
				WhCommon.AddChild( GachaRoot, light0EndPrefab );
				yield return new WaitForSeconds( 0.09f );
				orbShilhouette = WhCommon.AddChild( GachaRoot, orbShilhouettePrefab );
			}
			else if( orbAppearRank == ORB_APPEAR_RANK.SR )
			{
				yield return new WaitForSeconds( 0.17f );
				orbShilhouette = WhCommon.AddChild( GachaRoot, orbShilhouettePrefab );
				yield return new WaitForSeconds( 1f );
				Destroy( light0Start );
				var light1EndPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight1End" );
				WhCommon.AddChild( GachaRoot, light1EndPrefab );
			}
			else if( orbAppearRank == ORB_APPEAR_RANK.UR )
			{
				yield return new WaitForSeconds( 0.17f );
				orbShilhouette = WhCommon.AddChild( GachaRoot, orbShilhouettePrefab );
				yield return new WaitForSeconds( 1f );

				Destroy( light0Start );
				var light1MiddlePrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight1Middle" );
				GameObject light1Middle = WhCommon.AddChild( GachaRoot, light1MiddlePrefab );
				yield return new WaitForSeconds( 1f );


				Destroy( light1Middle );
				var light2EndPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight2End" );
				WhCommon.AddChild( GachaRoot, light2EndPrefab );
			}
		}

		// Started without waiting. The orb reveal runs on its own after the silhouette has been
		// created.
		StartCoroutine( phaseAppearColorOrb() );
	}

	// カラーオーブ出現、光を消してシーン演出、キャラ登場
	IEnumerator phaseAppearColorOrb()
	{
		// Removes the silhouette 1.08 s in. A single draw always has cardIndex 0, so
		// fairyCutins[0] is this unit's flag.
		yield return new WaitForSeconds( 0.08f + 1f );
		Destroy( orbShilhouette );

		// 妖精カットイン
		if( fairyCutins[0] )
		{
			yield return StartCoroutine( phaseFairyCutin() );
		}
		else
		{
			//-----------------------
			// オーブ出す
			//-----------------------

			GameObject prefab;
			// Beasts use GachaDraEgg0 for R and GachaDraEgg1 for Sr; every other rarity, N
			// included, uses GachaDraEgg2. Non-beasts map N, R and Sr to GachaOrbModel0–2, and
			// everything else to GachaOrbModel3.
			if( units[cardIndex].IsBeast )
			{
				if( units[cardIndex].Rarity == (int)GACHA_RARITY.R )
				{
					prefab = ResourceUtil.LoadPrefab( "Gacha/GachaDraEgg0" );
				}
				else if( units[cardIndex].Rarity == (int)GACHA_RARITY.Sr )
				{
					prefab = ResourceUtil.LoadPrefab( "Gacha/GachaDraEgg1" );
				}
				else
				{
					prefab = ResourceUtil.LoadPrefab( "Gacha/GachaDraEgg2" );
				}
			}
			else
			{
				if( units[cardIndex].Rarity == (int)GACHA_RARITY.N )
				{
					prefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel0" );
				}
				else if( units[cardIndex].Rarity == (int)GACHA_RARITY.R )
				{
					prefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel1" );
				}
				else if( units[cardIndex].Rarity == (int)GACHA_RARITY.Sr )
				{
					prefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel2" );
				}
				else
				{
					prefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel3" );
				}
			}

			colorOrb = WhCommon.AddChild( GachaRoot, prefab );
			colorOrb.GetComponent<Animator>().enabled = true;
			colorOrb.GetComponent<LookAtCamera>().camera = Cam3;
			colorOrb.transform.localPosition = new Vector3( 0, this.OrbPosY, 0 );

			yield return new WaitForSeconds( 0.5f );
		}

		// The orb opens first, then the character appears. Both are awaited, so the balloon is
		// already up before the tap wait is armed.
		m_EnumratorOpenOrb = openOrb();
		yield return StartCoroutine( m_EnumratorOpenOrb );

		m_EnumratorphaseAppearChara = phaseAppearChara();
		yield return StartCoroutine( m_EnumratorphaseAppearChara );

		yield return new WaitForSeconds( 0.5f );

		// In a tutorial the regular handlers are removed, and touch-down or right-mouse-down are
		// routed straight to onTap. A press then counts as the closing tap.
		if( WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial )
		{
			cleartGestureEvent();

			yield return null;
			Gesture.onTouchDownE += onTap;
			Gesture.onMouse1DownE += onTap;
		}
		// Arms onTap, which calls end() for a single draw.
		isWaitTap = true;
	}

	// オーブ広がる & Flash演出（仏教）
	IEnumerator openOrb()
	{
		//-----------------------
		// オーブ広がる
		//-----------------------
		CurrentOrb.GetComponent<Animator>().enabled = true;

		// Eggs play their effect animation on the egg itself. Orbs instead spawn a separate
		// GachaOrbEffect object next to them.
		if( units[cardIndex].IsBeast )
		{
			CurrentOrb.GetComponent<Animator>().Play( "DraEggEffect" );
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_Egg, 1 );
		}
		else
		{
			GameObject orbEffectPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbEffect" );
			GameObject orbEffect = WhCommon.AddChild( GachaRoot, orbEffectPrefab );
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_Orb, 1 );
		}

		// Each card's flash replaces the previous one through the longFlash field, so no more than
		// one flash is left at a time.
		yield return new WaitForSeconds( 1.5f );

		// ロングフラッシュ削除
		if( longFlash != null )
		{
			Destroy( longFlash );
		}

		var longFlashPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIFlash" );
		longFlash = WhCommon.AddChild( Root, longFlashPrefab );

		// Only the first card stops the background rotation, 0.5 s after its flash.
		if( cardIndex == 0 )
		{
			StartCoroutine( bgRotateStop() );
		}
	}

	// BGの回転を止める
	IEnumerator bgRotateStop()
	{
		yield return new WaitForSeconds( 0.5f );
		GachaStartAnimator.SetTrigger( "rotate_stop" );
	}

	// キャラ出す
	IEnumerator phaseAppearChara()
	{
		// The character appears 0.58 s after the flash, the rarity label 0.08 s later and the
		// balloon 0.32 s after that: 0.98 s in total. N and R share one sound, and rarities above
		// 4 play none.
		yield return new WaitForSeconds( 0.58f );

		if( units.Count == 1 )
		{
			Destroy( colorOrb );
		}
		else
		{
			Destroy( colorOrbs[cardIndex] );
		}

		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM( AudioManager.BGM.GachaResult );
		CurrentChara.SetActive( true );
		//
		makeCharaEffect();
		// レアリティ表示するまで待機
		yield return new WaitForSeconds( 0.08f );

		// レアリティ
		makeUIRarity();

		// 吹き出し出すまで待機
		//-----------------------
		// カットイン演出終わるまで演出待ち
		//-----------------------

		if( units[cardIndex].Rarity <= (int)GACHA_RARITY.R )
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_N_R, 1 );
		}
		else if( units[cardIndex].Rarity == (int)GACHA_RARITY.Sr )
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_SR, 1 );
		}
		else if( units[cardIndex].Rarity == (int)GACHA_RARITY.Ssr )
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_UR, 1 );
		}


		yield return new WaitForSeconds( 0.32f );
		makeUIBalloon();
	}

	void makeCharaEffect()
	{
		GameObject charaEffectPrefab = null;
		// N, R and Sr map to effects 0–2, and any other rarity uses GachaCharaEffect3.
		if( units[cardIndex].Rarity == (int)GACHA_RARITY.N )
		{
			charaEffectPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaCharaEffect0" );
		}
		else if( units[cardIndex].Rarity == (int)GACHA_RARITY.R )
		{
			charaEffectPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaCharaEffect1" );
		}
		else if( units[cardIndex].Rarity == (int)GACHA_RARITY.Sr )
		{
			charaEffectPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaCharaEffect2" );
		}
		else
		{
			charaEffectPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaCharaEffect3" );
		}
		charaEffect = WhCommon.AddChild( GachaRoot, charaEffectPrefab );
	}

	void makeUIRarity()
	{
		GameObject rarityPrefab = null;
		// Beasts have no N case, so any rarity other than R or Sr, N included, uses
		// GachaUIRarityDra3.
		if( units[cardIndex].IsBeast )
		{
			if( units[cardIndex].Rarity == (int)GACHA_RARITY.R )
			{
				rarityPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIRarityDra1" );
			}
			else if( units[cardIndex].Rarity == (int)GACHA_RARITY.Sr )
			{
				rarityPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIRarityDra2" );
			}
			else
			{
				rarityPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIRarityDra3" );
			}
		}
		else
		{
			if( units[cardIndex].Rarity == (int)GACHA_RARITY.N )
			{
				rarityPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIRarity0" );
			}
			else if( units[cardIndex].Rarity == (int)GACHA_RARITY.R )
			{
				rarityPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIRarity1" );
			}
			else if( units[cardIndex].Rarity == (int)GACHA_RARITY.Sr )
			{
				rarityPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIRarity2" );
			}
			else
			{
				rarityPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIRarity3" );
			}
		}
		rarity = WhCommon.AddChild( Root, rarityPrefab );
	}

	void makeUIBalloon()
	{
		// Fills the cost, the name and either the beast's flavour text or the card's appear line.
		// The unit is cast according to IsBeast, so that flag must agree with the runtime type.
		// Only the first matching rarity flag turns on a frame, and none is shown if no flag
		// matches.
		var unit = units[cardIndex];
		var balloonPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaUIBalloon" );
		balloon = NGUITools.AddChild( Root, ResourceUtil.LoadPrefab( "Gacha/GachaUIBalloon" ) );

		var balloonCost = balloon.transform.Find( "Balloon/Cost" ).GetComponent<UILabel>();
		balloonCost.text = unit.Cost.ToString();

		var balloonName = balloon.transform.Find( "Balloon/Name" ).GetComponent<UILabel>();
		balloonName.text = unit.Label;

		var balloonText = balloon.transform.Find( "Balloon/Text" ).GetComponent<UILabel>();

		if( unit.IsBeast )
		{
			balloonText.text = ( (Beast)unit ).FlavorText;
		}
		else
		{
			balloonText.text = ( (Card)unit ).TalkAppear;
		}

		if( unit.IsNormal )
		{
			balloon.transform.Find( "Balloon/Frame/N" ).gameObject.SetActive( true );
		}
		else if( unit.IsRare )
		{
			balloon.transform.Find( "Balloon/Frame/R" ).gameObject.SetActive( true );
		}
		else if( unit.IsSuperRare )
		{
			balloon.transform.Find( "Balloon/Frame/SR" ).gameObject.SetActive( true );
		}
		else if( unit.IsUltraRare || unit.IsLegend )
		{
			balloon.transform.Find( "Balloon/Frame/UR" ).gameObject.SetActive( true );
		}
	}


	// 剣抜くシーケンス 連ガチャ
	IEnumerator phaseDrawSword_sequence()
	{
		// The light, ray and orb ring are built before the swipe but kept inactive. They become
		// visible 0.16 s after the swipe, once the ring has received the pre-built orbs.
		var light0StartPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight0RenStart" );
		GameObject light0Start = WhCommon.AddChild( GachaRoot, light0StartPrefab );

		var ray0Prefab = ResourceUtil.LoadPrefab( "Gacha/GachaRayRen0" );
		var ray0 = WhCommon.AddChild( GachaRoot, ray0Prefab );

		createOrbRen_sequence( orbAppearRank );

		light0Start.SetActive( false );
		ray0.SetActive( false );
		orbsRen.SetActive( false );

		yield return StartCoroutine( startWaitSwipe() );

		//最後だけボタン演出
		if( m_GachaType == Gacha.FUNC.Dart && m_DartsMaxStep == m_DartsStepCount )
		{
			m_DartsStepUICtrl.gameObject.GetComponent<Animator>().Play( "Darts4thStepEnd" );
		}

		if( devilCutin )
		{
			devilCutin = false;

			swordAnimator.SetTrigger( "touchUp" );

			yield return StartCoroutine( phaseCutinDevil() );

			yield return StartCoroutine( startWaitSwipe() );
		}

		// The skip button is offered only in multi-draws. It becomes visible as the rotation
		// starts.
		AllSkipButton.SetActive( true );

		GachaStartAnimator.SetTrigger( "rotate_start" );

		StartCoroutine( deleteCircleAndSword() );
		yield return new WaitForSeconds( 0.16f );

		light0Start.SetActive( true );
		ray0.SetActive( true );
		orbsRen.SetActive( true );
		movePreInstantiateOrb_sequence();

		// The timings match the single draw, but with the Ren prefabs. NorR ends at 0.24 s. SR
		// ends at 1.33 s. UR goes through a middle light and reaches the final light at 2.33 s.
		if( orbAppearRank == ORB_APPEAR_RANK.NorR )
		{
			yield return new WaitForSeconds( 0.24f );
			Destroy( light0Start );
			var light0EndPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight0RenEnd" );
			WhCommon.AddChild( GachaRoot, light0EndPrefab );
		}
		else if( orbAppearRank == ORB_APPEAR_RANK.SR )
		{
			yield return new WaitForSeconds( 1.33f );
			Destroy( light0Start );
			var light1EndPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight1RenEnd" );
			WhCommon.AddChild( GachaRoot, light1EndPrefab );
		}
		else if( orbAppearRank == ORB_APPEAR_RANK.UR )
		{
			yield return new WaitForSeconds( 1.33f );

			Destroy( light0Start );
			var light1MiddlePrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight1RenMiddle" );
			GameObject light1Middle = WhCommon.AddChild( GachaRoot, light1MiddlePrefab );

			yield return new WaitForSeconds( 1f );

			Destroy( light1Middle );
			var light2EndPrefab = ResourceUtil.LoadPrefab( "Gacha/GachaLight2RenEnd" );
			WhCommon.AddChild( GachaRoot, light2EndPrefab );
		}

		StartCoroutine( phaseAppearColorOrb_sequence() );
	}

	void createOrbRen_sequence( ORB_APPEAR_RANK orbAppearRank )
	{
		// Letters A, B and C stand for NorR, SR and UR. Only counts 2, 4, 5, 6, 8, 10 and 11 have
		// a ring prefab: 10 UR units load "Gacha/GachaOrb10RenC". Any other count logs an error
		// and leaves path empty before the load.
		var letter = "A";
		if( orbAppearRank == ORB_APPEAR_RANK.SR )
		{
			letter = "B";
		}
		else if( orbAppearRank == ORB_APPEAR_RANK.UR )
		{
			letter = "C";
		}

		GameObject prefab = null;
		string path = string.Empty;
		switch( units.Count )
		{
			case 2:
				path = string.Format( "Gacha/GachaOrb2Ren{0}", letter );
				break;
			case 4:
				path = string.Format( "Gacha/GachaOrb4Ren{0}", letter );
				break;
			case 5:
				path = string.Format( "Gacha/GachaOrb5Ren{0}", letter );
				break;
			case 6:
				path = string.Format( "Gacha/GachaOrb6Ren{0}", letter );
				break;
			case 8:
				path = string.Format( "Gacha/GachaOrb8Ren{0}", letter );
				break;
			case 10:
				path = string.Format( "Gacha/GachaOrb10Ren{0}", letter );
				break;
			case 11:
				path = string.Format( "Gacha/GachaOrb11Ren{0}", letter );
				break;
			default:
				Debug.LogError( "対応していない連ガチャ" );
				break;
		}
		prefab = ResourceUtil.LoadPrefab( path );

		orbsRen = WhCommon.AddChild( GachaRoot, prefab );
	}

	void createSihouette_sequence()
	{
		GameObject prefab = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModelSilhouette" );
		// Adds one silhouette per unit, under slots numbered from 1. The {0:00} index is used
		// twice, so i = 3 targets "Rotate03/J_GachaOrb03".
		for( int i = 1; i < units.Count + 1; i++ )
		{
			var j_orb = orbsRen.transform.Find( string.Format( "J_Orb_Root/J_Orb/Rotate{0:00}/J_GachaOrb{0:00}", i ) ).gameObject;
			var go = WhCommon.AddChild( j_orb, prefab );

			go.name = "orb";
			orbShilhouettes.Add( go );
		}
	}

	// カラーオーブ出現、光を消してシーン演出、キャラ登場
	IEnumerator phaseAppearColorOrb_sequence()
	{
		// Starts 3.25 s after the lights. Each pass shows one card: it slides the previous
		// character out, clears its UI, rotates the ring to "Orb_RenRotation{cardIndex+1}", plays
		// the optional fairy cutin, opens the orb, shows the character and waits for a tap.
		// cardIndex stops at units.Count-1 and m_IsEnd is set instead, so the loop ends through
		// m_IsEnd.
		yield return new WaitForSeconds( 1.08f + 2.17f );

		while( cardIndex != colorOrbs.Count && !m_IsEnd )
		{
			if( cardIndex > 0 )
			{
				if( units[cardIndex - 1].IsBeast )
				{
					CharaDras[cardIndex - 1].GetComponent<Animator>().Play( "CharaSlide" );
				}
				else
				{
					Charas[cardIndex - 1].GetComponent<Animator>().Play( "CharaSlide" );
				}

				Destroy( rarity );
				Destroy( balloon );
				Destroy( charaEffect );

				orbsRen.GetComponent<Animator>().Play( string.Format( "Orb_RenRotation{0}", cardIndex + 1 ) );
				yield return new WaitForSeconds( .333f );
			}


			if( fairyCutins[cardIndex] )
			{
				yield return StartCoroutine( phaseFairyCutin() );
			}

			m_EnumratorOpenOrb = openOrb();
			yield return StartCoroutine( m_EnumratorOpenOrb );

			//-----------------------
			// 候補　出現演出（連ガチャのみ？）
			//--------------
			m_EnumratorphaseAppearChara = phaseAppearChara();
			yield return StartCoroutine( m_EnumratorphaseAppearChara );

			// On the last card m_IsEnd is set before the tap wait. onTap sees it and calls end();
			// earlier taps only let the loop continue.
			if( units.Count - 1 > cardIndex )
			{
				cardIndex++;
			}
			else
			{
				m_IsEnd = true;
			}
			yield return StartCoroutine( startWaitTap() );
		}
	}

	void preInstatiateOrbs()
	{
		// For a fairy unit the orb is one tier below its usual one: Sr gets GachaOrbModel1 or
		// GachaDraEgg0. Other rarities get GachaOrbModel2 or GachaDraEgg1. phaseFairyCutin swaps
		// in the real tier later. idx keeps pace with units so that fairyCutins[idx] belongs to
		// the same unit.
		GameObject normalOrb = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel0" );
		GameObject rare1Orb = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel1" );
		GameObject rare2Orb = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel2" );
		GameObject rare3Orb = ResourceUtil.LoadPrefab( "Gacha/GachaOrbModel3" );

		GameObject eggNormalOrb = ResourceUtil.LoadPrefab( "Gacha/GachaDraEgg0" );
		GameObject eggRare1Orb = ResourceUtil.LoadPrefab( "Gacha/GachaDraEgg1" );
		GameObject eggRare2Orb = ResourceUtil.LoadPrefab( "Gacha/GachaDraEgg2" );

		var idx = 0;
		foreach( var unit in units )
		{
			GameObject prefab = null;

			if( unit.IsBeast )
			{
				if( fairyCutins[idx] )
				{
					if( unit.Rarity == (int)GACHA_RARITY.Sr )
					{
						prefab = eggNormalOrb;
					}
					else
					{
						prefab = eggRare1Orb;
					}
				}
				else if( unit.Rarity == (int)GACHA_RARITY.R )
				{
					prefab = eggNormalOrb;
				}
				else if( unit.Rarity == (int)GACHA_RARITY.Sr )
				{
					prefab = eggRare1Orb;
				}
				else
				{
					prefab = eggRare2Orb;
				}
			}
			else
			{
				if( fairyCutins[idx] )
				{
					if( unit.Rarity == (int)GACHA_RARITY.Sr )
					{
						prefab = rare1Orb;
					}
					else
					{
						prefab = rare2Orb;
					}
				}
				else if( unit.Rarity == (int)GACHA_RARITY.N )
				{
					prefab = normalOrb;
				}
				else if( unit.Rarity == (int)GACHA_RARITY.R )
				{
					prefab = rare1Orb;
				}
				else if( unit.Rarity == (int)GACHA_RARITY.Sr )
				{
					prefab = rare2Orb;
				}
				else
				{
					prefab = rare3Orb;
				}
			}



			GameObject go = NGUITools.AddChild( OrbShelter, prefab );
			preInstantiatedOrbs.Add( go );
			idx++;
		}
	}

	void movePreInstantiateOrb_sequence()
	{
		var i = 0;
		foreach( var pre in preInstantiatedOrbs )
		{
			// Fills the ring in reverse. Unit i goes to slot units.Count - i, so with 10 units,
			// unit 0 sits in J_GachaOrb10 and unit 9 in J_GachaOrb01. colorOrbs still follows unit
			// order.
			var orb = orbsRen.transform.Find( string.Format( "J_Orb_Root/J_Orb/Rotate{0:00}/J_GachaOrb{0:00}", units.Count - i ) ).gameObject;
			// After reparenting, the local position is zeroed so each orb sits exactly on its ring
			// slot.
			pre.transform.parent = orb.transform;
			pre.transform.localPosition = new Vector3( 0, 0, 0 );

			// オーブにLookAtCameraとタグを追加
			pre.GetComponent<LookAtCamera>().camera = Cam3;
			pre.name = "orb";
			colorOrbs.Add( pre );

			i++;
		}
	}

	IEnumerator deleteCircleAndSword()
	{
		// The 3.5 s delay lets the sword and circle swipe animations play out before the objects
		// are destroyed.
		yield return new WaitForSeconds( 3.5f );
		Destroy( circle );
		Destroy( sword );
	}
	#endregion

	#region 独自メソッド

	#region スワイプ関係
	void onSwiping( SwipeInfo swipeInfo )
	{
		if( isWaitSwipe )
		{
			// スワイプ上下方向へ
			Vector2 startPoint = swipeInfo.startPoint;
			Vector2 endPoint = swipeInfo.endPoint;

			// Scales both points to a 720×1280 reference, so the 150-unit threshold does not
			// depend on the device. Example: on a 1080×1920 screen, y 300 to 600 becomes 200 to
			// 400, a distance of 200, which passes.
			startPoint.x *= 720f / Screen.width;
			startPoint.y *= 1280f / Screen.height;
			endPoint.x *= 720f / Screen.width;
			endPoint.y *= 1280f / Screen.height;

			float distance = ( startPoint - endPoint ).magnitude;
			if( distance > 150f )
			{
				var angle = swipeInfo.angle;
				// Only a swipe angle within 22.5 of 90 counts; other directions are ignored even
				// when they are long enough.
				if( ( 67.5f < angle ) && ( angle < 112.5f ) )
				{
					onDrawSword();
				}
			}
		}
	}

	void onDrawSword()
	{
		// Clearing isWaitSwipe makes the swipe, touch-down and touch-up handlers ignore input
		// until the next startWaitSwipe.
		swiped = true;
		isWaitSwipe = false;
	}
	#endregion

	// 0.5秒以内の操作に反応するメソッド
	void onTap( Vector2 pos )
	{
		// The tap is consumed only while isWaitTap is true. A single draw ends on the first tap,
		// and a multi-draw ends only after m_IsEnd is set.
		if( isWaitTap )
		{
			isWaitTap = false;
			tapped = true;

			if( units.Count == 1 )
			{
				end();
			}
			else if(m_IsEnd){
				end();
			}
		}
	}

	void onTouchDown( Vector2 pos )
	{
		if( isWaitSwipe )
		{
			swordAnimator.SetTrigger( "touchDown" );

			// 終了判定はしないのでisWaitSwipeのフラグは解除しない
		}
	}

	void onTouchUp( Vector2 pos )
	{
		if( isWaitSwipe )
		{
			// Releasing a touch while waiting also counts as drawing the sword, so a full swipe is
			// not required.
			onDrawSword();
		}
	}

	#region スワイプ・タップ待ち処理

	// スワイプ待ち周り
	public void ActiveSwipeAlert()
	{
		// Re-shows the swipe prompt if it exists; startWaitSwipe hides the prompt during
		// tutorials.
		if( swipeAlert != null )
		{
			swipeAlert.SetActive( true );
		}
	}

	IEnumerator startWaitSwipe()
	{
		// Resets the flags, shows the prompt and polls every frame until a swipe or release sets
		// swiped. For Wonder, Dart and Stamp the prompt's pull-sword UI is turned off.
		swiped = false;
		isWaitSwipe = true;
		var prefab = ResourceUtil.LoadPrefab( "Gacha/GachaUISwipe" );
		swipeAlert = WhCommon.AddChild( Root, prefab );

		// Wonderでないならプル→スワイプに戻す
		if( m_GachaType == Gacha.FUNC.Wonder || m_GachaType == Gacha.FUNC.Dart || m_GachaType == Gacha.FUNC.Stamp )
		{
			swipeAlert.GetComponent<GachaUISwipeCtrl>().SetEnableUIPullSowrd( false );
		}

		//チュートリアルのみ非表示
		if( WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial )
		{
			swipeAlert.SetActive( false );
		}

		while( !swiped )
		{
			yield return null;
		}
		Destroy( swipeAlert );

		//魔王と戦うならここで処理を分ける処理ここで終わりーーーー
		if( devilCutin )
		{
			yield break;
		}

		// スワイプしたらstartAnimation1起動
		// 常時再生しているSEをストップ
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM( AudioManager.BGM.None );

		// 練習用SE再生
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_02, 1 );
		if( units.Count > 1 )
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_Lot2, 1 );
		}
		else
		{
			WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE( AudioManager.GACHA_SE.Gacha_Lot, 1 );
		}

		swordAnimator.SetTrigger( "swipe" );
		circle.GetComponent<Animator>().SetTrigger( "swipe" );
		m_Bg.GetComponent<Animator>().enabled = true;

	}

	IEnumerator startWaitTap()
	{
		// The touch suggestion stays on screen until onTap sets tapped, then it is destroyed.
		tapped = false;
		isWaitTap = true;
		m_UiSuggestTouch = WhCommon.AddChild( Root, ResourceUtil.LoadPrefab( "Powerup/UISuggestTouch" ) );

		while( !tapped )
		{
			yield return null;
		}
		Destroy( m_UiSuggestTouch );
	}

	#endregion

	// 終わる時の動作をここに書く
	void end()
	{
		//終了処理を始めたらタップ反応してほしくない
		cleartGestureEvent();

		// In a tutorial, control goes back to the TutorialManager. Otherwise the gacha type
		// decides: Panel and Scratch go through removeNormalGachaPfb, and Wonder, Stamp, Lottery
		// and non-final Dart steps reset and start their own follow-up. The last dart step and any
		// other type return to the gacha page.
		if( WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial )
		{
			WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume( 0f );
		}
		else
		{
			switch( m_GachaType )
			{
				case Gacha.FUNC.Panel:
					normalGachaReset( removeNormalGachaPfb );
					break;
				case Gacha.FUNC.Wonder:
					normalGachaReset( startWonderGacha );
					break;
				case Gacha.FUNC.Scratch:
					normalGachaReset( removeNormalGachaPfb );
					break;
				case Gacha.FUNC.Dart:
					if( m_DartsStepCount == m_DartsMaxStep )
					{
						var value = WhSingletonMonoBehaviour<DataManager>.Instance.GetBeforeSceneParam( "GachaEffect" );
						WhSingletonMonoBehaviour<PageManager>.Instance.GoScene( "01_Home", "Prefab/Page/GachaPage", value, PageManager.REFRESH_TYPE.Force, false, true );
					}
					else
					{
						normalGachaReset( startDartsGacha );
					}
					break;
				case Gacha.FUNC.Stamp:
					normalGachaReset( startStampGacha );
					break;
				case Gacha.FUNC.Lottery:
					normalGachaReset( startSlimeGacha );
					break;
				default:
					var value0 = WhSingletonMonoBehaviour<DataManager>.Instance.GetBeforeSceneParam( "GachaEffect" );
					WhSingletonMonoBehaviour<PageManager>.Instance.GoScene( "01_Home", "Prefab/Page/GachaPage", value0, PageManager.REFRESH_TYPE.Force, false, true );
					break;
			}
		}
	}

	/// <summary>
	/// Stops the BGM and fades the sound-effect source to zero over 0.5 s before stopping it.
	/// </summary>
	void normalGachaReset( Action nextCall )
	{
		// シーンごとにリセットして生成
		WhSingletonMonoBehaviour<AudioManager>.Instance.PlayBGM( AudioManager.BGM.None );

		// BGS再生
		TweenParms tp2 = new TweenParms();
		tp2.Prop( "volume", 0 ).Ease( EaseType.Linear ).OnComplete(
					delegate () {
						WhSingletonMonoBehaviour<AudioManager>.Instance.seAudioSource.Stop();
					}
				);
		HOTween.To( WhSingletonMonoBehaviour<AudioManager>.Instance.seAudioSource, 0.5f, tp2 );

		// The skip path stops every coroutine on this page, including the reveal chain, then runs
		// the flash transition before calling nextCall.
		if( m_IsSkip )
		{
			StopAllCoroutines();
			AllSkipButton.SetActive( false );
			StartCoroutine( skipEnd_ContinueNextGacha( nextCall ) );
			return;
		}

		// キャラの削除を兼ねたキャラスライドアニメーション
		Animator animChar = CurrentChara.GetComponent<Animator>();
		// Slides the current character out and hides the UI. The list fields are passed directly
		// rather than through the lazy properties, so lists that were never built stay null and
		// are skipped.
		animChar.Play( "CharaSlide" );

		// UIレアリティ、吹き出し削除
		if( this.balloon )
		{
			this.balloon.SetActive( false );
		}
		if( this.rarity )
		{
			this.rarity.SetActive( false );
		}
		if( this.charaEffect )
		{
			this.charaEffect.SetActive( false );
		}
		if( this.AllSkipButton )
		{
			this.AllSkipButton.SetActive( false );
		}

		// オブジェクト削除
		visibleListObject( charas, false );
		visibleListObject( charaDras, false );
		visibleListObject( colorOrbs, false );

		// シーン固有の処理を起動
		StartCoroutine( start_ContinueNextGacha( nextCall ) );
	}

	IEnumerator skipEnd_ContinueNextGacha( Action call )
	{
		yield return null;
		// Flash A covers the screen while the UI, the characters, the orbs and every object tagged
		// "GachaSkipDestroy" are hidden. Flash B plays as nextCall starts.
		var go = WhCommon.AddChild( this.Root, ResourceUtil.LoadPrefab( "PanelGacha/GachaUIPanelFlash" ) );
		Animator anim = go.GetComponent<Animator>();
		anim.Play( "UIFlashA" );

		yield return new WaitForSeconds( 0.3f );

		// UIレアリティ、吹き出し削除
		if( this.balloon )
		{
			this.balloon.SetActive( false );
		}
		if( this.rarity )
		{
			this.rarity.SetActive( false );
		}
		if( this.charaEffect )
		{
			this.charaEffect.SetActive( false );
		}

		if( this.m_UiSuggestTouch )
		{
			this.m_UiSuggestTouch.SetActive( false );
		}
		// オブジェクト削除
		visibleListObject( this.charas, false );
		visibleListObject( this.charaDras, false );
		visibleListObject( this.colorOrbs, false );
		yield return null;
		{
			GameObject[] gos = GameObject.FindGameObjectsWithTag( "GachaSkipDestroy" );
			foreach( var destroys in gos )
			{
				destroys.SetActive( false );
				GameObject.Destroy( destroys );
			}
		}

		//背景を退場させる
		this.gachaStartAnimator.Play( "BGRotatePanel" );

		anim.Play( "UIFlashB" );
		//次のガチャ表示処理を呼び出し
		call();
	}
	IEnumerator start_ContinueNextGacha( Action call )
	{
		//次のガチャ表示処理を呼び出し
		yield return new WaitForSeconds( 0.3f );
		call();
	}

	// 負荷軽減のため画面外に移動させるなどの処理を行うか、
	// ファイル名を格納しておいて読み込みなどを行うかする必要あった？
	void visibleListObject( List<GameObject> list, bool visible )
	{
		// A null list is skipped, as are null or destroyed entries.
		if( list == null )
		{
			return;
		}
		for( int i = 0; i < list.Count; i++ )
		{
			if( list[i] != null )
			{
				list[i].SetActive( false );
			}
		}
	}

	// 切断
	void OnDestroy()
	{
		// Removes the static Gesture handlers so the events no longer reference this page. It also
		// drops the manager references and asks Unity to unload unused assets.
		cleartGestureEvent();
		m_WonderGachaManager = null;
		m_WonderGachaRoom = null;
		m_ScratchGachaManager = null;
		m_ScratchGachaRoot = null;
		Resources.UnloadUnusedAssets();
	}

	#endregion

	#region 通常ガチャ・パネルガチャ・連ガチャ

	/// <summary>
	/// 通常ガチャ演出の後、ガチャ種別ごとの演出を起動
	/// </summary>
	void removeNormalGachaPfb()
	{
		// Reached from end() for Panel and Scratch. It switches on the type again to start the
		// matching follow-up.
		switch( m_GachaType )
		{
			case Gacha.FUNC.Panel:
				Coroutine panelGacha = initPanelGacha();
				break;
			case Gacha.FUNC.Scratch:
				startScratchGacha();
				break;
		}
	}

	/// <summary>
	/// パネルガチャ用の初期化
	/// </summary>
	Coroutine initPanelGacha()
	{
		return StartCoroutine( initPanelGachaSequence() );
	}

	/// <summary>
	/// パネルガチャ用の初期化の連続処理
	/// </summary>
	IEnumerator initPanelGachaSequence()
	{
		// Waits 0.6 s, then takes the winning panel out of the opened list and picks the item
		// table. It loads the panel textures into material slot 1 one by one, then the icon
		// textures, flips the opened panels face-down and works out the unopened list. Last, it
		// loads the hit item texture and starts the roulette.
		yield return new WaitForSeconds( 0.6f );//遅延してるだけ　カードオーブとギャップがあったほうがかっこいいから

		this.checkOpendIDs();

		if( m_PanelGachaRounded == 0 )
		{
			m_panelItemIDs = m_PanelGachaItemIDs1;
		}
		else
		{
			m_panelItemIDs = m_PanelGachaItemIDs2;
		}

		//パネルガチャのボール用テクスチャをダウンロード
		for( int i = 0; i < m_PanelParentPfbCtrl.panels.Length; i++ )
		{
			// m_panelItemIDs needs at least one entry per panel, and the icon table
			// m_PanelGachaItemIDs2 one per textured object.
			Item item = Item.Models.Find( m_panelItemIDs[i]["item_id"] );
			var panelmat = m_PanelParentPfbCtrl.panels[i].renderer.materials[1];
			yield return StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture( item, ICON_PING_TYPE.Small, panelmat ) );
		}
		yield return null;

		//下部のアイコン（当たり以外）のテクスチャを先に設定しておく
		for( int i = 0; i < m_PanelParentPfbCtrl.m_HasTextureGos.Length; i++ )
		{
			Item item = Item.Models.Find( m_PanelGachaItemIDs2[i]["item_id"] );
			Material itemmat = m_PanelParentPfbCtrl.m_HasTextureGos[i].renderer.material;
			yield return StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture( item, ICON_PING_TYPE.Small, itemmat ) );
		}
		yield return null;

		//最初は飛ぶオブを残して全て裏向きにしておく Openedsで指定
		for( int i = 0; i < m_opendIDs.Count; i++ )
		{
			int panelNum = m_opendIDs[i];
			var t = m_PanelParentPfbCtrl.panels[panelNum].transform;
			var angle = t.localEulerAngles;
			// Setting x to -180 turns an opened panel face-down, while its y and z are kept.
			t.localEulerAngles = new Vector3( -180f, angle.y, angle.z );
		}
		yield return null;

		//Openedsからガチャ中のNotOPENを割り出す
		for( int i = 0; i < 9; i++ )
		{
			bool input = true;
			for( int j = 0; j < m_opendIDs.Count; j++ )
			{
				if( i == m_opendIDs[j] )
				{
					input = false;
					break;
				}
			}
			if( input )
			{
				m_notOpendList.Add( i );
			}
		}

		Item hitItem = Item.Models.Find( m_panelItemIDs[m_HitNumber]["item_id"] );

		yield return StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture( hitItem, ICON_PING_TYPE.Small, m_PanelGetPfbCtrl.m_Texture ) );
		yield return null;
		//パネルガチャの演出進行管理
		Coroutine startPanelGachaSeq = startPanelGacha();
	}

	/// <summary>
	/// 当たり抽選の演出にかかわる処理の起動
	/// </summary>
	Coroutine startPanelGacha()
	{
		return StartCoroutine( startRouletDeterminesTarget() );
	}

	/// <summary>
	/// 自前HOTwenn.goToと、Enumerator.waitの連結を行って抽選漏れに対応する追加演出
	/// </summary>
	IEnumerator startRouletDeterminesTarget()
	{
		// Runs the roulette as a per-frame state machine, yielding once per pass, and leaves the
		// page when end_state is reached. m_Duration and m_SEPitch are public fields, which
		// HOTween.To reaches by name.
		float rouletMinTmp = this.m_RouletMinDulationTime;
		m_SEPitch = 0.7f;
		this.tapped = false;

		m_PanelGachaState = PanelGachaState.panelGachaEnter_state;
		m_Duration = m_RouletMaxDulationTime;
		//アニメーター用のコンポーネント　再生中のアニメーション取ってくるのに使う

		animLimina = m_PanelParentPfbCtrl.m_Limina.GetComponent<Animator>();
		animBallon = m_PanelParentPfbCtrl.m_BalloonRoot.GetComponent<Animator>();

		// 減速開始ルーレットから決定和の初期値の計算
		this.m_RouletMinDulationTime = m_opendIDs.Count <= 0 ? m_RouletMinDulationTime : m_RouletMinDulationTime + ( ( m_RouletMaxDulationTime - 0.7f - m_RouletMinDulationTime ) / 8.0f ) * ( m_opendIDs.Count );
		this.m_decelateInterval = (int)( m_decelateInterval * ( 1 - rouletMinTmp ) / ( 1 - m_RouletMinDulationTime ) );

		//ルーレット移動継続条件
		bool isRouletmove = true;

		// 初期値はアクセル初回
		bool isFirstAccelerate = true;
		bool isFirstDecelate = true;
		bool isFaceChangeRare = true;
		int current_count = 1;
		int max_count = m_notOpendList.Count;
		// With the defaults this gives 8 % 1 + 0 - 2 = -2, clamped to 0. The clamp keeps the
		// slowdown start inside the unopened list.
		int tmp = m_decelateInterval % m_notOpendList.Count + m_notOpendList.IndexOf( m_HitNumber ) - 2;
		int decelateStartPos = 0;
		if( tmp >= m_notOpendList.Count )
		{
			decelateStartPos = m_notOpendList.Count - 1;
		}
		else if( tmp < 0 )
		{
			decelateStartPos = 0;
		}
		else
		{
			decelateStartPos = tmp;
		}
		float deltaDecVelocity = 0;
		// With the defaults this is (0.8 - 0.1) / 8 = 0.0875 per step. The hit state grows the
		// interval by this amount until it reaches the max again.
		deltaDecVelocity = ( m_RouletMaxDulationTime - m_RouletMinDulationTime ) / m_decelateInterval;
		int decelate_count = 0;

		m_MaohFacePre = m_PanelParentPfbCtrl.m_MaohFacialExpression[0];

		while( isRouletmove )
		{
			m_passedTime += Time.deltaTime;
			switch( m_PanelGachaState )
			{
				case PanelGachaState.panelGachaEnter_state:
				{
					//マオーの顔変更 真ん中のオーブを30パネル状態の際は出さない
					if( m_opendIDs.Count == 8 )
					{
						// Only in the all-opened case does the Maoh face switch before the frame
						// animation. The other case shows the pre-slot balloon after the 0.8 s
						// wait.
						changeMaohFace( m_MaohFacePre, m_PanelParentPfbCtrl.m_MaohFacialExpression[3] );
					}
					m_PanelGachaAnimator.enabled = true;
					m_PanelGachaAnimator.Play( "FrameStart" );
					yield return new WaitForSeconds( 0.8f );//--------------まほう陣が上がってパネルが登場する点滅くらいまでをカバー

					if( m_opendIDs.Count != 8 )
					{
						maohBallooonCangeIsExit( null, m_PanelParentPfbCtrl.m_MaohText_BeforeSlot );
					}
					m_PanelGachaState = PanelGachaState.fairyFly_state;
					break;
				}
				case PanelGachaState.fairyFly_state:
				{
					//まだ掲示されていない（NotOPen）の一つ目へカーソル移動
					Vector3 targetpos4Limina = m_PanelParentPfbCtrl.panels[m_notOpendList[0]].transform.parent.transform.parent.transform.localPosition;
					m_PanelParentPfbCtrl.m_Cursol.transform.localPosition = targetpos4Limina;
					m_PanelParentPfbCtrl.m_Limina.SetActive( false );
					m_PanelParentPfbCtrl.m_Limina.SetActive( true );
					animLimina.enabled = true;
					animLimina.Play( "PanelLiminaEnter" );
					if( m_opendIDs.Count == 8 )              //パネルオールオープン状態からの再挑戦-------------------20paxのフェイスへの移行ロジック

					{
						yield return new WaitForSeconds( 0.5f );
						maohBallooonCangeIsExit( null, m_PanelParentPfbCtrl.m_MaohText_LastGift );
						yield return new WaitForSeconds( 0.5f );
						m_PanelGachaState = PanelGachaState.fairyFlyaway_state;
					}
					else
					{
						yield return new WaitForSeconds( 1.0f );
						StartCoroutine( maohBalloonChangeIsExitEnter( m_MaohTxtPre, m_PanelParentPfbCtrl.m_MaohText_Sloting, 0.5f ) );

						m_PanelGachaState = PanelGachaState.accelerate_state;
					}
					break;
				}
				case PanelGachaState.accelerate_state:
				{
					// Tweens run on the first frame only: the interval eases from 0.8 down to the
					// min value over m_AcceDecDuration, and the pitch from 0.7 to 1. The interval
					// tween's completion switches to retention.
					if( isFirstAccelerate )
					{
						isFirstAccelerate = false;
						TweenParms acceParm = new TweenParms();
						TweenParms pitchParm = new TweenParms();
						acceParm.Prop( "m_Duration", m_RouletMinDulationTime );
						acceParm.Ease( EaseType.EaseInSine );
						acceParm.OnComplete( delegate () {
							m_PanelGachaState = PanelGachaState.retention_state;
						} );
						Tweener acceIntervalTween = HOTween.To( this, m_AcceDecDuration, acceParm );
						pitchParm.Prop( "m_SEPitch", 1 );
						pitchParm.Ease( EaseType.EaseInSine );
						Tweener sePitchTween = HOTween.To( this, m_AcceDecDuration, pitchParm );
					}
					if( m_Duration < m_passedTime )
					{
						m_passedTime = 0f;
						this.coursolMove( current_count );
						m_AudioCCC.ShotSE( AudioManager.GACHA_SE.Gacha_Panel_Select02.ToString(), m_SEPitch, 1f, false );

						// The cursor position wraps at max_count. With one unopened panel, the
						// starting value 1 makes coursolMove return early and then wraps to 0,
						// which is where it stays.
						current_count = current_count >= max_count - 1 ? 0 : current_count + 1;
					}
					break;
				}
				case PanelGachaState.retention_state:
				{
					m_retentionTime += Time.deltaTime;
					if( m_Duration <= m_passedTime )
					{
						m_passedTime = 0f;
						this.coursolMove( current_count );
						m_AudioCCC.ShotSE( AudioManager.GACHA_SE.Gacha_Panel_Select02.ToString(), 1f, 1f, false );
						current_count = current_count >= max_count - 1 ? 0 : current_count + 1;
						// Once m_Amount seconds have been spent at top speed, the next step
						// switches to deceleration.
						if( m_retentionTime > m_Amount ) { m_PanelGachaState = PanelGachaState.decelerate_state; }
					}
					break;
				}
				case PanelGachaState.decelerate_state:
				{
					if( m_Duration < m_passedTime )
					{
						this.coursolMove( current_count );
						m_AudioCCC.ShotSE( AudioManager.GACHA_SE.Gacha_Panel_Select02.ToString(), 1f, 1f, false );
						current_count = current_count >= max_count - 1 ? 0 : current_count + 1;
						// Slowing starts when the cursor reaches decelateStartPos. One increment
						// is added right away, so the first slow step already waits longer.
						if( current_count == decelateStartPos )
						{
							m_PanelGachaState = PanelGachaState.hit_state;
							//減速開始前に加算しておく
							m_Duration += deltaDecVelocity;
						}
						m_passedTime = 0f;
					}
					break;
				}
				case PanelGachaState.hit_state:
				{
					//減速
					if( m_Duration < m_passedTime )
					{
						m_Duration += deltaDecVelocity;
						// The roulette stops only after the interval is back at the max and the
						// cursor is on the winning panel. Until then it keeps cycling and slowing.
						if( m_Duration >= m_RouletMaxDulationTime )
						{
							if( m_notOpendList[current_count] == m_HitNumber )
							{
								m_PanelGachaState = PanelGachaState.fairyFlyaway_state;
							}
						}

						//tweeningが切れたらカーソル移動
						this.coursolMove( current_count );
						//========ここで音かえる
						if( m_PanelGachaState == PanelGachaState.fairyFlyaway_state )
						{
							m_AudioCCC.ShotSE( AudioManager.GACHA_SE.Gacha_Panel_SelectStop.ToString(), 1f, 1f, false );
						}
						else
						{
							m_AudioCCC.ShotSE( AudioManager.GACHA_SE.Gacha_Panel_Select02.ToString(), 1f, 1f, false );
						}



						// Once steps take longer than 0.5 s, the Maoh face and balloon follow the
						// rarity of the panel under the cursor. The "rare" value selects array
						// index rare - 1, so rare 3 uses index 2.
						if( m_Duration > 0.5f )
						{
							//ここで表情改変
							int faceIdx = m_notOpendList[current_count];
							var face = m_PanelParentPfbCtrl.m_MaohFacialExpression[m_panelItemIDs[faceIdx]["rare"] - 1];
							var maohBallon = m_PanelParentPfbCtrl.m_MaohTexts_Rarerity[m_panelItemIDs[faceIdx]["rare"] - 1];
							changeMaohFace( m_MaohFacePre, face );
							StartCoroutine( maohBalloonChangeIsExitEnter( m_MaohTxtPre, maohBallon ) );
						}


						//##↑チュートリアルとか以外で全部は埋まらない

						//スタートごちゃごちゃなんでここで0から数えるように置き換え
						current_count = current_count >= max_count - 1 ? 0 : current_count + 1;
						m_passedTime = 0f;
					}
					break;
				}
				case PanelGachaState.fairyFlyaway_state:
				{
					animLimina.Play( "PanelLiminaExit" );

					m_PanelGachaState = PanelGachaState.hitAnimEnter_state;

					break;
				}
				case PanelGachaState.hitAnimEnter_state:
				{
					m_PanelGetPfbCtrl.gameObject.SetActive( true );
					m_PanelGetAnimator.enabled = true;
					m_PanelGachaState = PanelGachaState.waitInput_state;
					// end() has already removed the page's regular handlers, so this subscription
					// is the only thing that can set tapped. It is removed in end_state.
					Gesture.onShortTapE += this.treasurSwipeCheck;
					this.tapped = false;

					if( m_UiSuggestTouch == null )
					{
						m_UiSuggestTouch = WhCommon.AddChild( this.Root, ResourceUtil.LoadPrefab( "Powerup/UISuggestTouch" ) );
					}

					m_UiSuggestTouch.SetActive( true );

					// SE再生

					string audiopath = string.Empty;
					// The hit sound is chosen by m_HitExpectedValue: 2 or less is normal, anything
					// above is rare.
					if( m_HitExpectedValue <= 2 ) { audiopath = AudioManager.GACHA_SE.Gacha_Panel_GetNormal.ToString(); }
					else { audiopath = AudioManager.GACHA_SE.Gacha_Panel_GetRare.ToString(); }


					m_AudioCCC.ShotSE( audiopath, 1f, 1f, false );

					yield return new WaitForSeconds( 0.35f );
					break;
				}
				case PanelGachaState.waitInput_state:
				{
					if( tapped )
					{
						m_UiSuggestTouch.SetActive( false );
						m_PanelGetAnimator.Play( "PanelGetEnd" );
						m_PanelGachaState = PanelGachaState.panelRevers_state;

						yield return new WaitForSeconds( 0.35f );
					}
					break;
				}
				case PanelGachaState.panelRevers_state:
				{
					// Plays the reverse animation on the winning panel's parent. With 8 or more
					// panels still in the opened list, the longer frame-renewal ending follows;
					// otherwise the plain exit runs.
					Animator panelAnim = m_PanelParentPfbCtrl.panels[m_HitNumber].transform.parent.gameObject.GetComponent<Animator>();
					panelAnim.enabled = true;
					panelAnim.Play( "PanelReverse" );

					if( m_opendIDs.Count >= 8 ) { m_PanelGachaState = PanelGachaState.nextGachaOpen_state; }
					else { m_PanelGachaState = PanelGachaState.panelGachaExit_state; }

					yield return new WaitForSeconds( 1.8f );
					break;
				}
				case PanelGachaState.nextGachaOpen_state:
				{
					//					周りの豪華演出が起動した後、まほう陣、スロットUI、カーソルが画面外に退場する演出を起動後、まほう陣のみまた正位置に戻ってくる演出を起動
					//最後の演出の後、背景が切り替わってゲームオーバー、ゲームクリアの画面が出る -----Animation
					animBallon.Play( "PanelBalloonExit" );
					//本来ならディアクティブにしちゃだめだけど終わったのでよし
					m_MaohTxtPre.SetActive( false );
					m_PanelGachaAnimator.Play( "FrameRenewal" );
					yield return new WaitForSeconds( 1.5f );
					changeMaohFace( m_MaohFacePre, m_PanelParentPfbCtrl.m_MaohFacialExpression[2] );
					maohBallooonCangeIsExit( m_MaohTxtPre, m_PanelParentPfbCtrl.m_MaohText_NextStep );

					yield return new WaitForSeconds( 1.5f );
					animBallon.Play( "PanelBalloonExit" );
					m_PanelGachaAnimator.Play( "FrameRenewalExit" );

					yield return new WaitForSeconds( 0.25f );
					m_PanelParentPfbCtrl.m_BalloonRoot.SetActive( false );

					yield return new WaitForSeconds( 1.25f );
					m_PanelGachaState = PanelGachaState.end_state;
					break;
				}
				case PanelGachaState.panelGachaExit_state:
				{
					// The plain ending switches the balloon 0.5 s in, then the frame ends after 2
					// s and the state changes after another 1 s.
					StartCoroutine( maohBalloonChangeIsExitEnter( m_MaohTxtPre, m_PanelParentPfbCtrl.m_MaohText_NextStep, 0.5f ) );
					yield return new WaitForSeconds( 2.0f );
					animBallon.Play( "PanelBalloonExit" );
					m_PanelGachaAnimator.Play( "FrameEnd" );
					yield return new WaitForSeconds( 1.0f );
					m_PanelGachaState = PanelGachaState.end_state;
					break;
				}
				case PanelGachaState.end_state:
				{
					isRouletmove = false;
					Gesture.onShortTapE -= this.treasurSwipeCheck;
					break;
				}
			}
			yield return null;
		}

		var param = WhSingletonMonoBehaviour<DataManager>.Instance.GetBeforeSceneParam( "GachaEffect" );        //----------エフェクト値渡し修正Key新しいの使いたくない
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene( "01_Home", "Prefab/Page/GachaPage", param, PageManager.REFRESH_TYPE.Force, false, true );
	}

	//パネル用関数
	private void treasurSwipeCheck( Vector2 pos )
	{
		tapped = true;
	}

	/// <summary>
	/// 宝箱移動演出
	/// </summary>
	/// <param name="posId"></param>
	private void coursolMove( int posId )
	{
		// Indices outside the unopened list are ignored. The cursor takes the panel's grandparent
		// x and y but keeps its own z.
		if( posId >= m_notOpendList.Count ) { return; }
		float tmpZ = m_PanelParentPfbCtrl.m_Cursol.transform.localPosition.z;
		Vector3 targetpos = m_PanelParentPfbCtrl.panels[m_notOpendList[posId]].transform.parent.transform.parent.transform.localPosition;
		m_PanelParentPfbCtrl.m_Cursol.transform.localPosition = new Vector3( targetpos.x, targetpos.y, tmpZ );
	}

	IEnumerator maohBalloonChangeIsExitEnter( GameObject pre, GameObject next, float delay = 0f )
	{
		// After the delay, the balloon's exit animation plays, and 0.07 s later the texts are
		// swapped and the enter animation plays. pre must not be null; the callers pass
		// m_MaohTxtPre, which an earlier switch has set.
		yield return new WaitForSeconds( delay );

		animBallon.enabled = true;
		animBallon.Play( "PanelBalloonExit" );
		yield return new WaitForSeconds( 0.07f );//退出終わるまで
		pre.SetActive( false );
		next.SetActive( true );
		m_MaohTxtPre = next;
		animBallon.Play( "PanelBalloonEnter" );
	}

	void maohBallooonCangeIsExit( GameObject pre, GameObject next )
	{
		// The immediate version, without the exit animation. A null pre is allowed, and next
		// becomes the new m_MaohTxtPre.
		animBallon.enabled = true;
		if( pre != null )
		{
			pre.SetActive( false );
		}
		next.SetActive( true );
		m_MaohTxtPre = next;
		animBallon.Play( "PanelBalloonEnter" );
	}

	void changeMaohFace( GameObject pre, GameObject next )
	{
		// Passing the same object does nothing. Otherwise next becomes opaque and active and is
		// recorded at once, while pre fades to alpha 0 over 0.2 s. After the fade the two faces
		// swap local positions and pre is hidden.
		if( pre == next ) return;

		var preColor = pre.renderer.material.color;
		var nextColor = next.renderer.material.color;
		var preLocalPos = pre.transform.localPosition;
		var nextLocalPos = next.transform.localPosition;
		next.renderer.material.color = new Color( nextColor.r, nextColor.g, nextColor.b, 1f );
		next.SetActive( true );
		m_MaohFacePre = next;

		TweenParms tp = new TweenParms();
		tp.Prop( "color", new Color( preColor.r, preColor.g, preColor.b, 0f ) ).Ease( EaseType.Linear ).OnComplete( delegate () {
			pre.transform.localPosition = nextLocalPos;
			next.transform.localPosition = preLocalPos;
			pre.SetActive( false );
		} );
		HOTween.To( pre.renderer.material, 0.2f, tp );
	}

	/// <summary>
	/// ガチャのパネルの結果をを見た限りに応じてパネル表示を変更
	/// </summary>
	private void checkOpendIDs()
	{
		// Takes the winning panel out of the opened list, so it starts face-up and appears in
		// m_notOpendList for the cursor to visit.
		for( int i = 0; i < m_opendIDs.Count; i++ )
		{
			if( m_HitNumber == m_opendIDs[i] ) { m_opendIDs.Remove( m_HitNumber ); }
		}
	}
	#endregion

	#region スライム用
	private void startSlimeGacha()
	{
		StartCoroutine( startSlimeGachaSequence() );
	}

	private IEnumerator startSlimeGachaSequence()
	{
		// Starts the background light animation and, 0.2 s later, hands the screen to the slime
		// component by turning off the camera rig and activating the slime root.
		var anim = m_Bg.GetComponent<Animator>();
		anim.Play( "BGLight" );
		yield return new WaitForSeconds( .2f );
		CameraControlGo.SetActive( false );
		m_SlimeGachaRoot.SetActive( true );
		m_SlimeGachaComponent.StartMain();
	}

	#endregion

	#region ミリオン用
	public GameObject AddUI( GameObject pfb )
	{
		// UI objects go under Root and 3D objects under GachaRoot. Init passes both methods to the
		// gacha-type managers as spawn callbacks.
		var obj = WhCommon.AddChild( this.Root, pfb );
		return obj;
	}

	public GameObject Add3DObj( GameObject pfb )
	{
		var obj = WhCommon.AddChild( this.GachaRoot, pfb );
		return obj;
	}


	#endregion

	#region ワンダーガチャ
	private void startWonderGacha()
	{
		Debug.Log( "---- start wonder gacha ----" );
		// The camera rig is turned off before the wonder manager takes over the sequence.
		CameraControlGo.SetActive( false );
		m_WonderGachaManager.StartSequence();
	}
	#endregion

	#region スクラッチガチャ
	private void startScratchGacha()
	{
		Debug.Log( "---- start Scratch gacha ----" );
		m_ScratchGachaManager.StartSequence();
	}
	#endregion

	#region ダーツガチャ
	private void startDartsGacha()
	{
		Debug.Log( "---- start Darts gacha ----" );
		CameraControlGo.SetActive( false );
		// The thumbnail load starts as a separate coroutine and is not awaited, so StartSequence
		// begins while it is still running.
		StartCoroutine( m_DartsMain.LoadDartsGachaThumbNail() );
		m_DartsMain.StartSequence();
	}
	#endregion

	#region スタンプガチャ
	private void startStampGacha()
	{
		Debug.Log( "---- start Stamp gacha ----" );
		// Unlike Wonder and Darts, the stamp follow-up leaves the camera rig active.
		m_StampMain.StartSequence();
	}

	#endregion

	#region ミリオンガチャ
	GameObject m_MillionBgResource;

	#endregion
	public void GachaEffectEnd()
	{
		// Returns to the gacha page with the parameter saved under "GachaEffect". Init hands this
		// method to the Wonder, Scratch and Lottery components as their finish callback.
		var param = WhSingletonMonoBehaviour<DataManager>.Instance.GetBeforeSceneParam( "GachaEffect" );
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene( "01_Home", "Prefab/Page/GachaPage", param, PageManager.REFRESH_TYPE.Force, false, true );
	}

	#region ダーツガチャ

	#region 取得
	DartsGachaMain m_DartsMain;
	GameObject m_Darts3DRoot_3D;
	GameObject m_Darts4thStep_UI;
	GameObject m_DartsArrow; //的に刺さってる矢
	GameObject m_DartsLockon; //これの位置、大きさに従って矢が的に刺さる
	GameObject m_DartsTapEffectO_UI; //ステップ0でタップしたら出すやつ
	GameObject m_DartsTapEffectR_UI; //ステップ0以上でタップしたら出すやつ
	GameObject m_DartsUIRoot_UI; //ボタしか持ってないはず
	GameObject m_GachaBGDarts0;
	GameObject m_GachaBGDarts1;
	GameObject m_DartsGetIcon;
	Texture m_LillPanelTexRainbow;
	Texture m_LillPanelTexGold;
	Texture m_LillPanelTexSilver;
	/// <summary>
	/// Both are set from the dart data in Init. Equal values mark the last step, which changes
	/// phase0, the multi-draw swipe and the exit path in end().
	/// </summary>
	int m_DartsStepCount = 0;
	int m_DartsMaxStep = 0;
	DartsGetStockCtrl m_DartsStepUICtrl;

	#endregion

	#endregion

	#region スタンプガチャ用

	#region 取得
	StampGachaMain m_StampMain;
	GameObject m_Stamp3DRoot;
	GameObject m_StampUIRoot;
	GameObject m_StampBoard;
	Texture m_StampBalloonLimina;

	#endregion

	#endregion

	#region ベンチマーク

	#region フィールド
	/// <summary>
	/// The position in units of the card being revealed. It stays 0 for a single draw and is
	/// advanced by phaseAppearColorOrb_sequence in a multi-draw. CurrentOrb, CurrentChara and the
	/// effect builders all read it.
	/// </summary>
	int cardIndex = 0;

	#endregion

	#endregion
}
