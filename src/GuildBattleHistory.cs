/*
 * Turns rows of tabular data into guild battle result records and keeps them in a static in-memory
 * collection. Creator builds a delegate that matches each column code against hash codes of known
 * column names and copies each non-null cell into the matching property. Reload replaces the whole
 * collection with one built from new data. Instance accessors resolve related guilds, users, items
 * and per-user histories on each read through those classes' static collections, unless a backing
 * field has been set. Equality and hashing look only at the runtime type and Id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

public class GuildBattleHistory : IModel
{
  public string Label { get; protected set; }
  /// <summary>
  /// Seven nullable item/amount slot pairs, 0 through 6; Items() reads them in that order and keeps
  /// a pair only if the item id resolves and the amount is present.
  /// </summary>
  public System.Nullable<int> ItemId0 { get; protected set; }
  public System.Nullable<int> Amount0 { get; protected set; }
  public System.Nullable<int> ItemId1 { get; protected set; }
  public System.Nullable<int> Amount1 { get; protected set; }
  public System.Nullable<int> ItemId2 { get; protected set; }
  public System.Nullable<int> Amount2 { get; protected set; }
  public System.Nullable<int> ItemId3 { get; protected set; }
  public System.Nullable<int> Amount3 { get; protected set; }
  public System.Nullable<int> ItemId4 { get; protected set; }
  public System.Nullable<int> Amount4 { get; protected set; }
  public System.Nullable<int> ItemId5 { get; protected set; }
  public System.Nullable<int> Amount5 { get; protected set; }
  public System.Nullable<int> ItemId6 { get; protected set; }
  public System.Nullable<int> Amount6 { get; protected set; }
  public int Id { get; protected set; }
  public int GuildBattleId { get; protected set; }
  public int GuildBattleScheduleId { get; protected set; }
  public System.DateTime StartAt { get; protected set; }
  public int BattleP { get; protected set; }
  public int EnemyBattleP { get; protected set; }
  /// <summary>
  /// Raw result code kept protected; callers read it through JudgeEnum or IsWin/IsLose/IsDraw,
  /// which do not agree on unknown codes.
  /// </summary>
  protected int Judge { get; set; }
  public enum JUDGE {
    Win = 1,
    Lose = 2,
    Draw = 0,
  }
  /// <summary>
  /// Any code other than 1 or 2 maps to Draw: with Judge = 5, JudgeEnum is Draw while IsDraw is
  /// false, because IsDraw tests for exactly 0.
  /// </summary>
  public JUDGE JudgeEnum {
    get {
      switch (Judge) {
      case 1:
        return JUDGE.Win;
      case 2:
        return JUDGE.Lose;
      case 0:
        return JUDGE.Draw;
      default:
        return JUDGE.Draw;
      }
    }
  }
  public int GuildId { get; protected set; }
  public int EnemyGuildId { get; protected set; }
  public int MvpDamage { get; protected set; }
  public int MaxDamage { get; protected set; }
  public int MaxYell { get; protected set; }
  public int MaxAssaultCombo { get; protected set; }
  public int MaxYellCombo { get; protected set; }
  public int StunCount { get; protected set; }
  public int CriticalCount { get; protected set; }
  public int AttendCount { get; protected set; }
  public System.Nullable<int> FrontMvpUserId { get; protected set; }
  public System.Nullable<int> BackMvpUserId { get; protected set; }
  public int GuildBattleTextId { get; protected set; }
  public System.Nullable<int> GuildBattleRewardId { get; protected set; }
  public System.Nullable<int> MvpYell { get; protected set; }
  public int MembersCount { get; protected set; }
  public System.Nullable<int> AttendPowerSum { get; protected set; }

  /// <summary>
  /// Builds the reward list on every call with capacity 7, one per slot, so the result keeps slot
  /// order with gaps removed.
  /// </summary>
  public List<ItemAmount> Items() {
    var ret = new List<ItemAmount>(7);
    Action<int?, int?> AddItem = delegate(int? itemId, int? amount) {
      var item = Item.Find(itemId);
      // A pair is skipped when Item.Find returns null or the amount is null, so Amount3 = 10 with
      // an unknown ItemId3 adds nothing; itemId.Value is read only after Find returned an item.
      if (item != null && amount.HasValue) {
        ret.Add(new ItemAmount {
          ItemId = itemId.Value,
          Amount = amount.Value
        });
      }
    };
    AddItem(ItemId0, Amount0);
    AddItem(ItemId1, Amount1);
    AddItem(ItemId2, Amount2);
    AddItem(ItemId3, Amount3);
    AddItem(ItemId4, Amount4);
    AddItem(ItemId5, Amount5);
    AddItem(ItemId6, Amount6);
    return ret;
  }

  /// <summary>
  /// Backing fields for the related-record properties below; while they are null, each getter
  /// repeats its lookup on every read without storing the result.
  /// </summary>
  private Guild _Guild;
  /// <summary>
  /// Static key selectors that expose this record's foreign keys; GuildId is wrapped in int? so
  /// every selector shares one delegate type with the nullable user ids.
  /// </summary>
  public static Func<GuildBattleHistory, int?> _ByGuildId = (a => new int?(a.GuildId));
  private Guild _EnemyGuild;
  public static Func<GuildBattleHistory, int?> _ByEnemyGuildId = (a => new int?(a.EnemyGuildId));
  private User _FrontMvpUser;
  public static Func<GuildBattleHistory, int?> _ByFrontMvpUserId = (a => a.FrontMvpUserId);
  private User _BackMvpUser;
  public static Func<GuildBattleHistory, int?> _ByBackMvpUserId = (a => a.BackMvpUserId);
  /// <summary>
  /// First per-user history whose UserId equals User.Me.Id, or null when the current user has no
  /// entry for this battle.
  /// </summary>
  public UserGuildBattleHistory CurrentUserGuildBattleHistory { get { return UserGuildBattleHistories.Where(h => h.UserId == User.Me.Id).FirstOrDefault(); } }
  /// <summary>
  /// Returns a row only when exactly one row matches the front MVP id; zero matches or duplicates
  /// both give null, and the query is enumerated twice.
  /// </summary>
  public UserGuildBattleHistory FrontUserGuildBattleHistory { get {var res = UserGuildBattleHistories.Where(a => a.UserId == FrontMvpUserId);if(res.Count() == 1){return res.FirstOrDefault();}else{return null;}} }
  /// <summary>
  /// Same exactly-one rule as the front MVP lookup, keyed on BackMvpUserId.
  /// </summary>
  public UserGuildBattleHistory BackUserGuildBattleHistory { get {var res = UserGuildBattleHistories.Where(a => a.UserId == BackMvpUserId);if(res.Count() == 1){return res.FirstOrDefault();}else{return null;}} }
  public bool IsWin { get { return Judge == 1; } }
  public bool IsLose { get { return Judge == 2; } }
  public bool IsDraw { get { return Judge == 0; } }

  /// <summary>
  /// Uses the stored guild if one was set, otherwise looks up GuildId in the guild collection on
  /// each read.
  /// </summary>
  public Guild Guild { get { return this._Guild ?? Guild.Models.Find(GuildId); } protected set { _Guild = value; } }
  public Guild EnemyGuild { get { return this._EnemyGuild ?? Guild.Models.Find(EnemyGuildId); } protected set { _EnemyGuild = value; } }
  /// <summary>
  /// FrontMvpUserId may be null; the nullable id is passed to User.Models.Find unchanged.
  /// </summary>
  public User FrontMvpUser { get { return this._FrontMvpUser ?? User.Models.Find(FrontMvpUserId); } protected set { _FrontMvpUser = value; } }
  public User BackMvpUser { get { return this._BackMvpUser ?? User.Models.Find(BackMvpUserId); } protected set { _BackMvpUser = value; } }
  private List<UserGuildBattleHistory> _UserGuildBattleHistories;
  /// <summary>
  /// Unless a list was stored, fetches all per-user histories whose battle-history key equals Id on
  /// every read, so CurrentUserGuildBattleHistory and both MVP lookups each run this query again.
  /// </summary>
  public List<UserGuildBattleHistory> UserGuildBattleHistories {get { return this._UserGuildBattleHistories ?? UserGuildBattleHistory.Models._Many(UserGuildBattleHistory._ByGuildBattleHistoryId, Id); } protected set { _UserGuildBattleHistories = value; } }

  /// <summary>
  /// These static helpers read the current Models each time, so after Reload they see the new data.
  /// </summary>
  public static IEnumerable<GuildBattleHistory> Where(Func<GuildBattleHistory, bool> func) { return Models.Where(func); }
  public static GuildBattleHistory Find(System.Nullable<int> id) { return Models.Find(id); }
  public static GuildBattleHistory First() { return Models.FirstOrDefault(); }
  public static GuildBattleHistory Last() { return Models.LastOrDefault(); }
  /// <summary>
  /// Initial collection built from a one-cell table before any Reload; Reload swaps the reference,
  /// so code holding the old Models object keeps the old records.
  /// </summary>
  private static Models<GuildBattleHistory> _models = new Models<GuildBattleHistory>(new object[,] { { "id" } }, Creator());
  public static Models<GuildBattleHistory> Models { get { return _models; } }
  /// <summary>
  /// A new Creator delegate is built for each reload, so the name hash codes are computed once per
  /// load rather than once per record.
  /// </summary>
  public static void Reload(object[,] data) { _models = new Models<GuildBattleHistory>(data, Creator()); }
  /// <summary>
  /// Hash codes of the column names are computed here once and captured by the returned delegate;
  /// the columns array passed to it must hold codes from the same string hashing for any name to
  /// match.
  /// </summary>
  public static Models<GuildBattleHistory>.Creator Creator() {
    int label = "label".GetHashCode();
    int item_id0 = "item_id0".GetHashCode();
    int amount0 = "amount0".GetHashCode();
    int item_id1 = "item_id1".GetHashCode();
    int amount1 = "amount1".GetHashCode();
    int item_id2 = "item_id2".GetHashCode();
    int amount2 = "amount2".GetHashCode();
    int item_id3 = "item_id3".GetHashCode();
    int amount3 = "amount3".GetHashCode();
    int item_id4 = "item_id4".GetHashCode();
    int amount4 = "amount4".GetHashCode();
    int item_id5 = "item_id5".GetHashCode();
    int amount5 = "amount5".GetHashCode();
    int item_id6 = "item_id6".GetHashCode();
    int amount6 = "amount6".GetHashCode();
    int id = "id".GetHashCode();
    int guild_battle_id = "guild_battle_id".GetHashCode();
    int guild_battle_schedule_id = "guild_battle_schedule_id".GetHashCode();
    int start_at = "start_at".GetHashCode();
    int battle_p = "battle_p".GetHashCode();
    int enemy_battle_p = "enemy_battle_p".GetHashCode();
    int judge = "judge".GetHashCode();
    int guild_id = "guild_id".GetHashCode();
    int enemy_guild_id = "enemy_guild_id".GetHashCode();
    int mvp_damage = "mvp_damage".GetHashCode();
    int max_damage = "max_damage".GetHashCode();
    int max_yell = "max_yell".GetHashCode();
    int max_assault_combo = "max_assault_combo".GetHashCode();
    int max_yell_combo = "max_yell_combo".GetHashCode();
    int stun_count = "stun_count".GetHashCode();
    int critical_count = "critical_count".GetHashCode();
    int attend_count = "attend_count".GetHashCode();
    int front_mvp_user_id = "front_mvp_user_id".GetHashCode();
    int back_mvp_user_id = "back_mvp_user_id".GetHashCode();
    int guild_battle_text_id = "guild_battle_text_id".GetHashCode();
    int guild_battle_reward_id = "guild_battle_reward_id".GetHashCode();
    int mvp_yell = "mvp_yell".GetHashCode();
    int members_count = "members_count".GetHashCode();
    int attend_power_sum = "attend_power_sum".GetHashCode();
    // Walks columns and record in parallel, so record needs at least as many cells as columns; a
    // code that matches no known name is skipped, and the record keeps its defaults for that
    // field.
    return delegate (int[] columns, object[] record) {
      var m = new GuildBattleHistory();
      // Each matching branch ends with continue, so a column sets at most one property; if a name
      // appears twice, the later cell overwrites the earlier one.
      for (var i = 0; i < columns.Length; ++i) {
        var column = columns[i];
        if (column == label) {
          // A null cell leaves the default in place: a null id keeps Id at 0, and a null item_id0
          // keeps ItemId0 null.
          if (record[i] != null)
            m.Label = Convert.ToString(record[i]);
          continue;
        }
        if (column == item_id0) {
          if (record[i] != null)
            m.ItemId0 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == amount0) {
          if (record[i] != null)
            m.Amount0 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == item_id1) {
          if (record[i] != null)
            m.ItemId1 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == amount1) {
          if (record[i] != null)
            m.Amount1 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == item_id2) {
          if (record[i] != null)
            m.ItemId2 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == amount2) {
          if (record[i] != null)
            m.Amount2 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == item_id3) {
          if (record[i] != null)
            m.ItemId3 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == amount3) {
          if (record[i] != null)
            m.Amount3 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == item_id4) {
          if (record[i] != null)
            m.ItemId4 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == amount4) {
          if (record[i] != null)
            m.Amount4 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == item_id5) {
          if (record[i] != null)
            m.ItemId5 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == amount5) {
          if (record[i] != null)
            m.Amount5 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == item_id6) {
          if (record[i] != null)
            m.ItemId6 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == amount6) {
          if (record[i] != null)
            m.Amount6 = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == id) {
          if (record[i] != null)
            m.Id = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == guild_battle_id) {
          if (record[i] != null)
            m.GuildBattleId = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == guild_battle_schedule_id) {
          if (record[i] != null)
            m.GuildBattleScheduleId = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == start_at) {
          if (record[i] != null)
            m.StartAt = Data.ToDateTime(record[i]);
          continue;
        }
        if (column == battle_p) {
          if (record[i] != null)
            m.BattleP = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == enemy_battle_p) {
          if (record[i] != null)
            m.EnemyBattleP = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == judge) {
          if (record[i] != null)
            m.Judge = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == guild_id) {
          if (record[i] != null)
            m.GuildId = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == enemy_guild_id) {
          if (record[i] != null)
            m.EnemyGuildId = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == mvp_damage) {
          if (record[i] != null)
            m.MvpDamage = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == max_damage) {
          if (record[i] != null)
            m.MaxDamage = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == max_yell) {
          if (record[i] != null)
            m.MaxYell = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == max_assault_combo) {
          if (record[i] != null)
            m.MaxAssaultCombo = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == max_yell_combo) {
          if (record[i] != null)
            m.MaxYellCombo = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == stun_count) {
          if (record[i] != null)
            m.StunCount = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == critical_count) {
          if (record[i] != null)
            m.CriticalCount = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == attend_count) {
          if (record[i] != null)
            m.AttendCount = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == front_mvp_user_id) {
          if (record[i] != null)
            m.FrontMvpUserId = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == back_mvp_user_id) {
          if (record[i] != null)
            m.BackMvpUserId = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == guild_battle_text_id) {
          if (record[i] != null)
            m.GuildBattleTextId = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == guild_battle_reward_id) {
          if (record[i] != null)
            m.GuildBattleRewardId = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == mvp_yell) {
          if (record[i] != null)
            m.MvpYell = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == members_count) {
          if (record[i] != null)
            m.MembersCount = Convert.ToInt32(record[i]);
          continue;
        }
        if (column == attend_power_sum) {
          if (record[i] != null)
            m.AttendPowerSum = Convert.ToInt32(record[i]);
          continue;
        }
      }
      return m;
    };
  }
  public override bool Equals(object obj) {
    // Equal when it is the same reference, or the other object has the same runtime type and Id;
    // an instance of a derived type never equals a plain GuildBattleHistory with the same Id.
    return base.Equals(obj) || (obj != null && obj.GetType() == GetType() && ((GuildBattleHistory)obj).Id == Id);
  }
  public override int GetHashCode() {
    // The int Id hashes to its own value, so the result is the type hash times Id; every record
    // with Id 0 hashes to 0, and equal records always share a hash because they share type and Id.
    return GetType().GetHashCode() * Id.GetHashCode();
  }
  public override string ToString() {
    // Prints the raw Judge number instead of the enum name; null nullable fields and a null Label
    // come out as empty text.
    return string.Format("[GuildBattleHistory: Label={0}, ItemId0={1}, Amount0={2}, ItemId1={3}, Amount1={4}, ItemId2={5}, Amount2={6}, ItemId3={7}, Amount3={8}, ItemId4={9}, Amount4={10}, ItemId5={11}, Amount5={12}, ItemId6={13}, Amount6={14}, Id={15}, GuildBattleId={16}, GuildBattleScheduleId={17}, StartAt={18}, BattleP={19}, EnemyBattleP={20}, Judge={21}, GuildId={22}, EnemyGuildId={23}, MvpDamage={24}, MaxDamage={25}, MaxYell={26}, MaxAssaultCombo={27}, MaxYellCombo={28}, StunCount={29}, CriticalCount={30}, AttendCount={31}, FrontMvpUserId={32}, BackMvpUserId={33}, GuildBattleTextId={34}, GuildBattleRewardId={35}, MvpYell={36}, MembersCount={37}, AttendPowerSum={38}]", Label, ItemId0, Amount0, ItemId1, Amount1, ItemId2, Amount2, ItemId3, Amount3, ItemId4, Amount4, ItemId5, Amount5, ItemId6, Amount6, Id, GuildBattleId, GuildBattleScheduleId, StartAt, BattleP, EnemyBattleP, Judge, GuildId, EnemyGuildId, MvpDamage, MaxDamage, MaxYell, MaxAssaultCombo, MaxYellCombo, StunCount, CriticalCount, AttendCount, FrontMvpUserId, BackMvpUserId, GuildBattleTextId, GuildBattleRewardId, MvpYell, MembersCount, AttendPowerSum);
  }
}
