/*
 * Models a beast placed in a user's deck as a row object: Creator builds instances from column
 * keys and record values, the static Models collection holds them, and Reload swaps in a new
 * collection. UserDeck and UserBeast resolve by id through those types' own Models. The four
 * combat stats are read through UserBeast and scaled by the global leader rate when Leader is set.
 * Equality and hashing go by runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserDeckBeast : IModel
{
	private UserDeck _UserDeck;
	/// <summary>
	/// Key selector returning each row's deck id widened to int?.
	/// </summary>
	public static Func<UserDeckBeast, int?> _ByUserDeckId = a => a.UserDeckId;
	private UserBeast _UserBeast;
	public static Func<UserDeckBeast, int?> _ByUserBeastId = a => a.UserBeastId;
	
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

	public int UserBeastId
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
			// Without a cached deck, this searches UserDeck.Models by UserDeckId on every read and
			// stores nothing.
			return _UserDeck ?? global::UserDeck.Models.Find(UserDeckId);
		}
		protected set
		{
			_UserDeck = value;
		}
	}


	public UserBeast UserBeast
	{
		get
		{
			return _UserBeast ?? global::UserBeast.Models.Find(UserBeastId);
		}
		protected set
		{
			_UserBeast = value;
		}
	}

	/// <summary>
	/// For a leader, the base stat times LeaderIncreaseRate is cast to int, which drops any
	/// fraction: 101 at rate 1.5 gives 151.5, returned as 151. UserBeast must resolve, or reading
	/// this throws.
	/// </summary>
	public int AssaultAtk { 
		get {
			if(Leader)
			    return (int)(this.UserBeast.AssaultAtk*GlobalSetting.instance.LeaderIncreaseRate);
			else
				return this.UserBeast.AssaultAtk;
		} 
	}
	
	public int AssaultDfn {
		get {
			if(Leader)
			    return (int)(this.UserBeast.AssaultDfn*GlobalSetting.instance.LeaderIncreaseRate);
			else
				return this.UserBeast.AssaultDfn;
		}
	}
	
	public int MagicAtk {
		get {
			if(Leader)
			    return (int)(this.UserBeast.MagicAtk*GlobalSetting.instance.LeaderIncreaseRate);
			else
				return this.UserBeast.MagicAtk;
		}
	}
	
	public int MagicDfn {
		get {
			if(Leader)
			    return (int)(this.UserBeast.MagicDfn*GlobalSetting.instance.LeaderIncreaseRate);
			else
				return this.UserBeast.MagicDfn;
		}
	}
	
	public int AtkDfnSum {
		get {
			// Each stat is scaled and truncated before adding, so four leader stats of 101 at rate
			// 1.5 sum to 604 rather than 606.
			return this.AssaultAtk + this.AssaultDfn + this.MagicAtk
				+ this.MagicDfn;
		}
	}

	#endregion

	#region search methods
	public static IEnumerable<UserDeckBeast> Where(Func<UserDeckBeast, bool> func)
	{
		return Models.Where(func);
	}

	public static UserDeckBeast Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserDeckBeast First()
	{
		return Models.FirstOrDefault();
	}

	public static UserDeckBeast Last()
	{
		return Models.LastOrDefault();
	}

	#endregion

	#region class methods

	private static Models<UserDeckBeast> _models =
		new Models<UserDeckBeast>(new object [,] {{"id"}}, Creator());

	/// <summary>
	/// Gets the models.
	/// </summary>
	/// <value>The models.</value>
	public static Models<UserDeckBeast> Models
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
		// Callers that kept the previous Models object go on seeing the old rows.
		_models = new Models<UserDeckBeast>(data, Creator());
	}

	/// <summary>
	/// Returns the creator method that creates new instance.
	/// </summary>
	/// <returns>The creator.</returns>
	public static Models<UserDeckBeast>.Creator Creator()
	{
		// Incoming column keys are compared against these string hash codes, which are computed
		// once and captured by the delegate.
		int id = "id".GetHashCode();
		int user_deck_id = "user_deck_id".GetHashCode();
		int user_beast_id = "user_beast_id".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int leader = "leader".GetHashCode();
		return (int[] columns, object[] record) => {
				UserDeckBeast model = new UserDeckBeast();
				// columns and record are read in parallel by index, and a key matching none of the
				// names is skipped.
				for (int i = 0; i < columns.Length; i++) {
					int column = columns [i];
					if (column == id) {
					  // A null cell leaves the property at its default, which is 0, or false for
					  // Leader.
					  if(record[i] != null)  model.Id = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_deck_id) {
					  if(record[i] != null)  model.UserDeckId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_beast_id) {
					  if(record[i] != null)  model.UserBeastId = Convert.ToInt32(record[i]);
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
        // Beyond reference identity, equality needs the exact same runtime type and the same Id,
        // so a subclass instance never equals a base one.
        if (base.Equals(obj))
            return true;
		return (obj != null && (obj.GetType() == GetType()))
	        ? ((UserDeckBeast)obj).Id == Id
	        : false;
	}

	public override int GetHashCode()
	{
	    return this.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
        return string.Format ("[UserDeckBeast: Id={0}, UserDeckId={1}, UserBeastId={2}, UserId={3}, Leader={4}]", Id, UserDeckId, UserBeastId, UserId, Leader);
	}

	#endregion
}
