using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// User card dictionary.
/// </summary>
public class UserCardDictionary : IModel
{
	/// <summary>
	/// The static collection is built from a one-cell table before any Reload, using the same
	/// Creator as Reload.
	/// </summary>
	static Models<UserCardDictionary> _models = new Models<UserCardDictionary>(
		new object[,] {
			{ "id", },
		}, Creator());
	/// <summary>
	/// Gets my card dictionaries
	/// </summary>
	/// <returns>My dictionaries</returns>
	public static List<UserCardDictionary> GetMyDictionaries()
	{
		// UserId is nullable, so a row with a null user_id never matches the current user.
		return UserCardDictionary.Models.Where(a => (a.UserId == User.Me.Id)).ToList();
	}

	
	//
	// Attributes
	//
	/// Id
	public int Id { get; protected set; }
	/// User id
	public int? UserId { get; protected set; }
	/// Card id
	public int? CardId { get; protected set; }

	/// <summary>
	/// Where the specified func.
	/// </summary>
	/// <returns>The where.</returns>
	/// <param name="func">Func.</param>
	public static IEnumerable<UserCardDictionary> Where(Func<UserCardDictionary, bool> func){
		return UserCardDictionary.Models.Where(func);
	}
	/// <summary>
	/// Find the specified id.
	/// </summary>
	/// <returns>The find.</returns>
	/// <param name="id">Identifier.</param>
	public static UserCardDictionary Find(int? id){
		return UserCardDictionary.Models.Find(id);
	}
	/// <summary>
	/// Firsts this instance.
	/// </summary>
	/// <returns>The first.</returns>
	public static UserCardDictionary First(){
		return UserCardDictionary.Models.FirstOrDefault();
	}
	/// <summary>
	/// Lasts this instance.
	/// </summary>
	/// <returns>The last.</returns>
	public static UserCardDictionary Last(){
		return UserCardDictionary.Models.LastOrDefault();
	}
	/// <summary>
	/// Gets the models.
	/// </summary>
	/// <value>The models.</value>
	public static Models<UserCardDictionary> Models {
		get { return _models; }
	}
	/// <summary>
	/// Reload the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data){
		// This swaps in a whole new collection, and no rows are merged. A caller that kept the
		// earlier Models instance still sees the old rows.
		_models = new Models<UserCardDictionary>(data, UserCardDictionary.Creator());
	}
		
	/// <summary>
	/// Creator this instance.
	/// </summary>
	/// <returns>The creator.</returns>
	public static Models<UserCardDictionary>.Creator Creator(){
		// Column names are hashed once per Creator() call, and each row compares its column codes
		// against these ints. A column not listed here is skipped, and the order of columns in the
		// data does not matter.
		var columnId_id = "id".GetHashCode();
		var columnId_user_id = "user_id".GetHashCode();
		var columnId_card_id = "card_id".GetHashCode();
		return (columns, record) => {
			var m = new UserCardDictionary();
			for(int i=0; i<columns.Length; i++) {
				var columnId = columns[i];
				if(columnId == columnId_id) {
					// A null cell leaves the property at its default: 0 for Id, null for the
					// nullable ids.
					if(record[i] != null) {
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_user_id) {
					if(record[i] != null) {
						m.UserId = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_card_id) {
					if(record[i] != null) {
						m.CardId = Convert.ToInt32(record[i]);
					}
				}
			}
			return m;
		};
	}

	/// <summary>
	/// Determines whether the specified object is equal to this instance.
	/// </summary>
	/// <returns><c>true</c> if equal, otherwise, <c>false</c>.</returns>
	/// <param name="obj">Object.</param>
	public override bool Equals(object obj){
		if(base.Equals(obj)){
			return true;
		}
		// Two instances are equal when they have the same concrete type and the same Id. Other
		// fields are not compared, so a reloaded copy equals the old one.
		return obj != null && obj.GetType() == GetType() && ((UserCardDictionary)obj).Id == Id;
	}
	/// <summary>
	/// Serves as a hash function for this instance.
	/// </summary>
	/// <returns>A hash code for this instance.</returns>
	public override int GetHashCode(){
		// The hash agrees with Equals because it uses only the type and Id. With Id 0, every
		// instance hashes to 0.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	/// <summary>
	/// Returns a string that represents this instance.
	/// </summary>
	/// <returns>A string that represents this instance.</returns>
	public override string ToString(){
		return string.Format("[UserCardDictionary: Id={0}, UserId={1}, CardId={2}]", Id, UserId, CardId);
	}
}
