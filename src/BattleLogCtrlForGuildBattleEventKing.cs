/*
 * Event-king version of the battle-log mirror. It shares the cursor, balloon queue and capped
 * table of the plain controller and adds AP-recovery handling. Init advances two cursors over all
 * existing logs. AlwaysUpdate processes one new log per call: it adds the row, and for AP
 * recoveries it raises the AP marker, plays the effect and adds the recover amount. SyncUpdate
 * drains one balloon per call and then sets dragon levels for every attack log past its own
 * cursor. Log rows are set up by a type-specific init on BattleLogItemCtrl.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleLogCtrlForGuildBattleEventKing : GuildBattleCtrlBase
{
    const int MAX_BATTLE_LOG_COUNT = 20;
    const int MAX_BALLOON_LOG_COUNT = 3;

    public GameObject BattleLogPrefab;

    public UITable BattleLogTable;

    private int lastIndex = 0;
    /// <summary>
    /// Separate cursor for SyncUpdate. Init advances it together with lastIndex, so SyncUpdate only
    /// handles logs that arrive after Init.
    /// </summary>
    private int lastIndexForSyncUpdate = 0;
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

            if (DateTimeUtil.UnixTime(battleLog.CreatedAt) > GuildDataManager.Instance.LastBattleLogUnixTime)
            {
                GuildDataManager.Instance.UpdateLastBattleLogUnixTime(DateTimeUtil.UnixTime(battleLog.CreatedAt));
                addShowBalloonLogs(battleLog);
            }

            // During catch-up an AP recovery only raises the stored time. No effect plays and no
            // AP is added, so recoveries already past are not applied again. This check uses
            // ApRecovers.Keys, while AlwaysUpdate uses IsApRecover.
            if (battleLog.ApRecovers.Keys.Count > 0 && DateTimeUtil.UnixTime(battleLog.CreatedAt) > GuildDataManager.Instance.LastApRecoverUnixTime)
            {
                GuildDataManager.Instance.UpdateLastApRecoverUnixTime(DateTimeUtil.UnixTime(battleLog.CreatedAt));
            }

            addBattleLogItem(battleLog);
            ++lastIndex;
            ++lastIndexForSyncUpdate;
        }
        // Same trimming as the plain controller: only the newest three queued balloons survive
        // catch-up.
        if (needShowBalloonLogs.Count > MAX_BALLOON_LOG_COUNT)
        {
            needShowBalloonLogs = needShowBalloonLogs.GetRange(needShowBalloonLogs.Count - MAX_BALLOON_LOG_COUNT, MAX_BALLOON_LOG_COUNT);
        }
        BattleLogTable.Reposition();
    }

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
                needShowBalloonLogs.Add(battleLog);
            }

            // Only a recovery newer than the stored time plays the effect and adds AP. Raising the
            // time first keeps the same log from adding AP twice.
            if (battleLog.IsApRecover &&
                (DateTimeUtil.UnixTime(battleLog.CreatedAt) > GuildDataManager.Instance.LastApRecoverUnixTime))
            {
                GuildDataManager.Instance.UpdateLastApRecoverUnixTime(DateTimeUtil.UnixTime(battleLog.CreatedAt));
                PlayerInfoCtrlForGuildBattleEventKing playerInfoCtrlForGuildBattleEventKing = GetComponent<PlayerInfoCtrlForGuildBattleEventKing>();
                playerInfoCtrlForGuildBattleEventKing.ShowRecoverAPEffect();

                // Adds the event's fixed ApRecoverAmount, not a value taken from the log itself.
                GuildDataManager.Instance.UpdateAp(GuildDataManager.Instance.GuildBattleKing.ApRecoverAmount);
            }

            addBattleLogItem(battleLog);
            ++lastIndex;
        }
    }

    public override void SyncUpdate()
    {
        if (needShowBalloonLogs.Count > 0)
        {
            GetComponent<PlayerInfoCtrlForGuildBattleEventKing>().ShowActionBalloon(needShowBalloonLogs[0]);
            needShowBalloonLogs.RemoveAt(0);
        }

        var battleLogs = GuildDataManager.Instance.BattleLogs;
        // Unlike the balloon queue, this loop handles every pending log in one call.
        while (battleLogs.Count > lastIndexForSyncUpdate)
        {
            var battleLog = battleLogs[lastIndexForSyncUpdate];

            // ドラゴンのレベルアップ演出をするために直近のログのみここでやる
            if (battleLog.IsAttackA || battleLog.IsAttackB)
            {
                GetComponent<KingDragonInfoCtrl>().SetLevelToDragonAttackGuildBattleLog(battleLog);
            }

            ++lastIndexForSyncUpdate;
        }
    }

    private void addBattleLogItem(GuildBattleLog battleLog)
    {
        var battleLogItem = NGUITools.AddChild(BattleLogTable.gameObject, BattleLogPrefab);
        setBattleLogItem(battleLogItem, battleLog);

        // Same trimming as the plain controller: above 21 children the second-to-last row is
        // detached and destroyed.
        if (BattleLogTable.transform.childCount > MAX_BATTLE_LOG_COUNT + 1)
        {
            var t = BattleLogTable.transform.GetChildren()[BattleLogTable.transform.childCount - 2];
            t.parent = t.parent.parent;//hack
            GameObject.Destroy(t.gameObject);
        }
        BattleLogTable.Reposition();

        GetComponent<FooterCtrl>().UpdateHeight();
    }

    private void setBattleLogItem(GameObject battleLogItem, GuildBattleLog battleLog)
    {
        // Same 24-digit inverted-Id naming as the plain controller.
        battleLogItem.name = string.Format("{0:000000000000000000000000}", long.MaxValue - battleLog.Id);
        var battleLogItemCtrl = battleLogItem.GetComponent<BattleLogItemCtrl>();
        // The first match wins. AP recovery is checked before attacks, revive, anger and barrier
        // breaks, and any other log falls back to the normal init. That init gets true here, where
        // the plain controller passes false.
        if (battleLog.IsApRecover)
        {
            battleLogItemCtrl.InitForApRecover(battleLog, BattleLogTable, BattleLogItemCtrl.TYPE.CurrentLogs);
        }
        else if (battleLog.IsAttackA || battleLog.IsAttackB)
        {
            battleLogItemCtrl.InitForAttackFromKing(battleLog, BattleLogTable, BattleLogItemCtrl.TYPE.CurrentLogs);
        }
        else if (battleLog.IsRevive)
        {
            battleLogItemCtrl.InitForDefeatKing(battleLog, BattleLogTable, BattleLogItemCtrl.TYPE.CurrentLogs);
        }
        else if (battleLog.IsGetAngry)
        {
            battleLogItemCtrl.InitForAngryKing(battleLog, BattleLogTable, BattleLogItemCtrl.TYPE.CurrentLogs);
        }
        else if (battleLog.IsAssaultBarrierBreak || battleLog.IsMagicBarrierBreak)
        {
            battleLogItemCtrl.InitForBreakKingBarrier(battleLog, BattleLogTable, BattleLogItemCtrl.TYPE.CurrentLogs);
        }
        else
        {
            battleLogItemCtrl.Init(battleLog, BattleLogTable, BattleLogItemCtrl.TYPE.CurrentLogs, true);
        }
    }
}
