/*
 * Row model for a card placed in a user's deck, laid out like the beast counterpart: Creator maps
 * keyed columns to properties, Models holds the built rows and Reload replaces them. UserCard and
 * UserDeck resolve by id from their Models when no value was assigned. The combat stats come from
 * UserCard, boosted by the global leader rate for the leader card. Identity is by runtime type and
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserDeckCard : IModel
{
	private UserDeck _UserDeck;
	/// <summary>
	/// Selector giving UserDeckId as int?, the same nullable key shape the other models' selectors
	/// use.
	/// </summary>
	public static Func<UserDeckCard, int?> _ByUserDeckId = a => a.UserDeckId;
	private UserCard _UserCard;
	public static Func<UserDeckCard, int?> _ByUserCardId = a => a.UserCardId;
	
	#region properties

	public int Id
	{
	    get;
	    protected set;
	}

	public int UserDeckId
	{
	    get;
	    protected set;
	}

	public int UserCardId
	{
	    get;
	    protected set;
	}

	public int UserId
	{
	    get;
	    protected set;
	}

	public bool Leader
	{
	    get;
	    protected set;
	}


	public UserDeck UserDeck
	{
		get
		{
			return _UserDeck ?? global::UserDeck.Models.Find(UserDeckId);
		}
		protected set
		{
			_UserDeck = value;
		}
	}


	public UserCard UserCard
	{
		get
		{
			// Each read without an assigned card is a fresh lookup in UserCard.Models by
			// UserCardId.
			return _UserCard ?? global::UserCard.Models.Find(UserCardId);
		}
		protected set
		{
			_UserCard = value;
		}
	}
	/// <summary>
	/// Leader rows are scaled by LeaderIncreaseRate and truncated by the int cast. For example, 80
	/// at rate 1.25 is exactly 100, while 81 gives 101.25 and returns 101. A UserCard that does not
	/// resolve makes the read throw.
	/// </summary>
	public int AssaultAtk { 
		get {
			if(Leader)
			    return (int)(this.UserCard.AssaultAtk*GlobalSetting.instance.LeaderIncreaseRate);
			else
				return this.UserCard.AssaultAtk;
		} 
	}
	
	public int AssaultDfn {
		get {
			if(Leader)
			    return (int)(this.UserCard.AssaultDfn*GlobalSetting.instance.LeaderIncreaseRate);
			else
				return this.UserCard.AssaultDfn;
		}
	}
	
	public int MagicAtk {
		get {
			if(Leader)
			    return (int)(this.UserCard.MagicAtk*GlobalSetting.instance.LeaderIncreaseRate);
			else
				return this.UserCard.MagicAtk;
		}
	}
	
	public int MagicDfn {
		get {
			if(Leader)
			    return (int)(this.UserCard.MagicDfn*GlobalSetting.instance.LeaderIncreaseRate);
			else
				return this.UserCard.MagicDfn;
		}
	}
	
	public int AtkDfnSum {
		get {
			// Sums the already truncated stats, so leader rounding losses add up across the four
			// terms.
			return this.AssaultAtk + this.AssaultDfn + this.MagicAtk
				+ this.MagicDfn;
		}
	}

	#endregion

	#region search methods
	public static IEnumerable<UserDeckCard> Where(Func<UserDeckCard, bool> func)
	{
		return Models.Where(func);
	}

	public static UserDeckCard Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserDeckCard First()
	{
		return Models.FirstOrDefault();
	}

	public static UserDeckCard Last()
	{
		return Models.LastOrDefault();
	}

	#endregion

	#region class methods

	/// <summary>
	/// The initial collection is built from a table holding only the single "id" entry and serves
	/// until Reload runs.
	/// </summary>
	private static Models<UserDeckCard> _models =
		new Models<UserDeckCard>(new object [,] {{"id"}}, Creator());

	/// <summary>
	/// Gets the models.
	/// </summary>
	/// <value>The models.</value>
	public static Models<UserDeckCard> Models
	{
		get
		{
			return _models;
		}
	}

	/// <summary>
	/// Clear the models' keys and create the new models.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data)
	{
		_models = new Models<UserDeckCard>(data, Creator());
	}

	/// <summary>
	/// Returns the creator method that creates new instance.
	/// </summary>
	/// <returns>The creator.</returns>
	public static Models<UserDeckCard>.Creator Creator()
	{
		int id = "id".GetHashCode();
		int user_deck_id = "user_deck_id".GetHashCode();
		int user_card_id = "user_card_id".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int leader = "leader".GetHashCode();
		// The returned delegate builds one card row per call; unrecognised column keys and null
		// cells leave defaults in place.
		return (int[] columns, object[] record) => {
				UserDeckCard model = new UserDeckCard();
				for (int i = 0; i < columns.Length; i++) {
					int column = columns [i];
					if (column == id) {
					  // Convert.ToInt32 throws if the cell holds something it cannot convert, such
					  // as non-numeric text.
					  if(record[i] != null)  model.Id = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_deck_id) {
					  if(record[i] != null)  model.UserDeckId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_card_id) {
					  if(record[i] != null)  model.UserCardId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_id) {
					  if(record[i] != null)  model.UserId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == leader) {
					  if(record[i] != null)  model.Leader = Convert.ToBoolean(record[i]);
					  continue;
					}
				}
				return model;
		};
	}
	#endregion

	#region override methods

	public override bool Equals(object obj)
	{
        if (base.Equals(obj))
            return true;
		// Returns false for null or for any object of a different runtime type; otherwise two rows
		// match when their Ids match.
		return (obj != null && (obj.GetType() == GetType()))
	        ? ((UserDeckCard)obj).Id == Id
	        : false;
	}

	public override int GetHashCode()
	{
	    // Consistent with Equals: equal rows share type and Id, so they produce the same product.
	    return this.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
        return string.Format ("[UserDeckCard: Id={0}, UserDeckId={1}, UserCardId={2}, UserId={3}, Leader={4}]", Id, UserDeckId, UserCardId, UserId, Leader);
	}

	#endregion
}
