/*
 * Represents a user's progress record for an area and a quest, with a damage total and a boss
 * flag. Records are loaded into a static Models collection that Reload replaces. Creator's
 * delegate maps hashed column keys onto the six properties of a new instance for each record,
 * leaving properties with null cells at their defaults. User, Area and Quest resolve lazily by
 * their ids through the matching collections, unless a value has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserAreaProgress : IModel
{
    public int Id { get; protected set; }
    public int UserId { get; protected set; }
    public int AreaId { get; protected set; }
    public int QuestId { get; protected set; }
    public int TotalDamage { get; protected set; }
    public bool HasBoss { get; protected set; }
    User _User;
    public static Func<UserAreaProgress, int?> _ByUserId = (a) => a.UserId;
    public User User
    {
        get { return _User ?? global::User.Models.Find(UserId); }
        protected set { _User = value; }
    }
    Area _Area;
    public static Func<UserAreaProgress, int?> _ByAreaId = (a) => a.AreaId;
    public Area Area
    {
        get { return _Area ?? global::Area.Models.Find(AreaId); }
        protected set { _Area = value; }
    }
    Quest _Quest;
    /// <summary>
    /// Exposes the foreign key as int? so it fits a Func&lt;UserAreaProgress, int?&gt; slot. It
    /// never yields null, because QuestId is a plain int.
    /// </summary>
    public static Func<UserAreaProgress, int?> _ByQuestId = (a) => a.QuestId;
    public Quest Quest
    {
        get { return _Quest ?? global::Quest.Models.Find(QuestId); }
        protected set { _Quest = value; }
    }

    public static IEnumerable<UserAreaProgress> Where(Func<UserAreaProgress, bool> func)
    {
        // Models is read once, at this call. A later Reload does not change which collection the
        // returned sequence draws from.
        return UserAreaProgress.Models.Where(func);
    }

    public static UserAreaProgress Find(int? id)
    {
        return UserAreaProgress.Models.Find(id);
    }

    public static UserAreaProgress First()
    {
        return UserAreaProgress.Models.FirstOrDefault();
    }

    public static UserAreaProgress Last()
    {
        return UserAreaProgress.Models.LastOrDefault();
    }

    static Models<UserAreaProgress> _models = new Models<UserAreaProgress>(new object[,] { { "id" } }, Creator());

    public static Models<UserAreaProgress> Models
    {
        get { return _models; }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<UserAreaProgress>(data, Creator());
    }

    public static Models<UserAreaProgress>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int user_id = "user_id".GetHashCode();
        int area_id = "area_id".GetHashCode();
        int quest_id = "quest_id".GetHashCode();
        int total_damage = "total_damage".GetHashCode();
        int has_boss = "has_boss".GetHashCode();

        return (int[] columns, object[] record) =>
        {
            UserAreaProgress model = new UserAreaProgress();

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
                else if (column == quest_id)
                {
                    if (record[i] != null)
                        model.QuestId = Convert.ToInt32(record[i]);
                }
                else if (column == total_damage)
                {
                    // Convert.ToInt32 rounds fractional numbers to the nearest even integer, so
                    // 2.5 becomes 2 and 3.5 becomes 4. It throws OverflowException for values
                    // outside the Int32 range and FormatException for non-numeric strings.
                    if (record[i] != null)
                        model.TotalDamage = Convert.ToInt32(record[i]);
                }
                else if (column == has_boss)
                {
                    // Convert.ToBoolean gives true for any non-zero number. For strings it accepts
                    // only "True" or "False", ignoring case and surrounding whitespace; any other
                    // string throws FormatException.
                    if (record[i] != null)
                        model.HasBoss = Convert.ToBoolean(record[i]);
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
            return ((UserAreaProgress)obj).Id == Id;
        return false;
    }

    public override int GetHashCode()
    {
        return base.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        // Prints only the stored fields, not the navigation objects, so calling ToString never
        // triggers a lookup in another collection.
        return string.Format("[UserAreaProgress: Id={0}, UserId={1}, AreaId={2}, QuestId={3}, TotalDamage={4}, HasBoss={5}]", Id, UserId, AreaId, QuestId, TotalDamage, HasBoss);
    }
}
