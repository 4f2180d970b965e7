/*
 * Represents a row tying a user and an area to an area drop, and follows the same pattern as
 * UserArea. A static Models collection holds the rows and Reload replaces it. A Creator delegate
 * fills a new instance for each record from hashed column keys. User, Area and AreaDrop are
 * resolved lazily by their stored ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserAreaDrop : IModel
{
    public int Id { get; protected set; }
    public int UserId { get; protected set; }
    public int AreaId { get; protected set; }
    public int AreaDropId { get; protected set; }
    User _User;
    public static Func<UserAreaDrop, int?> _ByUserId = (a) => a.UserId;
    public User User
    {
        get { return _User ?? global::User.Models.Find(UserId); }
        protected set { _User = value; }
    }
    Area _Area;
    public static Func<UserAreaDrop, int?> _ByAreaId = (a) => a.AreaId;
    public Area Area
    {
        get { return _Area ?? global::Area.Models.Find(AreaId); }
        protected set { _Area = value; }
    }
    AreaDrop _AreaDrop;
    public static Func<UserAreaDrop, int?> _ByAreaDropId = (a) => a.AreaDropId;
    public AreaDrop AreaDrop
    {
        get { return _AreaDrop ?? global::AreaDrop.Models.Find(AreaDropId); }
        protected set { _AreaDrop = value; }
    }

    public static IEnumerable<UserAreaDrop> Where(Func<UserAreaDrop, bool> func)
    {
        return UserAreaDrop.Models.Where(func);
    }

    public static UserAreaDrop Find(int? id)
    {
        return UserAreaDrop.Models.Find(id);
    }

    public static UserAreaDrop First()
    {
        // Returns null when the collection holds no records, because the model is a reference
        // type.
        return UserAreaDrop.Models.FirstOrDefault();
    }

    public static UserAreaDrop Last()
    {
        return UserAreaDrop.Models.LastOrDefault();
    }

    static Models<UserAreaDrop> _models = new Models<UserAreaDrop>(new object[,] { { "id" } }, Creator());

    public static Models<UserAreaDrop> Models
    {
        get { return _models; }
    }

    public static void Reload(object[,] data)
    {
        // Builds a new collection and swaps the reference. Anything already holding the old
        // Models, or a sequence drawn from it, keeps seeing the old records.
        _models = new Models<UserAreaDrop>(data, Creator());
    }

    public static Models<UserAreaDrop>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int user_id = "user_id".GetHashCode();
        int area_id = "area_id".GetHashCode();
        int area_drop_id = "area_drop_id".GetHashCode();

        return (int[] columns, object[] record) =>
        {
            UserAreaDrop model = new UserAreaDrop();

            for (int i = 0; i < columns.Length; i++)
            {
                int column = columns[i];
                if (column == id)
                {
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
                else if (column == area_drop_id)
                {
                    if (record[i] != null)
                        model.AreaDropId = Convert.ToInt32(record[i]);
                }
            } 

            return model;
        };
    }

    public override bool Equals(object obj)
    {
        // The base class is object, so this first check is reference identity. Otherwise two
        // instances of the same runtime type are equal when their Id values match, so records
        // rebuilt from the same row compare equal.
        if (base.Equals(obj))
            return true;
        if (obj != null && obj.GetType() == base.GetType())
            return ((UserAreaDrop)obj).Id == Id;
        return false;
    }

    public override int GetHashCode()
    {
        // An Int32 hashes to its own value, so the result is the type hash times Id, wrapping on
        // overflow in the default unchecked context. Every instance with Id 0 hashes to 0, and
        // equal Ids give equal hashes, as Equals requires.
        return base.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[UserAreaDrop: Id={0}, UserId={1}, AreaId={2}, AreaDropId={3}]", Id, UserId, AreaId, AreaDropId);
    }
}
