/*
 * Holds bingo mission board records in a static store that Reload replaces as a whole, each record
 * built by the Creator delegate from a row of column keys and values. InTerm compares Times.Now
 * with the StartAt/EndAt window, and LastBingoMissionBoard uses that check to choose among boards.
 * Missions and rewards come from lists assigned through the protected setters, or, when none were
 * assigned, from the Mission and BingoMissionBoardReward stores looked up by this board's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class BingoMissionBoard : IModel
{
    /// <summary>
    /// Starts from a table holding only an "id" cell; records loaded later arrive through Reload,
    /// which builds a new store with the same Creator.
    /// </summary>
    private static Models<BingoMissionBoard> _models = new Models<BingoMissionBoard>(new object[,] {
                { "id" }
            }, Creator());

    public bool InTerm()
    {
        DateTime now = Times.Now;
        return InTerm(now);
    }

    public static BingoMissionBoard LastBingoMissionBoard()
    {
        // Keeps the boards whose window contains now, orders them by descending Id and takes the
        // first; with boards 3 and 7 both in term, board 7 is returned.
        return Models.Where(a => a.InTerm()).SortByDesc(a => a.Id).FirstOrDefaultSafe();
    }

    private bool InTerm(DateTime t)
    {
        // Both bounds are exclusive and both must be set: for a window from 10:00 to 12:00, t =
        // 10:00 and t = 12:00 give false and 11:00 gives true, while a null StartAt or EndAt gives
        // false.
        return StartAt.HasValue && StartAt.Value < t && EndAt.HasValue && t < EndAt.Value;
    }
    
    private List<Mission> _Missions;
    private List<BingoMissionBoardReward> _BingoMissionBoardRewards;

    #region KeyValues

    public int Id {
        get;
        protected set;
    }

    public int ParentId {
        get;
        protected set;
    }

    public int ImageVersion {
        get;
        protected set;
    }

    public DateTime? StartAt {
        get;
        protected set;
    }

    public DateTime? EndAt {
        get;
        protected set;
    }

    #endregion

    #region Models
    public List<Mission> Missions {
        get {
            // When no list was assigned, the lookup by Id runs again on every read, because its
            // result is not stored in _Missions.
            return _Missions ?? Mission.Models._Many(Mission._ByBingoMissionBoardId, Id);
        }
        protected set {
            // Besides storing the list, reflection points each mission's BingoMissionBoard
            // property back to this board; when that property exists the list must be non-null,
            // since it is iterated.
            _Missions = value;
            var property = PropertyCache.GetProperty(typeof(Mission), "BingoMissionBoard");
            if (property != null) {
                foreach (var item in value) {
                    property.SetValue(item, this, null);
                }
            }
        }
    }

    public List<BingoMissionBoardReward> BingoMissionBoardRewards {
        get {
            return _BingoMissionBoardRewards ?? BingoMissionBoardReward.Models._Many(BingoMissionBoardReward._ByBingoMissionBoardId, Id);
        }
        protected set {
            _BingoMissionBoardRewards = value;
            var property = PropertyCache.GetProperty(typeof(BingoMissionBoardReward), "BingoMissionBoard");
            if (property != null) {
                foreach (var item in value) {
                    property.SetValue(item, this, null);
                }
            }
        }
    }
    #endregion

    #region Finders

    public static IEnumerable<BingoMissionBoard> Where(Func<BingoMissionBoard, bool> func)
    {
        return Models.Where(func);
    }

    public static BingoMissionBoard Find(int? id)
    {
        return Models.Find(id);
    }

    public static BingoMissionBoard First()
    {
        return Models.FirstOrDefault();
    }

    public static BingoMissionBoard Last()
    {
        return Models.LastOrDefault();
    }
    #endregion

    #region Model
    public static Models<BingoMissionBoard> Models {
        get {
            return _models;
        }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<BingoMissionBoard>(data, Creator());
    }

    public static Models<BingoMissionBoard>.Creator Creator()
    {
        // Column keys are string hash codes, so the columns passed in must be hashed with the same
        // string.GetHashCode in the same runtime; a column matching none of these keys is skipped.
        int id = "id".GetHashCode();
        int parent_id = "parent_id".GetHashCode();
        int image_version = "image_version".GetHashCode();
        int start_at = "start_at".GetHashCode();
        int end_at = "end_at".GetHashCode();

        return (int[] columns, object[] record) => {
            var m = new BingoMissionBoard();
            for (int i = 0; i < columns.Length; i++) {
                var column = columns[i];
                if (column == id) {
                    // A null cell leaves the property at its default, so Id stays 0 and StartAt or
                    // EndAt stays null, which makes InTerm false.
                    if (record[i] != null) {
                        m.Id = Convert.ToInt32(record[i]);
                    }
                } else if (column == parent_id) {
                    if (record[i] != null) {
                        m.ParentId = Convert.ToInt32(record[i]);
                    }
                } else if (column == image_version) {
                    if (record[i] != null) {
                        m.ImageVersion = Convert.ToInt32(record[i]);
                    }
                } else if (column == start_at) {
                    if (record[i] != null) {
                        m.StartAt = Data.ToDateTime(record[i]);
                    }
                } else if (column == end_at) {
                    if (record[i] != null) {
                        m.EndAt = Data.ToDateTime(record[i]);
                    }
                }
            }
            return m;
        };
    }

    #endregion

    #region Equals Object

    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) {
            return true;
        } else {
            // Distinct instances count as equal when they share the runtime type and Id, so two
            // loads of the same row compare equal.
            return (obj != null && obj.GetType() == this.GetType() && ((BingoMissionBoard)obj).Id == this.Id);
        }
    }

    public override int GetHashCode()
    {
        // Objects that are equal share type and Id and so hash alike; every Id of 0 hashes to 0,
        // since an int hashes to its own value.
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[BingoMissionBoard: Id={0}, ParentId={1}, ImageVersion={2}, StartAt={3}, EndAt={4}]", Id, ParentId, ImageVersion, StartAt, EndAt);
    }
    #endregion
}
