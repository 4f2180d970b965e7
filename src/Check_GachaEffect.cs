/*
 * Drives a test scene for the gacha draw effect. Buttons set the background, sword, circle and orb
 * ranks, a draw count of 1, 6, 10 or 11, and devil and per-slot fairy cut-in flags; each handler
 * updates a field and then re-syncs the matching highlight objects. OnClickRun makes dummy cards
 * and beasts for each slot, biased by the cut-in flags, and hides this page's Root. It then hands
 * everything to the scene's GachaEffectPage, running BeforeInit to completion before starting
 * Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Check_GachaEffect : MonoBehaviour
{
	GachaEffectPage.BG_RANK bgRank;
	GachaEffectPage.SWORD_RANK swordRank;
	GachaEffectPage.CIRCLE_RANK circleRank;
	GachaEffectPage.ORB_APPEAR_RANK orbAppearRank;
	int sequence = 1;
	bool devilCutinStatus = false;
	List<bool> _fairyCutinStatuses;
	/// <summary>
	/// Lazily builds eleven false flags, one per draw slot. Index i is both fairyCutinButtons[i]
	/// and the i-th drawn slot, so eleven matches the largest draw count.
	/// </summary>
	List<bool> fairyCutinStatuses
	{
		get
		{
			if(_fairyCutinStatuses == null) {
				_fairyCutinStatuses = new List<bool>();
				for(int i = 0 ; i < 11 ; i++) {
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
	public GameObject sequence_1;
	public GameObject sequence_6;
	public GameObject sequence_10;
	public GameObject sequence_11;
	public GameObject cutin_Devil;
	public GameObject cutin_FairyFirst;
	public GameObject cutin_Fairy;
	public GameObject devilCutinButton;
	public GameObject[] fairyCutinButtons;

	/// <summary>
	/// Brings every highlight group in line with the field defaults (sequence 1 and the default
	/// enum values) and wires up the fairy buttons. initCutin adds listeners, so it must run only
	/// once.
	/// </summary>
	void Start()
	{
		changeRankBG();
		changeRankSword();
		changeRankCircle();
		changeRankOrbAppear();
		changeSequence();
		initCutin();
		changeCutinButtons();
	}

	public void OnClickRun()
	{
		StartCoroutine(execGacha());
	}

	IEnumerator execGacha()
	{
		//UIRootをDDOLの指示で非表示にしてしまっているので、有効にする
		var uiRootObj = GameObject.Find("UIRoot").transform.Find("UIMain2DCamera/RootPanel/GachaEffectPage").gameObject;
		uiRootObj.SetActive(true);
		var _GachaEffectPage = uiRootObj.GetComponent<GachaEffectPage>();

		List<Card> cards = new List<Card>();
		List<Beast> beasts = new List<Beast>();
		for(int i = 0 ; i < sequence; i++) {
			// Random.Range with int arguments excludes the maximum, so rate runs from 0 to 99 and
			// the card branch is taken half the time.
			int rate = Random.Range(0,100);
			if (rate < 50)
			{
				// ドラcasは出現
				if(i == 0 && devilCutinStatus) {
					// The devil flag only affects slot 0 and forces it to UR.
					cards.Add(choiceCardSsr());

				} else if(fairyCutinStatuses[i]) {
					// A fairy-flagged slot gets a card at SR or UR. Random.value above 0.5 picks
					// UR, so the two come out roughly evenly.
					if(Random.value > 0.5f) {
						cards.Add(choiceCardSsr());
					} else {
						cards.Add(choiceCardSr());
					}

				} else {
					cards.Add(choiceCard());
				}

			} else {
				// ビーストは出現
				if(i == 0 && devilCutinStatus) {
					// Same devil rule for beasts: slot 0 becomes a UR beast.
					beasts.Add(choiceBeastSsr());

				} else if(fairyCutinStatuses[i]) {
					if(Random.value > 0.5f) {
						cards.Add(choiceCardSsr());
					} else {
						cards.Add(choiceCardSr());
					}

				} else {
					beasts.Add(choiceBeast());
				}
			}
		}

		//ガチャ演出で表示するパラメータ作成
		//カードとドラcasを一纏めにする
		List<IUnit> units = new List<IUnit>();
		// All cards go in before all beasts, so units do not keep draw order. For example, draws
		// of beast, card, beast become card, beast, beast.
		foreach(var c in cards)
		{
			units.Add(c);
		}
		foreach(var b in beasts)
		{
			units.Add(b);
		}

		//パラメータをセット
		var gachaParam = new GachaEffectPage.Param();
		// The same fairyCutinStatuses list is passed, including flags at indices at or past
		// sequence, which the draw loop never reads.
		gachaParam.InitEffectFix(units, bgRank, swordRank, circleRank, orbAppearRank, devilCutinStatus, fairyCutinStatuses);

		var param = new Hashtable();
		param.Add("Param",gachaParam);


		// Needs a direct child named Root. It is hidden before the gacha page starts, and nothing
		// here shows it again.
		transform.Find("Root").gameObject.SetActive(false);

		//ガチャ演出の挙動
		yield return StartCoroutine(_GachaEffectPage.BeforeInit(param));
		// Init starts only after BeforeInit finishes. Init itself is not awaited, so execGacha
		// ends as soon as Init is started.
		StartCoroutine(_GachaEffectPage.Init(param));
	}

	Card choiceCard()
	{
		Card result = null;
		// Integer Range gives 0 to 3, so N, R, SR and UR each come out a quarter of the time.
		int rate = Random.Range(0,4);
		if(rate == 0)
		{
			// Convert.ToInt32 turns the enum into its underlying integer, which Set stores as the
			// rarity.
			result = Check.Check_MakeDummyGachaData.MakeCardData(System.Convert.ToInt32(Card.RARITY.N));
		} else if (rate == 1)
		{
			result = Check.Check_MakeDummyGachaData.MakeCardData(System.Convert.ToInt32(Card.RARITY.R));
		} else if (rate == 2)
		{
			result = Check.Check_MakeDummyGachaData.MakeCardData(System.Convert.ToInt32(Card.RARITY.SR));
		} else 
		{
			result = Check.Check_MakeDummyGachaData.MakeCardData(System.Convert.ToInt32(Card.RARITY.UR));
		}
		return result;
	}

	Card choiceCardSr()
	{
		Card result = Check.Check_MakeDummyGachaData.MakeCardData(System.Convert.ToInt32(Card.RARITY.SR));
		return result;
	}

	Card choiceCardSsr()
	{
		Card result = Check.Check_MakeDummyGachaData.MakeCardData(System.Convert.ToInt32(Card.RARITY.UR));
		return result;
	}

	Beast choiceBeast()
	{
		Beast result = null;
		// Range gives 0 to 2, so R, SR and UR each come out a third of the time; beasts are never
		// made at N.
		int rate = Random.Range(0,3);
		if(rate == 0)
		{
			result = Check.Check_MakeDummyGachaData.MakeBeastData(System.Convert.ToInt32(Beast.RARITY.R));
		} else if (rate == 1)
		{
			result = Check.Check_MakeDummyGachaData.MakeBeastData(System.Convert.ToInt32(Beast.RARITY.SR));
		} else 
		{
			result = Check.Check_MakeDummyGachaData.MakeBeastData(System.Convert.ToInt32(Beast.RARITY.UR));
		}
		return result;
	}

	Beast choiceBeastSsr()
	{
		Beast result = Check.Check_MakeDummyGachaData.MakeBeastData(System.Convert.ToInt32(Beast.RARITY.UR));
		return result;
	}

	public void OnClickBG_Normal()
	{
		bgRank = GachaEffectPage.BG_RANK.DayTime;
		changeRankBG();
	}

	public void OnClickBG_Hot()
	{
		bgRank = GachaEffectPage.BG_RANK.Night;
		changeRankBG();
	}

	/// <summary>
	/// Exactly one background is shown when bgRank is DayTime or Night; any other bgRank value
	/// hides both.
	/// </summary>
	void changeRankBG()
	{
		bg_Normal.SetActive(bgRank == GachaEffectPage.BG_RANK.DayTime);
		bg_Hot.SetActive(bgRank == GachaEffectPage.BG_RANK.Night);
	}

	public void OnClickSword_Normal()
	{
		swordRank = GachaEffectPage.SWORD_RANK.N;
		changeRankSword();
	}
	
	public void OnClickSword_Rare()
	{
		swordRank = GachaEffectPage.SWORD_RANK.R;
		changeRankSword();
	}

	public void OnClickSword_Hot()
	{
		swordRank = GachaEffectPage.SWORD_RANK.SR;
		changeRankSword();
	}

	public void OnClickSword_VeryHot()
	{
		swordRank = GachaEffectPage.SWORD_RANK.UR;
		changeRankSword();
	}

	/// <summary>
	/// Only the sword object matching swordRank is shown. The circle and orb groups below work the
	/// same way with three objects each.
	/// </summary>
	void changeRankSword()
	{
		sword_Normal.SetActive(swordRank == GachaEffectPage.SWORD_RANK.N);
		sword_Rare.SetActive(swordRank == GachaEffectPage.SWORD_RANK.R);
		sword_Hot.SetActive(swordRank == GachaEffectPage.SWORD_RANK.SR);
		sword_VeryHot.SetActive(swordRank == GachaEffectPage.SWORD_RANK.UR);
	}

	public void OnClickCircle_Normal()
	{
		circleRank = GachaEffectPage.CIRCLE_RANK.NorR;
		changeRankCircle();
	}

	public void OnClickCircle_Hot()
	{
		circleRank = GachaEffectPage.CIRCLE_RANK.SR;
		changeRankCircle();
	}

	public void OnClickCircle_VeryHot()
	{
		circleRank = GachaEffectPage.CIRCLE_RANK.UR;
		changeRankCircle();
	}

	void changeRankCircle()
	{
		circle_Normal.SetActive(circleRank == GachaEffectPage.CIRCLE_RANK.NorR);
		circle_Hot.SetActive(circleRank == GachaEffectPage.CIRCLE_RANK.SR);
		circle_VeryHot.SetActive(circleRank == GachaEffectPage.CIRCLE_RANK.UR);
	}

	public void OnClickOrbAppear_Normal()
	{
		orbAppearRank = GachaEffectPage.ORB_APPEAR_RANK.NorR;
		changeRankOrbAppear();
	}
	
	public void OnClickOrbAppear_Hot()
	{
		orbAppearRank = GachaEffectPage.ORB_APPEAR_RANK.SR;
		changeRankOrbAppear();
	}
	
	public void OnClickOrbAppear_VeryHot()
	{
		orbAppearRank = GachaEffectPage.ORB_APPEAR_RANK.UR;
		changeRankOrbAppear();
	}

	void changeRankOrbAppear()
	{
		orbAppear_Normal.SetActive(orbAppearRank == GachaEffectPage.ORB_APPEAR_RANK.NorR);
		orbAppear_Hot.SetActive(orbAppearRank == GachaEffectPage.ORB_APPEAR_RANK.SR);
		orbAppear_VeryHot.SetActive(orbAppearRank == GachaEffectPage.ORB_APPEAR_RANK.UR);
	}

	public void OnClickSequence_1()
	{
		sequence = 1;
		changeSequence();
	}

	public void OnClickSequence_6()
	{
		sequence = 6;
		changeSequence();
	}
	
	public void OnClickSequence_10()
	{
		sequence = 10;
		changeSequence();
	}
	
	public void OnClickSequence_11()
	{
		sequence = 11;
		changeSequence();
	}
	
	/// <summary>
	/// Also refreshes the cut-in buttons, since which fairy buttons are enabled depends on
	/// sequence.
	/// </summary>
	void changeSequence()
	{
		sequence_1.SetActive(sequence == 1);
		sequence_6.SetActive(sequence == 6);
		sequence_10.SetActive(sequence == 10);
		sequence_11.SetActive(sequence == 11);
		changeCutinButtons();
	}

	/// <summary>
	/// Each listener passes a literal index, so button i toggles fairyCutinStatuses[i]. At least
	/// eleven buttons, each with a UIEventTrigger, are needed.
	/// </summary>
	void initCutin()
	{
		// 妖精
		fairyCutinButtons[0].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(0); }));
		fairyCutinButtons[1].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(1); }));
		fairyCutinButtons[2].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(2); }));
		fairyCutinButtons[3].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(3); }));
		fairyCutinButtons[4].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(4); }));
		fairyCutinButtons[5].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(5); }));
		fairyCutinButtons[6].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(6); }));
		fairyCutinButtons[7].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(7); }));
		fairyCutinButtons[8].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(8); }));
		fairyCutinButtons[9].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(9); }));
		fairyCutinButtons[10].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{ onClickCutin_Fairy(10); }));
	}
	/// <summary>
	/// Buttons below sequence are enabled and show their flag; the rest are disabled. With sequence
	/// 6, buttons 0 to 5 are usable and 6 to 10 are greyed out, but the flags for 6 to 10 stay as
	/// they were.
	/// </summary>
	void changeCutinButtons()
	{
		if(devilCutinStatus) {
			changeSelectedCutin(devilCutinButton);
		} else {
			changeUnselectedCutin(devilCutinButton);
		}

		for(int i = 0; i < 11; i++) {
			if(i < sequence) {
				// changeEnableCutin clears SelectedColor, so the flag must be applied after it.
				changeEnableCutin(fairyCutinButtons[i]);
				var status = fairyCutinStatuses[i];
				if(status) {
					changeSelectedCutin(fairyCutinButtons[i]);
				} else {
					changeUnselectedCutin(fairyCutinButtons[i]);
				}
			} else {
				changeDisableCutin(fairyCutinButtons[i]);
			}
		}
	}
	/// <summary>
	/// Clears the devil flag and all eleven fairy flags, then redraws the buttons.
	/// </summary>
	public void OnClickCutin_Cancel()
	{
		devilCutinStatus = false;
		for(int i = 0 ; i < 11 ; i++) {
			fairyCutinStatuses[i] = false;
		}
		changeCutinButtons();
	}

	public void OnClickCutin_Devil()
	{
		devilCutinStatus = !devilCutinStatus;
		changeCutinButtons();
	}

	/// <summary>
	/// Toggles one slot's fairy flag and redraws the buttons; the log prints the list size and the
	/// index.
	/// </summary>
	void onClickCutin_Fairy(int index)
	{
		Debug.Log("fairyCutinStatuses.Count:" + fairyCutinStatuses.Count + " index:" + index);
		fairyCutinStatuses[index] = !fairyCutinStatuses[index];
		changeCutinButtons();
	}

	/// <summary>
	/// Turning off the BoxCollider stops clicks. Each button needs DisableColor and SelectedColor
	/// children.
	/// </summary>
	void changeDisableCutin(GameObject button)
	{
		button.GetComponent<BoxCollider>().enabled = false;
		button.transform.Find("DisableColor").gameObject.SetActive(true);
		button.transform.Find("SelectedColor").gameObject.SetActive(false);
	}
	void changeEnableCutin(GameObject button)
	{
		button.GetComponent<BoxCollider>().enabled = true;
		button.transform.Find("DisableColor").gameObject.SetActive(false);
		button.transform.Find("SelectedColor").gameObject.SetActive(false);
	}
	void changeSelectedCutin(GameObject button)
	{
		button.transform.Find("SelectedColor").gameObject.SetActive(true);
	}
	void changeUnselectedCutin(GameObject button)
	{
		button.transform.Find("SelectedColor").gameObject.SetActive(false);
	}
}
