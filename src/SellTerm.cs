/*
 * Keeps the table of sale terms, each a set of optional timestamps, and answers through IsSell
 * whether a sale is running at this moment. IsSell walks the current Models table and compares
 * each term's start and end with Times.Now; Reload and Creator build and replace that table as the
 * other models do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SellTerm : IModel
{
    /// <summary>
    /// Returns true as soon as any term has both StartAt and EndAt set and now lies strictly
    /// between them, so with a start of 10:00 and an end of 12:00, a now of exactly 10:00 or 12:00
    /// gives false. OpenAt and CloseAt are not consulted, a term missing either bound never counts,
    /// and an empty table gives false.
    /// </summary>
    public static bool IsSell()
    {
        var now = Times.Now;
        foreach (var term in Models) {
            if (term.StartAt != null && term.EndAt != null && term.StartAt.Value < now && now < term.EndAt.Value) {
                return true;
            }
        }
        return false;
    }


    public int Id { get; protected set; }
    /// <summary>
    /// Every timestamp stays null when its cell is null or its column is absent, which IsSell
    /// treats as an inactive term.
    /// </summary>
    public DateTime? OpenAt { get; protected set; }
    public DateTime? StartAt { get; protected set; }
    public DateTime? EndAt { get; protected set; }
    public DateTime? CloseAt { get; protected set; }

    /**
     * [static] where
     */
    public static IEnumerable<SellTerm> Where(Func<SellTerm, bool> func)
    {
        return Models.Where(func);
    }

    /**
     * [static] find
     */
    public static SellTerm Find(int? id)
    {
        return Models.Find(id);
    }

    /**
     * [static] first
     */
    public static SellTerm First()
    {
        return Models.FirstOrDefault();
    }

    /**
     * [static] last
     */
    public static SellTerm Last()
    {
        return Models.LastOrDefault();
    }

    private static Models<SellTerm> _models = new Models<SellTerm>(new object[,] {
{"id"}}, Creator());

    public static Models<SellTerm> Models {
        get {
            return _models;
        }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<SellTerm>(data, Creator());
    }

    /// <summary>
    /// Timestamp cells are converted by Data.ToDateTime while id goes through Convert.ToInt32;
    /// unmatched columns are skipped as in the other models.
    /// </summary>
    public static Models<SellTerm>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int open_at = "open_at".GetHashCode();
        int start_at = "start_at".GetHashCode();
        int end_at = "end_at".GetHashCode();
        int close_at = "close_at".GetHashCode();

        return new Models<SellTerm>.Creator((int[] columns, object[] record) => {
            var instance = new SellTerm();
            for (int i = 0; i < columns.Length; ++i) {
                if (columns[i] == id) {
                    if (record[i] != null) {
                        instance.Id = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == open_at) {
                    if (record[i] != null) {
                        instance.OpenAt = Data.ToDateTime(record[i]);
                    }
                    continue;
                }
                if (columns[i] == start_at) {
                    if (record[i] != null) {
                        instance.StartAt = Data.ToDateTime(record[i]);
                    }
                    continue;
                }
                if (columns[i] == end_at) {
                    if (record[i] != null) {
                        instance.EndAt = Data.ToDateTime(record[i]);
                    }
                    continue;
                }
                if (columns[i] == close_at) {
                    if (record[i] != null) {
                        instance.CloseAt = Data.ToDateTime(record[i]);
                    }
                    continue;
                }
            }
            return instance;
        });
    }

    /// <summary>
    /// Equal when the same object, or when the runtime type and Id match; the timestamps play no
    /// part.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) {
            return true;
        }
        return (obj != null) && (obj.GetType() == GetType()) && ((SellTerm)obj).Id == Id;
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[SellTerm: Id={0}, OpenAt={1}, StartAt={2}, EndAt={3}, CloseAt={4}]",
                Id, OpenAt, StartAt, EndAt, CloseAt);
    }
}
