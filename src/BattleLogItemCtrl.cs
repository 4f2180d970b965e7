/*
 * Fills one guild battle log row from a GuildBattleLog, setting the time, name, action text, a
 * beast or card thumbnail, combo icons, a coloured frame and a short or full text. Each Init
 * variant adds a fresh thumbnail child under ThumbRoot and stores its controller, so a row should
 * be initialised once. Rows with long text get a click handler on SwitchFold that calls logOpen or
 * logClose. The handler uses the close button's active state as the open flag, then asks the
 * shared UITable to Reposition so the rows below move to fit the new height.
 */
using UnityEngine;

public class BattleLogItemCtrl : MonoBehaviour
{
	/// <summary>
	/// Height of the frame and tap area when a row is folded; rows that never unfold are also left
	/// at this height.
	/// </summary>
	const int SHORT_LOG_HEIGHT = 160;

	public enum TYPE
	{
		CurrentLogs,
		PastLogs
	}

	/// <summary>
	/// Table that holds every log row; the fold click handler calls Reposition on it after a height
	/// change.
	/// </summary>
	UITable battleLogTable;

	[SerializeField] GameObject ThumbCardCtrlPrefab;
	[SerializeField] GameObject ThumbBeastCtrlPrefab;

	GuildBattleLog battleLog;

	/// <summary>
	/// Set only by the Init variants that build a beast thumbnail; stays null for card rows and is
	/// returned by GetThumbBeastCtrl.
	/// </summary>
	ThumbBeastCtrl thumbBeastCtrl;
	/// <summary>
	/// Set only by the Init variants that build a card thumbnail; stays null for beast rows and is
	/// returned by GetThumbCardCtrl.
	/// </summary>
	ThumbCardCtrl thumbCardCtrl;

	/// <summary>
	/// Row for breaking the king's barrier: the highlighted king label and log level are followed
	/// by fixed text, and layout is delegated to InitForKingLog.
	/// </summary>
	public void InitForBreakKingBarrier(GuildBattleLog battleLog, UITable battleLogTable, TYPE type)
	{
		var king = GuildDataManager.Instance.GuildBattleKing.King;
		var playerName = string.Format("{0}Lv.{1}", king.Label, battleLog.KingLevel);
		var actionLabel = transform.Find("Labels/ActionLabel").GetComponent<UILabel>();

		InitForKingLog(
			"[fff55b]" + playerName + "[-]のバリアをブレイクした！", battleLog);
	}

	public void InitForAngryKing(GuildBattleLog battleLog, UITable battleLogTable, TYPE type)
	{
		var king = GuildDataManager.Instance.GuildBattleKing.King;
		var playerName = string.Format("{0}Lv.{1}", king.Label, battleLog.KingLevel);
		var actionLabel = transform.Find("Labels/ActionLabel").GetComponent<UILabel>();

		InitForKingLog(
			"[fff55b]" + playerName + "[-]が激昂した！", battleLog);
	}

	/// <summary>
	/// Row with fixed wording and no king name; layout is the same as the other king events.
	/// </summary>
	public void InitForDefeatKing(GuildBattleLog battleLog, UITable battleLogTable, TYPE type)
	{
		InitForKingLog(
			"竜王のさらなる力を呼び起こしてしまったようだ!", battleLog);
	}

