/*
 * Holds reward rows tied to scout events in one process-wide table, which Reload replaces with
 * rows built by the Creator delegate; the static Where, Find, First and Last query whichever table
 * is current. Current and CurrentFirst narrow that table to rows whose ScoutEventId matches
 * ScoutEvent.CurrentEvent(). The reward a row grants is read from its nullable id fields: IconKind
 * picks one of them, and Label, Item, Card, Beast and Position resolve it against the other model
 * tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ScoutReward : IModel
{
    public enum ICON_KIND
    {
        Card,
        Beast,
        Item,
        Position
    }

    /// <summary>
    /// Checks the ids in the fixed order Card, Beast, Item, Position, and the first non-null one
    /// wins, so a row with CardId 5 and ItemId 3 reports Card; a row with all four null also
    /// reports Card.
    /// </summary>
    public ICON_KIND IconKind {
        get {
            if (CardId != null) {
                return ICON_KIND.Card;
            } else if (BeastId != null) {
                return ICON_KIND.Beast;
            } else if (ItemId != null) {
                return ICON_KIND.Item;
            } else if (PositionId != null) {
                return ICON_KIND.Position;
            } else {
                return ICON_KIND.Card;
            }
        }
    }
    /// <summary>
    /// Dispatches on IconKind to the matching model's static Find with the matching id; when all
    /// four ids are null, the Card branch runs with a null CardId.
    /// </summary>
    public string Label {
        get {
            switch (IconKind) {
            case ICON_KIND.Card:
                return Card.Find(CardId).Label;
            case ICON_KIND.Beast:
                return Beast.Find(BeastId).Label;
            case ICON_KIND.Item:
                return Item.Find(ItemId).Label;
            case ICON_KIND.Position:
                return Position.Find(PositionId).Label;
            default:
                return Card.Find(1).Label;
            }
        }
    }
    /// <summary>
    /// Returns null, not an empty sequence, when no scout event is current, so callers must check
    /// before enumerating.
    /// </summary>
    public static IEnumerable<ScoutReward> Current()
    {
        var se = ScoutEvent.CurrentEvent();
        if (se == null) {
            return null;
        }
        return Where(a => a.ScoutEventId == se.Id);
    }
    /// <summary>
    /// Yields null both when no event is current and when the current event has no reward rows.
    /// </summary>
    public static ScoutReward CurrentFirst()
    {
        var current = Current();
        if (current == null) {
            return null;
        }
        return current.FirstOrDefault();
    }

    /// <summary>
    /// Each Is* property compares the raw stored Kind, so a value outside KIND makes all four
    /// false.
    /// </summary>
    public bool IsUser {
        get {
            return Kind == (int)KIND.User;
        }
    }
    public bool IsGuild {
        get {
            return Kind == (int)KIND.Guild;
        }
    }
    public bool IsUserLoop {
        get {
            return Kind == (int)KIND.UserLoop;
        }
    }
    public bool IsGuildLoop {
        get {
            return Kind == (int)KIND.GuildLoop;
        }
    }

    public int Id { get; protected set; }

    protected int Kind { get; set; }
    /// <summary>
    /// Any raw Kind without a member, such as 0 or 7, comes back as default(KIND), which is 0 and
    /// equals no named member.
    /// </summary>
    public KIND KindEnum {
        get {
            switch (Kind) {
            case (int)KIND.User:
                return KIND.User;
            case (int)KIND.Guild:
                return KIND.Guild;
            case (int)KIND.UserLoop:
                return KIND.UserLoop;
            case (int)KIND.GuildLoop:
                return KIND.GuildLoop;
            default:
                return default(KIND);
            }
        }
    }
    public int Point { get; protected set; }
    public int? CardId { get; protected set; }
    public int? BeastId { get; protected set; }
    public int? ItemId { get; protected set; }
    public int? Amount { get; protected set; }
    public int? Level { get; protected set; }
    public int? PositionId { get; protected set; }
    public bool Extra { get; protected set; }
    public int ScoutEventId { get; protected set; }

    private Item _Item;
    /// <summary>
    /// A value set through the protected setter is returned as is; otherwise each read repeats the
    /// lookup by ItemId, since the result is not stored in _Item. Card, Beast, Position and
    /// ScoutEvent below work the same way.
    /// </summary>
    public Item Item {
        get {
            return _Item ?? Item.Models.Find(ItemId);
        }
        protected set {
            _Item = value;
        }
    }

    /// <summary>
    /// Public key selectors, one per id column; _ByScoutEventId widens the non-nullable
    /// ScoutEventId to int? so that all of them share one delegate type.
    /// </summary>
    public static Func<ScoutReward, int?> _ByItemId = (a => a.ItemId);
    private Card _Card;
    public Card Card {
        get {
            return _Card ?? Card.Models.Find(CardId);
        }
        protected set {
            _Card = value;
        }
    }

    public static Func<ScoutReward, int?> _ByCardId = (a => a.CardId);
    private Beast _Beast;
    public Beast Beast {
        get {
            return _Beast ?? Beast.Models.Find(BeastId);
        }
        protected set {
            _Beast = value;
        }
    }

    public static Func<ScoutReward, int?> _ByBeastId = (a => a.BeastId);
    private Position _Position;
    public Position Position {
        get {
            return _Position ?? Position.Models.Find(PositionId);
        }
        protected set {
            _Position = value;
        }
    }

    public static Func<ScoutReward, int?> _ByPositionId = (a => a.PositionId);
    private ScoutEvent _ScoutEvent;
    public ScoutEvent ScoutEvent {
        get {
            return _ScoutEvent ?? ScoutEvent.Models.Find(ScoutEventId);
        }
        protected set {
            _ScoutEvent = value;
        }
    }

    public static Func<ScoutReward, int?> _ByScoutEventId = (a => a.ScoutEventId);

    /**
     * [static] where
     */
    public static IEnumerable<ScoutReward> Where(Func<ScoutReward, bool> func)
    {
        return Models.Where(func);
    }

    /**
     * [static] find
     */
    public static ScoutReward Find(int? id)
    {
        return Models.Find(id);
    }

    /**
     * [static] first
     */
    public static ScoutReward First()
    {
        return Models.FirstOrDefault();
    }

    /**
     * [static] last
     */
    public static ScoutReward Last()
    {
        return Models.LastOrDefault();
    }

    /// <summary>
    /// Starts from a table whose only row is the header cell "id", and stays in use until Reload
    /// replaces it.
    /// </summary>
    private static Models<ScoutReward> _models = new Models<ScoutReward>(new object[,] {
{"id"}}, Creator());

    public static Models<ScoutReward> Models {
        get {
            return _models;
        }
    }

    /// <summary>
    /// Swaps in a whole new table built from data and a fresh Creator; code still holding the old
    /// Models reference keeps seeing the old rows.
    /// </summary>
    public static void Reload(object[,] data)
    {
        _models = new Models<ScoutReward>(data, Creator());
    }

    public static Models<ScoutReward>.Creator Creator()
    {
        // Column keys are matched against these string hash codes; a column matching none of them
        // is skipped, and if two names shared a hash, the check that comes first below would take
        // the column.
        int id = "id".GetHashCode();
        int kind = "kind".GetHashCode();
        int point = "point".GetHashCode();
        int card_id = "card_id".GetHashCode();
        int beast_id = "beast_id".GetHashCode();
        int item_id = "item_id".GetHashCode();
        int amount = "amount".GetHashCode();
        int level = "level".GetHashCode();
        int position_id = "position_id".GetHashCode();
        int extra = "extra".GetHashCode();
        int scout_event_id = "scout_event_id".GetHashCode();

        // Builds one new instance per record, reading columns and record as parallel arrays by
        // index; a null cell leaves its field at the default of 0, null or false.
        return new Models<ScoutReward>.Creator((int[] columns, object[] record) => {
            var instance = new ScoutReward();
            for (int i = 0; i < columns.Length; ++i) {
                if (columns[i] == id) {
                    if (record[i] != null) {
                        instance.Id = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == kind) {
                    if (record[i] != null) {
                        instance.Kind = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == point) {
                    if (record[i] != null) {
                        instance.Point = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == card_id) {
                    if (record[i] != null) {
                        instance.CardId = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == beast_id) {
                    if (record[i] != null) {
                        instance.BeastId = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == item_id) {
                    if (record[i] != null) {
                        instance.ItemId = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == amount) {
                    if (record[i] != null) {
                        instance.Amount = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == level) {
                    if (record[i] != null) {
                        instance.Level = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == position_id) {
                    if (record[i] != null) {
                        instance.PositionId = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == extra) {
                    if (record[i] != null) {
                        // Convert.ToBoolean turns a nonzero number into true and accepts the
                        // strings True and False but throws on other strings, as the
                        // Convert.ToInt32 calls do on non-numeric cells.
                        instance.Extra = Convert.ToBoolean(record[i]);
                    }
                    continue;
                }
                if (columns[i] == scout_event_id) {
                    if (record[i] != null) {
                        instance.ScoutEventId = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
            }
            return instance;
        });
    }

    /// <summary>
    /// Equal when the two are the same object, or share the exact runtime type and Id; all other
    /// fields are ignored.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) {
            return true;
        }
        return (obj != null) && (obj.GetType() == GetType()) && ((ScoutReward)obj).Id == Id;
    }

    public override int GetHashCode()
    {
        // Uses only the type and Id, matching Equals; an int hashes to itself, so every instance
        // with Id 0 hashes to 0, and the product wraps on overflow.
        return GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        // Prints the raw Kind number, and null ids appear as empty text.
        return string.Format("[ScoutReward: Id={0}, Kind={1}, Point={2}, CardId={3}, BeastId={4}, ItemId={5}, Amount={6}, Level={7}, PositionId={8}, Extra={9}, ScoutEventId={10}]",
                Id, Kind, Point, CardId, BeastId, ItemId, Amount, Level, PositionId, Extra, ScoutEventId);
    }

    public enum KIND
    {
        User = 1,
        Guild = 2,
        UserLoop = 3,
        GuildLoop = 4,
    }

}
