/*
 * Joins one Beast to one Heart by id, loaded from tabular data into a static set like Beast's.
 * Beast.BeastHearts queries this set through _ByBeastId, and the Beast and Heart getters resolve
 * the ids back through the other types' sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
public class BeastHeart : IModel
{
    private Beast _Beast;
    /// <summary>
    /// Key selector used by Beast.BeastHearts to collect the rows that belong to one beast.
    /// </summary>
    public static Func<BeastHeart, int?> _ByBeastId = (a) => a.BeastId;
    private Heart _Heart;
    public static Func<BeastHeart, int?> _ByHeartId = (a) => a.HeartId;
    static Models<BeastHeart> _models = new Models<BeastHeart>(new object[,]{{"id"}}, Creator());
    public BeastHeart() { }

    #region Properties
    #region Normal Properties
    public int Id { get; protected set; }
    /// <summary>
    /// Both links are nullable; they stay null when the column is absent or its cell is null.
    /// </summary>
    public int? BeastId { get; protected set; }
    public int? HeartId { get; protected set; }
    #endregion
    #region Association Properties
    /// <summary>
    /// Returns an assigned Beast when one exists, such as the one set by Beast.BeastHearts;
    /// otherwise it looks BeastId up in the current Beast set.
    /// </summary>
    public Beast Beast
    {
        get
        {
            return _Beast ?? Beast.Models.Find(BeastId);
        }
        protected set
        {
            _Beast = value;
        }
    }
    public Heart Heart
    {
        get
        {
            return _Heart ?? Heart.Models.Find(HeartId);
        }
        protected set
        {
            _Heart = value;
        }
    }
    #endregion
    #endregion

    #region Query Static Methods
    public static IEnumerable<BeastHeart> Where(Func<BeastHeart, bool> func)
    {
        return Models.Where(func);
    }

    public static BeastHeart Find(int? id)
    {
        return Models.Find(id);
    }

    public static BeastHeart First()
    {
        return Models.FirstOrDefault();
    }

    public static BeastHeart Last()
    {
        return Models.LastOrDefault();
    }
    #endregion

    public static Models<BeastHeart> Models {
        get
        {
            return _models;
        }
    }


    /// <summary>
    /// Swaps in a whole new set; rows held from the old set keep their assigned links.
    /// </summary>
    public static void Reload(object[,] data)
    {
        _models = new Models<BeastHeart>(data, Creator());
    }

    public static Models<BeastHeart>.Creator Creator()
    {
        var ix_id = "id".GetHashCode();
        var ix_beast_id = "beast_id".GetHashCode();
        var ix_heart_id = "heart_id".GetHashCode();

        // Same matching scheme as Beast.Creator: the column hashes pick the property, and unknown
        // columns and null cells are skipped.
        return (columns, record) =>
        {
            var model = new BeastHeart();

            for (var i = 0; i < columns.Length; i++)
            {
                var column_index = columns[i];

                if (column_index == ix_id)
                {
                    if (record[i] != null) model.Id = Convert.ToInt32(record[i]);
                }
                else if (column_index == ix_beast_id)
                {
                    if (record[i] != null) model.BeastId = Convert.ToInt32(record[i]);
                }
                else if (column_index == ix_heart_id)
                {
                    if (record[i] != null) model.HeartId = Convert.ToInt32(record[i]);
                }

            }

            return model;
        };
    }

    /// <summary>
    /// Equality is by reference, or by the same concrete type and Id, matching GetHashCode below.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) return true;
        if (obj != null && obj.GetType() == GetType())
            return ((BeastHeart)obj).Id == Id;
        return false;
    }
    public override int GetHashCode()
    {
        return GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[BeastHeart: Id={0}, BeastId={1}, HeartId={2}]", Id, BeastId, HeartId);
    }
}
