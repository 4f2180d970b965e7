/*
 * Holds boss records in a static store that Reload replaces, each filled by the Creator delegate
 * from a row of hashed column keys and values. A record keeps paired base and factor numbers for
 * hp, points, exp, penny and drop rate, plus costs, weights, level limits and a StartAt/EndAt
 * window, all stored as read without further computation here. The Beast link and the BossRewards
 * list resolve to values assigned through the protected setters when present, and otherwise to
 * lookups in the Beast and BossReward stores made on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Boss : IModel
{
    /// <summary>
    /// Starts from a table holding only an "id" cell; the loaded data comes in through Reload.
    /// </summary>
    private static Models<Boss> _models = new Models<Boss>(new object[,] {
                { "id" }
            }, Creator());
    
    /// <summary>
    /// Back fields for the links; they stay null unless the protected setters run, and then the
    /// getters fall back to store lookups.
    /// </summary>
    private Beast _Beast;
    private List<BossReward> _BossRewards;
    
    #region Keys

    public int Id {
        get;
        protected set;
    }

    public int BeastId {
        get;
        protected set;
    }

    public string Label {
        get;
        protected set;
    }

    public int BossGroupId {
        get;
        protected set;
    }

    public int HpBase {
        get;
        protected set;
    }

    public int HpFactor {
        get;
        protected set;
    }

    public int PointBase {
        get;
        protected set;
    }

    public int PointFactor {
        get;
        protected set;
    }

    public int ExpBase {
        get;
        protected set;
    }

    public int ExpFactor {
        get;
        protected set;
    }

    public int PennyBase {
        get;
        protected set;
    }

    public int PennyFactor {
        get;
        protected set;
    }

    public int DropRateBase {
        get;
        protected set;
    }

    public int DropRateFactor {
        get;
        protected set;
    }

    public int EncounterWeight {
        get;
        protected set;
    }

    public int BreakRate {
        get;
        protected set;
    }

    public int MaxLevel {
        get;
        protected set;
    }

    public int PointCost {
        get;
        protected set;
    }

    public int PennyCost {
        get;
        protected set;
    }

    /// <summary>
    /// The only nullable number besides the dates, so a missing defence value stays distinguishable
    /// from 0; every other int column reads as 0 when its cell is null.
    /// </summary>
    public int? Defence {
        get;
        protected set;
    }

    public int CombatMin {
        get;
        protected set;
    }

    public int VersionNumber {
        get;
        protected set;
    }

    public int EvolLevel {
        get;
        protected set;
    }

    /// <summary>
    /// Unlike BingoMissionBoard, no period check is made on these dates here; they are only loaded
    /// and printed.
    /// </summary>
    public DateTime? StartAt {
        get;
        protected set;
    }

    public DateTime? EndAt {
        get;
        protected set;
    }

    #endregion

    #region Model

    /// <summary>
    /// Selector returning BeastId as int?, shaped like the other nullable key selectors so it can
    /// be used wherever they are expected.
    /// </summary>
    public static Func<Boss, int?> _ByBeastId = (a) => {
        return a.BeastId;
    };

    public Beast Beast {
        get {
            // An assigned Beast is returned as is; otherwise Beast.Models.Find runs with BeastId
            // on each read, and nothing is stored afterwards.
            return _Beast ?? Beast.Models.Find(BeastId);
        }
        protected set {
            _Beast = value;
        }
    }

    public List<BossReward> BossRewards {
        get {
            // With no assigned list, BossReward.Models._Many gathers rewards whose
            // BossReward._ByBossId key equals this Id, repeating the work on each read.
            return _BossRewards ?? BossReward.Models._Many(BossReward._ByBossId, Id);
        }
        protected set {
            _BossRewards = value;
            // Reflection links each reward's Boss property back to this boss; when that property
            // exists, the list must be non-null because it is iterated.
            var property = PropertyCache.GetProperty(typeof(BossReward), "Boss");
            if (property != null) {
                foreach (var item in value) {
                    property.SetValue(item, this, null);
                }
            }
        }
    }

    #endregion

    #region Finders

    public static IEnumerable<Boss> Where(Func<Boss, bool> func)
    {
        return Models.Where(func);
    }

    public static Boss Find(int? id)
    {
        return Models.Find(id);
    }

    public static Boss First()
    {
        return Models.FirstOrDefault();
    }

    public static Boss Last()
    {
        return Models.LastOrDefault();
    }
    #endregion

    #region Model
    public static Models<Boss> Models {
        get {
            return _models;
        }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<Boss>(data, Creator());
    }

    public static Models<Boss>.Creator Creator()
    {
        // Each key is the string hash of a column name, so the columns array must be hashed with
        // the same string.GetHashCode in the same runtime; columns matching no key are skipped.
        int id = "id".GetHashCode();
        int beast_id = "beast_id".GetHashCode();
        int label = "label".GetHashCode();
        int boss_group_id = "boss_group_id".GetHashCode();
        int hp_base = "hp_base".GetHashCode();
        int hp_factor = "hp_factor".GetHashCode();
        int point_base = "point_base".GetHashCode();
        int point_factor = "point_factor".GetHashCode();
        int exp_base = "exp_base".GetHashCode();
        int exp_factor = "exp_factor".GetHashCode();
        int penny_base = "penny_base".GetHashCode();
        int penny_factor = "penny_factor".GetHashCode();
        int drop_rate_base = "drop_rate_base".GetHashCode();
        int drop_rate_factor = "drop_rate_factor".GetHashCode();
        int encounter_weight = "encounter_weight".GetHashCode();
        int break_rate = "break_rate".GetHashCode();
        int max_level = "max_level".GetHashCode();
        int point_cost = "point_cost".GetHashCode();
        int penny_cost = "penny_cost".GetHashCode();
        int defence = "defence".GetHashCode();
        int combat_min = "combat_min".GetHashCode();
        int version_number = "version_number".GetHashCode();
        int evol_level = "evol_level".GetHashCode();
        int start_at = "start_at".GetHashCode();
        int end_at = "end_at".GetHashCode();

        // Tests the keys one after another for each column in turn, so the row's column order does
        // not matter; a repeated column overwrites the earlier value.
        return (int[] columns, object[] record) => {
            var m = new Boss();
            for (int i = 0; i < columns.Length; i++) {
                var column = columns[i];
                if (column == id) {
                    // Each branch writes only when the cell is non-null, so a null cell keeps the
                    // default: 0 for ints, null for Label, Defence, StartAt and EndAt.
                    if (record[i] != null) {
                        m.Id = Convert.ToInt32(record[i]);
                    }
                } else if (column == beast_id) {
                    if (record[i] != null) {
                        m.BeastId = Convert.ToInt32(record[i]);
                    }
                } else if (column == label) {
                    if (record[i] != null) {
                        // Convert.ToString turns numbers and other values into text, so a label
                        // cell need not hold a string.
                        m.Label = Convert.ToString(record[i]);
                    }
                } else if (column == boss_group_id) {
                    if (record[i] != null) {
                        m.BossGroupId = Convert.ToInt32(record[i]);
                    }
                } else if (column == hp_base) {
                    if (record[i] != null) {
                        // Convert.ToInt32 parses numeric strings and rounds fractional numbers to
                        // the nearest even integer at halves, so a cell of 2.5 gives 2 and 3.5
                        // gives 4.
                        m.HpBase = Convert.ToInt32(record[i]);
                    }
                } else if (column == hp_factor) {
                    if (record[i] != null) {
                        m.HpFactor = Convert.ToInt32(record[i]);
                    }
                } else if (column == point_base) {
                    if (record[i] != null) {
                        m.PointBase = Convert.ToInt32(record[i]);
                    }
                } else if (column == point_factor) {
                    if (record[i] != null) {
                        m.PointFactor = Convert.ToInt32(record[i]);
                    }
                } else if (column == exp_base) {
                    if (record[i] != null) {
                        m.ExpBase = Convert.ToInt32(record[i]);
                    }
                } else if (column == exp_factor) {
                    if (record[i] != null) {
                        m.ExpFactor = Convert.ToInt32(record[i]);
                    }
                } else if (column == penny_base) {
                    if (record[i] != null) {
                        m.PennyBase = Convert.ToInt32(record[i]);
                    }
                } else if (column == penny_factor) {
                    if (record[i] != null) {
                        m.PennyFactor = Convert.ToInt32(record[i]);
                    }
                } else if (column == drop_rate_base) {
                    if (record[i] != null) {
                        m.DropRateBase = Convert.ToInt32(record[i]);
                    }
                } else if (column == drop_rate_factor) {
                    if (record[i] != null) {
                        m.DropRateFactor = Convert.ToInt32(record[i]);
                    }
                } else if (column == encounter_weight) {
                    if (record[i] != null) {
                        m.EncounterWeight = Convert.ToInt32(record[i]);
                    }
                } else if (column == break_rate) {
                    if (record[i] != null) {
                        m.BreakRate = Convert.ToInt32(record[i]);
                    }
                } else if (column == max_level) {
                    if (record[i] != null) {
                        m.MaxLevel = Convert.ToInt32(record[i]);
                    }
                } else if (column == point_cost) {
                    if (record[i] != null) {
                        m.PointCost = Convert.ToInt32(record[i]);
                    }
                } else if (column == penny_cost) {
                    if (record[i] != null) {
                        m.PennyCost = Convert.ToInt32(record[i]);
                    }
                } else if (column == defence) {
                    if (record[i] != null) {
                        m.Defence = Convert.ToInt32(record[i]);
                    }
                } else if (column == combat_min) {
                    if (record[i] != null) {
                        m.CombatMin = Convert.ToInt32(record[i]);
                    }
                } else if (column == version_number) {
                    if (record[i] != null) {
                        m.VersionNumber = Convert.ToInt32(record[i]);
                    }
                } else if (column == evol_level) {
                    if (record[i] != null) {
                        m.EvolLevel = Convert.ToInt32(record[i]);
                    }
                } else if (column == start_at) {
                    if (record[i] != null) {
                        // Dates go through Data.ToDateTime rather than Convert, so their accepted
                        // formats are whatever that helper handles.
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
            // Distinct instances are equal when the runtime type and Id match, so two loads of the
            // same row compare equal.
            return (obj != null && obj.GetType() == this.GetType() && ((Boss)obj).Id == this.Id);
        }
    }

    public override int GetHashCode()
    {
        // Consistent with Equals because both inputs come from type and Id; any Id of 0 hashes to
        // 0, and the product wraps silently on overflow in the default unchecked context.
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        // All 25 loaded fields print in declaration order; null Label, Defence or dates appear as
        // empty text.
        return string.Format("[Boss: Id={0}, BeastId={1}, Label={2}, BossGroupId={3}, HpBase={4}, HpFactor={5}, PointBase={6}, PointFactor={7}, ExpBase={8}, ExpFactor={9}, PennyBase={10}, PennyFactor={11}, DropRateBase={12}, DropRateFactor={13}, EncounterWeight={14}, BreakRate={15}, MaxLevel={16}, PointCost={17}, PennyCost={18}, Defence={19}, CombatMin={20}, VersionNumber={21}, EvolLevel={22}, StartAt={23}, EndAt={24}]", Id, BeastId, Label, BossGroupId, HpBase, HpFactor, PointBase, PointFactor, ExpBase, ExpFactor, PennyBase, PennyFactor, DropRateBase, DropRateFactor, EncounterWeight, BreakRate, MaxLevel, PointCost, PennyCost, Defence, CombatMin, VersionNumber, EvolLevel, StartAt, EndAt);
    }
    #endregion
}
