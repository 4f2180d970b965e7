/*
 * Shows the detail popup for one past guild battle. Init takes the history from the parameter
 * table, pins the popup's vertical position and calls dispView. dispView adds a
 * BattleResultItemCtrl summary, then either shows a no-reward message or adds one reward row per
 * non-guild item. The stored history is what both buttons use to load battle logs or open the
 * enemy guild page, and each closes the popup once it moves to another page. The public button,
 * view and background fields are moved by BattleResultItemCtrl when a rule block makes the summary
 * taller.
 */
using UnityEngine;
using System.Collections;

public class BattleResultDetailPopup : BasePopup
{
    private GuildBattleHistory guildBattleHistory;

    public GameObject BG;
    [SerializeField]
    GameObject battleResultItemCtrlPrefab = null;
    [SerializeField]
    GameObject battleResultPresentItemCtrlPrefab = null;
    [SerializeField]
    GameObject historyRoot;
    [SerializeField]
    UIGrid presentGrid;
    public UIScrollView presentView;

    public GameObject enemyGuildButtton;
    public GameObject battleDetailButton;
    public GameObject closeButton;
    public UISprite presentGridBG;

    [SerializeField]
    GameObject drawTextLabel;


    public override void Init(Hashtable param = null)
    {
        // The label is hidden up front so that it shows only when dispView finds the user did not
        // take part.
        drawTextLabel.SetActive(false);

        if (param != null && param["GuildBattleHistory"] != null)
        {
            guildBattleHistory = (GuildBattleHistory)param["GuildBattleHistory"];

            // 自分の位置を真ん中に
            var vec = (Vector2)this.transform.localPosition;
            // Casting to Vector2 drops z, and assigning the Vector2 back sets z to 0. x is kept
            // and y is fixed at 70.
            vec.y = 70;
            this.transform.localPosition = vec;

            dispView(guildBattleHistory);
        }

        base.Init();
    }


    private void dispView(GuildBattleHistory GBH)
    {
        // Ctrl
        GameObject obj = NGUITools.AddChild(historyRoot, battleResultItemCtrlPrefab);
        // Passing true lets the summary control find this popup and move its buttons, view and
        // background down to make room for event rules.
        obj.GetComponent<BattleResultItemCtrl>().Init(GBH, BattleResultItemCtrl.TYPE.HistoryDetail, true);

        // 報酬を受け取った履歴Listの取得
        UserGuildBattleHistory userGuildBattleHistory = GBH.CurrentUserGuildBattleHistory;

        // 参加していなかったら表示しない
        if (userGuildBattleHistory == null || !userGuildBattleHistory.JoinedAt.HasValue)
        {
            // This return comes before the item loop, so a non-participant sees no reward rows at
            // all.
            drawTextLabel.GetComponent<CustomLabel>().text = "バトル不参加のため報酬はありません。";
            drawTextLabel.SetActive(true);
            return;
        }

        // 　表示
        bool exist = false;
        foreach (ItemAmount ia in GBH.Items())
        {
            // Items flagged as guild items are skipped, so only personal rewards get a row.
            if (ia.Item.GuildItem) continue;    // ギルドアイテムは表示しない

            GameObject child = NGUITools.AddChild(presentGrid.gameObject, battleResultPresentItemCtrlPrefab);
            child.GetComponent<BattleResultPresentItemCtrl>().Init(ia);
            exist = true;
        }
    }

    public void OnClickShowBattleLog()
    {
        // The callback runs when the response arrives. The popup is closed only when the log page
        // actually opens, so an empty result leaves the popup up behind an alert.
        GuildBattlesApi.Logs(guildBattleHistory.GuildBattleId, 1, 10, (data) =>
        {
            Pager<GuildBattleLog> pagerLogs = data["logs"].As<Pager<GuildBattleLog>>();
            if (pagerLogs.TotalCount > 0)
            {
                Hashtable param = new Hashtable();
                param["pager"] = pagerLogs;
                param["guildBattleId"] = guildBattleHistory.GuildBattleId;

                // ページ遷移
                PageManager.Instance.Go("Prefab/Page/GuildBattleLogPage", PageManager.ANIME.Black, param);
                PopupManager.Instance.DestroyPopup(this.gameObject);
            }
            else
            {
                WhDialogManager.Instance.ShowAlertDialog( "戦況履歴がありません。");
            }

            return null;
        });
    }

    //ボタンのギルドページ遷移処理
    public void OnClickEnemyGuildButton()
    {
        Hashtable paramGuild = new Hashtable();
        paramGuild.Add("guild_id", guildBattleHistory.EnemyGuild.Id);
        PageManager.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, paramGuild);
        PopupManager.Instance.DestroyPopup(this.gameObject);
    }
}
