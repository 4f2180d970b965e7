/*
 * Draws one guild battle summary row: the result badge, the date and time, both battle points and
 * the enemy guild name. When a guild battle event schedule matches the battle, it also draws a
 * rule block whose height grows with the number of words in the schedule label. Opened from the
 * detail popup, it also moves that popup's buttons, reward view and background down by the same
 * amount. TYPE picks between the list layout, which has a detail button for the player's own
 * guild, and the shifted detail layout. OnClickDetail hands the stored history back to the history
 * page.
 */
using UnityEngine;

public class BattleResultItemCtrl : MonoBehaviour
{
    [SerializeField]
    UISprite BattleResultIcon;

    [SerializeField]
    UILabel BattleEnemyName;

    [SerializeField]
    UILabel BattleMyPoint;

    [SerializeField]
    UILabel BattleEnemyPoint;

    [SerializeField]
    UILabel BattleTitle;

    public UISprite BG;

    [SerializeField]
    GameObject detailButton;

    [SerializeField]
    GameObject Labels;

    /// <summary>
    /// HistoryList shows the detail button, but only for the player's own guild. Any other case
    /// uses the detail background and the left-shifted layout.
    /// </summary>
    public enum TYPE
    {
        HistoryList = 0,
        HistoryDetail = 1,
    }

    [Header("【レイアウト出し分け・究極召喚バトルルール表示】")]
    public GameObject elmRule;
    public UILabel ruleLabel;
    public GameObject ruleTitle;
    /// <summary>
    /// The extra height, in UI units, given to each rule line after the first.
    /// </summary>
    const int RULE_HEIGHT = 30;

    GuildBattleHistory GBH;

