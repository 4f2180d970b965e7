/*
 * Represents guild battle event reward rows, each pairing a non-nullable Point with optional item,
 * title, trophy or position ids and an optional Amount, held in a static table built from
 * column-keyed records. Creator hashes the seven column names once, and its delegate fills a new
 * instance for each record. Reload rebuilds the table, and Where, Find, First and Last always read
 * the current one. Title, Trophy and Position resolve through their own tables on each read unless
 * a value was set through the protected setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildBattleEventReward : IModel
{
    /// <summary>
    /// Backing fields stay null unless the protected setters assign them; while null, each getter
    /// falls through to a table lookup.
    /// </summary>
    private Title _Title;
    /// <summary>
    /// Key selectors expose the nullable foreign keys, and each returns null when the row had no
    /// such id.
    /// </summary>
    public static Func<GuildBattleEventReward, int?> _ByTitleId = (a) => a.TitleId;
    private Trophy _Trophy;
    public static Func<GuildBattleEventReward, int?> _ByTrophyId = (a) => a.TrophyId;
    private Position _Position;
    public static Func<GuildBattleEventReward, int?> _ByPositionId = (a) => a.PositionId;

    /// <summary>
    /// Seeded with a one-cell table holding only "id", and swapped out by Reload.
    /// </summary>
    private static Models<GuildBattleEventReward> _models = new Models<GuildBattleEventReward>(
        data: new object[,] { { "id" } },
        creator: Creator()
    );

    public int Id { get; protected set; }
    /// <summary>
    /// Non-nullable, so a row without a point cell reads as 0, the same as a row whose point really
    /// is 0.
    /// </summary>
    public int Point { get; protected set; }
    public int? ItemId { get; protected set; }
    public int? TitleId { get; protected set; }
    public int? TrophyId { get; protected set; }
    public int? PositionId { get; protected set; }
    public int? Amount { get; protected set; }

    /// <summary>
    /// The name-equals-type rule lets Title.Models bind to the static table. Because the lookup is
    /// not stored, it repeats on each read.
    /// </summary>
    public Title Title {
        get {
            return _Title ?? Title.Models.Find(TitleId);    
        }
        protected set {
            _Title = value;
        }
    }

    public Trophy Trophy {
        get {
            return _Trophy ?? Trophy.Models.Find(TrophyId);    
        }
        protected set {
            _Trophy = value;
        }
    }

    public Position Position {
        get {
            return _Position ?? Position.Models.Find(PositionId);    
        }
        protected set {
            _Position = value;
        }
    }

    public static IEnumerable<GuildBattleEventReward> Where(Func<GuildBattleEventReward, bool> func)
    {
        return Models.Where(func);
    }

    public static GuildBattleEventReward Find(int? id)
    {
        return Models.Find(id);
    }

    public static GuildBattleEventReward First()
    {
        return Models.FirstOrDefault();
    }

    public static GuildBattleEventReward Last()
    {
        return Models.LastOrDefault();
    }

    public static Models<GuildBattleEventReward> Models {
        get {
            return _models;
        }
    }

    public static void Reload(object[,] data)
    {
        // A fresh Creator recomputes the column hash codes, and the old table is dropped in a
        // single assignment.
        _models = new Models<GuildBattleEventReward>(
            data: data,
            creator: Creator()
        );
    }

    /// <summary>
    /// Each matched non-null cell goes through Convert.ToInt32, so a cell such as "150" becomes
    /// 150, while an unmatched column name is ignored. A null cell leaves Point and Id at 0 and the
    /// nullable fields at null.
    /// </summary>
    public static Models<GuildBattleEventReward>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int point = "point".GetHashCode();
        int item_id = "item_id".GetHashCode();
        int title_id = "title_id".GetHashCode();
        int trophy_id = "trophy_id".GetHashCode();
        int position_id = "position_id".GetHashCode();
        int amount = "amount".GetHashCode();

        return new Models<GuildBattleEventReward>.Creator((columns, record) => {
        var model = new GuildBattleEventReward();
        for (int n = 0; n < columns.Length; n++) {
            var column = columns[n];
            if (column == id) {
                if (record[n] != null) {
                    model.Id = Convert.ToInt32(record[n]);
                }
            }
            else if (column == point) {
                if (record[n] != null) {
                    model.Point = Convert.ToInt32(record[n]);
                }
            }
            else if (column == item_id) {
                if (record[n] != null) {
                    model.ItemId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == title_id) {
                if (record[n] != null) {
                    model.TitleId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == trophy_id) {
                if (record[n] != null) {
                    model.TrophyId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == position_id) {
                if (record[n] != null) {
                    model.PositionId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == amount) {
                if (record[n] != null) {
                    model.Amount = Convert.ToInt32(record[n]);
                }
            }
        }
        return model;
        });
    }

    /// <summary>
    /// Equality ignores Point, Amount and the ids, and compares only the runtime type and Id.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (base.Equals(obj)) {
            return true;
        }

        return obj != null &&
            obj.GetType() == GetType() &&
            ((GuildBattleEventReward)obj).Id == this.Id;
    }

    public override int GetHashCode()
    {
        // Only type and Id feed the hash, which keeps it consistent with Equals; the product wraps
        // on overflow.
        return GetType().GetHashCode() * Id.GetHashCode();
    }

	public override string ToString ()
	{
		return string.Format ("[GuildBattleEventReward: Id={0}, Point={1}, ItemId={2}, TitleId={3}, TrophyId={4}, PositionId={5}, Amount={6}]", Id, Point, ItemId, TitleId, TrophyId, PositionId, Amount);
	}

}
