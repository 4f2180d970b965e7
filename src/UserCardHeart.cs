using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// User card heart.
/// </summary>
public class UserCardHeart : IModel
{
	/// Heart
	Heart _Heart = null;
	public static Func<UserCardHeart, int?> _ByHeartId = a => a.HeartId;
	/// User card
	UserCard _UserCard = null;
	public static Func<UserCardHeart, int?> _ByUserCardId = a => a.UserCardId;
	static Models<UserCardHeart> _models = new Models<UserCardHeart>(
		new object[,] {
			{ "id", },
		}, Creator());

	/// <summary>
	/// 封入されたハートか
	/// </summary>
	/// <returns>封入されたハートか</returns>
	public bool IsSecret(){
		var ret = false;
		// True when none of this heart's beast hearts points at any earlier card of this user
		// card. An empty BeastHearts also gives true. Heart, UserCard and Card must resolve,
		// otherwise this throws.
		ret = !Heart.BeastHearts.Any(ch => UserCard.Card.PrevCards().Any(pc => ch.BeastId == pc.Id));
		return ret;
	}

	//
	// Attributes
	//
	/// Id
	public int Id { get; protected set; }
	/// Level
	public int Level { get; protected set; }
	/// User id
	public int UserId { get; protected set; }
	/// User card id
	public int UserCardId { get; protected set; }
	/// Heart id
	public int HeartId { get; protected set; }
	/// Actual latency secs
	public int? ActualLatencySecs { get; protected set; }
	/// Actual reaction secs
	public int? ActualReactionSecs { get; protected set; }

	/// <summary>
	/// Gets the heart.
	/// </summary>
	/// <value>The heart.</value>
	public Heart Heart {
		get {
			// When no cached Heart is set, the lookup runs on every access against the current
			// Heart.Models. After a reload this sees the new rows, and it can return whatever Find
			// gives for an absent id.
			return _Heart ?? Heart.Models.Find(HeartId);
		}
		protected set {
			_Heart = value;
		}
	}
	/// <summary>
	/// Gets the user card.
	/// </summary>
	/// <value>The user card.</value>
	public UserCard UserCard {
		get {
			// Same as Heart: without a cached value, each access searches UserCard.Models by
			// UserCardId.
			return _UserCard ?? UserCard.Models.Find(UserCardId);
		}
		protected set {
			_UserCard = value;
		}
	}

	/// <summary>
	/// Where the specified func.
	/// </summary>
	/// <returns>The where.</returns>
	/// <param name="func">Func.</param>
	public static IEnumerable<UserCardHeart> Where(Func<UserCardHeart, bool> func){
		return UserCardHeart.Models.Where(func);
	}
	/// <summary>
	/// Find the specified id.
	/// </summary>
	/// <returns>The find.</returns>
	/// <param name="id">Identifier.</param>
	public static UserCardHeart Find(int? id){
		return UserCardHeart.Models.Find(id);
	}
	/// <summary>
	/// Firsts this instance.
	/// </summary>
	/// <returns>The first.</returns>
	public static UserCardHeart First(){
		return UserCardHeart.Models.FirstOrDefault();
	}
	/// <summary>
	/// Lasts this instance.
	/// </summary>
	/// <returns>The last.</returns>
	public static UserCardHeart Last(){
		return UserCardHeart.Models.LastOrDefault();
	}
	/// <summary>
	/// Gets the models.
	/// </summary>
	/// <value>The models.</value>
	public static Models<UserCardHeart> Models {
		get { return _models; }
	}
	/// <summary>
	/// Reload the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data){
		// This replaces the collection, so cached _Heart and _UserCard on old instances are not
		// refreshed.
		_models = new Models<UserCardHeart>(data, UserCardHeart.Creator());
	}
		
	/// <summary>
	/// Creator this instance.
	/// </summary>
	/// <returns>The creator.</returns>
	public static Models<UserCardHeart>.Creator Creator(){
		// Adding a property needs its column hash here and a matching branch below; otherwise that
		// column is ignored.
		var columnId_id = "id".GetHashCode();
		var columnId_level = "level".GetHashCode();
		var columnId_user_id = "user_id".GetHashCode();
		var columnId_user_card_id = "user_card_id".GetHashCode();
		var columnId_heart_id = "heart_id".GetHashCode();
		var columnId_actual_latency_secs = "actual_latency_secs".GetHashCode();
		var columnId_actual_reaction_secs = "actual_reaction_secs".GetHashCode();
		return (columns, record) => {
			var m = new UserCardHeart();
			for(int i=0; i<columns.Length; i++) {
				var columnId = columns[i];
				if(columnId == columnId_id) {
					// Null cells are skipped, so the non-nullable ints stay 0 and the second
					// counts stay null.
					if(record[i] != null) {
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_level) {
					if(record[i] != null) {
						m.Level = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_user_id) {
					if(record[i] != null) {
						m.UserId = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_user_card_id) {
					if(record[i] != null) {
						m.UserCardId = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_heart_id) {
					if(record[i] != null) {
						m.HeartId = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_actual_latency_secs) {
					if(record[i] != null) {
						m.ActualLatencySecs = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_actual_reaction_secs) {
					if(record[i] != null) {
						m.ActualReactionSecs = Convert.ToInt32(record[i]);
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
		// Identity is the Id alone within the same concrete type.
		return obj != null && obj.GetType() == GetType() && ((UserCardHeart)obj).Id == Id;
	}
	/// <summary>
	/// Serves as a hash function for this instance.
	/// </summary>
	/// <returns>A hash code for this instance.</returns>
	public override int GetHashCode(){
		// Kept consistent with Equals; every instance with Id 0 hashes to 0.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	/// <summary>
	/// Returns a string that represents this instance.
	/// </summary>
	/// <returns>A string that represents this instance.</returns>
	public override string ToString(){
		return string.Format("[UserCardHeart: Id={0}, Level={1}, UserId={2}, UserCardId={3}, HeartId={4}, ActualLatencySecs={5}, ActualReactionSecs={6}]",
			Id, Level, UserId, UserCardId, HeartId, ActualLatencySecs, ActualReactionSecs);
	}
}
