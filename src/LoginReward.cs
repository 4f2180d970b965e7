/*
 * Holds login reward definitions loaded from tabular data and looks them up through a shared
 * static `Models` store. `Creator` turns each record into a `LoginReward` by matching column keys
 * to known field names. The `Where`, `Find`, `First` and `Last` helpers all read the store.
 * `Reload` swaps that store out wholesale. Rewards reach their `LoginRewardItem` rows by this
 * reward's `Id`.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class LoginReward : IModel
{
    public LoginReward ()
    {
    }

    /// <summary>
    /// Only values 1 and 2 are named; any other stored `Kind` has no matching member.
    /// </summary>
    public enum KIND
    {
        Normal = 1,
        Campaign = 2
    }

    /// <summary>
    /// These test the raw `Kind` integer, so they agree with `KindEnum` only for 1 and 2.
    /// </summary>
    public bool                         IsNormal { get { return Kind == 1; } }
    public bool                         IsCampaign { get { return Kind == 2; } }

    public int                          Id { get; protected set; }
    public string                       Label { get; protected set; }
    public bool                         Loop { get; protected set; }
    public int                          PreLoginRewardId { get; protected set; }
    protected int                       Kind { get; set; }
    /// <summary>
    /// A `Kind` outside 1 or 2, including the default 0 when the column is absent, comes back as
    /// `(KIND)0`, which is not a named member.
    /// </summary>
    public KIND                         KindEnum { get { switch (Kind) { case 1: return KIND.Normal; case 2: return KIND.Campaign; default: return (KIND)0; } } }
    public int                          ImageVersionNumber { get; protected set; }
    public DateTime?                    StartAt { get; protected set; }
    public DateTime?                    EndAt { get; protected set; }


    private List<LoginRewardItem>   _LoginRewardItems;
    /// <summary>
    /// If nothing was assigned, each read queries the item store by this reward's `Id` through the
    /// `_ByLoginRewardId` index. The result is not stored in `_LoginRewardItems`, so repeated reads
    /// repeat the lookup.
    /// </summary>
    public List<LoginRewardItem>      LoginRewardItems { get { return _LoginRewardItems ?? LoginRewardItem.Models._Many(LoginRewardItem._ByLoginRewardId, Id); } protected set { _LoginRewardItems = value; } }


    /* Class methods */
    public static IEnumerable<LoginReward> Where (Func<LoginReward, bool> func)
    {
        return Models.Where(func);
    }

    public static LoginReward Find(int? id)
    {
        return Models.Find(id);
    }

    public static LoginReward First ()
    {
        return Models.FirstOrDefault();
    }

    public static LoginReward Last ()
    {
        return Models.LastOrDefault();
    }


    /* Models */
    private static Models<LoginReward>  _models = new Models<LoginReward>(new[,] { { "id" } }, Creator());
    public static Models<LoginReward>   Models { get { return _models; } }

    /// <summary>
    /// Replaces the whole static store, so a reference to the old `Models` taken earlier keeps
    /// seeing the old rows.
    /// </summary>
    public static void  Reload (object[,] data)
    {
        _models = new Models<LoginReward>(data, Creator());
    }

    public static Models<LoginReward>.Creator   Creator ()
    {
        // Column keys are compared as string hash codes, so the caller's column array must hold
        // hashes of the same names.
        var id = "id".GetHashCode();
        var label = "label".GetHashCode();
        var loop = "loop".GetHashCode();
        var pre_login_reward_id = "pre_login_reward_id".GetHashCode();
        var kind = "kind".GetHashCode();
        var image_version_number = "image_version_number".GetHashCode();
        var start_at = "start_at".GetHashCode();
        var end_at = "end_at".GetHashCode();

        // Unrecognised columns are skipped. A reward with no `id` column keeps `Id` 0.
        return delegate (int[] columns, object[] record) {
            var row = new LoginReward();

            for (var i = 0; i < columns.Length; i++) {
                var column = columns[i];

                // A null cell leaves the property at its default, for example `Loop` false or
                // `StartAt` null.
                if (column == id) { if (record[i] != null) row.Id = Convert.ToInt32(record[i]); continue; }
                if (column == label) { if (record[i] != null) row.Label = Convert.ToString(record[i]); continue; }
                if (column == loop) { if (record[i] != null) row.Loop = Convert.ToBoolean(record[i]); continue; }
                if (column == pre_login_reward_id) { if (record[i] != null) row.PreLoginRewardId = Convert.ToInt32(record[i]); continue; }
                if (column == kind) { if (record[i] != null) row.Kind = Convert.ToInt32(record[i]); continue; }
                if (column == image_version_number) { if (record[i] != null) row.ImageVersionNumber = Convert.ToInt32(record[i]); continue; }
                if (column == start_at) { if (record[i] != null) row.StartAt = record[i].ToDateTime(); continue; }
                if (column == end_at) { if (record[i] != null) row.EndAt = record[i].ToDateTime(); continue; }
            }

            return row;
        };
    }

    /* For Debug */
    public override bool    Equals (System.Object obj)
    {
        if ((object)this == obj) { return true; }

        // Identity depends only on runtime type and `Id`, so two rows with the same `Id` compare
        // equal even if other fields differ.
        return obj != null && obj.GetType() == GetType() && ((LoginReward)obj).Id == Id;
    }

    public override int     GetHashCode ()
    {
        // Because this multiplies by the `Id` hash, any row with `Id` 0 hashes to 0 whatever its
        // type.
        return GetType().GetHashCode() * Id.GetHashCode();
    }
    
    public override string  ToString ()
    {
        return string.Format("[LoginReward: Id={0}, Label={1}, Loop={2}, PreLoginRewardId={3}, Kind={4}, ImageVersionNumber={5}, StartAt={6}, EndAt={7}]", Id, Label, Loop, PreLoginRewardId, Kind, ImageVersionNumber, StartAt, EndAt);
    }
}
