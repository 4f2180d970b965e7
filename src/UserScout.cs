/*
 * Holds one user's scout state: SP that regenerates over time, a point total checked against the
 * current ScoutEvent's reward ladder, and timed fever and special windows measured against
 * Times.Now. SpNow projects the stored Sp forward from SpUpdatedAt by one per SpRecoverInterval
 * seconds, capped at MaxSp. IsSpMax and the fever and special flags are derived from the stored
 * timestamps and durations and are recomputed on every read. The reward methods compare Point with
 * the event's listed rewards and fall back to its loop reward beyond the last one. Creator builds
 * records from column-keyed rows into a static Models collection, which Reload replaces.
 */
using System.Collections.Generic;
using UniLinq;
using System;

public class UserScout : IModel
{
  public int MaxSp { get; protected set; }
  public int CriticalFeverSecs { get; protected set; }
  public int SpecialSecs { get; protected set; }
  public int SpRecoverInterval { get; protected set; }
  public int? SpecialUserId { get; protected set; }
  public DateTime? SpecialUsedAt { get; protected set; }

  public int Id { get; protected set; }

  public int? UserId { get; protected set; }

  public int Sp { get; protected set; }

  public DateTime? SpUpdatedAt { get; protected set; }

  public int Point { get; protected set; }

  public int CheckedPoint { get; protected set; }

  public int? PickUpItemId { get; protected set; }

  public int? PickUpAmount { get; protected set; }

  public int? PickUpSp { get; protected set; }

  public DateTime? CriticalFeverAt { get; protected set; }

  public DateTime? LastAppearedAt { get; protected set; }

  public DateTime? SpecialLoggedAt { get; protected set; }

  User _User;

  public static Func<UserScout, int?> _ByUserId = (a) => a.UserId;

  public User User
  {
    // Prefers an assigned User and otherwise looks one up by UserId on each read.
    get { return _User ?? User.Models.Find(UserId); }
    protected set { _User = value; }
  }

  public bool IsSpMax
  {
    // Compares the projected SP, not the stored Sp, so it can turn true as time passes with no
    // reload.
    get { return SpNow == MaxSp; }
  }

  public bool IsFever
  {
    // A null CriticalFeverAt gives false; the end instant itself already counts as outside the
    // fever.
    get { return CriticalFeverEndAt != null && Times.Now < CriticalFeverEndAt.Value; }
  }

  public bool IsSpecial
  {
    get { return SpecialEndAt != null && Times.Now < SpecialEndAt.Value; }
  }

  public DateTime? CriticalFeverEndAt
  {
    // For example, CriticalFeverAt at 12:00:00 with CriticalFeverSecs 300 ends at 12:05:00.
    get { return CriticalFeverAt == null ? null : new DateTime?(CriticalFeverAt.Value.AddSeconds(CriticalFeverSecs)); }
  }

  public DateTime? SpecialEndAt
  {
    get { return SpecialUsedAt == null ? null : new DateTime?(SpecialUsedAt.Value.AddSeconds(SpecialSecs)); }
  }

  public ScoutReward GotReward()
  {
    // An exact match on a listed reward's Point wins; otherwise the loop reward is tried, and null
    // means no reward sits at this Point.
    var reward = ScoutEvent.CurrentEvent().UserRewards().FirstOrDefault(r => Point == r.Point);
    return reward ?? GotLoopReward();
  }

  protected ScoutReward GotLoopReward()
  {
    var lastReward = ScoutEvent.CurrentEvent().LastReward();
    var userLoopReward = ScoutEvent.CurrentEvent().UserLoopReward();
    // For example, with the last reward at 100 and a loop reward of 50, Point 150 or 200 returns
    // the loop reward and Point 175 returns null. The loop reward's Point must be nonzero, because
    // the modulo throws DivideByZeroException on 0.
    if (lastReward != null && userLoopReward != null && Point > lastReward.Point &&
        Point % userLoopReward.Point == 0)
    {
      return userLoopReward;
    }

    return null;
  }

  public ScoutReward PrevReward()
  {
    return PrevReward(ScoutEvent.CurrentEvent());
  }

  public ScoutReward PrevReward(ScoutEvent scoutEvent)
  {
    var userLoopReward = scoutEvent.UserLoopReward();
    var lastReward = scoutEvent.LastReward();
    // The loop reward applies once Point reaches the last reward plus one loop step, so with 100
    // and 50, Point 150 returns it. Otherwise the highest listed reward at or below Point is
    // returned: Point 120 gives the 100 reward, and a Point below every listed reward gives null.
    if (lastReward != null && userLoopReward != null && Point >= lastReward.Point + userLoopReward.Point)
    {
      return userLoopReward;
    }

    return scoutEvent.UserRewards().SortByDesc(a => a.Point).FirstOrDefault(r => Point >= r.Point);
  }