	/// <summary>
	/// Shared layout for king event rows. The name is the king label plus the log's KingLevel, for
	/// example label "Dragon" and level 3 give "DragonLv.3". The thumbnail is always the king's
	/// beast, the frame is the enemy frame, only ShortText is shown and both fold buttons are
	/// hidden. No click handler is added and the frame height is not set here.
	/// </summary>
	void InitForKingLog(string actionLabelValue, GuildBattleLog battleLog)
	{
		this.battleLog = battleLog;
		this.battleLogTable = battleLogTable;

		transform.Find("Time").GetComponent<UILabel>().text = battleLog.CreatedAt.ToShortTimeString();
		var king = GuildDataManager.Instance.GuildBattleKing.King;
		var playerName = string.Format("{0}Lv.{1}", king.Label, battleLog.KingLevel);
		transform.Find("Labels/PlayerNameLabel").GetComponent<UILabel>().text = playerName;

		transform.Find("Icon/Combo").gameObject.SetActive(false);
		transform.Find("Icon/ComboNum").gameObject.SetActive(false);
		transform.Find("Icon/Chain").gameObject.SetActive(false);
		var kingBeast = Beast.Find(GuildDataManager.Instance.GuildBattleKing.King.BeastId);
		var actionLabel = transform.Find("Labels/ActionLabel").GetComponent<UILabel>();
		actionLabel.text = actionLabelValue;
		// モンスターのアイコン表示.
		var beastThumbRoot = transform.Find("ThumbRoot").gameObject;
		var thumbObj = NGUITools.AddChild(beastThumbRoot, ThumbBeastCtrlPrefab);
		thumbObj.transform.localScale = new Vector3(0.6f, 0.6f, 0);
		thumbBeastCtrl = thumbObj.GetComponent<ThumbBeastCtrl>();
		thumbBeastCtrl.Init(kingBeast, ThumbBeastCtrl.DECK_ICON.None);

		//背景の色を変更.
		var frame = transform.Find("FrameEnemy").GetComponent<UIWidget>();
		frame.gameObject.SetActive(true);
		var shortText = transform.Find("Labels/ShortTextLabel").GetComponent<UILabel>();
		shortText.text = battleLog.ShortText;
		var text = transform.Find("Labels/TextLabel").GetComponent<UILabel>();
		text.gameObject.SetActive(false);
		var openButton = transform.Find("UnFold/Open").gameObject;
		var closeButton = transform.Find("UnFold/Close").gameObject;
		openButton.SetActive(false);
		closeButton.SetActive(false);
	}

