/*
 * Links a user to an owned item and its amount, loading rows through the same hash-coded column
 * mapping and replaceable static store as the other models. The static finders scan that store for
 * the current user's items with a positive amount, while Jewel matches on the item's name.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UserItem : IModel {
	private Item _Item = null;
	public Item Item {
		get {
			return _Item ?? Item.Models.Find (new int? (ItemId));
		}
		protected set { _Item = value; }
	}
	public static Func<UserItem,int?> _ByItemId = t => new int? (t.ItemId);
	
	private User _User = null;
	public User User {
		get {
			return _User ?? User.Models.Find (new int? (UserId));
		}
		protected set { _User = value; }
	}
	public static Func<UserItem,int?> _ByUserId = t => new int? (t.UserId);
	
	// Properties
	public int Id { get; protected set; }
	public int Amount { get; protected set; }
	public int UserId { get; protected set; }
	public int ItemId { get; protected set; }
	
	// Queries
	public static IEnumerable<UserItem> Where (Func<UserItem,bool> func)
	{
		return Models.Where (func);
	}
	public static UserItem Find (int? id)
	{
		return Models.Find (id);
	}
	public static UserItem First ()
	{
		return Models.FirstOrDefault ();
	}
	public static UserItem Last ()
	{
		return Models.LastOrDefault ();
	}
	public static Models<UserItem> Models { get { return _models; } }
	static Models<UserItem> _models = new Models<UserItem> (new object[,] {
		{ "id" }
	}, Creator ());
	
	// Reload Model Data
	public static void Reload (object[,] data)
	{
		// Replacing the store also changes what the finders and Jewel see on their next call.
		_models = new Models<UserItem> (data, Creator ());
	}
	
	public static Models<UserItem>.Creator Creator ()
	{
		int id = "id".GetHashCode();
		int amount = "amount".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int item_id = "item_id".GetHashCode();

		// columns = sql columns in array index order
		return (int[] columns, object[] record) => {
			UserItem instance = new UserItem();
			for (int i = 0; i < columns.Length; ++i) {
				int c = columns[i];
				
				if (c == id) {
					if (record[i] != null) {
						instance.Id = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == amount) {
					if (record[i] != null) {
						instance.Amount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == user_id) {
					if (record[i] != null) {
						instance.UserId = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == item_id) {
					if (record[i] != null) {
						instance.ItemId = Convert.ToInt32 (record[i]);
					}
				}
			}
			
			return instance;
		};
	}
	
	// Statics
	public static UserItem FindBurstItemByRarity(int rarity)
	{
		// Returns the first match in store order. The && chain stops at the UserId test, so Item
		// is resolved only for the current user's rows, and a zero or negative Amount rejects a
		// row.
		return Models.Where (a => {
			return a.UserId == User.Me.Id
				&& a.Item.IsBurstCard()
				&& a.Item.BurstRarity() == rarity
				&& a.Amount > 0;
		}).FirstOrDefault ();
	}
	
	
	public static UserItem FindInheritItem()
	{
		// Same scan as FindBurstItemByRarity but selected by IsInherit instead of rarity; gives
		// null when no row matches.
		return Models.Where (a => {
			return a.UserId == User.Me.Id
				&& a.Item.IsInherit()
				&& a.Amount > 0;
		}).FirstOrDefault();
	}
	
	
	public static UserItem Jewel
	{
		get {
			// Unlike the finders above, this checks neither UserId nor Amount, and it resolves
			// Item for each row scanned until the first name match.
			return Models.Where (x => x.Item.Name == "jewel").FirstOrDefault ();
		}
	}
	
	
	// Equality
	// Is equal if Ids match
	public override bool Equals (object obj)
	{
		if (base.Equals (obj)) {
			return true;
		}

		return obj != null 
			&& obj.GetType () == GetType () 
			&& ((UserItem)obj).Id == Id;
	}
	
	// Custom Hash
	public override int GetHashCode ()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	// To string
	public override string ToString ()
	{
		return string.Format ("[UserItem: Id={0}, Amount={1}, UserId={2}, ItemId={3}]",
		                    Id, 
		                    Amount, 
		                    UserId, 
		                    ItemId);
	}
}