  public ScoutReward NextReward()
  {
    // Takes the first reward, in the order UserRewards returns them, whose Point exceeds Point,
    // and falls back to the loop reward, which may itself be null.
    return ScoutEvent.CurrentEvent().UserRewards().FirstOrDefault(r => Point < r.Point) ?? ScoutEvent.CurrentEvent().UserLoopReward();
  }

  public bool SpecialUserMyself
  {
    // False when no special user is set; otherwise compares against the signed-in user's Id.
    get { return SpecialUserId != null && User.Me.Id == SpecialUserId.Value; }
  }

  public string SpecialUserName
  {
    get
    {
      if (SpecialUserId == null)
      {
        return null;
      }

      // The first guild member whose UserId matches supplies the name; no id or no matching member
      // gives null.
      var guildUser = GuildUser.Where(gu => gu.UserId == SpecialUserId.Value).FirstOrDefault();

      return guildUser == null ? null : guildUser.Label;
    }
  }
  public int SpNow
  {
    get
    {
      // Without an update time the stored Sp is returned as is, neither projected nor capped.
      if (SpUpdatedAt == null)
      {
        return Sp;
      }

      int sp;
      // Searches for the recovery interval that contains Times.Now, stopping once Sp plus sp would
      // exceed MaxSp. With Sp 3, MaxSp 5, an interval of 60, an update at 12:00:00 and now at
      // 12:02:30, the search breaks at sp 2 and returns 5. When no interval matches, such as now
      // before SpUpdatedAt, a zero interval or a long wait, the loop runs out and Math.Min yields
      // MaxSp.
      for (sp = 0; Sp + sp <= MaxSp; sp++)
      {
        DateTime begin = SpUpdatedAt.Value.AddSeconds(SpRecoverInterval * sp),
          end = SpUpdatedAt.Value.AddSeconds(SpRecoverInterval * (sp + 1));
        // The lower bound is inclusive and the upper strict, so a boundary instant belongs to the
        // interval it starts.
        if (Times.Now >= begin && Times.Now < end)
        {
          break;
        }
      }
      return Math.Min(Sp + sp, MaxSp);
    }
  }

  public static IEnumerable<UserScout> Where(Func<UserScout, bool> func)
  {
    return Models.Where(func);
  }

  public static UserScout Find(int? id)
  {
    return Models.Find(id);
  }

  public static UserScout First()
  {
    return Models.FirstOrDefault();
  }

  public static UserScout Last()
  {
    return Models.LastOrDefault();
  }

  /// <summary>
  /// Seeded from a one-cell table holding only "id"; Reload replaces the whole collection rather
  /// than merging into it.
  /// </summary>
  static Models<UserScout> _models = new Models<UserScout>(new object[,] { { "id" } }, Creator());
  public static Models<UserScout> Models
  {
    get { return _models; }
  }

  public static void Reload(object[,] data)
  {
    _models = new Models<UserScout>(data, Creator());
  }

