/*
 * Row model linking one user to another by two ids, UserId and FavUserId, each resolving to a User
 * through User.Models. Rows are built by Creator from keyed columns, held in the static Models and
 * replaced wholesale by Reload; equality is by type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserFav : IModel
{
	private User _User;
	public static Func<UserFav, int?> _ByUserId = a => a.UserId;
	private User _FavUser;
	public static Func<UserFav, int?> _ByFavUserId = a => a.FavUserId;
	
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

	public int FavUserId
	{
	    get;
	    protected set;
	}


	public User User
	{
		get
		{
			return _User ?? global::User.Models.Find(UserId);
		}
		protected set
		{
			_User = value;
		}
	}


	public User FavUser
	{
		get
		{
			// Resolves the favourite side by FavUserId in User.Models, the same way User does with
			// UserId; with no assigned value, the lookup reruns on each read.
			return _FavUser ?? global::User.Models.Find(FavUserId);
		}
		protected set
		{
			_FavUser = value;
		}
	}
	#endregion

	#region search methods
	public static IEnumerable<UserFav> Where(Func<UserFav, bool> func)
	{
		return Models.Where(func);
	}

	public static UserFav Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserFav First()
	{
		return Models.FirstOrDefault();
	}

	public static UserFav Last()
	{
		return Models.LastOrDefault();
	}

	#endregion

	#region class methods

	private static Models<UserFav> _models =
		new Models<UserFav>(new object [,] {{"id"}}, Creator());

	/// <summary>
	/// Gets the models.
	/// </summary>
	/// <value>The models.</value>
	public static Models<UserFav> Models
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
		// Replaces every favourite row at once; the old collection is not merged in.
		_models = new Models<UserFav>(data, Creator());
	}

	/// <summary>
	/// Returns the creator method that creates new instance.
	/// </summary>
	/// <returns>The creator.</returns>
	public static Models<UserFav>.Creator Creator()
	{
		int id = "id".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int fav_user_id = "fav_user_id".GetHashCode();
		// Only the id, user_id and fav_user_id keys are recognised, and null cells leave 0.
		return (int[] columns, object[] record) => {
				UserFav model = new UserFav();
				for (int i = 0; i < columns.Length; i++) {
					int column = columns [i];
					if (column == id) {
					  if(record[i] != null)  model.Id = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == user_id) {
					  if(record[i] != null)  model.UserId = Convert.ToInt32(record[i]);
					  continue;
					}
					if (column == fav_user_id) {
					  if(record[i] != null)  model.FavUserId = Convert.ToInt32(record[i]);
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
		// Two rows with the same Id are equal even if their user ids differ.
		return (obj != null && (obj.GetType() == GetType()))
	        ? ((UserFav)obj).Id == Id
	        : false;
	}

	public override int GetHashCode()
	{
	    // Every row with Id 0, such as one built without an id cell, hashes to 0, because an int
	    // hashes to itself.
	    return this.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
        return string.Format ("[UserFav: Id={0}, UserId={1}, FavUserId={2}]", Id, UserId, FavUserId);
	}

	#endregion
}
