/*
 * A read-only data record that pairs a guild battle event with a schedule and with up to four rule
 * slots, plus a static table holding every loaded row. Creator turns raw rows into instances by
 * matching hashed column names, and Reload swaps in a whole new table built that way. The relation
 * getters resolve ids through the static Models tables of the related types. The rule helpers fold
 * the four optional rule slots into single answers.
 */
using System.Linq;

public class GuildBattleEventSchedule : IModel
{
    /// <summary>
    /// Stays 0 when the row has no id cell or a null one, since Creator only assigns non-null
    /// cells.
    /// </summary>
    public int Id { get; protected set; }
    public int GuildBattleEventId { get; protected set; }
    public int GuildBattleScheduleId { get; protected set; }
    public string Label { get; protected set; }
    public string ShortLabel { get; protected set; }
    public string Description { get; protected set; }
    /// <summary>
    /// The four rule ids are nullable so an empty slot stays null and its getter lookup receives
    /// null.
    /// </summary>
    public int? GuildBattleEventRule1Id { get; protected set; }
    public int? GuildBattleEventRule2Id { get; protected set; }
    public int? GuildBattleEventRule3Id { get; protected set; }
    public int? GuildBattleEventRule4Id { get; protected set; }
    public int Point { get; protected set; }
    
    /// <summary>
    /// Set only through the protected setter; while it is null the getter falls back to a table
    /// lookup.
    /// </summary>
    private GuildBattleEvent _GuildBattleEvent;
    /// <summary>
    /// Key selector that maps a record to its event id, widened to int? so it has the same shape as
    /// the nullable rule-id selectors.
    /// </summary>
    public static System.Func<GuildBattleEventSchedule, int?> _ByGuildBattleEventId = (a) => a.GuildBattleEventId;
    public GuildBattleEvent GuildBattleEvent
    {
        // The lookup result is not stored, so each read repeats the Find, and after a Reload of
        // the event table it reflects the new data.
        get {
            return _GuildBattleEvent ?? GuildBattleEvent.Models.Find(GuildBattleEventId);
        }
        protected set {
            _GuildBattleEvent = value;
        }
    }
    
    private GuildBattleSchedule _GuildBattleSchedule;
    public static System.Func<GuildBattleEventSchedule, int?> _ByGuildBattleScheduleId = (a) => a.GuildBattleScheduleId;
    public GuildBattleSchedule GuildBattleSchedule
    {
        get {
            return _GuildBattleSchedule ?? GuildBattleSchedule.Models.Find(GuildBattleScheduleId);
        }
        protected set {
            _GuildBattleSchedule = value;
        }
    }
    
    private GuildBattleEventRule _GuildBattleEventRule1;
    public static System.Func<GuildBattleEventSchedule, int?> _ByGuildBattleEventRule1Id = (a) => a.GuildBattleEventRule1Id;
    public GuildBattleEventRule GuildBattleEventRule1
    {
        get {
            return _GuildBattleEventRule1 ?? GuildBattleEventRule.Models.Find(GuildBattleEventRule1Id);
        }
        protected set {
            _GuildBattleEventRule1 = value;
        }
    }
    
    private GuildBattleEventRule _GuildBattleEventRule2;
    public static System.Func<GuildBattleEventSchedule, int?> _ByGuildBattleEventRule2Id = (a) => a.GuildBattleEventRule2Id;
    public GuildBattleEventRule GuildBattleEventRule2
    {
        get {
            return _GuildBattleEventRule2 ?? GuildBattleEventRule.Models.Find(GuildBattleEventRule2Id);
        }
        protected set {
            _GuildBattleEventRule2 = value;
        }
    }
    
    private GuildBattleEventRule _GuildBattleEventRule3;
    public static System.Func<GuildBattleEventSchedule, int?> _ByGuildBattleEventRule3Id = (a) => a.GuildBattleEventRule3Id;
    public GuildBattleEventRule GuildBattleEventRule3
    {
        get {
            return _GuildBattleEventRule3 ?? GuildBattleEventRule.Models.Find(GuildBattleEventRule3Id);
        }
        protected set {
            _GuildBattleEventRule3 = value;
        }
    }
    
    private GuildBattleEventRule _GuildBattleEventRule4;
    public static System.Func<GuildBattleEventSchedule, int?> _ByGuildBattleEventRule4Id = (a) => a.GuildBattleEventRule4Id;
    public GuildBattleEventRule GuildBattleEventRule4
    {
        get {
            return _GuildBattleEventRule4 ?? GuildBattleEventRule.Models.Find(GuildBattleEventRule4Id);
        }
        protected set {
            _GuildBattleEventRule4 = value;
        }
    }

