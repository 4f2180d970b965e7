/*
 * Keeps the schedule rows of guild battle king events as an in-memory table and answers time
 * questions about them. Each row is built by the delegate from Creator, which maps hashed column
 * names to properties, and the static Models table holds the rows until Reload swaps in a new
 * table built from fresh data. IsOpen tests the OpenAt to CloseAt window, while InTerm and
 * CurrentEvent test the StartAt to EndAt window, each scanning the rows in table order. The
 * parameterless overloads use Times.Now, and the linked GuildRankingBattle is looked up by id when
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildBattleEventKing : IModel
{
    /// <summary>
    /// Backing field for GuildRankingBattle; it stays null unless the protected setter assigns it,
    /// and in that case the getter returns it without a lookup.
    /// </summary>
    private GuildRankingBattle _GuildRankingBattle;
    /// <summary>
    /// Key selector that widens the non-nullable GuildRankingBattleId to int?, so its result is
    /// never null.
    /// </summary>
    public static Func<GuildBattleEventKing, int?> _ByGuildRankingBattleId = (a) => a.GuildRankingBattleId;

    /// <summary>
    /// Seeded with a one-cell table holding only "id". Every static query reads this field, so the
    /// table Reload assigns is the one all later calls see.
    /// </summary>
    private static Models<GuildBattleEventKing> _models = new Models<GuildBattleEventKing>(
        data: new object[,] { { "id" } },
        creator: Creator()
    );

    public static bool IsOpen()
    {
        return IsOpen(Times.Now);
    }

    /// <summary>
    /// True when any row has both OpenAt and CloseAt set and time lies strictly between them. The
    /// bounds are exclusive: with OpenAt 10:00, a time of exactly 10:00 gives false. Rows missing
    /// either bound are skipped, and an empty table gives false.
    /// </summary>
    public static bool IsOpen(DateTime time)
    {
        foreach(GuildBattleEventKing a in Models) {
            if(a.OpenAt.HasValue && a.CloseAt.HasValue && a.OpenAt.Value < time && time < a.CloseAt.Value) {
                return true;
            }
        }
        return false;
    }

    public static bool InTerm()
    {
        return InTerm(Times.Now);
    }

    /// <summary>
    /// Same test as IsOpen but on StartAt and EndAt, so it is true exactly when CurrentEvent(time)
    /// returns a row.
    /// </summary>
    public static bool InTerm(DateTime time)
    {
        foreach(GuildBattleEventKing a in Models) {
            if(a.StartAt.HasValue && a.EndAt.HasValue && a.StartAt.Value < time && time < a.EndAt.Value) {
                return true;
            }
        }
        return false;
    }

    public static GuildBattleEventKing CurrentEvent()
    {
        return CurrentEvent(Times.Now);
    }

    /// <summary>
    /// Returns the first row in table order with StartAt &lt; time &lt; EndAt, so when terms
    /// overlap the earlier row wins. Returns null when no row matches or when each row lacks a
    /// bound.
    /// </summary>
    public static GuildBattleEventKing CurrentEvent(DateTime time)
    {
        foreach(GuildBattleEventKing a in Models) {
            if(a.StartAt.HasValue && a.EndAt.HasValue && a.StartAt.Value < time && time < a.EndAt.Value) {
                return a;
            }
        }
        return null;
    }

	public int Id { get; protected set; }
	public DateTime? OpenAt { get; protected set; }
	public DateTime? StartAt { get; protected set; }
	public DateTime? EndAt { get; protected set; }
	public DateTime? CloseAt { get; protected set; }
	public int GuildRankingBattleId { get; protected set; }
	public string Label { get; protected set; }
	public string Description { get; protected set; }
	public int? Kind { get; protected set; }

    /// <summary>
    /// The getter does not store what it finds, so every read without a set value repeats the Find
    /// on GuildRankingBattleId.
    /// </summary>
    public GuildRankingBattle GuildRankingBattle {
        get {
            return _GuildRankingBattle ?? GuildRankingBattle.Models.Find(GuildRankingBattleId);    
        }
        protected set {
            _GuildRankingBattle = value;
        }
    }

    public static IEnumerable<GuildBattleEventKing> Where(Func<GuildBattleEventKing, bool> func)
    {
        return Models.Where(func);
    }

    public static GuildBattleEventKing Find(int? id)
    {
        return Models.Find(id);
    }

    public static GuildBattleEventKing First()
    {
        return Models.FirstOrDefault();
    }

    public static GuildBattleEventKing Last()
    {
        return Models.LastOrDefault();
    }

    public static Models<GuildBattleEventKing> Models {
        get {
            return _models;
        }
    }

    /// <summary>
    /// Replaces the whole table in one assignment, so a query after the call sees only the new
    /// rows.
    /// </summary>
    public static void Reload(object[,] data)
    {
        _models = new Models<GuildBattleEventKing>(
            data: data,
            creator: Creator()
        );
    }

    /// <summary>
    /// The name hash codes are computed once per Creator call, outside the lambda, so each record
    /// costs only integer comparisons. columns must hold the same string.GetHashCode values of the
    /// names. An unmatched column is ignored, and a null cell leaves its property at the default: 0
    /// for Id and GuildRankingBattleId, null for the dates, Label, Description and Kind. If a
    /// column repeats, the later cell wins.
    /// </summary>
    public static Models<GuildBattleEventKing>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int open_at = "open_at".GetHashCode();
        int start_at = "start_at".GetHashCode();
        int end_at = "end_at".GetHashCode();
        int close_at = "close_at".GetHashCode();
        int guild_ranking_battle_id = "guild_ranking_battle_id".GetHashCode();
        int label = "label".GetHashCode();
        int description = "description".GetHashCode();
        int kind = "kind".GetHashCode();

        return new Models<GuildBattleEventKing>.Creator((columns, record) => {
        var model = new GuildBattleEventKing();
        for (int n = 0; n < columns.Length; n++) {
            var column = columns[n];
            if (column == id) {
                if (record[n] != null) {
                    // Convert.ToInt32 accepts numeric or numeric-string cells; a string that is
                    // not a number throws FormatException and the record is not built.
                    model.Id = Convert.ToInt32(record[n]);
                }
            }
            else if (column == open_at) {
                if (record[n] != null) {
                    model.OpenAt = Data.ToDateTime(record[n]);
                }
            }
            else if (column == start_at) {
                if (record[n] != null) {
                    model.StartAt = Data.ToDateTime(record[n]);
                }
            }
            else if (column == end_at) {
                if (record[n] != null) {
                    model.EndAt = Data.ToDateTime(record[n]);
                }
            }
            else if (column == close_at) {
                if (record[n] != null) {
                    model.CloseAt = Data.ToDateTime(record[n]);
                }
            }
            else if (column == guild_ranking_battle_id) {
                if (record[n] != null) {
                    model.GuildRankingBattleId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == label) {
                if (record[n] != null) {
                    model.Label = Convert.ToString(record[n]);
                }
            }
            else if (column == description) {
                if (record[n] != null) {
                    model.Description = Convert.ToString(record[n]);
                }
            }
            else if (column == kind) {
                if (record[n] != null) {
                    model.Kind = Convert.ToInt32(record[n]);
                }
            }
        }
        return model;
        });
    }

    /// <summary>
    /// Reference-equal objects are equal at once. Otherwise two objects are equal when they have
    /// the same runtime type and the same Id, whatever their other fields hold.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (base.Equals(obj)) {
            return true;
        }

        return obj != null &&
            obj.GetType() == GetType() &&
            ((GuildBattleEventKing)obj).Id == this.Id;
    }

    /// <summary>
    /// Matches Equals because it depends only on type and Id. The product wraps in unchecked
    /// arithmetic, and Id 0 gives 0 for every type.
    /// </summary>
    public override int GetHashCode()
    {
        return GetType().GetHashCode() * Id.GetHashCode();
    }

	public override string ToString ()
	{
		return string.Format ("[GuildBattleEventKing: Id={0}, OpenAt={1}, StartAt={2}, EndAt={3}, CloseAt={4}, GuildRankingBattleId={5}, Label={6}, Description={7}, Kind={8}]", Id, OpenAt, StartAt, EndAt, CloseAt, GuildRankingBattleId, Label, Description, Kind);
	}

}