    public void Init(GuildBattleHistory guildBattleHistory, TYPE type, bool calledDetailPopup = false)
    {
        this.GBH = guildBattleHistory;

        // If none of the win, lose or draw flags is set, spriteName keeps whatever the prefab had.
        if (GBH.IsWin)
        {
            BattleResultIcon.spriteName = "badge_win";
        }
        else if (GBH.IsLose)
        {
            BattleResultIcon.spriteName = "badge_lose";
        }
        else if (GBH.IsDraw)
        {
            BattleResultIcon.spriteName = "badge_draw";
        }

        var startDateString = GBH.StartAt.ToString("M/d");
        var timeString = GBH.StartAt.ToString("H:mm");

        // デフォルト
        BattleMyPoint.text = string.Format("{0}", GBH.BattleP);
        BattleEnemyPoint.text = string.Format("{0}", GBH.EnemyBattleP);
        BattleTitle.text = string.Format("{0} {1}", startDateString, timeString);
        // The rule block is built only when an event covers the battle's start time and that event
        // has a schedule for this battle's schedule id.
        var ev = GuildBattleEvent.CurrentEvent(guildBattleHistory.StartAt);
        if (ev != null)
        {
            var schedule = ev.GuildBattleEventScheduleFromGuildBattleScheduleId(guildBattleHistory.GuildBattleScheduleId);
            if (schedule != null)
            {
                // Formatting with "{0}" leaves the title text unchanged.
                BattleTitle.text = string.Format("{0}", BattleTitle.text);
                // Split with no arguments splits on whitespace and keeps empty entries, so "A B C"
                // gives three lines and a double space adds an empty line.
                var ruleLabel = schedule.Label.Split();
                CustomLabel elmRuleLabel = this.ruleLabel.GetComponent<CustomLabel>();

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                var c = 0;
                // c always equals i + 1, so a newline goes between parts but not after the last
                // one. "A B C" becomes "A\nB\nC".
                for (int i = 0; ruleLabel.Length > i; i++)
                {
                    c++;
                    sb.Append(ruleLabel[i]);
                    if (c < ruleLabel.Length)
                    {
                        sb.Append("\n");
                    }
                }

                elmRuleLabel.text = sb.ToString();

                // エリアを広げる
                elmRule.SetActive(true);
                // With three lines, the rule frame grows by 30 × 2 = 60, and a one-line label adds
                // nothing.
                elmRule.GetComponent<UISprite>().height += RULE_HEIGHT * (ruleLabel.Length - 1);

                // エリアを広げる
                this.BG.GetComponent<UISprite>().height += RULE_HEIGHT * (ruleLabel.Length - 1) + 58;

                // タイトルを下げる
                var ruleTitlePosition = (Vector2)ruleTitle.transform.localPosition;
                // With three lines, y = -15 × 2 - 25 = -55. With one line it is -25.
                ruleTitlePosition.y = -15 * (ruleLabel.Length - 1) - 25;
                ruleTitle.transform.localPosition = ruleTitlePosition;

                // ルール表示調整分下げる
                if (calledDetailPopup)
                {
                    elmRule.transform.localPosition = new Vector2(-60f, 40f);

                    // This works only if the detail popup is active in the scene under this exact
                    // path. GameObject.Find returns null otherwise.
                    GameObject popup = GameObject.Find("Prefab/GuildBattlePrepare/BattleResultDetailPopup");
                    var detailPopup = popup.GetComponent<BattleResultDetailPopup>();

                    UIScrollView view = detailPopup.presentView;
                    // With three lines, the reward view's y = 120 - 90 = 30.
                    Vector2 viewVec = new Vector2(0, 120 - (ruleLabel.Length * RULE_HEIGHT));
                    view.transform.localPosition = viewVec;

                    // ボタン位置を下に移動
                    var btnY = -10 + ruleLabel.Length * -30;
                    var diffVec = new Vector2(0, btnY);
                    var ecVec = (Vector2)detailPopup.enemyGuildButtton.transform.localPosition;
                    var bdVec = (Vector2)detailPopup.battleDetailButton.transform.localPosition;
                    var cVec = (Vector2)detailPopup.closeButton.transform.localPosition;
                    var pgVec = (Vector2)detailPopup.presentGridBG.transform.localPosition;
                    ecVec += diffVec;
                    bdVec += diffVec;
                    cVec += diffVec;
                    pgVec += diffVec;
                    detailPopup.enemyGuildButtton.transform.localPosition = ecVec;
                    detailPopup.battleDetailButton.transform.localPosition = bdVec;
                    detailPopup.closeButton.transform.localPosition = cVec;
                    detailPopup.presentGridBG.transform.localPosition = pgVec;
                    // The popup background grows by the full rule height, 90 for three lines,
                    // while the offset used for the buttons is -100.
                    detailPopup.BG.GetComponent<UISprite>().height += RULE_HEIGHT * (ruleLabel.Length);
                }
            }
        }

        // 敵ギルド名
        BattleEnemyName.text = string.Format("対戦相手：{0}", GBH.EnemyGuild.Label);

        // The detail button appears only in list mode and only when the battle belongs to the
        // guild the user has joined.
        if (type == TYPE.HistoryList && GBH.GuildId == User.Me.JoinedGuild().Id)
        {
            detailButton.SetActive(true);
            BG.spriteName = "bg_each_result";
        }
        else
        {
            detailButton.SetActive(false);
            BG.spriteName = "bg_detail_result";

            // In the detail layout the badge, labels and rule block move to fixed x positions.
            BattleResultIcon.transform.SetLocalX(-228f);
            Labels.transform.SetLocalX(-136f);
            elmRule.transform.SetLocalX(-59f);
        }
    }

    public void OnClickDetail()
    {
        // This needs a GuildBattleHistoryPage in the scene, and the history saved in Init is
        // passed back to it.
        GuildBattleHistoryPage page = GameObject.FindObjectOfType<GuildBattleHistoryPage>().GetComponent<GuildBattleHistoryPage>();
        page.OnClickDetailButton(GBH);
    }

}