    /// <summary>
    /// Slots are checked in order 1 to 4 and the first one flagged as AP control supplies the
    /// result. Later slots are ignored. For example, with slot 1 empty and slot 2 flagged with
    /// Factor 1.5, the method returns 1.5 even if slot 3 is also flagged. When no slot is flagged
    /// it returns 1.
    /// </summary>
    public float ApControlFactor()
    {
        if (GuildBattleEventRule1 != null && GuildBattleEventRule1.IsApControl) return GuildBattleEventRule1.Factor.Value;
        if (GuildBattleEventRule2 != null && GuildBattleEventRule2.IsApControl) return GuildBattleEventRule2.Factor.Value;
        if (GuildBattleEventRule3 != null && GuildBattleEventRule3.IsApControl) return GuildBattleEventRule3.Factor.Value;
        if (GuildBattleEventRule4 != null && GuildBattleEventRule4.IsApControl) return GuildBattleEventRule4.Factor.Value;
        return 1f;
    }

    /// <summary>
    /// True when any of the four slots is flagged. This agrees with ApControlFactor, which falls
    /// back to 1 exactly when this returns false.
    /// </summary>
    public bool IsApControl()
    {
        return (GuildBattleEventRule1 != null && GuildBattleEventRule1.IsApControl)
            || (GuildBattleEventRule2 != null && GuildBattleEventRule2.IsApControl)
            || (GuildBattleEventRule3 != null && GuildBattleEventRule3.IsApControl)
            || (GuildBattleEventRule4 != null && GuildBattleEventRule4.IsApControl);
    }
    
    /// <summary>
    /// Same any-slot rule as IsApControl, applied to the skill-count flag. The &amp;&amp;
    /// short-circuit keeps empty slots from being dereferenced.
    /// </summary>
    public bool IsInitSkillCount()
    {
        return (GuildBattleEventRule1 != null && GuildBattleEventRule1.IsInitSkillCount)
            || (GuildBattleEventRule2 != null && GuildBattleEventRule2.IsInitSkillCount)
            || (GuildBattleEventRule3 != null && GuildBattleEventRule3.IsInitSkillCount)
            || (GuildBattleEventRule4 != null && GuildBattleEventRule4.IsInitSkillCount);
    }

    public bool IsInitHpAmount()
    {
        return (GuildBattleEventRule1 != null && GuildBattleEventRule1.IsInitHpAmount)
            || (GuildBattleEventRule2 != null && GuildBattleEventRule2.IsInitHpAmount)
            || (GuildBattleEventRule3 != null && GuildBattleEventRule3.IsInitHpAmount)
            || (GuildBattleEventRule4 != null && GuildBattleEventRule4.IsInitHpAmount);
    }

    public bool IsAllFront()
    {
        return (GuildBattleEventRule1 != null && GuildBattleEventRule1.IsAllFront)
            || (GuildBattleEventRule2 != null && GuildBattleEventRule2.IsAllFront)
            || (GuildBattleEventRule3 != null && GuildBattleEventRule3.IsAllFront)
            || (GuildBattleEventRule4 != null && GuildBattleEventRule4.IsAllFront);
    }

    /// <summary>
    /// Models is read when this is called, but the filter itself runs lazily, only when the result
    /// is enumerated.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<GuildBattleEventSchedule> Where(System.Func<GuildBattleEventSchedule, bool> func)
    {
        return Models.Where(func);
    }
    
    public static GuildBattleEventSchedule Find(int? id)
    {
        return Models.Find(id);
    }
    
    /// <summary>
    /// Returns null when the table has no rows, instead of throwing.
    /// </summary>
    public static GuildBattleEventSchedule First()
    {
        return Models.FirstOrDefault();
    }
    
    public static GuildBattleEventSchedule Last()
    {
        return Models.LastOrDefault();
    }
    
    /// <summary>
    /// The starting table is built from a single cell, "id", so Models is never null before the
    /// first Reload.
    /// </summary>
    protected static Models<GuildBattleEventSchedule> _models = new Models<GuildBattleEventSchedule>(new object[,]{
        {"id"},
    }, Creator());
    public static Models<GuildBattleEventSchedule> Models
    {
        get { return _models; }
    }
    
    /// <summary>
    /// Replaces the whole table at once. Code already holding the old Models instance keeps seeing
    /// the old rows, while the static lookups switch to the new ones.
    /// </summary>
    public static void Reload(object[,] data)
    {
        _models = new Models<GuildBattleEventSchedule>(data, Creator());
    }
    
