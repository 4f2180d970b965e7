/*
 * Holds boss reward rows in a static collection that Reload replaces wholesale, with Creator
 * supplying the factory that turns each record into an instance by matching column-name hashes.
 * The Boss, Item, Card and Beast properties turn their ids into objects through those types'
 * collections on each read unless a value was stored through the protected setter. IsItem, IsCard
 * and IsBeast report which of the three nullable reward ids are set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class BossReward : IHomeRewardModel, IModel {

	protected Boss _Boss;
	public static Func<BossReward,int?> _ByBossId = a => a.BossId;
	public Boss Boss{
		// Returns the stored boss if one was set; otherwise it looks it up by BossId in
		// Boss.Models on every read, so repeated reads repeat the lookup.
		get{return _Boss ?? Boss.Models.Find(BossId);} 
		protected set{this._Boss = value;}
	}

	protected Item _Item;
	public static Func<BossReward,int?> _ByItemId = a => a.ItemId;
	public Item Item{
		get{return _Item ?? Item.Models.Find(ItemId);} 
		protected set{this._Item = value;}
	}

	protected Card _Card;
	public static Func<BossReward,int?> _ByCardId = a => a.CardId;
	public Card Card{
		get{return _Card ?? Card.Models.Find(CardId);} 
		protected set{this._Card = value;}
	}

	protected Beast _Beast;
	public static Func<BossReward,int?> _ByBeastId = a => a.BeastId;
	public Beast Beast{
		get{return _Beast ?? Beast.Models.Find(BeastId);} 
		protected set{this._Beast = value;}
	}

	/// <summary>
	/// These checks are independent, so a row that sets more than one of ItemId, CardId and BeastId
	/// makes more than one of them true.
	/// </summary>
	public bool IsItem(){
		return ItemId.HasValue;
	}
	public bool IsCard(){
		return CardId.HasValue;
	}
	public bool IsBeast(){
		return BeastId.HasValue;
	}

	public bool IsNormal { get{ return Kind == (int)KIND.Normal; } }
	public bool IsDrop { get{ return Kind == (int)KIND.Drop; } }

	public enum KIND : int
	{
	    Normal = 1,
	    Drop = 2,
	}


	public int Id { get; protected set; }
	public int BossId { get; protected set; }
	public int BossLevelFrom { get; protected set; }
	public int BossLevelTo { get; protected set; }
	protected int Kind { get; set; }
    /// <summary>
    /// Any Kind other than 1 or 2 yields default(KIND), for example 0 when the kind cell was null.
    /// That value is 0 and matches neither named member.
    /// </summary>
    public KIND KindEnum { 
    	get{
    		switch (Kind) {
	            case (int)KIND.Normal:
	                return KIND.Normal;
	            case (int)KIND.Drop:
	                return KIND.Drop;
	            default:
	                return default(KIND);
	        }
    	}
	}
	public int? CardId { get; protected set; }
	public int? BeastId { get; protected set; }
	public int? ItemId { get; protected set; }
	public int Amount { get; protected set; }
	public int? Level { get; protected set; }
	public int Weight { get; protected set; }
	public int Rarity { get; protected set; }
	public static IEnumerable<BossReward> Where(Func<BossReward, bool> func) {
	    return Models.Where(func);
	}
	public static BossReward Find(int? id) {
	    return Models.Find(id);
	}
	public static BossReward First() {
	    return Models.FirstOrDefault();
	}
	public static BossReward Last() {
	    return Models.LastOrDefault();
	}

	private static Models<BossReward> _models = new Models<BossReward>(new object[,]{{"id"}}, Creator());

	public static Models<BossReward> Models{
		get{ return _models; }
	}

	/// <summary>
	/// Swaps in a whole new collection, so code that kept the old Models reference keeps seeing the
	/// old rows.
	/// </summary>
	public static void Reload(object[,] data)
    {
    	_models = new Models<BossReward>(data, Creator());
	}
	
	/// <summary>
	/// The name hashes are computed once per Creator call and captured by the returned delegate.
	/// That delegate compares them with the ints in columns, so those must be string hash codes of
	/// the same names computed in this process.
	/// </summary>
	public static Models<BossReward>.Creator Creator() {
		int idKey = "id".GetHashCode();
		int boss_idKey = "boss_id".GetHashCode();
		int boss_level_fromKey = "boss_level_from".GetHashCode();
		int boss_level_toKey = "boss_level_to".GetHashCode();
		int kindKey = "kind".GetHashCode();
		int card_idKey = "card_id".GetHashCode();
		int beast_idKey = "beast_id".GetHashCode();
		int item_idKey = "item_id".GetHashCode();
		int amountKey = "amount".GetHashCode();
		int levelKey = "level".GetHashCode();
		int weightKey = "weight".GetHashCode();
		int rarityKey = "rarity".GetHashCode();
		return (columns, record) => {
			// Each record gets a fresh instance, and a null cell or unknown column leaves that
			// property at its default. For example, a null card_id keeps CardId null and a null
			// amount keeps Amount at 0.
			var t = new BossReward();
			for (var i = 0; i < columns.Length; i++) {
				var columnKey = columns[i];
				if (columnKey == idKey) {
					if (record[i] != null) {
						t.Id = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == boss_idKey) {
					if (record[i] != null) {
						t.BossId = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == boss_level_fromKey) {
					if (record[i] != null) {
						t.BossLevelFrom = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == boss_level_toKey) {
					if (record[i] != null) {
						t.BossLevelTo = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == kindKey) {
					if (record[i] != null) {
						t.Kind = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == card_idKey) {
					if (record[i] != null) {
						t.CardId = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == beast_idKey) {
					if (record[i] != null) {
						t.BeastId = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == item_idKey) {
					if (record[i] != null) {
						t.ItemId = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == amountKey) {
					if (record[i] != null) {
						t.Amount = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == levelKey) {
					if (record[i] != null) {
						t.Level = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == weightKey) {
					if (record[i] != null) {
						t.Weight = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == rarityKey) {
					if (record[i] != null) {
						t.Rarity = Convert.ToInt32(record[i]);
					}
				}
			}
			return t;
		};
	}

	/// <summary>
	/// Equal when it is the same reference, or the same runtime type with the same Id, so two rows
	/// sharing an Id compare equal even if their other fields differ.
	/// </summary>
	public override bool Equals(object obj) {
	    if (base.Equals(obj)) return true;
	    return (obj != null && obj.GetType() == GetType() && ((BossReward)obj).Id == this.Id);
	}

	/// <summary>
	/// Agrees with Equals because equal objects share type and Id, and any instance with Id 0
	/// hashes to 0.
	/// </summary>
	public override int GetHashCode() {
	    return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString() {
	    return string.Format("[BossReward: Id={0}, BossId={1}, BossLevelFrom={2}, BossLevelTo={3}, Kind={4}, CardId={5}, BeastId={6}, ItemId={7}, Amount={8}, Level={9}, Weight={10}, Rarity={11}]",Id, BossId, BossLevelFrom, BossLevelTo, Kind, CardId, BeastId, ItemId, Amount, Level, Weight, Rarity);
	}
}
