/*
 * Tracks a user's capture progress: points, slime count, combo state, a rare token, and a fever
 * window with its point multiplier. Like the other models, it is stored in a static collection
 * that Reload replaces. CapturePoint adds a saved amount from Setting.Home to the stored Point.
 * The reward lookups compare that total with the current CaptureEvent's reward list for the user
 * and its loop reward. IsFever and ActualPointScale turn the fever window into the multiplier that
 * applies right now.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UserCapture : IModel {
  public static Func<UserCapture, int?> _ByUserId = _ => _.UserId;

  static Models<UserCapture> _models = new Models<UserCapture>(new object[,] {
    { "id" }
  },Creator());
  public DateTime? FeverAt { get; protected set; }
  public DateTime? FeverTo { get; protected set; }
  public int Combo { get; protected set; }
  public DateTime? FirstComboAt { get; protected set; }
  /// <summary>
  /// The nullable fields stay null when their column is absent or null; the non-nullable ones fall
  /// back to 0, 0f or false.
  /// </summary>
  public int? LastComboUserId { get; protected set; }
  public float PointScale { get; protected set; }
  public bool IsMaxScale { get; protected set; }
  public int? RareToken { get; protected set; }
  public int Id { get; protected set; }
  public int? UserId { get; protected set; }
  public int Point { get; protected set; }
  public int SlimeCount { get; protected set; }
  public int CheckedPoint { get; protected set; }

  User _User;
  public User User {
    get {
      return _User ?? User.Models.Find(UserId);
    }
    protected set {
      _User = value;
    }
  }
  
  
  public int CapturePoint() {
    // Example: Point 120 with SavedCaptureP 30 gives 150; every reward comparison below uses this
    // total.
    return this.Point + Setting.Home.SavedCaptureP;
  }
  
  public CaptureReward PrevCaptureReward() {
    // True only on the first pass, which tests the highest reward; it is cleared after any pass
    // that returns nothing.
    var isLoopCaptureReached = true;
    // Example with rewards 100, 300 and 500 and a loop reward of 200 points: a total of 750
    // reaches 500+200 and returns the loop reward, 650 returns 500, 250 falls through to 100, and
    // 50 returns null.
    var captureRewardOfUserLoop = CaptureEvent.CurrentEvent().CaptureRewardOfUserLoop();
    var captureRewards = CaptureEvent.CurrentEvent().CaptureRewardsOfUser()
      .SortByDesc(a => a.Point);
    foreach (var captureReward in captureRewards) {
      // Returns the loop reward once the total reaches the highest reward plus the loop reward's
      // own points.
      if (isLoopCaptureReached && CapturePoint() >= captureReward.Point + captureRewardOfUserLoop.Point) {
        return captureRewardOfUserLoop;
      }
      
      // Because the rewards run from highest to lowest, the first one reached is the largest
      // reward not above the total.
      if (CapturePoint() >= captureReward.Point) {
        return captureReward;
      }
      isLoopCaptureReached = false;
    }
    // Reached when the total is below every reward or the list is empty.
    return null;
  }
  
  public CaptureReward NextCaptureReward() {
    // Takes rewards in the order CaptureRewardsOfUser returns them, without sorting, and returns
    // the first one above the total. For example, rewards 100, 300 and 500 in that order with a
    // total of 250 give 300.
    foreach (var captureReward in CaptureEvent.CurrentEvent().CaptureRewardsOfUser()) {
      if (CapturePoint() < captureReward.Point) {
        return captureReward;
      }
    }
    // When every listed reward has been reached, the loop reward is the next one.
    return CaptureEvent.CurrentEvent().CaptureRewardOfUserLoop();
  }

  public bool IsFever() {
    var time = Times.Now;
    // Only FeverTo is checked; FeverAt plays no part, and the end time itself counts as outside
    // the fever.
    return FeverTo.HasValue && time < FeverTo.Value;
  }
  
  public float ActualPointScale() {
    // Example: PointScale 1.5 gives 1.5 during a fever and 1 otherwise, whatever PointScale holds.
    if (IsFever()) {
      return PointScale;
    } else {
      return 1f;
    }
  }
  
  public static IEnumerable<UserCapture> Where(Func<UserCapture, bool> func) {
    return Models.Where(func);
  }

  public static UserCapture Find(int? id) {
    return Models.Find(id);
  }
  
  public static UserCapture First() {
    return Models.FirstOrDefault();
  }
  
  public static UserCapture Last() {
    return Models.LastOrDefault();
  }
  
  public static Models<UserCapture> Models {
      get { return _models; }
  }
  
  public static void Reload(object[,] data) {
    // Replaces the collection; because Equals compares Ids, a reloaded record still equals the old
    // object with the same Id.
    _models = new Models<UserCapture>(data, Creator());
  }
  
  public static Models<UserCapture>.Creator Creator() {
    int fever_at = "fever_at".GetHashCode();
    int fever_to = "fever_to".GetHashCode();
    int combo = "combo".GetHashCode();
    int first_combo_at = "first_combo_at".GetHashCode();
    int last_combo_user_id = "last_combo_user_id".GetHashCode();
    int point_scale = "point_scale".GetHashCode();
    int is_max_scale = "is_max_scale".GetHashCode();
    int rare_token = "rare_token".GetHashCode();
    int id = "id".GetHashCode();
    int user_id = "user_id".GetHashCode();
    int point = "point".GetHashCode();
    int slime_count = "slime_count".GetHashCode();
    int checked_point = "checked_point".GetHashCode();

    // Each recognised column sets its property from record[i]; a null cell keeps the default and
    // unknown columns are ignored.
    return (columns,record) => {
      var model = new UserCapture();
      for (var i = 0; i < columns.Length; i++) {
        var column = columns[i];
        if (column == fever_at) {
          if (null != record[i]) {
            model.FeverAt = Data.ToDateTime(record[i]);
          }
          continue;
        }
        if (column == fever_to) {
          if (null != record[i]) {
            model.FeverTo = Data.ToDateTime(record[i]);
          }
          continue;
        }
        if (column == combo) {
          if (null != record[i]) {
            model.Combo = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == first_combo_at) {
          if (null != record[i]) {
            model.FirstComboAt = Data.ToDateTime(record[i]);
          }
          continue;
        }
        if (column == last_combo_user_id) {
          if (null != record[i]) {
            model.LastComboUserId = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == point_scale) {
          if (null != record[i]) {
            // Convert.ToSingle turns numeric or numeric-string cells into a float; other values
            // throw.
            model.PointScale = Convert.ToSingle(record[i]);
          }
          continue;
        }
        if (column == is_max_scale) {
          if (null != record[i]) {
            model.IsMaxScale = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == rare_token) {
          if (null != record[i]) {
            model.RareToken = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == id) {
          if (null != record[i]) {
            model.Id = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == user_id) {
          if (null != record[i]) {
            model.UserId = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == point) {
          if (null != record[i]) {
            model.Point = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == slime_count) {
          if (null != record[i]) {
            model.SlimeCount = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == checked_point) {
          if (null != record[i]) {
            model.CheckedPoint = Convert.ToInt32(record[i]);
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
      return ((UserCapture) obj).Id == this.Id;
    }
    return false;
  }

  public override int GetHashCode() {
    // Derived only from the type and Id, which keeps it consistent with Equals.
    return this.GetType().GetHashCode() * Id.GetHashCode();
  }

  public override string ToString() {
    return string.Format("[UserCapture: FeverAt={0}, FeverTo={1}, Combo={2}, FirstComboAt={3}, LastComboUserId={4}, PointScale={5}, IsMaxScale={6}, RareToken={7}, Id={8}, UserId={9}, Point={10}, SlimeCount={11}, CheckedPoint={12}]", FeverAt, FeverTo, Combo, FirstComboAt, LastComboUserId, PointScale, IsMaxScale, RareToken, Id, UserId, Point, SlimeCount, CheckedPoint);
  }
}
