/*
 * Row model tying a heart to a user's deck, with usable and available counts; rows are built by
 * Creator, kept in the static Models and replaced by Reload. HeartHolders walks the deck's beasts
 * to find those whose attached UserBeastHeart carries this row's heart, then ranks them, and
 * MaxUserBeastHeart takes the top one. Heart and UserDeck are looked up by id unless set, and
 * equality goes by type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserDeckHeart : IModel
{
	private Heart _Heart;
	public static Func<UserDeckHeart, int?> _ByHeartId = a => a.HeartId;
	private UserDeck _UserDeck;
	public static Func<UserDeckHeart, int?> _ByUserDeckId = a => a.UserDeckId;
	
	#region properties

	public int Id
	{
	    get;
	    protected set;
	}

	public int UserId
	{
	    get;
	    protected set;
	}

	public int HeartId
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

	public int UsableNum
	{
	    get;
	    protected set;
	}

	public int AvailableNum
	{
	    get;
	    protected set;
	}


	public Heart Heart
	{
		get
		{
			// Looks Heart up again by HeartId on each read unless a Heart was assigned.
			return _Heart ?? global::Heart.Models.Find(HeartId);
		}
		protected set
		{
			_Heart = value;
		}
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

	#endregion

	/// <summary>
	/// 找出魔法师的符文持有者
	/// </summary>
	/// <returns></returns>
	public List<UserBeastHeart> HeartHolders()
	{
		// Requires UserDeck to resolve and to supply its UserDeckBeasts list; if either is null,
		// this throws.
		List<UserDeckBeast> udbs = UserDeck.UserDeckBeasts;
		// Each deck beast contributes its single UserBeastHeart, kept only when present and
		// holding the same HeartId, so the list has at most one entry per beast.
		List<UserBeastHeart> models = udbs.Select(udc => udc.UserBeast.UserBeastHeart).Where(uch => uch != null && uch.HeartId == this.HeartId).ToList();
		models.Sort((o1, o2) =>
				{
					// Ranks by Level from high to low and breaks ties by the beast's Rarity from
					// high to low. For example, levels 3, 5 and 5, with rarities 2 and 4 on the
					// level-5 pair, come out as (5, 4), (5, 2), then 3. Rows tied on both have no
					// guaranteed order, because List.Sort is not stable.
					int result = o2.Level.CompareTo(o1.Level);
					if(result == 0)
					    result = o2.UserBeast.Beast.Rarity.CompareTo(o1.UserBeast.Beast.Rarity);
					return result;
				}
		);
		return models;
	}
	
	/// <summary>
	/// Best holder by that ranking, or null when no beast in the deck carries this heart.
	/// </summary>
	public UserBeastHeart MaxUserBeastHeart()
	{
		//查找最佳的魔法师魔法
		return HeartHolders().FirstOrDefault();
	}

	#region search methods
	public static IEnumerable<UserDeckHeart> Where(Func<UserDeckHeart, bool> func)
	{
		return Models.Where(func);
	}

	public static UserDeckHeart Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserDeckHeart First()
	{
		return Models.FirstOrDefault();
	}

	public static UserDeckHeart Last()
	{
		return Models.LastOrDefault();
	}

	#endregion

	#region class methods

	private static Models<UserDeckHeart> _models =
		new Models<UserDeckHeart>(new object [,] {{"id"}}, Creator());

	/// <summary>
	/// Gets the models.
	/// </summary>
	/// <value>The models.</value>
	public static Models<UserDeckHeart> Models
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
		_models = new Models<UserDeckHeart>(data, Creator());
	}

	/// <summary>
	/// Returns the creator method that creates new instance.
	/// </summary>
	/// <returns>The creator.</returns>
	public static Models<UserDeckHeart>.Creator Creator()
	{
		// Hashes of the seven column names, matched against the incoming column keys by the
		// delegate below.
		int id = "id".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int heart_id = "heart_id".GetHashCode();
		int user_deck_id = "user_deck_id".GetHashCode();
		int user_beast_id = "user_beast_id".GetHashCode();
		int usable_num = "usable_num".GetHashCode();
		int available_num = "available_num".GetHashCode();
		return (int[] columns, object[] record) => {
				UserDeckHeart model = new UserDeckHeart();
				for (int i = 0; i < columns.Length; i++) {
					int column = columns [i];
					if (column == id) {
					  // A null cell leaves the int property at 0.
					  if(record[i] != null)  model.Id = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_id) {
					  if(record[i] != null)  model.UserId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == heart_id) {
					  if(record[i] != null)  model.HeartId = Convert.ToInt32(record[i]);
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
					if (column == usable_num) {
					  if(record[i] != null)  model.UsableNum = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == available_num) {
					  if(record[i] != null)  model.AvailableNum = Convert.ToInt32(record[i]);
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
		// Reference-equal objects match first; any other object needs the exact runtime type and
		// the same Id.
		return (obj != null && (obj.GetType() == GetType()))
	        ? ((UserDeckHeart)obj).Id == Id
	        : false;
	}

	public override int GetHashCode()
	{
	    return this.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
        return string.Format ("[UserDeckHeart: Id={0}, UserId={1}, HeartId={2}, UserDeckId={3}, UserBeastId={4}, UsableNum={5}, AvailableNum={6}]", Id, UserId, HeartId, UserDeckId, UserBeastId, UsableNum, AvailableNum);
	}

	#endregion
}
