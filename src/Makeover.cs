/*
 * Defines makeover entries with a label, an active time window and an optional flag, loaded into a
 * static `Models` store through `Creator` and swapped out by `Reload`. `FindsInTerm` filters that
 * store down to the entries whose window contains the current time. A single static flag records
 * whether the asset bundle has been loaded for all makeovers.
 */
using System;
using UniLinq;
using System.Collections.Generic;

public class Makeover : IModel
{
    public Makeover ()
    {
    }

    /// <summary>
    /// Static, so setting `IsAssetBundleLoaded` on any one instance changes it for every
    /// `Makeover`.
    /// </summary>
    static bool        _assetBundleLoaded = false;
    public bool         IsAssetBundleLoaded { get { return _assetBundleLoaded; } set { _assetBundleLoaded = value; } }

    /// <summary>
    /// Both ends of the window are inclusive, and the current time is read once so every entry is
    /// tested against the same instant.
    /// </summary>
    public static List<Makeover>   FindsInTerm ()
    {
        var now = Times.Now;
        return Models.Where(x => x.StartAt <= now && now <= x.EndAt).ToList();
    }

    /// <summary>
    /// A null `SlimeOver`, meaning the cell was missing or null, reads as false.
    /// </summary>
    public bool     IsSlimeOver ()
    {
        return SlimeOver != null && SlimeOver.Value;
    }

    public int          Id { get; protected set; }
    public string       Label { get; protected set; }
    /// <summary>
    /// These are non-nullable, so a missing cell leaves `DateTime.MinValue`. An entry without
    /// `end_at` then fails `now &lt;= EndAt` and never appears in `FindsInTerm`.
    /// </summary>
    public DateTime     StartAt { get; protected set; }
    public DateTime     EndAt { get; protected set; }
    public bool?        SlimeOver { get; protected set; }


    /* Class methods */
    public static IEnumerable<Makeover> Where (Func<Makeover, bool> func)
    {
        return Models.Where(func);
    }

    public static Makeover Find(int? id)
    {
        return Models.Find(id);
    }

    public static Makeover First ()
    {
        return Models.FirstOrDefault();
    }

    public static Makeover Last ()
    {
        return Models.LastOrDefault();
    }


    /* Models */
    private static Models<Makeover>  _models = new Models<Makeover>(new[,] { { "id" } }, Creator());
    public static Models<Makeover>   Models { get { return _models; } }

    /// <summary>
    /// Replaces the whole store, so later calls to `FindsInTerm` see only the new rows.
    /// </summary>
    public static void  Reload (object[,] data)
    {
        _models = new Models<Makeover>(data, Creator());
    }

    public static Models<Makeover>.Creator   Creator ()
    {
        var id = "id".GetHashCode();
        var label = "label".GetHashCode();
        var start_at = "start_at".GetHashCode();
        var end_at = "end_at".GetHashCode();
        var slime_over = "slime_over".GetHashCode();

        // Columns are matched by the hash of their name, and unknown columns are skipped.
        return delegate (int[] columns, object[] record) {
            var row = new Makeover();

            for (var i = 0; i < columns.Length; i++) {
                var column = columns[i];

                if (column == id) { if (record[i] != null) row.Id = Convert.ToInt32(record[i]); continue; }
                if (column == label) { if (record[i] != null) row.Label = Convert.ToString(record[i]); continue; }
                if (column == start_at) { if (record[i] != null) row.StartAt = record[i].ToDateTime(); continue; }
                if (column == end_at) { if (record[i] != null) row.EndAt = record[i].ToDateTime(); continue; }
                if (column == slime_over) { if (record[i] != null) row.SlimeOver = Convert.ToBoolean(record[i]); continue; }
            }

            return row;
        };
    }

    /* For Debug */
    public override bool    Equals (System.Object obj)
    {
        if ((object)this == obj) { return true; }

        return obj != null && obj.GetType() == GetType() && ((Makeover)obj).Id == Id;
    }

    public override int     GetHashCode ()
    {
        // Equal rows share a type and `Id`, so they get equal hashes. `Id` 0 always yields 0.
        return GetType().GetHashCode() * Id.GetHashCode();
    }
    
    public override string  ToString ()
    {
        return string.Format("[Makeover: Id={0}, Label={1}, StartAt={2}, EndAt={3}, SlimeOver={4}]", Id, Label, StartAt, EndAt, SlimeOver);
    }
}
