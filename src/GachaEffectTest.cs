/*
 * A debug screen for the gacha effect. It lets a tester pick background, sword, circle and orb
 * ranks, a pull count, a gacha type and per-pull cutin flags, and then plays GachaEffectPage with
 * made-up results. Each OnClick handler sets one field and then calls its change method, which
 * switches indicator objects to match that field. execGacha reads all of that shared state. It
 * builds random cards and beasts and wraps them in GachaParamDummy, loading an asset bundle first
 * for Lottery. It hides this screen's Root, waits for the page's BeforeInit and then starts Init.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GachaEffectTest : MonoBehaviour {

	/// <summary>
	/// The rank fields hold the enum default (value 0) until a button sets them, and Start only
	/// shows whatever that value matches.
	/// </summary>
	private GachaEffectPage.BG_RANK bgRank;
	private GachaEffectPage.SWORD_RANK swordRank;
	private GachaEffectPage.CIRCLE_RANK circleRank;
	private GachaEffectPage.ORB_APPEAR_RANK orbAppearRank;
	/// <summary>
	/// execGacha reads this flag only for pull index 0.
	/// </summary>
	private bool devilCutinStatus;
	private List<bool> _fairyCutinStatuses;
	/// <summary>
	/// Creates eleven false flags on first access, one per fairy button. Eleven is the largest
	/// entry in sequenceList, so index i is in range for every pull i below sequence.
	/// </summary>
	private List<bool> fairyCutinStatuses {
		get {
			if ( _fairyCutinStatuses == null ) {
				 _fairyCutinStatuses = new List<bool>();
				 
				for ( int i = 0; i < 11; i++ ) {
					_fairyCutinStatuses.Add(false); 
				}
			}
			return _fairyCutinStatuses;
		}
	}
	
	public GameObject bg_Normal;
	public GameObject bg_Hot;
	public GameObject sword_Normal;
	public GameObject sword_Rare;
	public GameObject sword_Hot;
	public GameObject sword_VeryHot;
	public GameObject circle_Normal;
	public GameObject circle_Hot;
	public GameObject circle_VeryHot;
	public GameObject orbAppear_Normal;
	public GameObject orbAppear_Hot;
	public GameObject orbAppear_VeryHot;
	public GameObject cutin_Devil;
	public GameObject cutin_FairyFirst;
	public GameObject cutin_Fairy;
	
	/// <summary>
	/// sequence and sequenceName start as a single pull. The picker index reads both parallel
	/// arrays, so they must keep the same length and order.
	/// </summary>
	private int sequence = 1;
	private string sequenceName = "単発";
	public UILabel m_sequenceLabel;
	private int[] sequenceList = new int[] { 1,2,4,5,6,8,10,11 };
	private string[] sequenceNameList = new string[] { "単発","2連","4連","5連","6連","8連","10連","11連"};
	
	public GameObject devilCutinButton;
	public GameObject[] fairyCutinButtons;
	
	private Gacha.FUNC m_GachaType;
	public UILabel m_gachatypeLabel;
	/// <summary>
	/// These are the member names shown in the type picker. OnClickGachaType turns them back into
	/// values with Enum.Parse, so each string must match a Gacha.FUNC name exactly.
	/// </summary>
	private string[] m_GachaTypeList = new string[] { Gacha.FUNC.Normal.ToString(), Gacha.FUNC.Panel.ToString(), Gacha.FUNC.Extra.ToString(), Gacha.FUNC.Rare.ToString(), Gacha.FUNC.Slot.ToString(), Gacha.FUNC.Stepup.ToString(), Gacha.FUNC.Ticket.ToString(), Gacha.FUNC.Wonder.ToString(), Gacha.FUNC.Scratch.ToString(), Gacha.FUNC.Lottery.ToString(), Gacha.FUNC.Stamp.ToString()};

	// Use this for initialization
	void Start () {
		m_gachatypeLabel.text  ="Count";
		m_sequenceLabel.text = "Type";
		// Refreshes every indicator group from the current fields. initCutin must run before
		// changeCutinButtons so the fairy buttons already carry their click delegates.
		changeRankBG();
		changeRankSword();
		changeRankCircle();
		changeRankOrbAppear();
		changeSequence();
		initCutin ();
		changeCutinButtons();
	}
	
	public void OnClickRun() {
		StartCoroutine(execGacha());
	}

	IEnumerator execGacha() {
		// Fails with a NullReferenceException if UIRoot or this child path is not found.
		GameObject pageObj = GameObject.Find("UIRoot").transform.Find("UIMain2DCamera/RootPanel/GachaEffectPage").gameObject;
		pageObj.SetActive(true);
		var _GachaEffectPage = pageObj.GetComponent<GachaEffectPage> ();

		List<Card> cards = new List<Card>();
		List<Beast> beasts = new List<Beast>();

		// Makes one unit per pull. Range(0,100) gives 0 to 99, so rate < 50 sends 50 of the 100
		// values to the card branch. A devil flag on pull 0 forces UR. A set fairy flag adds an SR
		// or UR card with about even odds, even in the beast branch.
		for (int i = 0; i < sequence; i++) {
			int rate = UnityEngine.Random.Range(0,100);
			if ( rate < 50 ) {
				if ( i == 0 && devilCutinStatus ) {
					cards.Add(choiceCardSsr());
				}
				else if ( fairyCutinStatuses[i] ) {
					if ( UnityEngine.Random.value > 0.5f )
						cards.Add(choiceCardSsr());
					else
						cards.Add(choiceCardSr());
				}
				else {
					cards.Add(choiceCard());
				}
			}
			else {
				if ( i == 0 && devilCutinStatus ) {
					beasts.Add(choiceBeastSsr());
				}
				else if ( fairyCutinStatuses[i] ) {
					if ( UnityEngine.Random.value > 0.5f )
						cards.Add(choiceCardSsr());
					else
						cards.Add(choiceCardSr());
				}
				else {
					beasts.Add(choiceBeast());
				}
			}
		}

		// All cards come first, then all beasts, so the list order is not pull order. For example,
		// pulls card, beast, card give [card, card, beast].
		List<IUnit> units = new List<IUnit>();
		foreach (Card c in cards) units.Add(c);
		foreach (Beast b in beasts) units.Add(b);

		var gachaParam = new GachaParamDummy();
		gachaParam.InitEffectFix(units,bgRank,swordRank,circleRank,orbAppearRank,devilCutinStatus,fairyCutinStatuses);
		var gacha = new GachaEffectTestGacha();

		// テスト用
		gacha.SetFunc((int)m_GachaType);
		gachaParam.gacha = gacha;
		gachaParam.EffectFunc = m_GachaType;
		// Only the Wonder type gets the ten dummy entries from CreateDummyDataForSlimGacha.
		if (m_GachaType == Gacha.FUNC.Wonder) gachaParam.CreateDummyDataForSlimGacha();
		
		// For Lottery, clears the cache and waits for the bundle download. On error only a log is
		// written, m_AssetBundle stays unset and playback still goes on.
		if (m_GachaType == Gacha.FUNC.Lottery) {
			// AssetBundleの破棄
			Caching.CleanCache();

			// AssetBundleの取得
			Coroutine<AssetBundleOrError> coroutineLotteryAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle ("gacha_million", GalledexCore.Cnf.E_ASSET_BUNDLE_TYPE.BUT_SCRATCH);
			yield return coroutineLotteryAb.Wait;
			var ab = coroutineLotteryAb.Value;

			// Errorがあったら今の演出は再生不可
			if ( ab.Error != null ) {
				Debug.Log("Error");
			}
			else {
				gachaParam.m_AssetBundle = ab.AssetBundle;
			}
		}
		
		var param = new Hashtable();
		param.Add( "Param", gachaParam );
		
		// Hides this screen's own controls so they do not cover the effect.
		transform.Find("Root").gameObject.SetActive(false);
		
		// Init starts only after BeforeInit has finished. Init itself is not awaited, so execGacha
		// ends right after launching it.
		yield return StartCoroutine( _GachaEffectPage.BeforeInit(param) );

		
		StartCoroutine( _GachaEffectPage.Init(param) );
	}
	
	/// <summary>
	/// Range(0,4) gives 0 to 3, one value per rarity (N, R, SR, UR), so each rarity has a 1 in 4
	/// chance. It takes the first model at EvolStep 1, and First throws InvalidOperationException
	/// if none matches.
	/// </summary>
	private Card choiceCard() {
		Card card = null;
		int rare = UnityEngine.Random.Range(0,4);
		if ( rare == 0 ) {
			card = Card.Models.ToList().Where<Card>( a => a.RarityEnum == Card.RARITY.N && a.EvolStep == 1 ).First();
		}
		else if ( rare == 1 ) {
			card = Card.Models.ToList().Where<Card>( a => a.RarityEnum == Card.RARITY.R && a.EvolStep == 1 ).First();
		}
		else if ( rare == 2 ) {
			card = Card.Models.ToList().Where<Card>( a => a.RarityEnum == Card.RARITY.SR && a.EvolStep == 1 ).First();
		}
		else
		{
			card = Card.Models.ToList().Where<Card>( a => a.RarityEnum == Card.RARITY.UR && a.EvolStep == 1 ).First();
		}
		return card;
	}
	private Card choiceCardSr() {
		Card card = Card.Models.ToList().Where<Card>( a => a.RarityEnum == Card.RARITY.SR && a.EvolStep == 1 ).First();
		return card;
	}
	private Card choiceCardSsr() {
		Card card = Card.Models.ToList().Where<Card>( a => a.RarityEnum == Card.RARITY.UR && a.EvolStep == 1 ).First();
		return card;
	}
	/// <summary>
	/// Beasts have only three rarities here. Range(0,3) gives 0 to 2, so R, SR and UR each have a 1
	/// in 3 chance.
	/// </summary>
	private Beast choiceBeast() {
		Beast beast = null;
		int rare = UnityEngine.Random.Range(0,3);
		if ( rare == 0 ) {
			beast = Beast.Models.ToList().Where<Beast>( a => a.RarityEnum == Beast.RARITY.R && a.EvolStep == 1 ).First();
		}
		else if ( rare == 1 ) {
			beast = Beast.Models.ToList().Where<Beast>( a => a.RarityEnum == Beast.RARITY.SR && a.EvolStep == 1 ).First();
		}
		else
		{
			beast = Beast.Models.ToList().Where<Beast>( a => a.RarityEnum == Beast.RARITY.UR && a.EvolStep == 1 ).First();
		}
		return beast;
	}
	private Beast choiceBeastSsr() {
		Beast beast = Beast.Models.ToList().Where<Beast>( a => a.RarityEnum == Beast.RARITY.UR && a.EvolStep == 1 ).First();
		return beast;
	}
	
	/// <summary>
	/// Each handler sets one rank and refreshes its group, so only the indicator that equals the
	/// rank stays active.
	/// </summary>
	public void OnClickBG_Normal() {
		bgRank = GachaEffectPage.BG_RANK.DayTime;
		changeRankBG();
	}
	public void OnClickBG_Hot() {
		bgRank = GachaEffectPage.BG_RANK.Night;
		changeRankBG();
	}
	private void changeRankBG() {
		bg_Normal.SetActive( bgRank == GachaEffectPage.BG_RANK.DayTime );
		bg_Hot.SetActive( bgRank == GachaEffectPage.BG_RANK.Night );
	}
	
	public void OnClickSword_Normal() {
		swordRank = GachaEffectPage.SWORD_RANK.N;
		changeRankSword();
	}
	public void OnClickSword_Rare() {
		swordRank = GachaEffectPage.SWORD_RANK.R;
		changeRankSword();
	}
	public void OnClickSword_Hot() {
		swordRank = GachaEffectPage.SWORD_RANK.SR;
		changeRankSword();
	}
	public void OnClickSword_VeryHot() {
		swordRank = GachaEffectPage.SWORD_RANK.UR;
		changeRankSword();
	}
	private void changeRankSword() {
		sword_Normal.SetActive( swordRank == GachaEffectPage.SWORD_RANK.N );
		sword_Rare.SetActive( swordRank == GachaEffectPage.SWORD_RANK.R );
		sword_Hot.SetActive( swordRank == GachaEffectPage.SWORD_RANK.SR );
		sword_VeryHot.SetActive( swordRank == GachaEffectPage.SWORD_RANK.UR );
	}
	
	public void OnClickCircle_Normal() {
		circleRank = GachaEffectPage.CIRCLE_RANK.NorR;
		changeRankCircle();
	}
	public void OnClickCircle_Hot() {
		circleRank = GachaEffectPage.CIRCLE_RANK.SR;
		changeRankCircle();
	}
	public void OnClickCircle_VeryHot() {
		circleRank = GachaEffectPage.CIRCLE_RANK.UR;
		changeRankCircle();
	}
	private void changeRankCircle() {
		circle_Normal.SetActive( circleRank == GachaEffectPage.CIRCLE_RANK.NorR );
		circle_Hot.SetActive( circleRank == GachaEffectPage.CIRCLE_RANK.SR );
		circle_VeryHot.SetActive( circleRank == GachaEffectPage.CIRCLE_RANK.UR );
	}
	
	public void OnClickOrbAppear_Normal() {
		orbAppearRank = GachaEffectPage.ORB_APPEAR_RANK.NorR;
		changeRankOrbAppear();
	}
	public void OnClickOrbAppear_Hot() {
		orbAppearRank = GachaEffectPage.ORB_APPEAR_RANK.SR;
		changeRankOrbAppear();
	}
	public void OnClickOrbAppear_VeryHot() {
		orbAppearRank = GachaEffectPage.ORB_APPEAR_RANK.UR;
		changeRankOrbAppear();
	}
	private void changeRankOrbAppear() {
		orbAppear_Normal.SetActive( orbAppearRank == GachaEffectPage.ORB_APPEAR_RANK.NorR );
		orbAppear_Hot.SetActive( orbAppearRank == GachaEffectPage.ORB_APPEAR_RANK.SR );
		orbAppear_VeryHot.SetActive( orbAppearRank == GachaEffectPage.ORB_APPEAR_RANK.UR );
	}
	
	/// <summary>
	/// The callback's val indexes both arrays. For example, picking "4連" (index 2) sets sequence to
	/// 4, and the refresh then enables fairy buttons 0 to 3.
	/// </summary>
	public void OnClickLevelupCount() {
		var picker = new Picker();
		Action<long> action = (long val) => {
			Debug.Log("callback "+val);
			sequence = sequenceList[val];
			sequenceName = sequenceNameList[val];
			changeSequence();
		};
		picker.show( sequenceNameList, action, null );
	}
	private void changeSequence() {
		m_sequenceLabel.text = "+"+sequenceName.ToString();
		changeCutinButtons();
	}
	
	/// <summary>
	/// Picking the "Panel" entry does nothing, so the type and label keep their previous values.
	/// </summary>
	public void OnClickGachaType() {
		var picker = new Picker();
		Action<long> action = (long val) => {
			if (m_GachaTypeList[val] != "Panel") {
				Gacha.FUNC type = (Gacha.FUNC)Enum.Parse(typeof(Gacha.FUNC),m_GachaTypeList[val]);
				m_GachaType = type;
				m_gachatypeLabel.text = type.ToString();
			}
		};
		picker.show( m_GachaTypeList, action, null );
	}
	
	/// <summary>
	/// Binds each of the first eleven fairy buttons to a fixed index, and each button needs a
	/// UIEventTrigger. It runs once from Start; a second call would add another delegate per
	/// button, so one click would toggle twice.
	/// </summary>
	private void initCutin() {
		fairyCutinButtons[0].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(0);
		}));
		fairyCutinButtons[1].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(1);
		}));
		fairyCutinButtons[2].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(2);
		}));
		fairyCutinButtons[3].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(3);
		}));
		fairyCutinButtons[4].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(4);
		}));
		fairyCutinButtons[5].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(5);
		}));
		fairyCutinButtons[6].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(6);
		}));
		fairyCutinButtons[7].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(7);
		}));
		fairyCutinButtons[8].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(8);
		}));
		fairyCutinButtons[9].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(9);
		}));
		fairyCutinButtons[10].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate{
			onClickCutin_Fairy(10);
		}));
	}
	
	/// <summary>
	/// Shows the devil button's selection. Fairy buttons below sequence are enabled and show their
	/// flag; the rest are disabled. Flags on hidden buttons keep their value and affect nothing
	/// until the count grows again.
	/// </summary>
	private void changeCutinButtons() {
		if ( devilCutinStatus ) {
			changeSelectedCutin(devilCutinButton);
		}
		else {
			changeUnselectedCutin(devilCutinButton);
		}
		
		for ( int i = 0; i < 11; i++ ) {
			if ( i < sequence ) {
				// changeEnableCutin hides SelectedColor, so the selection must be applied after
				// it, as the next lines do.
				changeEnableCutin(fairyCutinButtons[i]);
				var status = fairyCutinStatuses[i];
				if ( status ) {
					changeSelectedCutin(fairyCutinButtons[i]);
				}
				else {
					changeUnselectedCutin(fairyCutinButtons[i]);
				}
			}
			else {
				changeDisableCutin(fairyCutinButtons[i]);
			}
		}
	}
	
	/// <summary>
	/// Clears every flag, including flags on currently disabled buttons.
	/// </summary>
	public void OnClickCutin_Cancel() {
		devilCutinStatus = false;
		for ( int i = 0; i < 11; i++ ) {
			fairyCutinStatuses[i] = false;
		}
		changeCutinButtons();
	}
	public void OnClickCutin_Devil() {
		devilCutinStatus = !devilCutinStatus;
		changeCutinButtons();
	}
	/// <summary>
	/// index comes from the fixed values bound in initCutin, 0 to 10.
	/// </summary>
	private void onClickCutin_Fairy( int index ) {
		Debug.Log("fairyCutinStatuses.Count:"+fairyCutinStatuses.Count+" index:"+index);
		fairyCutinStatuses[index] = !fairyCutinStatuses[index]; 
		changeCutinButtons();
	}
	
	/// <summary>
	/// Turning off the BoxCollider stops clicks. Each button must have DisableColor and
	/// SelectedColor children, or Find returns null.
	/// </summary>
	private void changeDisableCutin( GameObject button ) {
		button.GetComponent<BoxCollider>().enabled = false;
		button.transform.Find("DisableColor").gameObject.SetActive(true);
		button.transform.Find("SelectedColor").gameObject.SetActive(false);
	}
	private void changeEnableCutin( GameObject button ) {
		button.GetComponent<BoxCollider>().enabled = true;
		button.transform.Find("DisableColor").gameObject.SetActive(false);
		button.transform.Find("SelectedColor").gameObject.SetActive(false);
	}
	private void changeSelectedCutin( GameObject button ) {
		button.transform.Find("SelectedColor").gameObject.SetActive(true);
	}
	private void changeUnselectedCutin( GameObject button ) {
		button.transform.Find("SelectedColor").gameObject.SetActive(false);
	}
	
	public class GachaEffectTestGacha : Gacha {
		public void SetFunc( int typeInt ) {
			Func = typeInt;
		}
	}
	
	public class GachaParamDummy : GachaEffectPage.Param {
		/// <summary>
		/// Adds ten identical entries, each filled by CreateDummy, to the Wonder data list.
		/// </summary>
		public void CreateDummyDataForSlimGacha() {
			for ( int i = 0; i < 10; i++ ) {
				var param = new ParamSlimeGachaDummy();
				param.CreateDummy();
				m_WonderGachaData.Add( (ParamWonderGacha)param );
			}
		}
	}
	/// <summary>
	/// Fills the base Wonder entry with a fixed BeastId and Rarity.
	/// </summary>
	public class ParamSlimeGachaDummy : GachaEffectPage.Param.ParamWonderGacha {
		public void CreateDummy() {
			BeastId = 40010;
			Rarity = 1;
		}
	}


}
