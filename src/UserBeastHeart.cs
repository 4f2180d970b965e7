/*
 * Represents the heart attached to one user creature, with its level and two optional second
 * counts. Records load through Reload into a static store, and UserBeast finds its heart here by
 * running _One with _ByUserBeastId. The Heart and UserBeast properties look up their stores on
 * each read unless a value has been set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
public class UserBeastHeart : IModel {
	private Heart _Heart;
	public static Func<UserBeastHeart, int?> _ByHeartId = (a) => a.HeartId;
	private UserBeast _UserBeast;
	/// <summary>
	/// The key selector that UserBeast passes to _One to find the heart belonging to a creature's
	/// Id.
	/// </summary>
	public static Func<UserBeastHeart, int?> _ByUserBeastId = (a) => a.UserBeastId;

	static Models<UserBeastHeart> _models = new Models<UserBeastHeart>(new[,] { {"id"} }, Creator());

	// Constructors
	public UserBeastHeart() {
	}

	// Properties
	public int Id {get; protected set;}
	public int Level {get; protected set;}
	public int UserId {get; protected set;}
	public int UserBeastId {get; protected set;}
	public int HeartId {get; protected set;}
	/// <summary>
	/// These stay null when the cell is null, unlike the int fields, which fall back to 0.
	/// </summary>
	public int? ActualLatencySecs {get; protected set;}
	public int? ActualReactionSecs {get; protected set;}

	/// <summary>
	/// Unless a Heart has been set, every read repeats the Find by HeartId.
	/// </summary>
	public Heart Heart {get {return _Heart ?? Heart.Models.Find(HeartId);} protected set {
		_Heart = value;
	}}
	public UserBeast UserBeast {get {return _UserBeast ?? UserBeast.Models.Find(UserBeastId);} protected set {
		_UserBeast = value;
	}}
	
	/// <summary>
	/// Uses &gt;=, so a level past Heart.MaxLevel still counts as maxed;
	/// UserBeast.IsMaxAllSkillLevel depends on this.
	/// </summary>
	public bool IsMaxLevel { get { return Level >= Heart.MaxLevel; } }

	#region Static Accessors
    public static IEnumerable<UserBeastHeart> Where(Func<UserBeastHeart, bool> func) {return Models.Where(func);} 
    public static UserBeastHeart Find(int? id) {return Models.Find(id);} 
    public static UserBeastHeart First() {return Models.FirstOrDefault();} 
    public static UserBeastHeart Last() {return Models.LastOrDefault();} 

	// Connectors
	public static Models<UserBeastHeart> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data) {
		// Replaces the store; a UserBeast that reads its heart afterwards gets the new records
		// unless a heart was set on it directly.
		_models = new Models<UserBeastHeart>(data, Creator());
	}

	public static Models<UserBeastHeart>.Creator Creator() {
			var ID = "id".GetHashCode();
			var LEVEL = "level".GetHashCode();
			var USER_ID = "user_id".GetHashCode();
			var USER_BEAST_ID = "user_beast_id".GetHashCode();
			var HEART_ID = "heart_id".GetHashCode();
			var ACTUAL_LATENCY_SECS = "actual_latency_secs".GetHashCode();
			var ACTUAL_REACTION_SECS = "actual_reaction_secs".GetHashCode();
				return (int[] columns, object[] record) => {
					var v = new UserBeastHeart();
					for(int i = 0, max = columns.Length; i < max; i++) {var c = columns[i];if (c == ID) { if(record[i] != null) {v.Id  = Convert.ToInt32(record[i]);}} else if (c == LEVEL) { if(record[i] != null) {v.Level  = Convert.ToInt32(record[i]);}} else if (c == USER_ID) { if(record[i] != null) {v.UserId  = Convert.ToInt32(record[i]);}} else if (c == USER_BEAST_ID) { if(record[i] != null) {v.UserBeastId  = Convert.ToInt32(record[i]);}} else if (c == HEART_ID) { if(record[i] != null) {v.HeartId  = Convert.ToInt32(record[i]);}} else if (c == ACTUAL_LATENCY_SECS) { if(record[i] != null) {v.ActualLatencySecs  = Convert.ToInt32(record[i]);}} else if (c == ACTUAL_REACTION_SECS) { if(record[i] != null) {v.ActualReactionSecs  = Convert.ToInt32(record[i]);}}}

					return v;
				};
		}
	#endregion
	
	public override bool Equals(object obj) {
		if(base.Equals(obj)) {return true;}
		// Same identity rule as the other models: the exact runtime type and the same Id.
		return obj != null && obj.GetType() == this.GetType() ? ((UserBeastHeart)obj).Id == Id: false;
	}

	public override int GetHashCode() {
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString() {
		return string.Format("[UserBeastHeart: Id={0}, Level={1}, UserId={2}, UserBeastId={3}, HeartId={4}, ActualLatencySecs={5}, ActualReactionSecs={6}]", Id, Level, UserId, UserBeastId, HeartId, ActualLatencySecs, ActualReactionSecs);
	}
}