  public static Models<UserScout>.Creator Creator()
  {
    // Each name hash is computed once per Creator call and captured by the record lambda, so an
    // unmatched column key is skipped and a null value keeps the default.
    int max_sp = "max_sp".GetHashCode(),
      critical_fever_secs = "critical_fever_secs".GetHashCode(),
      special_secs = "special_secs".GetHashCode(),
      sp_recover_interval = "sp_recover_interval".GetHashCode(),
      special_user_id = "special_user_id".GetHashCode(),
      special_used_at = "special_used_at".GetHashCode(),
      id = "id".GetHashCode(),
      user_id = "user_id".GetHashCode(),
      sp = "sp".GetHashCode(),
      sp_updated_at = "sp_updated_at".GetHashCode(),
      point = "point".GetHashCode(),
      checked_point = "checked_point".GetHashCode(),
      pick_up_item_id = "pick_up_item_id".GetHashCode(),
      pick_up_amount = "pick_up_amount".GetHashCode(),
      pick_up_sp = "pick_up_sp".GetHashCode(),
      critical_fever_at = "critical_fever_at".GetHashCode(),
      last_appeared_at = "last_appeared_at".GetHashCode(),
      special_logged_at = "special_logged_at".GetHashCode();
    return new Models<UserScout>.Creator((int[] columns, object[] record) =>
    {
      var val = new UserScout();
      for (var i = 0; i < columns.Length; i++)
      {
        var column = columns[i];
        if (column == max_sp)
        {
          if (record[i] != null)
          {
            val.MaxSp = Convert.ToInt32(record[i]);
          }
        }
        else if (column == critical_fever_secs)
        {
          if (record[i] != null)
          {
            val.CriticalFeverSecs = Convert.ToInt32(record[i]);
          }
        }
        else if (column == special_secs)
        {
          if (record[i] != null)
          {
            val.SpecialSecs = Convert.ToInt32(record[i]);
          }
        }
        else if (column == sp_recover_interval)
        {
          if (record[i] != null)
          {
            val.SpRecoverInterval = Convert.ToInt32(record[i]);
          }
        }
        else if (column == special_user_id)
        {
          if (record[i] != null)
          {
            val.SpecialUserId = Convert.ToInt32(record[i]);
          }
        }
        else if (column == special_used_at)
        {
          if (record[i] != null)
          {
            val.SpecialUsedAt = Data.ToDateTime(record[i]);
          }
        }
        else if (column == id)
        {
          if (record[i] != null)
          {
            val.Id = Convert.ToInt32(record[i]);
          }
        }
        else if (column == user_id)
        {
          if (record[i] != null)
          {
            val.UserId = Convert.ToInt32(record[i]);
          }
        }
        else if (column == sp)
        {
          if (record[i] != null)
          {
            val.Sp = Convert.ToInt32(record[i]);
          }
        }
        else if (column == sp_updated_at)
        {
          if (record[i] != null)
          {
            val.SpUpdatedAt = Data.ToDateTime(record[i]);
          }
        }
        else if (column == point)
        {
          if (record[i] != null)
          {
            val.Point = Convert.ToInt32(record[i]);
          }
        }
        else if (column == checked_point)
        {
          if (record[i] != null)
          {
            val.CheckedPoint = Convert.ToInt32(record[i]);
          }
        }
        else if (column == pick_up_item_id)
        {
          if (record[i] != null)
          {
            val.PickUpItemId = Convert.ToInt32(record[i]);
          }
        }
        else if (column == pick_up_amount)
        {
          if (record[i] != null)
          {
            val.PickUpAmount = Convert.ToInt32(record[i]);
          }
        }
        else if (column == pick_up_sp)
        {
          if (record[i] != null)
          {
            val.PickUpSp = Convert.ToInt32(record[i]);
          }
        }
        else if (column == critical_fever_at)
        {
          if (record[i] != null)
          {
            val.CriticalFeverAt = Data.ToDateTime(record[i]);
          }
        }
        else if (column == last_appeared_at)
        {
          if (record[i] != null)
          {
            val.LastAppearedAt = Data.ToDateTime(record[i]);
          }
        }
        else if (column == special_logged_at)
        {
          if (record[i] != null)
          {
            val.SpecialLoggedAt = Data.ToDateTime(record[i]);
          }
        }
      }
      return val;
    });
  }

  public override bool Equals(object obj)
  {
    if (base.Equals(obj))
    {
      return true;
    }
    // Equal only for the same runtime type and Id; GetHashCode combines the same two values, so
    // equal records hash alike.
    return (obj != null && (obj.GetType() == this.GetType()))
    && (((UserScout)obj).Id == Id);
  }

  public override int GetHashCode()
  {
    return (this.GetType().GetHashCode())
      * (Id.GetHashCode());
  }

  public override string ToString()
  {
    return string.Format(
        "[UserScout: MaxSp={0}, CriticalFeverSecs={1}, SpecialSecs={2}, SpRecoverInterval={3}, SpecialUserId={4}, SpecialUsedAt={5}, Id={6}, UserId={7}, Sp={8}, SpUpdatedAt={9}, Point={10}, CheckedPoint={11}, PickUpItemId={12}, PickUpAmount={13}, PickUpSp={14}, CriticalFeverAt={15}, LastAppearedAt={16}, SpecialLoggedAt={17}]",
        MaxSp,
        CriticalFeverSecs,
        SpecialSecs,
        SpRecoverInterval,
        SpecialUserId,
        SpecialUsedAt,
        Id,
        UserId,
        Sp,
        SpUpdatedAt,
        Point,
        CheckedPoint,
        PickUpItemId,
        PickUpAmount,
        PickUpSp,
        CriticalFeverAt,
        LastAppearedAt,
        SpecialLoggedAt);
  }
}
