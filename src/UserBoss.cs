/*
 * Holds a user's instance of a boss (level, hit points, drop settings, chain count, encounter and
 * delete times) and keeps all such records in a static collection that Reload replaces. Besides
 * the common Find, Where, First and Last helpers, it answers boss-centred queries. These find the
 * record for a given Boss, the records whose boss is running now, and the one with the rarest
 * beast. Those queries copy the collection to a list and resolve each record's Boss through the
 * Boss property, so they rely on the Boss collection being loaded.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UserBoss : IModel {
  /// <summary>
  /// Public key selectors returning the ids as int?; both come from non-nullable ints, so they are
  /// never null.
  /// </summary>
  public static Func<UserBoss, int?> _ByBossId = _ => _.BossId;
  public static Func<UserBoss, int?> _ByUserId = _ => _.UserId;

  static Models<UserBoss> _models = new Models<UserBoss>(new object[,] {
    { "id" }
  },Creator());
  public int Id { get; protected set; }
  public int Level { get; protected set; }
  public int Hp { get; protected set; }
  public int MaxHp { get; protected set; }
  public int DropRate { get; protected set; }
  public int DropUpCost { get; protected set; }
  public bool Marked { get; protected set; }
  public DateTime? EncounteredAt { get; protected set; }
  public int UserId { get; protected set; }
  public int BossId { get; protected set; }
  public int Chain { get; protected set; }
  public DateTime? DeletedAt { get; protected set; }

  Boss _Boss;
  public Boss Boss {
    get {
      // Uses the assigned boss if set; otherwise it looks the boss up by BossId on every read.
      return _Boss ?? Boss.Models.Find(BossId);
    }
    protected set {
      _Boss = value;
    }
  }
  
  User _User;
  public User User {
    get {
      return _User ?? User.Models.Find(UserId);
    }
    protected set {
      _User = value;
    }
  }
  
  public static UserBoss FindByBoss(Boss boss) {
    // Does a linear scan and returns the first record whose BossId equals boss.Id, or null when
    // none does. A null boss throws only once the lambda runs, that is, when the collection is not
    // empty.
    return Models.ToList().Where(a => a.BossId == boss.Id).FirstOrDefault();
  }

  
  public static List<UserBoss> CurrentUserBosses() {
    var userBosses = Models.ToList();
    // Keeps records whose boss window strictly contains Times.Now, so a boss starting or ending
    // exactly now is excluded. StartAt and EndAt are read with .Value, so a boss missing either
    // one throws InvalidOperationException rather than being skipped.
    return userBosses.Where(a => a.Boss.StartAt.Value < Times.Now && Times.Now < a.Boss.EndAt.Value).ToList();
  }
  
  public static UserBoss HighestRarityUserBoss() {
    var userBosses = Models.ToList();
    // Orders by the rarity of each boss's beast, highest first, and takes the first entry; every
    // record's Boss and Beast must resolve for the sort to run.
    return userBosses.SortByDesc(a => a.Boss.Beast.Rarity).FirstOrDefaultSafe();
  }

  public Beast DropBeast() {
    // The drop is the previous beast of the boss's beast, not the boss's beast itself.
    return Boss.Beast.PrevBeast;
  }
  public static bool IsBought(Boss boss) {
    // True when any record carries this boss's id; a null boss behaves as in FindByBoss.
    return null != FindByBoss(boss);
  }
  public static IEnumerable<UserBoss> Where(Func<UserBoss, bool> func) {
    return Models.Where(func);
  }

  public static UserBoss Find(int? id) {
    return Models.Find(id);
  }
  
  public static UserBoss First() {
    return Models.FirstOrDefault();
  }
  
  public static UserBoss Last() {
    return Models.LastOrDefault();
  }
  
  public static Models<UserBoss> Models {
      get { return _models; }
  }
  
  /// <summary>
  /// Replaces the collection, which changes what FindByBoss, CurrentUserBosses and
  /// HighestRarityUserBoss see.
  /// </summary>
  public static void Reload(object[,] data) {
    _models = new Models<UserBoss>(data, Creator());
  }
  
  public static Models<UserBoss>.Creator Creator() {
    int id = "id".GetHashCode();
    int level = "level".GetHashCode();
    int hp = "hp".GetHashCode();
    int max_hp = "max_hp".GetHashCode();
    int drop_rate = "drop_rate".GetHashCode();
    int drop_up_cost = "drop_up_cost".GetHashCode();
    int marked = "marked".GetHashCode();
    int encountered_at = "encountered_at".GetHashCode();
    int user_id = "user_id".GetHashCode();
    int boss_id = "boss_id".GetHashCode();
    int chain = "chain".GetHashCode();
    int deleted_at = "deleted_at".GetHashCode();

    // Each recognised column sets its property from record[i]. A null cell keeps the default, so
    // Marked stays false and EncounteredAt and DeletedAt stay null.
    return (columns,record) => {
      var model = new UserBoss();
      for (var i = 0; i < columns.Length; i++) {
        var column = columns[i];
        if (column == id) {
          if (null != record[i]) {
            model.Id = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == level) {
          if (null != record[i]) {
            model.Level = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == hp) {
          if (null != record[i]) {
            model.Hp = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == max_hp) {
          if (null != record[i]) {
            model.MaxHp = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == drop_rate) {
          if (null != record[i]) {
            model.DropRate = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == drop_up_cost) {
          if (null != record[i]) {
            model.DropUpCost = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == marked) {
          if (null != record[i]) {
            model.Marked = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == encountered_at) {
          if (null != record[i]) {
            model.EncounteredAt = Data.ToDateTime(record[i]);
          }
          continue;
        }
        if (column == user_id) {
          if (null != record[i]) {
            model.UserId = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == boss_id) {
          if (null != record[i]) {
            model.BossId = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == chain) {
          if (null != record[i]) {
            model.Chain = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == deleted_at) {
          if (null != record[i]) {
            model.DeletedAt = Data.ToDateTime(record[i]);
          }
          continue;
        }
      }
      return model;
    };
  }

  /// <summary>
  /// Equal when the references are the same, or when the runtime type matches exactly and the Ids
  /// are equal.
  /// </summary>
  public override bool Equals(object obj) {
    if(base.Equals(obj)) {
      return true;
    } else if(null != obj && obj.GetType() == this.GetType()) {
      return ((UserBoss) obj).Id == this.Id;
    }
    return false;
  }

  public override int GetHashCode() {
    // Multiplies the type's hash by Id, so equal Ids hash alike, as Equals requires.
    return this.GetType().GetHashCode() * Id.GetHashCode();
  }

  public override string ToString() {
    return string.Format("[UserBoss: Id={0}, Level={1}, Hp={2}, MaxHp={3}, DropRate={4}, DropUpCost={5}, Marked={6}, EncounteredAt={7}, UserId={8}, BossId={9}, Chain={10}, DeletedAt={11}]", Id, Level, Hp, MaxHp, DropRate, DropUpCost, Marked, EncounteredAt, UserId, BossId, Chain, DeletedAt);
  }
}
