/*
 * Models the individual days of a login reward and how a player moves through them. Each item
 * belongs to a `LoginReward` through `LoginRewardId` and has a position given by `Counter`.
 * `IsLast` and `NextLoginRewardItem` scan all items sharing that reward to find the following day,
 * wrapping to counter 1 when looping. A separate milestone link points from one item to another by
 * id. Rows are built by `Creator` from column-keyed records, and the store is replaced wholesale
 * by `Reload`.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class LoginRewardItem : IModel
{
    public LoginRewardItem ()
    {
    }

    /// <summary>
    /// Sequence position is judged against how many items share this `LoginRewardId`, not against
    /// the highest `Counter` present.
    /// </summary>
    public bool     IsLast()
    {
        // The count includes this item when it is in the store, because its own `LoginRewardId`
        // matches.
        var count = Models.Where(item => LoginRewardId == item.LoginRewardId).Count();

        // With 7 sibling items, `Counter` 7 gives 7 % 7 == 0, so the item is last; `Counter` 14 or
        // 0 would also count as last, while 3 gives 3 and is not.
        return Counter % count == 0;
    }

    /// <summary>
    /// For `Counter` 3 of 7, this returns the sibling with `Counter` 4. For `Counter` 7 with
    /// `isLoop` true, it returns the sibling with `Counter` 1. For `Counter` 7 with `isLoop` false,
    /// it returns null. It can also return null when no sibling has the wanted counter.
    /// </summary>
    public LoginRewardItem  NextLoginRewardItem(bool isLoop)
    {
        if (IsLast()) {
            if (isLoop) {
                return Models.Where(item => LoginRewardId == item.LoginRewardId && 1 == item.Counter).FirstOrDefaultSafe();
            } else {
                return null;
            }
        } else {
            return Models.Where(item => LoginRewardId == item.LoginRewardId && (Counter + 1) == item.Counter).FirstOrDefaultSafe();
        }
    }

    /// <summary>
    /// True when some item names this one as its milestone target; it checks incoming links,
    /// whereas `NextMilestoneLoginRewardItem` follows this item's outgoing link.
    /// </summary>
    public bool IsMilestoneLoginRewardItem()
    {
        return null != Models.Where(Item => (Id == Item.MilestoneLoginRewardItemId)).FirstOrDefaultSafe();
    }

    /// <summary>
    /// Follows this item's own milestone id. The early return keeps a missing id from reaching the
    /// lookup.
    /// </summary>
    public LoginRewardItem NextMilestoneLoginRewardItem()
    {
        if (!MilestoneLoginRewardItemId.HasValue) {
            return null;
        }
        return Models.Find(MilestoneLoginRewardItemId);
    }

    public bool IsItem()
    {
        return ItemId != null;
    }
    public bool IsCard()
    {
        return CardId != null;
    }
    public bool IsBeast()
    {
        return BeastId != null;
    }
    /// <summary>
    /// Each of these properties resolves the referenced record only when its id is set, and looks
    /// it up again on every read. An item with several ids set reports true from several of the
    /// `IsItem`, `IsCard` and `IsBeast` checks.
    /// </summary>
    public Item      Item { get { return IsItem() ? global::Item.Find(ItemId) : null; } }
    public Card      Card { get { return IsCard() ? global::Card.Find(CardId) : null; } }
    public Beast     Beast { get { return IsBeast() ? global::Beast.Find(BeastId) : null; } }

    public int              Id { get; protected set; }
    public int?             LoginRewardId { get; protected set; }
    /// <summary>
    /// Counter is 1-based within a reward, since looping restarts at `Counter` 1.
    /// </summary>
    public int              Counter { get; protected set; }
    public int?             CardId { get; protected set; }
    public int?             BeastId { get; protected set; }
    public int?             ItemId { get; protected set; }
    public int?             Amount { get; protected set; }
    public int?             Level { get; protected set; }
    public int?             MilestoneLoginRewardItemId { get; protected set; }


    private LoginReward   _LoginReward;
    /// <summary>
    /// Falls back to a fresh lookup by `LoginRewardId` on every read unless a reward was assigned.
    /// A null id goes straight to the store's `Find`.
    /// </summary>
    public LoginReward    LoginReward { get { return _LoginReward ?? global::LoginReward.Models.Find(LoginRewardId); } protected set { _LoginReward = value; } }


    /* Index methods */
    public static Func<LoginRewardItem, int?>   _ByLoginRewardId = (item) => item.LoginRewardId;


    /* Class methods */
    public static IEnumerable<LoginRewardItem> Where (Func<LoginRewardItem, bool> func)
    {
        return Models.Where(func);
    }

    public static LoginRewardItem Find(int? id)
    {
        return Models.Find(id);
    }

    public static LoginRewardItem First ()
    {
        return Models.FirstOrDefault();
    }

    public static LoginRewardItem Last ()
    {
        return Models.LastOrDefault();
    }


    /* Models */
    private static Models<LoginRewardItem>  _models = new Models<LoginRewardItem>(new[,] { { "id" } }, Creator());
    public static Models<LoginRewardItem>   Models { get { return _models; } }

    /// <summary>
    /// Replaces the whole store. `IsLast` and `NextLoginRewardItem` then scan the new rows.
    /// </summary>
    public static void  Reload (object[,] data)
    {
        _models = new Models<LoginRewardItem>(data, Creator());
    }

    public static Models<LoginRewardItem>.Creator   Creator ()
    {
        var id = "id".GetHashCode();
        var login_reward_id = "login_reward_id".GetHashCode();
        var counter = "counter".GetHashCode();
        var card_id = "card_id".GetHashCode();
        var beast_id = "beast_id".GetHashCode();
        var item_id = "item_id".GetHashCode();
        var amount = "amount".GetHashCode();
        var level = "level".GetHashCode();
        var milestone_login_reward_item_id = "milestone_login_reward_item_id".GetHashCode();

        // Unmatched columns are ignored and null cells keep the defaults: `Counter` 0 and null for
        // the nullable ids.
        return delegate (int[] columns, object[] record) {
            var row = new LoginRewardItem();

            for (var i = 0; i < columns.Length; i++) {
                var column = columns[i];

                if (column == id) { if (record[i] != null) row.Id = Convert.ToInt32(record[i]); continue; }
                if (column == login_reward_id) { if (record[i] != null) row.LoginRewardId = Convert.ToInt32(record[i]); continue; }
                if (column == counter) { if (record[i] != null) row.Counter = Convert.ToInt32(record[i]); continue; }
                if (column == card_id) { if (record[i] != null) row.CardId = Convert.ToInt32(record[i]); continue; }
                if (column == beast_id) { if (record[i] != null) row.BeastId = Convert.ToInt32(record[i]); continue; }
                if (column == item_id) { if (record[i] != null) row.ItemId = Convert.ToInt32(record[i]); continue; }
                if (column == amount) { if (record[i] != null) row.Amount = Convert.ToInt32(record[i]); continue; }
                if (column == level) { if (record[i] != null) row.Level = Convert.ToInt32(record[i]); continue; }
                if (column == milestone_login_reward_item_id) { if (record[i] != null) row.MilestoneLoginRewardItemId = Convert.ToInt32(record[i]); continue; }
            }

            return row;
        };
    }

    /* For Debug */
    public override bool    Equals (Object obj)
    {
        if ((object)this == obj) { return true; }

        // Equality and hashing depend only on type and `Id`.
        return obj != null && obj.GetType() == GetType() && ((LoginRewardItem)obj).Id == Id;
    }

    public override int     GetHashCode ()
    {
        return GetType().GetHashCode() * Id.GetHashCode();
    }
    
    public override string  ToString ()
    {
        return string.Format("[LoginRewardItem: Id={0}, LoginRewardId={1}, Counter={2}, CardId={3}, BeastId={4}, ItemId={5}, Amount={6}, Level={7}, MilestoneLoginRewardItemId={8}]", Id, LoginRewardId, Counter, CardId, BeastId, ItemId, Amount, Level, MilestoneLoginRewardItemId);
    }
}
