/*
 * Mirrors the shared battle-log list from GuildDataManager into a capped UI table and queues
 * action balloons for logs newer than the stored last-seen time. Init catches up on every log at
 * once. AlwaysUpdate takes at most one new log per call. SyncUpdate shows one queued balloon per
 * call through PlayerEnemiesCtrl. lastIndex is the shared cursor into the log list, and the
 * last-seen Unix time in GuildDataManager stops a log from being queued twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleLogCtrl : GuildBattleCtrlBase
{
    const int MAX_BATTLE_LOG_COUNT = 20;
    const int MAX_BALLOON_LOG_COUNT = 3;

    public GameObject BattleLogPrefab;

    public UITable BattleLogTable;

    /// <summary>
    /// Index of the next log in GuildDataManager.BattleLogs not yet added to the table. It only
    /// moves forward.
    /// </summary>
    private int lastIndex = 0;
    /// <summary>
    /// FIFO queue drained by SyncUpdate, one entry per call.
    /// </summary>
    private List<GuildBattleLog> needShowBalloonLogs = new List<GuildBattleLog>();

    private enum LogType
    {
        SELF,
        FRIEND,
        ENEMY
    }

    public override void Init()
    {
        var battleLogs = GuildDataManager.Instance.BattleLogs;
        while (battleLogs.Count > lastIndex)
        {
            var battleLog = battleLogs[lastIndex];

            // Only logs newer than the stored time raise it and get a balloon. Older logs are
            // still added to the table below.
            if (DateTimeUtil.UnixTime(battleLog.CreatedAt) > GuildDataManager.Instance.LastBattleLogUnixTime)
            {
                GuildDataManager.Instance.UpdateLastBattleLogUnixTime(DateTimeUtil.UnixTime(battleLog.CreatedAt));
                addShowBalloonLogs(battleLog);
            }

            addBattleLogItem(battleLog);
            ++lastIndex;
        }
        // After catch-up, only the newest three balloons are kept. For example, with five queued
        // entries GetRange(2, 3) keeps indexes 2 to 4.
        if (needShowBalloonLogs.Count > MAX_BALLOON_LOG_COUNT)
        {
            needShowBalloonLogs = needShowBalloonLogs.GetRange(needShowBalloonLogs.Count - MAX_BALLOON_LOG_COUNT, MAX_BALLOON_LOG_COUNT);
        }
        BattleLogTable.Reposition();
    }

    /// <summary>
    /// Keeps at most one queued balloon per user, moved to the end. Queue [A1, B1] plus A2 becomes
    /// [B1, A2].
    /// </summary>
    private void addShowBalloonLogs(GuildBattleLog battleLog)
    {
        var count = needShowBalloonLogs.Count;
        GuildBattleLog sameUserBattleLog = null;
        for (int i = 0; i < count; i++)
        {
            var nsbLog = needShowBalloonLogs[i];
            if (nsbLog.UserId == battleLog.UserId)
            {
                sameUserBattleLog = nsbLog;
                break;
            }
        }
        if (sameUserBattleLog != null)
        {
            needShowBalloonLogs.Remove(sameUserBattleLog);
        }

        needShowBalloonLogs.Add(battleLog);
    }

    public override void AlwaysUpdate()
    {
        var battleLogs = GuildDataManager.Instance.BattleLogs;

        if (battleLogs.Count > lastIndex)
        {
            var battleLog = battleLogs[lastIndex];

            if (DateTimeUtil.UnixTime(battleLog.CreatedAt) > GuildDataManager.Instance.LastBattleLogUnixTime)
            {
                GuildDataManager.Instance.UpdateLastBattleLogUnixTime(DateTimeUtil.UnixTime(battleLog.CreatedAt));
                // Unlike Init, new logs here are appended without per-user de-duplication or the
                // three-entry cap.
                needShowBalloonLogs.Add(battleLog);
            }

            addBattleLogItem(battleLog);
            ++lastIndex;
        }
    }

    public override void SyncUpdate()
    {
        if (needShowBalloonLogs.Count > 0)
        {
            GetComponent<PlayerEnemiesCtrl>().ShowActionBalloon(needShowBalloonLogs[0]);
            needShowBalloonLogs.RemoveAt(0);
        }
    }

    private void addBattleLogItem(GuildBattleLog battleLog)
    {
        var battleLogItem = NGUITools.AddChild(BattleLogTable.gameObject, BattleLogPrefab);
        setBattleLogItem(battleLogItem, battleLog);

        if (BattleLogTable.transform.childCount > MAX_BATTLE_LOG_COUNT + 1)
        {
            // With more than 21 children, the second-to-last child in transform order is removed.
            var t = BattleLogTable.transform.GetChildren()[BattleLogTable.transform.childCount - 2];
            // Destroy takes effect only at the end of the frame. Reparenting first takes the row
            // out of the table at once, so the Reposition below no longer lays it out.
            t.parent = t.parent.parent;//hack
            GameObject.Destroy(t.gameObject);
        }
        BattleLogTable.Reposition();

        GetComponent<FooterCtrl>().UpdateHeight();
    }

    private void setBattleLogItem(GameObject battleLogItem, GuildBattleLog battleLog)
    {
        // Names rows by long.MaxValue minus the Id, zero-padded to 24 digits, so a larger Id gives
        // a smaller name. For example, Id 1 gives 9223372036854775806 with leading zeros.
        battleLogItem.name = string.Format("{0:000000000000000000000000}", long.MaxValue - battleLog.Id);
        var battleLogItemCtrl = battleLogItem.GetComponent<BattleLogItemCtrl>();
        battleLogItemCtrl.Init(battleLog, BattleLogTable, BattleLogItemCtrl.TYPE.CurrentLogs, false);

        LoadTexture(battleLogItemCtrl, battleLog);
    }

    void LoadTexture(BattleLogItemCtrl battleLogItemCtrl, GuildBattleLog battleLog)
    {
        // A log with no skill is treated as a beast action, and CardId is looked up as a beast ID.
        var isBeast = battleLog.Skill == null;

        if (isBeast)
        {
            var beast = Beast.Find(battleLog.CardId);
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(beast, BEAST_PING_TYPE.Combined, battleLogItemCtrl.GetThumbBeastCtrl().GetComponent<ThumbBeastCtrl>().GetThumbTexture()));
        }
        else
        {
            var card = Card.Find(battleLog.CardId);
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(card, CARD_PING_TYPE.Combined, battleLogItemCtrl.GetThumbCardCtrl().GetComponent<ThumbCardCtrl>().GetThumbTexture()));
        }
    }
}
