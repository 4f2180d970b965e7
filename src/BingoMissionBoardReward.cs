/*
 * Holds bingo board reward records in a static store that Reload replaces, each filled by the
 * Creator delegate from hashed column keys. The static selectors give the key fields that other
 * classes pass to Models._Many when gathering rewards, as BingoMissionBoard does with the board
 * Id. Each reward points at a board and optionally an item, card or beast; these links resolve to
 * objects assigned through the protected setters or, failing that, to a Find on the matching
 * store. IsBingoReward and IsCompletedReward sort a reward by which of Bingo or Completed was
 * filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class BingoMissionBoardReward : IModel
{
    /// <summary>
    /// Returns the non-nullable BingoMissionBoardId widened to int?, so it can be used wherever the
    /// nullable id selectors are expected.
    /// </summary>
    public static Func<BingoMissionBoardReward, int?> _ByBingoMissionBoardId = (a) => {
        return a.BingoMissionBoardId;
    };

    public static Func<BingoMissionBoardReward, int?> _ByItemId = (a) => {
        return a.ItemId;
    };

    public static Func<BingoMissionBoardReward, int?> _ByCardId = (a) => {
        return a.CardId;
    };

    public static Func<BingoMissionBoardReward, int?> _ByBeastId = (a) => {
        return a.BeastId;
    };

    /// <summary>
    /// Starts from a table holding only an "id" cell; Reload later swaps in a store built from the
    /// full data.
    /// </summary>
    private static Models<BingoMissionBoardReward> _models = new Models<BingoMissionBoardReward>(new object[,] {
                { "id" }
            }, Creator());

    #region KeyValues

    public int Id {
        get;
        protected set;
    }

    public int BingoMissionBoardId {
        get;
        protected set;
    }

    public int? Bingo {
        get;
        protected set;
    }

    public bool? Completed {
        get;
        protected set;
    }

    public int? ItemId {
        get;
        protected set;
    }

    public int? CardId {
        get;
        protected set;
    }

    public int? BeastId {
        get;
        protected set;
    }

    public int? Level {
        get;
        protected set;
    }

    public int? Amount {
        get;
        protected set;
    }

    #endregion

    #region Priperty

    public bool IsBingoReward()
    {
        // Any set Bingo counts, including 0; only a null cell left unset by Creator makes this
        // false.
        return Bingo.HasValue;
    }

    public bool IsCompletedReward()
    {
        // Null and false both give false, so only a cell that converted to true marks a completed
        // reward.
        return Completed != null && Completed.Value;
    }

    #endregion

    #region Models

    private BingoMissionBoard _BingoMissionBoard;
    public BingoMissionBoard BingoMissionBoard {
        get {
            // Prefers the board assigned through the setter, which BingoMissionBoard's reward
            // setter fills by reflection; otherwise a Find by BingoMissionBoardId runs on every
            // read.
            return _BingoMissionBoard ?? BingoMissionBoard.Models.Find(BingoMissionBoardId);
        }
        protected set {
            _BingoMissionBoard = value;
        }
    }
    
    private Item _Item;
    public Item Item {
        get {
            // Same pattern as the board link: an assigned Item wins, otherwise the store is
            // searched with ItemId, which may be null.
            return _Item ?? Item.Models.Find(ItemId);
        }
        protected set {
            _Item = value;
        }
    }
    
    private Card _Card;
    public Card Card {
        get {
            return _Card ?? Card.Models.Find(CardId);
        }
        protected set {
            _Card = value;
        }
    }
    
    private Beast _Beast;
    public Beast Beast {
        get {
            return _Beast ?? Beast.Models.Find(BeastId);
        }
        protected set {
            _Beast = value;
        }
    }

    #endregion

    #region Finders

    public static IEnumerable<BingoMissionBoardReward> Where(Func<BingoMissionBoardReward, bool> func)
    {
        return Models.Where(func);
    }

    public static BingoMissionBoardReward Find(int? id)
    {
        return Models.Find(id);
    }

    public static BingoMissionBoardReward First()
    {
        return Models.FirstOrDefault();
    }

    public static BingoMissionBoardReward Last()
    {
        return Models.LastOrDefault();
    }
    #endregion

    #region Model
    public static Models<BingoMissionBoardReward> Models {
        get {
            return _models;
        }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<BingoMissionBoardReward>(data, Creator());
    }

    public static Models<BingoMissionBoardReward>.Creator Creator()
    {
        int id = "id".GetHashCode();
        // Keys are string hash codes and must match the hashing used for the columns array;
        // unmatched columns are ignored.
        int bingo_mission_board_id = "bingo_mission_board_id".GetHashCode();
        int bingo = "bingo".GetHashCode();
        int completed = "completed".GetHashCode();
        int item_id = "item_id".GetHashCode();
        int card_id = "card_id".GetHashCode();
        int beast_id = "beast_id".GetHashCode();
        int level = "level".GetHashCode();
        int amount = "amount".GetHashCode();

        return (int[] columns, object[] record) => {
            var m = new BingoMissionBoardReward();
            for (int i = 0; i < columns.Length; i++) {
                var column = columns[i];
                if (column == id) {
                    if (record[i] != null) {
                        // A null cell keeps the default, so Id and BingoMissionBoardId stay 0
                        // while the nullable fields stay null.
                        m.Id = Convert.ToInt32(record[i]);
                    }
                } else if (column == bingo_mission_board_id) {
                    if (record[i] != null) {
                        m.BingoMissionBoardId = Convert.ToInt32(record[i]);
                    }
                } else if (column == bingo) {
                    if (record[i] != null) {
                        m.Bingo = Convert.ToInt32(record[i]);
                    }
                } else if (column == completed) {
                    if (record[i] != null) {
                        // Convert.ToBoolean turns a non-zero number into true and parses "True" or
                        // "False" in any letter case; any other string throws FormatException.
                        m.Completed = Convert.ToBoolean(record[i]);
                    }
                } else if (column == item_id) {
                    if (record[i] != null) {
                        m.ItemId = Convert.ToInt32(record[i]);
                    }
                } else if (column == card_id) {
                    if (record[i] != null) {
                        m.CardId = Convert.ToInt32(record[i]);
                    }
                } else if (column == beast_id) {
                    if (record[i] != null) {
                        m.BeastId = Convert.ToInt32(record[i]);
                    }
                } else if (column == level) {
                    if (record[i] != null) {
                        m.Level = Convert.ToInt32(record[i]);
                    }
                } else if (column == amount) {
                    if (record[i] != null) {
                        m.Amount = Convert.ToInt32(record[i]);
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
            // Distinct instances are equal when they have the same runtime type and Id.
            return (obj != null && obj.GetType() == this.GetType() && ((BingoMissionBoardReward)obj).Id == this.Id);
        }
    }

    public override int GetHashCode()
    {
        // Equal instances share type and Id and thus hash the same; every Id of 0 hashes to 0.
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        // Null nullable fields print as empty text in string.Format.
        return string.Format("[BingoMissionBoardReward: Id={0}, BingoMissionBoardId={1}, Bingo={2}, Completed={3}, ItemId={4}, CardId={5}, BeastId={6}, Level={7}, Amount={8}]", Id, BingoMissionBoardId, Bingo, Completed, ItemId, CardId, BeastId, Level, Amount);
    }
    #endregion
}
