/*
 * Drives the combo displays on the assault and magic action buttons of the guild battle event
 * screen from the shared guild battle status. Init caches two rows of four digit sprites for each
 * of these two buttons: Num_1 holds the old number and Num_2 the new one. It then sets each shown
 * count to -1, shows or hides FrontRoot and runs AlwaysUpdate once. While IsFront() holds,
 * AlwaysUpdate reads each combo's end time, count and starting user, and updateButton or
 * updateButtonForMagic toggles the ComboInfo children, writes the remaining time and moves the
 * shown count toward the status value through countUp. SyncUpdate swaps all three button frames
 * between the normal and hero bonus sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class ActionButtonsCtrlForGuildBattleEventKing : GuildBattleCtrlBase
{
	public GameObject FrontRoot = null;
	public GameObject AssaultButton = null;
	public UISprite AssaultButtonFrame = null;
	public GameObject MagicButton = null;
	public UISprite MagicButtonFrame = null;
	public GameObject HealButton = null;
	public UISprite HealButtonFrame = null;
	[Header("コンボ数が1桁の時のコンボ数のX位置")]
	public float ComboNumXForLength1 = -53.5f;
	[Header("コンボ数が2桁の時のコンボ数のX位置")]
	public float ComboNumXForLength2 = -35f;
	[Header("コンボ数が3桁の時のコンボ数のX位置")]
	public float ComboNumXForLength3 = -17f;
	[Header("コンボ数が4桁の時のコンボ数のX位置")]
	public float ComboNumXForLength4;

	/// <summary>
	/// Maps each skill kind to its button object; filled in Init.
	/// </summary>
	Dictionary<Skill.KIND, GameObject> kind2Buttons = new Dictionary<Skill.KIND, GameObject>();
	/// <summary>
	/// Count currently shown per button: -1 until the first display after Init, 0 after
	/// updateButton hides a finished combo, otherwise the number in row Num_2. Only the assault and
	/// magic buttons have entries, so passing HealButton to the combo helpers throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<GameObject, int> buttonToComboCount = new Dictionary<GameObject, int>();
	/// <summary>
	/// Digit sprites of the old (Num_1) and new (Num_2) number per button; index 0 is the ones
	/// digit, as setComboNumSprites fills them.
	/// </summary>
	Dictionary<GameObject, UISprite[]> buttonToComboNum1 = new Dictionary<GameObject, UISprite[]>();
	Dictionary<GameObject, UISprite[]> buttonToComboNum2 = new Dictionary<GameObject, UISprite[]>();
	/// <summary>
	/// Time of the last one-step count-up per button, used to space the steps apart.
	/// </summary>
	Dictionary<GameObject, DateTime> buttonToLastComboNumUpdated = new Dictionary<GameObject, DateTime>();

	/// <summary>
	/// Match three, two or one trailing nines in the old count; getComboCountAnimationName uses
	/// them to tell how many digits change when one is added.
	/// </summary>
	Regex reg4 = new System.Text.RegularExpressions.Regex(@"999$");
	Regex reg3 = new System.Text.RegularExpressions.Regex(@"99$");
	Regex reg2 = new System.Text.RegularExpressions.Regex(@"9$");

    /// <summary>
    /// Shows the assault combo info with a fixed "あと5:00" timer and its balloon, and animates from
    /// comboCount - 1 to comboCount; Init must have run so the digit sprites are cached.
    /// </summary>
    public void ManualUpdateForTutorial(bool active, int comboCount)
    {
		GameObject go = AssaultButton;
		if (active) {
			go.transform.Find("Frame/ComboInfo").gameObject.SetActive(true);
			string time = string.Format("あと{0}:{1:00}", 5, 0);
			go.transform.Find("Frame/ComboInfo/Time").GetComponent<UILabel>().text = time;
			go.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(true);
			countUp(go, comboCount - 1);
			// countUp has already added one to the stored value; this sets it to comboCount
			// whatever it held before.
			buttonToComboCount[go] = comboCount;
		} else {
			go.transform.Find("Frame/ComboInfo").gameObject.SetActive(false);
		}
    }

	public override void Init()
	{
		kind2Buttons[Skill.KIND.Assault] = AssaultButton;
		kind2Buttons[Skill.KIND.Magic] = MagicButton;
		kind2Buttons[Skill.KIND.Heal] = HealButton;
		// The heal button gets no digit sprites or counts; only these two buttons get entries in
		// the per-button dictionaries.
		foreach (var go in new GameObject[] { AssaultButton, MagicButton }) {
			var comboInfo = go.transform.Find("Frame/ComboInfo/ComboCount").gameObject;
			var c1 = comboInfo.transform.Find("Num/Num_1/Table/01").GetComponent<UISprite>();
			var c2 = comboInfo.transform.Find("Num/Num_1/Table/02").GetComponent<UISprite>();
			var c3 = comboInfo.transform.Find("Num/Num_1/Table/03").GetComponent<UISprite>();
			var c4 = comboInfo.transform.Find("Num/Num_1/Table/04").GetComponent<UISprite>();
			buttonToComboNum1[go] = new UISprite[] { c1, c2, c3, c4 };
			var c5 = comboInfo.transform.Find("Num/Num_2/Table/01").GetComponent<UISprite>();
			var c6 = comboInfo.transform.Find("Num/Num_2/Table/02").GetComponent<UISprite>();
			var c7 = comboInfo.transform.Find("Num/Num_2/Table/03").GetComponent<UISprite>();
			var c8 = comboInfo.transform.Find("Num/Num_2/Table/04").GetComponent<UISprite>();
			buttonToComboNum2[go] = new UISprite[] { c5, c6, c7, c8 };
			// -1 marks the first display, which the update methods handle as a single animated
			// step straight to the status count.
			buttonToComboCount[go] = -1;
			buttonToLastComboNumUpdated[go] = Times.Now;
		}


		//自陣でないときは、ボタンを非表示にする
		if (GuildDataManager.Instance.IsFront()) {
			FrontRoot.SetActive(true);
		}
		else {
			FrontRoot.SetActive(false);
		}


		AlwaysUpdate();
	}

	public override void AlwaysUpdate()
	{
		var now = Times.Now;
		if (GuildDataManager.Instance.IsFront()) {
			updateAssaultButton(now);
			updateMagicButton(now);
		}
	}

	public override void SyncUpdate()
	{
		updateActionButtonSprite();
	}

	public void updateActionButtonSprite()
	{
		string normalSprite = "cmd_btn_frame_orange_event_king";
		string heroBonusSprite = "cmd_btn_frame_red_event_king";
		string spriteName = string.Empty;
		
		//英雄バフが発動してたら
		if (GuildDataManager.Instance.IsHeroBonusEnabled()) {
			spriteName = heroBonusSprite;
		}
		else {
			spriteName = normalSprite;
		}
		
		AssaultButtonFrame.spriteName = spriteName;
		MagicButtonFrame.spriteName = spriteName;
		HealButtonFrame.spriteName = spriteName;
	}
	
	private void updateAssaultButton(DateTime? now)
	{
		var endAt = GuildDataManager.Instance.GuildBattle.Status.AssaultComboEndAt();
        int? comboGuilduserId = GuildDataManager.Instance.GuildBattle.Status.AssaultComboGuildUserId;
		int combo = GuildDataManager.Instance.GuildBattle.Status.AssaultCombos;
        // A null combo user id is passed as 0, which differs from the local user's id unless that
        // id is 0, so it counts as another player's combo.
        updateButton(AssaultButton, now, endAt, combo, Skill.KIND.Assault, comboGuilduserId.HasValue ? comboGuilduserId.Value : 0);
	}

	private void updateMagicButton(DateTime? now)
	{
		var endAt = GuildDataManager.Instance.GuildBattle.Status.MagicComboEndAt();
        int? guildUserId = GuildDataManager.Instance.GuildBattle.Status.MagicComboGuildUserId;
		int combo = GuildDataManager.Instance.GuildBattle.Status.MagicCombos;
		int chainCount = GuildDataManager.Instance.GuildBattle.Status.MagicChainCount;
        // Magic has its own routine because its digits follow MagicChainCount while its timer and
        // balloon follow MagicCombos.
        updateButtonForMagic(MagicButton, now, endAt, chainCount, combo, guildUserId.HasValue ? guildUserId.Value : 0);
	}

    private void updateButton(GameObject buttonRoot, DateTime? now, DateTime? endAt, int comboCount, Skill.KIND kind, int guildUserId)
	{
		// A combo is shown only when its count is non-zero and the current time is before a
		// non-null end time; otherwise the else branch hides it.
		if (comboCount != 0 && now != null && endAt != null && now.Value < endAt.Value) {
			buttonRoot.transform.Find("Frame/ComboInfo").gameObject.SetActive(true);
			// Minutes and Seconds are components of the remaining TimeSpan, and {1:00} pads the
			// seconds, so 65 seconds left reads "あと1:05".
			int min = (endAt - now).Value.Minutes;
			int sec = (endAt - now).Value.Seconds;
			if(buttonRoot.transform.Find("Frame/ComboInfo/Time") != null)
				buttonRoot.transform.Find("Frame/ComboInfo/Time").GetComponent<UILabel>().text = string.Format("あと{0}:{1:00}", min, sec);
            if (kind == Skill.KIND.Magic)
            {
                buttonRoot.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(true);
                // Here the balloon shows Chain for a combo started by another user and Wait for
                // one started by the local user.
                var isAttackStarted = guildUserId != User.Me.GuildUser.Id;
                buttonRoot.transform.Find("Frame/ComboInfo/Balloon/Chain").gameObject.SetActive(isAttackStarted);
                buttonRoot.transform.Find("Frame/ComboInfo/Balloon/Wait").gameObject.SetActive(!isAttackStarted);
                // In this branch the digits follow MagicChainCount instead of the passed count,
                // and the count row is hidden while the chain is 0.
                comboCount = GuildDataManager.Instance.GuildBattle.Status.MagicChainCount;
                buttonRoot.transform.Find("Frame/ComboInfo/ComboCount").gameObject.SetActive(comboCount != 0);
            }
            else
            {
                var isAttackStarted = guildUserId != User.Me.GuildUser.Id;
                buttonRoot.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(isAttackStarted);
            }


			var currentComboNum = buttonToComboCount[buttonRoot];
			// On first display the count animates from comboCount - 1 to comboCount in one step.
			// For example, 7 shows 6 rolling to 7 and then stores 7, overwriting countUp's own
			// increment of -1.
			if (currentComboNum == -1) {
				countUp(buttonRoot, comboCount - 1);
				buttonToComboCount[buttonRoot] = comboCount;
			}
			else if (comboCount > currentComboNum) {
				// When the display is behind, it advances one per pass instead of jumping. With
				// status 5 and display 2, a pass where the Milliseconds part of the time since the
				// last step exceeds 100 calls countUp(…, 2), which shows 2→3 and stores 3; this
				// repeats until 5.
				if ((Times.Now - buttonToLastComboNumUpdated[buttonRoot]).Milliseconds > 100) {
					countUp(buttonRoot, currentComboNum);
					buttonToLastComboNumUpdated[buttonRoot] = Times.Now;
				}
			}
			else if (comboCount < currentComboNum) {
				// A drop is shown at once without animation: row Num_1 is set to the placeholder
				// sprite and Num_2 gets the new count.
				setComboNumSprites(buttonToComboNum1[buttonRoot], string.Empty);
				setComboNumSprites(buttonToComboNum2[buttonRoot], comboCount.ToString());
				buttonRoot.transform.Find("Frame/ComboInfo/ComboCount").transform.SetLocalX(comboNumX(comboCount));
				buttonToComboCount[buttonRoot] = comboCount;
			}
		} else {
			var comboInfo = buttonRoot.transform.Find("Frame/ComboInfo");
			comboInfo.gameObject.SetActive(false);
			// Resetting to 0 rather than -1 makes the next combo count up from 0 step by step; a
			// new count of 3 shows 0→1, 1→2 and 2→3.
			buttonToComboCount[buttonRoot] = 0;
		}
    }

    private void updateButtonForMagic(GameObject buttonRoot, DateTime? now, DateTime? endAt, int chainCount, int comboCount,  int guildUserId)
    {
        //バフの合体表現があると初活性化でアウトなのでここで活性化
        buttonRoot.transform.Find("Frame/ComboInfo").gameObject.SetActive(true);


        // The digit handling matches updateButton but is keyed on chainCount. When the chain is 0,
        // only the count row is hidden and the stored count is kept, so the next non-zero chain is
        // compared against the old value.
        if (chainCount > 0)
        {
            buttonRoot.transform.Find("Frame/ComboInfo/ComboCount").gameObject.SetActive(true);
            var currentComboNum = buttonToComboCount[buttonRoot];
            if (currentComboNum == -1)
            {
                countUp(buttonRoot, chainCount - 1);
                buttonToComboCount[buttonRoot] = chainCount;
            }
            else if (chainCount > currentComboNum)
            {
                var diff = Times.Now - buttonToLastComboNumUpdated[buttonRoot];
                if (diff.Milliseconds > 100)
                {
                    countUp(buttonRoot, currentComboNum);
                    buttonToLastComboNumUpdated[buttonRoot] = Times.Now;
                }
            }
            else if (chainCount < currentComboNum)
            {
                setComboNumSprites(buttonToComboNum1[buttonRoot], string.Empty);
                setComboNumSprites(buttonToComboNum2[buttonRoot], chainCount.ToString());
                buttonRoot.transform.Find("Frame/ComboInfo/ComboCount").transform.SetLocalX(comboNumX(chainCount));
                buttonToComboCount[buttonRoot] = chainCount;
            }
        }
        else
        {
            buttonRoot.transform.Find("Frame/ComboInfo/ComboCount").gameObject.SetActive(false);
        }

        // Same visibility test as updateButton, but failing it hides only Balloon, Time and
        // TimeBack, leaving ComboInfo and the count row to the chain logic above.
        if (comboCount != 0 && now != null && endAt != null && now.Value < endAt.Value)
        {
            buttonRoot.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(true);
            buttonRoot.transform.Find("Frame/ComboInfo/Time").gameObject.SetActive(true);
            buttonRoot.transform.Find("Frame/ComboInfo/TimeBack").gameObject.SetActive(true);
            int min = (endAt - now).Value.Minutes;
            int sec = (endAt - now).Value.Seconds;
            if (buttonRoot.transform.Find("Frame/ComboInfo/Time") != null)
                buttonRoot.transform.Find("Frame/ComboInfo/Time").GetComponent<UILabel>().text = string.Format("あと{0}:{1:00}", min, sec);
            buttonRoot.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(true);
            var isAttackStarted = guildUserId != User.Me.GuildUser.Id;
            buttonRoot.transform.Find("Frame/ComboInfo/Balloon/Chain").gameObject.SetActive(isAttackStarted);
            buttonRoot.transform.Find("Frame/ComboInfo/Balloon/Wait").gameObject.SetActive(!isAttackStarted);
        }
        else
        {
            buttonRoot.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(false);
            buttonRoot.transform.Find("Frame/ComboInfo/Time").gameObject.SetActive(false);
            buttonRoot.transform.Find("Frame/ComboInfo/TimeBack").gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// コンボ数を1+させる
	/// </summary>
	/// <param name="buttonRoot"></param>
	/// <param name="currentComboNum"></param>
	private void countUp(GameObject buttonRoot, int currentComboNum)
	{
		// Takes the old count and positions the number for the digit count of old + 1, so an old
		// value of 99 uses the three-digit X.
		var comboInfo = buttonRoot.transform.Find("Frame/ComboInfo/ComboCount").gameObject;
		comboInfo.transform.SetLocalX(comboNumX(currentComboNum + 1));
		var animation = comboInfo.transform.Find("Num").animation;
		// Row Num_1 gets the old number and Num_2 the new one, and the Num animation is rewound
		// before playing so it starts from the beginning.
		setComboNumSprites(buttonToComboNum1[buttonRoot], currentComboNum.ToString());
		setComboNumSprites(buttonToComboNum2[buttonRoot], (currentComboNum + 1).ToString());
		animation.Rewind();
		// The clip is one more than the number of trailing nines in the old value, capped at 4: 12
		// gives ButtonComboNum01, 9 gives 02, 99 gives 03, and 999 or 1999 give 04.
		animation.Play(getComboCountAnimationName(currentComboNum));
		// Callers rely on this increment to advance the stored count by one.
		buttonToComboCount[buttonRoot]++;
	}
	//デバッグ用
	public void countUpTest()
	{
		StartCoroutine(hoge());
	}
	private int testCount = 0;
	IEnumerator hoge()
	{
		// Loops until the coroutine is stopped, counting the assault button up from testCount with
		// the same spacing test as updateButton and ignoring the status counts.
		while (true) {
			if ((Times.Now - buttonToLastComboNumUpdated[AssaultButton]).Milliseconds > 100) {
				countUp(AssaultButton, testCount++);
				buttonToLastComboNumUpdated[AssaultButton] = Times.Now;
			}
			yield return null;
		}
	}

	/// <summary>
	/// コンボ数衝撃座標を取得する。
	/// </summary>
	/// <returns>The num x.</returns>
	/// <param name="comboCount">Combo count.</param>
	private float comboNumX(int comboCount)
	{

		// Digits come from the decimal string, so 0 uses the one-digit position, a minus sign
		// counts as a digit, and five or more digits fall back to ComboNumXForLength1.
		var digits = comboCount.ToString().Length;
		switch (digits) {
			case 1:
				return ComboNumXForLength1;
			case 2:
				return ComboNumXForLength2;
			case 3:
				return ComboNumXForLength3;
			case 4:
				return ComboNumXForLength4;
			default:
				return ComboNumXForLength1;
		}
	}

	private void setComboNumSprites(UISprite[] sprites, string num)
	{
		// Reversing puts the ones digit first, so "123" sets sprites 01 to 03 to 3, 2 and 1 and
		// sprite 04 to the placeholder. Digits beyond four are dropped, an empty string sets all
		// four to the placeholder, and every sprite is made fully opaque.
		var digits = num.ToCharArray();
		Array.Reverse(digits);
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i].alpha = 1f;
			if (i < digits.Length) {
				sprites[i].spriteName = getComboDigitSpriteName(digits[i]);
			} else {
				sprites[i].spriteName = "font_cutin_~";
			}
		}
	}

	private string getComboDigitSpriteName(char digit)
	{
		// The format string has no placeholders, so the result is "font_combo_" plus the
		// character, for example "font_combo_7".
		return string.Format("font_combo_" + digit, "");
	}


	private string getComboCountAnimationName(int count)
	{
		var countStr = count.ToString();

		// The longest pattern is tested first, since a value ending in 999 also matches the 99 and
		// 9 patterns.
		if (reg4.IsMatch(countStr)) {
			return "ButtonComboNum04";
		}
		else if (reg3.IsMatch(countStr)) {
			return "ButtonComboNum03";
		}
		else if (reg2.IsMatch(countStr)) {
			return "ButtonComboNum02";
		}
		else {
			return "ButtonComboNum01";
		}
	}
}
