/*
 * Models one reward row of a guild battle king event as a record loaded from tabular data. It
 * follows the same static-table pattern as the other models: Creator turns hashed column names
 * into property values, Models holds the rows, Reload replaces them, and Where, Find, First and
 * Last query them. The event link and six reward targets (Item, Card, Beast, Position, Title,
 * Trophy) are navigation properties. Each returns a value set through its protected setter, or
 * else looks the target up by its id on every read. Id, the event id, KingId and KingLevel are
 * plain ints that default to 0 when absent, while the reward ids, Amount and Phase stay null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildBattleEventKingReward : IModel
{
    /// <summary>
    /// Each private backing field below stays null unless its property's protected setter assigns
    /// it, and a non-null field short-circuits the lookup.
    /// </summary>
    private GuildBattleEventKing _GuildBattleEventKing;
    /// <summary>
    /// Selectors expose each foreign key as int?. This one widens a non-nullable id and is never
    /// null; the others are null when the record had no cell for that id.
    /// </summary>
    public static Func<GuildBattleEventKingReward, int?> _ByGuildBattleEventKingId = (a) => a.GuildBattleEventKingId;
    private Item _Item;
    public static Func<GuildBattleEventKingReward, int?> _ByItemId = (a) => a.ItemId;
    private Card _Card;
    public static Func<GuildBattleEventKingReward, int?> _ByCardId = (a) => a.CardId;
    private Beast _Beast;
    public static Func<GuildBattleEventKingReward, int?> _ByBeastId = (a) => a.BeastId;
    private Position _Position;
    public static Func<GuildBattleEventKingReward, int?> _ByPositionId = (a) => a.PositionId;
    private Title _Title;
    public static Func<GuildBattleEventKingReward, int?> _ByTitleId = (a) => a.TitleId;
    private Trophy _Trophy;
    public static Func<GuildBattleEventKingReward, int?> _ByTrophyId = (a) => a.TrophyId;

    /// <summary>
    /// Seeded with a one-cell table holding only "id", and used until Reload assigns a new table.
    /// </summary>
    private static Models<GuildBattleEventKingReward> _models = new Models<GuildBattleEventKingReward>(
        data: new object[,] { { "id" } },
        creator: Creator()
    );


	public int Id { get; protected set; }
	/// <summary>
	/// Non-nullable, so a record with a missing or null event id column leaves it at 0, which then
	/// drives the GuildBattleEventKing lookup.
	/// </summary>
	public int GuildBattleEventKingId { get; protected set; }
	public int KingId { get; protected set; }
	public int KingLevel { get; protected set; }
	public int? CardId { get; protected set; }
	public int? BeastId { get; protected set; }
	public int? ItemId { get; protected set; }
	public int? Amount { get; protected set; }
	public int? PositionId { get; protected set; }
	public int? TitleId { get; protected set; }
	public int? TrophyId { get; protected set; }
	public int? Phase { get; protected set; }

    /// <summary>
    /// Inside a property whose name equals its type, GuildBattleEventKing.Models binds to the
    /// static member of the type, so this reads the event table. It runs a Find on every read,
    /// because the result is not stored.
    /// </summary>
    public GuildBattleEventKing GuildBattleEventKing {
        get {
            return _GuildBattleEventKing ?? GuildBattleEventKing.Models.Find(GuildBattleEventKingId);    
        }
        protected set {
            _GuildBattleEventKing = value;
        }
    }

    /// <summary>
    /// Passes the nullable ItemId straight to Find, so the result for a null id depends on that
    /// table's Find. The same holds for the Card, Beast, Position, Title and Trophy properties
    /// below.
    /// </summary>
    public Item Item {
        get {
            return _Item ?? Item.Models.Find(ItemId);    
        }
        protected set {
            _Item = value;
        }
    }

    public Card Card {
        get {
            return _Card ?? Card.Models.Find(CardId);    
        }
        protected set {
            _Card = value;
        }
    }

    public Beast Beast {
        get {
            return _Beast ?? Beast.Models.Find(BeastId);    
        }
        protected set {
            _Beast = value;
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

    public static IEnumerable<GuildBattleEventKingReward> Where(Func<GuildBattleEventKingReward, bool> func)
    {
        return Models.Where(func);
    }

    public static GuildBattleEventKingReward Find(int? id)
    {
        return Models.Find(id);
    }

    /// <summary>
    /// FirstOrDefault and LastOrDefault give null for a table with no rows instead of throwing.
    /// </summary>
    public static GuildBattleEventKingReward First()
    {
        return Models.FirstOrDefault();
    }

    public static GuildBattleEventKingReward Last()
    {
        return Models.LastOrDefault();
    }

    public static Models<GuildBattleEventKingReward> Models {
        get {
            return _models;
        }
    }

    /// <summary>
    /// Builds the replacement table with a fresh Creator, so the name hash codes are recomputed in
    /// the running process.
    /// </summary>
    public static void Reload(object[,] data)
    {
        _models = new Models<GuildBattleEventKingReward>(
            data: data,
            creator: Creator()
        );
    }

    /// <summary>
    /// Twelve column names are hashed once, up front. For example, columns [hash of "id", hash of
    /// "item_id", hash of "amount"] with record [5, null, 3] gives Id 5, ItemId null and Amount 3.
    /// GuildBattleEventKingId, KingId and KingLevel stay 0, and the remaining nullables stay null.
    /// </summary>
    public static Models<GuildBattleEventKingReward>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int guild_battle_event_king_id = "guild_battle_event_king_id".GetHashCode();
        int king_id = "king_id".GetHashCode();
        int king_level = "king_level".GetHashCode();
        int card_id = "card_id".GetHashCode();
        int beast_id = "beast_id".GetHashCode();
        int item_id = "item_id".GetHashCode();
        int amount = "amount".GetHashCode();
        int position_id = "position_id".GetHashCode();
        int title_id = "title_id".GetHashCode();
        int trophy_id = "trophy_id".GetHashCode();
        int phase = "phase".GetHashCode();

        return new Models<GuildBattleEventKingReward>.Creator((columns, record) => {
        var model = new GuildBattleEventKingReward();
        for (int n = 0; n < columns.Length; n++) {
            var column = columns[n];
            if (column == id) {
                if (record[n] != null) {
                    // Convert.ToInt32 also converts numeric strings; a non-numeric string throws
                    // FormatException, and the record is not produced.
                    model.Id = Convert.ToInt32(record[n]);
                }
            }
            else if (column == guild_battle_event_king_id) {
                if (record[n] != null) {
                    model.GuildBattleEventKingId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == king_id) {
                if (record[n] != null) {
                    model.KingId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == king_level) {
                if (record[n] != null) {
                    model.KingLevel = Convert.ToInt32(record[n]);
                }
            }
            else if (column == card_id) {
                if (record[n] != null) {
                    model.CardId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == beast_id) {
                if (record[n] != null) {
                    model.BeastId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == item_id) {
                if (record[n] != null) {
                    model.ItemId = Convert.ToInt32(record[n]);
                }
            }
            else if (column == amount) {
                if (record[n] != null) {
                    model.Amount = Convert.ToInt32(record[n]);
                }
            }
            else if (column == position_id) {
                if (record[n] != null) {
                    model.PositionId = Convert.ToInt32(record[n]);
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
            else if (column == phase) {
                if (record[n] != null) {
                    model.Phase = Convert.ToInt32(record[n]);
                }
            }
        }
        return model;
        });
    }

    /// <summary>
    /// Two rows with the same runtime type and Id count as equal, even if their reward fields
    /// differ.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (base.Equals(obj)) {
            return true;
        }

        return obj != null &&
            obj.GetType() == GetType() &&
            ((GuildBattleEventKingReward)obj).Id == this.Id;
    }

    public override int GetHashCode()
    {
        // Stays consistent with Equals because only the type and Id feed it, and the
        // multiplication wraps on overflow.
        return GetType().GetHashCode() * Id.GetHashCode();
    }

	public override string ToString ()
	{
		// string.Format prints a null nullable as empty text, so missing ids show as blank after
		// their "=".
		return string.Format ("[GuildBattleEventKingReward: Id={0}, GuildBattleEventKingId={1}, KingId={2}, KingLevel={3}, CardId={4}, BeastId={5}, ItemId={6}, Amount={7}, PositionId={8}, TitleId={9}, TrophyId={10}, Phase={11}]", Id, GuildBattleEventKingId, KingId, KingLevel, CardId, BeastId, ItemId, Amount, PositionId, TitleId, TrophyId, Phase);
	}

}
