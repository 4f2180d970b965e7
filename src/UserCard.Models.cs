/*
 * Builds UserCard objects from tabular rows and keeps them in a static Models<UserCard>
 * collection. Creator returns a delegate that takes an array of column keys and a parallel array
 * of values for one record. It compares each key with the hash code of a known column name and
 * copies non-null values into the matching property. Reload swaps in a new collection built from a
 * fresh table with a newly built Creator delegate. Equals and GetHashCode make two UserCard
 * objects of the same runtime type with the same Id count as one, which any hashing, Except or
 * Contains over these models relies on.
 */
using System;
using UnityEngine;

public partial class UserCard {
  /// <summary>
  /// Starts as a one-by-one table whose only cell is the string id, so Models is never null before
  /// the first Reload.
  /// </summary>
  private static Models<UserCard> _models = new Models<UserCard>(new object[,] { {"id"}}, Creator());

  public static Models<UserCard> Models {
    get { return _models; }
  }

  public static void Reload(object[,] data) {
    // Replaces the whole collection rather than merging into it; a caller that kept the earlier
    // Models reference still sees the old set.
    _models = new Models<UserCard>(data,  Creator());
  }

  public static Models<UserCard>.Creator Creator() {
    // Each known column name becomes its string hash code once per Creator call; a column is
    // recognised only when the columns array carries that same hash value.
    int @id = "id".GetHashCode();
    int @level = "level".GetHashCode();
    int @addon_level = "addon_level".GetHashCode();
    int @exp = "exp".GetHashCode();
    int @assault_atk = "assault_atk".GetHashCode();
    int @assault_dfn = "assault_dfn".GetHashCode();
    int @magic_atk = "magic_atk".GetHashCode();
    int @magic_dfn = "magic_dfn".GetHashCode();
    int @rarity = "rarity".GetHashCode();
    int @evol_step = "evol_step".GetHashCode();
    int @prev_level_exp = "prev_level_exp".GetHashCode();
    int @next_level_exp = "next_level_exp".GetHashCode();
    int @max_level_exp = "max_level_exp".GetHashCode();
    int @powerup_exp = "powerup_exp".GetHashCode();
    int @powerup_penny = "powerup_penny".GetHashCode();
    int @evol_penny = "evol_penny".GetHashCode();
    int @inherit_penny = "inherit_penny".GetHashCode();
    int @burst_penny = "burst_penny".GetHashCode();
    int @burst_potential = "burst_potential".GetHashCode();
    int @sell_penny = "sell_penny".GetHashCode();
    int @user_id = "user_id".GetHashCode();
    int @card_id = "card_id".GetHashCode();
    int @has_burst_bonus = "has_burst_bonus".GetHashCode();
    int @deleted = "deleted".GetHashCode();
    int @deleted_reason = "deleted_reason".GetHashCode();

    // Keys that match no known name are skipped, and a null value leaves the property at its
    // default: 0, false, or null for DeletedReason. If one key appears twice, the later value
    // wins. Convert.ToInt32 parses numeric strings, rounds doubles to the nearest even integer
    // (2.5 becomes 2), and throws on text that is not a number.
    return new Models<UserCard>.Creator((int[] columns, object[] record) => {
      UserCard model = new UserCard();

      for (int i=0;i<columns.Length;++i) {
        int column = columns[i];

        // The else-if chain stops at the first matching hash, so only one property is set per
        // column.
        if (column == @id) {
          if (null != record[i]) {
            model.Id = Convert.ToInt32(record[i]);
          }
        } else if (column == @level) {
          if (null != record[i]) {
            model.Level = Convert.ToInt32(record[i]);
          }
        } else if (column == @addon_level) {
          if (null != record[i]) {
            model.AddonLevel = Convert.ToInt32(record[i]);
          }
        } else if (column == @exp) {
          if (null != record[i]) {
            model.Exp = Convert.ToInt32(record[i]);
          }
        } else if (column == @assault_atk) {
          if (null != record[i]) {
            model.AssaultAtk = Convert.ToInt32(record[i]);
          }
        } else if (column == @assault_dfn) {
          if (null != record[i]) {
            model.AssaultDfn = Convert.ToInt32(record[i]);
          }
        } else if (column == @magic_atk) {
          if (null != record[i]) {
            model.MagicAtk = Convert.ToInt32(record[i]);
          }
        } else if (column == @magic_dfn) {
          if (null != record[i]) {
            model.MagicDfn = Convert.ToInt32(record[i]);
          }
        } else if (column == @rarity) {
          if (null != record[i]) {
            model.Rarity = Convert.ToInt32(record[i]);
          }
        } else if (column == @evol_step) {
          if (null != record[i]) {
            model.EvolStep = Convert.ToInt32(record[i]);
          }
        } else if (column == @prev_level_exp) {
          if (null != record[i]) {
            model.PrevLevelExp = Convert.ToInt32(record[i]);
          }
        } else if (column == @next_level_exp) {
          if (null != record[i]) {
            model.NextLevelExp = Convert.ToInt32(record[i]);
          }
        } else if (column == @max_level_exp) {
          if (null != record[i]) {
            model.MaxLevelExp = Convert.ToInt32(record[i]);
          }
        } else if (column == @powerup_exp) {
          if (null != record[i]) {
            model.PowerupExp = Convert.ToInt32(record[i]);
          }
        } else if (column == @powerup_penny) {
          if (null != record[i]) {
            model.PowerupPenny = Convert.ToInt32(record[i]);
          }
        } else if (column == @evol_penny) {
          if (null != record[i]) {
            model.EvolPenny = Convert.ToInt32(record[i]);
          }
        } else if (column == @inherit_penny) {
          if (null != record[i]) {
            model.InheritPenny = Convert.ToInt32(record[i]);
          }
        } else if (column == @burst_penny) {
          if (null != record[i]) {
            model.BurstPenny = Convert.ToInt32(record[i]);
          }
        } else if (column == @burst_potential) {
          if (null != record[i]) {
            model.BurstPotential = Convert.ToInt32(record[i]);
          }
        } else if (column == @sell_penny) {
          if (null != record[i]) {
            model.SellPenny = Convert.ToInt32(record[i]);
          }
        } else if (column == @user_id) {
          if (null != record[i]) {
            model.UserId = Convert.ToInt32(record[i]);
          }
        } else if (column == @card_id) {
          if (null != record[i]) {
            model.CardId = Convert.ToInt32(record[i]);
          }
        } else if (column == @has_burst_bonus) {
          if (null != record[i]) {
            // Convert.ToBoolean maps any non-zero number to true and accepts the strings True or
            // False in any case; a string such as 1 throws FormatException.
            model.HasBurstBonus = Convert.ToBoolean(record[i]);
          }
        } else if (column == @deleted) {
          if (null != record[i]) {
            model.Deleted = Convert.ToBoolean(record[i]);
          }
        } else if (column == @deleted_reason) {
          if (null != record[i]) {
            // Kept as a nullable int, so the deletion flags see null when this column is absent or
            // null.
            model.DeletedReason = Convert.ToInt32(record[i]);
          }
        }
      }
      return model;
    } );
  }

#region Object Override
  public override bool Equals(object obj) {
    // base.Equals is object reference equality, so the same instance matches at once. Otherwise a
    // UserCard of exactly the same runtime type with an equal Id matches, and an instance of a
    // subclass does not.
    if (base.Equals(obj)) return true;
    return (obj != null && obj.GetType() == this.GetType() && ((UserCard)obj).Id == this.Id);
  }

