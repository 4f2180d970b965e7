/*
 * Shows combo timers and combo counters on the guild-battle action buttons. Init maps skill kinds
 * to buttons and caches each button's two four-digit sprite rows. It seeds per-button counts and
 * update times in dictionaries keyed by the button object. AlwaysUpdate picks the front-line or
 * back-line buttons and feeds each one a combo end time, count and owner id from the guild battle
 * status. updateButton then shows the countdown and balloon, and steps the counter one value at a
 * time through countUp. In a tutorial, ManualUpdateForTutorial drives the assault button instead,
 * and it needs Init to have run first so the sprite dictionaries exist.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
///公開からの攻撃以外のボタンアクションにまつわる表現をまとめたクラス
/// </summary>
public class ActionButtonsCtrl : GuildBattleCtrlBase
{
	/// <summary>
	/// 疲労状態表示（前衛）
	/// </summary>
	public GameObject FrontRoot;

	/// <summary>
	/// 疲労状態表示（後衛）
	/// </summary>
	public GameObject BackRoot;

	/// <summary>
	/// 突撃ボタン
	/// </summary>
	public GameObject AssaultButton;

	/// <summary>
	/// 魔法ボタン
	/// </summary>
	public GameObject MagicButton;

	/// <summary>
	/// 癒しボタン
	/// </summary>
	public GameObject HealButton;

	/// <summary>
	/// 回復ボタン
	/// </summary>
	public GameObject BackupButton;

	/// <summary>
	/// 遠隔ボタン
	/// </summary>
	public GameObject ShootButton;

	/// <summary>
	/// 咆哮ボタン
	/// </summary>
	public GameObject YellButton;

	/// <summary>
	/// ハートボタン
	/// </summary>
	public UIButton HeartButton;

	/// <summary>
	/// コンボ数が1桁の時のコンボ数のX位置
	/// </summary>
	[Header("コンボ数が1桁の時のコンボ数のX位置")]
	public float ComboNumXForLength1 = -53.5F;

	/// <summary>
	/// コンボ数が2桁の時のコンボ数のX位置
	/// </summary>
	[Header("コンボ数が2桁の時のコンボ数のX位置")]
	public float ComboNumXForLength2 = -35.0F;

	/// <summary>
	/// コンボ数が3桁の時のコンボ数のX位置
	/// </summary>
	[Header("コンボ数が3桁の時のコンボ数のX位置")]
	public float ComboNumXForLength3 = -17.0F;

	/// <summary>
	/// コンボ数が4桁の時のコンボ数のX位置
	/// </summary>
	[Header("コンボ数が4桁の時のコンボ数のX位置")]
	public float ComboNumXForLength4 = 0.0F;

	/// <summary>
	/// Maps each skill kind to its button; it is filled in Init but not read in the code shown
	/// here.
	/// </summary>
	private Dictionary<Skill.KIND, GameObject> kind2Buttons
		= new Dictionary<Skill.KIND, GameObject>();

	/// <summary>
	/// Counter value each button currently shows. -1 means Init has run but no combo has been seen
	/// yet, and 0 means the combo display was hidden.
	/// </summary>
	private Dictionary<GameObject, int> buttonToComboCount
		= new Dictionary<GameObject, int>();

	/// <summary>
	/// Sprites for the outgoing number row of each button, ones digit first. Only the five buttons
	/// looped in Init get entries, so HealButton has none.
	/// </summary>
	private Dictionary<GameObject, UISprite[]> buttonToComboNum1
		= new Dictionary<GameObject, UISprite[]>();

	private Dictionary<GameObject, UISprite[]> buttonToComboNum2
		= new Dictionary<GameObject, UISprite[]>();

	/// <summary>
	/// Time of the last animated step per button, used to space count-up steps more than 100 ms
	/// apart.
	/// </summary>
	private Dictionary<GameObject, DateTime> buttonToLastComboNumUpdated
		= new Dictionary<GameObject, DateTime>();

	/// <summary>
	/// These three match the count of trailing 9s in a number, which is how many low digits roll
	/// over on the next increment.
	/// </summary>
	private Regex reg4 = new Regex(@"999$");
	private Regex reg3 = new Regex(@"99$");
	private Regex reg2 = new Regex(@"9$");

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{	
	}

	/// <summary>
	/// チュートリアル中にAlwaysUpdateの代わりに呼ぶ
	/// </summary>
	/// <param name="active">Active.</param>
	/// <param name="comboCount">Combo count.</param>
	public void ManualUpdateForTutorial(bool active, int comboCount = 0)
	{
		var button = AssaultButton;

		if (active) {
			button.transform.Find("Frame/ComboInfo").gameObject.SetActive(true);
			button.transform.Find("Frame/ComboInfo/Time").GetComponent<UILabel>().text
				= string.Format("あと{0}:{1:00}", 5, 0);
			button.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(true);
			// Animates from one below to comboCount, then stores comboCount. That overrides the
			// increment countUp itself makes.
			countUp(button, comboCount - 1);
			buttonToComboCount[button] = comboCount;
		} else {
			button.transform.Find("Frame/ComboInfo").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init()
	{
		kind2Buttons[Skill.KIND.Assault] = AssaultButton;
		kind2Buttons[Skill.KIND.Magic] = MagicButton;
		kind2Buttons[Skill.KIND.Heal] = HealButton;
		kind2Buttons[Skill.KIND.Backup] = BackupButton;
		kind2Buttons[Skill.KIND.Shoot] = ShootButton;
		kind2Buttons[Skill.KIND.Yell] = YellButton;

		// HealButton is left out, so passing it to updateButton or countUp would fail the
		// dictionary lookups.
		foreach (var button in new GameObject[] {
			AssaultButton, MagicButton, BackupButton, ShootButton, YellButton
		}) {
			var comboCountRoot = button.transform.Find("Frame/ComboInfo/ComboCount").gameObject;

			var one01 = comboCountRoot.transform.Find("Num/Num_1/Table/01")
				.GetComponent<UISprite>();
			var one02 = comboCountRoot.transform.Find("Num/Num_1/Table/02")
				.GetComponent<UISprite>();
			var one03 = comboCountRoot.transform.Find("Num/Num_1/Table/03")
				.GetComponent<UISprite>();
			var one04 = comboCountRoot.transform.Find("Num/Num_1/Table/04")
				.GetComponent<UISprite>();

			buttonToComboNum1[button] = new UISprite[] { one01, one02, one03, one04 };

			var two01 = comboCountRoot.transform.Find("Num/Num_2/Table/01")
				.GetComponent<UISprite>();
			var two02 = comboCountRoot.transform.Find("Num/Num_2/Table/02")
				.GetComponent<UISprite>();
			var two03 = comboCountRoot.transform.Find("Num/Num_2/Table/03")
				.GetComponent<UISprite>();
			var two04 = comboCountRoot.transform.Find("Num/Num_2/Table/04")
				.GetComponent<UISprite>();

			buttonToComboNum2[button] = new UISprite[] { two01, two02, two03, two04 };

			// -1 marks "not seen yet", so the first combo shows directly instead of counting up
			// from zero.
			buttonToComboCount[button] = -1;
			buttonToLastComboNumUpdated[button] = Times.Now;
		}

		if (GuildDataManager.Instance.IsFront()) {
			FrontRoot.SetActive(true);
			BackRoot.SetActive(false);
		} else {
			FrontRoot.SetActive(false);
			BackRoot.SetActive(true);
		}

		// AlwaysUpdate以外で使うので除いてスタート
		if (!TutorialManager.Instance.NowTutorial) {
			// Draws once right away so the buttons are correct before the first periodic call.
			AlwaysUpdate();
		}
	}

	/// <summary>
	/// Always Updateに呼ぶ
	/// </summary>
	public override void AlwaysUpdate()
	{
		// Read once so every button in this pass compares against the same instant.
		var now = Times.Now;

		if (GuildDataManager.Instance.IsFront()) {
			updateAssaultButton(now);
			updateMagicButton(now);
		} else
		if (GuildDataManager.Instance.IsBack()) {
			updateBackupButton(now);
			updateShootButton(now);
			updateYellButton(now);
		}
	}

	/// <summary>
	/// UpdateAssaultButton this instance.
	/// </summary>
	private void updateAssaultButton(DateTime? now)
	{
		var endAt = GuildDataManager.Instance.GuildBattle.Status.AssaultComboEndAt();
		var guildUserId = GuildDataManager.Instance.GuildBattle.Status.AssaultComboGuildUserId;
		var comboCount = GuildDataManager.Instance.GuildBattle.Status.AssaultCombos;

		// A missing combo owner id becomes 0.
		updateButton(AssaultButton, now, endAt, comboCount, 
		             Skill.KIND.Assault,
		             guildUserId.HasValue ? guildUserId.Value : 0);
	}

	/// <summary>
	/// UpdateMagicButton this instance.
	/// </summary>
	private void updateMagicButton(DateTime? now)
	{
		var endAt = GuildDataManager.Instance.GuildBattle.Status.MagicComboEndAt();
		var guildUserId = GuildDataManager.Instance.GuildBattle.Status.MagicComboGuildUserId;
		var comboCount = GuildDataManager.Instance.GuildBattle.Status.MagicCombos;

		updateButton(MagicButton, now, endAt, comboCount,
		             Skill.KIND.Magic,
		             guildUserId.HasValue ? guildUserId.Value : 0);
	}

	/// <summary>
	/// UpdateBackupButton this instance.
	/// </summary>
	private void updateBackupButton(DateTime? now)
	{
		var endAt = GuildDataManager.Instance.GuildBattle.Status.AssaultComboEndAt();
		var guildUserId = GuildDataManager.Instance.GuildBattle.Status.AssaultComboGuildUserId;
		var comboCount = GuildDataManager.Instance.GuildBattle.Status.AssaultCombos;

		updateButton(BackupButton, now, endAt, comboCount, 
		             Skill.KIND.Backup,
		             guildUserId.HasValue ? guildUserId.Value : 0);
	}
	
	/// <summary>
	/// UpdateShootButton this instance.
	/// </summary>
	private void updateShootButton(DateTime? now)
	{
		var endAt = GuildDataManager.Instance.GuildBattle.Status.ShootComboEndAt();
		var guildUserId = GuildDataManager.Instance.GuildBattle.Status.ShootComboGuildUserId;
		var comboCount = GuildDataManager.Instance.GuildBattle.Status.ShootCombos;

		updateButton(ShootButton, now, endAt, comboCount,
		             Skill.KIND.Shoot,
		             guildUserId.HasValue ? guildUserId.Value : 0);
	}
	
	/// <summary>
	/// UpdateYellButton this instance.
	/// </summary>
	private void updateYellButton(DateTime? now)
	{
		var endAt = GuildDataManager.Instance.GuildBattle.Status.YellComboEndAt();
		var guildUserId = GuildDataManager.Instance.GuildBattle.Status.YellComboGuildUserId;
		var comboCount = GuildDataManager.Instance.GuildBattle.Status.YellCombos;

		updateButton(YellButton, now, endAt, comboCount,
		             Skill.KIND.Yell,
		             guildUserId.HasValue ? guildUserId.Value : 0);
	}

	private void updateButton(
		GameObject buttonRoot, DateTime? now, DateTime? endAt, int comboCount, 
		Skill.KIND kind, int guildUserId)
	{
		// The combo info is shown only while a nonzero combo has a known end time still in the
		// future; otherwise it is hidden below.
		if (comboCount != 0 && now.HasValue && endAt.HasValue && now.Value < endAt.Value) {
			buttonRoot.transform.Find("Frame/ComboInfo").gameObject.SetActive(true);
			var gap = endAt.Value - now.Value;
			// Only the minutes and seconds parts are used, so hours are dropped. For example, 2
			// min 5 s left shows as あと2:05.
			var miniutes = gap.Minutes;
			var seconds = gap.Seconds;
			if(buttonRoot.transform.Find("Frame/ComboInfo/Time") != null) {
				buttonRoot.transform.Find("Frame/ComboInfo/Time").GetComponent<UILabel>().text
					= string.Format("あと{0}:{1:00}", miniutes, seconds);
			}

			if (kind == Skill.KIND.Magic) {
				buttonRoot.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(true);
				// For magic the balloon is always visible, showing Chain when another user owns
				// the combo and Wait when this user does.
				var isOther = guildUserId != User.Me.GuildUser.Id;
				buttonRoot.transform.Find("Frame/ComboInfo/Balloon/Chain").gameObject.SetActive(isOther);
				buttonRoot.transform.Find("Frame/ComboInfo/Balloon/Wait").gameObject.SetActive(!isOther);
			} else {
				// True when the combo belongs to someone other than this user, and only then is
				// the balloon shown.
				var isMe = guildUserId != User.Me.GuildUser.Id;
				buttonRoot.transform.Find("Frame/ComboInfo/Balloon").gameObject.SetActive(isMe);
				
				var current = buttonToComboCount[buttonRoot];
				// First combo after Init: animate one step from comboCount-1 to comboCount.
				if (current == -1) {
					countUp(buttonRoot, comboCount - 1);
					buttonToComboCount[buttonRoot] = comboCount;
				} else if (comboCount > current) {
					if ((Times.Now - buttonToLastComboNumUpdated[buttonRoot]).TotalMilliseconds > 100) {
						countUp(buttonRoot, current);
						buttonToLastComboNumUpdated[buttonRoot] = Times.Now;
					}
				} else if (comboCount < current) {
					setComboNumSprites(buttonToComboNum1[buttonRoot], string.Empty);
					setComboNumSprites(buttonToComboNum2[buttonRoot], comboCount.ToString());
					buttonRoot.transform.Find("Frame/ComboInfo/ComboCount")
						.transform.SetLocalX(comboNumX(comboCount));
					buttonToComboCount[buttonRoot] = comboCount;
				}
			}
		} else {
			var comboInfo = buttonRoot.transform.Find("Frame/ComboInfo");
			comboInfo.gameObject.SetActive(false);
			// Resets to 0 rather than -1, so the next combo counts up from zero step by step.
			buttonToComboCount[buttonRoot] = 0;
		}
	}

	/// <summary>
	/// Shows currentComboNum in the outgoing row and currentComboNum+1 in the incoming row. It
	/// positions the block by the new value's digit count and plays a roll animation. It then
	/// increments the stored count for the button.
	/// </summary>
	private void countUp(GameObject buttonRoot, int currentComboNum)
	{
		var comboCountRoot = buttonRoot.transform.Find("Frame/ComboInfo/ComboCount").gameObject;

		comboCountRoot.transform.SetLocalX(comboNumX(currentComboNum + 1));

		var anim = comboCountRoot.transform.Find("Num").animation;

		var sprites1 = buttonToComboNum1[buttonRoot];
		setComboNumSprites(sprites1, currentComboNum.ToString());
		var sprites2 = buttonToComboNum2[buttonRoot];
		setComboNumSprites(sprites2, (currentComboNum + 1).ToString());

		// Rewinding first restarts the clip even if a previous step is still playing.
		anim.Rewind();
		// The clip depends on how many digits change. For example, 99→100 matches "99$" and plays
		// ButtonComboNum03.
		anim.Play(getComboCountAnimationName(currentComboNum));

		buttonToComboCount[buttonRoot]++;
	}

	public void countUpTest()
	{
		// Debug helper: starts an endless loop that steps the assault counter from 0 upward.
		StartCoroutine(hoge());
	}

	private int testCount = 0;

	private System.Collections.IEnumerator hoge()
	{
		// Loops until the coroutine is stopped, stepping at most once every 100 ms and yielding
		// each frame.
		while (true) {
			if ((Times.Now - buttonToLastComboNumUpdated[AssaultButton]).TotalMilliseconds > 100) {
				countUp(AssaultButton, testCount++);
				buttonToLastComboNumUpdated[AssaultButton] = Times.Now;
			}

			yield return null;
		}
	}

    private float comboNumX(int comboCount)
	{
		// The width comes from the decimal string length, so a minus sign counts as a digit. Five
		// or more digits fall back to the one-digit position.
		var digits = comboCount.ToString().Length;
		switch (digits) {
		case 1: return ComboNumXForLength1;
		case 2: return ComboNumXForLength2;
		case 3: return ComboNumXForLength3;
		case 4: return ComboNumXForLength4;
		default: return ComboNumXForLength1;
		}
	}

	private void setComboNumSprites(UISprite[] sprites, string num)
	{
		var digits = num.ToCharArray();
		// Reversed so index 0 is the ones digit. For example, "42" puts '2' in sprite 0 and '4' in
		// sprite 1, and sprites 2 and 3 get the filler sprite.
		Array.Reverse(digits);

		for (int x = 0; x < sprites.Length; ++x) {
			// Alpha is reset to fully visible on every call.
			sprites[x].alpha = 1f;

			// Digits beyond the four sprites are dropped. An empty string turns every slot into
			// the filler sprite.
			if (x < digits.Length) {
				sprites[x].spriteName = getComboDigitSpriteName(digits[x]);
			} else {
                sprites[x].spriteName = "font_cutin_~";
			}
		}
	}

	private string getComboDigitSpriteName(char digit)
	{
		// For example, '7' gives "font_combo_7".
		return string.Format("font_combo_{0}", digit);
	}

	private string getComboCountAnimationName(int count)
	{
		var str = count.ToString();
		// The longest suffix is checked first, so 999 picks 04 rather than 03 or 02. Any count
		// ending in a digit other than 9 uses 01.
		if (reg4.IsMatch(str)) {
			return "ButtonComboNum04";
		}

		if (reg3.IsMatch(str)) {
			return "ButtonComboNum03";
		}

		if (reg2.IsMatch(str)) {
			return "ButtonComboNum02";
		}
		
		return "ButtonComboNum01";
	}
}
