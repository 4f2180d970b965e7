/*
 * Holds one user's progress on one bingo mission board: eight boolean bingo flags and a
 * soft-delete time. Rows are converted into objects and kept in a static in-memory collection.
 * Creator supplies the row-to-object converter, which both the static field initializer and Reload
 * use. Where, Find, First and Last all read whichever collection is current, so their results
 * change after each Reload. The User and BingoMissionBoard properties resolve related records by
 * their stored ids when those records are read.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UserBingoMissionBoard : IModel {
  /// <summary>
  /// Public key selectors that return the foreign ids as int?; the stored values are plain ints, so
  /// these never yield null.
  /// </summary>
  public static Func<UserBingoMissionBoard, int?> _ByUserId = _ => _.UserId;
  public static Func<UserBingoMissionBoard, int?> _ByBingoMissionBoardId = _ => _.BingoMissionBoardId;

  /// <summary>
  /// Seeded with a one-cell table holding "id", so Models is non-null before the first Reload;
  /// Creator runs here during static initialization.
  /// </summary>
  static Models<UserBingoMissionBoard> _models = new Models<UserBingoMissionBoard>(new object[,] {
    { "id" }
  },Creator());
  /// <summary>
  /// Every property has a protected setter, so values are set only by the Creator lambda or a
  /// subclass.
  /// </summary>
  public int Id { get; protected set; }
  public int UserId { get; protected set; }
  public int BingoMissionBoardId { get; protected set; }
  public bool Bingo1 { get; protected set; }
  public bool Bingo2 { get; protected set; }
  public bool Bingo3 { get; protected set; }
  public bool Bingo4 { get; protected set; }
  public bool Bingo5 { get; protected set; }
  public bool Bingo6 { get; protected set; }
  public bool Bingo7 { get; protected set; }
  public bool Bingo8 { get; protected set; }
  /// <summary>
  /// Stays null when the deleted_at column is absent or holds null.
  /// </summary>
  public DateTime? DeletedAt { get; protected set; }

  User _User;
  public User User {
    get {
      // Returns the assigned instance if one was set; otherwise each read looks the user up again
      // by UserId, because the result is not stored in _User.
      return _User ?? User.Models.Find(UserId);
    }
    protected set {
      _User = value;
    }
  }
  
  BingoMissionBoard _BingoMissionBoard;
  public BingoMissionBoard BingoMissionBoard {
    get {
      // Same fallback as User: without an assigned board, each read does a fresh lookup by
      // BingoMissionBoardId.
      return _BingoMissionBoard ?? BingoMissionBoard.Models.Find(BingoMissionBoardId);
    }
    protected set {
      _BingoMissionBoard = value;
    }
  }
  

  public static IEnumerable<UserBingoMissionBoard> Where(Func<UserBingoMissionBoard, bool> func) {
    return Models.Where(func);
  }

  public static UserBingoMissionBoard Find(int? id) {
    return Models.Find(id);
  }
  
  public static UserBingoMissionBoard First() {
    return Models.FirstOrDefault();
  }
  
  public static UserBingoMissionBoard Last() {
    return Models.LastOrDefault();
  }
  
  public static Models<UserBingoMissionBoard> Models {
      get { return _models; }
  }
  
  /// <summary>
  /// Replaces the whole collection; a Models reference a caller obtained earlier still points at
  /// the old one.
  /// </summary>
  public static void Reload(object[,] data) {
    _models = new Models<UserBingoMissionBoard>(data, Creator());
  }
  
  public static Models<UserBingoMissionBoard>.Creator Creator() {
    // Column names are hashed once per Creator call, and the returned lambda compares each entry
    // of columns with these ints, so columns must hold the same string hash codes.
    int id = "id".GetHashCode();
    int user_id = "user_id".GetHashCode();
    int bingo_mission_board_id = "bingo_mission_board_id".GetHashCode();
    int bingo1 = "bingo1".GetHashCode();
    int bingo2 = "bingo2".GetHashCode();
    int bingo3 = "bingo3".GetHashCode();
    int bingo4 = "bingo4".GetHashCode();
    int bingo5 = "bingo5".GetHashCode();
    int bingo6 = "bingo6".GetHashCode();
    int bingo7 = "bingo7".GetHashCode();
    int bingo8 = "bingo8".GetHashCode();
    int deleted_at = "deleted_at".GetHashCode();

    // For each position i, the matching column sets one property from record[i]. A null cell
    // leaves the default (0, false or null), and a column with no match is skipped, so a row with
    // missing columns still yields a model.
    return (columns,record) => {
      var model = new UserBingoMissionBoard();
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
        if (column == bingo_mission_board_id) {
          if (null != record[i]) {
            model.BingoMissionBoardId = Convert.ToInt32(record[i]);
          }
          continue;
        }
        if (column == bingo1) {
          if (null != record[i]) {
            // Convert.ToBoolean accepts bools, numbers (nonzero is true) and "True"/"False"
            // strings; other values throw.
            model.Bingo1 = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == bingo2) {
          if (null != record[i]) {
            model.Bingo2 = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == bingo3) {
          if (null != record[i]) {
            model.Bingo3 = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == bingo4) {
          if (null != record[i]) {
            model.Bingo4 = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == bingo5) {
          if (null != record[i]) {
            model.Bingo5 = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == bingo6) {
          if (null != record[i]) {
            model.Bingo6 = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == bingo7) {
          if (null != record[i]) {
            model.Bingo7 = Convert.ToBoolean(record[i]);
          }
          continue;
        }
        if (column == bingo8) {
          if (null != record[i]) {
            model.Bingo8 = Convert.ToBoolean(record[i]);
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
  /// Equal when the references are the same, or when obj has exactly this runtime type (a subclass
  /// does not match) and the same Id.
  /// </summary>
  public override bool Equals(object obj) {
    if(base.Equals(obj)) {
      return true;
    } else if(null != obj && obj.GetType() == this.GetType()) {
      return ((UserBingoMissionBoard) obj).Id == this.Id;
    }
    return false;
  }

  public override int GetHashCode() {
    // Consistent with Equals, since equal Ids give equal hashes. int.GetHashCode returns the value
    // itself, so Id 3 gives three times the type's hash, and every instance with Id 0 hashes to 0.
    return this.GetType().GetHashCode() * Id.GetHashCode();
  }

  public override string ToString() {
    return string.Format("[UserBingoMissionBoard: Id={0}, UserId={1}, BingoMissionBoardId={2}, Bingo1={3}, Bingo2={4}, Bingo3={5}, Bingo4={6}, Bingo5={7}, Bingo6={8}, Bingo7={9}, Bingo8={10}, DeletedAt={11}]", Id, UserId, BingoMissionBoardId, Bingo1, Bingo2, Bingo3, Bingo4, Bingo5, Bingo6, Bingo7, Bingo8, DeletedAt);
  }
}