  public override int GetHashCode() {
    // Consistent with Equals: equal Ids of the same type give equal hashes. Int32 hashes to
    // itself, so Id 0 always yields 0, and large products wrap silently in the default unchecked
    // context.
    return this.GetType().GetHashCode() * this.Id.GetHashCode();
  }

  public override string ToString() {
    // Prints all 25 column-backed properties in the same order that Creator handles them.
    return
      string.Format ("[UserCard: Id={0}, Level={1}, AddonLevel={2}, Exp={3}, AssaultAtk={4}, AssaultDfn={5}, MagicAtk={6}, MagicDfn={7}, Rarity={8}, EvolStep={9}, PrevLevelExp={10}, NextLevelExp={11}, MaxLevelExp={12}, PowerupExp={13}, PowerupPenny={14}, EvolPenny={15}, InheritPenny={16}, BurstPenny={17}, BurstPotential={18}, SellPenny={19}, UserId={20}, CardId={21}, HasBurstBonus={22}, Deleted={23}, DeletedReason={24}]"
              , this.Id, this.Level, this.AddonLevel, this.Exp, this.AssaultAtk, this.AssaultDfn, this.MagicAtk, this.MagicDfn, this.Rarity, this.EvolStep, this.PrevLevelExp, this.NextLevelExp, this.MaxLevelExp, this.PowerupExp, this.PowerupPenny, this.EvolPenny, this.InheritPenny, this.BurstPenny, this.BurstPotential, this.SellPenny, this.UserId, this.CardId, this.HasBurstBonus, this.Deleted, this.DeletedReason)
      ;
  }
#endregion
}
