/*
 * Holds per-day records that tie a guild user and guild to a timestamp and three optional flags,
 * kept in a static store of parsed rows. Reload builds a new store from a table, and Creator turns
 * each row into an object. Where, Find, First and Last all read whichever store is current.
 * Equality and hashing follow Id, so two objects parsed from the same row compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DailyWantBack : IModel
{
	public const int TODAY = 0;
	public const int TOMORROW = 1;
	
	
	
	public int Id { get; protected set; }

	public System.DateTime At { get; protected set; }

	public int GuildUserId { get; protected set; }

	public int GuildId { get; protected set; }

	public bool? WantBackSide1 { get; protected set; }

	public bool? WantBackSide2 { get; protected set; }

	public bool? WantBackSide3 { get; protected set; }
	
	/// <summary>
	/// Returns the assigned user if one was set; otherwise it looks the user up by GuildUserId on
	/// every read, so it always reads the current GuildUser store.
	/// </summary>
	public GuildUser GuildUser {get { return this._GuildUser ?? GuildUser.Models.Find(GuildUserId); } protected set { this._GuildUser = value; }}
	private GuildUser _GuildUser;

	/// <summary>
	/// Key selector that widens GuildUserId to int?, the form the stores' per-key lookups take.
	/// </summary>
	public static System.Func<DailyWantBack, int?> _ByGuildUserId = a => a.GuildUserId;

	/// <summary>
	/// Seed store built from a one-cell table holding only "id"; it is used until Reload replaces
	/// it.
	/// </summary>
	private static Models<DailyWantBack> _models = new Models<DailyWantBack>(
		new object[,]{
			{"id"},
		},
		Creator()
	);
	
	
	
	public static IEnumerable<DailyWantBack> Where(Func<DailyWantBack, bool> func) {
		return Models.Where(func);
	}
	
	public static DailyWantBack Find(int? id) {
		return Models.Find(id);
	}
	
	public static DailyWantBack First() {
		return Models.FirstOrDefault();
	}
	
	public static DailyWantBack Last() {
		return Models.LastOrDefault();
	}
	
	
	public static Models<DailyWantBack> Models {
		get {
			return _models;
		}
	}
	
	
	public static void Reload(object[,] data) {
		// Swaps the whole store, so code that kept the old Models object still sees the old rows.
		_models = new Models<DailyWantBack>(data, Creator());
	}
	
	/// <summary>
	/// Each column name is hashed once here, and the returned delegate compares every column code
	/// against those hashes. Unmatched columns are ignored, and null cells leave the field at its
	/// default, so a row with a null "at" yields DateTime.MinValue.
	/// </summary>
	public static Models<DailyWantBack>.Creator Creator() {
		int id            = "id".GetHashCode();
		int at            = "at".GetHashCode();
		int guild_user_id = "guild_user_id".GetHashCode();
		int guild_id      = "guild_id".GetHashCode();
		int want_back_side1 = "want_back_side1".GetHashCode();
		int want_back_side2 = "want_back_side2".GetHashCode();
		int want_back_side3 = "want_back_side3".GetHashCode();
		
		return (columns, record) => {
			DailyWantBack model = new DailyWantBack();
			for (int i=0; i < columns.Length; ++i) { int column = columns[i];
				if (column == id) {
					if (record[i] != null) model.Id = System.Convert.ToInt32(record[i]);
				}
				else if (column == at) {
					if (record[i] != null) model.At = Data.ToDateTime(record[i]);
				}
				else if (column == guild_user_id) {
					if (record[i] != null) model.GuildUserId = System.Convert.ToInt32(record[i]);
				}
				else if (column == guild_id) {
					if (record[i] != null) model.GuildId = System.Convert.ToInt32(record[i]);
				}
				else if (column == want_back_side1) {
					if (record[i] != null) model.WantBackSide1 = System.Convert.ToBoolean(record[i]);
				}
				else if (column == want_back_side2) {
					if (record[i] != null) model.WantBackSide2 = System.Convert.ToBoolean(record[i]);
				}
				else if (column == want_back_side3) {
					if (record[i] != null) model.WantBackSide3 = System.Convert.ToBoolean(record[i]);
				}
			}
			return model;
		};
	}

	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) return true;
		// Runtime types must match exactly, so a subclass instance never equals a base instance
		// with the same Id.
		return (obj != null && obj.GetType() == this.GetType() && ((DailyWantBack)obj).Id == this.Id);
	}

	public override int GetHashCode()
	{
		// Consistent with Equals: equal objects share type and Id, so they get the same product;
		// every record with Id 0 hashes to 0.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[DailyWantBack: Id={0}, At={1}, GuildUserId={2}, GuildId={3}, WantBackSide1={4}, WantBackSide2={5}, WantBackSide3={6}]", new object[]{this.Id, this.At, this.GuildUserId, this.GuildId, this.WantBackSide1, this.WantBackSide2, this.WantBackSide3});
	}
}
