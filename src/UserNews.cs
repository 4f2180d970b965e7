/*
 * Turns rows of a column-keyed table into UserNews records kept in a static Models collection,
 * which Where, Find, First and Last query. Reload swaps in a whole new collection built from fresh
 * data through Creator. Creator matches each column key against the string hash code of a known
 * column name to decide which property to fill, and it leaves a property at its default when the
 * value is null. Equality and hashing go by runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserNews : IModel
{
	public enum KIND {
		Greetings = 1,
	}
	/// <summary>
	/// A null Kind compares unequal to 1, so a record without a kind is never a greeting.
	/// </summary>
	public bool IsGreetings {
		get { return Kind == (int)KIND.Greetings; }
	}
	public int Id { get; protected set; }
	public string Label { get; protected set; }
	protected int? Kind { get; set; }
	/// <summary>
	/// Kind 1 maps to Greetings; null or any other number falls through to the enum value 0, which
	/// names no KIND member.
	/// </summary>
	public KIND KindEnum {
		get {
			switch (Kind) {
			case 1: return UserNews.KIND.Greetings;
			}
			return 0;
		}
	}
	public int? Amount { get; protected set; }
	public int? UserId { get; protected set; }
	public DateTime? DeletedAt { get; protected set; }
	public int? UnityPageId { get; protected set; }
	public string LinkUrl { get; protected set; }
	public static IEnumerable<UserNews> Where (Func<UserNews, bool> func)
	{
		return Models.Where (func);
	}
	public static UserNews Find (int? id)
	{
		return Models.Find (id);
	}
	public static UserNews First ()
	{
		return Models.FirstOrDefault ();
	}
	public static UserNews Last ()
	{
		return Models.LastOrDefault ();
	}
	/// <summary>
	/// Seeded from a one-cell table holding only "id", then replaced as a whole by Reload; a caller
	/// still holding the old Models reference keeps the old collection.
	/// </summary>
	static Models<UserNews> _models = new Models<UserNews>(new object[,]{{"id"}}, Creator());
	public static Models<UserNews> Models {
		get { return _models; }
	}
	public static void Reload (object[,] data)
	{
		_models = new Models<UserNews>(data, Creator());
	}
	public static Models<UserNews>.Creator Creator ()
	{
		// The name hashes are computed once per Creator call and captured by the lambda, so each
		// record compares ints. A column key that matches none of them is skipped, and a null
		// value leaves the property at its default.
		int id = "id".GetHashCode ();
		int label = "label".GetHashCode ();
		int kind = "kind".GetHashCode ();
		int amount = "amount".GetHashCode ();
		int user_id = "user_id".GetHashCode ();
		int deleted_at = "deleted_at".GetHashCode ();
		int unity_page_id = "unity_page_id".GetHashCode ();
		int link_url = "link_url".GetHashCode ();
		return new Models<UserNews>.Creator ((int[] columns, object[] record) => {
			var val = new UserNews ();
			for (var i = 0; i < columns.Length; i++) {
				var column = columns [i];
				if (column == id) {
					if (record [i] != null) {
						val.Id = Convert.ToInt32 (record [i]);
					}
				} else if (column == label) {
					if (record [i] != null) {
						val.Label = Convert.ToString (record [i]);
					}
				} else if (column == kind) {
					if (record [i] != null) {
						val.Kind = Convert.ToInt32 (record [i]);
					}
				} else if (column == amount) {
					if (record [i] != null) {
						val.Amount = Convert.ToInt32 (record [i]);
					}
				} else if (column == user_id) {
					if (record [i] != null) {
						val.UserId = Convert.ToInt32 (record [i]);
					}
				} else if (column == deleted_at) {
					if (record [i] != null) {
						val.DeletedAt = Data.ToDateTime (record [i]);
					}
				} else if (column == unity_page_id) {
					if (record [i] != null) {
						val.UnityPageId = Convert.ToInt32 (record [i]);
					}
				} else if (column == link_url) {
					if (record [i] != null) {
						val.LinkUrl = Convert.ToString (record [i]);
					}
				}
			}
			return val;
		});
	}
	public override bool Equals (object obj)
	{
		if (base.Equals (obj)) {
			return true;
		}
				// Equal only for the same runtime type and the same Id, so a subclass instance
				// with a matching Id is still unequal.
				return (obj != null && (obj.GetType () == this.GetType ()))
		&& (((UserNews)obj).Id == Id);
	}
		 
	public override int GetHashCode ()
	{
				// Uses the same type and Id that Equals uses, so equal records hash alike; any
				// record with Id 0 hashes to 0.
				return (this.GetType ().GetHashCode ()) 
			* (Id.GetHashCode ());
	}
	public override string ToString ()
	{
		return string.Format ("[UserNews: Id={0}, Label={1}, Kind={2}, Amount={3}, UserId={4}, DeletedAt={5}, UnityPageId={6}, LinkUrl={7}]", Id, Label, Kind, Amount, UserId, DeletedAt, UnityPageId, LinkUrl);
	}

}
