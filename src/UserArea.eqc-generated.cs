/*
 * Represents a row linking a user to an area, with clear and complete flags. The rows are held in
 * a static Models collection that Reload replaces as a whole. Creator returns a delegate that
 * builds a fresh instance for each record by matching column keys against hash codes of the column
 * names. The static finders read whichever collection is current when they are called. User and
 * Area look up the other model collections by the stored ids unless a value has been set directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserArea : IModel
{
    public int Id { get; protected set; }
    public int UserId { get; protected set; }
    public int AreaId { get; protected set; }
    public bool Clear { get; protected set; }
    public bool Complete { get; protected set; }
    User _User;
    public static Func<UserArea, int?> _ByUserId = (a) => a.UserId;
    public User User
    {
        // When no value has been set, each read repeats the lookup by UserId. The result is not
        // stored, so it always reflects the current User collection.
        get { return _User ?? global::User.Models.Find(UserId); }
        protected set { _User = value; }
    }
    Area _Area;
    public static Func<UserArea, int?> _ByAreaId = (a) => a.AreaId;
    public Area Area
    {
        get { return _Area ?? global::Area.Models.Find(AreaId); }
        protected set { _Area = value; }
    }

    public static IEnumerable<UserArea> Where(Func<UserArea, bool> func)
    {
        return UserArea.Models.Where(func);
    }

    public static UserArea Find(int? id)
    {
        return UserArea.Models.Find(id);
    }

    public static UserArea First()
    {
        return UserArea.Models.FirstOrDefault();
    }

    public static UserArea Last()
    {
        return UserArea.Models.LastOrDefault();
    }

    /// <summary>
    /// Starts from a table whose only cell is "id", so Models is non-null before any Reload call.
    /// </summary>
    static Models<UserArea> _models = new Models<UserArea>(new object[,] { { "id" } }, Creator());

    public static Models<UserArea> Models
    {
        get { return _models; }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<UserArea>(data, Creator());
    }

    public static Models<UserArea>.Creator Creator()
    {
        // The hashes are computed once per Creator call and captured by the delegate. A column
        // matches only if its key equals the string hash of the same name, computed the same way.
        int id = "id".GetHashCode();
        int user_id = "user_id".GetHashCode();
        int area_id = "area_id".GetHashCode();
        int clear = "clear".GetHashCode();
        int complete = "complete".GetHashCode();

        return (int[] columns, object[] record) =>
        {
            UserArea model = new UserArea();

            for (int i = 0; i < columns.Length; i++)
            {
                int column = columns[i];
                if (column == id)
                {
                    // A null cell leaves the property at its default, so a missing id stays 0 and
                    // a missing flag stays false. Unknown columns are skipped, and if a column
                    // repeats, the later cell wins.
                    if (record[i] != null)
                        model.Id = Convert.ToInt32(record[i]);
                }
                else if (column == user_id)
                {
                    if (record[i] != null)
                        model.UserId = Convert.ToInt32(record[i]);
                }
                else if (column == area_id)
                {
                    if (record[i] != null)
                        model.AreaId = Convert.ToInt32(record[i]);
                }
                else if (column == clear)
                {
                    if (record[i] != null)
                        model.Clear = Convert.ToBoolean(record[i]);
                }
                else if (column == complete)
                {
                    if (record[i] != null)
                        model.Complete = Convert.ToBoolean(record[i]);
                }
            } 

            return model;
        };
    }

    public override bool Equals(object obj)
    {
        if (base.Equals(obj))
            return true;
        if (obj != null && obj.GetType() == base.GetType())
            return ((UserArea)obj).Id == Id;
        return false;
    }

    public override int GetHashCode()
    {
        return base.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[UserArea: Id={0}, UserId={1}, AreaId={2}, Clear={3}, Complete={4}]", Id, UserId, AreaId, Clear, Complete);
    }
}
