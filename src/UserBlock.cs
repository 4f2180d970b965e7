/*
 * Stores records linking UserId to TargetUserId with a timestamp At, kept in a static collection
 * built from tabular rows. Creator converts rows, Reload replaces the collection, and the static
 * helpers query whichever collection is current.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UserBlock : IModel {
  /// <summary>
  /// Limits published for callers; nothing in this class checks them.
  /// </summary>
  public const int MAX_BLOCKS_COUNT = 20;
  public const int MAX_TODAY_BLOCKS_COUNT = 5;

  public static Func<UserBlock, int?> _ByUserId = _ => _.UserId;

  static Models<UserBlock> _models = new Models<UserBlock>(new object[,] {
    { "id" }
  },Creator());
  public int Id { get; protected set; }
  /// <summary>
  /// Nullable, unlike TargetUserId, so a null user_id leaves UserId null and the User property then
  /// calls Find with null.
  /// </summary>
  public int? UserId { get; protected set; }
  /// <summary>
  /// Non-nullable, so it stays DateTime.MinValue when at is absent or null.
  /// </summary>
  public DateTime At { get; protected set; }
  public int TargetUserId { get; protected set; }

  User _User;
  public User User {
    get {
      // Uses the assigned user if set; otherwise it looks the user up on every read without
      // storing the result.
      return _User ?? User.Models.Find(UserId);
    }
    protected set {
      _User = value;
    }
  }
  

  public static IEnumerable<UserBlock> Where(Func<UserBlock, bool> func) {
    return Models.Where(func);
  }

  public static UserBlock Find(int? id) {
    return Models.Find(id);
  }
  
  public static UserBlock First() {
    return Models.FirstOrDefault();
  }
  
  public static UserBlock Last() {
    return Models.LastOrDefault();
  }
  
  public static Models<UserBlock> Models {
      get { return _models; }
  }
  
  /// <summary>
  /// Rebuilds the collection with a fresh converter; earlier Models references keep the old data.
  /// </summary>
  public static void Reload(object[,] data) {
    _models = new Models<UserBlock>(data, Creator());
  }
  
  public static Models<UserBlock>.Creator Creator() {
    int id = "id".GetHashCode();
    int user_id = "user_id".GetHashCode();
    int at = "at".GetHashCode();
    int target_user_id = "target_user_id".GetHashCode();

    // Uses the same column-matching loop as the other models. Only four columns are recognised and
    // the rest are ignored, and a null cell keeps the default value.
    return (columns,record) => {
      var model = new UserBlock();
      for (var i = 0; i < columns.Length; i++) {
        var column = columns[i];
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
        if (column == at) {
          if (null != record[i]) {
            model.At = Data.ToDateTime(record[i]);
          }
          continue;
        }
        if (column == target_user_id) {
          if (null != record[i]) {
            model.TargetUserId = Convert.ToInt32(record[i]);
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
      return ((UserBlock) obj).Id == this.Id;
    }
    return false;
  }

  public override int GetHashCode() {
    // Equal Ids give equal hashes, matching Equals; all instances with Id 0 hash to 0.
    return this.GetType().GetHashCode() * Id.GetHashCode();
  }

  public override string ToString() {
    return string.Format("[UserBlock: Id={0}, UserId={1}, At={2}, TargetUserId={3}]", Id, UserId, At, TargetUserId);
  }
}
