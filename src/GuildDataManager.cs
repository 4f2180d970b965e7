/*
 * Keeps the client-side state of one guild battle. Init loads the battle from server data and
 * restores saved timestamps and shown heart ids from PlayerPrefs. It then starts an endless
 * subscription coroutine. Each update replaces parts of GuildBattle, and Set recomputes the cached
 * hit points, action points, king stats, logs, messages and alive counts. The query methods read
 * those fields or the status time windows, so Init must run before they are used.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
public class GuildDataManager : MonoBehaviour
{
	private static GuildDataManager _Instance;
	/// <summary>
	/// Finds the scene instance on first use and caches it. Unity's == treats a destroyed object as
	/// null, so a destroyed instance is looked up again, and the result is null when the scene has
	/// none.
	/// </summary>
	public static GuildDataManager Instance {
		get {
			if(_Instance==null) {
				_Instance = FindObjectOfType(typeof(GuildDataManager)) as GuildDataManager;
			}
			return _Instance;
		}
	}

	public int GuildBattleScheduleId = -1;
    public GuildBattle GuildBattle;
    public int MaxHitPoint;
    public int HitPoint;
    public int MaxActionPoint;
    public int ActionPoint;
    public int LimitPointRate;
    public string[] CardIconNames;
    public Dictionary<string, string> lastHistory;
    public List<GuildBattleLog> BattleLogs = new List<GuildBattleLog>();
    public List<GuildMessage> Messages = new List<GuildMessage>();

    public long LastBattleLogUnixTime;
    public long LastMessageUnixTime;
    public long LastApRecoverUnixTime;
    public long LastSpecialInvokedUnixTime;

    public int LastBattleLogId { get; protected set; }
    public int LastHeartLogId { get; protected set; }

    public int RemainCheers;
    public bool IsGuildBattleEventKing { get; protected set; }

    public long KingMaxHp;
    public long KingHp;
    public int KingLv;
    public int KingMaxBarrier;
    public int KingBarrier;
    public GuildBattleKing GuildBattleKing {
        get;
        protected set;
    }

    int line;
    /// <summary>
    /// Gives 1 for the front line and 2 for the back, and is always 1 during a tutorial. Otherwise
    /// it looks for the player's id among the first FrontCount users and caches the answer, with 0
    /// meaning not yet computed. Nothing resets the cache, so a later GuildBattle never moves the
    /// player to the other line.
    /// </summary>
    public int Line {
        get {
            if(WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial) {
                line = 1;
                return 1;
            }
            if(line == 0) {
                bool find = false;
                for(int i = 0; i < GuildBattle.FrontCount; i++) {
                    if(GuildBattle.GuildUser(i).UserId == User.Me.Id) {
                        line = 1;
                        return line;
                    }
                }
                line = 2;
            }
            return line;
        }
    }

    public bool IsCanceled = false;

    public bool IsFront()
    {
        return Line == 1;
    }

    public bool IsBack()
    {
        return Line == 2;
    }

    /// <summary>
    /// Each of the four setters writes the time to PlayerPrefs as a decimal string and then updates
    /// the field, so Init can read it back with Convert.ToInt64 after a restart.
    /// </summary>
    public void UpdateLastMessageUnixTime(long time)
    {
        PlayerPrefs.SetString("LastMessageUnixTime", Convert.ToString(time));
        LastMessageUnixTime = time;
    }

    public void UpdateLastBattleLogUnixTime(long time)
    {
        PlayerPrefs.SetString("LastBattleLogUnixTime", Convert.ToString(time));
        LastBattleLogUnixTime = time;
    }

    public void UpdateLastApRecoverUnixTime(long time)
    {
        PlayerPrefs.SetString("LastApRecoverUnitTime", Convert.ToString(time));
        LastApRecoverUnixTime = time;
    }

    public void UpdateLastSpecialInvokedUnixTime(long time)
    {
        PlayerPrefs.SetString("LastSpecialInvokedUnixTime", Convert.ToString(time));
        LastSpecialInvokedUnixTime = time;
    }

    /// <summary>
    /// Sets fixed tutorial values without touching GuildBattle, so anything that reads GuildBattle
    /// still needs Init.
    /// </summary>
    public void InitForTutorial()
    {
       
        MaxHitPoint = 30000;
        HitPoint = 30000;
        MaxActionPoint = 100;
        ActionPoint = 100;

    }

    /// <summary>
    /// Stores the battle, restores saved state and ends by starting the subscription loop, so each
    /// further call starts one more loop. AP is taken from User.Me here because Set leaves AP
    /// untouched in the king event.
    /// </summary>
    public void Init(Data data, bool isGuidlBattleEventKing = false)
    {
        IsGuildBattleEventKing = isGuidlBattleEventKing;
        GuildBattle = data["guild_battle"].As<GuildBattle>();
        RemainCheers = data["remain_cheers"].ToInt();
        GuildBattleScheduleId = data["guild_battle_schedule_id"].ToInt();
        bool isFirst = data["is_first"].ToBool();

        // A missing key is written as "0" and the field keeps its default, so every later read
        // finds a parseable value.
        if(PlayerPrefs.HasKey("LastMessageUnixTime"))
        {
            string lastMessageTimeStr = PlayerPrefs.GetString("LastMessageUnixTime");
            LastMessageUnixTime = Convert.ToInt64(lastMessageTimeStr);
        }
        else
        {
            PlayerPrefs.SetString("LastMessageUnixTime", "0");
        }

        if(PlayerPrefs.HasKey("LastBattleLogUnixTime"))
        {
            string lastLogTimeStr = PlayerPrefs.GetString("LastBattleLogUnixTime");
            LastBattleLogUnixTime = Convert.ToInt64(lastLogTimeStr);
        }
        else
        {
            PlayerPrefs.SetString("LastBattleLogUnixTime", "0");
        }

        if(PlayerPrefs.HasKey("LastApRecoverUnitTime"))
        {
            string lastRecoverTimeStr = PlayerPrefs.GetString("LastApRecoverUnitTime");
            LastApRecoverUnixTime = Convert.ToInt64(lastRecoverTimeStr);
        }
        else
        {
            PlayerPrefs.SetString("LastApRecoverUnitTime", "0");
        }
        if(PlayerPrefs.HasKey("LastSpecialInvokedUnixTime"))
        {
            string lastSpecialInvokedTimeStr = PlayerPrefs.GetString("LastSpecialInvokedUnixTime");
            LastSpecialInvokedUnixTime = Convert.ToInt64(lastSpecialInvokedTimeStr);
        }
        else
        {
            PlayerPrefs.SetString("LastSpecialInvokedUnixTime", "0");
        }

        MaxActionPoint = User.Me.MaxAp;
        ActionPoint = User.Me.Ap;

        Set();

        // On first entry the saved ids are dropped, so every heart effect may play again.
        // Otherwise the list is rebuilt from the comma-joined string, so "4,9,12" becomes 4, 9 and
        // 12.
        if(isFirst)
        {
            //　first
            if(PlayerPrefs.HasKey("HeartInvokedGuildUserIds")) {
                PlayerPrefs.DeleteKey("HeartInvokedGuildUserIds");
            }
        }
        else
        {
            if(PlayerPrefs.HasKey("HeartInvokedGuildUserIds"))
            {
                string invokedIdsStr = PlayerPrefs.GetString("HeartInvokedGuildUserIds");
                heartInvokedGuildUserids = invokedIdsStr.Split(',').Select(a => int.Parse(a)).ToList();
            }
        }
        StartSubscribe();
    }

    List<int> heartInvokedGuildUserids = new List<int>();
    /// <summary>
    /// Returns false once the id has been recorded, so each user's heart effect plays at most once
    /// per entry.
    /// </summary>
    public bool CanHeartEffect(int guildUserId)
    {
        foreach (var id in heartInvokedGuildUserids)  
        {
            if(guildUserId == id)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when the king's latest special time is more than 30 past the stored time. With
    /// 1000 stored, a king time of 1031 gives true and 1030 gives false. When no special is
    /// recorded the result is false.
    /// </summary>
    public bool CanSpecialEffect()
    {
        if (GuildBattleKing.SpecialInvokedAt == null) {
            return false;
        }

        var lastSpecialInvokedUnixTime = DateTimeUtil.UnixTime(GuildBattleKing.SpecialInvokedAt.Value);

        return this.LastSpecialInvokedUnixTime + 30 < lastSpecialInvokedUnixTime;
    }

    /// <summary>
    /// Appends without checking for duplicates and rewrites the whole list, so [4, 9] plus 12 is
    /// saved as "4,9,12".
    /// </summary>
    public void UpdateInvokedGuildUserIds(int guildUserId)
    {
        heartInvokedGuildUserids.Add(guildUserId);
        string invokedIdsStr = string.Join(",", heartInvokedGuildUserids.Select(a => a.ToString()).ToArray());

        PlayerPrefs.SetString("HeartInvokedGuildUserIds", invokedIdsStr);
    }

    /// <summary>
    /// Runs from Init and after every subscription update, which may replace Status, EnemyStatus,
    /// Enemy, Logs or Messages.
    /// </summary>
    public void Set()
    {
        // Links each status back to its match. A king enemy instead has its stats copied into the
        // King fields.
        GuildBattle.Status.GuildBattleMatch = GuildBattle;

        if (GuildBattle.Enemy is GuildBattleMatch)
        {
            GuildBattle.EnemyStatus.GuildBattleMatch = GuildBattle.Enemy as GuildBattleMatch;
        }
        else if (GuildBattle.Enemy is GuildBattleKing) {
            GuildBattleKing enemyKing = GuildBattle.Enemy.AsKing ();
            GuildBattleKing = enemyKing;
            KingMaxHp = enemyKing.MaxHp;
            KingHp = enemyKing.Hp;
            KingLv = enemyKing.Level;
            KingMaxBarrier = enemyKing.MaxBarrierHp;
            KingBarrier = enemyKing.BarrierHp;
        }

        MaxHitPoint = GuildBattle.Status.MaxHP(User.Me.GuildUser);
        HitPoint = GuildBattle.Status.HP(User.Me.GuildUser);
        if (!IsGuildBattleEventKing) {
            MaxActionPoint = User.Me.MaxAp;
            ActionPoint = User.Me.Ap;
        }
        LimitPointRate = GuildBattle.Status.LimitPointRate(User.Me.GuildUser);
        // Appends only entries whose Id is above the last one kept, so repeated lists add nothing
        // twice. With last Id 5 and incoming 3, 6 and 7, only 6 and 7 are added. Entries must
        // arrive in ascending order, because 7 before 6 leaves 6 out.
        foreach(var log in GuildBattle.Logs)
        {
            if(BattleLogs.Count == 0 || BattleLogs.Last().Id < log.Id)
            {
                BattleLogs.Add(log);
            }
        }
        foreach(var message in GuildBattle.Messages)
        {
            if(Messages.Count == 0 || Messages.Last().Id < message.Id)
            {
                Messages.Add(message);
            }
        }

        // In the king event all UsersCount allies are counted, otherwise only the first
        // ForwardsCount. A user is alive while HP is above 0.
        if (IsGuildBattleEventKing) {
            AliveAllyFrontCount = 0;
            for (var i = 0; i < GuildBattle.UsersCount; i++) {
                var guildUser = GuildBattle.MatchedGuildUsers [i];
                if (GuildBattle.Status.HP (guildUser) > 0) {
                    AliveAllyFrontCount += 1;
                }
            }
        } else {
            AliveAllyFrontCount = 0;
            for (var i = 0; i < GuildBattle.ForwardsCount(); i++) {
                var guildUser = GuildBattle.MatchedGuildUsers [i];
                if (GuildBattle.Status.HP (guildUser) > 0) {
                    AliveAllyFrontCount += 1;
                }
            }
        }

        // A king enemy always counts as one alive front member.
        if(IsGuildBattleEventKing) {
            AliveEnemyFrontCount = 1;
        } else {
            AliveEnemyFrontCount = 0;
            for (var i = 0; i < GuildBattle.Enemy.AsMatch().ForwardsCount(); i++) {
                var guildUser = GuildBattle.Enemy.AsMatch().MatchedGuildUsers [i];
                if (GuildBattle.EnemyStatus.HP (guildUser) > 0) {
                    AliveEnemyFrontCount += 1;
                }
            }
        }
    }

    public int AliveAllyFrontCount;
    public int AliveEnemyFrontCount;
    List<GuildUser> _AllyFrontGuildUsers;
    /// <summary>
    /// Built once from the first ForwardsCount users and kept; Set never rebuilds it.
    /// </summary>
    public List<GuildUser> AllyFrontGuildUsers
    {
        get
        {
            if(_AllyFrontGuildUsers == null)
            {
                _AllyFrontGuildUsers = new List<GuildUser>();
                for(var i = 0; i < GuildBattle.ForwardsCount(); i++) {
                    var guildUser = GuildBattle.MatchedGuildUsers[i];
                    _AllyFrontGuildUsers.Add(guildUser);
                }
            }
            return _AllyFrontGuildUsers;
        }
    }
    public List<GuildUser> _EnemyFrontGuildUsers;
    public List<GuildUser> EnemyFrontGuildUsers
    {
        get
        {
            if(_EnemyFrontGuildUsers == null)
            {
                _EnemyFrontGuildUsers = new List<GuildUser>();
                for(var i = 0; i < GuildBattle.Enemy.AsMatch().ForwardsCount(); i++) {
                    var guildUser = GuildBattle.Enemy.AsMatch().MatchedGuildUsers[i];
                    _EnemyFrontGuildUsers.Add(guildUser);
                }
            }
            return _EnemyFrontGuildUsers;
        }
    }

    /// <summary>
    /// Enemies get their enemy-match number, and back-line viewers get the plain ally number. For a
    /// front-line viewer the player is 0 and those numbered below the player shift up by one. With
    /// the player at No 2, No 0 becomes 1, No 1 becomes 2 and No 3 stays 3.
    /// </summary>
    public int DisplayNo (GuildUser gu)
    {
        if(GuildBattle.IsEnemy(gu)) {
            return GuildDataManager.Instance.GuildBattle.Enemy.AsMatch().No(gu);
        }
        else if(IsBack()) {
            return GuildDataManager.Instance.GuildBattle.No(gu);
        }
        else {
            var hostNo = GuildDataManager.Instance.GuildBattle.No(User.Me.GuildUser);
            var caller = GuildDataManager.Instance.GuildBattle.No(gu);
            if(gu.Id == User.Me.GuildUser.Id) {
                return 0;
            }
            else if (caller < hostNo) {
                return caller + 1;
            }
            else {
                return caller;
            }
        }
    }

    /// <summary>
    /// Compares against the same range that Set counted.
    /// </summary>
    public bool AllyAllAlive()
    {
        if (IsGuildBattleEventKing) {
            return (AliveAllyFrontCount == GuildBattle.UsersCount);
        } else {
            return (AliveAllyFrontCount == GuildBattle.ForwardsCount());
        }
    }

    public bool AllyAllStun()
    {
        return (AliveAllyFrontCount == 0);
    }

    public bool EnemyAllAlive()
    {
        return (AliveEnemyFrontCount == GuildBattle.Enemy.AsMatch().ForwardsCount());
    }

    public bool EnemyAllStun()
    {
        return (AliveEnemyFrontCount == 0);
    }

    public bool IsAdvantage()
    {
        return (GuildBattle.Status.BattleP >= GuildBattle.EnemyStatus.BattleP);
    }

    /// <summary>
    /// True when every enemy front member is at 0 HP and the own BattleP is strictly lower, since a
    /// tie counts as advantage.
    /// </summary>
    public bool CanAdditionalAttack()
    {
        return (EnemyAllStun() && !IsAdvantage());
    }

    public bool IsHeroBonusEnabled()
    {
        return (HeroBonusCountSelf() > 0);
    }

    public int HeroBonusCountSelf()
    {
        return GuildBattle.Status.FreeSkillCount(User.Me.GuildUser);
    }

    public Skill LimitBreakSkill()
    {
        var limitBreadId = GuildBattle.Status.LimitBreakId(User.Me.GuildUser);
        if(limitBreadId == null) {
            return null;
        }
        return Skill.Find(limitBreadId);
    }

    /// <summary>
    /// The heart counts strictly after HeartStartAt and strictly before HeartReactAt; a missing
    /// time gives null.
    /// </summary>
    public Heart AllyHeartForLatency()
    {
        var now = Times.Now;
        if(GuildBattle.Status.HeartStartAt != null && GuildBattle.Status.HeartStartAt < now) {
            if (GuildBattle.Status.HeartReactAt () != null && now < GuildBattle.Status.HeartReactAt ()) {
                return Heart.Find(GuildBattle.Status.HeartId);
            }
        }
        return null;
    }

    public Heart EnemyHeartForLatency()
    {
        var now = Times.Now;
        if(GuildBattle.EnemyStatus.HeartStartAt != null && GuildBattle.EnemyStatus.HeartStartAt < now) {
            if (GuildBattle.EnemyStatus.HeartReactAt () != null && now < GuildBattle.EnemyStatus.HeartReactAt ()) {
                return Heart.Find(GuildBattle.EnemyStatus.HeartId);
            }
        }
        return null;
    }

    /// <summary>
    /// The heart counts strictly after HeartReactAt and before HeartEndAt; the ally side always
    /// gets null during a tutorial.
    /// </summary>
    public Heart AllyHeartForReactive()
    {
        if(WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial) {
            return null;
        }

        var now = Times.Now;
        if(GuildBattle.Status.HeartReactAt() != null && GuildBattle.Status.HeartReactAt() < now) {
            if (GuildBattle.Status.HeartEndAt () != null && now < GuildBattle.Status.HeartEndAt ()) {
                return Heart.Find(GuildBattle.Status.HeartId);
            }
        }
        return null;
    }

    public Heart EnemyHeartForReactive()
    {
        var now = Times.Now;
        if(GuildBattle.EnemyStatus.HeartReactAt() != null && GuildBattle.EnemyStatus.HeartReactAt() < now) {
            if (GuildBattle.EnemyStatus.HeartEndAt () != null && now < GuildBattle.EnemyStatus.HeartEndAt ()) {
                return Heart.Find(GuildBattle.EnemyStatus.HeartId);
            }
        }
        return null;
    }

    /// <summary>
    /// A null HeartId gives null. Immediate hearts count from HeartReactAt with no end, and other
    /// hearts only until HeartEndAt.
    /// </summary>
    public Heart AllyHeartInvoked()
    {
        var now = Times.Now;
        var heartId = GuildBattle.Status.HeartId;
        if(heartId == null) {
            return null;
        }
        var heart = Heart.Find(heartId);
        if(heart.IsImmidiate()) {
            // 即時発動系
            if(GuildBattle.Status.HeartReactAt() != null && GuildBattle.Status.HeartReactAt() < now) {
                return heart;
            }
        }
        else {
            if(GuildBattle.Status.HeartReactAt() != null && GuildBattle.Status.HeartReactAt () < now) {
                if (GuildBattle.Status.HeartEndAt () != null && now < GuildBattle.Status.HeartEndAt ()) {
                    return heart;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Treats every heart as immediate, so HeartEndAt is never checked.
    /// </summary>
    public Heart AllyHeartInvokedForGuildBattleEventKing()
    {
        var now = Times.Now;
        var heartId = GuildBattle.Status.HeartId;
        if(heartId == null) {
            return null;
        }
        var heart = Heart.Find(heartId);
        {
            // 即時発動系
            if(GuildBattle.Status.HeartReactAt() != null && GuildBattle.Status.HeartReactAt() < now) {
                return heart;
            }
        }
        return null;
    }

    public Heart EnemyHeartInvoked()
    {
        var now = Times.Now;
        var heartId = GuildBattle.EnemyStatus.HeartId;
        if(heartId == null) {
            return null;
        }
        var heart = Heart.Find(heartId);
        if(heart.IsImmidiate()) {
            // 即時発動系
            if(GuildBattle.EnemyStatus.HeartReactAt() != null && GuildBattle.EnemyStatus.HeartReactAt() < now) {
                return heart;
            }
        }
        else {
            if(GuildBattle.EnemyStatus.HeartReactAt() != null && GuildBattle.EnemyStatus.HeartReactAt () < now) {
                if (GuildBattle.EnemyStatus.HeartEndAt () != null && now < GuildBattle.EnemyStatus.HeartEndAt ()) {
                    return heart;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Clamps to 0..100 whatever MaxActionPoint is, so 95 plus 10 gives 100 and 3 minus 5 gives 0.
    /// </summary>
    public void UpdateAp(int value) {
        ActionPoint += value;
        if(ActionPoint > 100) ActionPoint = 100;
        else if(ActionPoint < 0) ActionPoint = 0;
    }

    /// <summary>
    /// Changes only the cached field, and the next Set with a king enemy overwrites it.
    /// </summary>
    public void SetBarrierHpToMax ()
    {
        KingBarrier = KingMaxBarrier;
    }

    void Start ()
    {
    }

    void StartSubscribe ()
    {
        StartCoroutine(Subscribe());
    }

    long lastReceivedPublish = 0;

    /// <summary>
    /// Waits for one published message per pass. An error is logged and the loop asks again at
    /// once. A cancel sets IsCanceled and skips the update. A message whose sended_at is below the
    /// newest seen is dropped, while equal or missing ones pass. Each present field replaces its
    /// part of GuildBattle before Set runs.
    /// </summary>
    IEnumerator Subscribe ()
    {
        while(true) {
            Coroutine<Data> coroutine = MyGuildsApi.Sub (User.Me.Guild.Secret, null);
            yield return coroutine.Wait;
            Data data = coroutine.Value;

            if (data["_errors"] != null)
            {
                Debug.Log(coroutine.Value["_errors"]);
                continue;
            }

            if (data["_cancel_guild_battle"] != null && data["_cancel_guild_battle"].ToBool())
            {
                IsCanceled = true;
            }
            else
            {
                if (data["sended_at"] != null) {
                    if (data["sended_at"].ToLong() < lastReceivedPublish) {
                        Debug.Log("received old publish data");
                        continue;
                    } else {
                        lastReceivedPublish = data["sended_at"].ToLong();
                    }
                }

                if (data["status"] != null) {
                    GuildBattle.Status = data["status"].As<GuildBattleStatus>();
                }

                if (data["enemy_status"] != null) {
                    GuildBattle.EnemyStatus = data["enemy_status"].As<GuildBattleStatus>();
                }

		        if (data["enemy_king"] != null) {
		            GuildBattle.Enemy = data["enemy_king"].As <GuildBattleKing>();
		        }

                if(data["logs"] != null) {
                    GuildBattle.Logs = data["logs"].As<List<GuildBattleLog>>();
                }

                if(data["messages"] != null) {
                    GuildBattle.Messages = data["messages"].As<List<GuildMessage>>();
                }

                Set();
            }
        }
    }

    GuildBattleEventSchedule guildBattleEventSchedule;
    /// <summary>
    /// Looked up by GuildBattleScheduleId and cached. While there is no current event, or the
    /// lookup finds nothing, it returns null and the next call tries again.
    /// </summary>
    public GuildBattleEventSchedule GuildBattleEventSchedule {
        get {
            if(guildBattleEventSchedule == null) {
                GuildBattleEvent guildBattleEvent = GuildBattleEvent.CurrentEvent ();
                if (guildBattleEvent == null) {
                    return null; // そもそもこのページが通らないので念の為
                }
                guildBattleEventSchedule = guildBattleEvent.GuildBattleEventScheduleFromGuildBattleScheduleId (GuildBattleScheduleId);
            }
            return guildBattleEventSchedule;
        }
    }


    public bool IsAllFront ()
    {
        if (this.GuildBattleEventSchedule == null) {
            return false; // 通らないパスだが念のため
        }
        return this.GuildBattleEventSchedule.IsAllFront ();
    }

    public bool EnableUIUpdate = true;
}
