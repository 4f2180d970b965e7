/*
 * Stores records that pair a user with a beast id, loaded through Reload into a static store that
 * is rebuilt by the Creator delegate. GetMyDictionaries narrows that store to the logged-in user.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
public class UserBeastDictionary : IModel {

	static Models<UserBeastDictionary> _models = new Models<UserBeastDictionary>(new[,] { {"id"} }, Creator());

	// Constructors
	public UserBeastDictionary() {
	}

	// Properties
	public int  Id {get; protected set;}
	/// <summary>
	/// Nullable, so a null user_id or beast_id cell leaves null instead of 0.
	/// </summary>
	public int? UserId {get; protected set;}
	public int? BeastId {get; protected set;}

	#region Static Accessors
    public static IEnumerable<UserBeastDictionary> Where(Func<UserBeastDictionary, bool> func) {return Models.Where(func);} 
	
	public static List<UserBeastDictionary> GetMyDictionaries() {
		// Compares each record's UserId with User.Me.Id; records whose UserId is null never match.
		return Models.Where(a=> a.UserId == User.Me.Id).ToList();
	}
	
    public static UserBeastDictionary Find(int? id) {return Models.Find(id);} 
    public static UserBeastDictionary First() {return Models.FirstOrDefault();} 
    public static UserBeastDictionary Last() {return Models.LastOrDefault();} 

	// Connectors
	public static Models<UserBeastDictionary> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data) {
		_models = new Models<UserBeastDictionary>(data, Creator());
	}

	public static Models<UserBeastDictionary>.Creator Creator() {
			var ID = "id".GetHashCode();
			var USER_ID = "user_id".GetHashCode();
			var BEAST_ID = "beast_id".GetHashCode();
				return (int[] columns, object[] record) => {
					var v = new UserBeastDictionary();
					// Matches columns by the hashes of their names, as the other creators do;
					// unknown columns are ignored and null cells leave the field unset.
					for(int i = 0, max = columns.Length; i < max; i++) {var c = columns[i];if (c == ID) { if(record[i] != null) {v.Id  = Convert.ToInt32(record[i]);}} else if (c == USER_ID) { if(record[i] != null) {v.UserId  = Convert.ToInt32(record[i]);}} else if (c == BEAST_ID) { if(record[i] != null) {v.BeastId  = Convert.ToInt32(record[i]);}}}

					return v;
				};
		}
	#endregion
	
	public override bool Equals(object obj) {
		if(base.Equals(obj)) {return true;}
		// Equal for the same reference, or for the exact same type with the same Id.
		return obj != null && obj.GetType() == this.GetType() ? ((UserBeastDictionary)obj).Id == Id: false;
	}

	public override int GetHashCode() {
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString() {
		return string.Format("[UserBeastDictionary: Id={0}, UserId={1}, BeastId={2}]", Id, UserId, BeastId);
	}
}
