/*
 * Drives a test screen that builds parameters for the boss page. The user picks normal or
 * dragon-turn mode and sets win or lose, orb count, turn count and continue state. Each click
 * stores a field, and the matching update method refreshes the widgets; Start runs every update
 * once so the screen matches the defaults. Run packs the chosen mode's values into a Hashtable and
 * opens the page.
 */
using UnityEngine;
using System.Collections;

public class HomeBossTest : MonoBehaviour {

	private enum CHECKBOX {
		Normal,
		DragonTurn,
	}

	private CHECKBOX checkbox;


	public GameObject checkNormal;
	public GameObject checkDragon;
	public UIWidget normalFrame01;
	public UIWidget normalFrame02;
	public UIWidget normalFrame03;

	/// <summary>
	/// Sent as startChain only in normal mode; no widget here changes it.
	/// </summary>
	[Header("開始連続ボーナス")]
	public int startChain = 1;

	private bool isDefeated;
	public GameObject defeatedColor;
	public GameObject loseColor;

	private int MAX_ORB_COUNT = 4;
	private int MAX_TURN_COUNT = 5;
	private int orbCount = 4;
	private int turnCount = 2;
	public UILabel orbCountLabel;
	public UILabel turnCountLabel;

	public UIWidget dragonFrame01;
	public GameObject dragonContinueColor;
	public GameObject dragonLoseColor;
	private bool isContinue;

	// Use this for initialization
	void Start() {
		updateCheckBox();
		updateWinOrLose();
		updateOrbCount();
		updateTurnCount();
		updateDragonContinueOrLose();
	}

	public void OnClickRun() {
		StartCoroutine(run());
	}

	private IEnumerator run() {
		Hashtable param = new Hashtable();
		// Only the selected mode's keys are sent; dragon mode sends isEnd as the inverse of
		// isContinue.
		if (checkbox == CHECKBOX.Normal) {
			param.Add("test_normal", true);
			param.Add("isDefeated", isDefeated);
			param.Add("orbCount", orbCount);
			param.Add("turnCount", turnCount);
			param.Add("startChain", startChain);
		} else {
			param.Add("test_dragon", true);
			param.Add("isEnd", !isContinue);
		}

		// Root is hidden and one frame is yielded before the page change is requested.
		transform.Find("Root").gameObject.SetActive(false);
		yield return null;
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/HomeBossPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
	}


	public void OnClickCheckBox_Normal() {
		checkbox = CHECKBOX.Normal;
		updateCheckBox();
	}

	public void OnClickCheckBox_Dragon() {
		checkbox = CHECKBOX.DragonTurn;
		updateCheckBox();
	}

	private void updateCheckBox() {
		checkNormal.SetActive(checkbox == CHECKBOX.Normal);
		checkDragon.SetActive(checkbox == CHECKBOX.DragonTurn);

		// The inactive mode's frames are dimmed to 0.3 alpha rather than hidden, so both sets stay
		// visible.
		if (checkbox == CHECKBOX.Normal) {
			normalFrame01.alpha = 1.0f;
			normalFrame02.alpha = 1.0f;
			normalFrame03.alpha = 1.0f;
			dragonFrame01.alpha = 0.3f;
		} else {
			normalFrame01.alpha = 0.3f;
			normalFrame02.alpha = 0.3f;
			normalFrame03.alpha = 0.3f;
			dragonFrame01.alpha = 1.0f;
		}
	}

	public void OnClickWin() {
		// Win means the boss was defeated, so isDefeated is true here and false in OnClickLose.
		isDefeated = true;
		updateWinOrLose();
	}

	public void OnClickLose() {
		isDefeated = false;
		updateWinOrLose();
	}

	private void updateWinOrLose() {
		defeatedColor.SetActive(isDefeated);
		loseColor.SetActive(!isDefeated);
	}


	public void OnClickOrbCount() {
		string[] list = new string[MAX_ORB_COUNT];
		for (int i = 0 ; i < list.Length ; i++) {
			list[i] = (i + 1).ToString();
		}
		Picker picker = new Picker();
		picker.show(list, delegate(long val) {
			Debug.Log("callback " + val);
			// The picker returns a zero-based index, so adding 1 maps it onto the listed labels;
			// choosing the fourth entry, index 3, gives orbCount 4.
			orbCount = ((int)val) + 1;
			updateOrbCount();
		}, null);
	}

	private void updateOrbCount() {
		orbCountLabel.text = orbCount.ToString() + "(+助っ人)";
	}


	public void OnClickTurnCount() {
		string[] list = new string[MAX_TURN_COUNT];
		for (int i = 0 ; i < list.Length ; i++) {
			list[i] = (i + 1).ToString();
		}
		Picker picker = new Picker();
		picker.show(list, delegate(long val) {
			Debug.Log("callback " + val);
			turnCount = ((int)val) + 1;
			updateTurnCount();
		}, null);
	}

	private void updateTurnCount() {
		turnCountLabel.text = turnCount + "回";
	}



	public void OnClickDragonContinue() {
		isContinue = true;
		updateDragonContinueOrLose();
	}

	public void OnClickDragonLose() {
		isContinue = false;
		updateDragonContinueOrLose();
	}

	private void updateDragonContinueOrLose() {
		dragonContinueColor.SetActive(isContinue);
		dragonLoseColor.SetActive(!isContinue);
	}
}