    public static Models<GuildBattleEventSchedule>.Creator Creator()
    {
        // Each column name is hashed once per Creator call. Matching against the columns array
        // therefore works only if those codes came from string.GetHashCode on the same names
        // within the same process.
        int id = "id".GetHashCode();
        int guild_battle_event_id = "guild_battle_event_id".GetHashCode();
        int guild_battle_schedule_id = "guild_battle_schedule_id".GetHashCode();
        int label = "label".GetHashCode();
        int short_label = "short_label".GetHashCode();
        int description = "description".GetHashCode();
        int guild_battle_event_rule1_id = "guild_battle_event_rule1_id".GetHashCode();
        int guild_battle_event_rule2_id = "guild_battle_event_rule2_id".GetHashCode();
        int guild_battle_event_rule3_id = "guild_battle_event_rule3_id".GetHashCode();
        int guild_battle_event_rule4_id = "guild_battle_event_rule4_id".GetHashCode();
        int point = "point".GetHashCode();
        // Columns whose code matches none of the names are skipped. If two names ever produced the
        // same code, the earlier branch in the chain would take the value.
        return new Models<GuildBattleEventSchedule>.Creator((columns, record) => {
            GuildBattleEventSchedule instance = new GuildBattleEventSchedule();
            for (int i = 0; i < columns.Length; i++) {
                int column = columns[i];
                if (column == id) {
                    // A null cell leaves the field at its default, such as 0 for ints or null for
                    // strings and rule ids. A value that cannot be converted makes System.Convert
                    // throw, which aborts the build of this row.
                    if (record[i] != null)
                        instance.Id = System.Convert.ToInt32(record[i]);
                } else if (column == guild_battle_event_id) {
                    if (record[i] != null)
                        instance.GuildBattleEventId = System.Convert.ToInt32(record[i]);
                } else if (column == guild_battle_schedule_id) {
                    if (record[i] != null)
                        instance.GuildBattleScheduleId = System.Convert.ToInt32(record[i]);
                } else if (column == label) {
                    if (record[i] != null)
                        instance.Label = System.Convert.ToString(record[i]);
                } else if (column == short_label) {
                    if (record[i] != null)
                        instance.ShortLabel = System.Convert.ToString(record[i]);
                } else if (column == description) {
                    if (record[i] != null)
                        instance.Description = System.Convert.ToString(record[i]);
                } else if (column == guild_battle_event_rule1_id) {
                    // Any non-null cell fills the slot, even one holding 0. Only a null cell
                    // leaves the rule slot empty.
                    if (record[i] != null)
                        instance.GuildBattleEventRule1Id = System.Convert.ToInt32(record[i]);
                } else if (column == guild_battle_event_rule2_id) {
                    if (record[i] != null)
                        instance.GuildBattleEventRule2Id = System.Convert.ToInt32(record[i]);
                } else if (column == guild_battle_event_rule3_id) {
                    if (record[i] != null)
                        instance.GuildBattleEventRule3Id = System.Convert.ToInt32(record[i]);
                } else if (column == guild_battle_event_rule4_id) {
                    if (record[i] != null)
                        instance.GuildBattleEventRule4Id = System.Convert.ToInt32(record[i]);
                } else if (column == point) {
                    if (record[i] != null)
                        instance.Point = System.Convert.ToInt32(record[i]);
                }
            }
            return instance;
        });
    }
    
    public override bool Equals(object obj)
    {
        // Reference equality is checked first as a fast path. Otherwise two records are equal when
        // they have the same runtime type and the same Id.
        if (base.Equals(obj)) return true;
        return (obj != null && obj.GetType() == GetType() && ((GuildBattleEventSchedule)obj).Id == Id);
    }
    
    public override int GetHashCode()
    {
        // The hash is consistent with Equals because it uses only the type and the Id. Every
        // record with Id 0 hashes to 0, and the product wraps on overflow in the default unchecked
        // context.
        return GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        // Null strings and empty rule slots are printed as empty text by string.Format.
        return string.Format("[GuildBattleEventSchedule: Id={0}, GuildBattleEventId={1}, GuildBattleScheduleId={2}, Label={3}, ShortLabel={4}, Description={5}, GuildBattleEventRule1Id={6}, GuildBattleEventRule2Id={7}, GuildBattleEventRule3Id={8}, GuildBattleEventRule4Id={9}, Point={10}]"
            , Id, GuildBattleEventId, GuildBattleScheduleId, Label, ShortLabel, Description, GuildBattleEventRule1Id, GuildBattleEventRule2Id, GuildBattleEventRule3Id, GuildBattleEventRule4Id, Point);
    }
}