	/// <summary>
	/// King attack row: the king name and the log's skill name, a beast thumbnail looked up from
	/// CardId and the enemy frame. Folding works like Init but has no per-type defaults, so a long
	/// text always starts open.
	/// </summary>
	public void InitForAttackFromKing(GuildBattleLog battleLog, UITable battleLogTable, TYPE type)
	{
		this.battleLog = battleLog;
		this.battleLogTable = battleLogTable;

		transform.Find("Time").GetComponent<UILabel>().text = battleLog.CreatedAt.ToShortTimeString();
		var king = GuildDataManager.Instance.GuildBattleKing.King;
		var playerName = string.Format("{0}Lv.{1}", king.Label, battleLog.KingLevel);
		transform.Find("Labels/PlayerNameLabel").GetComponent<UILabel>().text = playerName;

		string skill = battleLog.Skill.Label;
		var actionLabel = transform.Find("Labels/ActionLabel").GetComponent<UILabel>();
		var beast = Beast.Find(battleLog.CardId);
		actionLabel.text = "[fff55b]" + king.Label + "[-]の[66ff43]" + skill + "[-]が発動！";

		// モンスターのアイコン表示.
		var beastThumbRoot = transform.Find("ThumbRoot").gameObject;
		var thumbObj = NGUITools.AddChild(beastThumbRoot, ThumbBeastCtrlPrefab);
		thumbObj.transform.localScale = new Vector3(0.6f, 0.6f, 0);
		thumbBeastCtrl = thumbObj.GetComponent<ThumbBeastCtrl>();
		thumbBeastCtrl.Init(beast, ThumbBeastCtrl.DECK_ICON.None);

		transform.Find("Icon/Combo").gameObject.SetActive(false);
		transform.Find("Icon/ComboNum").gameObject.SetActive(false);
		transform.Find("Icon/Chain").gameObject.SetActive(false);

		// 折り畳まれた時の内容.
		var shortText = transform.Find("Labels/ShortTextLabel").GetComponent<UILabel>();
		// Puts the short and full texts right under the action label: its local y minus its
		// height.
		shortText.transform.SetLocalY(actionLabel.transform.localPosition.y - actionLabel.height);
		shortText.text = battleLog.ShortText;

		// 概要.
		var text = transform.Find("Labels/TextLabel").GetComponent<UILabel>();
		// Turns literal backslash-n sequences in the stored text into real line breaks before the
		// text is measured.
		text.text = battleLog.Text.Replace("\\n", "\n");
		text.transform.SetLocalY(actionLabel.transform.localPosition.y - actionLabel.height);

		//背景の色を変更.
		var frame = transform.Find("FrameEnemy").GetComponent<UISprite>();
		frame.gameObject.SetActive(true);
		text.gameObject.SetActive(false);

		// ディフォルトは折りたたみ.
		frame.height = SHORT_LOG_HEIGHT;

		var openButton = transform.Find("UnFold/Open").gameObject;
		var closeButton = transform.Find("UnFold/Close").gameObject;

		// Open height is the measured full text plus 150 for the header and thumbnail area; for
		// example, text measuring 200 gives 350, and the close button then sits at -310.
		int maxHeight = WhCommon.CalcTextHeight(text, text.text) + 150;
		closeButton.transform.SetLocalY(-maxHeight + 40);

		var switchFold = transform.Find("SwitchFold").GetComponent<UIWidget>();
		// The SwitchFold widget is sized to the folded frame and given a collider, so a tap
		// anywhere on the row toggles it.
		switchFold.height = frame.height;
		NGUITools.AddWidgetCollider(switchFold.gameObject);

		// When the full text, laid out in the short label, measures under 30, it fits while
		// folded: it replaces the short text and no toggle is added.
		if (WhCommon.CalcTextHeight(shortText, battleLog.Text) < 30) {
			shortText.text = battleLog.Text;
			openButton.SetActive(false);
			closeButton.SetActive(false);
			frame.height = SHORT_LOG_HEIGHT;
		} else {
			// アクションログが省略されているのでクリックでレイアウト切り替え
			transform.Find("SwitchFold").GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => {
				// The close button is active exactly while the row is open, so its state serves as
				// the toggle flag.
				bool isLogOpen = closeButton.activeSelf;
				if (isLogOpen) {
					logClose(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
				} else {
					logOpen(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
				}
				// Other rows keep their old positions until the table is repositioned after this
				// height change.
				battleLogTable.Reposition();
			}));

			// ログを開いとく
			logOpen(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
		}
	}

	/// <summary>
	/// Automatic AP recovery row: the player's own guild label as the name, the guild leader card
	/// as the thumbnail and the friend frame. Only ShortText is shown and there are no fold
	/// controls.
	/// </summary>
	public void InitForApRecover(GuildBattleLog battleLog, UITable battleLogTable, TYPE type)
	{
		this.battleLog = battleLog;
		this.battleLogTable = battleLogTable;

		transform.Find("Time").GetComponent<UILabel>().text = battleLog.CreatedAt.ToShortTimeString();
		transform.Find("Labels/PlayerNameLabel").GetComponent<UILabel>().text = User.Me.JoinedGuild().Label;

		transform.Find("Icon/Combo").gameObject.SetActive(false);
		transform.Find("Icon/ComboNum").gameObject.SetActive(false);
		transform.Find("Icon/Chain").gameObject.SetActive(false);
		var actionLabel = transform.Find("Labels/ActionLabel").GetComponent<UILabel>();
		actionLabel.text = "自動AP回復が発動!!";
		// カードのアイコン表示.
		var beastThumbRoot = transform.Find("ThumbRoot").gameObject;
		var thumbObj = NGUITools.AddChild(beastThumbRoot, ThumbCardCtrlPrefab);
		// Card thumbnails are scaled to 0.71 and offset by (10,5), matching the card path in Init.
		thumbObj.transform.localScale = new Vector3(0.71f, 0.71f, 0);
		thumbObj.transform.localPosition = new Vector3(10, 5, 0);
		var card = Card.Find(User.Me.JoinedGuild().LeaderCardId);
		thumbCardCtrl = thumbObj.GetComponent<ThumbCardCtrl>();
		thumbCardCtrl.Init(card, ThumbCardCtrl.DISPLAY_TYPE.None, ThumbCardCtrl.DECK_ICON.None);

		//背景の色を変更.
		var frame = transform.Find("FrameFriend").GetComponent<UIWidget>();
		frame.gameObject.SetActive(true);
		var shortText = transform.Find("Labels/ShortTextLabel").GetComponent<UILabel>();
		shortText.text = battleLog.ShortText;
		var text = transform.Find("Labels/TextLabel").GetComponent<UILabel>();
		text.gameObject.SetActive(false);
		var openButton = transform.Find("UnFold/Open").gameObject;
		var closeButton = transform.Find("UnFold/Close").gameObject;
		openButton.SetActive(false);
		closeButton.SetActive(false);
	}

	/// <summary>
	/// General player action row. enableChainCount switches the magic combo display from the Chain
	/// icon to a numeric ChainCount with ComboNum.
	/// </summary>
	public void Init(GuildBattleLog battleLog, UITable battleLogTable, TYPE type, bool enableChainCount = false)
	{
		this.battleLog = battleLog;
		this.battleLogTable = battleLogTable;

		transform.Find("Time").GetComponent<UILabel>().text = battleLog.CreatedAt.ToShortTimeString();

		// For CurrentLogs the guild member's label is preferred when GuildUser() returns one;
		// otherwise the log's User label is used.
		transform.Find("Labels/PlayerNameLabel").GetComponent<UILabel>().text =
			(type == TYPE.CurrentLogs && battleLog.GuildUser() != null) ? battleLog.GuildUser().Label : battleLog.User.Label;

		string skill = string.Empty;
		// Heart logs hide all combo icons. Skill logs show combo info by skill kind. When a log
		// has neither, the icons keep their prefab state.
		if (battleLog.Heart != null) {
			skill = battleLog.Heart.Label;

			transform.Find("Icon/Combo").gameObject.SetActive(false);
			transform.Find("Icon/ComboNum").gameObject.SetActive(false);
			transform.Find("Icon/Chain").gameObject.SetActive(false);
		} else if (battleLog.Skill != null) {
			skill = battleLog.Skill.Label;

			// コンボ表示.
			if (battleLog.Skill.KindEnum == Skill.KIND.Magic) {
				transform.Find("Icon/Combo").gameObject.SetActive(false);
				transform.Find("Icon/ComboNum").gameObject.SetActive(false);
				if (enableChainCount) {
					if (battleLog.HasCombo) {
						transform.Find("Icon/ChainCount").gameObject.SetActive(true);
						transform.Find("Icon/ComboNum").gameObject.SetActive(true);
						transform.Find("Icon/ComboNum").GetComponent<SpriteLabel>().text = battleLog.MagicChainCount.ToString();
					}
				} else {
					transform.Find("Icon/Chain").gameObject.SetActive(battleLog.HasCombo);
				}
			} else {
				// Non-magic skills hide Chain and write Combos into ComboNum when HasCombo is set;
				// otherwise both combo icons are hidden.
				transform.Find("Icon/Chain").gameObject.SetActive(false);
				if (battleLog.HasCombo) {
					transform.Find("Icon/ComboNum").GetComponent<SpriteLabel>().text = battleLog.Combos.ToString();
				} else {
					transform.Find("Icon/Combo").gameObject.SetActive(false);
					transform.Find("Icon/ComboNum").gameObject.SetActive(false);
				}
			}
		}

		var actionLabel = transform.Find("Labels/ActionLabel").GetComponent<UILabel>();
		// hasSkill is true when the log has no Skill. That case selects the beast wording, the
		// beast thumbnail and an always-open layout.
		var hasSkill = battleLog.Skill == null;
		// SpecialId takes precedence over both the beast and the card wording.
		if (battleLog.SpecialId.HasValue) {
			actionLabel.text = "英雄召喚!!";
		} else if (hasSkill) {
			var beast = Beast.Find(battleLog.CardId);
			// HeartTimingEnum picks the summon, activation or expiry wording; any other value
			// leaves the label's prefab text unchanged.
			if (battleLog.HeartTimingEnum == GuildBattleLog.HEART_TIMING.Boot) {
				actionLabel.text = "[fff55b]" + beast.Label + "[-]を呼んだ！";
			} else if (battleLog.HeartTimingEnum == GuildBattleLog.HEART_TIMING.Fire) {
				actionLabel.text = "[fff55b]" + beast.Label + "[-]の[66ff43]" + skill + "Lv." + battleLog.Level + "[-]が発動！";
			} else if (battleLog.HeartTimingEnum == GuildBattleLog.HEART_TIMING.Finish) {
				actionLabel.text = "[fff55b]" + skill + "Lv." + battleLog.Level + "[-]の効果が切れた";
			}
		} else {
			var card = Card.Find(battleLog.CardId);
			// Default skills are shown without a level; other skills append "Lv." and the log's
			// Level.
			if (battleLog.Skill.IsDefault) {
				actionLabel.text = "[fff55b]" + card.Label + "[-]の[66ff43]" + skill + "[-]が発動！";
			} else {
				actionLabel.text = "[fff55b]" + card.Label + "[-]の[66ff43]" + skill + "Lv." + battleLog.Level + "[-]が発動！";
			}
		}

		// ビーストorカードのアイコン表示.
		var beastThumbRoot = transform.Find("ThumbRoot").gameObject;
		if (hasSkill) {
			var thumbObj = NGUITools.AddChild(beastThumbRoot, ThumbBeastCtrlPrefab);
			thumbObj.transform.localScale = new Vector3(0.6f, 0.6f, 0);
			var beast = Beast.Find(battleLog.CardId);
			thumbBeastCtrl = thumbObj.GetComponent<ThumbBeastCtrl>();
			thumbBeastCtrl.Init(beast, ThumbBeastCtrl.DECK_ICON.None);
		} else {
			var thumbObj = NGUITools.AddChild(beastThumbRoot, ThumbCardCtrlPrefab);
			thumbObj.transform.localScale = new Vector3(0.71f, 0.71f, 0);
			thumbObj.transform.localPosition = new Vector3(10, 5, 0);
			var card = Card.Find(battleLog.CardId);
			thumbCardCtrl = thumbObj.GetComponent<ThumbCardCtrl>();
			thumbCardCtrl.Init(card, ThumbCardCtrl.DISPLAY_TYPE.None, ThumbCardCtrl.DECK_ICON.None);
		}

		// 折り畳まれた時の内容.
		var shortText = transform.Find("Labels/ShortTextLabel").GetComponent<UILabel>();
		shortText.transform.SetLocalY(actionLabel.transform.localPosition.y - actionLabel.height);
		shortText.text = battleLog.ShortText;

		// 概要.
		var text = transform.Find("Labels/TextLabel").GetComponent<UILabel>();
		text.text = battleLog.Text.Replace("\\n", "\n");
		text.transform.SetLocalY(actionLabel.transform.localPosition.y - actionLabel.height);

		//背景の色を変更.
		UIWidget frame = null;
		// The frame colour is checked in order: enemy, then self, and otherwise friend.
		if (battleLog.IsEnemy()) {
			frame = transform.Find("FrameEnemy").GetComponent<UISprite>();
		} else if (battleLog.isSelf()) {
			frame = transform.Find("FrameSelf").GetComponent<UISprite>();
		} else {
			frame = transform.Find("FrameFriend").GetComponent<UIWidget>();
		}
		frame.gameObject.SetActive(true);
		text.gameObject.SetActive(false);

		// ディフォルトは折りたたみ.
		frame.height = SHORT_LOG_HEIGHT;

		var openButton = transform.Find("UnFold/Open").gameObject;
		var closeButton = transform.Find("UnFold/Close").gameObject;

		int maxHeight = WhCommon.CalcTextHeight(text, text.text) + 150;
		closeButton.transform.SetLocalY(-maxHeight + 40);

		var switchFold = transform.Find("SwitchFold").GetComponent<UIWidget>();
		switchFold.height = frame.height;
		NGUITools.AddWidgetCollider(switchFold.gameObject);

		// Beast rows open at maxHeight minus 30 with both buttons hidden and no click handler, so
		// they cannot be folded.
		if (hasSkill) {
			// IS野郎の戦闘口調はログ開いとく
			maxHeight -= 30;
			logOpen(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
			openButton.SetActive(false);
			closeButton.SetActive(false);
		} else if (WhCommon.CalcTextHeight(shortText, battleLog.Text) < 30) {
			shortText.text = battleLog.Text;
			openButton.SetActive(false);
			closeButton.SetActive(false);
			frame.height = SHORT_LOG_HEIGHT;
		} else {
			// アクションログが省略されているのでクリックでレイアウト切り替え
			transform.Find("SwitchFold").GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => {
				bool isLogOpen = closeButton.activeSelf;
				if (isLogOpen) {
					logClose(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
				} else {
					logOpen(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
				}
				battleLogTable.Reposition();
			}));

			// Sets the starting state. Current logs open when the log is the player's own, when it
			// defeated the player's guild user, or when it has MaxDamage or MaxYell. Past logs
			// always start folded.
			switch (type) {
				case TYPE.CurrentLogs:
					if (battleLog.UserId == User.Me.Id) {
						// 自プレイヤーが出力したログは最初から開いとく
						logOpen(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
					} else if (battleLog.Defeated.IndexOf(User.Me.GuildUser.Id) >= 0) {
						// 自プレイヤーが倒されたログは最初から開いとく
						logOpen(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
					} else if (battleLog.MaxDamage || battleLog.MaxYell) {
						// 最大ダメージと最大応援もらったログは開いとく
						logOpen(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
					} else {
						logClose(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
					}
					break;
				case TYPE.PastLogs:
					logClose(openButton, closeButton, frame, maxHeight, switchFold, text, shortText);
					break;
			}
		}
	}

	/// <summary>
	/// Returns null unless an Init variant built a card thumbnail.
	/// </summary>
	public ThumbCardCtrl GetThumbCardCtrl()
	{
		return thumbCardCtrl;
	}

	public ThumbBeastCtrl GetThumbBeastCtrl()
	{
		return thumbBeastCtrl;
	}

	/// <summary>
	/// Grows the frame and tap area to maxHeight, swaps the short text for the full text and shows
	/// the close button that marks the open state.
	/// </summary>
	void logOpen(GameObject openButton, GameObject closeButton, UIWidget frame, int maxHeight, UIWidget switchFold, UILabel text, UILabel shortText)
	{
		// ログが全部見えるようにする
		openButton.SetActive(false);
		closeButton.SetActive(true);
		frame.height = maxHeight;
		switchFold.height = maxHeight;
		// The collider was created at the folded size, so it must be resized to cover the open
		// row.
		NGUITools.UpdateWidgetCollider(switchFold.gameObject);
		text.gameObject.SetActive(true);
		shortText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the frame and tap area to SHORT_LOG_HEIGHT, shows the short text and the open
	/// button, and hides the close button that marks the open state.
	/// </summary>
	void logClose(GameObject openButton, GameObject closeButton, UIWidget frame, int maxHeight, UIWidget switchFold, UILabel text, UILabel shortText)
	{
		// ログが省略表示になるようにする
		openButton.SetActive(true);
		closeButton.SetActive(false);
		int height = SHORT_LOG_HEIGHT;
		frame.height = height;
		switchFold.height = height;
		NGUITools.UpdateWidgetCollider(switchFold.gameObject);
		text.gameObject.SetActive(false);
		shortText.gameObject.SetActive(true);
	}
}
